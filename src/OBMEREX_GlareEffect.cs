/*
 * Shows a glare whose brightness is set from outside: SetIntensity hides the renderer at zero or
 * below and otherwise tints the material's colour property by the intensity.
 */
using UnityEngine;

/// <summary>
/// グレアー。輝度(0～1)をマテリアルの色に掛けて表示し、0で描画しない。
/// </summary>
public class OBMEREX_GlareEffect : MonoBehaviour
{
	[SerializeField]
	private Color	m_color = Color.white;

	[SerializeField]
	private string	m_colorPropertyName = "_TintColor";

	public void SetIntensity( float a_intensity )
	{
		Renderer glareRenderer = GetComponent<Renderer>();
		if( glareRenderer == null )
		{
			return;
		}
		glareRenderer.enabled = ( a_intensity > 0.0f );

		Material material = glareRenderer.material;
		if( material != null && material.HasProperty( m_colorPropertyName ) )
		{
			// Colour times a float scales all four channels, so a white colour at intensity 0.5
			// gives (0.5, 0.5, 0.5, 0.5) and the alpha fades too.
			material.SetColor( m_colorPropertyName, m_color * a_intensity );
		}
	}
}
