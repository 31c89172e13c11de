/*
 * Destroys its own game object lifetime seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour 
{
	public	float	lifetime;

	private void Start()
	{
		this.Invoke("DestroyMe", lifetime);
	}
	
	private void DestroyMe()
	{
		Destroy(gameObject);
	}
}
