/*
 * Queues, stacks and animates popup windows built from prefabs, as a singleton driven by a state
 * machine in Update. Open instantiates a hidden popup, gives it panel depths and a z offset from a
 * running id, and queues it; Update then opens queued popups, hands over to the next one by
 * stacking the shown one when its stack mode allows, and restores stacked ones after a close. The
 * UI camera's event mask is saved on the first open, zeroed during animations, set to the popup
 * layer while a popup is open and restored once everything has closed.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

/// <summary>
/// OBMEREX ポップアップマネージャー
/// </summary>
public class OBMEREX_PopupManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_PopupManager>
{
    /// <summary>
    /// パネルの初期 深度
    /// </summary>
    public const int PanelDepth = 200;
    /// <summary>
    /// 現在のパネルの深度
    /// </summary>
    private int m_currentPanelDepth = PanelDepth;
    /// <summary>
    /// ポップアップレイヤー
    /// </summary>
    [SerializeField]
    private LayerMask m_popupLayer;

    /// <summary>
	/// 親Transform
    /// </summary>
    [SerializeField]
    protected Transform m_parentTransform;

    /// <summary>
    /// 背景を持つ場合の背景 スプライト
    /// </summary>
    [SerializeField]
    protected UISprite m_backGround;

    /// <summary>
    /// 制御する UICamera
    /// </summary>
    [SerializeField]
    protected UICamera m_uiCamera;

    /// <summary>
    /// 生成用 プレハブ
    /// </summary>
    [SerializeField]
    protected OBMEREX_PopupController[] m_prefabs;

    /// <summary>
    /// スタック用 コレクション
    /// </summary>
    Stack<PopupQue> m_popupStack;
    /// <summary>
    /// 生成待ち用 コレクション
    /// </summary>
    Queue<PopupQue> m_popupWaitQue;
    /// <summary>
    /// 現在のポップアップ 用変数
    /// </summary>
    PopupQue m_currentPopup;

    /// <summary>
    /// マネージャーの状態
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Update has no case for Init, so the state machine is idle while in it.
        /// </summary>
        Init,
        OpenAnim,
        /// <summary>
        /// A popup is shown and input reaches the popup layer; UpdateOpen decides whether a queued
        /// popup takes over.
        /// </summary>
        Open,
        /// <summary>
        /// Between popups: UpdateWait opens the next queued popup or restores one from the stack.
        /// </summary>
        Wait,
        CloseAnim,
        /// <summary>
        /// Everything has closed and the background tween may still be running; Close follows once
        /// it stops.
        /// </summary>
        CloseBackAnim,
        Close,
    }

    /// <summary>
    /// 今再生されているアニメーション用の参照
    /// </summary>
    Animation m_anim;

    /// <summary>
    /// 背景用　TweenScaleへの参照
    /// </summary>
	UITweener m_backGroundTweener;

    /// <summary>
    /// 現在のパネルの深度を返す
    /// </summary>
    public int GetCurrentPanelDepth()
    {
        return m_currentPanelDepth;
    }

    /// <summary>
    /// マネージャーの状態を返す
    /// </summary>
	/// <returns>State.</returns>
    public State GetState()
    {
        return m_state;
    }

    /// <summary>
    /// マネージャーの現在の状態
    /// </summary>
    State m_state;

    /// <summary>
    /// ユニークなＩＤ作成用 Counter
    /// </summary>
    int m_idCounter;

    /// <summary>
	/// 現在表示されているポップアップを返す
    /// </summary>
    public OBMEREX_Popup OpenPopup
    {
        get { return (m_currentPopup != null) ? m_currentPopup.popup : null; }
    }

    /// <summary>
    /// 親のTransformを返す
    /// </summary>
    public Transform ParentTransform
    {
        get { return m_parentTransform; }
    }

    /// <summary>
    /// スタックの数を返す
    /// </summary>
    public int StackCount
    {
        get { return (m_popupStack != null) ? m_popupStack.Count : 0; }
    }

    /// <summary>
    /// ポップアップを管理下に置かせる Wrapper Function
    /// </summary>
	/// <param name="_popup">Popup.</param>
    public virtual OBMEREX_Popup Open(OBMEREX_Popup _popup)
    {
		// Defaults to Normal order, stack None, origin position, no button callbacks and
		// background Enable; with None a shown popup is not replaced, so this one waits until it
		// closes.
		return Open(_popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, null, OBMEREX_PopupBackGround.Enable);
    }


    /// <summary>
    /// ポップアップを管理下に置く Wrapper Function
    /// </summary>
	/// <param name="_popup">Popup.</param>
	/// <param name="_mode">Mode.</param>
	/// <param name="_stack">Stack.</param>
    public virtual OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack)
    {
		return Open(_popup, _mode, _stack, Vector3.zero, null, OBMEREX_PopupBackGround.Enable);
    }


    /// <summary>
	/// 開く位置を指定に ポップアップを管理下に置く Wrapper Function
    /// </summary>
	/// <param name="_popup">Popup.</param>
	/// <param name="_mode">Mode.</param>
	/// <param name="_stack">Stack.</param>
	/// <param name="_openPosition">Open position.</param>
    public virtual OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition)
    {
		return Open(_popup, _mode, _stack, _openPosition, null, OBMEREX_PopupBackGround.Enable);
    }

    /// <summary>
    /// ポップアップを実際に管理下に置く機能
    /// </summary>
	/// <param name="_popup">Popup.</param>
	/// <param name="_mode">Mode.</param>
	/// <param name="_stack">Stack.</param>
	/// <param name="_openPosition">Open position.</param>
	/// <param name="_buttonCallbacks">Button callbacks.</param>
	/// <param name="_background">Background.</param>
	public virtual OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition, Action[] _buttonCallbacks, OBMEREX_PopupBackGround _background)
    {
        // 全て閉じている状態から開いた場合の処理
        if (IsClose())
        {
            // Starting from fully closed resets ids and depths and saves the camera's current
            // mask, which is restored when everything closes again.
            m_idCounter = 0;
            m_currentPanelDepth = PanelDepth;
            m_layerMask = (int)m_uiCamera.eventReceiverMask;
        }


        // ユニークなＩＤをPopQueに登録しておく
        PopupQue que = new PopupQue();
        que.state = PopupQue.State.WaitQue;
        // The id sets the popup's z offset, panel depths and name prefix in CreatePopup; ids
        // restart at 0 only after all popups have closed.
        que.id = m_idCounter;
        ++m_idCounter;

		que.popup = _popup;
		que.mode = _mode;
        que.background = _background;
		que.openPosition = _openPosition;

        // Taken before creation: the background is only switched here when no popup is currently
        // shown.
        bool popup_undone = (m_currentPopup != null);

        // ポップアップの生成
        if (!CreatePopup(que))
        {
            // Nothing is queued and the camera mask is untouched when instantiation fails.
            return null;
        }

        // Blocks all UI input until the popup finishes opening; OnOpenPopup then sets the mask to
        // the popup layer.
        m_uiCamera.eventReceiverMask.value = 0;

		if (!popup_undone) 
		{
			SetBackGround(que.background == OBMEREX_PopupBackGround.Enable);
        }

		// 前のスタックが現在ある場合は、そのスタック情報を変更する
        if (m_currentPopup != null)
        {
            // The stack argument applies to the popup already shown, deciding whether it is closed
            // and stacked, kept open underneath, or left alone when this one takes over; with no
            // shown popup it has no effect.
            m_currentPopup.stack = _stack;
        }


        // ポップアップを実際に待ちキューに登録
        if (que.mode == OBMEREX_PopupOpenMode.Normal)
        {
            m_popupWaitQue.Enqueue(que);
        }
		else if ((que.mode == OBMEREX_PopupOpenMode.WaitForce) || (que.mode == OBMEREX_PopupOpenMode.Force))
        {
            // WaitForce and Force put the new entry at the front and keep the order of the rest;
            // only Force also makes UpdateOpen replace a shown popup whose forceClose is false.
            var values = m_popupWaitQue.ToArray();
            m_popupWaitQue.Clear();
            m_popupWaitQue.Enqueue(que);
            foreach (var value in values)
            {
                m_popupWaitQue.Enqueue(value);
            }
        }

     
        // ボタンにコールバックイベントが入っている場合は、ボタンに登録する
        if (_popup.controller != null)
        {
            if (_buttonCallbacks != null)
            {
                for (int i = 0; i < _buttonCallbacks.Length; ++i)
                {
                    // Callback i goes to button i; AddCallBack clamps the index, so extra
                    // callbacks land on the last button. This must follow CreatePopup, which fills
                    // in the button instances.
                    _popup.controller.AddCallBack(_buttonCallbacks[i], i);
                }
            }
        }

        // Restarts the state machine when idle or fading out; in other states the new entry is
        // picked up after the current animation or by UpdateOpen.
        if (m_state == State.Close || m_state == State.CloseBackAnim)
        {
            m_state = State.Wait;
        }
		return _popup;
    }

    /// <summary>
    /// 最後に開いたポップアップを閉じる
    /// </summary>
    public virtual void Close()
    {
        if (m_currentPopup != null)
        {
            // m_anim is non-null during an open or close animation, so Close is ignored until
            // OnOpenPopup or OnClosePopup clears it.
            if (m_anim == null)
            {
                m_uiCamera.eventReceiverMask = 0;
                m_anim = m_currentPopup.popup.controller.PlayCloseAnimation(m_currentPopup.openPosition);
                m_state = State.CloseAnim;
            }
        }
        else
        {
            // 待ちキューに溜まっている最後のポップアップを削除
            if (m_popupWaitQue.IsNullOrEmpty() == false)
            {
                // Without a shown popup, the entry at the front of the wait queue is discarded and
                // reported as closed before the background fades out.
                PopupQue que = m_popupWaitQue.Dequeue();
                if (que.popup.animFinished != null)
                {
                    que.popup.animFinished(que.popup, true);
                }
                Destroy(que);
                m_uiCamera.eventReceiverMask = m_layerMask;
                SetBackGround(false);
                m_state = State.CloseBackAnim;
            }
        }
    }

    bool m_isCloseAll;

    /// <summary>
	/// ポップアップで管理しているものを全て削除する
    /// </summary>
    public void CloseAll()
    {
        if (m_currentPopup != null)
        {
            if (m_anim == null)
            {
                m_uiCamera.eventReceiverMask = 0;
                m_anim = m_currentPopup.popup.controller.PlayCloseAnimation(m_currentPopup.openPosition);
                m_state = State.CloseAnim;
                // Makes OnClosePopup destroy every stacked popup after this close animation ends.
                m_isCloseAll = true;

                // 待ちキューは即削除する
                foreach (PopupQue value in m_popupWaitQue)
                {
                    if (value.popup.animFinished != null)
                    {
                        value.popup.animFinished(value.popup, true);
                    }
                    Destroy(value);
                }
                // Clearing the queue first also means OnClosePopup destroys the shown popup
                // instead of stacking it, since ClosePush stacking needs a queued popup.
                m_popupWaitQue.Clear();
            }
        }
        else
        {
            // 待ちキューに溜まっている最後のポップアップを削除
            if (m_popupWaitQue.IsNullOrEmpty() == false)
            {
                foreach (PopupQue value in m_popupWaitQue)
                {
                    if (value.popup.animFinished != null)
                    {
                        value.popup.animFinished(value.popup, true);
                    }
                    Destroy(value);
                }
                m_popupWaitQue.Clear();
                m_uiCamera.eventReceiverMask = m_layerMask;
                SetBackGround(false);
                m_state = State.CloseBackAnim;
            }
        }
    }

    /// <summary>
    /// ポップアップが開いているかどうか
    /// </summary>
    public bool IsOpen()
    {
        return !IsClose();
    }

    /// <summary>
    /// ポップアップが全て閉じているかどうか
    /// </summary>
    public bool IsClose()
    {
        return m_state == State.Close;
    }

    /// <summary>
    /// 開くアニメーション中かどうか
    /// </summary>
    public bool IsOpenAnimation()
    {
        return m_state == State.OpenAnim;
    }

    /// <summary>
    /// 閉じるアニメーション中かどうか
    /// </summary>
    public bool IsCloseAnimation()
    {
        return m_state == State.CloseAnim;
    }

    /// <summary>
    /// 入力の有効・無効を切り替える
    /// </summary>
    /// <param name="_enabled">If set to <c>true</c> enabled.</param>
    public void InputEnable(bool _enabled)
    {
        if (IsClose())
        {
            return;
        }

        if (_enabled)
        {
            // Enabling restores the mask saved at the first open, not m_popupLayer, which
            // OnOpenPopup uses.
            m_uiCamera.eventReceiverMask = m_layerMask;
        }
        else
        {
            m_uiCamera.eventReceiverMask = 0;
        }
    }


    /// <summary>
    /// スタックへのプッシュ
    /// </summary>
	/// <param name="_que">Que.</param>
    void StackPush(PopupQue _que)
    {
        // ClosePush closes the shown popup and stacks it hidden when its close animation ends;
        // Push stacks it still visible as StackOpen and opens the queued one straight away; any
        // other value leaves the shown popup in place.
        if (m_currentPopup.stack == OBMEREX_PopupStack.ClosePush)
        {
            Close();
        }
        else if (m_currentPopup.stack == OBMEREX_PopupStack.Push)
        {
            m_currentPopup.state = PopupQue.State.StackOpen;
            m_popupStack.Push(m_currentPopup);
            // Called while m_currentPopup is still the outgoing popup, so the background is lifted
            // above it before the next one is dequeued.
            OnMoveBackGround();
            m_currentPopup = m_popupWaitQue.Dequeue();
            SetBackGround(m_currentPopup.background == OBMEREX_PopupBackGround.Enable);
            PlayPopupAnimation();
        }

    }

    /// <summary>
    /// アニメーションを再生
    /// </summary>
    void PlayPopupAnimation()
    {
        m_state = State.OpenAnim;
        // CreatePopup left the instance inactive, so it is only shown here.
        m_currentPopup.popup.controller.gameObject.SetActive(true);
        // Storing the animation blocks Close and CloseAll until OnOpenPopup clears it.
        m_anim = m_currentPopup.popup.controller.PlayOpenAnimation(m_currentPopup.openPosition);
        m_currentPopup.state = PopupQue.State.Open;
    }

    /// <summary>
    /// ポップアップの解放
    /// </summary>
    /// <param name="_que">Que.</param>
    void Destroy(PopupQue _que)
    {
        OBMEREX_Popup popup = _que.popup;
        // Calls the controller's Destroy and then clears the popup's prefab, controller and
        // callback, so callers holding that OBMEREX_Popup see nulls afterwards.
        popup.controller.Destroy();
        popup.Clear();
    }

	/// <summary>
	/// 各ポップアップの状態
	/// </summary>
    class PopupQue
    {
		/// <summary>
		/// ポップアップの状態
		/// </summary>
        public enum State
        {
            /// <summary>
            /// Waiting in m_popupWaitQue, created but inactive.
            /// </summary>
            WaitQue,
            Open,
            /// <summary>
            /// On the stack and hidden, after a ClosePush close.
            /// </summary>
            Stack,

            // スタックしたのを開いた状態
            StackOpen,
        }

		/// <summary>
		/// ID
		/// </summary>
        public int id;

		/// <summary>
		/// ポップアップインスタンス
		/// </summary>
        public OBMEREX_Popup popup;

		/// <summary>
		/// ポップアップキューの状態
		/// </summary>
        public State state;

		// 開くタイプ
        public OBMEREX_PopupOpenMode mode;

        /// <summary>
        /// スタックの扱い
        /// </summary>
        public OBMEREX_PopupStack stack;
        public OBMEREX_PopupBackGround background;
        
		// 開く位置
		public Vector3 openPosition;
		
		// 親のパネルの深度を取得するのに使用する
        public UIPanel panel;
        /// <summary>
        /// All UIPanels of the instance, sorted by depth in CreatePopup; RefreshPanel refreshes
        /// them.
        /// </summary>
        public UIPanel[] panels;
	}

    /// <summary>
    /// 背景の移動処理
    /// </summary>
    /// <param name="_isSetBackground">If set to <c>true</c> is set background.</param>
    void OnMoveBackGround(bool _isSetBackground = false)
    {
        // Example: a stacked popup with id 0 has panels at 200 and 201, so the background panel
        // gets 208, above it and below a popup with id 1 starting at 210; with an empty stack, or
        // during CloseAll, it gets 199, just under the first popup.
        if (m_popupStack.Count >= 1 && m_isCloseAll == false)
        {
            PopupQue que = m_popupStack.Peek();
            if (que != null)
            {
                if (que.panel == null)
                {
                    // Sorted ascending so panels[0] is the lowest-depth panel.
                    UIPanel[] panels = que.popup.controller.GetComponentsInChildren<UIPanel>();
                    Array.Sort(panels,
                        delegate(UIPanel a, UIPanel b)
                        {
                            return a.depth - b.depth;
                        }
                    );
                    que.panel = panels[0];
                }
                
				m_backGroundPanel.depth = que.panel.depth + 8;
            }
        }
        else
        {
            m_backGroundPanel.depth = PanelDepth -1;
        }

        // True skips applying m_currentPopup's background setting.
        if (_isSetBackground == false)
        {
            SetBackGround(m_currentPopup.background == OBMEREX_PopupBackGround.Enable);
        }
    }

    /// <summary>
    /// UIパネルの更新
    /// </summary>
    public void RefreshPanel()
    {
        // Needs m_currentPopup set; called every frame while opening and once when opened.
        foreach (UIPanel panel in m_currentPopup.panels)
        {
            panel.Refresh();
        }
    }

    private int m_layerMask;
    private UIPanel m_backGroundPanel;

    /// <summary>
	/// 更新
    /// </summary>
    protected virtual void Update()
    {
        switch (m_state)
        {
            case State.OpenAnim:
                UpdateOpenAnim();
                break;
            case State.Open:
                UpdateOpen();
                break;
            case State.CloseAnim:
                UpdateCloseAnim();
                break;
            case State.Close:
                UpdateClose();
                break;
            case State.CloseBackAnim:
                UpdateCloseBackAnim();
                break;
            case State.Wait:
                UpdateWait();
                break;
        }
    }

    /// <summary>
    /// アニメーションが開く状態更新
    /// </summary>
    private void UpdateOpenAnim()
    {
        RefreshPanel();
        if (m_currentPopup != null)
        {
            // IsPlayAnimation covers both the Animation clip and the position tween started by
            // PlayOpenAnimation.
            if (m_currentPopup.popup.controller.IsPlayAnimation() == false)
            {
                OnOpenPopup(m_currentPopup.popup);
            }
        }
    }

    /// <summary>
    /// 開いた状態
    /// </summary>
    private void UpdateOpen()
    {
        if (IsInvalidQue() == false)
        {
            // Only acts when something is queued: a Force entry or a shown popup with forceClose
            // set hands over through StackPush; otherwise the queued popup waits until the shown
            // one is closed.
            PopupQue que = m_popupWaitQue.Peek();
            if (que.mode == OBMEREX_PopupOpenMode.Force)
            {
                StackPush(que);
            }
            else if (m_currentPopup.popup.forceClose)
            {
                StackPush(que);
            }
        }
    }

    /// <summary>
    /// アニメーションが閉じる状態更新
    /// </summary>
    private void UpdateCloseAnim()
    {
        if (m_currentPopup != null)
        {
            if (m_currentPopup.popup.controller.IsPlayAnimation() == false)
            {
                OnClosePopup(m_currentPopup.popup);
            }
        }
    }

    /// <summary>
    /// 待ち状態更新
    /// </summary>
    private void UpdateWait()
    {
        if (IsInvalidQue() == false)
        {
            // Queued popups open before stacked ones are restored.
            m_currentPopup = m_popupWaitQue.Dequeue();
            PlayPopupAnimation();
            OnMoveBackGround(true);
        }
        else if (IsInvalidStack() == false)
        {
            // The stack is last in, first out, so the most recently stacked popup comes back
            // first; a StackOpen one is still visible and only runs OnOpenPopup, a hidden one
            // plays its open animation again.
            m_currentPopup = m_popupStack.Pop();
            OnMoveBackGround();
            if (m_currentPopup.state == PopupQue.State.StackOpen)
            {
                OnOpenPopup(m_currentPopup.popup);
            }
            else
            {
                PlayPopupAnimation();
            }
        }
    }

    /// <summary>
    /// 背景の状態更新
    /// </summary>
    private void UpdateCloseBackAnim()
    {
        if (m_backGroundTweener != null)
        {
			// Finishes only once the background tween is no longer enabled; without a tweener it
			// closes at once.
			if (m_backGroundTweener.enabled == false)
			{
				m_state = State.Close;
			}
		}
        else
        {
            m_state = State.Close;
        }
    }

    /// <summary>
    /// 閉じた 状態更新
    /// </summary>
    private void UpdateClose()
    {
    }
    /// <summary>
    /// コールバック、開いた瞬間に呼ばれる
    /// </summary>
    /// <param name="_popup">Popup.</param>
    protected virtual void OnOpenPopup(OBMEREX_Popup _popup)
    {
        if (m_currentPopup.popup.animFinished != null)
        {
            // false tells the callback the popup has opened; OnClosePopup passes true.
            m_currentPopup.popup.animFinished(m_currentPopup.popup, false);
        }
        RefreshPanel();
        m_anim = null;
        // From here only the popup layer receives UI input.
        m_uiCamera.eventReceiverMask.value = m_popupLayer.value;
        m_currentPopup.state = PopupQue.State.Open;
        m_state = State.Open;
    }
    /// <summary>
    /// コールバック、閉じた瞬間に呼ばれる
    /// </summary>
    /// <param name="_popup">Popup.</param>
    protected virtual void OnClosePopup(OBMEREX_Popup _popup)
    {
        if (m_currentPopup.popup.animFinished != null)
        {
            m_currentPopup.popup.animFinished(m_currentPopup.popup, true);
        }

        // A ClosePush popup is kept, hidden, only when another popup is queued to replace it;
        // otherwise it is destroyed.
        if (m_currentPopup.stack == OBMEREX_PopupStack.ClosePush && IsInvalidQue() == false)
        {
            m_currentPopup.popup.controller.gameObject.SetActive(false);
            m_currentPopup.state = PopupQue.State.Stack;
            m_popupStack.Push(m_currentPopup);
        }
        else
        {
            Destroy(m_currentPopup);
        }

        // Runs with m_currentPopup still set, and OnMoveBackGround puts the background panel back
        // at 199 because m_isCloseAll is still true.
        if (m_isCloseAll)
        {
            foreach (PopupQue que in m_popupStack)
            {
                if (que.popup.animFinished != null)
                {
                    que.popup.animFinished(que.popup, true);
                }
                Destroy(que);
            }
            m_popupStack.Clear();
            OnMoveBackGround();
            m_isCloseAll = false;
        }

        // With nothing queued or stacked, input and background are restored and the background
        // fade runs in CloseBackAnim; otherwise Wait opens what remains.
        if (IsInvalidQue() && IsInvalidStack())
        {
            m_uiCamera.eventReceiverMask = m_layerMask;
            SetBackGround(false);
            m_state = State.CloseBackAnim;
        }
        else
        {
            m_state = State.Wait;
        }
        m_currentPopup = null;
        m_anim = null;
    }
    private void Start()
    {
        m_state = State.Close;

        if (m_backGroundPanel == null)
        {
            // The background's panel is what OnMoveBackGround reorders; it is found once via
            // NGUITools.FindInParents.
            m_backGroundPanel = NGUITools.FindInParents<UIPanel>(m_backGround.gameObject);
        }
        // Open, Close and the Update handlers need these, so Start must run before any popup is
        // opened.
        m_popupStack = new Stack<PopupQue>();
        m_popupWaitQue = new Queue<PopupQue>();
    }

    protected override void Initialize()
    {
        m_state = State.Init;
        base.Initialize();
        m_idCounter = 0;
    }

    bool IsInvalidQue()
    {
        return m_popupWaitQue.Count <= 0;
    }
    bool IsInvalidStack()
    {
        return m_popupStack.Count <= 0;
    }

    /// <summary>
    /// ポップアッププレハブから生成
    /// </summary>
    /// <returns><c>true</c>, if popup was created, <c>false</c> otherwise.</returns>
    /// <param name="_que">Que.</param>
    bool CreatePopup(PopupQue _que)
    {
        if (_que.popup.prefab == null)
        {
            Debug.LogError("Error CreatePopup: prefab is null");
            return false;
        }

        GameObject go = null;
        go = Instantiate(_que.popup.prefab) as GameObject;
        if (go == null)
        {
            Debug.LogError("Error CreatePopup: Create Instance is null");
            return false;
        }

        if (_que.popup.controller == null)
        {
            // A controller already set on the popup is kept; otherwise it is taken from the new
            // instance, and the instance is destroyed when it has none.
            _que.popup.controller = go.GetComponent(typeof(OBMEREX_PopupController)) as OBMEREX_PopupController;
        }

        if (_que.popup.controller == null)
        {
            Debug.LogError("Not attached popup_controller component.");
            GameObject.Destroy(go);
            return false;
        }
        go.transform.parent = m_parentTransform;
        // Each id shifts the popup by -10 on z: id 2 sits at z -20, and its name becomes 02_ plus
        // the instance name.
        go.transform.SetLocalPosition(0, 0, -_que.id * 10);
        go.transform.localScale = Vector3.one;
        go.name = _que.id.ToString("00") + "_" + go.name;

        for (int i = 0; i < _que.popup.controller.CountButton; ++i)
        {
            var button = _que.popup.controller[i];
            if (button.type == OBMEREX_PopupController.PopupButton.PrefabType.Prefab)
            {
                GameObject wk = Instantiate(button.button) as GameObject;
                // Prefab buttons are instantiated under their root, take the root's layer and are
                // reset to local origin and unit scale; scene buttons are used as they are.
                OBMEREX_Utility_Function.SetLayerInChildren(wk, button.root.gameObject.layer);

                wk.transform.parent = button.root;
                wk.transform.localPosition = Vector3.zero;
                wk.transform.localScale = Vector3.one;
                button.buttonInstance = wk.GetComponent<UIButton>();
            }
            else if (button.type == OBMEREX_PopupController.PopupButton.PrefabType.PrefabInstance)
            {
                button.buttonInstance = button.button.GetComponent<UIButton>();
            }
        }

        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>();

        _que.panels = panels;
        
        // Sorting keeps the prefab's relative panel order while depths are rewritten; since it
        // sorts in place, que.panels ends up sorted too.
        Array.Sort(panels,
            delegate(UIPanel a, UIPanel b)
            {
                return a.depth - b.depth;
            }
        );

        // Example: id 1 with three panels gives depths 210, 211 and 212; ten depths per id keep
        // popups apart as long as each has at most ten panels.
        m_currentPanelDepth = PanelDepth + _que.id * 10;
        foreach (var panel in panels)
        {
			panel.depth = m_currentPanelDepth;
            ++m_currentPanelDepth;
            if (_que.panel == null)
            {
                _que.panel = panel;
            }
        }

        BoxCollider collider = _que.popup.controller.GetCollider();
        collider.size = new Vector3(1280, 2560, 1);

        go.SetActive(false);
        return true;
    }

    /// <summary>
    /// 背景のセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    void SetBackGround(bool flag)
    {
        if (m_backGround != null)
        {
            m_backGround.enabled = flag;
            m_backGroundTweener = m_backGround.GetComponent<UITweener>();
            if (m_backGroundTweener != null)
            {
                // With a tweener, hiding plays it forward while leaving the sprite enabled so the
                // fade stays visible, and showing plays it in reverse; without one the sprite is
                // only toggled.
                if (flag == false)
                {
                    m_backGroundTweener.PlayForward();
                    m_backGround.enabled = true;

                }
                else
                {
                    m_backGroundTweener.PlayReverse();
                }

                m_backGroundTweener.enabled = true;
            }
        }
    }
}
