/*
 * Drives the top panel of the customize screen, which shows either equipped armour or equipped
 * loadouts depending on the selection stored in the out-game database. Start and ReturnToTop read
 * that selection, set the caption of the button that leads out of the screen, and call
 * SetDataArmour or SetDataLoadout. These methods re-register the equipped items with user data and
 * redraw the slot buttons from the refreshed list. OnButtonWindow loads the gacha or shop scene
 * for the same selection and relies on m_game having been fetched in Start. TutorialChaeck starts
 * a chain of tutorial windows in which each window's close callback opens the next one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// BCR_UICustomizeTop.
/// </summary>
public class BCR_UICustomizeTop : MonoBehaviour
{
	/// <summary>
	/// Holds the armour slot buttons; SetDataArmour indexes them by the position in the
	/// equipped-armour list, so the list needs at least as many entries as that list or indexing
	/// throws.
	/// </summary>
	[Serializable]
	class GridArmour
	{
		public List<BCR_UIPanelArmourButton> slot = new List<BCR_UIPanelArmourButton>();
	}
    
	[SerializeField]
	private GridArmour m_armourData;
    
    /// <summary>
    /// Holds the loadout slot buttons and the label for the summed cost of the equipped loadouts,
    /// both filled by SetDataLoadout.
    /// </summary>
    [Serializable]
	class GridLoadout
	{
		public OBMEREX_UILabel total_cost;
		public List<BCR_UIPanelLoadoutButton> slot = new List<BCR_UIPanelLoadoutButton>();
	}

	[SerializeField]
	private GridLoadout m_loadoutData;
    
    /// <summary>
    /// Root object and count label for the loadout-development indicator; OnEnable shows it, and
    /// SetDataArmour hides it.
    /// </summary>
    [Serializable]
	class CanMakeLoadout
	{
		public GameObject root;
        public OBMEREX_UILabel num;
	}

    [SerializeField]
	private CanMakeLoadout m_makeLoadout;
	
    [SerializeField]
	private OBMEREX_UILabel m_buyGoTo;
    [SerializeField]
    private BCR_UIButton m_button;
    [SerializeField]
    private OBMEREX_UILabel m_exBuildLabel;
    /// <summary>
    /// Fetched in Start from the root of this object's hierarchy and used only by OnButtonWindow.
    /// </summary>
    private BCF_OutGame_Customize m_game;

    /// <summary>
    /// アクティブ時.
    /// </summary>
	void OnEnable()
	{
        BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        // Only the loadout selection has a case, so under the armour selection the indicator keeps
        // whatever state SetDataArmour last gave it. Unity calls this before Start on first
        // activation and again on each re-enable, so the count is refreshed every time the panel
        // reappears.
        switch(select)
        {
        case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
			{
                int num = BCF_OutGame_Utility.GetLoadoutDevelopmentNum();
                // The indicator is shown only for a positive count; for 0, the root is hidden and
                // the label still gets "0".
                m_makeLoadout.root.SetActive(num > 0);
                m_makeLoadout.num.text = num.ToString();
			}
			break;
		}
	}
    /// <summary>
    /// 初期化.
    /// </summary>
	void Start()
	{
		//取得
		m_game = this.gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
        BCR_ParamMessageManager prefab = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
        BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        // A selection other than the two handled cases leaves the caption and slots untouched.
        switch(select)
        {
        case BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR:
            {
                m_buyGoTo.text = prefab.GetMessage(sheet, "UI_Customize_GoGacha");
                int count = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCanEvolutionCount();
                // The count label is shown only when at least one armour can evolve; for example,
                // a count of 3 shows "3", and 0 hides the label.
                if(count > 0)
                {
                    m_exBuildLabel.gameObject.SetActive(true);
                    m_exBuildLabel.text = count.ToString();
                }
                else
                {
                    m_exBuildLabel.gameObject.SetActive(false);
                }
			    SetDataArmour();
            }
            break;
        case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
            {
                m_buyGoTo.text = prefab.GetMessage(sheet, "UI_Customize_GoShop");
			    SetDataLoadout();
            }
            break;
        }
	}
    /// <summary>
    /// トップに戻る.
    /// </summary>
    public void ReturnToTop()
	{
        BCR_ParamMessageManager prefab = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
        // Repeats Start's refresh and also writes the mode title into the status bar, so it is the
        // path to use when coming back to this view after it has already started.
        BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        switch(select)
		{
		case BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR:
			{
                int count = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCanEvolutionCount();
                if(count > 0)
                {
                    m_exBuildLabel.gameObject.SetActive(true);
                    m_exBuildLabel.text = count.ToString();
                }
                else
                {
                    m_exBuildLabel.gameObject.SetActive(false);
                }
                string mode = prefab.GetMessage(sheet, "UI_Common_Mode_Armour");
                BCF_OutGame_StatusBar.Instance.SetModeTitle(mode);
                m_buyGoTo.text = prefab.GetMessage(sheet, "UI_Customize_GoGacha");
				SetDataArmour();
			}
			break;
		case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
			{
                string mode = prefab.GetMessage(sheet, "UI_Common_Mode_Loadout");
			    BCF_OutGame_StatusBar.Instance.SetModeTitle(mode);
                m_buyGoTo.text = prefab.GetMessage(sheet, "UI_Customize_GoShop");
				SetDataLoadout();
			}
			break;
		}
	}
    /// <summary>
    /// 防具データをセットする.
    /// </summary>
	private void SetDataArmour()
	{
        // The equipped list may contain null holes for empty slots; only non-null entries
        // contribute an id, so ids can be shorter than the list.
        List<int> ids = new List<int>();
		List<BCR_UserData_Armour> armours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquipArmours();
		for(int i = 0; i < armours.Count; ++i)
		{
            if(armours[i] != null)
            {
                ids.Add(armours[i].GetDBID());
            }
		}
        // The equipped IDs and the full owned-armour list are passed to UpdateEquipArmours, and
        // the equipped list is read again afterwards, so the slots are drawn from the list as it
        // stands after that call, not from the snapshot taken above.
        armours = null;
		//装備中の防具IDを再登録
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().UpdateEquipArmours(ids,
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours());
		
        armours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquipArmours();
        
        // Each position either shows and sets up its slot button or hides it, so empty positions
        // never keep a stale button from an earlier refresh.
        for(int i = 0; i < armours.Count; ++i)
		{
            if(armours[i] != null)
            {
                    m_armourData.slot[i].gameObject.SetActive(true);
                    m_armourData.slot[i].Setup(i, armours[i], false, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID());
                    m_armourData.slot[i].SetupFrameLabel(i);
            }
            else
            {
                m_armourData.slot[i].gameObject.SetActive(false);
            }
		}
        // The loadout-development indicator belongs to the loadout view, so the armour view always
        // hides it here.
        m_makeLoadout.root.SetActive(false);
	}
    /// <summary>
    /// 武器データをセットする.
    /// </summary>
    private void SetDataLoadout()
	{
        List<int> ids = new List<int>();
        // Same two-pass pattern as SetDataArmour: collect the ids of non-null equipped loadouts,
        // re-register them against all owned loadouts, then read the list again.
        List<BCR_UserData_Loadout> loadouts = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadoutsOutGame();
        for(int i = 0; i < loadouts.Count; ++i)
		{
            //ソートスロット位置の装備武器を取得
            if(loadouts[i] != null)
            {
            	ids.Add(loadouts[i].GetID());
            }
		}
        loadouts = null;

        //装備中の武器IDを再登録
        OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().UpdateEquipLoadouts(ids,
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadouts());

        loadouts = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadoutsOutGame();
		// Unlike the armour view, a null position is skipped without hiding its slot button, so
		// that button keeps its previous state.
		for(int i = 0; i < loadouts.Count; ++i)
		{
            //装備武器がない場合はスキップ
            if(loadouts[i] != null)
            {
                //装備武器があるスロット位置
                //スロットID取得
                int slot_id = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetLoadoutID(i + 1);
                // The slot id is requested with i + 1, so list position 0 maps to slot 1 and
                // position 2 maps to slot 3.
                m_loadoutData.slot[i].Setup(i, loadouts[i], slot_id);
            }
		}
        // The total cost comes from user data after re-registration, so it reflects the refreshed
        // equipment.
        m_loadoutData.total_cost.text = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquipLoadoutCost().ToStringBCR();
	}
    /// <summary>
    /// ウィンドウ開く.
    /// </summary>
    public void OnButtonWindow()
	{
        BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        switch(select)
        {
        case BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR:
            {
                // Gacha move state is cleared and re-initialized before the current scene id is
                // stored in it as the move id, so no value from an earlier move is left behind.
                BCF_OutGame_Database.Instance.ClearGachaMove();
                BCF_OutGame_Database.Instance.InitializeGachaMove();
                BCF_OutGame_Database.Instance.GetGachaMove().SetMoveID(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId());
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA, 
                    BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
            }
            break;
        case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
            {
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.SHOP_LOADOUT, 
                    BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
            }
            break;
        }
        // Runs after either scene load and also for an unhandled selection; m_game must already be
        // set by Start, or this dereferences null.
        m_game.GetCustomizeRotation().SetDragOff();
	}
    /// <summary>
    /// チュートリアルチェック.
    /// </summary>
    public void TutorialChaeck()
    {
        BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
        switch(select)
		{
		case BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR:
			{
                // The tutorial id is saved right after the first window is requested, not when the
                // last window closes, so the check treats the tutorial as done from that point on.
                if(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(21) == false)
                {
                    this.TutorialArmourFirst();
                    //最後のIDを保存しておく.
                    OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(21);
                }
			}
			break;
		case BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT:
			{
				if(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(16) == false)
                {
                    this.TutorialLoadoutFirst();
                    //最後のIDを保存しておく.
                    OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(16);
                }
			}
			break;
		}
    }
    /// <summary>
    /// 防具チュートリアル.
    /// </summary>
    private void TutorialArmourFirst()
    {
        // Each tutorial method opens one window and passes the next method as its callback; the
        // armour chain runs first, get, change, build up, sell and end, in that order.
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_FIRST, this.TutorialArmourGet);
    }
    private void TutorialArmourGet()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_GET, this.TutorialArmourChange);
    }
    private void TutorialArmourChange()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_CHANGE, this.TutorialArmourBuild);
    }
    private void TutorialArmourBuild()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_BUILD_UP, this.TutorialArmourSell);
    }
    private void TutorialArmourSell()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_SELL, this.TutorialArmourEnd);
    }
    private void TutorialArmourEnd()
    {
        // The null callback ends the chain after the last window.
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.ARMOUR_END, null);
    }
    /// <summary>
    /// 武器チュートリアル.
    /// </summary>
    private void TutorialLoadoutFirst()
    {
        // The loadout chain follows the same pattern with five windows and no sell step, ending at
        // LOADOUT_END with a null callback.
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_FIRST, this.TutorialLoadoutGet);
    }
    private void TutorialLoadoutGet()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_GET, this.TutorialLoadoutChange);
    }
    private void TutorialLoadoutChange()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_CHANGE, this.TutorialLoadoutBuild);
    }
    private void TutorialLoadoutBuild()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_BUILD_UP, this.TutorialLoadoutEnd);
    }
    private void TutorialLoadoutEnd()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_END, null);
    }
}
