/*
 * Groups every parameter table into one ScriptableObject asset, one public field per table. The
 * tables cover tuning constants, network errors, character, armour, battle, shop and item data,
 * TPS enemy definitions, talk, tips and other data. It holds no logic: Unity serializes the fields
 * with the asset, so each table reference is set on the asset, not in code.
 */
using UnityEngine;

public class BCR_ParamList : ScriptableObject
{
    // 数値系微調整
    public BCR_List_ConstValueData constValue;
    // ネットワークエラー
    public BCR_List_NetworkErrorData networkError;
    // 詳細テーブル
    public BCR_List_CharacterData character;
    public BCR_List_ChaLvData chaLv;
    public BCR_List_ChaExpData chaExp;
    public BCR_List_LoadoutData loadout;
    public BCR_List_PhysicalData physical;
    public BCR_List_ArmourData armour;
    public BCR_List_ArmExpData armExp;
    public BCR_List_ArmourViewData armourView;
    public BCR_List_AbilityData ability;
    public BCR_List_AttributeData attribute;
    public BCR_List_TitleData title;
    public BCR_List_BattleStageData stage;
    public BCR_List_BattleSingleData single;
    public BCR_List_BattleMultiData multi;
    public BCR_List_ShopData shop;
    public BCR_List_ShopCashData shopCash;
    public BCR_List_ShopGoldData shopGold;
    public BCR_List_ShopItemData shopItem;
    public BCR_List_ItemData item;
    public BCR_List_BurstData burst;
    public BCR_List_SkillData skill;
    public BCR_List_MenuData menu;
    public BCR_List_VoiceData voice;
    // 敵定義系
    public BCR_List_TPS_EnemyData tpsEnemy;
    public BCR_List_TPS_EnemyAIData tpsEnemyAI;
    public BCR_List_TPS_ParamsData tpsParams;
    public BCR_List_TPS_ChatData tpsChat;
    // 他
    public BCR_List_OtherData other;
    public BCR_List_ConfigData config;
    // 会話
	public BCR_List_TalkData talk;
	public BCR_List_TalkLimiterParamData talkParam;
    // Tips
    public BCR_List_TipsData tips;
    // 装備限界突破
    public BCR_List_ArmLimitOverData armLimitOver;
    // PR_WebView
    public BCR_List_ProgressWebViewData progressWebView;
}
