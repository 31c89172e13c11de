/*
 * Spawns one breakable from a prefab as a child during Awake and then keeps it alive on a timer.
 * Hiding it through DeactivateBreakable, or breaking it down to level 0, sets the respawn time to
 * the current BCR_TPS_Time plus the interval. Update reactivates and re-initializes it once that
 * time is reached. OnValidate fits the trigger box to the prefab's normal-object renderer bounds.
 */
using UnityEngine;

// Windowなどを現実に即した再生成にタイミングするために利用する。
// Tumblerを利用して、現実の範疇にない即時復帰する無限Windowのような挙動を排除する
// コライダーの侵入物を削除(enabled=false)し復帰タイミングを記録する。
// 記録を示す為にBreakableの削除(Destroy)禁止
[RequireComponent(typeof(BoxCollider))]
public class BCR_TPS_BreakableTumbler : MonoBehaviour
{
	[SerializeField] BCR_TPS_Breakable m_breakablePrefab;
	[SerializeField] float m_respawnInterval = 10.0f;

	BCR_TPS_Breakable m_breakable;
	float m_respawnTime;

	public void DeactivateBreakable()
	{
		this.m_breakable.gameObject.SetActive(false);
		this.SetRespawnTime();
	}

	private void OnBreak(int a_remainLevel, Vector3 a_force)
	{
		// Only a break that leaves level 0 starts the countdown; partial breaks leave the respawn
		// time as it was.
		if (a_remainLevel == 0) {
			this.SetRespawnTime();
		}
	}

	private void SetRespawnTime()
	{
		this.m_respawnTime = BCR_TPS_Time.GetTime() + this.m_respawnInterval;
	}

	private void Awake()
	{
		// With no prefab the component disables itself, so Update never reads the unset
		// m_breakable.
		if (this.m_breakablePrefab == null) {
			this.enabled = false;
			return;
		}

		var breakableObject = GameObject.Instantiate(this.m_breakablePrefab.gameObject) as GameObject;
		var breakableTransform = breakableObject.GetComponent<Transform>();
		breakableTransform.SetParent(this.transform, false);
		this.m_breakable = breakableObject.GetComponent<BCR_TPS_Breakable>();
		this.m_breakable.SetBreakDelegate(this.OnBreak);
	}

	private void Start()
	{
	}

	private void Update()
	{
		// 生成
		bool isActivate = this.m_breakable.gameObject.activeSelf && m_breakable.IsActive();
		// The breakable counts as gone if it is hidden or reports itself inactive. m_respawnTime
		// starts at 0, so an inactive one is restored as soon as time is at or past 0.
		if (!isActivate && BCR_TPS_Time.GetTime() >= this.m_respawnTime) {
			this.m_breakable.gameObject.SetActive(true);
			this.m_breakable.Initialize();
		}
	}

	private void OnValidate()
	{
		BoxCollider collider = GetComponent<BoxCollider>();
		if (collider == null) {
			collider = gameObject.AddComponent<BoxCollider>();
		}
		// The box stays disabled unless a renderer is found on the prefab's normal object or its
		// children; in that case it becomes a trigger matching that renderer's bounds.
		collider.enabled = false;

		if (this.m_breakablePrefab != null && this.m_breakablePrefab.m_normalObject != null) {
			var renderer = this.m_breakablePrefab.m_normalObject.GetComponent<Renderer>();
			if (renderer == null) {
				renderer = this.m_breakablePrefab.m_normalObject.GetComponentInChildren<Renderer>();
			}

			if (renderer != null) {
				collider.enabled = true;
				collider.isTrigger = true;
				collider.center = renderer.bounds.center;
				collider.size = renderer.bounds.size;
			}
		}
	}
}
