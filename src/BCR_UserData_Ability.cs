//================================================================================
// ユーザ能力値データ.
//================================================================================
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sums stat modifiers from abilities into one set of totals. Each ability ID is looked up through
/// the parameter manager, and its type picks the field that receives its type_value: added to a
/// number, added once to the attribute list, or set as a flag. Apply with another instance adds
/// that instance's totals into this one, so several sources can be summed. The constructor calls
/// Clear, so a new instance starts at zero; a reused instance must be cleared before reapplying, or
/// every value counts twice.
/// </summary>
public class BCR_UserData_Ability
{
	public List<int> attributeList;		//属性リスト
	public float attackPower;			//武器の攻撃力の補正用
	public int life;					//最大耐久力の補正用
	public int defense;					//被ダメージ軽減力の補正用
	public float speed;					//移動速度の補正用
	public float reloadTime;			//再装填時間の補正用
	public int loadoutSlot;				//アイテムスロットの補正用
	public int bulletCapacity;			//兵器のマガジン容量の補正用
	public float range;					//兵器の射程距離の補正用
	public float firingspeed;			//兵器の発射速度の補正用
	public float dispersion;			//兵器の弾道の集中率の補正用
	public bool moveShot;				//移動しながら射撃することをできるかどうか
	public bool moveReload;				//移動しながら再装填をすることができるかどうか
	public int multibattleBonus;		//連戦チケットの必要数を減らす効果をもつ
	public float turnBack;				//砲塔が後ろに向くまでの速度を減少させるかを決める
	public float	explosionRange;		//爆発範囲補正用

	public BCR_UserData_Ability()
	{
		// Clear calls attributeList.Clear, so the list must exist before it runs.
		attributeList = new List<int>();
		Clear();
	}
	/** 受け取った能力IDを反映させる */
	public void Apply(List<int> _abilityIdList)
	{
		foreach (int abilityId in _abilityIdList)
		{
			// Numeric fields are plain sums, so their totals do not depend on the order of IDs; a
			// flag stays true once any ability sets it.
			Apply(abilityId);
		}
	}
	/** 能力IDを元に計算して反映させる */
	public void Apply(int _abilityId)
	{
		BCR_List_Ability abilityListNode = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAbility(_abilityId);
		// 見つからなかったときの処理
		if (abilityListNode == null)
		{
			// An ID the parameter manager cannot find changes nothing.
			return;
		}

		// A type that matches no case is skipped. The integer fields truncate type_value, so a
		// value of 2.7 adds 2 to life.
		switch (abilityListNode.type)
		{
			case (int)BCR_Define_Character.ARMOUR_TYPE_head:       //武器属性
				// Attributes are kept unique: applying two abilities that both give attribute 3
				// leaves one entry of 3.
				if (!HasAttribute((int)abilityListNode.type_value))
				{
					attributeList.Add((int)abilityListNode.type_value);
				}
				break;

			case (int)BCR_Define_Character.ARMOUR_TYPE_body:   //武器の攻撃力
				attackPower += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ARMOUR_TYPE_acces:   //耐久力
				life += (int)abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ARMOUR_MATERIAL_TYPE_Sale:   //防御力
				defense += (int)abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_speed:   //行動速度
				speed += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_reload:   //再装填
				reloadTime += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_loadout_slot:   //アイテムスロット
				loadoutSlot += (int)abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_magazine:   //マガジン容量
				bulletCapacity += (int)abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_range:   //射程距離
				range += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_firingspeed:   //発射速度
				firingspeed += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_dispersion:   //弾道集中
					dispersion += abilityListNode.type_value;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_move_shot:   //移動撃ち
				// Only Clear sets these flags back to false.
				moveShot = true;
				break;

			case (int)BCR_Define_Character.ABILITY_TYPE_move_reload:   //移動再装填
				moveReload = true;
				break;
			case (int)BCR_Define_Character.ABILITY_TYPE_multibattle_bonus:   //連戦
					multibattleBonus += (int)abilityListNode.type_value;
				break;
			case (int)BCR_Define_Character.ABILITY_TYPE_lockback:   //砲塔振り向き
					turnBack += abilityListNode.type_value;
				break;
			case (int)BCR_Define_Character.ABILITY_TYPE_explosion_range:   //巡航弾の爆撃範囲
					explosionRange += abilityListNode.type_value;
				break;
		}
	}
	/** 受け取ったABILITY情報を反映させる（複製） */
	public void Apply(BCR_UserData_Ability _ability)
	{
		// Attributes are appended without a HasAttribute check, so an attribute present in both
		// instances appears twice.
		foreach (int attribute in _ability.attributeList)
		{
			attributeList.Add(attribute);
		}
		attackPower += _ability.attackPower;
		life += _ability.life;
		defense += _ability.defense;
		speed += _ability.speed;
		reloadTime += _ability.reloadTime;
		loadoutSlot += _ability.loadoutSlot;
		bulletCapacity += _ability.bulletCapacity;
		range += _ability.range;
		firingspeed += _ability.firingspeed;
		dispersion += _ability.dispersion;
		// OR keeps a flag set if either instance has it.
		moveShot |= _ability.moveShot;
		moveReload |= _ability.moveReload;
		multibattleBonus += _ability.multibattleBonus;
		turnBack += _ability.turnBack;
		explosionRange += _ability.explosionRange;
	}

	/** 指定属性があるかどうか */
	public bool HasAttribute(int _attribute)
	{
		foreach (int attribute in attributeList)
		{
			if (attribute == _attribute)
			{
				return true;
			}
		}
		return false;
	}

	/** 値を初期化する */
	public void Clear()
	{
		// The same list instance is emptied and kept, so a reference held elsewhere sees it become
		// empty.
		attributeList.Clear();
		attackPower = 0.0f;
		life = 0;
		defense = 0;
		speed =0.0f;
		reloadTime = 0.0f;
		loadoutSlot = 0;
		bulletCapacity = 0;
		range = 0.0f;
		firingspeed = 0.0f;
		dispersion = 0.0f;
		moveShot = false;
		moveReload = false;
		multibattleBonus = 0;
		turnBack = 0.0f;
		explosionRange = 0.0f;
	}
}
