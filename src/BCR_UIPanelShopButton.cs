/*
 * Fills a shop list button for one of four kinds of product (gold-shop entry, cash-shop entry,
 * shop item or plain item) and invokes a stored callback when it is chosen. Every Setup overload
 * stores its parameter row and ends in _Setup. _Setup writes the labels, restores the label
 * colors, sets the icon and starts the alpha tween if one exists. Warning colors and the sold-out
 * marker are applied only after _Setup, so its color reset does not undo them. ReSetup repeats an
 * item setup with the stored callback.
 */
using UnityEngine;

[AddComponentMenu("BCR/UI/Button/BCR_UIPanelShop")]
public class BCR_UIPanelShopButton : MonoBehaviour
{
    public delegate void OnButton(BCR_UIPanelShopButton btn);

	public const int Week = 7;
	public const int TwoWeek = 14;

    [SerializeField]
    private UIDragScrollView m_dragScrollView;

    [SerializeField]
    private OBMEREX_UILabel m_TitleLabel;
    [SerializeField]
    private OBMEREX_UILabel m_HelpLabel;
    [SerializeField]
    private OBMEREX_UILabel m_NumLabel;
    [SerializeField]
    private OBMEREX_UILabel m_ValueLabel;

    [SerializeField]
    private BCR_UIIcon m_Icon;
    [SerializeField]
    private BCR_UIRequestImage m_IconRequest;

    [SerializeField]
    private GameObject m_GoldIcon;
    
    [SerializeField]
    private GameObject m_SaleIcon;
    
    [SerializeField]
    private GameObject m_SaleEff;
    
    [SerializeField]
    private GameObject m_Soldout;

    private OnButton m_onButtonChoice = null;

    private BCR_List_ShopGold m_param_gold = null;
    private BCR_List_ShopCash m_param_cash = null;
    private BCR_List_Item m_param_item = null;
    private BCR_List_ShopItem m_param_shopitem = null;

    /// <summary>
    /// Label colors as first found, captured once in _Setup so later warning colors never become
    /// the defaults.
    /// </summary>
    private Color m_LabelDefaultColor_Value;
    private Color m_LabelDefaultColor_Num;

    private bool m_setup = false;

    public BCR_List_ShopGold GetParamGold() { return m_param_gold; }
    public BCR_List_ShopCash GetParamCash() { return m_param_cash; }
    public BCR_List_Item GetParamItem() { return m_param_item; }
    public BCR_List_ShopItem GetParamShopItem() { return m_param_shopitem; }

    public void Setup(OnButton _onButtonChoice, BCR_List_ShopGold param, string title, string price)
    {
        m_param_gold = param;
        // The caller supplies the price text, and no gold icon is shown.
        _Setup(_onButtonChoice, title, string.Empty, string.Empty, price, param.icon_atlas, param.icon,false);
	}

    public void Setup(OnButton _onButtonChoice, BCR_List_ShopCash param, string title)
    {
        m_param_cash = param;

        
        // The price text is the "UI_Common_Price_M" message followed by the formatted gold cost;
        // it turns to the warning color when the player's gold is below that cost.
        string value = param.gold.ToStringBCR();
        string gold = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M");
        _Setup(_onButtonChoice,title, string.Empty, string.Empty, gold+value, param.icon_atlas, param.icon, true);
        if (GetMyGold() < param.gold)
        {
            m_ValueLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
        }
    }

    public void Setup(OnButton _onButtonChoice, BCR_List_ShopItem param)
    {
        m_param_shopitem = param;
        // Both the shop row and its linked item row are kept, which is why ReSetup checks the shop
        // row first.
        m_param_item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(param.item_id);
        SetupItem(_onButtonChoice, param.item_id, param.key_name, param.key_help, param.gold, param.icon_atlas, param.icon, param.sale != 0 ? true : false);
    }

    public void Setup(OnButton _onButtonChoice, BCR_List_Item param)
    {
        m_param_item = param;
        SetupItem(_onButtonChoice, param.id, param.key_name, param.key_help, param.gold, param.icon_atlas, param.icon, false);
    }
    public void SetupItem(OnButton _onButtonChoice,int id,string name, string help, int gold, string icon_atlas, string icon, bool sale)
    {
        // The stock limit defaults to LIMIT_ITEM, but for item id 2000 it is LIMIT_ARMOUR_EXTEND2.
        int const_value = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
        if (id == 2000)
        { const_value = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_EXTEND2); }
        int item_num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(id);
        string num = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
        // "[VALUE1]" gets the owned count and "[VALUE2]" gets the limit.
        num = num.Replace("[VALUE1]", item_num.ToStringBCR());
        num = num.Replace("[VALUE2]", const_value.ToStringBCR());
        // Name and help keys are resolved in the Skill sheet, not the UI sheet.
        string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, name);
        string helps = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, help);
        string value = gold.ToStringBCF_M();
        m_SaleIcon.SetActive(sale);
        m_SaleEff.SetActive(sale);
        _Setup(_onButtonChoice, title, helps, num, value, icon_atlas, icon, true);
        // Owning none turns the count label to the warning color.
        if (item_num <= 0)
        {
            m_NumLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
        }
        if (GetMyGold() < gold)
        {
            m_ValueLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
        }
        // Example: owning 5 of item 2000 with a limit of 5 shows the sold-out marker; other ids
        // never show it here.
        if(id == 2000 && item_num >= const_value)
        {
            m_Soldout.SetActive(true);
        }
    }

    /// <summary>
    /// Re-runs an item overload, so counts and warning colors are recomputed; gold-shop and
    /// cash-shop entries are not refreshed.
    /// </summary>
    public void ReSetup()
    {
        if(m_param_shopitem != null)
        Setup(m_onButtonChoice, m_param_shopitem);
        else if(m_param_item != null)
        Setup(m_onButtonChoice, m_param_item);
    }

    int GetMyGold()
    {
        return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
    }

    void _Setup(OnButton _onButtonChoice, string title,string help, string num, string value,string icon_atlas, string icon,bool gold_icon)
    {
        m_onButtonChoice = _onButtonChoice;

        // Only the first call reads the defaults, before any warning color has been applied to
        // these labels.
        if (!m_setup)
        {
            m_LabelDefaultColor_Value = m_ValueLabel.color;
            m_LabelDefaultColor_Num = m_NumLabel.color;
        }

        m_TitleLabel.text = title;
        m_HelpLabel.text = help;
        m_NumLabel.text = num;
        m_NumLabel.color = m_LabelDefaultColor_Num;
        m_ValueLabel.text = value;
        m_ValueLabel.color = m_LabelDefaultColor_Value;
        m_GoldIcon.SetActive(gold_icon);
        m_IconRequest.Request(icon_atlas, icon);

		SetAlphaAnimation(true);

        m_setup = true;
    }

	/// <summary>
	/// true plays the tween in reverse and false plays it forward; enabling the component lets it
	/// run.
	/// </summary>
	public void SetAlphaAnimation(bool flag)
	{
		UITweener tweener = gameObject.GetComponent<UITweener>();

		if (tweener != null)
		{
			if (!flag)
			{
				tweener.PlayForward();
			}
			else
			{
				tweener.PlayReverse();
			}

			tweener.enabled = true;
		}
	}

    void OnLoadedIcon(OBMEREX_AssetRequest _assetRequest)
    {
    }



    /// <summary>
    /// Does nothing until a Setup overload has stored a callback.
    /// </summary>
    public void OnButtonChoice()
    {
        if (m_onButtonChoice != null)
        {
            m_onButtonChoice(this);
        }
    }
}
