/*
 * Supplies the shared base for game actors: life, endurance, burst points, timed enhancements,
 * parent/child links, spawned effects and the damage pipeline. Subclasses provide a Parameter
 * through GetParameter, and most maxima and correction tables are read from it on each call. Hits
 * arrive through DamageGunshot, DamageExplosion or DamageCollision. When damage transfer is set
 * they go to the children; otherwise they are adjusted by the resist and weak tables and recorded
 * in m_lastDamageDetail before a virtual On* hook runs. OnAwake must run before Entry,
 * ResetEnhance or any parent/child call, because it creates the child list and the four
 * enhancement slots. Most action methods are virtual stubs that return neutral defaults for
 * subclasses to override.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ライブラリ：行動体
/// </summary>
public abstract class BCR_TPS_Actor : BCR_TPS_Object
{
    /// <summary>
    /// One row of a resist or weak table. When a hit carries a matching attribute, scale is taken
    /// from or added to the damage multiplier, and offset is taken from or added to the flat
    /// adjustment (see ApplyDamageAttribute).
    /// </summary>
    public class DamageCorrection
    {
        public int attribute;   // 属性
        public float scale;     // 倍率
        public int offset;      // オフセット
    }

    /// <summary>
    /// Per-kind data that the subclass returns from GetParameter. life, endurance, chargeEndurance
    /// and burstPoint act as maxima for the matching live fields of the actor, and the two
    /// correction lists feed ApplyDamageAttribute.
    /// </summary>
    public class Parameter
    {
        public int kind;						// キャラI種別

        public int life;						// 体力
        public int endurance;                   // 耐久力
        /// <summary>
        /// Read by IsInstantDeath; nothing in this class acts on it directly.
        /// </summary>
        public bool instantDeath;               // 即死
        public bool dauntless;					// 怯まない

        public float moveSpeed;					// 移動速度
        public OwnerType ownerType;				// 戸主
        public bool friendlyFire;				// 同士討ち
        public int score;                       // スコア 

        /// <summary>
        /// null means the actor has no burst, which is exactly what HasBurst tests.
        /// </summary>
        public Burst burst = null;				// バースト
        public int burstPoint;                  // バーストポイント
        /// <summary>
        /// Points per second paid out by UpdateBurstPointAutoCharge; zero or less turns auto-charge
        /// off.
        /// </summary>
        public float burstPointAutoCharge;      // オートチャージ

        /// <summary>
        /// Resist rows lower the multiplier and offset, and weak rows raise them. Either list may
        /// be null, which CalcAttributeValue treats as no correction.
        /// </summary>
        public DamageCorrection[] resistCorrectionList;     // 耐属性リスト
        public DamageCorrection[] weakCorrectionList;       // 弱属性リスト

        public float chargeDuration;            // チャージに必要な時間
        /// <summary>
        /// Maximum for the charge endurance counter. ResetChargeEndurance fills the counter to this
        /// value, and GetChargeEnduranceRate divides by it.
        /// </summary>
        public int chargeEndurance;             // チャージ耐久値

        /// <summary>
        /// バースト
        /// </summary>
        public class Burst
        {
            public int id;                      // ID
            public string name;                 // 名称

            public int skill;                   // 固有スキル

            /// <summary>
            /// Builds the burst from a table row. The display name is looked up in the skill
            /// message sheet only when the message manager instance exists; otherwise it stays
            /// null.
            /// </summary>
            public Burst(BCR_List_Burst a_parameter)
            {
                id = a_parameter.id;

                // メッセージ
                BCR_ParamMessageManager message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
                if (message != null)
                {
                    name = message.GetMessage(BCR_ParamMessageManager.Sheet.Skill, a_parameter.key_name);
                }

                skill = a_parameter.skill;
            }
        }
    }

    /// <summary>
    /// A single instance shared by the type, with every field at its default of zero, false or
    /// null. Because it is static, any change to its fields is seen everywhere it is used.
    /// </summary>
    protected static readonly Parameter DefaultParameter = new Parameter();

    /// <summary>
    /// スキル（BCR_DEFINE_SKILL）をエンハンス種別（BCR_TPS_ActorEnhance.Type）へ変換
    /// </summary>
    /// <param name="a_skillType">スキル種別</param>
    /// <returns>エンハンス種別</returns>
    public static BCR_TPS_ActorEnhanceType SkillToEnhanceType(BCR_Define_Skill a_skillType)
    {
        // Only the movement, attack, firing speed, dispersion, reload, range, penetration and
        // dauntless skills map to a type; every other skill gives None, and AddEnhance(int,int)
        // ignores None. DamageDisable has no skill here and can only be granted through the
        // five-argument AddEnhance.
        switch (a_skillType)
        {
            case BCR_Define_Skill.SKILLTYPE_move_up:
                return BCR_TPS_ActorEnhanceType.MoveSpeed;
            case BCR_Define_Skill.SKILLTYPE_atk_up:
                return BCR_TPS_ActorEnhanceType.Attack;
            case BCR_Define_Skill.SKILLTYPE_firing_speed_up:
                return BCR_TPS_ActorEnhanceType.FiringSpeed;
            case BCR_Define_Skill.SKILLTYPE_dispersion_up:
                return BCR_TPS_ActorEnhanceType.Dispersion;
            case BCR_Define_Skill.SKILLTYPE_reload_down:
                return BCR_TPS_ActorEnhanceType.Reload;
            case BCR_Define_Skill.SKILLTYPE_range_up:
                return BCR_TPS_ActorEnhanceType.Range;
            case BCR_Define_Skill.SKILLTYPE_penetration:
                return BCR_TPS_ActorEnhanceType.Penetration;
            case BCR_Define_Skill.SKILLTYPE_dauntless:
                return BCR_TPS_ActorEnhanceType.Dauntless;
        }
        return BCR_TPS_ActorEnhanceType.None;
    }

    /// <summary>
    /// エフェクトのエントリ
    /// </summary>
    [System.Serializable]
    public class EffectEntry
    {
        /// <summary>
        /// Instantiated once in SetupEffect; the prefab must carry a BCR_TPS_Effect component.
        /// </summary>
        public GameObject effectPrefab;                 // プレハブ
        /// <summary>
        /// Parent of the spawned effect. The effect is snapped to this node's origin with identity
        /// rotation and unit scale, so it follows the node.
        /// </summary>
        public Transform attachNode;                    // アタッチノード
    }

    /// <summary>
    /// The position of an entry in this array is the effect index used by GetEffect, PlayEffect and
    /// StopEffect.
    /// </summary>
    public EffectEntry[] m_effectEntryList;             // エフェクトエントリリスト

    /// <summary>
    /// Seconds of accumulated time before UpdateBurstPointAutoCharge pays out points.
    /// </summary>
    private const float BurstPointAutoChargeInterval = 1.0f;    // バーストポイントチャージ間隔

    public enum OwnerType
    {
        Player,
        Friend,
        Enemy
    }

    /// <summary>
    /// Passed to Kill, which the base class leaves empty.
    /// </summary>
    public enum KillType
    {
        Normal,
        Event,
    }

    /// <summary>
    /// Stays -1 until Entry or SetUniqueId assigns an id. SendDamage sends this value in every
    /// network message.
    /// </summary>
    private int m_uniqueId = -1;                            // 固有番号

    private string m_actorName = string.Empty;              // キャラ名

    /// <summary>
    /// The parent field and the parent's child list are updated together by SetParent, Exit and
    /// OnDead, so the two sides stay matched.
    /// </summary>
    protected BCR_TPS_Actor m_parent = null;                // 親オブジェクト
    protected LinkedList<BCR_TPS_Actor> m_childList;        // 子オブジェクトリスト
    /// <summary>
    /// Read only through IsTransfarMoveToParent, which also requires a parent to be set.
    /// </summary>
    private bool m_transfarMoveToParent = false;            // 移動時の自身の位置更新を親オブジェクトへ委譲
    /// <summary>
    /// When this is set and at least one child exists, all three Damage* methods pass each hit to
    /// every child instead of applying it here.
    /// </summary>
    private bool m_transfarDamageToChild = false;           // ダメージの委譲先を子オブジェクトとして扱う

    /// <summary>
    /// Starts at 0, so IsDead is true until SetLife, Revive or Recovery raises it.
    /// </summary>
    private int m_life = 0;						            // 体力残量
    /// <summary>
    /// Sum of every amount passed to SubLife since the last Entry, including overkill beyond
    /// remaining life; IsNoDamage reads it.
    /// </summary>
    private int m_totalDamage = 0;                          // 総ダメージ
    private int m_endurance = 100;                          // 耐久度
    private int m_chargeEndurance = 100;                    // チャージ耐久度
    /// <summary>
    /// Nesting counter: each SetDamageDisable(true) must be matched by a SetDamageDisable(false)
    /// before hits are accepted again. Entry and ResetDamageDisable set it back to zero.
    /// </summary>
    private int m_damageDisableCount = 0;                   // ダメージ無効化カウンタ
    private int m_damageReactionDisableCount = 0;           // ダメージリアクション無効化カウンタ
    /// <summary>
    /// Id stored by ResetChargeEndurance and sent with down-damage messages while the actor is
    /// charging.
    /// </summary>
    private int m_chargeEnduranceNetworkId = 0;             // チャージ耐久度（送信用）

    private bool m_paused = false;                          // ポーズフラグ
    /// <summary>
    /// While set, SubLife stops life at 1 instead of 0, so the actor cannot die from damage.
    /// </summary>
    private bool m_deadDisabled = false;                    // 死亡の無効化
    private bool m_ghostEnabled = false;                    // ゴーストの有効化

    private bool m_inCombat = true;                         // 戦闘参加フラグ
    private bool m_lockOnEnabled = true;                    // ロックオン許可フラグ

    /// <summary>
    /// SetBurstPoint keeps this between 0 and GetMaxBurstPoint; AddBurstPoint applies only the
    /// upper cap.
    /// </summary>
    private float m_burstPoint = 0.0f;                      // バーストポイント
    private float m_burstPointAutoChargeTimer = 0.0f;       // バーストポイントチャージ用のタイマー
    private BCR_TPS_Object m_lockOnTarget = null;           // ロックオン対象

    /// <summary>
    /// One reused object that every accepted hit overwrites. Readers of GetLastDamageDetail see its
    /// fields change on the next hit.
    /// </summary>
    protected BCR_TPS_DamageDetail m_lastDamageDetail = new BCR_TPS_DamageDetail();     // 最終ダメージ詳細

    // 各種補正パラメータ
    private float m_enhanceMove = 1.0f;                     // 移動速度
    /// <summary>
    /// These multipliers and flags are rebuilt from the active slots on every UpdateEnhance,
    /// starting from 1.0 or false. A value set here lasts only until the next unpaused update.
    /// </summary>
    private float m_enhanceAttack = 1.0f;                   // 攻撃力
    private float m_enhanceFiringSpeed = 1.0f;              // 射撃レート
    private float m_enhanceDispersion = 1.0f;               // 拡散
    private float m_enhacneReload = 1.0f;                   // リロード
    private float m_enhanceRange = 1.0f;                    // 射程
    private bool m_enhancePenetration = false;              // 貫通
    private bool m_enhanceDauntless = false;                // 怯みなし
    private bool m_enhanceDamageDisable = false;            // ダメージ無効

    // 補正スロット
    private BCR_TPS_ActorEnhanceSlot[] m_enhanceSlotList = null;

    /// <summary>
    /// AttachController and DetachController both fall back to the default instance, so this is not
    /// left null by either. SetControllerEnable and OnWarning call it without a null check.
    /// </summary>
    protected BCR_TPS_ActorController m_controller = BCR_TPS_DefaultActorController.Instance;

    /// <summary>
    /// Same length and order as m_effectEntryList; stays null when no entry list is set.
    /// </summary>
    private BCR_TPS_Effect[] m_effectList = null;                                                // エフェクトリスト

    /// <summary>
    /// パラメータの取得
    /// </summary>
    /// <returns>行動体パラメータ</returns>
    protected abstract Parameter GetParameter();

    /// <summary>
    /// 固有IDの取得
    /// </summary>
    /// <returns></returns>
    public override int GetUniqueId() { return m_uniqueId; }

    /// <summary>
    /// 固有IDのセット
    /// </summary>
    public void SetUniqueId(int a_uniqueId) { m_uniqueId = a_uniqueId; }

    /// <summary>
    /// 種別の取得
    /// </summary>
    /// <returns></returns>
    public int GetKind() { return GetParameter().kind; }

    /// <summary>
    /// 名称の取得
    /// </summary>
    /// <returns></returns>
    public virtual string GetName() { return m_actorName; }

    /// <summary>
    /// 名称のセット
    /// </summary>
    /// <param name="a_name"></param>
    public void SetName(string a_name) { m_actorName = name = a_name; }

    /// <summary>
    /// 参加
    /// </summary>
    public void Entry(BCR_TPS_PathNode a_entryPoint)
    {
        // Re-enters with the current id and name. The entry point is only passed on to the virtual
        // overload, and the base version does not use it.
        Entry(GetUniqueId(), m_actorName, a_entryPoint);
    }

    /// <summary>
    /// Activates the object and resets per-entry state: enhancements, both disable counters, burst
    /// points, lock-on target and total damage. Life, endurance, pause and the dead-disable and
    /// ghost flags are left as they were. ResetEnhance needs the slot list that OnAwake creates.
    /// </summary>
    public virtual void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
    {
        gameObject.SetActive(true);
        enabled = true;
        m_uniqueId = a_uniqueId;
        // Sets both the Unity object name and the actor name, the same as SetName does.
        name = a_name;
        m_actorName = a_name;
        ResetEnhance();
        ResetDamageDisable();
        ResetDamageReactionDisable();
        m_burstPoint = 0.0f;
        m_lockOnTarget = null;
        m_totalDamage = 0;
    }

    /// <summary>
    /// 戦闘参加
    /// </summary>
    /// <param name="a_enabled">trueで戦闘参加可能</param>
    public virtual void SetCombat(bool a_enabled)
    {
        // Only stores the flag; IsInCombat reads it back.
        m_inCombat = a_enabled;
    }

    /// <summary>
    /// 戦闘参加確認
    /// </summary>
    /// <returns></returns>
    public bool IsInCombat() { return m_inCombat; }

    /// <summary>
    /// 退出
    /// </summary>
    public virtual void Exit(bool a_includeSubObjects)
    {
        // 親子関係はExit時に解除しておく。
        if (m_parent != null)
        {
            // Unlinking from the parent removes this actor's node from the parent's child list. A
            // parent walking its children must therefore not depend on that node remaining.
            m_parent.RemoveChild(this);
            m_parent = null;
        }

        // 子オブジェクトも退出
        if (m_childList != null)
        {
            // The next node is saved before each call because the child's Exit calls RemoveChild
            // on this actor and unlinks the current node. A removed LinkedListNode reports Next as
            // null, so reading it afterwards would end the loop after the first child.
            for (LinkedListNode<BCR_TPS_Actor> it = m_childList.First; it != null; )
            {
                LinkedListNode<BCR_TPS_Actor> next = it.Next;
                it.Value.Exit(a_includeSubObjects);
                it = next;
            }
            // Each child has already unlinked itself; Clear guarantees the list is empty anyway.
            m_childList.Clear();
        }
    }

    /// <summary>
    /// 親オブジェクトをセット
    /// </summary>
    /// <param name="a_newParent">親オブジェクトにする行動体</param>
    public void SetParent(BCR_TPS_Actor a_newParent)
    {
        // 現在、親オブジェクトを持っていれば削除
        if (m_parent != null)
        {
            // The old parent is left first so the link stays matched on both sides. Setting the
            // same parent again moves this actor to the end of that parent's list.
            m_parent.RemoveChild(this);
        }

        // 親になる行動体に自分自身を子として登録。
        if (a_newParent != null)
        {
            // AddChild writes into the new parent's list, which exists only after that parent's
            // OnAwake has run. Passing null simply detaches the actor.
            a_newParent.AddChild(this);
        }

        m_parent = a_newParent;
    }

    /// <summary>
    /// 親オブジェクトの取得
    /// </summary>
    /// <returns>親オブジェクト</returns>
    public BCR_TPS_Actor GetParent() { return m_parent; }

    /// <summary>
    /// 指定されたインデックスの没入情報を取得
    /// </summary>
    /// <param name="a_index">インデックス</param>
    /// <returns></returns>
    public virtual BCR_TPS_PathNode GetRideNode(int a_index)
    {
        // The base has no ride node for any index.
        return null;
    }

    /// <summary>
    /// 子オブジェクトの数を取得
    /// </summary>
    /// <returns>子オブジェクトの数</returns>
    protected int GetChildCount() { return m_childList.Count; }

    /// <summary>
    /// 子オブジェクトの追加
    /// </summary>
    /// <param name="a_actor">子オブジェクトを設定する行動体</param>
    private void AddChild(BCR_TPS_Actor a_actor)
    {
        // There is no duplicate check. The only caller is SetParent, which always leaves the old
        // parent first.
        m_childList.AddLast(a_actor);
    }

    /// <summary>
    /// 子オブジェクトの削除
    /// </summary>
    /// <param name="a_actor">削除する行動体</param>
    private void RemoveChild(BCR_TPS_Actor a_actor)
    {
        // LinkedList.Remove deletes the first matching node and returns false without effect when
        // the actor is absent. Exit, SetParent and OnDead can therefore call it even when the link
        // is already gone.
        m_childList.Remove(a_actor);
    }

    /// <summary>
    /// 移動時の自身の位置更新を親オブジェクトへ委譲しているか
    /// </summary>
    /// <returns>true で委譲している</returns>
    public bool IsTransfarMoveToParent() { return m_transfarMoveToParent && m_parent != null; }

    /// <summary>
    /// 移動時の自身の位置更新を親オブジェクトへ委譲するかを設定
    /// </summary>
    /// <returns>trueで自身の位置更新を親オブジェクトへ委譲する</returns>
    public void SetTransfarMoveToParent(bool a_enabled) { m_transfarMoveToParent = a_enabled; }

    /// <summary>
    /// ダメージの委譲先が子オブジェクトか確認
    /// </summary>
    /// <returns></returns>
    protected bool IsTransfarDamageToChild() { return m_transfarDamageToChild && (m_childList != null) && (m_childList.Count > 0); }

    /// <summary>
    /// ダメージの委譲先を子オブジェクトかセット
    /// </summary>
    /// <param name="a_enabled"></param>
    public void SetTransfarDamageToChild(bool a_enabled) { m_transfarDamageToChild = a_enabled; }

    /// <summary>
    /// 視線トランスフォームを取得
    /// </summary>
    /// <returns>視線に使用するトランスフォーム</returns>
    public virtual Transform GetEyeTransform() { return m_transform; }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnAwake()
    {
        // AddChild, RemoveChild and GetChildCount all assume this list exists, so it must be
        // created before any parenting happens.
        m_childList = new LinkedList<BCR_TPS_Actor>();
        // Effect instances are spawned once here and reused by PlayEffect and StopEffect.
        SetupEffect();
        // There are four fixed slots. AddEnhance drops a new enhancement when all four are held by
        // other owners and none has expired.
        m_enhanceSlotList = new BCR_TPS_ActorEnhanceSlot[4];
        for (int i = 0; i < m_enhanceSlotList.Length; ++i)
        {
            m_enhanceSlotList[i] = new BCR_TPS_ActorEnhanceSlot();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void OnUpdate()
    {
        // ポーズ中は行わない
        if (IsPause())
        {
            // While paused, no slot expires and no burst points accrue. Slot end times are
            // compared with BCR_TPS_Time.GetTime on the next unpaused update.
            return;
        }

        // Runs on every update, so enhancement multipliers reflect an AddEnhance call by the next
        // update.
        UpdateEnhance();
        UpdateBurstPointAutoCharge();
    }

    /// <summary>
    /// コントローラ着脱
    /// </summary>
    /// <param name="a_controller">アタッチするコントローラ</param>
    public void AttachController(BCR_TPS_ActorController a_controller)
    {
        // The previous controller receives OnDetach before the new one receives OnAttach. A null
        // argument installs the default instance and still calls OnAttach on it.
        DetachController();
        m_controller = a_controller != null ? a_controller : BCR_TPS_DefaultActorController.Instance;
        m_controller.OnAttach(this);
    }

    /// <summary>
    /// コントローラ着脱
    /// </summary>
    public void DetachController()
    {
        if (m_controller != null)
        {
            m_controller.OnDetach(this);
        }
        // The default instance takes over here without an OnAttach call, unlike in
        // AttachController.
        m_controller = BCR_TPS_DefaultActorController.Instance;
    }

    /// <summary>
    /// 現在のコントローラの取得
    /// </summary>
    /// <returns>現在のコントローラ</returns>
    public BCR_TPS_ActorController GetController() { return m_controller; }

    /// <summary>
    /// コントローラの有効化
    /// </summary>
    /// <param name="a_enabled">有効化フラグ</param>
    public void SetControllerEnable(bool a_enabled)
    {
        m_controller.SetEnable(a_enabled);
    }

    /// <summary>
    /// カメラの着脱
    /// </summary>
    /// <param name="a_cameraHandler">アタッチするカメラ</param>
    public virtual void AttachCamera(BCR_TPS_PathPlayer.CameraHandler a_cameraHandler)
    {
    }

    /// <summary>
    /// カメラの着脱
    /// </summary>
    public virtual BCR_TPS_PathPlayer.CameraHandler DetachCamera()
    {
        return null;
    }

    /// <summary>
    /// ポーズ
    /// </summary>
    /// <param name="a_paused">ポーズの状態</param>
    public void Pause(bool a_paused)
    {
        // The flag is set before the hook runs, so overrides of OnPause already see IsPause
        // matching the new state.
        m_paused = a_paused;
        OnPause(a_paused);
    }

    /// <summary>
    /// ポーズ中か確認
    /// </summary>
    /// <returns></returns>
    public bool IsPause()
    {
        return m_paused;
    }

    protected virtual void OnPause(bool a_paused)
    {
    }

    /// <summary>
    /// エフェクトのセットアップ
    /// </summary>
    private void SetupEffect()
    {
        // Without an entry list, m_effectList stays null and every effect lookup returns null.
        if (m_effectEntryList == null)
        {
            return;
        }

        // エフェクトを生成
        m_effectList = new BCR_TPS_Effect[m_effectEntryList.Length];
        for (int i = 0; i < m_effectEntryList.Length; ++i)
        {
            EffectEntry data = m_effectEntryList[i];
            // Each entry's prefab must be non-null and hold a BCR_TPS_Effect. The instance is then
            // parented to the attach node and reset to that node's local origin.
            BCR_TPS_Effect effect = (Object.Instantiate(data.effectPrefab) as GameObject).GetComponent<BCR_TPS_Effect>();
            Transform effectTransform = effect.GetComponent<Transform>();
            effectTransform.parent = data.attachNode;
            effectTransform.localPosition = Vector3.zero;
            effectTransform.localRotation = Quaternion.identity;
            effectTransform.localScale = Vector3.one;
            m_effectList[i] = effect;
        }
    }

    /// <summary>
    /// エフェクトを取得
    /// </summary>
    /// <param name="a_index">エフェクトのインデックス</param>
    /// <returns>エフェクト</returns>
    public BCR_TPS_Effect GetEffect(int a_index)
    {
        // Indices at or beyond the array length give null instead of throwing, so PlayEffect and
        // StopEffect skip them silently.
        if ((m_effectList != null) && (a_index < m_effectList.Length))
        {
            return m_effectList[a_index];
        }

        return null;
    }

    /// <summary>
    /// エフェクトの再生
    /// </summary>
    /// <param name="a_index">エフェクトのインデックス</param>
    public void PlayEffect(int a_index)
    {
        BCR_TPS_Effect effect = GetEffect(a_index);
        if (effect != null)
        {
            effect.Play();
        }
    }

    /// <summary>
    /// エフェクトの停止
    /// </summary>
    /// <param name="a_index">エフェクトのインデックス</param>
    public void StopEffect(int a_index)
    {
        BCR_TPS_Effect effect = GetEffect(a_index);
        if (effect != null)
        {
            effect.Stop();
        }
    }

    /// <summary>
    /// 体力残量の取得
    /// </summary>
    /// <returns>体力</returns>
    public override int GetLife() { return m_life; }

    /// <summary>
    /// 体力最大値の取得
    /// </summary>
    /// <returns>体力</returns>
    public override int GetMaxLife() { return GetParameter().life; }

    /// <summary>
    /// 体力をセット
    /// </summary>
    /// <param name="a_life"></param>
    protected void SetLife(int a_life)
    {
        // No clamping is applied; the caller chooses the range.
        m_life = a_life;
    }

    /// <summary>
    /// 体力を減らす
    /// </summary>
    /// <param name="a_damage">ダメージ量</param>
    protected void SubLife(int a_damage)
    {
        // Example: life 10 and damage 15 give -5, which is raised to 0, or to 1 while
        // SetDeadDisable(true) is in effect. m_totalDamage still grows by the full 15.
        m_life -= a_damage;
        m_totalDamage += a_damage;
        if (m_life <= 0)
        {
            // Holding life at 1 keeps IsDead false. It also keeps IsDamageDisable false, because
            // that method tests for life exactly 0, so the actor keeps receiving hits.
            m_life = IsDeadDisable() ? 1 : 0;
        }
    }

    /// <summary>
    /// 即時死亡か確認
    /// </summary>
    /// <returns></returns>
    public bool IsInstantDeath() { return GetParameter().instantDeath; }

    /// <summary>
    /// ダメージの送信
    /// </summary>
    /// <param name="a_attacker"></param>
    /// <param name="a_lifeDamage"></param>
    /// <param name="a_enduranceDamage"></param>
    protected void SendDamage(BCR_TPS_Object a_attacker, int a_lifeDamage, int a_enduranceDamage)
    {
        // Nothing is sent when both amounts are zero.
        if ((a_lifeDamage == 0) && (a_enduranceDamage == 0))
        {
            return;
        }

        // Actors with the Enemy attribute report both life and endurance damage. All other actors
        // report only life damage as user damage, and their endurance damage is not sent.
        if (ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
        {
            // During a charge, endurance damage is diverted. When the actor has no weak points it
            // is sent as a down-damage message tagged with the charge network id, and in every
            // charging case it is zeroed before the regular enemy damage message.
            if (IsCharging())
            {
                // 送信相手の個数が1は成立ダメージのみ。
                if (GetWeakPointCount() <= 0)
                {
                    if (a_attacker != null)
                    {
                        // The attacker's unique id is included when an attacker object exists;
                        // otherwise the overload without it is used.
                        BCR_TPS_NetworkManager.Instance.SendGame_EnemyDownDamage(a_attacker.GetUniqueId(), GetUniqueId(), GetChargeEnduranceNetworkId(), a_enduranceDamage);
                    }
                    else
                    {
                        BCR_TPS_NetworkManager.Instance.SendGame_EnemyDownDamage(GetUniqueId(), GetChargeEnduranceNetworkId(), a_enduranceDamage);
                    }
                }
                // チャージ中は耐久値ダメージを送信しない
                a_enduranceDamage = 0;
            }

            // This message is still sent while charging, carrying the life damage and an endurance
            // damage already set to zero.
            if (a_attacker != null)
            {
                BCR_TPS_NetworkManager.Instance.SendGame_EnemyDamage(a_attacker.GetUniqueId(), GetUniqueId(), a_lifeDamage, a_enduranceDamage);
            }
            else
            {
                BCR_TPS_NetworkManager.Instance.SendGame_EnemyDamage(GetUniqueId(), a_lifeDamage, a_enduranceDamage);
            }
        }
        else
        {
            BCR_TPS_NetworkManager.Instance.SendGame_UserDamage(GetUniqueId(), a_lifeDamage);
        }
    }

    /// <summary>
    /// 行動体として有効な状態か確認
    /// 死亡は無効状態
    /// </summary>
    /// <returns>有効か</returns>
    public override bool IsActive()
    {
        // Only life decides activity here, so an actor held at life 1 by dead-disable stays
        // active.
        return !IsDead();
    }

    /// <summary>
    /// 死亡確認
    /// </summary>
    /// <returns>true .. 死亡</returns>
    public override bool IsDead()
    {
        // Also true for the initial life of 0 before any SetLife call.
        return (m_life <= 0);
    }

    /// <summary>
    /// ロックオン禁止設定
    /// </summary>
    /// <param name="a_enabled"></param>
    public void SetLockEnable(bool a_enabled)
    {
        m_lockOnEnabled = a_enabled;
    }

    /// <summary>
    /// ロックオン可能か確認
    /// </summary>
    /// <returns></returns>
    public override bool CanLockOn()
    {
        // Requires the actor to be alive and lock-on to be allowed through SetLockEnable.
        return (IsActive() && !IsDead() && m_lockOnEnabled == true);
    }

    /// <summary>
    /// 存在するエリアの取得
    /// </summary>
    /// <returns>エリア番号</returns>
    public override int GetArea()
    {
        BCR_TPS_PathPlayer player = GetPathPlayer();
        // Returns 0 when GetPathPlayer gives null, which is what the base GetPathPlayer returns.
        return player != null ? player.GetArea() : 0;
    }

    /// <summary>
    /// ダメージ属性の適用
    /// </summary>
    /// <param name="a_damage">ダメージ量</param>
    /// <param name="a_damageAttributeList">ダメージ属性リスト</param>
    /// <returns>ダメージ量</returns>
    private int ApplyDamageAttribute(int a_damage, int[] a_damageAttributeList)
    {
        // Zero or negative damage, and hits that carry no attribute list, pass through unchanged.
        if ((a_damage > 0) && (a_damageAttributeList != null))
        {
            float scale = 1.0f;     // 倍率

            // 耐性属性適用
            float resistScale;      // 倍率
            int resistOffset;       // オフセット
            CalcAttributeValue(a_damageAttributeList, GetResistCorrectionList(), out resistScale, out resistOffset);
            // Resist and weak contributions add together. Example: damage 100 with attribute 2, a
            // resist row (2, 0.3, 5) and a weak row (2, 0.5, 0) give scale 1 - 0.3 + 0.5 = 1.2 and
            // offset -5, so the result is floor(120) - 5 = 115.
            scale -= resistScale;
            int offset = -resistOffset;

            // 弱点属性適用
            float weakScale;        // 倍率
            int weakOffset;         // オフセット
            CalcAttributeValue(a_damageAttributeList, GetWeakCorrectionList(), out weakScale, out weakOffset);
            scale += weakScale;
            offset += weakOffset;

            // Resist totals above 1 would make the multiplier negative, so it is clamped to 0 and
            // only the offset remains. The result is then raised to at least 1: scale -0.5 becomes
            // 0, and with offset -5 the damage is max(-5, 1) = 1.
            scale = Mathf.Max(scale, 0.0f);         // 0倍以下にはしない
            a_damage = Mathf.Max(Mathf.FloorToInt(a_damage * scale) + offset, 1);   // ダメージ最低1
        }

        return a_damage;
    }

    /// <summary>
    /// ダメージ係数の計算
    /// </summary>
    /// <param name="a_damageAttributeList">属性リスト</param>
    /// <param name="a_damageCorrectionList">補正リスト</param>
    /// <param name="a_scale">倍率</param>
    private void CalcAttributeValue(int[] a_damageAttributeList, DamageCorrection[] a_damageCorrectionList, out float a_scale, out int a_offset)
    {
        // Both outputs start at zero, so a null table means no correction at all.
        a_scale = 0.0f;
        a_offset = 0;

        if (a_damageCorrectionList == null)
        {
            return;
        }

        // Every matching pair of table row and hit attribute is counted, so a repeated attribute
        // in the hit or a repeated row in the table adds its scale and offset again.
        // a_damageAttributeList must be non-null; ApplyDamageAttribute checks this before calling.
        for (int i = 0; i < a_damageCorrectionList.Length; ++i)
        {
            for (int j = 0; j < a_damageAttributeList.Length; ++j)
            {
                if (a_damageCorrectionList[i].attribute == a_damageAttributeList[j])
                {
                    a_scale += a_damageCorrectionList[i].scale;
                    a_offset += a_damageCorrectionList[i].offset;
                }
            }
        }
    }


    /// <summary>
    /// 弱点属性リストの取得
    /// </summary>
    /// <returns>弱点属性リスト</returns>
    private DamageCorrection[] GetWeakCorrectionList() { return GetParameter().weakCorrectionList; }

    /// <summary>
    /// 耐性属性リストの取得
    /// </summary>
    /// <returns></returns>
    private DamageCorrection[] GetResistCorrectionList() { return GetParameter().resistCorrectionList; }

    /// <summary>
    /// ダメージ処理の無効カウンタのリセット
    /// </summary>
    public void ResetDamageDisable()
    {
        m_damageDisableCount = 0;
    }

    /// <summary>
    /// ダメージ処理の無効設定
    /// </summary>
    /// <returns>無効カウンタ</returns>
    public void SetDamageDisable(bool a_disabled)
    {
        if (a_disabled)
        {
            m_damageDisableCount++;
        }
        else
        {
            // Each true adds one level, and each false removes one but never goes below zero, so
            // an extra false issued early is not banked for later. Example: true, true, false
            // leaves the count at 1, and damage stays disabled.
            m_damageDisableCount = Mathf.Max(m_damageDisableCount - 1, 0);
        }
    }

    /// <summary>
    /// ダメージ付けを受けるか確認
    /// </summary>
    /// <returns></returns>
    public override bool IsDamageDisable()
    {
        // Damage is blocked by any of three things: the counter, an active DamageDisable
        // enhancement, or life exactly 0. Life held at 1 by dead-disable does not block it.
        return (m_damageDisableCount > 0 || m_enhanceDamageDisable || GetLife() == 0);
    }

    /// <summary>
    /// ダメージリアクション処理の無効カウンタのリセット
    /// </summary>
    public void ResetDamageReactionDisable()
    {
        m_damageReactionDisableCount = 0;
    }

    /// <summary>
    /// ダメージリアクション処理の無効設定
    /// </summary>
    /// <returns>無効カウンタ</returns>
    public void SetDamageReactionDisable(bool a_disabled)
    {
        if (a_disabled)
        {
            m_damageReactionDisableCount++;
        }
        else
        {
            m_damageReactionDisableCount = Mathf.Max(m_damageReactionDisableCount - 1, 0);
        }
    }

    /// <summary>
    /// ダメージリアクション処理を無効か確認
    /// </summary>
    /// <returns>ダメージリアクション処理無効判定</returns>
    public bool IsDamageReactionDisable()
    {
        // 無効化カウンタ確認
        if (m_damageReactionDisableCount > 0)
        {
            return true;
        }

        // 行動体設定確認
        if (GetParameter().dauntless)
        {
            return true;
        }

        // エンハンス確認
        if (IsEnhanceDauntless())
        {
            return true;
        }

        // Reactions are allowed only when the counter is zero, the parameter is not dauntless and
        // no Dauntless enhancement is active; any one of these suppresses them.
        return false;
    }

    /// <summary>
    /// 最終ダメージ解析値の取得
    /// </summary>
    /// <returns>最終ダメージ解析値</returns>
    public BCR_TPS_DamageDetail GetLastDamageDetail()
    {
        return m_lastDamageDetail;
    }

    /// <summary>
    /// ダメージの効果判定
    /// </summary>
    /// <param name="a_before">ダメージ補正前</param>
    /// <param name="a_after">ダメージ補正後</param>
    /// <returns>ダメージの効果</returns>
    public BCR_TPS_DamageEffect JudgeDamageEffect(int a_before, int a_after)
    {
        // Compares raw and adjusted damage. 100 raised to 115 is Weak, 100 lowered to 60 is
        // Resist, and equal values are Normal, including weak and resist rows that cancel each
        // other out.
        if (a_before < a_after)
        {
            return BCR_TPS_DamageEffect.Weak;
        }
        else if (a_before > a_after)
        {
            return BCR_TPS_DamageEffect.Resist;
        }
        return BCR_TPS_DamageEffect.Normal;
    }

    /// <summary>
    /// 銃撃ダメージ時の反応
    /// </summary>
    /// <param name="a_damage">ダメージ詳細</param>
    /// <returns>貫通の有効無効</returns>
    public virtual bool OnDamageGunshot(BCR_TPS_DamageDetail a_damage)
    {
        // The base keeps the incoming penetration result; overrides decide whether the shot
        // continues through the actor.
        return a_damage.penetrated;
    }

    /// <summary>
    /// 銃撃ダメージを受けた際の処理
    /// </summary>
    /// <param name="a_attacker">行動体</param>
    /// <param name="a_damage">ダメージ量</param>
    /// <returns>貫通の有効無効</returns>
    public override bool DamageGunshot(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_hitPosition, Vector3 a_hitNormal, Vector3 a_shootPosition, Collider a_collider, bool a_penetrated)
    {
        // With transfer active, each child receives the full, unadjusted damage, this actor
        // records nothing, and the caller's penetration flag is returned unchanged.
        if (IsTransfarDamageToChild())
        {
            for (LinkedListNode<BCR_TPS_Actor> it = m_childList.First; it != null; it = it.Next)
            {
                it.Value.DamageGunshot(a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_hitPosition, a_hitNormal, a_shootPosition, a_collider, a_penetrated);
            }
            return a_penetrated;
        }

        // ダメージ付けの無効化カウンタ
        if (IsDamageDisable())
        {
            // A disabled actor leaves m_lastDamageDetail untouched and passes the penetration flag
            // through.
            return a_penetrated;
        }

        m_lastDamageDetail.type = BCR_TPS_DamageType.Gunshot;
        m_lastDamageDetail.factor = a_factor;
        m_lastDamageDetail.attacker = a_attacker;
        // life holds the attribute-adjusted amount, and the raw a_damage is used only for the
        // effect judgement below. Nothing in this method calls SubLife.
        m_lastDamageDetail.life = ApplyDamageAttribute(a_damage, a_damageAttributeList);
        m_lastDamageDetail.impact = a_impact;
        m_lastDamageDetail.source = a_shootPosition;
        m_lastDamageDetail.hitPosition = a_hitPosition;
        m_lastDamageDetail.hitNormal = a_hitNormal;
        Vector3 diff = (a_hitPosition - a_shootPosition);
        m_lastDamageDetail.distance = diff.magnitude;
        // Guards against dividing by zero when the shot origin and hit point coincide; the
        // direction is then zero. Example: a shot from (0,0,0) hitting (0,0,10) gives distance 10
        // and direction (0,0,1).
        m_lastDamageDetail.direction = m_lastDamageDetail.distance > 0.0f ? diff / m_lastDamageDetail.distance : Vector3.zero;
        m_lastDamageDetail.collider = a_collider;
        m_lastDamageDetail.force = Vector3.zero;
        m_lastDamageDetail.penetrated = a_penetrated;
        m_lastDamageDetail.effect = JudgeDamageEffect(a_damage, m_lastDamageDetail.life);

        // The hook's answer becomes the result, so an override can stop a penetrating shot at this
        // actor.
        return OnDamageGunshot(m_lastDamageDetail);
    }

    /// <summary>
    /// 爆発ダメージ時の反応
    /// </summary>
    /// <param name="a_damage">ダメージ詳細</param>
    public virtual void OnDamageExplosion(BCR_TPS_DamageDetail a_damage)
    {
    }

    /// <summary>
    /// 爆発ダメージを受けた際の処理
    /// </summary>
    /// <param name="a_attacker">行動体</param>
    /// <param name="a_damage">ダメージ量</param>
    /// <param name="a_position">爆発位置</param>
    /// <param name="a_radius">爆発範囲</param>
    public override bool DamageExplosion(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_position, float a_radius, Collider a_collider)
    {
        // Unlike the gunshot path, the result here is true when any child accepted the blast.
        if (IsTransfarDamageToChild())
        {
            bool ret = false;
            for (LinkedListNode<BCR_TPS_Actor> it = m_childList.First; it != null; it = it.Next)
            {
                ret |= it.Value.DamageExplosion(a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_position, a_radius, a_collider);
            }
            return ret;
        }

        // The base check runs first, and when it reports false nothing is recorded.
        if (!base.DamageExplosion(a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_position, a_radius, a_collider))
        {
            return false;
        }

        // ダメージ付けの無効化カウンタ
        if (IsDamageDisable())
        {
            return false;
        }

        m_lastDamageDetail.type = BCR_TPS_DamageType.Explosion;
        m_lastDamageDetail.factor = a_factor;
        m_lastDamageDetail.attacker = a_attacker;
        m_lastDamageDetail.life = ApplyDamageAttribute(a_damage, a_damageAttributeList);
        m_lastDamageDetail.impact = a_impact;
        m_lastDamageDetail.source = a_position;
        // The hit point is the actor's lock-on position rather than a collider point. hitNormal
        // and direction both point from the blast center toward it, and Vector3.Normalize yields
        // the zero vector when the two positions coincide.
        m_lastDamageDetail.hitPosition = GetLockOnPosition();
        m_lastDamageDetail.hitNormal = Vector3.Normalize(m_lastDamageDetail.hitPosition - m_lastDamageDetail.source);
        m_lastDamageDetail.direction = m_lastDamageDetail.hitNormal;
        // distance stores the blast radius, not the measured distance from the center to the
        // actor.
        m_lastDamageDetail.distance = a_radius;
        m_lastDamageDetail.collider = null;
        // Force is the unit direction scaled by 200, so its magnitude is 200 whenever the
        // direction is non-zero.
        m_lastDamageDetail.force = m_lastDamageDetail.direction * 200.0f;
        m_lastDamageDetail.penetrated = false;
        m_lastDamageDetail.effect = JudgeDamageEffect(a_damage, m_lastDamageDetail.life);

        OnDamageExplosion(m_lastDamageDetail);

        // True means this actor accepted the blast and recorded it.
        return true;
    }

    /// <summary>
    /// 衝突ダメージ時の反応
    /// </summary>
    /// <param name="a_damage">ダメージ詳細</param>
    public virtual void OnDamageCollision(BCR_TPS_DamageDetail a_damage)
    {
    }

    /// <summary>
    /// 衝突ダメージを受けた際の処理
    /// </summary>
    /// <param name="a_attacker">行動体</param>
    /// <param name="a_collision">衝突情報</param>
    public override void DamageCollision(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_impact, Collision a_collision)
    {
        // Each child receives the same collision, and this actor records nothing.
        if (IsTransfarDamageToChild())
        {
            for (LinkedListNode<BCR_TPS_Actor> it = m_childList.First; it != null; it = it.Next)
            {
                it.Value.DamageCollision(a_factor, a_attacker, a_impact, a_collision);
            }
            return;
        }

        // ダメージ付けの無効化カウンタ
        if (IsDamageDisable())
        {
            return;
        }

        m_lastDamageDetail.type = BCR_TPS_DamageType.Collision;
        m_lastDamageDetail.factor = a_factor;
        m_lastDamageDetail.attacker = a_attacker;
        // Collision hits use a fixed life amount of 1 and skip the attribute tables, which is why
        // the effect below is always Normal.
        m_lastDamageDetail.life = 1;
        m_lastDamageDetail.impact = a_impact;
        // Reads contacts[0], so the collision must carry at least one contact point. The source is
        // the other collider's position.
        m_lastDamageDetail.source = a_collision.contacts[0].otherCollider.transform.position;
        m_lastDamageDetail.hitPosition = a_collision.contacts[0].point;
        m_lastDamageDetail.hitNormal = a_collision.contacts[0].normal;
        m_lastDamageDetail.distance = (GetPosition() - m_lastDamageDetail.source).magnitude;
        // direction is the normalized relative velocity, while force keeps the full velocity
        // magnitude.
        m_lastDamageDetail.direction = a_collision.relativeVelocity.normalized;
        m_lastDamageDetail.collider = null;
        m_lastDamageDetail.force = a_collision.relativeVelocity;
        m_lastDamageDetail.penetrated = false;
        m_lastDamageDetail.effect = BCR_TPS_DamageEffect.Normal;

        OnDamageCollision(m_lastDamageDetail);
    }

    /// <summary>
    /// 警告通知
    /// </summary>
    /// <param name="a_position">警告位置</param>
    /// <param name="a_radius">警告範囲半径</param>
    /// <param name="a_duration">警告継続時間(ミリ秒)</param>
    public void OnWarning(Vector3 a_position, float a_radius, float a_duration)
    {
        // Forwarded to the current controller, which AttachController and DetachController never
        // leave null.
        m_controller.OnWarning(a_position, a_radius, a_duration);
    }

    /// <summary>
    /// 死亡時に呼ばれるメソッド
    /// </summary>
    protected virtual void OnDead()
    {
        // Unlinks this actor from its parent, then notifies every child, passing the attacker from
        // the latest recorded hit.
        if (m_parent != null)
        {
            m_parent.RemoveChild(this);
            m_parent = null;
        }

        if (m_childList != null)
        {
            // In this class OnParentDead only clears the child's parent field and does not touch
            // this list, so a plain forward walk is enough before Clear.
            for (LinkedListNode<BCR_TPS_Actor> it = m_childList.First; it != null; it = it.Next)
            {
                it.Value.OnParentDead(m_lastDamageDetail.attacker);
            }
            m_childList.Clear();
        }
    }

    /// <summary>
    /// 親の死亡通知
    /// </summary>
    /// <param name="a_attacker">親らを倒した相手</param>
    protected virtual void OnParentDead(BCR_TPS_Object a_attacker)
    {
        // Only the child's side of the link is dropped; the dying parent clears its own list right
        // after.
        m_parent = null;
    }

    /// <summary>
    /// 弱点処置（耐久値が0になった）の処理
    /// </summary>
    public virtual void OnWeakPointBreak(BCR_TPS_ActorWeakPoint a_weakPoint, Vector3 a_hitPosition, Vector3 a_hitDirection)
    {
    }

    /// <summary>
    /// 現在の耐久値をリセット
    /// </summary>
    protected void ResetEndurance(){ SetEndurance(GetMaxEndurance()); }

    /// <summary>
    /// 現在の耐久値の取得
    /// </summary>
    /// <returns></returns>
    public int GetEndurance() { return m_endurance; }

    /// <summary>
    /// 最大耐久値の取得
    /// </summary>
    /// <returns></returns>
    public int GetMaxEndurance() { return GetParameter().endurance; }

    /// <summary>
    /// 現在の耐久値のセット
    /// </summary>
    /// <returns></returns>
    protected void SetEndurance(int a_endurance) { m_endurance = a_endurance; }

    /// <summary>
    /// 耐久値を減らす
    /// </summary>
    /// <param name="a_damage">減らす耐久値</param>
    protected void SubEndurance(int a_damage) { m_endurance = Mathf.Max(m_endurance - a_damage, 0); }

    /// <summary>
    /// チャージ耐久値をリセット
    /// </summary>
    /// <returns>ダウン通知用のネットワークID</returns>
    protected void ResetChargeEndurance(int a_networkId) { m_chargeEnduranceNetworkId = a_networkId;  SetChargeEndurance(GetParameter().chargeEndurance); }

    /// <summary>
    /// チャージ耐久値の取得
    /// </summary>
    /// <returns></returns>
    protected int GetChargeEndurance() { return m_chargeEndurance; }

    /// <summary>
    /// チャージ耐久体力の現在率を取得
    /// </summary>
    /// <returns></returns>
    public float GetChargeEnduranceRate() { return (float)m_chargeEndurance / (float)GetParameter().chargeEndurance; }

    /// <summary>
    /// チャージ耐久値のセット
    /// </summary>
    /// <returns></returns>
    protected void SetChargeEndurance(int a_endurance) { m_chargeEndurance = a_endurance; }

    /// <summary>
    /// チャージ耐久値を減らす
    /// </summary>
    /// <param name="a_damage">減らす耐久値</param>
    protected void SubChargeEndurance(int a_damage) { m_chargeEndurance = Mathf.Max(m_chargeEndurance - a_damage, 0); }

    /// <summary>
    /// チャージ耐久値のネットワーク通知用ID取得
    /// </summary>
    /// <returns></returns>
    protected int GetChargeEnduranceNetworkId() { return m_chargeEnduranceNetworkId; }

    /// <summary>
    /// 死亡の無効化フラグの切り替え
    /// </summary>
    /// <param name="a_disabled"></param>
    public void SetDeadDisable(bool a_disabled) { m_deadDisabled = a_disabled; }

    /// <summary>
    /// 死亡の無効化フラグの確認
    /// </summary>
    /// <returns></returns>
    public bool IsDeadDisable() { return m_deadDisabled; }

    /// <summary>
    /// ゴーストの有効化フラグの切り替え
    /// </summary>
    /// <param name="a_enabled"></param>
    public void SetGhostEnable(bool a_enabled) { m_ghostEnabled = a_enabled; }

    /// <summary>
    /// ゴーストの有効化フラグの確認
    /// </summary>
    /// <returns></returns>
    public bool IsGhostEnable() { return m_ghostEnabled; }

    /// <summary>
    /// バーストの取得
    /// </summary>
    /// <returns>バースト</returns>
    public Parameter.Burst GetBurst() { return GetParameter().burst; }

    /// <summary>
    /// バーストポイントを指定位置へ
    /// </summary>
    /// <param name="a_point">バーストポイント</param>
    public void SetBurstPoint(float a_point)
    {
        // Clamped to the range [0, max]. With max 100, SetBurstPoint(130) stores 100 and
        // SetBurstPoint(-5) stores 0.
        int maxBurstPoint = GetMaxBurstPoint();
        m_burstPoint = Mathf.Clamp(a_point, 0.0f, maxBurstPoint);
    }

    /// <summary>
    /// バーストポイントを増やす
    /// </summary>
    /// <param name="a_point">バーストポイント</param>
    public void AddBurstPoint(float a_point)
    {
        int maxBurstPoint = GetMaxBurstPoint();
        // Only the upper bound is applied: 90 + 20 with max 100 gives 100.
        m_burstPoint = Mathf.Min(m_burstPoint + a_point, maxBurstPoint);
    }

    /// <summary>
    /// バーストポイントを取得
    /// </summary>
    /// <returns>バーストポイント</returns>
    public float GetBurstPoint() { return m_burstPoint; }

    /// <summary>
    /// バーストポイント率を取得
    /// </summary>
    /// <returns>バーストポイント率(0.0～1.0)</returns>
    public float GetBurstPointRate()
    {
        int maxBurstPoint = GetMaxBurstPoint();
        // Example: 30 of 60 gives 0.5. A maximum of 0 returns 0 instead of dividing.
        return maxBurstPoint > 0 ? Mathf.Clamp01(m_burstPoint / maxBurstPoint) : 0.0f;
    }

    /// <summary>
    /// バーストポイントの最大値を取得
    /// </summary>
    /// <returns>バーストポイント</returns>
    public int GetMaxBurstPoint() { return GetParameter().burstPoint; }

    /// <summary>
    /// バーストポイントの自動チャージ
    /// </summary>
    private void UpdateBurstPointAutoCharge()
    {
        float burstPointAutoCharge = GetParameter().burstPointAutoCharge;
        // Dead actors do not charge, and their timer keeps its value until they are alive again.
        if (burstPointAutoCharge > 0.0f && !IsDead())
        {
            m_burstPointAutoChargeTimer += BCR_TPS_Time.GetDeltaTime();
            if (m_burstPointAutoChargeTimer >= BurstPointAutoChargeInterval)
            {
                // The whole accumulated time is paid out, not a single interval. With rate 2 and
                // 1.02 s accumulated, 2.04 points are added; the excess is included now, so the
                // timer restarts from 0 with nothing carried over.
                float charge = burstPointAutoCharge * m_burstPointAutoChargeTimer;
                m_burstPointAutoChargeTimer = 0.0f;
                AddBurstPoint(charge);
            }
        }
    }

    /// <summary>
    /// 照準位置の取得
    /// </summary>
    /// <returns>照準位置</returns>
    public virtual Vector3 GetAimPosition()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 照準位置を変更
    /// </summary>
    /// <param name="a_position">照準位置</param>
    public virtual void ChangeAimPosition(Vector3 a_position)
    {
    }

    /// <summary>
    /// 照準位置を有効化
    /// </summary>
    public virtual void EnableAimPosition()
    {
    }

    /// <summary>
    /// 照準位置の設定
    /// </summary>
    /// <param name="a_position">照準位置</param>
    public virtual void SetAimPosition(Vector3 a_position)
    {
    }

    /// <summary>
    /// ロックオン対象の設定
    /// </summary>
    /// <param name="a_target">ロックオン対象</param>
    public void SetLockOnTarget(BCR_TPS_Object a_target)
    {
        m_lockOnTarget = a_target;
    }

    /// <summary>
    /// ロックオン対象の取得
    /// </summary>
    /// <returns>ロックオン対象</returns>
    public BCR_TPS_Object GetLockOnTarget()
    {
        return m_lockOnTarget;
    }

    /// <summary>
    /// 装備武器の取得
    /// </summary>
    /// <returns>装備武器</returns>
    public virtual BCR_TPS_Weapon GetEquipWeapon()
    {
        return null;
    }

    /// <summary>
    /// 装備武器のインデックスを取得
    /// </summary>
    /// <returns>装備武器のインデックス</returns>
    public virtual int GetEquipWeaponIndex()
    {
        return 0;
    }

    /// <summary>
    /// 武器の装備数を取得
    /// </summary>
    /// <returns>武器装備数</returns>
    public virtual int GetWeaponNum()
    {
        return 0;
    }

    /// <summary>
    /// 武器の取得
    /// </summary>
    /// <param name="a_weaponIndex">武器インデックス</param>
    /// <returns>武器</returns>
    public virtual BCR_TPS_Weapon GetWeapon(int a_weaponIndex)
    {
        return null;
    }

    /// <summary>
    /// アクセサリの装備数を取得
    /// </summary>
    /// <returns>アクセサリ装備数</returns>
    public virtual int GetAccessoryNum()
    {
        return 0;
    }

    /// <summary>
    /// 投擲アクセサリの残数を取得
    /// </summary>
    /// <returns>残数</returns>
    public virtual int GetRemainAccessoryCount()
    {
        return 0;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 姿勢
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 物陰落ち着き要求
    /// </summary>
    public virtual void Cover()
    {
    }

    /// <summary>
    /// 落ち着き解除要求
    /// </summary>
    public virtual void Stand()
    {
    }

    /// <summary>
    /// 落ち着き要求成功確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsStaying()
    {
        // The base reports a stay request as already satisfied.
        return true;
    }

    /// <summary>
    /// 物陰落ち着き状態か
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCovering()
    {
        return false;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 攻撃
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 構え
    /// </summary>
    public virtual void Aim()
    {
    }

    /// <summary>
    /// 射撃
    /// </summary>
    public virtual void Attack()
    {
    }

    /// <summary>
    /// 射撃キャンセル
    /// </summary>
    public virtual void CnacelAttack()
    {
    }

    /// <summary>
    /// 射撃可能か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool CanAttack()
    {
        return false;
    }

    /// <summary>
    /// 攻撃ヒット時の処理
    /// </summary>
    /// <param name="a_hitObject">攻撃相手</param>
    /// <param name="a_traceId">当たり判定ID</param>
    public virtual void OnAttackHit(BCR_TPS_Object a_hitObject, int a_traceId)
    {
    }

    /// <summary>
    /// 射撃
    /// </summary>
    /// <returns>有効な攻撃中か確認</returns>
    public virtual bool IsAttacking()
    {
        return false;
    }

    /// <summary>
    /// 攻撃開始前の使用開始準備状態にあるか
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAttackReady()
    {
        return false;
    }

    /// <summary>
    /// 攻撃後の攻撃終了処理状態にあるか
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAttackAfter()
    {
        return false;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // リロード
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// リロード
    /// </summary>
    public virtual void Reload()
    {
    }

    /// <summary>
    /// リロード中の確認
    /// </summary>
    /// <returns>true .. 中</returns>
    public virtual bool IsReloading()
    {
        return false;
    }

    /// <summary>
    /// リロード可能か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool CanReload()
    {
        return false;
    }

    /// <summary>
    /// リロード必須状態か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool MustReload()
    {
        return false;
    }

    /// <summary>
    /// リロードの進捗度を取得
    /// </summary>
    /// <returns>リロードの進捗度</returns>
    public virtual float GetReloadProgress()
    {
        // The base reports reload as complete.
        return 1.0f;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 武器チェンジ
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 武器チェンジ
    /// </summary>
    /// <param name="a_weaponIndex">チェンジする武器のインデックス</param>
    public virtual void ChangeWeapon(int a_weaponIndex)
    {
    }

    /// <summary>
    /// 武器チェンジ可能か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool CanWeaponChange()
    {
        return false;
    }

    /// <summary>
    /// 武器チェンジ中か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsWeaponChanging()
    {
        return false;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 移動
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 現在のパスノードをセット
    /// </summary>
    /// <param name="a_node">パスノード</param>
    public virtual void SetCurrentPathNode(BCR_TPS_PathNode a_node)
    {
    }

    /// <summary>
    /// 現在のパスノードを取得
    /// </summary>
    /// <returns>パスノード</returns>
    public virtual BCR_TPS_PathNode GetCurrentPathNode()
    {
        return null;
    }

    /// <summary>
    /// パスが存在するか確認
    /// </summary>
    /// <param name="a_direction">確認したい方向</param>
    /// <returns>true .. 存在する</returns>
    public virtual bool ExistsPath(BCR_TPS_Direction a_direction)
    {
        return false;
    }

    /// <summary>
    /// 移動
    /// </summary>
    /// <param name="a_direction">移動方向</param>
    public virtual void Move(BCR_TPS_Direction a_direction)
    {
    }

    /// <summary>
    /// 移動可能か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool CanMove()
    {
        return false;
    }

    /// <summary>
    /// 移動中か確認
    /// </summary>
    /// <returns>true .. 移動中</returns>
    public virtual bool IsMoving()
    {
        return false;
    }

    /// <summary>
    /// 指定の方向に移動中か確認
    /// </summary>
    /// <param name="a_direction">移動方向</param>
    /// <returns>true .. 移動中</returns>
    public virtual bool IsMoving(BCR_TPS_Direction a_direction)
    {
        return false;
    }

    /// <summary>
    /// はしご移動中か確認
    /// </summary>
    /// <returns>true .. はしご移動中</returns>
    public virtual bool IsLadderMoving()
    {
        return false;
    }

    /// <summary>
    /// 移動停止中か確認
    /// </summary>
    /// <returns>true .. 移動停止中</returns>
    public virtual bool IsMovePaused()
    {
        return false;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // スケートボード
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 指定のターゲットにアタッチ
    /// </summary>
    /// <param name="a_target">スケートボードが動いているパスプレイヤー</param>
    /// <param name="a_offset">追従する時の前後のオフセット</param>
    /// <param name="a_direction">Null側の移動方向</param>
    public virtual void Follow(BCR_TPS_PathPlayer a_target, float a_offset, BCR_TPS_Direction a_direction)
    {
    }

    /// <summary>
    /// 移動時専用：座標と向きの変更
    /// </summary>
    /// <param name="a_position">座標</param>
    /// <param name="a_heightIgnore">trueで高さの家計をしない</param>
    protected void UpdatePositionAndDirection(Vector3 a_position, bool a_heightIgnore)
    {
        // 向き
        Vector3 direction = a_position - m_transform.position;
        // Clearing y keeps the actor upright. A purely vertical move then yields a zero vector,
        // and the current facing is kept.
        if (a_heightIgnore)
        {
            direction.y = 0.0f;
        }
        // The facing must be computed before the position is written, because the direction is
        // measured from the current position.
        SetDirection(direction);

        // 座標
        m_transform.position = a_position;
    }

    /// <summary>
    /// 向きの変更
    /// </summary>
    protected void SetDirection(Vector3 a_direction)
    {
        Quaternion rotation;
        if (DirectionToRotation(a_direction, out rotation))
        {
            m_transform.rotation = rotation;
        }
    }

    /// <summary>
    /// 方向から回転へ変換
    /// </summary>
    /// <param name="a_direction">方向</param>
    /// <param name="a_rotaiton">回転</param>
    /// <returns>有効な回転か</returns>
    protected bool DirectionToRotation(Vector3 a_direction, out Quaternion a_rotaiton)
    {
        a_direction.Normalize();
        // A zero vector cannot define a facing, so identity and false are returned, and
        // SetDirection keeps the old rotation. Otherwise LookRotation uses world up.
        if (!Mathf.Approximately(a_direction.x, 0.0f) || !Mathf.Approximately(a_direction.y, 0.0f) || !Mathf.Approximately(a_direction.z, 0.0f))
        {
            a_rotaiton = Quaternion.LookRotation(a_direction, Vector3.up);
            return true;
        }
        else
        {
            a_rotaiton = Quaternion.identity;
            return false;
        }
    }

    /// <summary>
    /// 経路取得
    /// </summary>
    /// <returns></returns>
    public virtual BCR_TPS_PathPlayer GetPathPlayer() { return null; }

    /// <summary>
    /// バースト攻撃開始
    /// </summary>
    public virtual void InvokeBurst()
    {
    }

    /// <summary>
    /// バーストを持っているか
    /// </summary>
    /// <returns></returns>
    public bool HasBurst()
    {
        return GetParameter().burst != null;
    }

    /// <summary>
    /// バースト攻撃が可能か確認
    /// </summary>
    /// <returns>true .. 可能</returns>
    public virtual bool CanBurstInvoke()
    {
        return false;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // スキル（チャージ）
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// スキル開始
    /// </summary>
    public virtual void Charge()
    {
    }

    /// <summary>
    /// スキル発動中の確認
    /// </summary>
    /// <returns>true .. 発動中</returns>
    public virtual bool IsCharging()
    {
        return false;
    }

    /// <summary>
    /// 進捗の取得
    /// </summary>
    /// <returns>0.0～1.0</returns>
    public virtual float GetChargeProgress()
    {
        return 0.0f;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // つかう（アイテム）
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// アイテム使用
    /// </summary>
    public virtual void UseItem(BCR_List_Item a_item)
    {
    }

    /// <summary>
    /// アイテムが使用可能か確認
    /// </summary>
    /// <returns>true .. 可能</returns>
    public virtual bool CanItemUse()
    {
        return false;
    }

    /// <summary>
    /// スキル（つよい射撃など）使用中か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsSkillInvoking()
    {
        return false;
    }

    /// <summary>
    /// バースト中か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsBurstInvoking()
    {
        return false;
    }

    /// <summary>
    /// 復活開始
    /// </summary>
    public virtual void Revive()
    {
        // Restores life to the parameter maximum directly, without going through SetLife and
        // without touching the total damage.
        m_life = GetMaxLife();
    }

    /// <summary>
    /// 復活中か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsReviving()
    {
        return false;
    }

    /// <summary>
    /// 回復
    /// </summary>
    /// <param name="a_rate">回復割合</param>
    /// <returns>回復量</returns>
    public virtual int Recovery(float a_rate)
    {
        int max = GetMaxLife();
        // Example: max 150 and rate 0.25 give ceil(37.5) = 38, added with a cap at 150. The
        // computed 38 is returned even when the cap reduced the real gain, and there is no dead
        // check, so life 0 also rises.
        int value = Mathf.CeilToInt(max * a_rate);
        m_life = Mathf.Min(m_life + value, max);
        return value;
    }

    /// <summary>
    /// ダメージ進行中か確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsDamaging()
    {
        return false;
    }

    /// <summary>
    /// アクセサリ投擲時の投擲位置・ベロシティ・飛翔時間
    /// </summary>
    /// <param name="a_throwPoint">物陰終了位置</param>
    /// <param name="a_throwVelocity">投擲アクセサリの初速</param>
    /// <param name="a_throwTime">投擲アクセサリの飛翔時間</param>
    /// <returns></returns>
    public virtual bool CalcThrowingParameter(out Vector3 a_throwPoint, out Vector3 a_throwVelocity, out float a_throwTime)
    {
        // The outputs always receive fixed values, even though false reports that no throw is
        // available.
        a_throwPoint = Vector3.zero;
        a_throwVelocity = Vector3.forward;
        a_throwTime = 1.0f;
        return false;
    }

    /// <summary>
    /// マップの分割数と現在の割合を計算する
    /// </summary>
    public virtual bool CalcHorizontalMoveMap(out int a_pointNum, out float a_currentPoint)
    {
        // The base reports no map: zero points and false.
        a_pointNum = 0;
        a_currentPoint = 0;
        return false;
    }

    /// <summary>
    /// 各種パラメータのエンハンス補正値の取得
    /// </summary>

    public float GetEnhanceMove() { return m_enhanceMove; }
    private void SetEnhanceMove(float a_value)
    {
        // OnMoveSpeedCorrected fires only on an actual change. UpdateEnhance first resets the
        // value to 1.0 and then reapplies active move slots, so while a move enhancement is active
        // the value changes twice per update and the hook runs each time.
        if (m_enhanceMove != a_value)
        {
            m_enhanceMove = a_value;
            OnMoveSpeedCorrected();
        }
    }

    public float GetEnhanceAttack() { return m_enhanceAttack; }

    public float GetEnhanceFiringSpeed() { return m_enhanceFiringSpeed; }

    public float GetEnhanceDispersion() { return m_enhanceDispersion; }

    public float GetEnhanceReload() { return m_enhacneReload; }

    public float GetEnhanceRange() { return m_enhanceRange; }

    public bool IsEnhancePenetration() { return m_enhancePenetration; }

    public bool IsEnhanceDauntless() { return m_enhanceDauntless; }

    public bool IsEnhance()
    {
        // エンハンスされているか確認
        bool damageDisable = true;
        // Attack, firing speed and range count as enhanced when above 1, and dispersion and reload
        // when below 1. Any of the three flags also counts; the move multiplier is not examined.
        return (m_enhanceAttack > 1.0f ||
                m_enhanceFiringSpeed > 1.0f ||
                m_enhanceDispersion < 1.0f ||
                m_enhacneReload < 1.0f ||
                m_enhanceRange > 1.0f ||
                m_enhancePenetration ||
                m_enhanceDauntless ||
                m_enhanceDamageDisable == damageDisable
                );
    }

    /// <summary>
    /// Returns the live array, so changes to its slots take effect on the next UpdateEnhance.
    /// </summary>
    public BCR_TPS_ActorEnhanceSlot[] GetEnhanceSlotList() { return m_enhanceSlotList; }


    /// <summary>
    /// エンハンスをリセット
    /// </summary>
    protected void ResetEnhance()
    {
        // Clears all four slots before resetting the values, so nothing is reapplied on the next
        // update.
        for (int i = 0; i < m_enhanceSlotList.Length; ++i)
        {
            m_enhanceSlotList[i].Clear();
        }
        ResetEnhanceValue();
    }


    private void ResetEnhanceValue()
    {
        // Goes through SetEnhanceMove, so OnMoveSpeedCorrected fires when the move value was not
        // already 1.0.
        SetEnhanceMove(1.0f);
        m_enhanceAttack = 1.0f;
        m_enhanceFiringSpeed = 1.0f;
        m_enhanceDispersion = 1.0f;
        m_enhacneReload = 1.0f;
        m_enhanceRange = 1.0f;
        m_enhancePenetration = false;
        m_enhanceDauntless = false;
        m_enhanceDamageDisable = false;
    }

    /// <summary>
    /// エンハンスの追加
    /// </summary>
    /// <param name="a_uniqueId">付与元の固有ID</param>
    /// <param name="a_skillId">スキルID</param>
    public void AddEnhance(int a_uniqueId, int a_skillId)
    {
        // The skill row supplies value0 as the duration and value1 as the percentage. Unknown
        // skill ids, and skills with no enhancement type, are ignored.
        BCR_List_Skill skill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(a_skillId);
        if (skill == null)
        {
            return;
        }

        BCR_TPS_ActorEnhanceType type = SkillToEnhanceType((BCR_Define_Skill)skill.type);
        if (type == BCR_TPS_ActorEnhanceType.None)
        {
            return;
        }

        // The granting actor's unique id becomes the slot owner. One source therefore holds at
        // most one slot on this actor, and granting again replaces that slot.
        AddEnhance(a_uniqueId, type, skill.value0, skill.value1, string.Empty);
    }

    public void AddEnhance(int a_ownerId, BCR_TPS_ActorEnhanceType a_type, float a_duration, float a_value, string a_name)
    {
        BCR_TPS_ActorEnhanceSlot slot = null;
        // A single pass looks for a slot already owned by a_ownerId and also remembers the first
        // free slot (endTime 0). An owner match wins even when it comes after a free slot, and its
        // type, value and timer are replaced. With no match and no free slot, the enhancement is
        // dropped.
        for (int i = 0; i < m_enhanceSlotList.Length; ++i)
        {
            BCR_TPS_ActorEnhanceSlot slot2 = m_enhanceSlotList[i];
            if (slot2.ownerId == a_ownerId)
            {
                SetEnhance(slot2, a_ownerId, a_type, a_duration, a_value, a_name);
                return;
            }
            if (slot == null && slot2.endTime == 0)
            {
                slot = slot2;
            }
        }

        if (slot != null)
        {
            SetEnhance(slot, a_ownerId, a_type, a_duration, a_value, a_name);
        }
    }

    private void SetEnhance(BCR_TPS_ActorEnhanceSlot a_slot, int a_ownerId, BCR_TPS_ActorEnhanceType a_type, float a_duration, float a_value, string a_name)
    {
        a_slot.ownerId = a_ownerId;
        a_slot.type = a_type;
        // The value arrives as a percentage: 20 becomes 0.2, so an Attack slot raises the
        // multiplier from 1.0 to 1.2.
        a_slot.value = a_value / 100.0f;
        a_slot.duration = a_duration;
        // endTime is an absolute time on the BCR_TPS_Time clock, and UpdateEnhance clears the slot
        // once GetTime reaches it.
        a_slot.endTime = BCR_TPS_Time.GetTime() + a_duration;
        a_slot.name = a_name;
    }

    /// <summary>
    /// エンハンスの更新
    /// </summary>
    private void UpdateEnhance()
    {
        // Values are rebuilt from scratch on each update, so slots stack additively. Two Attack
        // slots of 0.2 and 0.3 give 1.5, and when the last slot expires the value is back to 1.0
        // on that same update.
        ResetEnhanceValue();

        float currentTime = BCR_TPS_Time.GetTime();
        for (int i = 0; i < m_enhanceSlotList.Length; ++i)
        {
            BCR_TPS_ActorEnhanceSlot slot = m_enhanceSlotList[i];
            if (slot.endTime == 0.0f)
            {
                continue;
            }
            // A slot is cleared on the first update at or after its end time and contributes
            // nothing on that update.
            if (currentTime >= slot.endTime)
            {
                slot.Clear();
                continue;
            }

            switch (slot.type)
            {
                case BCR_TPS_ActorEnhanceType.MoveSpeed:
                    {
                        float value = Mathf.Max(m_enhanceMove + slot.value, 0.01f);
                        SetEnhanceMove(value);
                    }
                    break;
                case BCR_TPS_ActorEnhanceType.Attack:
                    m_enhanceAttack = Mathf.Max(m_enhanceAttack + slot.value, 0.01f);
                    break;
                case BCR_TPS_ActorEnhanceType.FiringSpeed:
                    // Firing speed, dispersion and reload are lowered by the slot value instead of
                    // raised, so 20 percent gives 0.8. Every multiplier is floored at 0.01, so
                    // large values never reach zero or go negative.
                    m_enhanceFiringSpeed = Mathf.Max(m_enhanceFiringSpeed - slot.value, 0.01f);
                    break;
                case BCR_TPS_ActorEnhanceType.Dispersion:
                    m_enhanceDispersion = Mathf.Max(m_enhanceDispersion - slot.value, 0.01f);
                    break;
                case BCR_TPS_ActorEnhanceType.Reload:
                    m_enhacneReload = Mathf.Max(m_enhacneReload - slot.value, 0.01f);
                    break;
                case BCR_TPS_ActorEnhanceType.Range:
                    m_enhanceRange = Mathf.Max(m_enhanceRange + slot.value, 0.01f);
                    break;
                case BCR_TPS_ActorEnhanceType.Penetration:
                    // Flag types ignore the slot value; any active slot of the type sets its flag.
                    m_enhancePenetration = true;
                    break;
                case BCR_TPS_ActorEnhanceType.Dauntless:
                    m_enhanceDauntless = true;
                    break;
                case BCR_TPS_ActorEnhanceType.DamageDisable:
                    m_enhanceDamageDisable = true;
                    break;
            }
        }
    }

    /// <summary>
    /// 移動速度補正されたときの処理
    /// </summary>
    protected virtual void OnMoveSpeedCorrected()
    {
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 弱点
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 弱点数の確認
    /// </summary>
    /// <returns></returns>
    public virtual int GetWeakPointCount()
    {
        // With zero weak points, a charging enemy's endurance damage goes out as a down-damage
        // message in SendDamage.
        return 0;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // サーバ処理
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// サーバ設定耐久度情報の反映
    /// </summary>
    /// <param name="a_life"></param>
    /// <param name="a_enduranceTotalDamage"></param>
    /// <param name="a_downList"></param>
    public virtual void OnNetworkParameterApply(
        int a_life, 
        int a_enduranceTotalDamage,
        List<BCR.Network.WsTask.WsMbEnemyDown> a_downList
        )
    {
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // ムービー
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// カットシーン前（エディット用）
    /// </summary>
    public override void OnCutScenePrepare()
    {
        // Only living actors are paused here.
        if (!IsDead())
        {
            Pause(true);
        }
    }

    /// <summary>
    /// カットシーン開始時
    /// </summary>
    public override void OnCutSceneStart()
    {
        base.OnCutSceneStart();
        // The base reaction runs before the object is hidden.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// カットシーン終了時
    /// </summary>
    public override void OnCutSceneEnd()
    {
        base.OnCutSceneEnd();
        // Dead actors stay inactive after the cut scene. Living ones are shown again and unpaused,
        // matching the pause applied in OnCutScenePrepare.
        if (!IsDead())
        {
            gameObject.SetActive(true);
            Pause(false);
        }
    }

    /// <summary>
    /// [P31]
    /// フレンドリーファイア(フレンリーの直撃にダメージ無効)
    /// </summary>
    public override Attribute GetFriendlyAttribute()
    {
        // With friendly fire enabled this returns None; otherwise it returns the actor's own
        // attribute.
        return GetParameter().friendlyFire ? Attribute.None : GetAttribute();
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // 外部参照用：データ詳細の取得
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 暗視を装備している
    /// </summary>
    /// <returns></returns>
    public virtual bool HasNightVision()
    {
        return false;
    }

    /// <summary>
    /// リザルト演出のポーズ(登場)
    /// </summary>
    /// <param name="a_locator"></param>
    public virtual void ResultPoseIn(Transform a_locator) { }
    public virtual float ResultPoseGood() { return 0.0f; }
    public virtual float ResultPoseNormal() { return 0.0f; }
    public virtual float ResultPoseBad() { return 0.0f; }

    public virtual void Kill(KillType a_killType) { }

    public virtual bool IsAttainWeaponMaster( out int a_weaponCategory )
    {
        // The base reports no weapon category (-1) and false.
        a_weaponCategory = -1;
        return false;
    }

    /// <summary>
    /// True when the amounts passed to SubLife since the last Entry add up to zero.
    /// </summary>
    public bool IsNoDamage() { return m_totalDamage == 0; }


    public virtual void ConvertForOutGame() {} 

}
