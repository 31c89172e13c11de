/*
 * Shows the ticket count and recovery time on a battle button. Start loads three message
 * templates. SetupSingle or SetupMulti then fills the placeholders in the ticket template and
 * shows either the full-tickets text or a remaining-time string.
 */
using UnityEngine;

[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelBattleButton : MonoBehaviour {

    #region エディタ用変数

    [SerializeField]
    private OBMEREX_UILabel m_titleLabel;
    [SerializeField]
    private OBMEREX_UILabel m_ticketLabel;
    [SerializeField]
    private OBMEREX_UILabel m_timeLabel;
    #endregion

    /// <summary>
    /// Templates are cached in Start and are null until it runs, so Setup calls made earlier leave
    /// the ticket label unchanged.
    /// </summary>
    private string m_stSingle;
    private string m_stMulti;
    private string m_stTicketTimeFull;

    void Start () {
        m_stSingle = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");
        m_stMulti = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_MultiTicket");
        m_stTicketTimeFull = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TicketTimeFull");
    }

    /// <summary>
    /// シングルプレイでセットアップ。
    /// </summary>
    /// <param name="_nowTicket"></param>
    /// <param name="_maxTicket"></param>
    /// <param name="_second"></param>
    public void SetupSingle(int _nowTicket, int _maxTicket, int _second) {
        if (m_ticketLabel != null && !string.IsNullOrEmpty(m_stSingle)) {
            // Placeholders are replaced in turn, e.g. a template "[VALUE1]/[VALUE2]" with 3 and 5
            // becomes "3/5".
            var st = m_stSingle.Replace("[VALUE1]", _nowTicket.ToString());
            if (!string.IsNullOrEmpty(st)) {
                m_ticketLabel.text = st.Replace("[VALUE2]", _maxTicket.ToString());
            }
        }
        // At full tickets there is no countdown, so the full-tickets text takes the place of the
        // time.
        if (_nowTicket == _maxTicket) {
            m_timeLabel.text = m_stTicketTimeFull;
        } else {
            SetTimeString(_second);
        }
    }

    /// <summary>
    /// マルチプレイでセットアップ。
    /// </summary>
    /// <param name="_nowTicket"></param>
    /// <param name="_maxTicket"></param>
    /// <param name="_second"></param>
    public void SetupMulti(int _nowTicket, int _maxTicket, int _second) {
        // Same steps as SetupSingle, but with the multi-play template.
        if (m_ticketLabel != null && !string.IsNullOrEmpty(m_stMulti)) {
            var st = m_stMulti.Replace("[VALUE1]", _nowTicket.ToString());
            if (!string.IsNullOrEmpty(st)) {
                m_ticketLabel.text = st.Replace("[VALUE2]", _maxTicket.ToString());
            }
        }
        if (_nowTicket == _maxTicket) {
            m_timeLabel.text = m_stTicketTimeFull;
        } else {
            SetTimeString(_second);
        }
    }

    /// <summary>
    /// ラベル設定。
    /// </summary>
    /// <param name="_second"></param>
    public void SetTimeString(int _second) {
        if (m_timeLabel != null) {
            // The seconds are turned into display text by the user data's time helper.
            m_timeLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime(_second);
        }
    }
}
