// Stand-in for NGUI (third-party Unity asset): RealTime, frame time that ignores Time.timeScale (the
// clock NGUI's tweens, springs and sprite animations run on).
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
