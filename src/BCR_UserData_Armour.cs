/*
 * Pairs one owned armour record (UserArmour) with its master parameter row from the
 * BCR_ParamManager singleton, and derives levels, experience, evolution requirements, combat
 * power, stat values and sort keys from the two. The constructor stores the record, fills a zero
 * dbid from id, then calls OnParamReload to fetch m_param and the localized name. Most other
 * methods read m_param, and many also fetch a tuning constant from the singleton on every call, so
 * their results follow the currently loaded tables. The GetSort helpers turn one property into an
 * integer key, usually giving 0 to armour outside the requested category.
 */
using System.Collections.Generic;
using System.Linq;

using BCR;
using BCR.Network.Task;
using BCRCommon;
using P31RestKit;

/// <summary>
/// アーマー情報
/// </summary>
public class BCR_UserData_Armour
{
	/// <summary>
	/// The initializer is overwritten by the constructor, which assigns the passed record.
	/// </summary>
	private UserArmour					m_data = new UserArmour();		// 所持アーマー基礎データ
	/// <summary>
	/// Master row keyed by m_data.id; it is null when the lookup fails. The getters that check for
	/// null fall back to 0, 1 or 1.0f.
	/// </summary>
	private BCR_List_Armour				m_param;						// アーマーのパラメータ
	/// <summary>
	/// Localized name, assigned only when OnParamReload finds a master row.
	/// </summary>
	private string						m_name;							// 名前

	public BCR_UserData_Armour( UserArmour data )
	{
		m_data = data;
		// 所持データにDBがなかったら旧バージョンデータ
		if ( m_data.dbid == 0 ) m_data.dbid = m_data.id;
		// Runs after the dbid fallback so the record is complete before the master row and name
		// are fetched.
		OnParamReload();
	}

	/// <summary>
	/// DBIDの取得
	/// </summary>
	/// <returns>DBID</returns>
	public int GetDBID() { return m_data.dbid; }

	/// <summary>
	/// IDの取得
	/// </summary>
	/// <returns>ID</returns>
	public int GetID() { return m_data.id; }

	/// <summary>
	/// 取得した日時の取得
	/// </summary>
	/// <returns>取得した日時</returns>
	public int GetTime() { return m_data.time; }

	/// <summary>
	/// 装備専用キャラの取得
	/// </summary>
	/// <returns>装備専用キャラのキャラID</returns>
	public List<int> GetEqChara() { return m_data.eq_charas; }

	/// <summary>
	/// 名前の取得
	/// </summary>
	/// <returns>名前</returns>
	public string GetName () { return m_name; }

	/// <summary>
	/// アーマーの種類の取得
	/// </summary>
	/// <returns>アーマーの種類</returns>
	public int GetArmourType() { return m_param.type; }

	/// <summary>
	/// ランクの取得
	/// </summary>
	/// <returns>ランク</returns>
	public int GetRank() { return m_param.rank; }

	/// <summary>
	/// 売却額の取得
	/// </summary>
	/// <returns>売却額</returns>
	public int GetSell() { return m_param.buy_cache; }

	/// <summary>
	/// アーマーのパラメータを返す
	/// </summary>
	/// <returns>アーマーのパラメータ</returns>
	public BCR_List_Armour GetParam() { return m_param; }

	/// <summary>
	/// 現在のレベルの取得
	/// </summary>
	/// <returns>現在のレベル</returns>
	public int GetLevel() { return m_data.lv; }

	/// <summary>
	/// 最大レベルの取得
	/// 		レベルの最大値 + 現在の進化回数 * 進化時にレベル上限が拡張される値
	/// </summary>
	/// <returns>最大レベル</returns>
	public int GetLevelMax() { 
		// Each evolution raises the cap by a fixed constant. Example: max_lv 50, evo 2 and a
		// constant of 5 give 50 + 2 * 5 = 60.
		return m_param.max_lv + m_data.evo * OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.ARMOUR_LV_OVER_SIZE );
	}

	/// <summary>
	/// 次の進化時の上限レベルの取得
	/// 		レベルの最大値 + (現在の進化回数 + 1) * 進化時にレベル上限が拡張される値
	/// </summary>
	/// <returns>次の進化時の上限レベル</returns>
	public int GetLevelMaxEvo() { 
		// Same formula with one more evolution. With the numbers above it gives 50 + 3 * 5 = 65,
		// the cap after the next evolution.
		return m_param.max_lv + (m_data.evo + 1) * OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.ARMOUR_LV_OVER_SIZE );
	}

	/// <summary>
	/// 現在の経験値の取得
	/// </summary>
	/// <returns>現在の経験値</returns>
	public int GetExp() { return m_data.exp; }

	/// <summary>
	/// 次のレベルで必要な経験値の取得
	/// </summary>
	/// <returns>次のレベルで必要な経験値</returns>
	public int GetExpNextLevel()
	{
		int exp = 0;
		// Looks up the row for the current level in this armour's level table. When no row exists,
		// the method returns 0.
		BCR_List_ArmExp exp_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmExp( m_param.lv_table, m_data.lv );
		if( exp_param != null ) {
			exp = exp_param.next_exp;
		}
		return exp;
	}

	/// <summary>
	/// 合計経験値の取得
	/// </summary>
	/// <returns>合計経験値</returns>
	public int GetExpTotal()
	{
		List<BCR_List_ArmExp> table = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmExp( m_param.lv_table );
		int total = 0;
		// Adds next_exp for every row whose level is below the current level, which is the
		// experience spent reaching it. Example: lv 3, rows for level 1 (100) and level 2 (150)
		// give 250, and a current exp of 40 returns 290.
		table.ForEach( c => {
			if ( c.level < m_data.lv ) total += c.next_exp;
		} );
		return total + m_data.exp;
	}

	/// <summary>
	/// 頭部アーマーかどうか
	/// </summary>
	/// <returns>true:頭部アーマー. false:それ以外</returns>
	public bool IsHead() { return m_param.type == 1; }

	/// <summary>
	/// ボディアーマーかどうか
	/// </summary>
	/// <returns>true:ボディアーマー. false:それ以外</returns>
	public bool IsBody() { return m_param.type == 2; }

	/// <summary>
	/// アクセサリアーマーかどうか
	/// </summary>
	/// <returns>true:アクセサリアーマー. false:それ以外</returns>
	public bool IsAccessory() { return m_param.type == 3; }

    #region Combine

	/// <summary>
	/// 基本能力強化値	
	/// </summary>
	/// <returns>基本能力強化値</returns>
	public float GetCombineBaseFx() { return m_param.cmb_fx; }

	/// <summary>
	/// 合成素材の費用
	/// </summary>
	/// <returns>合成素材の費用</returns>
	public int GetCombineMaterialCash() { return m_param.cmb_cash; }

	/// <summary>
	/// 合成素材経験値	
	/// </summary>
	/// <returns>合成素材経験値</returns>
	public int GetCombineMaterialExp() {
		int total_exp = GetExpTotal();
		// The constant is a percentage. It is multiplied by 0.01f to get a fraction of the
		// armour's total experience.
		int total_rate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.ARMOUR_COMBINE_TOTAL_EXP_RATE );
		float total_fx = total_rate * 0.01f;
		// Floors before the int cast. Example: total 290 at rate 50 gives floor(145.0) = 145.
		float exp_fx = UnityEngine.Mathf.Floor( total_exp * total_fx );

		// The flat cmb_exp from the master row is added on top of the percentage share.
		return (int)exp_fx + m_param.cmb_exp;
	}

	/// <summary>
	/// 素材タイプ
	/// </summary>
	/// <returns>素材タイプ</returns>
	public BCR_Define_Character GetMaterialType() { return (BCR_Define_Character)m_param.material_type; }
	/// <summary>
	/// 素材タイプの取得
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <returns>true:指定したタイプ. false:それ以外</returns>
	public bool IsMaterialType( BCR_Define_Character type) { return (int)type == m_param.material_type; }
	/// <summary>
	/// 素材タイプが通常であるかどうか
	/// </summary>
	/// <returns>true:通常. false:通常以外</returns>
	public bool IsMaterialTypeNormal() { return (int)BCR_Define_Character.Normal == m_param.material_type; }
	/// <summary>
	/// 素材タイプが強化素材であるかどうか
	/// </summary>
	/// <returns>true:強化素材. false:強化素材以外</returns>
	public bool IsMaterialTypeStrength() { return (int)BCR_Define_Character.Strength == m_param.material_type; }
	/// <summary>
	/// 素材タイプが進化素材であるかどうか
	/// </summary>
	/// <returns>true:進化素材. false:進化素材以外</returns>
	public bool IsMaterialTypeEvolution() { return (int)BCR_Define_Character.Evolution == m_param.material_type; }
	/// <summary>
	/// 素材タイプが売却用の素材であるかどうか
	/// </summary>
	/// <returns>true:売却用の素材. false:売却用の素材以外</returns>
	public bool IsMaterialTypeSale() { return (int)BCR_Define_Character.Sale == m_param.material_type; }

    #endregion    

    #region Evolution

	/// <summary>
	/// 進化のID情報の取得
	/// </summary>
	/// <returns>進化IDの情報</returns>
	public int GetLimitOverID() {
		return m_param.lv_over_id;
	}
	/// <summary>
	/// 進化回数の取得
	/// </summary>
	/// <returns>進化回数</returns>
	public int GetEvolution() { return m_data.evo; }		// データ側の進化回数

	/// <summary>
	/// 進化費用の取得
	/// </summary>
	/// <returns>進化費用</returns>
	public int GetEvolutionCash()
	{
		// Cost grows linearly with the evolution about to happen. With lv_over_cash 1000, evo 0
		// costs 1000 and evo 2 costs 3000.
		return m_param.lv_over_cash * ( m_data.evo + 1 );
	}

	/// <summary>
	/// レベルの進化が可能かどうか
	/// </summary>
	/// <returns>true:可能. false:不可能</returns>
	public bool CanEvolutionLevel()
	{ 
		// Both the current level must have reached the current cap and the cap must still be below
		// the global limit constant.
		return GetLevel() >= GetLevelMax() && IsEvoLvLimitOver();
	}
	/// <summary>
	/// 進化回数が上限に達していないかどうか
	/// </summary>
	/// <returns>true:可能. false:不可能</returns>
	public bool CanEvolutionMaterial()
	{
		// limit_count comes from the limit-over row selected by this armour's lv_over_id. Once evo
		// reaches it, evolution is refused.
		return GetLimitTableData().limit_count > GetEvolution();
	}
	/// <summary>
	/// 進化することができるかどうか
	/// </summary>
	/// <returns>true:可能. false:不可能</returns>
	public bool CanEvolution() { 
		return CanEvolutionLevel () && CanEvolutionMaterial ();
	}
	/// <summary>
	/// 進化の上限レベルが到達したかどうか
	/// </summary>
	/// <returns>true:到達. false:未到達</returns>
	public bool IsEvoLvLimitOver() {
		// Strict comparison, so a cap equal to ARMOUR_LIMIT_MAX_LV counts as no longer evolvable.
		return (OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.ARMOUR_LIMIT_MAX_LV ) > GetLevelMax() );
	}
	/// <summary>
	/// 進化の際に参照するデータを返す
	/// </summary>
	/// <returns>進化参照データ</returns>
	public BCR_List_ArmLimitOver GetLimitTableData()
	{ 
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmLimitOver( GetLimitOverID() );
	}
	/// <summary>
	/// 進化に必要な同一アーマーを持っているかどうかを返す
	/// </summary>
	/// <returns>true:所持数が足りている. false:それ以外</returns>
	public bool IsEvoSameArmour()
	{
		BCR_List_ArmLimitOver limitover = GetLimitTableData();
		// When the row asks for no copies (same_armour below 1), the method returns false as well.
		// A false result therefore does not by itself mean copies are missing.
		if ( 1 <= limitover.same_armour ) {
			// Counts matching armour held by the player through the BCR_UserData singleton,
			// passing both this id and this dbid.
			int haveCnt = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmourByIdCount( GetID(), GetDBID() );
			if ( limitover.same_armour <= haveCnt ) {
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// 進化素材の数
	/// </summary>
	/// <returns>各IDに必要な進化素材の数</returns>
	public int GetEvolutionMatCnt( int _no )
	{
		int materialCount = 0;
		// Slot indexes 0, 1 and 2 map to material columns 1, 2 and 3. Any other index yields 0.
		if( 0 == _no ) {
			materialCount = GetEvolutionMatCnt1();
		} else if( 1 == _no ) {
			materialCount = GetEvolutionMatCnt2();
		} else if( 2 == _no ) {
			materialCount = GetEvolutionMatCnt3();
		}

		return materialCount;
	}

	/// <summary>
	/// 進化素材1の数
	/// </summary>
	/// <returns>ID1に必要な進化素材の数</returns>
	private int GetEvolutionMatCnt1() {
		BCR_List_ArmLimitOver limitover = GetLimitTableData();
		// A base count plus a per-evolution increment. Example: 1st 2, cnt 1 and evo 3 give 2 + 1
		// * 3 = 5. The next two methods apply the same formula to columns 2 and 3.
		return limitover.armour_id_1_1st + limitover.armour_id_1_cnt * GetEvolution();
	}

	/// <summary>
	/// 進化素材2の数
	/// </summary>
	/// <returns>ID2に必要な進化素材の数</returns>
	private int GetEvolutionMatCnt2() {
		BCR_List_ArmLimitOver limitover = GetLimitTableData();
		return limitover.armour_id_2_1st + limitover.armour_id_2_cnt * GetEvolution();
	}

	/// <summary>
	/// 進化素材3の数
	/// </summary>
	/// <returns>ID3に必要な進化素材の数</returns>
	private int GetEvolutionMatCnt3() {
		BCR_List_ArmLimitOver limitover = GetLimitTableData();
		return limitover.armour_id_3_1st + limitover.armour_id_3_cnt * GetEvolution();
	}


    #endregion    

	/// <summary>
	/// 戦闘力の取得
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>戦闘力</returns>
	public int GetBattlePower( int charaID ) {

		if ( m_param == null ) return 0 ;

		// Multiplier applied only when the character is in the affinity list. Otherwise rate stays
		// 1.0f.
		float affinityRate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.ARMOUR_AFFINITY_BATTLEPOWER_RATE ) ;
		float rate = IsAffinity( charaID ) ? affinityRate : 1.0f ;
		// Level-scaled base from the static helper, so at level 1 it equals combatpower.
		float baseValue = GetBattlePowerBase( m_param, GetLevel() ) ;
		// The int cast truncates. Example: 145 * 1.2f = 174.0 gives 174.
		return (int)( baseValue * rate ) ;
	}

	/// <summary>
	/// 戦闘力の取得
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <param name="upLevel">アップするレベル</param>
	/// <returns>戦闘力</returns>
	public int GetBattlePowerUpgrade( int charaID, int upLevel ) {

		if ( m_param == null ) return 0 ;

		float affinityRate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.ARMOUR_AFFINITY_BATTLEPOWER_RATE ) ;
		float rate = IsAffinity( charaID ) ? affinityRate : 1.0f ;
		// Here upLevel multiplies lv_combatpower directly, without the minus one used by
		// GetBattlePowerBase. Example: combatpower 100, lv_combatpower 10 and upLevel 3 give 130.
		float baseValue = m_param.combatpower + ( upLevel * m_param.lv_combatpower ) ;
		return (int)( baseValue * rate ) ;
	}

	/// <summary>
	/// レベルアップ時の文字列取得
	/// </summary>
	/// <returns>レベルアップ時の文字列</returns>
	public string GetStringEffectLevelUpDo() {

		// Builds one newline-terminated line for each stat whose per-level growth is positive, in
		// a fixed order. If no stat grows, it returns an empty string.
		string	str = string.Empty;

		if ( 0 < m_param.resist_value_levelup ) {
			str += BCF_OutGame_Utility.GetStringArmourAttribute ( this ) + "\n";
		}
		if ( 0 < m_param.reload_lvup ) {
			str += BCF_OutGame_Utility.GetStringArmourReload ( this ) + "\n";
		}
		if ( 0 < m_param.range_lvup ) {
			str += BCF_OutGame_Utility.GetStringArmourRange ( this ) + "\n";
		}
		if ( 0 < m_param.life_lvup ) {
			str += BCF_OutGame_Utility.GetStringArmourLife ( this ) + "\n";
		}
		if ( 0 < m_param.other_resist_value_levelup ) {
			str += BCF_OutGame_Utility.GetStringArmourOther ( this ) + "\n";
		}
		if ( 0 < m_param.power_lvup ) {
			str += BCF_OutGame_Utility.GetStringArmourPowerToLoadout ( this ) + "\n";
		}
		if ( 0 < m_param.burstguage_auto_lvup ) {
			str += BCF_OutGame_Utility.GetStringArmourBurstguageAuto ( this ) + "\n";
		}
		return str;
	}

	/// <summary>
	/// 相性ボーナスの発動判定
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>true:相性ボーナス発動. false:相性ボーナス未発動</returns>
	public bool IsAffinity( int charaID ) {

		if ( m_param == null ) {
			return false;
		}
		// True if any entry in the affinity list equals the character id.
		return m_param.affinity_chara.Any( c => c == charaID );
	}

	/// <summary>
	/// 専用アーマーの判定
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>true:専用. false:専用ではない</returns>
	public bool IsPersonal( int charaID ) {

		if ( m_param == null ) {
			return false;
		}
		return m_param.personal_Chara.Any( c => c == charaID );
	}

	/// <summary>
	/// This overload takes no character id. It reports whether the personal list contains the entry
	/// 0.
	/// </summary>
	public bool IsPersonal() {
		
		if ( m_param == null ) {
			return false;
		}
		return m_param.personal_Chara.Any( c => c == 0 );
	}

	/// <summary>
	/// 相性キャラの色取得
	/// </summary>
	/// <returns>相性キャラの持つ色</returns>
	public UnityEngine.Color GetColorAffinity() {

		// Only index 0 of the affinity list is read, so any later affinity characters never affect
		// the colour.
		BCR_List_Character ch = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.affinity_chara[0]);	// 相性は最初の1体だけ参照する

		string	str = ch.color;
		// Only a non-empty string of exactly six characters is parsed. The parsed alpha is then
		// forced to 1.
		if ( false == string.IsNullOrEmpty( str ) && (str.Length == 6) ) {
			UnityEngine.Color	color = NGUIText.ParseColor( str, 0 );
			color.a = 1.0f;
			return color;
		}
		return new UnityEngine.Color( 0.9372549f, 0.6862745f, 0.0f, 255.0f );	// 対応した色でない場合はデフォルト
	}

	/// <summary>
	/// 専用キャラの色取得
	/// </summary>
	/// <returns>専用キャラの持つ色</returns>
	public UnityEngine.Color GetColorPersonal() {

		// Same steps as GetColorAffinity, but it reads the first entry of the personal list.
		BCR_List_Character ch = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.personal_Chara[0]);	// 専用は最初の1体だけ参照する

		string	str = ch.color;
		if ( false == string.IsNullOrEmpty( str ) && (str.Length == 6) ) {
			UnityEngine.Color	color = NGUIText.ParseColor( str, 0 );
			color.a = 1.0f;
			return color;
		}
		return new UnityEngine.Color( 0.9372549f, 0.6862745f, 0.0f, 255.0f );	// 対応した色でない場合はデフォルト
	}

	/// <summary>
	///  相性キャラの名前の取得
	/// </summary>
	/// <param name="_charaID">キャラID</param>
	/// <returns>相性キャラの名前</returns>
	public string GetNameAffinity( int _charaID ) {

		// The name always comes from the first affinity entry; the _charaID argument is not
		// consulted. A missing character row yields an empty string.
		BCR_List_Character ch = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.affinity_chara[0]);	// 相性は最初の1体だけ参照する
		string	str = string.Empty;
		if (ch != null) {				
			// The character's key_name is resolved through the Character message sheet.
			str = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Character, ch.key_name);
		}
		return str;
	}

	/// <summary>
	/// 専用キャラの名前の取得
	/// </summary>
	/// <param name="_charaID">キャラID</param>
	/// <returns>専用キャラの名前</returns>
	public string GetNamePersonal( int _charaID ) {

		// Same steps as GetNameAffinity, reading the first entry of the personal list.
		BCR_List_Character ch = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.personal_Chara[0]);	// 専用は最初の1体だけ参照する
		string	str = string.Empty;
		if (ch != null) {				
			str = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Character, ch.key_name);
		}
		return str;
	}

	/// <summary>
	/// 相性判定用のソート値の取得
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>ソポト値</returns>
	public int GetSortPersonal(int charaID) {
		// Personal is tested first, so armour that is both personal and affinity for the character
		// scores 2. Affinity alone scores 1 and neither scores 0.
		return IsPersonal( charaID ) ? 2 : IsAffinity( charaID ) ? 1 : 0;
	}

	/// <summary>
	/// 入手順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortTime( int _category ) {
		// Armour outside the category gets 0, so it groups at one end whatever its acquisition
		// time.
		return GetArmourType() == _category ? GetTime() : 0;
	}

	/// <summary>
	/// 戦闘力順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <param name="_charaID">キャラID</param>
	/// <returns>ソポト値</returns>
	public int GetSortBattle( int _category, int _charaID ) {
		// The +1 keeps matching armour with 0 power apart from non-matching armour, which all get
		// 0.
		return GetArmourType() == _category ? GetBattlePower( _charaID ) + 1 : 0;
	}

	/// <summary>
	/// 種類順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortType( int _category ) {
		// Inverted from the other keys: the matching category gets 0 and others get their type
		// number. For category 2, body gets 0, head 1 and accessory 3.
		return GetArmourType() == _category ? 0 : GetArmourType();
	}

	/// <summary>
	/// ランク順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortRank( int _category ) {
		return GetArmourType() == _category ? GetRank() : 0;
	}

	/// <summary>
	/// 進化順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortEvolution( int _category ) {
		return GetArmourType() == _category ? GetEvolution() : 0;
	}
	
	/// <summary>
	/// 相性順のソート値の取得
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortPersonalCategory(int charaID, int _category) {
		// Unlike GetSortPersonal, personal and affinity both score 2 here. Other matching armour
		// scores 1 and non-matching armour scores 0.
		return GetArmourType() == _category ? IsPersonal( charaID ) ? 2 : IsAffinity( charaID ) ? 2 : 1 : 0;
	}


	/// <summary>
	/// レベル順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortLevel(int _category) {
		// Matching category above level 1 gives 2, another category above level 1 gives 1, and any
		// level-1 armour gives 0 whatever its category.
		return (GetArmourType() == _category && GetLevel() > 1) ? 2 : GetLevel() > 1 ? 1 : 0;
	}

	/// <summary>
	/// 売却額順のソート値の取得
	/// </summary>
	/// <param name="_category">アーマーの種類</param>
	/// <returns>ソポト値</returns>
	public int GetSortSell( int _category ) {
		return GetArmourType() == _category ? GetSell() : 0;
	}


	/// <summary>
	/// 指定したレベルで計算した基本戦闘力を取得する
	/// </summary>
	/// <param name="armour">アーマーのパラメータ</param>
	/// <param name="level">アーマーのレベル</param>
	/// <returns>戦闘力</returns>
	public static float GetBattlePowerBase( BCR_List_Armour armour, int level ) {
		// Level 1 adds nothing to combatpower. Example: combatpower 100, lv_combatpower 5 and
		// level 10 give 100 + 9 * 5 = 145.
		return armour.combatpower + ( ( level - 1 ) * armour.lv_combatpower ) ;
	}

	/// <summary>
	/// 属性耐性の取得
	/// </summary>
	/// <returns>int型配列</returns>
	public int[] GetResistAttribute () { return (m_param != null) ? m_param.resist_attribute : null; }

	/// <summary>
	/// 属性耐性の値を返す
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>属性耐性値</returns>
	public int GetResistAttributeValue( int charaID ) {
		
		if ( m_data != null && m_param != null ) {

			// Grows from level 1. Example: resist_value 20, resist_value_levelup 2 and lv 6 give
			// 30.
			int resist = m_param.resist_value + ( m_param.resist_value_levelup * ( m_data.lv - 1 ) );
			float rate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.ARMOUR_AFFINITY_REGIST_RATE );
			// The affinity multiplier is applied and the product truncated. For example 30 * 1.5f
			// becomes 45.
			return IsAffinity( charaID ) ? (int)( resist * rate ) : resist;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// 射程に対しての値の取得
	/// </summary>
	/// <returns>射程に対しての値</returns>
	public float GetRangeValue() {
		
		if ( m_data != null && m_param != null ) {
			// Same level-minus-one growth as the other stats. Without a record or master row it
			// returns 1.0f rather than 0.
			return m_param.range + ( m_param.range_lvup * ( m_data.lv - 1 ) );
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// リロードに対しての値の取得
	/// </summary>
	/// <returns>リロードに対しての値</returns>
	public float GetReloadValue() {

		if ( m_data != null && m_param != null ) {
			// Same base plus growth times (lv - 1) pattern, using the reload columns.
			return m_param.reload + ( m_param.reload_lvup * ( m_data.lv - 1 ) );
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// バースト発動時間に対しての値の取得
	/// </summary>
	/// <returns>バースト発動時間に対しての値</returns>
	public float GetPowerValue() {

		if ( m_data != null && m_param != null ) {
			// Same pattern with the power columns.
			return m_param.power + ( m_param.power_lvup * ( m_data.lv - 1 ) ) ;
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// 闇・光耐性の値の取得
	/// </summary>
	/// <returns>闇・光耐性の値</returns>
	public float GetOtherValue() {

		if ( m_data != null && m_param != null ) {
			// Same pattern with the other_resist columns.
			return m_param.other_resist_value + ( m_param.other_resist_value_levelup * ( m_data.lv - 1 ) ) ;
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// バースト自動ゲージの獲得に対する値の取得
	/// </summary>
	/// <returns>バースト自動ゲージの獲得に対する値</returns>
	public float GetBurstguageAutoValue() {

		if ( m_data != null && m_param != null ) {
			// Same pattern with the burstguage_auto columns.
			return m_param.burstguage_auto + ( m_param.burstguage_auto_lvup * ( m_data.lv - 1 ) );
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// HPに対して値を獲得する
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <returns>HPに対しての値</returns>
	public int GetLifeValue( int charaID ) {
		
		if ( m_data != null && m_param != null ) {

			// Example: life 100, life_lvup 10 and lv 3 give 120 before any affinity multiplier.
			int life = m_param.life + ( m_param.life_lvup * ( m_data.lv - 1 ) ) ;
			float rate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.ARMOUR_AFFINITY_LIFE_RATE );
			return IsAffinity( charaID ) ? (int)( life * rate ) : life;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// HPに対して値を獲得する
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <param name="level">アーマーのレベル</param>
	/// <returns>HPに対しての値</returns>
	public int GetLifeValue( int charaID, int level ) {

		if ( m_data != null && m_param != null ) {

			// Uses the caller's level instead of the stored one, so a value can be computed for a
			// level the armour has not reached.
			int life = m_param.life + ( m_param.life_lvup * ( level - 1 ) );
			float rate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.ARMOUR_AFFINITY_LIFE_RATE );
			return IsAffinity( charaID ) ? (int)( life * rate ) : life;
		} else {
			return 1;
		}
	}

	/// <summary>
	///  バーストの有無の判定
	/// </summary>
	/// <returns>true:有り. false:無し</returns>
	public bool HasBurst() {
		// A burst id of 0 means no burst. A missing master row also yields 0 through GetBurstId.
		return 0 != GetBurstId();
	}

	/// <summary>
	/// バーストのIDの取得
	/// </summary>
	/// <returns>バーストのID</returns>
	public int GetBurstId() {
		return ( m_param != null ) ? m_param.burst_id : 0;
	}

	/// <summary>
	/// バーストを割るのに必要なゲージ量
	/// </summary>
	/// <returns>ゲージ量</returns>
	public int GetBurstGuage() {

		if ( m_data != null && m_param != null ) {
			// The required gauge shrinks with level. Example: burstguage 100, burstguage_levelup 5
			// and lv 4 give 100 - 15 = 85.
			return m_param.burstguage - ( m_param.burstguage_levelup * ( m_data.lv - 1 ) );
		} else {
			return 1;
		}
	}

	/// <summary>
	/// パラメータの再読み込み
	/// </summary>
	public void OnParamReload() {
		
		if ( m_data == null ) {
			UnityEngine.Debug.LogError ("UserArmour is null");
			return;
		}
		
		// The master row is keyed by id, not dbid.
		m_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour ( m_data.id );

		// On failure m_param is left null and m_name keeps whatever it held before.
		if ( m_param == null ) {
			UnityEngine.Debug.LogError ("Invalid armour id = " + m_data.id );
			return;
		}
		// The name is resolved from the master row's key_name through the Armour message sheet.
		m_name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage ( BCR_ParamMessageManager.Sheet.Armour, m_param.key_name );
	}
}
