/*
 * Displays a life bar with two gauges. The life gauge jumps straight to the target's life rate,
 * while the damage gauge trails down to it over 0.5 seconds of real time; on healing, both jump up
 * together. SetTarget binds a target and shows the bar. LateUpdate reads GetLifeRate every frame
 * and, when a position function was given, places the bar at the target's HUD top. With m_autoHide
 * set, the bar clears its target once the trailing gauge reaches zero, or when it is enabled on a
 * target with zero life.
 */
using UnityEngine;

public class BCR_TPS_UILife : MonoBehaviour
{
	public delegate Vector3 PositionTransformFunction(Vector3 a_position);

	private const float GaugeSyncTime = 0.5f;

	[SerializeField]
	private Renderer[] m_rendererList;

	[SerializeField]
	private OBMEREX_MeshModifier m_lifeGauge;

	[SerializeField]
	private OBMEREX_MeshModifier m_damageGauge;

	[SerializeField]
	private bool m_autoHide;

	private float m_life;

	private float m_damage;

	private float m_syncStartGauge;

	private float m_syncEndTime;

	private Transform m_transform;

	private BCR_TPS_Object m_target;

	private PositionTransformFunction m_positionTransformFunction;

	private void Awake()
	{
		m_transform = base.transform;
	}

	private void Start()
	{
		// Auto-hide bars start with their renderers off; LateUpdate turns them on once a position
		// function places the target in front.
		SetVisible(!m_autoHide);
	}

	private void OnEnable()
	{
		if (m_target == null)
		{
			return;
		}
		m_life = m_target.GetLifeRate();
		// An auto-hide bar enabled on a target with zero life clears itself instead of showing an
		// empty bar.
		if (m_autoHide && m_life == 0f)
		{
			ClearTarget();
			return;
		}
		m_damage = m_life;
		SetGauge(m_lifeGauge, m_life);
		SetGauge(m_damageGauge, m_damage);
	}

	private void LateUpdate()
	{
		if (m_target == null)
		{
			return;
		}
		float lifeRate = m_target.GetLifeRate();
		// Each new hit restarts the 0.5-second trail from wherever the damage gauge currently is.
		if (lifeRate < m_life)
		{
			SetGauge(m_lifeGauge, lifeRate);
			m_syncStartGauge = m_damage;
			m_syncEndTime = BCR_TPS_Time.GetRealTime() + 0.5f;
		}
		else if (lifeRate > m_life)
		{
			SetGauge(m_lifeGauge, lifeRate);
			m_damage = lifeRate;
			SetGauge(m_damageGauge, m_damage);
		}
		m_life = lifeRate;
		if (m_life != m_damage)
		{
			// x falls from 1 to 0 over the trail. For example, with a start of 0.8 and life of
			// 0.5, the gauge reads 0.8 at x = 1 and 0.5 at x = 0, eased in between.
			float x = Mathf.Clamp01((m_syncEndTime - BCR_TPS_Time.GetRealTime()) / 0.5f);
			m_damage = BCR_TPS_Interpolation.Lerp(m_life, m_syncStartGauge, x, BCR_TPS_Interpolation.Type.EaseIn2);
			SetGauge(m_damageGauge, m_damage);
			if (m_autoHide && m_damage <= 0f)
			{
				ClearTarget();
				return;
			}
		}
		// Positioning runs only when a function was supplied and the trailing gauge is above zero.
		if (m_positionTransformFunction != null && m_damage > 0f)
		{
			Vector3 position = m_target.GetHUDTop();
			position = m_positionTransformFunction(position);
			// A negative z from the position function hides the bar; otherwise the bar moves there
			// with its local z flattened to 0.
			if (position.z >= 0f)
			{
				SetVisible(true);
				m_transform.position = position;
				m_transform.SetLocalPositionZ(0f);
			}
			else
			{
				SetVisible(false);
			}
		}
	}

	public void SetActive(bool a_isActive)
	{
		// An auto-hide bar whose trailing gauge is empty cannot be re-activated.
		if (a_isActive && m_autoHide && m_damage <= 0f)
		{
			return;
		}
		base.gameObject.SetActive(a_isActive);
	}

	public void SetVisible(bool a_visible)
	{
		for (int i = 0; i < m_rendererList.Length; i++)
		{
			m_rendererList[i].enabled = a_visible;
		}
	}

	public void SetTarget(BCR_TPS_Object a_target)
	{
		SetTarget(a_target, null);
	}

	public virtual void SetTarget(BCR_TPS_Object a_target, PositionTransformFunction a_function)
	{
		m_target = a_target;
		m_positionTransformFunction = a_function;
		// The target is stored before activation, so OnEnable can initialise both gauges from it.
		base.gameObject.SetActive(true);
		SetVisible(true);
	}

	public virtual void ClearTarget()
	{
		m_target = null;
		m_positionTransformFunction = null;
		base.gameObject.SetActive(false);
	}

	public BCR_TPS_Object GetTarget()
	{
		return m_target;
	}

	private void SetGauge(OBMEREX_MeshModifier a_gauge, float a_value)
	{
		a_gauge.SetScale(new Vector3(a_value, 1f, 1f));
	}

	public float GetLife()
	{
		return m_life;
	}

	public virtual void OnDamage(BCR_TPS_DamageDetail a_damageDetail)
	{
	}
}
