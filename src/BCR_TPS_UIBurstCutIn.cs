/*
 * Plays a burst cut-in. LoadAsset starts texture loads for each character and caches label glyphs
 * ahead of time. Play fills the main character, burst name and either the support character or a
 * user name, restarts both cut-in animations and enables the component. While enabled, Update
 * plays the start and invoke audio once each at inspector-set times on the cut-in clip, and calls
 * Stop when both animations end; Stop disables the component, which IsPlaying reports. LoadAsset
 * must run before Play, because it creates the image list that Play searches and sets up the
 * character views.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_TPS_UIBurstCutIn : MonoBehaviour
{
#region パブリック関数
	/// <summary>
	/// アセットのロード（2人用）
	/// </summary>
	/// <param name="a_mainCharacterId">特技主キャラクタＩｄ</param>
	/// <param name="a_supportCharacterId">支援キャラクタＩｄ</param>
	/// <param name="a_mainBurstName">特技主の特技名</param>
	/// <param name="a_supportBurstName">支援キャラクタの特技名</param>
	public void LoadAsset( int a_mainCharacterId, int a_supportCharacterId, string a_mainBurstName, string a_supportBurstName )
	{
		// A new list drops images from any earlier load. LoadCharacterImage skips ids already in
		// the list, so passing the same id twice gives one entry.
		m_characterImageList = new List<CharacterImage>( 2 );
		LoadCharacterImage( a_mainCharacterId );
		LoadCharacterImage( a_supportCharacterId );

		// Glyphs are cached now so the text assigned later in Play is already in the font texture
		// when it is drawn.
		RequestCharactersInTexture( m_mainBurstNameLabel, a_mainBurstName );
		RequestCharactersInTexture( m_supportBurstNameLabel, a_supportBurstName );

		// Setup builds each view's after-image pool, and Play on a view reads that pool.
		m_mainCharacter.Setup();
		m_supportCharacter.Setup();
	}

	/// <summary>
	/// アセットのロード（4人用）
	/// </summary>
	/// <param name="a_characterId_0">キャラクタＩｄ</param>
	/// <param name="a_characterId_1">キャラクタＩｄ</param>
	/// <param name="a_characterId_2">キャラクタＩｄ</param>
	/// <param name="a_characterId_3">キャラクタＩｄ</param>
	/// <param name="a_burstName">特技名</param>
	/// <param name="a_userName">ユーザー名</param>
	public void LoadAsset( int a_characterId_0, int a_characterId_1, int a_characterId_2, int a_characterId_3,
							   							string a_burstName, string a_userName )
	{
		m_characterImageList = new List<CharacterImage>( 4 );
		LoadCharacterImage( a_characterId_0 );
		LoadCharacterImage( a_characterId_1 );
		LoadCharacterImage( a_characterId_2 );
		LoadCharacterImage( a_characterId_3 );

		RequestCharactersInTexture( m_mainBurstNameLabel, a_burstName );
		RequestCharactersInTexture( m_userNameLabel, a_userName );

		// Only the main view is set up here, which matches the single-character Play that hides
		// the support view.
		m_mainCharacter.Setup();
	}

	private void RequestCharactersInTexture( UILabel a_label, string a_text )
	{
		// Only dynamic fonts take a request. A label without a trueTypeFont is skipped.
		Font font = a_label.trueTypeFont;
		if (font != null)
		{
			font.RequestCharactersInTexture( a_text, a_label.fontSize );
		}
	}



	public void Play( int a_characterId, BCR_TPS_Actor.Parameter.Burst a_burst, string a_userName, Transform a_audioPlayTransform )
	{
		// Update also passes this id to PlayBurstInvoke at the invoke time, so in single-character
		// play it receives zero.
		m_supportCharacterId = 0;

		m_supportCharacter.gameObject.SetActive( false );
		m_supportBurstNameLabel.gameObject.SetActive( false );

		m_userNameLabel.gameObject.SetActive( true );
		m_userNameLabel.text = a_userName;

		_Play( a_characterId, a_burst, a_audioPlayTransform );
	}

	public void Play( int a_mainCharacterId,    BCR_TPS_Actor.Parameter.Burst a_mainBurst,
					  int a_supportCharacterId, BCR_TPS_Actor.Parameter.Burst a_supportBurst, Transform a_audioPlayTransform )
	{
		m_supportCharacterId = a_supportCharacterId;

		m_userNameLabel.gameObject.SetActive( false );

		m_supportCharacter.gameObject.SetActive( true );
		// When the id was never loaded, the support view is not played. When the load has not
		// finished, the texture is still null and the view plays with it.
		CharacterImage image = FindCharacterImage( a_supportCharacterId );
		if (image != null)
		{
			m_supportCharacter.Play( image.texture );
		}
		m_supportBurstNameLabel.gameObject.SetActive( true );
		m_supportBurstNameLabel.text = a_supportBurst.name;

		_Play( a_mainCharacterId, a_mainBurst, a_audioPlayTransform );
	}

	private void _Play( int a_characterId, BCR_TPS_Actor.Parameter.Burst a_burst, Transform a_audioPlayTransform )
	{
		// Enabling the component lets Update drive the audio and the end check until Stop disables
		// it again.
		enabled             = true;
		m_mainCharacterId   = a_characterId;

		CharacterImage image = FindCharacterImage( a_characterId );
		if (image != null)
		{
			m_mainCharacter.Play( image.texture );
		}
		m_mainBurstNameLabel.text = a_burst.name;

		m_cutInRenderer.SetActive( true );
		// Play followed by Rewind restarts the clip from time zero, even when it is already
		// running.
		m_cutInAnimation.Play();
		m_cutInAnimation.Rewind();

		m_cutInPanel.SetActive( true );
		m_cutInPanelAnimation.Play();
		m_cutInPanelAnimation.Rewind();

		// Clearing both flags lets each sound fire once per Play.
		m_burstStartAudioPlayed  = false;
		m_burstInvokeAudioPlayed = false;
		m_audioPlayTransform     = a_audioPlayTransform;
	}

	/// <summary>
	/// 再生を停止
	/// </summary>
	public void Stop()
	{
		m_cutInAnimation.Stop();
		m_cutInRenderer.SetActive( false );
		m_cutInPanelAnimation.Stop();
		m_cutInPanel.SetActive( false );

		enabled = false;
	}

	/// <summary>
	/// 再生中か
	/// </summary>
	/// <returns>true:再生中</returns>
	public bool IsPlaying()
	{
		return enabled;
	}
#endregion

#region プライベート関数
	/// <summary>
	/// The image is added to the list before its texture arrives, so lookups find it right away;
	/// its texture stays null until OnAssetLoadEnd runs. The asset name is the prefix plus the id,
	/// so id 12 requests "BCF_UI_Burst_cha_12".
	/// </summary>
	private void LoadCharacterImage( int a_characterId )
	{
		if (FindCharacterImage( a_characterId ) != null)
		{
			return;
		}

		CharacterImage image = new CharacterImage();
		image.characterId = a_characterId;
		OBMEREX_AssetManager.Instance.LoadAsset( CharacterAssetPrefix + a_characterId, typeof( Texture2D ),
											 new OBMEREX_AssetManager.AssetRequestCallback( image.OnAssetLoadEnd ) );
		m_characterImageList.Add( image );
	}

	/// <summary>
	/// Linear search that returns the first entry with the id, or null. It needs LoadAsset to have
	/// created the list.
	/// </summary>
	private CharacterImage FindCharacterImage( int a_characterId )
	{
		for (int i = 0; i < m_characterImageList.Count; i++)
		{
			if (m_characterImageList[ i ].characterId == a_characterId)
			{
				return m_characterImageList[ i ];
			}
		}
		return null;
	}

	private class CharacterImage
	{
		public int       characterId;
		public Texture2D texture;

		/// <summary>
		/// Keeps the asset as a Texture2D (null if it is another type), then unloads the request.
		/// </summary>
		public void OnAssetLoadEnd( OBMEREX_AssetRequest a_request )
		{
			texture = a_request.GetAsset() as Texture2D;
			a_request.UnloadRequest();
		}
	}
#endregion

#region MonoBehaviourのメッセージ
	void Awake()
	{
		// Caches the state of the default clip so Update can read its time. The Animation must
		// have a clip assigned.
		m_cutInAnimationState = m_cutInAnimation[ m_cutInAnimation.clip.name ];
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With the default timings of 0 and 1, the start sound plays on the first frame the clip
		// state is enabled and the invoke sounds play once its time reaches 1 second.
		if (m_cutInAnimationState.enabled)
		{
			float time = m_cutInAnimationState.time;
			if (!m_burstStartAudioPlayed && time >= m_burstStartAudioTiming)
			{
				m_burstStartAudioPlayed = true;
				BCR_TPS_Audio.Instance.PlayBurstStart( m_mainCharacterId, m_audioPlayTransform );
			}
			if (!m_burstInvokeAudioPlayed && time >= m_burstInvokeAudioTiming)
			{
				m_burstInvokeAudioPlayed = true;
				BCR_TPS_Audio.Instance.PlayBurstInvoke( m_mainCharacterId, m_audioPlayTransform );
				BCR_TPS_Audio.Instance.PlayBurstInvoke( m_supportCharacterId, m_audioPlayTransform );
			}
		}

		// When both animations are stopped, Stop disables the component, so Update stops running
		// until the next Play.
		if (!m_cutInAnimation.isPlaying && !m_cutInPanelAnimation.isPlaying)
		{
			Stop();
		}
	}
#endregion

#region 定数
	private const string CharacterAssetPrefix = "BCF_UI_Burst_cha_";
#endregion

#region インスペクタ設定用
	[SerializeField] private GameObject m_cutInRenderer;
	[SerializeField] private Animation  m_cutInAnimation;
	[SerializeField] private BCR_TPS_UIBurstCutInCharacter m_mainCharacter;
	[SerializeField] private BCR_TPS_UIBurstCutInCharacter m_supportCharacter;
	[SerializeField] private GameObject m_cutInPanel;
	[SerializeField] private Animation  m_cutInPanelAnimation;
	[SerializeField] private UILabel    m_mainBurstNameLabel;
	[SerializeField] private UILabel    m_supportBurstNameLabel;
	[SerializeField] private UILabel    m_userNameLabel;
	/// <summary>
	/// Both values are seconds on the cut-in clip and are compared with AnimationState.time.
	/// </summary>
	[SerializeField] private float      m_burstStartAudioTiming = 0f;
	[SerializeField] private float      m_burstInvokeAudioTiming = 1f;
#endregion

#region アクセサ
#endregion

#region メンバー変数
	private List<CharacterImage> m_characterImageList;
	private int m_mainCharacterId;
	private int m_supportCharacterId;
	private AnimationState m_cutInAnimationState;
	private bool m_burstStartAudioPlayed;
	private bool m_burstInvokeAudioPlayed;
	private Transform m_audioPlayTransform;
#endregion
}
