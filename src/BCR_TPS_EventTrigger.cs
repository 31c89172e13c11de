/*
 * Runs registered callbacks when a collider owned by a player or enemy enters this trigger volume.
 * AddCallback activates the GameObject, and Update deactivates it once the list is empty, so the
 * trigger is live only while something is listening. IsTrigger decides an entry by whether the
 * owner's attribute matches m_eventType.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BCR/TPS/TPS_EventTrigger")]
/// <summary>
/// TPS エベントトリガークラス
/// </summary>
public class BCR_TPS_EventTrigger : MonoBehaviour
{

	public enum EventType
	{
		PlayerEntry = 0,	//!< プレイヤー侵入イベント
		EnemyEntry,			//!< 敵侵入イベント
	}

	public delegate void EventCallback();	//!< イベントコールバック

	public EventType m_eventType;	//!< エベントのタイプ

	LinkedList<EventCallback> m_eventCallbackList = null;	//!< エベントコールバックリスト

	/// <summary>
	/// 開始関数(1回目)
	/// </summary>
	void Awake()
	{
		m_eventCallbackList = new LinkedList<EventCallback>();
		// Moved to the built-in Ignore Raycast layer so raycasts pass through the trigger volume.
		this.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}
	/// <summary>
	/// 開始関数(ポーズ時には実行されません)
	/// </summary>
	void Start()
	{

	}
	/// <summary>
	/// 更新関数
	/// </summary>
	void Update()
	{
		if (m_eventCallbackList.Count == 0)
		{
			// Deactivation also stops Update and trigger events until AddCallback reactivates the
			// object.
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// イベントコールバック追加
	/// </summary>
	/// <param name="a_callback">イベントコールバック</param>
	public void AddCallback(EventCallback a_callback)
	{
		m_eventCallbackList.AddLast(a_callback);
		this.gameObject.SetActive(true);

		Debug.Log(a_callback.ToString());
	}
	/// <summary>
	/// イベントコールバック削除
	/// </summary>
	/// <param name="a_callback">イベントコールバック</param>
	public void RemoveCallback(EventCallback a_callback)
	{
		// If the same callback was added more than once, only the first matching entry is removed.
		m_eventCallbackList.Remove(a_callback);
	}
	/// <summary>
	/// インタラクト範囲に侵入した時の処理
	/// </summary>
	/// <param name="a_target">侵入したコライダー</param>
	void OnTriggerEnter(Collider a_target)
	{
		if (IsTrigger(a_target))
		{
			LinkedListNode<EventCallback> node = m_eventCallbackList.First;
			while (node != null)
			{
				// Next is saved before the call so a callback can remove itself from the list
				// during iteration.
				LinkedListNode<EventCallback> next = node.Next;
				node.Value();
				node = next;
			}
		}
	}
	/// <summary>
	/// トリガーチェック
	/// </summary>
	/// <param name="a_collider">コライダー</param>
	/// <returns>チェック結果</returns>
	bool IsTrigger(Collider a_collider)
	{
		BCR_TPS_ObjectCollider objectCollider = a_collider.GetComponent<BCR_TPS_ObjectCollider>();
		if (objectCollider == null)
		{
			return false;
		}

		BCR_TPS_Object owner = objectCollider.GetOwner();
		if (owner == null)
		{
			return false;
		}

		bool result = false;
		// An EventType with no case here leaves result false.
		switch (m_eventType)
		{
			case EventType.PlayerEntry:	/* プレイヤー侵入イベント */
				{
					if (owner.ContainAttribute(BCR_TPS_Object.Attribute.Player))
					{
						result = true;
					}
				}
				break;
			case EventType.EnemyEntry:	/* 敵侵入イベント */
				{
					if (owner.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
					{
						result = true;
					}
				}
				break;
		}

		return result;
	}
}
