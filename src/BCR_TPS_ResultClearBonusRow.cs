/*
 * Shows one clear-bonus row: ApplyData writes the points, the icon frame and both texts, then
 * tints the icon and labels with the active color when the points are above zero and with the
 * inactive color otherwise.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ResultClearBonusRow")]
public class BCR_TPS_ResultClearBonusRow : MonoBehaviour
{
    public OBMEREX_UVFrameAnimation        m_icon;

    public UILabel                     m_captionLabel;

    public UILabel                     m_descriptionLabel;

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

    public void ApplyData(int a_iconIndex, string a_caption, string a_description, int a_points)
    {
        this.m_points.SetNumber(a_points);
        this.m_icon.SetFrame(a_iconIndex);
        this.m_captionLabel.text = a_caption;
        this.m_descriptionLabel.text = a_description;

        // Zero and negative points both count as not earned, e.g. a_points = 0 picks
        // m_deactiveColor; the points display itself is not tinted.
        Color color = (a_points > 0) ? this.m_activeColor : this.m_deactiveColor;
        this.m_icon.GetMeshModifier().SetColor(color);
        this.m_captionLabel.color       = color;
        this.m_descriptionLabel.color   = color;
    }

#endregion -------------------- property

} // BCR_TPS_ResultClearBonusRow
