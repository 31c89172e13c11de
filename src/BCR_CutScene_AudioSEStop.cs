/*
 * Cutscene action whose Trigger stops the sound registered under m_audioId, fading over m_fadeOut
 * seconds. End is empty, so nothing restarts the sound.
 */
using UnityEngine;

using CinemaDirector;

using OBMEREX.Audio;

[CutsceneItemAttribute( "BCR CutScene Item/Audio", "BCR_AudioSEStop" )]
public class BCR_CutScene_AudioSEStop : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 値
	
	//--------------------------------------------------------------
	// フラグ情報

	// フェードアウトする秒数
	public float m_fadeOut = 0f;
	
	//--------------------------------------------------------------
	// 参照

	//--------------------------------------------------------------
	// 取得するもの
	
	//--------------------------------------------------------------
	// 破棄するもの
	
	//--------------------------------------------------------------
	// 情報 : RangeLimit
	
	// SEID
	public string m_audioId = string.Empty;
	
	//--------------------------------------------------------------
	// メソッド

	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// No playing check is made first, unlike the BGM stop item, and no skip check is made,
		// unlike the SE play item, so the stop request is sent on every trigger, including while
		// skipping.
		OBMEREX_AudioManager.Stop( this.m_audioId, this.m_fadeOut );
	}

	/**
	 * 終了
	 * @return なし
	 */
	public override void End()
	{

	}	
}
