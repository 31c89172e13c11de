/*
 * Displays one rank reward as an icon and an amount label, and opens a matching detail popup when
 * pressed. Setup stores the reward type and id and formats the amount. SetImage and OnButton both
 * switch on the stored type, so Setup must run before either. Armour, loadout and item rewards
 * look up their icon in parameter tables by id, while title, cash and gold use fixed icons in the
 * item atlas.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIPanelRankRewardItemButton : MonoBehaviour
{
    private const string ItemAtlas = "BCR_UIImg_Item01_Atlas";

    [SerializeField]
    private BCR_UIRequestImage m_image;

    [SerializeField]
    private OBMEREX_UILabel m_label;

	[SerializeField]
	private GameObject m_prefabEquipInfo;

	[SerializeField]
	private GameObject m_prefabItemInfo;

    private int m_type;
    private int m_id;
    
    /// <summary>
    /// The formatted amount is kept so the cash and gold popups show the same text as the label.
    /// </summary>
    private string m_money;

    public void Setup(int _type, int _value, int _id)
    {
        var msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
        var sheet = BCR_ParamMessageManager.Sheet.UI;

        // Only cash and gold amounts use ToStringBCR; every other type is shown with plain int
        // formatting.
        if (_type == (int)BCR_Define_Task.REWARD_TYPE.CASH || _type == (int)BCR_Define_Task.REWARD_TYPE.GOLD)
        {
            m_money = _value.ToStringBCR();
        }
        else
        {
            m_money = _value.ToString();
        }

        m_type = _type;
        m_id = _id;

        // The "[VALUE]" placeholder in the message template is replaced by the formatted amount.
        m_label.text = msg.GetMessage(sheet, "UI_Window_3017_RewardNum")
                         .Replace("[VALUE]", m_money);

        SetImage();

    }

    private void SetImage()
    {
        // A type outside these six requests no image, and OnButton likewise opens nothing for it.
        switch (m_type)
        {
            case (int)BCR_Define_Task.REWARD_TYPE.ARMOUR: SetArmour(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.LOADOUT: SetLoadout(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.TITLE: SetTitle(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.ITEM: SetItem(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.CASH: SetCash(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.GOLD: SetGold(); break;
        }
    }

    private void SetArmour()
    {
        // Armour and loadout take both atlas and sprite name from their parameter row; items use
        // ItemAtlas with the row's icon.
        BCR_List_Armour paramArmor = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(m_id);

        m_image.Request(paramArmor.icon_atlas, paramArmor.icon);
    }

    private void SetLoadout()
    {
        BCR_List_Loadout paramLoadout = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(m_id);

        m_image.Request(paramLoadout.asset_icon_atlas, paramLoadout.asset_icon);
    }

    private void SetTitle()
    {
        m_image.Request(ItemAtlas, "UIImg_Item3");
    }

    private void SetItem()
    {
        BCR_List_Item paramItem = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(m_id);

        m_image.Request(ItemAtlas, paramItem.icon);
    }

    private void SetCash()
    {
        m_image.Request(ItemAtlas, "UIImg_Item1");
    }

    private void SetGold()
    {
        m_image.Request(ItemAtlas, "UIImg_Item2");
    }

    public void OnButton()
    {
        switch (m_type)
        {
            case (int)BCR_Define_Task.REWARD_TYPE.ARMOUR: MiniPopupArmour(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.LOADOUT: MiniPopupLoadout(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.TITLE: MiniPopupTitle(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.ITEM: MiniPopupItem(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.CASH: MiniPopupCash(); break;
            case (int)BCR_Define_Task.REWARD_TYPE.GOLD: MiniPopupGold(); break;
        }
    }

	private void MiniPopupArmour() {
			// Only the id is filled in; the popup gets this wrapper plus the current character's
			// ID.
			var need = new UserArmour(){ id = m_id };
			var param = new BCR_UserData_Armour(need);

			var use = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
			BCR_PopupManager.Instance.OpenWindowEquipInfoArmour (m_prefabEquipInfo, param, null, use, false);
	}

	private void MiniPopupLoadout() {
			var need = new UserLoadout(){ id = m_id };
			var param = new BCR_UserData_Loadout(need,null);

			var use = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
			BCR_PopupManager.Instance.OpenWindowEquipInfoLoadout (m_prefabEquipInfo, param, null, false, use);
	}

	private void MiniPopupItem() {
        // num is the player's current count of this item, not the reward amount.
        var need = new UserItem()
        {
            id = m_id,
            num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(m_id)
        };
        var param = new BCR_UserData_Item(need);

        BCR_PopupManager.Instance.OpenWindowItemInfo(m_prefabItemInfo, param, null);
	}

	private void MiniPopupTitle() {
		// Title popups use the item-info prefab with the title parameter row for this id.
		var param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle (m_id);

		BCR_PopupManager.Instance.OpenWindowTitleInfo (m_prefabItemInfo, param, null);
	}

	private void MiniPopupCash() {
		var msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var sheet = BCR_ParamMessageManager.Sheet.UI;

		// Cash and gold popups build the name from a template with the stored amount, and add a
		// fixed description message and the same icon name that SetImage used.
		var name = msg.GetMessage (sheet, "UI_Window_0002_CashNum")
		              .Replace ("[VALUE]",m_money);

		var help = msg.GetMessage (sheet, "UI_Window_3017_CashDes");

		var icon = "UIImg_Item1";

        BCR_PopupManager.Instance.OpenWindowMoneyInfo (m_prefabItemInfo,name, help, icon, null);
	}

	private void MiniPopupGold() {
			var msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
			var sheet = BCR_ParamMessageManager.Sheet.UI;

			var name = msg.GetMessage (sheet, "UI_Window_0002_GoldNum2")
		              .Replace ("[VALUE]",m_money);

			var help = msg.GetMessage (sheet, "UI_Window_3017_GoldDes");

			var icon = "UIImg_Item2";

			BCR_PopupManager.Instance.OpenWindowMoneyInfo (m_prefabItemInfo,name, help, icon, null);
	}
}
