/*
 * Runs the gacha selection screen, built from the server's list of gacha entries. Start turns
 * input off and, after a short delay, requests the gacha info. The completion handler drops free
 * entries the player cannot use and splits the rest into single and multi lists, each paired by
 * index with its parsed asset JSON. CreateList then builds one banner panel per single entry,
 * attaches the multi entry that shares its group_id, and stacks the panels by priority. The
 * m_create flag is set once the list is built or the request fails; it gates the back button and
 * the first-visit tutorial, while m_state gates the home button.
 */
using UnityEngine;
using OBMEREX;
using BCR;
using BCR_Parameter;
using BCR.Network;
using BCR.Network.Task;
using System.Collections;
using System.Collections.Generic;

public class BCF_OutGame_Gacha : BCR_OutGame_Base
{
    /// <summary>
    /// Shape of the JSON held in each GachaInfo.assets string, parsed with LitJson.JsonMapper.
    /// bannar_type picks the panel prefab (0 = S, 1 = M, 2 = L). multi_gacha decides which list the
    /// entry joins.
    /// </summary>
    private class GachaJson
    {
        public string _assets = "";
        public string url = "";

        public int item_id = 0;  /// どのアイテムｽ
        public int item_num = 0;  /// アイテム消費数
        public int group_id = 0;  /// どのガチャか
        public int multi_gacha = 0; /// マルチガチャかって 0 なら1回とちびちびガチャ。1 = 10連ガチャ
        public int bannar_type = 0; /// 普通か特殊か S = 0 M = 1 L = 2
        public int priority = 0; /// 優先順位
    }

    [SerializeField]
    private PanelPrefab m_panel = new PanelPrefab();

    [SerializeField]
    private BCR_UIButton m_buttonWhite = null;

    [SerializeField]
    private GameObject m_buttonHome = null;

    [SerializeField]
    private GameObject m_parentTable = null;

    [SerializeField]
    private UIScrollView m_scrollview = null;

    /// <summary>
    /// Panel heights used by Sort to stack the banners: each panel's height is subtracted from the
    /// running Y before the next one is placed.
    /// </summary>
    private readonly float m_PrefabSizeHeightL = 380.0f;
    private readonly float m_PrefabSizeHeightM = 255.0f;
    private readonly float m_PrefabSizeHeightS = 160.0f;

    private readonly float m_PrefabSizeOffsetL;
    private readonly float m_PrefabSizeOffsetM;
    private readonly float m_PrefabSizeOffsetS;

    /// <summary>
    /// Scratch value overwritten on each pass of the split loop in NetworkGachaListComplete; after
    /// it, only the last parsed entry remains here.
    /// </summary>
    private GachaJson m_gachaJsonData;
    private GachaState m_state;
    private bool m_create;

    /// <summary>
    /// Parallel lists: index i of m_gachaList and m_gachaJsonList (and likewise the Multi pair) are
    /// appended in the same loop pass and describe the same entry. CreateList and the FindIndex
    /// lookups rely on this pairing.
    /// </summary>
    List<GachaInfo> m_gachaList = new List<GachaInfo>();
    List<GachaInfo> m_gachaListMulti = new List<GachaInfo>();

    List<GachaJson> m_gachaJsonList = new List<GachaJson>();
    List<GachaJson> m_gachaJsonListMulti  = new List<GachaJson>();

    /// <summary>
    /// Panels in creation order until Sort reorders them by descending priority.
    /// </summary>
    List<BCR_UIPanelGachaButtonBase> m_gachaButtonList = new List<BCR_UIPanelGachaButtonBase>();

    public BCF_OutGame_Gacha()
        : base()
    {
    }

    protected override void _DebugOnBoot()
    {
        // Keeps this object alive across scene loads when booted directly for debugging.
        DontDestroyOnLoad(gameObject);
        base._DebugOnBoot();
    }

    protected override void Awake()
    {
        base.Awake();

        //	初期ステート
        m_state = GachaState.Ready;
    }

    /// <summary>
    /// Ready is set in Awake, Setup when the request is sent, and IdleNormal once the list is
    /// built. Only OnButtonHome checks the value.
    /// </summary>
    private enum GachaState
    {
        Ready,
        Setup,
        IdleNormal,
    }

    protected override void Start()
    {
        base.Start();

        // Cleared before the request starts, so back presses and the tutorial wait until the list
        // is ready.
        m_create = false;

        // Input stays off from here until CreateList finishes. If the request fails, the error
        // handler turns input back on.
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
        BCF_OutGame_StatusBar.InputDisable();

        StartCoroutine(SetupGacha());
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnDisable()
    {
    }

    //  初期化チェック
    public override bool IsInitialized()
    {
        // The home button shows only when a gacha move is recorded and its move ID is not TOP2.
        // The method always reports itself initialised.
        if(BCF_OutGame_Database.Instance.GetGachaMove() == null)
        {
            m_buttonHome.SetActive(false);
        }
        else if (BCF_OutGame_Database.Instance.GetGachaMove().GetMoveID() == BCR_SceneManager.SCENE_ID.TOP2)
        {
            m_buttonHome.SetActive(false);
        }
        else
        {
            m_buttonHome.SetActive(true);
        }

        return true;
    }


    protected override void EndSceneMoveIn()
    {
        base.EndSceneMoveIn();

        // The tutorial runs only while GACHA_FIRST is not yet recorded as finished. The coroutine
        // below then waits for the list before showing it.
        if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial((int)BCR_TutorialWindowData.TutorialWindowID.GACHA_FIRST))
        {
            StartCoroutine(WaitCreateList());
        }
    }

    private IEnumerator WaitCreateList()
    {
        // Polls once per frame. A failed request also sets m_create, so the tutorial still opens
        // with an empty list.
        while(!m_create)
        {
            yield return new WaitForEndOfFrame();
        }

        // Scrolling and input stay off while the tutorial window is open; the window's callback
        // turns both back on.
        m_scrollview.enabled = false;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback( BCR_TutorialWindowData.
        TutorialWindowID.GACHA_FIRST, ()=> {
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
            m_scrollview.enabled = true;
        });

        // The tutorial is marked as seen as soon as the window is started, not when it closes.
        OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID((int)BCR_TutorialWindowData.TutorialWindowID.GACHA_FIRST);
    }

    protected override void EndSceneMoveOut()
    {
        base.EndSceneMoveOut();
    }

    private void SetState(GachaState _state)
    {
        m_state = _state;
    }

    IEnumerator SetupGacha()
    {
        yield return new WaitForSeconds(0.1f);

        m_state = GachaState.Setup;

        BCR_NetworkInterface.RequestGachaInfo(NetworkGachaListComplete, NetworkGachaListError);

    }

    void NetworkGachaListComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
    {
        // The cast assumes the response type is TaskGachaInfo.HttpResponseParam.
        var res = (TaskGachaInfo.HttpResponseParam)(_res);
        List<GachaInfo> gachaList = res.gacha;

        m_gachaList.Clear();
        m_gachaListMulti.Clear();

        // ガチャを入手できるか入手できないかの処理
        {
            // アイテムIDが0かどうか
            for (int i = 0; i < gachaList.Count; i++)
            {
                GachaJson json = LitJson.JsonMapper.ToObject<GachaJson>(gachaList[i].assets);
                BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(json.item_id);

                if(item == null && gachaList[i].price <= 0)
                {
                    gachaList.Remove(gachaList[i]);
                    // Steps back so the element that shifted into slot i is checked next. Example:
                    // with 3 entries and index 1 removed, i goes to 0 and then 1, which now holds
                    // the former index 2.
                    i--;
                }
                else if(gachaList[i].price <= 0 && json.item_id >= 1)
                {
                    // ここでチケット所持数を見る
                    if(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(json.item_id) < json.item_num)
                    {
                        gachaList.Remove(gachaList[i]);
                        i--;
                    }
                }
            }
        }

        // マルチとそれ以外を分ける
        for (int i = 0; i < gachaList.Count; i++)
        {
            m_gachaJsonData = LitJson.JsonMapper.ToObject<GachaJson>(gachaList[i].assets);

            // An entry whose multi_gacha is neither 0 nor 1 joins neither list and gets no panel.
            if (m_gachaJsonData.multi_gacha == 0)
            {
                m_gachaList.Add(gachaList[i]);
                m_gachaJsonList.Add(m_gachaJsonData);
            }
            else if (m_gachaJsonData.multi_gacha == 1)
            {
                m_gachaListMulti.Add(gachaList[i]);
                m_gachaJsonListMulti.Add(m_gachaJsonData);
            }
        }

        CreateList();
    }

    void OnEnable()
    { }


    /// <summary>
    /// Logs the code, gives input back and sets m_create so back works. m_state stays Setup, so the
    /// home button remains inert.
    /// </summary>
    void NetworkGachaListError(int _error)
    {
        Debug.Log(_error);

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
        m_create = true;
    }

    void CreateList()
    {
        BCR_ParamMessageManager paramMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

        // Builds one panel per single entry. A multi entry is shown only through the single entry
        // with the same group_id.
        for (int i = 0; i < m_gachaList.Count; i++)
        {
            if(m_gachaJsonList[i].bannar_type == 0)
            {
                CreateSizeS(i);
            }
            else if(m_gachaJsonList[i].bannar_type == 1)
            {
                CreateSizeM(i);
            }
            else if(m_gachaJsonList[i].bannar_type == 2)
            {
                CreateSizeL(i);
            }

            // プライオリティ
            m_gachaButtonList[m_gachaButtonList.Count - 1].SetPriority(m_gachaJsonList[i].priority);
        }

        Sort();

        SetState(GachaState.IdleNormal);

        // Input returns only after the panels are placed and the scroll view is reset.
        m_buttonWhite.Setup(paramMessage.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Gacha_ToTicketGacha"));
        m_scrollview.ResetPosition();
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        // m_create is what WaitCreateList waits on and what OnButtonBack checks. It is set last
        // here, so both see a finished list; a failed request also sets it so back still works.
        m_create = true;
    }

    /// <summary>
    /// Instantiates the S prefab under the table and resets its local position and scale. It
    /// attaches the first multi entry with a matching group_id, or null when FindIndex returns -1.
    /// CreateSizeM and CreateSizeL repeat these steps with their own prefab, setup call and height.
    /// </summary>
    void CreateSizeS(int _index)
    {
        GachaInfo multiDetail = null;

        // プレハブ作成
        GameObject gachaData = (GameObject)Instantiate(m_panel.gachaS);
        gachaData.transform.parent = m_parentTable.transform;
        gachaData.transform.localPosition = new Vector3(0, 0, 0);
        gachaData.transform.localScale = Vector3.one;
        // The panel object is named after its priority value.
        gachaData.transform.name = m_gachaJsonList[_index].priority.ToString();

        // マルチのデータ取得
        int multiIndex = m_gachaJsonListMulti.FindIndex(c => c.group_id == m_gachaJsonList[_index].group_id);
        if(multiIndex >= 0)
        {
            multiDetail = m_gachaListMulti[multiIndex];
        }

        // ガチャ情報を入れる
        BCR_UIPanelGachaButtonS data = gachaData.GetComponent<BCR_UIPanelGachaButtonS>();
        data.SetupS(m_gachaList[_index], multiDetail);
        data.SetSizeHeight(m_PrefabSizeHeightS);
        m_gachaButtonList.Add(data);
    }

    void CreateSizeM(int _index)
    {
        GachaInfo multiDetail = null;

        // プレハブ作成
        GameObject gachaData = (GameObject)Instantiate(m_panel.gachaM);
        gachaData.transform.parent = m_parentTable.transform;
        gachaData.transform.localPosition = new Vector3(0, 0, 0);
        gachaData.transform.localScale = Vector3.one;
        gachaData.transform.name = m_gachaJsonList[_index].priority.ToString();

        // マルチのデータ取得
        int multiIndex = m_gachaJsonListMulti.FindIndex(c => c.group_id == m_gachaJsonList[_index].group_id);
        if (multiIndex >= 0)
        {
            multiDetail = m_gachaListMulti[multiIndex];
        }

        // ガチャ情報を入れる
        BCR_UIPanelGachaButtonM data = gachaData.GetComponent<BCR_UIPanelGachaButtonM>();
        data.SetupM(m_gachaList[_index], multiDetail);
        data.SetSizeHeight(m_PrefabSizeHeightM);
        m_gachaButtonList.Add(data);
    }

    void CreateSizeL(int _index)
    {
        GachaInfo multiDetail = null;

        // プレハブ作成
        GameObject gachaData = (GameObject)Instantiate(m_panel.gachaL);
        gachaData.transform.parent = m_parentTable.transform;
        gachaData.transform.localPosition = new Vector3(0, 0, 0);
        gachaData.transform.localScale = Vector3.one;
        gachaData.transform.name = m_gachaJsonList[_index].priority.ToString();

        // マルチのデータ取得
        int multiIndex = m_gachaJsonListMulti.FindIndex(c => c.group_id == m_gachaJsonList[_index].group_id);
        if (multiIndex >= 0)
        {
            multiDetail = m_gachaListMulti[multiIndex];
        }

        // ガチャ情報を入れる
        BCR_UIPanelGachaButtonL data = gachaData.GetComponent<BCR_UIPanelGachaButtonL>();
        data.SetupL(m_gachaList[_index], multiDetail);
        data.SetSizeHeight(m_PrefabSizeHeightL);
        m_gachaButtonList.Add(data);
    }

    void Sort()
    {
        // Higher priority comes first. Example: priorities 5, 10, 1 become 10, 5, 1.
        m_gachaButtonList.Sort( (a, b) => b.GetPriority() - a.GetPriority() );

        // Sets an extra Y shift for each panel from its banner type and the type of the panel
        // above it. Same-type neighbours get 0. The first panel is skipped, so its offset is never
        // set here.
        for (int i = 1; i < m_gachaButtonList.Count; i++)
        {
            float offset = 0;

            int bb = (int)m_gachaButtonList[i].GetBannerType();
            int aa = (int)m_gachaButtonList[i - 1].GetBannerType();

            if (bb == 0)
            {
                if (aa == 1)
                {
                    offset = 50.0f;
                }
                else if (aa == 2)
                {
                    offset = 110.0f;
                }
            }
            else if (bb == 1)
            {
                if (aa == 0)
                {
                    offset = -50.0f;
                }
                else if (aa == 2)
                {
                    offset = 65.0f;
                }
            }
            else if (bb == 2)
            {
                if (aa == 0)
                {
                    offset = -110.0f;
                }
                else if (aa == 1)
                {
                    offset = -60.0f;
                }
            }

            m_gachaButtonList[i].SetSizeOffset(offset);
        }

        // 位置設定
        float posY = 0;

        // Places each panel at the running Y, then moves down by its height. Example: L then S
        // puts L at 0, moves posY to -380, adds S's offset of 110 to reach -270, places S there
        // and ends at -430.
        for (int i = 0; i < m_gachaButtonList.Count; i++)
        {
            float sizeY = m_gachaButtonList[i].GetSizeHeight();
            float offset = m_gachaButtonList[i].GetSizeOffset();

            if (i != 0)
            {
                posY += offset;
            }

            m_gachaButtonList[i].transform.SetLocalPositionY(posY);
            posY -= sizeY;
        }
    }

    public void OnButtonHome()
    {
        // Home presses are ignored until CreateList has finished.
        if (m_state != GachaState.IdleNormal)
        {
            return;
        }

        //	シーン切り替え
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    public void OnButtonBack()
    {
        // Back is ignored while a request is pending or before the list request has finished.
        if (BCR_NetworkInterface.IsBusy())
        {
            return;
        }

        if (!m_create)
        {
            return;
        }

        // With no recorded move, it returns to TOP2 and destroys the cached scene. A move from
        // TOP2 returns there and keeps the cache. A move from CUSTOMIZE reopens customize with
        // ARMOUR/TOP selected. Any other move ID does nothing but still clears the move.
        if (BCF_OutGame_Database.Instance.GetGachaMove() == null)
        {
            BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
        }
        else if (BCF_OutGame_Database.Instance.GetGachaMove().GetMoveID() == BCR_SceneManager.SCENE_ID.TOP2)
        {
            BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
        }
        else if (BCF_OutGame_Database.Instance.GetGachaMove().GetMoveID() == BCR_SceneManager.SCENE_ID.CUSTOMIZE)
        {
            // デモデジ起動
            BCF_OutGame_Database.Instance.InitializeCustomize();
            BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, BCF_OutGame_Database.Customize.Active.TOP);

            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
        }

        BCF_OutGame_Database.Instance.ClearGachaMove();
    }

    struct TicketPlay
    {
        public int id;
        public int num;
    }

    /// <summary>
    /// Inspector-assigned prefabs, one per banner size, matching bannar_type 0, 1 and 2.
    /// </summary>
    [System.Serializable]
    struct PanelPrefab
    {
        public GameObject gachaS;
        public GameObject gachaM;
        public GameObject gachaL;
    }

}
