// Stand-in for NGUI (third-party Unity asset): UIAnchor keeps the side and offsets it is given; with no
// screen to pin the object to, its Update leaves the transform where it is.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera = null;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	void Update() { }
}
