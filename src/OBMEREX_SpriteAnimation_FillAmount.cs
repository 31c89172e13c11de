/*
 * Copies m_fillAmount onto this GameObject's UISprite every frame, so changes to the field show on
 * the sprite.
 */
using UnityEngine;

[AddComponentMenu( "OBMEREX/Utility/SpriteAnimation/FillAmount" )]
public class OBMEREX_SpriteAnimation_FillAmount : MonoBehaviour
{

    [SerializeField()]
    public float m_fillAmount = 0F;

    private UISprite m_sprite = null;

    // Use this for initialization
    void Awake()
    {
        m_sprite = GetComponent< UISprite >();
    }

    void Update()
    {
        // Null when Awake found no UISprite; the value then stays unapplied.
        if ( m_sprite != null ) {
            m_sprite.fillAmount = m_fillAmount;
        }
    }
}
