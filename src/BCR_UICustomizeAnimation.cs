using UnityEngine;

/// <summary>
/// アビリティのススポット付与アニメーション.
/// </summary>
public class BCR_UICustomizeAnimation : MonoBehaviour
{
}
