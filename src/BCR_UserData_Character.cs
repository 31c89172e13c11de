/*
 * Holds one player character's state as received from the server and derives display and battle
 * values from it using the character, level and experience master tables fetched through
 * BCR_ParamManager. Receive, or ReceiveSelect picking from the list stored by ReceiveList, stores
 * the raw record. It then resolves the equipped loadout and armour IDs into objects and calls
 * _OnParamReload, which caches the name, help text, level row and experience row and computes
 * life, speed and endurance. Update recomputes ticket counts and time to the next recovery from
 * completion timestamps. The gauge and battle-power methods read the cached master rows, so they
 * depend on a Receive, OnParamReload or RecieveMbUser having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// ユーザーデータ:キャラクター
/// </summary>
public class BCR_UserData_Character {
	/// <summary>
	/// Owning user data; here it serves only as the clock in Update and is handed on to clones.
	/// </summary>
	private BCR_UserData mp_user_data;						// ユーザーデータ

	/// <summary>
	/// Starts as an empty record rather than null, so the null-guarded getters return its default
	/// fields before any Receive; Receive later stores the received object itself in its place.
	/// </summary>
	private BCR.Network.Task.UserCharacter m_data = new BCR.Network.Task.UserCharacter();		// データ
	/// <summary>
	/// Set only by ReceiveList; ReceiveSelect searches it by character id.
	/// </summary>
	private List<BCR.Network.Task.UserCharacter> m_list;							// 選択リスト

	/// <summary>
	/// Character master row, filled by _OnParamReload; while it is null, GetBattleType returns an
	/// empty string, GetLoadoutSlot returns 3 and GetColor falls back to character 1.
	/// </summary>
	private BCR_List_Character m_param;						// マスタ
	/// <summary>
	/// Cleared in _OnParamReload just before its life, speed and defense values feed the cached
	/// stats.
	/// </summary>
	private BCR_UserData_Ability m_ability = new BCR_UserData_Ability();				// 装備パラメータ
	/// <summary>
	/// Level row for the current character id and level; read by battle power, the gauge methods
	/// and Life, Speed and Endurance.
	/// </summary>
	private BCR_List_ChaLv m_param_lv;						// レベルマスタ
	/// <summary>
	/// Experience row for the current level; GetExpNextLevel reads its required_exp.
	/// </summary>
	private BCR_List_ChaExp m_param_exp;						// レベル経験値マスタ

	/// <summary>
	/// Built by UpdateEquipLoadouts with one entry per equipped ID, keeping null where no loadout
	/// matched, so entry i stays aligned with slot i; readers skip nulls.
	/// </summary>
	private List<BCR_UserData_Loadout> m_eq_loadouts = new List<BCR_UserData_Loadout>();		// 装備ローダウン
	/// <summary>
	/// Unlike the loadout list, unmatched armour IDs are dropped, so positions here do not line up
	/// with m_data.eq_armours.
	/// </summary>
	private List<BCR_UserData_Armour> m_eq_armours = new List<BCR_UserData_Armour>();		// 装備アーマー
	private string m_name;								// 名称
	private string m_help;								// 説明
	/// <summary>
	/// Seconds until the next small ticket recovers, computed by Update; 0 once the tickets are
	/// full.
	/// </summary>
	private int m_sbticket_next_rest;							// スモールチケット回復までの秒数
	private int m_mbticket_next_rest;							// ミディアムチケット回復までの秒数
	/// <summary>
	/// Cached result of Life at the last reload, including ability and armour bonuses, unlike
	/// GetLifeParameter which returns the raw level value.
	/// </summary>
	private int m_life;								// ライフ
	private float m_speed;								// スピード
	private int m_endurance;							// ダウン耐久

	// <summary>
	// コンストラクタ
	// </summary>
	public BCR_UserData_Character( BCR_UserData udata ) { mp_user_data = udata; }
	/// <summary>
	/// データID
	/// </summary>
	/// <returns>データID</returns>
	public int GetID() { return m_data == null ? 0 : m_data.id; }
	/// <summary>
	/// レベル
	/// </summary>
	/// <returns>レベル</returns>
	public int GetLevel() { return m_data == null ? 1 : m_data.clv; }
	/// <summary>
	/// レベルMAX
	/// </summary>
	/// <returns>レベルMAX</returns>
	public int GetLevelMax() { return OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_CHARA_LEVEL ); }
	/// <summary>
	/// レベルがMAXかどうか
	/// </summary>
	/// <returns>レベルがMAXならばtrue</returns>
	public bool IsLevelMax() { return GetLevel() >= GetLevelMax(); }
	/// <summary>
	/// 身体レベルを返す
	/// </summary>
	/// <returns>レベル</returns>
	public int GetLevelPhysical() { return -99999999; }
	/// <summary>
	/// ローダウンレベルを返す
	/// </summary>
	/// <returns>レベル</returns>
	public int GetLevelLoadout() { return -99999999; }
	/// <summary>
	/// 名称
	/// </summary>
	/// <returns>名称</returns>
	public string GetName() { return m_name; }
	/// <summary>
	/// ヘルプ
	/// </summary>
	/// <returns>ヘルプ</returns>
	public string GetHelp() { return m_help; }
	/// <summary>
	/// 戦闘タイプ
	/// </summary>
	/// <returns>タイプ文字列</returns>
	public string GetBattleType() { return m_param == null ? string.Empty : OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Character, m_param.battle_type ); }
	/// <summary>
	/// データを返す
	/// </summary>
	/// <returns>データ</returns>
	public BCR_List_Character GetParam() { return m_param; }
	/// <summary>
	/// データを返す
	/// </summary>
	/// <returns>データ</returns>
	public BCR.Network.Task.UserCharacter GetData() { return m_data; }
	/// <summary>
	/// アビリティを返す
	/// </summary>
	/// <returns>アビリティ</returns>
	public BCR_UserData_Ability GetAbility() { return m_ability; }
	/// <summary>
	/// スモールチケットの今の値を返す
	/// </summary>
	/// <returns>スモールチケットの今の値</returns>
	public int GetSBTicketNow() { return m_data == null || m_data.ticket_s == null ? 0 : m_data.ticket_s.now; }
	/// <summary>
	/// スモールチケットの最大値を返す
	/// </summary>
	/// <returns>スモールチケットの最大値</returns>
	public int GetSBTicketMax() { return m_data == null || m_data.ticket_s == null ? 0 : m_data.ticket_s.max; }
	/// <summary>
	/// スモールチケットの回復する時間を返す
	/// </summary>
	/// <returns>スモールチケットの溜まる時間</returns>
	public int GetSBTicketCmpTime() { return m_data == null || m_data.ticket_s == null ? 0 : m_data.ticket_s.time; }
	/// <summary>
	/// スモールチケットの残り時間を返す
	/// </summary>
	/// <returns>スモールチケット残り時間返す</returns>
	public int GetSBTicketRestTime() { return m_sbticket_next_rest; }
	/// <summary>
	/// ミディアムチケットの今の値を返す
	/// </summary>
	/// <returns>ミディアムチケットの今の値</returns>
	public int GetMBTicketNow() { return m_data == null || m_data.ticket_m == null ? 0 : m_data.ticket_m.now; }
	/// <summary>
	/// ミディアムチケットの最大値を返す
	/// </summary>
	/// <returns>ミディアムチケットの最大値</returns>
	public int GetMBTicketMax() { return m_data == null || m_data.ticket_m == null ? 0 : m_data.ticket_m.max; }
	/// <summary>ミディアムチケットの回復する時間を返す</summary>
	/// <returns>ミディアムチケットの溜まる時間</returns>
	public int GetMBTicketCmpTime() { return m_data == null || m_data.ticket_m == null ? 0 : m_data.ticket_m.time; }
	/// <summary>ミディアムチケットの残り時間を返す</summary>
	/// <returns>ミディアムチケット残り時間返す</returns>
	public int GetMBTicketRestTime() { return m_mbticket_next_rest; }
	/// <summary>
	/// 装備ローダウンを返す
	/// </summary>
	/// <returns>ローダウン</returns>
	public List<BCR_UserData_Loadout> GetEquiptLoadouts() { return m_eq_loadouts; }
	/// <summary>
	/// 装備ローダウンをカテゴリ指定で返す
	/// </summary>
	/// <param name="loadoutCate">ローダウンカテゴリ</param>
	/// <returns>ローダウンリスト</returns>
	public List<BCR_UserData_Loadout> GetEquiptLoadouts( int loadoutCate ) {
		// FindAll builds a new list, so callers can change it without touching the equipped list;
		// null slots are left out.
		return m_eq_loadouts.FindAll( c => c != null && c.GetCategory() == loadoutCate );
	}
	/// <summary>
	/// 装備アーマーを返す
	/// </summary>
	/// <returns>アーマーリスト</returns>
	public List<BCR_UserData_Armour> GetEquipArmours() { return m_eq_armours; }
	/// <summary>
	/// 指定したローダウンが装備されているかどうか
	/// </summary>
	/// <param name="loadoutId">ローダウンID</param>
	/// <returns>指定したローダウンが装備されているならばtrue</returns>
	public bool IsEquipLoadout( int loadoutId ) { return m_eq_loadouts.Exists( c => c != null && c.GetID() == loadoutId ); }
	/// <summary>
	/// 指定したアーマーが装備されているかどうか
	/// </summary>
	/// <param name="armour_dbid">アーマーID</param>
	/// <returns>指定したアーマーが装備されているならばtrue</returns>
	public bool IsEquipArmour( int armour_dbid ) { return m_eq_armours.Exists( c => c != null && c.GetDBID() == armour_dbid ); }
	/// <summary>
	/// 装備しているローダウンの数を返す
	/// </summary>
	/// <returns>装備しているローダウンの数を返す</returns>
	public int GetEquiptLoadoutCount() {
		// Counts nonzero IDs in the raw server list rather than resolved objects, so an ID that
		// matched no loadout still counts.
		return m_data.eq_loadouts.Count( c => c != 0 );
	}
	/// <summary>
	/// フィールド上でのローダウンを返す
	/// 最大数で返す
	/// </summary>
	/// <returns>ローダウン</returns>
	public List<BCR_UserData_Loadout> GetEquiptLoadoutsOutGame() {
		// Always returns exactly three entries for display. An index past the resolved list
		// becomes a locked placeholder. A null slot becomes locked when its index is at or beyond
		// first_slot, otherwise empty. Example: first_slot 2 and resolved list [A, null] give [A,
		// Empty, Lock].
		var load_outs = new List<BCR_UserData_Loadout>();
		var get_count = GetEquiptLoadouts().Count;

		for( var i = 0; i < 3; i++ ) {
			if( i > get_count - 1 ) {
				var load_out = new BCR.Network.Task.UserLoadout();
				load_out.id = BCR_UserData_Loadout.LockId;
				var data = new BCR_UserData_Loadout( load_out, null );
				load_outs.Add( data );
				continue;
			}

			var data_load_out = GetEquiptLoadouts()[ i ];
			if( data_load_out == null ) {
				var load_out = new BCR.Network.Task.UserLoadout();

				// i > first_slot - 1 means the index is at or beyond the unlocked slot count;
				// m_param is read without a null check, so this branch needs a loaded master row.
				if( i > m_param.first_slot - 1 ) {
					load_out.id = BCR_UserData_Loadout.LockId;
				} else {
					load_out.id = BCR_UserData_Loadout.EmptyId;
				}

				data_load_out = new BCR_UserData_Loadout( load_out, null );
			}
			load_outs.Add( data_load_out );
		}

		return load_outs;
	}
	/// <summary>
	/// 装備しているローダウン購入に必要なコイン数を返す
	/// </summary>
	/// <returns>装備しているローダウン購入に必要なコイン数</returns>
	public int GetEquipLoadoutCost() {
		// Sums each equipped loadout's cash cost as priced for this character id; null slots add
		// nothing.
		var cost = 0;
		for( var i = 0; i < m_eq_loadouts.Count; i++ ) {
			if( m_eq_loadouts[ i ] == null ) {
				continue;
			}
			cost += m_eq_loadouts[ i ].GetCashCost( GetID() );
		}
		return cost;
	}
	/// <summary>
	/// Picks a colour in three steps: this character's master colour, then character 1's master
	/// colour, then a fixed colour. A code is used only when it is exactly six characters long, and
	/// its alpha is forced to opaque.
	/// </summary>
	public Color GetColor() {
		if( m_param != null ) {
			string color_code = m_param.color;
			if( !string.IsNullOrEmpty( color_code ) && color_code.Length == 6 ) {
				Color color = NGUIText.ParseColor( color_code, 0 );
				color.a = 1.0f;
				return color;
			}
		}

		// Falls through here when m_param is null or its colour code is missing or not six
		// characters.
		if( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance != null ) {
			var param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( 1 );
			if( param != null ) {
				string color_code = param.color;
				if( !string.IsNullOrEmpty( color_code ) && color_code.Length == 6 ) {
					Color color = NGUIText.ParseColor( color_code, 0 );
					color.a = 1.0f;
					return color;
				}
			}
		}

		// Fixed colour used when neither master row has a usable code.
		return new Color( 0.98039216f, 0.11764706f, 0.0f, 255.0f );
	}

	/// <summary>
	/// データを複製し返す
	/// </summary>
	/// <returns>複製したデータ</returns>
	public BCR_UserData_Character Clone() {
		// Makes a shallow copy: the clone gets a new m_data record, but the ticket objects, ID
		// lists, master rows and both equipped lists are shared with this instance, so
		// UpdateEquipLoadouts on either one clears the same list.
		var new_data = new BCR_UserData_Character( mp_user_data );

		// Only the fields assigned below are copied; others such as physical, loadouts and cash
		// are not. m_ability is not copied either, so the clone keeps its own new ability object.
		new_data.m_data = new BCR.Network.Task.UserCharacter();
		new_data.m_data.id = m_data.id;
		new_data.m_data.clv = m_data.clv;
		new_data.m_data.exp = m_data.exp;
		new_data.m_data.ticket_s = m_data.ticket_s;
		new_data.m_data.ticket_m = m_data.ticket_m;
		new_data.m_data.eq_loadouts = m_data.eq_loadouts;
		new_data.m_data.eq_armours = m_data.eq_armours;
		new_data.m_list = m_list;
		new_data.m_param = m_param;
		new_data.m_param_exp = m_param_exp;
		new_data.m_param_lv = m_param_lv;
		new_data.m_name = m_name;
		new_data.m_help = m_help;
		new_data.m_sbticket_next_rest = m_sbticket_next_rest;
		new_data.m_mbticket_next_rest = m_mbticket_next_rest;
		new_data.m_life = m_life;
		new_data.m_speed = m_speed;
		new_data.m_endurance = m_endurance;
		new_data.m_eq_loadouts = m_eq_loadouts;
		new_data.m_eq_armours = m_eq_armours;
		return new_data;
	}

	/// <summary>
	/// 経験値を返す
	/// </summary>
	/// <returns>経験値</returns>
	public int GetExp() {
		return m_data.exp;
	}
	/// <summary>
	/// 次のレベルになるための経験値を返す
	/// </summary>
	/// <returns>次のレベルになるための経験値</returns>
	public int GetExpNextLevel() {
		// Falls back to 999 when there is no experience row, so the gauge still divides by a
		// nonzero number.
		return m_param_exp == null ? 999 : m_param_exp.required_exp;
	}
	/// <summary>
	/// 経験値ゲージを返す
	/// </summary>
	/// <returns>現在の経験値が最大値のどのくらいの割合か</returns>
	public float GetExpGauge() {
		// Fraction of the current level completed; e.g. 50 exp toward a required 200 gives 0.25.
		return (float)GetExp() / (float)GetExpNextLevel();
	}
	/// <summary>
	/// 今までの全ての経験値を返す
	/// </summary>
	/// <returns>全ての経験値</returns>
	public int GetExpAll() {
		// Adds the required_exp of every completed level to the experience within the current
		// level. Example: level 3 with 40 exp, and level 1 and 2 needing 100 and 150, gives 290.
		// Each level's row must exist.
		int ret = m_data.exp;
		int exp = 0;
		for( int lv = 1; lv < GetLevel(); lv++ ) {
			exp += OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaExp( lv ).required_exp;
		}
		return exp + ret;
	}

	/// <summary>
	/// 戦力値を返す
	/// </summary>
	/// <returns>戦力値</returns>
	public int GetBattlePower() {
		// Total power is the sum of the equipped loadouts, the equipped armours and the character
		// body.
		int loadoout = GetBattlePowerLoadout();
		int armour = GetBattlePowerArmour();
		int chara = GetBattlePowerChara();
		return loadoout + armour + chara;
	}
	/// <summary>
	/// キャラクター本体の戦力値を返す
	/// </summary>
	/// <returns>戦力値</returns>
	public int GetBattlePowerChara() {
		// Weights the raw level-row values by three constants, ignoring armour and ability
		// bonuses, then truncates. Example: life 1000 × 0.1 + endurance 50 × 2 + speed 5 × 1 gives
		// 205.
		var life_factor = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.CHARA_BATTLEPOWER_HP );
		var endurance_factor = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.CHARA_BATTLEPOWER_DOWN );
		var speed_factor = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.CHARA_BATTLEPOWER_SPEED );

		float life = m_param_lv.life * life_factor;
		float endurance = m_param_lv.endurance * endurance_factor;
		float speed = m_param_lv.speed * speed_factor;

		return (int)( life + endurance + speed );
	}
	/// <summary>
	/// ローダウンの戦力値を返す
	/// </summary>
	/// <returns>戦力値</returns>
	public int GetBattlePowerLoadout() {
		int bp = 0;
		m_eq_loadouts.ForEach( c => {
			if( c != null ) {
				// Each loadout's power is evaluated for this character id.
				bp += c.GetBattlePower( GetID() );
			}
		} );
		return bp;
	}
	/// <summary>
	/// アーマーの戦力値を返す
	/// </summary>
	/// <returns>戦力値</returns>
	public int GetBattlePowerArmour() {
		int bp = 0;
		m_eq_armours.ForEach( c => {
			if( c != null ) {
				bp += c.GetBattlePower( GetID() );
			}
		} );
		return bp;
	}

	/// <summary>
	/// ライフを返す
	/// </summary>
	/// <returns>ライフ</returns>
	public int GetLife() { return m_life; }
	/// <summary>
	/// 最大最低値を考慮しないライフを返す
	/// </summary>
	/// <returns>ライフ</returns>
	public int GetLifeParameter() {
		// Raw level value used as the gauge position; 0 without a level row.
		return m_param_lv == null ? 0 : m_param_lv.life;
	}
	/// <summary>
	/// ライフの最低値を返す
	/// </summary>
	/// <returns>ライフの最低値</returns>
	public int GetLifeMin() {
		// Lowest life among this character's level rows up to the level cap. Enumerable.Min throws
		// InvalidOperationException if no row matches.
		var min = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.life )
			.Min();
		return min;
	}
	/// <summary>
	/// ライフの最大値を返す
	/// </summary>
	/// <returns>ライフの最大値</returns>
	public int GetLifeMax() {
		var max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.life )
			.Max();
		return max;
	}
	/// <summary>
	/// ライフゲージを返す
	/// </summary>
	/// <returns>現在のライフが最大値のどのくらいか</returns>
	public float GetLifeGauge() {
		// InverseLerp clamps to 0..1 and gives 0 when min equals max. Example: min 800, max 1200
		// and value 1000 give 0.5.
		return Mathf.InverseLerp( GetLifeMin(), GetLifeMax(), GetLifeParameter() );
	}

	/// <summary>
	/// 移動スピードを返す
	/// </summary>
	/// <returns>スピード</returns>
	public float GetMoveSpeed() { return m_speed; }
	/// <summary>
	/// 最大最低値を考慮しないスピードを返す
	/// </summary>
	/// <returns>スピード</returns>
	public float GetMoveSpeedParameter() {
		return m_param_lv == null ? 0.0f : m_param_lv.speed;
	}
	/// <summary>
	/// 移動スピードの最低値を返す
	/// </summary>
	/// <returns>スピードの最低値</returns>
	public float GetMoveSpeedMin() {
		// Same scan as GetLifeMin over the speed column; it also throws when no row matches.
		var min = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.speed )
			.Min();
		return min;
	}
	/// <summary>
	/// 移動スピードの最大値を返す
	/// </summary>
	/// <returns>スピードの最大値</returns>
	public float GetMoveSpeedMax() {
		var max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.speed )
			.Max();
		return max;
	}
	/// <summary>
	/// スピードゲージを返す
	/// </summary>
	/// <returns>現在のスピードが最大値のどのくらいか</returns>
	public float GetMoveSpeedGauge() {
		// Position of the raw level speed between the lowest and highest speeds across this
		// character's levels.
		return Mathf.InverseLerp( GetMoveSpeedMin(), GetMoveSpeedMax(), GetMoveSpeedParameter() );
	}

	/// <summary>
	/// ダウン耐久を返す
	/// </summary>
	/// <returns>ダウン耐久</returns>
	public int GetEndurance() { return m_endurance; }
	/// <summary>
	/// 最大最低値を考慮しないダウン耐久を返す
	/// </summary>
	/// <returns>ダウン耐久</returns>
	public int GetEnduranceParameter() {
		return m_param_lv == null ? 0 : m_param_lv.endurance;
	}
	/// <summary>
	/// ダウン耐久の最低値を返す
	/// </summary>
	/// <returns>ダウン耐久の最低値</returns>
	public int GetEnduranceMin() {
		// Same scan over the endurance column, bounded by the level cap.
		var min = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.endurance )
			.Min();
		return min;
	}
	/// <summary>
	/// ダウン耐久の最大値を返す
	/// </summary>
	/// <returns>ダウン耐久の最大値</returns>
	public int GetEnduranceMax() {
		var max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLvList()
			.Where( c => c.id == GetID() && c.lv <= GetLevelMax() )
			.Select( c => c.endurance )
			.Max();
		return max;
	}
	/// <summary>
	/// ダウン耐久ゲージを返す
	/// </summary>
	/// <returns>現在のダウン耐久が最大値のどのくらいか</returns>
	public float GetEnduranceGauge() {
		// Clamped 0..1 position of the raw level endurance within this character's range.
		return Mathf.InverseLerp( GetEnduranceMin(), GetEnduranceMax(), GetEnduranceParameter() );
	}
	/// <summary>
	/// 転身スピードを返す
	/// </summary>
	/// <returns>転身スピード</returns>
	public float GetTurnBackSpeed() {
		// Read from the ability object that _OnParamReload clears.
		return m_ability.turnBack;
	}

	/// <summary>
	/// 移動しながら射撃できるかどうか
	/// </summary>
	/// <returns>移動しながら射撃できるならtrue</returns>
	public bool CanMoveShot() {
		return true;
	}
	/// <summary>
	/// 移動しながらリロードできるかどうか
	/// </summary>
	/// <returns>移動しながらリロードできるならtrue</returns>
	public bool CanMoveReload() {
		return true;
	}

	/// <summary>
	/// 装備できるローダウンスロット数
	/// </summary>
	/// <returns>スロット数</returns>
	public int GetLoadoutSlot() {
		// Unlocked slot count from the master row, or 3 when no row is loaded.
		return m_param == null ? 3 : m_param.first_slot;
	}
	/// <summary>
	/// スロットに入っているローダウンIDを返す
	/// </summary>
	/// <param name="slotId">スロットID</param>
	/// <returns>ローダウンID</returns>
	public int GetLoadoutID( int slotId ) {
		// slotId is 1-based and must map to an existing index in m_eq_loadouts when within the
		// unlocked count. A null entry reports EmptyId and a slot past the count reports LockId;
		// e.g. with 2 unlocked slots, slot 3 gives LockId.
		if( GetLoadoutSlot() >= slotId ) {
			if( m_eq_loadouts[ slotId - 1 ] != null ) {
				return m_eq_loadouts[ slotId - 1 ].GetID();
			}
			return BCR_UserData_Loadout.EmptyId;
		}
		return BCR_UserData_Loadout.LockId;
	}

	/// <summary>
	/// キャラ選択リストを返す
	/// </summary>
	/// <returns>キャラ選択リスト</returns>
	public List<BCR.Network.Task.UserCharacter> GetCharacterList() {
		return m_list;
	}

	/// <summary>
	/// 指定カテゴリのローダウンが装備できるか
	/// </summary>
	/// <param name="loadoutCate">ローダウンカテゴリ</param>
	/// <returns>対応していたらtrue</returns>
	public bool IsAffinityLoadoutCategory( int loadoutCate ) {
		return false;
	}
	/// <summary>
	/// 指定した個数以上のローダウンを装備しているか
	/// </summary>
	/// <param name="num">個数</param>
	/// <returns>指定個数以上装備しているか</returns>
	public bool IsEquipLoadoutNum( int num ) {
		// Counts list entries, null slots included.
		return m_eq_loadouts.Count >= num;
	}
	/// <summary>
	/// 装備中のローダウンで指定のカテゴリを持っているか
	/// </summary>
	/// <param name="loadoutCategory">ローダウンカテゴリ</param>
	/// <returns>trueなら持っている</returns>
	public bool HasEquipLoadoutCategory( int loadoutCategory ) {
		// Category 0 matches anything, so it returns true without looking at the equipment.
		if( loadoutCategory == 0 ) {
			return true;
		}
		return m_eq_loadouts.Exists( c =>  c != null && c.GetCategory() == loadoutCategory );
	}
	/// <summary>
	/// 戦力値が指定範囲内かどうか
	/// </summary>
	/// <param name="min">戦力値最小値</param>
	/// <param name="max">戦力値最大値</param>
	/// <returns>指定範囲内であるならばtrue</returns>
	public bool IsNeedPower( int min, int max ) {
		// A bound of zero or less means no limit on that side. (0,0) passes without computing
		// power. With power 400, (0,500) and (300,0) pass, and (300,350) fails.
		if( min <= 0 && max <= 0 ) {
			return true;
		}

		var power = GetBattlePower();
		if( min <= 0 && max > 0 && max >= power ) {
			return true;
		}

		if( min > 0 && max <= 0 && min <= power ) {
			return true;
		}

		if( min > 0 && max > 0 && min <= power && max >= power ) {
			return true;
		}

		return false;
	}
	/// <summary>
	/// 指定されたアビリティ系統及びそのインデックスを習得しているかどうか
	/// </summary>
	/// <param name="_abilityLine">アビリティ系統</param>
	/// <param name="_abilityIndex">アビリティインデックス</param>
	/// <returns>習得してればtrue</returns>
	public bool IsLearningAbility( int _abilityLine, int _abilityIndex ) {
		// _abilityLine is 1-based and indexes the abilitys array of the first physical entry only;
		// the ability counts as learned when the stored index is at least _abilityIndex.
		if( _abilityLine <= 0 ) {
			return false;
		}
		if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty( m_data.physical ) ) {
			return false;
		}
		if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty( m_data.physical[ 0 ].abilitys ) ) {
			return false;
		}
		return m_data.physical[ 0 ].abilitys[ _abilityLine - 1 ] >= _abilityIndex;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update() {
		// Nothing to recompute without a record; a missing small ticket also ends the update
		// before the medium ticket is handled.
		if( m_data == null ) {
			return;
		}

		var now = mp_user_data.Time().GetRealTime();
		if( m_data.ticket_s == null ) {
			return;
		}

		// The completion time is when the ticket is fully recovered. Before that time, turns is
		// the number of tickets still missing and the rest time is what remains of the current
		// recovery. Example: recovery 600 and diff 1500 give turns 3, rest 300 and now = max − 3.
		var cmpTime_SB = GetSBTicketCmpTime();
		if( cmpTime_SB <= now ) {
			m_data.ticket_s.now = GetSBTicketMax();
			m_sbticket_next_rest = 0;
		} else {
			var recovery = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.TICKET_SB_RECOVERY_TIME );
			var diff = cmpTime_SB - now;
			var turns = (int)Math.Ceiling( (double)diff / (double)recovery );
			m_sbticket_next_rest = diff - ( recovery * ( turns - 1 ) );
			m_data.ticket_s.now = GetSBTicketMax() - turns;
		}

		// The medium ticket uses the same arithmetic with its own recovery constant.
		var cmpTime_MB = GetMBTicketCmpTime();
		if( cmpTime_MB <= now ) {
			m_data.ticket_m.now = GetMBTicketMax();
			m_mbticket_next_rest = 0;
		} else {
			var recovery = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.TICKET_MB_RECOVERY_TIME );
			var diff = cmpTime_MB - now;
			var turns = (int)Math.Ceiling( ( (double)diff / (double)recovery ) );
			m_mbticket_next_rest = diff - ( recovery * ( turns - 1 ) );
			m_data.ticket_m.now = GetMBTicketMax() - turns;
		}
	}
	/// <summary>
	/// パラメータリロード
	/// </summary>
	public void OnParamReload() {
		// Re-derives every master-based cache from the stored record.
		if( m_data == null ) {
			return;
		}
		_OnParamReload( m_data.id, m_data.physical );
	}
	/// <summary>
	/// パラメータリロード
	/// </summary>
	private void _OnParamReload( int characterId, List<BCR.Network.Task.UserPhysical> physicals ) {
		// If the character row is missing, it returns early; name, help, level row, ability and
		// stats keep their previous values.
		m_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( characterId );
		if( m_param == null ) {
			return;
		}

		m_name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Character, m_param.key_name );
		m_help = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Character, m_param.key_help );
		// Uses GetLevel, so Receive turns a level of 0 into 1 before calling this.
		m_param_lv = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLv( characterId, GetLevel() );
		m_param_exp = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaExp( GetLevel() );
		// The ability is cleared first so the three stats below are computed from its reset values
		// rather than stale ones.
		m_ability.Clear();

		m_life = Life( m_ability.life );
		m_speed = Speed( m_ability.speed );
		m_endurance = Endurance( m_ability.defense );
	}
	/// <summary>
	/// ライフの計算を行う
	/// </summary>
	/// <param name="life">アビリティライフ</param>
	/// <returns>ライフ</returns>
	public int Life( int life ) {
		// Level-row life plus the ability bonus plus each equipped armour's life for this
		// character; the armour list must already be resolved.
		return ( m_param_lv == null ? 0 : m_param_lv.life ) + life + GetEquipArmourLife();
	}
	/// <summary>
	/// スピードの計算を行う
	/// </summary>
	/// <param name="speed">アビリティスピード</param>
	/// <returns>スピード</returns>
	public float Speed( float speed ) {
		// The ability value is a percentage reduction, with the multiplier kept at 0.1 or more.
		// Example: base 6 with 20 gives 4.8, and with 95 gives 6 × 0.1 = 0.6; a negative value
		// raises speed.
		return ( m_param_lv == null ? 0.0f : m_param_lv.speed ) * Mathf.Max( 1.0f - ( (float)speed / 100.0f ), 0.1f );
	}

	/// <summary>
	/// ダウン耐久の計算を行う
	/// </summary>
	/// <param name="endurance">アビリティダウン耐久</param>
	/// <returns>ダウン耐久</returns>
	public int Endurance( int endurance ) {
		// Level-row endurance plus the ability value, with no cap.
		return ( m_param_lv == null ? 0 : m_param_lv.endurance ) + endurance;
	}

	/// <summary>
	/// 装備アーマーによる射程変化の割合
	/// </summary>
	/// <returns>射程変化の割合</returns>
	public float GetEquipArmourRange() {
		// No null check is needed because UpdateEquipArmours adds only matched armours; the
		// armours' range values are added together.
		float sum = 0.0f;
		m_eq_armours.ForEach( c => {
			sum += c.GetRangeValue();
		} );
		return sum;
	}
	/// <summary>
	/// 装備アーマーによるリロード時間値
	/// </summary>
	/// <returns>リロード時間値</returns>
	public float GetEquipArmourReload() {
		float sum = 0.0f;
		m_eq_armours.ForEach( c => {
			sum += c.GetReloadValue();
		} );
		return sum;
	}
	/// <summary>
	/// 装備アーマーによるライフ変化値
	/// </summary>
	/// <returns>ライフ変化値</returns>
	public int GetEquipArmourLife() {
		int sum = 0;
		m_eq_armours.ForEach( c => {
			// Each armour's life bonus is evaluated for this character id.
			sum += c.GetLifeValue( GetID() );
		} );
		return sum;
	}

	/// <summary>
	/// eq_loadoutから、m_eq_loadoutsを更新する
	/// </summary>
	/// <param name="eq_loadouts">キャラクターの装備ローダウンのローダウンIDリスト</param>
	/// <param name="loadouts">全ローダウン</param>
	public void UpdateEquipLoadouts( List<int> eq_loadouts, List<BCR_UserData_Loadout> loadouts ) {
		// Rebuilds the list in the server's slot order. Find returns null for an ID with no
		// loadout, and that null is kept to preserve slot positions. Example: [12, 0, 7] with
		// loadouts 12 and 7 owned gives [L12, null, L7].
		m_eq_loadouts.Clear();
		for( int i = 0; i < eq_loadouts.Count; i++ ) {
			BCR_UserData_Loadout loadout = loadouts.Find( c => c.GetID() == eq_loadouts[ i ] );
			m_eq_loadouts.Add( loadout );
		}
	}
	/// <summary>
	/// eq_armourから、m_eq_armoursを更新する
	/// </summary>
	/// <param name="eq_armours">キャラクターの装備アーマーのアーマーIDリスト</param>
	/// <param name="armours">全アーマー</param>
	public void UpdateEquipArmours( List<int> eq_armours, List<BCR_UserData_Armour> armours ) {
		// Rebuilt from scratch each time; an unmatched ID is logged and skipped.
		m_eq_armours.Clear();
		for( int i = 0; i < eq_armours.Count; i++ ) {
			BCR_UserData_Armour arm = armours.Find( c => c.GetDBID() == eq_armours[ i ] );
			if( arm == null ) {
				Debug.LogError( "arm == null . id = " + eq_armours[ i ] );
			} else {
				m_eq_armours.Add( arm );
			}
		}
	}
	/// <summary>
	/// キャラクター色を適用する
	/// </summary>
	public void ApplyCharacterColor() {
		// Skipped when no out-game manager instance exists.
		if( OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance != null ) {
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetCharacterColor( this );
		}
	}

	/// <summary>
	/// 受信
	/// </summary>
	/// <param name="data">受信データ</param>
	public void Receive( BCR.Network.Task.UserCharacter data ) {
		// A null record is ignored, and the previous state stays.
		if( data == null ) {
			return;
		}
		m_data = data;


		// A nonzero cash value is forwarded to the global user status.
		if( m_data.cash != 0 ) {
			// 所持コインを編集
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().ReceiveCash( m_data.cash );
		}

		// The owned loadout list is refreshed before equipped IDs are resolved against it below.
		if( m_data.loadouts != null ) {
			// ローダウンリスト
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().Receive( m_data.loadouts );
		}

		// A level of 0 is normalised to 1 before _OnParamReload looks up the level and experience
		// rows.
		if( m_data.clv == 0 ) {
			m_data.clv = 1;
		}
		if( m_data.eq_loadouts != null ) {
			UpdateEquipLoadouts( m_data.eq_loadouts, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadouts() );
		}
		if( m_data.eq_armours != null ) {
			UpdateEquipArmours( m_data.eq_armours, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours() );
		}

		// Runs after the equipment is resolved so that Life includes the armour bonuses.
		_OnParamReload( m_data.id, m_data.physical );

		// The notification takes both completion times, so it is sent only when both tickets are
		// present.
		if( m_data.ticket_m != null && m_data.ticket_s != null ) {
			OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.NotifyTicket( m_data.ticket_m.time, m_data.ticket_s.time );
		}
	}
	/// <summary>
	/// 受信
	/// </summary>
	/// <param name="list">受信データ</param>
	public void ReceiveList( List<BCR.Network.Task.UserCharacter> list ) {
		m_list = list;
	}
	/// <summary>
	/// キャラクター選択の通信結果受け取り
	/// </summary>
	/// <param name="cid">選択したキャラクターID</param>
	public void ReceiveSelect( int cid ) {
		// The chosen ID is saved locally even when there is no list to pick from.
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetCharaId( cid );

		if( m_list == null ) {
			return;
		}
		// Find returns null when the ID is not in the list.
		var character = m_list.Find( c => c.id == cid );

		if( OBMEREX_SingletonMonoBehaviour<BCR_TapJoyManager>.Instance ) {
			OBMEREX_SingletonMonoBehaviour<BCR_TapJoyManager>.Instance.SetUserLevel( character.clv );
		}
		// Receive loads the master row first, so ApplyCharacterColor then uses the new character's
		// colour.
		Receive( character );

		// キャラクター色をセット
		ApplyCharacterColor();
	}
	/// <summary>
	/// スモールチケット受信
	/// </summary>
	/// <param name="ticket">受信データ</param>
	public void ReceiveTicketSB( BCR.Network.Task.UserTicket ticket ) {
		// Replaces the small ticket and reschedules using both tickets' completion times.
		m_data.ticket_s = ticket;
		OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.NotifyTicket( m_data.ticket_m.time, m_data.ticket_s.time );
	}
	/// <summary>
	/// ミディアムチケット受信
	/// </summary>
	/// <param name="ticket">受信データ</param>
	public void ReceiveTicketMB( BCR.Network.Task.UserTicket ticket ) {
		// Replaces the medium ticket; ticket_s must already be set because the notification reads
		// both.
		m_data.ticket_m = ticket;
		OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.NotifyTicket( m_data.ticket_m.time, m_data.ticket_s.time );
	}

	/// <summary>
	/// マルチマッチング情報から情報を取ってくる
	/// </summary>
	/// <param name="_data">受信データ</param>
	public void RecieveMbUser( BCR.Network.WsTask.WsMbMatchingUser _data ) {
		// Builds a minimal record for a matched player: only id, level, level row and equipment
		// are filled. m_param, name and the cached stats are not set.
		m_data = new BCR.Network.Task.UserCharacter();
		m_data.id = _data.chara;
		m_data.clv = _data.clv;

		// The level row is loaded so that battle power and the gauges work for this user.
		m_param_lv = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaLv( m_data.id, GetLevel() );

		// Appends to m_eq_loadouts and m_eq_armours without clearing them; on a new instance they
		// start empty. Null entries are skipped here instead of being kept as slots.
		m_data.eq_loadouts = new List<int>();
		if( _data.eq_loadouts != null ) {
			for( var i = 0; i < _data.eq_loadouts.Count; i++ ) {
				if( _data.eq_loadouts[ i ] == null ) {
					continue;
				}
				var data = new BCR_UserData_Loadout( _data.eq_loadouts[ i ], null );
				m_eq_loadouts.Add( data );
				m_data.eq_loadouts.Add( _data.eq_loadouts[ i ].id );
			}
		}

		if( _data.eq_armours != null ) {
			for( var i = 0; i < _data.eq_armours.Count; i++ ) {
				if( _data.eq_armours[ i ] == null ) {
					continue;
				}
				var data = new BCR_UserData_Armour( _data.eq_armours[ i ] );
				m_eq_armours.Add( data );
			}
		}
	}
}
