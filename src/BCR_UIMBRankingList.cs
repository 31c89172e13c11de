/*
 * Fills one row of the weekly ranking list in one of two modes. The border overload shows a point
 * threshold and a percentile label, and lights the frame when that label matches the player's rank
 * text. The reward overload shows a rank or percentile range and the rewards, and hides the frame.
 * All texts come from UI message templates whose placeholders are replaced.
 */
using UnityEngine;

using BCR.Network.Task;

public class BCR_UIMBRankingList : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ItemInfo;
	[SerializeField]
	private GameObject m_MBPts;
	[SerializeField]
	private OBMEREX_UILabel m_Rank;
	[SerializeField]
	private OBMEREX_UILabel m_Price;
	[SerializeField]
	private OBMEREX_UILabel m_Armour;
	[SerializeField]
	private GameObject m_Frame;

	private BCR_List_Armour m_ArmourList;

	void Start()
	{
	}

	void Update()
	{
	}

	#region public funtion
	public void Setup(MbWeekRankingBorder in_border, string in_player_rank , int in_index , int in_count ,string _pointName)
	{
		m_ItemInfo.SetActive(false);
		m_MBPts.SetActive(true);
		// The label on m_MBPts takes the caller's _pointName template with [VALUE] set to the
		// border points.
		m_MBPts.GetComponent<OBMEREX_UILabel>().text = _pointName.Replace("[VALUE]" , in_border.point.ToStringBCR() );

		SetPercentile(in_border.percentile, in_player_rank, in_index, in_count);
	}

	public void Setup(MbWeekRankingReward in_reward)
	{
		m_ItemInfo.SetActive(true);
		m_MBPts.SetActive(false);

		SetRank(in_reward.rank_a, in_reward.rank_b, in_reward.percentile_a, in_reward.percentile_b);
		SetReward(in_reward.rewards);
		m_Frame.SetActive(false);
	}
	#endregion // public function

	#region private function
	private void SetReward(System.Collections.Generic.List<Reward> _list)
	{
		BCR_ParamMessageManager paramMessageMgr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// Stays as the armour text when no type 4 reward is in the list.
		string Armour = "なし";
		string Price = "";
		int type = 0;
		int value = 0;
		// Type 1 and 2 rewards are joined with commas in list order, a type 4 reward overwrites
		// the armour text so the last one wins, and other types are skipped. For example, rewards
		// (1,100) and (2,50) give the Reward1 text with 100, a comma, then the Reward2 text with
		// 50.
		for(var i = 0 ; i<_list.Count ;++i)
		{
			type = _list[i].type;
			value = _list[i].value;

			switch(type)
			{
				case 1:
					if( Price.Length > 0 )
					{
						Price = Price + "," ;
					}
					Price = Price + paramMessageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Reward1").Replace("[VALUE]" , value.ToStringBCR() );
				break;
				
				case 2:
					if( Price.Length > 0 )
					{
						Price = Price + "," ;
					}
					Price = Price + paramMessageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Reward2").Replace("[VALUE]" , value.ToStringBCR() );
				break;
				
				case 4:
					m_ArmourList = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour( value ); 
					Armour = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Armour, m_ArmourList.key_name);
				break;
			}
		}
		m_Price.text = Price;
		m_Armour.text = Armour;
	}

	private void SetRank(int rank_a , int rank_b , int percentile_a , int percentile_b)
	{
		// A nonzero rank_a selects rank mode: WeeklyRank2 for a single rank and WeeklyRank3 for a
		// range, for example 11 and 20. A zero rank_a uses WeeklyRank1 with percentile_a, or with
		// percentile_b when the two differ.
		if (rank_a != 0)
		{
			string RANK_MSG = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
			string RANK_MSG2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank3");
			if (rank_a == rank_b)
			{
				m_Rank.text = RANK_MSG.Replace("[VALUE]", rank_a.ToStringBCR());
			}
			else
			{
				m_Rank.text = RANK_MSG2.Replace("[VALUE_A]", rank_a.ToStringBCR()).Replace("[VALUE_B]", rank_b.ToStringBCR());
			}
		}
		else
		{
			string RANK_MSG = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank1");
			if (percentile_a == percentile_b)
			{
				m_Rank.text = RANK_MSG.Replace("[VALUE]", percentile_a.ToStringBCR());
			}
			else
			{
				m_Rank.text = RANK_MSG.Replace("[VALUE]", percentile_b.ToStringBCR());
			}
		}
	}

	private void SetPercentile(int percentile, string in_player_rank, int in_index, int in_count)
	{
		// With in_count 150, indices 51 and up use the WeeklyRank1 template and lower ones use
		// WeeklyRank2; both insert the same percentile.
		if (in_index >= in_count - 99)
		{
			string RANK_MSG = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank1");
			m_Rank.text = RANK_MSG.Replace("[VALUE]", percentile.ToStringBCR());

			// The frame shows only when the player's rank string equals the built label text
			// exactly.
			m_Frame.SetActive(in_player_rank == m_Rank.text);
		}
		else
		{
			string RANK_MSG = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
			m_Rank.text = RANK_MSG.Replace("[VALUE]", percentile.ToStringBCR());

			m_Frame.SetActive(in_player_rank == m_Rank.text);
		}
	}
	#endregion // private function
}
