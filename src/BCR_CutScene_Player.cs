/*
 * Wraps one CinemaDirector cutscene with screen fades, a skip flag and cleanup. FadePlay resets
 * the flags, fades in, starts a watcher coroutine and plays the cutscene. The coroutine waits
 * until the cutscene reaches its end window or is skipped, and until the fade is done; it then
 * fades out, waits again and runs CutExit. CutExit stops the cutscene and every iTween,
 * deactivates the parent object, removes recorded clips, restores the game camera and sets the
 * flag that IsFadePlayEnd reports.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent( typeof( CinemaDirector.Cutscene ) )]
[AddComponentMenu("BCR/CutScene/BCR_CutScene_Player")]
[ExecuteInEditMode]
public class BCR_CutScene_Player : MonoBehaviour {
	private const float       MIN_CUT_SPEED = 0f;
	/// <summary>
	/// Bounds for the inspector slider on m_cutSpeed; SetCutSpeed itself applies any value as
	/// given.
	/// </summary>
	private const float       MAX_CUT_SPEED = 4f;

	//========================================================
	//カットシーンオブジェクトの参照.
	public CinemaDirector.Cutscene        m_cutScene;
	//カットシーン、カメラ用のデータ.
	public BCR_CutScene_CameraManager     m_cameraManager;

	private bool    m_isFadePlayEnd = false;
	private bool    m_isSkip = false;

	//Camera / Still
	public BCR_CutScene_Data              m_bcrCutSceneData;

	//========================================================
	//Setting
	/// <summary>
	/// フェード開始時間.
	/// </summary>
	public float        m_startFadeTime = 1.0f;

	/// <summary>
	/// フェード終了時間.
	/// </summary>
	public float        m_endFadeTime = 1.0f;

	/// <summary>
	/// カットシーンの再生速度.
	/// </summary>
	[Range( MIN_CUT_SPEED, MAX_CUT_SPEED)]
	public float        m_cutSpeed = 1f;
	/// <summary>
	/// ResetCutSpeed copies this value into m_cutSpeed, and the new speed reaches the cutscene only
	/// on the next Play or ResumePlay.
	/// </summary>
	public float        m_resetCutSpeed = 1f;

	public enum FadeType {
		FADE_IN,    // フェードイン.
		FADE_OUT,   // フェードアウト.
	};
	//================================================
	//初期化.
	private void Awake () {
	}

	//スキップ状態
	public bool IsSkip () {
		return m_isSkip;
	}

	public void SetActive ( bool sw ) {
		// Activation always acts on this object's parent, so a player at the scene root is never
		// toggled.
		Transform patent_tr = this.gameObject.transform.parent;
		if ( patent_tr == null ) {
			return;
		}

		patent_tr.gameObject.SetActive ( sw );
	}
	//カメラの設定.
	public void SetupCamera () {
		if ( m_cameraManager == null ) {
			return ;
		}
		m_cameraManager.Setup ();
	}

	//カットシーンを再生.
	public void Play ( bool isEndPlayUpdateCoroutine = true ) {
		// Always applies m_cutSpeed and restarts the cutscene, with a Stop before Play.
		SetCutSpeed ( m_cutSpeed );
		_Play ( true );
	}

	//カットシーンを再再生.
	public void ResumePlay () {
		//一時停止の時はコルーチン止まってるので.
		if ( this.gameObject.activeSelf ) {
			StopCoroutine ( FadePlayCoroutine () );
		}

		SetCutSpeed ( m_cutSpeed );
		// Passing false skips the Stop, so playback continues from the paused running time; a new
		// watcher coroutine is then started.
		_Play ( false );

		StartCoroutine ( FadePlayCoroutine () );
	}

	//カットシーンをストップ.
	public void Stop () {
		CutExit ();
	}

	//スキップしとこ.
	public void Skip () {
		m_isSkip = true;
	}
	//================================================
	//Fadeをつけて再生.
	public void FadePlay () {
		CutStart ();
		SetFade ( FadeType.FADE_IN, m_startFadeTime );
		StartCoroutine ( FadePlayCoroutine () );
		Play ( false );
	}

	//Fadeをつけて再生Coroutine.
	private IEnumerator FadePlayCoroutine () {

		//全てのカットシーンが終わるまで待機.
		while ( IsEndCut ( m_endFadeTime ) == false ) {
			// The watcher checks once per physics step, so it makes no progress while timeScale is
			// zero.
			yield return new WaitForFixedUpdate ();
		}
		// m_endFadeTime is both the fade-out length and the lead time before Duration at which the
		// cutscene counts as ended, so the fade finishes as the cutscene does.
		SetFade ( FadeType.FADE_OUT, m_endFadeTime );

		//フェードアウト終了まで待機.
		while ( IsEndFade () == false ) {
			yield return new WaitForFixedUpdate ();
		}

		CutExit ();
	}

	private void CutStart () {
		m_isFadePlayEnd = false;
		m_isSkip = false;
		SetActive ( true );	//始まったらアクティブ.
	}

	private void ListClear () {
		if ( m_bcrCutSceneData != null ) {
			m_bcrCutSceneData.Clear ();
		}
	}
	private void CutExit () {
		m_isFadePlayEnd = true;
		if ( m_cutScene != null ) {
			m_cutScene.Stop();
		}

		// iTween.Stop without arguments halts every tween in the scene, not only this cutscene's
		// tweens.
		iTween.Stop(); //iTweenを使用したアニメーションも止める.

		SetActive ( false );//停止しているのでアクティブを落とす.

		// Recorded clips are removed from their Animation components before the list is cleared;
		// clearing first would drop them without removal.
		ListExit ();

		if ( BCR_TPS_Manager.Instance != null ) {
			//ゲームカメラをまた表示する.
			BCR_TPS_Manager.Instance.GetGameCamera().gameObject.SetActive( true );
			//ローカルエフェクト消す
			BCR_TPS_Manager.Instance.StopAllEffect();
		}
	}

	private void ListExit () {
		if ( m_bcrCutSceneData != null ) {
			m_bcrCutSceneData.Delete ();
		}
		ListClear ();
	}

	private void _Play ( bool restart ) {
		bool playFlag = true;

		if ( m_cutScene == null ) {
			return ;
		}

		SetActive ( true );

		if ( restart ) {
			m_cutScene.Stop();
		}
		// The cutscene plays only in Play mode; in the editor this method only activates it and
		// optionally stops it.
		bool			ret = Application.isPlaying;
		if ( ret == playFlag ) {
			m_cutScene.Play();
		}
		return ;
	}

	//カットシーンを一時停止.
	public void Pause () {
		if ( m_cutScene == null ) {
			return ;
		}
		m_cutScene.Pause();
	}


	//全てのカットシーンが終わったかどうか.
	public bool IsEndCut () {
		return _IsEndCut ( 0f );
	}
	public bool IsEndCut ( float getEndTime ) {
		return ( _IsEndCut ( getEndTime ) && IsEndFade () );
	}

	private bool _IsEndCut ( float getEndTime ) {
		if ( m_cutScene == null ) {
			return false;
		}

		//スキップ状態.
		if ( m_isSkip ) {
			return true;
		}

		//開始時間より手前でUpdateCutsceneを呼ぶとスキップでカットシーン終了する不都合が起きているため
		//開始時間よりも前の時間を渡されたらカットシーンが終了したと判定するように対策(仕様)
		//開始時間より後ろで終了ならOK
		//m_cutScene.Stop();	ではスキップ表示が消えないので別の方法で
		float		tim = m_cutScene.RunningTime + getEndTime;
		if (( tim >= m_cutScene.Duration ) ||
			( m_cutScene.RunningTime <= 0f ) // そうでなくても開始する前に終わった判定になる時があるのでこれが入っていないとおかしくなる.
			) {
			return true;
		}
		return false;
	}

	public bool IsFadePlayEnd () {
		return m_isFadePlayEnd;
	}


	public void SetCutSpeed ( float speed ) {
		if ( m_cutScene == null ) {
			return;
		}
		//再生速度を更新.
		m_cutScene.playbackSpeed = speed;
	}

	public void ResetCutSpeed () {
		if( m_cutScene == null ) {
			return ;
		}
		m_cutSpeed = m_resetCutSpeed;
	}

	// Fadeを開始する.
	public void SetFade ( FadeType fade_type, float time ) {
		// Without the main system no fade runs, and IsEndFade then reports true, so the fade waits
		// end at once.
		if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance == null) {
			return;	//curいつが無い場合.
		}
		//Fadeをつける処理.
		switch ( fade_type ) {
			case FadeType.FADE_IN:
				OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn ( time );

				break;
			case FadeType.FADE_OUT:
				OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut ( time );

				break;
		}
		return;
	}

	// フェードが終了したか.
	private bool IsEndFade () {
		if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance == null) {
			return true;	//curいつが無い場合.
		}
		//フェードが終了したかどうか
		return OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade ();
	}
}
