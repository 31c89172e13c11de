/*
 * Turns a character's equipment or an enemy table row into a ready-to-spawn TPS actor: its stats,
 * armour resist and weak corrections, burst data, AI settings and one weapon build entry per
 * loadout. User-supplied equipment goes through CreateArmourList and CreateLoadoutList into
 * SetBuildParameterFromUserData, which folds armour and ability bonuses into the weapons.
 * Table-defined friends and enemies go through SetBuildParameterFromBuiltInData instead. Callers
 * create a builder with a static Create method, call LoadAsset, poll IsCustomCharacterReady, then
 * call CreateActor and later UnloadAsset. Those last four all branch on m_actorAssetId: a
 * non-empty id means a prefab from the asset manager, an empty one means the custom character
 * builder.
 */
using System.Collections.Generic;

using UnityEngine;

using BCR.Network.Task;
using BCR.Network.WsTask;

/**
 * TPSActor生成クラス.
 */
public class BCR_TPS_ActorBuilder
{
	/**
	 * 装甲パラメータ.
	 */
	public class Armour
	{
		/** 装甲パラメータ */
		public BCR_List_Armour parameter;
		/**< レベル */
		public int lv;

		/**
		 * コンストラクタ.
		 */
		public Armour()
		{
		}

		/**
		 * 情報を設定する.
		 *
		 * @param	a_id	装甲ID
		 * @param	a_lv	装甲レベル
		 */
		public void Set(int a_id, int a_lv)
		{
			// The level is stored as given; later sums multiply level-up values by lv - 1, so
			// level 1 gives only the base values.
			this.parameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(a_id);
			this.lv = a_lv;
		}
	}

	/**
	 * 武器パラメータ.
	 */
	public class Loadout
	{
		/** ロードアウトパラメータ */
		public BCR_List_Loadout parameter;
		/** 可能装着アビリティ */
		public List<BCR_List_Ability> abilityList;

		/**
		 * コンストラクタ.
		 */
		public Loadout()
		{
		}

		/**
		 * 情報を設定する.
		 *
		 * @param	a_id					装備パラメータID
		 * @param	a_abilityLearnedCountList		装備に設定するアビリティの情報
		 */
		public void Set(int a_id, List<int> a_abilityLearnedCountList)
		{
			this.parameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(a_id);

			// The list is made even when the count list is null, so abilityList is never null
			// after Set; a null count list gives an empty list.
			this.abilityList = new List<BCR_List_Ability>();
			if(a_abilityLearnedCountList != null)
			{
				// Element i of the count list is the learned count for ability line i + 1. Lines
				// past the list's length are skipped, and entries past the fifth are ignored.
				if(a_abilityLearnedCountList.Count > 0) AddAbility(this.parameter.ability_line_1, a_abilityLearnedCountList[0]);
				if(a_abilityLearnedCountList.Count > 1) AddAbility(this.parameter.ability_line_2, a_abilityLearnedCountList[1]);
				if(a_abilityLearnedCountList.Count > 2) AddAbility(this.parameter.ability_line_3, a_abilityLearnedCountList[2]);
				if(a_abilityLearnedCountList.Count > 3) AddAbility(this.parameter.ability_line_4, a_abilityLearnedCountList[3]);
				if(a_abilityLearnedCountList.Count > 4) AddAbility(this.parameter.ability_line_5, a_abilityLearnedCountList[4]);
			}
		}

		/**
		 * アビリティを追加する.
		 *
		 * @param	a_learnableList		習得可能アビリティ一覧
		 * @param	a_learnedCount		習得済み数
		 */
		private void AddAbility(int[] a_learnableList, int a_learnedCount)
		{
			// Only the first a_learnedCount slots of the line are taken, and zero ids are skipped.
			// Example: line {11, 0, 13, 14} with a learned count of 3 yields abilities 11 and 13.
			for(int lp = 0; lp < a_learnableList.Length; lp++)
			{
				if(lp >= a_learnedCount) continue;
				if(a_learnableList[lp] == 0) continue;

				BCR_List_Ability ability = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAbility(a_learnableList[lp]);
				// An id missing from the ability table is logged and skipped, so abilityList can
				// hold fewer entries than the learned counts suggest.
				if(ability == null)
				{
					Debug.LogError("loadout id=" + this.parameter.id + ", ability id=" + a_learnableList[lp]);
					continue;
				}

				this.abilityList.Add(ability);
			}
		}
	}

	/**
	 * 武器生成情報.
	 */
	private class WeaponBuildData
	{
		/** アセットID */
		public string assetId;
		/** パラメーター */
		public BCR_TPS_Weapon.Parameter parameter;
		/**
		 * コンストラクタ.
		 */
		public WeaponBuildData(BCR_List_Loadout a_loadout)
		{
			// Copies the loadout table row as it stands, with the owner set to Enemy. Built-in
			// friends and enemies use only this constructor, so their weapons get no ability,
			// affinity or armour bonuses.
			this.assetId = a_loadout.asset_id;
			this.parameter = new BCR_TPS_Weapon.Parameter();
			this.parameter.ownerType = BCR_TPS_Weapon.OwnerType.Enemy;
			this.parameter.burstNum  = a_loadout.burstNum;
			this.parameter.shotNum   = a_loadout.shotNum;
			this.parameter.firingSpeed = a_loadout.firingSpeed;
			this.parameter.bulletSpeed = a_loadout.bulletSpeed;
			this.parameter.burstInterval = a_loadout.burstInterval;
			this.parameter.range         = a_loadout.range;
			this.parameter.dispersionStart = a_loadout.dispersion_start;
			this.parameter.dispersion      = a_loadout.dispersion;
			this.parameter.lifeDamage      = a_loadout.lifeDamage;
			this.parameter.enduranceDamage = a_loadout.enduranceDamage;
			this.parameter.accuracy      = a_loadout.accuracy;
			this.parameter.bulletCapacity = a_loadout.bulletCapacity;
			this.parameter.reloadDuration = a_loadout.reloadTime;
			this.parameter.changeSpeed    = a_loadout.changeSpeed;
			// Table flags are ints; any non-zero value means true.
			this.parameter.explosion      = a_loadout.isExplosionEnable == 0 ? false : true;
			this.parameter.explosionDuration = a_loadout.explosionDuration;
			this.parameter.explosionRadius   = a_loadout.explosionRadius;
			this.parameter.guidedStart = a_loadout.guided_start;
			this.parameter.guidedSpeed = a_loadout.guided;
			this.parameter.suppressor  = a_loadout.Suppressor == 0 ? false : true;
			// The table's attribute array is assigned directly. The second constructor replaces it
			// with a newly built array instead of adding to this one.
			this.parameter.damageAttributeList = a_loadout.attribute_arms;
		}
		/// <summary>
		/// Runs the table copy first, then layers the owner type, the ability bonuses, the clamps
		/// and the affinity damage rate on top, in that order.
		/// </summary>
		public WeaponBuildData(Loadout a_loadout, int a_characterId, bool a_self) : this(a_loadout.parameter)
		{
			// The weapon is marked Player only for the local player's own actor; every other owner
			// keeps Enemy.
			this.parameter.ownerType = a_self ? BCR_TPS_Weapon.OwnerType.Player : BCR_TPS_Weapon.OwnerType.Enemy;

			// アビリティによる補正
			List<int> attributeList = new List<int>(this.parameter.damageAttributeList);
			// Each ability adjusts one stat by type_value. Attribute abilities add a damage
			// attribute at most once. Damage, magazine, range and explosion radius increase.
			// Reload time, firing interval and dispersion decrease. Types not listed have no
			// effect.
			foreach(BCR_List_Ability ability in a_loadout.abilityList)
			{
				switch((BCR_Define_Character)ability.type)
				{
				case BCR_Define_Character.ARMOUR_TYPE_head:
					if(attributeList.Contains((int)ability.type_value) == false)
					{
						attributeList.Add((int)ability.type_value);
					}
					break;
				case BCR_Define_Character.ARMOUR_TYPE_body:
					this.parameter.lifeDamage += (int)ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_reload:
					this.parameter.reloadDuration -= ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_magazine:
					this.parameter.bulletCapacity += (int)ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_range:
					this.parameter.range += ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_firingspeed:
					this.parameter.firingSpeed -= ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_dispersion:
					this.parameter.dispersion -= ability.type_value;
					break;
				case BCR_Define_Character.ABILITY_TYPE_explosion_range:
					this.parameter.explosionRadius += ability.type_value;
					break;
				}
			}
			// The merged list replaces the array, so attributes added by abilities count in the
			// armour power check later.
			this.parameter.damageAttributeList = attributeList.ToArray();

			// Subtractive abilities can push values below usable limits, so reload and firing
			// speed are floored at 0.1 and dispersion at dispersionStart. Example: a reload of 1.5
			// minus abilities totalling 2.0 gives -0.5, which becomes 0.1.
			this.parameter.reloadDuration = Mathf.Max(this.parameter.reloadDuration, 0.1f);
			this.parameter.firingSpeed    = Mathf.Max(this.parameter.firingSpeed,    0.1f);
			this.parameter.dispersion     = Mathf.Max(this.parameter.dispersion,     this.parameter.dispersionStart);

			// Affinity is checked after ability bonuses, so the bonus is scaled too. Example:
			// lifeDamage 100 plus 20 from abilities, with rate 1.2, gives floor(144) = 144.
			if(BCR_TPS_ActorBuilder.IsAffinity(a_characterId, a_loadout.parameter.affinity_chara))
			{
				float rate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.LOADOUT_AFFINITY_DAMAGE_RATE);
				this.parameter.lifeDamage = Mathf.FloorToInt(this.parameter.lifeDamage * rate);
			}
		}
	}

	/** ユーザーID */
	private int m_uniqueId;
	/** ユーザー名 */
	private string m_userName;
	/** Actor名 */
	private string m_actorName;
	/** Actorアセットid */
	private string m_actorAssetId;
	/** プールの数 */
	private int m_poolNum = 1;
	/** 頭装甲ID */
	private int m_headArmourId;
	/** 体装甲ID */
	private int m_bodyArmourId;
	/** アクセサリー装甲ID */
	private int m_accessoryArmourId;
	/** キャラクタービルダー */
	private BCR_Character_CustomBuilder m_customCharacterBuilder;
	/** 武器生成情報 */
	private List<WeaponBuildData> m_weaponBuildList;
	/** 生成パラメーター */
	private BCR_TPS_Actor.Parameter m_parameter;
	/** AIパラメーター */
	private BCR_TPS_AIParameter m_aiParameter;

	/**
	 * 装甲プレイヤー生成パラメーター作成
	 */
	private static List<Armour> CreateArmourList(List<UserArmour> a_armourList)
	{
		// Null entries and id 0 are skipped as empty slots, so the result can be shorter than the
		// input. The capacity is only preallocated.
		List<Armour> result = new List<Armour>(a_armourList.Count);
		for(int lp = 0; lp < a_armourList.Count; lp++)
		{
			UserArmour userArmour = a_armourList[lp];
			if(userArmour == null || userArmour.id == 0) continue;

			Armour armour = new Armour();
			armour.Set(userArmour.id, userArmour.lv);

			result.Add(armour);
		}
		return result;
	}

	/**
	 * 装備プレイヤー生成パラメーター作成
	 */
	private static List<Loadout> CreateLoadoutList(List<UserLoadout> a_loadoutList)
	{
		// Same filtering as the armour list; each loadout's ability counts are passed on so Set
		// can resolve its learned abilities.
		List<Loadout> result = new List<Loadout>(a_loadoutList.Count);
		for(int lp = 0; lp < a_loadoutList.Count; lp++)
		{
			UserLoadout userLoadout = a_loadoutList[lp];
			if(userLoadout == null || userLoadout.id == 0) continue;

			Loadout loadout = new Loadout();
			loadout.Set(userLoadout.id, userLoadout.abilitys);

			result.Add(loadout);
		}
		return result;
	}
	/**
	 * 作成(マルチプレイ用プレイヤー)
	 */
	static public BCR_TPS_ActorBuilder CreatePlayerBuilder(WsMbMatchingUser a_user)
	{
		// Both lists are built from the matching user's equipped items before the shared player
		// overload runs.
		List<Armour>  armourList  = CreateArmourList(a_user.eq_armours);
		List<Loadout> loadoutList = CreateLoadoutList(a_user.eq_loadouts);

		BCR_TPS_AIParameter aiParameter = null;
		// Only users other than the local one get an AI parameter. The null left for the local
		// user later selects the Player owner type; a non-null one selects Friend.
		if(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId() != a_user.uid)
		{
			// Users without AI data fall back to a default AI parameter.
			aiParameter = a_user.ai != null ? new BCR_TPS_AIParameter(a_user.ai) : new BCR_TPS_AIParameter();
		}

		return BCR_TPS_ActorBuilder.CreatePlayerBuilder(a_user.uid, a_user.name, a_user.chara, a_user.clv, armourList, loadoutList, aiParameter);
	}

	/**
	 * 作成(プレイヤー用)
	 */
	static public BCR_TPS_ActorBuilder CreatePlayerBuilder(
		int a_uniqueId,
		string a_userName,
		int a_characterId,
		int a_characterLv,
		List<Armour> a_armourList,
		List<Loadout> a_loadoutList,
		BCR_TPS_AIParameter a_aiParameter
	)
	{
		BCR_TPS_ActorBuilder builder = new BCR_TPS_ActorBuilder();
		builder.SetPlayerBuildParameter(a_uniqueId, a_userName, a_characterId, a_characterLv, a_armourList, a_loadoutList, a_aiParameter);
		return builder;
	}

	/**
	 * 作成(フレンド)
	 */
	static public BCR_TPS_ActorBuilder CreateFriendBuilder(int a_enemyId)
	{
		// Friends come from the enemy table with a pool count of 1.
		BCR_TPS_ActorBuilder builder = new BCR_TPS_ActorBuilder();
		builder.SetFriendBuildParameter(a_enemyId);
		return builder;
	}

	/**
	 * 作成(敵用)
	 */
	static public BCR_TPS_ActorBuilder CreateEnemyBuilder(int a_enemyId, int a_poolNum)
	{
		BCR_TPS_ActorBuilder builder = new BCR_TPS_ActorBuilder();
		builder.SetEnemyBuildParameter(a_enemyId, a_poolNum);
		return builder;
	}

	/**
	 * 作成(マルチプレイ用敵)
	 */
	static public BCR_TPS_ActorBuilder CreateEnemyBuilder(
		WsMbMatchingUser a_user,
		string a_actorAssetId
	)
	{
		// A multiplayer enemy always gets an AI parameter and the given asset id, so a non-empty
		// id loads a prefab rather than a custom character.
		BCR_TPS_ActorBuilder builder = new BCR_TPS_ActorBuilder();

		List<Armour>  armourList  = CreateArmourList(a_user.eq_armours);
		List<Loadout> loadoutList = CreateLoadoutList(a_user.eq_loadouts);
		BCR_TPS_AIParameter aiParameter = a_user.ai != null ? new BCR_TPS_AIParameter(a_user.ai) : new BCR_TPS_AIParameter();

		builder.SetEnemyBuildParameter(a_user.uid, a_user.name, a_user.chara, a_user.clv, a_actorAssetId, armourList, loadoutList, aiParameter);

		return builder;
	}

	/**
	 * 設定(プレイヤー用)
	 */
	private void SetPlayerBuildParameter(
		int a_uniqueId,
		string a_userName,
		int a_characterId,
		int a_characterLv,
		List<Armour> a_armourList,
		List<Loadout> a_loadoutList,
		BCR_TPS_AIParameter a_aiParameter
		)
	{
		// A null AI parameter means Player, otherwise Friend. The actor is named "Player_" plus
		// the id (42 gives "Player_42"). The null asset id sends LoadAsset down the custom
		// character path.
		SetBuildParameterFromUserData(
			a_uniqueId,
			a_userName,
			a_characterId,
			a_characterLv,
			a_aiParameter == null ? BCR_TPS_Actor.OwnerType.Player : BCR_TPS_Actor.OwnerType.Friend,
			this.m_actorName = "Player_" + a_uniqueId,
			null,
			a_armourList,
			a_loadoutList,
			a_aiParameter
			);
	}

	/**
	 * 設定(フレンド用)
	 */
	private void SetFriendBuildParameter(int a_enemyId)
	{
		// Friends always use a pool of one.
		SetBuildParameterFromBuiltInData(a_enemyId, 1, BCR_TPS_Actor.OwnerType.Friend);
	}

	/**
	 * 設定(敵用)
	 */
	private void SetEnemyBuildParameter(int a_enemyId, int a_poolNum)
	{
		SetBuildParameterFromBuiltInData(a_enemyId, a_poolNum, BCR_TPS_Actor.OwnerType.Enemy);
	}

	/**
	 * 設定(マルチプレイ用敵キャラ)
	 */
	private void SetEnemyBuildParameter(
		int a_uniqueId,
		string a_userName,
		int a_characterId,
		int a_characterLv,
		string a_actorAssetId,
		List<Armour> a_armourList,
		List<Loadout> a_loadoutList,
		BCR_TPS_AIParameter a_aiParameter
		)
	{
		// Multiplayer enemies are named "Enemy_" plus the user id and carry the given asset id.
		SetBuildParameterFromUserData(
			a_uniqueId,
			a_userName,
			a_characterId,
			a_characterLv,
			BCR_TPS_Actor.OwnerType.Enemy,
			"Enemy_" + a_uniqueId,
			a_actorAssetId,
			a_armourList,
			a_loadoutList,
			a_aiParameter
			);
	}

	/**
	 * a_x と a_y にマッチする要素があるか調べる
	 */
	private bool IntersectAttribute(int[] a_x, int[] a_y)
	{
		// Compares every pair and stops at the first shared value; an empty array on either side
		// gives false.
		for(int x = 0; x < a_x.Length; x++)
		{
			for(int y = 0; y < a_y.Length; y++)
			{
				if(a_x[x] == a_y[y]) return true;
			}
		}
		return false;
	}

	/**
	 * 相性確認
	 */
	public static bool IsAffinity(int a_characterId, int[] a_affinityList)
	{
		// Linear search for the character id; an empty affinity list gives false.
		for(int lp = 0; lp < a_affinityList.Length; lp++)
		{
			if(a_affinityList[lp] == a_characterId) return true;
		}
		return false;
	}

	/**
	 * a_list[a_targetArmourIndex] 以外の装甲による耐性補正値を計算する
	 */
	private float CalcOtherArmourResistCorrection(List<Armour> a_armourList, int a_targetArmourIndex, int a_resistAttribute)
	{
		// Starts at 1.0 and, for each other armour listing the attribute, adds (other_resist_value
		// + other_resist_value_levelup × (lv − 1)) / 100. The break counts each armour at most
		// once. Example: one other armour with value 50 at level 1 gives 1.5.
		float calced = 1.0f;
		for(int lp = 0; lp < a_armourList.Count; lp++)
		{
			if(lp == a_targetArmourIndex) continue;

			int lv = a_armourList[lp].lv - 1;
			BCR_List_Armour targetArmour = a_armourList[lp].parameter;
			for(int index = 0; index < targetArmour.other_resist_attribute.Length; index++)
			{
				if(targetArmour.other_resist_attribute[index] == a_resistAttribute)
				{
					calced += (targetArmour.other_resist_value + (targetArmour.other_resist_value_levelup * lv)) / 100.0f;
					break;
				}
			}
		}
		
		return calced;
	}

	/**
	 * 設定(ユーザーデータから)
	 */
	private void SetBuildParameterFromUserData(
		int a_uniqueId,
		string a_userName,
		int a_characterId,
		int a_characterLv,
		BCR_TPS_Actor.OwnerType a_ownerType,
		string a_actorName,
		string a_actorAssetId,
		List<Armour>  a_armourList,
		List<Loadout> a_loadoutList,
		BCR_TPS_AIParameter a_aiParameter
		)
	{
		// Every user-built actor has a pool of one.
		this.m_uniqueId   = a_uniqueId;
		this.m_actorName  = a_actorName;
		this.m_userName   = a_userName;
		this.m_actorAssetId = a_actorAssetId;
		this.m_poolNum    = 1;

		// Base life, endurance and speed come from the character level table; armour bonuses are
		// added on top below.
		BCR_List_ChaLv result = BCR_ParamManager.Instance.GetChaLv(a_characterId, a_characterLv);

		this.m_parameter = new BCR_TPS_Actor.Parameter();
		// Kind holds the user id for enemies and the character id otherwise. GetCharacterId,
		// GetEnemyId and the custom builder setup all read this one field.
		this.m_parameter.kind           = a_ownerType == BCR_TPS_Actor.OwnerType.Enemy ? a_uniqueId : a_characterId;
		this.m_parameter.life           = result.life;
		this.m_parameter.endurance      = result.endurance;
		this.m_parameter.instantDeath   = false;
		this.m_parameter.dauntless      = false;
		this.m_parameter.moveSpeed      = result.speed;
		this.m_parameter.ownerType      = a_ownerType;
		this.m_parameter.friendlyFire   = false;
		this.m_parameter.score          = 0;
		// User-built actors have a fixed one-second charge, and their charge endurance equals the
		// base endurance before any armour bonus.
		this.m_parameter.chargeDuration  = 1.0f;
		this.m_parameter.chargeEndurance = result.endurance;

		// 装甲情報
		Dictionary<int, BCR_TPS_Actor.DamageCorrection> resistCorrectionTable = new Dictionary<int, BCR_TPS_Actor.DamageCorrection>();
		Dictionary<int, BCR_TPS_Actor.DamageCorrection> weakCorrectionTable = new Dictionary<int, BCR_TPS_Actor.DamageCorrection>();
		// Both are multipliers that each armour piece adds to or subtracts from. They are applied
		// to every weapon once all armour is summed.
		float weaponRange = 1.0f;
		float weaponReload = 1.0f;

		for(int lp = 0; lp < a_armourList.Count; lp++)
		{
			Armour userArmour = a_armourList[lp];
			BCR_List_Armour armour = userArmour.parameter;
			// Level index: level 1 adds no level-up amount.
			int lv = userArmour.lv - 1;

			// 耐久値
			bool affinity = IsAffinity(a_characterId, armour.affinity_chara);
			// Life gain is floor((life + life_lvup × lv) × rate). Example: life 50, life_lvup 5
			// and level 3 give 60; with an affinity rate of 1.5 that becomes 90.
			float rate = affinity ? OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_AFFINITY_LIFE_RATE) : 1.0f;
			this.m_parameter.life += Mathf.FloorToInt((armour.life + (armour.life_lvup * lv)) * rate);

			// 耐性補正
			for(int rlp = 0; rlp < armour.resist_attribute.Length; rlp++)
			{
				// 装甲の耐性補正値計算
				float addResistRate = affinity ? OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_AFFINITY_REGIST_RATE) : 1.0f;
				// The resist value is scaled by affinity and by the other armour pieces that back
				// up the same attribute. Example: resist 20 at level 1, no affinity and a stack
				// factor of 1.5 gives floor(30) = 30.
				float stackCorrection = CalcOtherArmourResistCorrection(a_armourList, lp, armour.resist_attribute[rlp]);
				int defResistCorrection = Mathf.FloorToInt((armour.resist_value + (armour.resist_value_levelup * lv)) * addResistRate * stackCorrection);
				// One entry per attribute: offsets from several armour pieces are summed. Scale
				// stays 0 here, while the built-in path sets scale and leaves offset alone.
				if(resistCorrectionTable.ContainsKey(armour.resist_attribute[rlp]))
				{
					resistCorrectionTable[armour.resist_attribute[rlp]].offset += defResistCorrection;
				}
				else
				{
					BCR_TPS_Actor.DamageCorrection setUp = new BCR_TPS_Actor.DamageCorrection();
					setUp.attribute = armour.resist_attribute[rlp];
					setUp.scale     = 0.0f;
					setUp.offset    = defResistCorrection;
					resistCorrectionTable.Add(armour.resist_attribute[rlp], setUp);
				}
			}

			// 弱点補正
			for(int wlp = 0; wlp < armour.weak_attribute.Length; wlp++)
			{
				// Weak values are summed per attribute with no level or affinity scaling.
				if(weakCorrectionTable.ContainsKey(armour.weak_attribute[wlp]))
				{
					weakCorrectionTable[armour.weak_attribute[wlp]].offset += armour.weak_value;
				}
				else
				{
					BCR_TPS_Actor.DamageCorrection setUp = new BCR_TPS_Actor.DamageCorrection();
					setUp.attribute = armour.weak_attribute[wlp];
					setUp.scale     = 0.0f;
					setUp.offset    = armour.weak_value;
					weakCorrectionTable.Add(armour.weak_attribute[wlp], setUp);
				}
			}

			// 射程増加
			float addRangeRate = affinity ? OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_AFFINITY_REGIST_RATE) : 1.0f;
			// Scaled by the same affinity constant as the resist values. Example: range 10 with no
			// level-up adds 0.10, making the multiplier 1.10.
			weaponRange += ((armour.range + (armour.range_lvup * lv)) / 100.0f) * addRangeRate;
			// リロード短縮
			float reloadRate = affinity ? OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_AFFINITY_LOADOUT_RATE) : 1.0f;
			// Reload percentages shrink the multiplier. Example: a total of 20 leaves 0.8.
			weaponReload -= ((armour.reload + (armour.reload_lvup * lv)) / 100.0f) * reloadRate;
			// These ids feed the custom character builder. If two pieces share a type, the later
			// one wins.
			switch((BCR_Define_Character)armour.type)
			{
			case BCR_Define_Character.ARMOUR_TYPE_head: this.m_headArmourId = armour.id; break;
			case BCR_Define_Character.ARMOUR_TYPE_body: this.m_bodyArmourId = armour.id; break;
			case BCR_Define_Character.ARMOUR_TYPE_acces:
				this.m_accessoryArmourId = armour.id;
				{
					// バースト情報
					int burstId = armour.burst_id;
					// Only an accessory with a burst found in the table sets burst data. Its burst
					// point drops by burstguage_levelup for each level above 1.
					BCR_List_Burst burst = BCR_ParamManager.Instance.GetBurst(burstId);
					if(burst != null)
					{
						this.m_parameter.burst = new BCR_TPS_Actor.Parameter.Burst(burst);
						this.m_parameter.burstPoint = armour.burstguage - (armour.burstguage_levelup * lv);
					}
				}
				break;
			}
			// Auto charge is summed over every armour piece, whatever its type, divided by 60.
			this.m_parameter.burstPointAutoCharge += ((armour.burstguage_auto + (armour.burstguage_auto_lvup * lv)) / 60.0f);
		}

		// Order follows the dictionary's enumeration, not the armour order.
		this.m_parameter.resistCorrectionList = new List<BCR_TPS_Actor.DamageCorrection>(resistCorrectionTable.Values).ToArray();

		this.m_parameter.weakCorrectionList = new List<BCR_TPS_Actor.DamageCorrection>(weakCorrectionTable.Values).ToArray();

		// ロードアウト情報
		this.m_weaponBuildList = new List<WeaponBuildData>();
		// Decides whether WeaponBuildData marks the weapon Player; Friend and Enemy owners both
		// give false.
		bool self = this.m_parameter.ownerType == BCR_TPS_Actor.OwnerType.Player;
		foreach(Loadout loadout in a_loadoutList)
		{
			// Builds the weapon with ability and affinity effects first, so armour power and the
			// range and reload multipliers act on the adjusted values.
			WeaponBuildData data = new WeaponBuildData(loadout, a_characterId, self);

			foreach(Armour armour in a_armourList)
			{
				BCR_List_Armour armourData = armour.parameter;
				// The check uses the weapon's attributes after abilities were added. Each matching
				// armour adds its power plus the floored power_lvup × (lv − 1).
				if(IntersectAttribute(data.parameter.damageAttributeList, armourData.power_attribute))
				{
					data.parameter.lifeDamage += armourData.power + Mathf.FloorToInt(armourData.power_lvup * (armour.lv - 1));
				}
			}

			// 射程再計算
			data.parameter.range *= weaponRange;

			// The armour reload multiplier can shrink the time again, so the 0.1 floor is applied
			// a second time. Example: 2.0 × 0.8 gives 1.6.
			data.parameter.reloadDuration = Mathf.Max(data.parameter.reloadDuration * weaponReload, 0.1f);

			this.m_weaponBuildList.Add(data);
		}

		// Stays null for the local player, which then gets no controller in CreateActor.
		this.m_aiParameter = a_aiParameter;
	}

	/**
	 * 設定(ビルトイン情報)
	 */
	private bool SetBuildParameterFromBuiltInData(int a_enemyId, int a_poolNum, BCR_TPS_Actor.OwnerType a_ownerType)
	{
		// On a missing row the method logs and returns false before anything is assigned, leaving
		// m_parameter and the weapon list unset.
		BCR_List_TPS_Enemy result = BCR_ParamManager.Instance.GetTPSEnemy(a_enemyId);
		if(result == null)
		{
			Debug.LogError("Not Found EnemyParam = " + a_enemyId);
			return false;
		}

		this.m_poolNum = a_poolNum;
		// The table's model id drives LoadAsset and CreateActor, so a non-empty id means a prefab.
		this.m_actorAssetId = result.modelId;

		this.m_parameter = new BCR_TPS_Actor.Parameter();
		this.m_parameter.kind         = a_enemyId;
		this.m_parameter.life         = result.life;
		this.m_parameter.endurance    = result.endurance;
		// Table ints become flags; any non-zero value means true.
		this.m_parameter.instantDeath = result.headShot == 0 ? false : true;
		this.m_parameter.dauntless    = result.dauntless == 0 ? false : true;
		this.m_parameter.moveSpeed    = result.moveSpeed;
		this.m_parameter.ownerType    = a_ownerType;
		this.m_parameter.friendlyFire = result.friendly_fire == 0 ? false : true;
		this.m_parameter.score        = result.score;
		this.m_parameter.chargeDuration  = result.charge_time;
		this.m_parameter.chargeEndurance = result.charge_endurance;

		// 耐性
		this.m_parameter.resistCorrectionList = new BCR_TPS_Actor.DamageCorrection[result.resist_attribute.Length];
		// Every resist attribute gets the row's single resist_value as its scale, and offset keeps
		// its default.
		for(int lp = 0; lp < result.resist_attribute.Length; lp++)
		{
			this.m_parameter.resistCorrectionList[lp] = new BCR_TPS_Actor.DamageCorrection();
			this.m_parameter.resistCorrectionList[lp].attribute = result.resist_attribute[lp];
			this.m_parameter.resistCorrectionList[lp].scale     = result.resist_value;
		}

		// 弱点属性
		this.m_parameter.weakCorrectionList = new BCR_TPS_Actor.DamageCorrection[result.weak_attribute.Length];
		// Weak attributes likewise share one weak_value as their scale.
		for(int lp = 0; lp < result.weak_attribute.Length; lp++)
		{
			this.m_parameter.weakCorrectionList[lp] = new BCR_TPS_Actor.DamageCorrection();
			this.m_parameter.weakCorrectionList[lp].attribute = result.weak_attribute[lp];
			this.m_parameter.weakCorrectionList[lp].scale     = result.weak_value;
		}

		// バースト情報
		this.m_parameter.burst = null;
		// Table actors have no burst skill; only the gauge value is copied, and auto charge is
		// zero.
		this.m_parameter.burstPoint = result.burst_guage;
		this.m_parameter.burstPointAutoCharge = 0.0f;

		// AI情報
		BCR_List_TPS_EnemyAI TPSenemyAI = BCR_ParamManager.Instance.GetTPSEnemyAI(result.AI);
		// A missing AI row falls back to the default AI parameter, so table actors always have
		// one.
		if(TPSenemyAI != null)
		{
			this.m_aiParameter = new BCR_TPS_AIParameter(TPSenemyAI);
		}
		else
		{
			this.m_aiParameter = new BCR_TPS_AIParameter();
		}

		// ロードアウト情報
		this.m_weaponBuildList = new List<WeaponBuildData>();
		// Ids missing from the loadout table are skipped without logging. The rest are copied with
		// no bonuses.
		foreach(int id in result.weaponId)
		{
			BCR_List_Loadout loadoutInfo = BCR_ParamManager.Instance.GetLoadout(id);
			if(loadoutInfo == null)
			{
				continue;
			}

			this.m_weaponBuildList.Add(new WeaponBuildData(loadoutInfo));
		}

		return true;
	}

	/**
	 * ユーザーIDを取得する.
	 *
	 * @param	なし.
	 * @return	ユーザーのID.
	 */
	public int GetUniqueId()
	{
		return this.m_uniqueId;
	}

	/**
	 * ユーザー名を取得する.
	 *
	 * @param	なし.
	 * @return	ユーザー名.
	 */
	public string GetUserName()
	{
		return this.m_userName;
	}

	/**
	 * キャラクターのIDを取得する.
	 *
	 * @param	なし.
	 * @return	キャラクターのID.
	 */
	public int GetCharacterId()
	{
		// Returns kind, which holds the character id only for user-built Player and Friend actors.
		return this.m_parameter.kind;
	}

	/**
	 * エネミーのIDを取得する.
	 *
	 * @param	なし.
	 * @return	エネミーのID.
	 */
	public int GetEnemyId()
	{
		// Returns the same kind field: the enemy table id, or the user id for multiplayer enemies.
		return this.m_parameter.kind;
	}

	/**
	 * 体力の最大値を取得する.
	 *
	 * @param	なし.
	 * @return	体力の最大値.
	 */
	public int GetMaxLife()
	{
		return this.m_parameter.life;
	}

	/**
	 * チャージ攻撃の回数を取得する.
	 *
	 * @param	なし.
	 * @return	チャージ攻撃の回数.
	 */
	public int GetChargeAttackCount()
	{
		// Counts the charge attack timings held by the AI parameter.
		return this.m_aiParameter.chargeAttackTimingList.Length;
	}

	/**
	 * チャージ時エンデュランスを取得する.
	 *
	 * @param	なし.
	 * @return	チャージ時エンデュランス.
	 */
	public int GetChargeEndurance()
	{
		return this.m_parameter.chargeEndurance;
	}

	/**
	 * バースト名を取得する.
	 *
	 * @param	なし.
	 * @return	バースト技の名前.
	 */
	public string GetBurstName()
	{
		// The burst is set only by an accessory whose burst id was found in the table.
		return this.m_parameter.burst.name;
	}

	/**
	 * バースト技のポイントの最大値を設定する.
	 *
	 * @param	a_point		バースト技のポイント.
	 * @return	なし.
	 */
	public void SetBurstPoint(int a_point)
	{
		// Replaces the gauge value computed during setup.
		this.m_parameter.burstPoint = a_point;
	}

	/**
	 * バースト技のポイントの最大値を取得する.
	 *
	 * @param	なし.
	 * @return	バースト技のポイント.
	 */
	public int GetBurstPoint()
	{
		return this.m_parameter.burstPoint;
	}

	/**
	 * プール数を取得する.
	 *
	 * @param	なし.
	 * @return	プール数.
	 */
	public int GetPoolNum()
	{
		return this.m_poolNum;
	}

	/**
	 * アクセサリーIDを取得する
	 *
	 * @param	なし.
	 * @return	アクセサリーID.
	 */
	public int GetAccessoryId()
	{
		return this.m_accessoryArmourId;
	}

	/**
	 * アクターIDを作成する.
	 *
	 * @param	a_id	ID.
	 * @return	作成したID.
	 */
	public static string MakeActorAssetId(string a_id)
	{
		// Prefixes the id to form the asset manager key; "A01" becomes "TPS_A01".
		return "TPS_" + a_id;
	}

	/**
	 * 武器IDを作成する.
	 *
	 * @param	a_id	ID.
	 * @return	作成したID.
	 */
	public static string MakeWeaponAssetId(string a_id)
	{
		// Weapon keys use their own prefix; "R1" becomes "TPS_Weapon_R1".
		return "TPS_Weapon_" + a_id;
	}

	/**
	 * アセットで読み込む場合のアセットをロードを開始する.
	 *
	 * @param	なし.
	 * @return	なし.
	 */
	public void LoadAsset()
	{
		// A non-empty asset id loads the prefab; otherwise a custom character is assembled from
		// kind and the recorded armour ids.
		if(string.IsNullOrEmpty(this.m_actorAssetId) == false)
		{
			// アクターのプレファブ読み込み開始
			OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(MakeActorAssetId(this.m_actorAssetId), typeof(GameObject));
		}
		else
		{
			// カスタムアクターのプレファブ読み込み開始
			this.m_customCharacterBuilder = new BCR_Character_CustomBuilder();
			this.m_customCharacterBuilder.SetupForInGame(this.m_parameter.kind, this.m_headArmourId, this.m_bodyArmourId, this.m_accessoryArmourId);
		}

		foreach(WeaponBuildData build in this.m_weaponBuildList)
		{
			// Weapons without an asset id have no prefab to load and are skipped.
			if(string.IsNullOrEmpty(build.assetId))
			{
				continue;
			}
			// 武器のプレファブ読み込み開始
			OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(MakeWeaponAssetId(build.assetId), typeof(GameObject));
		}
	}

	/**
	 * アセットを開放する.
	 *
	 * @param	なし.
	 * @return	なし.
	 */
	public void UnloadAsset()
	{
		// Only prefab requests are released here; the custom character builder is left as it is.
		if(string.IsNullOrEmpty(this.m_actorAssetId) == false)
		{
			// アクターのプレファブ開放開始
			OBMEREX_AssetRequest actor = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(MakeActorAssetId(this.m_actorAssetId));
			// The request may not exist, so it is checked before release.
			if(actor != null)
			{
				actor.UnloadRequest();
			}
		}

		foreach(WeaponBuildData build in this.m_weaponBuildList)
		{
			if(string.IsNullOrEmpty(build.assetId))
			{
				continue;
			}

			// 武器のプレファブ開放開始
			OBMEREX_AssetRequest weapon = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(MakeWeaponAssetId(build.assetId));
			if(weapon != null)
			{
				weapon.UnloadRequest();
			}
		}
	}

	/**
	 * カスタムキャラが作成完了状態ならtrueを返す.
	 *
	 * @param	なし.
	 * @return	完了状態ならtrue.
	 */
	public bool IsCustomCharacterReady()
	{
		// Each call advances the custom builder with Update, so callers must poll this until it
		// returns true. The prefab path is ready at once.
		if(this.m_customCharacterBuilder != null)
		{
			this.m_customCharacterBuilder.Update();
			if(this.m_customCharacterBuilder.IsReady() == false)
			{
				return false;
			}
		}

		return true;
	}

	/**
	 * BCR_TPS_Actorを作成する.
	 *
	 * @param	a_multiPlayMode	マルチプレイ時のビルドの場合はtrue.
	 */
	public BCR_TPS_Actor CreateActor(bool a_multiPlayMode)
	{
		// Spawns at the world origin.
		return CreateActor(Vector3.zero, a_multiPlayMode);
	}

	/**
	 * BCR_TPS_Actorを作成する.
	 *
	 * @param	a_position	座標.
	 * @param	a_multiPlayMode	マルチプレイ時のビルドの場合はtrue.
	 */
	public BCR_TPS_Actor CreateActor(Vector3 a_position, bool a_multiPlayMode)
	{
		BCR_TPS_Actor result = null;

		if(string.IsNullOrEmpty(this.m_actorAssetId) == false)
		{
			// アクターのプレファブからActor作成
			OBMEREX_AssetRequest request = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest("TPS_" + this.m_actorAssetId);

			// Assumes LoadAsset already requested "TPS_" plus the asset id and the request holds
			// the loaded prefab.
			GameObject asset = request.GetAsset() as GameObject;
			// The prefab is instantiated at the given position with no rotation.
			result = (GameObject.Instantiate(asset, a_position, Quaternion.identity) as GameObject).GetComponent<BCR_TPS_Actor>();
		}
		else
		{
			// カスタム情報からActor作成
			GameObject asset = this.m_customCharacterBuilder.GetCharacter();
			// The custom path reuses the builder's finished character object, and the position
			// argument is not applied here.
			result = asset.GetComponent<BCR_TPS_Actor>();
		}

		// 作成 & 設定
		if(result.GetType() == typeof(BCR_TPS_Soldier))
		{
			// 武器作成
			List<BCR_TPS_SoldierWeapon> weaponList = CreateSoldierWeapon(this.m_weaponBuildList);
			// Only an exact BCR_TPS_Soldier type gets weapon objects; subclasses of
			// BCR_TPS_Vehicle get weapon parameters only.
			BCR_TPS_Soldier soldier = result.GetComponent<BCR_TPS_Soldier>();
			soldier.Setup(this.m_parameter, weaponList);
		}
		else if(result.GetType().IsSubclassOf(typeof(BCR_TPS_Vehicle)))
		{
			// 武器作成
			List<BCR_TPS_Weapon.Parameter> weaponList = CreateVehicleWeapon(this.m_weaponBuildList);
			(result as BCR_TPS_Vehicle).Setup(this.m_parameter, weaponList);
		}
		// The name is set only when one exists, which user-built actors always have and table
		// actors never do.
		result.SetUniqueId(this.m_uniqueId);
		if(string.IsNullOrEmpty(this.m_actorName) == false)
		{
			result.SetName(this.m_actorName);
		}

		// コントローラー割り当て
		BCR_TPS_AIController controller = null;
		// Player actors get no controller. Friends and enemies get a network controller in
		// multiplayer and an AI controller otherwise.
		switch(this.m_parameter.ownerType)
		{
		case BCR_TPS_Actor.OwnerType.Friend:
			controller = a_multiPlayMode ? result.gameObject.AddComponent<BCR_TPS_NetworkPlayerController>() : result.gameObject.AddComponent<BCR_TPS_AIController>();
			break;
		case BCR_TPS_Actor.OwnerType.Enemy:
			controller = a_multiPlayMode ? result.gameObject.AddComponent<BCR_TPS_NetworkEnemyController>() : result.gameObject.AddComponent<BCR_TPS_AIController>();
			break;
		}

		if(controller != null)
		{
			// The AI parameter is set before the controller is attached to the actor.
			controller.SetAIParameter(this.m_aiParameter);
			result.AttachController(controller);
		}

		return result;
	}

	/// <summary>
	/// Each build becomes a weapon object cloned from its loaded prefab. Entries lacking a request,
	/// an asset or the weapon component are skipped, so the list may be shorter than the builds.
	/// </summary>
	private List<BCR_TPS_SoldierWeapon> CreateSoldierWeapon(List<WeaponBuildData> a_buildList)
	{
		List<BCR_TPS_SoldierWeapon> result = new List<BCR_TPS_SoldierWeapon>(a_buildList.Count);

		foreach(WeaponBuildData build in a_buildList)
		{
			OBMEREX_AssetRequest request = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest("TPS_Weapon_" + build.assetId);
			if(request == null)
			{
				continue;
			}

			GameObject asset = request.GetAsset() as GameObject;
			if(asset == null)
			{
				continue;
			}

			// The clone is made with default placement; positioning is left to the soldier's
			// Setup.
			BCR_TPS_SoldierWeapon weapon = (GameObject.Instantiate(asset) as GameObject).GetComponent<BCR_TPS_SoldierWeapon>();
			if(weapon == null)
			{
				continue;
			}

			weapon.Setup(build.parameter);

			result.Add(weapon);
		}

		return result;
	}

	/// <summary>
	/// Vehicles take the weapon parameters alone, in build order, with no prefab lookup.
	/// </summary>
	private List<BCR_TPS_Weapon.Parameter> CreateVehicleWeapon(List<WeaponBuildData> a_buildList)
	{
		List<BCR_TPS_Weapon.Parameter> result = new List<BCR_TPS_Weapon.Parameter>(a_buildList.Count);

		foreach(WeaponBuildData build in a_buildList)
		{
			result.Add(build.parameter);
		}

		return result;
	}
}
