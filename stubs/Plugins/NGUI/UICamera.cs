// Stand-in for NGUI (third-party Unity asset): UICamera, the event camera. There is no pointer here:
// the host delivers a tap with UICamera.Tap, which sends OnPress(true), OnPress(false) and OnClick to the
// object as NGUI does, if an enabled UICamera's eventReceiverMask takes the object's layer.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;

		/// <summary>True while the touch is on a UI object.</summary>
		public bool isOverUI { get { return current != null; } }
	}

	static List<UICamera> s_list = new List<UICamera>();

	public static VoidDelegate onDragStart;
	public static VoidDelegate onDragEnd;
	public static VectorDelegate onDrag;

	/// <summary>The touch being processed (the last one after an event).</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition = Vector2.zero;

	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

	public LayerMask eventReceiverMask = -1;
	public bool allowMultiTouch = true;

	void OnEnable() { if (!s_list.Contains(this)) s_list.Add(this); }
	void OnDisable() { s_list.Remove(this); }

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch touch;
		if (!mTouches.TryGetValue(id, out touch))
		{
			touch = new MouseOrTouch();
			mTouches.Add(id, touch);
		}
		return touch;
	}

	/// <summary>
	/// Host entry (no pointer exists here): taps the object as a finger would. Nothing happens unless
	/// the object is active, its collider (if any) is enabled, and an enabled UICamera listens to its layer.
	/// Returns whether the tap was delivered.
	/// </summary>
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		bool listened = false;
		for (int i = 0; i < s_list.Count; ++i)
		{
			UICamera cam = s_list[i];
			if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy
				&& (cam.eventReceiverMask.value & (1 << go.layer)) != 0) listened = true;
		}
		if (!listened) return false;

		currentTouchID = -1;
		currentTouch = GetTouch(currentTouchID);
		currentTouch.current = go;
		currentTouch.pressed = go;
		currentTouch.delta = Vector2.zero;
		currentTouch.totalDelta = Vector2.zero;
		currentTouch.pos = lastTouchPosition;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		currentTouch.pressed = null;
		return true;
	}
}
