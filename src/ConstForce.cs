/*
 * Each frame, points the constant force of every SmokePlume on this object along its forward axis,
 * scaled by speed.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class ConstForce : MonoBehaviour
{
	public	float	speed;

	void Start ()
	{	
	}
	
	void Update ()
	{
		foreach( SmokePlume	plume in GetComponents<SmokePlume>() )
		{
			plume.ConstantForce = transform.forward * speed;			
		}
	}
}
