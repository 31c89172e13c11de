using UnityEngine;

using CinemaDirector;
using OBMEREX.Audio;

/// <summary>
/// Timeline action that plays one sound effect, found by m_audioId, at a chosen position and
/// volume.
/// </summary>
[CutsceneItemAttribute("BCR CutScene Item/Audio", "BCR_AudioSE")]
public class BCR_CutScene_AudioSE : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 値
	// フェードインする秒数
	public float m_fadeIn = 0f;

	// フェードアウトする秒数
	public float m_faedOut = 0f;
	

	//--------------------------------------------------------------
	// フラグ情報
	
	
	//--------------------------------------------------------------
	// 参照

	// 場所
	[SerializeField]
	protected Transform	m_transform = null;
		
	//--------------------------------------------------------------
	// 取得するもの
	
	//--------------------------------------------------------------
	// 破棄するもの
	
	//--------------------------------------------------------------
	// 情報 : RangeLimit
	
	// SEID
	public string m_audioId = string.Empty;
	
	// 音量
	[Range(0.0f, 1.0f)]
	public float m_audioVolume = 1.0f;
	
	//--------------------------------------------------------------
	// メソッド
	
	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// スキップ中は再生しない
		if (OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager>.Instance.GetPlayCutScenePlayer().IsSkip() == false)
		{
			// The effect is played only when the current cutscene player is not skipping. A
			// skipped scene therefore never starts this sound, and nothing here plays it later.
			this.PlaySE();
		}
	}

	/**
	 * 終了
	 * @return なし
	 */
	public override void End()
	{

	}

	/// <summary>
	/// SEを再生
	/// </summary>
	public void PlaySE()
	{
		OBMEREX_AudioObject audioObject;
		// With no m_transform set, the sound is placed at the world origin. With a transform, it
		// uses that transform's position at the moment of the trigger and does not follow it
		// afterwards.
		if (this.m_transform == null)
		{
			audioObject = OBMEREX_AudioManager.Play( this.m_audioId, Vector3.zero, this.m_audioVolume );
		}
		else
		{
			audioObject = OBMEREX_AudioManager.Play( this.m_audioId, this.m_transform.position, this.m_audioVolume );
		}

		// フェードインする
		if (this.m_fadeIn > 0f && audioObject != null)
		{
			// The fade-in runs only when m_fadeIn is above 0 and the manager returned an object. A
			// zero or negative value leaves the sound at the volume given to Play.
			AudioObject audio = audioObject.GetAudioObject();
			if (audio != null)
			{
				audio.FadeIn(this.m_fadeIn);
			}
		}
	}

	/// <summary>
	/// SEを停止（音が減衰しながら停止）
	/// </summary>
	public void StopSE()
	{
		// Stops every sound that uses this id, fading over m_faedOut seconds.
		OBMEREX_AudioManager.Stop( this.m_audioId, this.m_faedOut );
	}


	/// <summary>
	/// SEを停止（音が減衰しながら停止）
	/// 指定時間
	/// </summary>
	public void StopSE(float _faed)
	{
		OBMEREX_AudioManager.Stop( this.m_audioId, _faed );
	}

	/// <summary>
	/// SEが再生中かどうか
	/// </summary>
	/// <remarks>管理クラス側が動作していないとfalseを返す</remarks>
	public bool isPlayingSE()
	{
		// Returns false while BCR_AudioManager has no instance, so the query does not reach
		// OBMEREX_AudioManager before it is running.
		if( BCR_AudioManager.Instance == null )
			return false;

		return OBMEREX_AudioManager.IsPlaying( this.m_audioId );
	}
}
