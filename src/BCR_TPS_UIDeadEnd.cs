/*
 * Plays a left and a right game-over animation, each kept hidden until Left or Right activates and
 * plays it. OnDisable hides both. Start hides only a side whose played flag is still false,
 * because Left or Right may be called before Start runs.
 */
using UnityEngine;

/// <summary>
/// ゲームオーバー演出
/// </summary>
public class BCR_TPS_UIDeadEnd : MonoBehaviour
{
    //						====================

    [SerializeField]    private             BCR_TPS_Animation       m_animationL    = null;
    [SerializeField]    private             BCR_TPS_Animation       m_animationR    = null;

    /// <summary>
    /// Set by Left and Right and never cleared.
    /// </summary>
    private             bool                    m_playedL       = false;
    private             bool                    m_playedR       = false;


    //						====================

    /// <summary>
    /// 左の演出を再生
    /// </summary>
    public void Left()
    {
        m_playedL = true;
        m_animationL.gameObject.SetActive( true );
        m_animationL.Play();
    }

    /// <summary>
    /// 右の演出を再生
    /// </summary>
    public void Right()
    {
        m_playedR = true;
        m_animationR.gameObject.SetActive( true );
        m_animationR.Play();
    }
    
    //						====================

    /// <summary>
    /// 非表示のとき
    /// </summary>
    void OnDisable()
    {
        // The played flags stay set, so re-enabling does not show the animations again; only
        // another Left or Right call does.
        m_animationL.gameObject.SetActive( false );
        m_animationR.gameObject.SetActive( false );
    }

    /// <summary>
    /// スタート
    /// </summary>
	private void Start ()
    {
        if( !m_playedL ) m_animationL.gameObject.SetActive( false );
        if( !m_playedR ) m_animationR.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	private void Update ()
    {
	}
}
