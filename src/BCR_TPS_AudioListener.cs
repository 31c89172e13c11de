/*
 * Switches between this object's AudioListener and the main system's listener so that one is
 * enabled while the other is off. It also moves and rotates the listener's transform.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_AudioListener")]
[RequireComponent(typeof(AudioListener))]
public class BCR_TPS_AudioListener : MonoBehaviour
{
	public const float NearThreshold = 13f;

	/// <summary>
	/// Square of NearThreshold (13 × 13 = 169), for comparing squared distances without a square
	/// root.
	/// </summary>
	public const float NearThresholdSquare = 169f;

	private Transform m_transform;

	public void SetEnable(bool a_enabled)
	{
		AudioListener component = GetComponent<AudioListener>();
		if (component != null)
		{
			GetComponent<AudioListener>().enabled = a_enabled;
		}
		if (BCR_MainSystem.Instance != null)
		{
			BCR_MainSystem.Instance.SetSystemAudioListenerEnable(!a_enabled);
		}
		if (a_enabled)
		{
			AudioController.GetCurrentAudioListener();
		}
	}

	private void Awake()
	{
		m_transform = base.transform;
	}

	public Vector3 GetPosition()
	{
		return m_transform.position;
	}

	public void SetPosition(Vector3 a_position)
	{
		m_transform.position = a_position;
	}

	public void SetRotation(Quaternion a_rotation)
	{
		m_transform.rotation = a_rotation;
	}
}
