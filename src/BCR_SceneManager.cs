/*
 * Runs every full scene change in the game and keeps track of which scene is current. LoadLevel
 * looks up a SceneParam in the table that Initialize builds, stores the animation and cache
 * choices, and starts the _Load coroutine. _Load disables input and plays the exit animation. It
 * then sorts out the background, cached scene controllers, the status bar and registered
 * callbacks, and loads the scene through __Load. After that it loads audio, waits for the new
 * scene's controller to be ready, plays the entry animation and re-enables input.
 * mp_CurrentSceneParam, m_CurrentSceneController and m_CacheSceneDict are shared by all of these
 * steps, and Initialize must run before any lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BCR_SceneManager : OBMEREX_SingletonMonoBehaviour<BCR_SceneManager> {
	/// <summary>
	/// Parent for scene controllers that are kept for reuse: _Load moves a cached controller under
	/// it, and __Load detaches it again when the controller is reused.
	/// </summary>
	public Transform m_CacheTransform;

	/// <summary>
	/// Seconds _Load waits after the new controller reports it is initialized and before it starts
	/// the entry move.
	/// </summary>
	public float m_SceneMoveWaitTime = 0.1f;

	//------------------------------------
	//character
	[SerializeField]
	private float m_CharacterMoveDelay = 0.1f;

	//------------------------------------
	//SceneParam
	public enum SCENE_ID {
		NONE		= -2,
		BOOT		= -1,
		TITLE       = 0,

		TOP			= 1000,
		ABDOWNLOAD	= 1001,
		CHARACTERCHANGE = 1002,
		ARMOUR		= 2000,
		LOADOUT		= 2003,
		MATCHING	= 3005,
		RESULT		= 3006,
		MARSHALING	= 3009,
		GACHA_STAGE	= 5004,
		OTHER		= 5018,

		INGAME_TPS  = 10000,
		INGAME_GVG  = 10001,
		TOP_TALK    = 10002,
		TOP_TUTORIAL= 10003,

		TOP2		= 20000,
		CUSTOMIZE	= 20001,
		BOOTMOCK	= 20002,
		GACHA		= 20003,
		BATTLE		= 20004,
		SHOP_LOADOUT = 20005,
		DEBUG_MULTI_BATTLE = 99999,
	}

	public enum NAVIGATION {
		NONE = 0,
		LOAD,
		DESTROY,
		DISABLE
	}

	public enum SCENE_ANIM_TYPE {
		NONE = 0,
		FADE,
		NORMAL_MOVE,
		BACK_MOVE,
	}

	public enum OUTGAME_SCENE_CACHE {
		NONE = -1,
		DESTROY = 0,
		CACHE,
	}

    /// <summary>
    /// One row of the scene table: the ID, the scene name passed to the loaders, what to do with
    /// the status bar, and whether to load from an asset bundle.
    /// </summary>
    private class SceneParam {
		public SCENE_ID		m_ID;
		public string       m_Name;
		public NAVIGATION	m_LoadNavigation;
		public bool			m_Assetbundle;

		public SceneParam(SCENE_ID id, string name, NAVIGATION loadNavi, bool assetbundle) {
			m_ID = id;
			m_Name = name;
			m_LoadNavigation = loadNavi;
			m_Assetbundle = assetbundle;
		}
	}

	private List<SceneParam>	m_SceneParams = null;
	private SceneParam mp_CurrentSceneParam = null;
	private SceneParam mp_PreSceneParam = null;

	private SCENE_ANIM_TYPE m_AnimType = SCENE_ANIM_TYPE.NONE;

	//------------------------------------
	// OutGameCache
	//------------------------------------
	private OUTGAME_SCENE_CACHE m_SceneCache;

	private BCR_OutGame_Base m_CurrentSceneController = null;

	/// <summary>
	/// When true, LoadLevel turns requests for TOP into TOP2, and SetTop2 points TOP_TALK and
	/// TOP_TUTORIAL at the "Top2" scene.
	/// </summary>
	private bool		m_Top2;
	bool				m_EndStatusBarScene;

	/// <summary>
	/// One-shot flag set by SkipInputProcess; the next _Load leaves input disabled and then clears
	/// it.
	/// </summary>
	private bool		m_SkipInputProcess;
	/// <summary>
	/// Captured by _Load before the load, so OnBeginMoveScene can tell CharacterSceneChange whether
	/// a character controller already existed.
	/// </summary>
	private bool		m_isCharacterController;

	private bool		m_isSceneChange = false;

	/// <summary>
	/// Cached scene controllers keyed by scene name (not ID), so IDs that share a name also share a
	/// cache slot.
	/// </summary>
	private Dictionary<string, BCR_OutGame_Base>
	 					m_CacheSceneDict = null;

	public delegate void CallbackLoadLevel(SCENE_ID scene_id);
	private CallbackLoadLevel m_CallbackLoadLevel;

	public void LoadScene_TITLE() {
		LoadLevel(SCENE_ID.TITLE, SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
	}

	public void LoadScene_INGAME_TPS() {
        LoadLevel(SCENE_ID.INGAME_TPS, SCENE_ANIM_TYPE.FADE, OUTGAME_SCENE_CACHE.DESTROY);
	}

	public void LoadScene_INGAME_GvG() {
		LoadLevel(SCENE_ID.INGAME_GVG, SCENE_ANIM_TYPE.FADE, OUTGAME_SCENE_CACHE.DESTROY);
	}

	/// <summary>
	/// TOP is redirected to TOP2 before the lookup. The animation and cache settings are written to
	/// fields even when the ID has no table entry; _Load copies them once it starts. Starting the
	/// coroutine by name lets StopSceneLoad stop it.
	/// </summary>
	public void LoadLevel(SCENE_ID scene_id, SCENE_ANIM_TYPE animType = SCENE_ANIM_TYPE.FADE, OUTGAME_SCENE_CACHE sceneCache = OUTGAME_SCENE_CACHE.DESTROY) {
		if(scene_id == SCENE_ID.TOP && m_Top2) {
			scene_id = SCENE_ID.TOP2;
		}

		SceneParam param = GetSceneParam(scene_id);


		m_AnimType = animType;
		m_SceneCache = sceneCache;
		if(param == null)
		{
			Debug.Log("SceneParam null . scene_id = " + scene_id);
			return;
		}
		StartCoroutine("_Load", param);
	}

	public void LoadLevelAdditive(SCENE_ID scene_id, System.Action callback = null)
	{
		SceneParam param = GetSceneParam(scene_id);
		// The coroutine runs up to its first yield right away, but the scene is not there yet when
		// CHARACTERCHANGE is made current on the next lines.
		StartCoroutine(Coroutine_LoadLevelAdditive(param.m_Name, param.m_Assetbundle, callback));

		if (scene_id == SCENE_ID.CHARACTERCHANGE)
		{
			SetForceCurrentSceneId(scene_id);
		}
	}

	public void LoadLevelAdditive(string scene_name, bool assetbundle, System.Action callback = null)
	{
		StartCoroutine(Coroutine_LoadLevelAdditive(scene_name, assetbundle, callback));
	}

	private IEnumerator Coroutine_LoadLevelAdditive(string scene_name, bool assetbundle, System.Action callback)
	{
		// The asset bundle path is only taken when the asset manager reports ready; otherwise the
		// scene is loaded by name as a built-in scene.
		if(assetbundle && OBMEREX_AssetManager.Instance.IsReady()) {
			OBMEREX_SceneRequest request = OBMEREX_AssetManager.Instance.LoadSceneAdditive(scene_name);
			while (!request.IsDone()) {
				yield return null;
			}
		} else {
			// The non-asset-bundle path waits for the additive load so that callback runs
			// after that scene exists.
			yield return Application.LoadLevelAdditiveAsync(scene_name);
		}

		if(callback != null)
		{
			callback();
		}
	}

	public SCENE_ID GetPreSceneId() {

		return mp_PreSceneParam == null ?
			SCENE_ID.NONE :
			mp_PreSceneParam.m_ID;
	}

	public SCENE_ID GetCurrentSceneId() {

		return mp_CurrentSceneParam == null ? 
			SCENE_ID.NONE :
			mp_CurrentSceneParam.m_ID;
	}

	/// <summary>
	/// Updates only the bookkeeping: the current scene becomes the previous one and no scene is
	/// loaded. An ID that is not in the table makes the current param null, so GetCurrentSceneId
	/// then returns NONE.
	/// </summary>
	public void SetForceCurrentSceneId(SCENE_ID scene_id) {
		SceneParam param = GetSceneParam(scene_id);

		mp_PreSceneParam = mp_CurrentSceneParam;
		mp_CurrentSceneParam = param;


	}

	public bool IsCurrentSceneInGame() {
		SCENE_ID sceneId = GetCurrentSceneId();

		return sceneId == SCENE_ID.INGAME_TPS || sceneId == SCENE_ID.INGAME_GVG;
	}

	private string GetSceneName(SCENE_ID sceneId) {
		// Returns an empty string for an ID with no table entry. The cache code and the wait loop
		// in _Load both depend on that.
		SceneParam param = m_SceneParams.Find(c => c.m_ID == sceneId);
		return param != null ? param.m_Name : string.Empty;
	}

	/// <summary>
	/// While a current param exists, a controller is accepted only if its scene ID matches it.
	/// _Load switches the current param before loading, so the arriving scene's controller is the
	/// one accepted.
	/// </summary>
	public void SetCurrentSceneController(BCR_OutGame_Base _controller) {
		if (mp_CurrentSceneParam != null) {
			if (mp_CurrentSceneParam.m_ID == _controller.GetSceneId()) {
				m_CurrentSceneController = _controller;
			}
		} else {
			// 新規読み込み.
			m_CurrentSceneController = _controller;
		}
	}

	public void DestroySceneCache(SCENE_ID sceneID) {
		SceneParam param = m_SceneParams.Find(c => c.m_ID == sceneID);
		if (param == null) {
			return;
		}
		BCR_OutGame_Base controller = null;
		// The cache is keyed by name, so destroying the cache for TOP_TALK also removes a cached
		// "Top" controller.
		if (m_CacheSceneDict.TryGetValue(param.m_Name, out controller)) {
			m_CacheSceneDict.Remove(param.m_Name);
			Destroy(controller.gameObject);
			controller = null;
		}
	}

	public void DestroySceneCacheAll() {
		// Destroys each cached controller's GameObject before emptying the dictionary, so nothing
		// is left parented under m_CacheTransform.
		foreach (var item in m_CacheSceneDict) {
			Destroy(item.Value.gameObject);
		}
		m_CacheSceneDict.Clear();
	}

	public void RegistCallbackLoadLevel(CallbackLoadLevel func) {
		m_CallbackLoadLevel += func;
	}

	public void UnRegistCallbackLoadLevel(CallbackLoadLevel func) {
		m_CallbackLoadLevel -= func;
	}

	public void StopSceneLoad() {
		StopCoroutine("_Load");
	}

	public float GetCharacterMoveDelay() {
		return m_CharacterMoveDelay;
	}

	public void SetTop2(bool flag) {
		m_Top2 = flag;

		// Renames the table entries for TOP_TALK and TOP_TUTORIAL so they load the same scene as
		// TOP or TOP2; TOP and TOP2 keep their own names.
		string name = m_Top2 ? "Top2" : "Top";
	
		m_SceneParams.Find(c => c.m_ID == SCENE_ID.TOP_TALK).m_Name = name;
		m_SceneParams.Find(c => c.m_ID == SCENE_ID.TOP_TUTORIAL).m_Name = name;	
	}

	public bool IsTop2() {
		return m_Top2;
	}

	public void SkipInputProcess() {
		m_SkipInputProcess = true;
	}

	public bool IsSceneChange() {
		return m_isSceneChange;
	}

	/**
	 *	@brief	初期化.
	 */
	protected override void Initialize() {

		// Boot, Title and ABDownload load as built-in scenes; every other entry loads from an
		// asset bundle when the asset manager is ready. NAVIGATION.LOAD shows the status bar,
		// DISABLE loads it hidden, DESTROY removes it along with the character controller, and
		// NONE leaves it alone. TOP, TOP_TALK and TOP_TUTORIAL all start on the "Top" scene.
		// BOOTMOCK and NONE have no entry, so LoadLevel logs and ignores them.
		m_CacheSceneDict = new Dictionary<string, BCR_OutGame_Base>();
		m_SceneParams = new List<SceneParam>();
		m_SceneParams.Add(new SceneParam(SCENE_ID.BOOT, "Boot", NAVIGATION.NONE, false));
		m_SceneParams.Add(new SceneParam(SCENE_ID.TITLE, "Title", NAVIGATION.DESTROY, false));
		m_SceneParams.Add(new SceneParam(SCENE_ID.TOP, "Top", NAVIGATION.LOAD, true));
		m_SceneParams.Add(new SceneParam(SCENE_ID.TOP_TALK, "Top", NAVIGATION.LOAD, true));
		m_SceneParams.Add(new SceneParam(SCENE_ID.TOP_TUTORIAL, "Top", NAVIGATION.LOAD, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.ABDOWNLOAD, "ABDownload", NAVIGATION.NONE, false));

				m_SceneParams.Add(new SceneParam(SCENE_ID.CHARACTERCHANGE, "CharacterChange", NAVIGATION.LOAD, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.ARMOUR, "Armour", NAVIGATION.LOAD, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.LOADOUT, "Loadout", NAVIGATION.LOAD, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.RESULT, "Result2", NAVIGATION.DISABLE, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.MARSHALING, "Marshaling", NAVIGATION.LOAD, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.MATCHING, "Matching", NAVIGATION.DESTROY, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.OTHER, "Other", NAVIGATION.LOAD, true));

				m_SceneParams.Add(new SceneParam(SCENE_ID.INGAME_TPS, "TPS", NAVIGATION.DESTROY, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.INGAME_GVG, "GvG", NAVIGATION.DESTROY, true));
				m_SceneParams.Add(new SceneParam(SCENE_ID.GACHA_STAGE, "GachaStage", NAVIGATION.NONE, true));

        m_SceneParams.Add(new SceneParam(SCENE_ID.TOP2, "Top2", NAVIGATION.LOAD, true));
        m_SceneParams.Add(new SceneParam(SCENE_ID.CUSTOMIZE, "Customize", NAVIGATION.LOAD, true));
        m_SceneParams.Add(new SceneParam(SCENE_ID.GACHA, "Gacha", NAVIGATION.LOAD, true));
        m_SceneParams.Add(new SceneParam(SCENE_ID.BATTLE, "Battle", NAVIGATION.LOAD, true));
        m_SceneParams.Add(new SceneParam(SCENE_ID.SHOP_LOADOUT, "LoadoutShop", NAVIGATION.LOAD, true));
        m_SceneParams.Add(new SceneParam(SCENE_ID.DEBUG_MULTI_BATTLE, "TestMultiBattle", NAVIGATION.DESTROY, true));
    }

	private SceneParam GetSceneParam(SCENE_ID scene_id) {
		return m_SceneParams.Find(c => c.m_ID == scene_id);
	}


	/**
	 *	@brief	メニューのスライドのロック条件.
	 */
	private void MenuSlideLock() {
		// Only the top variants and CHARACTERCHANGE lock the menu slide. This does nothing if no
		// status bar exists.
		if(BCF_OutGame_StatusBar.IsExist()) {
			if(mp_CurrentSceneParam.m_ID == SCENE_ID.TOP
					|| mp_CurrentSceneParam.m_ID == SCENE_ID.TOP_TALK
					|| mp_CurrentSceneParam.m_ID == SCENE_ID.TOP_TUTORIAL
					|| mp_CurrentSceneParam.m_ID == SCENE_ID.TOP2
					|| mp_CurrentSceneParam.m_ID == SCENE_ID.CHARACTERCHANGE
					) {
				BCF_OutGame_StatusBar.Instance.MenuSlideLock();
			} else {
				BCF_OutGame_StatusBar.Instance.MenuSlideUnLock();
			}
		}
	}

	/**
	 *	@brief	シーンロード.
	 */
	private IEnumerator _Load(SceneParam _param) {

		// Input stays off for the whole change; it is turned back on only at the end, unless
		// SkipInputProcess was called.
		BCR_MainSystem.Instance.InputEnable(false);

		// Copied into locals because a LoadLevel call during this coroutine would overwrite the
		// fields.
		SCENE_ANIM_TYPE anim_type = m_AnimType;
		OUTGAME_SCENE_CACHE scene_cache = m_SceneCache;

		m_isSceneChange = true;
		
		mp_PreSceneParam = mp_CurrentSceneParam;
		bool load_indicator = false;
		// The loading indicator is shown for RESULT, and for TOP or TOP2 only when coming from
		// TITLE.
		if(_param.m_ID == SCENE_ID.RESULT) {
			load_indicator = true;
		} else if(_param.m_ID == SCENE_ID.TOP || _param.m_ID == SCENE_ID.TOP2) {
			// タイトルから帰ってきた時だけインジケーター表示.
			if( mp_PreSceneParam != null &&
				mp_PreSceneParam.m_ID == SCENE_ID.TITLE ) {
				load_indicator = true;
			}

		}
		// Paramを切り替え.
		mp_CurrentSceneParam = _param;

		// Taken before the DESTROY navigation branch below can destroy the character controller.
		m_isCharacterController = (BCR_OutGameManager.Instance.GetCharacterController() != null);


		//退場アニメーション
		if(anim_type == SCENE_ANIM_TYPE.FADE) {
			BCR_MainSystem.Instance.FadeOut();

		} else if(anim_type == SCENE_ANIM_TYPE.NORMAL_MOVE) {
			if(m_CurrentSceneController != null) {
				m_CurrentSceneController.PlayNormalAnimationOut();
			}

		} else if(anim_type == SCENE_ANIM_TYPE.BACK_MOVE) {
			if(m_CurrentSceneController != null) {
				m_CurrentSceneController.PlayBackAnimationOut();
			}
		}

		//退場フェードの終了を待つ
		if(anim_type == SCENE_ANIM_TYPE.FADE) {
			while(!BCR_MainSystem.Instance.IsEndFade()) {
				yield return null;
			}
		} else if(anim_type == SCENE_ANIM_TYPE.BACK_MOVE || anim_type == SCENE_ANIM_TYPE.NORMAL_MOVE) {
			// The move animations are waited on only while a controller exists; with no controller
			// there is nothing to wait for.
			while(m_CurrentSceneController != null && m_CurrentSceneController.IsPlayAnimation()) {
				yield return null;
			}
		}

		if(load_indicator) {
			BCR_Indicator.Instance.SetLoading(true);
		}

		//--------------------------------------------------
		//Scene情報を覚えておく.
		//--------------------------------------------------

		//元の背景を削除するかどうか.
		if(mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.DESTROY) {
			//引継ぎを行う
			if(GetCurrentSceneId() == SCENE_ID.TITLE) {
				// The param has already been switched, so this is the new scene: Title creates a
				// background, and Title and Matching keep theirs. Ingame and debug scenes destroy
				// it; every non-DESTROY scene ensures one exists.
				BCR_MainSystem.Instance.CreateBackground();
			}

			if(mp_CurrentSceneParam.m_ID != SCENE_ID.TITLE && mp_CurrentSceneParam.m_ID != SCENE_ID.MATCHING) {
				BCR_MainSystem.Instance.DestroyBackground();
			}
		} else {
			BCR_MainSystem.Instance.CreateBackground();
		}

		//--------------------------------------------------
		//Sceneキャッシュの破棄
		//--------------------------------------------------
		if(mp_CurrentSceneParam.m_ID == SCENE_ID.TOP
				|| mp_CurrentSceneParam.m_ID == SCENE_ID.TOP2
				|| mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_TPS
				|| mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_GVG) {
			// Runs before the outgoing controller is cached, so a CACHE request on the way to TOP,
			// TOP2 or an ingame scene still adds that controller afterwards.
			DestroySceneCacheAll();
		}

		//--------------------------------------------------
		//PreSceneControllerをCache or Destroy.
		//--------------------------------------------------
		if(scene_cache == OUTGAME_SCENE_CACHE.CACHE && m_CurrentSceneController != null) {
			//ノードは外しておく
			m_CurrentSceneController.transform.parent = m_CacheTransform;

			//キャッシュ登録
			string name = GetSceneName(m_CurrentSceneController.GetSceneId());
			if (!string.IsNullOrEmpty(name)) {
				// Dictionary.Add throws if this name is already cached. A controller whose ID has
				// no table name is moved under m_CacheTransform but not registered.
				m_CacheSceneDict.Add(name, m_CurrentSceneController);
			}

			//Cache時コールバック.
			m_CurrentSceneController.OnCache();
		}

		//この読み込み先のシーンは、キャラクター処理挟まないから一緒に破棄.
		if(mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_TPS
				|| mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_GVG	
				|| mp_CurrentSceneParam.m_ID == SCENE_ID.TITLE
				) {
			// Scenes that skip the character step also drop the out-game pool and its assets here,
			// before the scene is loaded.
			BCR_OutGameManager.Instance.DestroyPool();
			BCR_OutGameManager.Instance.UnloadAssets();
		}

		//================================================== 
		//DestroyNavigation.
		//================================================== 
		if(mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.NONE) {

		} else if(mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.LOAD || mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.DISABLE) {

			m_EndStatusBarScene = false;
			// The delegate reads mp_CurrentSceneParam when it runs, not when it is created, so a
			// later scene change changes what it does.
			BCF_OutGame_StatusBar.LoadLevel(delegate {
				if(mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.LOAD) {
					BCF_OutGame_StatusBar.Enable();
				} else {
					// バトルバトルステータスバーを隠す.
					BCF_OutGame_StatusBar.Disable();
				}
				m_EndStatusBarScene = true;

				// ステータスバーがノードもらってから呼ばないといけない.
				MenuSlideLock();
			});
			//ステータスバーの読み込みを1フレーム待つ.
			if(!m_EndStatusBarScene) {
				// Waits exactly one frame. If the status bar is still not loaded, _Load goes on
				// and the delegate runs later.
				yield return null;
			}
		} else if(mp_CurrentSceneParam.m_LoadNavigation == NAVIGATION.DESTROY) {
			//マストで破棄
			BCF_OutGame_StatusBar.Destroy();
			//マストで破棄
			BCR_OutGame_CharacterController controller 
				= BCR_OutGameManager.Instance.GetCharacterController();
			if(controller != null) controller.Destroy();
		}

		//--------------------------------------------------
		//ロード前コールバック.
		//--------------------------------------------------
		if(m_CallbackLoadLevel != null) {
			// Listeners get the target ID after the TOP to TOP2 redirect, before the scene itself
			// starts loading.
			m_CallbackLoadLevel(_param.m_ID);
		}
		
		// After this, m_CurrentSceneController is the reused cached controller or null. It stays
		// null until SetCurrentSceneController is given the new scene's controller.
		yield return StartCoroutine(__Load(_param.m_Name));


		if(m_CurrentSceneController != null) {
			// Only a controller known at this point, in practice a reused cached one, gets the
			// hook that moves characters on entry.
			m_CurrentSceneController.onBeginSceneMove = OnBeginMoveScene;
		}
		BCR_OutGameManager.Instance.ThreeDMenuSceneChange(mp_CurrentSceneParam.m_ID);
		BCR_OutGameManager.Instance.SetOutGameAmbientLight();

		// クリア
		if (mp_CurrentSceneParam.m_ID == SCENE_ID.TITLE || mp_CurrentSceneParam.m_ID == SCENE_ID.BOOT) {
			// Title and Boot clear pending audio controller requests.
			OBMEREX.Audio.OBMEREX_AudioManager.ClearRequestAudioController();
		}

		if(mp_CurrentSceneParam.m_ID != SCENE_ID.BOOT			&&
           mp_CurrentSceneParam.m_ID != SCENE_ID.TITLE			&&
           mp_CurrentSceneParam.m_ID != SCENE_ID.ABDOWNLOAD		&&
		   mp_CurrentSceneParam.m_ID != SCENE_ID.INGAME_TPS		&&
		   mp_CurrentSceneParam.m_ID != SCENE_ID.INGAME_GVG		&&
           true)
        {
			// Result has its own audio controller. Every other out-game scene drops it before
			// loading the out-game one, so the two are not loaded together.
			if (mp_CurrentSceneParam.m_ID == SCENE_ID.RESULT) {
				// リザルトシーン用のAudioControllerを読み込む.
				BCR_AudioManager.LoadAudioControllerResult();
			} else {
				// 念のため排他にしておく.
				BCR_AudioManager.DestroyAudioControllerResult();

				//--------------------------------------------------
				// シーン上のサウンドロード
				//--------------------------------------------------
				BCR_AudioManager.LoadAudioControllerOutGame();
			}

			//--------------------------------------------------
			// 読み込み待ち.
			//--------------------------------------------------
			while(!OBMEREX.Audio.OBMEREX_AudioManager.IsDoneLoad()) {
				yield return null;
			}
		}

		if(mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_TPS
		   || mp_CurrentSceneParam.m_ID == SCENE_ID.INGAME_GVG)
        {
			// Entering an ingame scene destroys the pool again after the scene load and unloads
			// the out-game sounds.
			BCR_OutGameManager.Instance.DestroyPool();

			//--------------------------------------------------
			// シーン上のサウンド破棄
			//--------------------------------------------------
			BCR_AudioManager.DestroyAudioControllerOutGame();
		}

		//--------------------------------------------------
		//メモリをクリアする
		//--------------------------------------------------
		ClearMemory();

		//--------------------------------------------------
		//マルチタッチを禁止
		//--------------------------------------------------
		DontAllowMultiTouch();

		if(_param.m_ID == SCENE_ID.BATTLE || _param.m_ID == SCENE_ID.CUSTOMIZE) {
			OBMEREX.Audio.OBMEREX_AudioManager.SetCategoryVolume("bgm_og", 1f);
			BCR_AudioManager.PlayMenuBGMInLoadScene(_param.m_ID);
		}

		//--------------------------------------------------
		//シーンのウェイトまち
		//--------------------------------------------------
	
		if(m_CurrentSceneController != null) {
			//シーンコントローラーの切り替え待ち.
			while(string.Compare(GetSceneName(m_CurrentSceneController.GetSceneId()), mp_CurrentSceneParam.m_Name) != 0) {
				yield return null;
			}
			//初期化待ち.
			while(!m_CurrentSceneController.IsInitialized()) {
				yield return null;
			}

			yield return new WaitForSeconds(m_SceneMoveWaitTime);

			// Runs after the initialization wait and the m_SceneMoveWaitTime delay.
			m_CurrentSceneController.SetModeTitle();
			m_CurrentSceneController.BeginSceneMoveIn();
		}

		//--------------------------------------------------
		//入場アニメーション
		//--------------------------------------------------
		if(anim_type == SCENE_ANIM_TYPE.FADE) {
			BCR_MainSystem.Instance.FadeIn();

			if(m_CurrentSceneController != null) {
				m_CurrentSceneController.DefaultAnimPosition();
				if(m_CurrentSceneController.onBeginSceneMove != null) {
					m_CurrentSceneController.onBeginSceneMove(true, true);
				}
			}
		} else if(anim_type == SCENE_ANIM_TYPE.NORMAL_MOVE) {
			if(m_CurrentSceneController != null) {
				m_CurrentSceneController.PlayNormalAnimationIn();
			}
		} else if(anim_type == SCENE_ANIM_TYPE.BACK_MOVE) {
			if(m_CurrentSceneController != null) {
				m_CurrentSceneController.PlayBackAnimationIn();
			}
		}

		// The indicator shown for RESULT or TOP2 is left on when this coroutine ends; it is
		// cleared here for TOP.
		if(_param.m_ID != SCENE_ID.RESULT
				&& _param.m_ID != SCENE_ID.TOP2
				&& load_indicator) {
			BCR_Indicator.Instance.SetLoading(false);
		}

		BCR_AudioManager.PlayMenuBGMInLoadScene(_param.m_ID);

		//--------------------------------------------------
		//入場アニメ待ち
		//--------------------------------------------------
		if(anim_type == SCENE_ANIM_TYPE.FADE) {
			while(!BCR_MainSystem.Instance.IsEndFade()) {
				yield return null;
			}
		} else if(anim_type == SCENE_ANIM_TYPE.NORMAL_MOVE || anim_type == SCENE_ANIM_TYPE.BACK_MOVE) {
			while(m_CurrentSceneController != null && m_CurrentSceneController.IsPlayAnimation()) {
				yield return null;
			}
		}

		// The skip lasts for one load only; the flag is cleared on the next line either way.
		if(!m_SkipInputProcess) {
			BCR_MainSystem.Instance.InputEnable(true);
		}

		m_SkipInputProcess = false;

		m_isSceneChange = false;
	}

	/**
	 *	@brief	キャラクターのシーン切り替え.
	 */
	private void OnBeginMoveScene(bool _moveSceneIn, bool _isImmediatelyCharaMove) {
		if(_moveSceneIn) {
			// The second argument is true when no character controller existed before this load
			// started.
			BCR_OutGameManager.Instance.CharacterSceneChange(mp_CurrentSceneParam.m_ID, !m_isCharacterController);
		}
	}

	/**
	 *	@brief	非同期シーンロードする.
	 */
	private IEnumerator __Load(string _sceneName) {

		// Kept so the previous controller can be destroyed when a cached one replaces it.
		BCR_OutGame_Base preSceneController = m_CurrentSceneController;

		//ないなら.
		if(!m_CacheSceneDict.TryGetValue(mp_CurrentSceneParam.m_Name, out m_CurrentSceneController)) {

			//--------------------------------------------------
			//非同期シーンロード
			//--------------------------------------------------
			if(mp_CurrentSceneParam.m_Assetbundle && OBMEREX_AssetManager.Instance.IsReady()) {
				OBMEREX_SceneRequest request = OBMEREX_AssetManager.Instance.LoadScene(_sceneName);
				while (!request.IsDone()) {
					yield return null;
				}
			} else {
				// A non-additive load replaces the loaded scene, so objects from the old scene go
				// unless they are kept elsewhere.
				AsyncOperation async_base = Application.LoadLevelAsync(_sceneName);
				yield return async_base;
			}
		} else {
			//Cacheにいるので、Cache破棄.
			string name = GetSceneName(m_CurrentSceneController.GetSceneId());
			// A cached controller is reused without loading any scene. It leaves the cache and
			// returns to the scene root, and the previous controller is destroyed only when the
			// cache mode is DESTROY and the scene name changed.
			m_CacheSceneDict.Remove(name);
			m_CurrentSceneController.transform.parent = null;

			if(m_SceneCache == OUTGAME_SCENE_CACHE.DESTROY
					&& string.Compare(mp_PreSceneParam.m_Name, mp_CurrentSceneParam.m_Name) != 0) {
				Destroy(preSceneController.gameObject);
				preSceneController = null;
			}
		}
	}

	/**
	 *	@brief	シーンロード完了.
	 *	Bootシーン上では動かない.
	 */
	private void OnLevelWasLoaded(int _level) {
		// Unity sends this after each level load; it acts only for the move animations. The
		// controller must match the current scene name and already be known by this time.
		if(m_AnimType == SCENE_ANIM_TYPE.NORMAL_MOVE || m_AnimType == SCENE_ANIM_TYPE.BACK_MOVE) {
			if(Application.loadedLevelName == mp_CurrentSceneParam.m_Name && m_CurrentSceneController != null) {
				m_CurrentSceneController.DeactivatePanel();
				if(m_CurrentSceneController.onLevelWasLoaded != null) {
					m_CurrentSceneController.onLevelWasLoaded();
				}
			}
		}
	}

	

	/**
	*	@brief	唯一存在しているカメラのマルチタッチを禁止する.
	*/
	private void DontAllowMultiTouch() {
		// Turns off multi-touch on every UICamera found, not just one.
		UICamera[] uiCameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		foreach(var camera in uiCameras) {
			camera.allowMultiTouch = false;
		}
	}

	/**
	 *	@brief	メモリをクリアします.
	 */
	private void ClearMemory() {
		// Forces a managed collection first, then requests that unused assets be unloaded; that
		// unload is not awaited.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/**
	 *	Event.
	 */
	protected override void OnDebugGUI() {
		// A spacer box of height 64, then one row per table entry, each with a button that fades
		// into that scene and destroys the current controller.
		int h = 64;
		GUILayout.Box(string.Empty, GUILayout.Height(h));
		foreach(SceneParam param in m_SceneParams) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(param.m_Name,  GUILayout.Height(h));
			if(GUILayout.Button("LOAD", GUILayout.Height(h))) {
				LoadLevel(param.m_ID, SCENE_ANIM_TYPE.FADE, OUTGAME_SCENE_CACHE.DESTROY);
			}
			GUILayout.EndHorizontal();
		}
	}
}
