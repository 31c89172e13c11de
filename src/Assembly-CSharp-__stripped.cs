/*
 * Drives three popups. The ranking result popup builds one row per entry in Setup. Update then
 * steps through its State values: PlayAnimation reveals ranks from the last entry to the first,
 * and Idle maps the scroll position to a centered entry. Drag callbacks snap through CenterOn, and
 * when the spring finishes the good and friend buttons are refreshed. The scroll text popup lifts
 * its line cap once the window's opening animation ends. The serial popup fetches the serial's
 * validity period, enables sending once the input is at least four characters long, and shows
 * server errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BCR;
using BCR.Network.Task;
using BCR.Network.WsTask;
using OBMEREX;
using OBMEREX.Audio;
using OBMEREX.Network;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;
using OBMEREX.Network.Task;
using OBMEREX.Ws;
using UnityEngine;

public class BCR_Popup_ResultRank : MonoBehaviour
{
	/// <summary>
	/// Groups the large rank effect objects shown in the centre while each rank is revealed.
	/// </summary>
	[Serializable]
	private struct RankIcon
	{
		public GameObject root;

		public UISprite rankIcon;

		public UISprite triangle;

		public SpriteRenderer[] textList;

		public UISprite crownIcon;

		public AnimatedAlpha rankAnimatedAlpha;

		public Animation rankAnimation;

		public Animator rankAnimator;
	}

	/// <summary>
	/// Update does nothing in Ready; Setup() moves the popup to Setup, PlayAnimation's start moves
	/// it to Animation, and its end moves it to Idle.
	/// </summary>
	private enum State
	{
		Ready,
		Setup,
		Animation,
		Idle
	}

	private const string RUN_ANIMATION = "Base Layer.BCF_EFF_RANKIcon_anim";

	private const string RUNK_ICON_ANIM = "BCF_Result_SlideIn_RankIcon_anim";

	private const string SLIDE_OUT_ANIM = "BCF_Result_SlideOut_anim";

	[SerializeField]
	private BCR_Popup_WindowL m_windowL;

	[SerializeField]
	private UIScrollView m_scrollView;

	[SerializeField]
	private UIDragScrollView m_dragScrollView;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private UIPanel m_buttonPanel;

	[SerializeField]
	private BCR_UIScrollGuideSide m_scrollGuide;

	[SerializeField]
	private RankIcon m_rankIcon;

	[SerializeField]
	private TweenAlpha[] m_tweenAlphaButton;

	[SerializeField]
	private GameObject m_rankPrefab;

	[SerializeField]
	private float m_firstWaitTime = 0.1f;

	[SerializeField]
	private float m_waitTime = 0.4f;

	private State m_state;

	private BCR_UIResultRank.Data m_centerRankData;

	/// <summary>
	/// Index into m_list of the centered entry; Setup resets it to 0 and the arrow handlers clamp
	/// it to 0..3.
	/// </summary>
	private int m_centerIndex = 1;

	private List<BCR_UIResultRank.Data> m_list;

	/// <summary>
	/// Scroll x thresholds halfway between cells, used by Idle to choose the centered index; with
	/// cellWidth 200 they are 100, 300 and 500.
	/// </summary>
	private float[] m_gridRankBorder;

	private BCR_UIButton m_goodButton;

	private BCR_UIButton m_friendButton;

	/// <summary>
	/// True from a drag start or a CenterOn call until the spring finishes in OnStoppedPanelMoving;
	/// while true, the good and friend handlers do nothing.
	/// </summary>
	private bool m_drag;

	private float m_prevX;

	/// <summary>
	/// Change of scroll x over the last frame of a drag; OnDragFinished uses it to detect a flick.
	/// </summary>
	private float m_diffX;

	private SpringPanel m_springPanel;

	/// <summary>
	/// Kept so the friend request callback marks the user who was centered when the request was
	/// sent, even if the center has moved since.
	/// </summary>
	private BCR.Network.WsTask.WsMbMatchingUser m_sendFriendUser;

	private float m_beginPositionX;

	private void Update()
	{
		switch (m_state)
		{
		case State.Setup:
			// StartCoroutine cannot start on an inactive object, so Setup state waits here until
			// the popup is active; input stays off until PlayAnimation ends.
			if (base.gameObject.activeSelf)
			{
				BCR_MainSystem.Instance.InputEnable(false);
				m_rankIcon.root.SetActive(true);
				m_dragScrollView.enabled = false;
				// Frozen at speed 0 so the rank effect does not run until PlayRankIconAnimation
				// sets speed to 1.
				m_rankIcon.rankAnimator.speed = 0f;
				m_rankIcon.rankAnimator.enabled = true;
				StartCoroutine(PlayAnimation());
				m_state = State.Animation;
			}
			break;
		case State.Animation:
			break;
		case State.Idle:
		{
			// Larger x means a later index, e.g. with borders 100/300/500, x = 250 gives index 1;
			// at index 0 the right guide is hidden, and at index 3 the left guide is hidden.
			float x = m_scrollView.transform.localPosition.x;
			int num = 3;
			if (x <= m_gridRankBorder[0])
			{
				num = 0;
				SetAlphaRightButton(0f);
				SetAlphaLeftButton(1f);
			}
			else if (x <= m_gridRankBorder[1])
			{
				num = 1;
				SetAlphaRightButton(1f);
				SetAlphaLeftButton(1f);
			}
			else if (x <= m_gridRankBorder[2])
			{
				num = 2;
				SetAlphaRightButton(1f);
				SetAlphaLeftButton(1f);
			}
			else
			{
				num = 3;
				SetAlphaRightButton(1f);
				SetAlphaLeftButton(0f);
			}
			if (m_centerIndex != num)
			{
				m_centerIndex = num;
				m_centerRankData = m_list[m_centerIndex];
			}
			// During a drag the buttons stay disabled and m_diffX holds this frame's movement
			// relative to the previous frame's x.
			if (m_drag)
			{
				m_friendButton.Disable();
				m_goodButton.Disable();
				m_diffX = m_prevX - x;
				m_prevX = x;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Both buttons are hidden for the local user's own entry; otherwise the friend button shows
	/// only when relation is 0, and each button is disabled once its action was already sent for
	/// that entry.
	/// </summary>
	private void Button()
	{
		if (m_centerRankData.mbMatchingUser.uid == BCR_UserData.Instance.GetUserId())
		{
			m_goodButton.gameObject.SetActive(false);
			m_friendButton.gameObject.SetActive(false);
		}
		else
		{
			bool flag = m_centerRankData.mbMatchingUser.relation == 0;
			m_friendButton.gameObject.SetActive(flag);
			m_goodButton.gameObject.SetActive(true);
			if (m_centerRankData.isGood)
			{
				m_goodButton.Disable();
			}
			else
			{
				m_goodButton.Enable();
			}
			if (m_centerRankData.isRequestFriend)
			{
				m_friendButton.Disable();
			}
			else
			{
				m_friendButton.Enable();
			}
		}
	}

	/// <summary>
	/// The list needs at least four entries, since PlayAnimation reads indices 0 to 3 and Idle can
	/// select index 3; the rest of the flow runs from Update once the object is active.
	/// </summary>
	public void Setup(string _title, List<BCR_UIResultRank.Data> _list)
	{
		m_list = _list;
		m_windowL.SetupTitle(_title);
		m_centerIndex = 0;
		// Rows are later placed by EndAnimation at x = -cellWidth * index, so the grid is disabled
		// here.
		m_grid.enabled = false;
		float num = m_grid.cellWidth * 0.5f;
		// Example with cellWidth 200: half is 100, giving borders 100, 300 and 500.
		m_gridRankBorder = new float[3]
		{
			m_grid.cellWidth * 0.5f,
			m_grid.cellWidth + num,
			m_grid.cellWidth * 2f + num
		};
		m_scrollView.onDragStarted = OnDragStarted;
		m_scrollView.onDragFinished = OnDragFinished;
		m_scrollView.onMomentumMove = OnMomentumMove;
		m_scrollView.onStoppedMoving = OnStoppedMoving;
		m_goodButton = m_windowL.GetButton(1);
		m_goodButton.SetClickAudio(BCR_UIButton.Audio.Select);
		m_goodButton.onClickBCR = OnButtonGood;
		m_friendButton = m_windowL.GetButton(2);
		m_friendButton.onClickBCR = OnButtonFriend;
		m_scrollGuide.SetScrollView(m_scrollView);
		TweenAlpha[] tweenAlphaButton = m_tweenAlphaButton;
		foreach (TweenAlpha tweenAlpha in tweenAlphaButton)
		{
			tweenAlpha.ResetToBeginning();
		}
		// The running index names each instantiated row, and each data item keeps a reference to
		// its own row.
		int num2 = 0;
		foreach (BCR_UIResultRank.Data item in _list)
		{
			item.mResultRank = CreateRank(num2);
			item.mResultRank.Setup(item, m_scrollView);
			num2++;
		}
		m_grid.sorting = UIGrid.Sorting.Custom;
		m_grid.onCustomSort = OnSortRankDescending;
		// Puts the button panel at the next unused depth so it draws above panels that already
		// exist.
		m_buttonPanel.depth = UIPanel.nextUnusedDepth;
		m_state = State.Setup;
	}

	private void OnDragStarted()
	{
		m_drag = true;
		m_goodButton.Disable();
		m_friendButton.Disable();
		m_beginPositionX = m_scrollView.transform.localPosition.x;
	}

	private void OnMomentumMove()
	{
	}

	/// <summary>
	/// A last-frame move of more than 2 units counts as a flick: positive diffX (x decreasing)
	/// steps right, negative steps left.
	/// </summary>
	private void OnDragFinished()
	{
		if (Mathf.Abs(m_diffX) > 2f)
		{
			if (0f < m_diffX)
			{
				OnButtonRight();
			}
			else
			{
				OnButtonLeft();
			}
			return;
		}
		// Otherwise the total move since the drag began decides; e.g. begin 300, end 320 gives +20
		// and steps left (index+1), while zero movement steps right.
		float x = m_scrollView.transform.localPosition.x;
		float num = x - m_beginPositionX;
		if (0f < num)
		{
			OnButtonLeft();
		}
		else
		{
			OnButtonRight();
		}
	}

	private void OnStoppedMoving()
	{
		// Acts only when a spring exists and has stopped; mid-transition it resumes that spring,
		// otherwise it re-centers on the current index.
		if (!(m_springPanel == null) && !m_springPanel.enabled)
		{
			if (m_drag)
			{
				m_springPanel.enabled = true;
			}
			else
			{
				CenterOn(m_centerIndex);
			}
		}
	}

	/// <summary>
	/// Runs when a CenterOn spring finishes; the buttons are refreshed for the new center before
	/// handlers are unblocked.
	/// </summary>
	private void OnStoppedPanelMoving()
	{
		Button();
		m_drag = false;
	}

	public void OnButtonRightGuide()
	{
		OnButtonRight();
		m_scrollGuide.PlayGuideRight();
	}

	private void OnButtonRight()
	{
		// Decrements and clamps, so at index 0 it stays 0 but still re-centers.
		m_centerIndex--;
		m_centerIndex = Mathf.Clamp(m_centerIndex, 0, 3);
		CenterOn(m_centerIndex);
	}

	public void OnButtonLeftGuide()
	{
		OnButtonLeft();
		m_scrollGuide.PlayGuideLeft();
	}

	private void OnButtonLeft()
	{
		// Increments and clamps to 3; at 3 it re-centers in place.
		m_centerIndex++;
		m_centerIndex = Mathf.Clamp(m_centerIndex, 0, 3);
		CenterOn(m_centerIndex);
	}

	public void OnButtonGood(BCR_UIButton _btn)
	{
		// Allowed only outside a transition, for another user, and while the websocket is
		// connected; isGood is set immediately, without waiting for a reply.
		if (!m_drag && BCR_UserData.Instance.GetUserId() != m_centerRankData.mbResultUser.uid && BCR_WebSocketManager.Instance.IsConnect())
		{
			BCR_WebSocketManager.Instance.SendResult_Good(m_centerRankData.mbResultUser.uid);
			m_centerRankData.isGood = true;
			Button();
		}
	}

	public void OnButtonFriend(BCR_UIButton _btn)
	{
		if (!m_drag && BCR_UserData.Instance.GetUserId() != m_centerRankData.mbResultUser.uid)
		{
			// Input is disabled until one of the two callbacks re-enables it; the centered user is
			// stored for the completion callback.
			BCR_NetworkInterface.RequestFriendRequest(m_centerRankData.mbResultUser.uid, OnNetworkCompleteFriend, OnNetworkErrorFriend);
			m_sendFriendUser = m_centerRankData.mbMatchingUser;
			m_centerRankData.isRequestFriend = true;
			BCR_MainSystem.Instance.InputEnable(false);
		}
	}

	private void OnNetworkCompleteFriend(ResponseParamBase _res)
	{
		// Marks the stored user as requested once and then clears it, so a repeated callback skips
		// this step.
		if (m_sendFriendUser != null)
		{
			m_sendFriendUser.SetFriendRequest();
			m_sendFriendUser = null;
		}
		BCR_MainSystem.Instance.InputEnable(true);
		Button();
		// Opens a confirmation window whose close action closes the top popup.
		BCR_PopupManager.Instance.OpenWindow1009(delegate
		{
			BCR_PopupManager.Instance.Close();
		});
	}

	private void OnNetworkErrorFriend(int _error)
	{
		BCR_MainSystem.Instance.InputEnable(true);
	}

	/// <summary>
	/// Waits m_firstWaitTime, then reveals indices 3, 2, 1 and 0 with m_waitTime between them, so
	/// the first entry ends up as m_centerRankData, matching m_centerIndex 0.
	/// </summary>
	private IEnumerator PlayAnimation()
	{
		yield return new WaitForSeconds(m_firstWaitTime);
		yield return StartCoroutine(PlayRankIconAnimation(m_list[3].mbResultUser.rank, 3));
		yield return new WaitForSeconds(m_waitTime);
		yield return StartCoroutine(PlayRankIconAnimation(m_list[2].mbResultUser.rank, 2));
		yield return new WaitForSeconds(m_waitTime);
		yield return StartCoroutine(PlayRankIconAnimation(m_list[1].mbResultUser.rank, 1));
		yield return new WaitForSeconds(m_waitTime);
		yield return StartCoroutine(PlayRankIconAnimation(m_list[0].mbResultUser.rank, 0));
		int num = 0;
		// Places row n at x = -cellWidth * n, e.g. row 2 at -400 when cellWidth is 200, which
		// pairs with CenterOn moving the scroll view to +cellWidth * index.
		foreach (BCR_UIResultRank.Data item in m_list)
		{
			float posX = m_grid.cellWidth * (float)num;
			item.mResultRank.EndAnimation(0f - posX);
			num++;
		}
		TweenAlpha[] tweenAlphaButton = m_tweenAlphaButton;
		foreach (TweenAlpha tweenAlpha in tweenAlphaButton)
		{
			tweenAlpha.PlayForward();
		}
		// Buttons, input and dragging become available only after every reveal has finished.
		Button();
		BCR_MainSystem.Instance.InputEnable(true);
		m_dragScrollView.enabled = true;
		m_state = State.Idle;
	}

	/// <summary>
	/// Sequence: the previous center row slides out; the rank effect resets to frame 0 while
	/// frozen; its texts hide; the crown shows for rank 1; and the sprite is chosen by rank. The
	/// slide-in clip then plays, the effect runs for its state length with a sound, and the
	/// slide-out clip starts. The row slides in once the slide-out is 30 percent through.
	/// </summary>
	private IEnumerator PlayRankIconAnimation(int _rank, int _index)
	{
		if (m_centerRankData != null)
		{
			m_centerRankData.mResultRank.PlaySlideOutAnimation();
			while (m_centerRankData.mResultRank.IsPlayingAnimation())
			{
				yield return null;
			}
		}
		m_centerRankData = m_list[_index];
		// The state info is captured before the restart, and its hash and length are reused below.
		AnimatorStateInfo _animInfo = m_rankIcon.rankAnimator.GetCurrentAnimatorStateInfo(0);
		m_rankIcon.rankAnimator.speed = 0f;
		m_rankIcon.rankAnimator.Play(_animInfo.nameHash, 0, 0f);
		SpriteRenderer[] textList = m_rankIcon.textList;
		foreach (SpriteRenderer sr in textList)
		{
			sr.gameObject.SetActive(false);
		}
		if (_rank == 1)
		{
			m_rankIcon.crownIcon.gameObject.SetActive(true);
			m_centerRankData.mResultRank.SetCrown();
			yield return null;
		}
		else
		{
			m_rankIcon.crownIcon.gameObject.SetActive(false);
		}
		// The sprite name is the prefix plus the rank number, e.g. rank 2 gives "UIEffect_Rank2".
		m_rankIcon.rankIcon.spriteName = "UIEffect_Rank" + _rank;
		m_rankIcon.rankAnimation[RUNK_ICON_ANIM].time = 0f;
		m_rankIcon.rankAnimation.Play(RUNK_ICON_ANIM);
		while (m_rankIcon.rankAnimation.isPlaying)
		{
			yield return null;
		}
		m_rankIcon.rankAnimator.speed = 1f;
		m_rankIcon.rankAnimator.Play(_animInfo.nameHash, 0, 0f);
		OBMEREX_AudioManager.Play("sys_result_rank");
		yield return new WaitForSeconds(_animInfo.length);
		m_rankIcon.rankAnimation[SLIDE_OUT_ANIM].time = 0f;
		m_rankIcon.rankAnimation.Play(SLIDE_OUT_ANIM);
		// Leaves the loop once the slide-out passes 30 percent or stops, so the row's slide-in
		// overlaps the icon leaving.
		while (m_rankIcon.rankAnimation[SLIDE_OUT_ANIM].normalizedTime < 0.3f && m_rankIcon.rankAnimation.IsPlaying(SLIDE_OUT_ANIM))
		{
			yield return null;
		}
		m_centerRankData.mResultRank.PlaySlideInAnimation();
		if (_rank == 1)
		{
			OBMEREX_AudioManager.Play("sys_result_rank_fp");
		}
		// Returns only when both the row animation and the icon clip have stopped.
		while (m_centerRankData.mResultRank.IsPlayingAnimation())
		{
			yield return null;
		}
		while (m_rankIcon.rankAnimation.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The target x is cellWidth * index (200 * 2 = 400) with spring strength 18; m_drag stays true
	/// until onFinished fires. If Begin returns null, m_springPanel becomes null and
	/// OnStoppedMoving ignores later stops.
	/// </summary>
	private void CenterOn(int _index)
	{
		m_drag = true;
		float x = m_grid.cellWidth * (float)_index;
		SpringPanel springPanel = SpringPanel.Begin(m_scrollView.panel.cachedGameObject, new Vector3(x, m_scrollView.transform.localPosition.y, m_scrollView.transform.localPosition.z), 18f);
		if (springPanel != null)
		{
			springPanel.onFinished = OnStoppedPanelMoving;
		}
		m_springPanel = springPanel;
	}

	private void SetAlphaRightButton(float _alpha)
	{
		m_scrollGuide.SetAlphaGuideRight(_alpha);
	}

	private void SetAlphaLeftButton(float _alpha)
	{
		m_scrollGuide.SetAlphaGuideLeft(_alpha);
	}

	/// <summary>
	/// Instantiates the row prefab under the grid at the origin with unit scale and returns its
	/// BCR_UIResultRank component.
	/// </summary>
	private BCR_UIResultRank CreateRank(int _index)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(m_rankPrefab) as GameObject;
		gameObject.name = "RankIcon(Index" + _index + ")";
		gameObject.transform.parent = m_grid.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localScale = Vector3.one;
		BCR_UIResultRank component = gameObject.GetComponent<BCR_UIResultRank>();
		return component;
	}

	/// <summary>
	/// Returns b's rank minus a's, so higher rank numbers sort first; e.g. a = 1 and b = 3 gives 2,
	/// placing a after b. Two transforms without the component compare equal.
	/// </summary>
	public static int OnSortRankDescending(Transform a, Transform b)
	{
		BCR_UIResultRank component = a.GetComponent<BCR_UIResultRank>();
		BCR_UIResultRank component2 = b.GetComponent<BCR_UIResultRank>();
		if (component == null && component2 == null)
		{
			return 0;
		}
		return component2.GetRank() - component.GetRank();
	}
}
public class BCR_Popup_ScrollList : BCR_PopupController
{
	[SerializeField]
	private UIScrollView m_scrollView;

	public void Setup()
	{
	}
}
/// <summary>
/// The label is capped at m_maxLineCount lines while the window opens, and closing restores the
/// cap.
/// </summary>
public class BCR_Popup_ScrollText : MonoBehaviour
{
	[SerializeField]
	private BCR_Popup_WindowL m_windowL;

	[SerializeField]
	private UIScrollView m_scrollView;

	[SerializeField]
	private OBMEREX_UILabel m_label;

	[SerializeField]
	private int m_maxLineCount = 17;

	private bool m_isOpen;

	public void Setup(string _title, string _body)
	{
		m_windowL.onCloseWindow = OnCloseWindow;
		m_windowL.SetupTitle(_title);
		m_label.text = _body;
		m_label.maxLineCount = m_maxLineCount;
		m_isOpen = true;
	}

	private void OnCloseWindow()
	{
		m_label.maxLineCount = m_maxLineCount;
	}

	private void Update()
	{
		// Once the open animation ends, a cap of 0 removes the line limit, and the scrollbars are
		// recomputed for the full text once.
		if (m_isOpen && !m_windowL.IsPlayAnimation())
		{
			m_label.maxLineCount = 0;
			m_scrollView.UpdateScrollbars();
			m_isOpen = false;
		}
	}
}
public class BCR_Popup_Serial : BCR_PopupController
{
	private class SerialJson
	{
		public string url = string.Empty;

		public string title_key = string.Empty;

		public string text_key = string.Empty;
	}

	/// <summary>
	/// Applied as the input's character limit.
	/// </summary>
	private const int LIMIT_SERIAL = 16;

	[SerializeField]
	private OBMEREX_UILabel m_detail;

	[SerializeField]
	private GameObject m_textBox;

	[SerializeField]
	private GameObject m_textBoxBtn;

	private UIInput m_input;

	private int m_serialID;

	/// <summary>
	/// One entry per widget under the send button, captured at setup; its count bounds the loop in
	/// UpdateSetButton.
	/// </summary>
	private List<float> m_button2_alphas = new List<float>();

	private bool m_enabled;

	/// <summary>
	/// True only when the serial was found and the current time lies inside its period; it gates
	/// input validation and the detail button.
	/// </summary>
	private bool m_limit;

	private GameObject m_error;

	private SerialJson m_serialJson;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Instantiates the input under the text box, routes both submit and change to OnInputChange,
	/// and prepares then hides the error label. It builds three buttons, starts with send disabled,
	/// and requests the serial info.
	/// </summary>
	public void Setup(int in_serialID)
	{
		BCR_ParamMessageManager instance = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		m_serialID = in_serialID;
		// Two separate delegate instances are created, one for each event list.
		EventDelegate item = new EventDelegate(this, "OnInputChange");
		EventDelegate item2 = new EventDelegate(this, "OnInputChange");
		GameObject gameObject = (GameObject)Instantiate(m_textBoxBtn);
		gameObject.transform.parent = m_textBox.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		m_input = gameObject.GetComponent<UIInput>();
		m_input.onSubmit.Add(item);
		m_input.onChange.Add(item2);
		m_input.characterLimit = LIMIT_SERIAL;
		m_input.defaultText = instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input");
		m_error = gameObject.transform.Find("BCR_Label_error").gameObject;
		m_error.SetActive(true);
		OBMEREX_UILabel component = m_error.GetComponent<OBMEREX_UILabel>();
		component.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TextBoxError6");
		m_error.SetActive(false);
		string message = instance.GetMessage(sheet, "UI_Common_Detailes2");
		string message2 = instance.GetMessage(sheet, "UI_Common_send");
		List<BCR_PopupButtonParam> param = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam
			{
				onClick = OnCloseButton,
				text = string.Empty
			},
			new BCR_PopupButtonParam
			{
				onClick = OnOpenWeb,
				text = message
			},
			new BCR_PopupButtonParam
			{
				onClick = NetworkSendPass,
				text = message2
			}
		};
		SetupButton(param);
		m_enabled = false;
		// m_buttons follows the param order: 0 close, 1 detail, 2 send.
		m_buttons[2].buttonInstance.enabled = m_enabled;
		UIWidget[] componentsInChildren = m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		for (int num = 0; num < componentsInChildren.Length; num++)
		{
			m_button2_alphas.Add(componentsInChildren[num].alpha);
		}
		UpdateSetButton();
		BCR_NetworkInterface.RequestOtherSerialcodeInfo(in_serialID, NetworkSerialInfoSuccess, NetworkSerialError);
	}

	private void NetworkSerialInfoSuccess(ResponseParamBase _res)
	{
		BCR_ParamMessageManager instance = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		TaskOtherSerialcodeInfo.HttpResponseParam httpResponseParam = (TaskOtherSerialcodeInfo.HttpResponseParam)_res;
		// Picks the entry whose id matches the requested serial; it is null when the response has
		// none.
		SerialcodeInfo serialcodeInfo = httpResponseParam.serialcode_info.Find((SerialcodeInfo c) => c.id == m_serialID);
		int nowUnixTime = OBMEREX_Utility_DateTime.GetNowUnixTime();
		if (serialcodeInfo == null)
		{
			m_limit = false;
			m_error.SetActive(true);
			OBMEREX_UILabel component = m_error.GetComponent<OBMEREX_UILabel>();
			component.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5023_Error2");
			m_input.defaultText = string.Empty;
			m_input.enabled = false;
			m_buttons[1].buttonInstance.enabled = false;
		}
		else
		{
			// Bounds are exclusive: with not_before 100 and not_after 200, only times 101 to 199
			// are valid.
			if (serialcodeInfo.not_before < nowUnixTime && serialcodeInfo.not_after > nowUnixTime)
			{
				m_limit = true;
			}
			else
			{
				m_limit = false;
				m_error.SetActive(true);
				OBMEREX_UILabel component2 = m_error.GetComponent<OBMEREX_UILabel>();
				component2.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5023_Error1");
				// Outside the period the input is limited to one character.
				m_input.characterLimit = 1;
			}
			// The info's data field is parsed as JSON; text_key and url are message keys looked up
			// in the UI sheet.
			m_serialJson = LitJson.JsonMapper.ToObject<SerialJson>(serialcodeInfo.data);
			m_detail.text = instance.GetMessage(sheet, m_serialJson.text_key);
		}
	}

	private void NetworkSerialError(int _error)
	{
	}

	private void OnInputChange()
	{
		// Ignored unless the serial is within its period; e.g. "AB12" enables send and hides the
		// error, while "AB1" shows it.
		if (!m_limit)
		{
			return;
		}
		if (m_input.value.Length >= 4)
		{
			m_enabled = true;
		}
		else
		{
			m_enabled = false;
		}
		m_error.SetActive(!m_enabled);
		UpdateSetButton();
	}

	private void OnCloseButton()
	{
		BCR_PopupManager.Instance.Close();
	}

	private void OnOpenWeb()
	{
		if (m_limit)
		{
			string url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_serialJson.url);
			BCR_PopupManager.Instance.OpenWindow5007(url, null);
		}
	}

	private void NetworkSendPass()
	{
		// Inputs containing a newline or emoji get an error popup instead of being sent.
		if (BCF_OutGame_Utility.IsContainsNewLine(m_input.value))
		{
			string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5028_TextBoxError3");
			BCR_PopupManager.Instance.OpenWindow5028(message, BCR_PopupManager.Instance.Close);
		}
		else if (BCF_OutGame_Utility.IsConstainsEmoji(m_input.value))
		{
			string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5028_TextBoxError4");
			BCR_PopupManager.Instance.OpenWindow5028(message2, BCR_PopupManager.Instance.Close);
		}
		else
		{
			BCR_NetworkInterface.RequestOtherSerialcodeRegist(0, m_input.value, NetworkSerialSendSuccess, NetworkSerialSendError);
		}
	}

	private void NetworkSerialSendSuccess(ResponseParamBase _res)
	{
		BCR_PopupManager.Instance.OpenWindow5024(OnCloseButton);
		m_error.SetActive(false);
	}

	private void NetworkSerialSendError(int _error)
	{
		// Only these two codes change the UI here; other codes do nothing in this handler.
		switch (_error)
		{
		case 903030:
			m_error.SetActive(true);
			m_error.GetComponent<OBMEREX_UILabel>().text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TextBoxError6");
			break;
		case 900030:
			BCR_PopupManager.Instance.OpenWindow5028(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5028_TextBoxError4"), BCR_PopupManager.Instance.Close);
			break;
		}
	}

	private void UpdateSetButton()
	{
		// Applies m_enabled to the send button and sets every captured widget's alpha to 1 when
		// enabled or to the disabled alpha otherwise.
		m_buttons[2].buttonInstance.enabled = m_enabled;
		UIWidget[] componentsInChildren = m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < m_button2_alphas.Count; i++)
		{
			componentsInChildren[i].alpha = ((!m_enabled) ? BCR_UI_DEFINE.ALPHA_BUTTON_DISAVLE : 1f);
		}
	}
}
