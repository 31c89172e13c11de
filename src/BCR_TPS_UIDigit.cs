using UnityEngine;

/// <summary>
/// 数値
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIDigit")]
public class BCR_TPS_UIDigit : MonoBehaviour
{
    //						====================

    //						====================

    /// <summary>
    /// スタート
    /// </summary>
	void Start ()
    {
	}

    /// <summary>
    /// 数値を設定
    /// </summary>
    public virtual void SetDigit( int a_digit ) { }

    /// <summary>
    /// ブランクを設定
    /// </summary>
    public virtual void SetBlank() { }

    /// <summary>
    /// 色を設定
    /// </summary>
    public virtual void SetColor( Color a_color ) { }
}
