/*
 * Animates a scroll guide sprite, using a position tween for its guide motion and two scale tweens
 * for an expansion or a reduction. Calling PlayScaleExpansion or PlayScaleReduction with false
 * scales from unit scale to the target captured in Start. Update then waits until neither scale
 * tween is enabled, plays the same tween back to unit scale, and afterwards re-enables the
 * position tween and goes idle. The m_anim stage, shared by the play methods and Update, carries
 * this sequence between frames.
 */
using UnityEngine;

/// <summary>
/// スクロールビューガイド
/// </summary>
public class BCR_UIScrollGuide : MonoBehaviour
{
    /// <summary>
    /// Stage of the two-step scale sequence that Update advances; None leaves Update doing nothing.
    /// </summary>
    enum Anim
    {
        None,
        ScaleExpansion,
        ScaleExpansionReverse,
        ScaleReduction,
        ScaleReductionReverse,
    }
    [SerializeField] private UISprite m_sprite;
    [SerializeField] private TweenPosition m_tweenPosition;
    [SerializeField] private TweenScale m_scaleExpansion;
    [SerializeField] private TweenScale m_scaleReduction;

    /// <summary>
    /// Inspector 'to' values copied in Start, because the play methods later overwrite each tween's
    /// 'to'. Start must therefore run before any play call.
    /// </summary>
    private Vector3 m_scaleExpansionValue;
    private Vector3 m_scaleReductionValue;
    private Anim m_anim;

    /// <summary>
    /// May be absent, in which case SetDragScrollView does nothing.
    /// </summary>
    private UIDragScrollView m_dragScrollView;


    void Awake()
    {
        m_anim = Anim.None;
        m_dragScrollView = GetComponent<UIDragScrollView>();
	}
	
	void Start ()
    {
        // Start tolerates a missing tween, but the play methods and IsPlayAnimation need both
        // tweens assigned.
        if(m_scaleExpansion != null)
        {
            m_scaleExpansionValue = m_scaleExpansion.to;
        }
        if (m_scaleReduction != null)
        {
            m_scaleReductionValue = m_scaleReduction.to;
        }
	}
	
	void Update ()
    {
        /* アニメーション */
        switch (m_anim)
        {
            case Anim.None:
                break;
            // The forward step counts as finished once no scale tween is enabled, and the return
            // to unit scale is then chained.
            case Anim.ScaleExpansion:
                if (IsPlayAnimation() == false)
                {
                    PlayScaleExpansion(true);
                }
                break;
            // The return step is finished, so the guide motion restarts and the sequence goes
            // idle.
            case Anim.ScaleExpansionReverse:
                if (IsPlayAnimation() == false)
                {
                    PlayGuideAnim();
                    m_anim = Anim.None;
                }
                break;
            case Anim.ScaleReduction:
                if (IsPlayAnimation() == false)
                {
                    PlayScaleReduction(true);
                }
                break;
            case Anim.ScaleReductionReverse:
                if (IsPlayAnimation() == false)
                {
                    PlayGuideAnim();
                    m_anim = Anim.None;
                }
                break;
        }
	}

    public void SetDragScrollView(UIScrollView _scrollView)
    {
        if (m_dragScrollView != null)
        {
            m_dragScrollView.scrollView = _scrollView;
        }
    }

    public void SetAlpha(float _alpha)
    {
        m_sprite.alpha = _alpha;
    }

    public void SetActive(bool _active)
    {
        this.gameObject.SetActive(_active);
    }

    public void PlayGuideAnim()
    {
        m_tweenPosition.enabled = true;
    }

    public void StopGuideAnim()
    {
        m_tweenPosition.enabled = false;
    }

    /// <summary>
    /// Both directions play forward with swapped endpoints. For example, an inspector target of
    /// (1.2,1.2,1) gives 1→1.2 when false is passed and 1.2→1 when true is passed.
    /// </summary>
    public void PlayScaleExpansion(bool _reverse)
    {
        m_scaleExpansion.enabled = true;
        m_scaleExpansion.ResetToBeginning();
        if (_reverse == false)
        {
            m_scaleExpansion.from = new Vector3(1.0f, 1.0f, 1.0f);
            m_scaleExpansion.to = m_scaleExpansionValue;
            m_scaleExpansion.PlayForward();
            m_anim = Anim.ScaleExpansion;
        }
        else
        {
            m_scaleExpansion.from = m_scaleExpansionValue;
            m_scaleExpansion.to = new Vector3(1.0f, 1.0f, 1.0f);
            m_scaleExpansion.PlayForward();
            m_anim = Anim.ScaleExpansionReverse;
        }
    }

    public void PlayScaleReduction(bool _reverse)
    {
        m_scaleReduction.enabled = true;
        m_scaleReduction.ResetToBeginning();
        if (_reverse == false)
        {
            m_scaleReduction.from = new Vector3(1.0f, 1.0f, 1.0f);
            m_scaleReduction.to = m_scaleReductionValue;
            m_scaleReduction.PlayForward();
            m_anim = Anim.ScaleReduction;
        }
        else
        {
            m_scaleReduction.from = m_scaleReductionValue;
            m_scaleReduction.to = new Vector3(1.0f, 1.0f, 1.0f);
            m_scaleReduction.PlayForward();
            m_anim = Anim.ScaleReductionReverse;
        }
    }

    /// <summary>
    /// Update treats a disabled scale tween as finished, so this relies on a tween switching itself
    /// off at its end.
    /// </summary>
    public bool IsPlayAnimation()
    {
        return (m_scaleExpansion.enabled == true || m_scaleReduction.enabled == true);
    }
}
