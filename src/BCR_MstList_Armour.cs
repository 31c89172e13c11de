using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 装備
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_Armour
{
	/// <summary>
	/// key_name is a message key. gm_name is only an internal label.
	/// </summary>
	public int id;						// パターン
	public string gm_name;				// gmから判別しやすいように
	public string key_name;				// 名称
	public string icon_atlas;			// アイコン
	public string icon;					// アイコン
	public string model;				// 外見モデル
	public int rank;					// ランク
	public int type;					// タイプ
	public int[] affinity_chara;			// 相性の良いキャラ
	public int[] personal_Chara;		// 固有キャラ

	/// <summary>
	/// Fields ending in _lvup or levelup are the increase applied per level to the base value on
	/// the line above them.
	/// </summary>
	public int combatpower;				// 戦闘力　
	public int lv_combatpower;			// 戦闘力レベルアップ値
	public int buy_cache;				// 購入石灰
	public int max_lv;					// 最大レベル
	public int lv_table;				// レベルテーブル
	public int cmb_exp;					// 合成に必要なexp
	public int cmb_cash;				// 合成に必要な石灰
	public float cmb_fx;				// 合成時のエフェクト演出の長さ
	public int material_type;			// 強化材料のタイプ
	public int lv_over_cash;			// レベルオーバーに必要な石灰
	public int lv_over_id;				// リミットオーバー後のid

	public int[] resist_attribute;			// 耐性装備
	public int resist_value;			// 耐性値
	public int resist_value_levelup;	// 耐性
	public int[] other_resist_attribute;		// 耐性装備
	public int other_resist_value;		// 耐性 無属性を無属性以外の属性で下げる
	public float other_resist_value_levelup; // 耐性 無属性を無属性以外の属性で下げる
	public int[] weak_attribute;			// 脆弱装備
	public int weak_value;				// 脆弱

	public float range;					// レンジ(射程)
	public float range_lvup;
	public float reload;				// リロード速度
	public float reload_lvup;
	public int power;					// パワー
	public float power_lvup;
	public int[] power_attribute;			// 攻撃属性
	public int life;					// 耐久力
	public int life_lvup;

	public int burst_id;				// バーストID
	public int burstguage;				// バーストゲージ量
	public int burstguage_levelup;		// バーストゲージレベルアップボーナス
	public int burstguage_auto;			// バーストゲージ自動溜まる量
	public float burstguage_auto_lvup;	// バーストゲージ自動溜まる量レベルアップボーナス

	//コンストラクタ
	public BCR_List_Armour()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 装備
//---------------------------------------------------------------------------------------------------------
public class BCR_List_ArmourData : ScriptableObject
{
	public List<BCR_List_Armour> list;

}
