using UnityEngine;

/// <summary>
/// OBMEREX ギズモ
/// </summary>
[AddComponentMenu("OBMEREX/Utility/OBMEREX_Gizmo")]
public class OBMEREX_Gizmo : MonoBehaviour
{
    /// <summary>
    /// タイプ
    /// </summary>
    public enum TYPE
    {
        /// <summary>
        /// Icon is the default type of a new component.
        /// </summary>
        Icon,       // アイコン
        /// <summary>
        /// The default cube size 1 x 1 x 1 and sphere radius 0.5 give markers of the same width,
        /// raised 0.5 by the default offset.
        /// </summary>
        Cube,       // 立方体
        CubeWire,   // ワイアーフレームの立方体
        Sphere,     // 球体
        SphereWire, // ワイアーフレームの球体
    }

    /// <summary>
    /// 指定位置からのオフセット値
    /// </summary>
    [SerializeField]
    private Vector3 m_offset = new Vector3(0, 0.5f, 0);

    /// <summary>
    /// Gizmoの色
    /// </summary>
    [SerializeField]
    private Color m_Color = Color.white;

    /// <summary>
    /// アイコン情報　名前
    /// </summary>
    [SerializeField]
    private string m_TypeIconName = string.Empty;


    /// <summary>
    /// アイコン拡縮を許可
    /// </summary>
    [SerializeField]
    private bool m_TypeIconAllowScaling = true;


    /// <summary>
    /// ギズモのタイプ
    /// </summary>
    [SerializeField]
    private TYPE m_Type = TYPE.Icon;

    /// <summary>
    /// キューブのギズモサイズ
    /// </summary>
    [SerializeField]
    private Vector3 m_TypeCubeSize = new Vector3(1, 1, 1);

    /// <summary>
    /// スフィアのギズモサイズ
    /// </summary>
    [SerializeField]
    private float m_TypeSphereRadius = 0.5f;
}
