/*
 * Fills one weekly-ranking entry for the local player from an MbWeekRankingInfo, in one of two
 * modes that switch between a reward object and a point object. SetupReward writes the rank label
 * and turns the player's reward list into cash text and armour text. SetupPoint writes the point
 * total and either a rank or a percentile band. Both modes fall back to a "not ranked" message
 * when my_rank is null. Only SetupPoint stores the text that GetPercentine later returns.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIMBRankingPlayer : MonoBehaviour
{
    //レスポンスランキング用
    [System.Serializable]
    public class RankingLabel
    {
        public OBMEREX_UILabel rank;
        public OBMEREX_UILabel point;
        public OBMEREX_UILabel cash;
        public OBMEREX_UILabel armour;
    }
    [SerializeField] private RankingLabel m_RankLabel;
    [System.Serializable]
    public class RankingObj
    {
        public GameObject reward;
        public GameObject point;
    }
    [SerializeField] private RankingObj m_RankObj;

    /// <summary>
    /// Copy of the rank label text from the last SetupPoint call that reached its end. It is null
    /// until then, and SetupReward and the no-rank return leave it unchanged.
    /// </summary>
    private string m_Percentine;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Rank text comes from the UI_Common_WeeklyRank2 template with [VALUE] replaced by the rank,
    /// so rank 12 gives that template with 12 filled in.
    /// </summary>
    public void SetupReward(MbWeekRankingInfo in_info)
    {
        BCR_ParamMessageManager inMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        m_RankObj.reward.SetActive(true);
        m_RankObj.point.SetActive(false);

        // Without a rank entry, the reward object is swapped back out for the point object, so the
        // "not ranked" message appears where points normally show.
        if (in_info.my_rank == null)
        {
            m_RankObj.reward.SetActive(false);
            m_RankObj.point.SetActive(true);
            m_RankLabel.rank.text = string.Empty;
            m_RankLabel.point.text = inMessage.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank4");
            return;
        }
        else
        {
            // 順位
            m_RankLabel.rank.text = inMessage.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2").Replace("[VALUE]", in_info.my_rank.rank.ToStringBCR());
        }

        BCR_List_Armour inArmour;
        // Stays at this default when no ARMOUR reward is present; when there are several ARMOUR
        // rewards, the last one's name wins.
        string outArmourText = "なし";
        string outCashText = string.Empty;

        int in_rewardType = 0;
        int in_rewardVal = 0;
        // CASH and GOLD entries go into the same label, comma-separated, in list order. For
        // example, CASH 500 then GOLD 30 gives the Reward1 text for 500, a comma, then the Reward2
        // text for 30. Other reward types are ignored.
        for (int i = 0; i < in_info.my_rank.rewards.Count; ++i)
        {
            in_rewardType = in_info.my_rank.rewards[i].type;
            in_rewardVal = in_info.my_rank.rewards[i].value;
            switch (in_rewardType)
            {
                case (int)MbWeekRankingInfo.EnumRewardType.CASH:
                    if (outCashText.Length > 0) { outCashText += ","; }
                    outCashText += inMessage.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Reward1").Replace("[VALUE]", in_rewardVal.ToStringBCR());
                    break;

                case (int)MbWeekRankingInfo.EnumRewardType.GOLD:
                    if (outCashText.Length > 0) { outCashText += ","; }
                    outCashText += inMessage.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Reward2").Replace("[VALUE]", in_rewardVal.ToStringBCR());
                    break;

                case (int)MbWeekRankingInfo.EnumRewardType.ARMOUR:
                    // The reward value is used as the armour id in the parameter data, and that
                    // armour's key_name picks its localized name from the Armour sheet.
                    inArmour = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(in_rewardVal);
                    outArmourText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Armour, inArmour.key_name);
                    break;
            }
        }
        m_RankLabel.cash.text = outCashText;
        m_RankLabel.armour.text = outArmourText;
    }
    /// <summary>
    /// Shows the point object, then sets the rank label to an absolute rank when rank &gt; 0,
    /// otherwise to the percentile template filled with range when range &gt; 0, and otherwise to
    /// empty text.
    /// </summary>
    public void SetupPoint(MbWeekRankingInfo in_info)
    {
        m_RankObj.reward.SetActive(false);
        m_RankObj.point.SetActive(true);

        string inPercentile = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Percentile");
        string inMyPoint = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Point_0");
        string changeText = string.Empty;
        // Returns before m_Percentine is written, so GetPercentine keeps whatever the previous
        // call stored.
        if (in_info.my_rank == null)
        {
            m_RankLabel.rank.text = string.Empty;
            m_RankLabel.point.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank4");
            return;
        }

        if (in_info.my_rank.rank > 0)
        {
            // 順位
            changeText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2").Replace("[VALUE]", in_info.my_rank.rank.ToStringBCR());
        }
        else if (in_info.my_rank.range > 0)
        {
            // 圏外
            changeText = inPercentile.Replace("[VALUE]", in_info.my_rank.range.ToStringBCR());
        }

        // ポイント
        m_RankLabel.point.text = inMyPoint.Replace("[VALUE]", in_info.my_point.ToStringBCR());

        // ポイント＆順位
        m_RankLabel.rank.text = changeText;

        // Keeps the rank text so other code can read the same string through GetPercentine after
        // setup.
        m_Percentine = m_RankLabel.rank.text;
    }

    public string GetPercentine()
    {
        return m_Percentine;
    }
}
