/*
 * Drives one entry in a loadout list. Setup takes a loadout parameter record and a tap callback,
 * then fills the name, base power, price, rank effects, banner and category labels. It then sets
 * the entry's state from two facts: whether the user already owns the loadout, and whether its
 * required blueprint items are collected. That state sets the buy-button text and lock, the
 * blueprint counters, the NEW mark and the countdown, and it feeds the sort getters a list owner
 * can use to order entries. Update keeps the countdown text current while it is visible, and
 * ReSetup reruns Setup with the stored arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// ロードアウトの内容ボタン.
/// </summary>
[AddComponentMenu("BCR/UI/Button/BCR_UIPanelShopLoadout")]
public class BCR_UIPanelShopLoadoutButton : MonoBehaviour
{
	/// <summary>
	/// PREFABタイプ.
	/// 基本的には書いた順で増やしていくこと.
	/// </summary>
	public enum PREFAB_TYPE
	{
		/// <summary> ロードアウトショップ用.</summary>
		M = 0,
		/// <summary> 他ユーザーのロードアウト用.</summary>
		S,
	}

	/// <summary>
	/// ボタン選択時のデリゲート.
	/// </summary>
	public delegate void OnButton(BCR_UIPanelShopLoadoutButton btn,bool less);

	[SerializeField]
	private OBMEREX_UILabel m_TitleLabel;									///< ロードアウト名表示.

	[SerializeField]
	private OBMEREX_UILabel m_PowerLabel;									///< 基礎パワー表示.

	[SerializeField]
	private OBMEREX_UILabel m_ButtonLabel;

	[SerializeField]
	private OBMEREX_UILabel m_ButtonDetailLabel;

	[SerializeField]
	private OBMEREX_UILabel m_ValueLabel;

	[SerializeField]
	private OBMEREX_UILabel m_LastTime;

	[SerializeField]
	private BCR_UIIcon m_Icon;											///< アイコンボタン.

	[SerializeField]
	private BCR_UIRequestImage m_IconRequest;							///< リクエストアイコン.

	[SerializeField]
	private GameObject m_Soldout;										///< ロードアウト購入済表示.

	[SerializeField]
	private GameObject m_SoldoutDisable;

	[SerializeField]
	private GameObject m_NewIcon;

	[SerializeField]
	private BCR_UIButton m_BtnDetal;

	[SerializeField]
	private BCR_UIButton m_BtnBuy;

	[SerializeField]
	private GameObject m_PrefabWindowEquipInfoLoadout;					///< ロードアウト詳細ポップアッププレハブ.

	[SerializeField]
	private GameObject m_EffRate3;						///< ロードアウトレア度３表示　➜　レベルに変更( 2015.07.29).

	[SerializeField]
	private GameObject m_EffRate4;						///< ロードアウトレア度４表示　➜　レベルに変更( 2015.07.29).

	[SerializeField]
	private GameObject m_EffRate5;						///< ロードアウトレア度５表示　➜　レベルに変更( 2015.07.29).

	[SerializeField]
	private OBMEREX_UILabel m_TypeLabel;

	[SerializeField]
	private BCR_UIRequestImage m_Banner;

	/// <summary>
	/// ブループリントの表示設定
	/// </summary>
	[System.Serializable]
	private struct Blueprint
	{
		public GameObject root;

		public OBMEREX_UILabel labe;
	}

	/// <summary>
	/// グリッドブループリント 
	/// </summary>
	[System.Serializable]
	private struct GridBlueprint
	{
		public GameObject root;

		public List<Blueprint> icon;
	}

	[SerializeField]
	private GridBlueprint m_infoBlueprint;


	public const int Week = 7;

	public const int TwoWeek = 14;



	/// <summary> ボタン時の動き.</summary>
	private OnButton m_onButtonChoice = null;										

	/// <summary> パラメーター.</summary>
	private BCR_List_Loadout m_param = null;										

	/// <summary> セットアップ済みのフラグ.</summary>
	private bool m_setup = false;													

	/// <summary>購入できるかどうか .</summary>
	private bool m_less = false;													

	/// <summary> 開発済みかどうか.</summary>
	private int m_valDevelop = 0;													

	private Color m_LabelDefaultColor_Value;										///< 色記憶.

	/// <summary>	PREFAB種別.</summary>
	private PREFAB_TYPE m_type = PREFAB_TYPE.M;										

	/// <summary>	貼り付け位置オフセット.</summary>
	private float m_offset = 0;														

	/// <summary>	高さ 貼りつけ位置の参考になってくれ!!.</summary>
	private float m_height = 0;														


	/// <summary> ソート用 値段.</summary>
	private int m_sort_price_val = 0;

	/// <summary> ロードアウトデータ.</summary>
	private BCR_UserData_Loadout m_data = null;

	/// <summary>
	/// パラメーターを取得する.
	/// </summary>
	public BCR_List_Loadout GetParam()
	{
		return m_param;
	}

	/// <summary>
	/// 高さを取得する.
	/// </summary>
	public float GetSizeHeight()
	{
		return m_height;
	}

	/// <summary>
	/// 高さを設定する.
	/// </summary>
	public void SetSizeHeight(float val)
	{
		m_height = val;
	}

	/// <summary>
	/// オフセット値を取得する.
	/// </summary>
	public float GetSizeOffset()
	{
		return m_offset;
	}

	/// <summary>
	/// オフセット値を設定する.
	/// </summary>
	public void SetSizeOffset(float val)
	{
		m_offset = val;
	}

	/// <summary>
	/// PREFABタイプを返します.
	/// </summary>
	public PREFAB_TYPE GetPrefabType()
	{
		return m_type;
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 開発済み判定用.
	/// </summary>
	public int GetSortValue()
	{
		// Owned loadouts hold 100000 and all others 0, so an ascending sort on this value puts
		// owned entries first.
		return -m_valDevelop;
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 値段判定用.
	/// </summary>
	public int GetSortPriceValue()
	{
		return m_sort_price_val;
	}

	/// <summary>
	/// ソート用の値を返します.
	/// ロードアウトバトルパワー判定用.
	/// </summary>
	public int GetSortBattlePower()
	{
		// m_data is null until Setup runs, so this and the other stat sort getters need Setup to
		// have been called first.
		return m_data.GetBattlePower(999);
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 命中度判定用.
	/// </summary>
	public int GetSortAccuracy() 
	{
		return m_data.GetSortAccuracy();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 弾のブレ判定用.
	/// </summary>
	public int GetSortDispersion()
	{
		return m_data.GetSortDispersion();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 装弾数判定用.
	/// </summary>
	public int GetSortBulletCapacity() 
	{
		return m_data.GetBulletCapacity();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 射程距離判定用.
	/// </summary>
	public int GetSortRange()
	{
		return m_data.GetSortRange();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 爆風範囲判定用.
	/// </summary>
	public int GetSortExplosionRange() 
	{
		return m_data.GetSortExplosionRange();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 発射速度判定用.
	/// </summary>
	public int GetSortFiringSpeed() 
	{ 
		return m_data.GetSortFiringSpeed();
	}

	/// <summary>
	/// ソート用の値を返します.
	/// 開発進捗判定用.
	/// </summary>
	public int GetSortDevelopmentProgress()
	{
		return GetDevelopmentProgress();
	}

	/// <summary>
	/// ゴールドを取得する.
	/// </summary>
	private int GetMyGold()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
	}

	/// <summary>
	/// キャッシュを取得する.
	/// </summary>
	private int GetMyCash()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetCash();
	}

	/// <summary>
	/// ボタンセットアップ.
	/// </summary>
	public void Setup(OnButton _onButtonChoice, BCR_List_Loadout param, PREFAB_TYPE type = PREFAB_TYPE.M)
	{
		// m_data models the loadout with five zero abilities, so the stat sort getters compare
		// every entry with the same all-zero ability list.
		var save = new UserLoadout
		{
			id = param.id,
			abilitys = new List<int>(){0,0,0,0,0},
		};
		m_data = new BCR_UserData_Loadout( save, null );

		m_type = type;
		m_param = param;

		// The default color is captured on the first Setup only, so a later ReSetup resets the
		// label to its original color rather than to a warning color left by an earlier call.
		if( m_setup==false ) m_LabelDefaultColor_Value = m_ValueLabel.color;

		BCR_ParamMessageManager pmm = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		m_onButtonChoice = _onButtonChoice;

		// A missing name_key only logs a warning; the title is still looked up with that empty
		// key.
		if( string.IsNullOrEmpty( m_param.name_key ) == true ) {
			Debug.LogWarning( "ロードアウトID:"+param.id+"["+param.gm_name+"]name_keyが未設定" );
		}

		m_TitleLabel.text = pmm.GetMessage( BCR_ParamMessageManager.Sheet.Loadout, m_param.name_key );

		save = new UserLoadout
		{
			id = param.id,
			abilitys = new List<int>(){0,0,0,0,0},
		};

		// The power label uses a fresh loadout with the same all-zero abilities as m_data, so the
		// shown value matches GetSortBattlePower.
		m_PowerLabel.text = new BCR_UserData_Loadout( save, null ).GetBattlePower( 999 ).ToString();
		// Sets m_less, read by OnButtonChoice, and m_valDevelop, read by GetSortValue, along with
		// the button text and blueprint display.
		SetDevelopmentButton( param, pmm );

		m_ValueLabel.color = m_LabelDefaultColor_Value;
		
		// A positive gold price takes precedence; otherwise the cash price is shown even when it
		// is zero. Either price turns warning-colored when the user's balance is below it.
		if( param.unlock_gold>0 ) {
			m_ValueLabel.text = param.unlock_gold.ToStringBCF_M();
			m_Icon.Setup( BCR_UIIcon.Type.Gold );
			if( GetMyGold() < param.unlock_gold ) m_ValueLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
			// The offset splits prices into two bands, so an ascending sort lists every cash entry
			// before any gold entry, each band ordered by price while prices stay under 100000000.
			// For example, cash 500 gives -99999500 and gold 3000 gives 100003000.
			m_sort_price_val = 100000000 +  param.unlock_gold;
		}else{
			m_ValueLabel.text = param.unlock_cash.ToStringBCF_M();
			m_Icon.Setup( BCR_UIIcon.Type.Cash );
			if( GetMyCash() < param.unlock_cash ) m_ValueLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
			m_sort_price_val = -100000000 + param.unlock_cash;
		}

		m_IconRequest.Request( param.asset_icon_atlas, param.asset_icon );

		// At most one rank effect is lit; a rank other than 3, 4 or 5 shows none.
		m_EffRate3.SetActive( param.rank == 3 );
		m_EffRate4.SetActive( param.rank == 4 );
		m_EffRate5.SetActive( param.rank == 5 );
		SetAlphaAnimation( true );

		// m_Banner and m_TypeLabel may be unassigned, so each is checked for null before use.
		if( m_Banner != null && !string.IsNullOrEmpty(param.sell_banner)) m_Banner.RequestTexture( param.sell_banner );
		if( m_TypeLabel != null )													//	ロードアウトのカテゴリー名を表示.
		{
			string type1 = BCR_UserData_Loadout.GetLoadoutCategoryName( m_param.category );	//	カテゴリー名を取得するよ.
			m_TypeLabel.text = type1;
		}

		SetLimitTime( param );

		m_setup = true;
	}

	/// <summary>
	/// 再セットアップ.
	/// </summary>
	public void ReSetup()
	{
		// Reapplies everything from the stored callback, parameter and type, so ownership,
		// balances and blueprint counts are read again.
		Setup( m_onButtonChoice, m_param, m_type );
	}

	/// <summary>
	/// フェード.
	/// </summary>
	public void SetAlphaAnimation( bool flag ) {
		// Does nothing when the object has no UITweener. false plays the tween forward and true
		// plays it in reverse; enabling the component afterwards makes the tween update again.
		UITweener uitw = gameObject.GetComponent<UITweener>();
		if( uitw != null ) {
			if( flag == false ) {
				uitw.PlayForward();
			}else{
				uitw.PlayReverse();
			}
			uitw.enabled = true;
		}
	}

	private void OnLoadedIcon( OBMEREX_AssetRequest _assetRequest )
	{

	}

	/// <summary>
	/// ボタンをタップしたときにだ
	/// </summary>
	public void OnButtonChoice()
	{
		// Passes m_less so the callback can tell an entry still missing blueprints from one that
		// is ready to develop or buy.
		if( m_onButtonChoice != null ) {
			m_onButtonChoice( this, m_less );
		}
	}
	// -------------------------------------------------------------------
	/// <summary>
	/// 装備表示ボタン.
	/// </summary>
	public void OnButtonDetail() {
		// Both checks stop a second popup from opening while one is open or still closing.
		if( BCR_PopupManager.Instance.IsCloseAnimation() ) {
			return;
		}
		if( BCR_PopupManager.Instance.IsClose() == false ) {
			return;
		}
		BCR_PopupManager.Instance.OpenWindowEquipInfoLoadout( m_PrefabWindowEquipInfoLoadout, m_param.id, null, false, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID() );
	}

	/// <summary>
	/// ロードアウトは自分が購入しているのか設定
	/// </summary>
	/// <param name="param">ロードアウトのパラメーター.</param>
	/// <param name="pmm">メッセージマネージャー.</param>
	private void SetDevelopmentButton( BCR_List_Loadout param, BCR_ParamMessageManager pmm )
	{
		string mes = string.Empty;
		// Three outcomes are possible. The loadout is owned; or it is not owned and needs
		// blueprints, split by whether all of them are collected; or it is not owned and needs no
		// blueprints, which makes it a plain purchase.
		if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().HasLoadout( param.id ) == true ) 						// もう開発済みか？.
		{
			// Owned: the buy button is dimmed in its default, hover and pressed states and is
			// fully locked and disabled. The sold-out mark shows, and the blueprint counters show
			// as complete.
			m_BtnBuy.defaultColor = new Color(1, 1, 1, BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE);						//	ボタンの色変更( ここだけは通常ボタンしか使わないのでコンポーネントの取得を一定化してる).
			m_BtnBuy.SetAlpfa( BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE );
			m_BtnBuy.hover.a = BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE;
			m_BtnBuy.pressed.a = BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE;


			m_BtnBuy.Lock( true );
			m_BtnBuy.LockDragOut();
			m_BtnBuy.LockBase();
			m_BtnBuy.Disable();
			mes = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_Get" );			//	購入済の場合、、、
			m_Soldout.SetActive( true );
			SetBlueprintHave( param );
			// Makes GetSortValue return -100000, which sorts owned entries ahead of the rest.
			m_valDevelop = 100000;
		}
		else
		{
			if( CheckUseBlueprint( param ) == true )
			{
				if( CheckBlueprintComp( param ) == true )
				{
					mes = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_Development" );			//	解放される設計図が満たされている場合、、、
					m_less = false;
					SetNewIcon( param );
					SetBlueprint( param );
				}
				else
				{
					// Blueprints short: the button is dimmed and its drag-out and base locks are
					// applied, but Lock(true) and Disable are not called here. m_less is set so
					// the tap callback knows items are missing.
					m_BtnBuy.defaultColor = new Color(1, 1, 1, BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE);					//	ボタンの色変更( ここだけは通常ボタンしか使わないのでコンポーネントの取得を一定化してる).
					m_BtnBuy.SetAlpfa( BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE );
					m_BtnBuy.hover.a = BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE;
					m_BtnBuy.pressed.a = BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE;

					m_BtnBuy.LockDragOut();
					m_BtnBuy.LockBase();
					mes = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_Less" );							//	解放される設計図が満たされていない場合、、、
					m_less = true;
					SetBlueprint( param );
					if( m_NewIcon != null ) m_NewIcon.SetActive( false );
				}
			}
			else
			{
				mes = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Purchase" );							//	該当ロードアウトの場合、、、
				m_less = false;
				SetNewIcon( param );

			}

			// Every not-owned case sorts as 0 in GetSortValue.
			m_valDevelop = 0;
		}

		m_ButtonLabel.text = mes;
	}

	/// <summary>
	/// まだ開発していない装備はNEW! アイコンを表示させる
	/// </summary>
	/// <param name="param">ロードアウトパラメーター.</param>
	private void SetNewIcon( BCR_List_Loadout param)
	{
		// The first time an entry is shown in a develop or purchase state, its ID is recorded in
		// local save. NEW therefore appears once, and later Setup calls hide it.
		if( !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsDevelopmentLoadoutID( param.id ) )			// まだ開発したことない.
		{
			if( m_NewIcon != null )  m_NewIcon.SetActive( true );
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddDevelopmentLoadoutID( param.id );
		}
		else																								//	開発したことあり.
		{
			if( m_NewIcon != null ) m_NewIcon.SetActive( false );
		}
	}

	/// <summary>
	/// ロードアウトの残り時間設定を行い表示.
	/// </summary>
	/// <param name="param">ロードアウトパラメーター.</param>
	private void SetLimitTime( BCR_List_Loadout param)													//	ロードアウト解放の時間制限がされてるかどうか?.
	{
		// The countdown shows only when limit_time is nonzero, the loadout needs blueprints, and
		// they are not all collected; every other combination hides it.
		bool flag = false;
		if( param.limit_time != 0 )
		{
			if( CheckUseBlueprint( param ) == false )
			{
				flag = false;
			}
			else
			{
				if( CheckBlueprintComp( param ) == true )
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
			}

		}
		else
		{
			flag = false;
		}
		m_LastTime.gameObject.SetActive( flag );
	}

	/// <summary>
	/// ロードアウトにブループリントを表示させる.
	/// </summary>
	/// <param name="_loadout">ロードアウトパラメーター.</param>
	private void SetBlueprint( BCR_List_Loadout _loadout)
	{
		int param_have = 0;
		int param_less = 0;
		string mes = string.Empty;

		// Walks the configured icon slots, not need_item. Slots past the end of need_item are
		// hidden, and slots whose item ID is 0 are left as they were.
		for (int i = 0; i < m_infoBlueprint.icon.Count; i++)
		{
			if (_loadout.need_item.Length > i)
			{
				if (_loadout.need_item[i] != 0)
				{
					/* 所持しているアイテム */
					param_have = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(_loadout.need_item[i]);

					/*アンロックに必要なアイテムの数 */
					param_less = _loadout.item_value[i];

					mes = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_BlueprintNum");

					// Clamps the shown count so a surplus never exceeds the requirement: having 7
					// when 5 are needed fills both placeholders with 5.
					if (param_have > param_less)
					{
						param_have = param_less;
					}
					/// ブループリントのアイコン/数表示
					m_infoBlueprint.icon[i].labe.text = mes.Replace("[VALUE1]", param_have.ToString()).Replace("[VALUE2]", param_less.ToString());

					// A short slot, for example 2 held against 5 needed, gets the warning label
					// color and a grey sprite.
					if (param_less > param_have)
					{
						m_infoBlueprint.icon[i].labe.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
						m_infoBlueprint.icon[i].root.GetComponent<UISprite>().color = new Color32(100, 100, 100, 255);
					}
				}
			}
			else
			{
				//	設計図ない場合.
				m_infoBlueprint.icon[i].root.SetActive(false);
			}
		}

		m_infoBlueprint.root.SetActive(true);
	}

	/// <summary>
	/// ロードアウトにブループリントを表示させる 所持している場合
	/// </summary>
	/// <param name="_loadout">ロードアウトパラメーター.</param>
	private void SetBlueprintHave( BCR_List_Loadout _loadout )
	{
		// Returns early when the first required item ID is 0, which is the same test
		// CheckUseBlueprint uses for a loadout needing no blueprints.
		if (_loadout.need_item[0] == 0) return;

		int param_have = 0;
		string mes = string.Empty;

		for (int i = 0; i < m_infoBlueprint.icon.Count; i++)
		{
			if (_loadout.need_item.Length > i)
			{
				if (_loadout.need_item[i] != 0)
				{

					// An owned loadout shows the requirement against itself, for example 5 and 5,
					// in the gift color, without reading the user's current item count.
					param_have = _loadout.item_value[i];
					mes = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_BlueprintNum");

					m_infoBlueprint.icon[i].labe.text = mes.Replace("[VALUE1]", param_have.ToString()).Replace("[VALUE2]", param_have.ToString());

					m_infoBlueprint.icon[i].labe.color = BCR_UI_DEFINE.LABEL_COLOR_GIFT;
				}
			}
			else
			{
				m_infoBlueprint.icon[i].root.SetActive(false);
			}
		}
		m_infoBlueprint.root.SetActive(true);
	}

	/// <summary>
	/// ロードアウトの解放に設計図が必要かどうかを取得
	/// </summary>
	/// <param name="param">ロードアウトパラメーター.</param>
	private bool CheckUseBlueprint(BCR_List_Loadout param)
	{
		// Only the first need_item entry decides; a 0 there counts as needing no blueprints.
		return param.need_item[0] > 0 ;
	}

	/// <summary>
	/// ロードアウトのブループリントが満たしているか
	/// </summary>
	/// <param name="param">ロードアウトパラメーター.</param>
	private bool CheckBlueprintComp(BCR_List_Loadout param)
	{
		// Stays true unless some slot needs more than the user holds, and the first short slot
		// ends the loop.
		bool flag = true;
		int param01 = 0;
		int param02 = 0;

		for (int i = 0; i < param.need_item.Length; i++)
		{
			param01 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(param.need_item[i]);
			param02 = param.item_value[i];
			if (param02 > param01)
			{
				flag = false;
				break;
			}
		}

		return flag;
	}

	/// <summary>
	/// ロードアウトの開発〜解放まで何%？.
	/// </summary>
	/// <returns>The development progress.</returns>
	private int GetDevelopmentProgress()
	{
		int param01 = 0;
		int param02 = 0;
		// Starts at minus the slot count and adds one per satisfied slot. The result is 0 when all
		// slots are met and minus the number of short slots otherwise: 3 slots with 1 met gives
		// -2. Loadouts needing no blueprints also return 0, so they sort alongside completed ones.
		int param03 = m_param.need_item.Length;
		int param04 = -m_param.need_item.Length;

		if( m_param.need_item[0]==0 ) return 0;
		for( int i = 0;i < param03;i ++ ) 
		{
			param01 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(m_param.need_item [i]);
			param02 = m_param.item_value[i];
			if( param01 >= param02 ) param04 ++;
		}
		return param04;
	}

	/// <summary>
	/// ロードアウトの解放閉め切りまでの時間更新
	/// </summary>
	private void Update()
	{
		//ロードアウトの時間制限	
		if (m_param != null)
		{
			// m_LastTime is switched on only by SetLimitTime, so only countdown entries rebuild
			// this string, and they do so every frame.
			if (m_LastTime.gameObject.activeInHierarchy)
			{
				m_LastTime.text = GetLimitTime(m_param.limit_time);
			}
		}
	}

	/// <summary>
	/// ロードアウトの時間制限を取得
	/// </summary>
	/// <returns>The limit time.</returns>
	/// <param name="_time">ロードアウトの時間制限値</param>
	private string GetLimitTime( int _time )
	{
		// Picks the largest nonzero unit. With 2 days left, the days message gets 2; with 0 days
		// and 5 hours, the hours message gets 5. Below an hour the minutes message is used, filled
		// with 0 once minutes is no longer positive.
		BCR_UserData_Time.Time time = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetEndTime( _time );
		if( time.days > 0 ) 
		{
			string _mes =  OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_MoreThanOneDay" );
			return _mes.Replace( "[VALUE]", time.days.ToString() );
		}
		else if( time.hours > 0 ) 
		{
			string _mes =  OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LessThanDay" );
			return _mes.Replace( "[VALUE]", time.hours.ToString() );
		}
		else
		{
			string _mes =  OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_OneHourOrLess" );
			if ( time.minutes > 0 ) return _mes.Replace( "[VALUE]", time.minutes.ToString() );
			return _mes.Replace( "[VALUE]", "0" );	// １時間以内で制限が切れた場合
		}
	}

}
