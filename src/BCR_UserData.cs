//================================================================================
//UserData
//プレイヤー情報
//================================================================================
using System;
using System.Collections.Generic;
using UnityEngine;
using P31RestKit;
using BCR.Network.Task;


public class BCR_UserData : OBMEREX_SingletonMonoBehaviour<BCR_UserData>
{
	/** ユーザーID */
	int m_uid;
	BCR_UserData_Time 	m_time;						//ユーザーの時間
	BCR_UserData_Status 	m_status;			//ステータス
	BCR_UserData_Character 	m_character;		//メインキャラ
	BCR_UserData_LoadoutList m_loadouts;		//兵器情報一覧
	BCR_UserData_ArmourList m_armours;			//武器情報一覧
	List<BCR_UserData_Item>	m_items;			//生産物リスト
	List<int> 	m_titles;			//称号生産物リスト
	int 	m_option_push_off;	//プッシュ通知可否

	DailyMission m_daily_mission;					//日課クエスト
	DailyMissionBattle m_daily_mission_battle;		//連戦クエスト

	Vector2 m_debug_scrollview1;
	Vector2 m_debug_scrollview2;
	Vector2 m_debug_scrollview3;
	int m_debug_page;

	public BCR_UserData (){}

	// ユーザのID
	public int GetUserId () { return m_uid; }

	//ユーザの名前
	public string GetUserName()
	{
		return m_status.GetName();
	}

	// 現金
	public int GetCash()
	{
		return m_status.GetCash();
	}

	//現在時刻
	public BCR_UserData_Time Time ()
	{
		return m_time;
	}

	//ステータスの取得
	public BCR_UserData_Status Status ()
	{
		return m_status;
	}

	//メインキャラの取得
	public BCR_UserData_Character Character ()
	{
		return m_character;
	}

	public BCR_UserData_LoadoutList Loadout()
	{
		return m_loadouts;
	}

	public BCR_UserData_ArmourList Armour()
	{
		return m_armours;
	}
	public List<BCR_UserData_Item> GetItems()
	{
		return m_items;
	}
	public List<int> GetTitles()
	{
		return m_titles;
	}

	/** プッシュ通知を拒否しているかどうか */
	public bool IsPushOff() {
		return m_option_push_off == 1;
	}
	/** プッシュ通知情報を取得 */
	public int GetPushOff() {
		return m_option_push_off;
	}

	/** 日課クエストの情報を取得 */
	public DailyMission DailyMission() {
		return m_daily_mission;
	}

	/** 連戦クエストの情報を取得 */
	public DailyMissionBattle DailyMissionBattle() {
		return m_daily_mission_battle;
	}

	//================================================================================
	//Item
	//================================================================================
	//アイテムのデータを取得
	//@param	int			アイテムID
	//@return	Item		アイテムデータ
	public BCR_UserData_Item GetItem( int itemID ) 
	{
		return m_items.Find (//FindLambda
			c =>{ return c.GetID() == itemID;});
	}
	// アイテムの個数
	public int GetItemNum( int itemID )
	{
		BCR_UserData_Item item = GetItem(itemID);
		return item == null ? 0 : item.GetNum() ;
	}	
	// アイテムの個数 指定した type 全走査
	public int GetItemNumType( int type )
	{
		BCR_UserData_Item item = m_items.Find (//FindLambda
			c =>{ return 
					c != null && 
					c.GetParam() != null && 
					c.GetParam().type == type;
				});
		return item == null ? 0 : item.GetNum() ;
	}	

	/** アイテムの容量チェック
	 * return : true で容量オーバー
	 **/
	public bool IsItemCapacityOver( int itemID, int addItemNum )
	{
		int nowNum = GetItemNum( itemID ) + addItemNum;
		int limit = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_ITEM ); 

		return limit < nowNum;
	}

	//================================================================================
	//Unlock
	//================================================================================
	// キャラクターがアンロック済みかどうか
	public bool IsUnlockCharacter(int characterId)
	{
		if(m_status == null)
		{
			return false;
		}

		BCR_List_Character param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(characterId);
		return m_status.IsProgress(param.unlock_id);
	}

	// 称号の未読件数
	public int GetNewTitleNum()
	{
		int num = 0;
		foreach( int title_id in GetTitles() ){
			if(!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReadTitle(title_id)){
				BCR_List_Title param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle(title_id);
				if( param == null ){
					continue;
				}
				if( param.hidden == 1 ){
					continue;
				}
				
				num++;
			}
		}
		return num;
	}
	/** 設計図が完成しているが、まだ手に入れていないかどうか */
	public bool IsCompleteLoadoutBlueprint(int _loadoutId) {
		List<BCR_List_Loadout> loadoutArray = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();
		BCR_List_Loadout loadout = loadoutArray.Find(c => (c.id == _loadoutId));
		if (Loadout().HasLoadout(loadout.id)) {
			// すでに兵器を持っている場合は対象外
			return false;
		}
		
		// 必要なアイテムが揃っているとき（所持する必要はない）
		for (int i = 0; i < loadout.need_item.Length; i++) {
			if (GetItemNum(loadout.need_item[i]) < loadout.item_value[i]) {
				// NGな場合は未入手としない
				return false;
			}
		}

		return true;
	}

	//================================================================================
	//Command
	//================================================================================
	//ユーザIDの登録
	public void ReceiveUserId(int uid){
		m_uid = uid;
	}
	//ステータスの更新
	public void Receive( UserStatus status ){
		if (status != null){
			m_status.Receive(status);
		}
	}
	//キャラ更新
	public void Receive( UserCharacter chara, bool isApplyCharaColor = true ){
		m_character.Receive(chara);

		//受け取ったデータのテクスチャ、カラー変更
		if (isApplyCharaColor) {
			m_character.ApplyCharacterColor();
		}
	}
	//武器情報の更新
	public void Receive( List<UserArmour> armour )
	{
		if(armour != null){
			m_armours.Receive(armour);		}
	}
	//兵器情報の更新
	public void Receive( List<UserLoadout> loadout ){
		if(loadout != null){
			m_loadouts.Receive(loadout);		}
	}
//	アイテムリストの受け取り
	public void ReceiveItems( List<UserItem> items){
		if (items == null) return;
		m_items = new List<BCR_UserData_Item>();
		for(int i=0;i<items.Count;i++){
			m_items.Add( new BCR_UserData_Item(items[i]) );
		}
	}

	//報酬
	public void ReceiveRewardResult(RewardResult result){
		if (result == null) return;

		//更新を受け取る
		Receive(result.armours);
		Receive(result.loadouts);
		ReceiveTitles(result.titles);
		ReceiveItems(result.items);
		m_status.ReceiveGold(result.gold);
		m_status.ReceiveCash(result.cash);

		//日課更新情報を受け取る
		if (result.dailymission != null) {
			ReceiveDailyMission(result.dailymission);
		}
	}

	//称号リスト受け取り
	public void ReceiveTitles(List<int> title){
		if( title != null ){
			m_titles = title;
		}
	}

	/** プッシュ通知の情報を更新 */
	public void ReceiveOptionPushOff( int push_off )
	{
		m_option_push_off = push_off;
	}

	/** 日課クエスト情報を更新 */
	public void ReceiveDailyMission( DailyMission dm ) {
		m_daily_mission = dm;
	}

	/** 連戦クエスト情報を更新 */
	public void ReceiveDailyMissionBattle( DailyMissionBattle dm ) {
		m_daily_mission_battle = dm;
	}

	/** チュートリアル情報を更新 */
	public void ReceiveTutorialState(int state)
	{
		if (m_status != null) {
			m_status.ReceiveTotorialState(state);
		}
	}

	//常時更新
	public void Update()
	{
		if(m_time != null){
			m_time.Update();
		}
		//メインキャラ更新
		if(m_character != null){
			m_character.Update();	
		}
	}
	//Param の 受け取りタイミング
	public void OnParamReload()
	{
		m_status.OnParamReload();
		m_loadouts.OnParamReload();
		m_armours.OnParamReload();
		m_character.OnParamReload();
		m_items.ForEach( c => {	c.OnParamReload();	});
	}

	// テストデータ作成（仮実装）
	//================================================================================
	public void CreateDummyData()
	{

		int rand_id = 123456789;
		 
		if(OBMEREX_SingletonMonoBehaviour<BCR_NetworkVirtualServerDatabase>.Instance == null){
			return;
		}

		BCR_NetworkVirtualServerDatabase.VirtualUserDatabase database = OBMEREX_SingletonMonoBehaviour<BCR_NetworkVirtualServerDatabase>.Instance.CreateNewUser(rand_id);
		
		//ユーザID
		ReceiveUserId(database.uid);

		//ステータス
		Receive(database.status);
		//武器
		Receive(database.armours );
		//メインキャラ
		Receive(database.GetMainChara(), isApplyCharaColor:false );
		//称号受け取り
		ReceiveTitles( database.titles );
	}	
	

	//================================================================================
	//Initialize
	//================================================================================
	// ユーザ初期化
	protected override void Initialize()
	{
		m_status		= new BCR_UserData_Status();
		m_time			= new BCR_UserData_Time();
		m_character		= new BCR_UserData_Character(this);
		m_loadouts		= new BCR_UserData_LoadoutList();
		m_armours		= new BCR_UserData_ArmourList();
		m_items			= new List<BCR_UserData_Item>();
		m_titles 		= new List<int>();
		m_daily_mission = new DailyMission();
		if(!OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsDebugBoot()){
			return;
		}
		CreateDummyData();
	}

	public void Create(int id, int clv, int exp)
	{
		m_status		= new BCR_UserData_Status();
		m_time			= new BCR_UserData_Time();
		m_character		= new BCR_UserData_Character(this);
		m_loadouts		= new BCR_UserData_LoadoutList();
		m_armours		= new BCR_UserData_ArmourList();
		m_items			= new List<BCR_UserData_Item>();
		m_titles 		= new List<int>();
		m_daily_mission = new DailyMission();
		m_character		= new BCR_UserData_Character(this);
		//現存コードではいまのところメインキャラはコレクションに極力頼らない
		m_character.OnParamReload();	// 設定値を BCR_UserData_Character にセットする。。。

		UserCharacter chara = new UserCharacter();
		chara.id = id;
		chara.clv = clv;
		chara.exp = exp;
		chara.eq_loadouts = new List<int>();
		chara.eq_armours = new List<int>();
			
		Receive( chara, true );
	}

#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
	// 各種情報を表示するデバッグGUI
	protected override void OnDebugGUI()
	{
		Rect rect = new Rect( 0, 0, Screen.width, Screen.height );
		GUI.color = new Color( 0.8f, 1.0f, 0.8f );
		GUI.Box(rect, string.Empty);

		string[] labels = { "Status", "Chara", "Armour", "Loadout" };
		m_debug_page = GUILayout.Toolbar( m_debug_page,labels );

		if( m_debug_page == 0 )
		{
			GUI.color = new Color( 1.0f, 1.0f, 0.5f );
			GUILayout.BeginHorizontal();
			
			string msg = string.Empty;
			msg += _AddStr("Name"		, m_status.GetName());
			msg += "\n";
			msg += _AddStr("Cash"		, m_status.GetCash());
			msg += _AddStr("GoldFree"	, m_status.GetGoldFree());
			msg += _AddStr("GoldPurc"	, m_status.GetGoldPurchase());
			msg += "\n";
			msg += _AddStr("Progress"	, m_status.GetProgress());
			msg += _AddStr("Tutorial"	, (int)m_status.GetTutorialState());
			msg += "\n";
			msg += _AddStr("Time"		, Time().GetRealTime());
			GUILayout.Box( msg );

			GUILayout.EndHorizontal();
		}
		if( m_debug_page == 1 )
		{
			GUI.color = new Color( 0.5f, 1.0f, 1.0f );
			GUILayout.BeginHorizontal();

			string msg = string.Empty;
			msg += _AddStr("ID"			, m_character.GetID());
			msg += _AddStr("Name"		, m_character.GetName());
			msg += "\n";
			msg += _AddStr("Help"		, m_character.GetHelp());
			msg += "\n";
			msg += _AddStr("Lv"			, m_character.GetLevel());
			msg += _AddStr("LvMax"		, m_character.GetLevelMax());
			msg += "\n";
			msg += _AddStr("TiketS"		, m_character.GetSBTicketNow());
			msg += _AddStr("TiketM"		, m_character.GetMBTicketNow());
			msg += "\n";
			msg += _AddStr("Exp"		, m_character.GetExp());
			msg += _AddStr("Next Exp"	, m_character.GetExpNextLevel());
			msg += "\n";
			msg += _AddStr("Life"		, m_character.GetLife());
			msg += _AddStr("Move"		, m_character.GetMoveSpeed());
			msg += _AddStr("Endurance"	, m_character.GetEndurance());
			msg += "\n";
			msg += _AddStr("Arm Range"	, m_character.GetEquipArmourRange());
			msg += _AddStr("Arm Reload"	, m_character.GetEquipArmourReload());
			msg += _AddStr("Arm Life"	, m_character.GetEquipArmourLife());

			GUILayout.Box( msg );

			GUILayout.EndHorizontal();
		}
		if( m_debug_page == 2 )
		{
			GUI.color = new Color( 0.5f, 1.0f, 1.0f );
			m_debug_scrollview1 = GUILayout.BeginScrollView( m_debug_scrollview1 );

			if (GUILayout.Button("Sort["+m_armours.GetSortType()+"]")) {
				int sort =  (int)m_armours.GetSortType() + 1;
				if (sort > 6){
					sort = 0;
				}
				m_armours.Sort((BCR_UserData_ArmourList.ArmourSort)sort);
			}

			GUILayout.BeginHorizontal();

			string msg = string.Empty;
			int charaID = m_character.GetID();
			List<BCR_UserData_Armour> infos = m_armours.GetArmours();
			foreach(BCR_UserData_Armour info in infos)
			{
				msg += _AddStr("ID"			, info.GetID());
				msg += _AddStr("Name"		, info.GetName());
				msg += _AddStr("Time"		, info.GetTime());
				msg += _AddStr("Lv"			, info.GetLevel()+"/"+info.GetLevelMax());
				msg += _AddStr("Exp"		, info.GetExp()+"/"+info.GetExpNextLevel());
				msg += _AddStr("TotalExp"	, info.GetExpTotal());
				msg += _AddStr("BP"			, info.GetBattlePower(charaID));
				msg += _AddStr("Range"		, info.GetRangeValue());
				msg += _AddStr("Reload"		, info.GetReloadValue());
				msg += _AddStr("Life"		, info.GetLifeValue(m_character.GetID()));
			
				msg += "\n";
			}
			GUILayout.Box( msg );

			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
		}
		if( m_debug_page == 3 )
		{
			GUI.color = new Color( 0.5f, 1.0f, 1.0f );
			m_debug_scrollview2 = GUILayout.BeginScrollView( m_debug_scrollview2 );

			if (GUILayout.Button("Sort["+m_loadouts.GetSortType()+"]")) {
				int sort =  (int)m_loadouts.GetSortType() + 1;
				if (sort > 15){
					sort = 0;
				}
				m_loadouts.Sort((BCR_UserData_LoadoutList.LoadoutSort)sort);
			}

			GUILayout.BeginHorizontal();

			string msg = string.Empty;
			List<BCR_UserData_Loadout> infos = m_loadouts.GetLoadouts();
			int charaID = m_character.GetID();
			foreach(BCR_UserData_Loadout info in infos)
			{
				msg += _AddStr("ID"			, info.GetID());
				msg += _AddStr("Name"		, info.GetName());
				msg += _AddStr("Time"		, info.GetTime());
				msg += _AddStr("BP"			, info.GetBattlePower(charaID));
				msg += _AddStr("DPS"		, info._DPS(charaID));
				msg += _AddStr("Damage"		, info.GetLifeDamage(charaID));
				msg += _AddStr("CashCost"	, info.GetCashCost(charaID));
				msg += "\n";
			}
			GUILayout.Box( msg );

			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
		}
	}
	private string _AddStr( string name, int value )
	{
		return _AddStr(name, value.ToString() );
	}
	private string _AddStr( string name, bool value )
	{
		return _AddStr(name, value.ToString() );
	}
	private string _AddStr( string name, float value )
	{
		return _AddStr(name, value.ToString() );
	}
	private string _AddStr( string name, string value )
	{
		return name + "[" + value + "] : ";
	}
#endif

}
