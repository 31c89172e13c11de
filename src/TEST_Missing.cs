using UnityEngine;

public class TEST_Missing : MonoBehaviour 
{
    /// <summary>
    /// Serialized so it can be assigned in the Inspector while staying private.
    /// </summary>
    [SerializeField]
    private GameObject obj;
    
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
