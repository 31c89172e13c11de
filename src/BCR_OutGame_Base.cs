/*
 * Base controller for out-game scenes: a four-state progression (Init, SceneMoveIn, SceneMoveOut,
 * Idle) stepped from Update, where the subclass hook OnUpdate runs only while Idle. Awake
 * registers the instance with the scene manager through a coroutine, and Start hides the top,
 * center and bottom transforms unless the scene is BOOT or NONE. Outside callers start a
 * transition with BeginSceneMoveIn or BeginSceneMoveOut plus one of the Play*Animation methods,
 * which start TweenPosition tweens on the top, center and footer transforms. Update then polls
 * IsPlayAnimation until every tween has stopped and switches to Idle. The static s_isBoot is
 * shared by all instances for the life of the process.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Awake, Start and OnDestroy are virtual, so an override that skips the base call also skips
/// scene-manager registration and the start-up positioning.
/// </summary>
public abstract class BCR_OutGame_Base : MonoBehaviour
{
	/// <summary>
	/// アウトゲームシーンの進行ステート.
	/// </summary>
	private enum State
	{
		/// <summary>
		/// 1.初期化.
		/// </summary>
		Init,

		/// <summary>
		/// 2.シーン移動中.
		/// </summary>
		SceneMoveIn,
		
		/// <summary>
		/// 3.シーン移動後の待機.
		/// </summary>
		SceneMoveOut,
		
		/// <summary>
		/// 4.待機中.
		/// </summary>
		Idle,
	}

	/// <summary>
	/// シーン移動中のコールバック定義.
	/// </summary>
	/// <param name="_isMoveSceneIn">シーンに入るならtrue.</param>
	/// <param name="_isImmediatelyCharaMove">キャラを即座に移動させるならtrue.</param>
	public delegate void OnMoveScene(bool _isMoveSceneIn, bool _isImmediatelyCharaMove);

	/// <summary>
	/// シーンロード後のコールバック定義.
	/// </summary>
	public delegate void OnLevelWasLoaded();


	/// <summary>
	/// シーンの画面比率.
	/// </summary>
	public static readonly Vector2 SCREEN_SIZE = new Vector2(640.0f, 960.0f);

	/// <summary>
	/// シーンのフッター上位置.
	/// </summary>
	public static readonly float FOTTER_TOP_POSY = 55.0f;

	/// <summary>
	/// シーンのフッター下位置.
	/// </summary>
	public static readonly float FOTTER_BOTTOM_POSY = -65.0f;

	/// <summary>
	/// シーンのアニメーションの非表示位置.
	/// </summary>
	public static readonly float INIT_POSITION = 12000;

	/// <summary>
	/// 起動フラグ. リスタート防止.
	/// </summary>
	private static bool s_isBoot = false;

	/// <summary>
	/// シーンIDの取得.
	/// </summary>
	public BCR_SceneManager.SCENE_ID GetSceneId()
	{
		return m_sceneId;
	}

	/// <summary>
	/// 待機中かどうか.
	/// </summary>
	public bool IsIdleState()
	{
		// True after a move animation has finished, or right away for the first scene to boot;
		// Update uses it to decide whether OnUpdate runs.
		return (m_baseState == State.Idle);
	}

	/// <summary>
	/// ベースパネルの取得.
	/// </summary>
	public UIPanel MainPanel
	{
		get
		{
			return m_mainPanel;
		}
	}

	/// <summary>
	/// 上位置のアニメーションのトランスフォームを取得.
	/// </summary>
	public Transform AnimationTransformTop
	{
		get
		{
			return m_animationTransformTop;
		}
	}

	/// <summary>
	/// 下位置のアニメーションのトランスフォームを取得.
	/// </summary>
	public Transform AnimationTransformBottom
	{
		get
		{
			return m_animationTransformBottom;
		}
	}

#region Header
	[Header("Base")]

	/// <summary>
	/// シーンIDとユーザーシステムマネージャの最初のステータスを紐づけるデバッグ用. 
	/// </summary>
	[SerializeField]
	protected BCR_SceneManager.SCENE_ID m_sceneId;
	
	/// <summary>
	/// ウィンドウサイズ可変用アンカーオブジェクト.
	/// </summary>
	[SerializeField]
	protected UIAnchor m_anchor;
	
	/// <summary>
	/// ベースパネル.
	/// </summary>
	[SerializeField]
	protected UIPanel m_mainPanel;
	
	/// <summary>
	/// 上位置のアニメーションのトランスフォーム.
	/// </summary>
	[SerializeField]
	protected Transform m_animationTransformTop;
	
	/// <summary>
	/// 下位置のアニメーションのトランスフォーム.
	/// </summary>
	[SerializeField]
	protected Transform m_animationTransformBottom;

	/// <summary>
	/// 中央位置のアニメーションのトランスフォーム.
	/// </summary>
	[SerializeField]
	protected Transform m_animationTransformCenter;

	/// <summary>
	/// 画面下部の背景の制御スクリプト.
	/// </summary>
	[SerializeField]
	protected BCR_UISpecialButtonBackground m_specialButtonBG;

	/// <summary>
	/// モードタイトルのキー.
	/// </summary>
	[SerializeField]
	protected string m_modeTitleKey;

	#endregion

#region variables
	/// <summary>
	/// メインパネルのアニメーション.
	/// </summary>
	protected TweenPosition		m_mainAnim;

	/// <summary>
	/// フッターパネルのアニメーション.
	/// </summary>
	protected TweenPosition		m_fotterAnim;

	/// <summary>
	/// 中央位置のアニメーション.
	/// </summary>
	protected TweenPosition		m_centerAnim;

	/// <summary>
	/// メインパネルの付加サブパネルの格納先.
	/// </summary>
	protected UIPanel[] m_topPanels = null;

	/// <summary>
	/// ベースの進行ステート.
	/// </summary>
	private State	m_baseState = State.Init;
	#endregion

	/// <summary>
	/// シーン移動開始通知.
	/// </summary>
	public OnMoveScene onBeginSceneMove;

	/// <summary>
	/// シーンロード通知.
	/// </summary>
	public OnLevelWasLoaded onLevelWasLoaded;

	/// <summary>
	/// データ初期化取得.
	/// </summary>
	/// <returns>初期化済み: true, 初期化中: false.</returns>
	public abstract bool IsInitialized();

	/// <summary>
	/// メインパネルの無効化.
	/// </summary>
	public virtual void DeactivatePanel()
	{
		// The main panel is toggled through its enabled flag, while the sub panels under the top
		// transform are handled by SetEnableTopPanel, which switches their GameObjects.
		if (MainPanel != null)
		{
			MainPanel.enabled = false;
		}
		SetEnableTopPanel(false);
	}

	/// <summary>
	/// メインパネルの有効化.
	/// </summary>
	public virtual void ActivatePanel()
	{
		if (MainPanel != null)
		{
			MainPanel.enabled = true;
		}
		SetEnableTopPanel(true);
	}

	protected virtual void Awake()
	{
		// Runs before anything else so that BCR_MainSystem.Instance exists by Start, which calls
		// CreateBackground on the first boot.
		BCR_MainSystem.Setup();

		m_baseState = State.Init;
		_DebugLog("[" + m_sceneId.ToString() + "] BCF_OutGame_Base : Awake");

		// Registration is deferred to a coroutine because the scene manager instance may not exist
		// yet during Awake.
		StartCoroutine(SetSceneControllerCoroutine());
	}
	
	protected virtual void Start()
	{
		DisableDebugCamera();

		// BOOT and NONE scenes keep their authored layout; every other scene starts with top and
		// center at local x 12000 and the footer at y -12000, out of view until an In animation or
		// DefaultAnimPosition brings them back.
		if (m_sceneId != BCR_SceneManager.SCENE_ID.BOOT && 
		    m_sceneId != BCR_SceneManager.SCENE_ID.NONE)
		{
			if (m_animationTransformTop != null)
			{
				m_animationTransformTop.SetLocalPositionX(INIT_POSITION);
			}
			if (m_animationTransformCenter != null)
			{
				m_animationTransformCenter.SetLocalPositionX(INIT_POSITION);
			}
			if (m_animationTransformBottom != null)
			{
				m_animationTransformBottom.SetLocalPositionY(-INIT_POSITION);
			}
		}

		// s_isBoot is static, so only the first non-NONE scene to reach Start takes this branch:
		// it becomes Idle at once without an In animation and is shown at default positions. Later
		// scenes stay in Init until a BeginSceneMove call.
		if (GetSceneId() != BCR_SceneManager.SCENE_ID.NONE && s_isBoot == false)
		{
			m_baseState = State.Idle;		/* ゲーム起動時はインスタンス化したシーンからスキップする. */

			BCR_MainSystem.Instance.CreateBackground();
			
			// Undoes the off-screen placement applied just above.
			DefaultAnimPosition();
			_DebugOnBoot();

			s_isBoot = true;
		}

		_DebugLog("[" + m_sceneId.ToString() + "] BCF_OutGame_Base : Start");
	}

	private IEnumerator SetSceneControllerCoroutine()
	{
		// When the manager is missing, the coroutine waits a single frame and then registers this
		// controller as the current scene.
		if (BCR_SceneManager.Instance == null)
		{
			yield return null;
		}

		BCR_SceneManager.Instance.SetCurrentSceneController(this);
	}

	protected virtual void OnDestroy()
	{
		_DebugLog("OnDestroy" + m_sceneId);
	}

	private void Update()
	{
		// メインシーンの処理
		switch(m_baseState)
		{
		case State.SceneMoveIn:
			// シーン移動中.
			UpdateSceneMoveIn();
			break;
		case State.SceneMoveOut:
			// シーン移動後の待機.
			UpdateSceneMoveOut();
			break;
		case State.Idle:
			// 待機中.
			UpdateIdle();
			break;
		// Init lands here and does nothing, so a scene left in Init neither advances nor runs
		// OnUpdate.
		default:
			break;
		}

		// 待機中は更新.
		if( IsIdleState() == true )
		{
			// Checked after the switch, so in the same frame that a move finishes and the state
			// turns Idle, OnUpdate already runs.
			OnUpdate();
		}
	}

	/// <summary>
	/// Per-frame hook for subclasses, called from Update while the state is Idle.
	/// </summary>
	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// Hook called once per process, on the first-boot path in Start.
	/// </summary>
	protected virtual void _DebugOnBoot()
	{
	}
	
	/// <summary>
	/// モードタイトルの設定.
	/// </summary>
	public void SetModeTitle()
	{
		// Does nothing when there is no status bar or no key; otherwise the key is looked up in
		// the UI message sheet and the text is shown as the mode title.
		if( BCF_OutGame_StatusBar.Instance != null && 
			string.IsNullOrEmpty(m_modeTitleKey)==false )
		{
			// メッセージの取得.
			string message = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_modeTitleKey);
			
			// モードタイトルの設定.
			BCF_OutGame_StatusBar.Instance.SetModeTitle(message);
		}
	}
	
	/// <summary>
	/// シーン移動IN開始.
	/// </summary>
	public virtual void BeginSceneMoveIn()
	{
		//開始を伝える.
		m_baseState = State.SceneMoveIn;
	}
	
	/// <summary>
	/// シーン移動IN更新.
	/// </summary>
	protected virtual void UpdateSceneMoveIn()
	{
		// If no tween was ever started, all three references are null, IsPlayAnimation returns
		// false and the scene goes Idle on its first Update.
		if (IsPlayAnimation() == false)
		{
			EndSceneMoveIn();
		}
	}

	/// <summary>
	/// シーン移動IN終了.
	/// </summary>
	protected virtual void EndSceneMoveIn()
	{
		BeginIdle();
	}

	/// <summary>
	/// シーン移動OUT開始.
	/// </summary>
	public virtual void BeginSceneMoveOut(BCR_SceneManager.SCENE_ID _sceneId, BCR_SceneManager.SCENE_ANIM_TYPE _animType, BCR_SceneManager.OUTGAME_SCENE_CACHE _cache = BCR_SceneManager.OUTGAME_SCENE_CACHE.NONE)
	{
		//開始を伝える.
		m_baseState = State.SceneMoveOut;
		
		//シーンのロードを開始.
		BCR_SceneManager.Instance.LoadLevel(_sceneId, _animType, _cache);
	}
	
	/// <summary>
	/// シーン移動OUT更新.
	/// </summary>
	protected virtual void UpdateSceneMoveOut()
	{
		//エフェクトが消えてからアニメーションを停止する(デフォルトはすぐ消える)
		if( IsPlayingCloseSpecialButtonBG() == false )
		{
			//画面下部背景の無効化.
			SetActiveSpecialButtonBG(false);
		}

		// Both checks run every frame in SceneMoveOut; once the tweens stop, the state becomes
		// Idle and the background check above stops running.
		if( IsPlayAnimation() == false )
		{
			EndSceneMoveOut();
		}
	}

	/// <summary>
	/// シーン移動OUT終了.
	/// </summary>
	protected virtual void EndSceneMoveOut()
	{
		//シーン移動後の待機に移動.
		m_baseState = State.Idle;
	}

	/// <summary>
	/// 待機開始.
	/// </summary>
	protected void BeginIdle()
	{
		//待機開始.
		m_baseState = State.Idle;
	}

	/// <summary>
	/// 待機中の更新.
	/// </summary>
	private void UpdateIdle()
	{
	}

	/// <summary>
	/// 最後の更新処理.
	/// </summary>
	protected virtual void LateUpdate()
	{
	}

	/// <summary>
	/// フォーカスチェンジ.
	/// </summary>
	/// <param name="_focusStatus"> The focus status.</param>
	protected virtual void OnApplicationFocus(bool _focusStatus)
	{
	}

	/// <summary>
	/// 一時停止時.
	/// </summary>
	/// <param name="_pauseStatus"> The pause status.</param>
	protected virtual void OnApplicationPause(bool _pauseStatus)
	{
	}
	
	/// <summary>
	/// アプリケーションを抜ける直前.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
	}

	/// <summary>
	/// ログ出力.
	/// </summary>
	/// <param name="_log">ログ.</param>
	protected void _DebugLog(string _log)
	{
	}

	/// <summary>
	/// ステータスを文字列に格納して返す.
	/// </summary>
	/// <returns>シーンIDに割り当ててある. ステータス名を返す.</returns>
	public override string ToString()
	{
		// Returns only the scene ID's enum name, not the progression state.
		return m_sceneId.ToString();
	}

	/// <summary>
	/// メイン有効無効/フッター表示非表示.
	/// </summary>
	public void DefaultAnimPosition()
	{
		// Puts every animated part at rest: top, center and anchor at x 0 and the footer at y 55.
		// It then resets the bottom background and reactivates the top sub panels.
		if (m_animationTransformTop != null)
		{
			m_animationTransformTop.SetLocalPositionX(0);
		}

		if (m_animationTransformCenter != null)
		{
			m_animationTransformCenter.SetLocalPositionX(0);
		}

		if (m_animationTransformBottom != null)
		{
			m_animationTransformBottom.SetLocalPositionY(FOTTER_TOP_POSY);
		}

		if (m_anchor != null)
		{
			m_anchor.transform.SetLocalPositionX(0);
		}

		//画面下部背景の初期化.
		DefaultSepecialButtonBG();

		//サブパネルの有効化.
		SetEnableTopPanel(true);
	}

	/// <summary>
	/// OUTアニメーション（左スライドアウト）.
	/// </summary>
	public void PlayNormalAnimationOut()
	{
		_DebugLog("PlayNormalAnimationOut");

		// Each Play method first resets the anchor's local x to 0 before starting its slide.
		if (m_anchor != null)
		{
			m_anchor.transform.SetLocalPositionX(0);
		}

		// One configured duration is shared by the top, center and footer tweens, and all three
		// start in the same call, so they run side by side.
		float time = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		if (m_animationTransformTop != null)
		{ 
			m_animationTransformTop.SetLocalPositionX(0);
			// Snaps to x 0, then slides left to x -Screen.width with the current y and z kept; for
			// example, a width of 640 gives a target of (-640, y, z).
			m_mainAnim = TweenPosition.Begin(m_animationTransformTop.gameObject, time, new Vector3(-Screen.width, m_animationTransformTop.localPosition.y, m_animationTransformTop.localPosition.z));
		}

		if (m_animationTransformCenter != null)
		{ 
			m_animationTransformCenter.SetLocalPositionX(0);
			m_centerAnim = TweenPosition.Begin(m_animationTransformCenter.gameObject, time, new Vector3(-Screen.width, m_animationTransformCenter.localPosition.y, m_animationTransformCenter.localPosition.z));
		}

		// The footer tween runs from y 55 down to y -65 and starts the bottom background's close
		// effect.
		FotterMoveDown(time);

		//IN/OUTのエフェクを切り替える UIPanelの前に入れないと再生されない.
		if (onBeginSceneMove != null)
		{
			// false, false means moving out, with no immediate character move.
			onBeginSceneMove(false, false);
		}
	}

	/// <summary>
	/// INアニメーション（右スライドイン）.
	/// </summary>
	public void PlayNormalAnimationIn()
	{
		_DebugLog("PlayNormalAnimationIn");

		if (m_anchor != null)
		{
			m_anchor.transform.SetLocalPositionX(0);
		}

		float time = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		// The main panel and sub panels are switched on before the slide so the content is visible
		// as it enters; this line expects m_mainPanel to be assigned.
		m_mainPanel.enabled = true;
		SetEnableTopPanel(true);

		if (m_animationTransformTop != null)
		{ 
			// Starts off to the right at x Screen.width and tweens to 0, replacing the hidden
			// 12000 position set in Start.
			m_animationTransformTop.SetLocalPositionX(Screen.width);
			m_mainAnim = TweenPosition.Begin(m_animationTransformTop.gameObject, time, new Vector3(0, m_animationTransformTop.localPosition.y, m_animationTransformTop.localPosition.z));
		}

		if (m_animationTransformCenter != null)
		{ 
			m_animationTransformCenter.SetLocalPositionX(Screen.width);
			m_centerAnim = TweenPosition.Begin(m_animationTransformCenter.gameObject, time, new Vector3(0, m_animationTransformCenter.localPosition.y, m_animationTransformCenter.localPosition.z));
		}

		// The footer rises from y -65 to 55 while the bottom background plays its show effect.
		FotterMoveUp(time);

		//IN/OUTのエフェクを切り替える UIPanelの前に入れないと再生されない.
		if (onBeginSceneMove != null)
		{
			// true means moving in, with no immediate character move.
			onBeginSceneMove(true, false);
		}
	}

	/// <summary>
	/// BACKアニメーションOUT（右スライドアウト）.
	/// </summary>
	public void PlayBackAnimationOut()
	{
		_DebugLog("PlayBackAnimationOut");

		if (m_anchor != null)
		{
			m_anchor.transform.SetLocalPositionX(0);
		}

		float time = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		if (m_animationTransformTop != null)
		{
			m_animationTransformTop.SetLocalPositionX(0);
			// Mirror of PlayNormalAnimationOut: the slide goes right, to x Screen.width, instead
			// of left.
			m_mainAnim = TweenPosition.Begin(m_animationTransformTop.gameObject, time, new Vector3(Screen.width, m_animationTransformTop.localPosition.y, m_animationTransformTop.localPosition.z));
		}

		if (m_animationTransformCenter != null)
		{
			m_animationTransformCenter.SetLocalPositionX(0);
			m_centerAnim = TweenPosition.Begin(m_animationTransformCenter.gameObject, time, new Vector3(Screen.width, m_animationTransformCenter.localPosition.y, m_animationTransformCenter.localPosition.z));
		}

		FotterMoveDown(time);

		//IN/OUTのエフェクを切り替える UIPanelの前に入れないと再生されない.
		if (onBeginSceneMove != null)
		{
			onBeginSceneMove(false, false);
		}
	}

	/// <summary>
	/// BACKアニメーションIN（左スライドイン）.
	/// </summary>
	public void PlayBackAnimationIn()
	{
		_DebugLog("PlayBackAnimationIn");

		if (m_anchor != null)
		{
			m_anchor.transform.SetLocalPositionX(0);
		}

		float time = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		m_mainPanel.enabled = true;
		SetEnableTopPanel(true);

		if (m_animationTransformTop != null)
		{
			// Mirror of PlayNormalAnimationIn: enters from the left, starting at x -Screen.width.
			m_animationTransformTop.SetLocalPositionX(-Screen.width);
			m_mainAnim = TweenPosition.Begin(m_animationTransformTop.gameObject, time, new Vector3(0, m_animationTransformTop.localPosition.y, m_animationTransformTop.localPosition.z));
		}

		if (m_animationTransformCenter != null)
		{
			m_animationTransformCenter.SetLocalPositionX(-Screen.width);
			m_centerAnim = TweenPosition.Begin(m_animationTransformCenter.gameObject, time, new Vector3(0, m_animationTransformCenter.localPosition.y, m_animationTransformCenter.localPosition.z));
		}

		FotterMoveUp(time);
		
		//IN/OUTのエフェクを切り替える UIPanelの前に入れないと再生されない.
		if (onBeginSceneMove != null)
		{
			onBeginSceneMove(true, false);
		}
	}

	/// <summary>
	/// アニメーション再生中か.
	/// </summary>
	/// <returns>再生中ならtrue.</returns>
	public bool IsPlayAnimation()
	{
		// A tween counts as playing only while its component is enabled and its transform's object
		// is active in the hierarchy, and a tween that was never started counts as stopped. For
		// example, deactivating the top object mid-slide leaves only the footer and center tweens
		// holding the move state.
		bool isMainAnimeted   = m_mainAnim   != null ? (m_mainAnim.enabled   && m_animationTransformTop.gameObject.activeInHierarchy)    : false;
		bool isFotterAnimeted = m_fotterAnim != null ? (m_fotterAnim.enabled && m_animationTransformBottom.gameObject.activeInHierarchy) : false;
		bool isCenterAnimeted = m_centerAnim != null ? (m_centerAnim.enabled && m_animationTransformCenter.gameObject.activeInHierarchy) : false;

		return (isMainAnimeted || isFotterAnimeted || isCenterAnimeted);
	}

	/// <summary>
	/// フッター上昇.
	/// </summary>
	/// <param name="_duration">アニメーション時間[s].</param>
	private void FotterMoveUp(float _duration)
	{
		// With no bottom transform, both the footer tween and the background effect are skipped,
		// and m_fotterAnim keeps its previous value.
		if (m_animationTransformBottom == null)
		{
			return;
		}

		//画面下部背景の表示.
		PlaySpecialButtonBG();

		// Snaps to -65 first so the rise always covers -65 to 55, whatever the footer's current y.
		m_animationTransformBottom.SetLocalPositionY(FOTTER_BOTTOM_POSY);
		m_fotterAnim = TweenPosition.Begin(m_animationTransformBottom.gameObject, _duration, new Vector3(m_animationTransformBottom.localPosition.x, FOTTER_TOP_POSY, m_animationTransformBottom.localPosition.z));
	}

	/// <summary>
	/// フッター下降.
	/// </summary>
	/// <param name="_duration">アニメーション時間[s].</param>
	private void FotterMoveDown(float _duration)
	{
		if (m_animationTransformBottom == null)
		{
			return;
		}

		//画面下部背景の終了演出.
		PlayCloseSpecialButtonBG();

		// Snaps to 55 first so the descent always covers 55 to -65.
		m_animationTransformBottom.SetLocalPositionY(FOTTER_TOP_POSY);
		m_fotterAnim = TweenPosition.Begin(m_animationTransformBottom.gameObject, _duration, new Vector3(m_animationTransformBottom.localPosition.x, FOTTER_BOTTOM_POSY, m_animationTransformBottom.localPosition.z));
	}

	/// <summary>
	/// フッターの初期化.
	/// </summary>
	public void DefaultSepecialButtonBG()
	{
		if (m_specialButtonBG != null)
		{
			m_specialButtonBG.DefaultSepecialButtonBG();
		}
	}

	/// <summary>
	/// 画面下部の背景の有効化.
	/// </summary>
	/// <param name="_enabled">有効ならtrue.</param>
	public void SetActiveSpecialButtonBG(bool _enabled)
	{
		if (m_specialButtonBG != null)
		{
			m_specialButtonBG.SetActiveSpecialButtonBG(_enabled);
		}
	}
	
	/// <summary>
	/// 画面下部の背景の表示.
	/// </summary>
	public void PlaySpecialButtonBG()
	{
		if (m_specialButtonBG != null)
		{
			m_specialButtonBG.PlaySpecialButtonBG();
		}
	}
	
	/// <summary>
	/// 画面下部の背景の非表示.
	/// </summary>
	public void PlayCloseSpecialButtonBG()
	{
		if (m_specialButtonBG != null)
		{
			m_specialButtonBG.PlayCloseSpecialButtonBG();
		}
	}
	
	/// <summary>
	/// 画面下部の背景の非表示中か.
	/// </summary>
	/// <returns><c>true</c>,非表示中.<c>false</c>,それ以外.</returns>
	public bool IsPlayingCloseSpecialButtonBG()
	{
		if (m_specialButtonBG != null)
		{
			return (m_specialButtonBG.IsPlayingCloseSpecialButtonBG());
		}
		// With no background script, the close effect counts as finished, so UpdateSceneMoveOut
		// asks for deactivation on its first frame, and that call does nothing.
		return false;
	}

	/// <summary>
	/// メインパネルの付加サブパネルの有効化.
	/// </summary>
	/// <param name="enabled">有効化フラグ.</param>
	public void SetEnableTopPanel(bool enabled)
	{
		if (m_animationTransformTop != null)
		{
			// The panels are collected on the first call and cached; the cache is rebuilt only
			// while it is null or empty, so panels added later are missed. The default
			// GetComponentsInChildren skips inactive objects and includes the top transform's own
			// object.
			if (m_topPanels.IsNullOrEmpty() == true)
			{
				m_topPanels = m_animationTransformTop.GetComponentsInChildren<UIPanel>();
			}
			if (m_topPanels.IsNullOrEmpty() == false)
			{
				foreach (UIPanel t in m_topPanels)
				{
					if (t != null)
					{
						// Whole GameObjects are switched on and off, so a UIPanel found on the top
						// transform itself deactivates that transform along with its children.
						t.gameObject.SetActive(enabled);
					}
				}
			}
		}
	}

	/// <summary>
	/// デバックカメラの無効化.
	/// </summary>
	public void DisableDebugCamera()
	{
	}

	public void OnCache()
	{
		// Only the BATTLE scene is moved: top and center go to x Screen.width, off to the right,
		// and the footer goes to y -55, the negative of its resting y. Other scene IDs keep their
		// positions.
		if (m_sceneId == BCR_SceneManager.SCENE_ID.BATTLE)
		{
			if (m_animationTransformTop != null)
			{
				m_animationTransformTop.SetLocalPositionX(Screen.width);
			}
			if (m_animationTransformCenter != null)
			{
				m_animationTransformCenter.SetLocalPositionX(Screen.width);
			}
			if (m_animationTransformBottom != null)
			{
				m_animationTransformBottom.SetLocalPositionY(-FOTTER_TOP_POSY);
			}
		}
	}
}
