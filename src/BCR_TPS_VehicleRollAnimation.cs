/*
 * Blends left and right roll clips on a Unity Animation according to how far the object's forward
 * direction turns each frame. LateUpdate changes a roll rate while turning and eases it back
 * toward zero otherwise, snapping small values to zero. A non-negative rate picks the right clip
 * and a negative rate the left; the clip starts in sync with the normal clip's time and takes the
 * rate's magnitude as its weight. At zero both roll clips are disabled. Awake resolves the clip
 * states, so both roll names must name existing clips.
 */
using UnityEngine;

// 車両のロールアニメーション
[RequireComponent(typeof(Animation))]
public class BCR_TPS_VehicleRollAnimation : MonoBehaviour
{
    /// <summary>
    /// Rate change per second while turning; also the per-second lerp factor when the heading holds
    /// still.
    /// </summary>
    [SerializeField] private float  m_rollSpeed         = 1.0f;
    /// <summary>
    /// Optional: when empty there is no base clip, and roll clips start from time zero.
    /// </summary>
    [SerializeField] private string m_animName_normal   = string.
                                                          Empty;
    [SerializeField] private string m_animName_leftRoll = string.Empty;
    [SerializeField] private string m_animName_rightRoll= string.Empty;
    /// <summary>
    /// Animation layer given to both roll states.
    /// </summary>
    [SerializeField] private int    m_layer             = 0;
    /// <summary>
    /// When set, both roll clips blend additively.
    /// </summary>
    [SerializeField] private bool   m_animationAdditive = false;

    private Animation       m_animation;
    private AnimationState  m_animState_normal;
    private AnimationState  m_animState_leftRoll;
    private AnimationState  m_animState_rightRoll;
    private Transform       m_transform;
    private Vector3         m_lastDirection = Vector3.zero;     // 最後の方向
    private float           m_rollRate = 0.0f;                  // ロール率

    public float rollSpeed
    {
        get { return m_rollSpeed; }
        set { m_rollSpeed = value; }
    }

    public string animName_normal
    {
        get { return m_animName_normal; }
        set { m_animName_normal = value; }
    }

    public string animName_leftRoll
    {
        get { return m_animName_leftRoll; }
        set { m_animName_leftRoll = value; }
    }

    public string animName_rightRoll
    {
        get { return m_animName_rightRoll; }
        set { m_animName_rightRoll = value; }
    }

    public int layer
    {
        get { return m_layer; }
        set { m_layer = value; }
    }

    public bool animationAdditive
    {
        get { return m_animationAdditive; }
        set { m_animationAdditive = value; }
    }

    // 有効・無効を設定
    public void SetEnable(bool a_enabled)
    {
        enabled = a_enabled;
    }

    // ロール率リセット
    public void ResetRoll()
    {
        m_rollRate = 0.0f;
    }

    // 覚醒
    private void Awake()
    {
        m_transform = GetComponent<Transform>();
        m_animation = GetComponent<Animation>();
        // Only the normal clip is optional; the roll names are looked up and configured
        // unconditionally.
        m_animState_normal = (string.IsNullOrEmpty(m_animName_normal) == false) ? m_animation[m_animName_normal] : null;
        m_animState_leftRoll = m_animation[m_animName_leftRoll];
        m_animState_leftRoll.layer = m_layer;
        m_animState_rightRoll = m_animation[m_animName_rightRoll];
        m_animState_rightRoll.layer = m_layer;
        
        if (m_animationAdditive)
        {
            m_animState_leftRoll.blendMode = AnimationBlendMode.Additive;
            m_animState_rightRoll.blendMode = AnimationBlendMode.Additive;
        }
    }

    // 開始
    void Start()
    {
        // Clears any rate left over, so a fresh object starts level.
        ResetRoll();
    }

    // 更新
    void Update()
    {
    }

    // 直後更新
    void LateUpdate()
    {
        Vector3 direction   = m_transform.forward;
        float   angleAdd    = m_rollSpeed * Time.deltaTime;
        float   angle       = Vector3.Angle(direction, m_lastDirection);

        if (angle > 0.0f)
        {
            Vector3	cross = Vector3.Cross(direction, m_lastDirection);

            m_rollRate -= angleAdd * Mathf.Sign(cross.y);
            m_rollRate = Mathf.Clamp(m_rollRate, -1.0f, 1.0f);
        }
        else if (-0.01f <= m_rollRate && m_rollRate <= 0.01f)
        {
            // A rate within ±0.01 snaps to zero, because easing alone never reaches exactly zero
            // and the roll clips would never switch off.
            m_rollRate = 0.0f;
        }
        else
        {
            // Example: a rate of 0.5 with angleAdd 0.02 becomes 0.49.
            m_rollRate = Mathf.Lerp(m_rollRate, 0.0f, angleAdd);
        }
        m_lastDirection = direction;
        
        // Stays 0 when there is no normal clip.
        float normalTime = 0;
        
        if (m_animState_normal != null)
        {
            // The normal clip is re-enabled every frame.
            m_animState_normal.enabled = true;
            normalTime = m_animState_normal.time;
        }
        
        if (m_rollRate == 0.0f)
        {
            if (m_animState_leftRoll.enabled)
            {
                m_animState_leftRoll.enabled = false;
            }
            if (m_animState_rightRoll.enabled)
            {
                m_animState_rightRoll.enabled = false;
            }
        }
        else
        {
			AnimationState	state = null;
		
			// Zero is handled above, so here a non-negative rate means right and a negative rate
			// means left.
			if (m_rollRate >= 0.0f)
			{
		        state = m_animState_rightRoll;
		        
		        if (state.enabled == false)
		        {
		        	m_animation.Play(m_animName_rightRoll);
		        	// A newly started roll clip is aligned to the normal clip's time.
		        	state.time = normalTime;
		        }
			}
			else
			{
		        state = m_animState_leftRoll;
		        
		        if (state.enabled == false)
		        {
		        	m_animation.Play(m_animName_leftRoll);
		        	state.time = normalTime;
		        }
			}
			// Weight follows magnitude; for example -0.4 plays the left roll at weight 0.4.
			state.weight = Mathf.Abs(m_rollRate);
        }
    }
}
