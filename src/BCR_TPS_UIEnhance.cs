/*
 * Shows icons beside a target actor for its running enhancement slots, using a fixed pool of four
 * slot views. Update moves finished views back to the inactive list, renumbers the rest, and takes
 * views from the pool for actor slots that are timed, unexpired, owned and not yet shown.
 * LateUpdate places this object at the target's lock-on point in the parent's UI space, decides
 * with hysteresis whether the icons extend right or left, and gives each active view an offset and
 * that direction. Both update methods disable the component when the target is null, and SetTarget
 * re-enables it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 強化表示
/// </summary>
public class BCR_TPS_UIEnhance : MonoBehaviour
{
//						====================

	[SerializeField]    private             BCR_TPS_UIEnhanceSlot   m_slotPrefab        = null;

	/// <summary>
	/// These settings are exposed read-only through the properties below to the slot views, which
	/// receive this component in Setup.
	/// </summary>
	[SerializeField]	private				float					m_moveDuration      = 0.2f;
	[SerializeField]    private             float                   m_angleStart        = 50.0f;
	[SerializeField]	private				float					m_angleEnd			= 0.0f;

	[SerializeField]	private				float					m_offsetX           = 0.4f;
	[SerializeField]	private				float					m_offsetY           = 0.6f;

	[SerializeField]	private				float					m_slotStrideX		= 32.0f;
	[SerializeField]	private				float					m_slotStrideY		= -32.0f;

	//						====================

	private				Transform							m_transform						= null;
	private				BCR_TPS_Actor						m_target						= null;

	/// <summary>
	/// +1 when the icons extend right, -1 when they extend left.
	/// </summary>
	private				float								m_slotDisplayDirection			= 0.0f;

	/// <summary>
	/// Every pooled node sits in exactly one of the active or inactive lists.
	/// </summary>
	private				LinkedListNode< BCR_TPS_UIEnhanceSlot >[]	m_slotNodeList					= null;
	private				LinkedList< BCR_TPS_UIEnhanceSlot >		m_activeSlotList				= null;
	private				LinkedList< BCR_TPS_UIEnhanceSlot >		m_deactiveSlotList				= null;
	/// <summary>
	/// The active count from the previous LateUpdate; 0 makes the next group pick a fresh
	/// direction.
	/// </summary>
	private				int									m_lastActiveSlotCount			= 0;

	//						====================

	public float MoveDuration
	{
		get { return m_moveDuration; }
	}

	public float AngleStart
	{
		get { return m_angleStart; }
	}

	public float AngleEnd
	{
		get { return m_angleEnd; }
	}

	public float SlotStrideX
	{
		get { return m_slotStrideX; }
	}

	public float SlotStrideY
	{
		get { return m_slotStrideY; }
	}

	//						====================

	/// <summary>
	/// 表示対象を設定
	/// </summary>
	public void SetTarget( BCR_TPS_Actor a_target )
	{
		m_target = a_target;
		enabled = true;
	}

	/// <summary>
	/// 準備
	/// </summary>
	private void Awake()
	{
		m_transform = GetComponent< Transform >();

		m_activeSlotList    = new LinkedList< BCR_TPS_UIEnhanceSlot >();
		m_deactiveSlotList  = new LinkedList< BCR_TPS_UIEnhanceSlot >();

		//	バトル時の最大回復アイテム数より、強化残量アイコン数を同じにする
		m_slotNodeList = new LinkedListNode<BCR_TPS_UIEnhanceSlot>[ 4 ];
		for ( int i = 0; i < m_slotNodeList.Length; i++ )
		{
			GameObject t_slotObject = GameObject.Instantiate( m_slotPrefab.gameObject ) as GameObject;
			BCR_TPS_UIEnhanceSlot t_slot = t_slotObject.GetComponent<BCR_TPS_UIEnhanceSlot>();
			t_slot.Setup( this );
			
			m_slotNodeList[ i ] = new LinkedListNode< BCR_TPS_UIEnhanceSlot >( t_slot );
			// Nodes are created once and moved between the lists, so swapping allocates nothing.
			m_deactiveSlotList.AddLast( m_slotNodeList[ i ] );
		}
	}

	/// <summary>
	/// スタート
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//	とりあえず操作対象がいなくなったらオフにする
		if ( m_target == null )
		{
			enabled = false;
			return;
		}

		//	不要になったものは戻す
		for ( LinkedListNode< BCR_TPS_UIEnhanceSlot > t_node = m_activeSlotList.First, t_nextNode; t_node != null; t_node = t_nextNode )
		{
			// Next is read before Remove because removing a node detaches it from the list.
			t_nextNode = t_node.Next;

			if ( !t_node.Value.IsActive() )
			{
				m_activeSlotList.Remove( t_node );
				m_deactiveSlotList.AddLast( t_node );
			}
		}

		int t_index = 0;
		for ( LinkedListNode< BCR_TPS_UIEnhanceSlot > t_node = m_activeSlotList.First; t_node != null; t_node = t_node.Next )
		{
			// The order is the position in the active list, so the remaining views close up after
			// one leaves.
			t_node.Value.UpdateOrder( t_index );
			t_index++;
		}

		float t_time = BCR_TPS_Time.GetTime();

		//	空いたスロットには補充する
		BCR_TPS_ActorEnhanceSlot[] t_enhanceSlotList = m_target.GetEnhanceSlotList();
		foreach ( BCR_TPS_ActorEnhanceSlot t_slot in t_enhanceSlotList )
		{
			//	消えるものは考慮しない
			if ( t_slot.endTime == 0.0f || t_time > t_slot.endTime )
			{
				continue;
			}

			//	捏造はダメよ
			if ( t_slot.ownerId == -1 )
			{
				continue;
			}

			//	把握済みならスルーだ
			if ( ContainEnhanceSlot( t_slot ) )
			{
				continue;
			}

			AddEnhanceSlot( t_slot );
		}
	}

	/// <summary>
	/// 後更新
	/// </summary>
	void LateUpdate()
	{
		if ( m_target == null )
		{
			enabled = false;
			return;
		}

		if ( m_activeSlotList.Count > 0 )
		{
			Camera t_camera = BCR_TPS_Camera.GetWorldCamera();
			Transform t_cameraTransform = t_camera.GetComponent< Transform >();

			Vector3 t_lockOnPosition = m_target.GetLockOnPosition();
			Vector3 t_viewportPosition = t_camera.WorldToViewportPoint( t_lockOnPosition );

			//	最初のアクティブは片寄らない方向へ向ける
			if ( m_lastActiveSlotCount == 0 )
			{
				// The first direction faces away from the near edge: a target left of centre (x <
				// 0.5) gets icons on the right (+1).
				m_slotDisplayDirection = t_viewportPosition.x < 0.5f ? 1.0f : -1.0f;
			}
			//	スロットが右に表示されている
			else if ( m_slotDisplayDirection >= 0.0f )
			{
				// Hysteresis: the icons flip only past 0.6 or below 0.4. A right-facing group
				// stays right at x 0.55 and flips left at 0.65.
				if ( t_viewportPosition.x > 0.6f )
				{
					m_slotDisplayDirection = -1.0f;
				}
			}
			//	スロットが左に表示されている
			else if ( t_viewportPosition.x < 0.4f )
			{
				//	右向きへ切り替える
				m_slotDisplayDirection = 1.0f;
			}

			//	スロット表示時はオフセットをかける
			Vector3 t_lockOnPositionOffset = t_lockOnPosition + t_cameraTransform.right * m_offsetX + t_cameraTransform.up * m_offsetY;

			//	ワールド→ビューポート→UIワールド→親ローカルへ変換
			t_lockOnPosition = BCR_TPS_Camera.WorldToUIPoint( t_lockOnPosition );
			t_lockOnPosition = m_transform.parent.InverseTransformPoint( t_lockOnPosition );

			t_lockOnPositionOffset = BCR_TPS_Camera.WorldToUIPoint( t_lockOnPositionOffset );
			t_lockOnPositionOffset = m_transform.parent.InverseTransformPoint( t_lockOnPositionOffset );

			Vector3 t_localOffset = t_lockOnPositionOffset - t_lockOnPosition;

			// Only x and y follow the target; z is kept.
			Vector3 t_localPosition = m_transform.localPosition;
			t_localPosition.x = t_lockOnPosition.x;
			t_localPosition.y = t_lockOnPosition.y;
			m_transform.localPosition = t_localPosition;

			for ( LinkedListNode< BCR_TPS_UIEnhanceSlot > t_node = m_activeSlotList.First; t_node != null; t_node = t_node.Next )
			{
				//	スロット毎に位置を変更する
				t_node.Value.UpdateTransform( t_localOffset, m_slotDisplayDirection );
			}
		}

		// Stored even when the list is empty, so the direction is chosen fresh when icons
		// reappear.
		m_lastActiveSlotCount = m_activeSlotList.Count;
	}

	//						====================
	//						====================

	/// <summary>
	/// 持ってるかどうか
	/// </summary>
	private bool ContainEnhanceSlot( BCR_TPS_ActorEnhanceSlot a_slot )
	{
		for ( LinkedListNode< BCR_TPS_UIEnhanceSlot > t_node = m_activeSlotList.First; t_node != null; t_node = t_node.Next )
		{
			if ( t_node.Value.GetTarget() == a_slot )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 強化スロットを追加
	/// </summary>
	private void AddEnhanceSlot( BCR_TPS_ActorEnhanceSlot a_enhance )
	{
		//	もう持ってない
		if ( m_deactiveSlotList.Count == 0 )
		{
			// With the pool exhausted, the slot is simply not added, and since it is not contained
			// it is tried again next Update.
			return;
		}

		//	取り出してセットアップ
		LinkedListNode< BCR_TPS_UIEnhanceSlot > t_node = m_deactiveSlotList.First;
		m_deactiveSlotList.Remove( t_node );

		// Entry gets the index the view will have once it is appended to the end of the active
		// list.
		t_node.Value.Entry( a_enhance, m_activeSlotList.Count );

		//	使用中へ動かす
		m_activeSlotList.AddLast( t_node );
	}
}
