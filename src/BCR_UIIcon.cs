/*
 * Drives a single NGUI sprite that shows one of a fixed set of game icons. A caller picks an icon
 * by enum value, and Setup maps it to an atlas sprite name. The string overload sets any sprite
 * name directly. Both overloads write through a UISprite that GetIcon finds once and caches. The
 * RequireComponent attribute makes Unity add that sprite along with this component.
 */
using UnityEngine;

/// <summary>
/// BCR_UIIcon
/// </summary>
[RequireComponent(typeof(UISprite))]
public class BCR_UIIcon : MonoBehaviour
{
    /// <summary>
    /// Unity serializes enum fields as their integer values, so changing an explicit number changes
    /// which icon a saved m_type loads as. Values without a number continue from the previous one:
    /// ArmourCategoryBody is 61, Dispersion is 101 and Life is 201.
    /// </summary>
    public enum Type
    {
        Cash = 0,               // 有料ポイント
        Gold = 1,               // 無料ポイント
        Post = 2,               // 貰い物box
        Back = 4,               // 戻るBtn
        New = 5,                // NEW-Icon
        Item = 6,               // アイテム
        Armour = 7,             // アーマー
        Loadout = 8,            // お仕事
        Physical = 9,           // ステータス
        Gacha = 10,             // ガチャ
        Advantage = 11,         // アドバンテージ
        Equip = 12,             // 装備済み

        TicketS = 13,           // チケット小
        TicketM = 14,           // チケット中
        TicketGacha = 15,       // ガチャチケット
        
        DailyMission = 50,          // デイリーミッション
        DailyMissionClear = 51,     // デイリーミッションClear

        BattleMissionClear = 55,         // バトルミッションClear
        BattleMissionAllClear = 56,      // バトルミッション全てClear
        ArmourCategoryHead = 60,     // 装備カテゴリ_頭Icon
        ArmourCategoryBody,          // 装備カテゴリ_体Icon
        ArmourCategoryAcc,           // 装備カテゴリ_装飾Icon

        BulletCapacity = 100,   // ロードアウト - 弾数
        Dispersion,             // ロードアウト - 弾のばらつき
        ExplosionRadius,        // ロードアウト - 爆発半径
        Firingspeed,            // ロードアウト - 連射速度
        LifeDamage,             // ロードアウト - ダメージ
        Accuracy,               // ロードアウト - 精度
        Range,                  // ロードアウト - 射程距離

        Endurance = 200,        // アーマー - 耐久値
        Life,                   // アーマー - 体力
        Reload,                 // アーマー - リロード速度
        Speed,                  // アーマー - カバー入り速度

        Invalid = 99998
    };

    /// <summary>
    /// Set in the Inspector and only read back through GetIconType. Neither Setup overload writes
    /// to it.
    /// </summary>
    [SerializeField] private Type m_type;
    /// <summary>
    /// Filled lazily by GetIcon. Use GetIcon rather than reading this field directly.
    /// </summary>
    private UISprite m_icon;

    public Type GetIconType()
    {
        return m_type;
    }

    /// <summary>
    /// Runs GetComponent only while the cache is null, so repeated calls reuse the first lookup.
    /// </summary>
    public UISprite GetIcon()
    {
        if( m_icon == null )
        {
            m_icon = GetComponent<UISprite>();
        }
        return m_icon;
    }

    /// <summary>
    /// Maps the enum to its sprite name, then assigns that name to the sprite. Only the sprite
    /// changes, and m_type keeps whatever value it already had.
    /// </summary>
    public void Setup( Type _type )
    {
        // Invalid is the only named value without a sprite, so it returns here silently instead of
        // reaching the warning below.
        if( _type == Type.Invalid ) return;

        string targetSpriteName = string.Empty;

        // Every named value except Invalid has a case. The name stays empty only for an integer
        // cast to Type that matches no member, such as (Type)3.
        switch( _type )
        {
            case Type.Cash:                 targetSpriteName = "UIIcon_Cash"; break;
            case Type.Gold:                 targetSpriteName = "UIIcon_Gold"; break;
            case Type.Post:                 targetSpriteName = "UIIcon_Post"; break;
            case Type.Item:                 targetSpriteName = "UIIcon_Item"; break;
            case Type.Armour:               targetSpriteName = "UIIcon_Armour"; break;
            case Type.Loadout:              targetSpriteName = "UIIcon_Loadout"; break;
            case Type.Physical:             targetSpriteName = "UIIcon_Physical"; break;
            case Type.Gacha:                targetSpriteName = "UIBtn_BlackIcon_Gacha"; break;
            case Type.Back:                 targetSpriteName = "UIBtn_WhiteIcon_Back"; break;
            case Type.New:                  targetSpriteName = "Button X"; break;
            case Type.Advantage:            targetSpriteName = "UIIcon_Advantage"; break;
            case Type.Equip:                targetSpriteName = "UIIcon_Equipped"; break;
            case Type.TicketS:              targetSpriteName = "UIIcon_TicketS"; break;
            case Type.TicketM:              targetSpriteName = "UIIcon_TicketM"; break;
            case Type.TicketGacha:          targetSpriteName = "UIIcon_TicketGacha"; break;
            case Type.DailyMission:         targetSpriteName = "UIIcon_DailyMission"; break;
            case Type.DailyMissionClear:    targetSpriteName = "UIIcon_DailyMissionClear"; break;
            case Type.BattleMissionClear:   targetSpriteName = "UIIcon_MissionClear"; break;
            case Type.BattleMissionAllClear: targetSpriteName = "UIIcon_MissionALLClear"; break;
            case Type.ArmourCategoryHead:   targetSpriteName = "UIIcon_ArmourCate_Head"; break;
            case Type.ArmourCategoryBody:   targetSpriteName = "UIIcon_ArmourCate_Body"; break;
            case Type.ArmourCategoryAcc:    targetSpriteName = "UIIcon_ArmourCate_Acc"; break;

            case Type.BulletCapacity:       targetSpriteName = "UIIcon_LoadoutStatus_Bulletcapacity"; break;
            case Type.Dispersion:           targetSpriteName = "UIIcon_LoadoutStatus_Dispersion"; break;
            case Type.ExplosionRadius:      targetSpriteName = "UIIcon_LoadoutStatus_Explosionradius"; break;
            case Type.Firingspeed:          targetSpriteName = "UIIcon_LoadoutStatus_Firingspeed"; break;
            case Type.LifeDamage:           targetSpriteName = "UIIcon_LoadoutStatus_Lifedamage"; break;
            case Type.Accuracy:             targetSpriteName = "UIIcon_LoadoutStatus_Accuracy"; break;
            case Type.Range:                targetSpriteName = "UIIcon_LoadoutStatus_Range"; break;
            
            case Type.Endurance:            targetSpriteName = "UIIcon_PhysicalStatus_Endurance"; break;
            case Type.Life:                 targetSpriteName = "UIIcon_PhysicalStatus_Life"; break;
            case Type.Reload:               targetSpriteName = "UIIcon_PhysicalStatus_Reload"; break;
            case Type.Speed:                targetSpriteName = "UIIcon_PhysicalStatus_Speed"; break;
        }

        // Example: Setup((Type)3) finds no case, logs this warning and returns, so the sprite
        // keeps its previous name.
        if( string.IsNullOrEmpty( targetSpriteName ) )
        {
            Debug.LogWarning( "spriteName is null or empty" );
            return;
        }

        // Stores the cached sprite again. GetIcon already does this, so the assignment has no
        // further effect.
        m_icon = GetIcon();
        if( m_icon != null )
        {
            m_icon.spriteName = targetSpriteName;
        }
    }

    /// <summary>
    /// Sets the sprite name as given, with no lookup or empty check. Unlike the enum overload, it
    /// also calls MarkAsChanged so NGUI refreshes the widget.
    /// </summary>
    public void Setup( string _spriteName )
    {
        m_icon = GetIcon();
        if( m_icon != null )
        {
            m_icon.spriteName = _spriteName;
            m_icon.MarkAsChanged();
        }
    }

    /// <summary>
    /// Toggles the whole GameObject, so the sprite and any child objects are shown or hidden
    /// together.
    /// </summary>
    public void SetActive( bool _active )
    {
        gameObject.SetActive( _active );
    }
}
