/*
 * Draws a projected throwing arc as a 32-point line and animates it. SetParameter samples
 * projectile positions under Physics.gravity across a_period. Update scrolls the texture along the
 * line using BCR_TPS_Time's unscaled clock, which stops advancing while time scale is zero. Awake
 * caches the renderer's per-object material so the scroll does not touch the shared asset.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ParabolaGuide")]
public class BCR_TPS_ThrowingGuide : MonoBehaviour
{
	private const int	SegmentMax = 32;

	[SerializeField]
	private OBMEREX_LineRenderer	m_lineRenderer;
	private Material			m_material;

	private void Awake()
	{
		if( m_lineRenderer != null ){
			m_lineRenderer.SetVertexCount( SegmentMax );
			Renderer r = m_lineRenderer.GetComponent<Renderer>();
			m_material = ( r != null ) ? r.material : null;
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
		if( m_material != null ){
			// The offset wraps from 0 to 1 every 0.25 seconds. For example, time 0.6 gives 2.4 % 1
			// = 0.4.
			float offset = BCR_TPS_Time.GetUnscaledTime() / 0.25f % 1f;
			m_material.mainTextureOffset = new Vector2( -offset, 0.0f );
		}
	}

	public void SetActive( bool a_active )
	{
		gameObject.SetActive( a_active );
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void SetParameter( Vector3 a_startPosition, Vector3 a_velocity, float a_period )
	{
		if( m_lineRenderer == null ){
			return;
		}

		// The vertex count is reset before writing, so all SegmentMax indices passed to
		// SetPosition are valid.
		m_lineRenderer.SetVertexCount( SegmentMax );
		for( int i=0; i<SegmentMax; ++i ){
			// Dividing by SegmentMax - 1 makes the last point land exactly at a_period. With a
			// period of 1.5, t steps by 1.5/31 from 0 to 1.5.
			float t = a_period * i / ( SegmentMax - 1 );
			Vector3 a_position = a_startPosition + a_velocity * t + Physics.gravity * t*t / 2.0f;

			m_lineRenderer.SetPosition( i, a_position );
		}
	}
}
