/*
 * Drives one gacha purchase button. Setup parses the gacha's assets JSON and fills in the title,
 * then picks one of two layouts. In the item layout, the right button spends items; in the price
 * layout, the left button is a single pull and an optional right button is a multi pull. Update
 * recolours the price labels every frame against the player's cash or gold. A click goes through
 * GachaCheck, then a confirmation popup, then RunGacha, which locks input, snapshots owned armour
 * and sends the request. The success callback stores the lottery result and loads the gacha stage;
 * the error callback restores input and shows a shortage popup chosen by code.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using BCR.Network.Task;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;

public class BCR_UIPanelGachaButtonBase : MonoBehaviour
{
    //	ガチャタイプ
    protected const int CASH = 0;
    /// <summary>
    /// These values are compared against type_price in CheckPrice and IsRunGacha; TICKET matches
    /// the literal 2 that GachaCheck passes as the cost type in item mode.
    /// </summary>
    protected const int GOLD = 1;
    protected const int TICKET = 2;

    //	ガチャ情報
    protected class GachaJson
    {
        //	アイテムID
        public int item_id = 0;
        //	アイテム個数
        public int item_num = 0;
        //	武具群ID
        public int group_id = 0;
        public int multi_gacha = 0;
        //	アセット
        public string _assets = string.Empty;
        //	広告URL
        public string url = string.Empty;
        //  各バナータイプ
        public int bannar_type = 0;
        public int priority = 0;
    }

    //	ガチャ情報
    [SerializeField]
    private OBMEREX_UILabel m_title = null;
    //	ガチャ情報(所持数)
    [SerializeField]
    private GameObject m_ticketRoot = null;
    /// <summary>
    /// The ticket root, count and name labels are only filled in the item layout; the price layout
    /// hides the root.
    /// </summary>
    [SerializeField]
    private OBMEREX_UILabel m_ticketNum = null;
    [SerializeField]
    private OBMEREX_UILabel m_ticketName = null;

    /// <summary>
    /// The left group serves only the single pull in the price layout and is hidden in the item
    /// layout.
    /// </summary>
    [SerializeField]
    private GameObject m_leftObj = null;
    [SerializeField]
    private BCR_UIIcon m_leftIcon = null;
    [SerializeField]
    private OBMEREX_UILabel m_leftPrice = null;
    [SerializeField]
    private OBMEREX_UILabel m_leftNumTime = null;

    /// <summary>
    /// The right group is the multi pull in the price layout, but SetTicket reuses it as the
    /// item-spending single-pull button.
    /// </summary>
    [SerializeField]
    private GameObject m_rightObj = null;
    [SerializeField]
    private BCR_UIIcon m_rightIcon = null;
    [SerializeField]
    private OBMEREX_UILabel m_rightPrice = null;
    [SerializeField]
    private OBMEREX_UILabel m_rightNumTime = null;

    //保管したjsonのサーバーデータ
    protected GachaJson m_gachaJson = null;
    /// <summary>
    /// m_gachaInfo is the single pull. m_gachaInfoMulti may be null, in which case the right button
    /// is hidden.
    /// </summary>
    protected GachaInfo m_gachaInfo = null;
    protected GachaInfo m_gachaInfoMulti = null;

    /// <summary>
    /// This is set by GachaCheck before any check runs, and is read later by IsRunGacha, RunGacha
    /// and the success callback, so it must outlive the confirmation popup.
    /// </summary>
    protected GachaInfo m_gachaInfoSelect = null;

    //	Item使用判定
    private bool m_itemUse = false;

    //	イベントハンドラ
    private BCR_UIButton m_eventLeft = null;
    private BCR_UIButton m_eventRight = null;

    //	OffsetとHeightは配置データを元に値を入力しています
    private float m_offset;
    private float m_height;

    private int m_priority;

    public float GetSizeHeight()
    {
        return m_height;
    }

    public void SetSizeHeight(float val){
        m_height = val;
    }

    public float GetSizeOffset()
    {
        return m_offset;
    }

    public void SetSizeOffset(float val)
    {
        m_offset = val;
    }

    public int GetPriority()
    {
        return m_priority;
    }

    public void SetPriority(int val){
        m_priority = val;
    }

    /// <summary>
    /// This needs Setup to have run first; before that, m_gachaJson is null.
    /// </summary>
    public int GetBannerType()
    {
        return m_gachaJson.bannar_type;
    }

    private void Update()
    {
        // Setup assigns m_gachaInfo, so price checking starts only after the button has data.
        if (m_gachaInfo == null)  return;
        CheckPrice(m_leftPrice,m_rightPrice);

    }
    //	データをセットアップ
    protected virtual void Setup(GachaInfo _gacha, GachaInfo _gachaMulti)
    {
        // _gacha must be non-null, and its assets string must be JSON whose keys match the
        // GachaJson fields.
        BCR_ParamMessageManager ins = BCR_ParamMessageManager.Instance;
        BCR_ParamMessageManager.Sheet sheetUI = BCR_ParamMessageManager.Sheet.UI;
        m_gachaInfo = _gacha;
        m_gachaInfoMulti = _gachaMulti;

        //--------------------------------------

        //	jsonデータを取得
        m_gachaJson = JsonMapper.ToObject<GachaJson>(m_gachaInfo.assets);

        //	タイトル
        m_title.text = ins.GetMessage(sheetUI, m_gachaInfo.name_key);

        //--------------------------------------

        //	ガチャ情報
        if (m_gachaInfo.price <= 0)
        {
            // A gacha with a price of zero or less always uses the item layout; [VALUE] is
            // replaced with how many of item_id the player holds.
            m_ticketNum.text = ins.GetMessage(sheetUI, "UI_Gacha_HaveTicket").Replace("[VALUE]", BCR_UserData.Instance.GetItemNum(m_gachaJson.item_id).ToString());

            m_leftObj.SetActive(false);
            SetTicket();
        }
        else
        {
            // A priced gacha still switches to the item layout when at least one of the item is
            // held, so items take precedence over currency. For example, price 300 with 1 ticket
            // held gives the item layout.
            int itemCount = BCR_UserData.Instance.GetItemNum(m_gachaJson.item_id);
            if (itemCount > 0)
            {
                m_ticketNum.text = ins.GetMessage(sheetUI, "UI_Gacha_HaveTicket").Replace("[VALUE]", BCR_UserData.Instance.GetItemNum(m_gachaJson.item_id).ToString());

                m_leftObj.SetActive(false);
                SetTicket();
            }
            else
            {
                // This is the price layout: the left button pulls once at _gacha's price, with the
                // icon chosen by its type_price.
                m_ticketRoot.SetActive(false);

                m_leftObj.SetActive(true);
                m_eventLeft = m_leftObj.GetComponent<BCR_UIButton>();
                EventDelegate.Add(m_eventLeft.onClick, OnClickGachaLeft);

                m_leftPrice.text = _gacha.price.ToStringBCF_M();

                m_leftIcon.Setup((BCR_UIIcon.Type)_gacha.type_price);

                m_leftNumTime.text = 1.ToString();

                // The ×10 right button appears only when a multi-pull entry was given.
                if (_gachaMulti != null)
                {
                    m_rightObj.SetActive(true);
                    m_rightPrice.text = _gachaMulti.price.ToStringBCF_M();

                    m_rightIcon.Setup((BCR_UIIcon.Type)_gachaMulti.type_price);

                    m_rightNumTime.text = 10.ToString();

                    m_eventRight = m_rightObj.GetComponent<BCR_UIButton>();
                    EventDelegate.Add(m_eventRight.onClick, OnClickGachaRight);
                }
                else
                {
                    m_rightObj.SetActive(false);
                }

                //	Item使用を無効に
                m_itemUse = false;

            }
        }
    }

    //	ガチャ情報(有料/アイテム消費）
    private void SetTicket()
    {
        //	チケットの名前
        BCR_List_Item param = BCR_ParamManager.Instance.GetItem(m_gachaJson.item_id);

        // If the item id is unknown, the code logs a warning and shows a placeholder name instead
        // of failing.
        if (param != null)
        {
            m_ticketName.text = BCR_ParamMessageManager.Instance.GetMessage(
                BCR_ParamMessageManager.Sheet.Skill, param.key_name);
        }
        else
        {
            Debug.LogWarning("NULL ItemID : " + m_gachaJson.item_id);
            m_ticketName.text = "存在しないID";
        }

        //	右側を表示
        m_eventRight = m_rightObj.GetComponent<BCR_UIButton>();
        // The right button is wired to OnClickGachaLeft, so spending items always pulls
        // m_gachaInfo, not the multi entry.
        EventDelegate.Add(m_eventRight.onClick, OnClickGachaLeft);

        //	チケットの数
        int num = m_gachaJson.item_num;
        // The displayed cost is item_num from the assets JSON, not the gacha's price.
        m_rightPrice.text = num.ToStringBCF_M();

        //	アイコン
        m_rightIcon.Setup(BCR_UIIcon.Type.TicketGacha);

        //	回数
        m_rightNumTime.text = 1.ToString();

        //	Item使用を有効に
        m_itemUse = true;
    }

    //	金額チェック
    private void CheckPrice(OBMEREX_UILabel _label ,OBMEREX_UILabel _labelRight)
    {
      
        // Item-mode labels show an item count, so currency colouring does not apply to them.
        if (m_itemUse) return;

        // have stays 0 for any price type other than CASH or GOLD, so any positive price shows the
        // warning colour.
        int have = 0;

        //	金額チェック
        if (m_gachaInfo.type_price == CASH)
        {
            have = BCR_UserData.Instance.GetCash();
        }
        else if (m_gachaInfo.type_price == GOLD)
        {
            have = BCR_UserData.Instance.Status().GetGold();
        }

        // If the single pull is unaffordable, both labels warn. Example: price 300 with 250 gold
        // warns both; price 300 with 500 gold and a multi price of 3000 gives white left, warning
        // right.
        if (m_gachaInfo.price > have)
        {
            _label.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
            _labelRight.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
        }
        else
        {
            _label.color = new Color(1f, 1f, 1f);

            // With no multi entry, the right label's colour is left unchanged.
            if (m_gachaInfoMulti != null)
            {
                if (m_gachaInfoMulti.price > have)
                {
                    _labelRight.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
                }
                else
                {
                    _labelRight.color = new Color(1f, 1f, 1f);
                }
            }
        }
    }

    //	１回ガチャを回す
    private void OnClickGachaLeft()
    {
        // Clicks are ignored while the status bar menu is open.
        if (BCF_OutGame_StatusBar.IsOpenMenu())
        {
            return;
        }
        GachaCheck(m_gachaInfo);
    }

    //	１０回ガチャを回す
    private void OnClickGachaRight()
    {
        if (BCF_OutGame_StatusBar.IsOpenMenu())
        {
            return;
        }
        GachaCheck(m_gachaInfoMulti);
    }

    private void GachaCheck(GachaInfo _gacha)
    {
        // This is stored first because IsRunGacha reads the selection rather than taking a
        // parameter.
        m_gachaInfoSelect = _gacha;

        //	所持上限確認
        if (BCR_UserData.Instance.Armour().IsCapacityLimit())
        {
            // When armour storage is at capacity, the pull is replaced by window 1022, whose
            // callback leads to the item shop.
            var armours = BCR_UserData.Instance.Armour();

            //	拡張が可能か
            if(armours.GetCapacityExtendLimit() <= armours.GetCapacityExtendNum())
            {
                //　武具管理画面を開く
                BCR_PopupManager.Instance.OpenWindow1022(OnArmourExtend);
                    
            }
            else
            {
                //　武具管理画面を開く
                BCR_PopupManager.Instance.OpenWindow1022(OnArmourExtend);
                    
            }
        }
        else if (IsRunGacha())
        {
            //	コスト
            int type = 0;
            int num = 0;
            string name = string.Empty;

            // In item mode, the confirmation shows the item count, the item's name from the Skill
            // sheet, and cost type 2.
            if (m_itemUse)
            {
                num = m_gachaJson.item_num;
                BCR_List_Item param = BCR_ParamManager.Instance.GetItem(m_gachaJson.item_id);
                name = BCR_ParamMessageManager.Instance.GetMessage(
                    BCR_ParamMessageManager.Sheet.Skill, param.key_name);
                type = 2;
            }
            else
            {
                // In currency mode, the name stays empty and the type comes from the selected
                // gacha.
                num = _gacha.price;
                type = _gacha.type_price;
            }

            //	ガチャ確認
            BCR_PopupManager.Instance.OpenWindow5004
            (
                type, num, name,
                () =>
                {
                    BCR_PopupManager.Instance.Close();
                },
                RunGacha
            );
        }
    }

    /// <summary>
    /// The capacity popup is closed before the shop opens on its Item tab.
    /// </summary>
    private void OnArmourExtend()
    {
        BCR_PopupManager.Instance.Close();
        BCR_PopupManager.Instance.OpenWindow0002(
            Vector3.zero,
            BCR_PopupManager.Instance.Close,
            BCR_Popup_Shop.ShopTab.Item
            );
    }

    //	ガチャを回す
    private void RunGacha()
    {
        //	タッチを無効に
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
        // Input stays disabled on success, since the scene changes; only OnNetworkError turns it
        // back on.
        BCF_OutGame_StatusBar.InputDisable();
        //	ページを遷移させない
        BCR_UIButton[] uiButtons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        foreach (BCR_UIButton button in uiButtons)
        {
            button.Lock(true);
        }

        //	所持している武具を保持
        //	所持している武具を引き継ぎ
        List<BCR_UserData_Armour> haveHorugs = new List<BCR_UserData_Armour>();
        // The current armour list is copied into the gacha database before the request, so it
        // reflects holdings from before the pull.
        for (int i = 0; i < BCR_UserData.Instance.Armour().GetArmours().Count; i++)
        {
            haveHorugs.Add(BCR_UserData.Instance.Armour().GetArmours()[i]);
        }

        // InitializeGacha runs before SetHaveArmours, so the snapshot goes into freshly
        // initialised gacha data.
        BCF_OutGame_Database.Instance.InitializeGacha();
        BCF_OutGame_Database.Instance.GetGacha().SetHaveArmours(haveHorugs);

        //	通信を行う
        BCR_NetworkInterface.RequestGachaExe
        (
            m_gachaInfoSelect.id, m_itemUse,
            NetworkRequestUserGachaExeComplete,
            OnNetworkError
        );

        // Popups close as soon as the request is sent, without waiting for the response.
        BCR_PopupManager.Instance.CloseAll();
    }

    //	ガチャ実行通知
    private void NetworkRequestUserGachaExeComplete(ResponseParamBase _res)
    {
        //	ページ遷移を可能に
        BCR_UIButton[] uiButtons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        // Buttons are unlocked, but input is not re-enabled because a scene load follows.
        foreach (BCR_UIButton button in uiButtons)
        {
            button.UnLock();
        }

        // This cast assumes the response is a TaskGachaExe result; any other type throws
        // InvalidCastException.
        TaskGachaExe.HttpResponseParam response = (TaskGachaExe.HttpResponseParam)_res;

        //--------------------------------------------------
        
        BCF_OutGame_Database.Instance.GetGacha().SetGachaData(
            response.lottery_result,
            m_gachaInfoSelect.type_price,
            false
            );

        //--------------------------------------------------

        //	シーン移動
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(
            BCR_SceneManager.SCENE_ID.GACHA_STAGE,
            BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
            BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY
        );
    }

    //	エラー通知
    private void OnNetworkError(int code)
    {
        //	タッチを有効に
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
        BCR_UIButton[] uiButtons = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
        foreach (BCR_UIButton button in uiButtons)
        {
            button.UnLock();
        }

        // These popups are the same shortage windows IsRunGacha uses: 5102 for cash, 5101 for gold
        // (with a shop link), and 5105 for tickets. Any other code shows nothing beyond the
        // restored input.
        switch (code)
        {
            //================================================
            // Gacha
            //================================================
            //  POINT
            case 401010:
                //  ポップアップ
                BCR_PopupManager.Instance.OpenWindow5102(new System.Action(PopupClose));
                break;

            //  GOLD
            case 801010:
                //  ポップアップ
                BCR_PopupManager.Instance.OpenWindow5101(new System.Action(PopupClose), new System.Action(OpneShopGold), OBMEREX_PopupStack.Push);
                break;

            // TICKET
            case 100110:
                //  ポップアップ
                BCR_PopupManager.Instance.OpenWindow5105(new System.Action(PopupClose));
                break;

            default:
                break;
        }
    }

    //	ガチャを回す設定を行っているか
    private bool IsRunGacha()
    {
        //		Cash
        if (m_gachaInfoSelect.type_price == CASH)
        {
            int have = BCR_UserData.Instance.GetCash();
            // In item mode, the cash and gold checks are skipped, because the cost is items.
            if (!m_itemUse && m_gachaInfoSelect.price > have)
            {
                //	不足メッセージ
                BCR_PopupManager.Instance.OpenWindow5102(new System.Action(PopupClose));
                return false;
            }
        }
        //		Gold
        else if (m_gachaInfoSelect.type_price == GOLD)
        {
            int have = BCR_UserData.Instance.Status().GetGold();
            if (!m_itemUse && m_gachaInfoSelect.price > have)
            {
                //	不足メッセージ
                BCR_PopupManager.Instance.OpenWindow5101(
                    new System.Action(PopupClose),
                    new System.Action(OpneShopGold),
                    OBMEREX_PopupStack.Push
                    );
                return false;
            }
        }
        //		Item
        else if (m_gachaInfoSelect.type_price == TICKET)
        {
            // The ticket check compares against item_num even when m_itemUse is false.
            int have = BCR_UserData.Instance.GetItemNum(m_gachaJson.item_id);
            if (m_gachaJson.item_num > have)
            {
                //	不足メッセージ
                BCR_PopupManager.Instance.OpenWindow5105(new System.Action(PopupClose));
                return false;
            }
        }

        // Price types outside 0 to 2 pass without any check.
        return true;
    }

    //	閉じる
    private void PopupClose()
    {
        BCR_PopupManager.Instance.Close();
    }

    //	ゴールドを開く
    private void OpneShopGold()
    {
        //	閉じて、開く
        BCR_PopupManager.Instance.Close();
        // Closing the shop goes through CloseShop, so the labels update right after gold is
        // bought.
        BCR_PopupManager.Instance.OpenWindow0002(
            Vector3.zero,
            CloseShop,
            BCR_Popup_Shop.ShopTab.Gold
            );
    }

    //	ショップを閉じる
    private void CloseShop()
    {
        // This recolours immediately rather than waiting for the next Update.
        CheckPrice(m_leftPrice,m_rightPrice);
        BCR_PopupManager.Instance.Close();
    }

    //	広告を開く
    public void OnButtonDetail()
    {
        // The url field holds a message key that is resolved through the UI sheet.
        string url = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_gachaJson.url);
        BCR_PopupManager.Instance.OpenWindow5007(url, null);
    }
}
