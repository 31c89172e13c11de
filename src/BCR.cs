/*
 * Provides two things: static helpers that open and close popups through BCR_PopupManager, and a
 * camera component that follows the path player's camera nodes. Each popup helper closes the
 * current popup, builds a three-slot button list of localized labels and hands it to the manager.
 * The camera takes pivot and offset data from the BCR_TPS_PathPlayer.CameraHandler callbacks and
 * stores the pivot in the attach node's local space. Each LateUpdate then rebuilds the world pose
 * from the node, adds the height, bob and hit-shake offsets, and smooths the result before writing
 * it to the transform and audio listener. Scope and demo modes detach the camera with Suspend and
 * restore it with Resume. During demo mode, Update blends the pose between the world camera and a
 * demo camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 汎用POPUP
/// </summary>
public class BCR_TPS_PopupWindow
{
    /// <summary>
    /// Closes whatever popup the manager is currently showing; the Open helpers below also call
    /// this first, so only one popup is up at a time.
    /// </summary>
    public static void Close()
    {
        BCR_PopupManager.Instance.Close();
    }

    /// <summary>
    /// Opens the WindowS popup kind without a prefab, then fills in its title and body. A null or
    /// empty key gives empty text through GetUIText.
    /// </summary>
    public static void Open(string a_titleKey, string a_bodyKey, string a_positiveButtonNameKey, Action a_positiveButtonCallback, string a_negativeButtonNameKey, Action a_negativeButtonCallback)
    {
        BCR_PopupManager.Instance.Close();

		// The popup is built with a null prefab because the WindowS kind is chosen in the Open
		// call below, unlike the prefab-based overloads that open the Custom kind.
		OBMEREX_Popup obmerex_popup = new OBMEREX_Popup(null);

        // The button slots are positional: slot 0 is left null, slot 1 is the negative button and
        // slot 2 is the positive one. Swapping entries swaps which callback each button fires.
        List<BCR_PopupButtonParam> btn = new List<BCR_PopupButtonParam> {
            null,
            new BCR_PopupButtonParam()
            {
                onClick = a_negativeButtonCallback,
                text = GetUIText(a_negativeButtonNameKey),
            },
            new BCR_PopupButtonParam()
            {
                onClick = a_positiveButtonCallback,
                text = GetUIText(a_positiveButtonNameKey),
            }
        };


		// Open hands back the popup instance that is in use, so obmerex_popup is replaced here before
		// the controller is fetched from it.
		obmerex_popup = BCR_PopupManager.Instance.Open(BCR_CommonPopup.WindowS, obmerex_popup, OBMEREX_PopupOpenMode.WaitForce, OBMEREX_PopupStack.None, Vector3.zero, btn, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS windowS = obmerex_popup.GetController<BCR_Popup_WindowS>();
		windowS.Setup(GetUIText(a_titleKey), GetUIText(a_bodyKey));
    }

    /// <summary>
    /// Same button layout as the title/body overload, but opens the caller's prefab as a Custom
    /// popup and returns the requested component from it, for the caller to set up.
    /// </summary>
    public static T Open<T>(GameObject a_prefab, string a_positiveButtonNameKey, Action a_positiveButtonCallback, string a_negativeButtonNameKey, Action a_negativeButtonCallback) where T : Component
    {
        BCR_PopupManager.Instance.Close();

		OBMEREX_Popup obmerex_popup = new OBMEREX_Popup(a_prefab);
        
        List<BCR_PopupButtonParam> btn = new List<BCR_PopupButtonParam> {
            null,
            new BCR_PopupButtonParam()
            {
                onClick = a_negativeButtonCallback,
                text = GetUIText(a_negativeButtonNameKey),
            },
            new BCR_PopupButtonParam()
            {
                onClick = a_positiveButtonCallback,
                text = GetUIText(a_positiveButtonNameKey),
            }
        };

		obmerex_popup = BCR_PopupManager.Instance.Open(BCR_CommonPopup.Custom, obmerex_popup, OBMEREX_PopupOpenMode.WaitForce, OBMEREX_PopupStack.None, Vector3.zero, btn, OBMEREX_PopupBackGround.Enable);
		// The component is read from the instance the manager returned, not from the locally built
		// object, because obmerex_popup was reassigned on the previous line.
		return obmerex_popup.GetComponent<T>();
    }

	/// <summary>
	/// Opens a prefab popup with an empty button list and a caller-chosen background setting.
	/// </summary>
	public static T Open<T>(GameObject a_prefab, OBMEREX_PopupBackGround a_background) where T : Component
	{
		BCR_PopupManager.Instance.Close();

		OBMEREX_Popup obmerex_popup = new OBMEREX_Popup(a_prefab);
		List<BCR_PopupButtonParam> btn = new List<BCR_PopupButtonParam>();
        obmerex_popup = BCR_PopupManager.Instance.Open(BCR_CommonPopup.Custom, obmerex_popup, OBMEREX_PopupOpenMode.WaitForce, OBMEREX_PopupStack.None, Vector3.zero, btn, a_background);
		return obmerex_popup.GetComponent<T>();
	}

    public static void OpenContinueCheckWindow(GameObject a_prefab, int a_itemId, UIAtlas a_itemIconAtlas, Action a_positiveButtonCallback, Action a_negativeButtonCallback)
    {
        // The positive key is an empty string, so GetUIText skips the message lookup and the
        // positive button gets empty text; only the negative button gets a localized label.
        var window = Open<BCR_TPS_UIContinueCheckWindow>(a_prefab, "", a_positiveButtonCallback, "UI_Window_4002_Button2", a_negativeButtonCallback);
        window.Setup(a_itemId, a_itemIconAtlas);
    }

    public static void OpenRetireCheckWindow(Action a_positiveButtonCallback, Action a_negativeButtonCallback)
    {
        Open("UI_Window_4003_Title", "UI_Window_4003_Body", "UI_Common_Yes", a_positiveButtonCallback, "UI_Common_No", a_negativeButtonCallback);
    }

    public static BCR_TPS_UIRespawnWindow OpenRespawnWindow(GameObject a_prefab)
    {
        // The respawn window has no buttons and opens with its background disabled.
        return Open<BCR_TPS_UIRespawnWindow>(a_prefab, OBMEREX_PopupBackGround.Disable);
    }

    public static void OpenCutSceneAutoSkipWindow(GameObject a_prefab, Action a_positiveButtonCallback, Action a_negativeButtonCallback)
    {
        // The returned BCR_Popup_WindowS component is discarded, so the window opens with no title
        // or body set here.
        Open<BCR_Popup_WindowS>(a_prefab, "UI_Common_Yes", a_positiveButtonCallback, "UI_Common_No", a_negativeButtonCallback);
    }

	private static string GetUIText(String a_key)
	{
		// Empty or null keys short-circuit to "" so no message lookup is made for unused labels.
		return (String.IsNullOrEmpty(a_key)) ? "" : OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, a_key);
	}
}


/// <summary>
/// Camera is required because Awake reads it with GetComponent and the scope and resume code change
/// its field of view and clip planes.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("BCR/TPS/TPS_PlayerCamera")]
public class BCR_TPS_PlayerCameraController
    : MonoBehaviour
    , BCR_TPS_PathPlayer.CameraHandler
{
    /// <summary>
    /// Chooses the per-frame work: Demo runs demo blending in Update and swing in LateUpdate, while
    /// both playable modes run UpdatePlayable. Only PlayableNormal writes the smoothed pose to the
    /// transform.
    /// </summary>
    private enum Mode
    {
        PlayableNormal,     //< プレイ中
        PlayableScope,      //< プレイ中(スコープ)
        Demo,               //< デモ
    }

    /// <summary>
    /// Tracks an active demo blend. ToWorldCamera also deactivates the moving camera and re-enables
    /// the world camera when the blend finishes.
    /// </summary>
    private enum DemoCameraInterpolationMode
    {
        None,
        ToDemoCamera,
        ToWorldCamera,
    }

    private const float LerpInterval = 0.034f; // 正確には (1.0f / 29.5f)

    /// <summary>
    /// Half of the view height, in world units, that scope mode fits at the target distance when it
    /// computes the field of view.
    /// </summary>
    private const float ScopeScreenHeightHalf = 2.0f;

    [SerializeField]
    private Transform m_lookAtTarget = null; //< 注視点

    [SerializeField]
    private BCR_TPS_AudioListener m_audioListener = null;

    private Mode m_mode = Mode.PlayableNormal;

    private Transform m_transform;
    private BCR_TPS_TweenTransform m_tween;

    private Transform m_parent;
    /// <summary>
    /// Pivot position in m_parent's local space, as converted by SetCameraTransform, or in world
    /// space when there is no parent.
    /// </summary>
    private Vector3 m_pivotPosition = Vector3.zero;
    private Quaternion m_pivotRotation = Quaternion.identity;

    private Camera m_camera;
    /// <summary>
    /// Camera offset in pivot space; UpdatePlayable turns it into a world position through the
    /// pivot's TRS matrix each frame.
    /// </summary>
    private Vector3 m_cameraPosition = Vector3.zero;
    /// <summary>
    /// Smoothed pose that is written to the transform and audio listener; it eases toward the
    /// per-frame target.
    /// </summary>
    private Vector3 m_workCameraPosition = Vector3.zero;
    /// <summary>
    /// Target pose from the previous frame; the sub-step loop in UpdatePlayable blends from it
    /// toward the current target.
    /// </summary>
    private Vector3 m_lastCameraPosition = Vector3.zero;
    private Quaternion m_cameraRotation = Quaternion.identity;
    private Quaternion m_workCameraRotation = Quaternion.identity;
    private Quaternion m_lastCameraRotation = Quaternion.identity;

    [SerializeField]
    private float m_lerpDuration = 0.1f;
    /// <summary>
    /// When true, the next UpdatePlayable snaps the smoothed pose straight to the target instead of
    /// easing, then clears the flag.
    /// </summary>
    private bool m_lerpReset;

    public float CameraAdjustHeight = 0.5f;       // プレイヤーカメラの目線変更時に縦に移動する距離
    public float CameraAdjustDepth = 0.5f;        // プレイヤーカメラの目線変更時に横に移動する距離
    public float CameraAdjustTime = 0.2f;         // プレイヤーカメラの目線変更時にCameraAdjustHeightとCameraAdjustDepth移動する時間
    /// <summary>
    /// Units per second, derived once in Awake from CameraAdjustHeight / CameraAdjustTime and used
    /// for both the Y and Z offsets.
    /// </summary>
    private float m_cameraAdjustSpeed;             // プレイヤーカメラの目線変更速度
    private float m_cameraOffsetY;                 // プレイヤーの高さによるカメラの追加Y座標
    private float m_cameraOffsetZ;                 // プレイヤーの高さによるカメラの追加Z座標

    /// <summary>
    /// Starts true, so both adjust offsets begin at 0 and only grow after SetPlayerCrouch(false).
    /// </summary>
    private bool m_isPlayerCrouch = true;     // プレイヤーのかがみ状態

    private bool m_demoCameraSwingEnabled = false;
    private float m_cameraSwingStartTime;
    private float m_nowCameraSwingCycle;
    /// <summary>
    /// Active bob settings; Enable overrides them and Disable resets them to the serialized
    /// defaults instead of zero.
    /// </summary>
    private float m_nowCameraSwingAmplitude;
    private Vector3 m_demoCameraSwingBasePosition = Vector3.zero;

    [SerializeField]
    private float m_cameraSwingCycle = 4.0f; // デモのときのカメラがふわふわ動くサイクル
    [SerializeField]
    private float m_cameraSwingAmplitude = 0.02f; // デモのときのカメラがふわふわ動く振幅

    public float CameraVibrationTime = 0.25f; // 被弾時のカメラがブレる時間
    public float CameraVibrationCycle = 0.1f; // 被弾時のカメラがブレるサイクル
    public float CameraVibrationPower = 0.1f; // 被弾時のカメラがブレる振幅
    private Vector3 m_cameraVibrationVec = Vector3.zero; // カメラがブレる方向
    private float m_cameraVibrationRemainTime; // カメラがブレている残り時間
    /// <summary>
    /// Values captured by VibrationCamera when a shake starts; m_cameraVibrationRemainTime counts
    /// down to 0 and also blocks new shakes while it is positive.
    /// </summary>
    private float m_cameraVibrationPower; // プレイヤーカメラのブレる倍率
    private float m_cameraVibrationCycle; // カメラがブレるサイクル
    private float m_cameraVibrationTime; // カメラがブレる時間

    /// <summary>
    /// Values saved by Suspend and written back by Resume when the camera leaves scope or demo
    /// mode.
    /// </summary>
    private Transform m_resumeParent;
    private float m_resumeFieldOfView;
    private float m_resumeNearClip;
    private float m_resumeFarClip;

    /// <summary>
    /// Demo camera currently shown or being blended; null means the world camera is the view.
    /// </summary>
    private Camera m_demoActiveCamera = null;
    private DemoCameraInterpolationMode m_demoCameraInterpolationMode = DemoCameraInterpolationMode.None;
    private float m_demoCameraInterpolationTimer = 0;
    private float m_demoCameraInterpolationSpeed = 0;
    private Vector3 m_demoCameraPositionFrom;
    private Quaternion m_demoCameraRotationFrom;
    private float m_demoCameraFovFrom;
    private Vector3 m_demoCameraPositionTo;
    private Quaternion m_demoCameraRotationTo;
    private float m_demoCameraFovTo;

    /// <summary>
    /// ノードにセットされたときに設定されるオフセット値を設定
    /// </summary>
    /// <param name="a_attachNode"></param>
    /// <param name="a_pivotPosition"></param>
    /// <param name="a_pivotRotation"></param>
    /// <param name="a_offset"></param>
    /// <param name="a_rotation"></param>
    void BCR_TPS_PathPlayer.CameraHandler.OnCameraNodeSet(Transform a_attachNode, Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        // m_parent must be set before SetCameraTransform, because that call converts the pivot
        // into the new node's local space.
        m_parent = a_attachNode;
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
        // A node change makes the next frame jump to the new pose instead of easing from the old
        // one.
        m_lerpReset = true;
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraMoveStart(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraMove(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraMoveEnd(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraLadderMoveStart(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraLadderMove(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    void BCR_TPS_PathPlayer.CameraHandler.OnCameraLadderMoveEnd(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        SetCameraTransform(a_pivotPosition, a_pivotRotation, a_offset, a_rotation);
    }

    private void Awake()
    {
        m_transform = GetComponent<Transform>();
        // The tween component is added at runtime, so each Awake adds one more to this GameObject.
        m_tween = gameObject.AddComponent<BCR_TPS_TweenTransform>();

        m_camera = GetComponent<Camera>();

        m_pivotPosition = Vector3.zero;
        m_pivotRotation = Quaternion.identity;
        m_cameraPosition = m_transform.position;
        m_cameraRotation = m_transform.rotation;

        // With the defaults 0.5 / 0.2 the speed is 2.5 units per second, so the Y offset goes from
        // 0 to 0.5 in 0.2 s (about 0.042 per frame at 60 fps).
        m_cameraAdjustSpeed = CameraAdjustHeight / CameraAdjustTime;

        // The bob settings start at the serialized defaults, not zero, so UpdatePlayable applies a
        // bob from the first frame.
        m_nowCameraSwingCycle = m_cameraSwingCycle;
        m_nowCameraSwingAmplitude = m_cameraSwingAmplitude;
    }

    private void Start()
	{

	}

    private void Update()
    {
        if (m_mode == Mode.Demo)
        {
            // Demo blending runs in Update, before LateUpdate applies the swing offset, so the
            // swing is added on top of this frame's blended pose.
            _UpdateCameraInterpolation();
        }
    }

    private void LateUpdate()
    {
        if (m_mode == Mode.Demo)
        {
            UpdateDemo();
        }
        else
        {
            UpdatePlayable();
        }
    }

    /// <summary>
    /// Builds this frame's target pose from the pivot, the attach node and the look target, adds
    /// the adjust, bob and shake offsets, and eases the smoothed pose toward the target.
    /// </summary>
    private void UpdatePlayable()
    {
        float frameTime = BCR_TPS_Time.GetDeltaTime();

        //ピボット
        Vector3 currentPivotPosition = m_pivotPosition;
        if (m_parent != null)
        {
            // The pivot is stored in node-local space, so transforming it again each frame makes
            // the camera follow the moving node.
            currentPivotPosition = m_parent.TransformPoint(currentPivotPosition);
        }
        Quaternion currentPivotRotation = m_pivotRotation;
        if (m_lookAtTarget != null)
        {   // 注視点があれば向いて欲しい方向はそちらの方向
            Vector3 direction = m_lookAtTarget.position - currentPivotPosition;
            direction.y = 0.0f;
            // Only yaw is kept toward the look target, since the vertical part of the direction is
            // zeroed.
            currentPivotRotation = Quaternion.LookRotation(direction);
        }
        else if (m_parent != null)
        {   // 親から受け取った回転は、Y軸回転を解除しYaw回転を掛け合わす
            Vector3 parentForward = m_parent.forward;
            // A tilted node forward is flattened so only its yaw turns the pivot; a level node's
            // full rotation is used instead.
            if (!Mathf.Approximately(parentForward.y, 0.0f))
            {
                parentForward.y = 0.0f;
                currentPivotRotation = Quaternion.LookRotation(parentForward) * currentPivotRotation;
            }
            else
            {
                currentPivotRotation = m_parent.rotation * currentPivotRotation;
            }
        }

        //カメラ位置調整
        Vector3 cameraVibrationPos = Vector3.zero;
        // All three helpers add to the same offset vector, which is added after smoothing, so the
        // offsets are not eased.
        UpdateCameraAdjust(frameTime, ref cameraVibrationPos);
        UpdateCameraSwing(frameTime, ref cameraVibrationPos);
        UpdateCameraVibration(frameTime, ref cameraVibrationPos);

        //Localカメラ
        Matrix4x4 m = Matrix4x4.TRS(currentPivotPosition, currentPivotRotation, Vector3.one);
        Vector3 currentCameraPosition = m.MultiplyPoint3x4(m_cameraPosition);
        Quaternion currentCameraRotation = currentPivotRotation * m_cameraRotation;

        // Splits the frame into LerpInterval steps so the easing speed does not depend on frame
        // rate. Example with frameTime 0.1 and m_lerpDuration 0.1: step 1 eases 0.34 of the way
        // toward a point 66% back toward last frame's target, step 2 eases 0.34 toward 32% back,
        // and the final 0.032 s step eases 0.32 toward the current target.
        if (!m_lerpReset)
        {   // 欲しい値に対して、フレームレートに対して線形にしたい
            // 以下のようにワーク位置を更新することでおよそリニアに補間できる
            for (float dt = frameTime; 0.0f < dt; )
            {   // インターバルごとに計算したかのようにする
                float deltaTime;
                Vector3 liner;
                Quaternion slerp;
                if (dt < LerpInterval)
                {
                    deltaTime = dt;
                    dt = 0.0f;
                    liner = currentCameraPosition;
                    slerp = currentCameraRotation;
                }
                else
                {
                    deltaTime = LerpInterval;
                    dt -= LerpInterval;

                    float lerp = dt / frameTime;

                    liner = Vector3.Lerp(currentCameraPosition, m_lastCameraPosition, lerp);
                    slerp = Quaternion.Slerp(currentCameraRotation, m_lastCameraRotation, lerp);
                }

                // Vector3.Lerp and Quaternion.Slerp clamp t to 1, so a step longer than
                // m_lerpDuration snaps straight to that step's target.
                float t = (1.0f / m_lerpDuration) * deltaTime;
                m_workCameraPosition = Vector3.Lerp(m_workCameraPosition, liner, t);
                m_workCameraRotation = Quaternion.Slerp(m_workCameraRotation, slerp, t);
            }
        }
        else
        {   // ノード直接設定
            m_workCameraPosition = currentCameraPosition;
            m_workCameraRotation = currentCameraRotation;

            m_lerpReset = false;
        }
        m_lastCameraPosition = currentCameraPosition;
        m_lastCameraRotation = currentCameraRotation;

        // In scope mode UpdateScopeMode places the transform, so only PlayableNormal writes here;
        // the audio listener still gets the smoothed pose in both modes.
        switch (m_mode)
        {
            case Mode.PlayableNormal:
                m_transform.position = m_workCameraPosition + cameraVibrationPos;
                m_transform.rotation = m_workCameraRotation;
                break;
        }

        m_audioListener.SetPosition(m_workCameraPosition + cameraVibrationPos);
        m_audioListener.SetRotation(m_workCameraRotation);
    }

    private void UpdateDemo()
    {
        // The swing is applied around the local position captured when swing was enabled, so
        // disabling it leaves the camera where the last bob put it.
        if (m_demoCameraSwingEnabled)
        {
            Vector3 cameraVibrationPos = m_demoCameraSwingBasePosition;
            float dt = BCR_TPS_Time.GetDeltaTime();
            UpdateCameraSwing(dt, ref cameraVibrationPos);
            m_transform.localPosition = cameraVibrationPos;
        }

        m_audioListener.SetPosition(m_transform.position);
        m_audioListener.SetRotation(m_transform.rotation);
    }

    /// <summary>
    /// トランスフォーム取得
    /// </summary>
    /// <returns>トランスフォーム</returns>
    public Transform GetTransform()
    {
        return m_transform;
    }

    /// <summary>
    /// トランスフォームアタッチトランスフォーム取得
    /// </summary>
    /// <returns>トランスフォームアタッチトランスフォーム</returns>
    public BCR_TPS_TweenTransform GetTween()
    {
        return m_tween;
    }

    /// <summary>
    /// 生カメラ取得
    /// </summary>
    public Camera GetCamera()
    {
        return m_camera;
    }

    /// <summary>
    /// カメラ補間時間を設定します
    /// </summary>
    /// <param name="a_duration"></param>
    public void SetCameraLerpDuration(float a_duration)
    {
        m_lerpDuration = a_duration;
    }

    /// <summary>
    /// カメラの屈伸を設定します
    /// </summary>
    /// <param name="a_isCrouch"></param>
    public void SetPlayerCrouch(bool a_isCrouch)
    {
        m_isPlayerCrouch = a_isCrouch;
    }

    /// <summary>
    /// 注視点を設定する
    /// </summary>
    /// <param name="a_target"></param>
    public void SetLookAtTarget(Transform a_target)
    {
        m_lookAtTarget = a_target;
    }

    /// <summary>
    /// 注視点を解除する
    /// </summary>
    public void UnsetLookAtTarget()
    {
        m_lookAtTarget = null;
    }

    /// <summary>
    /// カメラの高さを調整する
    /// </summary>
    /// <param name="a_dt"></param>
    /// <param name="a_cameraPosition"></param>
    private void UpdateCameraAdjust(float a_dt, ref Vector3 a_cameraPosition)
    {

        // Both offsets move at the same speed toward 0 when crouching, or toward their caps when
        // standing. Only the Y offset is added to the position below.
        if (m_isPlayerCrouch)
        {    // 屈んでいれば調整値を減らしていく

            if (m_cameraOffsetY > 0.0f)
            {
                m_cameraOffsetY = Mathf.Max(m_cameraOffsetY - m_cameraAdjustSpeed * a_dt, 0.0f);
            }

            if (m_cameraOffsetZ > 0.0f)
            {
                m_cameraOffsetZ = Mathf.Max(m_cameraOffsetZ - m_cameraAdjustSpeed * a_dt, 0.0f);
            }
        }
        else
        {    // 立てば調整値を足していく

            if (m_cameraOffsetY < CameraAdjustHeight)
            {
                m_cameraOffsetY = Mathf.Min(m_cameraOffsetY + m_cameraAdjustSpeed * a_dt, CameraAdjustHeight);
            }

            if (m_cameraOffsetZ < CameraAdjustDepth)
            {
                m_cameraOffsetZ = Mathf.Min(m_cameraOffsetZ + m_cameraAdjustSpeed * a_dt, CameraAdjustDepth);
            }
        }

        a_cameraPosition.y += m_cameraOffsetY;
    }
	
	
    //デモでカメラをふわふわさせるやつ
    public void SetDemoCameraSwingEnable(bool a_enabled)
    {
        if (a_enabled)
        {
            EnableDemoCameraSwing(m_cameraSwingCycle, m_cameraSwingAmplitude);
        }
        else
        {
            DisableDemoCameraSwing();
        }
    }
    /// <summary>
    /// Does nothing if swing is already on, so a second call keeps the first call's start time,
    /// base position and settings.
    /// </summary>
    public void EnableDemoCameraSwing(float a_cameraSwingCycle, float a_cameraSwingAmplitude)
    {
        if (m_demoCameraSwingEnabled)
        {
            return;
        }

        m_demoCameraSwingEnabled = true;
        // The current local position becomes the centre of the bob; UpdateDemo writes base plus
        // sine offset back to localPosition.
        m_demoCameraSwingBasePosition = m_transform.localPosition;
        m_cameraSwingStartTime = BCR_TPS_Time.GetTime();
        m_nowCameraSwingCycle = a_cameraSwingCycle;
        m_nowCameraSwingAmplitude = a_cameraSwingAmplitude;
    }
    public void DisableDemoCameraSwing()
    {
        if (!m_demoCameraSwingEnabled)
        {
            return;
        }

        m_demoCameraSwingEnabled = false;
        m_nowCameraSwingCycle = m_cameraSwingCycle;
        m_nowCameraSwingAmplitude = m_cameraSwingAmplitude;
    }
    private void UpdateCameraSwing(float a_dt, ref Vector3 a_cameraPosition)
    {
        float dt = BCR_TPS_Time.GetTime() - m_cameraSwingStartTime;
        // The offset is amplitude * sin(2π * elapsed / cycle); with cycle 4 and amplitude 0.02, 1
        // s after the start gives +0.02 and 2 s gives 0. The elapsed time comes from
        // BCR_TPS_Time.GetTime, so a_dt is not used.
        a_cameraPosition.y += m_nowCameraSwingAmplitude * Mathf.Sin(2.0f * Mathf.PI * dt / m_nowCameraSwingCycle);
    }

    /// <summary>
    /// カメラの振動を開始させる
    /// </summary>
    /// <param name="a_worldVec"></param>
    public void VibrationCamera(Vector3 a_worldVec)
    {
        VibrationCamera(a_worldVec, CameraVibrationPower, CameraVibrationTime, CameraVibrationCycle);
    }

    public void VibrationCamera(Vector3 a_worldVec, float a_power, float a_time, float a_cycle)
    {
        // A shake that is still running is not restarted or replaced; new requests are dropped
        // until the remaining time reaches 0.
        if (0 < m_cameraVibrationRemainTime) { return; }

        m_cameraVibrationPower = a_power;
        // Matrix4x4 * Vector3 widens the vector to a Vector4 with w = 0, so only the rotation and
        // scale of the camera's world-to-local matrix apply, without translation.
        m_cameraVibrationVec = m_transform.worldToLocalMatrix * a_worldVec;
        m_cameraVibrationCycle = a_cycle;
        m_cameraVibrationTime = a_time;
        m_cameraVibrationRemainTime = a_time;
    }

    /// <summary>
    /// 被弾時のカメラの振動を更新する
    /// </summary>
    /// <param name="a_dt"></param>
    /// <param name="a_cameraPosition"></param>
    private void UpdateCameraVibration(float a_dt, ref Vector3 a_cameraPosition)
    {
        // The shake starts at full strength (cos 0 = 1) and its amplitude falls linearly with the
        // remaining time. With time 0.25, cycle 0.1 and power 0.1, at 0.2 s remaining the phase is
        // -0.5 cycles, so the offset is -1 * 0.1 * 0.8 = -0.08 times the vector.
        if (m_cameraVibrationRemainTime <= 0) { return; }

        // 振動
        Vector3 cameraVibrationPos = m_cameraVibrationVec * Mathf.Cos(2.0f * Mathf.PI * ((m_cameraVibrationRemainTime - m_cameraVibrationTime) / m_cameraVibrationCycle));
        cameraVibrationPos *= m_cameraVibrationPower * (m_cameraVibrationRemainTime / m_cameraVibrationTime);

        a_cameraPosition += cameraVibrationPos;

        // The countdown runs after the offset is computed, so the last applied frame still has a
        // small positive scale and no frame is applied at zero.
        m_cameraVibrationRemainTime -= a_dt;
    }

    /// <summary>
    /// カメラのトランスフォームを設定
    /// </summary>
    /// <param name="a_pivotPosition"></param>
    /// <param name="a_pivotRotation"></param>
    /// <param name="a_offset"></param>
    /// <param name="a_rotation"></param>
    private void SetCameraTransform(Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation)
    {
        if (m_parent != null)
        {
            // Stores the pivot relative to the current node so that UpdatePlayable can re-apply
            // the node's transform each frame; the offset and rotations are kept as given.
            a_pivotPosition = m_parent.InverseTransformPoint(a_pivotPosition);
        }

        m_pivotPosition = a_pivotPosition;
        m_pivotRotation = a_pivotRotation;
        m_cameraPosition = a_offset;
        m_cameraRotation = a_rotation;
    }

    /// <summary>
    /// Saves the field of view, clip planes and parent so Resume can restore them, then detaches
    /// the camera from its parent.
    /// </summary>
    private void Suspend()
    {
        m_resumeFieldOfView = m_camera.fieldOfView;
        m_resumeNearClip = m_camera.nearClipPlane;
        m_resumeFarClip = m_camera.farClipPlane;
        m_resumeParent = m_transform.parent;

        m_transform.parent = null;
    }

    private void Resume(bool a_lerpReset)
    {
        m_transform.parent = m_resumeParent;
        m_camera.fieldOfView = m_resumeFieldOfView;
        m_camera.nearClipPlane = m_resumeNearClip;
        m_camera.farClipPlane = m_resumeFarClip;
        // Passing true makes the next playable frame snap to the target pose instead of easing
        // from where the scope or demo left the camera.
        m_lerpReset = a_lerpReset;
    }

    /// <summary>
    /// スコープモード
    /// </summary>
    public void StartScopeMode(Vector3 a_eye, Vector3 a_at)
    {
        // When switching straight from another special mode, the saved state is restored first so
        // Suspend does not capture that mode's field of view or parent.
        if (m_mode != Mode.PlayableNormal)
        {
            Resume(false);
        }
        Suspend();

        m_mode = Mode.PlayableScope;

        float distance = (a_at - a_eye).magnitude;
        // The field of view is set so a ScopeScreenHeightHalf-high half view fits at the target
        // distance: 10 units gives 2 * atan(0.2), about 22.6°. At 4 units it would be about 53.1°,
        // so the 45° cap applies; a zero distance also ends at the cap.
        float fov = 2.0f * Mathf.Atan(ScopeScreenHeightHalf / distance);
        m_camera.fieldOfView = Mathf.Min((fov * Mathf.Rad2Deg), 45.0f);
    }

    /// <summary>
    /// Places the camera directly at the eye looking at the target each frame, without smoothing.
    /// </summary>
    public void UpdateScopeMode(Vector3 a_eye, Vector3 a_at, float a_nearClip)
    {
        transform.position = a_eye;
        transform.LookAt(a_at);
        m_camera.nearClipPlane = a_nearClip;
    }

    public void EndScopeMode()
    {
        m_mode = Mode.PlayableNormal;

        Resume(false);
    }

    public bool IsScopeMode()
    {
        return m_mode == Mode.PlayableScope;
    }

    /// <summary>
    /// デモ撮影
    /// </summary>
    public void StartDemoMode()
    {
        if (m_mode != Mode.PlayableNormal)
        {
            // Unlike scope, a demo started from another mode restores with lerp reset set; Suspend
            // runs after this either way.
            Resume(true);
        }
        Suspend();

        m_mode = Mode.Demo;
    }

    public void EndDemoMode(bool a_cameraLerpReset)
    {
        m_mode = Mode.PlayableNormal;

        // Resets the swing fields directly instead of calling DisableDemoCameraSwing, so this
        // works whether or not swing was on.
        m_demoCameraSwingEnabled = false;
        m_nowCameraSwingCycle = m_cameraSwingCycle;
        m_nowCameraSwingAmplitude = m_cameraSwingAmplitude;

        Resume(a_cameraLerpReset);
    }

    public void SwitchDemoCamera(Camera a_camera, float a_interpolationTime)
    {
        // With a positive time the view blends from the current camera's pose and field of view to
        // the destination's. The destination pose is read before anything moves the blending
        // camera.
        if (0 < a_interpolationTime)
        {
            // 元のカメラ
            Camera sourceCamera = null;
            if (m_demoActiveCamera != null)
            {
                sourceCamera = m_demoActiveCamera;
                m_demoActiveCamera.gameObject.SetActive(false);
                m_demoActiveCamera = null;
            }
            else
            {
                // With no demo camera active, the world camera is the source and it is switched
                // off while the blend runs.
                sourceCamera = BCR_TPS_Camera.GetWorldCamera();
                BCR_TPS_Camera.SetEnable(false);
            }
            m_demoCameraPositionFrom = sourceCamera.transform.position;
            m_demoCameraRotationFrom = sourceCamera.transform.rotation;
            m_demoCameraFovFrom = sourceCamera.fieldOfView;
            // 先のカメラ
            Camera destCamera = null;
            if (a_camera != null)
            {
                m_demoCameraInterpolationMode = DemoCameraInterpolationMode.ToDemoCamera;
                m_demoActiveCamera = a_camera;
                m_demoActiveCamera.gameObject.SetActive(true);
                destCamera = a_camera;
            }
            else
            {
                m_demoCameraInterpolationMode = DemoCameraInterpolationMode.ToWorldCamera;
                // Going back to the world view reuses the outgoing camera object and moves it
                // toward the world camera's pose, so the view stays continuous until the swap at
                // the end.
                m_demoActiveCamera = sourceCamera;  // 切り替わる瞬間に動かすのでプレイヤカメラをそのまま動かす
                m_demoActiveCamera.gameObject.SetActive(true);
                destCamera = BCR_TPS_Camera.GetWorldCamera();
            }
            m_demoCameraPositionTo = destCamera.transform.position;
            m_demoCameraRotationTo = destCamera.transform.rotation;
            m_demoCameraFovTo = destCamera.fieldOfView;
            // タイマー
            m_demoCameraInterpolationTimer = 0;
            // The timer runs from 0 to 1, so the speed is the inverse of the time: 0.5 s gives 2
            // per second and reaches 1 after 0.5 s of BCR_TPS_Time delta.
            m_demoCameraInterpolationSpeed = 1.0f / a_interpolationTime;
        }
        else
        {
            // 補間無し
            m_demoCameraInterpolationMode = DemoCameraInterpolationMode.None;
            if (m_demoActiveCamera != null)
            {
                m_demoActiveCamera.gameObject.SetActive(false);
                m_demoActiveCamera = null;
            }
            else
            {
                // With zero or negative time the swap is immediate: the current view is switched
                // off and either the new demo camera or the world camera is switched on.
                BCR_TPS_Camera.SetEnable(false);
            }
            if (a_camera != null)
            {
                m_demoActiveCamera = a_camera;
                m_demoActiveCamera.gameObject.SetActive(true);
            }
            else
            {
                BCR_TPS_Camera.SetEnable(true);
            }
        }
    }

    private void _UpdateCameraInterpolation()
    {
        if (m_demoCameraInterpolationMode == DemoCameraInterpolationMode.None)
        {
            return;
        }

        m_demoCameraInterpolationTimer += m_demoCameraInterpolationSpeed * BCR_TPS_Time.GetDeltaTime();
        // The timer is clamped to 1 so the last frame lands exactly on the destination pose.
        m_demoCameraInterpolationTimer = Mathf.Min(m_demoCameraInterpolationTimer, 1);
        if (m_demoCameraInterpolationTimer >= 1.0f)
        {
            // A blend toward the world camera hands control back on completion and returns before
            // applying a pose; a blend toward a demo camera falls through and applies the final
            // pose once more.
            if (m_demoCameraInterpolationMode == DemoCameraInterpolationMode.ToWorldCamera)
            {
                // 切り替え終了
                m_demoCameraInterpolationMode = DemoCameraInterpolationMode.None;
                m_demoActiveCamera.gameObject.SetActive(false);
                m_demoActiveCamera = null;
                BCR_TPS_Camera.SetEnable(true);
                return;
            }
            else
            {
                m_demoCameraInterpolationMode = DemoCameraInterpolationMode.None;
            }
        }

        m_demoActiveCamera.transform.position = Vector3.Lerp(m_demoCameraPositionFrom, m_demoCameraPositionTo, m_demoCameraInterpolationTimer);
        m_demoActiveCamera.transform.rotation = Quaternion.Slerp(m_demoCameraRotationFrom, m_demoCameraRotationTo, m_demoCameraInterpolationTimer);
        m_demoActiveCamera.fieldOfView = Mathf.Lerp(m_demoCameraFovFrom, m_demoCameraFovTo, m_demoCameraInterpolationTimer);
    }
};
