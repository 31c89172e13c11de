/*
 * Shows one kill-bonus row: ApplyData writes icon frame, caption, description, count and points,
 * then tints the icon, both labels, the count and its multiplier mark with one color.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ResultKillBonusRow")]
public class BCR_TPS_ResultKillBonusRow : MonoBehaviour
{
    public OBMEREX_UVFrameAnimation        m_icon;

    public UILabel                     m_captionLabel;

    public UILabel                     m_descriptionLabel;

    public BCR_TPS_UIDigitArray        m_multiple;

    /// <summary>
    /// Mark drawn beside the count; it takes the same color as the count.
    /// </summary>
    public OBMEREX_MeshModifier            m_multipleMark;

    public BCR_TPS_ResultPoints        m_points;

    public Color                       m_activeColor   = Color.white;

    public Color                       m_deactiveColor = Color.white;

#region -------------------- message

    /// <summary>
    /// 一回目の更新処理.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
    }
#endregion -------------------- message


#region -------------------- property

    public void ApplyData(int a_iconIndex, string a_caption, string a_description, int a_count, int a_points)
    {
        this.m_icon.SetFrame(a_iconIndex);
        this.m_captionLabel.text = a_caption;
        this.m_descriptionLabel.text = a_description;

        this.m_multiple.SetNumber(a_count);
        this.m_points.SetNumber(a_points);

        // The color depends on the count, not the points: a bonus earned zero times is shown in
        // m_deactiveColor whatever points were passed, and the points display is not tinted.
        Color color = (a_count > 0) ? this.m_activeColor : this.m_deactiveColor;

        this.m_icon.GetMeshModifier().SetColor(color);
        this.m_captionLabel.color = color;
        this.m_descriptionLabel.color = color;

        this.m_multiple.SetColor(color);
        this.m_multipleMark.SetColor(color);
    }

#endregion -------------------- property

} // BCR_TPS_ResultKillBonusRow
