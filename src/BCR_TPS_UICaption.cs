/*
 * Shows a character's voiced caption in a label. Play looks up the subtitle and voice id for a
 * caption id, shows the text, plays the voice and tells the audio system a caption is on. It sets
 * an end time of audio length plus ENDING_TIME. A new Play is rejected until the current caption
 * is within ENDING_TIME of its end. Update stops the caption at its end time and chains to the
 * voice entry's next id. PlayTextOnly shows text for a fixed duration without voice.
 */
using UnityEngine;

/// <summary>
/// キャラクタの画面左下位置に出す吹き出し用UI
/// </summary>
public class BCR_TPS_UICaption : MonoBehaviour
{
#region パブリック関数
	/// <summary>
	/// キャラＩＤを設定する
	/// </summary>
	/// <param name="a_id">キャラクタ設定ＩＤ</param>
	public void SetPlayableCharacterId( int a_id )
	{
		m_characterId = a_id;
	}

	/// <summary>
	/// 再生する文字のキャッシュを要求する
	/// </summary>
	public void RequestCharactersInTexture( string a_text )
	{
		Font font = m_label.trueTypeFont;
		if (font != null)
		{
			font.RequestCharactersInTexture( a_text, m_label.fontSize );
		}
	}

	/// <summary>
	/// 再生する
	/// </summary>
	public void Play( string a_id )
	{
		Play( a_id, false );
	}
	
	/// <summary>
	/// 再生する
	/// </summary>
	public void Play( string a_id, bool a_player )
	{
		// A 3-second voice started at time 10 ends at 14 and locks until 13. A Play before 13 is
		// ignored; a Play after it replaces the caption.
		float lockEndTime = m_endTime - ENDING_TIME;
		if (BCR_TPS_Time.GetTime() < lockEndTime)
		{ // ロック時間内
			// do nothing;
			return;
		}
		
		string text;
		string audioId;
		// If the lookup fails, nothing changes and the current caption keeps running.
		if( !GetCaptionTextAndAudioId( a_id, a_player, m_characterId, out text, out audioId ) ) return;
		// The voice entry is kept so Update can read its next id.
		m_voice = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetVoice( a_id );
		
		m_labelObject.SetActive( true );
		m_label.text = text;
		
		m_voiceObject = BCR_TPS_Audio.Instance.Play( audioId );
		
		// Adding the margin keeps the text on screen for ENDING_TIME after the voice ends.
		m_endTime = BCR_TPS_Time.GetTime()
					+ BCR_TPS_Audio.Instance.GetAudioLength( m_voiceObject ) + ENDING_TIME;
		// 他のボイスは止める
		BCR_TPS_Audio.Instance.OnCaption( true );
		m_playing = true;
	}

	/// <summary>
	/// ボイス無しで字幕だけ表示する
	/// </summary>
	/// <param name="a_text">表示テキスト</param>
	/// <param name="a_duration">表示時間（秒）</param>
	public void PlayTextOnly( string a_text, float a_duration )
	{
		m_labelObject.SetActive( true );
		m_label.text = a_text;
		
		// NOTE : ボイス無しなので時間を入れておく
		m_endTime = BCR_TPS_Time.GetTime() + a_duration;
		m_playing = true;
	}

	/// <summary>
	/// 再生を停止
	/// </summary>
	public void Stop()
	{
		if (m_voiceObject != null)
		{
			m_voiceObject.Stop( 0f );
		}
		
		// 他のボイスの制御を戻す
		BCR_TPS_Audio.Instance.OnCaption( false );

		m_voice   = null;
		m_playing = false;
		// Resetting the end time to zero lifts the Play lock.
		m_endTime = 0f;
	}

	/// <summary>
	/// 再生中か
	/// </summary>
	/// <returns>現在再生中かどうか true:再生中</returns>
	public bool IsPlaying()
	{
		return m_playing;
	}
	
	/// <summary>
	/// キャラに依存しないセリフパラメータを取得する
	/// </summary>
	/// <param name="a_id">セリフパラメータｉｄ</param>
	/// <param name="a_text">セリフテキスト</param>
	/// <param name="a_audioId">再生用オーディオＩｄ</param>
	/// <returns>true:成功</returns>
	public static bool GetCaptionTextAndAudioId( string a_id, bool a_player, int a_characterId, out string a_text, out string a_audioId )
	{
		a_text = string.Empty;
		a_audioId = string.Empty;
		
		BCR_List_Voice voice = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetVoice( a_id );
		if( voice == null ) return false;
		
		// With the player flag, character id 1 reads column 0, id 2 reads column 1, and so on;
		// without it, column 0 is used. An index past either array fails the lookup.
		int idx = (a_player ? a_characterId-1 : 0);
		if( idx >= voice.subtitle.Length || idx >= voice.voice.Length ) return false;
		
		a_text    = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.
											GetMessage( BCR_ParamMessageManager.Sheet.Subtitles, voice.subtitle[ idx ] );
		a_audioId = voice.voice[ idx ];
		
		return true;
	}	
#endregion

#region プライベート関数


#endregion

#region 定数
	/// <summary>
	/// 再生時の終了マージン（秒）
	/// </summary>
	private const float ENDING_TIME = 1f;
#endregion

#region MonoBehaviourのメッセージ
	void Awake()
	{
		m_labelObject = m_label.gameObject;
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_playing
		&& BCR_TPS_Time.GetTime() >= m_endTime)
		{
			// The next id is read before Stop clears m_voice, and the next caption is played
			// without the player flag.
			string next = m_voice != null ? m_voice.next : null;
			Stop();
			if (!string.IsNullOrEmpty( next ))
			{
				Play( next );
			}
		}
		
		// The label's visibility follows m_playing every frame.
		if (m_labelObject.activeSelf != m_playing)
		{
			m_labelObject.SetActive( m_playing );
		}
	}
#endregion

#region インスペクタ設定用
	[SerializeField] private UILabel m_label;
#endregion

#region アクセサ
#endregion

#region メンバー変数
	private int         m_characterId;
	private GameObject  m_labelObject;
	private bool        m_playing;
	private float       m_endTime;
	private BCR_List_Voice  m_voice;
	private OBMEREX_AudioObject m_voiceObject;
#endregion
}
