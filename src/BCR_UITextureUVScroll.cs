/*
 * Scrolls a UITexture's UV rectangle every frame by m_UVMove per second, so the texture appears to
 * slide while the rectangle keeps its size. The elapsed time comes from game time, NGUI's
 * RealTime, or a fixed step taken from the target frame rate.
 */
using UnityEngine;

public class BCR_UITextureUVScroll : MonoBehaviour 
{
	public enum TimeType
	{
		deltaTime,
		realTime,
		fixTime
	}

	[SerializeField] private TimeType m_TimeType = TimeType.deltaTime;
	[SerializeField] private Vector2 m_UVMove = new Vector2(0f, 0f);

	private UITexture m_Sprite;

	private float m_fixTime = 0;





	// Use this for initialization
	void Start () 
	{
		m_Sprite = GetComponent<UITexture>();

		// A target frame rate of 60 gives a fixed step of about 0.0167 seconds per frame.
		m_fixTime = 1f / Application.targetFrameRate;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateUVs();
	}
	
	public void UpdateUVs()
	{
		if (m_Sprite == null) return;
		
		// Movement that is effectively zero skips the uvRect write entirely.
		if (m_UVMove.sqrMagnitude > 0.00000000001f) 
		{
			Rect uv = m_Sprite.uvRect;
			float deltaTime = 0;
			
			switch (m_TimeType) {
			case TimeType.deltaTime:
				deltaTime = Time.deltaTime;
				break;
			case TimeType.realTime:
				deltaTime = RealTime.deltaTime;
				break;
			case TimeType.fixTime:
				deltaTime = m_fixTime;
				break;
			}
			
			Vector2 uvMove = m_UVMove * deltaTime;
			// For example, m_UVMove (0.5, 0) over a 0.02 second frame shifts x by 0.01.
			Rect spriteWindow = new Rect(uv.x + uvMove.x, uv.y + uvMove.y, uv.width, uv.height);
			
			m_Sprite.uvRect = spriteWindow;
			
		}
	}
	
}
