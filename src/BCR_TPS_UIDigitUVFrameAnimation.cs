/*
 * A digit that shows a number by selecting a frame on an OBMEREX_UVFrameAnimation and tinting it
 * through that frame animation's mesh modifier, replaying an optional Animation each time a digit
 * is set. A blank either hides the object or shows frame 0 at m_blankAlpha. Awake fills in missing
 * references from components on the same object.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIDigitUVFrameAnimation")]
public class BCR_TPS_UIDigitUVFrameAnimation : BCR_TPS_UIDigit
{
    public              OBMEREX_UVFrameAnimation        m_uvFrameAnim   = null;
    public              Animation                   m_animation     = null;
    /// <summary>
    /// At exactly 0, blanks are hidden entirely; any other value draws frame 0 in the current
    /// colour at this alpha.
    /// </summary>
    public              float                       m_blankAlpha    = 0.0f;

    public              Color                       m_color         = Color.white;

    //						====================

    /// <summary>
    /// アウェイク
    /// </summary>
	private void Awake ()
	{
        if ( m_uvFrameAnim == null )
        {
            m_uvFrameAnim = GetComponent< OBMEREX_UVFrameAnimation >();
        }

        if ( m_animation == null )
        {
            m_animation = GetComponent< Animation >();
        }
	}

    /// <summary>
    /// 数値を設定
    /// </summary>
    public override void SetDigit( int a_digit )
    {
        // Without the frame animation, neither SetDigit nor SetBlank changes anything, including
        // the active state.
        if ( m_uvFrameAnim == null )
        {
            return;
        }

        // The digit value is used directly as the frame index.
        m_uvFrameAnim.SetFrame( a_digit, 0 );
        // m_color is reapplied because SetBlank may have left the blank alpha on the mesh.
        m_uvFrameAnim.GetMeshModifier().SetColor( m_color );

        if ( m_animation != null )
        {
            m_animation.Rewind();
            m_animation.Play();
        }

        // Reactivates the object in case SetBlank hid it.
        this.gameObject.SetActive( true );
    }

    /// <summary>
    /// ブランクを設定
    /// </summary>
    public override void SetBlank()
    {
        if ( m_uvFrameAnim == null )
        {
            return;
        }

        if ( m_blankAlpha == 0.0f )
        {
            this.gameObject.SetActive( false );
        }
        else
        {
            this.gameObject.SetActive( true );

            m_uvFrameAnim.SetFrame( 0, 0 );
            Color t_color = new Color( m_color.r, m_color.g, m_color.b, m_blankAlpha );
            m_uvFrameAnim.GetMeshModifier().SetColor( t_color );
        }
    }

    /// <summary>
    /// 色を設定
    /// </summary>
    public override void SetColor( Color a_color )
    {
        // The stored colour is reused by SetDigit and by SetBlank, which keeps only its RGB.
        m_color = a_color;
        m_uvFrameAnim.GetMeshModifier().SetColor( a_color );
    }
}
