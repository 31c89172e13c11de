/*
 * Counts down a lifetime each frame and, when it runs out, optionally messages a target object and
 * then destroys or deactivates its own GameObject.
 */
using UnityEngine;

public class OBMEREX_GameObjectLifeTime : MonoBehaviour
{
	public enum METHOD {
		DESTROY = 0,
		DEACTIVATE
	};
	
	public METHOD 	m_Method;
	public float 	m_LifeTime 		= 1.0f;
	public GameObject m_MessageTarget;
	public string 	m_MessageFunc;
	
	float 			m_CurrentLifeTime 	= 1.0f;
	
	/// <summary>
	/// Reuses an existing component on the object or adds one, then restarts the countdown with the
	/// given values.
	/// </summary>
	public static void Begin ( GameObject obj, float lifeTime, METHOD method )
	{
		OBMEREX_GameObjectLifeTime lifeObj = obj.GetComponent<OBMEREX_GameObjectLifeTime>();
		if ( lifeObj == null )
			lifeObj = obj.AddComponent<OBMEREX_GameObjectLifeTime>();
		lifeObj.m_LifeTime = lifeTime;
		lifeObj.m_Method = method;
		lifeObj.Reset();
	}
	
	void Start()
	{
		m_CurrentLifeTime = m_LifeTime;
	}
	
	public void Reset()
	{
		m_CurrentLifeTime = m_LifeTime;
	}
	
	void Update()
	{
		// With DEACTIVATE the remaining time stays at or below zero, so a reactivated object fires
		// again on its first Update unless Reset or Begin is called first.
		m_CurrentLifeTime -= Time.deltaTime;
		if( m_CurrentLifeTime <= 0.0f && this.gameObject != null )
		{			
			if(m_MessageTarget != null && m_MessageFunc != null)
			{
				m_MessageTarget.SendMessage(m_MessageFunc, this, SendMessageOptions.DontRequireReceiver);
			}
			
			switch ( this.m_Method )
			{
			case METHOD.DESTROY:
				Destroy( this.gameObject );
				break;
			case METHOD.DEACTIVATE:
				gameObject.SetActive ( false );
				break;
			}
		}
	}
}
