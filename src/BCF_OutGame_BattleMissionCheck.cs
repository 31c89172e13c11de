/*
 * Fills in the battle mission check screen when the battle flow enters its Check scene, with
 * separate paths for single and multi battles. Begin reads the battle parameters, writes the
 * stage, mission and sub-goal labels, and chooses which widgets to show. For single battles it
 * also builds three item slots and works out the next star reward. That reward comes either from a
 * network request, whose completion callback caches the reward list per battle id in m_saveReward,
 * or from that cache. Both routes end in CheckRewadType, which requests the icon and tells the
 * battle flow to start its wait animation. Initialize must hand over the mission button before
 * Begin runs, since Begin and the button handlers read the battle from it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class BCF_OutGame_BattleMissionCheck : BCF_OutGame_BattleBase
{
	[SerializeField]
	private MissionInfo m_missionInfo;

	[SerializeField]
	private ItemInfo m_itemInfo;

	[SerializeField]
	private SubGoalInfo m_subGoalInfo;

    [SerializeField]
    private BCR_UIRequestImage m_stageImage;

	[SerializeField]
	private BCR_UIRequestImage m_rewardImage;

    /// <summary>
    /// Number of item slots. MarshalingItems always builds exactly this many entries, so the
    /// itemButtons and sale lists need at least this many elements.
    /// </summary>
    public const int MaxItem = 3;
    /// <summary>
    /// Atlas used for reward types 1, 2, 3 and 6 in CheckRewadType; armour and loadout rewards name
    /// their own atlas.
    /// </summary>
    private const string ItemAtlas = "BCR_UIImg_Item01_Atlas";

    /// <summary>
    /// Source of the selected battle for Begin, the reward cache lookups and both button handlers;
    /// it stays null until Initialize(_button) runs.
    /// </summary>
    private BCR_UIPanelMissionButton m_button;
    private List<BCR_UserData_Item> m_itemList;
	private BCF_OutGame_Battle.EventInfo m_eventInfo;
    /// <summary>
    /// Index into the star reward list of the reward to show next. Begin sets it before the lookup,
    /// and the network callback reads it only when the response arrives.
    /// </summary>
    private int m_rewardIndex;
    /// <summary>
    /// Reward lists already fetched, one entry per battle id, kept across Begin calls so reopening
    /// the same battle skips the request.
    /// </summary>
    private List<RewardInfo> m_saveReward = new List<RewardInfo>();

	[Serializable]
	private class MissionInfo
	{
		public OBMEREX_UILabel stageNum;

		public OBMEREX_UILabel missionName;

		public OBMEREX_UILabel missionOutline;

        public OBMEREX_UILabel subMissionName;
	}

	[Serializable]
	private struct SubGoalInfo
	{
		public OBMEREX_UILabel subGoal;

        public OBMEREX_UILabel subWithNum;

        public OBMEREX_UILabel num;

        public GameObject iconAllClear;

		public GameObject demoReward;
 	}

	[Serializable]
	private struct ItemInfo
	{
		public GameObject root;

        public GameObject labeblMB;

        public OBMEREX_UILabel label;

        public List<BCR_UIPanelItemButton> itemButtons;

        public List<GameObject> sale;
    }

	public override BCF_OutGame_Battle.BattleSceneType GetSceneType()
	{
		return BCF_OutGame_Battle.BattleSceneType.Check;
	}

	/// <summary>
	/// Stores the mission button; call this before Begin.
	/// </summary>
	public void Initialize(BCR_UIPanelMissionButton _button)
	{
		m_button = _button;
	}

	public void Initialize()
	{
	}

	/// <summary>
	/// Single battles return early after their own setup, so the code after the if block handles
	/// only multi battles. SetWaitAnimationStartNextFrame is called directly for a fully cleared
	/// single battle or any multi battle, and otherwise from the reward lookup or its error
	/// callback.
	/// </summary>
	public override void Begin(BCF_OutGame_Battle _battle)
	{
		m_battle = _battle;

		BCR_ParamMessageManager instance = BCR_ParamMessageManager.Instance;
        
        //シングルバトル時.
		if (!m_battle.IsMulti())
		{
			BCR_List_BattleSingle singleBattle = BCR_ParamManager.Instance.GetSingleBattle(m_button.GetBattle().id);
			string message = instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, singleBattle.name_key);
			string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_Dificulity", new string[0]);
			// The difficulty text's [VALUE] placeholder is replaced by the difficulty number, and
			// the result is appended to the stage name.
			message2 = message2.Replace("[VALUE]", singleBattle.difficult.ToString());
			m_missionInfo.stageNum.text = message + message2;
			m_missionInfo.missionName.text = instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, singleBattle.mission_key);
			// Fills the timeout and kill count into the mission text placeholders.
			m_missionInfo.missionName.text = m_missionInfo.missionName.text.Replace("[TIMEOUT]", singleBattle.timeout.ToStringBCR()).Replace("[KILLVALUE]", singleBattle.killvalue.ToStringBCR());
			m_missionInfo.missionOutline.text = instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, singleBattle.detail_key);
            BCF_OutGame_Battle.SetSubMissionLabel(m_missionInfo.subMissionName,BCR_UserData.Instance.Character(),singleBattle.need_power_min,singleBattle.need_power_max);
            // Single battles show the three item slots; the multi path hides them with
            // SetupItemActive(false).
            m_itemList = MarshalingItems(singleBattle.id_item);
            SetupItemActive(true);
            SetupMarshaingItems();


			string text = string.Empty;
			string text2 = string.Empty;
			bool flag = false;
			bool flag2 = false;
			// Compares the stars earned with the reward_time steps. With steps {3, 6, 9}: 9 stars
			// means complete; 4 stars lies between 3 and 6, so the label shows 2 more and reward
			// index 1 is next; 1 star is below the first step, so reward index 0 is next.
			int star = m_button.GetBattle().star;
			if (star >= singleBattle.reward_time[0])
			{
                if (star >= singleBattle.reward_time[singleBattle.reward_time.Length - 1])
                {
                    text = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_Complete", new string[0]);
                    m_subGoalInfo.num.gameObject.SetActive(false);
                    flag = true;
					// With every step reached there is no reward to fetch, so the wait animation
					// starts here and the reward image is hidden further down.
					m_battle.SetWaitAnimationStartNextFrame();
				}
                else
                {
                    for (int i = 0; i < singleBattle.reward_time.Length - 1; i++)
                    {
                        if (star >= singleBattle.reward_time[i] && star < singleBattle.reward_time[i + 1])
                        {
                            text = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_Next", new string[0]);
                            // Stars still needed to reach the next step.
                            text2 = (singleBattle.reward_time[i + 1] - star).ToString();
                            text2 = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_NextNum", new string[0]).Replace("[VALUE]", text2);
                            flag2 = true;
                            m_subGoalInfo.num.gameObject.SetActive(true);
                            m_rewardIndex = i + 1;
                            // Asks the server only when this battle has no cached entry; otherwise
                            // the cached list is read at once.
                            if (!m_saveReward.Exists((RewardInfo c) => c.saveID == m_button.GetBattle().id))
                            {
                                SetReward(m_button.GetBattle().id);
                            }
                            else
                            {
                                SetRewadNoNetwork();
                            }
                            // Only the first matching step is used.
                            break;
                        }
                    }
                }
			}
			else
			{
                m_subGoalInfo.num.gameObject.SetActive(false);
				text = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_First", new string[0]);
                // Below the first reward step the first reward, index 0, is the next target.
                m_rewardIndex = 0;
                if (!m_saveReward.Exists((RewardInfo c) => c.saveID == m_button.GetBattle().id))
                {
                    SetReward(m_button.GetBattle().id);
                }
                else
                {
                    SetRewadNoNetwork();
                }
			}
			// flag marks all steps cleared and flag2 a next step with a remaining count. Both
			// labels get the same text, but only one is visible, depending on flag2.
			m_subGoalInfo.iconAllClear.SetActive(flag);
			m_subGoalInfo.subGoal.gameObject.SetActive(!flag2);
			m_subGoalInfo.subGoal.text = text;
            m_subGoalInfo.subWithNum.gameObject.SetActive(flag2);
            m_subGoalInfo.subWithNum.text = text;
			m_subGoalInfo.num.text = text2;
			// The demo reward placeholder is shown only on the multi path.
			m_subGoalInfo.demoReward.SetActive(false);
			m_rewardImage.gameObject.SetActive(!flag);

            m_stageImage.Request(singleBattle.atlas, singleBattle.icon);

			return;
		}
		// From here the battle is a multi battle, with no star count and no item slots.
		m_subGoalInfo.num.gameObject.SetActive(false);
		BCR.Network.Task.Battle selectBattle = m_battle.GetSelectBattle();
		BCF_OutGame_Battle.BattleInfoMB battleInfoMB = default(BCF_OutGame_Battle.BattleInfoMB);
		// The return value of the lookup is not checked here.
		m_battle.GetMBSelect(selectBattle.id, out battleInfoMB);
		string message3 = instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, battleInfoMB.param.title_key);
		string message4 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_Dificulity", new string[0]);
		message4 = message4.Replace("[VALUE]", battleInfoMB.param.difficult.ToString());
		m_missionInfo.stageNum.text = message3 + message4;
		string message5 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, battleInfoMB.param.mission_key);
		m_missionInfo.missionName.text = message5.Replace("[TIMEOUT]", battleInfoMB.param.timeout.ToString()).Replace("[KILLVALUE]", battleInfoMB.param.killvalue.ToString());
		m_missionInfo.missionOutline.text = instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, battleInfoMB.param.help_key);
        BCF_OutGame_Battle.SetSubMissionLabel(m_missionInfo.subMissionName, BCR_UserData.Instance.Character(), battleInfoMB.param.need_power_min, battleInfoMB.param.need_power_max);
        SetupItemActive(false);

		BCR_List_BattleMulti multiBattle = BCR_ParamManager.Instance.GetMultiBattle(battleInfoMB.param.id);

		m_rewardImage.Request(multiBattle.reward_atlas, multiBattle.reward_assets);

        m_subGoalInfo.subGoal.gameObject.SetActive(true);
        // An odd_flag of zero selects the not-ranked sub-goal message.
        if (multiBattle.odd_flag == 0)
        {
            m_subGoalInfo.subGoal.text = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_MB_NotRank");
        }
        else
        {
            m_subGoalInfo.subGoal.text = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_SubGoal_MB", new string[0]);

        }
        m_subGoalInfo.subWithNum.gameObject.SetActive(false);
		m_subGoalInfo.iconAllClear.SetActive(false);
		m_eventInfo = m_battle.GetMBEventInfo();
		// The reward image shows only when the event detail has ranking info; with no detail or no
		// ranking info, the demo reward placeholder takes its place.
		if (m_eventInfo.detail != null)
		{
			if (m_eventInfo.detail.ranking_info != null)
			{
				m_rewardImage.gameObject.SetActive(true);
				m_subGoalInfo.demoReward.SetActive(false);
			}
            else
            {
				m_rewardImage.gameObject.SetActive(false);
				m_subGoalInfo.demoReward.SetActive(true);
			}
		}
        else
        {
			m_rewardImage.gameObject.SetActive(false);
			m_subGoalInfo.demoReward.SetActive(true);
		}

		m_stageImage.Request(battleInfoMB.stage.atlas, battleInfoMB.stage.icon);

		m_battle.SetWaitAnimationStartNextFrame();
	}


    //報酬用関数--------------------------------------------------------------------
    private struct RewardInfo
    {
        public List<BCR.Network.Task.Reward> saveReward;
        public int saveID;
    }

    void SetReward(int _id)
    {
        BCR_NetworkInterface.RequestSBStarRewardInfo(_id, NetworkSingleRewardComplete, NetworkSingleRewardError);
    }

    private void NetworkSingleRewardComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
    {
        // Uses m_rewardIndex and the button's battle id as they stand when the response arrives,
        // caches the whole list under that id, then resolves the icon for the chosen reward.
        var res = (BCR.Network.Task.TaskSingleBattleStarRewardInfo.HttpResponseParam)_res;

        int rewardType = res.rewards[m_rewardIndex].type;
        int rewardValue = res.rewards[m_rewardIndex].value;

        RewardInfo reward;
        reward = new RewardInfo();
        reward.saveReward = res.rewards;
        reward.saveID = m_button.GetBattle().id;
        m_saveReward.Add(reward);

        CheckRewadType(rewardType, rewardValue);
    }

    /// <summary>
    /// On failure no reward icon is requested, but the wait animation still starts so the screen
    /// does not stall.
    /// </summary>
    private void NetworkSingleRewardError(int _error)
    {
        Debug.LogError("シングルエラー");
        m_battle.SetWaitAnimationStartNextFrame();
    }

    /// <summary>
    /// Reads the same reward entry from the cache without a request. It relies on Begin having
    /// already found an entry for this battle id.
    /// </summary>
    void SetRewadNoNetwork()
    {
        int saveIndex = m_saveReward.FindIndex((RewardInfo c) => c.saveID == m_button.GetBattle().id);
        int rewardType = m_saveReward[saveIndex].saveReward[m_rewardIndex].type;
        int rewardValue = m_saveReward[saveIndex].saveReward[m_rewardIndex].value;
        CheckRewadType(rewardType,rewardValue);
    }

    /// <summary>
    /// Maps a reward type code to an icon name and atlas. Types 1 and 2 use fixed item icons; 3, 4,
    /// 5 and 6 look up a title, armour, loadout or shop item by value. Any other type leaves both
    /// names at their initial values, and the method always ends by starting the wait animation.
    /// </summary>
    void CheckRewadType(int type, int value)
    {
        string item = string.Empty;
        string atlas = string.Empty;
        switch (type)
        {
            case 1:
                {
                    item = "UIImg_Item1";
                    atlas = ItemAtlas;
                    break;
                }
            case 2:
                {
                    item = "UIImg_Item2";
                    atlas = ItemAtlas;
                    break;
                }
            case 3:
                {
                    BCR_List_Title title = BCR_ParamManager.Instance.GetTitle(value);
                    item = title.icon;
                    atlas = ItemAtlas;
                    break;
                }
            case 4:
                {
                    BCR_List_Armour armour = BCR_ParamManager.Instance.GetArmour(value);
                    item = armour.icon;
                    atlas = armour.icon_atlas;
                    break;
                }
            case 5:
                {
                    BCR_List_Loadout loadout = BCR_ParamManager.Instance.GetLoadout(value);
                    item = loadout.asset_icon;
                    atlas = loadout.asset_icon_atlas;
                    break;
                }
            case 6:
                {

                    BCR_List_Item shopitem = BCR_ParamManager.Instance.GetItem(value);
                    item = shopitem.icon;
                    atlas = ItemAtlas;
                    break;
                }
        }


        m_rewardImage.Request(atlas, item);

        m_battle.SetWaitAnimationStartNextFrame();

    }
    //---------------------------------------------------------------



	public override void Update()
	{
	}

	public override void End()
	{
	}

	/// <summary>
	/// This scene has nothing to load, so it always reports ready.
	/// </summary>
	public override bool IsLoadComplete()
	{
		return true;
	}

	public override bool Back()
	{
		// Returns to the battle scene with the back animation, keeping the outgame scene cached;
		// returning true marks the back press as handled.
		m_battle.BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
		return true;
	}

	public override void Tutorial(bool _isTutorial)
	{
		// A tutorial window opens only when the flag is true, pointed at the OK button.
		if (_isTutorial)
		{
			BCR_TutorialWindowManager.Instance.WindowStart(BCR_TutorialWindowData.TutorialWindowID.BATTLE_MISSION_CHECK,m_battle.GetOkButton());
		}
	}

	public void OnButtonMission()
	{
		// Taps are ignored while a network request is in progress.
		if (BCR_NetworkInterface.IsBusy())
		{
			return;
		}
		BCR.Network.Task.Battle battle = m_button.GetBattle();
        m_battle.SetBattle(battle);
        // The battle is set before the tutorial lock is released and the support window opens.
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();
		m_battle.OpenUserSupportWindow();
    }

	public void OnButtonDetail()
	{
		if (BCR_NetworkInterface.IsBusy())
		{
			return;
		}
		if (!m_battle.IsMulti())
		{
			// Finds the single battle list entry whose id matches the button's battle.
			BCF_OutGame_Battle.BattleInfoSB battleInfoSB = m_battle.GetSBList().FirstOrDefault((BCF_OutGame_Battle.BattleInfoSB c) => c.battle.id == m_button.GetBattle().id);
			m_battle.OpenClearSBRewardWindow(battleInfoSB);
		}
        else
        {
			string value = string.Empty;
			BCR.Network.Task.Battle selectBattle = m_battle.GetSelectBattle();
			BCF_OutGame_Battle.BattleInfoMB battleInfoMB = default(BCF_OutGame_Battle.BattleInfoMB);
			// If no multi selection is found, value stays empty and the window still opens with
			// it.
			if (m_battle.GetMBSelect(selectBattle.id, out battleInfoMB))
            {
				value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, battleInfoMB.param.webview);
			}
			BCR_PopupManager.Instance.OpenWindow5007(value, null);
		}
	}

    /// <summary>
    /// Builds exactly MaxItem entries from the battle's item ids, padding with id 0 when fewer are
    /// given. Each entry is the player's own item when they hold one, else a new item with count 0.
    /// For example, ids {5} give slots for 5, 0 and 0. If the player item list is null, every slot
    /// is null.
    /// </summary>
    List<BCR_UserData_Item> MarshalingItems(int[] _items)
    {
        List<BCR_UserData_Item> result = new List<BCR_UserData_Item>();

        for (int i = 0; i < MaxItem; i++)
        {
            BCR.Network.Task.UserItem uItem = new BCR.Network.Task.UserItem();
            uItem.id = (_items.Length > i) ? _items[i] : 0;
            uItem.num = 0;

            BCR_UserData_Item item = new BCR_UserData_Item(uItem);
            if (BCR_UserData.Instance.GetItems() != null)
            {
                BCR_UserData_Item getItem = BCR_UserData.Instance.GetItems().FirstOrDefault(c => c.GetID() == uItem.id);
                if (getItem != null)
                {
                    item = getItem;
                }
                result.Add(item);
            }
            else
            {
                result.Add(null);
            }
        }
        return result;
    }

    void SetupMarshaingItems()
    {
        List<BCR_List_ShopItem> _shopItems = BCR_ParamManager.Instance.GetShopItem();

        for (int i = 0; i < m_itemList.Count; i++)
        {
            // Matches only shop entries selling a single unit (num not above 1) for the slot's
            // item id; null slots never match.
            BCR_List_ShopItem tmp = _shopItems.Find(c => m_itemList[i] != null && c.item_id == m_itemList[i].GetID() && !(c.num > 1));
            if (tmp != null)
            {
                // Any non-zero sale value shows the slot's sale marker.
                if (tmp.sale != 0)
                {
                    m_itemInfo.sale[i].SetActive(true);
                }
                else
                {
                    m_itemInfo.sale[i].SetActive(false);
                }
            }
            else
            {
                m_itemInfo.sale[i].SetActive(false);
            }

            // Setup runs for every slot, null ones included.
            m_itemInfo.itemButtons[i].Setup(m_itemList[i], m_battle.GetWindow3010Prefab());
        }
    }

    void SetupItemActive(bool _active)
    {
        // True shows the item slots and hides the multi label; false does the reverse.
        m_itemInfo.root.SetActive(_active);
        m_itemInfo.labeblMB.SetActive(!_active);
    }

}
