/*
 * Runs the equipment change screen for armour and loadouts, where three tabs stand for three
 * equipment slots. CreateList first builds the tabs and shows the slot's current equipment
 * (TabInit), then fills the scroll list for the current customize mode (ListInit). Tapping a list
 * entry shows it as the candidate and moves m_game into the confirm state. ChangeRun then sends
 * the server a full three-slot ID list. The success callbacks play the decided/deleted clips,
 * rebuild the list and slide it back in through ChangeReplay. Start must have set m_game first,
 * and m_tabState, the selected data fields and isOutAnimation are shared by all of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using OBMEREX.Audio;
using OBMEREX.Network;
using OBMEREX.Network.Task;

/// <summary>
/// UIアーマー／ローディング変更済みクラス
/// </summary>
public class BCR_UICustomizeChange : MonoBehaviour
{
    // アニメーション名
    private const string SELECT_IN = "BCF_Customize_SelectIn_anim";
    /// <summary>
    /// Clip names played on the Animation components in m_anime. SELECT_IN/OUT move the candidate
    /// panel, SCROLL_* move the list and its background, and DECIDED/DELETED play during a
    /// confirmed change. OUT removes the loadout panel when played forward and brings it back when
    /// played backward.
    /// </summary>
    private const string SELECT_OUT = "BCF_Customize_SelectOut_anim";
    private const string SCROLL_OUT = "BCF_Customize_ScrollOut_anim";
    private const string SCROLL_BG_OUT = "BCF_Customize_ScrollBGOut_anim";
    private const string SCROLL_IN = "BCF_Customize_ScrollIn_anim";
    private const string SCROLL_BG_IN = "BCF_Customize_ScrollBGIn_anim";
    private const string DECIDED = "BCF_Customaize_Decided_anim";
    private const string DELETED = "BCF_Customaize_Deleted_anim";
    private const string OUT = "BCF_Customaize_Out_anim";

    /// <summary>
    /// Holds every Animation component this class plays, so each transition in the screen goes
    /// through this one field.
    /// </summary>
    [SerializeField] CustomizeAnimation m_anime;
    /// <summary>
    /// m_changeNow shows what the current slot has equipped, and m_changeNext shows the candidate
    /// tapped in the list.
    /// </summary>
    [SerializeField] EquipmentInfo m_eInfo;

    // 親パネル種別(アーマーかローディングか)
    [SerializeField] GameObject m_panelBuildUpParent;

    // タブ切り替え用ボタン
    [SerializeField] BCR_PopupTabController m_tab;

    /// <summary>
    /// Shown when the current loadout slot has nothing equipped. It is hidden again when
    /// SetNowEquip shows a filled slot or when a loadout equip request succeeds.
    /// </summary>
    [SerializeField] GameObject m_empty;

    //キャンセル/DECIDEボタン変更
    [SerializeField] GameObject m_buttonCancel;
    [SerializeField] GameObject m_buttonChange;

    /// <summary>
    /// Set by ListTapArmour and read by EquipArmour and CheckAsset. SetChangeEquipmentArmour sets
    /// it back to null.
    /// </summary>
    BCR_UserData_Armour m_dataArmour; // 現在選択中のアーマーデータ
    BCR_UserData_Loadout m_dataLoadout; // 現在選択中のローディングデータ
#pragma warning disable CS0169 // フィールド 'BCR_UICustomizeChange.m_base' は使用されていません
    BCR_UIPanelArmourButton m_base;
#pragma warning restore CS0169
    /// <summary>
    /// The selected slot, 0 to 2. It is used as an index into the character's equipped lists and
    /// decides which slot an equip request changes.
    /// </summary>
    TabState m_tabState;
    /// <summary>
    /// Taken in Start from the root object's BCF_OutGame_Customize. Nearly every method here goes
    /// through it.
    /// </summary>
    BCF_OutGame_Customize m_game;

    // カスタマイズタイプ
    BCF_OutGame_Database.Customize.SelectCustomize m_customize = BCF_OutGame_Database.Customize.SelectCustomize.NONE;

    /// <summary>
    /// Set in OnInitializeEndArmour from the armour list's item count, and applied to the armour
    /// scroll's enabled flag only when the reset window in ChangeUpdateInfo ends.
    /// </summary>
    bool m_canScroll = true;

    /// <summary>
    /// When true, showing a filled loadout slot plays OUT backwards so the panel comes back.
    /// CreateList() clears it, while CreateList(int), an emptied slot and OutListUpdate set it.
    /// </summary>
    bool isOutAnimation;

    // スクロールリセットまで
    const float RESET_CNT = 1.0f;
    /// <summary>
    /// Counts down from RESET_CNT, which MoveInCall sets. While it stays above zero,
    /// ChangeUpdateInfo keeps resetting the scroll position.
    /// </summary>
    float m_scrollResetCnt = 0.0f;

    // リセットするか
    bool m_reset;

    // 自分が表示すべき鎧のみ取得して表示をする
    List<BCR_UserData_Loadout> m_loadoutList = new List<BCR_UserData_Loadout>();

    #region アーマーリスト生成処理
    /// <summary>
    /// 鎧リスト削除
    /// </summary>
    public void ClearArmourList()
    {
        // Empties both scroll lists whatever the mode, re-sorts the armour data, then destroys
        // every child under each tab button holder.
        m_game.GetScrollArmour().Clear(false);
        m_game.GetScrollLoadout().Clear(false);

        // ソート
        BCR_UserData.Instance.Armour().Sort(BCR_UserData.Instance.Armour().GetSortType());

        for (int i = 0; i < m_tab.m_TabButtonObjList.Length; ++i)
        {
            for (int j = 0; j < m_tab.m_TabButtonObjList[i].transform.childCount; ++j)
            {
                Destroy(m_tab.m_TabButtonObjList[i].transform.GetChild(j).gameObject);
            }
        }
    }

    public int GetTabState()
    {
        // Converts to a 1-based slot number: LEFT gives 1, CENTER 2 and RIGHT 3. This is the same
        // form CreateListArmour passes to Armour().Sort.
        return (int)(m_tabState + 1);
    }

    /// <summary>
    /// 状態をチェック
    /// </summary>
    /// <param name="_select"></param>
    /// <returns></returns>
    private bool CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize _select)
    {
        // Compares against the database's current selection, not the m_customize value that
        // ListInit cached.
        return _select == BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        // ゲーム処理取得
        m_game = transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
    }

    /// <summary>
    /// アーマー変更の更新
    /// </summary>
    void ChangeUpdateInfo()
    {
        // Registered through m_game.SetUpdate by both init-end callbacks, and it steps by
        // Time.deltaTime, so it expects one call per frame. Only OnInitializeEndArmour sets
        // m_reset, so until then this returns at once.
        if (!m_reset)
        {
            return;
        }
        if (m_customize != BCF_OutGame_Database.Customize.SelectCustomize.NONE)
        {
            // Example: after MoveInCall sets 1.0, at 60 fps the position is reset on about 60
            // frames. If MoveInCall never ran, the count starts at 0, goes negative on the first
            // frame, and the window ends at once.
            m_scrollResetCnt -= Time.deltaTime;
            if (m_scrollResetCnt > 0.0f)
            {
                if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
                {
                    m_game.GetScrollArmour().ResetPosition();
                }
                else if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
                {
                    m_game.GetScrollLoadout().ResetPosition();
                }
            }
            else
            {
                // Ends the window and clamps the count to zero. Only the armour scroll gets its
                // enabled state back here; the loadout scroll is left as it is.
                m_scrollResetCnt = 0.0f;
                m_reset = false;
                if (m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
                {
                    m_game.GetScrollArmour().enabled = m_canScroll;
                }
            }
        }
    }

    /// <summary>
    /// 鎧リスト生成
    /// </summary>
    public void CreateList()
    {
        // Opens on slot 0 with isOutAnimation false, so a filled slot is shown without reversing
        // the OUT clip. TabInit must run before ListInit because SetNowEquip inside it sets
        // m_tabState, which the list build reads.
        isOutAnimation = false;

        // タブ設定
        TabInit(0);

        // リスト生成
        ListInit();
    }

    /// <summary>
    /// 鎧リスト生成
    /// </summary>
    public void CreateList(int _slotID)
    {
        // The same as CreateList(), but it opens on the given slot and sets isOutAnimation to
        // true, so showing a filled loadout slot plays OUT backwards.
        isOutAnimation = true;

        // タブ設定
        TabInit(_slotID);

        // リスト生成
        ListInit();
    }

    /// <summary>
    /// 鎧リストソート
    /// </summary>
    public void CreateListSort()
    {
        // Rebuilds the list for the current m_tabState and leaves the tabs alone. The tab handlers
        // and WaitCreateList call it.
        ListInit();
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    private void ListInit()
    {
        // The mode is cached in m_customize for ChangeUpdateInfo. If it is NONE, neither case
        // runs, but the buttons below are still hidden.
        m_customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

        switch (m_customize)
        {
            case BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR:
                {
                    // モード名設定
                    string modeName = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourChange");
                    BCF_OutGame_StatusBar.Instance.SetModeTitle(modeName);

                    // In armour mode the current-equipment panel shows only its armour part.
                    m_eInfo.m_changeNow.ActiveArmour(true);
                    m_eInfo.m_changeNow.ActiveLoadout(false);

                    // タップチェンジの初回生成
                    CreateListArmour();
                }
                break;
            case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
                {
                    // モード名設定
                    string modeName = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_LoadoutChange");
                    BCF_OutGame_StatusBar.Instance.SetModeTitle(modeName);

                    // SetLabelDetails is called only in loadout mode, before the panel switches to
                    // its loadout part.
                    m_eInfo.m_changeNow.SetLabelDetails();

                    m_eInfo.m_changeNow.ActiveArmour(false);
                    m_eInfo.m_changeNow.ActiveLoadout(true);

                    // タップチェンジの初回生成
                    CreateListLoadout();
                    break;
                }

        }

        // Cancel and change stay hidden until a list entry is tapped.
        ChangeButtonActive(false);
    }

    /// <summary>
    /// リスト生成(アーマー)
    /// </summary>
    private void CreateListArmour()
    {
        // 画面遷移してきた時点で選択していたタブを保持
        // ※タブ遷移時にソート/リスト格納する
        BCR_UserData.Instance.Armour().Sort(BCR_UserData.Instance.Armour().GetSortType(), (int)m_tabState + 1);

        // 選択したデータをクリア
        m_game.m_selectDataArmour.Clear();

        // 鎧リスト初期化
        m_game.InitializeScrollArmour(OnInitializeItemArmour, OnInitializeEndArmour);
    }

    /// <summary>
    /// リスト生成(ローディング)
    /// </summary>
    private void CreateListLoadout()
    {
        //選択したデータをクリア
        m_game.m_selectDataArmour.Clear();

        //クリア
        m_loadoutList.Clear();

        //リストから未選択を表示する
        List<BCR_UserData_Loadout> _equipLoadouts = BCR_UserData.Instance.Character().GetEquiptLoadouts();

        // If this slot already has a loadout, a null entry goes first in the list. Tapping it
        // gives ListTapLoadout a null selection, which takes the unequip path.
        if (_equipLoadouts[(int)m_tabState] != null)
        {
            BCR_UserData_Loadout _nullLoadout = null;

            m_loadoutList.Add(_nullLoadout);
        }

        //編成可能なローディングを表示する
        for (int index = 0; index < BCR_UserData.Instance.Loadout().GetLoadouts().Count; ++index)
        {
            // Every owned loadout is appended after the optional null entry, in the order
            // Loadout().GetLoadouts() returns them.
            m_loadoutList.Add(BCR_UserData.Instance.Loadout().GetLoadouts()[index]);
        }

        //リスト数を取得
        int _itemCount = (m_loadoutList.Count / 2) + (m_loadoutList.Count % 2);

        // 鎧リスト初期化
        m_game.GetScrollLoadout().Clear(false);
        // The item count covers two list entries per scroll item, rounded up: 5 entries (null plus
        // 4 loadouts) give 5/2 + 5%2 = 2 + 1 = 3 items.
        m_game.GetScrollLoadout().SetMaxItemCount(7);
        // The end callback is assigned before Initialize, so it is already set when the list
        // finishes building.
        m_game.GetScrollLoadout().onInitilizeEnd = OnInitializeEndLoadout;
        m_game.GetScrollLoadout().Initialize(_itemCount, OnInitializeItemLoadout);
    }
    #endregion

    /// <summary>
    /// 移動アニメーションから呼ばれるコールバック
    /// </summary>
    public void MoveInCall()
    {
        // Starts the one-second window in which ChangeUpdateInfo keeps resetting the scroll
        // position.
        m_scrollResetCnt = RESET_CNT;
    }

    /// <summary>
    /// リスト初期化終了時
    /// </summary>
    private void OnInitializeEndArmour()
    {
        // 位置補正 - アーマー
        m_game.GetScrollArmour().GetScrollBar().value = 0.0f;
        // The scrollbar is set to 0 first, and then UpdatePosition moves the view to match it.
        m_game.GetScrollArmour().GetScrollView().UpdatePosition();

        //　アップデート追加
        m_game.SetUpdate(ChangeUpdateInfo);

        // スクロールチェック
        m_canScroll = m_game.GetScrollArmour().CanScrollView(m_game.GetScrollArmour().GetItems().Count);

        // リセットを実行する
        m_reset = true;
    }

    /// <summary>
    /// リスト初期化終了時
    /// </summary>
    private void OnInitializeEndLoadout()
    {
        // 位置補正 - ローディング
        m_game.GetScrollLoadout().GetScrollBar().value = 0.0f;
        // Unlike the armour path, this neither sets m_reset nor computes m_canScroll, so
        // ChangeUpdateInfo does nothing for the loadout list unless m_reset is still set.
        m_game.GetScrollLoadout().GetScrollView().UpdatePosition();

        //　アップデート追加
        m_game.SetUpdate(ChangeUpdateInfo);
    }

    /// <summary>
    /// アイテムの初期化 - アーマー
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    private void OnInitializeItemArmour(BCR_UIButton btn, int index)
    {
        BCR_UICustomizeWrapScroll _wrap = btn.GetComponent<BCR_UICustomizeWrapScroll>();
        // Each item gets its index, the whole sorted armour list and the slot, and works out for
        // itself which armour it shows.
        _wrap.SetupArmourChange(index, BCR_UserData.Instance.Armour().GetArmours(), (int)m_tabState);
    }

    /// <summary>
    /// アイテムの初期化 - ローディング
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    private void OnInitializeItemLoadout(BCR_UIButton btn, int index)
    {
        BCR_UICustomizeWrapScroll _wrap = btn.GetComponent<BCR_UICustomizeWrapScroll>();
        // Passes m_loadoutList, including any leading null unequip entry, so item indices match
        // the two-per-item count from CreateListLoadout.
        _wrap.SetupLoadoutChange(index, m_loadoutList, (int)m_tabState);
    }

    /// <summary>
    /// リストからタップ - アーマー
    /// </summary>
    public void ListTapArmour()
    {
        // 選択したデータで装備状況を更新しつつ、
        m_dataArmour = m_game.m_selectDataArmour.GetData(0);

        // Only the first selected entry is used; the selection is then cleared so a later tap
        // starts fresh.
        m_game.m_selectDataArmour.Clear();

        // Switches the candidate panel to its armour part before filling it with the tapped
        // armour.
        m_eInfo.m_changeNext.ActiveArmour(true);
        m_eInfo.m_changeNext.ActiveLoadout(false);
        // 選択した鎧を元にUIの更新
        m_eInfo.m_changeNext.SetSelectPanelInfoArmour(m_dataArmour, BCR_UserData.Instance.Character().GetID());

        // 決定選択時のエフェクトを再生
        m_eInfo.m_changeNext.PressTweenColor();

        // 装備変更完了時のコールバックを登録
        m_anime.nowEquipment.gameObject.GetComponent<BCR_UIClip>().SetAction(SetChangeEquipmentArmour);

        // アニメーション再生
        AnimeListTapArmour();

        // In CONFIRM_CHANGE, the tab handlers go through TabReturn instead of switching straight
        // away.
        m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE);

        // SE
        OBMEREX_AudioManager.Play("sys_custom_sel00");

        // Cancel and change appear only now that there is a candidate to confirm or drop.
        ChangeButtonActive(true);
    }

    /// <summary>
    /// 鎧の装備変更
    /// </summary>
    public void SetChangeEquipmentArmour()
    {
        // 情報の更新
        m_eInfo.m_changeNow.SetSelectPanelInfoArmour(m_dataArmour, BCR_UserData.Instance.Character().GetID());

        // 情報をクリア
        m_dataArmour = null;
    }

    /// <summary>
    /// リストからタップ - アーマーアニメーション
    /// </summary>
    private void AnimeListTapArmour()
    {
        // The candidate panel slides in while the bottom bar, the background and the armour list
        // slide out.
        m_anime.nextEquipment.Play(SELECT_IN);

        m_anime.scrollBottom.Play(SCROLL_OUT);
        m_anime.scrollBG.Play(SCROLL_BG_OUT);
        m_anime.scrollArmour.Play(SCROLL_OUT);
    }

    /// <summary>
    /// リストからタップ - ローディング
    /// </summary>
    public void ListTapLoadout()
    {
        // 選択したデータで装備状況を更新しつつ、
        m_dataLoadout = m_game.GetSelectLoadout().GetLoadoutData();
        // The selection on m_game is cleared once its data has been read.
        m_game.SetSelectLoadout(null);

        // A null selection comes from the leading unequip entry that CreateListLoadout adds.
        if (m_dataLoadout != null)
        {
            m_eInfo.m_changeNext.ActiveArmour(false);
            m_eInfo.m_changeNext.ActiveLoadout(true);
            // 選択したローディングを元にUIの更新
            m_eInfo.m_changeNext.SetSelectPanelInfoLoadout(m_dataLoadout, false, BCR_UserData.Instance.Character().GetID());

            // 決定選択時のエフェクトを再生
            m_eInfo.m_changeNext.PressTweenColor();

            // 装備変更完了時のコールバックを登録
            m_anime.nowEquipment.gameObject.GetComponent<BCR_UIClip>().SetAction(SetChangeEquipmentLoadout);

            // アニメーション再生
            AnimeListTapLoadout();

            // Same sequence as the armour tap, but here the buttons are shown before the state
            // changes.
            ChangeButtonActive(true);
            m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE);

            // SE
            OBMEREX_AudioManager.Play("sys_custom_sel00");
        }
        else
        {
            //ローディング枠が0だった場合の処理
            AnimationListOut();
        }
    }

    /// <summary>
    /// ローディングの装備変更
    /// </summary>
    public void SetChangeEquipmentLoadout()
    {
        // 情報の更新
        m_eInfo.m_changeNow.SetSelectPanelInfoLoadout(m_dataLoadout, true, BCR_UserData.Instance.Character().GetID());

        // 情報をクリア
        m_dataLoadout = null;
    }

    /// <summary>
    /// リストからタップ - ローディングアニメーション
    /// </summary>
    private void AnimeListTapLoadout()
    {
        // Same as the armour version, but the loadout list slides out instead.
        m_anime.nextEquipment.Play(SELECT_IN);

        m_anime.scrollBottom.Play(SCROLL_OUT);
        m_anime.scrollBG.Play(SCROLL_BG_OUT);
        m_anime.scrollLoadout.Play(SCROLL_OUT);
    }

    /// <summary>
    /// ローディング枠が0の場合の制御
    /// </summary>
    private void AnimationListOut()
    {
        // ローディングの枠が一個しかない場合
        if (BCR_UserData.Instance.Character().GetEquiptLoadoutCount() <= 1)
        {
            // OKボタンのみ
            BCR_PopupManager.Instance.OpenWindow2017(Vector3.zero, BCR_PopupManager.Instance.Close);
        }
        else
        {
            //ローディングを外す処理
            OutLoadout();
        }
    }

    /// <summary>
    /// ローディングを外す
    /// </summary>
    private void OutLoadout()
    {
        List<BCR_UserData_Loadout> _loadout = BCR_UserData.Instance.Character().GetEquiptLoadouts();
        // Builds one ID per equipped slot. The selected slot gets 0 to remove its loadout, and
        // every other slot keeps its current ID, or 0 if it is empty. Example: tab CENTER and
        // slots [12, 7, null] give [12, 0, 0].
        List<int> _sendID = new List<int>();

        for (int i = 0; i < _loadout.Count; ++i)
        {
            // アーマー0
            if (i == 0)
            {
                // Position 0 pairs with LEFT, 1 with CENTER and everything after with RIGHT.
                if (m_tabState == TabState.LEFT)
                {
                    _sendID.Add(0);
                }
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
            // アーマー1
            else if (i == 1)
            {
                // 選択中のタブの枠は外す
                if (m_tabState == TabState.CENTER)
                {
                    _sendID.Add(0);
                }
                // 現在の鎧データが違ったならリスト元データは空或は変更前のデータ群
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
            // アーマー2
            else
            {
                if (m_tabState == TabState.RIGHT)
                {
                    _sendID.Add(0);
                }
                // 現在の鎧データが違ったならリスト元データは空或は変更前のデータ群
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
        }

        // 操作無効化
        BCR_MainSystem.Instance.InputEnable(false);

        // ローディングをサーバのほうから外す
        BCR_NetworkInterface.RequestCharaEquipLoadout(_sendID, CallbackCompleteLoadoutOut, CallbackError);
    }

    /// <summary>
    /// サーバ通信完了時 外す
    /// </summary>
    /// <param name="res"></param>
    private void CallbackCompleteLoadoutOut(HttpConnection.ResponseParamBase res)
    {
        // Success is handled in a coroutine so the list can wait for its animations before
        // rebuilding.
        StartCoroutine(OutListUpdate());
    }

    /// <summary>
    /// ローディングを外した後の処理
    /// </summary>
    private IEnumerator OutListUpdate()
    {
        //何も装備していない処理に書き換え
        OutPlayForward();

        // The empty indicator and the empty panel image are shown at once, without waiting for the
        // request that reloads the data.
        m_empty.SetActive(true);

        // 外すアニメーションを再生
        m_anime.scrollLoadout.Play(SCROLL_OUT);

        // 枠は空になった画像を出す
        m_eInfo.m_changeNow.SetEmpty();

        // Set so that when a filled slot is shown later, the OUT clip is reversed to bring the
        // panel back.
        isOutAnimation = true;

        // The list slides out fully before it is rebuilt, so the rebuild is not seen.
        while (m_anime.scrollLoadout.IsPlaying(SCROLL_OUT))
        {
            yield return new WaitForEndOfFrame();
        }

        // リスト生成
        CreateListLoadout();
        // Waits until the rebuilt loadout scroll reports it is ready, then pauses 0.2 s before
        // sliding it back in.
        while (!m_game.GetScrollLoadout().IsReadyComplete())
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);

        // Input was turned off in OutLoadout and comes back on only here, or in CallbackError if
        // the request fails.
        m_anime.scrollLoadout.Play(SCROLL_IN);

        //入力を有効に戻す
        BCR_MainSystem.Instance.InputEnable(true);
    }

    /// <summary>
    /// リストから戻る
    /// </summary>
    public void ListReturn()
    {
        // The candidate slides out, and the coroutine then waits for any decided/deleted clip
        // before bringing the list back.
        m_anime.nextEquipment.Play(SELECT_OUT);

        StartCoroutine(ChangeWaitNowEquipmentEnd());
    }


    /// <summary>
    /// 装備変更実行
    /// </summary>
    public void ChangeRun()
    {
        // Input and the status bar stay off until ChangeWaitNowEquipmentEnd or CallbackError turns
        // them back on.
        BCR_MainSystem.Instance.InputEnable(false);
        BCF_OutGame_StatusBar.InputDisable();

        // Customize return is blocked while the request is outstanding; ChangeReplay or
        // CallbackError allows it again.
        m_game.CustomizeReturn = false;

        BCF_OutGame_Database.Customize.SelectCustomize _custom = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

        // The mode is read again from the database here, not from m_customize.
        if (_custom == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            EquipArmour();
        }
        else if (_custom == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            EquipLoadout();
        }
    }

    private IEnumerator ChangeWaitNowEquipmentEnd()
    {
        // Waits while either confirm clip is playing. When nothing is playing, it goes straight on
        // to the replay.
        while (m_anime.nowEquipment.IsPlaying(DELETED) || m_anime.nextEquipment.IsPlaying(DECIDED))
        {
            yield return new WaitForEndOfFrame();
        }

        BCR_MainSystem.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
        // Runs only after input is back on, so the list slides in with input active.
        ChangeReplay();
    }

    /// <summary>
    /// 装備変更リプレイ
    /// </summary>
    private void ChangeReplay()
    {
        // The bottom bar and background always slide in, and the list that slides in depends on
        // the database's current mode.
        m_anime.scrollBottom.Play(SCROLL_IN);
        m_anime.scrollBG.Play(SCROLL_BG_IN);

        if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR))
        {
            m_anime.scrollArmour.Play(SCROLL_IN);
        }
        else if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT))
        {
            m_anime.scrollLoadout.Play(SCROLL_IN);
        }


        // カスタマイズ復帰
        m_game.CustomizeReturn = true;

        // Reverses the candidate panel's decided color tween before the screen returns to
        // selection.
        m_eInfo.m_changeNext.DecidedTweenColorReverse();

        // SELECT_CHANGE makes the tab handlers call SetNowEquip directly again.
        m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
    }

    /// <summary>
    /// タブ選択時のイベント
    /// </summary>
    /// <param name="_tabIndex"></param>
    public void TabChange(int _tabIndex)
    {
        // Tapping the tab that is already open does nothing.
        if (_tabIndex == m_tab.GetNowTab()) { return; }

        // TabState values equal the tab indices, so the index picks the matching handler. The tab
        // controller is updated only after the handler has run.
        if (_tabIndex == (int)TabState.LEFT)
        {
            TabLeft();
        }
        else if (_tabIndex == (int)TabState.CENTER)
        {
            TabCenter();
        }
        else if (_tabIndex == (int)TabState.RIGHT)
        {
            TabRight();
        }

        m_tab.SetTab(_tabIndex);
    }

    /// <summary>
    /// タブ初期化
    /// </summary>
    /// <param name="_tab"></param>
    private void TabInit(int _tab)
    {
        // タブ初期化
        BCR_ParamMessageManager msg = BCR_ParamMessageManager.Instance;
        BCR_ParamMessageManager.Sheet sht = BCR_ParamMessageManager.Sheet.UI;
        List<BCR_PopupButtonParam> _buttonList = new List<BCR_PopupButtonParam>();

        BCF_OutGame_Database.Customize.SelectCustomize _customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        // In armour mode, each equipped armour gets a tab button. An empty slot gets a null entry,
        // so button positions stay equal to slot indices.
        if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            // 現在の装備データを取得
            List<BCR_UserData_Armour> dataArmorList = BCR_UserData.Instance.Character().GetEquipArmours();

            // ボタンパラメータの設定
            for (int i = 0; i < dataArmorList.Count; ++i)
            {
                BCR_PopupButtonParam btn = new BCR_PopupButtonParam();

                // 装着していなければ生成しない
                if (dataArmorList[i] == null) { _buttonList.Add(null); continue; }

                // アーマー0
                if (i == 0)
                {
                    // Slot 0 is the helmet tab, 1 the clothes tab and 2 the accessory tab, each
                    // bound to its handler.
                    btn.onClick = TabLeft;
                    btn.text = msg.GetMessage(sht, "UI_Common_Helmet");
                }
                // アーマー1
                else if (i == 1)
                {
                    btn.onClick = TabCenter;
                    btn.text = msg.GetMessage(sht, "UI_Common_Clothes");
                }
                // アーマー2
                else if (i == 2)
                {
                    btn.onClick = TabRight;
                    btn.text = msg.GetMessage(sht, "UI_Common_Accessory");
                }

                _buttonList.Add(btn);
            }
        }
        else if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            // 現在の装備データを取得
            List<BCR_UserData_Loadout> dataLoadList = BCR_UserData.Instance.Character().GetEquiptLoadoutsOutGame();

            // ボタンパラメータの設定
            for (int i = 0; i < dataLoadList.Count; ++i)
            {
                // GetLoadoutID is asked about slot i + 1, so list index 0 checks slot 1. A slot
                // equal to LockId gets a null button.
                BCR_PopupButtonParam btn = new BCR_PopupButtonParam();

                // ロードアウトの枠がロックで有ればnullにする
                if (BCR_UserData.Instance.Character().GetLoadoutID(i + 1) == BCR_UserData_Loadout.LockId)
                {
                    _buttonList.Add(null);
                    continue;
                }

                // アーマー0
                if (i == 0)
                {
                    btn.onClick = TabLeft;
                    btn.text = msg.GetMessage(sht, "UI_Common_Slot1");
                }
                // アーマー1
                else if (i == 1)
                {
                    btn.onClick = TabCenter;
                    btn.text = msg.GetMessage(sht, "UI_Common_Slot2");
                }
                // アーマー2
                else if (i == 2)
                {
                    btn.onClick = TabRight;
                    btn.text = msg.GetMessage(sht, "UI_Common_Slot3");
                }

                _buttonList.Add(btn);
            }
        }

        BCR_PopupTabParam p = new BCR_PopupTabParam();
        // There must always be at least three entries. Both branches fill an unused slot with
        // null, so the tab positions stay lined up with the slot indices.
        p.m_bcrPopupButtonParamTabList = new List<BCR_PopupButtonParam>() { 
            _buttonList[0],
            _buttonList[1],
            _buttonList[2]
        };
        // The starting tab is set before Setup, and SetNowEquip then shows what that slot has
        // equipped and sets m_tabState to it.
        m_tab.m_InitTabIndex = _tab;
        m_tab.Setup(p);

        // 初期装備状況を適用
        SetNowEquip(_tab);
    }

    /// <summary>
    /// 鎧種別選択
    /// </summary>
    private void TabLeft()
    {
        // m_tabState is set first because CreateListSort reads it to sort and fill the list for
        // this slot.
        m_tabState = TabState.LEFT;

        // Clears the current-equipment panel before the new slot's data fills it.
        m_eInfo.m_changeNow.SetEmptyAll();

        // ソート処理
        CreateListSort();

        // カスタマイズ処理が確定画面に行っていなかったら行う
        if (!m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            // Outside the confirm state, the panel shows this slot's equipment straight away.
            SetNowEquip((int)TabState.LEFT);
        }
        // カスタマイズ中だった場合は一度リストへ戻ってから装備情報を変更する
        else if (m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            // In the confirm state, TabReturn waits, updates the panel and then leaves the
            // candidate view through ListReturn.
            StartCoroutine(TabReturn(TabState.LEFT));
        }
    }

    /// <summary>
    /// 鎧種別選択
    /// </summary>
    private void TabCenter()
    {
        // Same sequence as TabLeft, for the center slot.
        m_tabState = TabState.CENTER;

        m_eInfo.m_changeNow.SetEmptyAll();

        // ソート処理
        CreateListSort();

        // カスタマイズ処理が確定画面に行っていなかったら行う
        if (!m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            SetNowEquip((int)TabState.CENTER);
        }
        // カスタマイズ中だった場合は一度リストへ戻ってから装備情報を変更する
        else if (m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            StartCoroutine(TabReturn(TabState.CENTER));
        }
    }

    /// <summary>
    /// 鎧種別選択
    /// </summary>
    private void TabRight()
    {
        // Same sequence as TabLeft, for the right slot.
        m_tabState = TabState.RIGHT;

        m_eInfo.m_changeNow.SetEmptyAll();

        // ソート処理
        CreateListSort();

        // カスタマイズ処理が確定画面に行っていなかったら行う
        if (!m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            SetNowEquip((int)TabState.RIGHT);
        }
        // カスタマイズ中だった場合は一度リストへ戻ってから装備情報を変更する
        else if (m_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE))
        {
            StartCoroutine(TabReturn(TabState.RIGHT));
        }
    }

    /// <summary>
    /// リストへ戻って装備状況の更新をする
    /// </summary>
    /// <param name="_state"></param>
    /// <returns></returns>
    private IEnumerator TabReturn(TabState _state)
    {
        // The 0.3 s wait comes before the panel update and before ListReturn slides the candidate
        // out.
        yield return new WaitForSeconds(0.3f);
        SetNowEquip((int)_state);
        ListReturn();
    }

    /// <summary>
    /// 今の装備状態を表示する
    /// </summary>
    /// <param name="_state"></param>
    private void SetNowEquip(int _state)
    {
        BCF_OutGame_Database.Customize.SelectCustomize _customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

        // アーマーカスタマイズ
        if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            // 現在の装備アーマーを取得してその情報を表示する
            List<BCR_UserData_Armour> _dataArmorList = BCR_UserData.Instance.Character().GetEquipArmours();

            // 装着中のアーマーが0の場合は無視する
            if (_dataArmorList[_state] != null)
            {
                // An empty armour slot leaves the panel as it was.
                m_eInfo.m_changeNow.SetSelectPanelInfoArmour(_dataArmorList[_state], BCR_UserData.Instance.Character().GetID());
            }
        }
        // ローディングカスタマイズ
        else if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            // 現在の装備ローディングを取得してその情報を表示する
            List<BCR_UserData_Loadout> _equipLoadout = BCR_UserData.Instance.Character().GetEquiptLoadouts();

            // A filled loadout slot hides the empty indicator and, if isOutAnimation is set, plays
            // OUT backwards so the panel comes back.
            if (_equipLoadout[_state] != null)
            {
                m_empty.SetActive(false);
                if (isOutAnimation)
                {
                    OutPlayReverse();
                }

                m_eInfo.m_changeNow.SetSelectPanelInfoLoadout(_equipLoadout[_state], true, BCR_UserData.Instance.Character().GetID());
            }
            else
            {
                // An empty slot shows the empty image, plays OUT forward and sets isOutAnimation,
                // so a later filled slot reverses the clip.
                m_eInfo.m_changeNow.SetEmpty();

                isOutAnimation = true;
                OutPlayForward();

                m_empty.SetActive(true);
            }
        }

        // This is the only place TabInit's starting slot becomes m_tabState.
        m_tabState = (TabState)_state;
    }

    // 装備アーマー反映
    private void EquipArmour()
    {
        List<BCR_UserData_Armour> _armour = BCR_UserData.Instance.Character().GetEquipArmours();
        List<int> _sendID = new List<int>();

        // Each position gets the candidate's DBID if the candidate is that kind (0 head, 1 body, 2
        // accessory), and otherwise the DBID of the equipped armour of that kind. Example: body
        // candidate 40, equipped head 10 and accessory 55 give [10, 40, 55].
        for (int i = 0; i < _armour.Count; ++i)
        {
            // アーマー0
            if (i == 0)
            {
                if (m_dataArmour.IsHead())
                {
                    _sendID.Add(m_dataArmour.GetDBID());
                }
                else
                {
                    _sendID.Add(_armour.Find(_c => { return _c.IsHead(); }).GetDBID());
                }
            }
            // アーマー1
            else if (i == 1)
            {
                // 現在のタブのデータのみ変更したいのでそのほかは現在の装備状態と同じにする
                if (m_dataArmour.IsBody())
                {
                    _sendID.Add(m_dataArmour.GetDBID());
                }
                else
                {
                    _sendID.Add(_armour.Find(_c => { return _c.IsBody(); }).GetDBID());
                }
            }
            // アーマー2
            else
            {
                if (m_dataArmour.IsAccessory())
                {
                    _sendID.Add(m_dataArmour.GetDBID());
                }
                else
                {
                    _sendID.Add(_armour.Find(_c => { return _c.IsAccessory(); }).GetDBID());
                }
            }
        }

        // Unlike the loadout path, the confirm clips start only after the response arrives, in
        // CheckAsset.
        BCR_NetworkInterface.RequestCharaEquipArmour(_sendID, CallbackCompleteArmour, CallbackError);
    }

    /// <summary>
    /// プレイヤーキャラクターの装備ローディング設定変更
    /// </summary>
    private void EquipLoadout()
    {
        List<BCR_UserData_Loadout> _loadout = BCR_UserData.Instance.Character().GetEquiptLoadouts();
        List<int> _sendID = new List<int>();

        // Same slot mapping as OutLoadout, but the selected slot gets the candidate's ID. Example:
        // tab RIGHT, candidate 9 and slots [12, 7, null] give [12, 7, 9].
        for (int i = 0; i < _loadout.Count; ++i)
        {
            // アーマー0
            if (i == 0)
            {
                if (m_tabState == TabState.LEFT)
                {
                    _sendID.Add(m_dataLoadout.GetID());
                }
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
            // アーマー1
            else if (i == 1)
            {
                // 選択中のタブの枠のみ変更する
                if (m_tabState == TabState.CENTER)
                {
                    _sendID.Add(m_dataLoadout.GetID());
                }
                // 現在の鎧データが違ったならリスト元データは空或は変更前のデータ群
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
            // アーマー2
            else
            {
                if (m_tabState == TabState.RIGHT)
                {
                    _sendID.Add(m_dataLoadout.GetID());
                }
                // 現在の鎧データが違ったならリスト元データは空或は変更前のデータ群
                else if (_loadout[i] != null)
                {
                    _sendID.Add(_loadout[i].GetID());
                }
                else
                {
                    _sendID.Add(0);
                }
            }
        }

        // 決定アニメーション再生
        m_anime.nextEquipment.Play(DECIDED);
        // The clips and sound start before the request is sent. WaitCreateList later waits for
        // them to finish.
        m_anime.nowEquipment.Play(DELETED);

        // 効果音再生
        OBMEREX_AudioManager.Play("sys_custom_dec");

        // リクエスト
        BCR_NetworkInterface.RequestCharaEquipLoadout(_sendID, CallbackCompleteLoadout, CallbackError);
    }

    /// <summary>
    /// サーバからのコールバック - アーマー
    /// </summary>
    /// <param name="res"></param>
    private void CallbackCompleteArmour(HttpConnection.ResponseParamBase res)
    {
        // The armour change waits for the network to be idle, the clips and the character texture,
        // so it runs as a coroutine.
        StartCoroutine(CheckAsset());
    }
    private IEnumerator CheckAsset()
    {
        while (BCR_NetworkInterface.IsBusy())
        {
            yield return new WaitForEndOfFrame();
        }

        // The armour ID is read from m_dataArmour before the clips play.
        int _id = m_dataArmour.GetID();

        // 決定アニメーション再生
        m_anime.nextEquipment.Play(DECIDED);
        m_anime.nowEquipment.Play(DELETED);

        // 効果音再生
        OBMEREX_AudioManager.Play("sys_custom_dec");

        // The character is changed only after both confirm clips have finished.
        while (m_anime.nowEquipment.IsPlaying(DELETED) || m_anime.nextEquipment.IsPlaying(DECIDED))
        {
            yield return new WaitForEndOfFrame();
        }


        // The character texture alpha tween plays in reverse, and ChangeArmour runs once it has
        // finished.
        BCR_OutGameManager.Instance.PlayTweenAlphaReverseCharaTex();

        while (BCR_OutGameManager.Instance.IsPlayingTweenAlphaCharaTex())
        {
            yield return new WaitForEndOfFrame();
        }

        //  鎧変更
        BCR_OutGameManager.Instance.GetCharacterController().ChangeArmour(_id);

        // CharacterBuilderの準備が完了したら
        while (!BCR_OutGameManager.Instance.GetCharacterController().IsReadyBuilder())
        {
            yield return new WaitForEndOfFrame();
        }

        // After the builder is ready, the alpha tween plays forward, and the list rebuild starts
        // once it ends.
        BCR_OutGameManager.Instance.PlayTweenAlphaCharaTex();

        while (BCR_OutGameManager.Instance.IsPlayingTweenAlphaCharaTex())
        {
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(WaitCreateList());
    }

    /// <summary>
    /// サーバからのコールバック - ローディング
    /// </summary>
    /// <param name="res"></param>
    private void CallbackCompleteLoadout(HttpConnection.ResponseParamBase res)
    {
        // The slot now has a loadout, so the empty indicator is hidden before the list is rebuilt.
        m_empty.SetActive(false);
        StartCoroutine(WaitCreateList());
    }

    private IEnumerator WaitCreateList()
    {
        // On the loadout path this waits for the clips EquipLoadout started; on the armour path
        // CheckAsset has already waited for them.
        while (m_anime.nowEquipment.IsPlaying(DELETED) || m_anime.nextEquipment.IsPlaying(DECIDED))
        {
            yield return new WaitForEndOfFrame();
        }

        // ソート処理
        CreateListSort();

        // After the list is rebuilt there is a 0.5 s pause. Clearing isOutAnimation afterwards
        // means the next filled slot is shown without reversing OUT.
        yield return new WaitForSeconds(0.5f);

        isOutAnimation = false;

        // Returns to selection the same way ListReturn does, which turns input and the status bar
        // back on.
        StartCoroutine(ChangeWaitNowEquipmentEnd());
    }

    //ローディング外す処理
    private void OutPlayForward()
    {
        //アニメーション再生
        m_anime.nowEquipment[OUT].time = 0.0f;
        // Starts OUT from time 0 at normal speed.
        m_anime.nowEquipment[OUT].speed = 1.0f;
        m_anime.nowEquipment.Play(OUT);
    }

    //ローディング付ける処理
    private void OutPlayReverse()
    {
        //アニメーション再生
        m_anime.nowEquipment[OUT].time = m_anime.nowEquipment[OUT].clip.length;
        // Starts OUT at the end of its clip with speed -1, so it plays backwards to its first
        // frame.
        m_anime.nowEquipment[OUT].speed = -1.0f;
        m_anime.nowEquipment.Play(OUT);
    }

    #region チュートリアル
    /// <summary>
    /// Chooses the tutorial for the current mode. Its ID is recorded as done as soon as its first
    /// window starts, so it is not offered again.
    /// </summary>
    public void TutorialCheck()
    {
        BCF_OutGame_Database.Customize.SelectCustomize _customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

        if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR)
        {
            // 起動時チュートリアル消化確認
            if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(27))
            {
                // チュートリアル再生
                TutorialArmourFirst();

                // チュートリアルの終了
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(27);
            }
        }
        else if (_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT)
        {
            // 起動時チュートリアル消化確認
            if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(30))
            {
                // チュートリアル再生
                TutorialLoadoutFirst();

                // チュートリアルの終了
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(30);
            }
        }
    }

    /// <summary>
    /// チュートリアル
    /// </summary>
    private void TutorialArmourFirst()
    {
        // リストに影を落とす(当たり判定もついでに)
        m_game.GetScrollArmour().SetEnableCollider(false);
        // 説明ウィンドウ表示
        BCR_TutorialWindowManager.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_CHANGE_FIRST, TutotialArmourPunctuate);
    }

    /// <summary>
    /// チュートリアル中(リスト)
    /// </summary>
    private void TutotialArmourPunctuate()
    {
        // The list's colliders stay off through both windows and are turned back on only in this
        // second window's callback.
        BCR_TutorialWindowManager.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_CHABGE_LIST_PUNCTUATE, () =>
        {
            // リストを触れるようにする
            m_game.GetScrollArmour().SetEnableCollider(true);
        });
    }

    /// <summary>
    /// チュートリアル
    /// </summary>
    private void TutorialLoadoutFirst()
    {
        // リストに影を落とす(当たり判定もついでに)
        m_game.GetScrollLoadout().SetEnableCollider(false);

        // 説明ウィンドウ表示
        BCR_TutorialWindowManager.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_CHANGE_FIRST, TutotialLoadoutPunctuate);
    }

    /// <summary>
    /// チュートリアル中(リスト)
    /// </summary>
    private void TutotialLoadoutPunctuate()
    {
        // Same two-window sequence as the armour tutorial, for the loadout list.
        BCR_TutorialWindowManager.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_CHABGE_LIST_PUNCTUATE, () =>
        {
            // リストを触れるようにする
            m_game.GetScrollLoadout().SetEnableCollider(true);
        });
    }
    #endregion

    /// <summary>
    /// On a failed request input and the status bar are turned back on, and customize return is
    /// allowed again.
    /// </summary>
    private void CallbackError(int code)
    {
        BCR_MainSystem.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
        m_game.CustomizeReturn = true;
    }

    /// <summary>
    /// ローディング付け外し用
    /// </summary>
    [Serializable]
    private class CustomizeAnimation
    {
        public Animation scrollBottom;
        public Animation scrollBG;
        public Animation scrollArmour;
        public Animation scrollLoadout;
        public Animation nowEquipment;
        public Animation nextEquipment;

    }

    /// <summary>
    /// アーマー情報の箱をインスペクター上で収納するためのクラス
    /// </summary>
    [Serializable]
    private class EquipmentInfo
    {
        public BCR_UIEquipmentInfo m_changeNow;
        public BCR_UIEquipmentInfo m_changeNext;

    }

    /// <summary>
    /// Values 0 to 2 match the slot indices in the equipped lists and the tab indices used by
    /// TabChange.
    /// </summary>
    private enum TabState
    {
        LEFT = 0,
        CENTER,
        RIGHT
    }

    //ローディングリストを作る通信前にキャンセルボタン/DECIDEボタンを変更
    private void ChangeButtonActive(bool _bool)
    {
        // Both buttons are always shown or hidden together.
        m_buttonCancel.SetActive(_bool);
        m_buttonChange.SetActive(_bool);
    }
}
