/*
 * Requests the gacha list from the server in Setup. On success, it builds the wrapped scroll view
 * with one entry per gacha and fills each button from the received list. Each time the object is
 * enabled, a coroutine waits 0.2 seconds and resets the scroll position. On the first run for the
 * local save, the coroutine also opens the first-gacha tutorial window and records tutorial ID 15.
 * The error handler does nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GachaInfo = BCR.Network.Task.GachaInfo;

public class BCR_Popup_Gacha : BCR_PopupController
{
    class GachaJson
    {
        public int      item_id = 0;
        public int      item_num = 0;
        public int      group_id = 0;
        public int      multi_gacha = 0;
        public string   _assets = System.String.Empty;
        public string   url = System.String.Empty;
    }

    [SerializeField]
    private BCR_UIScrollViewWrap  m_scrollView = null;

    private int m_initializeCnt = 0;

    private List<GachaInfo> m_gachaList;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Setup()
    {
        BCR_NetworkInterface.RequestGachaInfo(
            NetworkGachaListComplete,
            NetworkGachaListError
        );
    }

    void OnInitializeItem(BCR_UIButton btn, int index)
    {
        // The counter caps set-ups at the list size: once Count items are filled, later calls
        // return without touching the button. The index, not the counter, picks the entry.
        if (m_initializeCnt >= m_gachaList.Count) return;

        BCR_UIGachaButton gachaButton = btn.GetComponent<BCR_UIGachaButton>();

        if (gachaButton != null) gachaButton.Setup(m_gachaList[index]);
        ++m_initializeCnt;
    }

    void OnClickItem(BCR_UIButton btn)
    {
    }

    void NetworkGachaListComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
    {
        BCR.Network.Task.TaskGachaInfo.HttpResponseParam res = (BCR.Network.Task.TaskGachaInfo.HttpResponseParam)_res;

        m_gachaList = res.gacha;

        // Reset before Initialize so a later response starts counting from zero again.
        m_initializeCnt = 0;

        m_scrollView.Initialize(m_gachaList.Count, OnInitializeItem, OnClickItem);
    }

    // EquipInfo画面から戻ってきたとき
    void OnEnable()
    {
        // 決定ボタン分の高さを消したいので少し後（定数のデータが復帰してから）
        StartCoroutine( "ResetPosition" );
    }

    void NetworkGachaListError( int _error )
    {
    }

    private IEnumerator ResetPosition()
    {
        // A fixed delay before resetting, so the reset happens after the layout data described
        // above has come back.
        yield return new WaitForSeconds(0.2f);

        m_scrollView.ResetPosition();

        // Checking and then adding tutorial 15 means the window opens only once per local save.
        if (!BCR_LocalSaveManager.Instance.IsEndTutorial(15)) {
            BCR_TutorialWindowManager.Instance.WindowStart(BCR_TutorialWindowData.TutorialWindowID.GACHA_FIRST, true);

            BCR_LocalSaveManager.Instance.AddTutorialID(15);
        }
    }
}
