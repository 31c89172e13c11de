/*
 * Turns a Reward, identified by a type code and a value, into an icon atlas, an icon name and a
 * display text, using parameter tables and message sheets. Subclasses call Setup and then read the
 * results through the getters. A static helper merges a list of rewards into one summary string
 * and counts its distinct entries. A protected helper formats a remaining time using the coarsest
 * unit that is not zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BCR.Network.Task;

public class BCR_UIReward : MonoBehaviour
{
    /// <summary>
    /// Codes match the type field of Reward. The two point types use negative codes, and
    /// GetStringRewardResult ignores them.
    /// </summary>
    public enum Type {
        None        = 0,
        Cash        = 1,    // 現金
        Gold        = 2,    // GOLD
        Title       = 3,    // 称号
        Armour      = 4,    // 装甲
        Loadout     = 5,    // ロードアウト
        Item        = 6,    // アイテム
        UnitedFrontPts = -100,
        EvPts = -101,
    }

    /// <summary>
    /// Default atlas and icon prefix, used by reward types that have no table entry with their own
    /// icon.
    /// </summary>
    private const string AtlasName = "BCR_UIImg_Item01_Atlas";
    private const string PrefixIconName = "UIImg_Item";

    private Reward              m_reward;       // 報酬情報
    private string              m_atlasName;    // アイコンアトラス名
    private string              m_iconName;     // アイコン名
    private string              m_rewardText;   // 報酬文言

    public Reward GetReward()   { return this.m_reward; }
    public string GetAtlasName(){ return this.m_atlasName; }
    public string GetIconName() { return this.m_iconName; }
    public string GetText()     { return this.m_rewardText; }
    
    /// <summary>
    /// A null reward only logs a warning and returns, leaving any earlier values in place.
    /// Otherwise all outputs are reset first, so an unmatched type such as None ends up with the
    /// default atlas and an empty icon and text.
    /// </summary>
    public virtual void Setup( Reward _reward ) {

        if (_reward == null)
        {
            Debug.LogWarning("result: reward is null");
            return;
        }

		this.m_reward = _reward;
		this.m_atlasName = AtlasName;
		this.m_iconName = string.Empty;
		this.m_rewardText = string.Empty;

		BCR_ParamMessageManager mm = BCR_ParamMessageManager.Instance;
        switch (m_reward.type)
        {
            case (int)BCR_UIReward.Type.Cash:
                string cashFormat = mm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_CashNum");
                this.m_rewardText = cashFormat.Replace( "[VALUE]", m_reward.value.ToStringBCR() );
				// The icon name is the prefix plus the numeric type code, e.g. Cash (1) gives
				// "UIImg_Item1"; Gold, Title and Loadout build theirs the same way.
				this.m_iconName = PrefixIconName + ((int)m_reward.type).ToString("0");
                // A negative cash value is wrapped between the warning tag and "[-]", so losses
                // are shown in the warning style.
                if (_reward.value < 0) {
                    this.m_rewardText = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_rewardText + "[-]";
                }
                break;
            case (int)BCR_UIReward.Type.Gold:
                string goldFormat = mm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_GoldNum2");
                this.m_rewardText = goldFormat.Replace( "[VALUE]", m_reward.value.ToStringBCR() );
				this.m_iconName = PrefixIconName + ((int)m_reward.type).ToString("0");
                break;
            case (int)BCR_UIReward.Type.Title:
                BCR_List_Title title = BCR_ParamManager.Instance.GetTitle( this.m_reward.value );
                // A missing title leaves the text empty but still sets the icon.
                if( title != null )
                {
                    string titleFormat = mm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_GetUserTitle" );
                    this.m_rewardText = titleFormat.Replace( "[VALUE]", mm.GetMessage( BCR_ParamMessageManager.Sheet.Title, title.name_key ));
                }
				this.m_iconName = PrefixIconName + ((int)m_reward.type).ToString("0");
                break;
            case (int)BCR_UIReward.Type.Armour:
                BCR_List_Armour armour = BCR_ParamManager.Instance.GetArmour( m_reward.value );
                // A missing armour entry keeps the default atlas and leaves the icon and text
                // empty.
                if( armour != null )
                {
                    this.m_atlasName = armour.icon_atlas;
                    this.m_iconName = armour.icon;
                    this.m_rewardText = mm.GetMessage( BCR_ParamMessageManager.Sheet.Armour, armour.key_name );
                }
                break;
            case (int)BCR_UIReward.Type.Loadout:
                BCR_List_Loadout loadout = BCR_ParamManager.Instance.GetLoadout( this.m_reward.value );
                if( loadout != null )
                {
                    this.m_rewardText = mm.GetMessage( BCR_ParamMessageManager.Sheet.Loadout, loadout.name_key );
                }
				this.m_iconName = PrefixIconName + ((int)m_reward.type).ToString("0");
                break;
            case (int)BCR_UIReward.Type.Item:
                BCR_List_Item item = BCR_ParamManager.Instance.GetItem( _reward.value );
                if( item != null )
                {
                    this.m_atlasName = item.icon_atlas;
                    this.m_iconName = item.icon;
                    // Item names come from the Skill sheet; for type 7, the loadout found by
                    // item.rank supplies the name that fills [VALUE] in that text.
                    this.m_rewardText = mm.GetMessage( BCR_ParamMessageManager.Sheet.Skill, item.key_name );
					
					// 漏洩対策したロードアウト用のテキストではロードアウト名を[VALUE]に設定する
					if( item.type == 7 ) 
					{
						BCR_List_Loadout loatoutListData = BCR_ParamManager.Instance.GetLoadout( item.rank );
						if( loatoutListData != null ) 
						{
							string nameKey = BCR_ParamMessageManager.Instance.GetMessage(
								BCR_ParamMessageManager.Sheet.Loadout,
								loatoutListData.name_key );
							
							this.m_rewardText = this.m_rewardText.Replace( "[VALUE]", nameKey );
						}
					}
				}
                break;
            case (int) BCR_UIReward.Type.UnitedFrontPts:
                {
                    // Both point types show the value followed directly by the same message, with
                    // no separator, and use the same fixed icon.
                    this.m_rewardText = m_reward.value.ToStringBCR() + BCR_ParamMessageManager.Instance.GetMessage(
                    BCR_ParamMessageManager.Sheet.UI,
                    "UI_Common_MBPt");
                    this.m_iconName = "UIImg_Item4";
                    break;
                }
            case (int)BCR_UIReward.Type.EvPts:
                {
                    this.m_rewardText = m_reward.value.ToStringBCR() + BCR_ParamMessageManager.Instance.GetMessage(
                    BCR_ParamMessageManager.Sheet.UI,
                    "UI_Common_MBPt");
                    this.m_iconName = "UIImg_Item4";
                    break;
                }
        }
    }

    // 表示用の残り時間を取得
    // _time
    // 制限時間（日単位）
    protected string GetPresentTime(int _time)
    {
        // Returns only the largest non-zero unit: 1 day and 5 hours shows just the days, and 3
        // hours and 20 minutes shows just the hours.
        BCR_UserData_Time.Time endTime = BCR_UserData.Instance.Time().GetEndTime(_time);
        // days
        if (endTime.days > 0)
        {
            string fmt = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_PresentTime3");
            return  fmt.Replace("[DD]", endTime.days.ToString());
        }
        // hours
        else if (endTime.hours > 0)
        {
            string fmt = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_PresentTime2");
            return  fmt.Replace("[hh]", endTime.hours.ToString());
        }

        string fmt0 = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_PresentTime1");
        // minutes
        if (endTime.minutes > 0)
        {
            return fmt0.Replace("[mm]", endTime.minutes.ToString());
        }

        // second
        return fmt0.Replace("[mm]", "0");
    }

    public override string ToString()
    {
        return base.ToString();
    }

    /// <summary>
    /// Gold and cash are summed into one total each, while the other types count how often each id
    /// appears. Point and unknown types are skipped. _rewardCount returns the number of summary
    /// lines planned.
    /// </summary>
    public static string GetStringRewardResult(List<Reward> _rewards, out int _rewardCount)
    {
        _rewardCount = 0;
        // Key 0 is seeded so that += works on the first gold or cash reward without an Add.
        var dict_Gold = new Dictionary<int, int> { { 0, 0 } };    //Key:AssetId Value=Gold
        var dict_Cash = new Dictionary<int, int> { { 0, 0 } };    //Key:AssetId Value=Cash
        var dict_Armour = new Dictionary<int, int>();    //Key:ArmourId Value=Count
        var dict_Loadout = new Dictionary<int, int>();   //Key:LoadoutId Value=Count
        var dict_Title = new Dictionary<int, int>();     //Key:TitleId Value=GetCount
        var dict_Item = new Dictionary<int, int>();      //Key:ItemId Value=Count

        foreach (var reward in _rewards)
        {
            //Gold
            if (reward.type == (int)Type.Gold)
            {
                dict_Gold[0] += reward.value;
                continue;
            }

            //Cash
            if (reward.type == (int)Type.Cash)
            {
                dict_Cash[0] += reward.value;
                continue;
            }
            
            //Armour
            if (reward.type == (int)Type.Armour)
            {
                // Each repeat of the same armour id raises its count, e.g. armour 3 twice gives
                // {3: 2}; the loadout, title and item branches work the same way.
                if (dict_Armour.Any((c) => { return c.Key == reward.value; }))
                {
                    dict_Armour[reward.value] += 1;
                }
                else
                {
                    dict_Armour.Add(reward.value, 1);
                }
                continue;
            }

            //Loadout
            if (reward.type == (int)Type.Loadout)
            {
                if (dict_Loadout.Any((c) => { return c.Key == reward.value; }))
                {
                    dict_Loadout[reward.value] += 1;
                }
                else
                {
                    dict_Loadout.Add(reward.value, 1);
                }
                continue;
            }

            //Title
            if (reward.type == (int)Type.Title)
            {
                if (dict_Title.Any((c) => { return c.Key == reward.value; }))
                {
                    dict_Title[reward.value] += 1;
                }
                else
                {
                    dict_Title.Add(reward.value, 1);
                }
                continue;
            }

            //Item
            if (reward.type == (int)Type.Item)
            {
                if (dict_Item.Any((c) => { return c.Key == reward.value; }))
                {
                    dict_Item[reward.value] += 1;
                }
                else
                {
                    dict_Item.Add(reward.value, 1);
                }
            }
        }

        //返却用の文字列
        if (dict_Gold[0] > 0)
        {
            _rewardCount += 1;
        }

        if (dict_Cash[0] > 0)
        {
            _rewardCount += 1;
        }

        _rewardCount += dict_Armour.Count;
        _rewardCount += dict_Loadout.Count;
        _rewardCount += dict_Title.Count;
        _rewardCount += dict_Item.Count;

        BCR_ParamMessageManager mm = BCR_ParamMessageManager.Instance;
        
        StringBuilder fmt = new StringBuilder();

        // Example: Gold 100, Gold 50 and Armour 3 twice give a gold total of 150 and armour {3:
        // 2}, so the count is 2 and each line gets a bullet and a trailing newline. With a count
        // of 1, the single text is used without either.
        bool single = (_rewardCount <= 1);

        // Lines are appended in a fixed order: gold, cash, armour, loadout, title, then item.
        if (dict_Gold[0] > 0)
        {
            string goldText = mm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1011_ItemName4");
            if (single)
            {
                goldText = goldText.Replace("[GOLD]", dict_Gold[0].ToStringBCR());
            }
            else
            {
                goldText = "・" + goldText.Replace("[GOLD]", dict_Gold[0].ToStringBCR()) + "\n";
            }
            fmt.Append(goldText);
        }

        if (dict_Cash[0] > 0)
        {

            string cashText = mm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1011_ItemName3");
            if (single)
            {
                cashText = cashText.Replace("[CASH]", dict_Cash[0].ToStringBCR());
            }
            else
            {
                cashText = "・" + cashText.Replace("[CASH]", dict_Cash[0].ToStringBCR()) + "\n";
            }
            fmt.Append(cashText);
        }

        if (dict_Armour.Count > 0)
        {
            foreach (var i in dict_Armour)
            {
                var armour = BCR_ParamManager.Instance.GetArmour(i.Key);
                if (armour == null)
                {
                    continue;
                }
                string armourName = mm.GetMessage(BCR_ParamMessageManager.Sheet.Armour, armour.key_name);

                string armourText = _GetStringPresentName(armourName, i.Value.ToString(), single);
                fmt.Append(armourText);
            }
        }

        if (dict_Loadout.Count > 0)
        {
            foreach (var i in dict_Loadout)
            {

                var loadout = BCR_ParamManager.Instance.GetLoadout(i.Key);
                if (loadout == null)
                {
                    continue;
                }
                string loadoutName = mm.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, loadout.name_key);
                
                string loadoutText = _GetStringPresentName(loadoutName, i.Value.ToString(), single);
                fmt.Append(loadoutText);
            }
        }

		if (dict_Title.Count > 0)
		{
			foreach (var i in dict_Title)
			{
				var title = BCR_ParamManager.Instance.GetTitle( i.Key );
				if (title == null)
				{
					continue;
				}
				string titleName = mm.GetMessage(BCR_ParamMessageManager.Sheet.Title, title.name_key);

				string titleText = _GetStringPresentName(titleName, i.Value.ToString(), single);
				fmt.Append(titleText);
			}
		}

		if (dict_Item.Count > 0)
		{
			foreach (var i in dict_Item)
			{
				var item = BCR_ParamManager.Instance.GetItem( i.Key );
				if (item == null)
				{
					continue;
				}
				string itemName = mm.GetMessage(BCR_ParamMessageManager.Sheet.Skill, item.key_name);

				string itemText = _GetStringPresentName(itemName, i.Value.ToString(), single);
				
				// 漏洩対策したロードアウト用のテキストではロードアウト名を[VALUE]に設定する
				if( item.type == 7 ) 
				{
					BCR_List_Loadout loatoutListData = BCR_ParamManager.Instance.GetLoadout( item.rank );
					if( loatoutListData != null ) 
					{
						string nameKey = BCR_ParamMessageManager.Instance.GetMessage(
							BCR_ParamMessageManager.Sheet.Loadout,
							loatoutListData.name_key );
						
						itemText = itemText.Replace( "[VALUE]", nameKey );
					}
				}
				
				fmt.Append(itemText);
			}
		}

        // Removes the newline that the last line of a multi-line summary leaves behind.
        return fmt.ToString().TrimEnd('\n');
    }

    /// <summary>
    /// Fills [VALUE1] with the name and [VALUE2] with the count. The multi-line form uses a second
    /// message and adds a newline, so each entry takes its own line.
    /// </summary>
    static string _GetStringPresentName(string _value1, string _value2, bool _single = false)
    {
        string fmt = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1011_ItemName1");
        if (_single == false)
        {
            fmt = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1011_ItemName2") + "\n";
        }

        return fmt.Replace("[VALUE1]", _value1).Replace("[VALUE2]", _value2);
    }
}
