using UnityEngine;

/// <summary>
/// TPS入力. The touches of this frame, read once a frame by Update: the engine's touches, or the
/// left mouse button as touch 0 when there are none. A touch is still counted in the frame it
/// ends, with the phase Ended.
/// </summary>
public static class BCR_TPS_Input
{
	public struct Touch
	{
		public TouchPhase	phase;
		public Vector2		position;
		public Vector2		deltaPosition;
	}

	private const int		TouchMax			= 5;
	/// <summary>
	/// A touch that has moved this share of the screen height from where it began is a swipe.
	/// </summary>
	private const float		SwipeDistanceRate	= 0.05f;

	private static bool			s_enabled			= true;
	private static int			s_touchCount		= 0;
	private static Touch[]		s_touchList			= new Touch[TouchMax];
	private static Vector2[]	s_startPositionList	= new Vector2[TouchMax];
	private static bool			s_mousePressed		= false;

	public static void Initialize()
	{
		s_enabled		= true;
		s_touchCount	= 0;
		s_mousePressed	= false;
	}

	public static void SetEnable( bool a_enabled )
	{
		s_enabled = a_enabled;
		if( !a_enabled )
		{
			s_touchCount = 0;
		}
	}

	public static void Update()
	{
		s_touchCount = 0;
		if( !s_enabled )
		{
			return;
		}

		if( Input.touchCount > 0 )
		{
			s_mousePressed = false;
			for( int i = 0 ; i < Input.touchCount && i < TouchMax ; ++i )
			{
				UnityEngine.Touch touch = Input.GetTouch( i );
				SetTouch( touch.phase, touch.position, touch.deltaPosition );
			}
			return;
		}

		// The mouse stands in for one finger.
		Vector2 position = Input.mousePosition;
		if( Input.GetMouseButtonDown( 0 ) || ( Input.GetMouseButton( 0 ) && !s_mousePressed ) )
		{
			s_mousePressed = true;
			SetTouch( TouchPhase.Began, position, Vector2.zero );
		}
		else if( s_mousePressed )
		{
			Vector2 delta = position - s_touchList[0].position;
			if( Input.GetMouseButton( 0 ) )
			{
				SetTouch( ( delta == Vector2.zero ) ? TouchPhase.Stationary : TouchPhase.Moved, position, delta );
			}
			else
			{
				s_mousePressed = false;
				SetTouch( TouchPhase.Ended, position, delta );
			}
		}
	}

	private static void SetTouch( TouchPhase a_phase, Vector2 a_position, Vector2 a_deltaPosition )
	{
		int index = s_touchCount++;
		s_touchList[index].phase			= a_phase;
		s_touchList[index].position			= a_position;
		s_touchList[index].deltaPosition	= a_deltaPosition;
		if( a_phase == TouchPhase.Began )
		{
			s_startPositionList[index] = a_position;
		}
	}

	public static int GetTouchCount()
	{
		return s_touchCount;
	}

	/// <summary>
	/// Past the touch count this returns a touch in the phase Canceled, so a caller that reads it
	/// every frame sees no new touch.
	/// </summary>
	public static Touch GetTouch( int a_index )
	{
		if( a_index >= s_touchCount )
		{
			Touch none = new Touch();
			none.phase = TouchPhase.Canceled;
			return none;
		}
		return s_touchList[a_index];
	}

	public static Vector3 GetTouchStartPosition( int a_index )
	{
		return s_startPositionList[a_index];
	}

	public static bool IsSwipe( int a_index )
	{
		if( a_index >= s_touchCount )
		{
			return false;
		}
		return ( s_touchList[a_index].position - s_startPositionList[a_index] ).magnitude >= Screen.height * SwipeDistanceRate;
	}
}
