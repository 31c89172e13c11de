/*
 * Turns a pivot transform to face whichever camera is about to render the object, either only
 * around the vertical axis or fully, using that camera's up direction.
 */
using UnityEngine;

/// <summary>
/// OBMEREX ビルボードを行うクラス
/// </summary>
[AddComponentMenu("OBMEREX/Utility/Billboard")]
public class OBMEREX_Billboard : MonoBehaviour
{
    /// <summary>
	/// 自身の回転軸
    /// </summary>
    [SerializeField]
    private Transform m_pivot;

    /// <summary>
    /// 回転はY成分のみ行うかどうかの判定
    /// </summary>
    [SerializeField]
    private bool m_yRotationOnly = true;

    /// <summary>
	/// 開始処理
    /// </summary>
    void Start()
    {
        // 回転軸の指定がない場合は、自身を指定する
        if (m_pivot == null)
        {
            m_pivot = transform;
        }
    }

    /// <summary>
    /// レンダリード時間の直前に呼び出される
    /// </summary>
    void OnWillRenderObject()
    {
        if (m_pivot == null)
        {
            return;
        }
        // Camera.current is the camera rendering at this moment, so with several cameras the pivot
        // is turned once for each of them.
        Vector3 dir = Camera.current.transform.position - m_pivot.position;

        // 念のため正規化
        dir.Normalize();

        // 絶対にカメラを注視しない。または、rotation情報を反映できない場合はスキップ
        if (!Mathf.Approximately(dir.x, 0) ||
            !Mathf.Approximately(dir.y, 0) ||
            !Mathf.Approximately(dir.z, 0))
        {
            // Y軸のみ受け付ける
            if (m_yRotationOnly)
            {
                // Dropping the vertical part keeps the pivot upright, so it only turns around the
                // Y axis toward the camera.
                dir.y = 0;
                m_pivot.rotation = Quaternion.LookRotation(dir, Vector3.up);
            }
            // XYZ全軸 受付
            else
            {
                m_pivot.rotation = Quaternion.LookRotation(dir, Camera.current.transform.rotation * Vector3.up);
            }
        }
    }
}
