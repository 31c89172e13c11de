/*
 * Drives one row of the destruction list: ApplyData shows the row's icon, caption, count and
 * points and colors the caption by object category, while Blank hides those four parts. Because
 * ApplyData reactivates each part, a blanked row can be filled again.
 */
using UnityEngine;

/// <summary>
/// 破壊行制御.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_ResultDestructionRow")]
public class BCR_TPS_ResultDestructionRow : MonoBehaviour
{
    public OBMEREX_UVFrameAnimation        m_icon;

    public UILabel                     m_caption;

    public BCR_TPS_UIDigitArray        m_multiple;

    public BCR_TPS_ResultPoints        m_points;

    public Color                       m_normalColor    = Color.white;

    public Color                       m_explosiveColor = Color.white;
    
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

    /// <summary>
    /// Maps a category's numeric value to an icon frame; it has nine entries, so every category
    /// value must be below 9, and the last two both use frame 0.
    /// </summary>
    private static readonly int[] DestructionCategoryIconTable = 
    {
        0,
        1,
        2,
        3,
        4,
        5,
        6,
        0,
        0,
    };

    /// <summary>
    /// 情報表示適用.
    /// </summary>
    public void ApplyData(BCR_TPS_Breakable.Category a_category, string a_objectName, int a_count, int a_points)
    {
        // Only the Explosive category gets its own color, and only the caption is tinted.
        Color color = (a_category == BCR_TPS_Breakable.Category.Explosive) ? this.m_explosiveColor : this.m_normalColor;
        int iconIndex = DestructionCategoryIconTable[(int)a_category];

        this.m_icon.gameObject.SetActive(true);
        this.m_icon.SetFrame(iconIndex);

        this.m_caption.gameObject.SetActive(true);
        this.m_caption.text = a_objectName;
        this.m_caption.color = color;

        this.m_multiple.gameObject.SetActive(true);
        this.m_multiple.SetNumber(a_count);

        this.m_points.gameObject.SetActive(true);
        this.m_points.SetNumber(a_points);
    }

    /// <summary>
    /// ブランク表示にセット
    /// </summary>
    public void Blank()
    {
        // Only the child parts are hidden; the row's own GameObject stays active.
        this.m_icon.gameObject.SetActive(false);
        this.m_caption.gameObject.SetActive(false);
        this.m_multiple.gameObject.SetActive(false);
        this.m_points.gameObject.SetActive(false);
    }

#endregion -------------------- property
} // BCR_TPS_ResultDestructionRow
