/*
 * Builds the sort-order popup for the armour or loadout customize screen. Setup wires the window
 * buttons, reads which customize list is selected, and fills m_parent with one sort row per sort
 * key. Each row hands its sort action back through SetSort, and the decide button runs that
 * action. The Asc/Desc buttons write the order straight into user data, so the order read when the
 * window opened is kept and written back if the popup is closed instead of decided. After
 * deciding, m_close blocks any further order change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ポップアップクラス
/// </summary>
public class BCR_Popup_Sort_Customize : MonoBehaviour
{
    /// <summary>
    /// 並び順序
    /// </summary>
    public enum SortAll
    {
        NONE = 0,
        GET = 1,
        COMBAT_POWER = 2,
        TYPE = 3,
        LV = 4,
        RANK = 5,
        SPECIAL = 6,
        LIMIT_OVER = 7,
        COST = 8,
        POWER = 9,
        ACCURACY = 10,
        RANGE = 11,
        BULLET_CAPACITY = 12,
        DISPERSION = 13,
        FIRING_SPEED = 14,
        EXPLOSION_RADIUS = 15,
        /// <summary>
        /// NUM is 16, one past the last key EXPLOSION_RADIUS, so it equals the number of entries
        /// from NONE onward.
        /// </summary>
        NUM = 16,
    };

    /// <summary>
    /// 並び順序 装備構成用
    /// </summary>
    public class SortLoadout
    {
        public BCR_UserData_LoadoutList.LoadoutSort sort_id;
        public string sort_name;
        /// <summary>
        /// True only for the stat rows built with a concrete icon type in OpenWindowLoadout; the
        /// text-only rows leave it false and set sort_iconType to Invalid.
        /// </summary>
        public bool sort_icon;
        public BCR_UIIcon.Type sort_iconType;
    }

    /// <summary>
    /// ポップアップ：Ｌ枠
    /// </summary>
    [SerializeField] private BCR_Popup_WindowL m_windowL;
    /// <summary>
    /// 並び順序Prefab
    /// </summary>
    [SerializeField] private GameObject m_sortPrefab;
    /// <summary>
    /// 並び順序親
    /// </summary>
    [SerializeField] private GameObject m_parent;
    /// <summary>
    /// ボタン昇順
    /// </summary>
    [SerializeField] private BCR_UIButton m_buttonAsc;
    /// <summary>
    /// ボタン降順
    /// </summary>
    [SerializeField] private BCR_UIButton m_buttonDesc;

    /// <summary>
    /// カスタマイズ種別
    /// </summary>
    private BCF_OutGame_Database.Customize.SelectCustomize m_customize;

    /// <summary>
    /// 現在の「強化装着」並び順序（閉じるボタン用）
    /// </summary>
    private BCR_UserData_ArmourList.ArmourOrder m_orderArmour;
    /// <summary>
    /// 現在の「装備構成」並び順序（閉じるボタン用）
    /// </summary>
    private BCR_UserData_LoadoutList.LoadoutOrder m_orderLoadout;
    /// <summary>
    /// ソートボタンに登録されているソート処理
    /// </summary>
    private Action m_sortCallback = null;

    /// <summary>
    /// 閉じるフラグ
    /// </summary>
    bool m_close = false;

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="_callback">閉じるコールバック</param>
    /// <param name="_callbackSort">開くコールバック</param>
    /// <param name="_category">開く強化装着カテゴリ</param>
    public void Setup(Action _callback, Action<string> _callbackSort, int _category )
    {
        //===== ポップアップ：Ｌ枠セットアップ =====
        List<BCR_PopupButtonParam> args = new List<BCR_PopupButtonParam>()
        {
            new BCR_PopupButtonParam() { onClick = OnClose, text = string.Empty },
            null,
            new BCR_PopupButtonParam() { onClick = OnSort, text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Sort_Decide") },
        };
        // The list fills the window buttons by position: close first with no caption, null for the
        // middle entry, and decide last.
        m_windowL.SetupButton(args);

        // Cleared on every Setup because OnSort sets it and nothing else resets it.
        m_close = false;
        // The selected customize kind decides which rows are built and which user-data order the
        // Asc/Desc and close buttons read and write; for any other kind no rows are created.
        m_customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            OpenWindowArmour(_callback, _callbackSort, _category);
        }
        else if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            // Loadout rows take no category, unlike the armour rows.
            OpenWindowLoadout(_callback, _callbackSort);
        }
    }

    /// <summary>
    /// 並び順序Prefab登録.
    /// </summary>
    /// <param name="_callback">閉じるコールバック</param>
    /// <param name="_callbackSort">開くコールバック</param>
    /// <param name="_category">開く強化装着カテゴリ</param>
    private void OpenWindowArmour(Action _callback, Action<string> _callbackSort, int _category)
    {
        BCR_ParamMessageManager mes = BCR_ParamMessageManager.Instance;
        BCR_ParamMessageManager.Sheet ui = BCR_ParamMessageManager.Sheet.UI;
        // Labels are parallel to the sort list below: text[i] names sort[i], so both lists must
        // keep the same length and order, and the last key, Sell, uses the Order16 message.
        List<string> text = new List<string>()
        {
            mes.GetMessage( ui, "UI_Common_Sort_Order1" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order2" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order3" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order4" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order5" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order6" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order7" ),
            mes.GetMessage( ui, "UI_Common_Sort_Order16" ),
        };

        // ソートＩＤ
        List<BCR_UserData_ArmourList.ArmourSort> sort = new List<BCR_UserData_ArmourList.ArmourSort>()
        {
            BCR_UserData_ArmourList.ArmourSort.Time,
            BCR_UserData_ArmourList.ArmourSort.Battle,
            BCR_UserData_ArmourList.ArmourSort.Category,
            BCR_UserData_ArmourList.ArmourSort.Level,
            BCR_UserData_ArmourList.ArmourSort.Rank,
            BCR_UserData_ArmourList.ArmourSort.Personal,
            BCR_UserData_ArmourList.ArmourSort.Evolution,
            BCR_UserData_ArmourList.ArmourSort.Sell
        };
        // One row per armour key; for example, i = 0 builds the Time row with the Order1 label.
        for (int i = 0; i < sort.Count; i++)
        {
            GameObject obj = Instantiate(m_sortPrefab) as GameObject;
            // Parenting under m_parent and then resetting local position and scale puts each row
            // at the parent's origin at unit size, whatever transform the prefab carried.
            obj.transform.parent = m_parent.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // The row gets its index, key, label, both callbacks, the category and SetSort,
            // through which it registers the sort action that OnSort later runs.
            obj.GetComponent<BCR_UIPanelSortButton>().Setup(i, sort[i], text[i], _callback, _callbackSort, _category, SetSort);
        }

        // Snapshot of the order at open time; OnClose writes it back because the Asc/Desc buttons
        // change user data immediately.
        m_orderArmour = BCR_UserData.Instance.Armour().GetArmourOrder();
        // Only Asc and Desc light a button; any other stored order leaves both buttons unlit.
        if (m_orderArmour == BCR_UserData_ArmourList.ArmourOrder.Asc)
        {
            LightAsc();
        }
        else if (m_orderArmour == BCR_UserData_ArmourList.ArmourOrder.Desc)
        {
            LightDesc();
        }
    }
    /// <summary>
    /// 並び順序Prefab登録.
    /// </summary>
    /// <param name="_callback">閉じるコールバック</param>
    /// <param name="_callbackSort">開くコールバック</param>
    private void OpenWindowLoadout(Action _callback, Action<string> _callbackSort)
    {
        BCR_ParamMessageManager mes = BCR_ParamMessageManager.Instance;
        BCR_ParamMessageManager.Sheet ui = BCR_ParamMessageManager.Sheet.UI;
        // Fourteen rows: the first seven are text only, and the last seven show a stat icon. The
        // labels skip Order7 and go on from Order8 with Cost.
        List<SortLoadout> sortLoadout = new List<SortLoadout>()
        {
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order1" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Time, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order2" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Battle, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order3" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Category, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order4" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Level, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order5" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Rank, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order6" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Personal, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order8" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Cost, sort_iconType = BCR_UIIcon.Type.Invalid },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order9" ), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Damage, sort_icon = true, sort_iconType = BCR_UIIcon.Type.LifeDamage },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order10"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Accuracy, sort_icon = true, sort_iconType = BCR_UIIcon.Type.Accuracy },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order11"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Range, sort_icon = true, sort_iconType = BCR_UIIcon.Type.Range },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order12"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Capacity, sort_icon = true, sort_iconType = BCR_UIIcon.Type.BulletCapacity },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order13"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Dispersion, sort_icon = true, sort_iconType = BCR_UIIcon.Type.Dispersion },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order14"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Firing, sort_icon = true, sort_iconType = BCR_UIIcon.Type.Firingspeed },
            new SortLoadout() { sort_name = mes.GetMessage(ui, "UI_Common_Sort_Order15"), sort_id = BCR_UserData_LoadoutList.LoadoutSort.Explosion, sort_icon = true, sort_iconType = BCR_UIIcon.Type.ExplosionRadius }
        };

        //===== ボタン作成 =====
        for (int i = 0; i < sortLoadout.Count; i++)
        {
            GameObject obj = Instantiate(m_sortPrefab) as GameObject;
            // Puts the new row and all its children on this popup's layer before the row is
            // parented.
            OBMEREX_Utility_Function.SetLayerInChildren(obj, gameObject.layer);
            obj.transform.parent = m_parent.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // Loadout rows take the whole SortLoadout entry instead of a separate key and label.
            obj.GetComponent<BCR_UIPanelSortButton>().Setup(i, sortLoadout[i], _callback, _callbackSort, SetSort);
        }

        // 現在の並び順序
        m_orderLoadout = BCR_UserData.Instance.Loadout().GetLoadoutOrder();
        // m_orderLoadout, read just above, is the value OnClose restores; lighting follows the
        // same Asc/Desc rule as the armour branch.
        if (m_orderLoadout == BCR_UserData_LoadoutList.LoadoutOrder.ASC)
        {
            LightAsc();
        }
        else if (m_orderLoadout == BCR_UserData_LoadoutList.LoadoutOrder.DESC)
        {
            LightDesc();
        }
    }

    /// <summary>
    /// ソート登録
    /// </summary>
    /// <param name="_sort"></param>
    void SetSort( Action _sort )
    {
        // Each call replaces the previous action, so the last row to register is the one OnSort
        // runs; until a row registers, the field stays null and the decide button does nothing.
        m_sortCallback = _sort;
    }
    /// <summary>
    /// 昇順ボタン
    /// </summary>
    public void OnButtonAsc()
    {
        // After decide, order changes are ignored until the next Setup.
        if (m_close == true)
        {
            return;
        }
        if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            // Pressing the order that is already active returns early, so LightAsc is not called
            // again.
            if(BCR_UserData.Instance.Armour().GetArmourOrder() == BCR_UserData_ArmourList.ArmourOrder.Asc)
            {
                return;
            }
            // The new order is written to user data now, not on decide; OnClose undoes it from
            // m_orderArmour.
            BCR_UserData.Instance.Armour().SetArmourOrder(BCR_UserData_ArmourList.ArmourOrder.Asc);
        }
        else if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            if (BCR_UserData.Instance.Loadout().GetLoadoutOrder() == BCR_UserData_LoadoutList.LoadoutOrder.ASC)
            {
                return;
            }
            BCR_UserData.Instance.Loadout().SetLoadoutOrder(BCR_UserData_LoadoutList.LoadoutOrder.ASC);
        }
        // Also reached when the customize kind is neither armour nor loadout; then only the
        // highlight changes.
        LightAsc();
    }
    /// <summary>
    /// 降順ボタン
    /// </summary>
    public void OnButtonDesc()
    {
        // Mirror of OnButtonAsc, with Desc in place of Asc.
        if (m_close == true)
        {
            return;
        }
        if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            if (BCR_UserData.Instance.Armour().GetArmourOrder() == BCR_UserData_ArmourList.ArmourOrder.Desc)
            {
                return;
            }
            BCR_UserData.Instance.Armour().SetArmourOrder(BCR_UserData_ArmourList.ArmourOrder.Desc);
        }
        else if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            if (BCR_UserData.Instance.Loadout().GetLoadoutOrder() == BCR_UserData_LoadoutList.LoadoutOrder.DESC)
            {
                return;
            }
            BCR_UserData.Instance.Loadout().SetLoadoutOrder(BCR_UserData_LoadoutList.LoadoutOrder.DESC);
        }
        LightDesc();
    }

    /// <summary>
    /// 昇順設定点灯
    /// </summary>
    void LightAsc()
    {
        // The chosen button plays the decided colour tween with its auto animation running
        // forward, and the other plays the reverse tween with reversed auto animation; LightDesc
        // swaps the roles.
        m_buttonAsc.DecidedTweenColor();
        m_buttonAsc.SetAutoAnimationReverseMode(false);

        m_buttonDesc.DecidedTweenColorReverse();
        m_buttonDesc.SetAutoAnimationReverseMode(true);
    }
    /// <summary>
    /// 降順設定点灯
    /// </summary>
    void LightDesc()
    {
        m_buttonDesc.DecidedTweenColor();
        m_buttonDesc.SetAutoAnimationReverseMode(false);

        m_buttonAsc.DecidedTweenColorReverse();
        m_buttonAsc.SetAutoAnimationReverseMode(true);
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    private void OnSort()
    {
        // With no registered sort action, the press is ignored and the popup stays interactive.
        if (m_sortCallback != null )
        {
            // m_close and both locks are set before the callback, so the order cannot change while
            // the sort runs; this method does not close the popup itself.
            m_close = true;
            m_buttonAsc.Lock(true);
            m_buttonDesc.Lock(true);
            m_sortCallback();
        }
    }
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    private void OnClose()
    {
        // Worked case: the popup opens with Desc, the user presses Asc so user data becomes Asc,
        // then closes; this branch writes Desc back, so the list keeps its original order.
        if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            BCR_UserData.Instance.Armour().SetArmourOrder(m_orderArmour);
        }
        else if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            BCR_UserData.Instance.Loadout().SetLoadoutOrder(m_orderLoadout);
        }

        BCR_PopupManager.Instance.Close();
    }
}
