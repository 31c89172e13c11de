/*
 * Draws on-screen arrows from the player toward each enemy that is locking onto the player. Awake
 * hides the object, so LateUpdate does not run until Setup activates it and fills a fixed pool of
 * m_displayMax signs. Each frame, LateUpdate moves this UI to the player's lock-on point on
 * screen. It then assigns pooled signs in enemy-list order, scales and rotates each one, and hides
 * the signs it did not use.
 */
using UnityEngine;
using System.Collections.Generic;

/// ターゲットロックした際に出るUI
public class BCR_TPS_UIAimedSign : MonoBehaviour
{
    [SerializeField]
    private GameObject m_signPrefab;
    [SerializeField]
    private int m_displayMax = 10;
    /// <summary>
    /// World distance at which a sign reaches full scale; farther enemies are clamped to it.
    /// </summary>
    private const float Range = 50f;
    /// <summary>
    /// Extra scale added at Range, so the sign scale runs from 1 to 1.5.
    /// </summary>
    private const float SignScaleMax = 0.5f;

    private Transform m_transform;
    private Sign[] m_signList;

    public void Setup()
    {
        this.gameObject.SetActive( true );
        m_transform = GetComponent<Transform>();
        m_signList = new Sign[ m_displayMax ];
        for( int i = 0; i < m_signList.Length; ++i )
        {
            m_signList[ i ] = CreateSign( m_signPrefab );
        }
    }

    private void Awake()
    {
        // Hidden until Setup so LateUpdate cannot run before the pool exists.
        this.gameObject.SetActive( false );
    }

    private void LateUpdate()
    {
        BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
        if( manager == null )   return;
        BCR_TPS_Actor player = manager.GetPlayer();
        if( player == null )   return;
        LinkedList<BCR_TPS_Actor> enemyList = manager.GetEnemyList();
        if( enemyList == null ) return;
        Vector3 playerLockonPos = player.GetLockOnPosition();
        Vector3 playerScreenPos = BCR_TPS_Camera.WorldToUIPoint( playerLockonPos );
        // Keeps this object's own z so only its screen x and y follow the player.
        playerScreenPos.z = m_transform.position.z;
        m_transform.position = playerScreenPos;
        // 敵全員分を走査
        int index = 0;
        for( LinkedListNode<BCR_TPS_Actor> attr = enemyList.First; attr != null; attr = attr.Next )
        {
            BCR_TPS_Actor enemy = attr.Value;
            if( enemy.IsActive() == false ) continue;
            if( enemy.IsDead() ) continue;
            if( enemy.GetLockOnTarget() != player ) continue;
            // sign取得
            Sign sign = null;
            sign = m_signList[ index ];
            ++index;
            // 距離を求めて、スケール決定
            float diff = Vector3.Magnitude( ( enemy.GetPosition() - playerLockonPos ) );
            // For example, diff 25 gives 1 + 0.5 × 0.5 = 1.25, and any diff of 50 or more gives
            // 1.5.
            float scale = 1f + SignScaleMax * Mathf.Min( diff / Range, 1f );
            sign.meshModifier.SetScale( new Vector3( scale, scale, scale ) );
            // 向き決定
            Vector3 targetScreenPos = BCR_TPS_Camera.WorldToUIPoint( enemy.GetLockOnPosition() );
            Vector3 diffScreen = targetScreenPos - playerScreenPos;
            // Dropping z keeps the rotation in the screen plane.
            diffScreen.z = 0f;
            // Turns the prefab's up axis toward the enemy's screen position.
            sign.transform.localRotation = Quaternion.FromToRotation( Vector3.up, diffScreen );
            sign.gameObject.SetActive( true );
            // Once the pool is used up, further locking enemies get no sign.
            if( index >= m_signList.Length ) break;
        }
        // Hides every sign not assigned this frame, including any shown last frame.
        for( ; index < m_signList.Length; ++index )
        {
            m_signList[ index ].gameObject.SetActive( false );
        }
    }

    private Sign CreateSign( GameObject a_prefab )
    {
        GameObject go = Instantiate( a_prefab ) as GameObject;
        Transform transform = go.GetComponent<Transform>();
        // Passing false keeps the prefab's local transform relative to this UI.
        transform.SetParent( m_transform, false );
        go.layer = this.gameObject.layer;
        go.SetActive( false );
        // init
        return new Sign()
        {
            gameObject = go,
            transform = transform,
            meshModifier = go.AddComponent<OBMEREX_MeshModifier>(),
        };
    }

    /// 1つのSignを管理するクラス
    private class Sign
    {
        public GameObject gameObject = null;
        public Transform transform = null;
        public OBMEREX_MeshModifier meshModifier = null;
    }
}
