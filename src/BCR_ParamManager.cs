/*
 * Holds the loaded master data asset and answers lookups against it for the rest of the game.
 * StartParamLoad requests the parameter and message assets; a coroutine waits for both, hands them
 * to this manager and to BCR_ParamMessageManager, asks BCR_UserData to reload, then releases the
 * requests and fires the caller's callback once. Whenever the data is set (at Start for the
 * serialized asset, or through SetParamList), the loadout min/max stats and the reserved Blank and
 * Lock loadout ids are recomputed. Most record getters return the first matching entry from
 * List.Find, or null when none matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//---------------------------------------------------------------------------------------------------------
// マスターデータ（ScriptableObject）読み込みクラス
//---------------------------------------------------------------------------------------------------------
public class BCR_ParamManager : OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>
{

	//=========================================================================================================
	// プロパティ
	//=========================================================================================================

	// Awake後に設定したい場合はSerializeFieldで、設定しないのであればprivate 空にすること

	// マスタ群
#pragma warning disable 0649 // 代入されていないのに使っているのでキレられるのを防止
	[SerializeField]
	private BCR_ParamList m_paramList;
#pragma warning restore 0649

	/// <summary>
	/// Cached extremes over player loadouts (category not 0, enemy_only 0), rebuilt by
	/// CalcLoadoutMinMax each time the data is set and read through the Min/Max getters below.
	/// </summary>
	private int m_minlifeDamage;		// 装備品の最小攻撃力
	private int m_maxlifeDamage;		// 装備品の最大攻撃力
	private int m_minBulletCapacity;	// 装備品の最小装弾数
	private int m_maxBulletCapacity;	// 装備品の最大装弾数
	private float m_minDispersion;		// 装備品の最小拡散率
	private float m_maxDispersion;		// 装備品の最大拡散率
	private float m_minFiringspeed;		// 装備品の最小連射速度
	private float m_maxFiringspeed;		// 装備品の最大連射速度

	/// <summary>
	/// State of an in-progress load: StartParamLoad sets these and the coroutine clears them, so
	/// only one load is meant to run at a time.
	/// </summary>
	private OBMEREX_AssetRequest m_paramRequest;
	private OBMEREX_AssetRequest m_paramMessageRequest;
	private System.Action m_param_load_complete_call_back;







	//=========================================================================================================
	// 初期化
	//-- Monobehaviour --
	//=========================================================================================================

	void Start()
	{
		// Derived values are first built from the asset assigned in the inspector; SetParamList
		// rebuilds them when a loaded asset replaces it.
		CalcLoadoutMinMax();
		SearchReservedLoadout();
	}




	public void SetParamList( BCR_ParamList a_paramList )
	{
		// The cached stats and reserved ids belong to the old list, so both are recomputed right
		// after the swap.
		m_paramList = a_paramList;
		CalcLoadoutMinMax();
		SearchReservedLoadout();
	}

	// 装備品の最小・最大値計算
	private void CalcLoadoutMinMax()
	{
		// Minima start at int.MaxValue (the float fields included) so any real item lowers them;
		// with no qualifying item they keep this value and the maxima keep int.MinValue. Example:
		// lifeDamage values 10, 40 and 25 give min 10 and max 40.
		m_minlifeDamage = int.MaxValue;
		m_minBulletCapacity = int.MaxValue;
		m_minDispersion = int.MaxValue;
		m_minFiringspeed = int.MaxValue;
		// Only player loadouts count: category 0 and enemy_only entries are skipped, the same
		// enemy_only rule as GetLoadoutList(category).
		foreach ( var item in GetLoadoutList().FindAll( (c)=>{return c.category != 0 && c.enemy_only == 0; } ) )
		{
			if ( m_minlifeDamage > item.lifeDamage)
			{
				m_minlifeDamage = item.lifeDamage;
			}
			if ( m_minBulletCapacity > item.bulletCapacity )
			{
				m_minBulletCapacity = item.bulletCapacity;
			}
			if ( m_minDispersion > item.dispersion )
			{
				m_minDispersion = item.dispersion;
			}
			if ( m_minFiringspeed > item.firingSpeed )
			{
				m_minFiringspeed = item.firingSpeed;
			}
		}

		m_maxlifeDamage = int.MinValue;
		m_maxBulletCapacity = int.MinValue;
		m_maxDispersion = int.MinValue;
		m_maxFiringspeed = int.MinValue;
		// Second pass with the same filter, this time for the maxima.
		foreach ( var item in GetLoadoutList().FindAll( (c)=>{return c.category != 0 && c.enemy_only == 0; } ) )
		{
			if ( m_maxlifeDamage < item.lifeDamage)
			{
				m_maxlifeDamage = item.lifeDamage;
			}
			if ( m_maxBulletCapacity < item.bulletCapacity )
			{
				m_maxBulletCapacity = item.bulletCapacity;
			}
			if ( m_maxDispersion < item.dispersion )
			{
				m_maxDispersion = item.dispersion;
			}
			if ( m_maxFiringspeed < item.firingSpeed )
			{
				m_maxFiringspeed = item.firingSpeed;
			}
		}
	}

	/// <summary>
	/// Stores the ids of the loadouts whose name_key is "Blank" and "Lock" in
	/// BCR_UserData_Loadout.EmptyId and LockId; Find takes the first match, and when a key is
	/// absent the earlier value is left unchanged.
	/// </summary>
	private void SearchReservedLoadout()
	{
		// 空白
		{
			var findData = GetLoadoutList().Find((c) =>{ return c.name_key == "Blank"; });
			if(findData != null)
			{
				BCR_UserData_Loadout.EmptyId = findData.id;
			}
		}
		// ロック
		{
			var findData = GetLoadoutList().Find((c) =>{ return c.name_key == "Lock"; });
			if(findData != null)
			{
				BCR_UserData_Loadout.LockId = findData.id;
			}
		}
	}

	/// <summary>
	/// These getters return values from the last CalcLoadoutMinMax run.
	/// </summary>
	public int MinLoadoutLifeDamage()
	{
		return m_minlifeDamage;
	}

	public int MaxLoadoutLifeDamage()
	{
		return m_maxlifeDamage;
	}

	public int MinLoadoutBullectCapacity()
	{
		return m_minBulletCapacity;
	}

	public int MaxLoadoutBullectCapacity()
	{
		return m_maxBulletCapacity;
	}

	public float MinLoadoutDispersion()
	{
		return m_minDispersion;
	}

	public float MaxLoadoutDispersion()
	{
		return m_maxDispersion;
	}

	public float MinLoadoutFiringspeed()
	{
		return m_minFiringspeed;
	}

	public float MaxLoadoutFiringspeed()
	{
		return m_maxFiringspeed;
	}

	/// <summary>
	/// Builds a new list on every call, holding entries of that category with enemy_only 0; the
	/// parameterless overload returns the raw list, enemy entries included.
	/// </summary>
	public List<BCR_List_Loadout> GetLoadoutList( int category )
	{
		return m_paramList.loadout.list.FindAll(c => c.category == category  && c.enemy_only == 0);
	}

	/// <summary>
	/// Both category and id must match; a missing entry yields 0, which callers cannot tell apart
	/// from a stored 0.
	/// </summary>
	public int GetTPSParam(BCR_Define_TPS_ParamsCategory a_category, int a_id)
	{
		BCR_List_TPS_Params item = m_paramList.tpsParams.list.Find((tmp)=>{
			return (tmp.category == (int)a_category && tmp.id == a_id);
		});

		return (item!=null) ? item.value : 0;
	}
	
	public List<BCR_List_TPS_Chat> GetTPSChatList()
	{
		return m_paramList.tpsChat.list;
	}
	
	public BCR_List_TPS_Chat GetTPSChat(int a_id)
	{
		return m_paramList.tpsChat.list.Find((tmp)=>{
			return tmp.id == a_id;
		});
	}
	
	/// <summary>
	/// Matches on enemyId rather than id; null when no entry has it.
	/// </summary>
	public BCR_List_TPS_Enemy GetTPSEnemy( int a_enemyId )
	{
		BCR_List_TPS_Enemy item = m_paramList.tpsEnemy.list.Find((tmp)=>{
			return (tmp.enemyId == a_enemyId);
		});

		return item;
	}

	/// <summary>
	/// Matches on ai_id; null when no entry has it.
	/// </summary>
	public BCR_List_TPS_EnemyAI GetTPSEnemyAI( int a_aiId )
	{
		return m_paramList.tpsEnemyAI.list.Find((tmp)=>{
			return (tmp.ai_id == a_aiId);
		});
	}

	/// <summary>
	/// Reads .value straight off the Find result, so the id is expected to exist in the const
	/// table.
	/// </summary>
	public int GetConstValue( BCR_Define_ConstValue id )
	{
		return m_paramList.constValue.list.Find( c => c.id == (int)id ).value;
	}

	/// <summary>
	/// Const values are stored as thousandths: a stored 1500 comes back as 1.5f.
	/// </summary>
	public float GetConstValueFloat( BCR_Define_ConstValue id )
	{
		return GetConstValue( id ) * 0.001f;
	}

	//ネットワークエラー
	public BCR_List_NetworkError GetNetworkError( string code )
	{
		// Uses string Equals, so the code must match exactly, case included; null when no entry
		// matches.
		BCR_List_NetworkError data = m_paramList.networkError.list.Find( c => c.code.Equals(code) );
		return data;
	}

	//キャラクター
	public BCR_List_Character GetCharacter( int id )
	{
		BCR_List_Character data = m_paramList.character.list.Find( c => c.id == id );
		return data;
	}

	//レベルアップステータス
	public BCR_List_ChaLv GetChaLv( int id , int lv )
	{
		// Level rows are stored per (id, lv) pair, and both must match.
		BCR_List_ChaLv data = m_paramList.chaLv.list.Find( c => c.id == id && c.lv == lv );
		return data;
	}

	//キャラクター
	public BCR_List_ChaExp GetChaExp( int lv )
	{
		BCR_List_ChaExp data = m_paramList.chaExp.list.Find( c => c.lv == lv );
		return data;
	}

	//装備プロ
	public BCR_List_Loadout GetLoadout( int id )
	{
		BCR_List_Loadout data = m_paramList.loadout.list.Find( c => c.id == id );
		return data;
	}

	//装備フィジカル
	public BCR_List_Physical GetPhysical( int id )
	{
		BCR_List_Physical data = m_paramList.physical.list.Find( c => c.id == id );
		return data;
	}

	//装備
	public BCR_List_Armour GetArmour( int id )
	{
		BCR_List_Armour data = m_paramList.armour.list.Find( c => c.id == id );
		return data;
	}

	//装備
	public BCR_List_ArmExp GetArmExp( int id , int lv )
	{
		BCR_List_ArmExp data = m_paramList.armExp.list.Find( c => c.id == id && c.level == lv);
		return data;
	}
	
	/// <summary>
	/// Every level row of one pattern, in list order, as a new list.
	/// </summary>
	public List<BCR_List_ArmExp> GetArmExp( int id )
	{
		List<BCR_List_ArmExp> data = m_paramList.armExp.list.FindAll( c => c.id == id );
		return data;
	}

	//装備見た目
	public BCR_List_ArmourView GetArmourView( int id, int chara )
	{
		// The first row with the id that is either generic (character 0) or belongs to chara wins.
		// Example: rows (id 5, character 0) then (id 5, character 3) with chara 3 return the
		// generic row, because it comes first.
		BCR_List_ArmourView data = 
		m_paramList.armourView.list.Find( c => c.id == id && (c.character == 0 || c.character == chara));
		return data;
	}
	
	//能力
	public BCR_List_Ability GetAbility( int id )
	{
		BCR_List_Ability data = m_paramList.ability.list.Find( c => c.id == id );
		return data;
	}

	//属性
	public BCR_List_Attribute GetAttribute( int id )
	{
		BCR_List_Attribute data = m_paramList.attribute.list.Find( c => c.id == id );
		return data;
	}

	//称号
	public BCR_List_Title GetTitle( int id )
	{
		BCR_List_Title data = m_paramList.title.list.Find( c => c.id == id );
		return data;
	}

	//ステージ
	public BCR_List_BattleStage GetStage( int id )
	{
		BCR_List_BattleStage data = m_paramList.stage.list.Find( c => c.id == id );
		return data;
	}

	//バトル
	public BCR_List_BattleSingle GetSingleBattle( int id )
	{
		BCR_List_BattleSingle data = m_paramList.single.list.Find( c => c.id == id );
		return data;
	}

	//バトル
	public BCR_List_BattleMulti GetMultiBattle( int id )
	{
		BCR_List_BattleMulti data = m_paramList.multi.list.Find( c => c.id == id );
		return data;
	}

	//ITEM
	public BCR_List_Item GetItem( int id )
	{
		BCR_List_Item data = m_paramList.item.list.Find( c => c.id == id );
		return data;
	}

	//BURST
	public BCR_List_Burst GetBurst( int id )
	{
		BCR_List_Burst data = m_paramList.burst.list.Find( c => c.id == id );
		return data;
	}

	//SKILL
	public BCR_List_Skill GetSkill( int id )
	{
		BCR_List_Skill data = m_paramList.skill.list.Find( c => c.id == id );
		return data;
	}

	//ボイス
	public BCR_List_Voice GetVoice( string id )
	{
		// Voice rows are keyed by their string key field.
		BCR_List_Voice data = m_paramList.voice.list.Find( c => c.key == id );
		return data;
	}


	//会話判定
	public BCR_List_TalkLimiterParam GetTalkParam( int id )
	{
		// Talk limiter rows are keyed by LimiterID.
		BCR_List_TalkLimiterParam data = m_paramList.talkParam.list.Find( c => c.LimiterID == id );
		return data;
	}

	//装備同期不適合
	public BCR_List_ArmLimitOver GetArmLimitOver(int id)
	{
		BCR_List_ArmLimitOver data = m_paramList.armLimitOver.list.Find(c => c.id == id);
		return data;
	}
	
	/// <summary>
	/// Plain list getters return the asset's own List instances, so a caller that adds or removes
	/// entries changes what every later lookup sees.
	/// </summary>
	public List<BCR_List_Character> GetCharacterList()
	{
		return m_paramList.character.list;
	}
	
	public List<BCR_List_ChaLv> GetChaLvList()
	{
		return m_paramList.chaLv.list;
	}
	
	/// <summary>
	/// Unfiltered, including category 0 and enemy_only entries; CalcLoadoutMinMax and
	/// SearchReservedLoadout scan this list.
	/// </summary>
	public List<BCR_List_Loadout> GetLoadoutList()
	{
		return m_paramList.loadout.list;
	}
	
	public List<BCR_List_Physical> GetPhysicalList()
	{
		return m_paramList.physical.list;
	}
	
	public List<BCR_List_Armour> GetArmourList()
	{
		return m_paramList.armour.list;
	}

	public List<BCR_List_ArmourView> GetArmourViewList()
	{
		return m_paramList.armourView.list;
	}
	
	public List<BCR_List_Ability> GetAbilityList()
	{
		return m_paramList.ability.list;
	}
	
	public List<BCR_List_Attribute> GetAttributeList()
	{
		return m_paramList.attribute.list;
	}

	public List<BCR_List_Title> GetTitleList()
	{
		return m_paramList.title.list;
	}

	public List<BCR_List_BattleStage> GetStageList()
	{
		return m_paramList.stage.list;
	}
	
	public List<BCR_List_BattleSingle> GetSingleBattleList()
	{
		return m_paramList.single.list;
	}
	
	public List<BCR_List_BattleMulti> GetMultiBattleList()
	{
		return m_paramList.multi.list;
	}

	public List<BCR_List_Item> GetItemList()
	{
		return m_paramList.item.list;
	}
	
	public List<BCR_List_Burst> GetBurstList()
	{
		return m_paramList.burst.list;
	}
	
	public List<BCR_List_Skill> GetSkillList()
	{
		return m_paramList.skill.list;
	}
	
	public List<BCR_List_Other> GetOtherList()
	{
		return m_paramList.other.list;
	}

	public List<BCR_List_Config> GetConfigList()
	{
		return m_paramList.config.list;
	}

	public List<BCR_List_Talk> GetTalkList()
	{
		return m_paramList.talk.list;
	}

	public List<BCR_List_TalkLimiterParam> GetTalkParamList()
	{
		return m_paramList.talkParam.list;
	}

	public List<BCR_List_Tips> GetTipsList()
	{
		return m_paramList.tips.list;
	}

	public List<BCR_List_ProgressWebView> GetProgressWebView()
	{
		return m_paramList.progressWebView.list;
	}

	public List<BCR_List_Shop> GetShop()
	{
		return m_paramList.shop.list;
	}

	public List<BCR_List_ShopCash> GetShopCash()
	{
		return m_paramList.shopCash.list;
	}

	public List<BCR_List_ShopGold> GetShopGold()
	{
		return m_paramList.shopGold.list;
	}

	public List<BCR_List_ShopItem> GetShopItem()
	{
		return m_paramList.shopItem.list;
	}
	
	public List<BCR_List_Menu> GetMenu()
	{
		return m_paramList.menu.list;
	}

	//---------------------------------------------------------------------------------------------------------
	// パラメータのロード
	//---------------------------------------------------------------------------------------------------------
	public void StartParamLoad( System.Action complete_call_back )
	{
		// Both assets are requested together; the coroutine waits for both before using either.
		m_paramRequest = OBMEREX_AssetManager.Instance.LoadAsset( "ParamList", typeof( BCR_ParamList ) );
		m_paramMessageRequest = OBMEREX_AssetManager.Instance.LoadAsset( "ParamMessageList", typeof( BCR_ParamMessageList ) );
		// Kept in a field so the coroutine can call it after the data is in place.
		m_param_load_complete_call_back = complete_call_back;

		StartCoroutine( Coroutine_LoadParameter() );
	}

	private IEnumerator Coroutine_LoadParameter()
	{
		// params
		BCR_ParamList paramList = null;
		BCR_ParamMessageList paramMessageList = null;

		// Polls once per frame until both requests report done.
		while( !m_paramRequest.IsDone() || !m_paramMessageRequest.IsDone() )
		{
			yield return null;
		}

		// If an asset has a different type, these casts throw InvalidCastException.
		paramList = (BCR_ParamList)m_paramRequest.GetAsset();
		paramMessageList = (BCR_ParamMessageList)m_paramMessageRequest.GetAsset();

		//　パラメーターセット
		OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.SetParamList( paramList );
		// Message sheets are decrypted and indexed here, inside SetParamList and Initialize.
		OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.SetParamList( paramMessageList );

		// パラメータのロード完了
		// 一部 UserData 依存のパラメータが存在するので再ロードする
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.OnParamReload();

		// Requests are released only after both assets have been handed to the managers.
		m_paramRequest.UnloadRequest();
		m_paramMessageRequest.UnloadRequest();

		m_paramRequest = null;
		m_paramMessageRequest = null;

		// コールバック
		if ( m_param_load_complete_call_back != null )
		{
			m_param_load_complete_call_back();
		}
		// Cleared so the callback fires once per StartParamLoad.
		m_param_load_complete_call_back = null;
	}

}
