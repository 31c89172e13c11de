/*
 * Declares a global static Debug class whose logging, break and line-drawing methods all have
 * empty bodies.
 */
using UnityEngine;

public static class Debug
{
	public static void Break()
	{
	}

	public static void Log( object message )
	{
	}

	public static void Log( object message, Object context)
	{
	}

	public static void LogWarning( object message )
	{
	}

	public static void LogWarning( object message, Object context )
	{
	}

	public static void LogError( object message )
	{
	}

	public static void LogError( object message, Object context )
	{
	}

	public static void DrawLine( Vector3 start, Vector3 end, Color color )
	{
	}

	private static bool IsEnable()
	{
		// The full name is needed because plain Debug here would mean this class, not Unity's.
		return UnityEngine.Debug.isDebugBuild;
	}
}
