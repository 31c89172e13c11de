/*
 * Spawns a prefab effect where a touch is released, except during the in-game scene or while the
 * shared switch is off. Update records the first touch's position each frame and calls PlayRipple
 * on the first frame with no touch.
 */
using UnityEngine;

public class BCR_UITouchEffect : MonoBehaviour {

	[SerializeField]
	GameObject Prefab = null;
	[SerializeField]
	float PositionZ = 0;

	/// <summary>
	/// タッチ状態
	/// </summary>
	Vector3 touch_pos;
	bool pre_touch;

	/// <summary>
	/// 有効無効を切り替える
	/// </summary>
	static bool sm_disable = true;
	/// <summary>
	/// Static, so one call switches every instance at once; effects start off until SetEnable(true)
	/// is called.
	/// </summary>
	public static void SetEnable( bool flag ) {
		sm_disable = !flag;
	}

	/// <summary>
	/// update.
	/// </summary>
	void Update() {
		if ( sm_disable ) {
			return;
		}
		if ( OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsCurrentSceneInGame() ) {
			return;
		}

		bool touch = false;
		if ( Input.touchCount > 0 ) {
			touch = true;
			Touch t = Input.GetTouch(0);
			touch_pos = t.position;
		}

		// 指を離した瞬間にエフェクトを発生
		if ( !touch && pre_touch ) {
			PlayRipple(touch_pos);
		}

		pre_touch = touch;
	}

	void PlayRipple(Vector3 pos) {
		GameObject obj = Instantiate(Prefab, new Vector3(9999999.0f, 9999999.0f, 0.0f), Quaternion.identity) as GameObject;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = transform;
		obj.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0.0f, 360.0f));

		float bgScale = transform.localScale.z;
		float w = Screen.width/2;
		float h = Screen.height/2;
		pos.z = PositionZ;
		// Screen pixels become offsets from the screen centre divided by the parent's z scale:
		// width 1280 and x 1000 with scale 0.5 give (1000 - 640) / 0.5 = 720.
		pos.x = (pos.x - w) / bgScale;
		pos.y = (pos.y - h) / bgScale;

		obj.transform.localPosition = pos;
		obj.transform.localScale = scale;
		obj.layer = transform.gameObject.layer;
	}
}
