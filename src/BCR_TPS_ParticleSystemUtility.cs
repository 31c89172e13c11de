/// <summary>
/// パーティクルのライトプローブ使用設定
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_ParticleSystemUtility")]
public class BCR_TPS_ParticleSystemUtility : UnityEngine.MonoBehaviour
{
	public bool m_useLightProbes = false;

	void Awake()
	{
		// Applied once in Awake, so later changes to m_useLightProbes have no effect; objects
		// without a particle system are skipped.
		if (particleSystem != null)
		{
			particleSystem.renderer.useLightProbes = m_useLightProbes;
		}
	}
}
