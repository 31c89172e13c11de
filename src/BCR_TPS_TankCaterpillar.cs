/*
 * Animates a tank track from how far its transform moved since the previous LateUpdate. The track
 * texture scrolls and each wheel spins by that distance, signed by whether the motion is forward
 * or backward. The unsigned distance is kept for GetMoveValue, and Initialize resets the reference
 * position so a teleport produces no motion.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_TankCaterpillar")]
public class BCR_TPS_TankCaterpillar : MonoBehaviour
{
    public OBMEREX_MeshModifier m_caterpillar;
    public Transform[] m_wheelArray;
    public float m_caterpillarLength = 100.0f;
    public float m_wheelCircumference = 10.0f;

    private Transform m_transform;
    private Vector3 m_prevPosition = Vector3.zero;
    private float m_moveValue;
    
    void Awake()
    {
        m_transform = transform;
        
        Initialize();
    }
    
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
    
    void LateUpdate()
    {
        Vector3 moveVector = m_transform.position - m_prevPosition;
        m_moveValue = moveVector.magnitude;

        // Sideways motion gives a dot near 0 and backing up gives a negative one; zero motion
        // normalizes to zero and adds nothing.
        float dot = Vector3.Dot(moveVector.normalized, m_transform.forward);

        // 移動量に向きを加味
        float adjMoveValue = m_moveValue * dot;

        if( m_caterpillar != null )
        {
            // キャタピラを回す
            m_caterpillar.m_uvOffset.y -= adjMoveValue / m_caterpillarLength;
        }

        // 回転量（度数）
        float rotationAngleX = 360.0f * adjMoveValue / m_wheelCircumference;

        // ホイールを回す
        for( int i=0; i<m_wheelArray.Length; ++i )
        {
            m_wheelArray[i].rotation *= Quaternion.Euler(rotationAngleX, 0.0f, 0.0f);
        }

        m_prevPosition = m_transform.position;
    }
    
    public void Initialize()
    {
        m_prevPosition = m_transform.position;
        m_moveValue = 0.0f;
    }
    
    public float GetMoveValue()
    {
        return m_moveValue;
    }
}
