/*
 * Shows a scrolling list of "other" entries taken from the parameter manager, with app-store
 * entries dropped off iPhone and Google Play entries dropped off Android. Start filters the list
 * in place, then sizes the scroll view to the filtered count. The scroll view fills each button
 * from the entry at the same index and calls back when it finishes. Back and title buttons leave
 * for other scenes and destroy this scene's cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BCF_OutGame_Other : BCR_OutGame_Base
{
    [SerializeField]
    private BCR_UIScrollViewWrap    m_scrollView;		// ScrollView

    protected override void _DebugOnBoot()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        m_other = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetOtherList();

        for (int i = 0; i < m_other.Count; i++)
        {
            if (m_other[i].os == (int)BCD_OTHER_OS_TYPE.APP_STORE)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    m_other.Remove(m_other[i]);
                    // Remove shifts the next entry down into slot i, so stepping back rechecks
                    // that slot instead of skipping it; e.g. removing entry 2 moves entry 3 into
                    // slot 2.
                    i--;
                }
            }
            else if (m_other[i].os == (int)BCD_OTHER_OS_TYPE.GOOGLE_PLAY)
            {
                if (Application.platform != RuntimePlatform.Android)
                {
                    m_other.Remove(m_other[i]);
                    i--;
                }
            }
        }

        // The end callback is set before Initialize so it is in place when initialization
        // completes.
        m_scrollView.onInitilizeEnd = InitializeEnd;
        // The count must be the filtered one, because OnInitializeItem indexes m_other directly.
        m_scrollView.Initialize(m_other.Count, OnInitializeItem, OnClickItem, null, 0);
    }

    protected override void OnUpdate()
    {
        
    }

    public override bool IsInitialized()
    {
        return true;
    }

    protected override void EndSceneMoveIn()
    {
        base.EndSceneMoveIn();
    }

    protected override void EndSceneMoveOut()
    {
        base.EndSceneMoveOut();
    }

    public void OnButtonBack()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TOP, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    public void OnButtonTitle()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TITLE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    private void OnInitializeItem(BCR_UIButton btn, int index)
    {
        BCR_UiOtherButton btnCtrl = btn.GetComponent<BCR_UiOtherButton>();

        if(btnCtrl != null)
        {
            // The scroll item index maps one-to-one onto the filtered list.
            btnCtrl.SetUp(m_other[index], gameObject);
        }
    }

    private void OnClickItem(BCR_UIButton btn)
    {

    }

    private void InitializeEnd()
    {
        m_scrollView.GetScrollView().UpdatePosition();
    }

    private List<BCR_List_Other> m_other;
}
