/*
 * Fills a continue-confirmation popup for one item. Setup shows the item icon, the owned count
 * against the item limit, and body text naming the item. It then sets the popup's third button
 * either to a use label or to a purchase label with the gold price. Text comes from message sheets
 * whose placeholders are replaced with item and user values.
 */
using UnityEngine;

[RequireComponent(typeof (BCR_Popup_WindowS))]
public class BCR_TPS_UIContinueCheckWindow : MonoBehaviour {
#region パブリック関数

	//	UIの設定
	public void Setup( int	a_itemId, 
					   UIAtlas a_itemIconAtlas ) 
	{
	
		// アイテム情報
		BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem( a_itemId );
		
		
		//	アイテムアイコン
		m_continueItemIcon.atlas = a_itemIconAtlas;
		m_continueItemIcon.spriteName = item.icon;
		
		
		//	所持数
		int itemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( a_itemId );
		int itemLimit = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_ITEM );
		string str = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( m_itemCountLang.sheet, m_itemCountLang.key );
		// A template holding [VALUE1] and [VALUE2], with 3 owned and a limit of 99, reads as those
		// numbers in place.
		str = str.Replace( "[VALUE1]", itemNum.ToString() );
		str = str.Replace( "[VALUE2]", itemLimit.ToString() );
		OBMEREX_UILabel contitnueItemText = m_itemCountLang.GetComponent<OBMEREX_UILabel>();
		contitnueItemText.text = str;

		//	アイテム名
		string itemText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, item.key_name );
				
		// メッセージウィンドウ
		OBMEREX_UILabel bodyText = m_bodyLang.GetComponent<OBMEREX_UILabel>();
		string s = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( m_bodyLang.sheet, m_bodyLang.key );
		// [VALUE] in the body template is replaced by the item name, read from the Skill sheet.
		s = s.Replace( "[VALUE]", itemText );
		bodyText.text = s;
		
		
		BCR_Popup_WindowS window = GetComponent<BCR_Popup_WindowS>();
		
		// ボタンテキスト・・・所持数によって切り替え
		BCR_UIWindowGoButton button = window[ 2 ].buttonInstance.GetComponent<BCR_UIWindowGoButton>();
		// Owning at least one item offers use; owning none offers purchase with the price.
		if( itemNum > 0 )
		{
			// use
			string label = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Use" );
			button.SetupText( label );
		}
		else
		{
			// purchase
			string label = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Purchase" );
			button.SetupText( label );

			// gold
			int gold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
			// The price is drawn in the warning colour when the player's gold is short, for
			// example a price of 100 with 80 gold.
			Color labelcolor = item.gold <= gold ? Color.white : BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
			label = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M" );
			label = label.Replace( "[PRICE]", item.gold.ToStringBCR() );
			button.SetupIconLabel( label, BCR_UIIcon.Type.Gold, labelcolor );
		}
	}
#endregion

#region プライベート関数

#endregion
	
#region 定数

#endregion
	
#region MonoBehaviourのメッセージ
	// Use this for initialization
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
	
	}
#endregion
	
#region インスペクタ設定用
	[SerializeField] private UISprite		m_continueItemIcon			= null;
	[SerializeField] private BCR_UILabelLang	m_itemCountLang		= null;
	[SerializeField] private BCR_UILabelLang	m_bodyLang			= null;
#endregion

#region メンバー変数

#endregion
}
