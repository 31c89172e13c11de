/*
 * A cutscene action that starts a BGM track by ID at a set volume when it fires, unless the
 * current cutscene player is marked as skipped. The stop and query helpers forward to the shared
 * audio manager.
 */
using UnityEngine;
using System;
using OBMEREX;
using OBMEREX.Audio;
using CinemaDirector;  //追加	(Cutsceneを扱うとき)。

//カテゴリ項目名＝表示名＝ID
[CutsceneItem("BCR CutScene Item/Audio", "BCR_AudioBGM")]
public class BCR_CutScene_AudioBGM : CinemaGlobalAction {
	public float   m_fadeIn = 0f;
	public float   m_faedOut = 0f;

	//オーディオID.
	public string      m_audioId = string.Empty;

	[Range(0.0f, 1.0f)]
	public float       m_audioVolume = 1f;

	/// <summary>
	/// 再生.
	/// Cutscene : パレットにセットしたCutsceneItemがトリガーになって発火.
	/// </summary>
	public override void Trigger () {

		//カットシーンがスキップされなかった時.
		if (!OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager>.Instance.GetPlayCutScenePlayer().IsSkip ()) {
			PlayMusic ();
		}
	}
	/// <summary>
	/// 音を再生.
	/// </summary>
	public void PlayMusic () {
		// The third argument is passed as zero. A fade-in is applied afterwards on the returned
		// object, only when m_fadeIn is positive and playback returned an object.
		OBMEREX_AudioObject obj = OBMEREX_AudioManager.PlayMusic ( m_audioId, m_audioVolume, 0f );

		//再生できた場合だけ以下の処理をとおす.
		if ( m_fadeIn > 0f && obj != null ) {
			AudioObject player = obj.GetAudioObject ();
			if ( player != null ) {
				player.FadeIn ( m_fadeIn );
			}
		}
	}

	//音を止める.
	public void StopMusic () {
		OBMEREX_AudioManager.StopMusic(m_faedOut);
	}

	public void StopMusic ( float _faed ) {
		OBMEREX_AudioManager.StopMusic( _faed );
	}

	//音を再生しているか.
	public bool IsPlayingMusic () {
		return OBMEREX_AudioManager.IsPlayingBGM ();
	}

	/// <summary>
	/// 終了.
	/// Cutscene : カットシーン終了時.
	/// </summary>
	public override void End () {
	}
}
