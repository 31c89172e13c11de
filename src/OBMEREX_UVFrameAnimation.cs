/*
 * Plays a sprite sheet on the mesh by moving the UV window of an OBMEREX_MeshModifier. Update
 * advances a time in seconds, ApplyTime turns that time into a frame index, and SetFrame turns the
 * index into a column and row and then into an offset and scale, which the modifier applies at
 * once.
 */
using UnityEngine;

/// <summary>
/// UVフレームアニメーション。テクスチャを横m_divisionX、縦m_divisionYのコマに分け、
/// OBMEREX_MeshModifierのUVを切り替えて表示する。
/// Frames count left to right, then top to bottom; Play runs them forward at m_fps and
/// PlayReverse backward, stopping at the end unless m_loop is set.
/// </summary>
[RequireComponent(typeof(OBMEREX_MeshModifier))]
public class OBMEREX_UVFrameAnimation : MonoBehaviour
{
	public delegate float DeltaTimeFunc();

	[SerializeField]
	private int		m_divisionX		= 1;	//!< 横の分割数
	[SerializeField]
	private int		m_divisionY		= 1;	//!< 縦の分割数
	[SerializeField]
	private int		m_frameNum		= 0;	//!< コマ数(0なら分割数すべて)
	[SerializeField]
	private float	m_fps			= 30.0f;
	[SerializeField]
	private bool	m_loop			= false;
	[SerializeField]
	private bool	m_playOnAwake	= false;

	private OBMEREX_MeshModifier	m_meshModifier;
	private DeltaTimeFunc			m_deltaTimeFunc;
	private float	m_time;
	private bool	m_isPlaying;
	private bool	m_isReverse;

	private void Awake()
	{
		if( m_playOnAwake )
		{
			Play();
		}
	}

	public OBMEREX_MeshModifier GetMeshModifier()
	{
		if( m_meshModifier == null )
		{
			m_meshModifier = GetComponent<OBMEREX_MeshModifier>();
			if( m_meshModifier == null )
			{
				m_meshModifier = gameObject.AddComponent<OBMEREX_MeshModifier>();
			}
		}
		return m_meshModifier;
	}

	/// <summary>
	/// 経過時間の取得関数を差し替える(タイムスケールに依らない時間など)
	/// </summary>
	public void OverrideDeltaTimeFunc( DeltaTimeFunc a_func )
	{
		m_deltaTimeFunc = a_func;
	}

	public void Play()
	{
		m_isReverse	= false;
		m_isPlaying	= true;
		m_time		= 0.0f;
		ApplyTime();
	}

	public void PlayReverse()
	{
		m_isReverse	= true;
		m_isPlaying	= true;
		m_time		= 0.0f;
		ApplyTime();
	}

	public void Stop()
	{
		m_isPlaying = false;
	}

	public bool IsPlaying()
	{
		return m_isPlaying;
	}

	/// <summary>
	/// 再生位置を0～1で指定する。1で最後のコマ
	/// </summary>
	public void SetNormalizedTime( float a_time )
	{
		// Normalized time 1 equals the full length, which ApplyTime caps at the last frame.
		m_time = Mathf.Clamp01( a_time ) * GetLength();
		ApplyTime();
	}

	/// <summary>
	/// コマ番号で表示する
	/// </summary>
	public void SetFrame( int a_frame )
	{
		int divisionX = Mathf.Max( m_divisionX, 1 );
		// With 4 columns, frame 6 becomes column 2, row 1.
		SetFrame( a_frame % divisionX, a_frame / divisionX );
	}

	/// <summary>
	/// 横、縦の位置で表示する
	/// </summary>
	public void SetFrame( int a_x, int a_y )
	{
		int		divisionX	= Mathf.Max( m_divisionX, 1 );
		int		divisionY	= Mathf.Max( m_divisionY, 1 );
		// With 4 columns and 2 rows, column 2 row 1 gives scale (0.25, 0.5) and offset (0.5, 0),
		// that is, U from 0.5 to 0.75 in the lower half of the texture.
		Vector2	scale		= new Vector2( 1.0f / divisionX, 1.0f / divisionY );
		// UVのvは下からなので、上の行から数える
		Vector2	offset		= new Vector2( a_x * scale.x, 1.0f - ( a_y + 1 ) * scale.y );
		GetMeshModifier().SetUVOffsetScale( offset, scale );
	}

	private void Update()
	{
		if( !m_isPlaying )
		{
			return;
		}
		// Without an override this uses Time.deltaTime, which follows the time scale.
		m_time += ( m_deltaTimeFunc != null ) ? m_deltaTimeFunc() : Time.deltaTime;
		float length = GetLength();
		if( m_time >= length )
		{
			if( m_loop && length > 0.0f )
			{
				// Looping wraps the overshoot so no time is lost. A zero length, which comes from
				// an fps of zero or less, stops playback instead.
				m_time %= length;
			}
			else
			{
				m_time		= length;
				m_isPlaying	= false;
			}
		}
		ApplyTime();
	}

	private int GetFrameNum()
	{
		// By default every cell is a frame. m_frameNum can only shorten the count: with 4 by 2
		// cells, a value of 5 plays five frames, and a value above 8 is ignored.
		int frameNum = Mathf.Max( m_divisionX, 1 ) * Mathf.Max( m_divisionY, 1 );
		if( m_frameNum > 0 && m_frameNum < frameNum )
		{
			frameNum = m_frameNum;
		}
		return frameNum;
	}

	private float GetLength()
	{
		// At 30 fps, 8 frames last about 0.267 seconds.
		return ( m_fps > 0.0f ) ? GetFrameNum() / m_fps : 0.0f;
	}

	private void ApplyTime()
	{
		int frameNum	= GetFrameNum();
		// The frame index is time times fps, capped at the last frame so that a time equal to the
		// length still shows that frame.
		int frame		= Mathf.Min( (int)( m_time * m_fps ), frameNum - 1 );
		if( m_isReverse )
		{
			// Reverse mirrors the index, so playback starts at the last frame and ends at frame 0.
			frame = frameNum - 1 - frame;
		}
		SetFrame( frame );
	}
}
