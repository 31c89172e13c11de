/*
 * Draws a random chat message ID for a category, using lotteries built once from the parameter
 * table. Setup must run before ChooseMessage. It fills three equal-weight lotteries indexed 0 to
 * 2, and ChooseMessage returns the drawn ID or 0.
 */
using System.Collections.Generic;

/// <summary>
/// TPS_Chatの管理クラス
/// </summary>
public class BCR_TPS_Chat
{
	private OBMEREX_Lottery[]	m_messageLotteryList;	//!< メッセージの抽選リスト
	/// <summary>
	/// ゲーム開始時の解析処理
	/// </summary>
	public void Setup()
	{
		// カテゴリstart、end、allの抽選リスト生成
		m_messageLotteryList = new OBMEREX_Lottery[3] { new OBMEREX_Lottery(), new OBMEREX_Lottery(), new OBMEREX_Lottery() };

		List<BCR_List_TPS_Chat> chatList = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSChatList();

		foreach (BCR_List_TPS_Chat chat in chatList)
		{
			OBMEREX_Lottery lottery = GetMessageLottery(chat.category);
			// Entries whose category is outside 0 to 2 have no lottery and are dropped.
			if (lottery == null)
			{
				continue;
			}

			// 全て同じ確率で登録する
			lottery.Add(chat.id, 1);
		}
	}
	/// <summary>
	/// チャットメッセージ向けのメッセージID抽選
	/// </summary>
	/// <param name="a_category">カテゴリ (0:start、1:end、2:all)</param>
	/// <returns>抽選されたメッセージのID</returns>
	public int ChooseMessage(int a_category)
	{
		OBMEREX_Lottery lottery = GetMessageLottery(a_category);

		int id;
		if (lottery != null && lottery.Choose(out id))
		{
			return id;
		}
		else
		{
			// 0 is returned both for an out-of-range category and when the lottery reports no
			// pick.
			return 0;
		}
	}
	/// <summary>
	/// カテゴリごとの抽選リストの取得
	/// </summary>
	/// <param name="a_category">カテゴリ (0:start、1:end、2:all)</param>
	/// <returns>カテゴリごとの抽選リスト</returns>
	private OBMEREX_Lottery GetMessageLottery(int a_category)
	{
		if (0 <= a_category && a_category < m_messageLotteryList.Length)
		{
			return m_messageLotteryList[a_category];
		}

		return null;
	}
}
