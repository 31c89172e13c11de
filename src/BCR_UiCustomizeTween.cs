/*
 * Drives the four footer buttons of the customize screen. Each public method slides buttons in or
 * out with their TweenPosition, locks or unlocks them, sets their alpha, and rewrites button
 * labels and the count and price texts from UI message sheet entries. Many methods branch on the
 * customize mode currently selected in BCF_OutGame_Database, handling armour and loadout
 * differently and doing nothing in any other mode. Price texts use the plus and minus templates
 * fetched in Start, so those methods must run after Start. CheckCost then colors the price label
 * by comparing the amount with the user's cash.
 */
using UnityEngine;
using System;
public class BCR_UICustomizeTween : MonoBehaviour {

	/// <summary>
	/// Alpha given to SetAlpfa alongside most Lock calls here, while most UnLock calls get
	/// BottonColorEnable, so a locked button normally also looks dimmed.
	/// </summary>
	private const float BottonColorDissable = 0.23529412f;
	private const float BottonColorEnable = 1f;
	/// <summary>
	/// The three serialized groups name the same four footer buttons; the tween group's GameObjects
	/// also carry the BCR_UIButton components that every method fetches with GetComponent.
	/// </summary>
	[Serializable]
	private class CustomizeTweenPosition {
		public TweenPosition	btnWhite;			//白ボタン
		public TweenPosition	btnWhiteGetSelect;	//白ボタン上
		public TweenPosition	btnWhiteWithCash;	//白ボタン原価付
		public TweenPosition	btnBlack;			//黒ボタン
	}

	[Serializable]
	private class CustomizeFooterLabel {
		public OBMEREX_UILabel btnWhite;				//白ボタン
		public OBMEREX_UILabel btnWhiteGetSelect;		//白ボタン上
		public OBMEREX_UILabel btnWhiteWithCash;		//白ボタン原価付
		public OBMEREX_UILabel btnBlack;				//黒ボタン
	}

	[Serializable]
	private class CustomizeFooterLabelValue {
		public OBMEREX_UILabel btnWhite;				//白ボタン
		public OBMEREX_UILabel btnWhiteGetSelect;		//白ボタン上
		public OBMEREX_UILabel btnWhiteWithCash;		//白ボタン原価付
		public OBMEREX_UILabel btnBlack;				//黒ボタン
	}

	[SerializeField]	private CustomizeTweenPosition	m_tween;						//変更上下
	[SerializeField]	private CustomizeFooterLabel	m_label;						//文字
	[SerializeField]	private CustomizeFooterLabelValue	m_labelValue;			//文字2000
	[SerializeField]	private OBMEREX_UILabel				m_valueGetSelect;				//入手可能装甲数
	[SerializeField]	private OBMEREX_UILabel				m_valueWithCash;				//チケット不足時使用金額
	[SerializeField]	private BCR_UIIcon				m_iconCash;						//チケット不足時使用アイコンテクスチャ

	/// <summary>
	/// Price templates loaded in Start, whose [PRICE] placeholder is replaced with a formatted
	/// amount: m_textPlus for sale proceeds, m_textSub for costs.
	/// </summary>
	private string m_textPlus;
	private string m_textSub;

	// Use this for initialization
	void Start () {
		// Until this runs, m_textPlus and m_textSub are null, and the Replace calls in
		// TweenStringSetList and TweenSellSetList would throw a NullReferenceException.
		m_iconCash.Setup (BCR_UIIcon.Type.Cash);
		m_textPlus = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_Price_P");
		m_textSub = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_Price_M");
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// True only when the database's current customize selection equals _select; the branching
	/// methods below test ARMOUR first, then LOADOUT, and skip all work for any other mode.
	/// </summary>
	bool CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize _select ){
		return ( _select == BCF_OutGame_Database.Instance.GetCustomize().GetSelect());
	}
	
	/// <summary>
	/// Slides the white button in and unlocks it without changing its alpha, then relabels it;
	/// TweenChangeReverse slides it back but leaves it unlocked.
	/// </summary>
	public void TweenChangeForward(){
		m_tween.btnWhite.PlayForward ();
		m_tween.btnWhite.gameObject.GetComponent<BCR_UIButton>().UnLock();
		//変更へ変更
		m_label.btnWhite.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_M_Change");
	}
	public void TweenChangeLock(){
		m_tween.btnWhite.gameObject.GetComponent<BCR_UIButton>().Lock();
	}
	public void TweenChangeUnLock(){
		m_tween.btnWhite.gameObject.GetComponent<BCR_UIButton>().UnLock();
	}
	public void TweenChangeReverse(){
		m_tween.btnWhite.PlayReverse ();
	}
	//装甲強化
	public void TweenStrengthForward(){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) ){
			m_tween.btnWhiteGetSelect.PlayForward ();
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
			//能力習得へ(強化)変更
			m_label.btnWhiteGetSelect.text = param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_AbilityGet");//「能力の取得」
			m_tween.btnBlack.PlayForward ();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		}else if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) ){
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
			//能力習得へ(強化)変更
			m_label.btnWhiteWithCash.text =  param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_AbilityGet");
		}
	}
	/// <summary>
	/// Puts the footer into its selection-start state: in armour mode both buttons slide in locked
	/// until TweenStrengthSelectConfilm enables them, and in loadout mode the cash button slides in
	/// locked with its amount set to "0".
	/// </summary>
	public void TweenStrengthSelect(){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) ){
			//所持チケットで装甲を選択へ変更
			m_tween.btnWhiteGetSelect.PlayForward ();
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
			//装甲を選択へ(強化)変更
			m_label.btnWhiteGetSelect.text = param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_Select");//「装甲を選択」
			//0/12億装
			m_valueGetSelect.text = param.GetMessage( sheet ,  "UI_Customize_SelectNum" ).Replace("[VALUE1]" ,0.ToString() ).Replace("[VALUE2]" ,12.ToString() );
			//確定へ変更
			m_tween.btnBlack.PlayForward ();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		}else if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) ){
			//能力習得で原価払へ変更
			m_tween.btnWhiteWithCash.PlayForward ();
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
			m_valueWithCash.text = "0";
		}
	}
	public void TweenStrengthSelectReturn(){
		m_tween.btnWhiteGetSelect.PlayReverse ();
		m_tween.btnBlack.PlayReverse ();
	}
	/// <summary>
	/// In armour mode both buttons are unlocked at full alpha and, for _selectNum 3 and _selectMax
	/// 12, the count template receives 3 and 12; in loadout mode only the cash button is enabled
	/// and no text changes.
	/// </summary>
	public void TweenStrengthSelectConfilm( int _selectNum , int _selectMax ){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) ){
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().UnLock();
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
			m_label.btnWhiteGetSelect.text = param.GetMessage( sheet , "UI_Customize_Select");
			m_valueGetSelect.text = param.GetMessage( sheet , "UI_Customize_SelectNum" ).Replace("[VALUE1]" , _selectNum.ToStringBCR() ).Replace("[VALUE2]" , _selectMax.ToStringBCR() );
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().UnLock();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		}else if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) ){
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		}
	}
	/// <summary>
	/// For armour it relocks and dims both buttons and resets the count to zero of _selectMax
	/// without replaying any tween; for loadout it unlocks the cash button exactly as a confirm
	/// does.
	/// </summary>
	public void TweenStrengthSelectConfilmReset( int _selectMax ){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) ){
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
			m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_label.btnWhiteGetSelect.text = param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_Select");
			m_valueGetSelect.text = param.GetMessage( sheet , "UI_Customize_SelectNum" ).Replace("[VALUE1]" , 0.ToStringBCR() ).Replace("[VALUE2]" , _selectMax.ToStringBCR() );
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
			m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		}else if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) ){
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
			m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		}
	}
	/// <summary>
	/// Moves from selection to confirmation: the black button slides out enabled, the cash button
	/// slides in showing _cost through the minus template, and the upper white button slides out
	/// enabled.
	/// </summary>
	public void TweenStringSetList( int _cost ){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		//確定を変更へ変更
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnBlack.PlayReverse ();
		//獲得で原価払いへ
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnWhiteWithCash.PlayForward ();
			//変更のラベル
		m_label.btnWhiteWithCash.text = param.GetMessage( sheet , "UI_Customize_M_BuildUp");
		m_valueWithCash.text = m_textSub.Replace("[PRICE]" , _cost.ToStringBCR() );
		// Runs after the amount text is written so the label color matches the amount just shown.
		CheckCost( _cost  );
		//獲得装甲選択へ変更
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnWhiteGetSelect.PlayReverse();
	}
	/// <summary>
	/// This method and TweenBuildUpSetAvilityCashDisable both write _cost with ToStringBCF_M and
	/// recolor it; they differ only in leaving the cash button unlocked or locked.
	/// </summary>
	public void TweenBuildUpSetAvilityCash( int _cost ){
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_valueWithCash.text = _cost.ToStringBCF_M();
		CheckCost( _cost );
	}
	public void TweenBuildUpSetAvilityCashDisable( int _cost ){
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		m_valueWithCash.text = _cost.ToStringBCF_M();
		CheckCost( _cost );
	}
	/// <summary>
	/// The cash button ends locked and dimmed after this call.
	/// </summary>
	public void TweenBuildUpConfilmloadoutReturn(){
		m_tween.btnWhiteWithCash.PlayForward ();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		m_tween.btnWhiteWithCash.PlayReverse ();
	}
	/// <summary>
	/// Slides the black and cash buttons back, leaving both locked and dimmed.
	/// </summary>
	public void TweenSetListReturn(){
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		m_tween.btnBlack.PlayReverse ();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		m_tween.btnWhiteWithCash.PlayReverse ();

	}
	public void TweenBuildUpArmourSuccess(){
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
	}
	public void TweenUnLockWithCashButton(){
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
	}
	/// <summary>
	/// Locks and dims the cash button and resets its amount to "0"; the color set by the last
	/// CheckCost is left unchanged.
	/// </summary>
	public void TweenLockAndCashOff(){
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		m_valueWithCash.text = "0";
	}
	/// <summary>
	/// Reverses, for the current mode, the buttons that TweenStrengthForward or TweenStrengthSelect
	/// slide in.
	/// </summary>
	public void TweenStrengthReverse(){
		if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) ){
			m_tween.btnWhiteGetSelect.PlayReverse ();
			m_tween.btnBlack.PlayReverse ();
		}else if( CustomizeState( BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) ){
			m_tween.btnWhiteWithCash.PlayReverse ();
		}
	}

	//ExBuildUP
	//習得に変更
	public void TweenExBuildUpForword( int _cost ){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		//獲得で原価払いへ
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnWhiteWithCash.PlayForward ();
		//変更のラベルをEX習得に
		m_label.btnWhiteWithCash.text = param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_Go_EXBuildUP");
		m_valueWithCash.text = _cost.ToStringBCF_M();
		CheckCost( _cost  );
	}
	public void TweenExBuildUpReverse(){
		m_tween.btnWhiteWithCash.PlayReverse ();
		m_tween.btnBlack.PlayReverse ();
	}

	//売却
	public void TweenSellForword(){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		//所持チケットで装甲を選択へ変更
		m_tween.btnWhiteGetSelect.PlayForward ();
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
		//装甲を選択へ(強化)変更
		m_label.btnWhiteGetSelect.text = param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Customize_Select");//「装甲を選択」
		//0/12億装
		m_valueGetSelect.text = param.GetMessage( sheet ,  "UI_Customize_SelectNum" ).Replace("[VALUE1]" ,0.ToString() ).Replace("[VALUE2]" ,12.ToString() );
		//確定へ変更
		m_tween.btnBlack.PlayForward ();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
	}
	/// <summary>
	/// Mirrors TweenStringSetList for selling, except that _sellSum goes through the plus template.
	/// </summary>
	public void TweenSellSetList( int _sellSum ){
		BCR_ParamMessageManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		//確定を変更へ変更
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnBlack.PlayReverse ();
		//獲得で原価払いへ
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteWithCash.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnWhiteWithCash.PlayForward ();
		//変更のラベルをEX売却に
		m_label.btnWhiteWithCash.text = param.GetMessage( sheet , "UI_Customize_M_EXSell");
		// CheckCost below receives the fixed -1 rather than _sellSum, so with a cash balance of
		// zero or more the label takes the gift color whatever the sale amount.
		m_valueWithCash.text = m_textPlus.Replace("[PRICE]" , _sellSum.ToStringBCR() );
		//売却はマイナス値になるので判定をマイナスで行う
		CheckCost( -1 );
		//獲得装甲選択へ変更
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().UnLock();
		m_tween.btnWhiteGetSelect.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorEnable );
		m_tween.btnWhiteGetSelect.PlayReverse();
	}
	public void TweenSellSetListReturn(){
		m_tween.btnWhiteWithCash.PlayReverse ();
	}
	public void TweenSellReverse(){
		m_tween.btnWhiteGetSelect.PlayReverse ();
		m_tween.btnBlack.PlayReverse ();
	}

	/// <summary>
	/// Resets only the black button; the other three keep their current lock, alpha and position.
	/// </summary>
	public void TweenResetAll(){
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().Lock();
		m_tween.btnBlack.gameObject.GetComponent<BCR_UIButton>().SetAlpfa( BottonColorDissable );
	}
	//チケットの数値を赤表示に
	void CheckCost( int _cost ){
		if( _cost > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash() ){
			m_valueWithCash.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
		}
		else if( _cost < 0 ){
			m_valueWithCash.color = BCR_UI_DEFINE.LABEL_COLOR_GIFT;
		}
		else{
			m_valueWithCash.color = new UnityEngine.Color( 1.0f , 1.0f , 1.0f , 1.0f );
		}
	}
}
