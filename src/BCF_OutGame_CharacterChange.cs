/*
 * Runs the out-game character selection screen as a state machine polled from OnUpdate, either as
 * a normal scene or as an additive overlay started through LoadLevel, with the static flag and end
 * callback carrying that mode across the scene load. Parameters load, the status bar scene is
 * added if it is absent, the screen fades in, the character list is requested, and the 3D menu is
 * built with a callback that refreshes the equipment and lock panels whenever a character is
 * centred. Each public button handler acts only in Select. Choosing an unlocked character sends a
 * select request, and success ends the screen. End runs once, then either returns to the top scene
 * or destroys this object and calls the end callback, and resets both statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBMEREX.Util;
using OBMEREX.Network.Task;
using BCR.Network.Task;
using UnityEngine;

/// <summary>
/// アウトゲーム用キャラクター変更.
/// </summary>
public class BCF_OutGame_CharacterChange : BCR_OutGame_Base
{
	#region メンバ変数
	/// <summary>
	/// Seconds before OnButton's delayed call re-enables the scroll guide collider, so the menu
	/// cannot be scrolled again straight after a move.
	/// </summary>
	private const float ButtonDisableTime = 0.25f;

	/// <summary>
	/// Serializable so the three button references can be assigned in the Unity inspector as one
	/// group.
	/// </summary>
	[Serializable]
	private struct Button
	{
		public BCR_UIWhiteButton back;
		public BCR_UIWhiteButton decide;
		public BCR_UIPanelCharaStatusButton charaStatus;
	}

	/// <summary>
	/// キャラクターチェンジ状態.
	/// </summary>
	private enum State
	{
		/// <summary>
		/// Ready, Connect, ConnectCharaList and the others are compared against m_state to gate
		/// OnUpdate polling and the button handlers; a handler that checks for Select ignores input
		/// in every other state.
		/// </summary>
		Ready,
		Setup,
		LoadStatusBar,
		LoadParameter,
		FadeIn,
		Select,
		CharaStatus,
		Connect,
		ConnectCharaList,
		FadeOut,
		View3D,
		Tutorial,
		End,
	}

	/// <summary>
	/// 追加表示か.
	/// </summary>
	public static Boolean s_isAdditiveTitle;

	/// <summary>
	/// Signature of the callback that End invokes when the screen was opened additively.
	/// </summary>
	public delegate void OnEnd();
	// 終了時のコールバック
	public static OnEnd s_onEnd = null;

	[SerializeField, Header("CharacterChange")]
	private Button					m_button;
	[SerializeField]
	private BCR_UIPageGuide			m_pageGuide;
	// 切り替える際に変更するアルファー
	[SerializeField]
	private TweenAlpha[] 			m_tweenAlpha;

	[SerializeField]
	private BCR_UIScrollGuideSide	m_scrollGuide;

	[SerializeField]
	private OBMEREX_UILabel				m_loadoutCostLabel;
	[SerializeField]
	private GameObject				m_equipBoxLoadout;
	[SerializeField]
	private GameObject				m_equipBoxArmour;
	[SerializeField]
	private BCR_UIPanelLoadoutButton[] m_loadouts;
	[SerializeField]
	private BCR_UIPanelArmourButton[] m_armours;

	/// <summary>
	/// ロック中のカラー表示.
	/// </summary>
	[SerializeField]
	private Color					m_lockColor;
	/// <summary>
	/// ロック中の背景.
	/// </summary>
	[SerializeField]
	private GameObject				m_lockBG;
	/// <summary>
	/// ロック中の名前.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel				m_lockName;
	/// <summary>
	/// ロック中の詳細.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel				m_lockDetail;

	/// <summary>
	/// キャラクターステータス.
	/// </summary>
	[SerializeField, Header("Prefab")]
	private GameObject				m_Window2008Prefab;

	/// <summary>
	/// Set to Setup in Awake; IsInitialized does its setup work only while the value is still
	/// Setup.
	/// </summary>
	private State					m_state;

	/// <summary>
	/// Both are replaced on every Setup call and passed to the character status window, so they
	/// always describe the character most recently centred in the menu.
	/// </summary>
	private BCR_List_Character		m_nowCharaList;
	private BCR_UserData_Character	m_nowCharaData;

	/// <summary>
	/// Created in Start or IsInitialized and updated only while m_state is View3D.
	/// </summary>
	private BCR_OutGameCharacter3DView m_3dView;
	/// <summary>
	/// Makes sure CharacterSceneChange is called at most once per screen instance, even though
	/// Setup runs on every menu move.
	/// </summary>
	private Boolean m_initCharacterChange = false;

	private Boolean m_initialize = false;

	/// <summary>
	/// Index into the user's character list; it stays -1 until the list response arrives, and Setup
	/// treats index + 1 as the server character ID.
	/// </summary>
	private int m_selectCharacterIndex = -1;
	#endregion

	#region アクセサ
	/// <summary>
	/// チュートリアルをクリアしているかの判定.
	/// </summary>
	/// <returns>チュートリアルをクリアしている場合はtrue.</returns>
	private Boolean IsClearTutorial()
	{
		BCR_UserData user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
		BCR_UserData_Status status = user.Status();
		// Tutorial completion is judged here only by whether a player name has been registered.
		return status.IsRegistName();
	}

	/// <summary>
	/// 追加表示か.
	/// </summary>
	/// <returns>追加表示の場合はtrue.</returns>
	private Boolean IsAdditiveTitle()
	{
		// Requires both the flag and a pending callback, so a stale flag with no callback does not
		// count as additive.
		return (s_isAdditiveTitle == true && s_onEnd != null);
	}
	#endregion

	/// <summary>
	/// レベルのロード.
	/// </summary>
	/// <param name="_onEnd">終了時に呼び出される.</param>
	/// <param name="_isTitle">追加表示か.</param>
	public static void LoadLevel(OnEnd _onEnd, Boolean _isTitle = true)
	{
		// A non-null callback means a load is already in progress, so repeated calls are ignored
		// until End clears it.
		if (s_onEnd != null) return;

		// This check reads the flag from before it is overwritten below, so the indicator depends
		// on the previous mode.
		if (!s_isAdditiveTitle)
		{
			// 追加表示じゃなければインジゲーターを表示する
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(true);
		}

		// These statics must be set before the scene loads, because Start reads s_isAdditiveTitle
		// to choose its path.
		s_onEnd = _onEnd;
		s_isAdditiveTitle = _isTitle;
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevelAdditive(BCR_SceneManager.SCENE_ID.CHARACTERCHANGE, null);
	}

	#region Call on behaviours
	protected override void Awake()
	{
		// データが全て取れてから待機にするので最初から待機にしておく
		m_state = State.Setup;

		base.Awake();
	}

	protected override void Start()
	{
		DisableDebugCamera();

		// The additive path skips base.Start and drives loading itself; the normal path waits for
		// the base scene flow to call IsInitialized and EndSceneMoveIn.
		if (s_isAdditiveTitle)
		{
			BeginIdle();
			m_selectCharacterIndex = -1;
		
			m_3dView = new BCR_OutGameCharacter3DView();

			// Hides the back button until IsInitialized or a later pass shows it.
			SetActiveObjects(false);

			BeginLoadParameter();
		}
		else
		{
			// Canvasの位置を一番後ろにもってくるので呼び出しはBaseのStart
			base.Start();
		}
	}

	/// <summary>
	/// 初期化が完了したかを返す.
	/// </summary>
	/// <returns>初期化が完了した場合はtrue.</returns>
	public override Boolean IsInitialized()
	{
		if (m_state == State.Setup)
		{
			// Before the tutorial is cleared, status bar input stays off here; End turns it back
			// on once a name is registered.
			if (IsClearTutorial() == false)
			{
				//　キャラクターチェンジではチュートリアルクリア前にステータスバーを非活性にする
				BCF_OutGame_StatusBar.InputDisable();
			}

			m_selectCharacterIndex = -1;

			// The back button is shown only when the tutorial is cleared, so a first-time player
			// cannot leave without choosing.
			SetActiveObjects(IsClearTutorial());

			// 最初は主人公
			BCR_UserData_Character myCharacter = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
			// Shows the user's current character before the network list arrives; Setup later
			// replaces this with the centred menu entry.
			SetupCharacterInfo(myCharacter);

			m_3dView = new BCR_OutGameCharacter3DView();

			m_initialize = true;
		}

		// The state is not changed here, so every call made while still in Setup repeats the work
		// above.
		return m_initialize;
	}

	protected override void EndSceneMoveIn()
	{
		Int32 preId = (Int32)OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId();
		// A previous scene ID of NONE or 0 means there was no earlier scene, so parameters must
		// load first; otherwise they are treated as loaded and the list is requested directly.
		if (preId == (Int32)BCR_SceneManager.SCENE_ID.NONE || preId == 0)
		{
			// 初回起動
			BeginLoadParameter();
		}
		else
		{
			// 2回目以降
			BeginNetworkCharacterList();
		}

		base.EndSceneMoveIn();
	}

	protected override void EndSceneMoveOut()
	{
		base.EndSceneMoveOut();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// End is guarded by State.End, so when End itself destroyed the object this second call
		// returns at once.
		End();
	}
	#endregion

	#region Private functions
	/// <summary>
	/// The argument controls only the back button's visibility.
	/// </summary>
	private void SetActiveObjects(Boolean _isSecond)
	{
		m_button.back.gameObject.SetActive(_isSecond);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// LoadStatusBar and LoadParameter have empty updates because their completion arrives
		// through callbacks; ConnectCharaList waits on the network callbacks.
		switch (m_state)
		{
		// 終了待機.
		case State.FadeOut:
			UpdateFadeOut();
			break;

		// ステータスバーの読み込み.
		case State.LoadStatusBar:
			UpdateLoadStatusBar();
			break;

		// パラメータをロード中.
		case State.LoadParameter:
			UpdateLoadParameter();
			break;

		// ネットでキャラ一覧リストを取得中.
		case State.ConnectCharaList:
			break;

		// フェードイン:
		case State.FadeIn:
			UpdateFadeIn();
			break;

		// 3D表示.
		case State.View3D:
			m_3dView.Update3DView();
			break;
		}

		// The back button is relocked on every frame that the menu animation plays;
		// SetupCharacterInfo unlocks it again when a character becomes centred.
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true)
		{
			m_button.back.GetButton().Lock(true);
		}
	}

	/// <summary>
	/// ステータスバーのロード開始.
	/// </summary>
	private void BeginLoadStatusBar()
	{
		m_state = State.LoadStatusBar;

		// EndLoadStatusBar is the completion callback and moves the flow on to the fade-in.
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevelAdditive(BCF_OutGame_StatusBar.SceneName, true, EndLoadStatusBar);
	}

	private void UpdateLoadStatusBar()
	{

	}

	/// <summary>
	/// ステータスバーのロード終了.
	/// </summary>
	private void EndLoadStatusBar()
	{
		// In the additive flow the loading indicator shown by LoadLevel is cleared here, and
		// status bar input stays off while this screen is shown.
		if (s_isAdditiveTitle)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
			BCF_OutGame_StatusBar.InputDisable();
		}

		//ステータスバーを表示してからだとチュートリアルメッセージが表示されないので先に表示する
		SetModeTitle();

		// SetModeTitle is called before the fade-in starts, because the tutorial message does not
		// appear if the status bar is shown first.
		BeginFadeIn();
	}

	/// <summary>
	/// パラメータに開始.
	/// </summary>
	private void BeginLoadParameter()
	{
		m_state = State.LoadParameter;

		// EndLoadParameter runs once parameter loading finishes and decides whether the status bar
		// scene still has to be added.
		OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.StartParamLoad(EndLoadParameter);
	}

	private void UpdateLoadParameter()
	{

	}

	/// <summary>
	/// パラメータ読み込み完了.
	/// </summary>
	private void EndLoadParameter()
	{
		if (BCF_OutGame_StatusBar.IsExist() == false)
		{
			BeginLoadStatusBar();
		}
		else
		{
			BeginFadeIn();
		}
	}

	/// <summary>
	/// フェードイン開始.
	/// </summary>
	private void BeginFadeIn()
	{
		m_state = State.FadeIn;
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();
	}

	/// <summary>
	/// フェードインの待機.
	/// </summary>
	private void UpdateFadeIn()
	{
		// Polled from OnUpdate each frame until the fade reports that it has finished.
		if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() == true)
		{
			BeginNetworkCharacterList();
		}
	}

	// フェードアウト待機への遷移.
	private void BeginFadeOut()
	{
		// The fade is started before the state changes, so UpdateFadeOut polls a fade that is
		// already running.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();
		m_state = State.FadeOut;
	}

	// フェードアウト待機.
	private void UpdateFadeOut()
	{
		if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() == true)
		{
		    EndFadeOut();
		}
	}

	private void EndFadeOut()
	{
		End();
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	private void End()
	{
		// Makes End idempotent, because it can be reached from the back button, the select
		// response, the fade-out and OnDestroy.
		if (m_state == State.End) return;

		m_state = State.End;

		if (s_isAdditiveTitle)
		{
			//キャラクターを非活性にする
			//アウトゲームシーンでキャラクターを非活性にするのは戦闘からの復帰やアセットバンドルのロード中に同じキャラクターが表示されてしまうため
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.DeactiveCharacter();
		}

		// The 3D menu is pooled and faded out in both modes before the mode-specific branch runs.
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.PoolThreeDMenu();
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().FadeOut();

		// Clears the character data that InitializeThreeDMenu registered.
		BCF_OutGame_Database.Instance.ClearCharacterChange();

		// 名前が入力されていたらステータスバーを表示する.
		if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsRegistName())
		{
			BCF_OutGame_StatusBar.InputEnable();
		}

		if (!s_isAdditiveTitle)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetCharacterColor(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character());

			BCR_UserData_Character userData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
			int modelID = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().GetCharacterID();
			int useID = userData.GetID();
			// The displayed model is rebuilt only when its ID differs from the character now
			// stored in user data, for example after a new character was selected.
			if (modelID != useID)
			{
				OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Left, true, false, false);
			}

			// モデルアセット関連を解放して生き残ったページを戻す.
			if (OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == BCR_SceneManager.SCENE_ID.CHARACTERCHANGE)
			{
				// The top scene is loaded only while this screen is the current scene, and the
				// DESTROY cache option frees the cached out-game scene.
				OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
			}

		}
		else
		{
			// The additive overlay removes itself here instead of loading another scene, and then
			// hands control back through the callback.
			gameObject.SetActive(false);
			Destroy(gameObject);

			if (s_onEnd != null)
			{
				// The callback runs before s_onEnd is cleared below, so a LoadLevel call made from
				// inside it returns at its first check.
				s_onEnd();
			}
		}

		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().Disable();

		BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);

		// Resetting both statics lets the next LoadLevel call go ahead.
		s_onEnd = null;
		s_isAdditiveTitle = false;
	}

	private void Setup(int _characterIndex)
	{
		// This method assumes the list holds the server IDs as index + 1; for example, index 2
		// looks up the character whose id is 3.
		List<UserCharacter> models = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList();

		// UserCharacter modelsから、サーバーIDを元に主人公を作成する
		UserCharacter userData = models.FirstOrDefault(c => c.id == _characterIndex + 1);

		// サーバーIDを元にパラメーターからキャラクターを抜き出す
		BCR_List_Character character = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_characterIndex + 1);
		m_nowCharaList = character;

		// UserCharacter userDataから、BCR_UserData_Characterを作成する
		m_pageGuide.SetMaxPoint(models.Count);
		// The page guide is 1-based, so index 0 shows point 1 of models.Count.
		m_pageGuide.SetPoint(_characterIndex + 1);
		// A new character object is built from the list entry, so the user's selected character is
		// left unchanged until the decide request succeeds.
		BCR_UserData_Character userCharacterData = new BCR_UserData_Character(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance);
		userCharacterData.Receive(userData);
		m_nowCharaData = userCharacterData;

		BCF_OutGame_StatusBar.Instance.SetTicketCharater(m_nowCharaData);

		// The character scene change runs only for the additive flow or before the tutorial is
		// cleared, and the flag limits it to the first Setup call.
		if (s_isAdditiveTitle || !IsClearTutorial())
		{
			if (m_initCharacterChange == false)
			{
				OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.CharacterSceneChange(BCR_SceneManager.SCENE_ID.CHARACTERCHANGE, false);
				m_initCharacterChange = true;
			}
		}

		SetupCharacterInfo(m_nowCharaData);
	}

	private void SetupCharacterInfo(BCR_UserData_Character _character)
	{
		// The unlock flag decides whether equipment is shown and whether the decide button is
		// enabled or replaced by an unlock hint.
		Boolean isUnlock = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(_character.GetID());

		m_equipBoxLoadout.SetActive(isUnlock);
		m_equipBoxArmour.SetActive(isUnlock);

		m_button.charaStatus.Setup(_character);

		m_loadoutCostLabel.text = _character.GetEquipLoadoutCost().ToStringBCR();

		// 装備ロードアウト.
		for (int i = 0; i < _character.GetEquiptLoadouts().Count; ++i)
		{
			// The loop bound comes from GetEquiptLoadouts but the items come from
			// GetEquiptLoadoutsOutGame, so both lists and m_loadouts need at least that many
			// entries.
			BCR_UserData_Loadout loadout = _character.GetEquiptLoadoutsOutGame()[i];
			m_loadouts[i].Setup(loadout, false, _character.GetID());
			m_loadouts[i].SetupFrameLabel(i);
		}

		// 装備防具.
		List<BCR_UserData_Armour> armours = _character.GetEquipArmours();
		// Exactly three armour slots are filled, so both the armour list and m_armours need at
		// least three entries.
		m_armours[0].Setup(0, armours[0], false, _character.GetID());
		m_armours[0].SetupFrameLabel(0);
		m_armours[1].Setup(1, armours[1], false, _character.GetID());
		m_armours[1].SetupFrameLabel(1);
		m_armours[2].Setup(2, armours[2], false, _character.GetID());
		m_armours[2].SetupFrameLabel(2);


		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetCharacterColor(_character);


		// ロック解除中は解除不可のためボタン制御.
		m_button.back.GetButton().UnLock();
		// Both buttons are unlocked first so that neither keeps a lock left from a previous
		// character or from menu animation.
		BCR_UIButton button = m_button.decide.GetButton();
		button.UnLock();
		if (isUnlock == true)
		{
			// ロックされていない場合は決定ボタンを表示.
			String text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Decided");
			button.Setup(text);
			// Enables the decide button, which OnButtonDecided uses to send the select request.
			button.Enable();

			m_lockBG.SetActive(false);
			m_lockName.text = String.Empty;
			m_lockDetail.text = String.Empty;

			m_button.charaStatus.gameObject.SetActive(true);
		}
		else
		{
			// ロックされている場合はロック解除ボタンを表示.
			String text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_UnLock1");
			button.Setup(text);
			// The button is set up and then disabled, so it shows the unlock text but does
			// nothing; OnButtonDecided also rejects locked characters.
			button.Disable();

			// 解除説明文.
			Int32 lockId = _character.GetParam().unlock_id;
			String unlockText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_CharacterChange_Unlock");
			// The character's unlock_id is used as a single-battle ID, and that battle's name is
			// placed into the unlock message.
			var mission = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(lockId);
			String missionName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, mission.name_key);
			
			// For example, if the template holds "[VALUE]" and the mission name is X, the detail
			// label shows the template with X in that place.
			unlockText = unlockText.Replace("[VALUE]", missionName);

			m_lockBG.SetActive(true);
			m_lockName.text = _character.GetName();
			m_lockDetail.text = unlockText;

			m_button.charaStatus.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 3Dメニューの初期化.
	/// </summary>
	/// <param name="_characters">キャラクターの各情報のリスト.</param>
	private void InitializeThreeDMenu(List<UserCharacter> _characters)
	{
		// 3Dメニュー作成.
		List<BCR_UIThreeDMenuData> datas = new List<BCR_UIThreeDMenuData>();
		foreach (UserCharacter userCharacter in _characters)
		{
			// 表時のカラー制御.
			Color color = Color.white;

			Boolean isNew = false;


			// A locked character is tinted with m_lockColor and is never marked new.
			if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(userCharacter.id) == false)
			{
				color = m_lockColor;
			}
			else if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReleaseChange(userCharacter.id) == false)
			{
				// An unlocked character not yet recorded in local save is marked new only when it
				// has a positive unlock_id, which leaves out characters with no unlock condition.
				if (OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(userCharacter.id).unlock_id > 0)
				{
					isNew = true;
				}

				// Recording the ID here means the new mark appears only the first time the menu is
				// built after unlocking.
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddReleaseChange(userCharacter.id);
			}

			BCR_UIThreeDMenuData data = new BCR_UIThreeDMenuData(BCR_UIThreeDMenu.Type.Character,
																userCharacter.id,
																isNew,
																color);
			datas.Add(data);
		}

		// キャラクタデータ登録.
		BCF_OutGame_Database.Instance.InitializeCharacterChange(_characters);
		
		// 3Dメニュー初期化.
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.InitializeThreeDMenu(datas, m_selectCharacterIndex, true, OnCenterMenu);
	}
	#endregion

	#region Callbacks
	private void OnCenterMenu(BCR_UIThreeDMenu _menu, Int32 menuIndex, Int32 dataIndex)
	{
		m_selectCharacterIndex = dataIndex;
		// Refreshes every panel for the entry now at the centre.
		Setup(m_selectCharacterIndex);
	}
	#endregion

	#region Network
	/// <summary>
	/// キャラクタリストのネットワーク取得開始.
	/// </summary>
	private void BeginNetworkCharacterList()
	{
		// Stops a second request when the fade-in and the scene move-in both try to start one.
		if (m_state == State.ConnectCharaList) return;
		m_state = State.ConnectCharaList;

		BCR_NetworkInterface.RequestCharaGetList(OnNetwork_CharaGetList, OnNetwork_CharaSelectError);
	}

	/// <summary>
	/// キャラクタリスト.
	/// </summary>
	/// <param name="_res">Response RES.</param>
	private void OnNetwork_CharaGetList(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		// 初期化の番号を決める.
		m_selectCharacterIndex = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID() - 1;
		// The user's current character ID becomes the starting index; IDs 0 and 1 both give index
		// 0.
		if (m_selectCharacterIndex <=0)
		{
			m_selectCharacterIndex = 0;
		}

		// 3Dメニュー初期化.
		InitializeThreeDMenu(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList());

		// 3D見た目の時の終了
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().FadeIn();
		// Setup is called here because the menu callback may not fire for the initial entry.
		Setup(m_selectCharacterIndex);

		// The character change tutorial (41) is shown only after tutorial 40 is done and only
		// once, because 41 is saved right away.
		if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(41) &&
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(40))
		{
			OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.TOP_CHARA_CHANGE,
				() => {
						// When the tutorial window closes, the menu and status bar input are
						// enabled again and the screen enters Select.
						OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().Enable();
						BCF_OutGame_StatusBar.InputEnable();
						m_state = State.Select;
				});

			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(41);
			// The menu stays disabled and the state is Tutorial until the window closes, so the
			// button handlers ignore input.
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().Disable();
			m_state = State.Tutorial;
		}
		else {
			m_state = State.Select;
		}
	}

	/// <summary>
	/// ネットワークエラー時のリスナー.
	/// </summary>
	/// <param name="code">エラーコード.</param>
	private void OnNetwork_CharaSelectError(int code)
	{
		// The error is only logged and no state is changed.
		Debug.LogError("error : " + code);
		// 今回はタイトル画面から呼び出しているためエラー時の遷移は保留
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// 左.
	/// </summary>
	public void OnButtonGuideRight()
	{
		if (m_state != State.Select) return;
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true) return;

		// Right moves the menu forward with Next; the left handlers move back with Back.
		OnButton(false);
		m_scrollGuide.PlayGuideRight();
	}

	/// <summary>
	/// 左.
	/// </summary>
	public void OnButtonRight()
	{
		if (m_state != State.Select) return;
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true) return;

		OnButton(false);
	}

	/// <summary>
	/// 右.
	/// </summary>
	public void OnButtonGuideLeft()
	{
		if (m_state != State.Select) return;
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true) return;

		OnButton(true);
		m_scrollGuide.PlayGuideLeft();
	}

	/// <summary>
	/// 右.
	/// </summary>
	public void OnButtonLeft()
	{
		if (m_state != State.Select) return;
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true) return;

		OnButton(true);
	}

	private void OnButton(Boolean _back)
	{
		if (_back == true)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().Back();
		}
		else
		{
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().Next();
		}

		// The collider is switched off at once and switched back on after ButtonDisableTime by a
		// delayed call found by name, so renaming WaitButtonDisable would stop that call.
		m_scrollGuide.SetCollier(false);
		m_button.decide.GetButton().Lock(false);
		m_button.back.GetButton().Lock(false);
		Invoke("WaitButtonDisable", ButtonDisableTime);
	}

	private void WaitButtonDisable()
	{
		m_scrollGuide.SetCollier(true);
	}

	public void OnButtonCharacterStatus()
	{
		if (m_state != State.Select) return;
		// The state changes before the window opens, so the other handlers ignore input while it
		// is shown.
		m_state = State.CharaStatus;

		BCR_PopupManager.Instance.OpenWindow2008(m_Window2008Prefab, Vector3.zero, OnCloseCharacterStatus, m_nowCharaList, m_nowCharaData);
	}

	/// <summary>
	/// キャラクターのステータスから戻る時に呼ばれるコールバック.
	/// </summary>
	private void OnCloseCharacterStatus()
	{
		// ビジー状態はキャンセルできないように.
		if (BCR_NetworkInterface.IsBusy() == true) return;

		// 表状態に戻す.
		m_state = State.Select;
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// 戻る処理.
	/// </summary>
	public void OnButtonBack()
	{
		// チュートリアルをクリアしたらならないと戻るボタンを押させない.
		// BUG#0003998
		if (IsClearTutorial() == false) return;

		// Back is also refused before the tutorial is cleared, matching the hidden back button.
		if (m_state != State.Select) return;

		End();
	}

	/// <summary>
	/// 決定ボタンを押した時の処理.
	/// </summary>
	public void OnButtonDecided(BCR_UIButton btn)
	{
		if (m_state != State.Select) return;
		if (BCR_NetworkInterface.IsBusy() == true) return;
		// A select request is sent only when no request, asset load, character build or menu
		// animation is in progress.
		if (OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsAssetLoading() == true) return;



		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.IsBuildedCharacters() == false) return;
		if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation() == true) return;

		// The character list entry is read by index, so m_selectCharacterIndex must be a valid
		// list position.
		int selectChara = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[m_selectCharacterIndex].id;

		if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(selectChara) == false) return;

		BCR_NetworkInterface.RequestCharaSelect(selectChara, OnNetwork_CharaSelectComplete, OnNetwork_CharaSelectError);
		// Connect blocks further presses until the response arrives.
		m_state = State.Connect;
	}
		
	/// <summary>
	/// キャラクター情報を取得完了.
	/// </summary>
	/// <param name="_res">Response.</param>
	private void OnNetwork_CharaSelectComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		UserCharacter selectChara = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[m_selectCharacterIndex];
		// The selected character is written into user data before End runs, so End's model ID
		// check sees the new character.
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive(selectChara, true);

		// Only the additive flow with the tutorial cleared fades out first; UpdateFadeOut then
		// calls End once the fade finishes.
		if (s_isAdditiveTitle && IsClearTutorial())
		{
			BeginFadeOut();
		}
		else
		{
			End();
		}

		// The tutorial progress request is sent after End, whichever branch ran.
		BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.CharaSelect, false);
	}
	#endregion
}
