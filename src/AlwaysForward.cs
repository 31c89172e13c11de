/*
 * Each rendered frame, moves the object Speed units along its forward axis and turns it yRotation
 * degrees about its own up axis.
 */
using UnityEngine;

public class AlwaysForward : MonoBehaviour 
{
	public float Speed;
	public float yRotation;
	
	private void Update()
	{
		transform.position = transform.position + transform.forward * Speed;
		transform.Rotate(Vector3.up, yRotation);
	}
}
