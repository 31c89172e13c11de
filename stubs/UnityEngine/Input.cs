// Stand-in for the Unity engine: input. There is no touch screen or keyboard here; the mouse (button 0)
// is what the host sets (EngineHost.SetMouse), read once a frame.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode
	{
		Space = 32, A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>
		/// Fixed here (no rotation, straight down) whatever enabled says; Unity reads the device's
		/// sensor.
		/// </summary>
		public Quaternion attitude { get { return Quaternion.identity; } }
		public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
	}

	public static class Input
	{
		static Gyroscope s_gyro = new Gyroscope();
		public static Gyroscope gyro { get { return s_gyro; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		internal static Vector3 s_hostMouse;
		internal static bool s_hostDown;
		static Vector3 s_mouse;
		static bool s_down, s_wasDown;
		internal static void BeginFrame() { s_wasDown = s_down; s_down = s_hostDown; s_mouse = s_hostMouse; }
		internal static void Reset() { s_hostMouse = s_mouse = Vector3.zero; s_hostDown = s_down = s_wasDown = false; }

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_wasDown; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		/// <summary>
		/// Always 0, even for an axis not set up, for which Unity throws.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}
}
