/*
 * Each frame, sets the camera animator's Running flag from W and the weapon animator's Fire flag
 * from Space. While W is held, it moves the object forward at moveSpeed units per second.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{
	public	Animator	CamAnimator;
	public	Animator	WeaponAnimator;
	public float		moveSpeed;
	
	void Start ()
	{
		
	}
	
	private void Update()
	{
		CamAnimator.SetBool("Running", Input.GetKey(KeyCode.W));
		
		WeaponAnimator.SetBool("Fire", Input.GetKey(KeyCode.Space));
		
		if( Input.GetKey(KeyCode.W))
		{
			transform.position = transform.position + transform.forward * moveSpeed * Time.deltaTime;
		}
	}
}
