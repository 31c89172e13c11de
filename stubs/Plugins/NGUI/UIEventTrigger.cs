// Stand-in for NGUI (third-party Unity asset): UIEventTrigger and UIEventListener turn the NGUI event
// messages an object receives (OnPress, OnDrag...) into the callers' delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		UIEventTrigger before = current;
		current = this;
		EventDelegate.Execute(list);
		current = before;
	}

	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnDragStart() { Run(onDragStart); }
	void OnDragEnd() { Run(onDragEnd); }
	void OnDrag(Vector2 delta) { Run(onDrag); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
}
