/*
 * Draws arrows near the screen edge for enemies that are off screen or behind the camera. Each
 * arrow is rotated toward the enemy's projected position and clamped inside the rectangle between
 * two anchors. Awake creates a pool of m_displayMax - 1 enemy arrows plus one boss arrow, all
 * inactive. LateUpdate walks the manager's enemy list, filters by shared area bits, lock-on
 * ability and visibility, hands out pooled arrows in list order, and hides the ones left over. The
 * boss arrow shows only when the boss passes the same filters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 画面外の敵を指す矢印
/// </summary>
public class BCR_TPS_UIEnemyArrow : MonoBehaviour
{
    /// <summary>
    /// 矢印
    /// </summary>
    private class Arrow
    {
        public GameObject   gameObject  = null;
        public Transform    transform   = null;
    }

    //						====================

	[SerializeField]	private				GameObject					m_enemyArrowPrefab												= null;
	[SerializeField]	private				GameObject					m_bossArrowPrefab												= null;

	[SerializeField]	private				Transform					m_viewAnchorMin													= null;
	[SerializeField]	private				Transform					m_viewAnchorMax													= null;

    /// <summary>
    /// Counts the boss arrow, so the enemy pool gets one less; the default 10 gives 9 enemy arrows.
    /// </summary>
    [SerializeField]    private             int                         m_displayMax                        = 10;

	/// <summary>
	/// Keeps each arrow 16 units inside the anchor rectangle on both axes.
	/// </summary>
	private static readonly UnityEngine.Vector3	ArrowMargin													= new Vector3( 16.0f, 16.0f, 0.0f );

	private				Transform					m_transform														= null;

    private             Arrow[]                     m_enemyArrowList                                    = null;
    private             Arrow                       m_bossArrow                                         = null;

    //						====================

    /// <summary>
    /// 準備
    /// </summary>
    private void Awake()
    {
        m_transform = GetComponent< Transform >();

        // Mathf.Max keeps the size from going negative, which would make the array allocation
        // throw, when m_displayMax is 0 or less.
        m_enemyArrowList = new Arrow[ Mathf.Max( m_displayMax - 1, 0 ) ];
        for ( int i = 0; i < m_enemyArrowList.Length; i++ )
        {
            m_enemyArrowList[i] = CreateArrow( m_enemyArrowPrefab );
        }

        m_bossArrow = CreateArrow( m_bossArrowPrefab );
    }

    /// <summary>
    /// 更新
    /// </summary>
	void LateUpdate()
	{
		BCR_TPS_Manager t_manager = BCR_TPS_Manager.Instance;
		if ( t_manager == null )
		{
			return;
		}

		BCR_TPS_Actor t_player = t_manager.GetPlayer();
		if ( t_player == null)
		{
			return;
		}
		
		LinkedList< BCR_TPS_Actor > t_enemyList = t_manager.GetEnemyList();
		if ( t_enemyList == null )
		{
			return;
		}

		BCR_TPS_Actor t_bossTarget = t_manager.GetEnemyBoss();
		bool t_isBossArrow = false;

		// A player area of 0 turns the area filter off.
		int t_area = t_player.GetArea();
		Camera t_worldCamera = BCR_TPS_Camera.GetWorldCamera();
		Camera t_uiCamera = BCR_TPS_Camera.GetUICamera();

		//	矢印を表示できる範囲
		Vector3 t_min         = m_transform.InverseTransformPoint( m_viewAnchorMin.position ) + ArrowMargin;
		// Both anchors are taken into this transform's local space, and the rectangle is shrunk by
		// the margin on each side.
		Vector3 t_max         = m_transform.InverseTransformPoint( m_viewAnchorMax.position ) - ArrowMargin;

        int t_usedCount = 0;
		for ( LinkedListNode< BCR_TPS_Actor > t_node = t_enemyList.First; t_node != null; t_node = t_node.Next )
		{
			BCR_TPS_Actor t_target = t_node.Value;

			//	エリアが異なる場合は表示を行わない。領域外判定も行わない。
			if ( t_area != 0 )
			{
				int t_targetArea = t_target.GetArea();
				if ( t_targetArea != 0 )
				{
					// An enemy is skipped only when both areas are nonzero and share no bit.
					// Example: player 0b0011 skips a target in 0b0100 but keeps one in 0b0010.
					if ( ( t_area & t_targetArea ) == 0 )
					{
						continue;
					}
				}
			}

			//	ロックオン出来ないものは除外
			if ( !t_target.CanLockOn() )
			{
				continue;
			}

			//	スクリーン上に存在しているか
			Vector3 t_viewportPosition = t_worldCamera.WorldToViewportPoint( t_target.GetLockOnPosition() );
			// Enemies inside the camera rect and in front of it (z > 0) are visible and get no
			// arrow.
			if ( t_worldCamera.rect.Contains( t_viewportPosition ) && t_viewportPosition.z > 0.0f )
			{
				continue;
			}

			//	スクリーン上の座標から UIカメラのワールドへ変換してUIカメラのローカルへ戻す
			Vector3 t_screenPosition = t_worldCamera.ViewportToScreenPoint( t_viewportPosition );
			Vector3 t_worldPoint = t_uiCamera.ScreenToWorldPoint( t_screenPosition );

			//	カメラの後ろだったら反転させるので方向が逆になる
			if ( t_worldPoint.z < 0.0f )
			{
				t_worldPoint.x *= -1.0f;
				t_worldPoint.y *= -1.0f;
			}
			
			// In this transform's local space, the origin is the point the arrows aim away from.
			t_worldPoint = m_transform.InverseTransformPoint( t_worldPoint );

			Arrow t_arrow = null;

			//	ボスの場合
			if ( t_target == t_bossTarget )
			{
				t_arrow = m_bossArrow;
				t_isBossArrow = true;

				// The boss uses its dedicated arrow at z -0.5 and takes no slot from the pool.
				t_worldPoint.z = -0.5f;
			}
            else
            {
                //  矢印が用意されていない場合
                if ( t_usedCount >= m_enemyArrowList.Length )
                {
                    break;
                }

                t_arrow = m_enemyArrowList[ t_usedCount ];
                t_usedCount++;

				t_worldPoint.z = 0.0f;
            }
			
            //	矢印は真ん中へ向けてベクトル計算
            t_arrow.transform.localRotation = Quaternion.FromToRotation( Vector3.up , t_worldPoint.normalized );

            // Example: with t_min.x -400 and t_max.x 400, an enemy projected at x 900 puts the
            // arrow at x 400.
            t_worldPoint.x = Mathf.Clamp( t_worldPoint.x, t_min.x, t_max.x );
            t_worldPoint.y = Mathf.Clamp( t_worldPoint.y, t_min.y, t_max.y );

            t_arrow.transform.localPosition = t_worldPoint;
            t_arrow.gameObject.SetActive( true );

            //  矢印を使い切った
            if ( t_usedCount >= m_enemyArrowList.Length )
            {
                break;
            }
		}

        //  残りは非表示
        for ( ; t_usedCount < m_enemyArrowList.Length; t_usedCount++ )
        {
            m_enemyArrowList[ t_usedCount ].gameObject.SetActive( false );
        }

        //  フラグでアクティブかどうか決めた方がスマートなのかな(煩わしくなるから良しとする)
        m_bossArrow.gameObject.SetActive( t_isBossArrow );
    }

    /// <summary>
    /// 矢印を生成
    /// </summary>
    private Arrow CreateArrow( GameObject a_prefab )
    {
        GameObject t_arrowObject = GameObject.Instantiate( a_prefab ) as GameObject;
        Transform t_transform = t_arrowObject.GetComponent< Transform >();
        // Parented without keeping world position, so the prefab's local values apply relative to
        // this transform; the layer is copied from this object.
        t_transform.SetParent( m_transform, false );

        t_arrowObject.layer = gameObject.layer;
        t_arrowObject.SetActive( false );

        return new Arrow()
        {
            gameObject = t_arrowObject,
            transform  = t_transform,
        };
    }
}
