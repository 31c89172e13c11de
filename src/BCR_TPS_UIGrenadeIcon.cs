/*
 * Shows an on-screen marker for a grenade that follows the grenade's projected position and
 * flashes red more often as the fuse runs down. Its arrow points from the clamped marker toward
 * the grenade. Bind attaches a grenade and hides the main marker. Update reveals the marker once
 * the fuse is 2 seconds or less and the player set by SetPlayer is within 5 units, then keeps it
 * shown. The icon hides itself when the grenade is gone or inactive.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIGrenadeIcon")]
public class BCR_TPS_UIGrenadeIcon : MonoBehaviour
{
	private const float BlinkIntervalMax = 0.2f;

	private const float BlinkIntervalMin = 0.03f;

	private const float BlinkPeriod = 2f;

	private const float VisibleRange = 5f;

	[SerializeField]
	private OBMEREX_MeshModifier m_mainModifier;

	[SerializeField]
	private OBMEREX_MeshModifier m_arrowModifier;

	private Transform m_transform;

	private BCR_TPS_Grenade m_target;

	private float m_lastIgnitionTime;

	private float m_blinkIntervalTime;

	private Transform m_playerTransform;

	public void SetPlayer(Transform a_trans)
	{
		m_playerTransform = a_trans;
	}

	public void Bind(BCR_TPS_Grenade a_target)
	{
		m_target = a_target;
		m_mainModifier.gameObject.SetActive(false);
		base.gameObject.SetActive(true);
		m_lastIgnitionTime = m_target.GetIgnitionRemainTime();
		m_blinkIntervalTime = CalcBlinkIntervalTime(m_lastIgnitionTime);
	}

	private void Awake()
	{
		m_transform = GetComponent<Transform>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (m_target == null || !m_target.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(false);
			return;
		}
		float ignitionRemainTime = m_target.GetIgnitionRemainTime();
		// The interval is reduced by how much fuse time passed since the last frame, so blinking
		// follows the grenade's own timer.
		m_blinkIntervalTime -= m_lastIgnitionTime - ignitionRemainTime;
		// Each red flash lasts a single frame; every other frame resets the colours to white.
		if (m_blinkIntervalTime <= 0f)
		{
			m_mainModifier.SetColor(Color.red);
			m_arrowModifier.SetColor(Color.red);
			m_blinkIntervalTime = CalcBlinkIntervalTime(ignitionRemainTime);
		}
		else
		{
			m_mainModifier.SetColor(Color.white);
			m_arrowModifier.SetColor(Color.white);
		}
		m_lastIgnitionTime = ignitionRemainTime;
		Transform transform = m_target.GetTransform();
		Vector3 position = transform.position;
		// The distance and fuse gates apply only until the marker first appears. Blink timing
		// keeps running while the marker is hidden.
		if (!m_mainModifier.gameObject.activeInHierarchy)
		{
			if (ignitionRemainTime > 2f)
			{
				return;
			}
			if ((m_playerTransform.position - position).magnitude > 5f)
			{
				return;
			}
			m_mainModifier.gameObject.SetActive(true);
		}
		Vector3 vector = BCR_TPS_Camera.WorldToUIPoint(position);
		vector = m_transform.parent.InverseTransformPoint(vector);
		vector.z = 0f;
		Vector3 vector2 = vector;
		// The marker is clamped to x ±260 and y −330 to 380 in parent space, then moved 96 toward
		// the vertical centre. For example, a projected y of 500 clamps to 380 and ends at 284.
		vector2.x = Mathf.Clamp(vector.x, -260f, 260f);
		vector2.y = Mathf.Clamp(vector.y, -330f, 380f);
		vector2.y += ((!(vector2.y <= 0f)) ? (-96f) : 96f);
		vector2.z = 0f;
		m_transform.localPosition = vector2;
		Vector3 direction = Vector3.down;
		// The arrow's default points down; it is rotated toward the grenade's unclamped position.
		Vector3 normalized = (vector - vector2).normalized;
		m_arrowModifier.transform.localRotation = Quaternion.FromToRotation(direction, normalized);
	}

	private float CalcBlinkIntervalTime(float a_ignitionTime)
	{
		// The interval is linear in the fuse, capped at 2 seconds. A fuse of 2 seconds or more
		// gives 0.2 seconds, 1 second gives 0.115, and 0 gives 0.03.
		float t = Mathf.Clamp01(a_ignitionTime / 2f);
		return 0.03f * (1f - t) + 0.2f * t;
	}
}
