/*
 * Trigger volume that, when a collider carrying a tumbler component enters it, has that tumbler
 * hide its breakable and restart its respawn countdown.
 */
using UnityEngine;

// KeyWord:DELETE_BOX

// Objectを削除するためだけのコライダー
// Objectを消し、Tumblerに削除コールバック
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class BCR_TPS_BreakableEraser : MonoBehaviour
{
	void Start()
	{
	}

	private void Update()
	{
	}

	void OnTriggerEnter(Collider a_collider)
	{
		BCR_TPS_BreakableTumbler eventNotify = a_collider.GetComponent<BCR_TPS_BreakableTumbler>();
		if (eventNotify == null) {
			return;
		}

		eventNotify.DeactivateBreakable();
	}
}
