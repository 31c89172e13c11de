/*
 * Drives a pre-battle event banner button through a small state machine so callers can wait for
 * its images. Setup stores the battle screen, event info and stage id. It then picks the normal
 * banner name and, for some event types, a large one, fills the ranking labels and places the
 * icon. Finally it requests the images and enters Load, or End if there is nothing to fetch.
 * Update moves Load to End once every requested image reports it has ended, and IsLoadComplete
 * exposes that state. The button handlers forward taps to the stored battle screen with the saved
 * event and stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 戦闘前画面のバナー・ボタン
/// </summary>
public class BCR_UIPanelBattleBannerButton : MonoBehaviour {

    /// <summary>
    /// Ready is the default before Setup. Setup is held only while Setup runs, and Update acts only
    /// in Load.
    /// </summary>
    enum State {
        Ready,

        // 画像のセットアップ。
        Setup,

        // 画像の読み込み。
        Load,

        // セットアップ完了。
        End,
    }

    /// <summary>
    /// Chooses which banner image GetBannerImage returns, whether a large banner is requested, and
    /// which icon offsets are used.
    /// </summary>
    public enum Size {
        Normal = 0,     // ピッタリ画像付きのボタンサイズ
        Large = 1,      // Menuボタンと同等のサイズ
    }

    #region エディタ用

    [SerializeField]
    private Size m_size;
    [SerializeField]
    private BCR_UIButton m_button;
    [SerializeField]
    private BCR_UIRequestImage m_bannerImage;
    [SerializeField]
    private BCR_UIRequestImage m_bannerImageL;
    [SerializeField]
    private BCR_UIIcon m_icon;

    [SerializeField]
    private BCR_UIButton m_detailButton;
    [SerializeField]
    private BCR_UIButton m_rankingButton;
    [SerializeField]
    private OBMEREX_UILabel m_rangeLabel;
    [SerializeField]
    private OBMEREX_UILabel m_pointLabel;

    #endregion


    private BCF_OutGame_Battle m_ogBattle;
    private BCF_OutGame_Battle.EventInfo m_eventInfo;
    private int m_stageId;

    private State m_state;

    /// <summary>
    /// Images requested by the latest Setup; the list is recreated on each call.
    /// </summary>
    private List<BCR_UIRequestImage> m_loads;

    /// <summary>
    /// ロードが終わったか？
    /// </summary>
    /// <returns></returns>
    public bool IsLoadComplete() {
        // True only after Setup has run and every image it requested has ended, or when it had
        // none to request.
        return m_state == State.End;
    }

    /// <summary>
    /// バナー取得。
    /// </summary>
    /// <returns></returns>
    public BCR_UIRequestImage GetBannerImage() {
        return (m_size == Size.Normal)? m_bannerImage : m_bannerImageL;
    }


    private void OnDisable() {
        // Returns the button to its initial look at once whenever the object is disabled.
        m_button.ResetToBegginningImmidiate();
    }

    /// <summary>
    /// アップデート。
    /// </summary>
    private void Update() {
        if (m_state == State.Load) {
            // Every listed image must report an end; while any one does not, the state stays Load.
            if (m_loads.All(c => c.IsEnd())) {
                m_state = State.End;
            }
        }
    }

    /// <summary>
    /// セットアップ。
    /// </summary>
    public void Setup(BCF_OutGame_Battle _ogBattle, BCF_OutGame_Battle.EventInfo eventInfo, int _stageID = -1) {

        m_state = State.Setup;

        m_ogBattle = _ogBattle;
        m_eventInfo = eventInfo;
        m_stageId = _stageID;

        gameObject.SetActive(true);


        // バナー画像
        var stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(m_stageId);
        // With no stage found, the banner number falls back to 0 before the name is built from it
        // and the event info.
        var normalBanner = (stage != null) ? stage.banner : 0;
        var bannerName = BCF_OutGame_Battle.GetNormalBannerName(normalBanner, eventInfo);
        

        // 挑戦ボタン画像（大）
        var largeBannerName = string.Empty;

        const string FORMAT = "0000";
        // Only events with detail can get a large banner, and only COOP and RALLY types on a
        // Large-size button. The banner number is zero-padded to four digits, e.g. 7 gives
        // "Bn_MBev_B_0007".
        if (m_eventInfo.detail != null) {
            switch (m_eventInfo.data.type) {
                case BCF_Def.EventType.NORMAL: // 通常イベント
                case BCF_Def.EventType.GLOBAL: // 同時参加
                case BCF_Def.EventType.TRIAL:  // 体験クエ
                case BCF_Def.EventType.PLANMB: // 企画マルチ

                break;
                
                // マルチボス
                case BCF_Def.EventType.COOP: // 協力マルチ
                case BCF_Def.EventType.RALLY: // 決起集会

                if (m_size == Size.Large) {
                    largeBannerName = "Bn_MBev_B_" + m_eventInfo.data.banner.ToString(FORMAT);
                }

                break;
            }
        }

        // ランキングボタンの表示
        
        bool rankingButtonVisible = false;

        // eventテーブルのランキングフラグでランキングボタンの表示するか、しないかの判断
        rankingButtonVisible = m_eventInfo.data.ranking == 1 &&
                               m_eventInfo.detail != null && m_eventInfo.detail.ranking_info != null;

        m_rankingButton.gameObject.SetActive(rankingButtonVisible);
        // The labels are filled whenever the event flag is 1, even when the ranking button stays
        // hidden for lack of detail. In that case the defaults -1 and 0 give the out-of-rank text
        // and a point value of 0.
        if (m_eventInfo.data.ranking == 1) {
            // -1は圏外 0は参加報酬（ランキング対象外）
            int rangeValue = -1;
            int pointValue = 0;
            if (m_eventInfo.detail != null && m_eventInfo.detail.ranking_info != null) {
                // A missing my_rank also yields -1, so the zero branch below runs only with a
                // non-null my_rank.
                rangeValue = m_eventInfo.detail.ranking_info.my_rank != null ? m_eventInfo.detail.ranking_info.my_rank.range : -1;
                pointValue = m_eventInfo.detail.ranking_info.my_point;
            }
            
            // Example: a range of 12 puts 12 into the first rank message. A range of 0 instead
            // shows my_rank's rank field through the second message.
            if (rangeValue > 0) {
                string message_weekUp = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_WeeklyRank1");
                // ○○○位
                m_rangeLabel.text = message_weekUp.Replace("[VALUE]",rangeValue.ToString());
            } else if (rangeValue == 0) {
                string message_rank = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_WeeklyRank2");
                // ○○○位
                m_rangeLabel.text = message_rank.Replace("[VALUE]",m_eventInfo.detail.ranking_info.my_rank.rank.ToString());
            } else {
                // 圏外
                string message_out = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_WeeklyRank4");
                m_rangeLabel.text = message_out;
            }
            // ○○pt
            string message_pt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_MBPts");
            m_pointLabel.text = message_pt.Replace("[VALUE]",pointValue.ToString());

            // ランキングボタンが出ていたら、アイコン位置を下げる
            // サイズによって調整値は異なる
            if (m_size == Size.Normal) {
                m_icon.gameObject.transform.SetLocalPositionY(-70.0f);
            } else if (m_size == Size.Large) {
                m_icon.gameObject.transform.SetLocalPositionY(-233.0f);
            }
        } else {
            // ランキングボタンが出ないなら、アイコンは上側に上げる
            // サイズによって調整値は異なる
            if (m_size == Size.Normal) {
                m_icon.gameObject.transform.SetLocalPositionY(-115.0f);
            } else if (m_size == Size.Large) {
                m_icon.gameObject.transform.SetLocalPositionY(-280.0f);
            }

        }


        // Each requested image is recorded so Update can wait for it, and either request switches
        // the state to Load.
        m_loads = new List<BCR_UIRequestImage>();

        // 画像を読み込んでいく処理
        if (!string.IsNullOrEmpty(bannerName)) {
            m_bannerImage.RequestTexture(bannerName);
            m_loads.Add(m_bannerImage);
            m_state = State.Load;
        }
        if (!string.IsNullOrEmpty(largeBannerName)) {
            m_bannerImageL.RequestTexture(largeBannerName);
            m_loads.Add(m_bannerImageL);
            m_state = State.Load;
        }

        // 読み込まない場合
        if (m_loads.IsNullOrEmpty()) {
            // Without any image name there is nothing to wait for, so loading is reported complete
            // at once.
            m_state = State.End;
        }

    }


    /// <summary>
    /// ※BCR_UIButton詳細ボタンからボタン呼び出し用
    /// </summary>
    public void OnButtonDetail() {
        // Passes the event's URL, the stored battle screen and the stage id to the shared event
        // web view opener.
        var url = m_eventInfo.data.url;
        BCF_OutGame_Battle.OpenWebViewForEvent(m_ogBattle, m_stageId, url);
    }

    /// <summary>
    /// ※BCR_UIButtonランキングボタンからボタン呼び出し用
    /// </summary>
    public void OnButtonRanking() {
        // Without detail there is no ranking info to show, so the tap is ignored.
        if (m_eventInfo.detail == null) {
            return;
        }

        m_ogBattle.OpenRankingWindow(m_eventInfo.data.type, m_eventInfo.detail.ranking_info);
    }

    public void OnbuttonBody() {
        // Body taps go to the battle screen with the event and stage id saved by Setup.
        m_ogBattle.OnButtonBanner(m_eventInfo, m_stageId);
    }

}
