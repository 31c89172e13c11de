/*
 * Turns this object to follow the device gyroscope's attitude, either at once or smoothed toward
 * it.
 */
using UnityEngine;

public class BCR_UILoadingGyroRotation : MonoBehaviour {

	
	public float	m_delay;
	
	
	// Use this for initialization
	void Start ()
	{
		Input.gyro.enabled = true;
	}
	
	
	void Update () {
		Quaternion	sensorQuaternion = Input.gyro.attitude;
		sensorQuaternion.x *= -1;
		sensorQuaternion.y *= -1;
		sensorQuaternion = Quaternion.Euler( 90f , 0 , 0 ) * sensorQuaternion;

		// The Slerp factor is m_delay times frame time, so m_delay 6 at 60 fps covers a tenth of
		// the remaining angle each frame.
		if (m_delay > 0)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, sensorQuaternion, m_delay * Time.deltaTime);
		}
		else
		{
			transform.localRotation = sensorQuaternion;
		}
	}
}
