/*
 * Drives one button in the single-play list, which shows either a stage or a battle. Each Setup
 * overload looks up its parameter record, switches between the m_stage and m_battle groups, fills
 * the labels, requests the tinted image and then stores the callback. OnButtonBody and
 * OnButtonDetail send the same callback with an event telling which part was tapped, and GetID and
 * GetBattleInfo let the receiver tell entries apart.
 */
using UnityEngine;
using BCR.Network.Task;

/// <summary>
/// シングルプレイ選択ボタン.
/// </summary>
[RequireComponent( typeof( BCR_UIButton ) ) ]
[AddComponentMenu( "BCR/UI/Button/BCR_UIPanelSingle" ) ]
public class BCR_UIPanelSingleButton : MonoBehaviour
{

	/// <summary>
	/// ボタンイベント種別.
	/// </summary>
	public enum ButtonEvent
	{
		/// <summary>ボタンが押された.</summary>
		Body = 0,

		/// <summary>ディテールボタン.</summary>
		Detail,
	}

	/// <summary>
	/// ボタン選択時のデリゲート.
	/// </summary>
	public delegate void OnButtun( BCR_UIPanelSingleButton _button , ButtonEvent _event );
	public OnButtun onButton = null;			///< ボタン時の動き.

	[SerializeField]
	private GameObject m_stage;					///< ステージのGameObject.

	[SerializeField]
	private OBMEREX_UILabel m_stageTitleLabel;		///< ステージのタイトル.

	[SerializeField]
	private OBMEREX_UILabel m_stageSubTitleLabel;	///< ステージのサブタイトル.


	[SerializeField]
	private GameObject m_battle;				///< 戦闘のGameObject.

	[SerializeField]
	private OBMEREX_UILabel m_titleLabel;			///< 戦闘のタイトル.

	[SerializeField]
	private OBMEREX_UILabel m_subTitleLabel;		///< 戦闘のサブタイトル.

	[SerializeField]
	private BCR_UIIcon[] m_difficultyIcons;		///< 難易度アイコン.

	[SerializeField]
	private GameObject m_newIcon;				///< 最初の時だけ表示するのNEWアイコン.

	[SerializeField]
	private BCR_UIButton m_detailButton;		///< 詳細ボタン.

	[SerializeField]
	private BCR_UIAchivementIconGuage m_achivementGuage;	///< 戦果ゲージ.

	[SerializeField]
	private UISprite m_image;					///< 画像.
	
	BCR_UIButton m_button = null;				///< ボタンコンポーネント.

	/// <summary>
	/// Stays -1 until a Setup succeeds; afterwards it holds a stage ID or a battle ID, depending on
	/// which overload ran.
	/// </summary>
	int m_id = -1;								///< ステージ／戦闘のID.

	/// <summary> 戦闘情報.</summary>
	private BCR.Network.Task.Battle m_battleInfo = null;

	/// <summary>
	/// ステージまたは戦闘IDを返す.
	/// </summary>
	/// <returns>The ID.</returns>
	public int GetID()
	{
		return m_id;
	}

	/// <summary>
	/// 戦闘情報を返す.
	/// </summary>
	/// <returns>The battle info.</returns>
	public BCR.Network.Task.Battle GetBattleInfo()
	{
		return m_battleInfo;
	}
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Start()
	{
		// m_button is set in Start; SetCollider fetches it itself when called earlier.
		m_button = GetComponent< BCR_UIButton >();
	}

	/// <summary>
	/// 入力可能フラグ.
	/// </summary>
	public void SetCollider( bool _enabled )
	{
		if( m_button == null ) {
			m_button = GetComponent< BCR_UIButton >();
		}
		// Toggles input for the body button and the detail button together.
		m_button.collider.enabled = _enabled;
		m_detailButton.collider.enabled = _enabled;
	}


	/// <summary>
	/// ステージのセットアップ.
	/// </summary>
	public void Setup( int _stageID, OnButtun _onButton )
	{
		BCR_List_BattleStage stage = OBMEREX_SingletonMonoBehaviour< BCR_ParamManager >.Instance.GetStage( _stageID );
		// An unknown ID logs an error and returns before anything changes, so the button keeps its
		// previous contents and callback.
		if( stage == null ) {
			Debug.LogError( "single battle stage ID is not found." );
			return;
		}

		m_id = _stageID;

		// Stage entries carry no battle info, so GetBattleInfo returns null for them.
		m_battleInfo = null;

		m_stage.SetActive( true );
		m_battle.SetActive( false );

		m_stageTitleLabel.text = OBMEREX_SingletonMonoBehaviour< BCR_ParamMessageManager >.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, stage.name_key );
		m_stageSubTitleLabel.text = OBMEREX_SingletonMonoBehaviour< BCR_ParamMessageManager >.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, stage.no_key );

		BCR_UIRequestImage img = m_image.GetComponent< BCR_UIRequestImage >();
		// The image is requested only when m_image also has a BCR_UIRequestImage; the stage's
		// button_color tints it.
		if( img != null ) {
			Color _color = OBMEREX_ColorUtility.ToRGB( stage.button_color );
			img.Request( stage.atlas, stage.icon, _color, null );
		}
		
		onButton = _onButton;
	}

	/// <summary>
	/// 戦闘のセットアップ.
	/// </summary>
	public void Setup( Battle _battle, OnButtun _onButton )
	{
		// Unlike the stage overload, this one keeps _battle so the receiver can read it back
		// through GetBattleInfo.
		BCR_List_BattleSingle param = OBMEREX_SingletonMonoBehaviour< BCR_ParamManager >.Instance.GetSingleBattle( _battle.id );
		if( param == null ) {
			Debug.LogError( "single battle ID is not found." );
			return;
		}
		
		m_battleInfo = _battle;
		m_id = _battle.id;

		m_stage.SetActive( false );
		m_battle.SetActive( true );

		m_titleLabel.text = OBMEREX_SingletonMonoBehaviour< BCR_ParamMessageManager >.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, param.name_key );

		// The type is zero-padded to four digits, so type 3 reads the key BAT_SB_BattleTitle0003.
		string titleKey = "BAT_SB_BattleTitle" + param.type.ToString( "0000" );
		m_subTitleLabel.text = OBMEREX_SingletonMonoBehaviour< BCR_ParamMessageManager >.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, titleKey );

		// Shows the first difficult icons and hides the rest: difficult 2 with 5 icons lights
		// slots 0 and 1, and any value above the icon count lights all of them.
		for( int i = 0;i < m_difficultyIcons.Length;i ++ ) {
			if( i < param.difficult ) {
				m_difficultyIcons[i].gameObject.SetActive( true );
			}else{
				m_difficultyIcons[i].gameObject.SetActive( false );
			}
		}

		m_achivementGuage.Setup( param, _battle.star );
		m_newIcon.SetActive( _battle.state == 0 );			//	バトルのステータスは未確認の場合 0
		
		BCR_UIRequestImage img = m_image.GetComponent< BCR_UIRequestImage >();
		if( img != null ) {
			Color _color = OBMEREX_ColorUtility.ToRGB( param.button_color );
			img.Request( param.atlas, param.icon, _color, OnEnd );
		}
		
		onButton = _onButton;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	private void OnEnd()
	{
	}

	/// <summary>
	/// ボタンが押されたとき.
	/// </summary>
	public void OnButtonBody()
	{
		// Ignored until a Setup has stored a callback.
		if( onButton != null ) {
			onButton( this, ButtonEvent.Body );
		}
	}

	/// <summary>
	/// 詳細ボタンが押されたとき.
	/// </summary>
	public void OnButtonDetail()
	{
		if( onButton != null ) {
			onButton( this, ButtonEvent.Detail );
		}
	}
}
