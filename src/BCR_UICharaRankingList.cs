/*
 * Fills one row of a character ranking list and opens a detail popup for that row's character.
 * Setup reads the character's master entry and localized messages, then writes the name, points,
 * character rank and player rank labels and requests the icon. It also stores the character ID and
 * a point-name text. OpenButton later passes these to the popup manager to open window 3017 with
 * ranking ID charaID + 10 and PopupClose as the close callback, so Setup must run first.
 */
using UnityEngine;

/// <summary>
/// キャラランキングの１コマ用クラス(3018シート)
/// </summary>
public class BCR_UICharaRankingList : MonoBehaviour
{
	#region enum

	#endregion

	#region Class&Struct

	/// <summary>
	/// キャラ,ランキングのラベル群
	/// </summary>
	[System.Serializable]
	private class LabelCharaRank
	{
        /// <summary>
        /// キャラ名.
        /// </summary>
        public OBMEREX_UILabel name;

        /// <summary>
        /// ポイント(襲ったゾンビの数).
        /// </summary>
        public OBMEREX_UILabel point;

		/// <summary>
		/// 順位.
		/// </summary>
		public OBMEREX_UILabel rank_chara;

        /// <summary>
        /// あなたのランキング.
        /// </summary>
        public OBMEREX_UILabel rank_player;
	}

	#endregion

	#region Variable

    /// <summary>
    /// キャラ,ランキングのラベル群.
    /// </summary>
	[SerializeField]
	private LabelCharaRank m_label;

    /// <summary>
    /// アイコン画像.
    /// </summary>
	[SerializeField]
	private BCR_UIRequestImage m_image;

	/// <summary>
	/// 3017
	/// </summary>
	[SerializeField]
    private GameObject m_prefab3017;

    /// <summary>
    /// キャラクターID.
    /// </summary>
    private int m_charaID;
	/// <summary>
	/// Point-name text built in Setup with the character's localized name put in place of [VALUE];
	/// handed to the 3017 window.
	/// </summary>
	private string m_ptsName;

    #endregion

    #region Method

	/// <summary>
	/// 紐付け
	/// </summary>
	/// <param name="_info">情報</param>
	/// <param name="_noRank">順位指定(APIにて0なら)</param>
	/// <param name="_ptsName">ポイント名テキスト(入ってる値：ゾンビ)</param>
	public void Setup( BCR.Network.Task.EventCharaRanking _info, int _noRank, string _ptsName )
	{
		// All UI text below comes from the UI sheet of this message manager; character names come
		// from its Character sheet.
		BCR_ParamMessageManager msgMan = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

		// The master entry supplies the name key and the icon atlas and sprite.
		BCR_List_Character character = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_info.chara);

        //あなたのランキング
		string valRankPlayer = msgMan.GetMessage(sheet, "UI_Window_3018_YourRank");	//ランキング：$1<VALUE>
        //--更にここから文言が変わる--
        string rankText = string.Empty;

        // Three bands: my_rank 0 or below shows the out-of-range text, 1 to 100 shows the rank
        // itself, and above 100 shows my_range instead; for example, my_rank 250 displays
        // my_range.
        if (_info.my_rank <= 0)
        {
            //ランキング以下
            rankText = msgMan.GetMessage(sheet, "UI_Common_WeeklyRank4");   //$2圏外
        }
        else if (_info.my_rank <= 100)
        {
            //ランキング内
            rankText = msgMan.GetMessage(sheet, "UI_Common_WeeklyRank2").Replace("[VALUE]", _info.my_rank.ToString());   //$2<VALUE>位
        }
        else if (_info.my_rank > 100)
        {
            //ランキング以下
            rankText = msgMan.GetMessage(sheet, "UI_Common_WeeklyRank1").Replace("[VALUE]", _info.my_range.ToString());   //$2<VALUE>
        }

		// The band text is appended after the "your rank" prefix message.
		valRankPlayer = valRankPlayer + rankText;

		//項目解釈
		int viewRank = 0;
		// A rank of 0 falls back to the caller-supplied _noRank.
		if( _info.rank != 0 )
		{
			viewRank = _info.rank;
		} else
		{
			viewRank = _noRank;
		}

		//代入
		m_label.name.text = msgMan.GetMessage
		(
			BCR_ParamMessageManager.Sheet.Character,
			character.key_name
		);

		// The point count replaces [VALUE] in the points message.
		m_label.point.text = msgMan.GetMessage
		(
			sheet,
			"UI_Window_3018_Point"
		)
		.Replace("[VALUE]",_info.point.ToString());

		// Reuses the same rank message key as the within-100 player rank.
		m_label.rank_chara.text = msgMan.GetMessage
		(
			sheet,
			"UI_Common_WeeklyRank2"
		)
		.Replace("[VALUE]",viewRank.ToString());

		// The player rank label gets the prefix plus band text composed above.
		m_label.rank_player.text = valRankPlayer;

		//キャラアイコン
		m_image.Request( character.icon_atlas, character.icon );

        //ボタンを押された時、開く3017に渡すパラ.
        m_charaID = _info.chara;

		//ポイント名
		BCR_List_Character info2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_charaID);
		// Looks up the same character again by the stored ID to get its localized name for the
		// point-name text.
		string charaName2 = msgMan.GetMessage
		(
			BCR_ParamMessageManager.Sheet.Character,
			info2.key_name
		);
		// If _ptsName has no [VALUE] placeholder, the text is stored unchanged.
		m_ptsName = _ptsName.Replace("[VALUE]",charaName2);
    }

	/// <summary>
	/// ボタンを押されたら呼ばれる
	/// </summary>
	public void	OpenButton()
	{
        //3017シートを開く.
		BCR_PopupManager.Instance.OpenWindow3017
		(
			m_prefab3017,
			(BCR.Network.Task.TaskMultiWeekRankingBorder.RANKING_ID)(m_charaID + 10),
			BCR.Network.Task.TaskMultiWeekRankingReward.RANKING_ID.MB_Point,
			m_ptsName,
			Vector3.zero,
			PopupClose
		);
	}

	/// <summary>
	/// 上のウィンドウを閉じる
	/// </summary>
	private void PopupClose()
	{
		// While a network call is in progress the popup stays open; this callback does not retry
		// the close later.
		if (BCR_NetworkInterface.IsBusy())
		{	//	通信中なら早期リターン
			return;
		}
		// Closes the topmost popup through the shared manager.
		BCR_PopupManager.Instance.Close();
	}

	#endregion
}
