/*
 * Fills one row of a ranking list in one of four modes and opens a user's detail popup when the
 * row is tapped. The Setup overloads, EvSetupCash and EvSetupAceAll each show one content area
 * (points, reward items, cash or ace player) and hide the others, then route to SetPercentile or
 * SetRank for the rank badge. m_openSupportWindow is shared state: the border, reward and cash
 * setups set it to true, so the row button does nothing. EvSetupAceAll clears it, which lets
 * OnButtonOpenFriendWIndow request details for m_uid; the network error and popup-close callbacks
 * clear it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBMEREX;


/// <summary>
/// マイベストランキングリスト
/// </summary>
public class BCR_UIMBRankingList2 : MonoBehaviour
{
	private const string RankName1 = "UIEffect_Rank1";
	private const string RankName2 = "UIEffect_Rank2";
	private const string RankName3 = "UIEffect_Rank3";
	private const string RankName4 = "UIEffect_Rank4";

	/// <summary>
	/// Widgets for the rank badge; SetRank shows either the sprite icon (ranks 1 to 4, plus the
	/// crown for rank 1) or the text label.
	/// </summary>
	[Serializable]
	private struct Rank
	{
		public OBMEREX_UILabel	label;				// 通常ランク
		public GameObject	label_outside;		// 圏外ランク
		public UISprite     icon;
		public GameObject	crown;
	}
	[Serializable]
	private struct ItemGrid
	{
		public GameObject root;
		public List<BCR_UIPanelRankRewardItemButton> image_item;
		public List<BCR_UIPanelRankRewardItemButton> image_loadout;
	}
	[Serializable]
	private struct Points
	{
		public GameObject root;
		public OBMEREX_UILabel label_pts;
		public OBMEREX_UILabel label_name;
	}
	[Serializable]
	private struct Cash
	{
		public GameObject root;
		public OBMEREX_UILabel label;
	}
	[Serializable]
	private struct AceAll
	{
		public GameObject root;
		public OBMEREX_UILabel label_evPts;			// イベントスコア
		public OBMEREX_UILabel label_userTitle;		// 称号
		public OBMEREX_UILabel label_userName;		// 名前
		public BCR_UIRequestImage image;		// アセット
		public OBMEREX_UILabel label_lv;			// レベル
	}

	/// <summary>
	/// Inspector-assigned groups; each mode relies on the roots of the groups it does not use being
	/// hidden.
	/// </summary>
	[SerializeField]
	private Rank		m_rank;
	[SerializeField]
	private ItemGrid	m_item;
	[SerializeField]
	private Points		m_pts;
	[SerializeField]
	private Cash		m_cash;
	[SerializeField]
	private AceAll		m_ace;
	[SerializeField]
	private GameObject	m_frame;

	/// <summary>
	/// True blocks the detail popup, both for rows that have no user and while a request or popup
	/// is already open.
	/// </summary>
	private bool		m_openSupportWindow;
	/// <summary>
	/// User id of the ace-mode row; stays -1 until EvSetupAceAll sets it.
	/// </summary>
	private int			m_uid = -1;

	/// <summary>
	/// Points mode: shows the border score with its caption, and the button stays disabled because
	/// the row has no user.
	/// </summary>
	public void Setup(BCR.Network.Task.MbWeekRankingBorder in_border, string in_ptsName, string in_player_rank, int in_index, int in_count)
	{
		m_item.root.SetActive(false);
		m_cash.root.SetActive(false);
		m_ace.root.SetActive(false);
		m_pts.root.SetActive(true);
		m_pts.label_name.text = in_ptsName;
		m_pts.label_pts.text = in_border.point.ToStringBCR();
		m_openSupportWindow = true;
		SetPercentile(in_border.percentile, in_player_rank, in_index, in_count);
	}

	/// <summary>
	/// %ランクを設定
	/// </summary>
	private void SetPercentile(int percentile, string in_player_rank, int in_index, int in_count)
	{
		// Rows from index in_count - 99 onward get percentile text only; with 150 rows that means
		// indices 51 to 149. Earlier rows pass the percentile as all four SetRank arguments, so a
		// nonzero value is drawn like a single rank.
		if(in_index >= in_count - 99)
		{
			// 圏ランクのみ
			string str_abbreviation_percentile = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Percentile");
			m_rank.label.text = str_abbreviation_percentile.Replace("[VALUE]", percentile.ToStringBCR());
			// The player is highlighted by text match, so in_player_rank must be formatted with
			// the same message template.
			m_frame.SetActive(in_player_rank == m_rank.label.text);
			
			m_rank.icon.gameObject.SetActive (false);
			m_rank.label.gameObject.SetActive(true);
		}
		else
		{
			// 通常ランク
			SetRank(percentile, percentile, percentile, percentile);
			// SetRank writes the label text even when it shows an icon instead, so this comparison
			// still works for ranks 1 to 4.
			m_frame.SetActive(in_player_rank == m_rank.label.text);
		}
	}

	public void Setup(BCR.Network.Task.MbWeekRankingReward in_reward)
	{
		m_frame.SetActive(false);
		m_pts.root.SetActive(false);
		m_openSupportWindow = true;
		SetReward(in_reward.rewards);
		SetRank(in_reward.rank_a, in_reward.rank_b, in_reward.percentile_a, in_reward.percentile_b);
	}

	/// <summary>
	/// Parallel lists in which count[i] is the quantity shown for list[i].
	/// </summary>
	private struct RewardCheck
	{
		public List<BCR.Network.Task.Reward> list;
		public List<int> count;
	}
	/// <summary>
	/// Merges rewards, then lays them out into slots. Types 1 and 2 are summed by value into one
	/// entry per type; any other type gets one entry per distinct value, counting repeats. For
	/// example, (1,100), (1,50), (3,7), (3,7), (3,8) become (1,100)x150, (3,7)x2 and (3,8)x1.
	/// </summary>
	private void SetReward(List<BCR.Network.Task.Reward> _list)
	{
		int i_n = 0;
		int l_n = 0;

		List<BCR.Network.Task.Reward> list_data = new List<BCR.Network.Task.Reward>();
		list_data = _list;

		RewardCheck r;
		r.list = new List<BCR.Network.Task.Reward>();
		r.count = new List<int>();

		for(int i = 0; i < list_data.Count; ++i)
		{
			// FindIndex returns the first entry of the type, and for types 1 and 2 there is never
			// more than one.
			if(r.list.Exists(c => c.type == list_data[i].type))
			{
				// TYPEがあるなら。
				if(list_data[i].type == 1 || list_data[i].type == 2)
				{
					// 1,2(ゲームコイン/ゲーム通貨)はindexで処理
					int index = r.list.FindIndex(c => c.type == list_data[i].type);
					r.count[index] += list_data[i].value;
				}
				else
				{
					// This match looks for an entry with both the same type and the same value.
					if(r.list.Exists(c => c.type == list_data[i].type && c.value == list_data[i].value))
					{
						// VALUEがあるなら。
						int index = r.list.FindIndex(c => c.type == list_data[i].type && c.value == list_data[i].value);
						r.count[index] += 1;
					}
					else
					{
						// VALUEがないなら
						r.count.Add(1);
						r.list.Add(list_data[i]);
					}
				}
			}
			else
			{
				// TYPEがないなら。
				if(list_data[i].type == 1 || list_data[i].type == 2)
				{
					// 1,2(ゲームコイン/ゲーム通貨)の時はValueを参照
					r.count.Add(list_data[i].value);
				}
				else
				{
					r.count.Add(1);
				}
				r.list.Add(list_data[i]);
			}
		}

		// 個数確認できたらリスト作ってく。
		m_item.root.SetActive(true);
		// Hide every slot first so entries from an earlier setup do not remain visible.
		for(int i =0; i < m_item.image_item.Count; ++i)
		{
			m_item.image_item[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < m_item.image_loadout.Count; ++i)
		{
			m_item.image_loadout[i].gameObject.SetActive(false);
		}
		
		// データを見て表示
		for(int i = 0; i < r.list.Count; ++i)
		{
			// StarPeace(ロードアウト保有報酬)
			if(r.list[i].type == 5)
			{
				// Type 5 goes into the loadout slots and other types into the item slots. The two
				// cursors advance together, so a type 5 entry occupies two positions in both rows
				// and later items stay in line with it.
				if(l_n < m_item.image_loadout.Count)
				{
					m_item.image_loadout[l_n].gameObject.SetActive(true);
					m_item.image_loadout[l_n].Setup(r.list[i].type, r.count[i], r.list[i].value);
				}

				// 2個進んでる(満遍なくスキップしてくとStarPeaceだけすげー飛んでく)
				i_n+=2;
				l_n+=2;
			}
			else // それ以外
			{
				if(i_n < m_item.image_item.Count)
				{
					m_item.image_item[i_n].gameObject.SetActive(true);
					m_item.image_item[i_n].Setup(r.list[i].type, r.count[i], r.list[i].value);
				}
				++i_n;
				++l_n;
			}

			// After each entry the cursors are clamped to the last slot, so entries beyond the
			// slot count keep overwriting the last slot.
			if(l_n >= m_item.image_loadout.Count)
			{
				l_n = m_item.image_loadout.Count - 1;
			}
			if(i_n >= m_item.image_item.Count)
			{
				i_n = m_item.image_item.Count - 1;
			}
		}
	}

	/// <summary>
	/// A nonzero rank_a selects rank display. Equal bounds give a single place and different bounds
	/// give an "A to B" range; a zero rank_a falls back to percentile text.
	/// </summary>
	private void SetRank(int rank_a, int rank_b, int percentile_a, int percentile_b)
	{
		if (rank_a != 0)
		{
			// 報酬ランク用とプレイヤーランク用のテキスト読み込み
			string str_rank = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
			string str_rank_section = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank3");
		
			// 一般ランク
			if (rank_a == rank_b)
			{
				m_rank.label.text = str_rank.Replace("[VALUE]", rank_a.ToString());

				// 1位なら王冠とアイコン、4位以内ならアイコン、5位以降はテキスト表示
				if (rank_a == 1)
				{
					m_rank.crown.SetActive(true);
					m_rank.icon.gameObject.SetActive (true);
					m_rank.icon.spriteName = RankName1;
					m_rank.label.gameObject.SetActive(false);
				}
				else
				{
					m_rank.crown.SetActive(false);
					if (rank_a >= 5)
					{
						string str_rank2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
						m_rank.label.gameObject.SetActive(true);
						m_rank.label.text = str_rank2.Replace("[VALUE]", rank_a.ToString());
						m_rank.icon.gameObject.SetActive (false);
					}
					else
					{
						m_rank.icon.gameObject.SetActive (true);
						m_rank.label.gameObject.SetActive(false);
						// 画像貼り付け
						if (rank_a == 2)
						{
							m_rank.icon.spriteName = RankName2;
						}
						else if (rank_a == 3)
						{
							m_rank.icon.spriteName = RankName3;
						}
						else if (rank_a == 4)
						{
							m_rank.icon.spriteName = RankName4;
						}
					}
				}
			}
			// グループランク
			else
			{
				m_rank.label.gameObject.SetActive(true);
				m_rank.label.text = str_rank_section.Replace("[VALUE_A]", rank_a.ToString()).Replace("[VALUE_B]", rank_b.ToString());
				m_rank.icon.gameObject.SetActive (false);
			}
		}
		// %ランク
		else
		{
			// %ランク用テキスト読み込み
			string str_percentile = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Percentile");
			m_rank.label.gameObject.SetActive(true);

			// With differing percentiles only percentile_b is shown.
			if (percentile_a == percentile_b)
			{
				m_rank.label.text = str_percentile.Replace("[VALUE]", percentile_a.ToString());
			}
			else
			{
				m_rank.label.text = str_percentile.Replace("[VALUE]", percentile_b.ToString());
			}
			m_rank.crown.SetActive(false);
			m_rank.icon.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Cash mode: same as points mode but shows the border value in the cash area.
	/// </summary>
	public void EvSetupCash(BCR.Network.Task.MbWeekRankingBorder in_border, string in_ptsName, string in_player_rank, int in_index, int in_count)
	{
		m_item.root.SetActive(false);
		m_cash.root.SetActive(true);
		m_pts.root.SetActive(false);
		m_ace.root.SetActive(false);
		m_cash.label.text = in_border.point.ToStringBCR();
		m_openSupportWindow = true;
		SetPercentile(in_border.percentile, in_player_rank, in_index, in_count);
	}

	/// <summary>
	/// Ace mode: shows the character icon and title only when their lookups return data, then the
	/// level, points and name. It stores the uid and enables the detail button.
	/// </summary>
	public void EvSetupAceAll(BCR.Network.Task.EventWarRanking _event, int _playerRank)
	{
		BCR_ParamMessageManager bpmm = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		m_item.root.SetActive(false);
		m_cash.root.SetActive(false);
		m_pts.root.SetActive(false);
		m_ace.root.SetActive(true);

		// ランキング領域 : エース
		BCR_List_Character cd = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_event.chara);
		BCR_List_Title td = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle(_event.title);
		if (cd != null)
		{
			m_ace.image.Request(cd.icon_atlas, cd.icon);
		}
		if (td != null)
		{
			m_ace.label_userTitle.text = bpmm.GetMessage(BCR_ParamMessageManager.Sheet.Title, td.name_key);
		}

		m_ace.label_lv.text = bpmm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv").Replace("[VALUE]", _event.lv.ToString());
		m_ace.label_evPts.text = _event.point.ToStringBCR();
		m_ace.label_userName.text = _event.name;
		m_uid = _event.uid;
		m_openSupportWindow = false;
		// Highlights the row whose rank equals the player's rank.
		m_frame.SetActive(_playerRank == _event.rank);

		// 通常ランク
		SetRank(_event.rank, _event.rank, _event.rank, _event.rank);
	}

	/// <summary>
	/// ボタン処理
	/// </summary>
	public void OnButtonOpenFriendWIndow()
	{
		// Taps are ignored while any network request is running, when this row is blocked, or when
		// the row is the current user.
		if(BCR_NetworkInterface.IsBusy())
		{
			return;
		}

		if(m_openSupportWindow)
		{
			// サポート情報表示は開いてる場合には表示しない
			return;
		}

		if(m_uid == BCR_UserData.Instance.GetUserId())
		{
			// 自分自身の場合には表示しない
			return;
		}

		// Set before the request so repeated taps cannot start a second request; the error
		// callback or closing the popup clears it.
		m_openSupportWindow = true;
		BCR_NetworkInterface.RequestUserDetail(m_uid, NetworkUserDetailComplete, NetworkUserDetailError);
	}

	private void NetworkUserDetailComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
		BCR.Network.Task.TaskUserDetail.HttpResponseParam param = (BCR.Network.Task.TaskUserDetail.HttpResponseParam)res;

		// The response is cast to the user-detail type, and the popup opens at this row's
		// position.
		BCR_PopupManager.Instance.OpenWindow0003(true, param.user, this.transform.position, OnCloseUserStatus);
	}
	private void NetworkUserDetailError(int _error)
	{
		m_openSupportWindow = false;
	}
	private void OnCloseUserStatus()
	{
		m_openSupportWindow = false;
		BCR_PopupManager.Instance.Close();
	}
}
