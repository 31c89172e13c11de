/*
 * Plays one named clip on a target's Animation component when the cutscene fires this event.
 * Initialize looks the component up once, first on the target and then in its children, and caches
 * it; Trigger repeats that lookup if nothing was cached.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// アニメーション再生.
///
/// ＠注意.
/// アニメーションはCinemaDirector側では前提として、複数使用する事を想定していない作りだった.
/// 一応、アニメーション名を入力する事で同一オブジェクトに複数アニメーション再生できる仕様となった。
/// </summary>
[CutsceneItemAttribute("BCR CutScene Item/Animation", "Animation")]
public class BCR_CutScene_Animation : CinemaGlobalEvent {
    [SerializeField]
    protected		GameObject	m_target;

    [SerializeField]
    protected		string		m_name;

	protected		Animation	m_animation;

    //========
	protected void Start () {
		Initialize ();
	}

	public override void Initialize () {
		if ( m_target == null ) {
			Debug.LogWarning ( name + " : target is null." );
			return ;
		}

		if ( string.IsNullOrEmpty ( m_name ) ) {
			Debug.LogWarning ( name + " : animation name is null or empty." );
			return ;
		}

		m_animation = m_target.GetComponent<Animation> ();
		if ( m_animation == null ) {
			m_animation = m_target.GetComponentInChildren<Animation> ();
		}
	}

	/// <summary>
	/// 再生.
	/// Cutscene : パレットにセットしたCutsceneItemがトリガーになって発火.
	/// </summary>
	public override void Trigger () {
		if ( m_animation == null ) {
			Initialize ();
		}

		// Still null after the retry means the target or name was missing or no Animation exists,
		// so nothing plays.
		if ( m_animation == null ) {
			Debug.LogWarning ( name + " is no animation." );
			return ;
		}

		//指定アニメーションを再生.
		m_animation.Play ( m_name );
	}
}
