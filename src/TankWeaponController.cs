/*
 * Fires on Space only while the legacy animation is not playing. It starts the animation and
 * spawns ProjectilePrefab at Nozzle's position and rotation, so the animation's length sets the
 * time between shots.
 */
using UnityEngine;

public class TankWeaponController : MonoBehaviour
{
	public	TankProjectile	ProjectilePrefab;
	public	Transform		Nozzle;
	
	private void Update()
	{
		if (!animation.isPlaying)
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				animation.Play();
				Instantiate(ProjectilePrefab, Nozzle.position, Nozzle.rotation);
			}
		}
	}
}
