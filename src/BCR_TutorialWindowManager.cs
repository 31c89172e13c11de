/*
 * Shows one tutorial window at a time, instantiated from the popup entry in m_datas with a
 * matching id, under m_parent or a given transform. The WindowStart and WindowStartCallback
 * variants lock every BCR_UIButton in the scene, store a callback and optionally one button to
 * free, and start WaitSeconds, which after half a second frees that button and sets m_wait.
 * Closing goes through TutorialDestroy, which fades the window out when it has a TweenAlpha.
 * RunDestroy then removes it, unlocks all buttons, sets the state to NONE and fires the stored
 * callback. All paths share m_tutorialState, m_prefab, m_wait and m_callback, so only one window
 * is tracked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BCR_TutorialWindowManager : OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager> {

    [SerializeField]
    private BCR_TutorialWindowData m_datas;
    [SerializeField]
    private GameObject m_parent;
    [SerializeField]
    private UIPanel m_panelTutorial;
    [SerializeField]
    private UIPanel m_panelPopup;

    /// <summary>
    /// Because this is a constant true, OnDebugGUI never takes its early return.
    /// </summary>
    private const bool DebugTutorial = true;
    private TutorialWindowState m_tutorialState;
    /// <summary>
    /// Holds the instantiated window, not the asset. After Destroy it compares equal to null under
    /// Unity's object comparison, which sends TutorialDestroy down its no-window branch.
    /// </summary>
    private GameObject m_prefab;
    private const float WaitTime = 0.5f;
    /// <summary>
    /// Stays false until WaitSeconds finishes. WindowEndUnLock ignores closes before then, so a tap
    /// within 0.5 seconds of opening does not dismiss the window.
    /// </summary>
    private bool m_wait;
    private System.Action m_callback;
    /// <summary>
    /// The button that WaitSeconds frees from the global lock, leaving it the one button the player
    /// can press while the tutorial shows.
    /// </summary>
    private BCR_UIButton m_unlockButton;

    /// <summary>
    /// Depth restored by SetDefaultDepthTutorial. The value 301 is used if a restore runs before
    /// any SetPopUnderDepth.
    /// </summary>
    private int m_prevDepthTutorial = 301;

    public enum TutorialWindowState {
        NONE,               // なんもない
        OPEN,               // 開いてる足す
        NOT_AUTO_OPEN,      // 自動ではないタイプの１
        ASSIGN_OPEN,        // 自動ではないタイプの２
    }

    public bool IsTutorialOpen()
    {
        return (m_tutorialState != TutorialWindowState.NONE);
    }

    public TutorialWindowState GetState()
    {
        return m_tutorialState;
    }

    // Use this for initialization
    void Awake()
    {
        m_tutorialState = TutorialWindowState.NONE;
        m_wait = false;
        m_callback = null;
        m_unlockButton = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Only OPEN windows close on a left mouse button release, anywhere on screen, and
        // WindowEndUnLock still waits for m_wait. ASSIGN_OPEN and NOT_AUTO_OPEN windows stay until
        // a WindowEnd call.
        if (m_tutorialState == TutorialWindowState.OPEN)
        {
            if (Input.GetMouseButtonUp(0))
            {
                WindowEndUnLock();
            }
        }        
    }

    // debug
    Vector2 m_debug_Scroll;
    protected override void OnDebugGUI()
    {
        if (!DebugTutorial) return;

        float h = 64;
        m_debug_Scroll = GUILayout.BeginScrollView(m_debug_Scroll);
        // Lists ids 0 to 42 by casting the loop index to TutorialWindowID. Each button opens that
        // window in NOT_AUTO_OPEN mode.
        for (int i = 0; i < 43; i++)
        {
            if (GUILayout.Button(((BCR_TutorialWindowData.TutorialWindowID)i).ToString(), GUILayout.Height(h)))
            {
                WindowStartNormal((BCR_TutorialWindowData.TutorialWindowID)i);
            }
        }

        GUILayout.EndScrollView();

        if (GUILayout.Button("Close", GUILayout.Height(h)))
        {
            WindowEndNormal();
        }
    }

    public void WindowStartNormal(BCR_TutorialWindowData.TutorialWindowID in_id)
    {
        // Only an existing NOT_AUTO_OPEN window blocks this. From any other state a new window is
        // created without locking buttons or starting the timer, and the state is overwritten.
        if (m_tutorialState == TutorialWindowState.NOT_AUTO_OPEN)
        {
            return;
        }

        WindowCreate(in_id);
        m_tutorialState = TutorialWindowState.NOT_AUTO_OPEN;
    }

    /// <summary>
    /// Same as the overload above, but parents the window to in_parent instead of m_parent.
    /// </summary>
    public void WindowStartNormal(BCR_TutorialWindowData.TutorialWindowID in_id, Transform in_parent)
    {
        if (m_tutorialState == TutorialWindowState.NOT_AUTO_OPEN)
        {
            return;
        }

        WindowCreate(in_id, in_parent);
        m_tutorialState = TutorialWindowState.NOT_AUTO_OPEN;
    }

    public void WindowStart(BCR_TutorialWindowData.TutorialWindowID in_id, bool in_lock = true )
    {
        if (m_tutorialState == TutorialWindowState.OPEN)
        {
            return;
        }

        // With in_lock false, the scene's buttons stay usable while the window shows.
        if (in_lock == true)
        {
            BCR_UIButton[] buttons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
            foreach (BCR_UIButton bt in buttons)
            {
                bt.Lock(true);
            }
        }

        m_unlockButton = null;
        m_wait = false;

        m_callback = null;
        WindowCreate(in_id);
        m_tutorialState = TutorialWindowState.OPEN;
        StartCoroutine("WaitSeconds");
    }

    /// <summary>
    /// The window's BCR_UISetTapButton is placed at in_button's world position, and WaitSeconds
    /// unlocks only that button after the delay. Tapping the screen does not close an ASSIGN_OPEN
    /// window.
    /// </summary>
    public void WindowStart(BCR_TutorialWindowData.TutorialWindowID in_id, BCR_UIButton in_button)
    {
        if (m_tutorialState == TutorialWindowState.ASSIGN_OPEN)
        {
            return;
        }

        BCR_UIButton[] buttons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (BCR_UIButton bt in buttons)
        {
            bt.Lock(true);
        }

        m_unlockButton = in_button;
        m_wait = false;

        m_callback = null;
        WindowCreate(in_id, in_button.gameObject.transform.position);
        m_tutorialState = TutorialWindowState.ASSIGN_OPEN;
        StartCoroutine("WaitSeconds");
    }

    public void WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID in_id, System.Action in_callback)
    {
        if (m_tutorialState == TutorialWindowState.ASSIGN_OPEN)
        {
            return;
        }

        BCR_UIButton[] buttons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (BCR_UIButton bt in buttons)
        {
            bt.Lock(true);
        }

        m_wait = false;
        m_callback = in_callback;
        WindowCreate(in_id);
        m_tutorialState = TutorialWindowState.OPEN;
        StartCoroutine("WaitSeconds");
    }

    /// <summary>
    /// The state is ASSIGN_OPEN, so the window stays until a WindowEnd call, and in_callback fires
    /// after the window is removed. The window is parented to m_parent with SetPos(Vector3.zero)
    /// rather than placed at the button.
    /// </summary>
    public void WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID in_id, System.Action in_callback, BCR_UIButton in_button)
    {
        if (m_tutorialState == TutorialWindowState.ASSIGN_OPEN)
        {
            return;
        }

        BCR_UIButton[] buttons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (BCR_UIButton bt in buttons)
        {
            bt.Lock(true);
        }

        m_unlockButton = in_button;
        m_wait = false;

        m_callback = in_callback;
        WindowCreate(in_id);
        m_tutorialState = TutorialWindowState.ASSIGN_OPEN;
        StartCoroutine("WaitSeconds");
    }

    /// <summary>
    /// Closes with the fade regardless of m_wait, so it works before the 0.5 second delay has
    /// passed.
    /// </summary>
    public void WindowEndNormal()
    {
        if (m_tutorialState == TutorialWindowState.NONE)
        {
            return;
        }
        TutorialDestroy();
    }
    public void WindowEndUnLock()
    {
        if (m_tutorialState == TutorialWindowState.NONE) return;
        // Drops closes that arrive before WaitSeconds sets m_wait. Clearing it here stops a second
        // tap during the fade-out from starting another TutorialDestroy.
        if (m_wait == false) return;
        m_wait = false;
        TutorialDestroy();
    }
    /// <summary>
    /// Skips both the m_wait gate and the fade. The window is destroyed at once, the buttons are
    /// unlocked and the callback fires within this call.
    /// </summary>
    public void WindowEndUnLockForcibly()
    {
        if (m_tutorialState == TutorialWindowState.NONE) return;

        m_wait = false;
        RunDestroy(m_prefab);
    }

    void WindowCreate(BCR_TutorialWindowData.TutorialWindowID in_id)
    {
        WindowCreate(in_id, m_parent.transform);
    }

    void WindowCreate(BCR_TutorialWindowData.TutorialWindowID in_id, Transform in_parent)
    {
        // Uses the first popup entry whose m_id matches. With no entry or no window prefab nothing
        // is created, m_prefab keeps its previous value, and the caller still sets the state.
        BCR_TutorialWindowData.BCR_TutorialWindowDataPopup popData = m_datas.GetDataPopup().Find(c => c.m_id == in_id);
        if ( popData != null )
        {
            if (popData.m_tutorialWindow != null)
            {
                GameObject obj = (GameObject)Instantiate(popData.m_tutorialWindow);
                obj.transform.parent = in_parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_prefab = obj;
                TweenAlpha tw = obj.GetComponent<TweenAlpha>();
                if ( tw != null )
                {
                    // Style.Once makes the fade play a single time and end, so the reverse play in
                    // TutorialDestroy reaches onFinished.
                    tw.style = UITweener.Style.Once;
                    tw.PlayForward();
                }
                if (m_prefab.transform.GetComponent<BCR_UISetTapButton>() != null)
                {
                    m_prefab.transform.GetComponent<BCR_UISetTapButton>().SetPos(Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Differs from the Transform overload in always using m_parent and in passing _pos, a button's
    /// world position, to BCR_UISetTapButton.SetPos.
    /// </summary>
    void WindowCreate(BCR_TutorialWindowData.TutorialWindowID in_id, Vector3 _pos)
    {
        BCR_TutorialWindowData.BCR_TutorialWindowDataPopup popData = m_datas.GetDataPopup().Find(c => c.m_id == in_id);
        if (popData != null)
        {
            if (popData.m_tutorialWindow != null)
            {
                GameObject obj = (GameObject)Instantiate(popData.m_tutorialWindow);
                obj.transform.parent = m_parent.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_prefab = obj;
                TweenAlpha tw = obj.GetComponent<TweenAlpha>();
                if (tw != null)
                {
                    tw.style = UITweener.Style.Once;
                    tw.PlayForward();
                }
                if (m_prefab.transform.GetComponent<BCR_UISetTapButton>() != null)
                {
                    m_prefab.transform.GetComponent<BCR_UISetTapButton>().SetPos(_pos);
                }
            }
        }
    }

    IEnumerator WaitSeconds()
    {
        yield return new WaitForSeconds(WaitTime);
        // Only the assigned button leaves the global lock. All others stay locked until RunDestroy
        // unlocks every button.
        if ( m_unlockButton != null )
        {
            m_unlockButton.UnLock();
            m_unlockButton = null;
        }
        m_wait = true;
    }

    void TutorialDestroy()
    {
        // With no live window (none was created, or it is already destroyed), the close completes
        // at once without a fade.
        if (m_prefab == null)
        {
            UnLock();
            m_tutorialState = TutorialWindowState.NONE;
            // The callback is cleared before it runs, so a callback that opens another tutorial
            // keeps the new callback stored by that call.
            System.Action callback = m_callback;
            m_callback = null;
            if (callback != null)
            {
                callback();
            }
            return;
        }
        TweenAlpha tw = m_prefab.GetComponent<TweenAlpha>();
        if (tw != null)
        {
            // The NGUI EventDelegate calls RunDestroy by name when the reverse fade finishes. Its
            // first parameter is bound to this window, so this window is destroyed even if
            // m_prefab changes meanwhile. The state stays non-NONE until then, so IsTutorialOpen
            // returns true during the fade.
            EventDelegate delegateVal = new EventDelegate(this, "RunDestroy");
            EventDelegate.Parameter paramVal = delegateVal.parameters[0];
            paramVal.obj = m_prefab;
            tw.onFinished.Add(delegateVal);
            tw.PlayReverse();
        }
        else
        {
            RunDestroy(m_prefab);
        }
    }

    /// <summary>
    /// Final step of every close path. Afterwards the state is NONE, every button found in the
    /// scene is unlocked, and the stored callback has fired.
    /// </summary>
    void RunDestroy(GameObject _obj)
    {
        UnityEngine.GameObject.Destroy(_obj);
        UnLock();
        m_tutorialState = TutorialWindowState.NONE;
        System.Action callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback();
        }
    }

    void UnLock()
    {
        // FindObjectsOfType returns only active objects, so buttons activated after the lock were
        // never locked.
        BCR_UIButton[] buttons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (BCR_UIButton bt in buttons)
        {
            bt.UnLock();
        }
    }

    public void SetPopUnderDepth(){
        // Puts the tutorial panel one below the popup panel, so popups draw over it: with a popup
        // depth of 400 the tutorial becomes 399. A second call before SetDefaultDepthTutorial
        // overwrites the saved value with the lowered depth.
        m_prevDepthTutorial = m_panelTutorial.depth;
        m_panelTutorial.depth = (m_panelPopup.depth - 1);
    }
    public void SetDefaultDepthTutorial(){
        m_panelTutorial.depth = m_prevDepthTutorial;
    }
}
