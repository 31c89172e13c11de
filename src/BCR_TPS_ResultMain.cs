/*
 * Drives the end-of-stage result screen. Gameplay code fills a Data record with kills, kill
 * bonuses, destroyed props, skulls and clear bonuses. Play then writes each category's numbers,
 * queues one points popup per category, feeds the three detail panels and starts the slide-in.
 * Update walks a state machine through SlideIn, PointsPopup, StarPopup, ButtonEnter and Active; in
 * PointsPopup each revealed amount restarts a count-up of the total, and in Active swipes turn the
 * panel pivot by 90 degrees. A touch during the popup phases jumps straight to Active, and the
 * forward button returns the state to Init, which IsEnd reports.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.ClientData;

[AddComponentMenu("BCR/TPS/TPS_ResultMain")]
public class BCR_TPS_ResultMain : MonoBehaviour
{
	//-----------------------------------------------
	// public define
	//-----------------------------------------------

	public enum EnemyIconType
	{
		/// <summary>
		/// Each icon type takes its own bit, so the masks can test a whole category with a bitwise
		/// AND: SoldierMask is 0x07, TankMask 0x18 and HeliMask 0x60.
		/// </summary>
		SoldierMiss   = 0x01 << 0,
		SoldierKill   = 0x01 << 1,
		SoldierHeadShotKill   = 0x01 << 2,
		TankMiss = 0x01 << 3,
		TankDestruction = 0x01 << 4,
		HeliMiss   = 0x01 << 5,
		HeliDestruction   = 0x01 << 6,
		SoldierMask = SoldierMiss | SoldierKill | SoldierHeadShotKill, TankMask = TankMiss | TankDestruction, HeliMask = HeliMiss | HeliDestruction,
	}
	// Bit positions of the kill bonus mask and its slots; equal to BCR_TPS_KillBonus (7 is its BreakShot).
	public enum ScoreType { HeadShotKill, ExplosionKill, LongRangeKill, TackleKill, MovingKill, CliffKill, GrenadeKill, StealthKill = 8, DangerReloadKill, DoubleKill, TripleKill, MultiKill, Count }

	public const EnemyIconType EnemyIconTypeSoldierMask = EnemyIconType.SoldierMiss | EnemyIconType.SoldierKill | EnemyIconType.SoldierHeadShotKill;
	/// <summary>
	/// Joins the tank and helicopter bits, giving 0x78.
	/// </summary>
	public const EnemyIconType EnemyIconTypeVehicleMask = EnemyIconType.TankMiss | EnemyIconType.TankDestruction | EnemyIconType.HeliMiss | EnemyIconType.HeliDestruction;

	/// <summary>
	/// IsSkullComplete is true once gold plus silver skull counts reach this.
	/// </summary>
	private const int SkullTotal = 6;

	// VFOV60 AspectRatio1.33
	private const float PanelCullingAngle = Mathf.Deg2Rad * 85.0f;

	/// <summary>
	/// Count and points pair used for each kill bonus slot and for each skull kind; both start at
	/// zero.
	/// </summary>
	public class Score
	{
		public int count;
		public int points;

		public Score()
		{
			this.count = 0;
			this.points = 0;
		}
	}

	/// <summary>
	/// Defaults to HandGunMaster with zero score; ReportClearBonus overwrites both.
	/// </summary>
	public class ClearBonus
	{
		public BCR_TPS_ClearBonus bonusType;
		public int score;

		public ClearBonus()
		{
			this.bonusType = BCR_TPS_ClearBonus.HandGunMaster;
			this.score = 0;
		}
	}

	/// <summary>
	/// Tally for one prop name; the category is kept from the first report for that name.
	/// </summary>
	public class Props
	{
		public BCR_TPS_Breakable.Category category;
		public int count;
		public int points;
	}

	/// <summary>
	/// Result tally gathered during play and read by Play. The constructor sizes the icon list from
	/// the enemy counts, and the Report methods and public fields update it.
	/// </summary>
	public class Data
	{
		public int enemyKillCount;
		public int enemyKillScore;
		public EnemyIconType[] enemyIconTypeList;
		public int enemySoliderNum;
		public Score[] enemyKillBonusList;
		public int propsDestructionCount;
		public Dictionary<string, Props> propsDestruction;
		public Score goldSkull;
		public Score silverSkull;
		public List<ClearBonus> clearBonusList;
		public int normalCardPackCount;
		public int rareCardPackCount;
		public int rank;
		public float clearTime;
		public int maxComboCount;

		/// <summary>
		/// Fills the icon list from the end backwards, so it reads soldiers, then tanks, then
		/// helicopters, all in their Miss state. For 2 soldiers, 1 tank and 1 heli: [SoldierMiss,
		/// SoldierMiss, TankMiss, HeliMiss].
		/// </summary>
		public Data(int a_enemySoldierNum, int a_enemyTankNum, int a_enemyHeliNum)
		{
			int enemyCount = a_enemySoldierNum + a_enemyTankNum + a_enemyHeliNum;
			this.enemyIconTypeList = new EnemyIconType[enemyCount];
			this.enemySoliderNum = a_enemySoldierNum;
			for (int i = 0; i < a_enemyHeliNum; ++i) {
				--enemyCount;
				this.enemyIconTypeList[enemyCount] = BCR_TPS_ResultMain.EnemyIconType.HeliMiss;
			}
			for (int i = 0; i < a_enemyTankNum; ++i) {
				--enemyCount;
				this.enemyIconTypeList[enemyCount] = BCR_TPS_ResultMain.EnemyIconType.TankMiss;
			}
			for (int i = 0; i < a_enemySoldierNum; ++i) {
				--enemyCount;
				this.enemyIconTypeList[enemyCount] = BCR_TPS_ResultMain.EnemyIconType.SoldierMiss;
			}

			// One Score per bit position 0 to 12, matching ScoreType.Count of 13.
			this.enemyKillBonusList = new Score[13];
			for (int i = 0; i < this.enemyKillBonusList.Length; ++i) {
				this.enemyKillBonusList[i] = new Score();
			}

			this.propsDestruction = new Dictionary<string, Props>();

			this.goldSkull = new Score();
			this.silverSkull = new Score();

			// Seven is only the starting capacity; further bonuses still grow the list.
			this.clearBonusList = new List<ClearBonus>(7);
		}

		/// <summary>
		/// The exact runtime type selects the tank or helicopter branch, and any other actor counts
		/// as a soldier. Each kill turns the first still-Miss icon of its kind into a kill icon, so
		/// icons fill in from the front of each group. The kill count and score grow even when no
		/// Miss icon is left.
		/// </summary>
		public void ReportEnemyKill(BCR_TPS_Actor a_enemy, int a_score, int a_killBonus)
		{
			if (a_enemy.GetType() == typeof(BCR_TPS_Tank)) {
				ReplaceEnemyIconType(EnemyIconType.TankMiss, EnemyIconType.TankDestruction);
			} else if (a_enemy.GetType() == typeof(BCR_TPS_Helicopter)) {
				ReplaceEnemyIconType(EnemyIconType.HeliMiss, EnemyIconType.HeliDestruction);
			} else if ((a_killBonus & 1) != 0) {
				ReplaceEnemyIconType(EnemyIconType.SoldierMiss, EnemyIconType.SoldierHeadShotKill);
			} else {
				ReplaceEnemyIconType(EnemyIconType.SoldierMiss, EnemyIconType.SoldierKill);
			}

			this.enemyKillCount++;
			this.enemyKillScore += a_score;
		}

		/// <summary>
		/// Changes only the first matching entry; when none matches, for example on more tank kills
		/// than tanks, the list stays as it is.
		/// </summary>
		private void ReplaceEnemyIconType(EnemyIconType a_target, EnemyIconType a_replace)
		{
			for (int i = 0; i < this.enemyIconTypeList.Length; ++i) {
				if (this.enemyIconTypeList[i] == a_target) {
					this.enemyIconTypeList[i] = a_replace;
					break;
				}
			}
		}

		/// <summary>
		/// The first report for a name creates its entry and fixes its category. The overall
		/// destruction count grows on every report, whatever the name.
		/// </summary>
		public void ReportPropsDestruction(string a_nameId, BCR_TPS_Breakable.Category a_category, int a_score)
		{
			Props props;
			if (!this.propsDestruction.TryGetValue(a_nameId, out props)) {
				props = new Props();
				this.propsDestruction.Add(a_nameId, props);
				props.category = a_category;
			}

			props.points += a_score;
			++props.count;
			++this.propsDestructionCount;
		}

		/// <summary>
		/// True only when the kill count equals the number of listed enemies; a stage with no
		/// enemies never qualifies.
		/// </summary>
		public bool IsTerminator()
		{
			if (this.enemyIconTypeList.Length > 0) {
				return this.enemyKillCount == this.enemyIconTypeList.Length;
			}
			return false;
		}

		public bool IsSkullComplete()
		{
			return (this.goldSkull.count + this.silverSkull.count) >= SkullTotal;
		}

		public bool IsDemolitionMan()
		{
			// Counts every prop report, including repeats of the same name.
			return this.propsDestructionCount >= 20;
		}

		public bool IsComboMaster()
		{
			// maxComboCount is written directly by the caller; 20 or more qualifies.
			return this.maxComboCount >= 20;
		}

		public void ReportClearBonus(BCR_TPS_ClearBonus a_clearBonus, int a_score)
		{
			ClearBonus clearBonus = new ClearBonus();
			clearBonus.bonusType = a_clearBonus;
			clearBonus.score = a_score;

			// Bonuses are kept in call order, which is the row order Play uses.
			this.clearBonusList.Add(clearBonus);
		}
	}

	public class ClearBonusContents
	{
		public int iconIndex;
		public string captionKey;
		public string descriptionKey;
	}

	/// <summary>
	/// Play indexes this table with (int)bonusType and reads only captionKey from it.
	/// </summary>
	public static readonly ClearBonusContents[] ClearBonusContentsTable = {			// order sync BCR_TPS_ClearBonus
	//	Icon Index								Caption Key							Description Key
		new ClearBonusContents {
			iconIndex = 16,							captionKey = "INGR_Menu_HandGunMaster",		descriptionKey = "INGR_Menu_HandGunMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 19,							captionKey = "INGR_Menu_AssaultRifleMaster",	descriptionKey = "INGR_Menu_AssaultRifleMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 18,							captionKey = "INGR_Menu_MachineGunMaster",	descriptionKey = "INGR_Menu_MachineGunMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 17,							captionKey = "INGR_Menu_SubMachineGunMaster",	descriptionKey = "INGR_Menu_SubMachineGunMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 20,							captionKey = "INGR_Menu_SniperRifleMaster",	descriptionKey = "INGR_Menu_SniperRifleMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 21,							captionKey = "INGR_Menu_ShotGunMaster",		descriptionKey = "INGR_Menu_ShotGunMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 22,							captionKey = "INGR_Menu_RocketLauncherMaster",	descriptionKey = "INGR_Menu_RocketLauncherMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 23,							captionKey = "INGR_Menu_GrenadeMaster",		descriptionKey = "INGR_Menu_GrenadeMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 24,							captionKey = "INGR_Menu_NoDamageClear",		descriptionKey = "INGR_Menu_NoDamageClear_Des",
		},
		new ClearBonusContents {
			iconIndex = 25,							captionKey = "INGR_Menu_SkullFullComplete",	descriptionKey = "INGR_Menu_SkullFullComplete_Des",
		},
		new ClearBonusContents {
			iconIndex = 26,							captionKey = "INGR_Menu_DemolitionMan",		descriptionKey = "INGR_Menu_DemolitionMan_Des",
		},
		new ClearBonusContents {
			iconIndex = 27,							captionKey = "INGR_Menu_Terminator",		descriptionKey = "INGR_Menu_Terminator_Des",
		},
		new ClearBonusContents {
			iconIndex = 28,							captionKey = "INGR_Menu_ComboMaster",		descriptionKey = "INGR_Menu_ComboMaster_Des",
		},
		new ClearBonusContents {
			iconIndex = 29,							captionKey = "INGR_Menu_Assassin",			descriptionKey = "INGR_Menu_Assassin_Des",
		},
	};

	//-----------------------------------------------
	// private members
	//-----------------------------------------------

	public Camera m_camera;
	/// <summary>
	/// Besides playing the intro, its transform's forward axis is the reference direction for panel
	/// culling in LateUpdate.
	/// </summary>
	public Animation m_slideInAnimation;
	public Transform m_panelRotationPivot;
	public float m_panelRotationSpeed = 180.0f;
	public BCR_TPS_Interpolation.Type m_panelRotationInterpolationType = BCR_TPS_Interpolation.Type.EaseOut2;
	/// <summary>
	/// The guide count sets the range that the active panel index wraps around.
	/// </summary>
	public Transform[] m_panelGuideArray;
	public Transform m_activePanelEffect;
	public Animation m_activePanelEffectAnim;

	public BCR_TPS_UIButton m_forwardButton;

	public BCR_TPS_ResultPoints m_totalKillPointsDisp;
	public BCR_TPS_UIDigitArray m_totalKillCountDips;

	public BCR_TPS_ResultPoints m_technicalBonusPointsDisp;
	public BCR_TPS_UIDigitArray m_technicalBonusCountDisp;

	public BCR_TPS_ResultPoints m_objectBreakPointsDips;
	public BCR_TPS_UIDigitArray m_objectBreakCountDips;

	[System.Serializable]
	public class ClearBonusDips
	{
		public UILabel caption;
		public BCR_TPS_ResultPoints points;
	}
	public ClearBonusDips[] m_clearBonusDispArray;

	public BCR_TPS_ResultPoints m_totalPointsDisp;
	public GameObject[] m_starArray;

	public Transform m_rewardRoot;

	public GameObject[] m_panelArray;
	public BCR_TPS_ResultKillPanel m_killIconPanel;
	public BCR_TPS_ResultDestructionPanel m_destructionPanel;
	public BCR_TPS_ResultClearBonusPanel m_clearBonusPanel;

	/// <summary>
	/// Added to the rotation pivot in Awake; UpdateActive drives it toward the accumulated yaw.
	/// </summary>
	private BCR_TPS_TweenTransform m_panelTween;
	/// <summary>
	/// Armed when a touch begins while no button holds the lock. The first swipe disarms it, so one
	/// touch turns the panels at most once.
	/// </summary>
	private bool m_isPanelRotationAccept;
	/// <summary>
	/// Target yaw in degrees, accumulated by ±90 per swipe and never wrapped.
	/// </summary>
	private float m_panelRotation;
	private int m_activePanelIndex;

	public BCR_TPS_ResultPointsPopupEffect m_pointsPopupEffectAsset;
	/// <summary>
	/// Pool of ten effects. Play enters three category popups plus one per shown clear bonus, so
	/// m_clearBonusDispArray must hold no more than seven rows.
	/// </summary>
	private BCR_TPS_ResultPointsPopupEffect[] m_pointsPopupEffectArray;
	private int m_popupPointsCount;
	public float m_pointsPopupInterval = 0.5f;
	private int m_pointsPopupIndex;
	private int m_totalPoints;
	public float m_pointsCountUpTime = 0.4f;
	/// <summary>
	/// The count-up eases the displayed total from start to end as the timer runs from 0 to 1.
	/// </summary>
	private float m_totalPointsCountUpStart;
	private float m_totalPointsCountUpEnd;
	private float m_totalPointsCountUpTimer;

	public float m_starPopupInterval = 0.5f;
	private int m_starPopupIndex;

	enum State
	{
		Init,
		SlideIn,
		PointsPopup,
		StarPopup,
		ButtonEnter,
		Active,
	}
	private State m_state;
	private float m_stateTimer;
	private bool m_isPanelCulling = true;

	private Data m_data;

	/// <summary>
	/// Transparent objects are sorted orthographically for this camera. Ten popup effects are
	/// pooled, inactive, under the first panel at identity local transform.
	/// </summary>
	private void Awake()
	{
		this.m_camera.transparencySortMode = TransparencySortMode.Orthographic;

		this.m_panelTween = this.m_panelRotationPivot.gameObject.AddComponent<BCR_TPS_TweenTransform>();
		
		this.m_forwardButton.SetEventCallback(this.OnForwardButtonEvent);

		this.m_pointsPopupEffectArray = new BCR_TPS_ResultPointsPopupEffect[10];
		for (int i = 0; i < this.m_pointsPopupEffectArray.Length; ++i) {
			var effectObject = GameObject.Instantiate(this.m_pointsPopupEffectAsset.gameObject) as GameObject;
			effectObject.transform.parent = this.m_panelArray[0].transform;
			effectObject.transform.localPosition = Vector3.zero;
			effectObject.transform.localRotation = Quaternion.identity;
			effectObject.transform.localScale = Vector3.one;
			effectObject.SetActive(false);
			this.m_pointsPopupEffectArray[i] = effectObject.GetComponent<BCR_TPS_ResultPointsPopupEffect>();
		}
		this.SetState(State.Init);
	}

	private void Start()
	{
		BCR_TPS_Manager tpsManager = BCR_TPS_Manager.Instance;
		// With a manager present the screen registers and waits hidden until Play reactivates it;
		// panel culling is used only in that case.
		if(tpsManager != null) {
			tpsManager.EntryResult(this);

			// 一旦 Active を false にして Start を走らせる。
			this.gameObject.SetActive(false);
			this.m_isPanelCulling = true;
		} else {
			this.m_isPanelCulling = false;
		}

		for (int i = 0; i < this.m_starArray.Length; ++i) {
			// Queue 4000 is Unity's overlay queue, so the stars draw after transparent geometry at
			// 3000.
			this.m_starArray[i].renderer.material.renderQueue = 4000;
		}

		this.ChangePanelGuide(0);
	}

	private void Update()
	{
		float deltaTime = BCR_TPS_Time.GetDeltaTime();

		switch (this.m_state) {
		case State.Init:
			break;
		case State.SlideIn:
			this.UpdateSlideIn();
			break;
		case State.PointsPopup:
			this.UpdatePointsPopup();
			break;
		case State.StarPopup:
			this.UpdateStarPopup();
			break;
		case State.ButtonEnter:
			this.UdpateButtonEnter();
			break;
		case State.Active:
			this.UpdateActive();
			break;
		}

		// The timer advances after the handler, so a state entered this frame already holds one
		// frame's delta when its handler next runs.
		this.m_stateTimer += deltaTime;
	}

	private void LateUpdate()
	{
		// カメラからの見切れを Animation で設定できないためここでは処理出来ない
		if(this.m_isPanelCulling) {

			for (int i = 0; i < this.m_panelArray.Length; ++i) {
				// Both forward vectors are unit length, so Acos of their dot product is the angle
				// between them. A panel stays active only while that angle is under 85 degrees, so
				// panels turned away by the pivot are switched off.
				float angle = Mathf.Acos(Vector3.Dot(this.m_panelArray[i].transform.forward, this.m_slideInAnimation.transform.forward));

				bool active = angle < PanelCullingAngle;

				if (this.m_panelArray[i].activeSelf != active) {
					this.m_panelArray[i].SetActive(active);
				}
			}
		}
	}

	// ------------------------------------------------
	// State
	// ------------------------------------------------

	private void SetState(State a_state)
	{
		// Clearing the timer makes the interval-based handlers count from the moment the state is
		// entered.
		this.m_stateTimer = 0.0f;
		this.m_state = a_state;
	}

	// ------------------------------------------------
	// SlideIn
	// ------------------------------------------------

	private void SlideIn()
	{
		this.m_slideInAnimation.Play();
		this.SetState(State.SlideIn);
	}

	private void UpdateSlideIn()
	{
		// Points popups start once the slide-in clip stops playing.
		if (!this.m_slideInAnimation.isPlaying) {
			this.PlayPointsPopup();
		}
	}

	// ------------------------------------------------
	// PointsPopup
	// ------------------------------------------------

	private void UpdatePointsPopup()
	{
		// A touch finishes everything at once and skips the rest of this frame's work.
		if (this.AcceptSkip()) {
			return;
		}

		// Count up
		{
			// The timer advances as a 0 to 1 fraction. With a 0.4 s count-up and a 0.02 s frame
			// the step is 0.05, so the total reaches its target in 20 frames.
			float countUpStep = 1.0f / this.m_pointsCountUpTime * BCR_TPS_Time.GetDeltaTime();

			this.m_totalPointsCountUpTimer = Mathf.Min(this.m_totalPointsCountUpTimer + countUpStep, 1.0f);
			// Eases from the total before the last reveal to the total after it.
			int dispPoints = (int)BCR_TPS_Interpolation.Lerp(this.m_totalPointsCountUpStart, this.m_totalPointsCountUpEnd, this.m_totalPointsCountUpTimer, BCR_TPS_Interpolation.Type.EaseOut2);
			this.m_totalPointsDisp.SetNumber(dispPoints);
		}

		// Popup points effect update.
		if (this.m_pointsPopupIndex < this.m_popupPointsCount) {
			// Popup n (counting from 1) may fire once the state time passes n-1 intervals. With
			// 0.5 s, the first fires at once, the second at 0.5 s and the third at 1.0 s, and at
			// most one fires per frame.
			int effectIndex = 1 + (int)(this.m_stateTimer / this.m_pointsPopupInterval);
			if (effectIndex > this.m_pointsPopupIndex) {
				this.m_pointsPopupEffectArray[this.m_pointsPopupIndex].Play();
				++this.m_pointsPopupIndex;
			}
		} else {
			// Moves on when the last queued popup's animation ends; earlier popups are not
			// checked.
			if (!this.m_pointsPopupEffectArray[this.m_popupPointsCount - 1].IsPlaying()) {
				// State Transition
				this.SetState(State.StarPopup);
			}
		}
	}

	// ------------------------------------------------
	// StarPopup
	// ------------------------------------------------

	private void UpdateStarPopup()
	{
		if (this.AcceptSkip()) {
			return;
		}

		// Rank is taken as the index of the highest star, so rank r shows r+1 stars. Rank 2 lights
		// stars 0, 1 and 2, one per m_starPopupInterval.
		if (this.m_starPopupIndex <= this.m_data.rank) {
			int effectIndex = 1 + (int)(this.m_stateTimer / this.m_starPopupInterval);
			if (effectIndex > this.m_starPopupIndex) {
				this.m_starArray[this.m_starPopupIndex].gameObject.SetActive(true);
				this.m_starArray[this.m_starPopupIndex].animation.Play("anim_UI_Result_Rank_Star_In");
				BCR_TPS_Audio.Instance.Play("sys_bd_result02");
				++this.m_starPopupIndex;
			}
		} else {
			// After the last star's entry clip ends, all shown stars switch to their loop clip and
			// the forward button starts entering.
			if (!this.m_starArray[this.m_data.rank].animation.isPlaying) {
				for (int i = 0; i <= this.m_data.rank; ++i) {
					this.m_starArray[i].animation.Play("anim_UI_Result_Rank_Star_loop");
				}
				this.m_forwardButton.gameObject.SetActive(true);
				this.m_forwardButton.Enter();

				// State Transition
				this.SetState(State.ButtonEnter);
			}
		}
	}

	// ------------------------------------------------
	// ButtonEnter
	// ------------------------------------------------

	private void UdpateButtonEnter()
	{
		// The button gets two seconds to enter before touches are handled in Active.
		const float BUTTON_ENTER_TIME = 2.0f;
		if (this.m_stateTimer >= BUTTON_ENTER_TIME) {
			// State Transition
			this.SetState(State.Active);
		}
	}

	// ------------------------------------------------
	// Active
	// ------------------------------------------------

	private void UpdateActive()
	{
		// Only the first touch is read. It reaches the button only while no rotation is armed;
		// Began is forwarded before the switch below can arm rotation.
		if (BCR_TPS_Input.GetTouchCount() > 0) {
			var touch = BCR_TPS_Input.GetTouch(0);

			if (this.m_isPanelRotationAccept == false) {
				Ray ray = m_camera.ScreenPointToRay(touch.position);
				this.m_forwardButton.Control(ray, touch.phase);
			}

			switch (touch.phase) {
			case TouchPhase.Began:
				if (BCR_TPS_UIButton.IsLock() == false) {
					this.m_isPanelRotationAccept = true;
				}
				break;
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				this.m_isPanelRotationAccept = false;
				break;
			default:
				if (this.m_isPanelRotationAccept && BCR_TPS_Input.IsSwipe(0)) {
					this.m_isPanelRotationAccept = false;

					// Panel Rotation
					if (touch.deltaPosition.x < 0.0f) {
						this.m_panelRotation += 90.0f;
						this.ChangePanelGuide(this.m_activePanelIndex+1);
						BCR_TPS_Audio.Instance.Play("sys_bd_result03");
					} else {
						this.m_panelRotation -= 90.0f;
						this.ChangePanelGuide(this.m_activePanelIndex - 1);
						BCR_TPS_Audio.Instance.Play("sys_bd_result03");
					}
					// The target is the absolute accumulated yaw in the pivot's local space, not a
					// relative step.
					this.m_panelTween.TurnToSpeed(Quaternion.Euler(0.0f, this.m_panelRotation, 0.0f), this.m_panelRotationSpeed, this.m_panelRotationInterpolationType, Space.Self);
				}
				break;
			}
		}
	}

	// ------------------------------------------------
	// Touch affairs.
	// ------------------------------------------------

	private bool AcceptSkip()
	{
		// Any touch ends the sequence at once. The loop skips every queued popup, and each popup
		// not yet revealed adds its points through OnDisplayPoints. Because this runs before the
		// total is written, m_totalPoints already holds the final sum. The earned stars then go
		// straight to their loop, and the button enters without animation.
		if (BCR_TPS_Input.GetTouchCount() == 0) {
			return false;
		}

		// Popup points skip
		for (int i = 0; i < this.m_popupPointsCount; ++i) {
			this.m_pointsPopupEffectArray[i].Skip();
		}

		// Total pointa skip
		this.m_totalPointsDisp.SetNumber(this.m_totalPoints);

		// Rank star
		for (int i = 0; i <= this.m_data.rank; ++i) {
			this.m_starArray[i].gameObject.SetActive(true);
			this.m_starArray[i].animation.Play("anim_UI_Result_Rank_Star_loop");
		}
		this.m_forwardButton.gameObject.SetActive(true);
		this.m_forwardButton.EnterImmediate();

		// State Transition
		this.SetState(State.Active);

		return true;
	}

	//-----------------------------------------------
	// UI Events affairs.
	//-----------------------------------------------

	private void OnForwardButtonEvent(BCR_TPS_UIButton.Event a_event)
	{
		// Returning to Init is what IsEnd reports as finished.
		if (a_event == BCR_TPS_UIButton.Event.DecisionEnd) {
			this.SetState(State.Init);
		}
	}

	//-----------------------------------------------
	// Points Popup affairs.
	//-----------------------------------------------

	private void EntryPopupPoints(BCR_TPS_ResultPoints a_pointsDisp, int a_points)
	{
		// Takes the next pooled effect; Entry hides the target display until the popup or a skip
		// reveals it.
		this.m_pointsPopupEffectArray[this.m_popupPointsCount].Entry(a_pointsDisp.gameObject, a_points, this.OnDisplayPoints);
		this.m_popupPointsCount++;
	}

	private void OnDisplayPoints(int a_points)
	{
		// Reached through the callback handed to Entry. Restarts the count-up from the current
		// total to the total plus a_points: a total of 1200 receiving 300 eases from 1200 to 1500.
		this.m_totalPointsCountUpStart = this.m_totalPoints;
		this.m_totalPoints += a_points;
		this.m_totalPointsCountUpEnd = this.m_totalPoints;
		this.m_totalPointsCountUpTimer = 0.0f;
	}

	private void PlayPointsPopup()
	{
		// Popups are fired from index 0 again as the state timer restarts.
		this.m_pointsPopupIndex = 0;

		// State Transition
		this.SetState(State.PointsPopup);
	}

	//-----------------------------------------------

	public void Play(Data a_data)
	{
		this.m_data = a_data;

		// Activating the object brings it back after Start hid it. Each category's points are
		// written to its display first and then queued as a popup, which hides that display until
		// it is revealed.
		this.gameObject.SetActive(true);

		// Enemy Kill
		this.m_totalKillCountDips.SetNumber(this.m_data.enemyKillCount);

		this.m_totalKillPointsDisp.SetNumber(this.m_data.enemyKillScore);
		this.EntryPopupPoints(this.m_totalKillPointsDisp, this.m_data.enemyKillScore);

		// Kill Bonus
		int bonusPoints = 0;
		int bonusCount = 0;
		// The technical bonus sums the points and counts of all 13 kill bonus slots.
		for (int i = 0; i < this.m_data.enemyKillBonusList.Length; ++i) {
			bonusPoints += this.m_data.enemyKillBonusList[i].points;
			bonusCount += this.m_data.enemyKillBonusList[i].count;
		}
		this.m_technicalBonusCountDisp.SetNumber(bonusCount);

		this.m_technicalBonusPointsDisp.SetNumber(bonusPoints);
		this.EntryPopupPoints(this.m_technicalBonusPointsDisp, bonusPoints);

		// Props breakThrough
		int propsPoints = 0;
		int propsCount = 0;
		foreach (var pair in this.m_data.propsDestruction) {
			propsPoints += pair.Value.points;
			propsCount += pair.Value.count;
		}
		// Gold and silver skull scores are folded into the object-break category.
		propsPoints += this.m_data.goldSkull.points;
		propsCount += this.m_data.goldSkull.count;
		propsPoints += this.m_data.silverSkull.points;
		propsCount += this.m_data.silverSkull.count;
		this.m_objectBreakCountDips.SetNumber(propsCount);

		this.m_objectBreakPointsDips.SetNumber(propsPoints);
		this.EntryPopupPoints(this.m_objectBreakPointsDips, propsPoints);

		// Clear Bonus
		for (int i = 0; i < this.m_data.clearBonusList.Count; ++i) {
			ClearBonus clearBonus = this.m_data.clearBonusList[i];
			// Clear bonuses beyond the number of display rows are neither shown nor queued, so
			// they never reach the animated total.
			if (i < this.m_clearBonusDispArray.Length) {
				this.m_clearBonusDispArray[i].caption.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, ClearBonusContentsTable[(int)clearBonus.bonusType].captionKey);

				this.m_clearBonusDispArray[i].points.SetNumber(clearBonus.score);
				this.EntryPopupPoints(this.m_clearBonusDispArray[i].points, clearBonus.score);
			}
		}
		// Rows without a bonus show a dash and hide their points.
		for (int i = this.m_data.clearBonusList.Count; i < this.m_clearBonusDispArray.Length; ++i) {
			this.m_clearBonusDispArray[i].caption.text = "-";
			this.m_clearBonusDispArray[i].points.gameObject.SetActive(false);
		}

		// FinalPoints
		this.m_totalPointsDisp.SetNumber(0);

		// KillIconPanel
		for (int i = 0; i < this.m_starArray.Length; ++i) {
			this.m_starArray[i].gameObject.SetActive(false);
		}
		this.m_forwardButton.gameObject.SetActive(false);

		// The kill panel gets kill score plus bonus points as its combined figure.
		this.m_killIconPanel.ApplyData(this.m_data.enemyIconTypeList, this.m_data.enemySoliderNum, this.m_data.enemyKillCount, this.m_data.IsTerminator(), this.m_data.enemyKillBonusList, this.m_data.enemyKillScore + bonusPoints);
		this.m_destructionPanel.ApplyData(this.m_data.propsDestruction, this.m_data.IsSkullComplete(), this.m_data.goldSkull, this.m_data.silverSkull, propsPoints);
		this.m_clearBonusPanel.ApplyData(this.m_data.clearBonusList, this.m_data.maxComboCount);

		this.SlideIn();
	}

	public bool IsDisplayFix()
	{
		// True in Init, ButtonEnter and Active, that is, before Play starts the counting
		// animations or once they are done.
		return (this.m_state != State.SlideIn) &&
			(this.m_state != State.PointsPopup) &&
			(this.m_state != State.StarPopup);
	}

	public bool IsEnd()
	{
		// Init is both the state before Play and the state the forward button returns to.
		return this.m_state == State.Init;
	}

	// Panel Rotation

	private void ChangePanelGuide(int a_activePanelIndex)
	{
		// Mathf.Repeat wraps the index into range: with 4 guides, -1 becomes 3 and 4 becomes 0.
		// The effect takes the guide's local x and y with z forced to -1, and its animation
		// restarts from the beginning.
		this.m_activePanelIndex = (int)Mathf.Repeat(a_activePanelIndex, this.m_panelGuideArray.Length);
		
		// Active Pannel を操作しているというフィードバック
		Vector3 effectPosition = this.m_panelGuideArray[this.m_activePanelIndex].localPosition;
		effectPosition.z = -1.0f;
		this.m_activePanelEffect.localPosition = effectPosition;
		this.m_activePanelEffectAnim.Rewind();
		this.m_activePanelEffectAnim.Play();
	}
}
