/*
 * Shows a damage number that follows a point on a target transform: after a delay it rises and
 * drifts on a quadratic curve, each digit bounces up in turn, and then it fades out. Popup resets
 * the timer, stores the anchor, picks a colour from the damage effect flags, fills the digit array
 * and replays a hit clip on the effect object created in Awake. LateUpdate recomputes the position
 * every frame from the stored anchor and deactivates the object once alpha reaches zero. Start
 * hides the object, so it waits until Popup activates it.
 */
using UnityEngine;

/// <summary>
/// ダメージ数値
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIDamagePopup")]
public class BCR_TPS_UIDamagePopup : MonoBehaviour
{
	/// <summary>
	/// Clip names played on the effect's Animation; Popup uses the critical clip when the effect
	/// flags contain Critical.
	/// </summary>
	private		        const		        string		    	    AnimName_Hit            = "anim_UI_Hit";
	private		        const		        string		    	    AnimName_HitCritical    = "anim_UI_Hit_Critical";

	[SerializeField]    private             BCR_TPS_UIDigitArray    m_digitArray            = null;
	[SerializeField]    private             GameObject              m_damageEffectAsset     = null;

	/// <summary>
	/// Horizontal and vertical accelerations, scaled by t²/2 in LateUpdate, where t is the time
	/// since the rise began.
	/// </summary>
	[SerializeField]	private				float				    m_windPower             = 10.0f;
	[SerializeField]	private				float				    m_risePower             = 50.0f;
	[SerializeField]	private				float				    m_riseDelay             = 0.3f;
	/// <summary>
	/// Alpha stays 1 until m_fadeDelay seconds have passed and reaches 0 m_fadeTime seconds later.
	/// </summary>
	[SerializeField]	private				float				    m_fadeDelay             = 0.4f;
	[SerializeField]	private				float				    m_fadeTime              = 0.2f;
	/// <summary>
	/// Each digit bounces up to m_popHeight over m_popTime and back, and each higher place starts
	/// m_popDelay earlier than the place below it.
	/// </summary>
	[SerializeField]    private             float                   m_popHeight             = 20.0f;
	[SerializeField]    private             float                   m_popTime               = 0.1f;
	[SerializeField]    private             float                   m_popDelay              = 0.05f;

	/// <summary>
	/// Chosen by GetFontColor from the damage effect flags.
	/// </summary>
	[SerializeField]    private             Color                   m_normalColor           = Color.white;
	[SerializeField]    private             Color                   m_weakColor             = Color.white;
	[SerializeField]    private             Color                   m_resistColor           = Color.white;
	[SerializeField]    private             Color                   m_criticalColor         = Color.white;

	                    private             Transform               m_transform             = null;
						private				Transform			    m_popupTransform        = null;
						private				Vector3				    m_popupPosition         = Vector3.zero;
						private				Vector3				    m_offset                = Vector3.zero;
						private				float				    m_timer                 = 0.0f;

                        /// <summary>
                        /// The number of digits SetNumber reports as shown; only these digits are
                        /// reset and bounced.
                        /// </summary>
                        private             int                     m_placeNum              = 0;

						private				GameObject			    m_damageEffect          = null;
						private				Animation			    m_damageEffectAnimation = null;
											
                        private             Color                   m_color                 = Color.white;

    //						====================

	/// <summary>
	/// ポップアップ開始
	/// </summary>
	public void Popup( int a_damage, Transform a_transform, Vector3 a_position, Vector3 a_offset, BCR_TPS_DamageEffect a_effect )
	{
		// With no digit array, nothing is shown and the active state is left unchanged.
		if ( m_digitArray == null )
		{
			return;
		}

		this.gameObject.SetActive( true );

		// Restarting the timer restarts the rise, fade and bounce together.
		m_timer             = 0.0f;
		m_popupTransform    = a_transform;
		m_popupPosition     = a_position;
		m_offset            = a_offset;

        m_color             = GetFontColor( a_effect );

        m_digitArray.SetColor( m_color );

        m_placeNum          = m_digitArray.SetNumber( a_damage );

        // Each shown digit's y is reset to the baseline so that a reused popup does not begin at
        // the previous bounce height; x already comes from SetNumber's alignment.
        for ( int i = 0; i < m_placeNum; i++ )
        {
            BCR_TPS_UIDigit t_digit = m_digitArray.GetDigitObject( i );

            Vector3 t_localPosition = t_digit.transform.localPosition;
            t_localPosition.y = 0.0f;
            t_digit.transform.localPosition = t_localPosition;
        }

        if ( m_damageEffectAnimation != null )
		{
			string t_animation = a_effect.Contain( BCR_TPS_DamageEffect.Critical ) ? AnimName_HitCritical : AnimName_Hit;
			// Rewinding before Play restarts the clip from the beginning even if it is still
			// playing.
			m_damageEffectAnimation.Rewind( t_animation );
			m_damageEffectAnimation.Play( t_animation );
		}
	}

    /// <summary>
    /// アニメーションをクリア
    /// </summary>
	public void Clear()
	{
		// The effect animation is stopped only when its object is not active in the hierarchy.
		if ( !m_damageEffect.activeInHierarchy && m_damageEffectAnimation != null )
		{
			m_damageEffectAnimation.Stop();
		}

		this.gameObject.SetActive( false );
	}

    /// <summary>
    /// アウェイク
    /// </summary>
	private void Awake()
	{
		m_transform = GetComponent< Transform >();

		// One effect instance is created per popup and reused. It is parented without keeping its
		// world position and placed 5 units forward in local z.
		m_damageEffect = GameObject.Instantiate( m_damageEffectAsset ) as GameObject;
		Transform t_effectTransform = m_damageEffect.GetComponent< Transform >();
		t_effectTransform.SetParent( transform, false );
		t_effectTransform.localPosition = new Vector3 ( 0.0f, 0.0f, 5.0f );

		m_damageEffectAnimation = m_damageEffect.GetComponent< Animation >();
	}

    /// <summary>
    /// スタート
    /// </summary>
	void Start()
	{
		if ( m_digitArray == null )
		{
			// Falls back to a digit array on the same object when none is assigned.
			m_digitArray = this.gameObject.GetComponent< BCR_TPS_UIDigitArray >();
		}

		//	とりあえず消す
		this.gameObject.SetActive( false );
	}

	private void LateUpdate ()
	{
		if ( m_digitArray == null )
		{
			return;
		}

		// Time since the rise began; during the first m_riseDelay seconds it is 0, so only
		// m_offset is applied.
		float t_time = Mathf.Max( m_timer - m_riseDelay, 0.0f );

		// The anchor is re-read every frame so the popup follows a moving target: world point,
		// then UI camera point, then the parent's local space.
		Vector3 t_damageStack = m_popupTransform.TransformPoint( m_popupPosition );
		t_damageStack = BCR_TPS_Camera.WorldToUIPoint( t_damageStack );
		t_damageStack = m_transform.parent.InverseTransformPoint( t_damageStack );


		// Example: with risePower 50, timer 0.5 and riseDelay 0.3, t is 0.2, t_other is 0.02, and
		// the number rises 1.0 unit.
		float t_other = t_time * t_time * 0.5f;	//f(t) = at^2/2

		t_damageStack.z = 0.0f;
		t_damageStack.y += m_risePower * t_other + m_offset.y;
		t_damageStack.x += m_windPower * t_other + m_offset.x;
		m_transform.localPosition = t_damageStack;

		// The fade is squared so it drops off faster. With the defaults, at timer 0.5 the ratio is
		// (0.5-0.4)/0.2 = 0.5, so alpha is 0.5² = 0.25; at 0.6 alpha is 0 and the popup hides.
		float t_alpha = 1.0f - Mathf.Clamp01( ( m_timer - m_fadeDelay ) / m_fadeTime );
		t_alpha *= t_alpha;

		if ( t_alpha <= 0.0f )
		{
            // Deactivating ends the popup, and LateUpdate stops until the next Popup.
            this.gameObject.SetActive( false );
			return;
		}

        //	フォント
        m_color.a = t_alpha;
        m_digitArray.SetColor( m_color );

        for ( int i = 0; i < m_placeNum; i++ )
        {
            // SetNumber puts the ones place in element 0, so the reversed index makes the highest
            // shown place bounce first and the ones place last.
            int t_reverceIndex = m_placeNum - i - 1;

            // The value rises from 0 to 1 over m_popTime, is mirrored by 2 - t, and clamps back to
            // 0 at twice m_popTime. Example with 3 digits, popDelay 0.05 and popTime 0.1: digit 0
            // (reverse index 2) starts at 0.1, peaks at 0.2 and lands at 0.3.
            float t_popTime = ( m_timer - m_popDelay * t_reverceIndex ) / m_popTime;

            if ( t_popTime > 1.0f )
            {
                t_popTime = 2.0f - t_popTime;
            }
            t_popTime = Mathf.Clamp01( t_popTime );

            BCR_TPS_UIDigit t_digit = m_digitArray.GetDigitObject( i );

            Vector3 t_localPosition = t_digit.transform.localPosition;
            t_localPosition.y = m_popHeight * t_popTime;
            t_digit.transform.localPosition = t_localPosition;
        }

        // The timer advances after drawing, so the first frame after Popup renders at time zero.
        m_timer += BCR_TPS_Time.GetRealDeltaTime();
	}

    //						====================

    /// <summary>
    /// フォントの色を取得
    /// </summary>
    private Color GetFontColor( BCR_TPS_DamageEffect a_effect )
    {
        // Priority is Resist, then Weak, then Critical, then normal. For example, Critical plus
        // Weak gets the weak colour, though Popup still plays the critical clip.
        if ( a_effect.Contain( BCR_TPS_DamageEffect.Resist ) )
        {
            return m_resistColor;
        }
        else if ( a_effect.Contain( BCR_TPS_DamageEffect.Weak ) )
        {
            return m_weakColor;
        }
        else if ( a_effect.Contain( BCR_TPS_DamageEffect.Critical ) )
        {
            return m_criticalColor;
        }
        
        return m_normalColor;
    }
}
