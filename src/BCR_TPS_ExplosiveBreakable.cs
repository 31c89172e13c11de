/*
 * A breakable object that, when destroyed, asks the shared manager for an area explosion at its
 * position and then starts fire sources it spawned at wake-up. The fire sources are created once
 * in OnAwake as children, scattered again on every Initialize, and activated together in OnDead.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ExplosiveBreakable")]

public class BCR_TPS_ExplosiveBreakable : BCR_TPS_Breakable
{
    public float m_explosionDuration = 0.25f;
    public float m_explosionRadius = 3.0f;
    public int m_explosionLifeDamage;
    public int m_explosionEnduranceDamage;
    public string m_explosionEffectId;
    public int[] m_damageAttributeList;
    public int m_fireSourceMin = 1;
    public int m_fireSourceMax = 1;
    public BCR_TPS_FireSource m_fireSourceAsset;
    public Vector3 m_fireSourceCenter = Vector3.zero;
    public float m_fireSourceRadius = 1.0f;
    public float m_fireSourceEmissionPower = 5.0f;
    private BCR_TPS_FireSource[] m_fireSourceArray;

    protected override void OnAwake()
    {
        base.OnAwake();

		// Unity's integer Random.Range excludes the maximum unless it equals the minimum. So min 1
		// and max 3 gives 1 or 2 fire sources, and the default of 1 and 1 gives exactly 1.
		int n = Random.Range(m_fireSourceMin, m_fireSourceMax);
		if(n > 0)
		{
			m_fireSourceArray = new BCR_TPS_FireSource[n];
			for(int i = 0; i < m_fireSourceArray.Length; ++i)
			{
				m_fireSourceArray[i] = (Instantiate(m_fireSourceAsset.gameObject) as GameObject).GetComponent<BCR_TPS_FireSource>();
				m_fireSourceArray[i].transform.SetParentKeepLocalTransform(m_transform);
				// Each source sits on the surface of a sphere of m_fireSourceRadius around
				// m_fireSourceCenter, in this object's local space.
				Vector3 offset = m_fireSourceCenter + m_fireSourceRadius*Random.onUnitSphere;
				m_fireSourceArray[i].transform.localPosition = offset;
			}
		}
    }

    public override bool Initialize()
    {
        if(!base.Initialize())
        {
            return false;
        }

        // An object that spawned no fire sources has a null array and needs no further setup.
        if(m_fireSourceArray == null)
        {
            return true;
        }

        for(int i = 0; i < m_fireSourceArray.Length; ++i)
        {
            m_fireSourceArray[i].Initialize();
            // Positions are picked again on each Initialize instead of keeping the OnAwake layout.
            Vector3 offset = m_fireSourceCenter + m_fireSourceRadius*Random.onUnitSphere;
            m_fireSourceArray[i].transform.localPosition = offset;
        }

        return true;
    }

    protected override void OnDead(BCR_TPS_Object a_attacker)
    {
        base.OnDead(a_attacker);
        
        // The blast follows the base death handling, and the fire sources are lit with the same
        // centre and radius.
        BCR_TPS_Manager.Instance.Explode(BCR_TPS_DamageFactor.Breakable, a_attacker, m_transform.position, 
            m_explosionDuration, m_explosionRadius, m_explosionLifeDamage, 
            m_damageAttributeList, m_explosionEnduranceDamage, m_explosionEffectId);
        
        if(m_fireSourceArray != null)
        {
            for(int i = 0; i < m_fireSourceArray.Length; ++i)
            {
                m_fireSourceArray[i].Activate(m_fireSourceEmissionPower, m_transform.position, m_explosionRadius);
            }
        }
    }
}
