/// <summary>
/// アニメーションをTimeScale無視で再生
/// </summary>
public class BCR_TPS_RealTimeAnimation : UnityEngine.MonoBehaviour
{
	private UnityEngine.Animation m_animation = null;

	void Start()
	{
		m_animation = GetComponent<UnityEngine.Animation>();

		if (m_animation == null)
		{
			// With no Animation the component disables itself, so Update never runs.
			enabled = false;
		}
	}

	void Update()
	{
		foreach (UnityEngine.AnimationState state in m_animation)
		{
			if (state.enabled == false)
			{
				continue;
			}

			// Speed 0 stops Unity from advancing the state, and its time is pushed forward here by
			// BCR_TPS_Time.GetRealDeltaTime instead.
			state.speed = 0.0f;
			state.time += BCR_TPS_Time.GetRealDeltaTime();
		}
	}
}
