/*
 * Shows one HUD row for an enhancement slot: its name and a gauge of remaining time, animated by a
 * small state machine running from In through Stay and Move to Out and then Deactive. Setup must
 * run before Entry, because the row's vertical position is computed from the owner's SlotStrideY.
 * Entry activates the row with a target and an order, and Update then advances the current state
 * on real time and refreshes the gauge. The owner requests a new order through UpdateOrder and
 * places the row along an arc with UpdateTransform. Once the target's endTime reads 0, the row
 * shrinks out and deactivates itself.
 */
using UnityEngine;

public class BCR_TPS_UIEnhanceSlot : MonoBehaviour
{
	private enum State
	{
		Deactive,
		In,
		Stay,
		Move,
		Out
	}

	[SerializeField]
	private Transform m_pivot;

	[SerializeField]
	private OBMEREX_MeshModifier m_gauge;

	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private float m_width = 128f;

	private Transform m_transform;

	private State m_state;

	private BCR_TPS_UIEnhance m_owner;

	private int m_order;

	private int m_newOrder;

	private BCR_TPS_ActorEnhanceSlot m_target;

	private BCR_TPS_TweenFloat m_scaleX;

	private BCR_TPS_TweenFloat m_positionY;

	public void Setup(BCR_TPS_UIEnhance a_owner)
	{
		m_owner = a_owner;
		m_transform.SetParent(a_owner.GetComponent<Transform>(), false);
		m_transform.localPosition = Vector3.zero;
		m_transform.localRotation = Quaternion.identity;
		m_transform.localScale = Vector3.one;
	}

	public void Entry(BCR_TPS_ActorEnhanceSlot a_target, int a_order)
	{
		base.gameObject.SetActive(true);
		m_target = a_target;
		m_order = a_order;
		m_newOrder = a_order;
		// The row snaps straight to its order's height with no tween; for example, order 2 sits at
		// 2 × SlotStrideY.
		m_positionY.value = CalcOrderPositionY(a_order);
		m_label.text = a_target.name;
		StartStateIn();
	}

	public BCR_TPS_ActorEnhanceSlot GetTarget()
	{
		return m_target;
	}

	public void UpdateOrder(int a_order)
	{
		m_newOrder = a_order;
	}

	public void UpdateTransform(Vector3 a_offset, float a_direction)
	{
		// num is the row's distance from the order 0 height, measured as a fraction of the span
		// from order 0 to order 3. A row at order 3 gives 1, and a row halfway through a move from
		// order 1 to order 2 gives 0.5. Mathf.Lerp clamps the fraction to 0–1, so rows below order
		// 3 reuse AngleEnd.
		float a = CalcOrderPositionY(0);
		float b = CalcOrderPositionY(3);
		float num = Mathf.Abs(m_positionY.value - a) / Mathf.Abs(b - a);
		float num2 = Mathf.Lerp(m_owner.AngleStart, m_owner.AngleEnd, num);
		// The X offset shrinks with the angle: an angle of 0° gives the full SlotStrideX, and 90°
		// gives 0.
		float num3 = m_owner.SlotStrideX * Mathf.Cos(num2 * Mathf.Deg2Rad);
		// a_direction mirrors the whole X offset, and the pivot is moved half the width toward the
		// same side.
		m_transform.localPosition = new Vector3((a_offset.x + num3) * a_direction, a_offset.y + m_positionY.value, 0f);
		m_transform.SetLocalScaleX(m_scaleX.value);
		m_pivot.localPosition = new Vector3(a_direction * m_width / 2f, 0f, 0f);
	}

	public bool IsActive()
	{
		return m_state != State.Deactive;
	}

	private float CalcOrderPositionY(int a_oreder)
	{
		return m_owner.SlotStrideY * (float)a_oreder;
	}

	private void Awake()
	{
		m_transform = GetComponent<Transform>();
		m_scaleX = new BCR_TPS_TweenFloat();
		m_positionY = new BCR_TPS_TweenFloat();
	}

	private void Start()
	{
	}

	private void Update()
	{
		switch (m_state)
		{
		case State.Deactive:
			// A deactivated row hides itself and skips the gauge update.
			base.gameObject.SetActive(false);
			return;
		case State.In:
			UpdateStateIn();
			break;
		case State.Stay:
			UpdateStateStay();
			break;
		case State.Move:
			UpdateStateMove();
			break;
		case State.Out:
			UpdateStateOut();
			break;
		}
		UpdateGauge();
	}

	private void StartStateIn()
	{
		m_state = State.In;
		m_scaleX.value = 0f;
		// The row grows horizontally from 0 to 1 over 0.2 seconds of real time.
		m_scaleX.Start(1f, BCR_TPS_Time.GetRealTime(), 0.2f, BCR_TPS_Interpolation.Type.EaseIn2);
	}

	private void UpdateStateIn()
	{
		m_scaleX.Update(BCR_TPS_Time.GetRealTime());
		if (!m_scaleX.IsEnable())
		{
			StartStateStay();
		}
	}

	private void StartStateStay()
	{
		m_state = State.Stay;
	}

	private void UpdateStateStay()
	{
		// A pending order change is handled before expiry, so expiry is checked only on a frame
		// with no pending move.
		if (m_newOrder != m_order)
		{
			StartStateMove();
		}
		else if (m_target.endTime == 0f)
		{
			// Clearing the target freezes the gauge while the row shrinks.
			m_target = null;
			StartStateOut();
		}
	}

	private void StartStateMove()
	{
		m_state = State.Move;
		m_positionY.Start(CalcOrderPositionY(m_newOrder), BCR_TPS_Time.GetRealTime(), m_owner.MoveDuration, BCR_TPS_Interpolation.Type.EaseOut2);
		// The order is committed when the move starts, so an UpdateOrder that arrives during the
		// move starts another move after the row returns to Stay.
		m_order = m_newOrder;
	}

	private void UpdateStateMove()
	{
		m_positionY.Update(BCR_TPS_Time.GetRealTime());
		if (!m_positionY.IsEnable())
		{
			m_state = State.Stay;
		}
	}

	private void StartStateOut()
	{
		m_state = State.Out;
		m_scaleX.value = 1f;
		m_scaleX.Start(0f, BCR_TPS_Time.GetRealTime(), 0.2f, BCR_TPS_Interpolation.Type.EaseOut2);
	}

	private void UpdateStateOut()
	{
		m_scaleX.Update(BCR_TPS_Time.GetRealTime());
		if (!m_scaleX.IsEnable())
		{
			m_state = State.Deactive;
			base.gameObject.SetActive(false);
		}
	}

	private void UpdateGauge()
	{
		if (!(m_target == null))
		{
			// The gauge fills to remaining time divided by duration, clamped to 0–1. For example,
			// a duration of 10 with 4 seconds left gives 0.4, and a duration of 0 or less gives an
			// empty gauge. This uses BCR_TPS_Time.GetTime, while the animations use GetRealTime.
			float a = ((!(m_target.duration > 0f)) ? 0f : Mathf.Clamp01((m_target.endTime - BCR_TPS_Time.GetTime()) / m_target.duration));
			m_gauge.SetScale(new Vector3(a, 1f, 1f));
		}
	}
}
