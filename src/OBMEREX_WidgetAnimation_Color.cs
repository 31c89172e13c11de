/*
 * Copies m_color onto this GameObject's UIWidget every frame, overwriting any color set on the
 * widget elsewhere.
 */
using UnityEngine;

[AddComponentMenu( "OBMEREX/Utility/WidgetAnimation/Color" )]
public class OBMEREX_WidgetAnimation_Color : MonoBehaviour
{
    private UIWidget m_widget = null;

    [SerializeField()]
    public Color m_color = Color.white;

    // Use this for initialization
    void Awake()
    {
        m_widget = GetComponent< UIWidget >();
    }

    void Update()
    {
        // Null when Awake found no UIWidget; the color then stays unapplied.
        if ( m_widget != null ) {
            m_widget.color = m_color;
        }
    }
}
