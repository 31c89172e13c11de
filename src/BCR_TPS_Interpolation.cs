using UnityEngine;

/// <summary>
/// 補間. Easing curves that map a progress 0..1 to a weight 0..1.
/// </summary>
public static class BCR_TPS_Interpolation
{
	public enum Type
	{
		Linear,
		Liner		= Linear,	// old spelling of Linear
		Step,					// holds the start value until the progress reaches 1
		EaseIn2,				// quadratic, slow start
		EaseOut2,				// quadratic, slow end
		EaseInOut2,				// quadratic, slow start and end
	}

	public static float CalcTime( float a_t, Type a_type )
	{
		switch( a_type )
		{
			case Type.Step:			return ( a_t < 1.0f ) ? 0.0f : 1.0f;
			case Type.EaseIn2:		return a_t * a_t;
			case Type.EaseOut2:		return 1.0f - ( 1.0f - a_t ) * ( 1.0f - a_t );
			case Type.EaseInOut2:	return ( a_t < 0.5f ) ? 2.0f * a_t * a_t : 1.0f - 2.0f * ( 1.0f - a_t ) * ( 1.0f - a_t );
		}
		return a_t;
	}

	public static float Lerp( float a_from, float a_to, float a_t, Type a_type )
	{
		return Mathf.Lerp( a_from, a_to, CalcTime( a_t, a_type ) );
	}

	public static Vector3 Lerp( Vector3 a_from, Vector3 a_to, float a_t, Type a_type )
	{
		return Vector3.Lerp( a_from, a_to, CalcTime( a_t, a_type ) );
	}

	public static Quaternion Slerp( Quaternion a_from, Quaternion a_to, float a_t, Type a_type )
	{
		return Quaternion.Slerp( a_from, a_to, CalcTime( a_t, a_type ) );
	}
}
