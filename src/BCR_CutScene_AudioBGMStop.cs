/*
 * Cutscene action that, when its Trigger fires, asks the audio manager whether background music is
 * playing and, if it is, stops it with a fade of m_faedOut seconds, then logs the item name. End
 * does nothing, so the stop is not undone when the item ends.
 */
using UnityEngine;

using CinemaDirector;

using OBMEREX.Audio;

[CutsceneItemAttribute( "BCR CutScene Item/Audio", "BCR_AudioBGMStop" )]
public class BCR_CutScene_AudioBGMStop : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 値
	
	//--------------------------------------------------------------
	// フラグ情報

	// フェードアウトする秒数
	public float m_faedOut = 0f;
	
	//--------------------------------------------------------------
	// 参照

	//--------------------------------------------------------------
	// 取得するもの
	
	//--------------------------------------------------------------
	// 破棄するもの
	
	//--------------------------------------------------------------
	// メソッド

	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// The stop request is sent only while BGM is reported as playing.
		if ( this.IsPlayingMusic() == true )
		{
			this.StopMusic();
		}

		// Logs on every trigger, whether or not music was stopped.
		Debug.Log("Audio BGM Stop Trigger : " + this.name );
	}

	/**
	 * 終了
	 * @return なし
	 */
	public override void End()
	{

	}	

	/// <summary>
	/// 音の停止
	/// </summary>
	public void StopMusic()
	{
		OBMEREX_AudioManager.StopMusic( this.m_faedOut );
	}

	/// <summary>
	/// 音が再生中かどうか
	/// </summary>
	public bool IsPlayingMusic()
	{
		return OBMEREX_AudioManager.IsPlayingBGM();
	}
}
