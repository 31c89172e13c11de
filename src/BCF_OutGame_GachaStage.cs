/*
 * Plays the gacha draw presentation and then shows its results. On start it reads the lottery
 * result from the database, picks the highest-rank weapon as the featured card, collects weapon
 * IDs that are not yet in the local save, and plays a setting clip for gold or ticket prices. The
 * OK button or a vertical lever drag moves the state from SETTING to PULLING. Once pulling passes
 * 5%, OnUpdate queues cutting, an expectation clip for rank 3 and above, and the card clip. Public
 * effect and sound methods spawn prefabs under anchor objects and record the last started sound in
 * m_nowSE so a skip can stop it. After the clips, OK opens one popup per new weapon, then an
 * all-results popup whose close reloads the gacha scene.
 */
using LitJson;
using UnityEngine;
using OBMEREX.Audio;
using System.Collections.Generic;

public class BCF_OutGame_GachaStage : BCR_OutGame_Base
{
    //アニメーションのキー
    private const string FREE_SETTING = "GachaStage1_setting_Free_anim";
    private const string GOLD_SETTING = "GachaStage1_setting_Gold_anim";
    private const string PULLING = "GachaStage2_pulling_anim";
    private const string CUTTING = "GachaStage3_cutting_anim";
    private const string CARD = "GachaStage4_apperCard_anim";
    private const string CARD_MULTI = "GachaStage4_apperCard10_anim";

    //期待度演出アニメーションのキー
    private const string EXPECTATION_1 = "GachaStage_Expectation1_anim";
    private const string EXPECTATION_2 = "GachaStage_Expectation2_anim";
    private const string EXPECTATION_3 = "GachaStage_Expectation3_anim";
    private const string EXPECTATION_4 = "GachaStage_Expectation4_anim";
    private const string EXPECTATION_5 = "GachaStage_Expectation5_anim";
    private const string EXPECTATION_6 = "GachaStage_Expectation6_anim";
    private const string EXPECTATION_7 = "GachaStage_Expectation7_anim";
    private const string EXPECTATION_8 = "GachaStage_Expectation8_anim";
    private const string EXPECTATION_9 = "GachaStage_Expectation9_anim";
    private const string EXPECTATION_10 = "GachaStage_Expectation10_anim";
    private const string EXPECTATION_11 = "GachaStage_Expectation11_anim";

    //シャッフルのアニメーションのキー
    private const string SHUFFLE_3 = "GachaStage_EFF_Shuffle3_anim";
    private const string SHUFFLE_4 = "GachaStage_EFF_Shuffle4_anim";
    private const string SHUFFLE_5 = "GachaStage_EFF_Shuffle5_anim";
    private const string SHUFFLE_3_STOP = "GachaStage_EFF_ShuffleStop3_anim";
    private const string SHUFFLE_4_STOP = "GachaStage_EFF_ShuffleStop4_anim";
    private const string SHUFFLE_5_STOP = "GachaStage_EFF_ShuffleStop5_anim";

    //シャッフルのパターン数
    private readonly int ShuffleCount = 3;

    /// <summary>
    /// Values compared against GetPriceType(). CASH falls to the default branch, so no setting clip
    /// plays and the first OK click calls GachaStart at once.
    /// </summary>
    private const int CASH = 0, GOLD = 1, TICKET = 2;

    //演出用のオブジェクトや素材の情報
    [SerializeField]
    private EffectParent m_EffectParent;
    [SerializeField]
    private EffectCommonPrefab m_EffectPrefab;
    [SerializeField]
    private GachaStageAnimation m_anime;
    [SerializeField]
    private ResultImage m_image;
    [SerializeField]
    private GameObject m_GachaResultPrefab;
    [SerializeField]
    private GameObject m_GachaResultAllPrefab;
    [SerializeField]
    private GameObject m_TopObject;
    [SerializeField]
    private OBMEREX_UILabel m_ArmourName;
    [SerializeField]
    private OBMEREX_UILabel m_Rank;
    [SerializeField]
    private GameObject m_New;
    [SerializeField]
    private GameObject m_OkButton;
    [SerializeField]
    private BCR_UIGachaExpectationProbability m_probability;
    [SerializeField]
    private GameObject m_leverObj;

    //取得したガチャのデータ
    private BCR.Network.Task.LotteryResult m_gachaData;

    //ガチャの状態
    private enum GachaState
    {
        SETTING,
        PULLING,
        CUTTING,
        CARD,
        RESET
    }
    /// <summary>
    /// Only SETTING and PULLING are ever assigned in this class. Leaving SETTING turns on the end
    /// check in OnUpdate and switches OnOkClick from starting to skipping.
    /// </summary>
    private GachaState m_GachaState;

    //エフェクト
    private GameObject m_EffectCut;
    private GameObject m_EffectLaser;

    //取得したガチャアイテム（表示は1回αとマルチは1回のみ）
    private BCR_UserData_Armour m_armour;

    //演出中かどうかのフラグ
    private BCR_UIButton m_button;
    private UIEventTrigger m_trigger;
    private bool m_windowOpen;
    private bool m_isMultiGacha;
    private bool m_gachaStart;
    private bool m_shineCreate;
    private bool m_settingPush;
    /// <summary>
    /// Set once OnUpdate sees the animation stop after SETTING. From then on OnUpdate returns
    /// immediately.
    /// </summary>
    private bool m_end;
    private string m_expectationName;
    /// <summary>
    /// Distinct weapon IDs that GachaArmour reported as not saved. m_newCount is the index of the
    /// popup currently shown from this list.
    /// </summary>
    private List<int> m_newIdList = new List<int>();
    private int m_newCount;

    //SE用変数
    private string m_nowSE;

    //Unity付属関数
    protected override void _DebugOnBoot()
    {

    }

    // Override if you need event handling. call base on it.
    protected override void Awake()
    {//ガチャ画面シーンの作成直後

        base.Awake();

        // Start runs after this, so SetGachaData and the click handlers always see SETTING first.
        m_GachaState = GachaState.SETTING;
    }


    // Override if you need. call base on it.
    protected override void Start()
    {//ガチャ画面シーンの作成時

        base.Start();
        // Status bar input stays disabled for the whole presentation and is only re-enabled in
        // WaitClosePopup, just before the scene reloads.
        BCF_OutGame_StatusBar.InputDisable();
        
        //データ取得
        SetGachaData();
    }

    //画面シーン作成と同時に動作
    private void SetGachaData()
    {//ガチャのデータセット

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        //data
        List<int> armourIDList = new List<int>();
        // Any reward count above one counts as multi. For example, 10 rewards selects the multi
        // card clip and the long laser, while 1 reward selects the single ones.
        m_gachaData = BCF_OutGame_Database.Instance.GetGacha().GetParam();
        m_isMultiGacha = (1 < m_gachaData.rewards.Count);
        m_windowOpen = false;
        m_shineCreate = false;
        m_end = false;

        //アイテムトリガー動作
        m_trigger = m_leverObj.GetComponent<UIEventTrigger>();
        // The handlers are bound by method name string, so renaming OnLeverDragStart,
        // OnLeverDragEnd or OnLeverDrag silently breaks the lever.
        m_trigger.onDragStart = new List<EventDelegate>() { new EventDelegate(this, "OnLeverDragStart") };
        m_trigger.onDragEnd = new List<EventDelegate>() { new EventDelegate(this, "OnLeverDragEnd") };
        m_trigger.onDrag = new List<EventDelegate>() { new EventDelegate(this, "OnLeverDrag") };

        //"ガチャを引く"のアイコン
        m_button = m_OkButton.GetComponent<BCR_UIButton>();
        m_button.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Gacha_Pulling"));
        

        //画面中央に表示するガチャアイテム
        //ガチャで当たった武器のIDを取得し、候補があったら順位の高いもの（記載が後ろの方）を選ぶ
        for (int i = 0; i < m_gachaData.rewards.Count; i++)
        {
            // Keeps every WEAPON reward in reward order, duplicates included. Other reward types
            // never reach the featured card or the sub images.
            if (m_gachaData.rewards[i].type == BCR.Network.Task.LotteryResultType.WEAPON)
            {
                armourIDList.Add(m_gachaData.rewards[i].value);
            }
        }

        //ガチャで新規にとった武器のリストを取得
        m_newCount = 0;
        m_newIdList.Clear();
        // This loop reads every reward, but only rewards of type WEAPON go through the local
        // save check.
        for (int i = 0; i < m_gachaData.rewards.Count; i++)
        {
            // The chained comparison groups as (true == GachaArmour(id)) == false, so an ID
            // qualifies only when GachaArmour returns false for it.
            if (m_gachaData.rewards[i].type == BCR.Network.Task.LotteryResultType.WEAPON && true == OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GachaArmour(m_gachaData.rewards[i].value) == false)
            {
                // Removes repeats. For example, unsaved rewards 7, 7, 9 give the list [7, 9], so
                // each new weapon gets only one popup.
                if (m_newIdList.Exists(c => c == m_gachaData.rewards[i].value) == false)
                {
                    m_newIdList.Add(m_gachaData.rewards[i].value);
                }
            }
        }

        // No new weapons means the New marker stays hidden for the rest of the screen.
        if (0 >= m_newIdList.Count)
        {
            m_New.SetActive(false);
        }

        List<BCR_UserData_Armour> mulchArmourList = new List<BCR_UserData_Armour>();
        for (int i = 0; i < armourIDList.Count; i++)
        {
            BCR.Network.Task.UserArmour data = new BCR.Network.Task.UserArmour
            {
                id = armourIDList[i],
                lv = 1
            };

            // The first weapon becomes m_armour. A later weapon replaces it only if it has a
            // strictly higher rank, and the displaced one moves to mulchArmourList. Ranks 3, 5, 4
            // give m_armour rank 5 and the list [3, 4]. An equal rank keeps the earlier weapon.
            BCR_UserData_Armour armour = new BCR_UserData_Armour(data);
            if (null != m_armour)
            {
                if (armour.GetRank() > m_armour.GetRank())
                {
                    mulchArmourList.Add(m_armour);
                    m_armour = armour;
                }
                else
                {
                    mulchArmourList.Add(armour);
                }
            }
            else
            {
                m_armour = armour;
            }
        }

        // Relies on at least one WEAPON reward; without one, m_armour is still null at this point.
        m_ArmourName.text = m_armour.GetName();
        m_Rank.text = BCF_OutGame_Utility.GetStringRank(m_armour.GetRank());

        //ガチャ結果アイテムの表示
        m_TopObject.SetActive(false);
        m_image.main.Request(m_armour.GetParam().icon_atlas, m_armour.GetParam().icon);
        if (true == m_isMultiGacha)
        {
            for (int i = 0; i < mulchArmourList.Count; i++)
            {
                // subList needs at least as many entries as there are weapons minus one, because
                // every non-featured weapon gets a slot in order.
                m_image.subList[i].Request(mulchArmourList[i].GetParam().icon_atlas, mulchArmourList[i].GetParam().icon);
            }
        }

        //演出のアニメーション設定
        m_anime.root.enabled = true;
        m_gachaStart = false;
        // Both GOLD and TICKET play GOLD_SETTING. While it plays, OK clicks are deferred through
        // m_settingPush and lever drags are ignored.
        switch (BCF_OutGame_Database.Instance.GetGacha().GetPriceType())
        {
            case GOLD://ゴールド
                m_anime.root.Play(GOLD_SETTING);
                break;
            case TICKET://チケット
                m_anime.root.Play(GOLD_SETTING);
                break;
            default:
                break;
        }

        //エフェクトの設定
        m_EffectCut = m_EffectPrefab.cutLight;
        // FreeLaser later instantiates whichever prefab is chosen here.
        if (false == m_isMultiGacha)
        {
            m_EffectLaser = m_EffectPrefab.laser;
        }
        else
        {
            m_EffectLaser = m_EffectPrefab.laserLong;
        }

        //レア度高(3以上)なら期待度演出をセット
        if (3 <= m_armour.GetRank())
        {
            // Only set for rank 3 and above. OnUpdate uses the same threshold before it queues
            // this name.
            m_expectationName = m_probability.GetExpectationName(m_armour.GetRank());
        }

        // The pulling clip is frozen until GachaStart sets its speed back to 1 and plays it.
        m_anime.root[PULLING].speed = 0;

        // The opening sound waits for the fade, so it runs after this method returns.
        StartCoroutine(WaitFadeOut());
    }

    protected override void OnUpdate()
    {

        if (m_end == true)
        {
            return;
        }

        //Button Definition
        if (null != m_button)
        {
            // Once the draw has started and the animation is no longer playing, the button label
            // turns to OK. m_end then stops all further updates.
            if (m_GachaState != GachaState.SETTING)
            {
                if (false == animation.isPlaying)
                {
                    m_button.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok"));
                    m_end = true;
                }
            }
        }

        //取得演出の再生
        if (true == m_gachaStart)
        {
            // Stops the queueing block below from running again on later frames.
            return;
        }
        // A deferred start. OnOkClick sets m_settingPush while a setting clip is playing, and the
        // start fires here on the first frame after neither clip is playing. The state change
        // inside GachaStart keeps it from firing twice.
        if (true == m_settingPush)
        {
            if (m_GachaState == GachaState.SETTING)
            {
                if (false == m_anime.root.IsPlaying(FREE_SETTING))
                {
                    if (false == m_anime.root.IsPlaying(GOLD_SETTING))
                    {
                        GachaStart();
                    }
                }
            }
        }

        // When PULLING reaches 5% of its length (0.1 s of a 2 s clip), the rest of the sequence is
        // queued so each clip follows the previous one. m_gachaStart is then set so this runs only
        // once.
        if (m_anime.root[PULLING].normalizedTime >= 0.05f)
        {
            m_anime.root[PULLING].speed = 1.0f;
            m_gachaStart = true;
            m_anime.root.PlayQueued(CUTTING);
            if (3 <= m_armour.GetRank())
            {
                m_anime.root.PlayQueued(m_expectationName);
            }
            if (false == m_isMultiGacha)
            {
                m_anime.root.PlayQueued(CARD);
            }
            else
            {
                m_anime.root.PlayQueued(CARD_MULTI);
            }
            OBMEREX_AudioManager.Play("sys_gacha01");
            m_nowSE = "sys_gacha01";
        }
    }
    /// <summary>
    /// This screen has no asynchronous setup to report, so it always counts as ready.
    /// </summary>
    public override bool IsInitialized()
    {

        return true;
    }

    private System.Collections.IEnumerator WaitFadeOut()
    {
        //フェードアウトが終了するまで待機
        while (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade())
        {
            yield return new WaitForEndOfFrame();
        }

        OBMEREX_AudioManager.Play("sys_gacha00");
        m_nowSE = "sys_gacha00";
    }

    //Button Callback
    public void OnOkClick()
    {
        // Without a gacha or its parameters there is no result to show, so the click does nothing.
        if (null == BCF_OutGame_Database.Instance.GetGacha())
        {
            return;
        }
        if (null == BCF_OutGame_Database.Instance.GetGacha().GetParam())
        {
            return;
        }

        // m_windowOpen is never cleared, because the result flow ends in a scene reload. Clicks
        // are swallowed while the popups are open.
        if (m_windowOpen == true)
        {//一時的に抑止
            return;
        }
        // The click means different things by stage: in SETTING it starts or defers the draw,
        // during animation it skips, and afterwards it opens the results.
        if (m_GachaState == GachaState.SETTING)
        {
            if (true == m_anime.root.IsPlaying(FREE_SETTING))
            {
                m_settingPush = true;
            }
            else
            {
                if (true == m_anime.root.IsPlaying(GOLD_SETTING))
                {
                    m_settingPush = true;
                }
                else
                {
                    GachaStart();
                }
            }
        }
        else if (animation.isPlaying == true)
        {
            // Jumps straight to the final card frame instead of waiting for the queued clips.
            Skip();
        }
        else
        {
            // Hides the status bar while the result popups are open. WaitClosePopup turns it back
            // on.
            m_windowOpen = true;
            BCF_OutGame_StatusBar.Disable();
            if (0 < m_newIdList.Count)
            {//未取得の武器の分表示
                // Opens the popup for the first new weapon. Its callback, CheckNewList, walks
                // through the rest of the list.
                BCR_PopupManager.Instance.OpenWindow5005(m_GachaResultPrefab, m_OkButton.transform.position, m_newIdList[m_newCount], CheckNewList, OBMEREX_PopupStack.None);
            }
            else
            {
                m_New.SetActive(false);
                BCR_PopupManager.Instance.OpenWindow5026(m_GachaResultAllPrefab, Vector3.zero, CallCloseAllResult);
            }
        }
    }

    /// <summary>
    /// The order matters. The sound stops first, both animations are cleared, the rank effect
    /// appears if no animation has created it yet, the label turns to OK, and the card clip is
    /// shown at its end.
    /// </summary>
    private void Skip()
    {
        SeSkip();
        m_anime.root.Stop();
        m_anime.underCover.Stop();
        FreeShine();
        AnimationEnd();
        if (false == m_isMultiGacha)
        {
            // Setting time to the clip length before Play shows the last frame of the clip at
            // once.
            m_anime.root[CARD].time = m_anime.root[CARD].clip.length;
            m_anime.root.Play(CARD);
        }
        else
        {
            m_anime.root[CARD_MULTI].time = m_anime.root[CARD_MULTI].clip.length;
            m_anime.root.Play(CARD_MULTI);
        }
    }

    /// <summary>
    /// With two new IDs, the first callback raises m_newCount to 1 and opens index 1. The second
    /// raises it to 2 and opens the all-results window instead.
    /// </summary>
    private void CheckNewList()
    {
        m_newCount++;
        BCR_PopupManager.Instance.Close();
        if (m_newIdList.Count > m_newCount)
        {//未取得を終えるまで
            BCR_PopupManager.Instance.OpenWindow5005(m_GachaResultPrefab, m_OkButton.transform.position, m_newIdList[m_newCount], CheckNewList, OBMEREX_PopupStack.None);
        }
        else
        {//武器一覧に戻る
            BCR_PopupManager.Instance.OpenWindow5026(m_GachaResultAllPrefab, Vector3.zero, CallCloseAllResult);
        }
    }

    //演出再生に呼ぶエフェクト
    public void FreeCuttinngR()
    {
        // Creates a cut light under the right cutter anchor, copies the anchor's layer and resets
        // the local transform so the effect sits exactly on the anchor.
        GameObject cut = (GameObject)GameObject.Instantiate(m_EffectCut);
        OBMEREX_Utility_Function.SetLayerInChildren(cut, m_EffectParent.cutterR.layer);
        cut.transform.parent = m_EffectParent.cutterR.transform;
        cut.transform.localPosition = new Vector3(0, 0, 0);
        cut.transform.localScale = new Vector3(1, 1, 1);
        // This constructor takes raw x, y, z, w components, not Euler angles.
        cut.transform.localRotation = new Quaternion(0, 90, 0, 0);
        cut.GetComponent<Animation>().Play("GachaStage_EFF_CuttingLight_Free_anim");
    }
    public void FreeCuttinngL()
    {
        // Same as the right-side method, but under the left cutter and with a negated y component.
        GameObject cut = (GameObject)GameObject.Instantiate(m_EffectCut);
        OBMEREX_Utility_Function.SetLayerInChildren(cut, m_EffectParent.cutterL.layer);
        cut.transform.parent = m_EffectParent.cutterL.transform;
        cut.transform.localPosition = new Vector3(0, 0, 0);
        cut.transform.localScale = new Vector3(1, 1, 1);
        cut.transform.localRotation = new Quaternion(0, -90, 0, 0);
        cut.GetComponent<Animation>().Play("GachaStage_EFF_CuttingLight_Free_anim");
    }
    //リザルトシャインエフェクト演出
    public void FreeLaser()
    {
        // The prefab is m_EffectLaser, which SetGachaData chose as the normal or the long laser
        // depending on multi or single.
        GameObject laser = (GameObject)GameObject.Instantiate(m_EffectLaser);
        OBMEREX_Utility_Function.SetLayerInChildren(laser, m_EffectParent.laser.layer);
        laser.transform.parent = m_EffectParent.laser.transform;
        laser.transform.localPosition = new Vector3(0, 0, 0);
        laser.transform.localScale = new Vector3(1, 1, 1);
        laser.transform.localRotation = new Quaternion(0, 90, 0, 0);
    }
    public void FreeLinework()
    {
        // Always uses the single linework prefab, whatever the draw size.
        GameObject line = (GameObject)GameObject.Instantiate(m_EffectPrefab.linework);
        OBMEREX_Utility_Function.SetLayerInChildren(line, m_EffectParent.linework.layer);
        line.transform.parent = m_EffectParent.linework.transform;
        line.transform.localPosition = new Vector3(0, 0, 0);
        line.transform.localScale = new Vector3(1, 1, 1);
    }
    public void FreeLabel()
    {

    }
    public void FreeShine()
    {
        // This guard means the rank effect and its sound happen once, whether the animation or
        // Skip reaches this method first.
        if (false == m_shineCreate)
        {
            m_shineCreate = true;
            CheckRankEffect();
        }
    }

    public void AnimationEnd()
    {
        Debug.Log("GachaAnimationEnd");
        // The label switches to OK, but the click behaviour itself follows whether the animation
        // is playing, not this text.
        m_button.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok"));
    }
    //決められた回数をランダムに再生
    public void ShuffleAnimationPlay()
    {
        // The integer overload excludes the upper bound, so the result is 0, 1 or 2, and each
        // value picks one of the three shuffle clips.
        int random = UnityEngine.Random.Range(0, ShuffleCount);
        switch (random)
        {
            //ランダムに決められたアニメを再生
            case 0:
                m_anime.underCover.Play(SHUFFLE_3);
                break;
            case 1:
                m_anime.underCover.Play(SHUFFLE_4);
                break;
            case 2:
                m_anime.underCover.Play(SHUFFLE_5);
                break;
            default:
                break;
        }

        SeShuffle();
    }
    //ランダム回数に応じて停止
    public void ShuffleAnimationStop()
    {

        if (null == m_armour)
        {
            // Without a featured armour, the shortest stop clip plays and no stop sound is
            // started.
            m_anime.underCover.Play(SHUFFLE_3_STOP);
        }
        else
        {
            string tmp = string.Empty;
            // Rank 5 and above stops with SHUFFLE_5_STOP, rank 4 with SHUFFLE_4_STOP, and anything
            // lower with SHUFFLE_3_STOP. Rank 2, for example, gives SHUFFLE_3_STOP.
            if (m_armour.GetRank() >= 5)
            {
                tmp = SHUFFLE_5_STOP;
            }
            else if (m_armour.GetRank() >= 4)
            {
                tmp = SHUFFLE_4_STOP;
            }
            else
            {
                tmp = SHUFFLE_3_STOP;
            }
            m_anime.underCover.Play(tmp);

            SeShuffleStop();
        }
    }
    private void CheckRankEffect()
    {
        GameObject rankEffect = null;
        string se = string.Empty;
        // The effect prefab and its sound rise together with rank. Rank 3 uses rank_03 with
        // sys_gacha13, and rank 1 or 2 falls through to the plain shine with sys_gacha11.
        if (m_armour.GetRank() >= 5)
        {
            se = "sys_gacha15";
            rankEffect = (GameObject)GameObject.Instantiate(m_EffectPrefab.rank_05);
        }
        else if (m_armour.GetRank() >= 4)
        {
            se = "sys_gacha14";
            rankEffect = (GameObject)GameObject.Instantiate(m_EffectPrefab.rank_04);
        }
        else if (m_armour.GetRank() >= 3)
        {
            se = "sys_gacha13";
            rankEffect = (GameObject)GameObject.Instantiate(m_EffectPrefab.rank_03);
        }
        else
        {
            se = "sys_gacha11";
            rankEffect = (GameObject)GameObject.Instantiate(m_EffectPrefab.shine);
        }
        if (rankEffect != null)
        {
            OBMEREX_Utility_Function.SetLayerInChildren(rankEffect, m_EffectParent.shine.layer);
            rankEffect.transform.parent = m_EffectParent.shine.transform;
            rankEffect.transform.localPosition = new Vector3(0, 0, 0);
            rankEffect.transform.localScale = new Vector3(1, 1, 1);
        }

        // Ends the card-appearance sound started by AnimationSeStartApperCard so the rank sound
        // does not overlap it.
        OBMEREX_AudioManager.Stop("sys_gacha04");
        OBMEREX_AudioManager.Play(se);
        m_nowSE = se;
    }
    private void GachaStart()
    {
        // Hiding the lever stops further drags, and the new state makes later OK clicks skip
        // instead of start.
        m_GachaState = GachaState.PULLING;
        m_anime.root[PULLING].speed = 1.0f;
        m_anime.root.Play(PULLING);
        m_leverObj.SetActive(false);

        m_button.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Skip"));
    }

    //リザルトポップアップを終了し、ガチャの画面シーンを破壊＆再作成
    private void CallCloseAllResult()
    {
        // The reload has to wait for the popup to finish closing, so the work continues in a
        // coroutine.
        StartCoroutine(WaitClosePopup());
    }
    private System.Collections.IEnumerator WaitClosePopup()
    {
        // Waits frame by frame for the popup close animation. It then restores the status bar and
        // reloads the gacha scene with its cache destroyed, which resets every field here.
        while (BCR_PopupManager.Instance.IsCloseAnimation())
        {
            yield return new WaitForEndOfFrame();
        }

        BCF_OutGame_StatusBar.InputEnable();
        BCF_OutGame_StatusBar.Enable();
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    public void AnimationSeCuttingPrev()
    {
        if (m_armour.GetRank() < 3)
        {
            return;
        }
    }
    public void AnimationSeStartApperCard()
    {
        // Recorded in m_nowSE so that SeSkip can stop it and CheckRankEffect can end it.
        OBMEREX_AudioManager.Play("sys_gacha04");
        m_nowSE = "sys_gacha04";
        if (m_armour.GetRank() < 3)
        {
            return;
        }
    }
    public void AnimationSeStartApperCard10()
    {
        // The multi-card counterpart of sys_gacha04, recorded the same way for SeSkip.
        OBMEREX_AudioManager.Play("sys_gacha05");
        m_nowSE = "sys_gacha05";
        if (m_armour.GetRank() < 3)
        {
            return;
        }
    }
    public void AnimationSeNekonya()
    {

    }

    private void SeSkip()
    {
        // Stops only the sound most recently recorded in m_nowSE; any earlier overlapping sounds
        // keep playing.
        OBMEREX_AudioManager.Stop(m_nowSE, 0.1f);
    }
    private void SeShuffle()
    {
        OBMEREX_AudioManager.Play("sys_gacha02");
        // Every shuffle sound is recorded, so a skip during the shuffle stops it.
        m_nowSE = "sys_gacha02";
    }
    private void SeShuffleStop()
    {
        OBMEREX_AudioManager.Play("sys_gacha03");
        m_nowSE = "sys_gacha03";
    }

    //レバードラッグ検出
    float m_nowY;
    bool m_dragFlg;
    void OnLeverDragStart()
    {
        // Saves the starting screen height in pixels, and resetting the flag lets this new drag
        // start the draw.
        m_nowY = Input.mousePosition.y;
        m_dragFlg = false;
    }
    void OnLeverDrag(Vector2 delta)
    {
        // Drags are ignored while a setting clip plays, and they keep no progress: the distance is
        // measured from the drag start each time.
        if (m_anime.root.IsPlaying(FREE_SETTING) || m_anime.root.IsPlaying(GOLD_SETTING))
        {
            return;
        }
        // A move of more than 60 pixels in either direction starts the draw. For example, starting
        // at y 400 and dragging to 335 gives a diff of -65, magnitude 65, so GachaStart runs once
        // and m_dragFlg blocks any repeat.
        float diff = Input.mousePosition.y - m_nowY;
        if (false == m_dragFlg)
        {
            if (Mathf.Abs(diff) > 60)
            {
                GachaStart();
                m_dragFlg = true;
            }
        }
    }
    void OnLeverDragEnd()
    {
    }

    [System.Serializable]
    private class EffectParent
    {
        public GameObject cutterR;
        public GameObject cutterL;
        public GameObject laser;
        public GameObject linework;
        public GameObject label;
        public GameObject shine;
    }
    [System.Serializable]
    private class EffectCommonPrefab
    {
        public GameObject linework;
        public GameObject shine;
        public GameObject cutLight;
        public GameObject laser;
        public GameObject laserLong;
        public GameObject rank_03;
        public GameObject rank_04;
        public GameObject rank_05;
    }
    [System.Serializable]
    private class GachaStageAnimation
    {
        /// <summary>
        /// root carries the main stage clips, which OnUpdate queues, and underCover carries only
        /// the shuffle clips, so Skip has to stop both.
        /// </summary>
        public Animation root;
        public Animation underCover;
    }
    [System.Serializable]
    private class ResultImage
    {
        public BCR_UIRequestImage main;
        /// <summary>
        /// Filled in the same order as mulchArmourList, which holds every weapon except the
        /// featured one.
        /// </summary>
        public List<BCR_UIRequestImage> subList;
    }
}
