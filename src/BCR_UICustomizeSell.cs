/*
 * Drives the armour-selling screen of the customize menu. The player picks armour in a scroll list
 * while a running sale total and a capped cash preview are shown. The picks are then laid out in a
 * 12-slot grid where any slot can be tapped out again, and a confirmation popup sends the
 * remaining pieces' database IDs in one sell request. m_armourDataList holds one entry per grid
 * slot and is set to null when that slot is removed; it decides both what is sold and what is
 * dropped from the selection on return. The grid and the return to the list run as chains of
 * coroutines that wait on named Animation clips and on popup closing, with input off until each
 * chain ends. Start must run first, since every path goes through the BCF_OutGame_Customize found
 * on the root object.
 */
using System.Collections;
using System.Collections.Generic;
using OBMEREX;
using OBMEREX.Network;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;
using OBMEREX.Network.Task;
using UnityEngine;

public class BCR_UICustomizeSell:MonoBehaviour
{
    #region Animation

    /// <summary>
    /// Clip names passed by string to Play, PlayReverse, IsPlaying and the Animation indexer, so
    /// each must equal a clip name on the component it is used with.
    /// </summary>
    private const string SELECT_IN = "BCF_Customize_SelectIn_anim";
    private const string SELECT_OUT = "BCF_Customize_SelectOut_anim";
    private const string SCROLL_OUT = "BCF_Customize_ScrollOut_anim";
    private const string SCROLL_BG_OUT = "BCF_Customize_ScrollBGOut_anim";
    private const string SCROLL_IN = "BCF_Customize_ScrollIn_anim";
    private const string SCROLL_BG_IN = "BCF_Customize_ScrollBGIn_anim";
    private const string DECIDED = "BCF_Customaize_Decided_anim";
    private const string DELETED = "BCF_Customaize_Deleted_anim";
    private const string SET = "BCF_Customaize_Set_anim";
    private const string SELECTAND_SET = "BCF_Customize_SelectAndSet_anim";
    private const string OUT = "BCF_Customaize_Out_anim";
    private const string DECIDED_OUT = "BCF_Customize_DecidedOut_Build_anim";
    private const string INFO_FADE = "BCF_Customaize_InfoFade_anim";
    private const string ARMOUR_FRAMEFADE= "BCF_Customaize_ArmourSet_FrameFade_anim";
    private const string ARMOUR_SET_DECIDED= "BCF_Customaize_ArmourSetDecide_anim";
    private const string ARMOUR_SET_IN = "BCF_Customaize_ArmourSetIn_anim";

    #endregion

    #region Structs

    /// <summary>
    /// Scene references for the sell animations. gridFrame and gridArmour are read by child index,
    /// one child per grid slot: the code reaches children 0 to 11 of gridFrame, and each gridArmour
    /// child used must hold a Position/BCR_Btn_Panel_Armour panel.
    /// </summary>
    [System.Serializable]
    class CustomizeAnimation
    {
        public Animation scrollBottom;
        public Animation scrollBG;
        public Animation scrollArmour;
        public GameObject gridFrame;
        public GameObject gridArmour;
    }

    /// <summary>
    /// Keeps the running sale total and writes it, with the resulting cash preview, into the two
    /// labels; guide and cash are the tweens driven by PlayForward and PlayReverse.
    /// </summary>
    [System.Serializable]
    class SellObject
    {
        public TweenAlpha guide;
        public TweenAlpha cash;
        public OBMEREX_UILabel labelSellCash;
        public OBMEREX_UILabel labelTotalCash;

        /// <summary>
        /// Running total of the selected pieces' prices; it changes only through SetSellAdd,
        /// SetSellSub and SetSellReset.
        /// </summary>
        int sellSum = 0;

        public void SetSellAdd(int _cash)
        {
            string message = BCR_UI_DEFINE.LABEL_TAG_GIFT + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_Price_P");

            int limitCash = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_CASH);
            int haveCash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();

            // The preview adds the whole running total to the cash held now and caps the result at
            // LIMIT_CASH. With 900 held, a limit of 1000 and sellSum going from 0 to 200, the
            // total label shows 1000 while the sell label shows 200.
            sellSum += _cash;
            haveCash += sellSum;
            if (haveCash>limitCash)
            {
                haveCash = limitCash;
            }

            // Only the sell label takes the tagged price text, with its [PRICE] token replaced by
            // the formatted total.
            labelSellCash.text = message.Replace("[PRICE]",sellSum.ToStringBCR());
            labelTotalCash.text = haveCash.ToStringBCR();
        }

        public void SetSellSub(int _cash)
        {
            string message = BCR_UI_DEFINE.LABEL_TAG_GIFT + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_P");
            string strSellCash = string.Empty;

            int limitCash = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_CASH);
            int haveCash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
            
            // Same cap as SetSellAdd, recomputed from the held cash, so removing a piece can bring
            // the preview back below the limit.
            sellSum -= _cash;
            haveCash += sellSum;
            if (haveCash > limitCash)
            {
                haveCash = limitCash;
            }

            // Once the total is back to 0 the sell label shows the bare number, as SetSellReset
            // writes it, instead of the tagged price text.
            if (sellSum==0)
            {
                strSellCash = sellSum.ToStringBCR();
            }
            else
            {
                strSellCash = message.Replace("[PRICE]", sellSum.ToStringBCR());
            }

            labelSellCash.text = strSellCash;
            labelTotalCash.text = haveCash.ToStringBCR();
        }

        public void SetSellReset()
        {
            sellSum = 0;
            labelSellCash.text = sellSum.ToStringBCR();
            // With sellSum just set to 0 this is the held cash alone; no LIMIT_CASH cap is applied
            // here.
            labelTotalCash.text = (sellSum + OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash()).ToStringBCR();
        }

        public int GetSellSum()
        {
            return sellSum;
        }
    }

    #endregion
    
    [SerializeField]
    CustomizeAnimation m_anime = null;
    [SerializeField]
    SellObject m_sell;

    /// <summary>
    /// One entry per grid slot in slot order, filled by WaitGridArmour. An entry becomes null when
    /// its slot is tapped out, so the later slot indices keep pointing at the same entries.
    /// </summary>
    List<BCR_UserData_Armour> m_armourDataList = new List<BCR_UserData_Armour>();

    BCR_UIPanelArmourButton m_base = null;
    /// <summary>
    /// Panel of each grid slot, added once its decided animation has finished; CheckSetListCnt
    /// reads the removed piece's price from it by slot index.
    /// </summary>
    List<BCR_UIPanelArmourButton> m_buttonSetList = new List<BCR_UIPanelArmourButton>();
    /// <summary>
    /// Slots still shown in the grid: raised when a slot finishes coming in, lowered when one is
    /// tapped out. At zero the grid closes and the list returns.
    /// </summary>
    int m_setListCnt = 0;

    /// <summary>
    /// Customize controller on the root object, set in Start; it owns the scroll list, the
    /// selection data, the tweens and the screen state.
    /// </summary>
    BCF_OutGame_Customize m_game = null;

    /// <summary>
    /// Seconds left in which SellUpdateInfo keeps snapping the scroll list back to its start;
    /// MoveInCall sets it to RESET_CNT and each build end adds 0.25.
    /// </summary>
    float m_scrollResetCnt = 0.0f;

    /// <summary>
    /// Whether the rebuilt list has enough items to scroll; applied to the scroll components once
    /// the reset time runs out.
    /// </summary>
    bool m_canScroll = true;

    /// <summary>
    /// Set when a list build finishes; SellUpdateInfo does nothing until then and clears it when
    /// the reset period ends.
    /// </summary>
    bool m_reset = false;
    const float RESET_CNT = 1.0f;
    
    public void SellAdd(int _cash)
    {
        m_sell.SetSellAdd(_cash);
    }

    public void SellSub(int _cash)
    {
        m_sell.SetSellSub(_cash);
    }

    public int GetSellSum()
    {
        return m_sell.GetSellSum();
    }
    
    /// <summary>
    /// Clears the list items and turns the scroll view back on, then zeroes the sale total and its
    /// labels.
    /// </summary>
    public void ClearArmourList()
    {
        m_game.GetScrollArmour().Clear(false);

        m_game.GetScrollArmour().GetScrollView().enabled = true;
        m_sell.SetSellReset();
    }



    void Start()
    {
        // transform.root is the top of the hierarchy, so this component must sit under the object
        // carrying BCF_OutGame_Customize, or m_game is left null.
        m_game = gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
    }

    /// <summary>
    /// Handed to the controller through SetUpdate when a list build ends. Each call subtracts the
    /// frame time: while time remains the scroll position is reset, and once it runs out scrolling
    /// is set from m_canScroll. After MoveInCall and a build end the counter is 1.25, so at 0.02 s
    /// per frame the position is reset on about 62 calls.
    /// </summary>
    void SellUpdateInfo()
    {
        if (!m_reset)
        {
            return;
        }

        m_scrollResetCnt -= UnityEngine.Time.deltaTime;
        if (m_scrollResetCnt > 0.0f)
        {
            m_game.GetScrollArmour().ResetPosition();
        }
        else
        {
            m_scrollResetCnt = 0.0f;
            m_game.GetScrollArmour().enabled = m_canScroll;
            m_game.GetScrollArmour().GetScrollView().enabled = m_canScroll;
            m_reset = false;
        }
    }
    
    /// <summary>
    /// Full rebuild: refreshes held armour and clears the whole selection before the scroll list is
    /// initialized with the plain item setup.
    /// </summary>
    public void CreateList()
    {
        m_game.SetHaveArmour();

        m_game.m_selectDataArmour.Clear();

        m_game.InitializeScrollArmour(this.OnInitializeItem, OnInitializeEndArmour);
    }

    /// <summary>
    /// Rebuilds the items with the sort-sell setup without refreshing held armour; only the
    /// selection's data set list is cleared, not the selection itself.
    /// </summary>
    public void CreateListSort()
    {
        m_game.m_selectDataArmour.GetDataSetList().Clear();

        m_game.InitializeScrollArmour(this.OnInitializeItemSort, OnInitializeEndArmour);
    }

    /// <summary>
    /// Used on return from the grid: like CreateList it refreshes held armour, but like
    /// CreateListSort it clears only the data set list, leaving m_selectDataArmour itself in place.
    /// </summary>
    public void CreateListReturn()
    {
        m_game.SetHaveArmour();

        m_game.m_selectDataArmour.GetDataSetList().Clear();

        m_game.InitializeScrollArmour(this.OnInitializeItem, OnInitializeEndArmour);
    }
    /// <summary>
    /// Gives the next build end a full second of position resets on top of the 0.25 it adds.
    /// </summary>
    public void MoveInCall()
    {
        m_scrollResetCnt = RESET_CNT;
    }

    /// <summary>
    /// Runs when a list build finishes: moves the scroll bar and view to the start, records whether
    /// the item count can scroll, and starts the reset period by registering SellUpdateInfo.
    /// </summary>
    private void OnInitializeEndArmour()
    {
        m_game.GetScrollArmour().GetScrollBar().value = 0.0f;
        m_game.GetScrollArmour().GetScrollView().UpdatePosition();
        m_canScroll = m_game.GetScrollArmour().CanScrollView(m_game.GetScrollArmour().GetItems().Count);
        m_reset = true;
        // Added rather than assigned, so time set by MoveInCall is kept: 1.0 plus 0.25 gives 1.25
        // seconds.
        m_scrollResetCnt += 0.25f;

        m_game.SetUpdate(SellUpdateInfo);
    }

    /// <summary>
    /// Fills list item index from the user's armour list together with the shared selection data.
    /// </summary>
    private void OnInitializeItem(BCR_UIButton btn, int index)
    {
        var component = btn.GetComponent<BCR_UICustomizeWrapScroll>();
        component.SetupArmour(index, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours(), m_game.m_selectDataArmour, false);
    }

    /// <summary>
    /// Same as OnInitializeItem but through the sort-sell setup that CreateListSort uses.
    /// </summary>
    private void OnInitializeItemSort(BCR_UIButton btn, int index)
    {
        var component = btn.GetComponent<BCR_UICustomizeWrapScroll>();
        component.SetupArmourSortSell(index, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours(), m_game.m_selectDataArmour, false);
    }
    
    void OnClickItem(BCR_UIButton btn)
    {
        Debug.Log("ButtonClick");
    }

    /// <summary>
    /// 12 is the grid's slot count. With pieces selected the confirm tween shows that many of 12,
    /// otherwise it is reset; the sale tweens play forward either way.
    /// </summary>
    public void ListTap()
    {
        int listNum = m_game.m_selectDataArmour.Count();

        if (listNum > 0)
        {
            m_game.GetTween().TweenStrengthSelectConfilm(listNum, 12);
        }
        else
        {
            m_game.GetTween().TweenStrengthSelectConfilmReset(12);
        }

        PlayForward();
    }

    public void PlayForward()
    {
        m_sell.guide.PlayForward();
        m_sell.cash.PlayForward();

    }
    public void PlayReverse()
    {
        m_sell.guide.PlayReverse();
        m_sell.cash.PlayReverse();
    }

    public void SellReset()
    {
        m_sell.SetSellReset();
    }


    /// <summary>
    /// Leaves the list for the grid; input and the return action stay off until WaitGridFrame has
    /// laid out every selected piece.
    /// </summary>
    public void SellSelect()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        m_game.CustomizeReturn = false;
        m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.SET_LIST_SELL);

        m_game.ReturnSellActive(true);

        AnimationSetSelectList();
    }

    void AnimationSetSelectList()
    {
        m_anime.scrollBottom.Play(SCROLL_OUT);
        m_anime.scrollBG.Play(SCROLL_BG_OUT);
        m_anime.scrollArmour.Play(SCROLL_OUT);

        AnimationGridFrame(m_game.m_selectDataArmour.Count());
    }

    /// <summary>
    /// Fades all 12 frames in reverse, then waits on the frame of the last selected slot before
    /// filling the grid. _selectNum is a count, so with 3 selected it waits on frame child 2.
    /// </summary>
    void AnimationGridFrame(int _selectNum)
    {
        GameObject gridFrame = m_anime.gridFrame;

        for (int i = 0; i < 12; ++i)
        {
            var animation = gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>();
            animation.enabled = true;
            animation.PlayReverse(ARMOUR_FRAMEFADE);
        }

        Animation targetAnime = gridFrame.transform.GetChild(_selectNum-1).gameObject.GetComponent<Animation>();

        StartCoroutine(WaitGridFrame(_selectNum, targetAnime));
    }


    /// <summary>
    /// Fills the grid one slot at a time. Each WaitGridArmour adds its armour before its first
    /// yield, so m_armourDataList ends in slot order. Every start, the first included, follows a
    /// CUSTOMIZE_SET_PANEL_INTERVAL wait: with 4 pieces and an interval of 0.1 s the last slot
    /// starts after 0.4 s.
    /// </summary>
    IEnumerator WaitGridFrame(int _selectNum, Animation _anime)
    {
        while (_anime.IsPlaying(ARMOUR_FRAMEFADE))
        {
            yield return new WaitForEndOfFrame();
        }

        // Old grid state is dropped only after the fade, so the new slots are indexed from 0.
        m_setListCnt = 0;
        m_buttonSetList.Clear();

        m_armourDataList.Clear();

        for (int i = 0; i < _selectNum; ++i)
        {

            yield return new WaitForSeconds(OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.CUSTOMIZE_SET_PANEL_INTERVAL));

            StartCoroutine(WaitGridArmour(i, m_game.m_selectDataArmour.GetData(i)));
        }

        // WaitGridArmour starts the decided clip before its first yield, so the last slot's clip
        // is already playing when this check first runs.
        Animation last_anime = m_anime.gridArmour.transform.GetChild(_selectNum - 1).gameObject.GetComponent<Animation>();
        while (last_anime.IsPlaying(ARMOUR_SET_DECIDED))
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);

        m_game.CustomizeReturn = true;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
    }

    /// <summary>
    /// Brings one piece into grid slot _index: the panel is numbered from 1, tied to
    /// TapSetListArmour, and kept locked until its decided animation ends, so it can't be tapped
    /// out mid-animation. Afterwards the slot's frame fades forward from the start and the count
    /// goes up.
    /// </summary>
    private IEnumerator WaitGridArmour(int _index,BCR_UserData_Armour _info)
    {
        BCR_UIPanelArmourButton data = m_anime.gridArmour.transform.GetChild(_index).Find("Position/BCR_Btn_Panel_Armour").gameObject.GetComponent<BCR_UIPanelArmourButton>();
        data.Setup(_index + 1, _info, TapSetListArmour);
        data.GetButton().Lock(true);

        m_armourDataList.Add(data.GetArmourData());

        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_DECIDED);

        OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_custom_sel01");

        while (m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_SET_DECIDED))
        {
            yield return new WaitForEndOfFrame();
        }

        data.GetButton().UnLock();
        m_buttonSetList.Add(data);
        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().PlayReverse(ARMOUR_SET_IN);
        

        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
        // Time and speed are set before Play so the fade runs forward from the start, whatever
        // direction TapSetListArmour last left it in.
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1f;
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);

        m_setListCnt++;
    }

    /// <summary>
    /// Tap handler of a grid panel, given its slot index. The slot's SET_IN clip plays forward from
    /// 0 while its frame fade runs backward from the clip's end at speed -1; CheckSetListCnt
    /// finishes the removal once SET_IN ends.
    /// </summary>
    private void TapSetListArmour(int _index)
    {
        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].time = 0.0f;
        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].speed = 1f;
        m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_IN);
        

        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].clip.length;
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = -1f;
        m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);


        StartCoroutine(CheckSetListCnt(_index));
    }

    /// <summary>
    /// Finishes removing one slot: the entry is nulled rather than deleted so other slots keep
    /// their indices, its price comes off the sale total and the counter drops. When the last slot
    /// is gone all 12 frames fade forward, the selection is reset and the list returns.
    /// </summary>
    IEnumerator CheckSetListCnt(int _index)
    {

        while (m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_SET_IN))
        {
            yield return new WaitForEndOfFrame();
        }

        m_armourDataList[_index] = null;
        m_sell.SetSellSub(m_buttonSetList[_index].GetCash());

        m_setListCnt--;
        m_game.GetTween().TweenSellSetList(m_sell.GetSellSum());

        if (m_setListCnt <= 0)
        {
            int last_replay = 0;
            // last_replay ends at 11, so the wait below is on the last frame started.
            for (int i = 0; i < 12; ++i)
            {
                m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
                m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
                m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1f;
                m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);
                last_replay = i;
            }

            m_game.m_selectDataArmour.ResetSelect();

            m_game.GetTween().TweenSellSetListReturn();

            while (m_anime.gridFrame.transform.GetChild(last_replay).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_FRAMEFADE))
            {
                yield return new WaitForEndOfFrame();
            }

            // No slot is left playing SET_IN, so slot 0 only serves as the clip checked before the
            // list is rebuilt.
            StartCoroutine(WaitReturnAnimatione(0));

        }
    }

    /// <summary>
    /// Opens the sell confirmation; if any piece still in the grid has rank 3 or more, the second
    /// line uses the Conf3 message instead of Conf2. Ranks [1, null, 4] give true; [null, 2] gives
    /// false.
    /// </summary>
    public void SellRun()
    {
        bool rankCheck = false;

        for (int i = 0; i < m_armourDataList.Count; ++i)
        {
           if (m_armourDataList[i] != null)
           {
               if (m_armourDataList[i].GetRank() >= 3)
               {
                   rankCheck = true;
                   break;
               }
            }

        }

        CustomizeSellWindow(rankCheck, SellDone, SellCancel);
    }

    /// <summary>
    /// Only non-null entries are sent, so pieces removed from the grid are not sold. Every button
    /// in the scene stays locked, and input stays off, until OpneDoneWindow runs after the
    /// response, or CallbackError on a failed request.
    /// </summary>
    void SellDone()
    {
        List<int> dbIdList = new List<int>();
        for (int i = 0; i < m_armourDataList.Count; ++i)
        {
            if (m_armourDataList[i] != null)
            {
                dbIdList.Add(m_armourDataList[i].GetDBID());
            }
        }

        //通信処理接続
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
        BCF_OutGame_StatusBar.InputDisable();

        BCR_UIButton[] buttons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        foreach (BCR_UIButton button in buttons)
        {
            button.Lock(true);
        }

        // Closes the confirmation popup; OpneDoneWindow waits for that close to finish before
        // showing the result.
        BCR_PopupManager.Instance.Close();

        BCR_NetworkInterface.RequestArmourSell(dbIdList, CallbackCompleteSell, CallbackError);
    }

    /// <summary>
    /// Success path: locks the grid panels up to the selection count, re-sorts the user's armour
    /// with its current sort type, then waits for the popup to close before showing the result.
    /// </summary>
    void CallbackCompleteSell(OBMEREX.Network.HttpConnection.ResponseParamBase res)
    {
        for (int i = 0; i < m_game.m_selectDataArmour.Count(); ++i)
        {
            BCR_UIPanelArmourButton data = m_anime.gridArmour.transform.GetChild(i).Find("Position/BCR_Btn_Panel_Armour").gameObject.GetComponent<BCR_UIPanelArmourButton>();
            data.GetButton().Lock(true);
        }

        OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().Sort(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetSortType());


        StartCoroutine(OpneDoneWindow());
    }

    /// <summary>
    /// Failure path: undoes the locks made in SellDone but leaves the grid, the sale total and
    /// m_armourDataList as they were, so SellRun can be used again.
    /// </summary>
    void CallbackError(int code)
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        BCR_UIButton[] buttons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        foreach (BCR_UIButton button in buttons)
        {
            button.UnLock();
        }
    }


    /// <summary>
    /// The done window is given m_sell's total here, before WaitCloseDoneWindow resets it.
    /// </summary>
    IEnumerator OpneDoneWindow()
    {
        while (!BCR_PopupManager.Instance.IsClose())
        {
            yield return new WaitForEndOfFrame();
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        BCR_UIButton[] buttons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        foreach (BCR_UIButton button in buttons)
        {
            button.UnLock();
        }

        CustomizeSellDoneWindow(m_sell.GetSellSum(), CloseDoneWindow);
    }


    /// <summary>
    /// OK on the done window: closes it and, once it is fully closed, zeroes the total, resets the
    /// selection and returns to the list.
    /// </summary>
    void CloseDoneWindow()
    {
        BCR_PopupManager.Instance.Close();
        StartCoroutine(WaitCloseDoneWindow());
    }

    IEnumerator WaitCloseDoneWindow()
    {
        while (!BCR_PopupManager.Instance.IsClose())
        {
            yield return new WaitForEndOfFrame();
        }
        m_sell.SetSellReset();
        m_game.m_selectDataArmour.ResetSelect();
        ListReturn();
    }

    /// <summary>
    /// No: only the popup closes; the grid, the total and the input state stay as they were.
    /// </summary>
    void SellCancel()
    {
        BCR_PopupManager.Instance.Close();
    }
    
    /// <summary>
    /// Closes the grid and returns to the list. Every frame fades forward and each slot still
    /// holding a piece plays SET_IN; last_replay ends as the highest such slot, or 0 if none is
    /// left, and its clip is awaited before the list is rebuilt.
    /// </summary>
    public void ListReturn()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        int last_replay = 0;

        for (int i = 0; i < 12; ++i)
        {
            m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
            m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
            m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1f;
            m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);


            if (i < m_armourDataList.Count)
            {
                if (m_armourDataList[i] != null)
                {
                    m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].time = 0.0f;
                    m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].speed = 1f;

                    m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_IN);
                    last_replay = i;
                }
            }

        }

        m_game.GetTween().TweenSellSetListReturn();


        if (m_armourDataList.Count>0)
        {
            if (m_game.m_selectDataArmour.Count()>0)
            {
                // Removed slots are taken out of the selection from the highest index down: for
                // slots [A, null, C, null] RemoveData is called with 3 and then 1, leaving A and
                // C.
                for (int i = m_armourDataList.Count - 1; 0 <= i; --i)
                {
                    if (m_armourDataList[i] == null)
                    {
                        m_game.m_selectDataArmour.RemoveData(i);
                    }
                }
            }

        }

        StartCoroutine(WaitReturnAnimatione(last_replay));
        
    }

    /// <summary>
    /// Waits for slot _no's SET_IN, rebuilds the list without clearing the selection, waits until
    /// the scroll list reports ready, then slides the list parts in. Only after both slides end
    /// does the state return to SELECT_SELL, the grid list get cleared and input come back.
    /// </summary>
    IEnumerator WaitReturnAnimatione(int _no)
    {
        while (m_anime.gridArmour.transform.GetChild(_no).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_SET_IN))
        {
            yield return new WaitForEndOfFrame();
        }

        CreateListReturn();

        while (!m_game.GetScrollArmour().IsReadyComplete())
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);

        //スクロールが出現
        m_anime.scrollBottom.Play(SCROLL_IN);
        m_anime.scrollBG.Play(SCROLL_BG_IN);
        m_anime.scrollArmour.Play(SCROLL_IN);
        while (m_anime.scrollArmour.IsPlaying(SCROLL_IN) || m_anime.scrollBG.IsPlaying(SCROLL_BG_IN))
        { 
            yield return new WaitForEndOfFrame();
        }

        m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_SELL);

        m_armourDataList.Clear();

        m_game.ReturnSellActive(false);

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        m_game.CustomizeReturn = true;

        m_game.GetTween().TweenSellForword();

        // Shows the confirm tween when pieces are still selected, as ListTap does, otherwise
        // returns it.
        int list_cnt = m_game.m_selectDataArmour.Count();
        
        if (list_cnt > 0)
        {
            m_game.GetTween().TweenStrengthSelectConfilm(list_cnt,12);
        }
        else
        {
            m_game.GetTween().TweenSellSetListReturn();
        }

    }


    /// <summary>
    /// Confirmation popup: the first line is fixed and the second depends on rankCheck. The first
    /// button entry is null, so only No, calling _close, and Yes, calling _action, are given.
    /// </summary>
    public void CustomizeSellWindow(bool rankCheck,System.Action _action, System.Action _close)
    {
        BCR_ParamMessageManager messageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

        string message0 = messageManager.GetMessage(sheet, "UI_Customize_W_Sell_Conf1");

        string btnMessageNo = messageManager.GetMessage(sheet, "UI_Common_No");
        string btnMessageYes = messageManager.GetMessage(sheet, "UI_Common_Yes");

        string message1 = string.Empty;
        if (!rankCheck)
        {
            message1 = messageManager.GetMessage(sheet, "UI_Customize_W_Sell_Conf2");
        }
        else
        {
            message1 = messageManager.GetMessage(sheet, "UI_Customize_W_Sell_Conf3");
        }


        var buttonParam = new List<BCR_PopupButtonParam>()
        {
                null,
                new BCR_PopupButtonParam() { onClick = _close,  text = btnMessageNo },
                new BCR_PopupButtonParam() { onClick = _action, text = btnMessageYes }
        };

        BCR_PopupManager.Instance.OpenWindow0510(
            message0,
            message1,
            OBMEREX_PopupStack.Push,
            Vector3.zero,
            buttonParam);

    }

    /// <summary>
    /// 売却完了ウィンドウ
    /// </summary>
    /// <param name="_cash">売却金額</param>
    /// <param name="_action">OKを押した時に呼ばれる関数</param>
    public void CustomizeSellDoneWindow(int _cash, System.Action _action)
    {

        BCR_ParamMessageManager messageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

        string message0 = messageManager.GetMessage(sheet, "UI_Customize_W_Sell_Done1");
        string message1 = messageManager.GetMessage(sheet, "UI_Customize_W_Sell_Done2").Replace("[VALUE］", _cash.ToStringBCR());

        string btnMessageOk = messageManager.GetMessage(sheet, "UI_Common_Ok");

        // Only the third entry is filled, so the window has a single OK button that calls _action.
        var buttonParam = new List<BCR_PopupButtonParam>()
        {
                null,null,
                new BCR_PopupButtonParam() { onClick = _action, text = btnMessageOk }
        };

        BCR_PopupManager.Instance.OpenWindow0510(
            message0,
            message1,
            OBMEREX_PopupStack.Push,
            Vector3.zero,
            buttonParam);

        // The money sound plays as the window opens.
        OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_money");
    }
}
