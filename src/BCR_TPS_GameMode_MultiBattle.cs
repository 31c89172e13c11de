/*
 * Runs one networked multiplayer battle on the client. It turns the matched entry lists into
 * player builders, Player records and wave parameters, places players on the stage, and then each
 * frame copies server state into local actors and UI: remaining time, scores, enemy and player
 * life, special skills, rescues, chat and the final result. It relies on being called in order:
 * constructor, OnSceneLoaded, OnAssetLoaded, OnStart, because wave setup needs the loaded stage
 * and OnStart uses actors and UI prepared earlier. Battle type 2 gives each player a chain of
 * rooms with their own wave controllers plus one shared controller, while other types use a single
 * controller. A small state machine goes from Playable to Win or Lose and hands off to the manager
 * two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BCR.Network.Task;
using BCR.Network.WsTask;

public class BCR_TPS_GameMode_MultiBattle : BCR_TPS_GameMode {
    /// <summary>
    /// Seconds of play time after a death before the local player's respawn window opens; it is
    /// compared with Player.respawnStartTime, which is also measured in play time.
    /// </summary>
    private const float RespawnWindowOpenDelay = 2f;

    /// <summary>
    /// Seconds spent in Win or Lose, counted from SetState, before the manager is told to clear or
    /// end the game.
    /// </summary>
    private const float GameEndWait = 2f;

    private const int InvalidRoomId = 0;

    /// <summary>
    /// Room id that CalcRoomId returns when no stay points remain, and that
    /// EnemySpawnPositionToRoomId returns for spawn positions below 1000; normal room ids start at
    /// 11, so any id above 1 is a normal room.
    /// </summary>
    private const int BossRoomId = 1;

    private const string AudioName_RescueCaption = "sys_bd_rescue03";

    /// <summary>
    /// OnUpdate acts only in Playable, Win and Lose; Init is the value before OnStart calls
    /// SetState.
    /// </summary>
    private enum State {
        Init,
        Playable,
        Win,
        Lose,
    };

    /// <summary>
    /// Per-participant bookkeeping kept in entry order and looked up by uniqueId through
    /// FindPlayerInfo.
    /// </summary>
    private class Player {
        public int uniqueId;
        public string userName;
        /// <summary>
        /// Entry slot from matching; it indexes the stage's player entry points and enemy entry
        /// areas and is the base of this player's room ids.
        /// </summary>
        public int place;
        /// <summary>
        /// Incremented in UpdatePlayer_Dead; it is clamped to pick the respawn delay and tap count,
        /// and it is multiplied into the penalty score.
        /// </summary>
        public int deadCount;
        public float respawnStartTime;
        /// <summary>
        /// Non-zero only while the player waits to respawn; UpdatePlayer tests it first, and
        /// RespawnPlayer sets both times back to zero.
        /// </summary>
        public float respawnEndTime;
        public BCR_TPS_Actor actor;
        /// <summary>
        /// Stays null for the local player, who gets no rescue button, so every use checks for null
        /// first.
        /// </summary>
        public BCR_TPS_UIRescueButton rescueButton;
        /// <summary>
        /// Set when the server reports a rescue of this player; cleared on each new death and on
        /// respawn.
        /// </summary>
        public WsMbRescueEvent rescueEvent;
        /// <summary>
        /// Built only for battle type 2. Index j holds the controller for the room with j + 1 stay
        /// points left, and an entry stays null when the stage lacks that room.
        /// </summary>
        public BCR_TPS_WaveController[] waveControllerList;
    };

    /// <summary>
    /// Boss entry sequence run by UpdateBossEntry: None, then a short turn toward the camera, then
    /// waiting for the encounter demo to end.
    /// </summary>
    private enum BossEntryState {
        None,
        EnemyLookAtCamera,
        DemoPaly,
    };

    // キャプション用データ
    private struct Caption {
        public string text;
        public string audioName;
    };

    /// <summary>
    /// Battle table row; its type, timeout, killvalue and odd_flag decide most branches below.
    /// </summary>
    private BCR_List_BattleMulti m_battleParameter;
    private string m_bgSceneName = string.Empty;
    private string m_stageSceneName = string.Empty;

    private BCR_TPS_WaveParameter m_waveParameter;
    /// <summary>
    /// The single controller for battles other than type 2, and the shared special-enemy controller
    /// for type 2.
    /// </summary>
    private BCR_TPS_WaveController m_waveController;

    /// <summary>
    /// Filled in the constructor in the same order as m_playerList, with one builder per entry
    /// user.
    /// </summary>
    private List<BCR_TPS_ActorBuilder> m_playerBuilderList;
    private List<Player> m_playerList;
    /// <summary>
    /// Maps each handled burst event number to its burst id, so each event is handled once even
    /// though the whole database list is scanned again every frame.
    /// </summary>
    private Dictionary<int,int> m_skillHistory;
    /// <summary>
    /// The same once-only guard for rescue events, keyed by event number, with the rescued player's
    /// id as the value.
    /// </summary>
    private Dictionary<int, int> m_rescueHistory;
    /// <summary>
    /// Captions wait here, and UpdateCaption shows them one at a time whenever the UI caption is
    /// idle.
    /// </summary>
    private Queue<Caption> m_captionQueue;

    // モード.
    private State m_state;

    // ミッションゴール.
    private string m_missionGoalText = string.Empty;

    // 敵を倒した数.
    private int m_localKillCount;

    // ステートを開始した時間.
    private float m_stateStartTime;

    // リスポンドウィンドウ.
    private BCR_TPS_UIRespawnWindow m_respawnWindow;

    // ランキングリスト.
    private BCR_TPS_UIRankingList m_rankingListDisplay;

    // プレイヤーリスポンド時間リスト.
    private float[] m_playerRespawnTimeList;

    // レスキュータップ回数リスト.
    private int[] m_rescueTapCountList;

    // 必殺技のターゲットリスト.
    private List<UnityEngine.Vector3> m_skillTargetPositionList = new List<UnityEngine.Vector3>(32);

    // ボス登場状態.
    private BossEntryState m_bossEntryState;

    // ボス登場状態を開始した時間.
    private float m_bossEntryTime;

    /// <summary>
    /// Turns the matching data into per-player records and wave parameters; no stage or actor
    /// exists yet, so only plain data is prepared here.
    /// </summary>
    public BCR_TPS_GameMode_MultiBattle(BCR_List_BattleMulti a_battleParameter, WsMbWave a_wave, List<WsMbMatchingUser> a_entryUserList, List<WsMbMatchingUser> a_entryEnemyList, WsMbWarScene a_warScene) {
        m_battleParameter = a_battleParameter;

        // When a war scene is given, its scene names replace the ones from the battle table.
        if (a_warScene != null) {
            m_bgSceneName = a_warScene.scene_env;
            m_stageSceneName = a_warScene.scene_id;
        } else {
            m_bgSceneName = a_battleParameter.scene_env;
            m_stageSceneName = a_battleParameter.scene_ld;
        }

        // Battle type 2 scales enemies by the number of entry users, so four users give an evolve
        // count of 4; other types keep 1.
        int evolveCount = 1;
        if (m_battleParameter.type == 2) {
                evolveCount = a_entryUserList.Count;
        }

        // ウェーブはモンスター軍団の場合もある.
        if (a_entryEnemyList != null) {
            // An enemy user list takes precedence, so a_wave is ignored whenever a_entryEnemyList
            // is non-null.
            m_waveParameter = new BCR_TPS_WaveParameter(m_battleParameter, a_entryEnemyList, evolveCount);
        } else {
            m_waveParameter = new BCR_TPS_WaveParameter(m_battleParameter, a_wave, evolveCount);
        }

        m_playerList = new List<Player>(a_entryUserList.Count);
        m_playerBuilderList = new List<BCR_TPS_ActorBuilder>(a_entryUserList.Count);
        // Builders and Player records are added together, so index i refers to the same user in
        // both lists.
        for (int i = 0; i < a_entryUserList.Count; ++i) {
            WsMbMatchingUser user = a_entryUserList[i];

            BCR_TPS_ActorBuilder playerBuilder = BCR_TPS_ActorBuilder.CreatePlayerBuilder(user);
            this.m_playerBuilderList.Add(playerBuilder);

            Player player = new Player();
            player.uniqueId = user.uid;
            player.place = user.place;
            player.deadCount = 0;
            player.respawnStartTime = 0f;
            player.respawnEndTime   = 0f;
            player.userName = user.name;
            this.m_playerList.Add(player);
        }

        this.m_missionGoalText = this.ReplaceMissionGoalText(m_battleParameter.mission_key, (int)m_battleParameter.timeout, (int)m_battleParameter.killvalue);

        m_skillHistory = new Dictionary<int, int>();
        m_rescueHistory = new Dictionary<int, int>();

        m_captionQueue = new Queue<Caption>();

        // Three respawn delays and three tap counts read from constants. Both are indexed by death
        // count, clamped to the last entry, so the third and every later death share the same
        // values.
        m_playerRespawnTimeList = new float[] {
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TIME_1),
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TIME_2),
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TIME_3),
        };

        m_rescueTapCountList = new int[] {
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TAP_1),
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TAP_2),
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_CONTINUE_TAP_3),
        };
    }

    public override string GetBGSceneName() {
        return m_bgSceneName;
    }

    public override string GetStageSceneName() {
        return m_stageSceneName;
    }

    public override string GetCutSceneName() {
        return string.Empty;
    }

    public override int GetPrologueCutId() {
        return -1;
    }

    public override int GetEpilogueCutId() {
        return -1;
    }

    /// <summary>
    /// TPS共通で保持するオーディオパックのリストを取得.
    /// </summary>
    public override string[] GetAudioBundleNameList() {
        return this.m_battleParameter.audio;
    }

    public override SupportUser GetSupportUser() {
        return null;
    }

    public override int[] GetItemIdList() {
        return m_battleParameter.id_item;
    }

    public override BCR_TPS_Actor.Parameter.Burst GetFriendBurst() {
        return null;
    }

    public override bool IsMultiPlayMode() {
        return true;
    }

    public override List<BCR_TPS_ActorBuilder> GetPlayerBuilderList() {
        return m_playerBuilderList;
    }

    public override List<BCR_TPS_ActorBuilder> GetEnemyBuilderList() {
        return m_waveParameter.GetEnemyBuilderList();
    }

    public override int GetBattleId() {
        return m_battleParameter.id;
    }

    /// <summary>
    /// Type 0 is a timeout goal; every other type, including 2, counts as a fixed kill goal.
    /// </summary>
    public override BCR_TPS_MissionGoal GetMissionGoal() {
        return m_battleParameter.type == 0
            ? BCR_TPS_MissionGoal.Timeout
            : BCR_TPS_MissionGoal.KillEnemyOfFix;
    }

    public override string GetMissionGoalText() {
        return this.m_missionGoalText;
    }

    public override int GetTargetScore() {
        return m_battleParameter.score_star_terms;
    }

    /// <summary>
    /// Compares the id with the local user's id from user data.
    /// </summary>
    private bool IsSelfUser(int a_userId) {
        return a_userId == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId();
    }

    /// <summary>
    /// Waves need the loaded stage's entry points, so their setup waits until the scene has loaded.
    /// </summary>
    public override void OnSceneLoaded() {
        SetupWave();
    }

    /// <summary>
    /// Shows the kill counter only for type 1, registers each player in the ranking list together
    /// with its actor, and hands out rescue buttons.
    /// </summary>
    public override void OnAssetLoaded() {
        BCR_TPS_UI ui = m_manager.GetUI();
        ui.SetMissionTimeVisible(true);

        if (m_battleParameter.type == 1) {
            ui.SetDefeatCounterVisible(true);
            ui.SetDefaatNowCount(0);
            ui.SetDefaatTargetCount((int)m_battleParameter.killvalue);
        } else {
            ui.SetDefeatCounterVisible(false);
        }

        m_rankingListDisplay = ui.GetMultiBattleRankingList();

        int rescueButtonIndex = 0;
        foreach (Player player in m_playerList) {

            // 誰の得点かわかるように、表示するユーザーのアクターの情報を一緒に渡す.
            foreach (BCR_TPS_Actor actor in m_manager.GetPlayerList()) {
                if (actor.GetUniqueId() == player.uniqueId) {
                    bool isSelfUser = IsSelfUser(actor.GetUniqueId());
                    m_rankingListDisplay.EntryRanker(player.uniqueId, player.userName, actor, player.place, isSelfUser);
                    break;
                }
            }

            // Rescue buttons go in order to other players only. With players at places 0, 1 and 2
            // and the local player at 1, places 0 and 2 get buttons 0 and 1.
            if (!IsSelfUser(player.uniqueId)) {
                player.rescueButton = ui.GetRescueButton(rescueButtonIndex);
                player.rescueButton.Setup(player.userName);
                ++rescueButtonIndex;
            }
        }

        // An odd_flag of 0 turns the ranking display off, which matches UpdateScore skipping
        // ranking updates in that case.
        bool disableRanking = (m_battleParameter.odd_flag == 0);
        m_rankingListDisplay.DisableRanking(disableRanking);
    }

    // インゲーム開始時に呼ばれる.
    public override void OnStart() {
        base.OnStart();

        m_localKillCount = 0;
        m_manager.SetPauseMenuEnable(false);
        

        // プレイヤー位置を入れ替えて移動開始状態にします
        BCR_TPS_Stage stage = m_manager.GetStage();
        BCR_TPS_PathNode[] entryPointList = stage.GetPlayerEntryPointList();
        // Each matched actor is stored on its Player record and entered at the path node for its
        // place. StartWave below reads that stored actor, so this loop has to run first.
        for (int i = 0; i < m_playerList.Count; ++i) {
            Player playerInfo = m_playerList[i];

            BCR_TPS_Actor actor = FindPlayer(playerInfo.uniqueId);
            if (actor != null) {
                playerInfo.actor = actor;
                actor.Entry(entryPointList[playerInfo.place]);
                // Remote players can start as ghosts; the rules are in IsGhostPlayer.
                bool isGhost = IsGhostPlayer(actor.GetUniqueId());
                actor.SetGhostEnable(isGhost);
            }
        }

        StartWave();

        // Playable is set last, so the first OnUpdate already sees started waves.
        SetState(State.Playable);
    }

    public override void OnUpdate() {
        base.OnUpdate();

        switch (m_state) {
        case State.Playable:
            UpdateStatePlayable();
            break;
        case State.Win:
            UpdateStateWin();
            break;

        case State.Lose:
            UpdateStateLose();
            break;
        }
    }

    /// <summary>
    /// When the connection drops, the game is paused, input is disabled and the rest of the frame
    /// is skipped, so nothing from the network is read; once connected again the pause is lifted.
    /// </summary>
    private void UpdateStatePlayable() {
        BCR_TPS_UI ui = m_manager.GetUI();

        // ポーズ・入力を切る.
        BCR_TPS_NetworkManager networkManager = BCR_TPS_NetworkManager.Instance;
        bool isConnect = networkManager.IsConnect();
        bool isInputDisable = (isConnect == false);
        // PauseGame is called only when the pause state actually changes.
        if (m_manager.IsGamePause() != isInputDisable) {
            m_manager.PauseGame(isInputDisable);
        }

        ui.SetInputEnable(isConnect);

        if (isConnect == false) {
            return;
        }

        BCR_WebSocketDatabase database = networkManager.GetDatabase();

		int remainTime = networkManager.GetBattleRemainTime();
        ui.SetMissionTime(remainTime);
        this.NoticeRemainTime(ui, remainTime, (int)m_battleParameter.timeout);

        // Enemies are updated before skills, so the enemy positions written back in UpdateEnemy
        // are current when UpdateSkill looks up target positions.
        this.UpdateScore();
        this.UpdateEnemy();
        this.UpdatePlayer();
        this.UpdateSkill(database);
        this.UpdateWave();
        this.UpdateCaption();
        this.UpdateBossEntry();
        this.UpdateChat();

        // Once the database battle state is above 3, a Win or Lose result ends the game; any other
        // result keeps the battle going.
        if ((int)database.GetMbState() > 3) {
            switch (database.GetMbResult()) {
            case BCR_MB_DEFINE.RESULT.Win:
                EndGame(State.Win);
                break;

            case BCR_MB_DEFINE.RESULT.Lose:
                EndGame(State.Lose);
                break;
            }
        }
    }

    /// <summary>
    /// Waits GameEndWait seconds from the SetState in EndGame before handing the clear to the
    /// manager.
    /// </summary>
    private void UpdateStateWin() {
        if (GetStateTime() < GameEndWait) {
            return;
        }

        m_manager.GameClear(null, false);
    }
    private void UpdateStateLose() {
        if (GetStateTime() < GameEndWait) {
            return;
        }

        m_manager.GameOver(false);
    }

    /// <summary>
    /// Closes the respawn window, freezes all actors and sends the result before changing state, so
    /// the Win or Lose wait runs with no further control or damage.
    /// </summary>
    private void EndGame(State a_nextState) {
        CloseRespawnWindow();

        m_manager.SetActorControlEnable(false);
        m_manager.SetActorDamageDisable(true);

        BCR_TPS_GameResult gameResult = m_manager.GetGameResult();
        OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SendResult(1, gameResult.shootCount, gameResult.ai, gameResult.titleAchieve);
        SetState(a_nextState);
    }

    private void UpdateScore() {
        List<BCR_TPS_NetworkUserInfo> userInfoList = BCR_TPS_NetworkManager.Instance.GetUserInfoList();
        for (int i = 0; i < userInfoList.Count; ++i) {
            int ranking = 1;
            int tieCount = 0;

            BCR_TPS_NetworkUserInfo myInfo = userInfoList[i];

            // The local score goes to the HUD every frame, whether or not ranking is enabled.
            if (IsSelfUser(myInfo.uid)) {
                BCR_TPS_UI ui = m_manager.GetUI();
                ui.SetScore(myInfo.score, false);
            }

            // ランキング表示ならラキングを更新する.
            if (m_battleParameter.odd_flag != 0) {
                // The rank is 1 plus the number of higher scores, so equal scores share a rank.
                // tieCount also counts equal scores at a lower place, which gives each user a
                // distinct position. Example: A at place 0 with 100, B at place 1 with 100, C at
                // place 2 with 200. C gets rank 1 and tie 0, A gets rank 2 and tie 1, B gets rank
                // 2 and tie 2.
                for (int j = 0; j < userInfoList.Count; ++j) {
                    BCR_TPS_NetworkUserInfo otherInfo = userInfoList[j];

                    // 自分自身はとばす.
                    if (myInfo.uid == otherInfo.uid) {
                        continue;
                    }

                    // エントリー位置が自分より後ならスコアが自分より大きい人をカウント.
                    // 自分より前なら自分以上をカウント.
                    // 自分は、自分以上をカウントしたかたちになるので、タイ確定.
                    if (otherInfo.score > myInfo.score) {
                        ++ranking;
                        ++tieCount;
                    } else if (otherInfo.score == myInfo.score && otherInfo.place < myInfo.place) {
                        ++tieCount;
                    }
                }

                // ランキング更新.
                m_rankingListDisplay.UpdateRanking(myInfo.uid, ranking, tieCount);
            }
        }
    }

    /// <summary>
    /// Only the horizontal part of the direction to the camera is kept, so the rotation is a pure
    /// yaw and the boss never tilts up or down.
    /// </summary>
    private UnityEngine.Quaternion CalcLookAtCameraRotation(UnityEngine.Vector3 a_position) {
        UnityEngine.Camera camera = BCR_TPS_Camera.GetWorldCamera();
        UnityEngine.Transform cameraTransform = camera.GetComponent<UnityEngine.Transform>();
        UnityEngine.Vector3 eyeVec = cameraTransform.position - a_position;
        eyeVec.y = 0f;
        return UnityEngine.Quaternion.LookRotation(eyeVec, UnityEngine.Vector3.up);
    }

    // 敵が出現したならコールバックされます.
    private void OnEnemyActive(BCR_TPS_Actor a_enemy) {
        // Registered only by SetupSingleWave. When the boss becomes active, its controller and
        // aiming are switched off and the entry sequence starts; UpdateBossEntry turns both back
        // on after the demo.
        BCR_TPS_Actor boss = BCR_TPS_Manager.Instance.GetEnemyBoss();
        if (a_enemy == boss) {
            a_enemy.SetControllerEnable(false);

            BCR_TPS_AIController aiController = a_enemy.GetController() as BCR_TPS_AIController;
            if (aiController != null) {
                aiController.SetAimEnable(false);
            }

            m_bossEntryState = BCR_TPS_GameMode_MultiBattle.BossEntryState.EnemyLookAtCamera;
            m_bossEntryTime = BCR_TPS_Time.GetTime();
        }
    }

    /// <summary>
    /// Also called by OnPlayerArrivesNode at the end of a type 2 path. The respawn window is hidden
    /// here, and UpdateRespawnWindow keeps it hidden while the demo plays.
    /// </summary>
    private void PlayTargetEncounterDemo() {
        m_manager.PlayTargetEncounterDemo();

        // ターゲットエンカウントデモ中は非表示
        SetRespawnWindowVisible(false);
    }

    /// <summary>
    /// Runs one step of the boss entry per frame; a boss that is missing or dead cancels the
    /// sequence.
    /// </summary>
    private void UpdateBossEntry() {
        switch (m_bossEntryState) {
        case BossEntryState.EnemyLookAtCamera:
        {
            BCR_TPS_Actor boss = m_manager.GetEnemyBoss();
            if (boss == null || boss.IsDead()) {
                m_bossEntryState = BossEntryState.None;
            } else {
                UnityEngine.Quaternion rotation;
                float elapsedTime = BCR_TPS_Time.GetTime() - m_bossEntryTime;
                // Only an exact BCR_TPS_Soldier turns, for at most 0.5 seconds, because the
                // GetType comparison excludes subclasses. The Slerp factor is deltaTime times 4,
                // so at 60 fps each frame closes about 6.7% of the remaining angle instead of
                // snapping.
                if (elapsedTime < 0.5f && boss.GetType() == typeof(BCR_TPS_Soldier)) {
                    // ソルジャーだけはカメラを向く.
                    rotation = CalcLookAtCameraRotation(boss.GetPosition());
                    UnityEngine.Quaternion from = boss.GetRotation();
                    rotation = UnityEngine.Quaternion.Slerp(from, rotation, BCR_TPS_Time.GetDeltaTime() * 4f);
                    boss.SetRotation(rotation);
                } else {
                    // Any other boss type goes straight to the demo on its first update.
                    m_bossEntryState = BossEntryState.DemoPaly;
                    PlayTargetEncounterDemo();
                }
            }
            break;
        }
        case BossEntryState.DemoPaly:
            // Control and aim come back only after the demo ends; the state still returns to None
            // if the boss no longer exists.
            if (m_manager.IsTargetEncounterDemoPlaying() == false) {
                m_bossEntryState = BossEntryState.None;

                BCR_TPS_Actor boss = m_manager.GetEnemyBoss();
                if (boss != null) {
                    boss.SetControllerEnable(true);

                    BCR_TPS_AIController aiController = boss.GetController() as BCR_TPS_AIController;
                    if (aiController != null) {
                        aiController.SetAimEnable(true);
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// Each new chat message is passed to OnNewChat.
    /// </summary>
    private void UpdateChat() {
        BCR_TPS_NetworkManager.Instance.EnumerateNewChat(new BCR_TPS_NetworkManager.ChatCallback(this.OnNewChat));
    }

    /// <summary>
    /// Returns false only when the UI has no free chat label. Messages from unknown senders or with
    /// unknown chat ids are dropped, and the method still returns true.
    /// </summary>
    private bool OnNewChat(WsMbChat a_chat) {
        BCR_TPS_UI ui = m_manager.GetUI();

        BCR_TPS_NetworkUserInfo userInfo = BCR_TPS_NetworkManager.Instance.FindUserInfo(a_chat.uid);
        if (userInfo != null) {
            BCR_List_TPS_Chat chatData = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSChat(a_chat.chat);
            if (chatData != null) {
                BCR_TPS_UIChatLabel label = ui.PopChatLabel();
                if (label == null) {
                    return false;
                }

                string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, chatData.key);
                StringBuilder builder = new StringBuilder();
                // The label shows the sender's name, a line break, and then the message inside
                // Japanese corner brackets.
                builder.AppendFormat("{0}\n「{1}」", userInfo.name, message);

                label.Play(builder.ToString(), chatData.category);
            }
        }

        return true;
    }

    /// <summary>
    /// Only type 2 reacts. Reaching a forward-terminal node while the last move was forward starts
    /// the encounter demo.
    /// </summary>
    public override void OnPlayerArrivesNode(BCR_TPS_Actor a_player) {
        bool forward = true;

        if (this.m_battleParameter.type == 2) {
            BCR_TPS_PathNode currentNode = a_player.GetCurrentPathNode();
            // forward is always true here, so this only checks that IsTerminal(Forward) returned
            // true on a non-null node.
            bool nodeForwardTerminal = (currentNode != null && currentNode.IsTerminal(BCR_TPS_Direction.Forward) == forward);

            BCR_TPS_PathPlayer pathPlayer = a_player.GetPathPlayer();
            bool lastMoveForward = (pathPlayer != null && pathPlayer.GetLastMoveDirection() == BCR_TPS_Direction.Forward);

            if (nodeForwardTerminal && lastMoveForward) {
                // 終点到着時なら最終デモ再生最終
                this.PlayTargetEncounterDemo();
            }
        }
    }

    /// <summary>
    /// Survival counts local kills toward killvalue; Standard and Destroy only announce the boss
    /// defeat.
    /// </summary>
    public override void OnEnemyDead(BCR_TPS_Actor a_enemy) {
        switch ((BCR_Define_Battle)m_battleParameter.type) {
        case BCR_Define_Battle.SB_TYPE_Survival:
            ++m_localKillCount;

            {
                BCR_TPS_UI ui = m_manager.GetUI();
                ui.SetDefaatNowCount(m_localKillCount);
                // The remaining count never drops below 0. With a killvalue of 20, the notice
                // fires at 10 left (the halfway point) and at 3, 2 and 1 left, but not at 0.
                int remain = Math.Max((int)m_battleParameter.killvalue - m_localKillCount, 0);
                if ((0 < remain && remain <= 3) ||
                    remain == m_battleParameter.killvalue / 2) {
                    BCR_TPS_UIMissionGoalNotice missionGoalNotice = ui.GetMissionGoalNotice();
                    missionGoalNotice.Play(BCR_TPS_UIMissionGoalNoticeType.GameClearKillCount, remain);
                }
            }
            break;

        case BCR_Define_Battle.SB_TYPE_Standard:
        case BCR_Define_Battle.SB_TYPE_Destroy:
            {
                BCR_TPS_Actor boss = m_manager.GetEnemyBoss();
                if (a_enemy == boss) {
                    BCR_TPS_UI ui = m_manager.GetUI();
                    if (ui != null) {
                        ui.PlayBossDefeatNotice();
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// Picks the message key by whether a weak point exists and queues a text-only caption with an
    /// empty audio name.
    /// </summary>
    public override void OnChargeStart(bool a_weakPointExists) {
        string messageKey;
        if (a_weakPointExists) {
            messageKey = "INGR_Multibattle_ChargeAttack_01";
        } else {
            messageKey = "INGR_Multibattle_ChargeAttack_00";
        }

        Caption caption = new Caption { text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, messageKey),
												audioName = string.Empty };
        m_captionQueue.Enqueue(caption);
    }

    /// <summary>
    /// Searches the manager's live actors, while FindPlayerInfo searches the Player records; both
    /// return null when nothing matches.
    /// </summary>
    private BCR_TPS_Actor FindPlayer(int a_uniqueId) {
        LinkedList<BCR_TPS_Actor> players = m_manager.GetPlayerList();
        for (LinkedListNode<BCR_TPS_Actor> it = players.First; it != null; it = it.Next) {
            if (it.Value.GetUniqueId() == a_uniqueId) {
                return it.Value;
            }
        }

        return null;
    }

    private Player FindPlayerInfo(int a_uniqueId) {
        for (int i = 0; i < m_playerList.Count; ++i) {
            if (m_playerList[i].uniqueId == a_uniqueId) {
                return m_playerList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Scans every burst event in the database each frame and acts only on those not yet in
    /// m_skillHistory. Events from other players play a cut-in and invoke the skill at the targets'
    /// last known positions; the local player's events are only recorded.
    /// </summary>
    private void UpdateSkill(BCR_WebSocketDatabase a_database) {
        for (int i = 0; i < a_database.m_burst.Count; ++i) {
            WsMbBurstEvent burstEvent = a_database.m_burst[i];

            // もう使用済みならなにもしない
            if (m_skillHistory.ContainsKey    (burstEvent.no)) {
                continue;
            }

            if (IsSelfUser(burstEvent.uid) == false) {
                BCR_List_Burst burstData = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst(burstEvent.burst_id);
                if (burstData != null) {
                    BCR_List_Skill skillData = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(burstData.skill);
                    BCR_TPS_Actor user = FindPlayer(burstEvent.uid);

                    if (skillData != null && user != null) {
                        // While another cut-in is playing, the event is skipped without being
                        // recorded, so it is retried on a later frame and bursts play one after
                        // another.
                        if (m_manager.IsBurstCutInPlaying()) {
                            continue; // 1つの必殺技が終わるまで、次に必殺技を発動しない
                        }

                        m_manager.PlayBurstCutIn(user);

                        // The shared target list is cleared for each event. Enemy ids the network
                        // manager does not know are left out, so the list can be shorter than
                        // target_id or empty.
                        m_skillTargetPositionList.Clear();
                        if (burstEvent.target_id != null && burstEvent.target_id.Length > 0) {
                            for (int j = 0; j < burstEvent.target_id.Length; ++j) {
                                BCR_TPS_NetworkEnemyInfo targetInfo = BCR_TPS_NetworkManager.Instance.FindEnemyInfo(burstEvent.target_id[j]);
                                if (targetInfo == null) {
                                    continue;
                                }
                                m_skillTargetPositionList.Add(targetInfo.position3d);
                            }
                        }

                        string userName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, burstData.key_name);

                        m_manager.InvokeSkillFromNetwork(user, skillData.id, m_skillTargetPositionList, userName);

                        // 他プレイヤーの必殺技発動を報告
                        BCR_TPS_NetworkPlayerController networkController = user.GetController() as BCR_TPS_NetworkPlayerController;
                        if (networkController != null) {
                            networkController.RequestBurstInvoke();
                        }
                    }
                }
            }

            // An event is recorded even when burst data, skill data or the user actor is missing,
            // so such events are not retried.
            m_skillHistory.Add(burstEvent.no, burstEvent.burst_id);

            // The ranking list is told about every newly handled burst, the local player's
            // included.
            m_rankingListDisplay.Burst(burstEvent.uid);
        }
    }

    /// <summary>
    /// For each player with network info, applies ghost state and life, then takes one of three
    /// branches: waiting to respawn, newly dead, or staying at a node. After that, new rescue
    /// events are attached to the rescued player.
    /// </summary>
    private void UpdatePlayer() {
        float playTime = GetPlayTime();
        for (int i = 0; i < m_playerList.Count; ++i) {
            Player playerInfo = m_playerList[i];
            BCR_TPS_Actor actor = playerInfo.actor;
            BCR_TPS_NetworkUserInfo networkInfo = BCR_TPS_NetworkManager.Instance.FindUserInfo(playerInfo.uniqueId);

            if (networkInfo == null) {
                // A player unknown to the network manager is skipped for this frame, rescue-button
                // handling included.
                continue;
            }

            bool isGhost = IsGhostPlayer(networkInfo.uid);
            actor.SetGhostEnable(isGhost);
            actor.OnNetworkParameterApply(networkInfo.life, 0, null);

            // A positive respawnEndTime means a respawn is pending, so it is checked before
            // IsDead; otherwise a dead actor would restart the timer every frame.
            if (playerInfo.respawnEndTime > 0f) {
                UpdatePlayer_Respawn(playerInfo, playTime);
            } else if (actor.IsDead()) {
                UpdatePlayer_Dead(playerInfo, playTime);
            } else if (actor.IsStaying()) {
                UpdatePlayer_Stay(playerInfo);
            }

            UpdatePlayer_Rescue(playerInfo);
        }

        // プレイヤーの救出状態更新
        List<WsMbRescueEvent> rescueList = BCR_TPS_NetworkManager.Instance.GetRescueList();
        for (int i = 0; i < rescueList.Count; ++i) {
            WsMbRescueEvent rescueEvent = rescueList[i];

            if (m_rescueHistory.ContainsKey(rescueEvent.no)) {
                continue;
            }

            // A rescue whose target is unknown is still recorded, so it is not looked up again.
            Player playerInfo = FindPlayerInfo(rescueEvent.target_uid);
            if (playerInfo != null) {
                playerInfo.rescueEvent = rescueEvent;
            }

            m_rescueHistory.Add(rescueEvent.no, rescueEvent.target_uid);
        }
    }

    /// <summary>
    /// Only the local player gets the respawn window, which opens RespawnWindowOpenDelay seconds
    /// after death; a death at play time 30 opens it at 32.
    /// </summary>
    private void UpdatePlayer_Respawn(Player a_player, float a_playTime) {
        if (IsSelfUser(a_player.uniqueId)) {
            if (IsRespawnWindowOpened() == false) {
                if (a_playTime >= a_player.respawnStartTime + RespawnWindowOpenDelay) {
                    OpenRespawnWindow();
                }
            }

            UpdateRespawnWindow(a_player, a_playTime);
        }

        // A ghost player respawns as soon as its actor is alive again. Other players respawn on a
        // rescue, when the timer runs out, or when the actor is already alive.
        if (a_player.actor.IsGhostEnable()) {
            // ゴースト状態なら即時にリスポーンする.
            // ただし、まだ死亡中のときにリスポーンを実行しない.
            if (a_player.actor.IsDead() == false) {
                RespawnPlayer(a_player);
            }
        } else if (a_player.rescueEvent != null || a_playTime >= a_player.respawnEndTime || !a_player.actor.IsDead()) {
            RespawnPlayer(a_player);
        }
    }

    /// <summary>
    /// Starts the respawn wait. On a first death with delay d, respawnEndTime is the current play
    /// time plus d; a fourth death uses index 2, just like the third.
    /// </summary>
    private void UpdatePlayer_Dead(Player a_player, float a_playTime) {
        int deadIndex = Math.Min(a_player.deadCount, m_playerRespawnTimeList.Length - 1);
        a_player.respawnStartTime = a_playTime;
        a_player.respawnEndTime   = a_playTime + m_playerRespawnTimeList[deadIndex];

        if (a_player.rescueButton != null) {
            // Other players' rescue buttons ask for the tap count that belongs to the same death
            // index.
            a_player.rescueButton.RequestRescue(m_rescueTapCountList[deadIndex]);
        }
        // A rescue left over from before this death is dropped.
        a_player.rescueEvent = null;

        ++a_player.deadCount;

        if (IsSelfUser(a_player.uniqueId)) {
            BCR_TPS_UI ui = BCR_TPS_Manager.Instance.GetUI();

            // リスキューボタンを非表示
            ui.SetRescueButtonVisible(false);
        }
    }

    /// <summary>
    /// Runs only for type 2 and a non-ghost player outside the boss room. It counts enemies with
    /// zero life whose spawn position maps to the current room; once the count reaches killvalue,
    /// the actor moves forward and the next room is reported to the server.
    /// </summary>
    private void UpdatePlayer_Stay(Player a_player) {
        if (m_battleParameter.type == 2) {
            if (a_player.actor.IsGhostEnable() == false) {
                int lastRoomId = CalcPlayerRoomId(a_player);

                if (lastRoomId > BossRoomId) {
                    // 進める条件

                    int killCount = 0;

                    Dictionary<int, BCR_TPS_NetworkEnemyInfo> enemyInfoTable = BCR_TPS_NetworkManager.Instance.GetEnemyInfoTable();
                    foreach (BCR_TPS_NetworkEnemyInfo enemyInfo in enemyInfoTable.Values) {
                        // An enemy with spawn position 2105 maps to room 21, which is the room
                        // with one stay point left for place 1.
                        if (EnemySpawnPositionToRoomId(enemyInfo.spawnPoint) == lastRoomId &&
                            enemyInfo.life == 0) {
                            ++killCount;
                        }
                    }

                    if (killCount >= m_battleParameter.killvalue) {
                        // 条件を満たしたら
                        // * プレイヤーを前進させる
                        // * プレイヤーの位置を共有サーバーに通知
                        a_player.actor.Move(BCR_TPS_Direction.Forward);

                        int nextRoomId = CalcPlayerNextRoomId(a_player);
                        BCR_TPS_NetworkManager.Instance.SendGame_Room(a_player.uniqueId, nextRoomId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// All three conditions must hold, so a null button, as for the local player, never sends a
    /// rescue.
    /// </summary>
    private void UpdatePlayer_Rescue(Player a_player) {
        if ((a_player.rescueButton != null) &&
            (a_player.rescueButton.HasRescueRequest() == true) &&
            (a_player.rescueButton.IsRescueComplete() == true)) {
            BCR_TPS_NetworkManager.Instance.SendGame_Rescue(a_player.uniqueId);
            a_player.rescueButton.CompleteRescue();
        }
    }

    /// <summary>
    /// Queues a caption naming both the rescuer and the rescued player when a rescue caused the
    /// respawn, and otherwise one naming only the player; both use the same audio. No caption is
    /// queued if the rescuer is not among the Player records.
    /// </summary>
    private void RespawnPlayer(Player a_player) {
        if (a_player.rescueEvent != null) {
            Player resqueUser = FindPlayerInfo(a_player.rescueEvent.uid);
            if (resqueUser != null) {
                string messageText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, "INGR_Respawn_00");
                Caption caption = new Caption {
                    text = messageText
						.Replace("[NameA]", resqueUser.userName)
						.Replace("[NameB]", a_player.userName),
					audioName = AudioName_RescueCaption
                };
                this.m_captionQueue.Enqueue(caption);
            }
            a_player.rescueEvent = null;
        } else {
            string messageText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, "INGR_Respawn_01");
            Caption caption = new Caption {
                text = messageText
				    .Replace("[Name]", a_player.userName),
			    audioName = AudioName_RescueCaption
            };
            this.m_captionQueue.Enqueue(caption);
        }

        // Clearing both times ends the pending state that UpdatePlayer checks first.
        a_player.respawnStartTime = 0f;
        a_player.respawnEndTime   = 0f;

        if (a_player.rescueButton != null) {
            a_player.rescueButton.CancelRescueRequest();
        }

        // For the local player, closes the respawn window and shows the rescue buttons for others
        // again, undoing what UpdatePlayer_Dead hid.
        if (IsSelfUser(a_player.uniqueId)) {
            CloseRespawnWindow();

            BCR_TPS_UI ui = BCR_TPS_Manager.Instance.GetUI();

            // リスキューボタンを表示
            ui.SetRescueButtonVisible(true);
        }

        // The actor is revived only after all bookkeeping and UI changes are done.
        a_player.actor.Revive();
    }

    /// <summary>
    /// Copies life, endurance and downs from the server onto each active, living enemy that has a
    /// table entry, then writes the actor and its position back into that entry, where UpdateSkill
    /// reads position3d.
    /// </summary>
    private void UpdateEnemy() {
        Dictionary<int, BCR_TPS_NetworkEnemyInfo> enemyInfoTable = BCR_TPS_NetworkManager.Instance.GetEnemyInfoTable();

        LinkedList<BCR_TPS_Actor> enemyList = m_manager.GetEnemyList();
        for (LinkedListNode<BCR_TPS_Actor> it = enemyList.First; it != null; it = it.Next) {
            BCR_TPS_Actor enemy = it.Value;
            if (!enemy.IsActive()) {
                continue;
            }

            if (enemy.IsDead()) {
                continue;
            }

            BCR_TPS_NetworkEnemyInfo enemyInfo;
            if (!enemyInfoTable.TryGetValue(enemy.GetUniqueId(), out enemyInfo)) {
                continue;
            }

            enemy.OnNetworkParameterApply(enemyInfo.life, enemyInfo.endurance, enemyInfo.downs);
            enemyInfo.actor = enemy;
            enemyInfo.position3d = enemy.GetPosition();
        }
    }

    // キャプション関しの更新をおこないます。
    private void UpdateCaption() {
        // キャプション処理がない場合
        if (this.m_captionQueue.Count == 0) {
            return;
        }

        BCR_TPS_UI ui = m_manager.GetUI();
        BCR_TPS_UICaption uiCaption = ui.GetCaption();

        // キャプション再生中ならなにもしない
        if (uiCaption.IsPlaying()) {
            return;
        }

        // At most one caption starts per frame and each shows for 2 seconds, so a burst of events
        // is spread out in queue order.
        Caption caption = this.m_captionQueue.Dequeue();

        uiCaption.PlayTextOnly(caption.text, 2.0f);
        BCR_TPS_Audio.Instance.Play(caption.audioName);
    }

    /// <summary>
    /// Finds the user by id in the database's user list and applies the rules of the overload
    /// below.
    /// </summary>
    private bool IsGhostPlayer(int a_userId) {
        BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase();
        WsMbUser user = database.m_users.Find((c) => c.uid == a_userId);
        return IsGhostPlayer(user);
    }

    /// <summary>
    /// The local user is never a ghost. On the host, a user with connect 0 is not a ghost either,
    /// and every other user is; on a guest, all other players are ghosts.
    /// </summary>
    private bool IsGhostPlayer(WsMbUser a_user) {
        if (IsSelfUser(a_user.uid)) {
            return false; // 自分自身はゴーストじゃない
        }

        if (BCR_TPS_NetworkManager.Instance.IsHost() && a_user.connect == 0) {
            return false; // ホストではゲストが Lose するまでゴースト扱いしない
        }

        return true;
    }

    // ペナルティスコアを取得します.
    //   検証依頼163922対応
    public override int GetPenaltyScore() {
        
        // Multiplies the constant by the local player's death count, so a constant of 50 and 3
        // deaths give 150; the result is 0 if the local user has no record.
        for (int i = 0; i < m_playerList.Count; ++i) {
            if (IsSelfUser(m_playerList[i].uniqueId)) {
                int started_score = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_continue);
                return started_score * m_playerList[i].deadCount;
            }
        }
        return 0;
    }

    // プレイヤーが死んだ回数を取得します.
    //   検証依頼163922対応
    public override int GetPlayerDeadCount() {
        // Uses the same local-player lookup as GetPenaltyScore and returns 0 when there is no
        // record.
        for (int i = 0; i < m_playerList.Count; ++i) {
            if (IsSelfUser(m_playerList[i].uniqueId)) {
                return m_playerList[i].deadCount;
            }
        }
        return 0;
    }



    /// <summary>
    /// Every state change restarts the clock that GetStateTime reads.
    /// </summary>
    private void SetState(State a_state) {
        m_state = a_state;
        m_stateStartTime = BCR_TPS_Time.GetTime();
    }

    private float GetStateTime() {
        return BCR_TPS_Time.GetTime() - m_stateStartTime;
    }

    /// <summary>
    /// Elapsed play time worked out from the server's remaining time: a timeout of 180 with 150
    /// remaining gives 30. Respawn timing runs on this value.
    /// </summary>
    public override float GetPlayTime() {
        return (float)this.m_battleParameter.timeout - (float)BCR_TPS_NetworkManager.Instance.GetBattleRemainTime();
    }

    /// <summary>
    /// The stored window reference also serves as the open flag that IsRespawnWindowOpened checks.
    /// </summary>
    private void OpenRespawnWindow() {
        m_respawnWindow = m_manager.OpenRespawnWindow();
    }

    private void CloseRespawnWindow() {
        if (m_respawnWindow != null) {
            m_respawnWindow.Close();
            m_respawnWindow = null;
        }
    }

    private bool IsRespawnWindowOpened() {
        return m_respawnWindow != null;
    }

    private void SetRespawnWindowVisible(bool a_visible) {
        if (m_respawnWindow != null) {
            m_respawnWindow.SetVisible(a_visible);
        }
    }

    /// <summary>
    /// Hidden while the encounter demo plays; otherwise shows whole seconds left, floored and never
    /// negative. An end time of 45.0 at play time 42.3 shows 2.
    /// </summary>
    private void UpdateRespawnWindow(Player a_player, float a_playTime) {
        if (m_respawnWindow != null) {
            bool visible = m_manager.IsTargetEncounterDemoPlaying() == false;
            m_respawnWindow.SetVisible(visible);

            if (visible == true) {
                int remainTime = Math.Max((int)Math.Floor(a_player.respawnEndTime - a_playTime), 0);
                m_respawnWindow.SetRemainTime(remainTime);
            }
        }
    }

    /// <summary>
    /// Type 2 gets per-room controllers plus a shared one; every other type gets one controller.
    /// </summary>
    private void SetupWave() {
        if (m_battleParameter.type == 2) {
            SetupMultiWave();
        } else {
            SetupSingleWave();
        }
    }

    /// <summary>
    /// One controller with id 0 spawns every enemy on the stage's enemy entry points and reports
    /// activations to OnEnemyActive for the boss entry.
    /// </summary>
    private void SetupSingleWave() {
        BCR_TPS_Stage stage = m_manager.GetStage();
        BCR_TPS_PathNode[] enemyEntryPointList = stage.GetEnemyEntryPointList();

        m_waveController = new BCR_TPS_WaveController_Network(0, BCR_TPS_WaveController_Network.EnemySpawnMode.AllEnemy);
        m_waveController.Setup(m_waveParameter, enemyEntryPointList);
        m_waveController.SetEnemyActiveCallback(this.OnEnemyActive);
    }

    /// <summary>
    /// For each player, builds one controller per stay point ahead of that player's entry node,
    /// each spawning normal enemies on its room's entry points. A separate controller with id 0
    /// spawns only special enemies on the shared entry points.
    /// </summary>
    private void SetupMultiWave() {
        BCR_TPS_Stage stage = m_manager.GetStage();
        BCR_TPS_PathNode[] playerEntryPointList     = stage.GetPlayerEntryPointList();
        BCR_TPS_Stage.Area[] enemyEntryAreaPointList = stage.GetEnemyEntryPointAreaList();

        for (int i = 0; i < m_playerList.Count; ++i) {
            Player playerInfo = m_playerList[i];

            BCR_TPS_PathNode playerEntryPoint = playerEntryPointList[playerInfo.place];
            // The count is taken from the entry node before anyone moves, and it sets the size of
            // this player's controller array.
            int entryPointCount = playerEntryPoint.CountStayPoint(BCR_TPS_Direction.Forward);

            playerInfo.waveControllerList = new BCR_TPS_WaveController_Network[entryPointCount];

            for (int j = 0; j < entryPointCount; ++j) {
                if (playerInfo.place >= enemyEntryAreaPointList.Length || enemyEntryAreaPointList[playerInfo.place] == null) {
                    Debug.LogError("Not Found EnemyEntryPointArea = " + playerInfo.place);
                    continue;
                }

                BCR_TPS_Stage.Area enemyEntryArea = enemyEntryAreaPointList[playerInfo.place];

                if (j >= enemyEntryArea.roomList.Length  || enemyEntryArea.roomList[j] == null) {
                    Debug.LogError("Not Found EnemyEntryPointRoom = " + playerInfo.place + ", " + j);
                    continue;
                }

                // The controller id is the room id times 100. Place 1 with j = 0 gives room 21
                // (one stay point left) and id 2100, and EnemySpawnPositionToRoomId maps positions
                // 2100 to 2199 back to 21.
                int id = CalcRoomId(playerInfo.place, j + 1) * 100;

                BCR_TPS_Stage.Room room = enemyEntryArea.roomList[j];

                playerInfo.waveControllerList[j] = new BCR_TPS_WaveController_Network(id, BCR_TPS_WaveController_Network.EnemySpawnMode.NormalEnemyOnly);
                playerInfo.waveControllerList[j].Setup(m_waveParameter, room.enemyEntryPointList);
            }
        }

        BCR_TPS_PathNode[] enemyEntryPointList = stage.GetEnemyEntryPointList();
        m_waveController = new BCR_TPS_WaveController_Network(0, BCR_TPS_WaveController_Network.EnemySpawnMode.SpecialEnemyOnly);
        m_waveController.Setup(m_waveParameter, enemyEntryPointList);
    }

    /// <summary>
    /// Needs the actors stored in OnStart. For type 2, each non-ghost player reports its starting
    /// room, every existing per-room controller starts, and the shared special controller starts
    /// last; other types start the single controller.
    /// </summary>
    private void StartWave() {
        if (m_battleParameter.type == 2) {
            for (int i = 0; i < m_playerList.Count; ++i) {
                Player playerInfo = m_playerList[i];

                // ゴーストプレイヤーは移動が開始されないのでウェーブも開始しない
                if (playerInfo.actor.IsGhostEnable() == false) {
                    int roomId = CalcPlayerRoomId(playerInfo);
                    BCR_TPS_NetworkManager.Instance.SendGame_Room(playerInfo.uniqueId, roomId);
                }

                // This iterates every slot; a room skipped by SetupMultiWave leaves a null entry,
                // which is not started.
                for (int j = 0; j < playerInfo.waveControllerList.Length; ++j) {
                    if (playerInfo.waveControllerList[j] != null) {
                        playerInfo.waveControllerList[j].Start();
                    }
                }
            }

            // 特別モンスターは全員共通なので最後に起動
            m_waveController.Start();
        } else {
            m_waveController.Start();
        }
    }

    private void UpdateWave() {
        // The same elapsed time as GetPlayTime, but in whole seconds.
        int playTime = m_battleParameter.timeout - BCR_TPS_NetworkManager.Instance.GetBattleRemainTime();
        if (m_battleParameter.type == 2) {
            UpdateMultiWave(playTime);
        } else {
            m_waveController.Update(playTime);
        }
    }

    /// <summary>
    /// Only the controller for the room each player is in now is advanced, found from the stay
    /// points left. In the boss room the index is -1, so no per-player controller runs.
    /// </summary>
    private void UpdateMultiWave(int a_playTime) {
        // マルチバトルはプレイヤーが動かない限り、ウェーブは進まない
        for (int i = 0; i < m_playerList.Count; ++i) {
            Player playerInfo = m_playerList[i];
            int index = CalcPlayerWaveIndex(playerInfo);
            if (index >= 0 && playerInfo.waveControllerList[index] != null) {
                playerInfo.waveControllerList[index].Update(a_playTime);
            }
        }

        // スペシャルモンスターの動きは全プレイヤー共通
        m_waveController.Update(a_playTime);
    }

    /// <summary>
    /// The number of stay points left going forward from the player's current node, or 0 when there
    /// is no node; this one count drives the wave index and the room ids.
    /// </summary>
    private int CalcPlayerRemainMoveCount(Player a_playerInfo) {
        int remainMoveCount = (a_playerInfo.actor.GetCurrentPathNode() != null) ?
            a_playerInfo.actor.GetCurrentPathNode().CountStayPoint(BCR_TPS_Direction.Forward) : 0;
        return remainMoveCount;
    }

    /// <summary>
    /// With 3 stay points left the index is 2, which is the controller built for j = 2, whose room
    /// id also uses 3.
    /// </summary>
    private int CalcPlayerWaveIndex(Player a_playerInfo) {
        return CalcPlayerRemainMoveCount(a_playerInfo) - 1;
    }

    private int CalcPlayerRoomId(Player a_playerInfo) {
        return CalcRoomId(a_playerInfo.place, CalcPlayerRemainMoveCount(a_playerInfo));
    }

    /// <summary>
    /// The room after one more forward move, never below the boss room: 1 left gives boss room 1,
    /// and 2 left gives the room with 1 left.
    /// </summary>
    private int CalcPlayerNextRoomId(Player a_playerInfo) {
        int nextMoveCount = Math.Max(CalcPlayerRemainMoveCount(a_playerInfo) - 1, 0);
        return CalcRoomId(a_playerInfo.place, nextMoveCount);
    }

    /// <summary>
    /// A normal room encodes place and moves left as (place + 1) times 10 plus moves, so place 0
    /// with 3 moves left is 13; with no moves left it is the boss room.
    /// </summary>
    private int CalcRoomId(int a_place, int a_remainMoveCount) {
        //  残り移動回数が0ならボス部屋
        if (a_remainMoveCount > 0) {
            return (a_place + 1) * 10 + a_remainMoveCount;
        }

        return BossRoomId;
    }

    /// <summary>
    /// Undoes the times-100 scaling used for controller ids. Positions under 1000 count as the boss
    /// room, and others drop their last two digits, so 1305 becomes 13.
    /// </summary>
    private int EnemySpawnPositionToRoomId(int a_spawnPosition) {
        return (a_spawnPosition < 1000) ? BossRoomId : a_spawnPosition / 100;
    }

    /// <summary>
    /// Reads the move count back from the last digit, so 13 gives 3; the boss room and anything
    /// below it give 0.
    /// </summary>
    private int RoomIdToRemainMoveCount(int a_roomId) {
        return (a_roomId > BossRoomId) ? a_roomId % 10 : 0;
    }
}
