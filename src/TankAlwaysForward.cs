/*
 * In each physics step, moves the object forward by Speed and shifts the trail material's texture
 * offset in X by TrailSpeed. Both amounts are applied per fixed step, not per second.
 */
using UnityEngine;

public class TankAlwaysForward : MonoBehaviour 
{
	public	Material	TrailMaterial;
	public	float		Speed;
	public	float		TrailSpeed;
	
	private void FixedUpdate()
	{
		transform.position = transform.position + transform.forward * Speed;
		TrailMaterial.mainTextureOffset = new Vector2(TrailMaterial.mainTextureOffset.x + TrailSpeed, TrailMaterial.mainTextureOffset.y);
	}
}
