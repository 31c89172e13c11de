/*
 * Fills a small ticket window with a title, a body that names a character and a ticket mode, and
 * one or both "now/max" ticket count rows, then lays the grid out again. Setup stores the
 * yes-callback and wires button 2 to OnButtonYes. The yes press and both network handlers lead to
 * EndNetworkItemUse, which runs the stored callback. Setup must run first, because m_onYes is only
 * assigned there.
 */
using UnityEngine;
using System;

public class BCR_Popup_FullTicket : MonoBehaviour
{
    [SerializeField]
    private BCR_Popup_WindowS m_windowS = null;

    [SerializeField]
    private OBMEREX_UILabel       m_bodyLabel1 = null;
    [SerializeField]
    private OBMEREX_UILabel       m_bodyLabel2 = null;

    [SerializeField]
    private OBMEREX_UILabel       m_singleNumLabel = null;

    [SerializeField]
    private OBMEREX_UILabel       m_mulitNumLabel = null;

    [SerializeField]
    private UIGrid            m_grid = null;

    private BCR_List_Item m_item;
    private Action        m_onYes;

    /// <summary>
    /// _ticketType 2 selects the single row, 3 the multi row and 4 both rows. With 4 or any other
    /// value, mode stays empty, so [VALUE2] and m_bodyLabel2 get an empty string. With any value
    /// other than 2, 3 or 4, neither row's active state is touched.
    /// </summary>
    public void Setup(string _title, string _body1, int _ticketType, BCR_UserData_Character _character, Action _onYes)
    {
        m_windowS.SetupTitle(_title);

        m_onYes = _onYes;

        BCR_UIButton button = m_windowS.GetButton<BCR_UIButton>(2);
        button.onClickBCR = this.OnButtonYes;

        string mode = string.Empty;
        if (_ticketType == 2) {
            // シングルチケット
            mode = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Single");
        } else if (_ticketType == 3) {
            // マルチチケット
            mode = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Multi");
        }

        // The name comes from the passed _character, but the count rows read the current user's
        // character from BCR_UserData.Instance.
        m_bodyLabel1.text = _body1.Replace("[VALUE1]", _character.GetName()).Replace("[VALUE2]", mode);
        m_bodyLabel2.text = mode;

        if (_ticketType == 2) {
            SetupSingleNumLabel();
            SetActiveLabel(true, false);
        } else if (_ticketType == 3) {
            SetupMultiNumLabel();
            SetActiveLabel(false, true);
        } else if (_ticketType == 4) {
            SetupSingleNumLabel();
            SetupMultiNumLabel();

            SetActiveLabel(true, true);
        }

        // Runs after the rows' parent objects are switched on or off, so the grid positions its
        // children again for the new set.
        m_grid.Reposition();
    }

    void SetupSingleNumLabel()
    {
        int nowSingleTicket = BCR_UserData.Instance.Character().GetSBTicketNow();
        int maxSingleTicket = BCR_UserData.Instance.Character().GetSBTicketMax();

        string format = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");

        // With a format whose placeholders are [VALUE1] and [VALUE2], a now value of 3 and a max
        // of 5 become "3" and "5" in those two places.
        m_singleNumLabel.text = format.Replace("[VALUE1]", nowSingleTicket.ToString()).Replace("[VALUE2]", maxSingleTicket.ToString());
    }

    void SetupMultiNumLabel()
    {
        int nowMultiTicket = BCR_UserData.Instance.Character().GetMBTicketNow();
        int maxMultiTicket = BCR_UserData.Instance.Character().GetMBTicketMax();

        string format = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_MultiTicket");

        m_mulitNumLabel.text = format.Replace("[VALUE1]", nowMultiTicket.ToString()).Replace("[VALUE2]", maxMultiTicket.ToString());
    }

    /// <summary>
    /// The labels' parents are switched, not the labels, so everything grouped under each parent
    /// shows or hides together.
    /// </summary>
    void SetActiveLabel(bool single, bool multi)
    {
        // ラベルの親オブジェクトをアクティブ化する
        m_singleNumLabel.transform.parent.gameObject.SetActive(single);
        m_mulitNumLabel.transform.parent.gameObject.SetActive(multi);
    }

    void OnButtonYes(BCR_UIButton _btn)
    {
        EndNetworkItemUse();
    }

    // NetworkItemUse終了
    void NetworkItemUseComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
    {
        EndNetworkItemUse();
    }

    void NetworkItemUseError(int _error)
    {
        EndNetworkItemUse();
    }

    void EndNetworkItemUse()
    {
        // A null callback is allowed; pressing yes then does nothing.
        if (m_onYes != null) {
            m_onYes();
        }
    }
}
