/// <summary>
/// プロジェクターの向きをマテリアルに渡す
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_Projector")]
[UnityEngine.ExecuteInEditMode]
[UnityEngine.RequireComponent(typeof(UnityEngine.Projector))]
public class BCR_TPS_Projector : UnityEngine.MonoBehaviour
{
	public UnityEngine.Projector m_projector = null;

	void Start()
	{
		if (m_projector == null)
		{
			// An object assigned in the Inspector takes precedence over the required Projector on
			// this object.
			m_projector = GetComponent<UnityEngine.Projector>();
		}
	}

	void Update()
	{
		if (m_projector == null)
		{
			return;
		}

		if (m_projector.material == null)
		{
			return;
		}

		// This is the object's local +Z axis rotated into world space, which is the projection
		// direction, and it is handed to the shader as _Direction.
		UnityEngine.Vector4 direction = transform.rotation * new UnityEngine.Vector4(0, 0, 1, 1);
		m_projector.material.SetVector("_Direction", direction);
	}
}
