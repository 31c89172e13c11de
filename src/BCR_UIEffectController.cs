/*
 * Emits pooled particle objects from this transform at randomized intervals. Start rolls the
 * emitter lifetime and the first emit span, builds a pool of ParticleMax inactive children chosen
 * at random from Particles, and only then lets Update run. Update counts down the lifetime and
 * calls Emit ParticlleNumPerEmit times each time the span elapses, then rolls a new span. Emit
 * reuses pool entries in round-robin order. It places each one at a random local offset, tweens it
 * outward, schedules its deactivation after a random lifetime and restarts its child animations. A
 * negative lifetime is never counted down, so the emitter keeps emitting.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトコントローラ.
/// </summary>
public class BCR_UIEffectController : MonoBehaviour
{

    /// <summary>
    /// エミッターの生存時間.
    /// </summary>
    public float EmitterLifeTime = -1.0f;
    /// <summary>
    /// Upper bound of a random extra added once to EmitterLifeTime at Start.
    /// </summary>
    public float EmitterLifeTime_Rand = 0.0f;

    /// <summary>
    /// 放出間隔.
    /// </summary>
    public float EmitSpan = 0.2f;
    /// <summary>
    /// A new extra from 0 to this value is rolled after every emit, so by default the interval
    /// falls between 0.2 and 0.5 seconds.
    /// </summary>
    public float EmitSpan_Rand = 0.3f;

    /// <summary>
    /// エミッタ上の最大パーティクル.
    /// </summary>
    public int ParticleMax = 5;

    /// <summary>
    /// 放出するパーティクル.
    /// </summary>
    public GameObject[] Particles;

    /// <summary>
    /// パーティクルの生存時間.
    /// </summary>
    public float ParticleLifeTime = 2.0f;
    /// <summary>
    /// Random extra added to ParticleLifeTime separately for each emitted particle.
    /// </summary>
    public float ParticleLifeTimen_Rand = 0.0f;

    /// <summary>
    /// パーティクルを1回の放出で何個放出するか.
    /// </summary>
    public int ParticlleNumPerEmit = 1;

    /// <summary>
    /// セットアップ時にランダムでポジションをずらす.
    /// </summary>
    public Vector3 ParticlePosition_RandMin = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Per-axis upper bounds paired with ParticlePosition_RandMin for the random local start
    /// position.
    /// </summary>
    public Vector3 ParticlePositiont_RandMax = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// 放出するときに最終ポジションに影響を与えるベクトル.
    /// </summary>
    public Vector3 ParticleImpact = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// ランダムでパーティクルに影響を与えるベクトル.
    /// </summary>
    public Vector3 ParticleImpact_RandMin = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Per-axis upper bounds paired with ParticleImpact_RandMin for a random displacement added to
    /// the tween target.
    /// </summary>
    public Vector3 ParticleImpact_RandMax = new Vector3(0.0f, 0.0f, 0.0f);
    
    /// <summary>
    /// エミッター生存時間.
    /// </summary>
    private float mEmitterLifeTime;

    /// <summary>
    /// 放出間隔.
    /// </summary>
    private float mEmitSpan;

    /// <summary>
    /// スタートしているか.
    /// </summary>
    private bool bStart = false;

    /// <summary>
    /// 作成したパーティクルのインデックス.
    /// </summary>
    private int mParticleIndex = 0;

    /// <summary>
    /// Prefabから作成したパーティクル.
    /// </summary>
    private List<GameObject> mParticlesInstance = null;


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
        // 寿命の設定
        SetLifeTime();

        // エミットスパンの設定
        SetEmitSpan();

        // インスタンスの作成
        SetupInstance();

        // スタートした.
        bStart = true;
	}


    /// <summary>
    /// インスタンスのセットアップ.
    /// </summary>
    private void SetupInstance()
    {

        // The list is rebuilt here; if Particles is empty it stays empty, and Update also skips
        // emitting in that case.
        mParticlesInstance = new List<GameObject>();

        // パーティクルの作成
        if ( Particles.Length > 0 )
        {
            // Pool size is ParticleMax regardless of how many prefabs exist, so the same prefab
            // can appear several times.
            for ( int i = 0; i < ParticleMax; i++ )
            {
                // どれをインスタンスにするか.
                int index = Random.Range( 0, Particles.Length );
                GameObject obj = Particles[index];

                // インスタンスをつくる
                GameObject io = Instantiate( obj ) as GameObject;
                // After parenting, the local position and scale are reset so each instance starts
                // at the emitter's origin at its prefab scale.
                io.transform.parent = this.transform;
                io.transform.localPosition = Vector3.zero;
                io.transform.localScale = obj.transform.localScale;
                // Instances stay hidden until Emit picks them.
                io.SetActive( false );

                mParticlesInstance.Add( io );
            }

        }
    }



    /// <summary>
    /// エミッターの生存時間の設定.
    /// </summary>
    private void SetLifeTime()
    {
        // The float Random.Range includes both ends; with the defaults -1 and 0 the lifetime stays
        // -1.
        mEmitterLifeTime = EmitterLifeTime + Random.Range( 0.0f, EmitterLifeTime_Rand );
    }
    /// <summary>
    /// エミットスパンの設定.
    /// </summary>
    private void SetEmitSpan()
    {
        // Called at Start and after each emit batch, so every interval is rolled again.
        mEmitSpan = EmitSpan + Random.Range( 0.0f, EmitSpan_Rand );
    }



    /// <summary>
    /// パーティクルの放出
    /// </summary>
    private void Emit()
    {
        // Round-robin reuse: with 5 instances the sixth emit takes index 0 again, even if it is
        // still active, and restarts it.
        GameObject obj = mParticlesInstance[mParticleIndex];

        // インデックスを進める
        ++mParticleIndex;
        if ( mParticleIndex >= mParticlesInstance.Count )
        {
            mParticleIndex = 0;
        }

        // アクティブにする
        obj.SetActive( true );

        // セットアップ
        Vector3 position = GetRandVector3( ParticlePosition_RandMin, ParticlePositiont_RandMax );

        // Gives the particle and its children the emitter's layer so they render with it.
        OBMEREX_Utility_Function.SetLayerInChildren( obj, gameObject.layer );


        // ポジションの設定
        obj.transform.localRotation = Quaternion.identity;
        // Rotation is reset and a fresh random offset is applied on every reuse.
        obj.transform.localPosition = position;

        // 起動する
        NGUITools.SetActive( obj, true );

        // 寿命を決める
        float lifeTime = ParticleLifeTime + Random.Range( 0.0f, ParticleLifeTimen_Rand );

        // 最終ポジションの計算.
        Vector3 impact1 = GetRandVector3( ParticleImpact_RandMin, ParticleImpact_RandMax );

        // 親のポイントから子のパーティクルのポイントへのベクトルを算出.
        Vector3 to = (obj.transform.position - this.transform.position).normalized;
        // まず無理やり.
        Vector3 impact2 = to + ParticleImpact;

        // 移動させる
        TweenPosition position_tween = TweenPosition.Begin( obj, lifeTime, obj.transform.localPosition + impact1 + impact2 );
        // Ease-out makes the particle decelerate toward its target over its lifetime.
        position_tween.method = UITweener.Method.EaseOut;

        // 死亡設定
        OBMEREX_GameObjectLifeTime.Begin( obj, lifeTime, OBMEREX_GameObjectLifeTime.METHOD.DEACTIVATE );

        // ブートアニメーション
        BootAnimation( obj.transform );
    }

    /// <summary>
    /// ランダムなプロパティ
    /// </summary>
    /// <param name="min">最小</param>
    /// <param name="max">最大</param>
    /// <returns>ランダムプロパティ</returns>
    private Vector3 GetRandVector3( Vector3 min, Vector3 max )
    {
        float x = Random.Range( min.x, max.x );
        float y = Random.Range( min.y, max.y );
        float z = Random.Range( min.z, max.z );

        return new Vector3( x, y, z );
    }

    /// <summary>
    /// ブートアニメーション
    /// </summary>
    /// <param name="trans">アニメーションさせる対象</param>
    private void BootAnimation( Transform trans )
    {
        // Collected after obj has been activated, so the children activated above are included.
        UISprite[] sprites = trans.GetComponentsInChildren<UISprite>();
        TweenAlpha[] alphas = trans.GetComponentsInChildren<TweenAlpha>();
        TweenColor[] colors = trans.GetComponentsInChildren<TweenColor>();
        TweenScale[] scales = trans.GetComponentsInChildren<TweenScale>();
        TweenRotation[] rotations = trans.GetComponentsInChildren<TweenRotation>();
        TweenPosition[] positions = trans.GetComponentsInChildren<TweenPosition>();
        UISpriteAnimation[] sprites_anim = trans.GetComponentsInChildren<UISpriteAnimation>();

        // Enabling every sprite and tween on each reuse makes them run again for this emit.
        for ( int i = 0; i < sprites.Length; ++i )
        {
            sprites[i].enabled = true;
        }
        for ( int i = 0; i < alphas.Length; ++i )
        {
            alphas[i].enabled = true;
        }
        for ( int i = 0; i < colors.Length; ++i )
        {
            colors[i].enabled = true;
        }
        for ( int i = 0; i < scales.Length; ++i )
        {
            scales[i].enabled = true;
        }
        for ( int i = 0; i < rotations.Length; ++i )
        {
            rotations[i].enabled = true;
        }
        for ( int i = 0; i < positions.Length; ++i )
        {
            positions[i].enabled = true;
        }
        for ( int i = 0; i < sprites_anim.Length; ++i )
        {
            // Sprite animations are rewound rather than enabled so each emit starts from the first
            // frame.
            sprites_anim[i].ResetToBeginning();
        }


    }

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{

        // Nothing happens until Start has built the pool.
        if ( !bStart )
        {// スタートしていなかったらなにもしない
            return;
        }

        // パーティクルがあったら
        if ( Particles.Length > 0 )
        {
            // ライフタイムが残っていたら
            if ( mEmitterLifeTime > 0.0f )
            {// 残存時間を減らす
                // Only positive lifetimes count down, so a negative lifetime never reaches zero
                // and emission continues.
                mEmitterLifeTime -= Time.deltaTime;

                // Clamping to exactly 0 is what stops emission through the != 0 check; for
                // example, 0.05 minus a 0.1 frame gives -0.05, which becomes 0.
                if ( mEmitterLifeTime < 0.0f )
                {// 初期化
                    mEmitterLifeTime = 0.0f;
                }
            }

            // ライフがのこっていたら更新する
            if ( mEmitterLifeTime != 0.0f )
            {

                // 放出間隔
                mEmitSpan -= Time.deltaTime;
                // Any overshoot is dropped: a span that ends at -0.03 is replaced by a full new
                // roll, not reduced by 0.03.
                if ( mEmitSpan <= 0.0f )
                {// 放出する

                    // 放出
                    for ( int i = 0; i < ParticlleNumPerEmit; i++ )
                    {
                        // A whole batch leaves in one frame, each taking the next pool entry.
                        Emit();
                    }

                    // 放出間隔の保存
                    SetEmitSpan();

                }
            }

        }

	}
}
