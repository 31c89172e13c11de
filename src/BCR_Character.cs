/*
 * Drives a character model's runtime presentation: it plays animations from a serialized property
 * table, chains each finished clip into the entry named by its nextAnimationId, switches hand
 * meshes by form, and passes lip sync, expressions and dynamic-bone settings on to the facial, wig
 * and bone components. It also turns the head toward a target in LateUpdate and plays voice clips
 * by index. Awake caches the Animation component and starts the Usual animation. Update then
 * watches the last AnimationState and calls PlayAnimation again when that state ends. Material
 * instances gathered by CollectMaterial are cached and destroyed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターに追加するコンポーネントのベース.
/// </summary>
public class BCR_Character : MonoBehaviour
{
    /// <summary>
    /// 無効なアニメーションID.
    /// </summary>
    private const int InvalidAnimationId = -1;

    /// <summary>
    /// レンダラーに設定するバウンディングボックス.
    /// </summary>
    public static readonly Bounds RendererBounds = new Bounds( Vector3.zero, new Vector3( 2.0f, 2.0f, 2.0f ) );

    [SerializeField] private BCR_Character_FacialAnimation m_facialAnimation;
    [SerializeField] private BCR_Character_Wig m_wig;
    /// <summary>
    /// Indexed by HandForm ordinal: SetHandForm reads entries 0 to HandFormMax-1, so each array
    /// needs at least that many slots; null slots are skipped.
    /// </summary>
    [SerializeField] private SkinnedMeshRenderer[] m_handRendererList_L;
    [SerializeField] private SkinnedMeshRenderer[] m_handRendererList_R;
    /// <summary>
    /// Indexed by the integer value of BCR_Character_AnimationId; each entry's nextAnimationId
    /// names the entry Update plays when this one ends, and a negative fadeDuration means reuse the
    /// previous entry's fade.
    /// </summary>
    [SerializeField] private AnimationProperty[] m_animationPropertyList;
    [SerializeField] private List<BCR_Character_DynamicBone> m_dynamicBoneList;
    [SerializeField] private Transform m_head;
    /// <summary>
    /// Voice names addressed by index in the PlayCharacterAudio methods; indices outside the array
    /// are ignored.
    /// </summary>
    [SerializeField] private string[] m_audioNameList;

    private Transform m_transfrom;
    private Animation m_animation;
    /// <summary>
    /// Together with the id below, this describes the clip PlayAnimation started last; Update and
    /// OnEnable act only while the id is valid, and StopAnimation resets both.
    /// </summary>
    private AnimationState m_lastAnimationState;
    private int m_lastAnimationId = InvalidAnimationId;

    public BCR_Character_FacialAnimation facialAnimation
    {
        get
        {
            return m_facialAnimation;
        }
        set
        {
            m_facialAnimation = value;
        }
    }

    public BCR_Character_Wig wig
    {
        get
        {
            return m_wig;
        }
        set
        {
            m_wig = value;
        }
    }

    public SkinnedMeshRenderer[] handRendererList_L
    {
        get
        {
            return m_handRendererList_L;
        }
        set
        {
            m_handRendererList_L = value;
        }
    }

    public SkinnedMeshRenderer[] handRendererList_R
    {
        get
        {
            return m_handRendererList_R;
        }
        set
        {
            m_handRendererList_R = value;
        }
    }

    public AnimationProperty[] animationPropertyList
    {
        get
        {
            return m_animationPropertyList;
        }
        set
        {
            m_animationPropertyList = value;
        }
    }

    public List<BCR_Character_DynamicBone> dynamicBoneList
    {
        get
        {
            return m_dynamicBoneList;
        }
        set
        {
            m_dynamicBoneList = value;
        }
    }

    public Transform head
    {
        get
        {
            return m_head;
        }
        set
        {
            m_head = value;
        }
    }

    public string[] audioNameList
    {
        get
        {
            return m_audioNameList;
        }
        set
        {
            m_audioNameList = value;
        }
    }

    /// <summary>
    /// 配下の全てのマテリアルを集める.
    /// </summary>
    /// <returns>The material.</returns>
    public virtual List<Material> CollectMaterial()
    {
        // The list is built once and reused, so later calls return the same list even if the
        // renderers under this object change.
        if ( null == m_materialInstanceList )
        {
            m_materialInstanceList = new List<Material>();

            Renderer[] rendererList = GetComponentsInChildren<Renderer>();

            foreach ( Renderer renderer in rendererList )
            {
                // Renderer.materials returns per-renderer material instances, which is why they
                // are kept and destroyed in OnDestroy; the Contains check drops a material already
                // added from another renderer.
                foreach ( Material material in renderer.materials )
                {
                    if ( !m_materialInstanceList.Contains( material ) )
                    {
                        m_materialInstanceList.Add( material );
                    }
                }
            }
        }

        return m_materialInstanceList;
    }

    public enum HandForm
    {
        Trigger,
        Fist,
        Open,
    }

    /// <summary>
    /// Number of HandForm values, here 3.
    /// </summary>
    public static readonly int HandFormMax = System.Enum.GetNames( typeof( HandForm ) ).Length;

    public void SetHandForm( HandForm a_handForm )
    {
        for ( int i = 0; i < HandFormMax; ++i )
        {
            // Exactly one slot per hand is active: for Fist (1), index 1 is shown and indices 0
            // and 2 are hidden on both hands.
            bool enabled = (i == (int)a_handForm);

            if ( null != m_handRendererList_L[i] )
            {
                m_handRendererList_L[i].gameObject.SetActive( enabled );
            }

            if ( null != m_handRendererList_R[i] )
            {
                m_handRendererList_R[i].gameObject.SetActive( enabled );
            }
        }
    }

    [System.Serializable]
    public class AnimationProperty
    {
        public string clipName;
        public float fadeDuration;
        public bool reverse;
        public int nextAnimationId;
    }

    public void PlayAnimation( BCR_Character_AnimationId a_id )
    {
        // Ids are range-checked against the table; a bad id logs an error and leaves the current
        // animation and the last id untouched.
        if ( null == m_animationPropertyList || a_id < 0 || m_animationPropertyList.Length <= (int)a_id )
        {
            Debug.LogError( "Invalid character aniamtion = " + a_id );
            return;
        }

        AnimationProperty property = m_animationPropertyList[(int)a_id];

        if ( string.IsNullOrEmpty( property.clipName ) )
        {
            Debug.LogError( "Unresist character aniamtion = " + a_id );
            return;
        }

        // Every animation starts with the Trigger hand form, so any form set earlier is reset
        // here.
        SetHandForm( HandForm.Trigger );

        float fadeDuration = 0.0f;

        // Cross-fading happens only while the previous clip is still playing; on the first call or
        // from a stopped state the new clip starts with a hard cut.
        if ( InvalidAnimationId != m_lastAnimationId &&
             m_animation.IsPlaying( m_animationPropertyList[m_lastAnimationId].clipName ) )
        {
            fadeDuration = property.fadeDuration;

            // A negative fade borrows the previous entry's value: -1 after an entry with 0.3 fades
            // over 0.3 seconds, and a result of 0 or less falls through to Play.
            if ( fadeDuration < 0.0f )
            {
                fadeDuration = m_animationPropertyList[m_lastAnimationId].fadeDuration;
            }
        }

        if ( fadeDuration > 0.0f )
        {
            m_animation.CrossFade( property.clipName, fadeDuration );
        }
        else
        {
            m_animation.Play( property.clipName );
        }

        m_lastAnimationState = m_animation[property.clipName];

        // A reversed clip starts at its end and runs at speed -1, which IsAnimationEnd treats as
        // finished once its time reaches 0.
        if ( property.reverse )
        {
            m_lastAnimationState.normalizedTime = 1.0f;
            m_lastAnimationState.speed = -1.0f;
        }
        else
        {
            m_lastAnimationState.normalizedTime = 0.0f;
            m_lastAnimationState.speed = 1.0f;
        }

        m_lastAnimationId = (int)a_id;
    }

    /// <summary>
    /// 再生中のアニメーションを終了
    /// </summary>
    public void StopAnimation()
    {
        // Clearing the id stops Update from chaining to a next animation and OnEnable from
        // restarting one.
        m_animation.Stop();

        m_lastAnimationState = null;
        m_lastAnimationId = InvalidAnimationId;
    }

    /// <summary>
    /// リップシンクを有効にするか決める.
    /// </summary>
    /// <param name="a_enabled">If set to <c>true</c> a_enabled.</param>
    public void SetLipSync( bool a_enabled )
    {
        if ( null != m_facialAnimation )
        {
            m_facialAnimation.SetLipSync( a_enabled );
        }
    }

    /// <summary>
    /// リップシンクを有効にする.
    /// </summary>
    public void EnableLipSync()
    {
        SetLipSync( true );
    }

    /// <summary>
    /// リップシンクを無効にする.
    /// </summary>
    public void DisableLipSync()
    {
        SetLipSync( false );
    }

    /// <summary>
    /// 表情を変更する.
    /// </summary>
    /// <param name="a_expression">A expression.</param>
    public void SetFacialExpression( BCR_Character_FacialAnimation.Expression a_expression )
    {
        if ( null != m_facialAnimation )
        {
            m_facialAnimation.SetExpression( a_expression );
        }
    }

    /// <summary>
    /// Resets the wig's bones first, then each body bone, calling InitTransforms before
    /// ResetParticlesPosition for every entry.
    /// </summary>
    public void ResetDynamicBone()
    {
        if ( null != m_wig )
        {
            m_wig.ResetDynamicBone();
        }

        if ( null != m_dynamicBoneList )
        {
            for ( int i = 0; i < m_dynamicBoneList.Count; ++i )
            {
                m_dynamicBoneList[i].InitTransforms();
                m_dynamicBoneList[i].ResetParticlesPosition();
            }
        }
    }

    public void SetBodyDynamicBoneEnable( bool a_enabled )
    {
        if ( null != m_dynamicBoneList )
        {
            for ( int i = 0; i < m_dynamicBoneList.Count; ++i )
            {
                m_dynamicBoneList[i].enabled = a_enabled;
            }
        }
    }

    public void SetBodyDynamicBoneWeight( float a_weight )
    {
        if ( null != m_dynamicBoneList )
        {
            for ( int i = 0; i < m_dynamicBoneList.Count; ++i )
            {
                m_dynamicBoneList[i].SetWeight( a_weight );
            }
        }
    }

    /// <summary>
    /// The wig and every body bone receive the same root.
    /// </summary>
    public void SetDynamicBoneSimulationRoot( Transform a_root )
    {
        if ( null != m_wig )
        {
            m_wig.SetDynamicBoneSimulationRoot( a_root );
        }

        if ( null != m_dynamicBoneList )
        {
            for ( int i = 0; i < m_dynamicBoneList.Count; ++i )
            {
                m_dynamicBoneList[i].SetSimulationRoot( a_root );
            }
        }
    }

    /// <summary>
    /// Look-at state shared by StartLookAtHead, both StopLookAtHead overloads and UpdateLookAtHead;
    /// a null target with the flag still set means the head is blending back.
    /// </summary>
    private bool m_lookAtEnabled = false;
    private Transform m_lookAtTarget = null;
    private float m_lookAtDuration;
    private float m_lookAtStartTime;
    private BCR_TPS_Interpolation.Type m_lookAtInterpolationType;
    private Quaternion m_lookAtFrom = Quaternion.identity;

    /// <summary>
    /// ターゲットに向けて顔を向け始める.
    /// </summary>
    /// <param name="a_target">A target.</param>
    /// <param name="a_duration">A duration.</param>
    /// <param name="a_interpolation">A interpolation.</param>
    public void StartLookAtHead( Transform a_target, float a_duration, BCR_TPS_Interpolation.Type a_interpolation )
    {
        if ( null == a_target )
        {
            return;
        }

        m_lookAtEnabled = true;
        m_lookAtTarget = a_target;
        m_lookAtDuration = a_duration;
        m_lookAtStartTime = BCR_TPS_Time.GetTime();
        m_lookAtInterpolationType = a_interpolation;
        // The head's current local rotation becomes the blend start, so the turn begins from
        // wherever the head is now.
        m_lookAtFrom = m_head.localRotation;
    }

    /// <summary>
    /// 顔をターゲットに向(け続け)るのをすぐ辞める.
    /// 初期の姿勢に戻ったりはしない.
    /// </summary>
    public void StopLookAtHead()
    {
        m_lookAtEnabled = false;
    }

    /// <summary>
    /// 顔をターゲットに向(け続け)るのを辞めて指定した姿勢に戻っていく.
    /// </summary>
    /// <param name="a_duration">A duration.</param>
    /// <param name="a_interpolation">A interpolation.</param>
    public void StopLookAtHead( float a_duration, BCR_TPS_Interpolation.Type a_interpolation )
    {
        // The enabled flag is left as it is, so this only has an effect while a look-at is
        // running; UpdateLookAtHead then blends back to the animated pose and clears the flag once
        // the duration has passed.
        m_lookAtTarget = null;
        m_lookAtDuration = a_duration;
        m_lookAtStartTime = BCR_TPS_Time.GetTime();
        m_lookAtInterpolationType = a_interpolation;
        m_lookAtFrom = m_head.localRotation;
    }

    protected virtual void Awake()
    {
        m_transfrom = GetComponent<Transform>();

        m_animation = GetComponent<Animation>();
        // Starting Usual here gives Update a valid last id from the first frame.
        PlayAnimation( BCR_Character_AnimationId.Usual );
    }

    private void Start()
    {
    }

    protected virtual void Update()
    {
        // A finished clip chains to its entry's nextAnimationId, so non-looping clips form
        // sequences; looping clips never end here.
        if ( InvalidAnimationId != m_lastAnimationId && IsAnimationEnd() )
        {
            AnimationProperty lastProperty = m_animationPropertyList[m_lastAnimationId];
            PlayAnimation( (BCR_Character_AnimationId)lastProperty.nextAnimationId );
        }
    }

    /// <summary>
    /// Runs after the Animation component has posed the bones for the frame, so the head rotation
    /// written here overrides the animated one.
    /// </summary>
    private void LateUpdate()
    {
        if ( m_lookAtEnabled )
        {
            UpdateLookAtHead();
        }
    }

    private void UpdateLookAtHead()
    {
        float time = BCR_TPS_Time.GetTime() - m_lookAtStartTime;

        Quaternion to;

        if ( null != m_lookAtTarget )
        {
            // The target is expressed in the head's local space, and yaw is measured on the XZ
            // plane; the sign of the cross product's y makes right turns positive, so a target at
            // local (1, 0, 1) gives +45 degrees.
            Vector3 lookPosition = m_head.InverseTransformPoint( m_lookAtTarget.position );

            float y = lookPosition.y;
            lookPosition.y = 0;

            float horizontalAngle = Vector3.Angle( Vector3.forward, lookPosition ) * Mathf.Sign( Vector3.Cross( Vector3.forward, lookPosition ).y );
            horizontalAngle = Mathf.Clamp( horizontalAngle, -90.0f, 90.0f );

            // Pitch compares the height with the horizontal distance; the cross product's x equals
            // -y, so a target above gives a negative angle (looking up). Height 1 at distance 1
            // gives -45, and the clamp allows 60 degrees up and 30 down.
            lookPosition = new Vector3( 0, y, lookPosition.magnitude );

            float verticalAngle = Vector3.Angle( Vector3.forward, lookPosition ) * Mathf.Sign( Vector3.Cross( Vector3.forward, lookPosition ).x );
            verticalAngle = Mathf.Clamp( verticalAngle, -60.0f, 30.0f );

            to = Quaternion.Euler( verticalAngle, horizontalAngle, 0 );
        }
        else
        {
            if ( time >= m_lookAtDuration )
            {
                m_lookAtEnabled = false;
                return;
            }

            // While returning, the goal is the pose the animation just wrote, so the head eases
            // from the frozen start rotation onto the live animation.
            to = m_head.localRotation;
        }

        // Elapsed time is normalised to 0..1, so 0.25 s of a 0.5 s duration gives 0.5, and is then
        // shaped by the interpolation type; a zero or negative duration snaps straight to the
        // goal.
        time = ( m_lookAtDuration > 0.0f ) ? Mathf.Clamp01( time / m_lookAtDuration ) : 1.0f;
        time = BCR_TPS_Interpolation.CalcTime( time, m_lookAtInterpolationType );

        m_head.localRotation = Quaternion.Slerp( m_lookAtFrom, to, time );
    }

    private void OnEnable()
    {
        // If the last clip's state is no longer enabled when the component is enabled again, the
        // last animation is played again from its start, or from its end if reversed.
        if ( 0 <= m_lastAnimationId && null != m_lastAnimationState && !m_lastAnimationState.enabled )
        {
            PlayAnimation( (BCR_Character_AnimationId)m_lastAnimationId );
        }
    }

    private List<Material> m_materialInstanceList;

    private void OnDestroy()
    {
        if ( null != m_materialInstanceList )
        {
            // Destroys the material instances cached by CollectMaterial; nothing happens if it was
            // never called.
            for ( int i = 0; i < m_materialInstanceList.Count; ++i )
            {
                Object.Destroy( m_materialInstanceList[i] );
                m_materialInstanceList[i] = null;
            }

            m_materialInstanceList = null;
        }
    }

    /// <summary>
    /// 再生中のアニメーションが終了したか判定する.
    /// </summary>
    /// <returns><c>true</c>, if animation end was ised, <c>false</c> otherwise.</returns>
    private bool IsAnimationEnd()
    {
        // A disabled state counts as finished regardless of its time.
        if ( !m_lastAnimationState.enabled )
        {
            return true;
        }

        if ( m_lastAnimationState.wrapMode != WrapMode.Loop )
        {
            // Non-looping clips end at their length when going forward or at 0 when going
            // backward; for a 2 s clip at speed 1, a time of 2.0 ends it.
            return (m_lastAnimationState.speed >= 0.0f) ? (m_lastAnimationState.time >= m_lastAnimationState.length) : (m_lastAnimationState.time <= 0.0f);
        }

        return false;
    }

    /// <summary>
    /// 自分の位置でキャラクター音声を再生する.
    /// </summary>
    /// <param name="a_index">サウンドリソースのインデックス.audioNameUD</param>
    public void PlayCharacterAudioTransform( int a_index )
    {
        // Passes the transform itself to the audio manager, while the Position variant passes a
        // copy of the current position.
        if ( 0 <= a_index && a_index < m_audioNameList.Length )
        {
            OBMEREX.Audio.OBMEREX_AudioManager.Play( m_audioNameList[a_index], m_transfrom );
        }
    }

    /// <summary>
    /// 自分の位置でキャラクター音声を再生する.
    /// </summary>
    /// <param name="a_index">サウンドリソースのインデックス.audioNameUD</param>
    public void PlayCharacterAudioPosition( int a_index )
    {
        if ( 0 <= a_index && a_index < m_audioNameList.Length )
        {
            OBMEREX.Audio.OBMEREX_AudioManager.Play( m_audioNameList[a_index], m_transfrom.position );
        }
    }
}
