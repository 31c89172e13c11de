/*
 * Holds the tuning values an AI-driven actor runs with: weights for standing, covering, moving and
 * attacking, a stay time, a weapon list with use weights, shot counts and delays, accuracy, reload
 * and reaction rates, view range and angle, charge-attack timings and a target-choice distance
 * unit. One constructor gives fixed defaults, one copies an enemy table row, and one builds from a
 * BattleAI record, the type PlayerActionLogger.CreateAI produces, turning its weights into floored
 * percentages. Clone returns a copy with its own arrays, so a caller can adjust it without
 * touching the source.
 */
using UnityEngine;

public class BCR_TPS_AIParameter
{
	//==========================================================================
	// 武器データ.
	//==========================================================================
	public class Weapon
	{
		public int useRatio = 0;
		public int attackCount = 0;
		public float delay = 0f;

		/// <summary>
		/// MemberwiseClone is enough here because Weapon holds only value fields.
		/// </summary>
		public Weapon Clone()
		{
			return this.MemberwiseClone() as Weapon;
		}
	};

	public int actionRatio_stand = 0;
	public int actionRatio_cover = 0;
	public int actionRatio_move = 0;
	public int actionRatio_attack = 0;
	public bool moveAttackEnabled = false;
	public float stayDuration = 0f;
	public Weapon[] weaponList;
	public int attackAccuracyRate = 0;
	public int reloadRate = 0;
	public int reactionMoveRate = 0;
	public int avoidRate = 0;
	public float viewDistance = 0f;
	/// <summary>
	/// Half of the full view angle; the table constructor divides view_angle by 2.
	/// </summary>
	public float viewAngleHalf = 0f;
	public int[] chargeAttackTimingList;
	/// <summary>
	/// Distance bucket size used by the network enemy's target collection; at 0 or below that
	/// collection falls back to the base behaviour.
	/// </summary>
	public float targetChoiceRangeUnit = 0f;

	/// <summary>
	/// Defaults are stand-only with one weapon of weight 1 and one shot; both arrays are allocated,
	/// which Clone relies on since it reads their lengths.
	/// </summary>
	public BCR_TPS_AIParameter()
	{
		actionRatio_stand = 1;
		actionRatio_cover = 0;
		actionRatio_move = 0;
		actionRatio_attack = 0;
		moveAttackEnabled = false;
		stayDuration = 1.00f;
		weaponList = new Weapon[]{ new Weapon(){ useRatio=1, attackCount=1 }, };
		attackAccuracyRate = 0;
		reloadRate = 0;
		reactionMoveRate = 0;
		avoidRate = 0;
		viewDistance = 0f;
		viewAngleHalf = 0f;
		chargeAttackTimingList = new int[0];
		targetChoiceRangeUnit = 0f;
	}

	public BCR_TPS_AIParameter(BCR_List_TPS_EnemyAI a_parameter)
	{
		actionRatio_stand = a_parameter.action_ratio_stand;
		actionRatio_cover = a_parameter.action_ratio_cover;
		actionRatio_move = a_parameter.acction_ratio_move;
		actionRatio_attack = a_parameter.action_ratio_attack;
		moveAttackEnabled = (a_parameter.move_attack == 0) ? false : true;
		stayDuration = a_parameter.stay_duration;
		// A length mismatch is only logged: the list is sized by loadout_use_ratio, extra shoot
		// counts are ignored, a missing shoot count becomes 1 and a missing delay 0.
		if(a_parameter.loadout_use_ratio.Length != a_parameter.loadout_shoot_count.Length)
		{
			Debug.LogError("Enemy AI Invalid Parameter : loadout use ratio="+ a_parameter.loadout_use_ratio.Length +", loadout shoot count="+ a_parameter.loadout_shoot_count.Length);
		}
		weaponList = new Weapon[a_parameter.loadout_use_ratio.Length];
		for(var i=0; i<weaponList.Length; i++)
		{
			var buf = new Weapon();
			buf.useRatio = (i < a_parameter.loadout_use_ratio.Length) ? a_parameter.loadout_use_ratio[i] : 0;
			buf.attackCount = (i < a_parameter.loadout_shoot_count.Length) ? a_parameter.loadout_shoot_count[i] : 1;
			buf.delay = (i < a_parameter.loadout_shoot_delay.Length) ? a_parameter.loadout_shoot_delay[i] : 0f;
			weaponList[i] = buf;
		}
		attackAccuracyRate = a_parameter.hit_rate;
		reloadRate = a_parameter.reload_rate;
		reactionMoveRate = a_parameter.reaction_move_rate;
		avoidRate = a_parameter.avoid_rate;
		viewDistance = a_parameter.view_distance;
		// Only half of the table angle is kept, e.g. 90 becomes 45.
		viewAngleHalf = a_parameter.view_angle / 2f;
		// Assigns the row's array itself, so it is shared with the row until Clone copies it.
		chargeAttackTimingList = a_parameter.charge_attack;
		targetChoiceRangeUnit = a_parameter.target_choice_range_unit;
	}

	public BCR_TPS_AIParameter(BCR.Network.Task.BattleAI a_battleAI)
	{
		// The attack weight is raised to at least USER_AI_ATTACK_RATIO_MIN before normalising, and
		// the stay time is capped by USER_AI_STAY_DURATION_MAX.
		var attackRatioMin = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.USER_AI_ATTACK_RATIO_MIN);
		var stayDurationMax = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.USER_AI_STAY_DURATION_MAX);
		float attack = Mathf.Max(a_battleAI.atk, attackRatioMin);
		// Each weight becomes a floored percentage of the total, so the four may sum below 100:
		// idle 20, hide 10, mov 10 and atk 20 (at or above the minimum) give sum 60 and 33, 16,
		// 16, 33.
		float sum = (float)(a_battleAI.idle + a_battleAI.hide + a_battleAI.mov + attack);
		actionRatio_stand = Mathf.FloorToInt(100f * a_battleAI.idle / sum);
		actionRatio_cover = Mathf.FloorToInt(100f * a_battleAI.hide / sum);
		actionRatio_move = Mathf.FloorToInt(100f * a_battleAI.mov / sum);
		actionRatio_attack = Mathf.FloorToInt(100f * attack / sum);
		moveAttackEnabled = false;
		stayDuration = Mathf.Min(a_battleAI.avg, stayDurationMax);

		if(a_battleAI.loadouts.Count > 0)
		{
			// Accuracy is taken from the first loadout only; the logger writes the same hit value
			// to every loadout.
			attackAccuracyRate = a_battleAI.loadouts[0].hit;
			weaponList = new Weapon[a_battleAI.loadouts.Count];
			var total = 0;
			for(var i=0; i<a_battleAI.loadouts.Count; i++)
			{
				var loadout = a_battleAI.loadouts[i];
				// Shot count is clamped to at least 1, since the logger writes 0 for a weapon
				// never used; delay stays 0.
				var weapon = new Weapon(){ useRatio = loadout.use, attackCount = Mathf.Max(loadout.shot,1) };
				total += loadout.use;
				weaponList[i] = weapon;
			}
			// If every use weight is 0, the first weapon gets 100 so the weights do not total
			// zero.
			if(total == 0) weaponList[0].useRatio = 100;
		}
		else
		{
			// With no loadouts, fall back to 50 accuracy and a single one-shot weapon with weight
			// 100.
			attackAccuracyRate = 50;
			weaponList = new Weapon[]{ new Weapon(){ useRatio = 100, attackCount = 1 }, };
		}
		reloadRate = a_battleAI.reload;
		reactionMoveRate = 0;
		avoidRate = 0;
		viewDistance = 0f;
		viewAngleHalf = 0f;
		chargeAttackTimingList = new int[0];
		targetChoiceRangeUnit = 0f;
	}

	/// <summary>
	/// MemberwiseClone copies only the array references, so both arrays are rebuilt below; both
	/// must be non-null here.
	/// </summary>
	public BCR_TPS_AIParameter Clone()
	{
		var clone = this.MemberwiseClone() as BCR_TPS_AIParameter;
		clone.weaponList = new Weapon[weaponList.Length];
		for(var i=0; i<weaponList.Length; i++)
		{
			clone.weaponList[i] = weaponList[i].Clone();
		}
		clone.chargeAttackTimingList = new int[chargeAttackTimingList.Length];
		for(var i=0; i<chargeAttackTimingList.Length; i++)
		{
			clone.chargeAttackTimingList[i] = chargeAttackTimingList[i];
		}
		return clone;
	}
}
