/*
 * Runs one battle as a single process-wide manager: Initialize creates the instance and registers
 * a start, update and end callback for each State with a state controller, and Update then
 * advances input, multiplayer networking, UI input and that controller every frame. SetupGame
 * walks the setup states (scene loading, asset loading, actor pooling) while reporting loading
 * progress. Prologue, GameStart and Playable then run the match, which ends through Continue and
 * GameOver or through GameClear and Epilogue in GameEnd. Scene objects register through the Entry
 * methods into linked lists that raycasts, skills, pausing and scoring walk. Combos, multi-kills,
 * bullet time and sneaking share timers read against BCR_TPS_Time.
 */
using System.Collections.Generic;
using UnityEngine;
using P31RestKit;
using BCR.Network;
using BCR.Network.Task;
using BCR.Network.WsTask;
using System;

//--------------------------------------------------------------------------------------
/*!
@brief  BCR_TPS_Manager.cs - Battle管理クラス
 */
//--------------------------------------------------------------------------------------
//--------------------------------------------------------------------------------------
//--------------------------------------------------------------------------------------
/*!
@class   BCR_TPS_Manager
@brief  バトルの全体の管理クラス.
 */
//--------------------------------------------------------------------------------------
[System.Serializable]
public class BCR_TPS_Manager
{
    // @param[IN] delegate
    public delegate bool ObjectEnumerateFilter(BCR_TPS_Object a_object);
    /// <summary>
    /// EnumerateEnemy ignores the bool this returns, so returning false does not stop the walk;
    /// every enemy in the list is visited, active or not.
    /// </summary>
    public delegate bool EnemyEnumerateFunction(BCR_TPS_Actor a_enemy);
    public delegate void PopupWindowCallback();
    /// <summary>
    /// OverlapSphere stops enumerating at the first object for which this returns false; the float
    /// is the distance reported by that object's own OverlapSphere test.
    /// </summary>
    public delegate bool OverlapSphereCallback(BCR_TPS_Object a_object, float a_distance);
    /// <summary>
    /// Receives the player's current path node; ReportPlayerArrivesNode removes a callback once it
    /// returns true and keeps it for later arrivals while it returns false.
    /// </summary>
    public delegate bool PlayerMoveEndCallback(BCR_TPS_PathNode a_node);

    //--------------------------------------------------------------------------------------
    /*!
    @enum   State
    @brief  状態
     */
    //--------------------------------------------------------------------------------------
    enum State
    {
        /// <summary>
        /// Update runs UI input only when the current state compares greater than SetupEnd, so
        /// declaration order matters: every member after SetupEnd counts as in-game. Reordering
        /// members, or adding a setup step after SetupEnd, changes that test. Init, WindowPopup and
        /// GameEnd are registered without callbacks.
        /// </summary>
        Init,
        SetupPrepare,
        SceneLoad,
        AssetLoad,
        SetupEnd,
        Prologue,
        GameStart,
        Playable,
        SkillCutScene,
        Continue,
        GameOver,
        GameReturn,
        GameClear,
        Epilogue,
        WindowPopup,
        Pause,
        ItemPurchase,
        GameEnd,
    }


    //--------------------------------------------------------------------------------------
    /*!
        @brief      ゲーム結果
     　　アリーナ側用.
     */
    //--------------------------------------------------------------------------------------
    enum GameResult
    {
        /// <summary>
        /// Stays None while the match runs; Epilogue's end step sets GameClear, and ExitGame or the
        /// GameOver state's last step sets GameOver. IsGameClear and IsGameOver read only this
        /// value.
        /// </summary>
        None
    ,   GameClear
    ,   GameOver
    }

    /// <summary>
    /// Length in seconds of a multi-kill window. ReportEnemyKill opens a window only when the
    /// previous one has run out and does not extend it on later kills.
    /// </summary>
    const float MultiKillAcceptTime = 1.0f;
    const float GameExitFadeOutTime = 1.0f;
    const float PrologueFadeOutTime = 1.0f;
    const float EpilogueFadeOutTime = 1.5f;
    const float OutGameBGMFadeOutTime = 0.5f;
    /// <summary>
    /// Delay in seconds between SetSneaking(false) and the moment UpdateSneaking may force enemies
    /// into combat.
    /// </summary>
    const float SneakFaildDelay = 0.2f;
    /// <summary>
    /// Seconds spent in the Continue state before the continue flow or the switch to GameOver runs.
    /// </summary>
    const float ContinueStartDelay = 2.0f;

    /// <summary>
    /// Seconds a combo stays alive; AddCombo restarts this window on every kill or prop destruction
    /// by the local player.
    /// </summary>
    const float ComboAcceptDuration = 10.0f;
    /// <summary>
    /// ReportDamage subtracts this from the combo end time each time the local player is hit.
    /// </summary>
    const float ComboEffectivePenaltyTime = 2.0f;		//!< コンボ継続時間の強制経過時間(被弾時)

    /// <summary>
    /// Time scale applied while bullet time runs. ApplyComboBonus also uses this value as its
    /// per-step multiplier, so changing it changes combo scoring as well.
    /// </summary>
    const float BulletTimeScale = 0.1f;

    /// <summary>
    /// NoticeGameClearBonus multiplies the display interval by this to get the fade-out time of the
    /// first shown clear bonus.
    /// </summary>
    const int ClearBonusDisplayMaxCount = 4;

    /// <summary>
    /// Stays 1 until SetupGame reads the selected character from user data; praise voices and the
    /// continue flow use it.
    /// </summary>
    int     m_userCharacterId = 1;
    int m_userId;
    BCR_TPS_NextScene m_nextSceneId = BCR_TPS_NextScene.BattleSelect;
    /// <summary>
    /// Reused by InvokeBurst: in multiplayer it is cleared, filled by the skill with the unique ids
    /// it affected, and sent with SendGame_Burst.
    /// </summary>
    List<int> m_skillApplyList = new List<int>(32);

    /// <summary>
    /// Set by GameOver(bool); when false, the Continue state skips the continue flow and goes
    /// straight to GameOver.
    /// </summary>
    bool m_continueEnabled = true;

    /// <summary>
    /// Scene requests issued by StartStateSceneLoad and polled by UpdateStateSceneLoad; the
    /// cut-scene request stays null when no prologue scene is loaded, which changes the progress
    /// average from five requests to four.
    /// </summary>
    OBMEREX_SceneRequest m_bgSceneRequest;
    OBMEREX_SceneRequest m_systemSceneRequest;
    OBMEREX_SceneRequest m_uiSceneRequest;
    OBMEREX_SceneRequest m_stageSceneRequest;
    OBMEREX_SceneRequest m_cutSceneRequest;

    // 情報表示.
    List<int> m_otherUserSetupProgress_idList;
    /// <summary>
    /// With the id and progress lists, these form parallel lists: index i holds one other matched
    /// user's id, display name and setup progress. SetupGame builds them only in multiplayer and
    /// leaves out the local user; in single play they stay null.
    /// </summary>
    List<string> m_otherUserSetupProgress_nameList;
    List<float> m_otherUserSetupProgress_progressList;
    /// <summary>
    /// Name and progress of the last bundle seen downloading; the loading screen keeps showing
    /// these while the current bundle request is not downloading.
    /// </summary>
    string m_lastDownloadBundleName = string.Empty;
    float m_lastDownloadBundleProgress;

    BCR_TPS_System  m_system;
    BCR_TPS_UI  m_ui;
    BCR_TPS_Stage   m_stage;
    /// <summary>
    /// Every registered BCR_TPS_Object, including all players, enemies, breakables, backgrounds and
    /// the transporter. Raycasts, taps, overlap tests and cut-scene notifications walk this list;
    /// the typed lists below are kept in addition to it.
    /// </summary>
    LinkedList<BCR_TPS_Object> m_objectList;

    LinkedList<BCR_TPS_Background> m_backgroundList;
    LinkedList<BCR_TPS_Breakable> m_breakableList;
    LinkedList<BCR_TPS_Actor> m_playerList;
    LinkedList<BCR_TPS_Actor> m_enemyList;
    /// <summary>
    /// Set by SpawnEnemy when called with a_boss; PlayTargetEncounterDemo plays its demo on this
    /// actor.
    /// </summary>
    BCR_TPS_Actor m_enemyBoss;

    /// <summary>
    /// Created in UpdateStateAssetLoad with counts of scored foot, tank and helicopter enemies.
    /// Kill reports, bonus recording and result building write into it, so they depend on asset
    /// loading having finished.
    /// </summary>
    BCR_TPS_ResultMain.Data m_resultData;
    /// <summary>
    /// Counts every successful SpawnEnemy call, scored or not; reset to 0 at the end of asset
    /// loading.
    /// </summary>
    int m_enemySpawnCount;
    int m_goldEnemyKillCount;

    BCR_TPS_GameMode m_gameMode;

    BCR_TPS_StateController m_stateController;
    /// <summary>
    /// Whether the previous UpdateSetupProgress call saw downloads in progress; used to switch the
    /// download panel off once when downloads stop.
    /// </summary>
    bool m_downloadEnabled;
    /// <summary>
    /// Number of bundles downloading when scene or asset loading began; the loading screen shows
    /// this total minus the count still downloading.
    /// </summary>
    int m_downloadBundleCount;

    GameResult m_gameResult = GameResult.None;

    /// <summary>
    /// Number of assets queued once StartStateAssetLoad has issued all its loads; the denominator
    /// of CalcAssetLoadProgress.
    /// </summary>
    int m_assetRequestNum;

    /// <summary>
    /// True while the prologue or epilogue cut scene plays in those states; their update steps then
    /// wait for the cut scene to end instead of for the fade.
    /// </summary>
    bool m_demoPlaying;

    /// <summary>
    /// Set by PrepareCutSceneMode before a cut scene starts and cleared by EndCutSceneMode. While
    /// set, UpdateStatePlayable skips gameplay updates, and leaving Playable stops the cut scene.
    /// </summary>
    bool m_cutScenePlaying;
    bool m_cutScenePaused;

    int m_score;
    int m_multiKillCount;
    /// <summary>
    /// Multi-kill count at the last bonus judgement; ReportEnemyKill sets it to the current count
    /// after judging.
    /// </summary>
    int m_noticedMultiKillCount;
    /// <summary>
    /// Game time at which the current multi-kill window closes.
    /// </summary>
    float m_multiKillEndTime;
    bool m_sneaking;
    /// <summary>
    /// Game time at which a pending sneak failure takes effect; 0 means no failure is pending.
    /// </summary>
    float m_sneakFaildTime;
    /// <summary>
    /// Raised and lowered by AddNonCombatEnemy and RemoveNonCombatEnemy; UpdateSneaking forces
    /// enemies into combat only while it is above 0.
    /// </summary>
    int m_nonCombatEnemyCount;

    BCR_TPS_RaycastHit[] m_raycastHitBuffer;//!< 試験的実装
    /// <summary>
    /// Hits recorded by the most recent Raycast call, drawn from the fixed buffer above, so it
    /// never holds more than 32 entries.
    /// </summary>
    List<BCR_TPS_RaycastHit> m_raycastHitList;

    /// <summary>
    /// Active, living objects gathered by the first Raycast call of each frame. It is created in
    /// UpdateStateAssetLoad, so Raycast needs asset loading to be done.
    /// </summary>
    List<BCR_TPS_Object> m_raycastTargetList;
    /// <summary>
    /// Time.frameCount when the target list above was last rebuilt.
    /// </summary>
    int m_raycastTargetListLastUpdateFrame;

    PopupWindowCallback m_popupWindowOkCallback;
    PopupWindowCallback m_popupWindowCancelCallback;

    /// <summary>
    /// Created only during multiplayer setup; SendChat does nothing while it is null.
    /// </summary>
    BCR_TPS_Chat m_chat;

    // キャッシュ
    BCR_CutScene_Manager m_cutScene;
    BCR_TPS_Vehicle m_transporter;
    BCR_TPS_EffectManager m_effectManager;
    /// <summary>
    /// Built on the first GetGameResult call and returned unchanged by every later call.
    /// </summary>
    BCR_TPS_GameResult m_gameResultDetail;
    /// <summary>
    /// Enemy passed to GameClear; the clear demo is played on it.
    /// </summary>
    BCR_TPS_Actor m_lastKillEnemy;

    BCR_TPS_Effect m_skillCutScene;
    /// <summary>
    /// Whether the continue flow has been started during the current Continue state; reset when
    /// that state starts.
    /// </summary>
    bool m_continueFlowPlayed;

    /// <summary>
    /// Item id stored by PurchaseItem and passed to the shop window when the ItemPurchase state
    /// starts.
    /// </summary>
    int m_purchaseRequestItemId;
    /// <summary>
    /// Follows the last PauseGame call; UpdateStatePlayable skips gameplay updates while it is set.
    /// </summary>
    bool m_gamePaused;

    BCR_TPS_Environment m_enviroment;

    BCR_TPS_BulletMarkManager m_bulletMarkManager;

    int m_comboCount;
    /// <summary>
    /// Game time at which the combo expires; 0 means no combo is running.
    /// </summary>
    float m_comboAcceptEndTime;

    /// <summary>
    /// Unscaled time at which bullet time ends; 0 means bullet time is off.
    /// </summary>
    float m_bulletTimeEndTime;
    /// <summary>
    /// True only while bullet time started from an item runs; then the start, pre-end and end audio
    /// cues play.
    /// </summary>
    bool m_bulletTimeEffectEnabled;

    /// <summary>
    /// Fire sources currently burning; the single looping fire sound is moved to whichever of them
    /// is nearest the local player.
    /// </summary>
    LinkedList<BCR_TPS_FireSource> m_fireSourceList;
    OBMEREX_AudioObject m_fireAudioObject;

    /// <summary>
    /// Damage totals per unique id accumulated by DebugSendDamage.
    /// </summary>
    Dictionary<int, int> m_debugSendDamageTable = new Dictionary<int, int>();

    /// <summary>
    /// While true, newly spawned actors start with control and damage disabled, and the combo
    /// system is not updated.
    /// </summary>
    bool m_demoEnabled;
    LinkedList<PlayerMoveEndCallback> m_playerArrivesNodeCallbackList = new LinkedList<PlayerMoveEndCallback>();

    public static BCR_TPS_Manager Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Holds the single manager; Initialize fills it only when it is empty, and Exit clears it
    /// after tear-down.
    /// </summary>
    public static BCR_TPS_Manager s_instance = null;

    /// <summary>
    /// Does nothing when an instance already exists; otherwise runs main system setup first, then
    /// creates the manager and registers its states.
    /// </summary>
    public static void Initialize()
    {
        if (s_instance != null)
        {
            return;
        }

        BCR_MainSystem.Setup();

        // const
        s_instance = new BCR_TPS_Manager();
        s_instance._Initialize();
    }

    /// <summary>
    /// Runs _Exit before clearing the static, so Instance still returns the manager while it tears
    /// down.
    /// </summary>
    public static void Exit()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance._Exit();
        s_instance = null;
    }

    /// <summary>
    /// The Continue and GameOver states send their record to the server only in single play and
    /// only when this reports a logged-in user.
    /// </summary>
    public static bool IsNetworkEnable()
    {
        return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn();
    }

    //-------------------------------------
    /*!
        @brief      初期化
        @param      [in] none
        @return     none
     */
    //-------------------------------------
    void _Initialize()
    {
        // ステートコントローラー設定
        m_stateController = new BCR_TPS_StateController(this);
        // Each EntryState pairs a State id with its start, update and end callbacks. Every end
        // callback receives the next state and a completed flag and returns a bool, in most states
        // the flag unchanged. Init, WindowPopup and GameEnd are registered without callbacks, so
        // no code of this class runs while the controller sits in them.
        m_stateController.EntryState((int)State.Init, 0, null, null, null);
        m_stateController.EntryState((int)State.SetupPrepare, 0, new BCR_TPS_StateObject.StartFunction(StartStateSetupPrepare), new BCR_TPS_StateObject.UpdateFunction(UpdateStateSetupPrepare), new BCR_TPS_StateObject.EndFunction(EndStateSetupPrepare));
        m_stateController.EntryState((int)State.SceneLoad, 0, new BCR_TPS_StateObject.StartFunction(StartStateSceneLoad), new BCR_TPS_StateObject.UpdateFunction(UpdateStateSceneLoad), new BCR_TPS_StateObject.EndFunction(EndStateSceneLoad));
        m_stateController.EntryState((int)State.AssetLoad, 0, new BCR_TPS_StateObject.StartFunction(StartStateAssetLoad), new BCR_TPS_StateObject.UpdateFunction(UpdateStateAssetLoad), new BCR_TPS_StateObject.EndFunction(EndStateAssetLoad));
        m_stateController.EntryState((int)State.SetupEnd, 0, new BCR_TPS_StateObject.StartFunction(StartStateSetupEnd), new BCR_TPS_StateObject.UpdateFunction(UpdateStateSetupEnd), new BCR_TPS_StateObject.EndFunction(EndStateSetupEnd));
        m_stateController.EntryState((int)State.Prologue, 0, new BCR_TPS_StateObject.StartFunction(StartStatePrologue), new BCR_TPS_StateObject.UpdateFunction(UpdateStatePrologue), new BCR_TPS_StateObject.EndFunction(EndStatePrologue));
        m_stateController.EntryState((int)State.GameStart, 0, new BCR_TPS_StateObject.StartFunction(StartStateGameStart), new BCR_TPS_StateObject.UpdateFunction(UpdateStateGameStart), new BCR_TPS_StateObject.EndFunction(EndStateGameStart));
        m_stateController.EntryState((int)State.Playable, 0, new BCR_TPS_StateObject.StartFunction(StartStatePlayable), new BCR_TPS_StateObject.UpdateFunction(UpdateStatePlayable), new BCR_TPS_StateObject.EndFunction(EndStatePlayable));
        m_stateController.EntryState((int)State.SkillCutScene, 0, new BCR_TPS_StateObject.StartFunction(StartStateSkillCutScene), new BCR_TPS_StateObject.UpdateFunction(UpdateStateSkillCutScene), new BCR_TPS_StateObject.EndFunction(EndStateSkillCutScene));
        m_stateController.EntryState((int)State.Continue, 0, new BCR_TPS_StateObject.StartFunction(StartStateContinue), new BCR_TPS_StateObject.UpdateFunction(UpdateStateContinue), new BCR_TPS_StateObject.EndFunction(EndStateContinue));
        m_stateController.EntryState((int)State.GameOver, 0, new BCR_TPS_StateObject.StartFunction(StartStateGameOver), new BCR_TPS_StateObject.UpdateFunction(UpdateStateGameOver), new BCR_TPS_StateObject.EndFunction(EndStateGameOver));
        m_stateController.EntryState((int)State.GameReturn, 0, new BCR_TPS_StateObject.StartFunction(StartStateGameReturn), new BCR_TPS_StateObject.UpdateFunction(UpdateStateGameReturn), new BCR_TPS_StateObject.EndFunction(EndStateGameReturn));
        m_stateController.EntryState((int)State.GameClear, 0, new BCR_TPS_StateObject.StartFunction(StartStateGameClear), new BCR_TPS_StateObject.UpdateFunction(UpdateStateGameClear), new BCR_TPS_StateObject.EndFunction(EndStateGameClear));
        m_stateController.EntryState((int)State.Epilogue, 0, new BCR_TPS_StateObject.StartFunction(StartStateEpilogue), new BCR_TPS_StateObject.UpdateFunction(UpdateStateEpilogue), new BCR_TPS_StateObject.EndFunction(EndStateEpilogue));
        m_stateController.EntryState((int)State.WindowPopup, 0, null, null, null);
        m_stateController.EntryState((int)State.Pause, 0, new BCR_TPS_StateObject.StartFunction(StartStatePause), new BCR_TPS_StateObject.UpdateFunction(UpdateStatePause), new BCR_TPS_StateObject.EndFunction(EndStatePause));
        m_stateController.EntryState((int)State.GameEnd, 0, null, null, null);
        m_stateController.EntryState((int)State.ItemPurchase, 0, new BCR_TPS_StateObject.StartFunction(StartStateItemPurchase), new BCR_TPS_StateObject.UpdateFunction(UpdateStateItemPurchase), new BCR_TPS_StateObject.EndFunction(EndStateItemPurchase));

        // 管理リスト生成
        m_objectList = new LinkedList<BCR_TPS_Object>();
        // These lists must exist before any scene object registers, because the Entry methods only
        // check membership and append.
        m_backgroundList = new LinkedList<BCR_TPS_Background>();
        m_breakableList = new LinkedList<BCR_TPS_Breakable>();
        m_playerList = new LinkedList<BCR_TPS_Actor>();
        m_enemyList = new LinkedList<BCR_TPS_Actor>();

        // レイキャストバッファ
        m_raycastHitBuffer = new BCR_TPS_RaycastHit[32];    // 試験的実装
        // Hit records are allocated once here and reused by every Raycast call, so no hit objects
        // are created per ray.
        for (int i = 0; i < m_raycastHitBuffer.Length; i++)
        {
            m_raycastHitBuffer[i] = new BCR_TPS_RaycastHit();
        }
        m_raycastHitList = new List<BCR_TPS_RaycastHit>(32);

        // Cleared so that no next scene is chosen until one of the exit paths sets it.
        m_nextSceneId = BCR_TPS_NextScene.None;

        m_gameResult = GameResult.None;

        BCR_TPS_Input.Initialize();

        BCR_TPS_NetworkManager.Initialize();

        // OutGameの描画を切る
        OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.enabled = false;
    }

    void _Exit()
    {
        SetState(State.Init); // 先にステートを戻して各処理を通らないようにする

        // Fire audio is cleared before the audio bank is unloaded.
        CleanupFireAudioSource();
        BCR_TPS_Audio.Instance.Unload();

        // Destroys each registered object's component and then drops the list; the system, stage
        // and cut-scene manager are destroyed through their GameObjects instead, and the UI is
        // cleaned up before its component is destroyed.
        foreach (BCR_TPS_Object obj in m_objectList) {
            GameObject.Destroy(obj);
        }
        m_objectList.Clear();
        m_objectList = null;

        if (m_system != null) {
            GameObject.Destroy(m_system.gameObject);
            m_system = null;
        }

        if (m_ui != null) {
            m_ui.Cleanup();
            GameObject.Destroy(m_ui);
            m_ui = null;
        }

        if (m_stage != null) {
            // アリーナ側で使うStageはBCR_TPS_BuildControllerでInstantiateしたもの
            GameObject.Destroy(m_stage.gameObject);
            m_stage = null;
        }

        if (m_cutScene != null) {
            GameObject.Destroy(m_cutScene.gameObject);
            m_cutScene = null;
        }

        BCR_TPS_NetworkManager.Exit();

        // Overlay drawing, switched off in _Initialize, is switched back on, and the clock is
        // unpaused at scale 1 so neither a pause nor bullet time carries over after the battle.
        OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.enabled = true;

        BCR_TPS_Time.Pause(false);
        BCR_TPS_Time.SetTimeScale(1.0f);
    }

    //-------------------------------------
    /*!
        @brief      全体の更新
        @param      [in] none
        @return     none
     */
    //-------------------------------------
    public void Update()
    {
        // 入力の更新処理.
        BCR_TPS_Input.Update();

        // Input and, in multiplayer, the network manager are updated before the state controller,
        // so state callbacks run after them within the same frame.
        if (IsMultiPlayMode())
        {
            BCR_TPS_NetworkManager.Instance.Update();
        }

        // Relies on the State order: UI input runs only from Prologue onward, after asset loading
        // has set up the UI.
        if (GetState() > State.SetupEnd)
        {
            m_ui.UpdateInput();
        }

        // The controller is advanced with BCR_TPS_Time's delta, the same clock that PauseGame
        // pauses and bullet time rescales.
        m_stateController.Update(BCR_TPS_Time.GetDeltaTime());
    }

    //-------------------------------------
    /*!
        @brief      状態の設定
        @param      [in] a_state 冗長
        @return     none
     */
    //-------------------------------------
    void SetState(State a_state)
    {
        // Switches the controller's state through SetState; it is used for direct jumps such as
        // opening the pause menu or a purchase, while EndState goes through SetNextState.
        m_stateController.SetState((int)a_state);
    }

    //-------------------------------------
    /*!
        @brief      次の状態の設定
        @param      [in] a_state 冗長
        @return     none
     */
    //-------------------------------------
    void EndState(State a_state)
    {
        // Most state update steps finish through this, naming the state to go to next and passing
        // true as the flag.
        m_stateController.SetNextState((int)a_state, true);
    }

    //-------------------------------------
    /*!
        @brief      状態の取得
        @param      none
        @return     状態
     */
    //-------------------------------------
    State GetState()
    {
        // Casts the controller's int back to State, so only ids registered in _Initialize carry
        // meaning.
        return (State)m_stateController.GetCurrentState();
    }

    float GetStateTime()
    {
        // Time spent in the current state as kept by the controller; SetupEnd and Continue wait on
        // it.
        return m_stateController.GetTime();
    }

    //-------------------------------------
    /*!
        @brief      プレイヤーのコスチュームIDを取得
        @param      none
        @return     コスチュームID
     */
    //-------------------------------------
    public int GetUserCharacterId()
    {
        return m_userCharacterId;
    }

    /// <summary>
    /// Parent transform for runtime-spawned objects; SetupEnemy parents every pooled enemy here, so
    /// EntrySystem must have run first.
    /// </summary>
    public Transform GetDynamicObjectRoot()
    {
        return m_system.GetDynamicObjectRoot();
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_System管理へ登録
        @param      [in] a_system 管理するBCR_TPS_Systemクラス
        @return     none
     */
    //-------------------------------------
    public void EntrySystem(BCR_TPS_System a_system)
    {
        m_system = a_system;
    }

    public BCR_TPS_System GetSystem()
    {
        return m_system;
    }

    public void RadialBlur(Vector3 a_blurCenter, float a_time)
    {
        m_system.RadialBlur(a_blurCenter, a_time);
    }

    public void CaptureScreen()
    {
        m_system.CaptureScreen();
    }

    /// <summary>
    /// Always true; nothing here turns radial blur off.
    /// </summary>
    public bool IsRadialBlurEnable()
    {
        return true;
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_UI管理へ登録
        @param      [in] a_ui 管理するBCR_TPS_UIクラス
        @return     none
     */
    //-------------------------------------
    public void EntryUI(BCR_TPS_UI a_ui)
    {
        m_ui = a_ui;
    }


    public BCR_TPS_UI GetUI()
    {
        return m_ui;
    }

    public BCR_TPS_UICaption GetCaption()
    {
        return m_ui.GetCaption();
    }

    public BCR_TPS_UITelop GetTelop()
    {
        return m_ui.GetTelop();
    }

    //-------------------------------------
    /*!
        @brief      リザルトの登録
        @param      [in] a_result BCR_TPS_ResultMain
        @return     none
     */
    //-------------------------------------
    public void EntryResult(BCR_TPS_ResultMain a_result)
    {
    }

    //-------------------------------------
    /*!
        @brief      ステージの登録
        @param      [in] a_stage 管理するBCR_TPS_StageLite
        @return     none
     */
    //-------------------------------------
    public void EntryStage(BCR_TPS_Stage a_stage)
    {
        m_stage = a_stage;
    }

    //-------------------------------------
    /*!
        @brief      ステージの取得
        @param      none
        @return     BCR_TPS_StageLite
     */
    //-------------------------------------
    public BCR_TPS_Stage GetStage()
    {
        return m_stage;
    }

    //-------------------------------------
    /*!
        @brief      カットシーンマネージャの登録
        @param      [in] a_cutScene BCR_CutScene_Manager
        @return     none
     */
    //-------------------------------------
    public void EntryCutScene(BCR_CutScene_Manager a_cutScene)
    {
        m_cutScene = a_cutScene;
    }

    //-------------------------------------
    /*!
        @brief      カットシーンマネージャの取得
        @param      none
        @return     BCR_CutScene_Manager
     */
    //-------------------------------------
    public BCR_CutScene_Manager GetCutScene()
    {
        return m_cutScene;
    }

    delegate bool ActorFindFilter(BCR_TPS_Actor a_actor);

    /// <summary>
    /// Walks the list from its head and returns the first actor the filter accepts, or null. With
    /// several pooled actors of one kind, the earliest registered match wins.
    /// </summary>
    BCR_TPS_Actor FindActor(LinkedList<BCR_TPS_Actor> a_actorList, ActorFindFilter a_filter)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = a_actorList.First; node != null; node = node.Next)
        {
            if (a_filter(node.Value))
            {
                return node.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// The player goes into both the player list and the object list; repeating the call does not
    /// add it twice to either.
    /// </summary>
    public void EntryPlayer(BCR_TPS_Actor a_player)
    {
        if (!m_playerList.Contains(a_player))
        {
            m_playerList.AddLast(a_player);
        }
        EntryObject(a_player);
    }

    /// <summary>
    /// Undoes EntryPlayer by removing the actor from both lists.
    /// </summary>
    public void RemovePlayer(BCR_TPS_Actor a_player)
    {
        m_playerList.Remove(a_player);
        RemoveObject(a_player);
    }

    public LinkedList<BCR_TPS_Actor> GetPlayerList()
    {
        return m_playerList;
    }

    /// <summary>
    /// Looks for the player whose unique id equals the logged-in user's id from BCR_UserData;
    /// returns null when the list is null or no registered player has that id.
    /// </summary>
    public BCR_TPS_Actor GetPlayer()
    {
        if (m_playerList != null) {
            for (LinkedListNode<BCR_TPS_Actor> node = m_playerList.First; node != null; node = node.Next) {
                BCR_TPS_Actor player = node.Value;
                if (player.GetUniqueId() == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId()) {
                    return player;
                }
            }
        }
        return null;
    }

	/// <summary>
	/// Hands the local player's GameObject to the cut-scene side; the local player must already be
	/// registered.
	/// </summary>
	public GameObject GetCutScenePlayer()
	{
		BCR_TPS_Actor actor = GetPlayer();
		GameObject obj = actor.gameObject;
        return obj;
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_PlayerController の取得
        @param      none
        @return     none
     */
    //-------------------------------------
    public BCR_TPS_PlayerController GetPlayerController()
    {
        // The player controller comes from the UI, so this is null until EntryUI has run.
        return m_ui != null ? m_ui.GetPlayerController() : null;
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_PlayerCameraController の取得
        @param      none
        @return     none
     */
    //-------------------------------------
    public BCR_TPS_PlayerCameraController GetPlayerCameraController()
    {
        return m_system.GetPlayerCameraController();
    }

    public BCR_TPS_CameraFilter GetCameraFilter()
    {
        return m_system.GetCameraFilter();
    }

    //-------------------------------------
    /*!
        @brief      エネミーの管理クラスへ登録
        @param      [in] a_enemy 登録するBCR_TPS_Enemy
        @return     none
     */
    //-------------------------------------
    public void EntryEnemy(BCR_TPS_Actor a_enemy)
    {
        // Same rule as EntryPlayer: the enemy goes into both lists once, however often it is
        // registered.
        if (!m_enemyList.Contains(a_enemy))
        {
            m_enemyList.AddLast(a_enemy);
        }
        EntryObject(a_enemy);
    }

    public LinkedList<BCR_TPS_Actor> GetEnemyList()
    {
        return m_enemyList;
    }

    public BCR_TPS_Actor GetEnemyBoss() {
        return m_enemyBoss;
    }

    /// <summary>
    /// Visits every pooled enemy, active or not, in registration order.
    /// </summary>
    public void EnumerateEnemy(EnemyEnumerateFunction a_function) {
        for (LinkedListNode<BCR_TPS_Actor> node = m_enemyList.First; node != null; node = node.Next) {
            a_function(node.Value);
        }
    }

    public BCR_TPS_Actor SpawnEnemy(string a_enemyName, int a_enemyId, BCR_TPS_PathNode a_entryPoint,
                                    bool a_boss, bool a_reactionMove, bool a_patrol, bool a_notScored)
    {
        // The seed for the enemy's AI is drawn here; Random.Range with int arguments excludes the
        // maximum, so the seed lies in 0 to int.MaxValue - 1.
        int epRandSeed = UnityEngine.Random.Range(0, int.MaxValue);
        int epSpawnNo;
        // Scored spawns use the running spawn count as their unique id, and not-scored spawns use
        // -1, which ReportEnemyKill skips. The overload it calls counts the spawn.
        if (!a_notScored) {
            epSpawnNo = m_enemySpawnCount;
        } else {
            epSpawnNo = -1; // spawnNoにマイナスは無いが今はハードコードしておく
        }
        return SpawnEnemy(a_enemyName, a_enemyId, a_entryPoint, a_boss, a_reactionMove, a_patrol, epSpawnNo, epRandSeed);
    }

    /// <summary>
    /// Spawns an enemy on one of the parent's ride nodes and then attaches it to the parent;
    /// returns null when the parent is null or no pooled enemy of that kind is free.
    /// </summary>
    public BCR_TPS_Actor SpawnEnemy(string a_enemyName, int a_enemyId, BCR_TPS_Actor a_parent, int a_entryPointIndex,
                                    bool a_boss, bool a_reactionMove, bool a_patrol, bool a_notScroed)
    {
        if (a_parent == null) {
            return null;
        }
        BCR_TPS_PathNode enemyEntryPoint = a_parent.GetRideNode(a_entryPointIndex);
        BCR_TPS_Actor enemy = SpawnEnemy(a_enemyName, a_enemyId, enemyEntryPoint, a_boss, a_reactionMove, a_patrol, a_notScroed);
        if (enemy != null) {
            enemy.SetParent(a_parent);
        }
        return enemy;
    }

    public BCR_TPS_Actor SpawnEnemy(string a_enemyName, int a_enemyId, BCR_TPS_PathNode a_entryPoint,
                                    bool a_boss, bool a_reactionMove, bool a_patrol, int a_uniqueId, int a_randomSeed)
    {
        // Takes the first pooled enemy of the requested kind that is not active and returns null
        // when all of them are in use, so the pool size set in SetupEnemy caps how many of one
        // kind can be out at once.
        BCR_TPS_Actor actor = FindActor(
                m_enemyList, tmp => tmp.GetKind() == a_enemyId && !tmp.IsActive());
        if (actor == null) { return null; }

        if (a_boss) { m_enemyBoss = actor; }

        // The AI gets the seed, patrol and reaction-move settings, and starts in combat unless the
        // battle is currently in sneaking mode.
        BCR_TPS_AIController controller = actor.GetController() as BCR_TPS_AIController;
        if (controller != null) {
            controller.SetRandomSeed(a_randomSeed);
            controller.SetCombat(!IsSneaking());
            controller.SetPatrolEnable(a_patrol);
            controller.SetReactionMoveEnable(a_reactionMove);
        }

        actor.Entry(a_uniqueId, a_enemyName, a_entryPoint);
        if (m_demoEnabled) {
            OnActorSpawnInDemo(actor);
        }

        // Counted only after a pooled actor was found, so a failed spawn leaves the count
        // unchanged.
        m_enemySpawnCount++;

        return actor;
    }

    /// <summary>
    /// Matches active enemies only; FindLivedEnemyByName instead matches any enemy that is not
    /// dead, pooled or not.
    /// </summary>
    public BCR_TPS_Actor FindActiveEnemyByName(string a_enemyName) {
        return FindActor(m_enemyList, enemy => enemy.IsActive() && enemy.GetName() == a_enemyName);
    }

    public bool IsEnemyActive(string a_enemyName)
    {
        return FindActiveEnemyByName(a_enemyName) != null;
    }

    public BCR_TPS_Actor FindLivedEnemyByName(string a_enemyName) {
        return FindActor(m_enemyList, enemy => !enemy.IsDead() && enemy.GetName() == a_enemyName);
    }

    /// <summary>
    /// Also true when no enemy with that name exists at all, since the check only asks whether a
    /// living one can be found.
    /// </summary>
    public bool IsEnemyDead(string a_enemyName)
    {
        return FindLivedEnemyByName(a_enemyName) == null;
    }

    /// <summary>
    /// Reads the weak point count from the first enemy of that kind, active or not; returns 0 when
    /// the pool has none.
    /// </summary>
    public int GetEnemyWeakPointNum(int a_enemyId)
    {
        BCR_TPS_Actor actor = FindActor(m_enemyList, tmp => tmp.GetKind() == a_enemyId);
        return actor != null ? actor.GetWeakPointCount() : 0;
    }

    /// <summary>
    /// Friends come from the player pool in the same way enemies come from the enemy pool. They
    /// enter with unique id -1, take no damage and cannot be locked on; in a demo they also start
    /// with control off.
    /// </summary>
    public BCR_TPS_Actor SpawnFriend(string a_friendName, int a_kind, BCR_TPS_PathNode a_entryPoint)
    {
        BCR_TPS_Actor actor = FindActor(m_playerList, tmp => tmp.GetKind() == a_kind && !tmp.IsActive());
        if (actor == null) { return null; }

        int randomSeed = UnityEngine.Random.Range(0, int.MaxValue);
        BCR_TPS_AIController controller = actor.GetController() as BCR_TPS_AIController;
        if (controller != null) { controller.SetRandomSeed(randomSeed); }

        actor.Entry(-1, a_friendName, a_entryPoint);
        actor.SetDamageDisable(true);
        actor.SetLockEnable(false);
        if (m_demoEnabled) {
            OnActorSpawnInDemo(actor);
        }
        return actor;

    }

    public BCR_TPS_Actor FindLivedPlayerByName(string a_friendName)
    {
        return FindActor(m_playerList, player => player.IsActive() && player.GetName() == a_friendName);
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Transporterを登録
        @param      [in] a_transporter BCR_TPS_Transporter
        @return     none
     */
    //-------------------------------------
    public void EntryTransporter(BCR_TPS_Vehicle a_transporter)
    {
        // Also registered as an object so raycasts and cut-scene notifications include it;
        // PauseActor pauses it separately from the actor lists.
        m_transporter = a_transporter;
        EntryObject(a_transporter);
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Transporterを取得
        @param      なし
        @return     BCR_TPS_Transporter
     */
    //-------------------------------------
    public BCR_TPS_Vehicle GetTransporter()
    {
        return m_transporter;
    }

    //-------------------------------------
    //-------------------------------------
    /*!
        @brief      カットシーン用エネミー
        @param      [in] a_enemyId
        @return     GameObject
     */
    //-------------------------------------
    public GameObject GetCutSceneEnemy(int a_enemyId)
    {
        // Takes the first enemy whose GameObject is inactive, activates it and detaches its
        // transform from any parent; returns null when every pooled enemy is already active.
        BCR_TPS_Actor actor = FindActor(m_enemyList, tmp => !tmp.gameObject.activeSelf);
        if (actor == null) { return null; }

        GameObject enemyObj = actor.gameObject;
        enemyObj.SetActive(true);
        Transform enemyTransform = actor.GetTransform();
        enemyTransform.parent = null;
        return actor.gameObject;
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Breakableオブジェクトを管理クラスへ登録
        @param      [in] a_breakable BCR_TPS_Breakable
        @return     なし
     */
    //-------------------------------------
    public void EntryBreakable(BCR_TPS_Breakable a_breakable)
    {
        // Same membership rule as the other Entry methods: the breakable lands in its own list and
        // the object list once.
        if (!m_breakableList.Contains(a_breakable))
        {
            m_breakableList.AddLast(a_breakable);
        }
        EntryObject(a_breakable);
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Backgroundオブジェクトを管理クラスへ登録
        @param      [in] a_breakable BCR_TPS_Background
        @return     なし
     */
    //-------------------------------------
    public void EntryBackground(BCR_TPS_Background a_background)
    {
        // Only backgrounds registered here take part in MeasureGroundHeight.
        if (!m_backgroundList.Contains(a_background))
        {
            m_backgroundList.AddLast(a_background);
        }
        EntryObject(a_background);
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Objectを登録
        @param      [in] a_object BCR_TPS_Objectを継承したクラス
        @return     なし
     */
    //-------------------------------------
    public void EntryObject(BCR_TPS_Object a_object)
    {
        // The membership check keeps registration idempotent; LinkedList.Contains scans the whole
        // list, so each call costs time in proportion to the number of registered objects.
        if (!m_objectList.Contains(a_object))
        {
            m_objectList.AddLast(a_object);
        }
    }

    //-------------------------------------
    /*!
        @brief      BCR_TPS_Objectを削除
        @param      [in] a_object BCR_TPS_Objectを継承したクラス
        @return     なし
     */
    //-------------------------------------
    public void RemoveObject(BCR_TPS_Object a_object)
    {
        // Removes only from the object list; RemovePlayer is the only method that also removes
        // from a typed list.
        m_objectList.Remove(a_object);
    }

    public LinkedList<BCR_TPS_Object> GetObjectList()
    {
        return m_objectList;
    }

    //-------------------------------------
    /*!
        @brief      エフェクトマネージャの登録
        @param      [in] エフェクトマネージャ
        @return     なし
     */
    //-------------------------------------
    public void EntryEffectManager(BCR_TPS_EffectManager a_effectManager)
    {
        m_effectManager = a_effectManager;
    }

    //-------------------------------------
    /*!
        @brief      エフェクトマネージャの取得
        @param      なし
        @return     エフェクトマネージャ
     */
    //-------------------------------------
    public BCR_TPS_EffectManager GetEffectManager()
    {
        return m_effectManager;
    }

    //-------------------------------------
    /*!
        @brief      エフェクトの取得
        @param      [in] エフェクト名
        @return     なし
     */
    //-------------------------------------
    public BCR_TPS_Effect PopEffect(string a_id)
    {
        return m_effectManager.PopEffect(a_id);
    }

    //-------------------------------------
    /*!
        @brief      エフェクトを止める
        @param      [in] なし
        @return     なし
     */
    //-------------------------------------
    public void StopAllEffect()
    {
        m_effectManager.StopAllEffect();
    }

    /// <summary>
    /// Finds the builder whose unique id equals the owner's to get the character id, and returns
    /// quietly when the owner is null or has no builder. With a support user the cut-in shows the
    /// owner's burst together with the support user's character and the friend burst; otherwise it
    /// shows the owner's burst with the builder's user name.
    /// </summary>
    public void PlayBurstCutIn(BCR_TPS_Actor a_owner)
    {
        if (a_owner == null) { return; }
        List<BCR_TPS_ActorBuilder> builderList = m_gameMode.GetPlayerBuilderList();
        BCR_TPS_ActorBuilder builder = null;
        for (int i = 0; i < builderList.Count; i++) {
            if (a_owner.GetUniqueId() == builderList[i].GetUniqueId()) {
                builder = builderList[i];
                break;
            }
        }
        if (builder == null) { return; }

        SupportUser supportUser = m_gameMode.GetSupportUser();
        if (supportUser != null) {
            m_ui.PlayBurstCutIn(
                builder.GetCharacterId(), a_owner.GetBurst(),
                supportUser.chara, m_gameMode.GetFriendBurst(),
                a_owner.GetTransform());
        } else {
            m_ui.PlayBurstCutIn(
                builder.GetCharacterId(), a_owner.GetBurst(),
                builder.GetUserName(), a_owner.GetTransform());
        }
        return;
    }

    public bool IsBurstCutInPlaying()
    {
        return m_ui.IsBurstCutInPlaying();
    }

    /// <summary>
    /// Looks up the item's localised skill name on the Skill sheet by its key name and then runs
    /// the item's skill id through the same path as other skill triggers.
    /// </summary>
    public void UseItem(BCR_TPS_Actor a_owner, BCR_List_Item a_item, BCR_TPS_Object a_target, Vector3 a_position)
    {
        if (a_item == null) { return; }
        string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Skill, a_item.key_name);
        InvokeSkill(a_owner, a_item.skill, a_target, a_position, skillName);
    }

    /// <summary>
    /// Unknown burst skill ids do nothing. In multiplayer the shared id list is cleared before the
    /// skill runs, so it carries only the ids this burst affected when SendGame_Burst sends it with
    /// the burst id.
    /// </summary>
    public void InvokeBurst(BCR_TPS_Actor a_owner, BCR_TPS_Actor.Parameter.Burst a_burst, BCR_TPS_Object a_target, Vector3 a_position)
    {
        BCR_List_Skill skill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(a_burst.skill);
        if (skill != null) {
            if (IsMultiPlayMode()) {
                m_skillApplyList.Clear();
            }
            InvokeSkill(a_owner, skill, a_target, a_position, a_burst.name, m_skillApplyList);
            if (IsMultiPlayMode()) {
                BCR_TPS_NetworkManager.Instance.SendGame_Burst(a_burst.id, m_skillApplyList);
            }
        }
    }

    /// <summary>
    /// The friend burst has no owner actor; passing null makes damage skills use the local player
    /// as their origin and enhance skills tag their effect with owner id -2.
    /// </summary>
    public void InvokeFriendBurst(BCR_TPS_Object a_target, Vector3 a_position)
    {
        BCR_TPS_Actor.Parameter.Burst burst = m_gameMode.GetFriendBurst();
        if (burst == null) { return; }
        InvokeBurst(null, burst, a_target, a_position);
    }

    public void InvokeSkill(BCR_TPS_Actor a_owner, int a_skillId, BCR_TPS_Object a_target,
                            Vector3 a_position, string a_name)
    {
        BCR_List_Skill skill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(a_skillId);
        InvokeSkill(a_owner, skill, a_target, a_position, a_name);
    }


    public void InvokeSkill(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill, BCR_TPS_Object a_target,
                            Vector3 a_position, string a_name)
    {
        InvokeSkill(a_owner, a_skill, a_target, a_position, a_name, null);
    }

    /// <summary>
    /// Forwards to _InvokeSkill; a null a_skillApplyList means affected ids are not collected.
    /// </summary>
    public void InvokeSkill(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill, 
                            BCR_TPS_Object a_target, Vector3 a_position, string a_name,
                            List<int> a_skillApplyList)
    {
        _InvokeSkill(a_owner, a_skill, a_target, a_position, a_name, a_skillApplyList);
    }

    /// <summary>
    /// Replays a skill received from the network. Attack skills only play their effects at the sent
    /// positions and deal no damage here; recovery and enhance skills apply as in local play.
    /// Unknown skill ids are ignored.
    /// </summary>
    public void InvokeSkillFromNetwork(BCR_TPS_Actor a_owner, int a_skillId,
                                       List<Vector3> a_targetPositionList, string a_name)
    {
        BCR_List_Skill skill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(a_skillId);
        if (skill == null) { return; }

        switch ((BCR_Define_Skill)skill.type)
        {
            case BCR_Define_Skill.SKILLTYPE_atk:
                _InvokeSkill_DamageEffect(a_owner, skill, a_targetPositionList);
                break;
            case BCR_Define_Skill.SKILLTYPE_recovery:
                _InvokeSkill_Recovery(a_owner, skill);
                break;
            case BCR_Define_Skill.SKILLTYPE_def:
            case BCR_Define_Skill.SKILLTYPE_stun:
            case BCR_Define_Skill.SKILLTYPE_bullettime:
                // 演出のみで実害はない
                break;
            default:
                _InvokeSkill_Enhance(a_owner, skill, a_name);
                break;
        }
    }

    /// <summary>
    /// Dispatches on the skill type; a null skill does nothing. Bullet time here gives the local
    /// player a DamageDisable enhance with owner id -1 and value0 as its first value, rather than
    /// changing the time scale; defence and stun do nothing; every other type becomes an
    /// enhancement.
    /// </summary>
    private void _InvokeSkill(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill,
                              BCR_TPS_Object a_target, Vector3 a_position, string a_name,
                              List<int> a_skillApplyList)
    {
        if (a_skill == null) { return; }

        switch ((BCR_Define_Skill)a_skill.type)
        {
            case BCR_Define_Skill.SKILLTYPE_atk:
                _InvokeSkill_Damage(a_owner, a_skill, a_target, a_position, a_skillApplyList);
                break;
            case BCR_Define_Skill.SKILLTYPE_recovery:
                _InvokeSkill_Recovery(a_owner, a_skill);
                break;
            case BCR_Define_Skill.SKILLTYPE_def:
                break;
            case BCR_Define_Skill.SKILLTYPE_stun:
                break;
            case BCR_Define_Skill.SKILLTYPE_bullettime:
                BCR_TPS_Actor player = GetPlayer();
                player.AddEnhance(-1, BCR_TPS_ActorEnhanceType.DamageDisable, a_skill.value0, 0.0f, string.Empty);
                break;
            default:
                _InvokeSkill_Enhance(a_owner, a_skill, a_name);
                break;
        }
    }

    /// <summary>
    /// Maps the skill type to an enhance type and stops on None. Every registered player, including
    /// friends and remote players, receives the enhance with both skill values and plays the skill
    /// effect at its centre; with no owner the enhance is tagged with owner id -2.
    /// </summary>
    private void _InvokeSkill_Enhance(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill, string a_name)
    {
        BCR_TPS_ActorEnhanceType enhanceType = BCR_TPS_Actor.SkillToEnhanceType((BCR_Define_Skill)a_skill.type);
        if (enhanceType == BCR_TPS_ActorEnhanceType.None) { return; }

        int ownerId = 0;
        if (a_owner != null)
        {
            ownerId = a_owner.GetUniqueId();
        }
        else
        {
            ownerId = -2;   // 固定値
        }

        for (LinkedListNode<BCR_TPS_Actor> playerNode = m_playerList.First; playerNode != null; playerNode = playerNode.Next) {
            BCR_TPS_Actor player = playerNode.Value;
            player.AddEnhance(ownerId, enhanceType, a_skill.value0, a_skill.value1, a_name);
            BCR_TPS_Effect effect = m_effectManager.PopEffect(a_skill.effect);
            Transform center = player.GetCenter();
            effect.Play(center);
        }
    }


    /// <summary>
    /// value0 becomes the damage, truncated to int (120.9 gives 120), and a null owner falls back
    /// to the local player. target_type 1 hits the given target if it is active and alive, 2 hits
    /// every live active enemy within value1 of a_position, and 3 hits every live active enemy. Any
    /// damage skill ends sneaking, whatever its target type.
    /// </summary>
    private void _InvokeSkill_Damage(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill,
                                     BCR_TPS_Object a_target, Vector3 a_position,
                                     List<int> a_skillApplyList)
    {
        int skillDamage = (int)a_skill.value0;

        if (a_owner == null) { a_owner = GetPlayer(); }
        Vector3 ownerPosition = a_owner.GetPosition();

        switch (a_skill.target_type)
        {
            case 1:     // targetを狙う
                if (a_target != null && a_target.IsActive() && !a_target.IsDead()) {
                    __InvokeSkill_Damage(a_owner, a_target, skillDamage, a_skill.attribute);
                    if (a_skillApplyList != null) {
                        a_skillApplyList.Add(a_target.GetUniqueId());
                    }
                }
                __InvokeSkill_DamageEffect(a_skill.effect, ownerPosition, a_position);
                break;
            case 2:     // 範囲
                // Squared radius is compared with squared distances: with value1 = 5, an enemy 4.9
                // away (24.01 < 25) is hit, one exactly 5 away is not.
                float radiusSqr = a_skill.value1 * a_skill.value1;
                __InvokeSkill_DamageEffect(a_skill.effect, ownerPosition, a_position);
                // The chosen target's id is recorded up front, whether or not it lies inside the
                // radius; other enemies are recorded only when they are hit. The target is still
                // damaged in the loop when in range.
                if (a_skillApplyList != null && a_target != null) {
                    a_skillApplyList.Add(a_target.GetUniqueId());
                }
                
                for (LinkedListNode<BCR_TPS_Actor> enemyNode = m_enemyList.First; enemyNode != null; enemyNode = enemyNode.Next) {
                    BCR_TPS_Actor enemy = enemyNode.Value;
                    if (!enemy.IsActive()) { continue; }
                    if (enemy.IsDead()) { continue; }
                    Vector3 enemyPosition = enemy.GetPosition();
                    float enemyDistanceSqr = Vector3.SqrMagnitude(enemyPosition - a_position);
                    if (enemyDistanceSqr >= radiusSqr) { continue; }

                    __InvokeSkill_Damage(a_owner, enemy, skillDamage, a_skill.attribute);

                    if (enemy != a_target) {    // targetはエフェクト無し
                        if (a_skill.effect_type == 0) {
                            __InvokeSkill_DamageEffect(a_skill.effect, ownerPosition, enemyPosition);
                        }
                        if (a_skillApplyList != null) { a_skillApplyList.Add(enemy.GetUniqueId()); }
                    }
                }
                break;
            case 3:     // 全体
                // effect_type 1 plays one effect at a_position, effect_type 0 plays one per enemy
                // hit, and any other value plays none.
                if (a_skill.effect_type == 1) { // 全体１回だけ
                    __InvokeSkill_DamageEffect(a_skill.effect, ownerPosition, a_position);
                }
                for (LinkedListNode<BCR_TPS_Actor> enemyNode = m_enemyList.First; enemyNode != null; enemyNode = enemyNode.Next) {
                    BCR_TPS_Actor enemy = enemyNode.Value;
                    if (!enemy.IsActive()) { continue; }
                    if (enemy.IsDead()) { continue; }
                    __InvokeSkill_Damage(a_owner, enemy, skillDamage, a_skill.attribute);

                    Vector3 enemyPosition = enemy.GetPosition();
                    if (a_skill.effect_type == 0) { // 全体1回以外はキャラ単位に表示する
                        __InvokeSkill_DamageEffect(a_skill.effect, ownerPosition, enemyPosition);
                    }
                    if (a_skillApplyList != null) { a_skillApplyList.Add(enemy.GetUniqueId()); }
                }
                break;
        }
        SetSneaking(false);
    }

    /// <summary>
    /// Damage is dealt as a skill-factor gunshot aimed from the owner's position at the target's
    /// lock-on point, against the target's main collider and with no impact value.
    /// </summary>
    private void __InvokeSkill_Damage(BCR_TPS_Actor a_owner, BCR_TPS_Object a_target, int a_damage, int[] a_attribute)
    {
        Vector3 targetPosition = a_target.GetLockOnPosition();
        Vector3 ownerPosition = a_owner.GetPosition();
        Vector3 damageDirection = targetPosition - ownerPosition;
        a_target.DamageGunshot(BCR_TPS_DamageFactor.Skill, a_owner,
                a_damage, a_attribute, 0, targetPosition, damageDirection,
                ownerPosition, a_target.GetMainCollider(), false);
    }

    /// <summary>
    /// effect_type 0 plays one effect per received position; any other value plays a single one at
    /// the first position, so the list must hold at least one entry.
    /// </summary>
    private void _InvokeSkill_DamageEffect(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill, List<Vector3> a_targetPositionList)
    {
        if (a_skill.effect_type == 0) {
            for (int i = 0; i < a_targetPositionList.Count; i++) {
                __InvokeSkill_DamageEffect(a_skill.effect, a_owner.GetPosition(), a_targetPositionList[i]);
            }
        } else {
            __InvokeSkill_DamageEffect(a_skill.effect, a_owner.GetPosition(), a_targetPositionList[0]);
        }
    }

    /// <summary>
    /// The effect faces from the owner toward the target point; a name PopEffect cannot provide is
    /// skipped through the null check.
    /// </summary>
    private void __InvokeSkill_DamageEffect(string a_effectName, Vector3 a_ownerPosition, Vector3 a_targetPosition)
    {
        Quaternion rotation = Quaternion.LookRotation(a_targetPosition - a_ownerPosition);
        BCR_TPS_Effect effect = m_effectManager.PopEffect(a_effectName);
        if (effect != null) {
            effect.Play(a_targetPosition, rotation);
        }
    }

    /// <summary>
    /// target_type 0 heals only the owner, and only while it is alive; any other value heals every
    /// living player in the player list.
    /// </summary>
    private void _InvokeSkill_Recovery(BCR_TPS_Actor a_owner, BCR_List_Skill a_skill)
    {
        if (a_skill.target_type == 0) { // 自分のみ回復
            if (a_owner.IsDead()) { return; }
            __InvokeSkill_Recovery(a_owner, a_skill);
        } else {    // 全体の生存者回復
            for (LinkedListNode<BCR_TPS_Actor> playerNode = m_playerList.First; playerNode != null; playerNode = playerNode.Next) {
                BCR_TPS_Actor player = playerNode.Value;
                if (player.IsDead()) { continue; }
                __InvokeSkill_Recovery(player, a_skill);
            }
        }
    }

    /// <summary>
    /// value0 is a percentage: 30 gives Recovery(0.3). Players in ghost state get no heal but still
    /// show the effect.
    /// </summary>
    private void __InvokeSkill_Recovery(BCR_TPS_Actor a_player, BCR_List_Skill a_skill)
    {
        if (!a_player.IsGhostEnable())
        {
            float rate = a_skill.value0 / 100.0f;
            a_player.Recovery(rate);
        }
        BCR_TPS_Effect effect = m_effectManager.PopEffect(a_skill.effect);
        Transform root = a_player.GetCenter();
        effect.Play(root);
    }

    //-------------------------------------
    /*!
        @brief      ゲームのセットアップ
        @param      [in] a_gameMode ゲームモード
        @return     なし
     */
    //-------------------------------------
    public void SetupGame(BCR_TPS_GameMode a_gameMode)
    {
        // Starts the in-game loading display, reads the user and character ids, attaches the game
        // mode, and in multiplayer prepares progress tracking and chat before reporting 0 progress
        // and entering SetupPrepare. Initialize must have run, since the state controller is used
        // at the end.
        BCF_OutGame_ABDownload.StartInGame(null);

        BCR_UserData userData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
        m_userId = userData.GetUserId();
        BCR_UserData_Character characterData = userData.Character();
        m_userCharacterId = characterData.GetID();
        m_gameMode = a_gameMode;
        m_gameMode.AttachManager(this);

        if (IsMultiPlayMode())
        {
            m_otherUserSetupProgress_idList = new List<int>(3);
            m_otherUserSetupProgress_nameList = new List<string>(3);
            m_otherUserSetupProgress_progressList = new List<float>(3);

            BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase(); // 残りの人数を決めるためにDBを見る
            foreach (WsMbMatchingUser user in database.m_matching_users)
            {
                if (user.uid == m_userId) { continue; } // 自分は除外
                m_otherUserSetupProgress_idList.Add(user.uid);
                m_otherUserSetupProgress_nameList.Add(user.name);
                m_otherUserSetupProgress_progressList.Add(0.0f);
            }

            m_chat = new BCR_TPS_Chat();
            m_chat.Setup();
        }

        // Reporting 0 here also sends the first ready progress in multiplayer before any state
        // runs.
        UpdateSetupProgress(0.0f);
        SetState(State.SetupPrepare);
    }

    /// <summary>
    /// テストシーン用
    /// </summary>
    /// <param name="a_gameMode"></param>
    public void SetupGame_PreloadScene(BCR_TPS_GameMode a_gameMode)
    {
        // Starts at AssetLoad with scenes already present, skipping SetupPrepare and SceneLoad;
        // user ids and the multiplayer progress lists are not set here.
        BCF_OutGame_ABDownload.StartInGame(null);

        m_gameMode = a_gameMode;
        SetState(State.AssetLoad);
    }

    /// <summary>
    /// In multiplayer, sends the local progress scaled to 0–10000 (0.8185 sends 8185) and refreshes
    /// each other user's bar from the database. It then updates the main bar and, while bundles are
    /// downloading, the download panel.
    /// </summary>
    void UpdateSetupProgress(float a_progress)
    {
        // 情報更新.
        if (IsMultiPlayMode()) {
            int sendProgress = Mathf.FloorToInt(10000f * a_progress);
            BCR_TPS_NetworkManager.Instance.SendBattleReady(sendProgress);

            // プログレスバー表示更新
            BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase();
            foreach (WsMbUser user in database.m_users)
            {
                for (int i = 0; i < m_otherUserSetupProgress_idList.Count; ++i)
                {
                    if (m_otherUserSetupProgress_idList[i] == user.uid)
                    {
                        // A user whose connect value is not 1 is shown with the local progress;
                        // otherwise the reported value is scaled back, so 5000 shows as 0.5.
                        m_otherUserSetupProgress_progressList[i] = (user.connect != 1) ? a_progress : (float)user.progress / 10000f;
                        break;
                    }
                }
            }
            BCF_OutGame_ABDownload.UpdateInGameLoadMulti(m_otherUserSetupProgress_nameList, m_otherUserSetupProgress_progressList);
        }

        BCF_OutGame_ABDownload.UpdateInGameLoad(a_progress);
        // The panel shows finished over total, with the total captured when loading began: 12 at
        // the start and 5 still downloading shows 7 of 12. When downloads stop, the panel is
        // disabled once and m_downloadEnabled follows the new state.
        bool isDownload = (OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetDownloadingBundleCount() > 0);
        if (isDownload)
        {
            int leftCount = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetDownloadingBundleCount();

            // 一番最後までロードに残ったものをキャッシュ
            OBMEREX_AssetBundleRequest bundleRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetCurrentLoadingBundle();
            if (bundleRequest.IsDownloading())
            {
                m_lastDownloadBundleName = bundleRequest.GetBundleName();
                m_lastDownloadBundleProgress = bundleRequest.GetProgress();
            }
            BCF_OutGame_ABDownload.UpdateInGameDownload(m_downloadBundleCount - leftCount, m_downloadBundleCount,
                                                        m_lastDownloadBundleName, m_lastDownloadBundleProgress);
        }
        else if (m_downloadEnabled)
        {
            BCF_OutGame_ABDownload.DisableInGameDownload();
        }
        m_downloadEnabled = isDownload;
    }

    /// <summary>
    /// Fraction of queued assets finished, including the partial progress of the one in flight: 10
    /// queued, 4 still loading and the current one at 0.5 give (10 - 4 + 0.5) / 10 = 0.65. Returns
    /// 0 when nothing was queued.
    /// </summary>
    float CalcAssetLoadProgress()
    {
        float assetLoadProgress = 0.0f;
        if (m_assetRequestNum > 0)
        {
            float allLeftRate = (float)OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetLoadingAssetCount();
            float currentLoadingAssetProgress = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetCurrentLoadingAssetProgress();
            assetLoadProgress = ((float)m_assetRequestNum - allLeftRate + currentLoadingAssetProgress) / (float)m_assetRequestNum;
        }
        return assetLoadProgress;
    }

    /// <summary>
    /// False until a game mode is attached by SetupGame.
    /// </summary>
    public bool IsMultiPlayMode()
    {
        return (m_gameMode != null) ? m_gameMode.IsMultiPlayMode() : false;
    }

    public int GetEnemyKillCount()
    {
        return (m_resultData != null) ? m_resultData.enemyKillCount : 0;
    }

    public int GetEnemySpawnCount()
    {
        return m_enemySpawnCount;
    }

    public string GetBGMName()
    {
        return "bgm_bd";
    }

    public void ChangeBGM(string a_bgmName)
    {
        BCR_TPS_Audio.Instance.PlayBGM(a_bgmName);
    }

    public bool IsLowVisiblityStage()
    {
        return false;
    }

    /// <summary>
    /// Built on the first call from the result data, player controller and game mode; score or
    /// bonus changes after that call are not reflected in the returned object.
    /// </summary>
    public BCR_TPS_GameResult GetGameResult()
    {
        if (m_gameResultDetail == null) {
            m_gameResultDetail = CreateGameResult();
        }
        return m_gameResultDetail;
    }

    /// <summary>
    /// Needs the result data and the player controller, so it is valid only after asset loading.
    /// The score has the game mode's penalty subtracted and is clamped at 0 (5000 with a penalty of
    /// 6000 gives 0), and the star rating is judged on that reduced score.
    /// </summary>
    BCR_TPS_GameResult CreateGameResult()
    {
        BCR_TPS_GameResult result = new BCR_TPS_GameResult();

        BCR_TPS_PlayerController pc = GetPlayerController();
        result.ai = pc.CreateAI();
        result.enemyKillCount = m_resultData.enemyKillCount;
        result.propsDestructionCount = m_resultData.propsDestructionCount;
        result.goldEnemyKillCount = m_goldEnemyKillCount;
        result.goldEnemyExists = m_gameMode.SpecialEnemyExists();
        result.goldEnemyGoal = m_gameMode.GetGoldEnemyGoal();
        result.missionKillCount = m_resultData.enemyKillCount;
        result.achievementRate = m_gameMode.GetAchievementRate();
        result.penaltyScore = m_gameMode.GetPenaltyScore();
        result.score = Mathf.Max(GetScore() - result.penaltyScore, 0);
        result.star = (int)JudgeMissionPlayEvaluation(result.score);
        result.shootCount = pc.GetTotalShootCount();
        result.burstInvokeCount = pc.GetBurstInvokeCount();
        result.enemyKillScore = m_resultData.enemyKillScore;
        result.propsDestructionScore = 0;
        foreach (BCR_TPS_ResultMain.Props props in m_resultData.propsDestruction.Values) {
            result.propsDestructionScore += props.points;
        }
        // The technical bonus sums the points of every kill bonus slot plus the score of every
        // clear bonus.
        result.technicalBonusScore = 0;
        foreach (BCR_TPS_ResultMain.Score s in m_resultData.enemyKillBonusList) {
            result.technicalBonusScore += s.points;
        }
        foreach (BCR_TPS_ResultMain.ClearBonus clearBonus in m_resultData.clearBonusList) {
            result.technicalBonusScore += clearBonus.score;
        }
        // Fixed indices of the kill bonus list are read; RecordKillBonus fills slot i from bit i,
        // so these indices must follow the ScoreType order.
        result.bonusHeadShot = SetGameResultBonusScore(m_resultData.enemyKillBonusList[0]);
        result.bonusExplosion = SetGameResultBonusScore(m_resultData.enemyKillBonusList[1]);
        result.bonusHeadcase = SetGameResultBonusScore(m_resultData.enemyKillBonusList[2]);
        result.bonusGrenadeKill = SetGameResultBonusScore(m_resultData.enemyKillBonusList[5]);
        result.bonusLongShot = SetGameResultBonusScore(m_resultData.enemyKillBonusList[6]);
        result.bonusStealth = SetGameResultBonusScore(m_resultData.enemyKillBonusList[7]);
        result.bonusDangerOverhead = SetGameResultBonusScore(m_resultData.enemyKillBonusList[8]);
        result.bonusBreakShot = SetGameResultBonusScore(m_resultData.enemyKillBonusList[9]);
        result.bonusDoubleKill = SetGameResultBonusScore(m_resultData.enemyKillBonusList[10]);
        result.bonusTripleKill = SetGameResultBonusScore(m_resultData.enemyKillBonusList[11]);
        result.bonusMultiKill = SetGameResultBonusScore(m_resultData.enemyKillBonusList[12]);

        // Clear bonuses of any other type leave the bonus fields at their defaults.
        foreach (BCR_TPS_ResultMain.ClearBonus clearBonus in m_resultData.clearBonusList) {
            switch (clearBonus.bonusType) {
            case BCR_TPS_ClearBonus.NoDamageClear:
                result.bonusNoDamageClear = SetGameResultBonusScore(clearBonus);
                break;
            case BCR_TPS_ClearBonus.DemolitionMan:
                result.bonusDemolitionMan = SetGameResultBonusScore(clearBonus);
                break;
            case BCR_TPS_ClearBonus.Terminator:
                result.bonusTerminator = SetGameResultBonusScore(clearBonus);
                break;
            case BCR_TPS_ClearBonus.ComboMaster:
                result.bonusComboMaster = SetGameResultBonusScore(clearBonus);
                break;
            }
        }
        // The title achievement reuses the burst count and the counts of the explosion, grenade,
        // headshot, long-shot and Headcase bonuses.
        result.titleAchieve = new TitleAchievement() {
            burst = result.burstInvokeCount,
            kill_bom = result.bonusExplosion.count,
            kill_gre = result.bonusGrenadeKill.count,
            kill_hs = result.bonusHeadShot.count,
            kill_ls = result.bonusLongShot.count,
            kill_move = result.bonusHeadcase.count
        };
        return result;
    }

    private BCR_TPS_GameResultBonusScore SetGameResultBonusScore(BCR_TPS_ResultMain.Score a_score)
    {
        return new BCR_TPS_GameResultBonusScore(a_score.points, a_score.count);
    }

    /// <summary>
    /// A clear bonus is counted once, with its score as the points.
    /// </summary>
    private BCR_TPS_GameResultBonusScore SetGameResultBonusScore(BCR_TPS_ResultMain.ClearBonus a_bonus)
    {
        return new BCR_TPS_GameResultBonusScore(a_bonus.score, 1);
    }

    /// <summary>
    /// Leaves the battle as a game over heading back to battle selection, going straight to GameEnd
    /// without the game-over UI.
    /// </summary>
    public void ExitGame()
    {
        m_nextSceneId = BCR_TPS_NextScene.BattleSelect;
        m_gameResult = GameResult.GameOver;

        EndState(State.GameEnd);
    }

    /// <summary>
    /// Only records whether continuing is offered and enters Continue; that state decides what
    /// follows.
    /// </summary>
    public void GameOver(bool a_continueEnabled)
    {
        m_continueEnabled = a_continueEnabled;
        SetState(State.Continue);
    }

    /// <summary>
    /// Freezes and protects every active actor, remembers the target for the clear demo and applies
    /// the clear bonuses before any demo state starts. With a_demoSkip it jumps straight to
    /// Epilogue.
    /// </summary>
    public void GameClear(BCR_TPS_Actor a_target, bool a_demoSkip)
    {
        BCR_TPS_CameraFilter filter = GetCameraFilter();
        filter.Out();

        SetActorControlEnable(false);
        SetActorDamageDisable(true);
        m_lastKillEnemy = a_target;
        ApplyGameClearBonus();

        BCR_TPS_Audio.Instance.OnGameEnd();
        if (a_demoSkip) {
            SetState(State.Epilogue);
        } else {
            SetState(State.GameClear);
        }
    }

    public bool IsGameEnd()
    {
        return (GetState() == State.GameEnd);
    }

    public bool IsGameClear()
    {

        return (m_gameResult == GameResult.GameClear);
    }

    public bool IsGameOver()
    {
        return (m_gameResult == GameResult.GameOver);
    }

    public BCR_TPS_NextScene GetNextSceneId()
    {
        return m_nextSceneId;
    }

    public bool IsTutorial()
    {
        return m_gameMode != null ? m_gameMode.IsTutorial() : false;
    }

    public bool IsBattleClearedBefore()
    {
        return m_gameMode != null ? m_gameMode.IsBattleClearedBefore() : false;
    }

    /// <summary>
    /// Only warnings from owners with the Player attribute reach enemies, and then every pooled
    /// enemy receives it, active or not.
    /// </summary>
    public void OnWarning(BCR_TPS_Object a_owner, Vector3 a_position, float a_radius, float a_duration)
    {
        if (a_owner.ContainAttribute(BCR_TPS_Object.Attribute.Player)) {
            for (LinkedListNode<BCR_TPS_Actor> enemyNode = m_enemyList.First; enemyNode != null; enemyNode = enemyNode.Next) {
                enemyNode.Value.OnWarning(a_position, a_radius, a_duration);
            }
        }
    }

    /// <summary>
    /// Must run before StartCutSceneMode: the flag stops gameplay updates in Playable right away,
    /// and every registered object gets its prepare notification.
    /// </summary>
    public void PrepareCutSceneMode()
    {
        m_cutScenePlaying = true; // カットシーン再生に入る前に

        for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
        {
            node.Value.OnCutScenePrepare();
        }
    }

    /// <summary>
    /// Switches the camera to demo mode and the UI to cut-scene mode, notifies every object, turns
    /// stage culling off, stops effects and the fire sound, and keeps the screen awake for the cut
    /// scene.
    /// </summary>
    public void StartCutSceneMode(bool a_skipEnabled)
    {
        BCR_TPS_PlayerCameraController camera = GetPlayerCameraController();
        camera.StartDemoMode();

        m_ui.SetCutSceneMode(a_skipEnabled);

        for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
        {
            node.Value.OnCutSceneStart();
        }

        m_stage.SetCullingEnable(false);

        StopAllEffect();
        StopFireAudioSource();

        BCR_AudioManager.StartCutSceneMode();
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetScreenSleep(false);
    }

    /// <summary>
    /// Reverses StartCutSceneMode: screen sleep and audio first, then camera, environment lights
    /// back on, captions, name display and telop cleared, game UI restored, objects notified, and
    /// culling on.
    /// </summary>
    public void EndCutSceneMode()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetScreenSleep(true);
        BCR_AudioManager.EndCutSceneMode();

        BCR_TPS_PlayerCameraController camera = GetPlayerCameraController();
        m_cutScenePlaying = false;
        camera.EndDemoMode(true);

        SetEnviromentLightEnable(true);

        m_ui.GetCaption().Stop();
        m_ui.GetCharacterNameDisplay().Clear();
        m_ui.GetTelop().Close();
        m_ui.SetGameMode();

        for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
        {
            node.Value.OnCutSceneEnd();
        }

        m_stage.SetCullingEnable(true);
    }

    /// <summary>
    /// A paused cut scene is unpaused before skipping, so the pause flag and the paused game audio
    /// are restored.
    /// </summary>
    public void SkipCutSceneMode()
    {
        if (IsCutScenePause())
        {
            PauseCutScene(false);
        }

        BCR_AudioManager.SkipCutSceneMode();
        m_cutScene.LDCutSkip();
    }

    public void StopCutSceneMode()
    {
        BCR_AudioManager.SkipCutSceneMode();
        m_cutScene.LDCutStop();
    }

    public void NextCutSceneMode()
    {
        m_cutScene.LDCutNext();
    }

    /// <summary>
    /// A newly played cut scene always starts unpaused.
    /// </summary>
    public void PlayCutScene(int a_cutSceneId)
    {
        m_cutScene.LDCutPlay(a_cutSceneId);
        m_cutScenePaused = false;
    }

    /// <summary>
    /// Does nothing without a cut-scene manager or when the requested state equals the current one,
    /// so game audio pause is only toggled on real changes.
    /// </summary>
    public void PauseCutScene(bool a_paused)
    {
        if (m_cutScene == null)
        {
            return;
        }

        if (m_cutScenePaused == a_paused)
        {
            return;
        }

        m_cutScenePaused = a_paused;

        if (m_cutScenePaused)
        {
            m_cutScene.LDCutPause();
            BCR_TPS_Audio.Instance.OnGamePause(true);
        }
        else
        {
            m_cutScene.LDCutResumePlay();
            BCR_TPS_Audio.Instance.OnGamePause(false);
        }
    }

    public bool IsCutScenePause()
    {
        return m_cutScenePaused;
    }

    public Camera GetGameCamera()
    {
        return BCR_TPS_Camera.GetWorldCamera();
    }


    void StartStateSetupPrepare(int a_prevState)
    {
    }

    /// <summary>
    /// Waits until the asset manager is ready and the in-game download display is active before
    /// loading scenes.
    /// </summary>
    void UpdateStateSetupPrepare()
    {
        // まだロード中！ 
        if (!OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsReady()) { return; }

        // まだダウンロード中！
        if (!BCF_OutGame_ABDownload.IsActive()) { return; }

        EndState(State.SceneLoad);
    }

    /// <summary>
    /// Like most end callbacks in this class, it lets the state finish exactly when the controller
    /// reports it completed.
    /// </summary>
    private bool EndStateSetupPrepare(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    //! SceneLoad
    void StartStateSceneLoad(int a_prevState)
    {
        // The background scene is loaded with LoadScene and the rest with LoadSceneAdditive,
        // layering the system, UI, stage and optional cut-scene scenes onto it.
        string bgSceneName = m_gameMode.GetBGSceneName();
        m_bgSceneRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadScene(bgSceneName);

        m_systemSceneRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadSceneAdditive(
            "TPSSystem");
        m_uiSceneRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadSceneAdditive(
            "TPSUI");

        // バトル別シーン
        string stageSceneName = m_gameMode.GetStageSceneName();
        m_stageSceneRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadSceneAdditive(
            stageSceneName);

        //バトルプロローグ
        string cutSceneName = m_gameMode.GetCutSceneName();
        // The prologue cut-scene scene is loaded when a name is set and either the local skip
        // setting is off or the battle has not been cleared before; it is left out only for a
        // cleared battle with skip turned on.
        if (!String.IsNullOrEmpty(cutSceneName))
        {
            if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetCutSceneSkip() ||
                !m_gameMode.IsBattleClearedBefore())
            {
                m_cutSceneRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadSceneAdditive(
                    cutSceneName);
            }
        }
    
        // Snapshot of bundles still downloading, used as the total of the download panel.
        m_downloadBundleCount = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetDownloadingBundleCount();
    }

    void UpdateStateSceneLoad()
    {
        // Averages the four or five requests and maps the result onto the first half of overall
        // progress: four requests at 0.6 each give 2.4 / 4 × 0.5 = 0.3. The state ends once the
        // average reaches 1, that is progress 0.5.
        float progress = 0.0f;
        progress += m_bgSceneRequest.GetProgress();
        progress += m_systemSceneRequest.GetProgress();
        progress += m_uiSceneRequest.GetProgress();
        progress += m_stageSceneRequest.GetProgress();
        if (m_cutSceneRequest != null) {
            progress += m_cutSceneRequest.GetProgress();
            progress /= 5.0f;
        } else {
            progress /= 4.0f;
        }

        // 全体の 50%と定義
        progress *= 0.5f;

        UpdateSetupProgress(progress);
        if (progress >= 0.5f) {
            EndState(State.AssetLoad);
        }
    }

    private bool EndStateSceneLoad(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// By now the loaded scenes must have registered the environment, stage, system and UI, since
    /// they are used directly. The method then queues UI, player, enemy, audio and cut-scene loads
    /// and records how many are pending.
    /// </summary>
    void StartStateAssetLoad(int a_prevState)
    {
        // シーンに構成済みのオブジェクトのセットアップ
        m_enviroment.ApplySceneSettings();
        float stageViewAngle = m_stage.GetViewAngle();
        if (stageViewAngle > 0f) {
            BCR_TPS_Camera.SetViewAngle(stageViewAngle);
        }
        BCR_TPS_Camera.AdjustAspectRatio();

        GetPlayerCameraController().SetCameraLerpDuration(m_stage.GetLerpDuration());

        // ゲームモードにシーン読み終わった通達
        m_gameMode.OnSceneLoaded();

        // まず UI のロード
        m_ui.LoadAsset(m_gameMode);

        // プレイヤーロード
        LoadPlayerAsset();

        // エネミーのﾌﾟｰﾙ
        LoadEnemyAsset();

        // オーディオ
        List<string> bundleNameList = new List<string>();
        if (m_gameMode.GetAudioBundleNameList() != null) {
            bundleNameList.AddRange(m_gameMode.GetAudioBundleNameList());
        }

        // カットシーン読み込み
        if (m_cutScene != null)
        {
            m_cutScene.LDCutLoadAsset();

            if (m_gameMode.GetCutSceneAudioBundleNameList() != null) {
                bundleNameList.AddRange(m_gameMode.GetCutSceneAudioBundleNameList());
            }
        }
        BCR_TPS_Audio.Instance.Load(bundleNameList);

        // Both counts are read after every load has been issued, so CalcAssetLoadProgress measures
        // against the full set.
        m_assetRequestNum = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetLoadingAssetCount();
        m_downloadBundleCount = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetDownloadingBundleCount();
    }

    void UpdateStateAssetLoad()
    {
        float assetLoadProgress = CalcAssetLoadProgress();
        // Asset loading covers 0.5 to 0.99 of overall progress: 0.65 maps to 0.5 + 0.49 × 0.65 =
        // 0.8185, and SetupEnd reports the final 1.0.
        float progress = 0.5f + 0.49f * assetLoadProgress;

        UpdateSetupProgress(progress);

        // 読み切れていない キャラクターがいたらロード完了しない
        int notLoadingCount = 0;
        // Every player and enemy builder must report its custom character ready, and the asset
        // manager must be idle, before setup continues.
        List<BCR_TPS_ActorBuilder> playBuilderList = m_gameMode.GetPlayerBuilderList();
        for (int i = 0; i < playBuilderList.Count; i++) {
            if (!playBuilderList[i].IsCustomCharacterReady()) {
                notLoadingCount += 1;
            }
        }
        List<BCR_TPS_ActorBuilder> enemyBuilderList = m_gameMode.GetEnemyBuilderList();
        for (int i = 0; i < enemyBuilderList.Count; i++) {
            if (!enemyBuilderList[i].IsCustomCharacterReady()) {
                notLoadingCount += 1;
            }
        }
        if (notLoadingCount > 0) {
            return;
        }

        if ( OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsAssetLoading() )
        {
            return;
        }

        // ロード結果をセットアップ
        SetupPlayer();
        // Actors are created only now, after all loads finished; the raycast target list is sized
        // to the object count, captions are gathered for the local player's kind, and the game
        // mode, cut scene and audio are told loading is done.
        SetupEnemy();
        m_raycastTargetList = new List<BCR_TPS_Object>(m_objectList.Count);

        SetupFireAudioSource();

        string captionText = m_stage.CollectCaptionText(GetPlayer().GetKind());
        m_ui.Setup(captionText);

        m_gameMode.OnAssetLoaded();

        if (m_cutScene != null)
        {
            m_cutScene.LDCutSetupAsset();
        }

        BCR_TPS_Audio.Instance.OnAssetLoaded();

        m_stage.SetActiveScript((int)BCR_TPS_Script.Index.Main);

        List<BCR_TPS_ScriptCommandEnemyEntry> enemyEntryCmdList = m_stage.GetEnemyEntryCommandList();
        int tankCount = 0;
        int heliCount = 0;
        int footCount = 0;
        // Counts scored enemy entries of the stage script by the exact runtime type of the first
        // pooled enemy of that kind: tanks, helicopters, and everything else as foot soldiers.
        // Entries whose kind has no pooled enemy are skipped; the totals seed the result data.
        for (int i = 0; i < enemyEntryCmdList.Count; i++) {
            BCR_TPS_ScriptCommandEnemyEntry enemyEntry = enemyEntryCmdList[i];
            if (enemyEntry.notScored) { continue; }
            BCR_TPS_Actor spawnEnemy = FindActor(
                m_enemyList, tmp => tmp.GetKind() == enemyEntry.GetEnemyId());
            if (spawnEnemy == null) { continue; }
            System.Type enemyType = spawnEnemy.GetType();
            if (enemyType == typeof(BCR_TPS_Tank)) {
                tankCount += 1;
            }
            else if (enemyType == typeof(BCR_TPS_Helicopter)) {
                heliCount += 1;
            }
            else {
                footCount += 1;
            }
        }
        m_resultData = new BCR_TPS_ResultMain.Data(footCount, tankCount, heliCount);
        m_enemySpawnCount = 0;
        m_goldEnemyKillCount = 0;

        // Scores and the combo, multi-kill and sneak timers are reset here, after the result data
        // exists, so every battle starts from zero.
        BCR_TPS_Time.Initialize();

        m_score = 0;
        m_comboCount = 0;
        m_comboAcceptEndTime = 0;
        m_multiKillCount = 0;
        m_noticedMultiKillCount = 0;
        m_multiKillEndTime = 0;
        m_sneaking = false;
        m_sneakFaildTime = 0.0f;

        EndState(State.SetupEnd);
    }

    private bool EndStateAssetLoad(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    void StartStateSetupEnd(int a_prevState)
    {
        UpdateSetupProgress(1.0f);
    }

    void UpdateStateSetupEnd()
    {
        // Multiplayer waits until the server database state is Battle, resending full progress
        // every frame; single play waits 0.25 s. All pooled actors are then hidden until they are
        // spawned.
        if (IsMultiPlayMode())
        {
            UpdateSetupProgress(1.0f);
            BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase();
            if (database.GetMbState() != BCR_MB_DEFINE.STATE.Battle) { return; }
        }
        else if (GetStateTime() < 0.25f) { return; }


        // アクター非アクティブ
        for (LinkedListNode<BCR_TPS_Actor> playerNode = m_playerList.First; playerNode != null; playerNode = playerNode.Next) {
            playerNode.Value.gameObject.SetActive(false);
        }
        for (LinkedListNode<BCR_TPS_Actor> enemyNode = m_enemyList.First; enemyNode != null; enemyNode = enemyNode.Next) {
            enemyNode.Value.gameObject.SetActive(false);
        }
        // 次のステートへ...
        EndState(State.Prologue);
    }

    private bool EndStateSetupEnd(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// Starts loading for each player builder; SetupPlayer creates the actors once loading is done.
    /// </summary>
    void LoadPlayerAsset()
    {
        List<BCR_TPS_ActorBuilder> builderList = m_gameMode.GetPlayerBuilderList();
        foreach (BCR_TPS_ActorBuilder builder in builderList) {
            builder.LoadAsset();
        }
    }

    /// <summary>
    /// The player whose unique id is m_userId gets the overlay layer, the player camera and
    /// controller, the stage's extra animations and the audio listener on the world camera; in
    /// multiplayer every other player gets a name plate. Each builder's assets are unloaded after
    /// its actor exists.
    /// </summary>
    void SetupPlayer()
    {
        List<BCR_TPS_ActorBuilder> builderList = m_gameMode.GetPlayerBuilderList();
        foreach (BCR_TPS_ActorBuilder builder in builderList) {
            BCR_TPS_Actor player = builder.CreateActor(IsMultiPlayMode());
            if (player.GetUniqueId() == m_userId) {
                OBMEREX_Utility_Function.SetLayerInChildren(player.gameObject, LayerMask.NameToLayer("TPS_Overlay"));

                player.AttachCamera(GetPlayerCameraController());
                player.AttachController(GetPlayerController());
                player.AddAnimationClip(m_stage.GetPlayerExtraAnimationList());

                Transform camera = BCR_TPS_Camera.GetWorldCamera().GetComponent<Transform>();
                m_system.EnableAudioListener(camera, camera);
            } else {
                if (IsMultiPlayMode()) {
                    m_ui.AttachUserNamePlate(player, builder.GetUserName());
                }
            }
            EntryPlayer(player);
            builder.UnloadAsset();
        }
    }

    void LoadEnemyAsset()
    {
        List<BCR_TPS_ActorBuilder> builderList = m_gameMode.GetEnemyBuilderList();
        foreach (BCR_TPS_ActorBuilder builder in builderList)
        {
            builder.LoadAsset();
        }
    }

    void SetupEnemy()
    {
        // Pooled enemies are parked in a grid high above the stage, 10 per row and 200 apart: the
        // 13th (index 12) sits at (400, 1000, 200). Each builder adds as many as its pool number.
        float positionY = 1000.0f;
        float positionXOffset = 200.0f;
        float positionZOffset = 200.0f;
        int xCount = 0;
        int zCount = 0;
        List<BCR_TPS_ActorBuilder> builderList = m_gameMode.GetEnemyBuilderList();
        for (int i = 0; i < builderList.Count; i++) {

            BCR_TPS_ActorBuilder builder = builderList[i];
            int poolNum = builder.GetPoolNum();
            for (int j = 0; j < poolNum; j++) {
                Vector3 initialPosition = new Vector3(0.0f + positionXOffset * xCount, positionY, 0.0f + positionZOffset * zCount);
                xCount++;
                if (xCount == 10) {
                    zCount++;
                    xCount = 0;
                }

                BCR_TPS_Actor enemy = builder.CreateActor(initialPosition, IsMultiPlayMode());
                Transform parent = enemy.GetTransform();
                parent.parent = GetDynamicObjectRoot();

                string userName = builder.GetUserName();
                if (!string.IsNullOrEmpty(userName)) {
                    m_ui.AttachUserNamePlate(enemy, userName);
                }

                EntryEnemy(enemy);
            }
            builder.UnloadAsset();
        }
    }

    /// <summary>
    /// A cut scene can play when a manager was registered and the id is not negative; negative ids
    /// mean none.
    /// </summary>
    private bool IsCutSceneExists(int a_cutId)
    {
        return m_cutScene != null && 0 <= a_cutId;
    }

    /// <summary>
    /// Fades the music out, prepares cut-scene mode when a prologue exists, and starts a 1 s screen
    /// fade.
    /// </summary>
    void StartStatePrologue(int a_prevState)
    {
        BCR_TPS_Audio.Instance.StopMusic(OutGameBGMFadeOutTime);
        m_demoPlaying = false;

        int cutSceneId = m_gameMode.GetPrologueCutId();
        if (IsCutSceneExists(cutSceneId)) {
            PrepareCutSceneMode();
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut(PrologueFadeOutTime);
    }

    void UpdateStatePrologue()
    {
        // Once the fade ends, the loading screen is closed and the prologue plays with the world
        // camera on, skippable except in the tutorial; without a prologue the game UI is shown and
        // GameStart follows. When a playing prologue ends, cut-scene mode ends and the world
        // camera stays off until GameStart.
        if (!m_demoPlaying) {
            // 暗転開始待ち
            if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
                BCF_OutGame_ABDownload.FinishInGame();

                int cutSceneId = m_gameMode.GetPrologueCutId();
                if (IsCutSceneExists(cutSceneId)) {
                    BCR_TPS_Camera.SetEnable(true);
                    bool skipEnabled = !IsTutorial();
                    StartCutSceneMode(skipEnabled);
                    PlayCutScene(cutSceneId);
                    m_demoPlaying = true;
                } else {
                    m_ui.SetGameMode();
                    EndState(State.GameStart);
                }
            }
        } else if (m_cutScene.LDIsEndCut()) {
            EndCutSceneMode();
            BCR_TPS_Camera.SetEnable(false);
            EndState(State.GameStart);
        }
    }

    private bool EndStatePrologue(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// With an epilogue cut scene, audio and screen fade over 1.5 s; otherwise over 1 s.
    /// </summary>
    void StartStateEpilogue(int a_prevState)
    {
        m_demoPlaying = false;

        int cutSceneId = m_gameMode.GetEpilogueCutId();
        if (IsCutSceneExists(cutSceneId)) {
            PrepareCutSceneMode();
            BCR_TPS_Audio.Instance.StopAll(EpilogueFadeOutTime);
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut(EpilogueFadeOutTime);
        } else {
            BCR_TPS_Audio.Instance.StopAll(GameExitFadeOutTime);
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut(GameExitFadeOutTime);
        }
    }

    void UpdateStateEpilogue()
    {
        // After the fade, game-exit audio runs and the epilogue plays, always skippable; without
        // one the state goes straight to GameEnd.
        if (!m_demoPlaying) {
            // 暗転開始待ち
            if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
                BCR_TPS_Audio.Instance.OnGameExit();

                int cutSceneId = m_gameMode.GetEpilogueCutId();
                if (IsCutSceneExists(cutSceneId)) {
                    StartCutSceneMode(true);
                    PlayCutScene(cutSceneId);
                    m_demoPlaying = true;
                } else {
                    EndState(State.GameEnd);
                }
            }
        } else if (m_cutScene.LDIsEndCut()) {
            EndCutSceneMode();
            EndState(State.GameEnd);
        }
    }

    /// <summary>
    /// Only a completed epilogue marks the battle as cleared with Result as the next scene.
    /// </summary>
    private bool EndStateEpilogue(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        if (!a_stateCompleted) {
            return false;
        }

        m_nextSceneId = BCR_TPS_NextScene.Result;
        m_gameResult = GameResult.GameClear;
        return true;
    }

    /// <summary>
    /// Shows the screen at once, turns culling and the UI camera on and starts the UI intro with
    /// OnGameStartDemoEvent as callback; the state is left from that callback, since its update
    /// step does nothing.
    /// </summary>
    void StartStateGameStart(int a_prevState)
    {
        // 画面、スタートしますわ
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn(0.0f);

        m_stage.SetCullingEnable(true);

        BCR_TPS_Camera.SetEnable(BCR_TPS_Camera.Type.UI, true);

        string missionGoalText = m_gameMode.GetMissionGoalText();
        m_ui.StartGame(new BCR_TPS_UIGameStart.EventCallback(OnGameStartDemoEvent), missionGoalText);
        BCR_TPS_Audio.Instance.OnGameStart();
    }

    void UpdateStateGameStart()
    {
    }

    private bool EndStateGameStart(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// WipeInStart starts play: world camera on, player controller enabled, game mode started, then
    /// Playable. AudioStart starts the battle BGM and ambient sound.
    /// </summary>
    void OnGameStartDemoEvent(BCR_TPS_UIGameStart.Event a_event)
    {
        switch (a_event) {
        case BCR_TPS_UIGameStart.Event.WipeInStart:
            BCR_TPS_Camera.SetEnable(true);

            // ゲーム開始.
            BCR_TPS_PlayerController controller = m_ui.GetPlayerController();
            controller.SetEnable(true);
            m_gameMode.OnStart();
            EndState(State.Playable);
            break;
        case BCR_TPS_UIGameStart.Event.AudioStart:
            {
                BCR_TPS_Audio.Instance.PlayBGM(GetBGMName());
                BCR_TPS_Audio.Instance.PlayAmbient("bd_bg");
            }
            break;
        }
    }

    void StartStatePlayable(int a_prevState)
    {
    }

    /// <summary>
    /// Gameplay updates run only outside cut scenes and pause. The game mode's update may change
    /// state, in which case bullet time, fire audio and combos are skipped for that frame. The
    /// stage script runs every frame, even while paused or in a cut scene.
    /// </summary>
    void UpdateStatePlayable()
    {
        if (!m_cutScenePlaying && !m_gamePaused) {
            UpdateSneaking();

            m_gameMode.OnUpdate();

            // ステートが進行したら何もしない
            if (GetState() != State.Playable) {
                return;
            }

            UpdateBulletTime();
            UpdateFireAudioSourcePosition();

            if (!m_demoEnabled) {
                UpdateComboSystem();
            }
        }

        m_stage.UpdateScript();
    }

    /// <summary>
    /// Leaving for Pause, ItemPurchase or SkillCutScene keeps bullet time running; Continue
    /// additionally keeps the caption. A playing cut scene is stopped whatever the next state is.
    /// </summary>
    private bool EndStatePlayable(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        if (a_nextState != (int)State.Pause &&
            a_nextState != (int)State.ItemPurchase &&
            a_nextState != (int)State.SkillCutScene) {
            StopBulletTime();
        }

        // バースト発動中の場合はキャプションを止めない
        if (a_nextState != (int)State.Pause &&
            a_nextState != (int)State.ItemPurchase &&
            a_nextState != (int)State.SkillCutScene &&
            a_nextState != (int)State.Continue) {
            BCR_TPS_UICaption caption = m_ui.GetCaption();
            caption.Stop();
        }

        BCR_TPS_Audio.Instance.OnPlayableExit();
        if (m_cutScenePlaying) {
            m_cutScene.LDCutStop();
        }

        m_ui.ApplyBonusScoreImmediate();    // 強制終了してもボーナスは取っておく

        return a_stateCompleted;
    }

    /// <summary>
    /// Pauses the game, switches to the demo camera and a non-skippable cut-scene UI, stops effects
    /// and the fire sound, and plays the effect named here; the update step waits for it, and the
    /// end step undoes camera, UI and pause.
    /// </summary>
    void StartStateSkillCutScene(int a_prevState)
    {
        PauseGame(true);

        // カメラを、ロボット演出用カメラにスイッチ
        BCR_TPS_PlayerCameraController cameraController = GetPlayerCameraController();
        cameraController.StartDemoMode();
        m_ui.SetCutSceneMode(false);

        // ロボット演出再生開始
        StopAllEffect();
        StopFireAudioSource();
        m_skillCutScene = m_effectManager.PopEffect("AirRaid");
        m_skillCutScene.Play();
    }

    void UpdateStateSkillCutScene()
    {
        // ロボット演出再生終了

        if (!m_skillCutScene.IsPlaying())
        {
            EndState(State.Playable);
        }
    }

    private bool EndStateSkillCutScene(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        BCR_TPS_PlayerCameraController cameraController = GetPlayerCameraController();
        cameraController.EndDemoMode(true);
        m_ui.SetGameMode();

        PauseGame(false);

        return a_stateCompleted;
    }

    /// <summary>
    /// In single play with a login, records a continue event on the server. Control is removed and
    /// damage disabled for every active actor.
    /// </summary>
    void StartStateContinue(int a_prevState)
    {
        if (!IsMultiPlayMode() && IsNetworkEnable()) {
            BCR_NetworkInterface.RequestUserRecord((int)BCR_TPS_GameResultType.Continue, m_gameMode.GetBattleId(), true, null, null);
        }
        m_continueFlowPlayed = false;
        SetActorControlEnable(false);
        SetActorDamageDisable(true);
    }

    /// <summary>
    /// After the 2 s delay with continue enabled, the first pass switches the UI to game-over mode,
    /// pauses and plays the flow with whether the player is dead. Later passes wait for the flow's
    /// choice: continue goes to GameReturn, retire stops the caption and goes to GameOver,
    /// unpausing either way. Without continue it goes straight to GameOver.
    /// </summary>
    void UpdateStateContinue()
    {
        if (GetStateTime() < ContinueStartDelay) { return; }

        if (m_continueEnabled) {
            BCR_TPS_ContinueFlow flow = m_ui.GetContinueFlow();
            if (!m_continueFlowPlayed) {
                m_ui.SetGameOverMode();
                PauseGame(true);
                flow.Play(m_userCharacterId, GetPlayer().IsDead());
                m_continueFlowPlayed = true;
            } else if (flow.IsEnd()) {
                if (flow.IsContinueSelected()) {
                    PauseGame(false);
                    EndState(State.GameReturn);
                } else if (flow.IsRetireSelected()) {
                    PauseGame(false);
                    BCR_TPS_UICaption caption = GetCaption();
                    if (caption != null) {
                        caption.Stop();
                    }
                    EndState(State.GameOver);
                }
            }
        } else {
            m_ui.SetGameOverMode();
            EndState(State.GameOver);
        }
    }

    private bool EndStateContinue(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// Records a retire in single play with a login, plays the game-over UI with whether the player
    /// died and the last damage factor, then kills the player as an event. Setting the next scene
    /// to None marks that the UI has not finished yet.
    /// </summary>
    void StartStateGameOver(int a_prevState)
    {
        if (!IsMultiPlayMode() && IsNetworkEnable()) {
            BCR_NetworkInterface.RequestUserRecord((int)BCR_TPS_GameResultType.Retire, m_gameMode.GetBattleId(), true, null, null);
        }
        BCR_TPS_Actor player = GetPlayer();
        BCR_TPS_DamageDetail damageDetail = player.GetLastDamageDetail();
        m_ui.GetGameOverUI().Play(player.IsDead(), damageDetail.factor);
        player.Kill(BCR_TPS_Actor.KillType.Event);

        m_nextSceneId = BCR_TPS_NextScene.None;

        BCR_TPS_Audio.Instance.OnGameEnd();
    }

    /// <summary>
    /// Two phases: while no next scene is set, wait for the game-over UI, take its chosen scene and
    /// start a 1 s fade; once the fade ends, mark the result as game over and go to GameEnd.
    /// </summary>
    void UpdateStateGameOver()
    {
        if (m_nextSceneId == BCR_TPS_NextScene.None) {
            BCR_TPS_UIGameOver gameOverUI = m_ui.GetGameOverUI();
            if (gameOverUI.IsEnd()) {
                m_nextSceneId = gameOverUI.GetNextSceneId();
                BCR_TPS_Audio.Instance.StopAll(GameExitFadeOutTime);
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut(GameExitFadeOutTime);
            }
        } else if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
            BCR_TPS_Audio.Instance.OnGameExit();
            m_gameResult = GameResult.GameOver;
            EndState(State.GameEnd);
        }
    }

    private bool EndStateGameOver(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// Revives the local player; the update step waits until reviving finishes, then restores
    /// control, damage, game UI and the game mode before returning to Playable.
    /// </summary>
    void StartStateGameReturn(int a_prevState)
    {
        BCR_TPS_Actor actor = GetPlayer();
        actor.Revive();
    }

    void UpdateStateGameReturn()
    {
        BCR_TPS_Actor actor = GetPlayer();
        if (actor.IsReviving()) { return; }

        SetActorControlEnable(true);
        SetActorDamageDisable(false);
        m_ui.SetGameMode();

        m_gameMode.OnRevive();
        EndState(State.Playable);
    }

    private bool EndStateGameReturn(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// The clear demo plays on the enemy given to GameClear at the stage's clear locator; Epilogue
    /// follows when it ends.
    /// </summary>
    void StartStateGameClear(int a_prevState)
    {
        BCR_TPS_GameClearDemo demo = m_system.GetGameClearDemo();
        demo.Play(m_lastKillEnemy, m_stage.GetPlayerGameClearLocator());
    }

    void UpdateStateGameClear()
    {
        BCR_TPS_GameClearDemo demo = m_system.GetGameClearDemo();
        if (!demo.IsEnd()) { return; }

        EndState(State.Epilogue);
    }

    private bool EndStateGameClear(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// Pauses the game and opens the pause menu with retire offered except in the tutorial.
    /// </summary>
    void StartStatePause(int a_prevState)
    {
        PauseGame(true);

        BCR_TPS_UIPause pause = m_ui.GetPauseUI();
        bool retireEnabled = !m_gameMode.IsTutorial();
        pause.Open(retireEnabled);
    }

    /// <summary>
    /// Retire closes the menu, unpauses, stops bullet time and locks all active actors before going
    /// to GameOver.
    /// </summary>
    void UpdateStatePause()
    {
        BCR_TPS_UIPause pause = m_ui.GetPauseUI();
        if (pause.IsContinue()) {
            ClosePauseMenu();
        } else if (pause.IsRetire()) {
            pause.Close();
            PauseGame(false);
            StopBulletTime();

            SetActorControlEnable(false);
            SetActorDamageDisable(true);
            EndState(State.GameOver);
        }
    }

    private bool EndStatePause(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        return a_stateCompleted;
    }

    /// <summary>
    /// Both the purchase and the cancel callback of the shop are ItemPurchase_Exit, so either way
    /// the state returns to Playable.
    /// </summary>
    void StartStateItemPurchase(int a_prevState)
    {
        PauseGame(true);
        m_ui.OpenUserStatus();
        m_ui.OpenItemShopWindow(m_purchaseRequestItemId, ItemPurchase_Exit, ItemPurchase_Exit);
    }

    void UpdateStateItemPurchase()
    {

    }

    /// <summary>
    /// Runs on any exit from the shop: closes the user status and popups and unpauses.
    /// </summary>
    private bool EndStateItemPurchase(int a_nextState, bool a_stateCompleted, int a_priority)
    {
        m_ui.CloseUserStatus();

        BCR_PopupManager.Instance.Close();
        PauseGame(false);
        return a_stateCompleted;
    }

    void ItemPurchase_Exit()
    {
        m_ui.UpdateItemCount();
        EndState(State.Playable);
    }

    /// <summary>
    /// The OK callback is stored for OnWindowPopupOk, which runs it once.
    /// </summary>
    public void PopupWindow(string a_titleText, string a_buttonText, PopupWindowCallback a_callback, 
                            GameObject a_contents)
    {
        m_popupWindowOkCallback = a_callback;
    }

    public void PopupWindow(string a_titleText, string a_okButtonText, PopupWindowCallback a_okCallback,
                            string a_cancelButtonText, PopupWindowCallback a_cancelCallback,
                            GameObject a_contents)
    {
        m_popupWindowOkCallback = a_okCallback;
        m_popupWindowCancelCallback = a_cancelCallback;
    }

    /// <summary>
    /// True in every state except WindowPopup.
    /// </summary>
    public bool IsCloseWindow()
    {
        return (GetState() != State.WindowPopup);
    }

    /// <summary>
    /// The popup is ended first (input on, unpause, Playable), so a callback that changes state
    /// again overrides Playable; the callback is cleared afterwards, so it runs once.
    /// </summary>
    void OnWindowPopupOk()
    {
        EndWindowPopup();

        if (m_popupWindowOkCallback != null)
        {
            m_popupWindowOkCallback();
            m_popupWindowOkCallback = null;
        }
    }

    void OnWindowPopupCancel()
    {
        EndWindowPopup();

        if (m_popupWindowCancelCallback != null)
        {
            m_popupWindowCancelCallback();
            m_popupWindowCancelCallback = null;
        }
    }

    void EndWindowPopup()
    {
        BCR_TPS_Input.SetEnable(true);
        PauseGame(false);
        SetState(State.Playable);
    }

    public void SetActorDamageDisable(bool a_disable)
    {
        SetActorDamageDisable(m_playerList, a_disable);
        SetActorDamageDisable(m_enemyList, a_disable);
    }

    /// <summary>
    /// Only active actors are touched; pooled inactive ones keep whatever flag they had.
    /// </summary>
    void SetActorDamageDisable(LinkedList<BCR_TPS_Actor> a_actorList, bool a_disable)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = a_actorList.First; node != null; node = node.Next)
        {
            BCR_TPS_Actor actor = node.Value;
            if (!actor.IsActive()) { continue; }

            actor.SetDamageDisable(a_disable);
        }
    }

    public void SetActorControlEnable(bool a_enabled)
    {
        SetActorControlEnable(m_playerList, a_enabled);
        SetActorControlEnable(m_enemyList, a_enabled);
    }

    void SetActorControlEnable(LinkedList<BCR_TPS_Actor> a_actorList, bool a_enabled)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = a_actorList.First; node != null; node = node.Next)
        {
            BCR_TPS_Actor actor = node.Value;
            if (!actor.IsActive()) { continue; }

            actor.SetControllerEnable(a_enabled);
        }
    }

    /// <summary>
    /// The bool is passed as the enable flag to every active enemy with that name.
    /// </summary>
    public void SetEnemyControlEnable(string a_name, bool a_paused)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = m_enemyList.First; node != null; node = node.Next)
        {
            BCR_TPS_Actor actor = node.Value;
            if (!actor.IsActive()) { continue; }
            if (actor.GetName() != a_name) { continue; }
            actor.SetControllerEnable(a_paused);
        }
    }

    /// <summary>
    /// The transporter is paused separately when registered, then players and enemies.
    /// </summary>
    void PauseActor(bool a_paused)
    {
        if (m_transporter != null) {
            m_transporter.Pause(a_paused);
        }
        PauseActor(m_playerList, a_paused);
        PauseActor(m_enemyList, a_paused);
    }

    /// <summary>
    /// Pausing also toggles damage-disable on each active actor of the list, so PauseGame(false)
    /// leaves every active actor damageable again.
    /// </summary>
    void PauseActor(LinkedList<BCR_TPS_Actor> a_actorList, bool a_paused)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = a_actorList.First; node != null; node = node.Next)
        {
            BCR_TPS_Actor actor = node.Value;
            if (!actor.IsActive()) { continue; }

            actor.Pause(a_paused);
        }
        SetActorDamageDisable(a_actorList, a_paused);
    }

    /// <summary>
    /// One switch for the game flag, actors, audio and clock. Calls are not counted, so a single
    /// unpause undoes any number of earlier pauses.
    /// </summary>
    public void PauseGame(bool a_paused)
    {
        m_gamePaused = a_paused;
        PauseActor(a_paused);
        BCR_TPS_Audio.Instance.OnGamePause(a_paused);
        BCR_TPS_Time.Pause(a_paused);
    }

    public bool IsGamePause()
    {
        return m_gamePaused;
    }

    public void SetPauseMenuEnable(bool a_enabled)
    {
        m_ui.SetPauseMenuEnable(a_enabled);
    }

    /// <summary>
    /// The pause button toggles between Playable and Pause; other states ignore it.
    /// </summary>
    public void OnPauseButtonTap()
    {
        switch (GetState()) {
        case State.Playable:
            OpenPauseMenu();
            break;
        case State.Pause:
            ClosePauseMenu();
            break;
        }
    }

    /// <summary>
    /// Opens only when the UI allows the pause menu and the game is in Playable.
    /// </summary>
    public void OpenPauseMenu()
    {
        if (!m_ui.IsPauseMenuEnable()) { return; }
        if (GetState() != State.Playable) { return; }
        SetState(State.Pause);
    }

    private void ClosePauseMenu()
    {
        m_ui.GetPauseUI().Close();
        PauseGame(false);
        EndState(State.Playable);
    }

    /// <summary>
    /// Purchases are accepted only in Playable, in single play and outside the tutorial; other
    /// calls are ignored.
    /// </summary>
    public void PurchaseItem(int a_itemId)
    {
        if (GetState() != State.Playable) { return; }
        if (IsMultiPlayMode()) { return; }
        if (IsTutorial()) { return; }

        m_purchaseRequestItemId = a_itemId;
        SetState(State.ItemPurchase);
    }

    /// <summary>
    /// The tips window pauses the game; CloseTipsWindow unpauses it.
    /// </summary>
    public void OpenTipsWindow(string a_text)
    {
        PauseGame(true);
        m_ui.OpenTipsWindow(a_text);
    }

    public void CloseTipsWindow()
    {
        PauseGame(false);
        m_ui.CloseTipsWindow();
    }

    void ClearSneakFaildRequest()
    {
        m_sneakFaildTime = 0.0f;
    }

    void RequestSneakFaild()
    {
        m_sneakFaildTime = BCR_TPS_Time.GetTime() + SneakFaildDelay;
    }

    bool HasSneakFaildRequest()
    {
        return m_sneakFaildTime > 0.0f;
    }

    public bool IsSneaking()
    {
        return m_sneaking;
    }

    /// <summary>
    /// True starts sneaking and cancels a pending failure. False does not stop sneaking at once: it
    /// schedules a failure 0.2 s later (at t = 10 it is due at 10.2) unless one is already pending,
    /// and a later true call cancels it.
    /// </summary>
    public void SetSneaking(bool a_enabled)
    {
        if (a_enabled)
        {
            m_sneaking = true;
            ClearSneakFaildRequest();
        }
        else if (!HasSneakFaildRequest())
        {
            RequestSneakFaild();
        }
    }

    /// <summary>
    /// Once a scheduled failure is due and non-combat enemies exist, every living enemy with an AI
    /// controller that is not yet in combat is switched into combat. Runs only from the Playable
    /// update.
    /// </summary>
    void UpdateSneaking()
    {
        if (!m_sneaking) { return; }
        if (!HasSneakFaildRequest()) { return; }
        if (BCR_TPS_Time.GetTime() < m_sneakFaildTime) { return; }
        if (m_nonCombatEnemyCount > 0) {
            EnumerateEnemy(tmp => {
                if (!tmp.IsDead()) {
                    BCR_TPS_AIController controller = tmp.GetController() as BCR_TPS_AIController;
                    if (controller != null && !controller.IsInCombat()) {
                        controller.SetCombat(true);
                    }
                }
                return true;
            });
        }
    }

    public BCR_TPS_UIRespawnWindow OpenRespawnWindow()
    {
        return m_ui.OpenRespawnWindow();
    }

    /// <summary>
    /// Every pooled enemy, active or not, gets Exit(true).
    /// </summary>
    public void ExitEnemyAll()
    {
        EnumerateEnemy(enemy => { enemy.Exit(true); return true; });
    }

    public void Explode(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_owner, Vector3 a_position, float a_explosionDuration, float a_explosionRadius,
                        int a_damage, int[] a_damageAttributeList, int a_impact, string a_effectId)
    {
        // Forwards with trace id 0.
        Explode(a_factor, a_owner, a_position, a_explosionDuration, a_explosionRadius, a_damage, a_damageAttributeList, a_impact, a_effectId, 0);
    }


    public void Explode(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_owner, Vector3 a_position, float a_explosionDuration, float a_explosionRadius,
                        int a_damage, int[] a_damageAttributeList, int a_impact, string a_effectId, int a_traceId)
    {
        // Explosions are carried out by the system, and any explosion ends sneaking.
        m_system.Explode(a_factor, a_owner, a_position, a_explosionDuration, a_explosionRadius, a_damage, a_damageAttributeList, a_impact, a_effectId, a_traceId);
        SetSneaking(false);
    }

    public void MuzzleFlashLight(Vector3 a_point)
    {
        m_system.MuzzleFlashLight(a_point);
    }

    /// <summary>
    /// The bullet mark manager comes from the environment; BulletMark does nothing while it is
    /// null.
    /// </summary>
    public void EntryEnviroment(BCR_TPS_Environment a_enviroment)
    {
        m_enviroment = a_enviroment;
        m_bulletMarkManager = a_enviroment.GetBulletMarkManager();
    }

    public void SetEnviromentLightEnable(bool a_enabled)
    {
        Light[] lightList = m_enviroment.GetLightList();
        if (lightList != null)
        {
            for (int i = 0; i < lightList.Length; i++)
            {
                lightList[i].enabled = a_enabled;
            }
        }
    }

    public void SetShadowEnable(bool a_enabled)
    {
        Light[] lightList = m_enviroment.GetLightList();
        if (lightList != null)
        {
            for (int i = 0; i < lightList.Length; i++)
            {
                lightList[i].shadows = a_enabled ? LightShadows.Hard : LightShadows.None;
            }
        }
    }

    public void BulletMark(Collider a_collider, Vector3 a_position, Vector3 a_normal, int a_level)
    {
        if (m_bulletMarkManager == null)
        {
            return;
        }
        m_bulletMarkManager.Mark(a_collider, a_position, a_normal, a_level);
    }

    public BCR_TPS_UIWeakPointGauge PopWeakPointGauge()
    {
        return m_ui.PopWeakPointGauge();
    }

    public void PopGrenadeIcon(BCR_TPS_Grenade a_grenade)
    {
        m_ui.PopGrenadeIcon(a_grenade);
    }

    /// <summary>
    /// Attack signs appear only for other attackers aiming at the local player, one per muzzle of
    /// the attacker's equipped weapon.
    /// </summary>
    public void PopAttackSign(BCR_TPS_Actor a_attacker, BCR_TPS_Object a_target)
    {
        BCR_TPS_Actor player = GetPlayer();
        if (a_attacker == player) { return; }

        if (a_target != player) { return; }

        BCR_TPS_Weapon weapon = a_attacker.GetEquipWeapon();
        if (weapon != null) {
            Transform[] muzzleList = weapon.GetMuzzleLocatorList();
            for (int i = 0; i < muzzleList.Length; i++) {
                m_ui.PopAttackSign(a_attacker, muzzleList[i]);
            }
        }
    }

    public BCR_TPS_UIAttackSign FindActiveAttackSign()
    {
        return m_ui.FindActiveAttackSign();
    }

    public void PrepareScreenBreak()
    {
        m_system.PrepareScreenBreak();
    }

    public void PlayScreenBreak()
    {
        m_system.PlayScreenBreak();
    }

    public bool Raycast(Ray a_ray, float a_distance, ObjectEnumerateFilter a_filter,
                        ref BCR_TPS_RaycastHit a_hit)
    {
        // The candidate list is rebuilt on the first call in each frame from active, living
        // objects; an object that dies later in the same frame stays a candidate until the next
        // frame.
        if (m_raycastTargetListLastUpdateFrame != Time.frameCount)
        {
            m_raycastTargetListLastUpdateFrame = Time.frameCount;
            m_raycastTargetList.Clear();

            for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
            {
                BCR_TPS_Object obj = node.Value;
                if (!obj.IsActive() || obj.IsDead())
                {
                    continue;
                }

                m_raycastTargetList.Add(obj);
            }
        }

        m_raycastHitList.Clear();
        RaycastHit rayHit;

        int hitIndex = 0;
        float distMin = a_distance;

        for (int n = 0; n < m_raycastTargetList.Count; ++n)
        {
            BCR_TPS_Object obj = m_raycastTargetList[n];
            if (!a_filter(obj))
            {
                continue;
            }

            if (!obj.Raycast(a_ray, out rayHit, a_distance))
            {
                continue;
            }

            // At most 32 hits are recorded per call; further hits are dropped, even if nearer.
            if (m_raycastHitList.Count >= m_raycastHitBuffer.Length)
            {
                // 試験的実装.
                // バッファサイズを越えた場合はリスト追加をおこなわない.
                break;
            }

            BCR_TPS_RaycastHit hit = m_raycastHitBuffer[m_raycastHitList.Count];
            hit.position = rayHit.point;
            hit.normal = rayHit.normal;
            hit.distance = rayHit.distance;
            hit.hitCollider = rayHit.collider;
            hit.hitObject = obj;
            m_raycastHitList.Add(hit);

            // The nearest recorded hit wins; since only greater distances are skipped, a later hit
            // at the same distance replaces an earlier one.
            if (rayHit.distance > distMin)
            {
                continue;
            }

            distMin = rayHit.distance;
            hitIndex = m_raycastHitList.Count - 1;
        }

        if (m_raycastHitList.Count > 0)
        {
            BCR_TPS_RaycastHit hit = m_raycastHitList[hitIndex];
            a_hit.hitObject = hit.hitObject;
            a_hit.hitCollider = hit.hitCollider;
            a_hit.position = hit.position;
            a_hit.normal = hit.normal;
            a_hit.distance = hit.distance;
            return true;
        }

        return false;
    }

    public List<BCR_TPS_RaycastHit> GetRaycastHitList()
    {
        return m_raycastHitList;
    }

    /// <summary>
    /// Sorts the latest Raycast hits in place by distance, nearest first, and returns the same
    /// list.
    /// </summary>
    public List<BCR_TPS_RaycastHit> GetRaycastHitSortedList()
    {
        m_raycastHitList.Sort((BCR_TPS_RaycastHit a, BCR_TPS_RaycastHit b) => {
            return (a.distance < b.distance) ? -1 : 1;
        });
        return m_raycastHitList;
    }

    /// <summary>
    /// Casts a ray through the screen point and, among objects that pass the filter and accept the
    /// ray, picks the one whose lock-on point appears closest to the tap in screen pixels; on a tie
    /// the first one stays. Returns null when none accepts.
    /// </summary>
    public BCR_TPS_Object Tap(Vector2 a_position, ObjectEnumerateFilter a_filter)
    {
        float distanceMin = float.MaxValue;
        BCR_TPS_Object focusObject = null;

        Ray ray = BCR_TPS_Camera.GetWorldCamera().ScreenPointToRay(a_position);
        for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
        {
            BCR_TPS_Object obj = node.Value;
            if (!a_filter(obj))
            {
                continue;
            }

            if (!obj.Tap(ray))
            {
                continue;
            }

            Vector2 focusPosition = BCR_TPS_Camera.GetWorldCamera().WorldToScreenPoint(obj.GetLockOnPosition());
            float distance = (a_position - focusPosition).magnitude;
            if (distance >= distanceMin)
            {
                continue;
            }

            distanceMin = distance;
            focusObject = obj;
        }

        return focusObject;
    }

    /// <summary>
    /// Walks every registered object, dead or inactive ones included unless the filter rejects
    /// them.
    /// </summary>
    public void OverlapSphere(
        Vector3 a_position, float a_radius, ObjectEnumerateFilter a_filter, OverlapSphereCallback a_callback)
    {
        for (LinkedListNode<BCR_TPS_Object> node = m_objectList.First; node != null; node = node.Next)
        {
            BCR_TPS_Object obj = node.Value;
            if (!a_filter(obj))
            {
                continue;
            }
            float distance;
            if (obj.OverlapSphere(a_position, a_radius, out distance))
            {
                if (!a_callback(obj, distance)) break;
            }
        }
    }

    /// <summary>
    /// Returns the highest downward hit among ground backgrounds: hits at y 2 and 5 give 5. When
    /// nothing is hit it returns 0, the same value as a hit at height 0.
    /// </summary>
    public float MeasureGroundHeight(Vector3 a_basePoint)
    {
        Ray ray = new Ray(a_basePoint, Vector3.down);

        RaycastHit rayHit;
        float groundHeight = 0.0f;
        int hitCount = 0;

        for (LinkedListNode<BCR_TPS_Background> node = m_backgroundList.First; node != null; node = node.Next)
        {
            BCR_TPS_Background background = node.Value;
            if (!background.IsGround())
            {
                continue;
            }

            if (!background.Raycast(ray, out rayHit, float.MaxValue))
            {
                continue;
            }

            if (hitCount > 0 && rayHit.point.y < groundHeight)
            {
                continue;
            }

            groundHeight = rayHit.point.y;
            ++hitCount;
        }
        return groundHeight;
    }

    /// <summary>
    /// Sphere-casts against the UI physics layer only and skips objects whose attributes contain
    /// a_mask, so the mask excludes; the nearest remaining hit wins. Every collider on that layer
    /// needs a BCR_TPS_Object component, and a_result is always a fresh record.
    /// </summary>
    public bool SphereCast(Ray a_ray, float a_radius, float a_distance,
            BCR_TPS_Object.Attribute a_mask, out BCR_TPS_RaycastHit a_result)
    {
        a_result = new BCR_TPS_RaycastHit();
        a_result.hitObject = null;

        RaycastHit[] hits = Physics.SphereCastAll(a_ray, a_radius, a_distance, 1 << LayerMask.NameToLayer("UI"));
        for (int i = 0; i < hits.Length; i++)
        {
            BCR_TPS_Object hitObject = hits[i].collider.GetComponent<BCR_TPS_Object>();

            if (hitObject.ContainAttribute(a_mask))
            {
                continue;
            }

            if (a_result.hitObject != null && hits[i].distance >= a_result.distance)
            {
                continue;
            }

            a_result.hitObject = hitObject;
            a_result.hitCollider = hits[i].collider;
            a_result.position = hits[i].point;
            a_result.normal = hits[i].normal;
            a_result.distance = hits[i].distance;
        }

        return a_result.hitObject != null;
    }

    /// <summary>
    /// True as soon as any registered player, active or not, is in view.
    /// </summary>
    public bool IsPlayerViewing(Transform a_viewer, float a_viewRange, float a_viewAngle)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = m_playerList.First; node != null; node = node.Next)
        {
            if (IsActorViewing(node.Value, a_viewer, a_viewRange, a_viewAngle))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only enemies that are both active and dead count.
    /// </summary>
    public bool IsDeadEnemyViwing(Transform a_viewer, float a_viewRange, float a_viewAngle)
    {
        for (LinkedListNode<BCR_TPS_Actor> node = m_enemyList.First; node != null; node = node.Next)
        {
            BCR_TPS_Actor enemy = node.Value;
            if (!enemy.IsActive() || !enemy.IsDead()) { continue; }
            if (IsActorViewing(enemy, a_viewer, a_viewRange, a_viewAngle))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The target must lie strictly within 3 units vertically (viewer at y 10 accepts 12.9 but not
    /// 13), within a_viewRange horizontally, and within a_viewAngle of the viewer's forward
    /// direction, which is not flattened.
    /// </summary>
    private bool IsActorViewing(BCR_TPS_Actor a_target, Transform a_viewer,
                                float a_viewRange, float a_viewAngle)
    {
        Vector3 actorPos = a_target.GetLockOnPosition();
        Vector3 viewerPos = a_viewer.position;
        float heightMin = viewerPos.y - 3.0f;
        float heightMax = viewerPos.y + 3.0f;
        if (actorPos.y <= heightMin || heightMax <= actorPos.y) { return false; }

        Vector3 dist = actorPos - viewerPos;
        dist.y = 0.0f;
        if (dist.magnitude > a_viewRange) { return false; }

        float angle = Vector3.Angle(dist, a_viewer.forward);
        if (angle > a_viewAngle) { return false; }

        return true;
    }

    public int GetScore()
    {
        return m_score;
    }

    /// <summary>
    /// The multiplier grows by 0.1 per full 10 combo through integer division: combo 25 gives 25 /
    /// 10 = 2, so ×1.2 and 1000 becomes 1200; combo 9 adds nothing. The result is truncated to int.
    /// </summary>
    public int ApplyComboBonus(int a_score, int a_comboCount)
    {
        float mulValue = 1.0f + (a_comboCount / 10) * BulletTimeScale;
        return (int)(a_score * mulValue);
    }

    /// <summary>
    /// Each set bit i adds the KillBonus parameter for index i to slot i and counts one kill there;
    /// bits at or above ScoreType.Count are ignored.
    /// </summary>
    public void RecordKillBonus(int a_killBonus)
    {
        for (int i = 0; i < (int)BCR_TPS_ResultMain.ScoreType.Count; ++i)
        {
            if ((a_killBonus & (1 << i)) == 0)
            {
                continue;
            }

            int point = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                    BCR_Define_TPS_ParamsCategory.KillBonus, i);
            m_resultData.enemyKillBonusList[i].points += point;
            m_resultData.enemyKillBonusList[i].count++;
        }
    }

    /// <summary>
    /// The on-screen score is updated only in single play.
    /// </summary>
    public void AddScore(int a_score)
    {
        m_score += a_score;

        if (!IsMultiPlayMode()) {
            m_ui.SetScore(m_score, false);
        }
    }

    /// <summary>
    /// Praise voices play only when no caption or burst cut-in is playing and the active stage
    /// script has no caption command.
    /// </summary>
    bool CanPlayPraiseVoice()
    {
        if (m_ui != null) {
            if (m_ui.GetCaption().IsPlaying()) {
                return false;
            }
            if (m_ui.IsBurstCutInPlaying()) {
                return false;
            }
        }
        if (m_stage != null) {
            BCR_TPS_Script script = m_stage.GetActiveScript();
            if (script != null && script.HasCommandOfType(BCR_TPS_ScriptCommand.Type.CaptionPlay)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Kills of enemies with unique id -1 (unscored spawns) are ignored entirely; every other kill
    /// is reported to the game mode, but only kills by the local player score.
    /// </summary>
    public void ReportEnemyKill(BCR_TPS_Object a_attacker, BCR_TPS_Actor a_target, int a_score)
    {
        if (a_target.GetUniqueId() == -1) { return; }
        if (a_attacker == (BCR_TPS_Object)GetPlayer())
        {
            BCR_TPS_DamageDetail detail = a_target.GetLastDamageDetail();
            int killBonus = 0;
            BCR_TPS_UIBonusIcon.BonusType bonusType = BCR_TPS_UIBonusIcon.BonusType.None;
            int comboTime = 0;

            // Multi kill.
            if (BCR_TPS_Time.GetTime() > m_multiKillEndTime)
            {
                m_multiKillCount = 0;
                m_noticedMultiKillCount = 0;
                m_multiKillEndTime = BCR_TPS_Time.GetTime() + MultiKillAcceptTime;
            }
            // Example: kills at 10.0, 10.4 and 10.9 fall in the window 10.0–11.0, so the third
            // gives a triple kill; a kill at 11.1 opens a new window with count 1. Four or more
            // give a multi kill, and only the highest tier reached applies to this kill.
            ++m_multiKillCount;

            if (m_multiKillCount > m_noticedMultiKillCount)
            {
                if (m_multiKillCount >= 2)
                {
                    if (m_multiKillCount >= 4)
                    {
                        killBonus |= 1 << (int)BCR_TPS_ResultMain.ScoreType.MultiKill;
                        bonusType = BCR_TPS_UIBonusIcon.BonusType.MultiKill;
                        comboTime = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                                BCR_Define_TPS_ParamsCategory.KillBonus,
                                (int)BCR_TPS_ResultMain.ScoreType.MultiKill);
                    }
                    else if (m_multiKillCount >= 3)
                    {
                        killBonus |= 1 << (int)BCR_TPS_ResultMain.ScoreType.TripleKill;
                        bonusType = BCR_TPS_UIBonusIcon.BonusType.TripleKill;
                        comboTime = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                                BCR_Define_TPS_ParamsCategory.KillBonus,
                                (int)BCR_TPS_ResultMain.ScoreType.TripleKill);
                    }
                    else
                    {
                        killBonus |= 1 << (int)BCR_TPS_ResultMain.ScoreType.DoubleKill;
                        bonusType = BCR_TPS_UIBonusIcon.BonusType.DoubleKill;
                        comboTime = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                                BCR_Define_TPS_ParamsCategory.KillBonus,
                                (int)BCR_TPS_ResultMain.ScoreType.DoubleKill);
                    }

                    if (CanPlayPraiseVoice()) {
                        BCR_TPS_Audio.Instance.PlayGreatVoice(m_userCharacterId);
                    }
                }
                m_noticedMultiKillCount = m_multiKillCount;
            }

            // Bonus judgement.
            switch (detail.type)
            {
                // Damage-type bonuses combine with the others below; a headshot also starts bullet
                // time and radial blur, and a gunshot from 50 units or more adds the long-range
                // bonus.
                case BCR_TPS_DamageType.Explosion:
                    killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.ExplosionKill);
                    break;
                case BCR_TPS_DamageType.Collision:
                    killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.TackleKill);
                    break;
                case BCR_TPS_DamageType.Gunshot:
                    if (detail.effect.Contain(BCR_TPS_DamageEffect.HeadShot))
                    {
                        killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.HeadShotKill);
                        OnHeadShot(detail.hitPosition);
                        if (CanPlayPraiseVoice()) {
                            BCR_TPS_Audio.Instance.PlayGoodVoice(m_userCharacterId);
                        }
                    }

                    if (detail.distance >= 50.0f)
                    {
                        killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.LongRangeKill);
                    }
                    break;
                default:
                    break;
            }

            // 崖上キル.
            if (a_target.IsLadderMoving())
            {
                // A target on a ladder gives the cliff bonus; otherwise a moving, non-paused
                // target gives the moving bonus, so the two never come together.
                killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.CliffKill);
            }
            else if (a_target.IsMoving() && !a_target.IsMovePaused())
            {
                // 移動キル.
                killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.MovingKill);
            }

            // 爆風キル.
            BCR_TPS_Weapon weapon = a_target.GetEquipWeapon();
            // The grenade bonus needs the target's weapon to use the grenade cartridge icon while
            // the target is neither after an attack nor reloading.
            bool isGrenade = (weapon != null) ? (weapon.GetCartridgeIconType() == BCR_TPS_WeaponCartridgeIconType.Grenade) : false;
            if (isGrenade && !a_target.IsAttackAfter() && !a_target.IsReloading())
            {
                killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.GrenadeKill);
            }

            // リロキル.
            if (a_target.GetAccessoryNum() > 0 && a_target.GetRemainAccessoryCount() <= 0)
            {
                // Counts only targets that carry accessories and have used them all.
                killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.DangerReloadKill);
            }

            // A kill of a target not in combat earns the stealth bonus.
            if (!a_target.IsInCombat())
            {
                killBonus |= (1 << (int)BCR_TPS_ResultMain.ScoreType.StealthKill);
            }

            // The combo is raised before the multiplier is applied, so this kill's own combo step
            // already counts.
            AddCombo();
            a_score = ApplyComboBonus(a_score, m_comboCount);

            m_resultData.ReportEnemyKill(a_target, a_score, killBonus);

            RecordKillBonus(killBonus);
            AddScore(a_score);

            // The bonus popup is placed at the target's HUD top, given relative to the target's
            // transform.
            Transform hudParentTransform = a_target.GetTransform();
            Vector3 hudTop = hudParentTransform.InverseTransformPoint(a_target.GetHUDTop());
            m_ui.PopupEnemyKillBonus(hudParentTransform, hudTop, killBonus, bonusType, comboTime);

            // スペシャルモード中のエネミー.
            if (m_gameMode.SpecialEnemyExists())
            {
                int goldEnemyId = m_gameMode.GetGoldEnemyId();
                if (a_target.GetKind() == goldEnemyId)
                {
                    ++m_goldEnemyKillCount;
                }
            }
        }

        m_gameMode.OnEnemyDead(a_target);
    }

    /// <summary>
    /// Only the local player's destructions score. Gold and silver skulls have their own counters
    /// and bonus notices; all other props go to the props record.
    /// </summary>
    public void ReportPropsDestruction(BCR_TPS_Object a_reporter, BCR_TPS_Breakable a_props, int a_score)
    {
        if (a_reporter != (BCR_TPS_Object)GetPlayer())
        {
            return;
        }

        AddCombo();
        a_score = ApplyComboBonus(a_score, m_comboCount);
        AddScore(a_score);

        if (a_props.m_category == BCR_TPS_Breakable.Category.GoldSkull)
        {
            m_ui.NoticePlayBonus(BCR_TPS_UIBonusIcon.BonusType.GoldSkull, a_score);
            m_resultData.goldSkull.count++;
            m_resultData.goldSkull.points += a_score;
        }
        else if (a_props.m_category == BCR_TPS_Breakable.Category.SilverSkull)
        {
            m_ui.NoticePlayBonus(BCR_TPS_UIBonusIcon.BonusType.SilverSkull, a_score);
            m_resultData.silverSkull.count++;
            m_resultData.silverSkull.points += a_score;
        }
        else
        {
            m_resultData.ReportPropsDestruction(a_props.m_nameId, a_props.m_category, a_score);
        }
    }

    /// <summary>
    /// Restarts the 10 s window, raises the combo and keeps the maximum for the result.
    /// </summary>
    void AddCombo()
    {
        m_comboAcceptEndTime = BCR_TPS_Time.GetTime() + ComboAcceptDuration;
        ++m_comboCount;

        if (m_comboCount > m_resultData.maxComboCount)
        {
            m_resultData.maxComboCount = m_comboCount;
        }

        m_ui.SetComboCount(m_comboCount);
    }

    /// <summary>
    /// While the combo runs, the UI gets the fraction left (4 s of 10 shows 0.4); once expired the
    /// combo is reset to 0 and the timer marked idle.
    /// </summary>
    void UpdateComboSystem()
    {
        if (m_comboAcceptEndTime == 0)
        {
            return;
        }

        if (BCR_TPS_Time.GetTime() < m_comboAcceptEndTime)
        {
            m_ui.SetComboEffectiveTime((m_comboAcceptEndTime - BCR_TPS_Time.GetTime()) / ComboAcceptDuration);
        }
        else
        {
            m_comboAcceptEndTime = 0;
            m_comboCount = 0;
            m_ui.ResetCombo();
        }
    }

    public void PopupStainEffect()
    {
        m_ui.PopupStainEffect();
    }

    /// <summary>
    /// A hit on the local player shortens the combo window by 2 s. A hit by the local player on
    /// another target fills the burst gauge: max life 200, 50 damage and life rate 0.6 give
    /// min(0.25, 0.6) = 0.25, and a max burst of 40 gives 10 points; headshots use the life rate
    /// directly. Other players' hits are ignored.
    /// </summary>
    public void ReportDamage(BCR_TPS_Actor a_target)
    {
        BCR_TPS_DamageDetail detail = a_target.GetLastDamageDetail();

        if (a_target.ContainAttribute(BCR_TPS_Object.Attribute.Player))
        {
            if (a_target != GetPlayer())
            {
                return;
            }

            m_comboAcceptEndTime -= ComboEffectivePenaltyTime;
        }
        else
        {
            BCR_TPS_Actor player = GetPlayer();
            if (detail.attacker != player)
            {
                return;
            }

            // バーストゲージ
            float hitDamageRate = 0.0f;
            if (detail.effect.Contain(BCR_TPS_DamageEffect.HeadShot))
            {
                hitDamageRate = a_target.GetLifeRate();
            }
            else
            {
                hitDamageRate = (float)detail.life / (float)a_target.GetMaxLife();
                hitDamageRate = Mathf.Min(hitDamageRate, a_target.GetLifeRate());   
            }

            int burstGageIncPoint = Mathf.CeilToInt(a_target.GetMaxBurstPoint() * hitDamageRate);
            player.AddBurstPoint(burstGageIncPoint);
        }

        Transform parentTransform = a_target.GetTransform();
        Vector3 textPosition = parentTransform.InverseTransformPoint(detail.hitPosition);
        m_ui.PopupDamage(detail.life, parentTransform, textPosition, detail.effect);
    }

    /// <summary>
    /// A headshot starts 1 s of bullet time and a 0.35 radial blur at the hit point.
    /// </summary>
    public void OnHeadShot(Vector3 a_hitPosition)
    {
        StartBulletTime(1.0f);
        RadialBlur(a_hitPosition, 0.35f);
    }

    /// <summary>
    /// The audio cues are enabled only if no bullet time was already running.
    /// </summary>
    public void StartBulletTimeFromItem(float a_duration)
    {
        if (m_bulletTimeEndTime == 0.0f)
        {
            BCR_TPS_Audio.Instance.OnBulletTimeStart();
            m_bulletTimeEffectEnabled = true;
        }

        StartBulletTime(a_duration);
    }

    /// <summary>
    /// Extends and never shortens: ending at 12 and a 1 s call at 11.5 moves the end to 12.5, while
    /// a call at 10 leaves 12. Unscaled time keeps the duration in real time despite the slowdown.
    /// </summary>
    public void StartBulletTime(float a_duration)
    {
        BCR_TPS_Time.SetTimeScale(BulletTimeScale);
        m_bulletTimeEndTime = Mathf.Max(BCR_TPS_Time.GetUnscaledTime() + a_duration, m_bulletTimeEndTime);
    }

    /// <summary>
    /// Stops when the end time has passed. For item bullet time, the pre-end cue fires in the one
    /// frame that crosses 0.5 s before the end: ending at 20.0, a frame from 19.48 to 19.52 fires
    /// it.
    /// </summary>
    void UpdateBulletTime()
    {
        if (m_bulletTimeEndTime == 0.0f)
        {
            return;
        }

        float elapsedTime = BCR_TPS_Time.GetUnscaledTime();

        if (elapsedTime > m_bulletTimeEndTime)
        {
            StopBulletTime();
        }
        else if (m_bulletTimeEffectEnabled)
        {
            float prevElapsedTime = elapsedTime - BCR_TPS_Time.GetUnscaledDeltaTime();
            const float PreEndTime = 0.5f;
            float preEndBeginTime = m_bulletTimeEndTime - PreEndTime;
            if (prevElapsedTime < preEndBeginTime && preEndBeginTime <= elapsedTime)
            {
                BCR_TPS_Audio.Instance.OnBulletTimePreEnd();
            }
        }
    }

    /// <summary>
    /// Always resets the time scale to 1, even when no bullet time was running.
    /// </summary>
    void StopBulletTime()
    {
        if (m_bulletTimeEffectEnabled)
        {
            m_bulletTimeEffectEnabled = false;
            BCR_TPS_Audio.Instance.OnBulletTimeEnd();
        }

        m_bulletTimeEndTime = 0.0f;
        BCR_TPS_Time.SetTimeScale(1.0f);
    }

    /// <summary>
    /// A fresh source list each battle; the sound object is created lazily by AddFireAudioSource.
    /// </summary>
    void SetupFireAudioSource()
    {
        m_fireSourceList = new LinkedList<BCR_TPS_FireSource>();
        m_fireAudioObject = null;
    }

    void CleanupFireAudioSource()
    {
        m_fireSourceList = null;
        m_fireAudioObject = null;
    }

    public void StopFireAudioSource()
    {
        if (m_fireAudioObject != null)
        {
            m_fireAudioObject.Stop(0.0f);
            m_fireAudioObject = null;
        }
    }

    /// <summary>
    /// Moves the single fire sound to the fire source nearest the local player, comparing plain
    /// distances; on a tie the later source wins.
    /// </summary>
    void UpdateFireAudioSourcePosition()
    {
        if (m_fireAudioObject == null) { return; }

        LinkedListNode<BCR_TPS_FireSource> node = m_fireSourceList.First;
        if (node == null) { return; }

        BCR_TPS_Actor player = GetPlayer();
        Vector3 playerPos = player.GetPosition();

        Vector3 nearFirePosition = node.Value.transform.position;
        float nearFireDistanceSqr = (node.Value.transform.position - playerPos).magnitude;
        node = node.Next;

        while (node != null)
        {
            float fireDistanceSqr = (node.Value.transform.position - playerPos).magnitude;
            if (fireDistanceSqr <= nearFireDistanceSqr)
            {
                nearFireDistanceSqr = fireDistanceSqr;
                nearFirePosition = node.Value.transform.position;
            }
            node = node.Next;
        }

        AudioObject playerAudioObject = m_fireAudioObject.GetAudioObject();
        if (playerAudioObject != null)
        {
            playerAudioObject.transform.position = nearFirePosition;
        }
    }

    /// <summary>
    /// Sources are accepted only during Playable; the first one starts the looping fire sound.
    /// </summary>
    public void AddFireAudioSource(BCR_TPS_FireSource a_fireSource)
    {
        if (GetState() != State.Playable)
        {
            return;
        }

        if (m_fireAudioObject == null)
        {
            m_fireAudioObject = BCR_TPS_Audio.Instance.Play("bd_c_flame");
        }
        m_fireSourceList.AddLast(a_fireSource);
    }

    /// <summary>
    /// Ignored while the list is null; removing the last source fades the sound out over 0.5 s.
    /// </summary>
    public void RemoveFireAudioSource(BCR_TPS_FireSource a_fireSource)
    {
        if (m_fireSourceList == null) { return; }
        m_fireSourceList.Remove(a_fireSource);
        if (m_fireSourceList.Count <= 0 && m_fireAudioObject != null)
        {
            m_fireAudioObject.Stop(0.5f);
            m_fireAudioObject = null;
        }
    }

    public void AddNonCombatEnemy()
    {
        ++m_nonCombatEnemyCount;
    }

    public void RemoveNonCombatEnemy()
    {
        --m_nonCombatEnemyCount;
    }

    //------------------------------------------------------------------------------------
    /*!
    @brief		全ての破片の非表示処理
    @param
    @return
    */
    //------------------------------------------------------------------------------------
    public void ClearBreakParts()
    {
        // The world camera's frustum planes are passed to each breakable along with the request.
        Camera camera = BCR_TPS_Camera.GetWorldCamera();
        Plane[] frustumPlaneList = GeometryUtility.CalculateFrustumPlanes(camera);

        for (LinkedListNode<BCR_TPS_Breakable> node = m_breakableList.First; node != null; node = node.Next)
        {
            node.Value.ClearBreakParts(frustumPlaneList);
        }
    }

    //-------------------------------------
    /*!
        @biref      ナイトビジョンの設定.
        @param      [in]    a_isEnable  trueのときナイトビジョンを有効にする.
        @return     なし.
    */
    //-------------------------------------
    public void SetNightVisionEnable(bool a_isEnable)
    {
        m_ui.SetNightVisionEnable(a_isEnable);
    }

    /// <summary>
    /// With a target of 10000: 12000 is Good, 6000 (rate 0.6) is Normal, 4000 is Bad.
    /// </summary>
    public BCR_TPS_MissionPlayEvaluation JudgeMissionPlayEvaluation(int a_score)
    {
        int targetScore = m_gameMode.GetTargetScore();
        if (a_score >= targetScore)
        {
            return BCR_TPS_MissionPlayEvaluation.Good;
        }

        float scoreRate = (float)a_score / (float)targetScore;
        if (scoreRate >= 0.5f)
        {
            return BCR_TPS_MissionPlayEvaluation.Normal;
        }

        return BCR_TPS_MissionPlayEvaluation.Bad;
    }

    /// <summary>
    /// Each of the four clear bonuses whose condition holds adds its parameter score and is
    /// recorded; the local player must be registered.
    /// </summary>
    void ApplyGameClearBonus()
    {
        BCR_TPS_Actor player = GetPlayer();
        if (player.IsNoDamage())
        {
            int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                    BCR_Define_TPS_ParamsCategory.ClearBonus,
                    (int)BCR_TPS_ClearBonus.NoDamageClear);
            AddScore(bonusScore);
            m_resultData.ReportClearBonus(BCR_TPS_ClearBonus.NoDamageClear, bonusScore);
        }

        if (m_resultData.IsDemolitionMan())
        {
            int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                    BCR_Define_TPS_ParamsCategory.ClearBonus,
                    (int)BCR_TPS_ClearBonus.DemolitionMan);
            AddScore(bonusScore);
            m_resultData.ReportClearBonus(BCR_TPS_ClearBonus.DemolitionMan, bonusScore);
        }

        if (m_resultData.IsTerminator())
        {
            int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                    BCR_Define_TPS_ParamsCategory.ClearBonus,
                (int)BCR_TPS_ClearBonus.Terminator);
            AddScore(bonusScore);
            m_resultData.ReportClearBonus(BCR_TPS_ClearBonus.Terminator, bonusScore);
        }

        if (m_resultData.IsComboMaster())
        {
            int bonusScore = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSParam(
                    BCR_Define_TPS_ParamsCategory.ClearBonus,
                (int)BCR_TPS_ClearBonus.ComboMaster);
            AddScore(bonusScore);
            m_resultData.ReportClearBonus(BCR_TPS_ClearBonus.ComboMaster, bonusScore);
        }
    }

    /// <summary>
    /// Shown bonuses are staggered: start 1.0 and interval 0.5 give fade times starting at 2.0; the
    /// first shows at 1.0 with fade 2.0, the second at 1.5 with fade 1.5. Bonuses with score 0 are
    /// skipped without advancing the timing.
    /// </summary>
    public void NoticeGameClearBonus(float a_clearBonusDisplayStartTime, float a_clearBonusDisplayInterval)
    {
        float clearBonusDisplayTime = a_clearBonusDisplayStartTime;
        float clearBonusFadeOutTime = a_clearBonusDisplayInterval * ClearBonusDisplayMaxCount;

        for (int i = 0; i < m_resultData.clearBonusList.Count; ++i)
        {
            BCR_TPS_ResultMain.ClearBonus clearBonus = m_resultData.clearBonusList[i];

            if (clearBonus.score == 0)
            {
                continue;
            }
            m_ui.NoticeGameClearBonus(clearBonus.bonusType, clearBonusFadeOutTime, clearBonusDisplayTime);

            clearBonusDisplayTime += a_clearBonusDisplayInterval;
            clearBonusFadeOutTime -= a_clearBonusDisplayInterval;
        }
    }

    /// <summary>
    /// Both the score display and the bonus notices must be finished.
    /// </summary>
    public bool IsGameClearBonusNoticeEnd()
    {
        if (!m_ui.IsScoreFixed())
        {
            return false;
        }

        if (!m_ui.IsPlayBonusNoticeEnd())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Locks every active actor and switches the UI to cut-scene mode without skip; actors spawned
    /// during the demo are locked too by OnActorSpawnInDemo.
    /// </summary>
    public void StartDemo()
    {
        m_demoEnabled = true;
        SetActorControlEnable(false);
        SetActorDamageDisable(true);
        m_ui.SetCutSceneMode(false);
    }

    /// <summary>
    /// Unlocks every active actor and restores the game UI.
    /// </summary>
    public void EndDemo()
    {
        m_demoEnabled = false;
        SetActorControlEnable(true);
        SetActorDamageDisable(false);
        m_ui.SetGameMode();
    }

    void OnActorSpawnInDemo(BCR_TPS_Actor a_actor)
    {
        a_actor.SetControllerEnable(false);
        a_actor.SetDamageDisable(true);
    }

    public void SwitchCamera(Camera a_camera, float a_interpolationTime)
    {
        BCR_TPS_PlayerCameraController camera = GetPlayerCameraController();
        camera.SwitchDemoCamera(a_camera, a_interpolationTime);
    }

    public void PlayResult()
    {
    }

    public bool IsResultDisplayFix()
    {
        return true;
    }

    public void AddPlayerArrivesNodeCallback(PlayerMoveEndCallback a_callback)
    {
        m_playerArrivesNodeCallbackList.AddLast(a_callback);
    }

    /// <summary>
    /// The next node is taken before each callback runs, so removing the current node does not
    /// break the walk. The game mode is told afterwards.
    /// </summary>
    public void ReportPlayerArrivesNode(BCR_TPS_Actor a_player)
    {
        BCR_TPS_PathNode node = a_player.GetCurrentPathNode();
        {
            LinkedListNode<PlayerMoveEndCallback> cur = m_playerArrivesNodeCallbackList.First;
            while (cur != null) {
                LinkedListNode<PlayerMoveEndCallback> next = cur.Next;
                if (cur.Value(node)) {
                    m_playerArrivesNodeCallbackList.Remove(cur);
                }
                cur = next;
            }
        }

        m_gameMode.OnPlayerArrivesNode(a_player);
    }

    /// <summary>
    /// Plays only for a live boss: uses its parameter name and lock-on position, with bipedal
    /// meaning the boss type is not derived from BCR_TPS_Vehicle, then fades the camera filter out.
    /// </summary>
    public void PlayTargetEncounterDemo()
    {
        if (m_enemyBoss == null || m_enemyBoss.IsDead()) {
            return;
        }

        BCR_List_TPS_Enemy enemy = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSEnemy(m_enemyBoss.GetKind());

        Vector3 position = m_enemyBoss.GetLockOnPosition();
        bool bipedal = !m_enemyBoss.GetType().IsSubclassOf(typeof(BCR_TPS_Vehicle));

        BCR_TPS_TargetEncounterDemo demo = m_ui.GetTargetEncounterDemo();
        demo.Play(position, enemy.name, bipedal);

        BCR_TPS_CameraFilter filter = m_system.GetCameraFilter();
        filter.Out();
    }

    public bool IsTargetEncounterDemoPlaying()
    {
        BCR_TPS_TargetEncounterDemo demo = m_ui.GetTargetEncounterDemo();
        return demo.IsPlaying();
    }

    public void OnChargeStart(bool a_weakPointExists)
    {
        m_gameMode.OnChargeStart(a_weakPointExists);
    }

    /// <summary>
    /// Sends the message index chosen for the category; nothing happens while no chat exists.
    /// </summary>
    public void SendChat(int a_category)
    {
        if (m_chat == null) { return; }
        int messageIndex = m_chat.ChooseMessage(a_category);
        BCR_TPS_NetworkManager.Instance.SendGame_Chat(messageIndex);
    }

    public static void DebugGameClear(BCR_TPS_MissionPlayEvaluation a_missionPlayEvaluation)
    {
        Instance._DebugGameClear(a_missionPlayEvaluation);
    }

    /// <summary>
    /// Fills the result data with fixed test numbers, kills the lock-on target when it is an actor,
    /// and then runs the normal clear path with its demo; the result data must already exist.
    /// </summary>
    void _DebugGameClear(BCR_TPS_MissionPlayEvaluation a_missionPlayEvaluation)
    {
        m_resultData.rank = (int)a_missionPlayEvaluation;
        m_resultData.enemyKillCount = GetEnemySpawnCount();
        m_resultData.goldSkull.count = 1;
        m_resultData.silverSkull.count = 5;
        m_resultData.propsDestructionCount = 20;
        m_resultData.maxComboCount = 20;
        BCR_TPS_PlayerController controller = GetPlayerController();
        BCR_TPS_Actor enemy = controller.GetLockOnTarget() as BCR_TPS_Actor;
        if (enemy != null) {
            enemy.Kill(BCR_TPS_Actor.KillType.Normal);
        }
        GameClear(enemy, false);
    }

    /// <summary>
    /// The first call for an id stores the damage; later calls add to it.
    /// </summary>
    public void DebugSendDamage(int a_uniqueId, int a_damage)
    {
        if (!m_debugSendDamageTable.ContainsKey(a_uniqueId)) {
            m_debugSendDamageTable.Add(a_uniqueId, a_damage);
            return;
        }
        m_debugSendDamageTable[a_uniqueId] += a_damage;
    }
};
