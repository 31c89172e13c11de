/*
 * Holds one player loadout: it joins the loadout's master parameters, found by the id in the
 * network data, with the abilities it has unlocked and an optional set of character abilities, and
 * derives final combat stats from them. The constructor runs OnParamReload, which fills the name,
 * help text, attribute list and the cached stats; the getters mostly read those cached values or
 * fall back to defaults while no master entry is found. The battle-power and DPS methods, the sort
 * keys and the display strings are all built on top of those cached values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ロードアウト情報.
/// コモンフィールドとキャラ固有ロードアウトを一緒に管理.
/// </summary>
public class BCR_UserData_Loadout {

	/// <summary>
	/// Loadout ids for which OnParamReload skips the name and help lookup.
	/// </summary>
	public static int	EmptyId = -10;
	public static int	LockId = -1;

	// ロードアウト基本情報一式.
	BCR_List_Loadout m_param;

	// ロードアウト名.
	string m_name;

	// ロードアウト説明.
	string m_help;

	// ロードアウトにキャラアビリティを合成した計算後パラメータ群.
	// 個別のアビリティデータの参照に.
	BCR.Network.Task.UserLoadout	m_data	= new BCR.Network.Task.UserLoadout();
	/// <summary>
	/// Reused across reloads: OnParamReload clears it first and then applies the unlocked loadout
	/// abilities and then the character abilities.
	/// </summary>
	BCR_UserData_Ability			m_ability = new BCR_UserData_Ability();
	/// <summary>
	/// May be null, in which case only the loadout's own abilities affect the stats.
	/// </summary>
	BCR_UserData_Ability			m_characterAbility = null;
	List<int> 						m_attributeList = new List<int>();

	// 以下の値は計算後の値.
	int		m_lifeDamage;
	/// <summary>
	/// The cached stats below keep their old values if a reload finds no master entry, or zero if
	/// that happens on the first load.
	/// </summary>
	float	m_reloadTime;
	int		m_bulletCapacity;
	float	m_range;
	float	m_firingspeed;
	float	m_firingspeedBP;
	float	m_dispersion;

	float	m_explosionRange;

	int		m_abilityCount;

	/// <summary>
	/// The data passed in replaces the default instance created at the field, so OnParamReload
	/// reads the id from the caller's object.
	/// </summary>
	public BCR_UserData_Loadout(BCR.Network.Task.UserLoadout data, BCR_UserData_Ability characterAbility)
	{
		m_data = data;
		m_characterAbility = characterAbility;
		OnParamReload();
	}

	// ロードアウトデータ取得
	public int GetID()						{ return m_data.id;			}
	public int GetTime()					{ return m_data.time;		}
	// ロードアウト名取得
	public string GetName()					{ return m_name;			}
	// ロードアウト説明取得
	public string GetHelp()					{ return m_help;			}
	//ロードアウトパラメータ取得
	public BCR_List_Loadout GetParam()		{ return m_param;			}
	// ロードアウト
	public BCR.Network.Task.UserLoadout GetData()			{ return m_data;			}
	// ロードアウトアビリティ取得.
	public BCR_UserData_Ability GetAbility()				{ return m_ability;			}

	/// <summary>
	/// Number of ability entries taken from the five ability lines on the last reload, after each
	/// line is capped at its length.
	/// </summary>
	public int	GetAbilityCount()			{ return m_abilityCount;	}
	// 指定キャラにとってアフィニティ武器か.
	public bool IsAffinity(int charaID)
	{
		if (m_param == null) return false;
		return m_param.affinity_chara.Any(c =>(c == charaID));
	}
	// 指定キャラにとって固有武器か.
	public bool IsPersonal(int charaID)
	{
		if (m_param == null) return false;

		return m_param.personal_Chara.Any(c =>(c == charaID));
	}

	// どれかのキャラ専用武器か(武器リスト表示用)
	public bool IsPersonal()
	{
		if (m_param == null) return false;
		// A personal_Chara entry of 0 is the marker checked here, not any real character id.
		return m_param.personal_Chara.Any(c =>(c == 0));
	}


    //! アビリティによる属性リストの取得
	public List<int> GetAttributeList()
	{
		return m_attributeList;
	}

	#region ==== 表示用データ取得 ====

	// 3 Bullet 1 Burst
	public int GetBurstNum()				{ return m_param ==null?0:m_param.burstNum;				}
	/// <summary>
	/// Each getter like this one returns a fixed fallback (here 1 shot) while m_param is null, so
	/// list screens can still show a loadout that has no master entry.
	/// </summary>
	public int GetShotNum()					{ return m_param ==null?1:m_param.shotNum;				}
	// 6.0 秒	
	public float GetFiringSpeed()			{ return m_firingspeed;									}
	// 0.4 秒
	public float GetBurstInterval()			{ return m_param ==null?0:m_param.burstInterval;		}
	// 75 m/s
	public float GetBulletSpeed()			{ return m_param ==null?100:m_param.bulletSpeed;		}
	// 120 km
	public float GetRange()					{ return m_range;										}
	// ダメージ
	public int GetLifeDamage(int charaID)	{ return IsAffinity(charaID) ? (int)((float)m_lifeDamage * GetAffinityDamageRate()) : m_lifeDamage; }
	/// <summary>
	/// The damage is scaled only for affinity characters; if the rate were 1.2, a cached 100 would
	/// become 120 after the int cast truncates.
	/// </summary>
	public int GetEnduranceDamage()			{ return m_param ==null?1:m_param.enduranceDamage;		}
	// 命中精度
	public float GetAccuracy()				{ return m_param ==null?1:m_param.accuracy * 100;		}
	// 着弾拡散開始距離
	public float GetDispersionStart()		{ return m_param ==null?1:m_param.dispersion_start;		}
	// 着弾拡散
	public float GetDispersion()			{ return m_dispersion;									}
	// 着弾拡散.装備表示用
	public float GetDispersionEquipment()	{ return 1000.0f - (m_dispersion * 150);				}
	// 弾数
	public int GetBulletCapacity()			{ return m_bulletCapacity;								}
	// リロード時間
	public float GetReloadTime()			{ return m_reloadTime;									}
	// ホーミング追跡開始時間
	public float GetGuidedStart()			{ return m_param ==null?0:m_param.guided_start;			}
	// ホーミング追跡性能
	public float GetGuided()				{ return m_param ==null?0:m_param.guided;				}
	// 爆発の有無
	public bool IsExplosion()				{ return m_param ==null?false:(m_param.isExplosionEnable == 0) == false; }
	// 爆発の範囲
	public float GetExplosionRange()		{ return m_explosionRange;								}
	// 爆発の持続時間
	public float GetExplosionDuration()		{ return m_param ==null?0:m_param.explosionDuration;	}

	#endregion

	// カテゴリ.
	public int GetCategory()				{ return m_param ==null?0:m_param.category;				}
	/// <summary>
	/// The cash cost uses its own constant rate for affinity characters and is truncated to an int.
	/// </summary>
	public int GetCashCost(int charaID)		{ return m_param ==null?0:(IsAffinity(charaID) ? (int)(m_param.cash_cost * GetAffinityCashRate()) : m_param.cash_cost); }

	//　改造レア度
	public int GetRank()					{ return m_param ==null?1:m_param.rank;					}
	/// <summary>
	/// Both rates are read from the param manager on every call, not cached.
	/// </summary>
	public float GetAffinityCashRate()		{ return OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat ( BCR_Define_ConstValue.BATTLE_START_CASH_RATE_CHARA_LOADOUT );	}	
	public float GetAffinityDamageRate()	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat ( BCR_Define_ConstValue.LOADOUT_AFFINITY_DAMAGE_RATE );
	}
	// 開放に必要なアイテム(所持武器の名前を取得するために)
	public int[] GetNeedItem() { return m_param.need_item; }

	// 子の武器の戦闘力の計算.
	public int GetBattlePower(int charaID)
	{
		// Battle power = DPS × (1 − dispersion/10 + range/1000 + explosion/10). Example: DPS
		// 333.3, dispersion 2, range 500, explosion 0 gives 333.3 × (1 − 0.2 + 0.5) = 433.3, which
		// truncates to 433.
		float damagePerSec = _DPS(charaID);
		float dispersion = GetDispersion() / 10;
		float range = GetRange() / 1000; // 強化値が大きすぎるのでキロメートルにして計算.
		float explosion = GetExplosionRange() / 10;
		int battlePower = (int)(damagePerSec - damagePerSec * dispersion + damagePerSec * range + damagePerSec * explosion);
		return battlePower;
	}

	/// <summary>
	/// Works out the average damage per second over a full magazine cycle: firing time, plus burst
	/// pauses, plus reload. Example: 30 rounds, firing speed 0.1, bursts of 3 with interval 0.4,
	/// reload 2 gives 3 + 4 + 2 = 9 s per magazine, so 30/9 = 3.33 rounds per second; at shotNum 1
	/// and damage 100 that is 333.3.
	/// </summary>
	public float _DPS(int charaID)
	{
		// N発撃つ時にかかる時間(秒)
		float BurstWait = 0;
		float _bulletCapacity = GetBulletCapacity();
		// Uses the raw per-shot interval from FiringspeedBP, not the display value in
		// m_firingspeed.
		float _firingspeed = m_firingspeedBP;

		// 装填にかかる時間.
		float ReloadTime = GetReloadTime();

		// ***************************************************

		// 「単発発射にかかる時間(秒)」 装填にかかる時間 = 1マガジン撃ち終わるのにかかる時間
		float temp1 = _bulletCapacity * _firingspeed;
		// Burst pauses count only when both the burst size and the interval are set, which also
		// keeps a zero burst size out of the divisor.
		if(GetBurstNum() != 0 && GetBurstInterval() != 0 )
		{
			BurstWait = ((_bulletCapacity / GetBurstNum()) * GetBurstInterval());
		}

		// 全部の合計
		float Temp2 = temp1 + BurstWait + ReloadTime;

		// 1発分の時間(秒).
		float temp3 = 1F / (Temp2 / _bulletCapacity);

		// 毎秒なので、頭の1を掛ける

		// SPSに指定マガジンデータの「発射数」を掛ける
		float temp4 = GetShotNum();

		// 武器ダメージ
		float power = GetLifeDamage(charaID);

		float damagePerSec = temp3 * (temp4 * power);
		return damagePerSec;
	}

	// アフィニティカラーの算出
	public Color GetColorAffinity()
	{
		// Only the first affinity character decides the colour.
		BCR_List_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.affinity_chara[0]);
		string colorHexText = chara.color;

		// The parsed colour is used only for six-character hex text; anything else gets the fixed
		// amber fallback.
		if(string.IsNullOrEmpty(colorHexText) || colorHexText.Length != 6)
		{
			return new Color(239f / 255f, 175f / 255f, 0f, 255f);
		}

		Color color = NGUIText.ParseColor(colorHexText);
		color.a = 1;
		return color;
	}

	// 固有カラーの算出
	public Color GetColorPersonal()
	{
		// Same rule as the affinity colour, taken from the first personal character.
		BCR_List_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.personal_Chara[0]);
		string colorHexText = chara.color;

		if(string.IsNullOrEmpty(colorHexText) || colorHexText.Length != 6)
		{
			return new Color(239f / 255f, 175f / 255f, 0f, 255f);
		}

		Color color = NGUIText.ParseColor(colorHexText);
		color.a = 1;
		return color;
	}

	// キャラ名取得.
	public string GetNameAffinity(int _charaID)
	{
		// The _charaID argument is not used; the name comes from the first affinity character, and
		// it stays empty if that character is not found.
		BCR_List_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.affinity_chara[0]);
		string charaName = string.Empty;
		if(chara != null)
		{
			charaName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Character, chara.key_name);
		}
		return charaName;
	}
	
	public string GetNamePersonal(int _charaID)
	{
		BCR_List_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_param.personal_Chara[0]);

		string charaName = string.Empty;
		if(chara != null)
		{
			charaName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Character, chara.key_name);
		}

		return charaName;
	}
	
	// 指定キャラにとっての武器の着弾拡散を計算する.
	// 着弾拡散.装備表示用
	public string GetDispersionString()
	{
		// Keeps one decimal by rounding down: a dispersion of 1.23 gives 1000 − 184.5 = 815.5,
		// which stays 815.5.
		float setDithersion = GetDispersionEquipment();
		setDithersion *= 10;
		setDithersion = Mathf.Floor(setDithersion);
		setDithersion /= 10;
		return setDithersion.ToString();
	}

	// 個人武器ソート用データ.
	public int GetSortPersonal(int charaID)
	{
		// Orders personal weapons above affinity weapons above the rest (2, 1, 0); a weapon that
		// is both counts as personal.
		return (IsPersonal(charaID) ? 2 : (IsAffinity(charaID) ? 1 : 0));
	}

	// 精度ソート用データ
	public int GetSortAccuracy()
	{
		return (int)(GetAccuracy() * 100);
	}
	// 拡散ソート用データ
	public int GetSortDispersion()
	{
		return (int)GetDispersionEquipment();
	}
	// 射程とガイドソート用データ
	public int GetSortRange()
	{
		return (int)(GetRange() * 100);
	}
	// 爆発範囲ソート用データ
	public int GetSortExplosionRange()
	{
		return (int)(GetExplosionRange() * 100);
	}
	// 発射速度
	public int GetSortFiringSpeed()
	{
		return (int)(GetFiringSpeed() * 100);
	}

	#region === アビリティ強化値の反映ロジック ===

	// 武器情報更新
	public void OnParamReload()
	{
		// Reloads the master entry on each call, so this can be called again after the master data
		// or the id changes.
		m_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(m_data.id);
		if (m_param == null)
		{
			Debug.LogError("loadout param not found.  id = " + m_data.id);
			return;
		}

		// 名称とヘルプの取得
		if(m_data.id != EmptyId && m_data.id != LockId)
		{
			m_name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, m_param.name_key);
			m_help = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, m_param.help_key);
		}

		m_ability.Clear();
		var abilityList = new List<int>();
		// Each abilitys entry is a count unlocked on one line, and this branch reads five entries.
		// Each count is capped at the line's length, so a count of 6 on a 4-entry line takes 4.
		if (!m_data.abilitys.IsNullOrEmpty())
		{
			var l1 = m_param.ability_line_1.Length < m_data.abilitys[0] ? m_param.ability_line_1.Length : m_data.abilitys[0];
			var l2 = m_param.ability_line_2.Length < m_data.abilitys[1] ? m_param.ability_line_2.Length : m_data.abilitys[1];
			var l3 = m_param.ability_line_3.Length < m_data.abilitys[2] ? m_param.ability_line_3.Length : m_data.abilitys[2];
			var l4 = m_param.ability_line_4.Length < m_data.abilitys[3] ? m_param.ability_line_4.Length : m_data.abilitys[3];
			var l5 = m_param.ability_line_5.Length < m_data.abilitys[4] ? m_param.ability_line_5.Length : m_data.abilitys[4];
			abilityList.AddRange(m_param.ability_line_1.ToList().GetRange(0, l1)); // 1ラインのアビリティリスト獲得.
			abilityList.AddRange(m_param.ability_line_2.ToList().GetRange(0, l2)); // 2ラインのアビリティリスト獲得.
			abilityList.AddRange(m_param.ability_line_3.ToList().GetRange(0, l3)); // 3ラインのアビリティリスト獲得.
			abilityList.AddRange(m_param.ability_line_4.ToList().GetRange(0, l4)); // 4ラインのアビリティリスト獲得.
			abilityList.AddRange(m_param.ability_line_5.ToList().GetRange(0, l5)); // 5ラインのアビリティリスト獲得.
		}
		// The count is the total taken over all five lines, which is the total passed to Apply.
		m_abilityCount = abilityList.Count;
		m_ability.Apply(abilityList);

		// キャラアビリティ反映.
		if (m_characterAbility != null)
		{
			// Character abilities go in after the loadout's own, so their bonuses add to the same
			// totals read below.
			m_ability.Apply(m_characterAbility);
		}

		// 属性反映.
		m_attributeList.Clear();
		// Weapon attributes come first, then any the abilities add; duplicates are kept.
		foreach (int attr in m_param.attribute_arms)
		{
			m_attributeList.Add(attr);
		}
		foreach (int attr in m_ability.attributeList)
		{
			m_attributeList.Add(attr);
		}

		// 計算値を更新.
		m_lifeDamage	= _LifeDamage(m_ability.attackPower);
		m_reloadTime	= ReloadTime(m_ability.reloadTime);
		// This must run before the two firing-speed lines, which read m_bulletCapacity to treat
		// single-round magazines as having no firing interval.
		m_bulletCapacity= BulletCapacity(m_ability.bulletCapacity);
		m_range			= Range(m_ability.range);
		m_firingspeed	= Firingspeed(m_ability.firingspeed);
		// 戦闘力用
		m_firingspeedBP		= FiringspeedBP(m_ability.firingspeed);
		m_dispersion	= Dispersion(m_ability.dispersion);
		m_explosionRange = ExplosionRange(m_ability.explosionRange);
	}

	int _LifeDamage(float _attackPower)			{ return (int)(m_param.lifeDamage + _attackPower); }
	/// <summary>
	/// Used for previews with a given attack bonus; applies the affinity rate like GetLifeDamage.
	/// </summary>
	public int LifeDamage(float _attackPower, int charaID) {
		return IsAffinity(charaID) ? (int)(_LifeDamage(_attackPower) * GetAffinityDamageRate()) : _LifeDamage(_attackPower);
	}
	/// <summary>
	/// Reload time never drops below 0.1 seconds, however large the reduction.
	/// </summary>
	public float ReloadTime(float _reloadtTime)	{ return Mathf.Max(m_param.reloadTime - _reloadtTime, 0.1f); }
	public int BulletCapacity(int _bulletCapacity)	{ return m_param.bulletCapacity	+ _bulletCapacity; }
	public float Range(float _range)			{ return m_param.range + _range; }
	public float Firingspeed(float _firingespeed)
	{
		if(m_bulletCapacity <= 1) 
		{
			return 0;
		}

		// Turns the interval into a percentage-style display value: base 0.2 with a bonus of 0.05
		// gives 100 − 20 + 5 = 85, with 0.01 as the floor.
		float temp = 100 - (m_param.firingSpeed * 100) + (_firingespeed * 100);
		return Mathf.Max(temp, (float)0.01);
	}
	public float FiringspeedBP(float _firingespeed)
	{
		if(m_bulletCapacity <= 1) 
		{
			return 0;
		}

		// Returns the per-shot interval in seconds, reduced by the bonus and floored at 0; _DPS
		// uses it.
		float temp = m_param.firingSpeed - _firingespeed;
		return Mathf.Max(temp, (float)0);
	}
	public float Dispersion(float _dispersion)
	{
		float temp = m_param.dispersion;
		temp = Mathf.Max(temp - _dispersion, 0.0f);
		return temp;
	}
	public float DispersionEquipment(float _dispersion)
	{
		// Previews the display dispersion after a further reduction; each unit of reduction adds
		// 150 before the value is rounded down to one decimal.
		float temp = GetDispersionEquipment() + (_dispersion * 150.0f);
		temp *= 10;
		temp = Mathf.Floor(temp);
		temp /= 10;
		return temp;
	}

	public float ExplosionRange(float _explosionRange)	{ return m_param.explosionRadius + _explosionRange; }

	public bool IsLearningAbility(int _abilityLine, int _abilityIndex)
	{
		if(_abilityLine <= 0)
		{
			return false;
		}
		// An index counts as learned when it is at or below the number unlocked on that line.
		return m_data.abilitys[_abilityLine - 1] >= _abilityIndex;
	}
	
	// ダメージ値割合.
	public static float GetParamLifeDamageRate(int _lifeDamage) {
		// Normalises the value by the span between the manager's max and min, not by the max
		// alone.
		int max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MaxLoadoutLifeDamage() - OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MinLoadoutLifeDamage();
		return (float)_lifeDamage / (float)max;
	}
	// 弾数割合.
	public static float GetParamBulletCapacityRate(int _bulletCapacity) {
		int max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MaxLoadoutBullectCapacity() - OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MinLoadoutBullectCapacity();
		return (float)_bulletCapacity / (float)max;
	}
	// 拡散割合.
	public static float GetParamBulletDispersion(float _dispersion) {
		float max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MaxLoadoutDispersion() - OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MinLoadoutDispersion();
		return _dispersion / max;
	}
	// 連射速度割合.
	public static float GetParamBulletFiringSpeed(float _firingspeed) {
		float max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MaxLoadoutFiringspeed() - OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.MinLoadoutFiringspeed();
		return _firingspeed / max;
	}
	// 指定ロードアウトが指定キャラにとってアフィニティ武器かどうか.
	public static bool IsAffinity(BCR_List_Loadout _param, int charaID){ return _param.affinity_chara.Any(c =>(c == charaID)); }

	#endregion

	// ロードアウトカテゴリの名前取得
	public static string GetLoadoutCategoryName(int loadoutCategory)
	{
		// Category 0 has no name; every other category builds its message key by adding the number
		// to a fixed prefix.
		if(loadoutCategory == 0)
		{
			return string.Empty;
		}
		string key = "LOA_CategoryName" + loadoutCategory.ToString();
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, key);
	}
	
	// ロードアウトカテゴリのヘルプ取得
	public static string GetLoadoutCategoryHelp(int loadoutCategory)
	{
		// Same key scheme as the category name, with the help prefix.
		if(loadoutCategory == 0)
		{
			return string.Empty;
		}
		
		string key = "LOA_CategoryHelp" + loadoutCategory.ToString();
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, key);
	}
}
