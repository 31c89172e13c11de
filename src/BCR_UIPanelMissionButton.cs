/*
 * Fills a mission selection button from battle data and reports presses through callbacks. One of
 * three setups runs first: a standalone stage, a single-player battle or a multiplayer battle;
 * each stores the stage, sets icons, labels and gauges, starts an image load that sets
 * m_isComplete through OnEnd, and registers onButton. OnButtonBody and OnButtonDetail forward
 * presses, with onMissionCheck taking body presses ahead of onButton when it is set.
 * IsLoadComplete lets a caller wait for the image.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using System.Linq;

/// <summary>
/// ミッション選択ボタンパネル.
/// </summary>
public class BCR_UIPanelMissionButton : MonoBehaviour
{
    /// <summary>
    /// Gauge fill colours indexed by the clamped player gauge value minus one: value 1 picks the
    /// first entry, value 5 the fifth.
    /// </summary>
    private static readonly List<Color> GuageColor = new List<Color>()
    {
        new Color(0.7058f, 0.7058f, 0.7058f, 1.0f),
        new Color(0.1960f, 0.2352f, 1.0000f, 1.0f),
        new Color(0.2941f, 1.0000f, 0.0784f, 1.0f),
        new Color(1.0000f, 0.7058f, 0.0000f, 1.0f),
        new Color(1.0000f, 0.0000f, 0.0000f, 1.0f)
    };

    /// <summary>
    /// ボタンイベント.
    /// </summary>
    public enum ButtonEvent
    {
        /// <summary>
        /// Battle and Decide share Body's value, so a handler receiving Body cannot tell them
        /// apart; Detail is the only other value.
        /// </summary>
        Body = 0,
        Detail = 1,
        Battle = Body, Decide = Body,
    }

    /// <summary>
    /// ボタン選択コールバック.
    /// </summary>
    public delegate void OnButtun(BCR_UIPanelMissionButton _button, BCR_UIPanelMissionButton.ButtonEvent _event);

    /// <summary>
    /// 未使用のクエストを選択したときのコールバック.
    /// </summary>
    public delegate void OnMissionCheck(BCR_UIPanelMissionButton _button);

    #region 変数

    [SerializeField]
    /// <summary>
    /// ボタン.
    /// </summary>
    private BCR_UIButton m_button;
    [SerializeField]
    /// <summary>
    /// 詳細ボタン.
    /// </summary>
    private BCR_UIButton m_detailButton;

    /// <summary>
    /// Setup with a stage calls Request on this directly; the battle setups look up
    /// BCR_UIRequestImage on its game object.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// クエストイメージ.
    /// </summary>
    private BCR_UIRequestImage m_image;

    [SerializeField]
    /// <summary>
    /// クリア表示.
    /// </summary>
    private BCR_UIIcon m_iconClear;
    [SerializeField]
    /// <summary>
    /// NEW表示.
    /// </summary>
    private GameObject m_iconNew;
    [SerializeField]
    /// <summary>
    /// 必須チケット表示.
    /// </summary>
    private GameObject m_iconTicket;

    [SerializeField]
    /// <summary>
    /// ステージラベル.
    /// </summary>
    private OBMEREX_UILabel m_chapterLabel;
    [SerializeField]
    /// <summary>
    /// バトル名ラベル.
    /// </summary>
    private OBMEREX_UILabel m_missionLabel;
    [SerializeField]
    /// <summary>
    /// サブミッションラベル.
    /// </summary>
    private OBMEREX_UILabel m_subMissionLabel;

    [SerializeField]
    /// <summary>
    /// 難易度ラベル.
    /// </summary>
    private OBMEREX_UILabel m_difficultyLabel;
    [SerializeField]
    /// <summary>
    /// 実績ゲージアイコン.
    /// </summary>
    private BCR_UIAchivementIconGuage m_iconGauge;

    /// <summary>
    /// Its parent object holds the whole gauge; only SetupMulti shows it.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// プレイヤーゲージ.
    /// </summary>
    private UISlider m_playerGauge;

    /// <summary>
    /// ロード完了したか.
    /// </summary>
    private bool m_isComplete = false;

    /// <summary>
    /// ミッションシングル情報(p_play_.jsonより).
    /// </summary>
    private BCR_List_BattleStage m_stage = null;
    /// <summary>
    /// ミッションシングル情報(p_play_.jsonより).
    /// </summary>
    private BCR.Network.Task.Battle m_battle = null;

    /// <summary>
    /// ボタン選択時のイベントを通知する.
    /// </summary>
    public OnButtun onButton;

    /// <summary>
    /// 未使用のクエストを選択したときのイベント.
    /// </summary>
    public OnMissionCheck onMissionCheck;
    #endregion

    #region メソッド

    /// <summary>
    /// なんかロード終わってるか.
    /// </summary>
    public bool IsLoadComplete()
    {
        // False from the start of a setup's image request until OnEnd runs.
        return (m_isComplete);
    }

    /// <summary>
    /// 実装ミッション情報を取る.
    /// </summary>
    /// <returns>実装ミッション情報.</returns>
    public BCR_List_BattleStage GetBattleStage()
    {
        // Keeps its earlier value when a battle setup returns early on a missing battle record.
        return (m_stage);
    }

    public BCR.Network.Task.Battle GetBattle()
    {
        // Set only by the two battle setups; the stage setup leaves it unchanged.
        return m_battle;
    }
    /// <summary>
    /// アクセサ.
    /// </summary>
    /// <returns>ボタン.</returns>
    public BCR_UIButton GetButton()
    {
        return (m_button);
    }

    /// <summary> 単独ミッション用セットアップ
    /// </summary>
    /// <remarks>チュートリアルなど一覧に表示されないミッションや、
    /// 10周目などまだ実装されないミッションを指定する場合に使用して下さい</remarks>
    /// <param name="_stage">ミッションのステージ詳細</param>
    /// <param name="_battles">ミッション情報.</param>
    /// <param name="_onButton">ボタン選択時の通知</param>
    public void Setup(
        BCR_List_BattleStage _stage,
        List<BCF_OutGame_Battle.BattleInfoSB> _battles,
        BCR_UIPanelMissionButton.OnButtun _onButton
        )
    {
        m_stage = _stage;
        // A missing stage logs and returns before anything is drawn or any callback is registered,
        // so the panel keeps its previous content.
        if (m_stage == null)
        {
            Debug.LogError("single battle stage ID is not found.");
            return;
        }

        // 妥協したオブジェクト無効化
        m_detailButton.gameObject.SetActive(false);
        // This path has no difficulty or achievement data, so those widgets stay hidden along with
        // the detail button.
        m_difficultyLabel.gameObject.SetActive(false);
        m_iconGauge.gameObject.SetActive(false);


        var isNew = false;
        var clear = BCR_UIIcon.Type.Invalid;
        // With no battles both flags stay off. NEW takes priority: all-clear is only checked when
        // no battle has state 0, and needs every battle at state 2 with star at least the last
        // reward_time entry. Example: stars 3 and 2 with a last reward_time of 3 is not all-clear.
        if (_battles.IsNullOrEmpty() == false)
        {
            isNew = _battles.Any(c => c.battle.state == 0);

            if (!isNew)
            {
                var allClear = _battles.All(c =>
                { return (c.battle.state == 2 && !(c.battle.star < c.param.reward_time.Last())); });

                if (allClear)
                {
                    clear = BCR_UIIcon.Type.BattleMissionAllClear;
                }
            }
        }

        m_iconNew.SetActive(isNew);
        // Invalid means no clear icon; the icon is hidden but still receives the value.
        m_iconClear.SetActive(clear != BCR_UIIcon.Type.Invalid);
        m_iconClear.Setup(clear);
        m_iconTicket.SetActive(false);

        // イメージ.
        m_isComplete = false;
        if (m_image != null)
        {
            // button_color is converted to RGB and tints the image; without an image component
            // OnEnd runs at once so IsLoadComplete does not stay false.
            var color = OBMEREX_ColorUtility.ToRGB(m_stage.button_color);
            // OnEnd is passed as the completion callback, so m_isComplete becomes true once the
            // image has loaded.
            m_image.Request(m_stage.atlas, m_stage.icon, color, this.OnEnd);
        }
        else
        {
            OnEnd();
        }

        // ステージラベル.
        var chapterText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, m_stage.name_key);
        m_chapterLabel.text = chapterText;
        // バトル名
        var missionTitle = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, m_stage.no_key);
        m_missionLabel.text = missionTitle;
        // Standalone stages have no sub-mission text, so any earlier text is cleared.
        m_subMissionLabel.text = string.Empty;

        m_playerGauge.transform.parent.gameObject.SetActive(false);

        // ボタン有効に.
        m_button.Enable();
        // onButton is assigned last, so an early return keeps the previous callback;
        // onMissionCheck is never touched here.
        this.onButton = _onButton;
    }

    /// <summary>
    /// Setup.
    /// </summary>
    /// <param name="_battle">ミッション情報.</param>
    /// <param name="_onButton">ボタン選択時の通知</param>
    /// <param name="_drawBattleMissionClear">クリア表示を出すか.</param>
    public void Setup(BCR.Network.Task.Battle _battle, BCR_UIPanelMissionButton.OnButtun _onButton, bool _drawBattleMissionClear)
    {
        // Stored before the lookup, so a missing single battle still leaves m_battle set while
        // m_stage keeps its old value.
        m_battle = _battle;

        BCR_List_BattleSingle single = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(m_battle.id);
        if (single == null)
        {
            Debug.LogError("single battle ID is not found.");
            return;
        }
        m_stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(single.stage_id);

        // New表示
        m_iconNew.SetActive(m_battle.state == 0);

        // State 2 shows the clear icon. If star reaches the last reward_time entry it is the
        // all-clear icon and always visible; otherwise the plain clear icon is visible only when
        // _drawBattleMissionClear is true. Example: last reward_time 3, star 2, flag false gives
        // no clear icon.
        m_iconClear.SetActive(_battle.state == 2);
        if (_battle.state == 2)
        {
            if ((_battle.star >= single.reward_time.Last()))
            {
                m_iconClear.Setup(BCR_UIIcon.Type.BattleMissionAllClear);
            }
            else
            {
                // Clear表示(仮)
                m_iconClear.Setup(BCR_UIIcon.Type.BattleMissionClear);
                m_iconClear.SetActive(_drawBattleMissionClear);
            }
        }


        m_iconTicket.SetActive(false);

        // 実績
        if (_battle.star > 0)
        {
            // The achievement gauge appears only once at least one star is earned.
            m_iconGauge.gameObject.SetActive(true);
            m_iconGauge.Setup(single, _battle.star);
        }
        else
        {
            m_iconGauge.gameObject.SetActive(false);
        }

        // イメージ.
        m_isComplete = false;
        BCR_UIRequestImage imageReq = m_image.GetComponent<BCR_UIRequestImage>();
        if (imageReq != null)
        {
            var color = OBMEREX_ColorUtility.ToRGB(single.button_color);
            // Tinted with the single battle's button_color; OnEnd marks the load complete.
            imageReq.Request(single.atlas, single.icon, color, this.OnEnd);
        }
        else
        {
            OnEnd();
        }

        // ステージラベル.
        var chapterText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, single.name_key);
        m_chapterLabel.text = chapterText;
        // バトル名
        var missionText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, single.mission_key);
        // Message placeholders are filled from the battle params, e.g. timeout 60 turns
        // "[TIMEOUT]" into "60".
        missionText = missionText.Replace("[TIMEOUT]", single.timeout.ToString());
        missionText = missionText.Replace("[KILLVALUE]", single.killvalue.ToString());
        m_missionLabel.text = missionText;

        // The sub-mission label is built from the current character and the battle's required
        // power range.
        BCF_OutGame_Battle.SetSubMissionLabel(
            m_subMissionLabel,
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(),
            single.need_power_min,
            single.need_power_max
        );

        m_difficultyLabel.gameObject.SetActive(true);
        var difficultyText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Battle_Dificulity");
        // The difficulty message has [VALUE] replaced by the battle's difficulty number.
        m_difficultyLabel.text = difficultyText.Replace("[VALUE]", single.difficult.ToString());

        // プレイヤーゲージ.
        m_playerGauge.transform.parent.gameObject.SetActive(false);

        // ボタン有効に.
        m_button.Enable();
        // Only single-player battles offer the detail button.
        m_detailButton.gameObject.SetActive(true);
        this.onButton = _onButton;
    }

    /// <summary>
    /// Setup.
    /// </summary>
    /// <param name="_battle">ミッション情報.</param>
    /// <param name="_isDisable">ボタンを無効にするか.</param>
    /// <param name="_onButton">ボタン選択時の通知</param>
    /// <param name="_playerGaugeValue">プレイヤーゲージの値.</param>
    public void SetupMulti(
        BCR.Network.Task.Battle _battle,
        bool _isDisable,
        BCR_UIPanelMissionButton.OnButtun _onButton,
        int _playerGaugeValue
        )
    {
        // Same flow as the single-player setup but reading multiplayer params; there is no NEW
        // icon, achievement gauge or detail button.
        m_battle = _battle;

        BCR_List_BattleMulti multi = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(m_battle.id);
        if (multi == null)
        {
            Debug.LogError("single battle ID is not found.");
            return;
        }
        m_stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(multi.stage_id);

        // 非表示
        m_iconNew.SetActive(false);

        // Multiplayer always uses the plain clear icon; it and the ticket icon both show only for
        // state 2.
        m_iconClear.Setup(BCR_UIIcon.Type.BattleMissionClear);
        m_iconClear.SetActive(_battle.state == 2);

        m_iconTicket.SetActive(_battle.state == 2);

        m_iconGauge.gameObject.SetActive(false);

        // イメージ.
        m_isComplete = false;
        BCR_UIRequestImage imageReq = m_image.GetComponent<BCR_UIRequestImage>();
        if (imageReq != null)
        {
            // No tint colour is passed here, and the sprite name comes from multi.assets.
            imageReq.Request(multi.atlas, multi.assets, OnEnd);
        }
        else
        {
            OnEnd();
        }

        // ステージラベル.
        var chapterText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, multi.name_key);
        m_chapterLabel.text = chapterText;
        // バトル名
        var missionText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, multi.mission_key);
        missionText = missionText.Replace("[TIMEOUT]", multi.timeout.ToString());
        missionText = missionText.Replace("[KILLVALUE]", multi.killvalue.ToString());
        m_missionLabel.text = missionText;

        BCF_OutGame_Battle.SetSubMissionLabel(
            m_subMissionLabel,
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(),
            multi.need_power_min,
            multi.need_power_max
        );

        m_difficultyLabel.gameObject.SetActive(true);
        var difficultyText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Battle_Dificulity");
        m_difficultyLabel.text = difficultyText.Replace("[VALUE]", multi.difficult.ToString());

        // Clamped to at least 1 so the colour index value - 1 never goes below zero; e.g. an input
        // of 0 becomes 1.
        var value = Mathf.Clamp(_playerGaugeValue, 1, BCF_OutGame_Battle.PlayerGaugeMax);

        // プレイヤーゲージ.
        m_playerGauge.transform.parent.gameObject.SetActive(true);
        // Each step fills a fifth of the slider: value 3 gives 0.6 and the third colour, value 5 a
        // full bar.
        m_playerGauge.value = 0.2f * value;
        m_playerGauge.foregroundWidget.color = GuageColor[value - 1];

        // ボタン有効に.
        if (_isDisable)
        {
            // A disabled button is still drawn with all its labels; only pressing it is affected.
            m_button.Disable();
        }
        else
        {
            m_button.Enable();
        }

        m_detailButton.gameObject.SetActive(false);

        this.onButton = _onButton;
    }

    /// <summary>
    /// 未使用をクリックしたときのイベントを指定.
    /// </summary>
    /// <param name="_callback">クリック時に通知.</param>
    public void SetCallBack(OnMissionCheck _callback)
    {
        // Once set, body presses go to this callback instead of onButton.
        this.onMissionCheck = _callback;
    }

    /// <summary>
    /// インポート終わった、ね.
    /// </summary>
    private void OnEnd()
    {
        // Passed as the image completion callback, and called directly when there is no image
        // component.
        m_isComplete = true;
    }

    /// <summary>
    /// 本体ボタン押した時.
    /// </summary>
    public void OnButtonBody()
    {
        // onMissionCheck takes priority: when set, the body press goes only to it and onButton is
        // skipped.
        if (this.onMissionCheck != null)
        {
            this.onMissionCheck.Invoke(this);   
            return;
        }

        if (this.onButton != null)
        {
            this.onButton.Invoke(this, ButtonEvent.Body);
        }
    }

    /// <summary>
    /// 説明ボタン押した時.
    /// </summary>
    public void OnButtonDetail()
    {
        if (this.onButton != null)
        {
            // Detail presses always go to onButton, even when onMissionCheck is set.
            this.onButton.Invoke(this, ButtonEvent.Detail);
        }
    }

    /// <summary>
    /// コライダーのON/OFF.
    /// </summary>
    /// <param name="_enabled">有効にするか.</param>
    public void SetCollider(bool _enabled)
    {
        // Both buttons' colliders are switched together, so the body and detail buttons are turned
        // on or off as a pair.
        m_button.collider.enabled = _enabled;
        m_detailButton.collider.enabled = _enabled;
    }

    #endregion
}
