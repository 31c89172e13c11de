/*
 * Shows a character name label with fade animations. FadeIn positions the label, sets its text and
 * restarts the in clip. FadeOut plays the out clip, and Clear hides the label at once. Update
 * deactivates the object once fading out has finished, which also stops Update.
 */
using UnityEngine;

/// <summary>
/// キャラクタ名表示用UI
/// </summary>
public class BCR_TPS_UICharacterName : MonoBehaviour
{
#region パブリック関数
	/// <summary>
	/// フェードイン表示を開始する
	/// </summary>
	/// <param name="a_name">表示テキスト</param>
	/// <param name="a_offset">オフセット値</param>
	public void FadeIn( string a_name, Vector3 a_offset )
	{
		m_playing = true;

		gameObject.SetActive( true );
		m_transform.localPosition = a_offset;
		m_label.text = a_name;
		m_animation.Play( m_animName_in );
		// Rewind restarts the in clip even when it is already running.
		m_animation.Rewind( m_animName_in );
	}

	/// <summary>
	/// フェードアウト表示を開始する
	/// </summary>
	public void FadeOut()
	{
		// FadeOut and Clear have no effect unless a FadeIn is in progress.
		if (!m_playing)
		{
			return;
		}
		m_playing = false;

		m_animation.Play( m_animName_out );
	}

	/// <summary>
	/// 表示を即座に消す
	/// </summary>
	public void Clear()
	{
		if (!m_playing)
		{
			return;
		}
		m_playing = false;

		m_animation.Stop();
		gameObject.SetActive( false );
	}
#endregion

#region プライベート関数

#endregion

#region MonoBehaviourのメッセージ
	void Awake()
	{
		m_transform = GetComponent<Transform>();
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// After FadeOut the object stays visible until the out clip finishes.
		if (!m_playing
		&&  !m_animation.isPlaying)
		{
			gameObject.SetActive( false );
		}
	}
#endregion

#region インスペクタ設定用
	[SerializeField] private string m_animName_in = string.Empty;
	[SerializeField] private string m_animName_out = string.Empty;
	[SerializeField] private Animation m_animation;
	[SerializeField] private OBMEREX_UILabel m_label;
#endregion

#region メンバー変数
	private bool m_playing;
	private Transform m_transform;
#endregion
}
