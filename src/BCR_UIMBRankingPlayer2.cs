/*
 * Renders one ranking row for the local player, switching between panels for item rewards, a point
 * total, a cash total and a full player card, plus a shared rank display made of a crown, a sprite
 * icon and a text label. Each public setup method turns on its own panel root and turns off the
 * others it handles, then drives the rank display from the rank value. Rank 1 shows the crown and
 * first sprite, ranks 2 to 4 show a sprite, rank 5 and above show rank text, and zero or below
 * falls back to a percentile band. SetupPoint and SetupCash go through SetupRank, which also
 * stores the text that GetPercentine returns.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

public class BCR_UIMBRankingPlayer2 : MonoBehaviour
{
    /// <summary>
    /// Parallel lists built by SetReward: list[k] is a representative reward and count[k] is its
    /// accumulated quantity, so both lists must always grow together.
    /// </summary>
    struct RewardCheck
    {
        public List<Reward> list;
        public List<int> count;
    }

    /// <summary>
    /// Rank display widgets. The label carries rank or percentile text for ranks that have no
    /// sprite, and label_outside is shown instead when the player is unranked.
    /// </summary>
    [Serializable] struct Rank
    {
        public OBMEREX_UILabel label; //外れた時の文字
        public GameObject label_outside;
        public UISprite icon;    //プレイヤーアイコン
        public GameObject crown; // 1位だけの冠
    }

    /// <summary>
    /// Reward grid with two slot lists that SetReward fills in step; a loadout reward takes up two
    /// grid positions.
    /// </summary>
    [Serializable] struct ItemGrid
    {
        public GameObject root;
        public List<BCR_UIPanelRankRewardItemButton> image_item;
        public List<BCR_UIPanelRankRewardItemButton> image_loadout;
    }

    [Serializable] struct Points
    {
        public GameObject root;
        public OBMEREX_UILabel label_pts;
        public OBMEREX_UILabel label_name;
    }

    [Serializable] struct Cash
    {
        public GameObject root;
        public OBMEREX_UILabel label;
    }

    /// <summary>
    /// Player card used only by EvSetupAceAll, holding the icon, title, name, level and event
    /// points.
    /// </summary>
    [Serializable] struct AceAll
    {
        public GameObject root;
        public OBMEREX_UILabel label_evPts;
        public OBMEREX_UILabel label_userTitle;
        public OBMEREX_UILabel label_userName;
        public BCR_UIRequestImage image;
        public OBMEREX_UILabel label_lv;

    }

    /// <summary>
    /// Sprite names set on m_rank.icon for ranks 1 to 4; ranks of 5 and above get text instead of a
    /// sprite.
    /// </summary>
    private const string RankName1 = "UIEffect_Rank1";
    private const string RankName2 = "UIEffect_Rank2";
    private const string RankName3 = "UIEffect_Rank3";
    private const string RankName4 = "UIEffect_Rank4";

    [SerializeField] private Rank m_rank;
    [SerializeField] private ItemGrid m_item;
    [SerializeField] private Points m_pts;
    [SerializeField] private Cash m_cash;
    [SerializeField] private AceAll m_ace;

    /// <summary>
    /// Rank or percentile text written by SetupRank and cleared by EvNoRank; SetupReward and the
    /// ranked path of EvSetupAceAll leave it untouched.
    /// </summary>
    private string m_percentine;

    public string GetPercentine()
    {
        return m_percentine;
    }

    /// <summary>
    /// 報酬プレイヤーの設定
    /// </summary>
    /// <param name="in_info"></param>
    public void SetupReward(MbWeekRankingInfo in_info)
    {
        // Fetched up front because the out-of-range branch fills this template with the range
        // value.
        string inPercentile = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Percentile");

        // NoRank also hides the item and point panels, so a null rank shows only the unranked
        // marker.
        if (in_info.my_rank == null)
        {
            NoRank();
            return;
        }

        // 報酬プレイヤーはポイントはいらない
        m_pts.root.SetActive(false);

        // アイテム報酬
        SetReward(in_info.my_rank.rewards);

        int inRank = in_info.my_rank.rank;

        // Rank 1 gets the crown plus the first sprite, ranks 2 to 4 get a sprite only, and rank 5
        // or more gets WeeklyRank2 text. For example, rank 7 puts 7 into [VALUE] and hides the
        // icon.
        if (inRank > 0)
        {
            // 1位なら
            if (inRank == 1)
            {
                m_rank.crown.SetActive(true);
                m_rank.icon.gameObject.SetActive(true);
                m_rank.icon.spriteName = RankName1;
                m_rank.label.gameObject.SetActive(false);
            }
            else
            {
                m_rank.crown.SetActive(false);


                if (inRank >= 5)
                {
                    var inChange = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
                    m_rank.label.gameObject.SetActive(true);
                    m_rank.label.text = inChange.Replace("[VALUE]", inRank.ToString());
                    m_rank.icon.gameObject.SetActive(false);
                }
                else
                {
                    m_rank.icon.gameObject.SetActive(true);
                    m_rank.label.gameObject.SetActive(false);

                    if (inRank == 2)
                    {
                        m_rank.icon.spriteName = RankName2;
                    }
                    else if (inRank == 3)
                    {
                        m_rank.icon.spriteName = RankName3;
                    }
                    else if (inRank == 4)
                    {
                        m_rank.icon.spriteName = RankName4;
                    }
                }

            }
        }
        else
        {
            // 圏外
            if (in_info.my_rank.range > 0)
            {
                // A rank of 0 or below with a positive range shows the percentile template; if
                // range is also 0 or less, no rank widget is changed here.
                m_rank.label.gameObject.SetActive(true);
                m_rank.label.text = inPercentile.Replace("[VALUE]", in_info.my_rank.range.ToString());
                m_rank.icon.gameObject.SetActive(false);
                m_rank.crown.SetActive(false);
                m_rank.icon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// アイテムまとめてくん
    /// </summary>
    /// <param name="_list"></param>
    void SetReward(List<Reward> _list)
    {
        //スロット番号と
        int image_itemSlot = 0;
        // Running grid positions for the normal and loadout slot lists. They advance in step, so a
        // reward sits at the same position in both lists.
        int image_lordSlot = 0;
        //listの中に存在するかを保存するリスト
        List<Reward> list_data = new List<Reward>();
        //数を足していくリスト
        RewardCheck b;
        b.list = new List<Reward>();
        b.count = new List<int>();

        //報酬リストを代入
        list_data = _list;

        //リスト被りチェック
        for (int i = 0; i < list_data.Count; ++i)
        {
            //被りチェック
            if (b.list.Exists(c => c.type == list_data[i].type))
            {
                // Types 1 and 2 are merged by type alone and their values summed. Every other type
                // is merged only when both type and value match, and its count records how many
                // times it occurred. For example, (1,100),(1,50),(5,7),(5,7),(3,9) becomes (1,100)
                // with 150, (5,7) with 2 and (3,9) with 1.
                if (list_data[i].type == 1 || list_data[i].type == 2)
                {
                    // FindIndex returns the first entry of this type, which for types 1 and 2 is
                    // the only one, since later entries are merged into it.
                    var index = b.list.FindIndex(c => c.type == list_data[i].type);
                    b.count[index] += list_data[i].value;
                }
                else
                {
                    if (b.list.Exists(c => c.type == list_data[i].type && c.value == list_data[i].value))
                    {
                        var index = b.list.FindIndex(c => c.type == list_data[i].type && c.value == list_data[i].value);
                        b.count[index] += 1;
                    }
                    else
                    {
                        // Same type but a new value starts its own entry with a count of 1.
                        b.count.Add(1);
                        b.list.Add(list_data[i]);
                    }
                }
            }
            else
            {
                if (list_data[i].type == 1 || list_data[i].type == 2)
                {
                    // For types 1 and 2 the count starts at the reward's value rather than 1, so
                    // the grid shows the total amount.
                    b.count.Add(list_data[i].value);
                }
                else
                {
                    b.count.Add(1);
                }

                // The stored reward keeps the value of its first occurrence; for types 1 and 2 the
                // running total lives in count instead.
                b.list.Add(list_data[i]);
            }
        }

        //画像を表示させていく
        m_item.root.SetActive(true);
        // Every slot is hidden first, so slots filled by an earlier call do not stay visible.
        for (int j = 0; j < m_item.image_item.Count; ++j)
        {
            m_item.image_item[j].gameObject.SetActive(false);
        }
        for (int j = 0; j < m_item.image_loadout.Count; ++j)
        {
            m_item.image_loadout[j].gameObject.SetActive(false);
        }

        // Slots are filled in merge order, and each slot's Setup receives the type, the merged
        // count and the reward's own value.
        for (int i = 0; i < b.list.Count; ++i)
        {
            // Type 5 goes to the loadout list and advances both positions by 2, while other types
            // go to the normal list and advance both by 1. With 4 slots in each list and types 3,
            // 5, 3, the result is normal slot 0, loadout slot 1, then normal slot 3.
            if (b.list[i].type == 5)
            {
                //ローンアウトだったら2つ入る
                if (image_lordSlot < m_item.image_loadout.Count)
                {
                    m_item.image_loadout[image_lordSlot].gameObject.SetActive(true);
                    m_item.image_loadout[image_lordSlot].Setup(b.list[i].type, b.count[i], b.list[i].value);
                }
                image_itemSlot += 2;
                image_lordSlot += 2;
            }
            else
            {
                //ノーマルスロットが余っている場合
                if (image_itemSlot < m_item.image_item.Count)
                {
                    m_item.image_item[image_itemSlot].gameObject.SetActive(true);
                    m_item.image_item[image_itemSlot].Setup(b.list[i].type, b.count[i], b.list[i].value);
                }
                ++image_itemSlot;
                ++image_lordSlot;
            }

            //配列添字のはみ出し対応
            if (image_lordSlot >= m_item.image_loadout.Count)
            {
                // Once a position passes the end, it is held at the last slot, so any further
                // reward of that kind is written into that last slot.
                image_lordSlot = m_item.image_loadout.Count - 1;
            }
            if (image_itemSlot >= m_item.image_item.Count)
            {
                image_itemSlot = m_item.image_item.Count - 1;
            }

        }
    }

    /// <summary>
    /// ポイントプレイヤーのセットアップ
    /// </summary>
    /// <param name="in_info"></param>
    public void SetupPoint(MbWeekRankingInfo in_info, string _ptsName)
    {
        //盤面使用だから
        m_item.root.SetActive(false);
        // The item, cash and card panels are hidden so only the point panel shows. _ptsName labels
        // the total, and my_point is written even when the player has no rank.
        m_cash.root.SetActive(false);
        m_ace.root.SetActive(false);

        //ポイントはこちら
        m_pts.root.SetActive(true);
        m_pts.label_name.text = _ptsName;
        m_pts.label_pts.text = in_info.my_point.ToStringBCR();

        // A null rank goes to EvNoRank, which also clears the stored percentile text; otherwise
        // SetupRank sets both the rank widgets and that text.
        if (in_info.my_rank == null)
        {
            EvNoRank();
            return;
        }
        else
        {
            SetupRank(in_info);
        }
    }

    /// <summary>
    /// Same flow as SetupPoint, but my_point is written into the cash panel and _ptsName is not
    /// used.
    /// </summary>
    public void SetupCash(MbWeekRankingInfo in_info, string _ptsName)
    {
        //盤面使用だから
        m_item.root.SetActive(false);
        m_pts.root.SetActive(false);
        m_ace.root.SetActive(false);

        //ポイントはこちら
        m_cash.root.SetActive(true);
        m_cash.label.text = in_info.my_point.ToStringBCR();

        if (in_info.my_rank == null)
        {
            EvNoRank();
            return;
        }
        else
        {
            SetupRank(in_info);
        }
    }


    /// <summary>
    /// エースオールスのセットアップ
    /// </summary>
    /// <param name="_event"></param>
    public void EvSetupAceAll(EventWarRanking _event)
    {
        // Fills the card from an EventWarRanking entry instead of MbWeekRankingInfo; here rank 0
        // counts as unranked, and there is no percentile branch.
        var param = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

        m_item.root.SetActive(false);
        m_cash.root.SetActive(false);
        m_pts.root.SetActive(false);
        m_ace.root.SetActive(true);

        // The character and title are looked up by id; a null result leaves the icon or title
        // label as it was from earlier use.
        var cPlayerInfo = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_event.chara);
        var pTitile = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle(_event.title);

        if (cPlayerInfo != null)
        {
            m_ace.image.Request(cPlayerInfo.icon_atlas, cPlayerInfo.icon);
        }
        if (pTitile != null)
        {
            m_ace.label_userTitle.text = param.GetMessage(BCR_ParamMessageManager.Sheet.Title, pTitile.name_key);
        }

        m_ace.label_lv.text = param.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv").Replace("[VALUE]", _event.lv.ToString());
        m_ace.label_evPts.text = _event.point.ToStringBCR();
        m_ace.label_userName.text = _event.name;

        //ランキング表示検索
        if (_event.rank == 0)
        {
            EvNoRank();
        }
        else
        {
            // Hides the unranked marker first; a negative rank then skips every branch below and
            // leaves the other widgets as they were.
            m_rank.label_outside.SetActive(false);
            int inRank = _event.rank;

            // Same rank-to-widget mapping as SetupReward, but m_percentine is not updated here.
            if (inRank > 0)
            {
                // 1位なら
                if (inRank == 1)
                {
                    m_rank.crown.SetActive(true);
                    m_rank.icon.gameObject.SetActive(true);
                    m_rank.icon.spriteName = RankName1;
                    m_rank.label.gameObject.SetActive(false);
                }
                else
                {
                    m_rank.crown.SetActive(false);


                    if (inRank >= 5)
                    {
                        var inChange = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
                        m_rank.label.gameObject.SetActive(true);
                        m_rank.label.text = inChange.Replace("[VALUE]", inRank.ToString());
                        m_rank.icon.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_rank.icon.gameObject.SetActive(true);
                        m_rank.label.gameObject.SetActive(false);

                        if (inRank == 2)
                        {
                            m_rank.icon.spriteName = RankName2;
                        }
                        else if (inRank == 3)
                        {
                            m_rank.icon.spriteName = RankName3;
                        }
                        else if (inRank == 4)
                        {
                            m_rank.icon.spriteName = RankName4;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// ランキングのセットアップ
    /// </summary>
    /// <param name="in_info"></param>
    void SetupRank(MbWeekRankingInfo in_info)
    {
        // Reached only with a non-null my_rank, because both callers check for null first.
        string inPercentile = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Percentile");
        // 順位
        int inRank = in_info.my_rank.rank;
        string outTxt = string.Empty;

        // label_outside is hidden up front because an earlier EvNoRank may have shown it.
        m_rank.label_outside.SetActive(false);
        if (inRank > 0)
        {
            // 1位なら
            if (inRank == 1)
            {
                m_rank.crown.SetActive(true);
                m_rank.icon.gameObject.SetActive(true);
                m_rank.icon.spriteName = RankName1;
                m_rank.label.gameObject.SetActive(false);
            }
            else
            {
                m_rank.crown.SetActive(false);


                if (inRank >= 5)
                {
                    var inChange = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2");
                    m_rank.label.gameObject.SetActive(true);
                    m_rank.label.text = inChange.Replace("[VALUE]", inRank.ToString());
                    m_rank.icon.gameObject.SetActive(false);
                }
                else
                {
                    m_rank.icon.gameObject.SetActive(true);
                    m_rank.label.gameObject.SetActive(false);

                    if (inRank == 2)
                    {
                        m_rank.icon.spriteName = RankName2;
                    }
                    else if (inRank == 3)
                    {
                        m_rank.icon.spriteName = RankName3;
                    }
                    else if (inRank == 4)
                    {
                        m_rank.icon.spriteName = RankName4;
                    }
                }

            }

            // The stored text uses the WeeklyRank2 template for every positive rank, even ranks 1
            // to 4 whose label is hidden. It is formatted with ToStringBCR, while the visible
            // label uses ToString.
            outTxt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_WeeklyRank2").Replace("[VALUE]", in_info.my_rank.rank.ToStringBCR());
        }
        else
        {
            // 圏外
            if (in_info.my_rank.range > 0)
            {
                m_rank.label.gameObject.SetActive(true);
                m_rank.label.text = inPercentile.Replace("[VALUE]", in_info.my_rank.range.ToString());
                m_rank.icon.gameObject.SetActive(false);
                m_rank.crown.SetActive(false);
                m_rank.icon.gameObject.SetActive(false);

                // If rank is 0 or less and range is also 0 or less, outTxt stays empty and the
                // widgets are not changed.
                outTxt = inPercentile.Replace("[VALUE]", in_info.my_rank.range.ToStringBCR());
            }
        }

        m_percentine = outTxt;
    }

    /// <summary>
    /// ランキング圏外用
    /// </summary>
    void NoRank()
    {
        // Used only by SetupReward. Besides showing the marker, it hides the item and point panels
        // but leaves m_percentine alone.
        m_rank.label_outside.SetActive(true);
        m_rank.crown.SetActive(false);
        m_rank.icon.gameObject.SetActive(false);
        m_rank.label.text = string.Empty;
        m_item.root.SetActive(false);
        m_pts.root.SetActive(false);
    }

    void EvNoRank()
    {
        // Used by the point, cash and card paths. Unlike NoRank, it keeps the panels as the caller
        // set them and clears the stored percentile text.
        m_rank.label_outside.SetActive(true);
        m_rank.crown.SetActive(false);
        m_rank.icon.gameObject.SetActive(false);
        m_rank.label.text = string.Empty;
        m_percentine = string.Empty;
    }
}
