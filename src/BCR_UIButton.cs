using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBMEREX.Audio;

[AddComponentMenu("BCR/UI/Button/BCR_UIButton")]
public class BCR_UIButton : UIButton
{
	/// <summary>
	/// PlayAudio maps Select, Cancel, Error and Cursor to a clip name; Invalid and NotSet map to
	/// none, so nothing plays for them. SetClickAudio treats NotSet as "keep the current click
	/// sound".
	/// </summary>
	public enum Audio
	{
		Select,
		Cancel,
		Error,
		Cursor,
		Invalid = 999,
		NotSet = 1000,
	}

	/// <summary>
	/// The numbers match the tweenGroup values that SearchTweenColor filters on (1, 2, 3, 4),
	/// though the lookups there use literal numbers.
	/// </summary>
	public enum TweenColorGroup
	{
		Pressed = 1,
		Decide = 2,
		Disable = 3,
		Normal = 4
	}

	private enum ColorState
	{
		Normal = 0,
		Pressed = 1,
		Decided = 2,
		Disable = 3
	}

	[SerializeField]
	private UISprite m_sprite;

	/// <summary>
	/// Played on each press-down that gets past the lock and enabled checks, even when auto color
	/// is off; the NotSet default plays nothing.
	/// </summary>
	[SerializeField]
	private Audio m_onPressedAudio = Audio.NotSet;

	/// <summary>
	/// Played only by UnHold, when a release ends a hold that had fired.
	/// </summary>
	[SerializeField]
	private Audio m_onUnHoldAudio = Audio.NotSet;

	[SerializeField]
	private OBMEREX_UILabel m_label;

	[SerializeField]
	private GameObject m_overlayPressed;

	[SerializeField]
	private GameObject m_overlayDecided;

	[SerializeField]
	private TweenColor m_iconDecidedTweenColor;

	[SerializeField]
	private TweenColor m_iconTweenColor;

	/// <summary>
	/// Has no initializer, so it starts as Select, the enum's zero value, unless the inspector or
	/// SetClickAudio changes it.
	/// </summary>
	[SerializeField]
	private Audio m_onClickAudio;

	/// <summary>
	/// When true, OnPress starts a timer that Update checks against HoldDuration, and a release
	/// that ends a hold suppresses the click.
	/// </summary>
	[SerializeField]
	private bool m_enabledHold;

	/// <summary>
	/// Run once per press when the hold fires in Update; onUnHold runs from UnHold when that hold
	/// is released.
	/// </summary>
	public List<EventDelegate> onHold = new List<EventDelegate>();

	public List<EventDelegate> onUnHold = new List<EventDelegate>();

	/// <summary>
	/// realtimeSinceStartup at press-down, or -1 when no press is being timed. Update only times
	/// values above zero, and release, drag-over and drag-out put it back to -1.
	/// </summary>
	private float m_pressedStartTime = -1f;

	/// <summary>
	/// In seconds. Example: pressed at 10.0, an Update at 10.61 sees 0.61 &gt; 0.6 and fires the
	/// hold.
	/// </summary>
	public const float HoldDuration = 0.6f;

	private UIDragScrollView m_dragScrollView;

	private BCR_UIRequestImage m_requestImage;

	private TweenColor m_labelTweenColor;

	private TweenColor m_labelDisableTweenColor;

	private TweenColor m_overlayPressedTweenColor1;

	private TweenColor m_overlayPressedTweenColor2;

	private TweenColor m_overlayPressedTweenColor4;

	private TweenColor m_overlayDecidedTweenColor;

	private bool m_autoColor = true;

	private bool m_autoReverse = true;

	private bool m_isHold;

	/// <summary>
	/// Set when a release ended a hold and cleared on the next press-down, so the OnClick that
	/// follows that release sees it through UnHold and skips the click.
	/// </summary>
	private bool m_isUnHold;

	/// <summary>
	/// While true, press, select, click, hover and drag handlers return at once.
	/// </summary>
	private bool m_isLock;

	/// <summary>
	/// While true, OnPress and OnDragOut skip UIButton's own handling but still run this class's
	/// hold, audio and color steps.
	/// </summary>
	private bool m_isBase;

	private bool m_isLockDragOut;

	/// <summary>
	/// Set by OnClick. The next OnPress that reaches the color steps snaps the tweens to their
	/// start values first and clears it again.
	/// </summary>
	private bool m_pressed;

	private ColorState m_colorState;

	/// <summary>
	/// Tweens started by DecidedTweenColor; Update reverses all of them once every one has stopped.
	/// </summary>
	private List<TweenColor> m_decidedAnimList = new List<TweenColor>();

	private UISprite m_overlayPressedSprite;

	private UISprite m_overlayDecidedSprite;

	/// <summary>
	/// Called by OnClickButton, which AddEditorOnClickDelegate registers in onClick.
	/// </summary>
	public Action<BCR_UIButton> onClickBCR;
	public delegate void OnClickDelegate();

	/// <summary>
	/// Receives true when a hold fires and false when it is released.
	/// </summary>
	public Action<BCR_UIButton, bool> onHoldBCR;

	/// <summary>
	/// True only when CheckOverlay placed the lock itself, so CloseOverlay leaves a lock it found
	/// already set.
	/// </summary>
	private bool m_lockSave;

	public UILabel GetLabel()
	{
		return m_label;
	}

	private ColorState GetColorState()
	{
		return m_colorState;
	}

	public void SetAutoColorMode(bool _enabled)
	{
		m_autoColor = _enabled;
	}

	public void SetAutoAnimationReverseMode(bool _enabled)
	{
		m_autoReverse = _enabled;
	}

	public void SetEnalbedHold(bool _enalbed)
	{
		m_enabledHold = _enalbed;
	}

	public bool IsHold
	{
		get
		{
			return m_isHold;
		}
	}

	public Color GetColor()
	{
		return m_sprite.color;
	}

	public void SetColor(Color _color)
	{
		m_sprite.color = _color;
	}

	public UIDragScrollView GetDragScrollView()
	{
		if (m_dragScrollView == null)
		{
			m_dragScrollView = GetComponent<UIDragScrollView>();
		}
		return m_dragScrollView;
	}

	/// <summary>
	/// Fills in the label, drag-scroll view and image request when the inspector left them empty.
	/// The overlays are activated here because DecidedTweenColor only plays tweens whose object is
	/// activeSelf. Finish callbacks are then bound and the tweens gathered.
	/// </summary>
	private void Awake()
	{
		if (m_label == null)
		{
			m_label = GetComponentInChildren<OBMEREX_UILabel>();
		}
		if (m_dragScrollView == null)
		{
			m_dragScrollView = GetComponent<UIDragScrollView>();
		}
		if (m_requestImage == null)
		{
			m_requestImage = GetComponent<BCR_UIRequestImage>();
		}
		SetActiveOverlay(true);
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.AddOnFinished(OnFinishDecidedIconTweenColor);
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.AddOnFinished(OnFinishIconTweenColor);
		}
		SearchTweenColor();
	}

	/// <summary>
	/// Handles the decided-color auto reverse and the hold timer. The IsNullOrEmpty guard matters
	/// because All on an empty list is true and would reverse every frame.
	/// </summary>
	private void Update()
	{
		if (m_autoReverse && !OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_decidedAnimList) && m_decidedAnimList.All((TweenColor c) => !c.enabled || !c.gameObject.activeInHierarchy))
		{
			DecidedTweenColorReverse();
			m_decidedAnimList.Clear();
		}
		// m_isHold turns true when the hold fires, so onHold runs once per press.
		if (m_enabledHold && !m_isHold && m_pressedStartTime > 0f)
		{
			var current = Time.realtimeSinceStartup - m_pressedStartTime;
			if (current > HoldDuration)
			{
				m_isHold = true;
				EventDelegate.Execute(onHold);
				if (onHoldBCR != null)
				{
					onHoldBCR(this, true);
				}
			}
		}
	}

	/// <summary>
	/// Stops every tween so none keeps writing colors during teardown.
	/// </summary>
	private void OnDestroy()
	{
		DisableTweenColor();
	}

	/// <summary>
	/// Fetches the TweenColor components on the label and overlays, disables them all so none plays
	/// on its own, and keeps the one per tweenGroup that the press, decided and disable animations
	/// use. Lookups already filled are skipped, so calling it again does not bind callbacks twice.
	/// </summary>
	private void SearchTweenColor()
	{
		if (m_label != null && (m_labelTweenColor == null || m_labelDisableTweenColor == null))
		{
			TweenColor[] array = m_label.GetComponents<TweenColor>();
			if (!OBMEREX_IEnumerableExtensions.IsNullOrEmpty(array))
			{
				OBMEREX_IEnumerableExtensions.ForEach(array, delegate(TweenColor c)
				{
					c.enabled = false;
				});
				// FirstOrDefault returns null when no tween on the label has group 2 or 3, and
				// AddOnFinished cannot be called on null, so each result is checked first.
				m_labelTweenColor = array.FirstOrDefault((TweenColor c) => c.tweenGroup == 2);
				if (m_labelTweenColor != null)
				{
					m_labelTweenColor.AddOnFinished(OnFinishLabelTweenColor);
				}
				m_labelDisableTweenColor = array.FirstOrDefault((TweenColor c) => c.tweenGroup == 3);
				if (m_labelDisableTweenColor != null)
				{
					m_labelDisableTweenColor.AddOnFinished(OnFinshDisableTweenColor);
				}
			}
		}
		if (m_overlayPressed != null)
		{
			// Kept so OnDisable can hide the overlay by alpha.
			m_overlayPressedSprite = m_overlayPressed.GetComponent<UISprite>();
			if (m_overlayPressedTweenColor1 == null || m_overlayPressedTweenColor2 == null || m_overlayPressedTweenColor4 == null)
			{
				TweenColor[] array2 = m_overlayPressed.GetComponents<TweenColor>();
				if (!OBMEREX_IEnumerableExtensions.IsNullOrEmpty(array2))
				{
					OBMEREX_IEnumerableExtensions.ForEach(array2, delegate(TweenColor c)
					{
						c.enabled = false;
					});
					// Group 1 is the press tween, group 2 the decided tween and group 4 the one
					// DecidedTweenColorReverse plays forward.
					m_overlayPressedTweenColor1 = array2.FirstOrDefault((TweenColor c) => c.tweenGroup == 1);
					if (m_overlayPressedTweenColor1 != null)
					{
						m_overlayPressedTweenColor1.AddOnFinished(OnFinishPressedTweenColor1);
					}
					m_overlayPressedTweenColor2 = array2.FirstOrDefault((TweenColor c) => c.tweenGroup == 2);
					if (m_overlayPressedTweenColor2 != null)
					{
						m_overlayPressedTweenColor2.AddOnFinished(OnFinishPressedTweenColor2);
					}
					m_overlayPressedTweenColor4 = array2.FirstOrDefault((TweenColor c) => c.tweenGroup == 4);
					if (m_overlayPressedTweenColor4 != null)
					{
						m_overlayPressedTweenColor4.AddOnFinished(OnfinishPressedTweenColor4);
					}
				}
			}
		}
		if (m_overlayDecided != null)
		{
			m_overlayDecidedSprite = m_overlayDecided.GetComponent<UISprite>();
			if (m_overlayDecidedTweenColor == null)
			{
				TweenColor[] array3 = m_overlayDecided.GetComponents<TweenColor>();
				if (!OBMEREX_IEnumerableExtensions.IsNullOrEmpty(array3))
				{
					OBMEREX_IEnumerableExtensions.ForEach(array3, delegate(TweenColor c)
					{
						c.enabled = false;
					});
					m_overlayDecidedTweenColor = array3.FirstOrDefault((TweenColor c) => c.tweenGroup == 2);
					m_overlayDecidedTweenColor.AddOnFinished(OnFinishDecidedTweenColor);
				}
			}
		}
	}

	private void OnFinishLabelTweenColor()
	{
	}

	private void OnFinshDisableTweenColor()
	{
	}

	private void OnFinishPressedTweenColor1()
	{
	}

	private void OnFinishPressedTweenColor2()
	{
	}

	private void OnfinishPressedTweenColor4()
	{
	}

	private void OnFinishDecidedTweenColor()
	{
	}

	private void OnFinishDecidedIconTweenColor()
	{
	}

	private void OnFinishIconTweenColor()
	{
	}

	/// <summary>
	/// Ignored while locked or disabled. On press-down it starts the hold timer; on release UnHold
	/// stops it. Press audio plays before the auto color check, so it is heard even with auto color
	/// off.
	/// </summary>
	protected override void OnPress(bool isPressed)
	{
		if (m_isLock)
		{
			return;
		}
		if (!enabled)
		{
			return;
		}
		if (m_enabledHold)
		{
			if (isPressed)
			{
				m_isHold = false;
				m_isUnHold = false;
				m_pressedStartTime = Time.realtimeSinceStartup;
			}
			else
			{
				UnHold();
			}
		}
		if (!m_isBase)
		{
			base.OnPress(isPressed);
		}
		if (isPressed)
		{
			PlayAudio(m_onPressedAudio);
		}
		if (!m_autoColor)
		{
			return;
		}
		// After a click the tweens may still be mid-animation, so they are snapped to their start
		// values before the new press animation.
		if (m_pressed)
		{
			ResetToBegginningImmidiate();
		}
		if (isPressed)
		{
			PressedTweenColor();
		}
		else if (!isPressed && !m_pressed)
		{
			PressedTweenColorReverse();
		}
		m_pressed = false;
	}

	/// <summary>
	/// Stops the timer, and if a hold had fired, marks it released and runs the unhold audio and
	/// callbacks. The result stays true until the next press-down, so OnClick calling it again
	/// after the release still gets true.
	/// </summary>
	private bool UnHold()
	{
		m_pressedStartTime = -1f;
		if (m_isHold)
		{
			m_isHold = false;
			m_isUnHold = true;
			PlayAudio(m_onUnHoldAudio);
			EventDelegate.Execute(onUnHold);
			if (onHoldBCR != null)
			{
				onHoldBCR(this, false);
			}
		}
		return m_isUnHold;
	}

	protected override void OnSelect(bool isSelected)
	{
		if (m_isLock)
		{
			return;
		}
		if (!enabled)
		{
			return;
		}
		base.OnSelect(isSelected);
	}

	protected override void OnClick()
	{
		if (m_isLock)
		{
			return;
		}
		if (!enabled)
		{
			return;
		}
		// With hold on, a release that ended a hold makes UnHold return true and the click,
		// m_pressed and click audio are skipped; the decided color still plays below.
		if (!m_enabledHold || !UnHold())
		{
			base.OnClick();
			m_pressed = true;
			PlayAudio(m_onClickAudio);
		}
		if (!m_autoColor)
		{
			return;
		}
		DecidedTweenColor();
	}

	/// <summary>
	/// Undoes DecidedTweenColor: the group 4 overlay tween plays forward while the decided overlay,
	/// label and icon tweens play back.
	/// </summary>
	public void DecidedTweenColorReverse()
	{
		if (m_overlayPressedTweenColor4 != null)
		{
			m_overlayPressedTweenColor4.PlayForward();
		}
		if (m_overlayDecidedTweenColor != null)
		{
			m_overlayDecidedTweenColor.PlayReverse();
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.PlayReverse();
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.PlayReverse();
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.PlayReverse();
		}
	}

	/// <summary>
	/// Both overlay tweens use the character color: the pressed overlay's group 2 tween starts from
	/// it and the decided overlay's tween ends at it. Only tweens on active objects are tracked, so
	/// Update reverses just those.
	/// </summary>
	public void DecidedTweenColor()
	{
		m_decidedAnimList.Clear();
		var characterColor = _GetCharacterColor();
		if (m_overlayPressedTweenColor2 != null && m_overlayPressedTweenColor2.gameObject.activeSelf)
		{
			m_overlayPressedTweenColor2.from = characterColor;
			m_overlayPressedTweenColor2.PlayForward();
			m_decidedAnimList.Add(m_overlayPressedTweenColor2);
		}
		if (m_overlayDecidedTweenColor != null && m_overlayDecidedTweenColor.gameObject.activeSelf)
		{
			m_overlayDecidedTweenColor.to = characterColor;
			m_overlayDecidedTweenColor.PlayForward();
			m_decidedAnimList.Add(m_overlayDecidedTweenColor);
		}
	}

	/// <summary>
	/// Each tween is aimed at the current character color before playing; the plain icon tween
	/// keeps its own configured target.
	/// </summary>
	public void PressedTweenColor()
	{
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.to = _GetCharacterColor();
			m_overlayPressedTweenColor1.PlayForward();
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.to = _GetCharacterColor();
			m_labelTweenColor.PlayForward();
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.to = _GetCharacterColor();
			m_iconDecidedTweenColor.PlayForward();
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.PlayForward();
		}
	}

	public void PressedTweenColorReverse()
	{
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.PlayReverse();
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.PlayReverse();
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.PlayReverse();
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.PlayReverse();
		}
	}

	protected override void OnHover(bool isOver)
	{
		if (m_isLock)
		{
			return;
		}
	}

	/// <summary>
	/// A drag over the button cancels hold timing so a drag is not taken as a hold.
	/// </summary>
	protected override void OnDragOver()
	{
		if (m_isLock)
		{
			return;
		}
		m_pressedStartTime = -1f;
	}

	/// <summary>
	/// Hold timing is cancelled even when drag-out is locked. Otherwise the tweens are stopped and
	/// the press tweens play back from their current values.
	/// </summary>
	protected override void OnDragOut()
	{
		if (m_isLock)
		{
			return;
		}
		if (!enabled)
		{
			return;
		}
		m_pressedStartTime = -1f;
		if (m_isLockDragOut)
		{
			return;
		}
		if (!m_isBase)
		{
			base.OnDragOut();
		}
		if (!m_autoColor)
		{
			return;
		}
		DisableTweenColor();
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.PlayReverse();
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.PlayReverse();
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.PlayReverse();
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.PlayReverse();
		}
	}

	/// <summary>
	/// Returns the button to its normal state and sprite at once; with auto color on, the label's
	/// disable tween plays back.
	/// </summary>
	protected override void OnEnable()
	{
		m_colorState = ColorState.Normal;
		SetState(State.Normal, true);
		SetSprite(normalSprite);
		if (!m_autoColor)
		{
			return;
		}
		if (m_labelDisableTweenColor != null)
		{
			m_labelDisableTweenColor.PlayReverse();
		}
	}

	/// <summary>
	/// The overlays are hidden by alpha 0 rather than deactivated, so DecidedTweenColor's
	/// activeSelf checks are unaffected.
	/// </summary>
	protected override void OnDisable()
	{
		m_colorState = ColorState.Disable;
		SetState(State.Disabled, true);
		SetSprite(disabledSprite);
		if (m_overlayPressedSprite != null)
		{
			m_overlayPressedSprite.alpha = 0f;
		}
		if (m_overlayDecidedSprite != null)
		{
			m_overlayDecidedSprite.alpha = 0f;
		}
		if (!m_autoColor)
		{
			return;
		}
		if (m_labelDisableTweenColor != null)
		{
			m_labelDisableTweenColor.PlayForward();
		}
	}

	/// <summary>
	/// Falls back to a fixed color when no BCR_OutGameManager instance exists.
	/// </summary>
	private Color _GetCharacterColor()
	{
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance != null)
		{
			return OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterColor();
		}
		return new Color(0.9372549f, 0.6862745f, 0f, 1f);
	}

	/// <summary>
	/// Tweens are disabled first so none overwrites the values written here; each value is set
	/// straight to its tween's from color.
	/// </summary>
	public void ResetToBegginningImmidiate()
	{
		m_colorState = ColorState.Normal;
		m_decidedAnimList.Clear();
		DisableTweenColor();
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.value = m_overlayPressedTweenColor1.from;
		}
		if (m_overlayDecidedTweenColor != null)
		{
			m_overlayDecidedTweenColor.value = m_overlayDecidedTweenColor.from;
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.value = m_iconDecidedTweenColor.from;
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.value = m_iconTweenColor.from;
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.value = m_labelTweenColor.from;
		}
	}

	/// <summary>
	/// Same as ResetToBegginningImmidiate, but goes through each tween's own ResetToBeginning
	/// instead of writing the value.
	/// </summary>
	public void ResetToBeginning()
	{
		m_colorState = ColorState.Normal;
		m_decidedAnimList.Clear();
		DisableTweenColor();
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.ResetToBeginning();
		}
		if (m_overlayDecidedTweenColor != null)
		{
			m_overlayDecidedTweenColor.ResetToBeginning();
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.ResetToBeginning();
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.ResetToBeginning();
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.ResetToBeginning();
		}
	}

	/// <summary>
	/// Also puts m_colorState back to Normal, so every reset path and drag-out share this.
	/// </summary>
	public void DisableTweenColor()
	{
		m_colorState = ColorState.Normal;
		if (m_overlayPressedTweenColor1 != null)
		{
			m_overlayPressedTweenColor1.enabled = false;
		}
		if (m_overlayPressedTweenColor2 != null)
		{
			m_overlayPressedTweenColor2.enabled = false;
		}
		if (m_overlayPressedTweenColor4 != null)
		{
			m_overlayPressedTweenColor4.enabled = false;
		}
		if (m_overlayDecidedTweenColor != null)
		{
			m_overlayDecidedTweenColor.enabled = false;
		}
		if (m_labelTweenColor != null)
		{
			m_labelTweenColor.enabled = false;
		}
		if (m_iconDecidedTweenColor != null)
		{
			m_iconDecidedTweenColor.enabled = false;
		}
		if (m_iconTweenColor != null)
		{
			m_iconTweenColor.enabled = false;
		}
	}

	public void OnClickButton()
	{
		if (onClickBCR != null)
		{
			onClickBCR(this);
		}
	}

	/// <summary>
	/// Only the references are dropped; later tween calls skip the three pressed-overlay tweens,
	/// and the decided tween and overlay sprites stay referenced.
	/// </summary>
	public void ClearOverRay()
	{
		m_overlayPressed = null;
		m_overlayDecided = null;
		m_overlayPressedTweenColor1 = null;
		m_overlayPressedTweenColor2 = null;
		m_overlayPressedTweenColor4 = null;
	}

	public void Setup(string _text)
	{
		SetLabel(_text);
	}

	public void Setup(string _text, Color _color)
	{
		SetLabel(_text, _color);
	}

	/// <summary>
	/// Reuses an existing BCR_UIRequestImage or adds one, then hands the request to it.
	/// </summary>
	public void Setup(string _assetId, string _imageId, Color? _color, Action _callBack)
	{
		if (m_requestImage == null)
		{
			m_requestImage = base.gameObject.GetComponent<BCR_UIRequestImage>();
			if (m_requestImage == null)
			{
				m_requestImage = base.gameObject.AddComponent<BCR_UIRequestImage>();
			}
		}
		m_requestImage.Request(_assetId, _imageId, _color, _callBack);
	}

	/// <summary>
	/// A null parameter hides the whole button. The click delegate is appended to onClick, so
	/// calling this again adds another.
	/// </summary>
	public virtual void Setup(BCR_PopupButtonParam _param)
	{
		if (_param == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		SetLabel(_param.text);
		SetClickAudio(_param.clickAudio);
		if (_param.onClick != null)
		{
			EventDelegate.Callback callback = _param.onClick.Invoke;
			EventDelegate item = new EventDelegate(callback);
			AddOnClickDelegate(item);
		}
	}

	/// <summary>
	/// A duration of 0 makes the alpha change at once.
	/// </summary>
	public void SetAlpfa(float _alpha)
	{
		TweenAlpha.Begin(base.gameObject, 0f, _alpha);
	}

	/// <summary>
	/// Looks the label up again if it is still missing; MarkAsChanged makes the label rebuild with
	/// the new text.
	/// </summary>
	private void SetLabel(string _text)
	{
		if (m_label == null)
		{
			m_label = GetComponentInChildren<OBMEREX_UILabel>();
		}
		if (m_label != null)
		{
			m_label.text = _text;
			m_label.MarkAsChanged();
		}
	}

	private void SetLabel(string _text, Color _color)
	{
		SetLabel(_text);
		if (m_label != null)
		{
			m_label.color = _color;
		}
	}

	private void AddOnClickDelegate(EventDelegate _item)
	{
		onClick.Add(_item);
	}

	/// <summary>
	/// Checked by method name so repeated calls register OnClickButton only once.
	/// </summary>
	public void AddEditorOnClickDelegate()
	{
		bool flag = onClick.Any((EventDelegate c) => c.methodName == "OnClickButton");
		if (!flag)
		{
			EventDelegate item = new EventDelegate(OnClickButton);
			AddOnClickDelegate(item);
		}
	}

	/// <summary>
	/// Example: an unlocked button gets locked and m_lockSave is true, so CloseOverlay unlocks it;
	/// a button already locked leaves m_lockSave false and stays locked.
	/// </summary>
	public void CheckOverlay()
	{
		if (m_isLock)
		{
			m_lockSave = false;
			return;
		}
		Lock();
		m_lockSave = true;
	}

	public void CloseOverlay()
	{
		if (m_lockSave)
		{
			UnLock();
		}
	}

	/// <summary>
	/// The argument is the collider's enabled state, so the default leaves the collider on;
	/// Lock(false) turns it off.
	/// </summary>
	public void Lock(bool _collider = true)
	{
		m_isLock = true;
		SetCollider(_collider);
	}

	public void UnLock()
	{
		m_isLock = false;
		SetCollider(true);
	}

	public void LockBase()
	{
		m_isBase = true;
	}

	public void UnLockBase()
	{
		m_isBase = false;
	}

	public void LockDragOut()
	{
		m_isLockDragOut = true;
	}

	public void UnLockDragOut()
	{
		m_isLockDragOut = false;
	}

	/// <summary>
	/// The tweens are snapped back before OnDisable runs, so it starts from the start colors.
	/// </summary>
	public void Disable()
	{
		ResetToBegginningImmidiate();
		enabled = false;
	}

	public void Enable()
	{
		enabled = true;
	}

	public void SetCollider(bool _enabled)
	{
		if (base.collider != null)
		{
			base.collider.enabled = _enabled;
		}
	}

	public void SetClickAudio(Audio _audio)
	{
		if (_audio == Audio.NotSet)
		{
			return;
		}
		m_onClickAudio = _audio;
	}

	/// <summary>
	/// Unmapped values, including Invalid and NotSet, leave the name empty and nothing is played.
	/// </summary>
	public void PlayAudio(Audio _audio)
	{
		string text = string.Empty;
		switch (_audio)
		{
		case Audio.Select:
			text = "sys_select0";
			break;
		case Audio.Cancel:
			text = "sys_cancel";
			break;
		case Audio.Error:
			text = "sys_error";
			break;
		case Audio.Cursor:
			text = "sys_cursor";
			break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			OBMEREX_AudioManager.Play(text);
		}
	}

	public Vector3 GetPosition()
	{
		return base.transform.position;
	}

	public void SetActiveOverlay(bool _active)
	{
		if (m_overlayDecided != null)
		{
			m_overlayDecided.SetActive(_active);
		}
		if (m_overlayPressed != null)
		{
			m_overlayPressed.SetActive(_active);
		}
	}
}
