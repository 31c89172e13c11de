/*
 * Runs the battle HUD for one scene. Awake builds pooled popups, gauges, notice slots and zone
 * guide icons, then registers this object with the manager. After that, game logic calls into it
 * to show, hide or pop elements. The intended order is Awake, then LoadAsset, then Setup, because
 * Setup and StartGame read the game mode and character parameter that LoadAsset stores. Each
 * frame, Update starts at most one queued play bonus notice, eases the shown score toward its
 * target and places name plates. UpdateInput is called from outside and turns a touch that begins
 * and ends on the same control into a tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BCR.Network.Task;

[AddComponentMenu("BCR/TPS/TPS_UI")]
public class BCR_TPS_UI : MonoBehaviour {

	/// <summary>
	/// Ties one name plate label to the actor it follows; a null target marks the plate as free for
	/// AttachUserNamePlate.
	/// </summary>
	private class UserNamePlate {
		public GameObject gameObject;
		public Transform transform;
		public UILabel label;
		public BCR_TPS_Actor target;
	}
	
	/// <summary>
	/// Fraction of the score ease completed per real second, so a score change takes 2 seconds (1 /
	/// 0.5) to settle.
	/// </summary>
	private const float ScoreSyncSpeed = 0.5f;
	/// <summary>
	/// Number of stacked play bonus notice slots created in Awake, each placed 88 units below the
	/// previous one.
	/// </summary>
	private const int PlayBonusDispMax = 7;
	/// <summary>
	/// Horizontal spacing of the zone guide move point icons; each link icon sits half a stride
	/// before the icon it leads to.
	/// </summary>
	private const float MovePointIconStride = 96f;
	private const float PointLinkIconOffset = MovePointIconStride / 2;
	
	//============================================================
	// Inspector
	//============================================================
	[SerializeField] private BCR_TPS_PlayerController m_playerController;
	
	// UI設定
	[SerializeField] private GameObject m_nightVision;
	
	[SerializeField] private GameObject m_gameUI;
	[SerializeField] private GameObject m_cutSceneUI;
	[SerializeField] private BCR_TPS_UISkipButton m_cutSceneSkipButton;
	[SerializeField] private BCR_TPS_UIPauseButton m_cutScenePauseButton;
	[SerializeField] private BCR_TPS_UIGameStart m_gameStartUI;
	[SerializeField] private BCR_TPS_UIGameOver m_gameOverUI;
	[SerializeField] private BCR_TPS_ContinueFlow m_continueFlow;
	[SerializeField] private BCR_TPS_UIUserStatus m_userStatusDisplay;
	[SerializeField] private BCR_TPS_UIPause m_pauseUI;
	
	[SerializeField] private GameObject m_captionRoot;
	[SerializeField] private BCR_TPS_UICaption m_captionDisplay;
	[SerializeField] private BCR_TPS_UICharacterName m_characterNameDisplay;
	[SerializeField] private BCR_TPS_UITelop m_telop;
	
	[SerializeField] private Transform m_gameAreaMax;
	[SerializeField] private Transform m_gameAreaMin;
	/// <summary>
	/// Created in Setup from the two corner transforms, so it stays null until Setup runs.
	/// </summary>
	private BoxCollider m_gameArea;
	
	[SerializeField] private Animation[] m_frameAnimatoinList;
	
	public enum FrameAnimation {
		Normal,
		Dying,
		Damage,
	}
	
	/// <summary>
	/// Remembered so SetGameMode can restart the frame state after the game UI has been hidden.
	/// </summary>
	private FrameAnimation m_lastFrameAnimation;
	
	/// <summary>
	/// Indexed by the FrameAnimation value, so its order must match the enum order.
	/// </summary>
	private static readonly string[] FrameAnimationNameList = {
		"anim_BCF_UI_FrameNormal",
		"anim_BCF_UI_FrameDying",
		"anim_BCF_UI_FrameDamage"
	};
	

	[SerializeField] private BCR_TPS_UIDigitArray m_scoreUI;
	/// <summary>
	/// Score shown when the current ease began; the ease runs from here to m_score.
	/// </summary>
	private float m_syncStartScore = 0f;
	/// <summary>
	/// Fractional score currently shown; UpdateScore writes it and truncates it to an int for
	/// display.
	/// </summary>
	private float m_displayScore = 0f;
	/// <summary>
	/// Progress of the ease from 0 to 1; a value of 1 or more means the display has reached
	/// m_score.
	/// </summary>
	private float m_scoreSyncTimer = 0f;
	private int m_score = 0;
	

	
	[SerializeField] private BCR_TPS_UIStainEffect m_stainEffect;
	
	[SerializeField] private Transform m_attackSignRoot;
	[SerializeField] private BCR_TPS_UIAttackSign m_attackSignPrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIAttackSign> m_attackSignPool;
	
	[SerializeField] private Transform m_grenadeIconRoot;
	[SerializeField] private BCR_TPS_UIGrenadeIcon m_grenadeIconPrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIGrenadeIcon> m_granadeIconPool;
	
	[SerializeField] private Transform m_killBonusRoot;
	[SerializeField] private BCR_TPS_UIScorePopup m_killBonusPrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIScorePopup> m_killBonusPool;
	
	[SerializeField] private BCR_TPS_UIPlayBonusNotice m_playBonusNoticeAsset;
	[SerializeField] private Transform m_playBonusNoticeRoot;
	private BCR_TPS_UIPlayBonusNotice[] m_playBonusNoticeList;
	
	private struct PlayBonusNoticeRequest {
		public BCR_TPS_UIBonusIcon.BonusType bonusType;
		public int score;
	}
	/// <summary>
	/// Pending play bonus notices. UpdatePlayBonusNotice takes at most one per frame, and
	/// ApplyBonusScoreImmediate empties the queue by adding the scores directly.
	/// </summary>
	private Queue<PlayBonusNoticeRequest> m_playBonusNoticeRequestQueue = new Queue<PlayBonusNoticeRequest>(8);
	
	[SerializeField] private BCR_TPS_UIBonusScore m_bonusScroePrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIBonusScore> m_bonusScorePool;
	
	[SerializeField] private Transform m_damagePopupRoot;
	[SerializeField] private BCR_TPS_UIDamagePopup m_damagePopupPrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIDamagePopup> m_damagePopupPool;
	
	[SerializeField] private Transform m_lifeGaugeRoot;
	[SerializeField] private BCR_TPS_UILife m_enemyLifeGaugePrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UILife> m_enemyLifeGaugePool;
	[SerializeField] private BCR_TPS_UILife m_bossLifeGaugePrefab;
	private BCR_TPS_UILife m_bossLifeGauge;
	
	[SerializeField] private BCR_TPS_UIAimedSign m_aimedSign;
	
	[SerializeField] private Transform m_weakPointGaugeRoot;
	[SerializeField] private BCR_TPS_UIWeakPointGauge m_weakPointGaugePrefab;
	private BCR_TPS_ObjectPool<BCR_TPS_UIWeakPointGauge> m_weakPointGaugePool;
	
	[SerializeField] private GameObject[] m_deactiveNodesOnResult;
	
	// ゾーンガイド
	[SerializeField] private GameObject m_playerIconAsset;
	[SerializeField] private GameObject m_movePointIconAsset;
	[SerializeField] private GameObject m_pointLinkIconAsset;
	[SerializeField] private Transform m_zoneGuideLocator;
	private GameObject m_playerIcon;
	private GameObject[] m_movePointIconList;
	private GameObject[] m_pointLinkIconList;
	
	// コンボ
	[SerializeField] private GameObject m_comboEffectiveUI;
	[SerializeField] private OBMEREX_MeshModifier m_comboEffectiveGauge;
	
	[SerializeField] private GameObject m_comboUI;
	[SerializeField] private BCR_TPS_UIDigitArray m_comboCountUI;
	
	[SerializeField] private BCR_TPS_UIPauseButton m_pauseButton;
	
	[SerializeField] private GameObject m_respawnWindowPrefab;
	
	[SerializeField] private BCR_TPS_UIBurstCutIn m_burstCutIn;
	
	// 支給アイテムボタン
	[SerializeField] private BCR_TPS_UIItemButton[] m_itemButtonList;
	/// <summary>
	/// While false, UpdateInput ignores all touches.
	/// </summary>
	private bool m_inputEnable = true;
	
	[SerializeField] private GameObject m_itemShopWindowPrefab;
	
	[SerializeField] private BCR_TPS_UIMissionTime m_missionTimeDispaly;
	[SerializeField] private BCR_TPS_UIDefeatCounter m_defeatCounterDispaly;
	
	[SerializeField] private Transform m_playerNamePlateRoot;
	[SerializeField] private UILabel m_playerNamePlatePrefab;
	/// <summary>
	/// Built lazily by the first AttachUserNamePlate, so it stays null until a name is attached.
	/// </summary>
	private UserNamePlate[] m_playerNamePlateList;
	
	[SerializeField] private BCR_TPS_UIRankingList m_multiBattleRankingList;
	
	[SerializeField] private Transform m_tutorialRoot;
	[SerializeField] private BCR_TPS_UITipsWindow m_tipsWindow;
	

	[SerializeField] private BCR_TPS_UIEnhance m_enhance;
	
	[SerializeField] private GameObject m_cutSceneAutoSkipWindow;
	
	[SerializeField] private BCR_TPS_UIMissionGoalNotice m_missionGoalNotice;
	
	[SerializeField] private GameObject m_rescueButtonRoot;
	[SerializeField] private BCR_TPS_UIRescueButton[] m_rescueButtonList;
	
	[SerializeField] private BCR_TPS_TargetEncounterDemo m_targetEncounterDemo;
	
	[SerializeField] private BCR_TPS_Effect m_bossDefeatNotice;

	[SerializeField] private BCR_TPS_UIChatButton[] m_chatButtonList;
	[SerializeField] private BCR_TPS_UIChatLabel[] m_chatLabelList;
	
	//============================================================
	// Members
	//============================================================
	private BCR_TPS_Manager m_manager;
	
	private BCR_TPS_GameMode m_gameMode;
	
	private BCR_List_Character m_characterParameter;
	
	private BCR_TPS_UIAnchorAdjust[] m_anchorList;
	
	/// <summary>
	/// Records which control a touch began on, so that control's action fires only if the same
	/// touch ends without turning into a swipe.
	/// </summary>
	private enum TouchState {
		None,
		PauseButtonHold,
		ChatButtonLeftHold,
		ChatButtonCenterHold,
		ChatButtonRightHold,
		CutSceneSkipButtonHold,
		CutScenePauseButtonHold,
		OutlineHold,
	}
	
	private TouchState m_touchState = TouchState.None;
	
	/// <summary>
	/// Running base angle for damage popups; each popup picks a direction within 180 degrees after
	/// it, then the base advances by 90.
	/// </summary>
	private float m_damagePopupAngle;
	
	//============================================================
	// Unity system methods
	//============================================================
	private void Awake() {
		// Collected now so Setup can call Adjust on every anchor beneath this object.
		m_anchorList = gameObject.GetComponentsInChildren<BCR_TPS_UIAnchorAdjust>();
		
		CreateZoneGuide();
		
		{
			m_killBonusPool = new BCR_TPS_ObjectPool<BCR_TPS_UIScorePopup>();
			const int killBonusPoolCount = 10;
			m_killBonusPool.Create(m_killBonusPrefab.gameObject, killBonusPoolCount, false);
			m_killBonusPool.SetParent(m_killBonusRoot);
		}

		{
			// Each slot gets a fixed position; for example slot 3 sits at y = -88 * 3 = -264 under
			// the notice root.
			m_playBonusNoticeList = new BCR_TPS_UIPlayBonusNotice[PlayBonusDispMax];
			const float stride = 88f;
			for (int i = 0; i < m_playBonusNoticeList.Length; ++i) {
				GameObject obj = Instantiate(m_playBonusNoticeAsset.gameObject) as GameObject;
				Transform t = obj.GetComponent<Transform>();
				t.SetParent(m_playBonusNoticeRoot, false);
				float y = -stride * i;
				t.localPosition = new Vector3(0f, y, 0f);
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				m_playBonusNoticeList[i] = obj.GetComponent<BCR_TPS_UIPlayBonusNotice>();
			}
			// Empties the request queue and initialises every slot, so the IsEnd-based slot
			// searches start from a known state.
			ResetPlayBonusNotice();
		}

		{
			m_bonusScorePool = new BCR_TPS_ObjectPool<BCR_TPS_UIBonusScore>();
			const int bonusScorePoolCount = 4;
			m_bonusScorePool.Create(m_bonusScroePrefab.gameObject, bonusScorePoolCount);
			m_bonusScorePool.SetParent(transform);
		}
		
		{
			m_damagePopupPool = new BCR_TPS_ObjectPool<BCR_TPS_UIDamagePopup>();
			const int damagePopupPoolCount = 12;
			m_damagePopupPool.Create(m_damagePopupPrefab.gameObject, damagePopupPoolCount);
			m_damagePopupPool.SetParent(m_damagePopupRoot);
		}
		
		{
			m_granadeIconPool = new BCR_TPS_ObjectPool<BCR_TPS_UIGrenadeIcon>();
			const int granadeIconPoolCount = 5;
			m_granadeIconPool.Create(m_grenadeIconPrefab.gameObject, granadeIconPoolCount);
			m_granadeIconPool.SetParent(m_grenadeIconRoot);
		}
		
		{
			m_attackSignPool = new BCR_TPS_ObjectPool<BCR_TPS_UIAttackSign>();
			const int attackSignCount = 16;
			m_attackSignPool.Create(m_attackSignPrefab.gameObject, attackSignCount);
			m_attackSignPool.SetParent(m_attackSignRoot);
		}
		
		{
			m_enemyLifeGaugePool = new BCR_TPS_ObjectPool<BCR_TPS_UILife>();
			const int enemyCount = 10;
			m_enemyLifeGaugePool.Create(m_enemyLifeGaugePrefab.gameObject, enemyCount, false);
			m_enemyLifeGaugePool.SetParent(m_lifeGaugeRoot);
		}
		
		{
			// Only one boss gauge exists, so PopEnemyLifeGauge(true) always returns this same
			// instance.
			m_bossLifeGauge = (Instantiate(m_bossLifeGaugePrefab.gameObject) as GameObject).GetComponent<BCR_TPS_UILife>();
			m_bossLifeGauge.transform.SetParentKeepLocalTransform(m_lifeGaugeRoot);
			m_bossLifeGauge.SetActive(false);
		}
		
		{
			m_weakPointGaugePool = new BCR_TPS_ObjectPool<BCR_TPS_UIWeakPointGauge>();
			const int weakPointCount = 8;
			m_weakPointGaugePool.Create(m_weakPointGaugePrefab.gameObject, weakPointCount, true);
			m_weakPointGaugePool.SetParent(m_weakPointGaugeRoot);
		}
		
		// Name plates stay hidden until SetupUserNamePlate turns the root on for the first
		// attached name.
		SetUserNamePlateEnable(false);
		
		// Registers only when a manager instance exists, yet later calls such as Setup use
		// m_manager without a null check.
		m_manager = BCR_TPS_Manager.Instance;
		if (m_manager != null) {
			m_manager.EntryUI(this);
		}
	}
	
	private void Start() {
		// Immediate mode shows 0 at once and marks the score as settled, so UpdateScore does
		// nothing until the first change.
		SetScore(0, true);
		ResetCombo();
	}
	
	private void Update() {
		UpdatePlayBonusNotice();
		UpdateScore();
		UpdateUserNamePlate();
	}
	
	private void LateUpdate() {
	}
	
	//============================================================
	// Public methods
	//============================================================
	public void LoadAsset(BCR_TPS_GameMode a_gameMode) {
		// Stores the game mode and loads per-mode assets; this must run before Setup, which reads
		// m_gameMode and m_characterParameter set here.
		m_gameMode = a_gameMode;
		
		m_continueFlow.LoadAsset();
		
		int[] itemIdList = m_gameMode.GetItemIdList();
		// Buttons beyond the number of item ids are marked empty. For example, 3 buttons and 2 ids
		// load the first two and empty the third; ids beyond the button count are ignored.
		for (int i = 0; i < m_itemButtonList.Length; ++i) {
			if (i < itemIdList.Length) {
				m_itemButtonList[i].LoadAsset(itemIdList[i]);
			} else {
				m_itemButtonList[i].SetEmpty(true);
			}
		}
		
		SupportUser supportUser = m_gameMode.GetSupportUser();
		BCR_List_Character friendCharacterParam = null;
		BCR_List_Armour friendSubWeapon = null;
		var playerBuilderList = m_gameMode.GetPlayerBuilderList();
		// With a support user, the cut-in is loaded for the first player builder and the friend.
		// The friend's character and the first equipped armour of type 3 are looked up for the
		// pause screen.
		if (supportUser != null) {
			BCR_TPS_Actor.Parameter.Burst friendBurst = m_gameMode.GetFriendBurst();
			m_burstCutIn.LoadAsset(playerBuilderList[0].GetCharacterId(), supportUser.chara, playerBuilderList[0].GetBurstName(), friendBurst.name);
			friendCharacterParam = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(supportUser.chara);
			foreach (UserArmour item in supportUser.eq_armours) {
				BCR_List_Armour equipment = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(item.id);
				if (equipment.type == 3) {
					friendSubWeapon = equipment;
					break;
				}
			}
		} else {
			// Without a support user the cut-in loads four player characters, so the builder list
			// must hold at least four entries. The burst names and user names of all builders are
			// joined with no separator.
			var burstName = new System.Text.StringBuilder();
			var userName = new System.Text.StringBuilder();
			for (int i = 0; i < playerBuilderList.Count; i++) {
				burstName.Append(playerBuilderList[i].GetBurstName());
				userName.Append( playerBuilderList[i].GetUserName() );
			}
			m_burstCutIn.LoadAsset(playerBuilderList[0].GetCharacterId(),
			                       playerBuilderList[1].GetCharacterId(),
			                       playerBuilderList[2].GetCharacterId(),
			                       playerBuilderList[3].GetCharacterId(),
			                       burstName.ToString(),
			                       userName.ToString() );
		}
		
		string missionGoal = m_gameMode.GetMissionGoalText();
		
		m_characterParameter = null;
		BCR_List_Armour equipmentParameter = null;
		foreach (var playerBuilder in playerBuilderList) {
			// Picks the builder whose unique id matches the local user id. If several match, the
			// last one wins; if none match, m_characterParameter stays null, and Setup and
			// StartGame then dereference it.
			if (playerBuilder.GetUniqueId() == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId()) {
				m_characterParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(playerBuilder.GetCharacterId());
				equipmentParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(playerBuilder.GetAccessoryId());
			}
		}
		m_pauseUI.LoadAsset(missionGoal, m_characterParameter, equipmentParameter,
		                    friendCharacterParam, friendSubWeapon);
	}
	
	public void Setup(string a_captionFullText) {
		// Anchors are adjusted before the game area is measured from the corner transforms.
		for (int i = 0; i < m_anchorList.Length; ++i) {
			m_anchorList[i].Adjust();
		}
		
		// The game area is a box in this object's local space spanning the two corners. For
		// example, max (400, 300) and min (-400, -300) give size (800, 600, 1) centred at (0, 0,
		// 100).
		m_gameArea = gameObject.AddComponent<BoxCollider>();
		Vector3 max = transform.InverseTransformPoint(m_gameAreaMax.position);
		Vector3 min = transform.InverseTransformPoint(m_gameAreaMin.position);
		m_gameArea.size = new Vector3(max.x - min.x, max.y - min.y, 1f);
		m_gameArea.center = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, 100f);
		
		PlayFrameAnimation(FrameAnimation.Normal);
		
		var mainPlayer = m_manager.GetPlayer();
		Transform mainPlayerTransform = mainPlayer.GetTransform();
		// Every pooled grenade icon receives the main player's transform here, so icons popped
		// later need no further player setup.
		for (int i = 0; i < m_granadeIconPool.Count; ++i) {
			m_granadeIconPool.GetComponent(i).SetPlayer(mainPlayerTransform);
		}
		
		m_enhance.SetTarget(mainPlayer);

		// The HUD starts with both the game UI and the cut-scene layer hidden; SetGameMode or
		// SetCutSceneMode later chooses which one to show.
		SetGameUIActive(false);
		m_cutSceneUI.SetActive(false);
		
		SetNightVisionEnable(false);

		{
			BCR_TPS_NextScene continueNextScene = BCR_TPS_NextScene.None;
			bool popupContinue = false;
			// Solo play continues to battle select with a continue popup and shows the item
			// buttons. Multiplayer goes to the result with no popup, shows chat buttons instead
			// and sets up the aimed sign.
			if (!m_manager.IsMultiPlayMode()) {
				continueNextScene = BCR_TPS_NextScene.BattleSelect;
				popupContinue = true;
				SetItemButtonVisible(true);
				SetChatButtonVisible(false);
			} else {
				continueNextScene = BCR_TPS_NextScene.Result;
				popupContinue = false;
				SetItemButtonVisible(false);
				SetChatButtonVisible(true);
				m_aimedSign.Setup();
			}
			m_gameOverUI.Setup(m_gameMode.GetMissionGoal(), m_gameMode.GetMissionGoalText(), continueNextScene, popupContinue, m_characterParameter);
		}
		

		// Hands the full caption text to the caption display ahead of play; m_characterParameter
		// must already be set by LoadAsset.
		m_captionDisplay.SetPlayableCharacterId(m_characterParameter.id);
		m_captionDisplay.RequestCharactersInTexture(a_captionFullText);
		
		m_captionRoot.SetActive(false);
	}
	
	public void Cleanup() {
		// Destroys the cut-in object, so PlayBurstCutIn and IsBurstCutInPlaying must not be called
		// after this.
		Destroy(m_burstCutIn.gameObject);
	}
	
	public void PlayFrameAnimation(FrameAnimation a_animation) {
		m_lastFrameAnimation = a_animation;
		
		// Play followed by Rewind restarts the clip from its first frame on every frame animation,
		// even when the same clip was already playing.
		for (int i = 0; i < m_frameAnimatoinList.Length; ++i) {
			m_frameAnimatoinList[i].Play(FrameAnimationNameList[(int)a_animation]);
			m_frameAnimatoinList[i].Rewind(FrameAnimationNameList[(int)a_animation]);
		}
	}
	
	public bool IsFrameAnimationPlaying() {
		for (int i = 0; i < m_frameAnimatoinList.Length; ++i) {
			// Returns true while any one of the frame animations is still running.
			if (m_frameAnimatoinList[i].isPlaying) return true;
		}
		return false;
	}
	
	public FrameAnimation GetLastFrameAnimation() {
		return m_lastFrameAnimation;
	}
		
	public BoxCollider GetGameArea() {
		return m_gameArea;
	}
	
	public void OpenUserStatus() {
		m_userStatusDisplay.Open();
	}
	
	public void CloseUserStatus() {
		m_userStatusDisplay.Close();
	}
	
	public BCR_TPS_UIItemButton[] GetItemButtonList() {
		return m_itemButtonList;
	}
	
	public void SetItemButtonVisible(bool a_visible) {
		for (int i = 0; i < m_itemButtonList.Length; ++i) {
			m_itemButtonList[i].SetVisible(a_visible);
		}
	}

	public void SetChatButtonVisible(bool a_visible) {
		for (int i = 0; i < m_chatButtonList.Length; ++i) {
			m_chatButtonList[i].SetVisible(a_visible);
		}
	}

	/// <summary>
	/// Blocks every chat button for the given duration; OnChatButtonTap uses 5 seconds after each
	/// send.
	/// </summary>
	private void DisableChatButton(float a_disableDuration) {
		for (int i = 0; i < m_chatButtonList.Length; ++i) {
			m_chatButtonList[i].Disable(a_disableDuration);
		}
	}

	public BCR_TPS_UIChatLabel PopChatLabel() {
		// Returns the first label that is not playing, or null when all labels are busy, so
		// callers must handle null.
		for (int i = 0; i < m_chatLabelList.Length; ++i) {
			BCR_TPS_UIChatLabel component = m_chatLabelList[i];
			if (!component.IsPlaying()) {
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Sends the chat index to the manager, locks all chat buttons for 5 seconds and plays the
	/// select sound.
	/// </summary>
	private void OnChatButtonTap(int a_buttonIndex) {
		BCR_TPS_Manager.Instance.SendChat(a_buttonIndex);
		DisableChatButton(5.0f);
		BCR_TPS_Audio.Instance.Play("sys_select0");
	}
	
	public void OpenItemShopWindow(int a_itemId, System.Action a_yes, System.Action a_no) {
		BCR_PopupManager.Instance.OpenWindow3010(m_itemShopWindowPrefab, a_itemId, a_no, a_yes);
	}
	
	public Transform GetTutorialRoot() {
		return m_tutorialRoot;
	}
	
	public void OpenTipsWindow(string a_text) {
		m_tipsWindow.Open(a_text);
	}
	
	public void CloseTipsWindow() {
		m_tipsWindow.Close();
	}
	
	/// <summary>
	/// Reads only the first touch. A press records the control it lands on, a swipe during the hold
	/// clears that record, and a release or cancel fires the recorded control's action. A touch
	/// that starts outside every control leaves the state at None and does nothing.
	/// </summary>
	public void UpdateInput() {
		if (!m_inputEnable) {
			return;
		}
		
		if (BCR_TPS_Input.GetTouchCount() <= 0) {
			return;
		}
		BCR_TPS_Input.Touch touch = BCR_TPS_Input.GetTouch(0);
		switch(touch.phase) {
		case TouchPhase.Began:
			Camera uiCamera = BCR_TPS_Camera.GetUICamera();
			Ray uiRay = uiCamera.ScreenPointToRay(touch.position);
			// Hit tests run in this order and the first hit wins, so overlapping controls resolve
			// toward the pause button. The chat button list must hold at least three entries.
			if (m_pauseButton.Raycast(uiRay)) {
				m_touchState = TouchState.PauseButtonHold;
			} else if (m_chatButtonList[0].Raycast(uiRay)) {
				m_touchState = TouchState.ChatButtonLeftHold;
			} else if (m_chatButtonList[1].Raycast(uiRay)) {
				m_touchState = TouchState.ChatButtonCenterHold;
			} else if (m_chatButtonList[2].Raycast(uiRay)) {
				m_touchState = TouchState.ChatButtonRightHold;
			} else if (m_cutSceneSkipButton.Raycast(uiRay)) {
				m_touchState = TouchState.CutSceneSkipButtonHold;
			} else if (m_cutScenePauseButton.Raycast(uiRay)) {
				m_touchState = TouchState.CutScenePauseButtonHold;
			}else if (m_telop.Raycast(uiRay)) {
				m_touchState = TouchState.OutlineHold;
			}
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (m_touchState != TouchState.None) {
				if (BCR_TPS_Input.IsSwipe(0)) {
					m_touchState = TouchState.None;
				}
			}
			break;
		case TouchPhase.Canceled:
		case TouchPhase.Ended:
			switch(m_touchState) {
			case TouchState.PauseButtonHold:
				// A pause tap is acted on only while the pause button is visible.
				if (IsPauseMenuEnable()) {
					m_manager.OnPauseButtonTap();
				}
				break;
			case TouchState.ChatButtonLeftHold:
				OnChatButtonTap(0);
				break;
			case TouchState.ChatButtonCenterHold:
				OnChatButtonTap(1);
				break;
			case TouchState.ChatButtonRightHold:
				OnChatButtonTap(2);
				break;
			case TouchState.CutSceneSkipButtonHold:
				OnCutSceneSkipButtonTap();
				break;
			case TouchState.CutScenePauseButtonHold:
				OnCutScenePauseButtonTap();
				break;
			case TouchState.OutlineHold:
				m_telop.OnSkip();
				break;
			}
			// Cleared after every release, so the next touch starts fresh.
			m_touchState = TouchState.None;
			break;
		}
	}
	
	public void SetInputEnable(bool a_enabled)	{
		// The touch state resets only on an actual change, so a press held across a disable and
		// re-enable cannot fire on release.
		if (m_inputEnable != a_enabled) {
			m_inputEnable = a_enabled;
			m_touchState = TouchState.None;
		}
	}
	
	public BCR_TPS_PlayerController GetPlayerController() {
		return m_playerController;
	}

	private void SetGameUIActive(bool a_active) {
		// Damage popups and stains are cleared whenever the game UI is hidden, so they are gone
		// when it is shown again.
		if (!a_active) {
			ClearDamagePopup();
			ClearStainEffect();
		}
		m_gameUI.SetActive(a_active);
	}
	
	public void SetGameMode() {
		SetGameUIActive(true);
		m_cutSceneUI.SetActive(false);
		
		m_captionRoot.SetActive(true);
		
		// The damage frame is not restarted on return to the game; any other remembered frame
		// state is restarted.
		if (m_lastFrameAnimation != FrameAnimation.Damage) {
			PlayFrameAnimation(m_lastFrameAnimation);
		}
	}

	public void SetTargetEncounterMode() {
		SetGameUIActive(false);
		m_cutSceneUI.SetActive(false);
		
		m_captionRoot.SetActive(false);
	}

	public void SetGameOverMode() {
		SetGameUIActive(false);
		m_cutSceneUI.SetActive(false);
		
		m_captionRoot.SetActive(false);
	}
	
	public void SetPauseMenuEnable(bool a_enabled) {
		m_pauseButton.SetVisible(a_enabled);
	}
	
	public bool IsPauseMenuEnable() {
		// The pause button's visibility also serves as the flag for whether the pause menu may
		// open.
		return m_pauseButton.IsVisible();
	}
	
	public void SetPauseMode() {
		SetGameUIActive(false);
		m_cutSceneUI.SetActive(false);
	}
	
	public void SetCutSceneMode(bool a_skipEnabled) {
		SetGameUIActive(false);
		m_cutSceneUI.SetActive(true);
		
		m_captionRoot.SetActive(true);
		
		// One flag controls both the skip and pause buttons. The skip button is re-enabled each
		// time because a previous skip tap disabled it.
		m_cutSceneSkipButton.SetVisible(a_skipEnabled);
		m_cutSceneSkipButton.SetEnable(true);
		m_cutScenePauseButton.SetVisible(a_skipEnabled);
	}
	
	private void OnCutSceneSkipButtonTap() {
		// Disabling the skip button and hiding the pause button keeps a second tap from landing
		// while the skip or the prompt is handled.
		m_cutSceneSkipButton.SetEnable(false);
		m_cutScenePauseButton.SetVisible(false);
		
		// If auto skip is not yet saved and this battle was cleared before, the cut scene pauses
		// and a yes/no window asks about auto skip. Otherwise the cut scene is skipped at once.
		if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetCutSceneSkip() &&
		    m_manager.IsBattleClearedBefore()) {
			m_manager.PauseCutScene(true);
			BCR_TPS_PopupWindow.OpenCutSceneAutoSkipWindow(m_cutSceneAutoSkipWindow,
			 		OnCutSceneAutoSkip_Yes, OnCutSceneAutoSkip_No);
			BCR_TPS_Audio.Instance.Play("sys_pause");
		} else {
			m_manager.SkipCutSceneMode();
		}
	}
	
	/// <summary>
	/// Yes saves the auto skip setting before skipping, so later cleared battles skip without
	/// asking; No skips without saving it.
	/// </summary>
	private void OnCutSceneAutoSkip_Yes() {
		BCR_TPS_PopupWindow.Close();
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetCutSceneSkip(true);
		m_manager.SkipCutSceneMode();
	}
	
	private void OnCutSceneAutoSkip_No() {
		BCR_TPS_PopupWindow.Close();
		m_manager.SkipCutSceneMode();
	}
	
	private void OnCutScenePauseButtonTap() {
		// Toggles against the manager's current pause state. Pausing is allowed only after the
		// screen fade has finished; otherwise the tap does nothing.
		bool pause = !m_manager.IsCutScenePause();
		if (pause) {
			if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
				m_manager.PauseCutScene(true);
				m_cutScenePauseButton.Off();
				BCR_TPS_Audio.Instance.Play("sys_pause");
			}
		} else {
			m_manager.PauseCutScene(false);
			m_cutScenePauseButton.On();
		}
	}
	
	public void SetResultMode() {
		// Result mode shows the game UI again but deactivates the listed nodes, and nothing in
		// this class turns them back on.
		SetGameUIActive(true);
		m_cutSceneUI.SetActive(false);
		
		for (int i = 0; i < m_deactiveNodesOnResult.Length; ++i) {
			m_deactiveNodesOnResult[i].SetActive(false);
		}
	}
	
	public void SetNightVisionEnable(bool a_enabled) {
		m_nightVision.SetActive(a_enabled);
	}
	
	public BCR_TPS_UILife PopEnemyLifeGauge(bool a_boss) {
		// A boss request returns the single shared boss gauge; any other request pops one from the
		// pool of 10.
		return a_boss ?
			m_bossLifeGauge :
			m_enemyLifeGaugePool.PopComponent();
	}
	
	public BCR_TPS_UILife FindEnemyLifeGauge(BCR_TPS_Object a_enemy) {
		// Searches all pooled gauges in order; returns null when no gauge targets the enemy.
		for (int i = 0; i < m_enemyLifeGaugePool.Count; ++i) {
			BCR_TPS_UILife lifeGauge = m_enemyLifeGaugePool.GetComponent(i);
			if (lifeGauge.GetTarget() == a_enemy) {
				return lifeGauge;
			}
		}
		return null;
	}
	
	public BCR_TPS_UIWeakPointGauge PopWeakPointGauge() {
		return m_weakPointGaugePool.PopComponent();
	}
	
	public void PopGrenadeIcon(BCR_TPS_Grenade a_grenade) {
		// The popped icon only needs its grenade, because Setup already gave every icon the player
		// transform.
		BCR_TPS_UIGrenadeIcon icon = m_granadeIconPool.PopComponent();
		icon.Bind(a_grenade);
	}
	
	public void PopAttackSign(BCR_TPS_Actor a_enemy, Transform a_locator) {
		// No sign is popped while its root is inactive in the hierarchy.
		if (!m_attackSignRoot.gameObject.activeInHierarchy) {
			return;
		}
		BCR_TPS_UIAttackSign attackSign = m_attackSignPool.PopComponent();
		attackSign.Play(a_enemy, a_locator);
	}
	
	public BCR_TPS_UIAttackSign FindActiveAttackSign() {
		// Returns the first sign that has not ended, or null if every sign has ended.
		for (int i = 0; i < m_attackSignPool.Count; ++i) {
			BCR_TPS_UIAttackSign attackSign = m_attackSignPool.GetComponent(i);
			if (!attackSign.IsEnd()) {
				return attackSign;
			}
		}
		return null;
	}
	
	public void PopupDamage(int a_damage, Transform a_transform, Vector3 a_position, BCR_TPS_DamageEffect a_effect) {
		BCR_TPS_UIDamagePopup popup = m_damagePopupPool.PopComponent();
		
		// 数字ずつが重ならないようにセット方向を分散させる
		m_damagePopupAngle = Random.Range(m_damagePopupAngle, m_damagePopupAngle + 180f);
		// The direction is drawn from [angle, angle + 180], then the base moves on by 90 degrees.
		// For example, starting from 0, a draw of 90 gives an offset of (0, 32), and the next draw
		// comes from [180, 360].
		const float displacement = 32f;
		Vector2 displacementXY;
		float rad = m_damagePopupAngle * Mathf.Deg2Rad;
		displacementXY.x = Mathf.Cos(rad) * displacement;
		displacementXY.y = Mathf.Sin(rad) * displacement;
		popup.Popup(a_damage, a_transform, a_position, displacementXY, a_effect);
		m_damagePopupAngle += 90f;
	}
	
	public void ClearDamagePopup() {
		for (int i = 0; i < m_damagePopupPool.Count; ++i) {
			BCR_TPS_UIDamagePopup popup = m_damagePopupPool.GetComponent(i);
			popup.Clear();
		}
	}
	
	private BCR_TPS_UIBonusScore PopupBonusScore(int a_score) {
		// In solo play a bonus score object travels to the score display and adds its value
		// through OnBonusScoreApply. In multiplayer the score is added immediately and null is
		// returned.
		if (!m_manager.IsMultiPlayMode()) {
			BCR_TPS_UIBonusScore bonusScore = m_bonusScorePool.PopComponent();
			Transform scoreTransform = m_scoreUI.GetComponent<Transform>();
			bonusScore.SetScore(a_score, scoreTransform, OnBonusScoreApply);
			return bonusScore;
		} else {
			m_manager.AddScore(a_score);
			return null;
		}
	}

	public void PopupEnemyKillBonus(Transform a_transform, Vector3 a_position, int a_killBonus, BCR_TPS_UIBonusIcon.BonusType a_playBonus, int a_playBonusScore) {
		// The kill bonus popup appears only for values the popup class accepts, while the play
		// bonus is always passed on (NoticePlayBonus drops None).
		if (BCR_TPS_UIScorePopup.IsAcceptedKillBonus(a_killBonus)) {
			BCR_TPS_UIScorePopup killBonus = m_killBonusPool.PopComponent();
			killBonus.Popup(a_killBonus, a_transform, a_position, OnEnemyKillBonusPopup);
		}
		
		NoticePlayBonus(a_playBonus, a_playBonusScore);
	}
	
	// キルボーナスポップ時にコールバックされる
	private BCR_TPS_UIBonusScore OnEnemyKillBonusPopup(BCR_TPS_KillBonus a_killBonus) {
		// Looks up the score for the kill bonus value in the KillBonus parameter table, then sends
		// it down the same solo/multiplayer path as other bonus scores.
		int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(BCR_Define_TPS_ParamsCategory.KillBonus, (int)a_killBonus);
		return PopupBonusScore(bonusScore);
	}
	
	// ボーナススコアがスコア表示に到達したときに呼ばれる
	private void OnBonusScoreApply(int a_score) {
		BCR_TPS_Manager.Instance.AddScore(a_score);
	}
	
	// プレイボーナスの通知リクエストを追加する
	public void NoticePlayBonus(BCR_TPS_UIBonusIcon.BonusType a_playBonus, int a_score) {
		// None is ignored, so callers can report a kill that carries no play bonus.
		if (a_playBonus != BCR_TPS_UIBonusIcon.BonusType.None) {
			var request = new PlayBonusNoticeRequest();
			request.bonusType = a_playBonus;
			request.score = a_score;
			m_playBonusNoticeRequestQueue.Enqueue(request);
		}
	}

	/// <summary>
	/// Settles all pending bonus score at once. Queued play bonus scores are added directly, every
	/// kill bonus popup is cancelled and its remaining bits are scored, and the bonus score objects
	/// are stopped.
	/// </summary>
	public void ApplyBonusScoreImmediate() {
		// プレイボーナスで入った分の処理
		while (m_playBonusNoticeRequestQueue.Count > 0) {
			PlayBonusNoticeRequest request = m_playBonusNoticeRequestQueue.Dequeue();
			m_manager.AddScore(request.score);
		}

		// キルボーナスで入った分の処理
		for (int i = 0; i < m_killBonusPool.Count; ++i) {
			BCR_TPS_UIScorePopup component = m_killBonusPool.GetComponent(i);
			int remainBonus = component.Cancel();
			// Bits 0 to 12 of the value from Cancel are checked, and each set bit j adds the
			// KillBonus parameter at index j; for example, 0b101 adds the scores at indices 0 and
			// 2.
			for (int j = 0; j < 13; ++j) {
				if ((remainBonus & (1 << j)) != 0) {
					int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(BCR_Define_TPS_ParamsCategory.KillBonus, j);
					m_manager.AddScore(bonusScore);
				}
			}
		}

		// キルボーナスがプレイボーナス通知になり、プレイボーナスに加算されたぶんの処理
		for (int i = 0; i < m_bonusScorePool.Count; ++i) {
			BCR_TPS_UIBonusScore component = m_bonusScorePool.GetComponent(i);
			// The bonus score objects are only stopped here; this loop itself adds nothing to the
			// manager.
			component.Stop();
		}

	}
	
	public void NoticeGameClearBonus(BCR_TPS_ClearBonus a_clearBonus, float a_displayTime, float a_delayTime) {
		// The clear bonus goes into the first slot that has ended; if every slot is busy, it is
		// not shown.
		for (int i = 0; i < m_playBonusNoticeList.Length; ++i) {
			if (m_playBonusNoticeList[i].IsEnd()) {
				m_playBonusNoticeList[i].Play(a_clearBonus, a_displayTime, a_delayTime);
				break;
			}
		}
	}
	
	public bool IsPlayBonusNoticeEnd() {
		// Reports finished only when no request is queued and every slot has ended.
		if (m_playBonusNoticeRequestQueue.Count > 0) {
			return false;
		}
		for (int i = 0; i < m_playBonusNoticeList.Length; ++i) {
			if (!m_playBonusNoticeList[i].IsEnd()) {
				return false;
			}
		}
		return true;
	}
	
	private void UpdatePlayBonusNotice() {
		// プレイボーナス通知キューの処理
		if (m_playBonusNoticeRequestQueue.Count == 0) {
			return;
		}
		// A request waits until slot 0 reports it can be cancelled, so notices always start in
		// slot 0, one at a time, at most one per frame.
		if (!m_playBonusNoticeList[0].CanCancel()) {
			return;
		}
		
		PlayBonusNoticeRequest request = m_playBonusNoticeRequestQueue.Dequeue();
		BCR_TPS_UIBonusScore bonusScore = null;
		// A zero or negative score still shows the notice but creates no bonus score.
		if (request.score > 0) {
			bonusScore = PopupBonusScore(request.score);
		}
		m_playBonusNoticeList[0].Play(request.bonusType, 0.5f, bonusScore);
	}
	
	public void ResetPlayBonusNotice() {
		m_playBonusNoticeRequestQueue.Clear();
		for (int i = 0; i < m_playBonusNoticeList.Length; ++i) {
			m_playBonusNoticeList[i].Initialize();
		}
	}
	
	public void SetComboEffectiveTime(float a_normalizedTime) {
		// The gauge is shown on first use; its x scale is the normalised time, so 0.25 scales it
		// to a quarter on x.
		if (!m_comboEffectiveUI.activeInHierarchy) {
			m_comboEffectiveUI.SetActive(true);
		}
		m_comboEffectiveGauge.SetScale(new Vector3(a_normalizedTime, 1f, 1f));
	}
	
	public void SetComboCount(int a_comboCount) {
		if (!m_comboUI.activeInHierarchy) {
			m_comboUI.SetActive(true);
		}

		m_comboCountUI.SetNumber(a_comboCount);
	}
	
	public void ResetCombo() {
		// Both combo displays stay hidden until the next SetComboCount or SetComboEffectiveTime
		// shows them.
		m_comboUI.SetActive(false);
		m_comboEffectiveUI.SetActive(false);
	}

	/// <summary>
	/// Immediate mode shows the value at once and marks the ease finished. Otherwise the ease
	/// restarts from the currently shown value toward the new one.
	/// </summary>
	public void SetScore(int a_score, bool a_immediate) {
		if (a_immediate) {
			m_syncStartScore = m_displayScore;
			m_score = a_score;
			m_scoreUI.SetNumber(m_score);
			m_scoreSyncTimer = 1f;
		} else {
			m_syncStartScore = m_displayScore;
			m_score = a_score;
			m_scoreSyncTimer = 0f;
		}
	}
	
	public bool IsScoreFixed() {
		return m_scoreSyncTimer >= 1f;
	}
	
	private void UpdateScore() {
		if (IsScoreFixed()) {
			return;
		}
		// The timer advances by 0.5 per second of real delta time and is clamped to 1. For
		// example, easing from 1000 to 2000, after one second the timer is 0.5 and the shown value
		// is the EaseOut2 interpolation at 0.5, truncated to an int.
		m_scoreSyncTimer = Mathf.Clamp01(m_scoreSyncTimer + ScoreSyncSpeed * BCR_TPS_Time.GetRealDeltaTime());
		m_displayScore = BCR_TPS_Interpolation.Lerp(m_syncStartScore, m_score, m_scoreSyncTimer, BCR_TPS_Interpolation.Type.EaseOut2);
		m_scoreUI.SetNumber((int)m_displayScore);
	}
	
	private void CreateZoneGuide() {
		// Every guide icon is put on the TPS_UI layer.
		int uiLayer = LayerMask.NameToLayer("TPS_UI");

		m_playerIcon = (Instantiate(m_playerIconAsset) as GameObject);
		m_playerIcon.transform.SetParentKeepLocalTransform(m_zoneGuideLocator);
		m_playerIcon.layer = uiLayer;
		
		// Ten move point icons and nine links, one link between each adjacent pair, limit
		// UpdateZoneGuide to at most 10 points.
		m_movePointIconList = new GameObject[10];
		for (int i = 0; i < m_movePointIconList.Length; ++i) {
			GameObject moveCursor = (Instantiate(m_movePointIconAsset) as GameObject);
			moveCursor.transform.SetParentKeepLocalTransform(m_zoneGuideLocator);
			moveCursor.layer = uiLayer;
			m_movePointIconList[i] = moveCursor;
		}
		
		m_pointLinkIconList = new GameObject[9];
		for (int i = 0; i < m_pointLinkIconList.Length; ++i) {
			GameObject pointLink = (Instantiate(m_pointLinkIconAsset) as GameObject);
			pointLink.transform.SetParentKeepLocalTransform(m_zoneGuideLocator);
			pointLink.layer = uiLayer;
			m_pointLinkIconList[i] = pointLink;
		}
		
		// Starts with a single point and the player icon on it.
		UpdateZoneGuide(1, 0f);
	}
	
	public void UpdateZoneGuide(int a_movePointNum, float a_playerPoint) {
		// Zero or negative counts leave the guide unchanged. Counts above 10 would index past the
		// icon arrays, so callers must keep to 1 through 10.
		if (a_movePointNum <= 0) {
			return;
		}
		
		// Icons are centred on the locator. For 3 points, beginX = 96 * 2 / -2 = -96, so the icons
		// sit at -96, 0 and 96 and the links at -48 and 48. A player point of 1.5 puts the player
		// icon at 48.
		float beginX = MovePointIconStride * (a_movePointNum - 1) / -2;
		m_playerIcon.transform.localPosition = new Vector3(beginX + MovePointIconStride * a_playerPoint, 0f, -10f);
		
		int i = 0;
		for (; i < a_movePointNum; ++i) {
			m_movePointIconList[i].transform.localPosition = new Vector3(beginX, 0f, 0f);
			m_movePointIconList[i].gameObject.SetActive(true);
			if (i > 0) {
				m_pointLinkIconList[i - 1].transform.localPosition = new Vector3(beginX - PointLinkIconOffset, 0f, 0f);
				m_pointLinkIconList[i - 1].SetActive(true);
			}
			beginX += MovePointIconStride;
		}
		// The remaining icons, and the link before each, are hidden; the early return guarantees i
		// is at least 1 here.
		for (; i < m_movePointIconList.Length; ++i) {
			m_movePointIconList[i].SetActive(false);
			m_pointLinkIconList[i - 1].SetActive(false);
		}
	}
	
	public void PopupStainEffect() {
		m_stainEffect.Popup();
	}
	
	public void ClearStainEffect() {
		m_stainEffect.Clear();
	}

	public void StartGame(BCR_TPS_UIGameStart.EventCallback a_callback, string a_text) {
		// Needs the character parameter that LoadAsset sets.
		m_gameStartUI.Play(a_callback, a_text, m_characterParameter.id);
	}

	public BCR_TPS_UIPause GetPauseUI() {
		return m_pauseUI;
	}
	

	public BCR_TPS_UIGameOver GetGameOverUI() {
		return m_gameOverUI;
	}

	public BCR_TPS_ContinueFlow GetContinueFlow() {
		return m_continueFlow;
	}
	
	public BCR_TPS_UICaption GetCaption() {
		return m_captionDisplay;
	}
	
	public BCR_TPS_UICharacterName GetCharacterNameDisplay() {
		return m_characterNameDisplay;
	}
	
	public BCR_TPS_UITelop GetTelop() {
		return m_telop;
	}
	
	public void AttachUserNamePlate(BCR_TPS_Actor a_target, string a_name) {
		// The first attach creates the plates and turns their root on.
		if (m_playerNamePlateList == null) {
			SetupUserNamePlate();
		}
		// Takes the first free plate; when all ten are bound, the name is not shown. Nothing in
		// this class frees a plate again.
		for (int i = 0; i < m_playerNamePlateList.Length; ++i) {
			UserNamePlate namePlate = m_playerNamePlateList[i];
			if (namePlate.target == null) {
				namePlate.target = a_target;
				namePlate.label.text = a_name;
				break;
			}
		}
	}
	
	private void SetupUserNamePlate() {
		SetUserNamePlateEnable(true);
		
		// Ten plates are created inactive under the root; UpdateUserNamePlate activates the ones
		// that are bound.
		m_playerNamePlateList = new UserNamePlate[10];
		for (int i = 0; i < m_playerNamePlateList.Length; ++i) {
			UserNamePlate namePlate = new UserNamePlate();
			namePlate.gameObject = Instantiate(m_playerNamePlatePrefab.gameObject) as GameObject;
			namePlate.transform = namePlate.gameObject.GetComponent<Transform>();
			namePlate.transform.SetParent(m_playerNamePlateRoot, false);
			namePlate.transform.localRotation = Quaternion.identity;
			namePlate.transform.localScale = Vector3.one;
			namePlate.gameObject.SetActive(false);
			namePlate.label = namePlate.gameObject.GetComponent<UILabel>();
			namePlate.target = null;
			
			m_playerNamePlateList[i] = namePlate;
		}
	}
	
	public void SetUserNamePlateEnable(bool a_enabled) {
		m_playerNamePlateRoot.gameObject.SetActive(a_enabled);
	}
	
	private void UpdateUserNamePlate() {
		if (m_playerNamePlateList == null) {
			return;
		}
		// All work is skipped while the root is off, which SetUserNamePlateEnable(false) causes.
		if (!m_playerNamePlateRoot.gameObject.activeInHierarchy) {
			return;
		}

		for (int i = 0; i < m_playerNamePlateList.Length; ++i) {
			UserNamePlate namePlate = m_playerNamePlateList[i];
			if (namePlate.target == null) {
				continue;
			}
			
			bool visible = true;
			bool isEnemy = namePlate.target.ContainAttribute(BCR_TPS_Object.Attribute.Enemy);
			// Enemy plates hide while their actor is inactive or dead; plates for other actors
			// skip this check.
			if (isEnemy && (!namePlate.target.IsActive() || namePlate.target.IsDead())) {
				visible = false;
			} else {
				// Enemy plates follow the HUD bottom point and all other plates follow the HUD top
				// point.
				Vector3 baseWorldPosition = isEnemy ? namePlate.target.GetHUDBottom() : namePlate.target.GetHUDTop();
				Vector3 uiPosition = BCR_TPS_Camera.WorldToUIPoint(baseWorldPosition);

				// A negative z from WorldToUIPoint hides the plate. Otherwise the point is
				// converted into the root's local space and its z is flattened to 0.
				if (uiPosition.z >= 0) {
					visible = true;
					
					uiPosition = namePlate.transform.parent.InverseTransformPoint(uiPosition);
					uiPosition.z = 0f;
					namePlate.transform.localPosition = uiPosition;

				} else {
					visible = false;
				}
			}
			
			// SetActive is called only when visibility changes, not every frame.
			if (namePlate.gameObject.activeSelf != visible) {
				namePlate.gameObject.SetActive(visible);
			}
		}
	}
	
	public BCR_TPS_UIRankingList GetMultiBattleRankingList() {
		return m_multiBattleRankingList;
	}
	
	public BCR_TPS_UIRespawnWindow OpenRespawnWindow() {
		return BCR_TPS_PopupWindow.OpenRespawnWindow(m_respawnWindowPrefab);
	}

	/// <summary>
	/// This overload pairs a main and a support character, while the next one shows a single
	/// character with a user name; both rely on the cut-in object that Cleanup destroys.
	/// </summary>
	public void PlayBurstCutIn(int a_mainCharacterId, BCR_TPS_Actor.Parameter.Burst a_mainBurst,
	                           int a_supportCharacterId, BCR_TPS_Actor.Parameter.Burst a_supportBurst, Transform a_transform) {
		m_burstCutIn.Play(a_mainCharacterId, a_mainBurst, a_supportCharacterId, a_supportBurst, a_transform);
	}
	
	public void PlayBurstCutIn(int a_characterId, BCR_TPS_Actor.Parameter.Burst a_burst, string a_userName, Transform a_transform) {
		m_burstCutIn.Play(a_characterId, a_burst, a_userName, a_transform);
	}
	
	public bool IsBurstCutInPlaying() {
		return m_burstCutIn.IsPlaying();
	}
	
	public void ConsumeItem(int a_itemId) {
		// Only the first button holding the item is consumed; buttons that hold no item are
		// skipped.
		for (int i = 0; i < m_itemButtonList.Length; ++i) {
			BCR_List_Item item = m_itemButtonList[i].GetItem();
			if (item != null && item.id == a_itemId) {
				m_itemButtonList[i].ConsumeItem();
				break;
			}
		}
	}
	
	public void UpdateItemCount() {
		for (int i = 0; i < m_itemButtonList.Length; ++i) {
			m_itemButtonList[i].UpdateItemCount();
		}
	}
	
	public void SetMissionTimeVisible(bool a_visible) {
		m_missionTimeDispaly.SetVisible(a_visible);
	}
	
	public void SetMissionTime(int a_second) {
		m_missionTimeDispaly.SetTime(a_second);
	}
	
	public void SetDefeatCounterVisible(bool a_visible) {
		m_defeatCounterDispaly.SetVisible(a_visible);
	}

	public void SetDefaatNowCount(int a_second) {
		m_defeatCounterDispaly.SetNowCount(a_second);
	}
	
	public void SetDefaatTargetCount(int a_second) {
		m_defeatCounterDispaly.SetTargetCount(a_second);
	}
	
	public BCR_TPS_UIMissionGoalNotice GetMissionGoalNotice() {
		return m_missionGoalNotice;
	}

	
	public BCR_TPS_UIRescueButton GetRescueButton(int a_index) {
		// The index is not range checked, so it must fall within the configured rescue button
		// list.
		return m_rescueButtonList[a_index];
	}
	
	public void SetRescueButtonInputEnable(bool a_enabled) {
		for (int i = 0; i < m_rescueButtonList.Length; ++i) {
			m_rescueButtonList[i].SetInputEnable(a_enabled);
		}
	}
	
	public void SetRescueButtonVisible(bool a_visible) {
		// Visibility is set on the shared root, while input enabling goes to each button
		// separately.
		m_rescueButtonRoot.SetActive(a_visible);
	}
	
	public BCR_TPS_TargetEncounterDemo GetTargetEncounterDemo() {
		return m_targetEncounterDemo;
	}
	
	public void PlayBossDefeatNotice() {
		m_bossDefeatNotice.Play();
	}
}
