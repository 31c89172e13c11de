/*
 * A projectile that flies along its forward axis at Speed units per second and destroys its own
 * object Lifetime seconds after Start.
 */
using UnityEngine;

public class TankProjectile : MonoBehaviour 
{
	public	float	Speed;
	public	float	Lifetime;
	
	private void Start()
	{
		Invoke("DestroySelf", Lifetime);
	}
	
	private void DestroySelf()
	{
		Destroy(gameObject);
	}
	
	private void Update()
	{
		transform.position = transform.position + transform.forward * Speed * Time.deltaTime;
	}
}
