/*
 * An enemy transport vehicle that does not move on its own but trails another path player along
 * its path, driven by a state controller with None, Active and Damage states. While Active,
 * weapons run and the follow distance comes from the animation root's forward offset. Damage plays
 * a damage clip while the follow distance eases back to full, then returns to Active. Hits only
 * count against endurance while a timed weak point window is open, and emptying endurance in that
 * window closes the window and forces the Damage state. Every accepted hit also spawns a pooled
 * effect and plays a sound.
 */
using UnityEngine;

/**
 * TPS_キャラクター：輸送機・アークＡ型です。
 */
public class BCR_TPS_ArkTypeA : BCR_TPS_Vehicle
{
    //ダメージエフェクトの個数
    private const int DamageEffectMax = 8;

    //追跡オブジェクトとの距離の最小値
    private const float FollowDistanceMin = -14.0f;

    //アニメーションルート
    public Transform m_animationRoot;
    //ローリングアニメーション
    public BCR_TPS_VehicleRollAnimation m_rollAnimation;
    //被ダメージ時	エフェクトのプレハブ
    public BCR_TPS_Effect m_hitEffectPrefab;
    //咆哮時のエフェクトインデックス
    public int m_roarEffectIndex = 0;
    //弱点位置キー
    public Transform m_weakPointNode;

    //各状態
    private enum State
    {
        /// <summary>
        /// None is the start state set in OnAwake and has no callbacks. IsActive reports false only
        /// in this state.
        /// </summary>
        None,
        Active,
        Damage
    };
    //ステートコントローラ
    private BCR_TPS_StateController m_stateController = null;
    //アニメーション
    private Animation m_animation;

    //アニメーション名（待機）
    public string m_animName_idle   = string.Empty;
    //アニメーション名（ダメージ）
    public string m_animName_damage = string.Empty;
    //アニメーションステート
    private AnimationState m_animState_idle;
    /// <summary>
    /// During Damage, this clip's normalizedTime eases the margin back toward 1; a start margin of
    /// 0.4 becomes 0.7 halfway through. Its length decides when Damage ends.
    /// </summary>
    private AnimationState m_animState_damage;
    //被ダメージ時	エフェクトプール
    private BCR_TPS_ObjectPool<BCR_TPS_Effect> m_hitEffectPool = null;
    //弱点開放の終了時刻
    private float m_weakPointEndTime = 0f;
    //ロックオン出来ない残り時間
    private float m_lockOnDisableEndTime = 0f;

    //被弾サウンドのオーディオID
    public string m_damageAudioId = string.Empty;

    //追従ターゲット
    private BCR_TPS_PathPlayer m_followTarget = null;
    //追従オフセット
    private float m_followOffset;
    //間合い計算
    private float m_margin;
    //追跡対象の前回の読み取り位置
    private float m_lastMoveProgress;

    //被弾時の間合い
    private float m_damageStartMargin;

    /**
     * セットアップ
     */
    public override void Setup( Parameter a_parameter, System.Collections.Generic.List<BCR_TPS_Weapon.Parameter> a_weaponParameterList )
    {
        // Setup reads m_animation, so OnAwake must already have assigned it.
        base.Setup( a_parameter, a_weaponParameterList );

        //ヒットエフェクトプール生成
        if( m_hitEffectPrefab != null )
        {
            m_hitEffectPool = new BCR_TPS_ObjectPool<BCR_TPS_Effect>();
            // The pool is built with eight effects under the manager's dynamic object root.
            // Without a prefab there is no pool, and Damage checks for that.
            m_hitEffectPool.Create( m_hitEffectPrefab.gameObject, DamageEffectMax );
            m_hitEffectPool.SetParent( m_manager.GetDynamicObjectRoot() );
        }
        //ステート
        m_animState_idle   = m_animation[m_animName_idle];
        m_animState_damage = m_animation[m_animName_damage];
    }

    /**
     * 動作中かどうか
     */
    public override bool IsActive()
    {
        // Active and Damage both count as active.
        return !( this.GetState()==State.None );
    }

    /**
     * パラメータ取得
     */
    protected override BCR_TPS_Actor.Parameter GetParameter()
    {
        return m_parameter;
    }

    /**
     * 出現する
     */
    public override void Entry( int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint )
    {
        //VehicleをEntry
        base.Entry( a_uniqueId, a_name, a_entryPoint );
        //アニメーション再生
        m_animation.Play( m_animName_idle );
        //現在のノードを設定
        m_pathPlayer.SetCurrentNode( a_entryPoint );
        //追跡値設定
        m_margin = 1.0f;
        // Starting from the lowest float makes the first follow sample in OnUpdate always pass the
        // value>m_lastMoveProgress test.
        m_lastMoveProgress = float.MinValue;
        //ステート
        ChangeState( State.Active );
    }

    /**
     * 移動中か？（プレイヤー専用）
     */
    public override bool IsStaying()
    {
        return ( GetState() == State.Active );
    }

    /**
     * パスプレイヤー共通処理（移動OR追跡）
     */
    public override bool CanMove()
    {
        // Position comes only from following a target, so manual movement is refused and Move does
        // nothing.
        return false;
    }
    public override void Move( BCR_TPS_Direction a_direction )
    { }

    /**
     * 移動中か？（CPU専用）
     */
    public override bool IsMoving()
    {
        return false;
    }

    /**
     * 追跡開始 ※対象が有効オブジェクトである事
     */
    public override void Follow( BCR_TPS_PathPlayer a_target, float a_offset, BCR_TPS_Direction a_direction )
    {
        m_followTarget = a_target;
        m_followOffset = a_offset;
        // The path player is set moving in the given direction, while OnUpdate places the vehicle
        // from the target's progress.
        m_pathPlayer.Move( a_direction );
    }

    /**
     * ロックオン出来ないイベント発生
     */
    private void OnLockOnDisable( float a_duration )
    {
        // Until this time passes, CanLockOn returns false before it asks the base class.
        m_lockOnDisableEndTime = BCR_TPS_Time.GetTime() + a_duration;
    }

    /**
     * ロックオン出来るかどうか
     */
    public override bool CanLockOn()
    {
        //すぐには無理
        if( BCR_TPS_Time.GetTime()<m_lockOnDisableEndTime ) { return false; }
        //post
        return base.CanLockOn();
    }

    /**
     * ダメージ
     */
    protected override bool Damage( BCR_TPS_DamageDetail a_damage )
    {
        // Hits rejected by the base class cause no endurance loss, effect or sound.
        if( base.Damage( a_damage )==false ) { return false; }

        //弱点状態の時は機体へのダメージ計算をしない
        if( IsWeakPointEnable() )
        {
            //減衰
            SubEndurance( a_damage.impact );
            //やられた！
            if( GetEndurance()==0 )
            {
                //弱点無効
                DisableWeakPoint();
                //ダメージ守備イベント
                m_controller.OnDamage( a_damage.hitPosition, a_damage.direction, true );
                //ステート
                ChangeState( State.Damage );
            }
        }

        //エフェクト
        if( m_hitEffectPool != null )
        {
            BCR_TPS_Effect effect = m_hitEffectPool.PopComponent();
            // The effect is placed at the hit position facing along the hit normal. The sound
            // below plays whether or not the weak point window is open.
            effect.Play( m_transform, a_damage.hitPosition, Quaternion.LookRotation( a_damage.hitNormal ) );
        }
        //被弾サウンド再生
        BCR_TPS_Audio.Instance.Play( m_damageAudioId );

        return true;
    }

    /**
     * 攻撃が出来るかどうか
     */
    public override bool CanAttack()
    {
        // Attacks are allowed only in Active, not while the damage clip plays.
        return ( GetState()==State.Active );
    }

    //***********************************************************
    // ▼システム
    //***********************************************************
    /**
     * 起動時に呼ばれます
     */
    protected override void OnAwake()
    {
        //親で
        base.OnAwake();
        //コンポーネント構築
        m_animation = GetComponent<Animation>();
        // Both clips share layer 0, so the CrossFade into the damage clip fades idle out.
        m_animation[m_animName_idle].layer   = 0;
        m_animation[m_animName_damage].layer = 0;

        //ステート登録
        m_stateController = new BCR_TPS_StateController( this );
        // Each entry gives the state ID twice, then its start, pre-update, update and end
        // callbacks. None has none, so nothing runs until Entry switches to Active.
        m_stateController.EntryState( (int)State.None,		(int)State.None,		null,                      null,							null,						    null );
        m_stateController.EntryState( (int)State.Active,	(int)State.Active,		StartStateActive,		PreUpdateStateActive,	UpdateStateActive,		EndStateActive );
        m_stateController.EntryState( (int)State.Damage,	(int)State.Damage,		StartStateDamage,			PreUpdateStateDamage,	UpdateStateDamage,		EndStateDamage );
        //ステート初期化
        m_stateController.SetState( (int)State.None );
    }

    /**
     * １フレーム目に呼ばれます
     */
    protected override void OnStart()
    {
        //親階層
        base.OnStart();
    }

    /**
     * ２フレーム目以降に呼ばれます
     */
    protected override void OnUpdate()
    {
        //親で
        base.OnUpdate();
        //ポーズ中は更新なし
        if( IsPause() ) { return; }
        //コントローラ更新前イベント反映
        m_controller.OnPreUpdate();
        //ステート更新
        m_stateController.Update( BCR_TPS_Time.GetDeltaTime() );
        //コントローラ更新イベント反映
        m_controller.OnUpdate();

        //輸送機の場合は追跡処理を行う
        if( BCR_TPS_Time.GetDeltaTime()>0.0f && m_followTarget!=null )
        {
            //間合い設定値を定めます
            float marginStart = Mathf.Lerp( FollowDistanceMin, m_followOffset, m_margin ) / m_pathPlayer.GetTotalDistance();
            //値を計算
            float value = m_followTarget.GetTotalMoveProgress() + marginStart;

            //差がある場合のみ更新
            if( value>m_lastMoveProgress )
            {
                // The sample is the target's total progress plus a signed distance turned into a
                // path fraction. That distance is a lerp from -14 to the follow offset by
                // m_margin, divided by this path's total distance. With offset 10, margin 0.5 and
                // total distance 1000, the distance is -2 and the fraction -0.002, so a target at
                // 0.3 gives 0.298. Only values above the last one are sampled, so the vehicle
                // never goes backward along its path.
                m_pathPlayer.Sample( value );
                m_lastMoveProgress = value;
            }
        }
    }

    /**
     * ２フレーム目以降に呼ばれます
     */
    protected override void OnLateUpdate()
    {
        //親で
        base.OnLateUpdate();
        //ポーズ中は更新なし
        if( IsPause() ) { return; }
        //コントローラ更新前イベント反映
        m_controller.OnPostUpdate();

        //通常状態では間合いを調節する
        if( GetState()==State.Active )
        {
            Vector3 aminePos = m_animationRoot.localPosition;
            // The margin falls as the animation root moves forward. A z of 0 gives 1 (the full
            // follow offset), 21 gives 0 (the -14 minimum) and 10.5 gives 0.5. It is set only in
            // Active because UpdateStateDamage drives m_margin in Damage.
            m_margin = 1.0f - aminePos.z/21.0f;
        }
    }

    /// <summary>
    /// Unity calls this when the component or object is disabled, and the animation is stopped
    /// along with it.
    /// </summary>
    private void OnDisable()
    {
        //アニメーションを停止しておく
        m_animation.Stop();
    }

    //***********************************************************
    // ▼ステート管理
    //***********************************************************
    /**
     * ステートを終わる
     */
    private void	EndState( State a_nextState )
    {
        // EndState is used once the damage clip has run its length. ChangeState is used for
        // switches on entry and on a weak point break.
        m_stateController.SetNextState( (int)a_nextState, true );
    }

    /**
     * ステートを変える
     */
    private void	ChangeState( State a_nextState )
    {
        m_stateController.SetNextState( (int)a_nextState, false );
    }

    /**
     * 今のステートを取得
     */
    private State	GetState()
    {
        // The controller keeps states as ints, and the cast back works because only State values
        // are registered.
        return (State)m_stateController.GetCurrentState();
    }

    /**
     * このステートになってからどのくらい時間がたったか
     */
    private float	GetStateTime()
    {
        return m_stateController.GetTime();
    }

    /**
     * 死亡イベント
     */
    protected override void	OnDead()
    {
        //親でイベント反映
        base.OnDead();
    }

    /**
     * 輸送機位置設定
     */
    public override void OnNodeSet( Transform a_attachNode, Vector3 a_position, Quaternion a_rotation )
    {
        //輸送機にセットする
        m_transform.parent   = a_attachNode;
        // The vehicle is parented first, then placed at the world position and rotation. Velocity
        // and roll animation are then cleared for the new placement.
        m_transform.position = a_position;
        m_transform.rotation = a_rotation;
        //速度リセット
        ResetVelocity( a_position );
        //ローリングアニメーションリセット
        m_rollAnimation.ResetRoll();
    }

    /**
     * 輸送機移動開始
     */
    public override void OnMoveStart( Vector3 a_position, Quaternion a_rotation )
    {
        // The start and end of a carrier move snap the transform directly, while OnMove goes
        // through UpdatePositionAndDirection.
        m_transform.position = a_position;
        m_transform.rotation = a_rotation;
    }

    /**
     * 輸送機移動
     */
    public override void OnMove( Vector3 a_position, Quaternion a_rotation )
    {
        //位置・向き更新
        UpdatePositionAndDirection( a_position, false );
    }

    /**
     * 輸送機移動終了
     */
    public override void OnMoveEnd( Vector3 a_position, Quaternion a_rotation )
    {
        m_transform.position = a_position;
        m_transform.rotation = a_rotation;
    }

    /**
     * 弱点有効中かどうか
     */
    private bool IsWeakPointEnable()
    {
        // The window is open while game time is below the end time set by OnWeakPointEnable.
        return ( BCR_TPS_Time.GetTime() < m_weakPointEndTime );
    }

    /**
     * 弱点無効化する
     */
    private void	DisableWeakPoint()
    {
        // Moving the end time to zero closes the window, so further hits in Damage stop draining
        // endurance.
        m_weakPointEndTime = 0.0f;
    }

    /**
     * 弱点イベント開始
     */
    private void OnWeakPointEnable( float a_duration )
    {
        // Each opening refills endurance and triggers a radial blur at the weak point node. With
        // duration 5 at time 100, hits count until time 105.
        m_weakPointEndTime = BCR_TPS_Time.GetTime() + a_duration;
        ResetEndurance();
        m_manager.RadialBlur( m_weakPointNode.position, 0.5f );
    }

    //***********************************************************
    // ▼ステートコールバック
    //***********************************************************
    /**
     * 開始
     */
    private void	StartStateActive( int a_prevState )
    {
    }

    /**
     * ステート更新
     */
    private void	PreUpdateStateActive()
    {
    }

    /**
     * ステート更新
     */
    private void	UpdateStateActive()
    {
        //アニメーション再生
        if( m_animState_idle.enabled==false )
        {
            // Idle is restarted only after it has stopped and while no attack is running, so an
            // attack's animation is not replaced.
            if( !IsAttacking() ) { m_animation.Play( m_animName_idle ); }
        }
        //武器更新
        UpdateWeapon();
    }

    /**
     * 終了
     */
    private bool	EndStateActive( int a_nextState, bool a_stateCompleted, int a_priority )
    {
        //正常なタイミングなら許可する
        if( a_stateCompleted==false && a_priority<0 ) { return false; }
        //武器停止
        for( int i=0; i<m_weaponControllerList.Length; i++ )
        {
            // Leaving Active is refused only when the switch is not a completed end and its
            // priority is negative. Otherwise every weapon is stopped, its aim reset and its ammo
            // reloaded at once.
            m_weaponControllerList[i].Stop();
            m_weaponControllerList[i].ResetAim();
            m_weaponControllerList[i].ReloadImmediate();
        }

        //終了
        return true;
    }

    /**
     * 開始
     */
    private void	StartStateDamage( int a_prevState )
    {
        //アニメーション再生
        m_animation.CrossFade( m_animName_damage, 0.1f );
        //間合設定
        m_damageStartMargin = m_margin;
        //咆哮エフェクト停止
        StopEffect( m_roarEffectIndex );
    }

    /**
     * ステート更新
     */
    private void	PreUpdateStateDamage()
    {
    }

    /**
     * ステート更新
     */
    private void	UpdateStateDamage()
    {
        //間合い
        m_margin = Mathf.Lerp( m_damageStartMargin, 1.0f, m_animState_damage.normalizedTime );
        //終了
        if( GetStateTime()>=m_animState_damage.length )
        {EndState( State.Active );}
    }

    /**
     * 終了
     */
    private bool	EndStateDamage( int a_nextState, bool a_stateCompleted, int a_priority )
    {
        //正常なタイミングなら許可する
        if( a_stateCompleted==false && a_priority<0 ) { return false; }
        //アニメーション終了
        m_animation.Stop( m_animName_damage );

        //終了
        return true;
    }

}
