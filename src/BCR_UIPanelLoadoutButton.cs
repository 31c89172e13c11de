/*
 * Drives one loadout icon panel in lists and equipment slots. A setup method fills the label,
 * icon, rank overlay and clickable state from a loadout record, and the tap and hold handlers
 * later act on that stored record. Each setup variant writes some of m_loadoutData, m_charaID,
 * m_click and m_equip, which OnTapPanel and OnListHold read, so a setup call must come before any
 * tap. Disable dims the sprite to DisableAlpha and SetEffect tests that same alpha, so Disable
 * must run before SetEffect for a greyed panel to lose its rank overlay. The number under the icon
 * follows the sort type held in the user's loadout list.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// ロードアウトパネルボタン.
/// </summary>
public class BCR_UIPanelLoadoutButton : MonoBehaviour
{
    /// <summary>
    /// Alpha given to a greyed-out sprite; SetEffect treats any alpha at or below this value as
    /// disabled and hides every rank overlay.
    /// </summary>
    private const float DisableAlpha = 60.0f / 255.0f;

    /// <summary>
    /// Groups the inspector-assigned widgets of one panel so they serialize as a single field; the
    /// setup methods switch them on and off per state.
    /// </summary>
    [System.Serializable]
    private class PanelLoadoutInfo
    {
        /// <summary> 
        /// 攻撃力.
        /// </summary>
        public OBMEREX_UILabel attackNum = null;
        /// <summary> 
        /// スプライト.
        /// </summary>
        public UISprite sprite = null;
        /// <summary> 
        /// 装備解除.
        /// </summary>
        public GameObject labelout = null;
        /// <summary> 
        /// フレーム.
        /// </summary>
        public GameObject iconFrame = null;
        /// <summary> 
        /// フレームメッセージ.
        /// </summary>
        public OBMEREX_UILabel iconFrameLabel = null;
        /// <summary> 
        /// New.
        /// </summary>
        public GameObject iconNew = null;
        /// <summary> 
        /// AD.
        /// </summary>
        public GameObject iconAd = null;
    }

    /// <summary>
    /// 装備角エフェクト用.
    /// </summary>
    [System.Serializable]
    private class CardEffect
    {
        /// <summary> 
        /// 3.
        /// </summary>
        public GameObject rank3 = null;
        /// <summary> 
        /// 4.
        /// </summary>
        public GameObject rank4 = null;
        /// <summary> 
        /// 5.
        /// </summary>
        public GameObject rank5 = null;
    }

    [SerializeField]
    /// <summary>
    /// Information.
    /// </summary>
    private PanelLoadoutInfo m_info = null;
    /// <summary>
    /// One overlay object per rank 3, 4 and 5, switched by SetEffect and cleared by the setup paths
    /// for placeholder slots.
    /// </summary>
    [SerializeField]
    private CardEffect m_effect = null;

    /// <summary>
    /// Handed to the equipment info popup opened from OnTapPanel and OnListHold.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// 武器装備情報.
    /// </summary>
    private GameObject m_equipmentInfo = null;

    /// <summary>
    /// Enable and Disable change its click sound and colour mode; a locked slot hides its whole
    /// game object so it cannot be pressed.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// ボタン.
    /// </summary>
    private BCR_UIButton m_button = null;

    /// <summary>
    /// クリック可能か.
    /// </summary>
    public bool m_click = false;

    /// <summary>
    /// 装備中か
    /// </summary>
    public bool m_equip = false;

    /// <summary>
    /// ロードアウトデータ.
    /// </summary>
    private BCR_UserData_Loadout m_loadoutData = null;

    /// <summary>
    /// スロットID.
    /// </summary>
    private int m_slotID;

    /// <summary>
    /// キャラクターID.
    /// </summary>
    private int m_charaID;

    /// <summary>
    /// Gets the GetLoadoutData.
    /// </summary>
    public BCR_UserData_Loadout GetLoadoutData()
    {
        return this.m_loadoutData;
    }

    /// <summary>
    /// スロットIDを取得する.
    /// </summary>
    public int GetSlotID()
    {
        return m_slotID;
    }

    /// <summary>
    /// 実装ボタンを取得.
    /// </summary>
    public BCR_UIButton GetButton()
    {
        return m_button;
    }

    /// <summary>
    /// 有効にする.
    /// </summary>
    private void Enable()
    {
        // Enable only marks the panel clickable and sets the select sound; it does not restore the
        // alpha or auto colour mode that Disable changes, so a caller re-enabling a dimmed panel
        // resets those itself, as SetupFrameLabelChange does.
        this.m_click = true;
        this.m_button.SetClickAudio(BCR_UIButton.Audio.Select);
    }

    /// <summary>
    /// 無効にする.
    /// </summary>
    private void Disable()
    {
        // Dimming here is what later makes SetEffect hide the rank overlays, since SetEffect
        // compares this alpha against DisableAlpha.
        this.m_info.sprite.alpha = DisableAlpha;
        // Auto colour mode is switched off so the button keeps the dim look, and the click sound
        // becomes the error sound.
        this.m_button.SetAutoColorMode(false);
        this.m_click = false;
        this.m_button.SetClickAudio(BCR_UIButton.Audio.Error);
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup(BCR_UserData_Loadout _loadoutData, bool _equip, int _charaID = 1)
    {
        // The record is stored first because SetTextBattlePower and SetEffect below read
        // m_loadoutData.
        m_loadoutData = _loadoutData;
        // The image loader lives on the sprite's game object; the icon request in both branches
        // goes through it.
        BCR_UIRequestImage request = m_info.sprite.gameObject.GetComponent<BCR_UIRequestImage>();

        // _charaID defaults to 1 and is later passed to the equipment popup on tap or hold.
        m_charaID = _charaID;
        // Empty and locked ids mark placeholder records: the attack label and rank overlays are
        // hidden and the placeholder's own icon is still requested.
        if (m_loadoutData.GetID() == BCR_UserData_Loadout.EmptyId ||
            m_loadoutData.GetID() == BCR_UserData_Loadout.LockId)
        {
            //攻撃力テキスト.
            m_info.attackNum.gameObject.SetActive(false);

            if (m_loadoutData.GetID() == BCR_UserData_Loadout.LockId)
            {
                // A locked slot hides the button entirely, while an empty slot stays visible and
                // can be pressed.
                m_button.gameObject.SetActive(false);
            }
            else if (m_loadoutData.GetID() == BCR_UserData_Loadout.EmptyId)
            {
                m_button.gameObject.SetActive(true);
            }

            // The icon is read through _loadoutData because m_loadoutData is cleared just below.
            request.Request(_loadoutData.GetParam().asset_icon_atlas, _loadoutData.GetParam().asset_icon);
            m_effect.rank3.SetActive(false);
            m_effect.rank4.SetActive(false);
            m_effect.rank5.SetActive(false);

            // With the record cleared, OnTapPanel skips the NEW bookkeeping and hands null to the
            // popup and customize screen for this slot; m_click is not touched in this branch and
            // keeps its earlier value.
            m_loadoutData = null;
        }
        else
        {
            // A real loadout is always made clickable and its button shown again, which matters
            // when the panel was earlier used for a locked slot.
            this.Enable();
            this.m_button.gameObject.SetActive(true);
            //攻撃力テキスト.
            m_info.attackNum.gameObject.SetActive(true);

            // The label shows battle power for _charaID, in the highlight colour when the loadout
            // has affinity with that character.
            SetTextBattlePower(m_loadoutData, _charaID);
            this.SetEffect();
            request.Request(_loadoutData.GetParam().asset_icon_atlas, _loadoutData.GetParam().asset_icon);
        }

        // Recorded in both branches; OnListHold uses it to decide whether a hold outside the
        // customize screen opens the popup.
        this.m_equip = _equip;
    }

    /// <summary>
    /// セットアップ変化形.
    /// </summary>
    public void SetupChange(BCR_UserData_Loadout _loadoutData, int _tab)
    {
        // A null record builds the entry that shows labelout in place of the icon; any other
        // record builds a selectable list entry.
        m_loadoutData = _loadoutData;

        BCR_UIRequestImage request = m_info.sprite.gameObject.GetComponent<BCR_UIRequestImage>();
        // The character comes from the current user character, not from a parameter.
        m_charaID = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();

        if (m_loadoutData == null)
        {
            //攻撃力テキスト.
            m_info.attackNum.gameObject.SetActive(false);
            m_info.labelout.SetActive(true);
            m_info.sprite.gameObject.SetActive(false);

            // Holding is switched off on the button for this entry, and the entry is made
            // clickable.
            m_button.SetEnalbedHold(false);
            Enable();
        }
        else
        {
            // Fills the label according to the active sort type and makes it visible again.
            SetupSort(m_loadoutData);

            m_info.sprite.gameObject.SetActive(true);
            m_info.labelout.SetActive(false);

            request.Request(_loadoutData.GetParam().asset_icon_atlas, _loadoutData.GetParam().asset_icon);

            // Order matters: SetupFrameLabelChange may disable a loadout that is already equipped,
            // SetupIsPersonal only checks panels still clickable after that, and SetEffect runs
            // last so it sees the final alpha.
            SetupFrameLabelChange(_tab);
            SetupIsPersonal();

            // Shows NEW unless local save already records this loadout id.
            CheckNewActive();

            this.SetEffect();
        }
    }

    /// <summary>
    /// Scans the character's equipped loadouts. Each non-matching entry before a match restores
    /// full alpha, unlocks the button and enables it; the matching entry shows the frame with that
    /// slot's message and disables the panel, then the loop stops. Example: equipped [A, null, B]
    /// with this panel holding B: entries 0 and 1 reset the panel, entry 2 sets UI_Common_Slot3 and
    /// greys it. With an empty list nothing changes.
    /// </summary>
    private void SetupFrameLabelChange(int _tab)
    {
        BCR_ParamMessageManager paramMessageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

        List<BCR_UserData_Loadout> list = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadouts();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].GetID() == m_loadoutData.GetID())
            {
                m_info.iconFrame.SetActive(true);
                // Slot messages are numbered from 1, so index 0 reads UI_Common_Slot1.
                m_info.iconFrameLabel.text = paramMessageManager.GetMessage(sheet, "UI_Common_Slot" + (i + 1));

                Disable();
                break;
            }
            else
            {
                m_info.sprite.alpha = 1.0f;

                m_button.UnLock();
                m_button.SetAutoColorMode(true);

                m_info.iconFrame.SetActive(false);

                Enable();
            }
        }
    }

    /// <summary>
    /// Panels already disabled (for example as equipped) are left as they are.
    /// </summary>
    private void SetupIsPersonal()
    {
        if (!m_click)
        {
            return;
        }

        int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();

        // The loadout stays selectable when either IsPersonal() or IsPersonal(characterId) is
        // true; only when both are false is it greyed.
        if (!m_loadoutData.IsPersonal() && !m_loadoutData.IsPersonal(characterId))
        {
            Disable();
        }
    }

    /// <summary>
    /// ビルドアップ用.
    /// </summary>
    public void SetupBuildup(BCR_UserData_Loadout _loadoutData)
    {
        // Build-up list setup: always clickable, label by sort type, NEW from local save, then the
        // icon. It does not touch alpha, frame or the personal check, so SetEffect sees whatever
        // alpha the sprite already has.
        this.m_loadoutData = _loadoutData;
        Enable();

        m_charaID = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
        SetupSort(m_loadoutData);

        CheckNewActive();

        m_info.sprite.gameObject.SetActive(true);

        SetEffect();

        BCR_UIRequestImage request = m_info.sprite.gameObject.GetComponent<BCR_UIRequestImage>();
        request.Request(_loadoutData.GetParam().asset_icon_atlas, _loadoutData.GetParam().asset_icon);
    }

    /// <summary>
    /// 未解放とかもできるセットアップ
    /// </summary>
    public void Setup(int _slotID, BCR_UserData_Loadout _loadoutData, int _erroID)
    {
        BCR_UIRequestImage request = m_info.sprite.gameObject.GetComponent<BCR_UIRequestImage>();
        // The branches only choose the atlas and sprite name, so the single request at the end
        // loads the right image.
        string atlas = string.Empty;
        string icon = string.Empty;

        // Kept for GetSlotID and used for the frame label at the end.
        m_slotID = _slotID;

        // Every state starts clickable; a locked slot is kept from being pressed by hiding its
        // button instead.
        this.Enable();

        // Overlays and NEW are cleared first so a reused panel drops its previous state; only the
        // normal branch turns a rank overlay back on.
        m_effect.rank3.SetActive(false);
        m_effect.rank4.SetActive(false);
        m_effect.rank5.SetActive(false);
        if (m_info.iconNew != null)
        {
            m_info.iconNew.SetActive(false);
        }

        m_charaID = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
        // _erroID, not the record's own id, picks lock, empty or normal. Lock and empty still read
        // the atlas from _loadoutData but swap the sprite name for the lock or blank image.
        if (_erroID == BCR_UserData_Loadout.LockId)
        {
            // Clearing the record makes taps on this slot pass null to the customize screen and
            // popup.
            this.m_loadoutData = null;
            m_info.attackNum.gameObject.SetActive(false);
            m_button.gameObject.SetActive(false);

            atlas = _loadoutData.GetParam().asset_icon_atlas;
            icon = "BCR_UIImg_LoadoutLock";
        }
        else if (_erroID == BCR_UserData_Loadout.EmptyId)
        {
            this.m_loadoutData = null;
            m_info.attackNum.gameObject.SetActive(false);
            m_button.gameObject.SetActive(true);

            atlas = _loadoutData.GetParam().asset_icon_atlas;
            icon = "BCR_UIImg_LoadoutBlank";
        }
        else
        {
            this.m_loadoutData = _loadoutData;

            int charaId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
            m_button.gameObject.SetActive(true);
            m_info.attackNum.gameObject.SetActive(true);

            // Shows battle power for the current character, regardless of the sort type.
            SetTextBattlePower(m_loadoutData, charaId);

            atlas = _loadoutData.GetParam().asset_icon_atlas;
            icon = _loadoutData.GetParam().asset_icon;

            this.SetEffect();
        }

        request.Request(atlas, icon);

        // Shows the slot number, e.g. _slotID 0 gives the UI_Common_Slot1 message.
        SetupFrameLabel(m_slotID);
    }

    /// <summary>
    /// 装備フレームテキスト.
    /// </summary>
    public void SetupFrameLabel()
    {
        // Same scan as SetupFrameLabelChange but only the frame is toggled; it reads m_loadoutData
        // for every non-null entry, and with no match the frame ends hidden.
        BCR_ParamMessageManager paramMessageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

        List<BCR_UserData_Loadout> list = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadouts();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].GetID() == m_loadoutData.GetID())
            {
                m_info.iconFrame.SetActive(true);
                m_info.iconFrameLabel.text = paramMessageManager.GetMessage(sheet, "UI_Common_Slot" + (i + 1));
                break;
            }
            else
            {
                m_info.iconFrame.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 装備箱のテキスト.
    /// </summary>
    public void SetupFrameLabel(int _index)
    {
        BCR_ParamMessageManager paramMessageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
        // Only the text is set; the frame's visibility is left unchanged.
        m_info.iconFrameLabel.text = paramMessageManager.GetMessage(sheet, "UI_Common_Slot" + (_index + 1));
    }
    /// <summary>
    /// 装備箱.
    /// </summary>
    private void SetEffect()
    {
        // A dimmed panel shows no rank overlay whatever its rank.
        if (m_info.sprite.alpha <= DisableAlpha)
        {
            m_effect.rank3.SetActive(false);
            m_effect.rank4.SetActive(false);
            m_effect.rank5.SetActive(false);
            return;
        }

        // In the rank branches only the matching overlay is switched on and the other two keep
        // their state; any rank outside 3 to 5 hides all three.
        if (m_loadoutData.GetRank() == 3)
        {
            m_effect.rank3.SetActive(true);
        }
        else if (m_loadoutData.GetRank() == 4)
        {
            m_effect.rank4.SetActive(true);
        }
        else if (m_loadoutData.GetRank() == 5)
        {
            m_effect.rank5.SetActive(true);
        }
        else
        {
            m_effect.rank3.SetActive(false);
            m_effect.rank4.SetActive(false);
            m_effect.rank5.SetActive(false);
        }
    }

    /// <summary>
    /// 種類順でセットアップする.
    /// </summary>
    /// <param name="_data">ロードアウトデータ</param>
    private void SetupSort(BCR_UserData_Loadout _data)
    {
        int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();

        // The label is always shown here; the Rank case then blanks its text while leaving it
        // active.
        m_info.attackNum.gameObject.SetActive(true);

        BCR_UserData_LoadoutList.LoadoutSort type = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetSortType();
        // The number follows the list's sort type, e.g. Capacity shows bullet capacity, Cost shows
        // cash cost for the current character, Rank shows nothing; Battle, Category, Personal and
        // Time all show battle power. Only the battle-power cases set the label colour, so other
        // cases keep the colour last set.
        switch (type)
        {
            case BCR_UserData_LoadoutList.LoadoutSort.Battle:
                // バトルパワー.
                SetTextBattlePower(_data, characterId);
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Category:
                SetTextBattlePower(_data, characterId);
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Rank:
                // ランク.
                m_info.attackNum.text = string.Empty;
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Level:
                m_info.attackNum.text = _data.GetAbilityCount().ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Personal:
                SetTextBattlePower(_data, characterId);
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Capacity:
                // 弾数
                m_info.attackNum.text = _data.GetBulletCapacity().ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Time:
                SetTextBattlePower(_data, characterId);
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Cost:
                m_info.attackNum.text = _data.GetCashCost(characterId).ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Damage:
                // 命中ダメージ
                m_info.attackNum.text = _data.GetLifeDamage(characterId).ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Dispersion:
                // 散布
                m_info.attackNum.text = _data.GetDispersionString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Explosion:
                // 爆発範囲
                m_info.attackNum.text = _data.GetExplosionRange().ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Firing:
                // 連射
                m_info.attackNum.text = SetTextFiringSpeed(_data);
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Range:
                // 射程
                m_info.attackNum.text = _data.GetRange().ToString();
                break;
            case BCR_UserData_LoadoutList.LoadoutSort.Accuracy:
                // 精度
                m_info.attackNum.text = _data.GetAccuracy().ToString();
                break;

            // Unknown sort types leave the previous text in place.
            default:
                break;
        }
    }

    /// <summary>
    /// SetTextBattlePower
    /// </summary>
    /// <param name="_data">ロードアウトデータ</param>
    private void SetTextBattlePower(BCR_UserData_Loadout _data, int _id)
    {
        // Battle power is computed per character, so one loadout can read differently for
        // different characters.
        m_info.attackNum.text = _data.GetBattlePower(_id).ToString();

        // 相性が良い場合は色を変える.
        if (_data.IsAffinity(_id))
        {
            m_info.attackNum.color = BCR_UI_DEFINE.LABEL_COLOR_CORRECTION;
        }
        else
        {
            // Reset to opaque white so a reused label does not keep the affinity colour.
            m_info.attackNum.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// SetTextFiringSpeed
    /// </summary>
    /// <param name="_data"> ロードアウトデータ</param>
    private string SetTextFiringSpeed(BCR_UserData_Loadout _data)
    {
        string hanasuruDesu = string.Empty;
        float firingSpeed = _data.GetFiringSpeed();
        // A capacity of 0 or 1 shows the UI_Customize_W_BuildUp_No message instead of a rate; e.g.
        // capacity 30 with speed 0.5 gives "0.5", capacity 1 gives the message.
        if (_data.GetBulletCapacity() <= 1)
        {
            hanasuruDesu = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_W_BuildUp_No");
        }
        else
        {
            hanasuruDesu = firingSpeed.ToString();
        }
        return hanasuruDesu;
    }

    /// <summary>
    /// NEW使用済みかチェック.
    /// </summary>
    private void CheckNewActive()
    {
        // True when AddLoadout has already stored this id, so NEW shows only for ids not yet in
        // local save.
        var loadIdList = OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.HasLoadout(m_loadoutData.GetID());
        m_info.iconNew.SetActive(!loadIdList);
    }

    /// <summary>
    /// タップされた時に呼び出す.
    /// </summary>
    public void OnTapPanel()
    {
        // Taps are ignored while a network request is in progress.
        if (BCR_NetworkInterface.IsBusy())
        {
            return;
        }

        // The customize component on the root object decides the mode; without it a tap opens the
        // info popup, before the m_click check, so even disabled panels open it.
        BCF_OutGame_Customize customize = this.gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();

        // 装備箱をタップした時.
        if (customize == null)
        {
            BCR_PopupManager.Instance.OpenWindowEquipInfoLoadout(m_equipmentInfo, m_loadoutData, null, m_equip, m_charaID);

            // カスタマイズ画面でなければここから先へは行かない.
            return;
        }

        // On the customize screen a disabled panel ignores taps.
        if (!m_click)
        {
            return;
        }

        if (m_loadoutData != null)
        {
            // Storing the id makes CheckNewActive hide NEW on later setups; the icon is hidden now
            // as well.
            OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddLoadout(m_loadoutData.GetID());
            this.m_info.iconNew.SetActive(false);
        }

        // The selection is stored before ArmourListTap so that handler can read it.
        customize.SetSelectLoadout(this);
        customize.ArmourListTap();
    }

    /// <summary>
    /// 長押し.
    /// </summary>
    public void OnListHold()
    {
        // A hold also counts as seeing the loadout, but only when the panel has a NEW icon object.
        if (m_loadoutData != null && this.m_info.iconNew != null)
        {
            this.m_info.iconNew.SetActive(false);
            OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddLoadout(m_loadoutData.GetID());
        }

        // 装備箱は押せなくする.
        if (m_equip)
        {
            // An equipped panel opens the popup on hold only on the customize screen; panels not
            // equipped open it anywhere.
            BCF_OutGame_Customize customize = this.gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
            if (customize == null)
            {
                return;
            }
        }

        // m_loadoutData may be null here for empty or locked slots.
        BCR_PopupManager.Instance.OpenWindowEquipInfoLoadout(m_equipmentInfo, m_loadoutData, null, m_equip, m_charaID);
    }
}
