/// <summary>
/// Empty component that declares no fields or methods of its own.
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_SceneMerger")]
public class BCR_TPS_SceneMerger : UnityEngine.MonoBehaviour
{
}
