/*
 * Shows a small popup with one item's icon, name, description and count, placed near a recorded
 * touch position. Awake builds the close button, Start positions the popup and plays its open
 * animation, and one of the three Setup methods fills the labels and stores the close callback.
 * Pressing the button plays the close animation and runs the callback, and Update then destroys
 * the object once that animation has stopped.
 */
using UnityEngine;

public class BCR_Popup_ItemInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject m_PrefabButton1;

	[SerializeField]
	private Transform m_TransButton1;

	[SerializeField]
	private GameObject m_PrefabButton2;

	[SerializeField]
	private Transform m_TransButton2;

	[SerializeField]
	private GameObject m_PrefabButton3;

	[SerializeField]
	private Transform m_TransButton3;

	/// <summary>
	/// Label and image references set in the inspector; every Setup method writes into these.
	/// </summary>
	[SerializeField]
	private ItemInfo m_item;

	/// <summary> クローズ時に呼ぶメソッド</summary>
	private System.Action m_onClose;

	/// <summary>
	/// Set only by CloseCommon; while it is false, Update does nothing.
	/// </summary>
	private bool m_close;

	private void Awake()
	{
		m_close = false;
		// A null text key leaves the prefab's own label untouched, because CreateButton skips
		// Setup for null.
		CreateButton("OnPopupClose", null , m_PrefabButton1 ,  m_TransButton1);
	}

	private void SetupPosition()
	{
		Vector3 pos = OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetRecordTouchPosition();
		// Each axis gets its ratio of screen size to the fixed layout size; the branches below
		// copy the smaller ratio into every component, so the popup scales uniformly.
		Vector3 scale = new Vector3(Screen.width / BCR_Screen.fixWidth , Screen.height / BCR_Screen.fixHeight , Screen.width / BCR_Screen.fixWidth );

		if( scale.x > scale.y )
		{
			scale.x = scale.y;
			scale.z = scale.y;
		}
		else if( scale.y > scale.x )
		{
			scale.y = scale.x;
			scale.z = scale.x;
		}

		Vector3 set = Vector3.zero;

		float pix = scale.z;

		// 真ん中の標準値.
		float centerPix = Screen.width / 2;
		set.z = -100f;
		// Converts screen pixels to layout units around the horizontal center: with a 960-wide
		// screen, pix 1.5 and a touch at x 600, set.x is (600 - 480) / 1.5 = 80, which the clamp
		// below cuts to 70.
		set.x = ( pos.x - centerPix ) / pix;
		// Measured from the top edge, so a position inside the screen gives a negative value.
		set.y = ( pos.y - Screen.height ) / pix;

		// ウインドウの半分の縦の大きさの分だけ上に移動させておく.
		set.y += 100f;

		// 収めに行く.
		set.x = Mathf.Clamp( set.x , -70f , 70f );

		// The upper limit keeps the popup at least 220 units below the top; the lower limit comes
		// from the raw screen height plus 220.
		set.y = Mathf.Clamp( set.y , -Screen.height + 220 , -220f );

		this.transform.localPosition = set;
	}
	
	private void Start()
	{
		SetupPosition();

		// Uses the legacy Animation component, which Update later polls to learn when the close
		// animation has ended.
		this.animation.Play("BCF_UI_MiniPop_Open_anim");
	}
	
	private void Update()
	{
		// The object is destroyed only after the close animation has stopped, and m_onClose runs
		// at that point if it is still set.
		if( m_close == true )
		{
			// アニメが終わった.
			if( this.animation.isPlaying == false )
			{
				if( m_onClose != null )
				{
					m_onClose();
				}

				Destroy( this.gameObject );
			}
		}
	}

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	public void SetupItem( BCR_UserData_Item _item , System.Action _onClose )
	{
		// 最大値を外部パラメータから取ってくる補.
		int itemMax = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_ITEM );
		
		string txt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_ItemNum2" );

		m_onClose = _onClose;
		m_item.label_name.text = _item.GetName();
		m_item.label_des.text = _item.GetHelp();
		// Fills the two placeholders of the message template: holding 3 with a limit of 99 puts 3
		// in [VALUE1] and 99 in [VALUE2].
		m_item.label_have.text = txt.Replace( "[VALUE1]" , _item.GetNum().ToString() ).Replace( "[VALUE2]" , itemMax.ToString() );

		m_item.image.Request( _item.GetParam().icon_atlas , _item.GetParam().icon );
	}

	public void SetupTitle( BCR_List_Title _title , System.Action _onClose )
	{
		string getTxt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_GetUserTitle" );
		string titleName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Title , _title.name_key );

		m_onClose = _onClose;
		m_item.label_name.text = getTxt.Replace( "[VALUE]" , titleName );
		m_item.label_des.text =  OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_3017_UserTitleDes" );
		// Titles and money have no count, so the count label is hidden rather than cleared.
		m_item.label_have.gameObject.SetActive( false );

		m_item.image.Request( "BCR_UIImg_Item01_Atlas" , "UIImg_Item3" );
	}

	public void SetupMoney( string _name , string _des ,  string _spriteName , System.Action _onClose )
	{
		m_onClose = _onClose;
		m_item.label_name.text = _name;
		m_item.label_des.text = _des;
		m_item.label_have.gameObject.SetActive( false );
		m_item.image.Request( "BCR_UIImg_Item01_Atlas" , _spriteName );
	}


	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	private void CreateButton( string _methodName , string _txt_key , GameObject prefab , Transform trans )
	{
		// Parents the new button under the anchor and resets local position and scale, so it sits
		// at the anchor's origin at unit size.
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = trans;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		BCR_UIButton btn = go.GetComponent<BCR_UIButton>();
		// EventDelegate finds the method by name on this component, which is how the private
		// OnPopupClose is reached; a renamed method would no longer be found.
		btn.onClick.Add( new EventDelegate( this , _methodName ) );
		
		if( _txt_key != null )
		{
			string txt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI , _txt_key );
			btn.Setup( txt );
		}
	}

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	//ボタンが押された時///////////////////////////////////////////
	private void OnPopupClose()
	{
		CloseCommon();
	}

	private void CloseCommon()
	{
		m_close = true;

		// Setting m_close first lets Update destroy the popup once this animation ends. m_onClose
		// is called here once and then cleared so Update does not call it again.
		this.animation.Play("BCF_UI_MiniPop_Close_anim");
		
		if( m_onClose != null )
		{
			m_onClose();
			m_onClose = null;
		}

	}

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	[System.Serializable]
	private struct ItemInfo
	{
		public BCR_UIRequestImage image;
		public OBMEREX_UILabel label_name;
		public OBMEREX_UILabel label_des;
		public OBMEREX_UILabel label_have;
	}

}
