// Stand-in for NGUI (third-party Unity asset): UIWidgetContainer, UIButtonColor and UIButton. A button
// tints its target widget by state, swaps its sprite, and runs onClick when it is clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	protected Color mDefaultColor = Color.white;
	protected bool mInitDone = false;

	/// <summary>The colour of the Normal state; the target widget's colour when the button was first used.</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set { if (!mInitDone) OnInit(); mDefaultColor = value; if (mState == State.Normal) SetState(State.Normal, true); }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		if (mWidget == null) return;
		switch (state)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}

	protected virtual void OnEnable() { SetState(State.Normal, true); }
	protected virtual void OnDisable() { if (mInitDone) SetState(State.Normal, true); }

	protected virtual void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
	protected virtual void OnDragOver() { if (isEnabled) SetState(State.Pressed, false); }
	protected virtual void OnDragOut() { if (isEnabled) SetState(State.Normal, false); }
	protected virtual void OnSelect(bool isSelected) { if (isEnabled) OnHover(isSelected); }
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] protected string mNormalSprite;
	[System.NonSerialized] protected UISprite mSprite;

	public string normalSprite
	{
		get { if (!mInitDone) OnInit(); return mNormalSprite; }
		set { if (!mInitDone) OnInit(); mNormalSprite = value; if (mState == State.Normal) SetSprite(value); }
	}

	/// <summary>Enabled, and its collider (if it has one) enabled too.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else enabled = value;
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	protected void SetSprite(string sp)
	{
		if (!mInitDone) OnInit();
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp) mSprite.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
