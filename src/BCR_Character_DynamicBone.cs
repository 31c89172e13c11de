using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 揺れ骨. The bones under m_Root (hair, cloth) follow their animated pose with inertia, pushed by
/// m_Gravity and m_Force and kept out of m_Colliders. The motion is computed in the space of the
/// simulation root (the world when none is set), so moving that root does not swing the bones.
/// </summary>
[AddComponentMenu("BCR/Character/Character_DynamicBone")]
public class BCR_Character_DynamicBone : MonoBehaviour
{
    private class Particle
    {
        public Transform    transform;
        public int          parentIndex;
        public Vector3      position;           // in simulation space
        public Vector3      prevPosition;
        public Vector3      initLocalPosition;
        public Quaternion   initLocalRotation;
    }

    public Transform                    m_Root          = null;
    public float                        m_Damping       = 0.1f;     // 0..1, share of the speed lost each frame
    public float                        m_Elasticity    = 0.1f;     // 0..1, pull back to the animated pose each frame
    public float                        m_Stiffness     = 0.1f;     // 0..1, 1 keeps the animated pose
    public float                        m_Radius        = 0.0f;     // of each bone against the colliders
    public Vector3                      m_Gravity       = Vector3.zero;
    public Vector3                      m_Force         = Vector3.zero;
    public List<DynamicBoneCollider>    m_Colliders     = null;

    private List<Particle>  m_particleList      = new List<Particle>();
    private Transform       m_simulationRoot    = null;
    private float           m_weight            = 1.0f;

    /// <summary>
    /// Blend of the simulated pose over the animated one: 0 animated only, 1 simulated only.
    /// </summary>
    public void SetWeight( float a_weight )
    {
        m_weight = a_weight;
    }

    public void SetSimulationRoot( Transform a_root )
    {
        m_simulationRoot = a_root;
        ResetParticlesPosition();
    }

    /// <summary>
    /// Puts the bones back in the pose they had when set up.
    /// </summary>
    public void InitTransforms()
    {
        for ( int i = 0; i < m_particleList.Count; ++i )
        {
            Particle p = m_particleList[i];
            p.transform.localPosition = p.initLocalPosition;
            p.transform.localRotation = p.initLocalRotation;
        }
    }

    /// <summary>
    /// Moves the particles to the bones, at rest.
    /// </summary>
    public void ResetParticlesPosition()
    {
        for ( int i = 0; i < m_particleList.Count; ++i )
        {
            Particle p = m_particleList[i];
            p.position = p.prevPosition = ToSimulationSpace( p.transform.position );
        }
    }

    private void Awake()
    {
        if ( null != m_Root )
        {
            AddParticles( m_Root, -1 );
        }
    }

    private void AddParticles( Transform a_transform, int a_parentIndex )
    {
        Particle p = new Particle();
        p.transform = a_transform;
        p.parentIndex = a_parentIndex;
        p.initLocalPosition = a_transform.localPosition;
        p.initLocalRotation = a_transform.localRotation;
        p.position = p.prevPosition = ToSimulationSpace( a_transform.position );

        int index = m_particleList.Count;
        m_particleList.Add( p );
        for ( int i = 0; i < a_transform.childCount; ++i )
        {
            AddParticles( a_transform.GetChild( i ), index );
        }
    }

    private void OnEnable()
    {
        ResetParticlesPosition();
    }

    private void OnDisable()
    {
        InitTransforms();
    }

    private void Update()
    {
        // The animation runs after this and sets the bones it drives; the others keep their
        // set-up pose instead of last frame's simulated one.
        InitTransforms();
    }

    private void LateUpdate()
    {
        float dt = Time.deltaTime;
        if ( m_weight <= 0.0f || m_particleList.Count < 2 || dt <= 0.0f )
        {
            return;
        }

        Particle root = m_particleList[0];
        root.position = root.prevPosition = ToSimulationSpace( root.transform.position );
        Vector3 force = ToSimulationDirection( ( m_Gravity + m_Force ) * dt * dt );

        // Parents come before their children in the list.
        for ( int i = 1; i < m_particleList.Count; ++i )
        {
            Particle p = m_particleList[i];
            Particle parent = m_particleList[p.parentIndex];
            Vector3 bone = ToSimulationSpace( p.transform.position ) - ToSimulationSpace( parent.transform.position );
            Vector3 rest = parent.position + bone;
            float length = bone.magnitude;

            Vector3 velocity = p.position - p.prevPosition;
            p.prevPosition = p.position;
            p.position += velocity * ( 1.0f - m_Damping ) + force;
            p.position += ( rest - p.position ) * m_Elasticity;

            Vector3 offset = p.position - rest;
            float maxOffset = length * ( 1.0f - m_Stiffness ) * 2.0f;
            if ( offset.magnitude > maxOffset )
            {
                p.position = rest + offset.normalized * maxOffset;
            }

            if ( null != m_Colliders )
            {
                Vector3 world = ToWorldSpace( p.position );
                for ( int c = 0; c < m_Colliders.Count; ++c )
                {
                    if ( null != m_Colliders[c] )
                    {
                        m_Colliders[c].Collide( ref world, m_Radius );
                    }
                }
                p.position = ToSimulationSpace( world );
            }

            // The bone keeps its length.
            Vector3 direction = p.position - parent.position;
            if ( direction.magnitude > 0.0f )
            {
                p.position = parent.position + direction.normalized * length;
            }
        }

        for ( int i = 1; i < m_particleList.Count; ++i )
        {
            Particle p = m_particleList[i];
            Transform parent = m_particleList[p.parentIndex].transform;
            Vector3 target = Vector3.Lerp( p.transform.position, ToWorldSpace( p.position ), m_weight );

            // A bone with one child turns toward it; turning one with several would move them all.
            if ( 1 == parent.childCount )
            {
                Quaternion turn = Quaternion.FromToRotation( p.transform.position - parent.position, target - parent.position );
                parent.rotation = turn * parent.rotation;
            }
            p.transform.position = target;
        }
    }

    private Vector3 ToSimulationSpace( Vector3 a_position )
    {
        return ( null != m_simulationRoot ) ? m_simulationRoot.InverseTransformPoint( a_position ) : a_position;
    }

    private Vector3 ToSimulationDirection( Vector3 a_direction )
    {
        return ( null != m_simulationRoot ) ? m_simulationRoot.InverseTransformDirection( a_direction ) : a_direction;
    }

    private Vector3 ToWorldSpace( Vector3 a_position )
    {
        return ( null != m_simulationRoot ) ? m_simulationRoot.TransformPoint( a_position ) : a_position;
    }
}
