/*
 * Holds one cut scene object: the GameObject to show or hide, where to parent it, and the legacy
 * Animation and clip used to animate it. Setup calls fill the Animation, clip and play name, and
 * the first values stored are kept; TargetAnimPlay then replays that clip by name. Sibling cut
 * scene actions set m_type in their Awake, and the type decides whether added clips are recorded
 * in the cut scene data taken from m_cutScenePlayer. Because of ExecuteInEditMode, Awake also runs
 * in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class BCR_CutScene_ObjectAsset : MonoBehaviour
{
    /******************************
     enum
     ******************************/
    public enum Type
    {
        Default = 0,
        Player,
        Enemy,
        CustomCharacter,
    }


    /// <summary>
    /// Stays Default unless SetObjectAssetType is called; Default skips clip recording and makes
    /// SetupAnim do nothing.
    /// </summary>
    private   Type                m_type                        = Type.Default;

    public    GameObject          m_target                      = null;
    public    bool                m_isTargetChild               = false;
    private   GameObject          m_targetChild                 = null;
    
    /// <summary>
    /// When true, SetChild parents the target under the descendant of m_parent named m_find_name
    /// instead of under this object.
    /// </summary>
    [SerializeField]
    protected   bool              m_find_child                 = false;
    [SerializeField]
    protected   Transform         m_parent                     = null;
    [SerializeField]
    protected   string            m_find_name                  = "WPN_R";
    
    private   Animation           m_targetAnim                  = null;
    private   AnimationClip       m_targetAnimClip              = null;
    /// <summary>
    /// Name that TargetAnimPlay plays; it comes from the first clip added or, failing that, from
    /// m_presetAnimName.
    /// </summary>
    private   string              m_targetAnimClipName          = null;

    //////////////////////////////////////////////////////////////////////
    // cutsceneに情報を入れる必要がある場合のゲームオブジェクトプレイヤー
    public    BCR_CutScene_Player   m_cutScenePlayer            = null;
    private   BCR_CutScene_Data     m_cutSceneData              = null;

    public    string              m_assetName                   = string.Empty;
    public    string              m_assetAnimName               = string.Empty;
    /// <summary>
    /// Fallback play name, used only if no clip name has been recorded by the time setup ends.
    /// </summary>
    public    string              m_presetAnimName              = string.Empty;

    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    void Awake( )
    {
        DebugCollectSetupParam ();

        // Copies the player's cut scene data once, and only if none is set yet and the player has
        // some.
        if( m_cutScenePlayer != null && m_cutSceneData == null )
        {
            if( m_cutScenePlayer.m_bcrCutSceneData != null )
            {
                m_cutSceneData = m_cutScenePlayer.m_bcrCutSceneData;
            }
        }
    }
    
    //////////////////////////////////////////////////////////////////////
    // public methods
    public GameObject GetTarget( bool child = false )
    {
        // The child is returned only when the caller asks for it and m_isTargetChild is set; in
        // every other case m_target is returned.
        if( m_isTargetChild && child )
        {
            return GetTargetChild();
        }

        return m_target;
    }

    public void SetTarget( GameObject obj )
    {
        // The first assignment wins, so once m_target is set, later calls are ignored.
        if( m_target == null )
        {
            m_target  = obj;
        }
    }

    //入っているオブジェクト(parent)から子を探す
    public GameObject GetTargetChild()
    {
        SetTargetChild();

        return m_targetChild;
    }

    public void SetChild()
    {
        if( m_target != null )
        {
            SetChild( m_target.transform );
        }
    }

    public void SetChild( Transform _trans )
    {
        // With m_find_child, the target goes under the found transform and takes this object's
        // local position, rotation and scale. It then sits relative to that transform as this
        // object sits relative to its own parent.
        if( m_find_child )
        {
            _trans.SetParent( GetChildTrans( m_parent ) );

            _trans.localPosition = transform.localPosition;
            _trans.localRotation = transform.localRotation;
            _trans.localScale    = transform.localScale;
        }
        else
        {
            // SetParent keeps world position by default, so here the target stays where it is in
            // the world while moving under this object.
            _trans.SetParent( transform );
        }

    }

    /// <summary>
    /// Depth-first search under _parent for the first transform named m_find_name. Each child is
    /// tested, then its own subtree, before the next sibling; the method returns null when nothing
    /// matches.
    /// </summary>
    public Transform GetChildTrans( Transform _parent )
    {
        Transform childTrans = null;
        for( int i = 0; i < _parent.childCount; ++i )
        {
            Transform child = _parent.GetChild( i );
            if (child.name == m_find_name)
            {
                childTrans = child;
                break;
            }
            else
            {
                child = GetChildTrans( child );
                if (child != null && child.name == m_find_name)
                {
                    childTrans = child;
                    break;
                }
            }
        }
        return childTrans;
    }

    public void SetTargetChild()
    {
        if( m_target == null || m_targetChild != null )
            return;

        // Passing true includes inactive objects. Element 0 is m_target's own transform, so index
        // 1 is its first descendant in hierarchy order; with no descendants, m_targetChild stays
        // null.
        Transform[] all = m_target.GetComponentsInChildren<Transform>(true);
        int find = 1;
        if (all == null || all.Length <= 0 || find >= all.Length)
            return;

        Transform target  = all[ find ];
        if( target == null || target.gameObject == null )
            return;

        m_targetChild = target.gameObject;
    }
    public void SetActive( bool sw )
    {
        // Uses the child target when m_isTargetChild is set, so this may show or hide a descendant
        // rather than m_target.
        GameObject target = GetTarget( true );
        if( target == null )
            return;

        target.SetActive( sw );
    }

    public Animation GetTargetAnim()
    {
        return m_targetAnim;
    }

    public void SetTargetAnim( Animation anim )
    {
        // Only the first non-null Animation is kept. playAutomatically is turned off so the clip
        // does not start when the object activates, but waits for TargetAnimPlay.
        if( m_targetAnim == null )
        {
            m_targetAnim = anim;
            if( m_targetAnim != null )
            {
                m_targetAnim.playAutomatically = false;
            }
        }
    }

    public void SetAnimClip( AnimationClip anim_clip )
    {
        if( anim_clip == null )
        {
            return;
        }

        if( m_targetAnimClip == null )
        {
            m_targetAnimClip = anim_clip;
        }
    }

    public void AddTargetAnim( AnimationClip anim_clip )
    {
        if( m_targetAnim == null ||
            anim_clip == null )
        {
            return;
        }

        // The first clip added fixes the play name, even if more clips are added later.
        if( string.IsNullOrEmpty( m_targetAnimClipName ) )
        {
            m_targetAnimClipName = anim_clip.name;
        }

        SetAnimClip( anim_clip );

        // A clip is added by name only once, so repeated setup with the same clip neither
        // duplicates it nor records it twice.
        if( m_targetAnim.GetClip( anim_clip.name ) == null )
        {
            m_targetAnim.AddClip( anim_clip, anim_clip.name );
            
            // Only character types record the Animation and clip pair in the cut scene data's
            // remove list, and only when Awake found cut scene data.
            switch( m_type )
            {
                case Type.Player:
                case Type.Enemy:
                case Type.CustomCharacter:
                    if( m_cutSceneData != null )
                    {
                        BCR_CutScene_Data.RemoveAnim remove_anim = new BCR_CutScene_Data.RemoveAnim( m_targetAnim, anim_clip ); 
                        m_cutSceneData.AddRemoveAnimList( remove_anim );             
                    }
                break;
            }
        }
    }

    public void AddAnimationComponentSetting( GameObject target, AnimationClip animClip )
    {
        if( target == null )
        {
            return;
        }

        // A null clip falls back to the clip stored by an earlier call, so the Setup*Anim methods,
        // which pass null, reuse it.
        if( animClip == null && m_targetAnimClip != null )
        {
            animClip = m_targetAnimClip;
        }

        // Both branches store the Animation and add the clip. Because SetTargetAnim keeps only the
        // first Animation, a later target's clip is added to the first target's Animation.
        Animation targetAnim = target.GetComponent<Animation>();
        if( targetAnim == null )
        {
            targetAnim = target.AddComponent<Animation>();
            if( targetAnim != null )
            {
                SetTargetAnim( targetAnim );

                AddTargetAnim( animClip );
            }
        }
        else
        {
            SetTargetAnim( targetAnim );
            AddTargetAnim( animClip );
        }
        // Runs after the clip is added, so the preset name fills in only when no clip supplied a
        // name.
        presetAnimSetup();
    }

    private void presetAnimSetup()
    {
        if( string.IsNullOrEmpty( m_targetAnimClipName ) )
        {
            m_targetAnimClipName = m_presetAnimName;
        }
    }

    public void TargetAnimPlay()
    {
        if( m_targetAnim == null || 
            string.IsNullOrEmpty( m_targetAnimClipName ) )
        {
            return;
        }

        if( m_targetAnim.GetClip( m_targetAnimClipName ) == null )
            return;

        // Legacy Animation.Play does not rewind a clip that is already playing, so stopping first
        // makes each call start the clip from its beginning.
        if( m_targetAnim.IsPlaying( m_targetAnimClipName ) )
        {
            m_targetAnim.Stop( m_targetAnimClipName );
        }

        m_targetAnim.Play( m_targetAnimClipName );
    }

    public bool IsTargetAnimEnd()
    {
        if( m_targetAnim == null )
        {
            return true;
        }

        if( m_targetAnim.IsPlaying( m_targetAnimClipName ) )
        {
            return false;
        }
        
        return true;
    }

    public AnimationClip GetTargetAnimClip()
    {
        return m_targetAnimClip;
    }

    public float GetTargetAnimClipLength()
    {
        if( m_targetAnimClip == null )
        {
            return 0.0f;
        }

        return m_targetAnimClip.length;
    }


    //////////////////////////////////////////////////////////////////////
    public GameObject GetPlayer()
    {
        if( BCR_TPS_Manager.Instance == null )
        {
            return null;
        }

        return BCR_TPS_Manager.Instance.GetCutScenePlayer();
    }

    public GameObject GetEnemy( int enemy_id )
    {
        if( BCR_TPS_Manager.Instance == null )
        {
            return null;
        }

        return BCR_TPS_Manager.Instance.GetCutSceneEnemy( enemy_id );
    }


    /// <summary>
    /// Reparents the cut scene player under parent_trasform and zeroes its local offsets so it
    /// coincides with the parent. A null parent or a missing player leaves it untouched.
    /// </summary>
    public void SetLinkObjectToPlayer( Transform parent_trasform )
    {
        if( parent_trasform == null )
        {
            return;
        }

        GameObject target = GetPlayer();
        if( target == null )
        {
            return;
        }

        Transform transform = target.transform;
        if( transform == null )
        {
            return;
        }

        transform.parent        = parent_trasform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale    = Vector3.one;
    }

    /// <summary>
    /// Same linking for the enemy with the given id, returning it for later setup; a null parent
    /// moves the enemy to the scene root.
    /// </summary>
    public GameObject GetLinkObjectToEnemy( Transform parent_trasform, int enemy_id )
    {
        GameObject target = GetEnemy( enemy_id );
        if( target == null )
        {
            return null;
        }

        Transform transform = target.transform;
        if( transform == null )
        {
            return null;
        }

        transform.parent        = parent_trasform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale    = Vector3.one;

        return target;
    }

    public void SetupPlayerAnim()
    {
        GameObject player = GetPlayer();
        if( player == null )
        {
            return;
        }

        AddAnimationComponentSetting( player, null );
    }

    public void SetupEnemyAnim( GameObject enemy )
    {
        if( enemy == null )
        {
            return;
        }

        AddAnimationComponentSetting( enemy, null );
    }

    public void SetupCustomCharacterAnim( GameObject custom_character )
    {
        if( custom_character == null )
        {
            return;
        }

        AddAnimationComponentSetting( custom_character, null );
    }

    /// <summary>
    /// Dispatches on the stored m_type.
    /// </summary>
    public void SetupAnim( Type type, GameObject target )
    {
        switch( m_type )
        {
            case Type.Player:
                {
                    SetupPlayerAnim();
                }
            break;

            case Type.Enemy:
                {
                    SetupEnemyAnim( target );
                }
            break;

            case Type.CustomCharacter:
                {
                    SetupCustomCharacterAnim( target );
                }
            break;
        }
    }

    public void SetObjectAssetType( Type type )
    {
        m_type = type;
    }

    public void DebugCollectSetupParam()
    {

    }
}
