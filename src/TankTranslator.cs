/*
 * On a single press of A or D, shifts the object sideways by TranslateDistance. When trail
 * translation is enabled, it also shifts every TrailRenderer_Base under it by the same vector.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class TankTranslator : MonoBehaviour
{
	public float TranslateDistance;
	public bool TrailTranslationEnabled;
	
	private void Update()
	{
		Vector3 translateDir = Vector3.zero;
		// If both keys go down in the same frame, A wins, because D is only checked in the else
		// branch.
		if (Input.GetKeyDown(KeyCode.A))
		{
			translateDir = transform.right* TranslateDistance;
		}
		else if (Input.GetKeyDown(KeyCode.D))
		{
			translateDir = -transform.right* TranslateDistance;
		}
		
		// A zero vector means neither key was pressed this frame, so nothing moves.
		if (translateDir != Vector3.zero)
		{
			transform.Translate(translateDir);
			
			if (TrailTranslationEnabled)
			{
				// GetComponentsInChildren also returns components on this object itself, and the
				// trails are looked up again on every shift.
				TrailRenderer_Base[] trails = GetComponentsInChildren<TrailRenderer_Base>();
				foreach(TrailRenderer_Base trail in trails)
				{
					trail.Translate(translateDir);	
				}
			}
		}
	}
}
