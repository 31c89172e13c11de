/*
 * Drives a burst button built from four legacy Animation components whose clips are sampled or
 * layered. The gauge's progress clip is frozen and scrubbed to the displayed rate.
 * SetBurstPointRate jumps straight to a rate. ChangeBurstPointRate tweens m_viewRate toward the
 * new rate in real time and, on increases, replays the charge and cube feedback clips. Update
 * samples the tween and starts the full-charge clips once the shown rate reaches 1, then stops
 * each one at its next loop end after the rate drops below 1.
 */
using UnityEngine;

// バーストボタン
public class BCR_TPS_UIBurstButton : MonoBehaviour
{
	/// <summary>
	/// Each name must match a clip on the matching Animation, because Awake reads properties of the
	/// states looked up by these names.
	/// </summary>
	[SerializeField]
	private	string			m_gaugeAnimName_progress	= string.Empty;		//!< Animation制御用(進捗)

	[SerializeField]
	private	string			m_gaugeAnimName_enable		= string.Empty;		//!< Animation制御用(色変更)

	[SerializeField]
	private	string			m_gaugeAnimName_disable		= string.Empty;		//!< Animation制御用(色変更)

	[SerializeField]
	private	string			m_chargeAnimName_normal		= string.Empty;		//!< Animation制御用(通常)

	[SerializeField]
	private	string			m_chargeAnimName_full		= string.Empty;		//!< Animation制御用(満タン)

	[SerializeField]
	private	string			m_cubeAnimName_rotation		= string.Empty;		//!< Animation制御用(回転)

	[SerializeField]
	private	string			m_cubeAnimName_scaleAdd		= string.Empty;		//!< Animation制御用(拡大)

	[SerializeField]
	private	string			m_cubeAnimName_scaleFull	= string.Empty;		//!< Animation制御用(満タン)

	[SerializeField]
	private	string			m_cubeAnimName_colorEnable	= string.Empty;		//!< Animation制御用(有効)

	[SerializeField]
	private	string			m_cubeAnimName_colorDisable	= string.Empty;		//!< Animation制御用(無効)

	[SerializeField]
	private	string			m_cubeAnimName_colorAdd		= string.Empty;		//!< Animation制御用(ポイント追加)

	[SerializeField]
	private	string			m_cubeAnimName_colorFull	= string.Empty;		//!< Animation制御用(満タン)

	[SerializeField]
	private	Animation		m_gaugeAnimation		= null;		//!< Animation
	
	[SerializeField]
	private	Animation		m_chargeAnimation		= null;		//!< Animation
	
	[SerializeField]
	private	Animation		m_cubeAnimation			= null;		//!< Animation

	[SerializeField]
	private	Animation		m_chargeCompleteAnimation	= null;		//!< Animation

	[SerializeField]
	private	Collider		m_collider				= null;		//!< コライダー
	
	/// <summary>
	/// Seconds for the shown gauge to tween upward; the second duration below is used for
	/// decreases.
	/// </summary>
	[SerializeField]
	private	float			m_gaugeChangeDuration	= 0.0f;		//!< 変化にかける時間
	
	[SerializeField]
	private	float			m_gaugeChangeDuration2	= 0.0f;		//!< ゲージが減る方の時間
	
	
	/// <summary>
	/// These states are cached in Awake. Update polls their enabled flag to tell whether each clip
	/// is currently playing.
	/// </summary>
	private	AnimationState	m_gaugeAnimState_progress;		//!< ゲージAnimationState(進捗)
	private	AnimationState	m_chargeAnimState_full;			//!< チャージAnimationState(満タン)
	private	AnimationState	m_cubeAnimState_scaleFull;		//!< キューブAnimationState(サイズ満タン)
	private	AnimationState	m_cubeAnimState_colorFull;		//!< キューブAnimationState(色満タン)
	private	AnimationState	m_chargeCompleteAnimState;		//!< チャージ完了Animationステート

	/// <summary>
	/// The target rate that ChangeBurstPointRate compares against; m_viewRate holds the value
	/// actually shown while tweening.
	/// </summary>
	private	float			m_rate;						//!< 進捗率
	
	/// <summary>
	/// Starts true, so SetEnable(true) on a fresh button changes nothing.
	/// </summary>
	private bool			m_enabled	= true;					//!< 有効な状態か
	
	private BCR_TPS_TweenFloat	m_viewRate	= new BCR_TPS_TweenFloat();	//!< 描画用の処理


	//-----------------------------------------------------------------
	/*!
		@brief  有効設定
		@param  a_enabled:		有効な状態か
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void SetEnable(bool a_enabled)
	{
		// Only a change replays the colour clips, so repeated calls with the same flag do not
		// restart them.
		if (a_enabled != m_enabled)
		{
			m_enabled	= a_enabled;
			PlayCubeColorAnimation();
			PlayFontColorAnimation();
		}
	}

	//-----------------------------------------------------------------
	/*!
		@brief  バーストポイントの進捗率
		@param  a_rate:		進捗率
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void SetBurstPointRate(float a_rate)
	{
		m_rate	= a_rate;
		
		// 即座に見た目だけ更新する
		m_viewRate.value	= a_rate;
		// Sampling here poses the gauge at once instead of waiting for Update.
		SampleGaugeProgressAnimation(a_rate);
	}

	//-----------------------------------------------------------------
	/*!
		@brief  変更
		@param  a_rate:		進捗率
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void ChangeBurstPointRate(float a_rate)
	{
		// Equal rates match neither branch, so nothing is replayed.
		if (a_rate > m_rate)
		{
			// ゲージが上がった場合
			m_chargeAnimation.Play(m_chargeAnimName_normal);
			// Rewinding right after Play restarts the clip from its beginning even if it was
			// already mid-play.
			m_chargeAnimation.Rewind(m_chargeAnimName_normal);
			m_cubeAnimation.Play(m_cubeAnimName_colorAdd);
			m_cubeAnimation.Rewind(m_cubeAnimName_colorAdd);

			// スケールアニメーションによるもの
			m_cubeAnimation.Play(m_cubeAnimName_scaleAdd);
			m_cubeAnimation.Rewind(m_cubeAnimName_scaleAdd);
			
			// ゲージ変化用のグラフィックもアニメーションさせる
			m_viewRate.Start(a_rate, BCR_TPS_Time.GetRealTime(), m_gaugeChangeDuration, BCR_TPS_Interpolation.Type.EaseInOut2);
			
			// 進捗率を再設定
			m_rate	= a_rate;
		}
		else if (a_rate < m_rate)
		{
			// ゲージが下がった場合
			m_viewRate.Start(a_rate, BCR_TPS_Time.GetRealTime(), m_gaugeChangeDuration2, BCR_TPS_Interpolation.Type.EaseInOut2);
			
			// 進捗率を再設定
			m_rate	= a_rate;
		}
	}

	//-----------------------------------------------------------------
	/*!
		@brief  バーストボタン用進捗ゲージアニメーションをサンプル
		@param  a_rate:		進捗率	0.0 ~ 1.0
		@retval なし
	*/
	//-----------------------------------------------------------------
	private void SampleGaugeProgressAnimation(float a_rate)
	{
		// The progress state has speed 0. It is enabled just long enough for Sample to pose the
		// gauge, so a rate of 0.4 shows the frame 40% into the clip, and then it is disabled
		// again.
		m_gaugeAnimState_progress.enabled		= true;
		m_gaugeAnimState_progress.normalizedTime	= a_rate;
		m_gaugeAnimation.Sample();
		m_gaugeAnimState_progress.enabled		= false;
	}

	//-----------------------------------------------------------------
	/*!
		@brief  バーストボタン用フォント色アニメーション再生
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	private void PlayFontColorAnimation()
	{
		// 有効無効に応じて、設定される
		if (m_enabled)
		{
			m_gaugeAnimation.Play(m_gaugeAnimName_enable);
		}else{
			m_gaugeAnimation.Play(m_gaugeAnimName_disable);
		}
	}

	//-----------------------------------------------------------------
	/*!
		@brief  バーストボタン用キューブ色アニメーション再生
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	private void PlayCubeColorAnimation()
	{
		// While the full colour clip is playing, the enable and disable colours are not started.
		// Update calls this again after that clip stops.
		if (!m_cubeAnimState_colorFull.enabled)
		{
			if (m_enabled)
			{
				m_cubeAnimation.Play(m_cubeAnimName_colorEnable);
			}else{
				m_cubeAnimation.Play(m_cubeAnimName_colorDisable);
			}
		}
	}

	//-----------------------------------------------------------------
	/*!
		@brief  コライダー取得
		@param  なし
		@retval コライダー
	*/
	//-----------------------------------------------------------------
	public Collider GetCollider()
	{
		return m_collider;
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  初期化
		@param  none
		@retval none
	*/
	//-----------------------------------------------------------------
	void Awake()
	{
		// ゲージアニメーションをサンプルするので、自動再生を止めておく
		m_gaugeAnimation.playAutomatically		= false;
		// Stop makes sure no clip is playing before the states are configured.
		m_gaugeAnimation.Stop();

		m_gaugeAnimState_progress				= m_gaugeAnimation[m_gaugeAnimName_progress];
		// Speed 0 freezes the progress clip, so only Sample moves it.
		m_gaugeAnimState_progress.speed			= 0.0f;
		m_gaugeAnimState_progress.layer			= 0;

		// Play stops other clips in the same layer by default. Putting the colour clips on layer 1
		// keeps them from stopping the progress state on layer 0.
		m_gaugeAnimation[m_gaugeAnimName_enable].layer			= 1;
		m_gaugeAnimation[m_gaugeAnimName_disable].layer			= 1;

		// チャージアニメーションも自動再生を止めておく
		m_chargeAnimation.playAutomatically		= false;
		m_chargeAnimation.Stop();
		
		m_chargeAnimState_full					= m_chargeAnimation[m_chargeAnimName_full];
		
		// キューブアニメーションも自動再生を止めておく
		m_cubeAnimation.playAutomatically		= false;
		m_cubeAnimation.Stop();

		// The cube layers are rotation 0, scale 1, colour 2 and point-add colour 3. Each Play
		// stops only clips in its own layer, so playing the full scale stops the add-scale pulse
		// but not the rotation.
		m_cubeAnimation[m_cubeAnimName_rotation].layer			= 0;

		m_cubeAnimState_scaleFull				= m_cubeAnimation[m_cubeAnimName_scaleFull];
		m_cubeAnimState_scaleFull.layer			= 1;

		m_cubeAnimation[m_cubeAnimName_scaleAdd].layer			= 1;

		m_cubeAnimState_colorFull				= m_cubeAnimation[m_cubeAnimName_colorFull];
		m_cubeAnimState_colorFull.layer			= 2;

		m_cubeAnimation[m_cubeAnimName_colorEnable].layer		= 2;
		m_cubeAnimation[m_cubeAnimName_colorDisable].layer		= 2;
		m_cubeAnimation[m_cubeAnimName_colorAdd].layer			= 3;

		// チャージ完了アニメーションの設定
		m_chargeCompleteAnimState				= m_chargeCompleteAnimation[m_chargeCompleteAnimation.clip.name];

		m_rate									= 0.0f;
		
		m_viewRate.value						= 0.0f;
		// Poses the gauge empty from the start, since autoplay is off.
		SampleGaugeProgressAnimation(0.0f);
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  開始
		@param  none
		@retval none
	*/
	//-----------------------------------------------------------------
	void Start()
	{

	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  表示時処理
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	void OnEnable()
	{
		// Rotation runs on layer 0 alongside the colour clips, and re-enabling replays the colour
		// for the current enabled flag.
		m_cubeAnimation.Play(m_cubeAnimName_rotation);
		PlayCubeColorAnimation();
		PlayFontColorAnimation();
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  毎回処理
		@param  none
		@retval none
	*/
	//-----------------------------------------------------------------
	void Update()
	{
		// While the tween is active, each frame advances it in real time and poses the gauge at
		// its current value.
		if (m_viewRate.IsEnable())
		{
			m_viewRate.Update(BCR_TPS_Time.GetRealTime());
			SampleGaugeProgressAnimation(m_viewRate.value);
		}
		
		// Full is judged from the shown value, so after ChangeBurstPointRate(1) the full effects
		// wait until the upward tween arrives.
		if (m_viewRate.value >= 1.0f)
		{
			// Each enabled check starts its clip once instead of restarting it every frame.
			if (!m_chargeAnimState_full.enabled)
			{
				m_chargeAnimation.Play(m_chargeAnimName_full);
			}
			
			if (!m_cubeAnimState_colorFull.enabled)
			{
				m_cubeAnimation.Play(m_cubeAnimName_colorFull);
			}

			if (!m_cubeAnimState_scaleFull.enabled)
			{
				m_cubeAnimation.Play(m_cubeAnimName_scaleFull);
			}
			
			// 完了アニメーション
			if (!m_chargeCompleteAnimState.enabled)
			{
				// The completion object is switched on before its clip plays, and it is switched
				// off again after the rate falls below full and the clip wraps.
				m_chargeCompleteAnimation.gameObject.SetActive(true);
				m_chargeCompleteAnimation.Play(m_chargeCompleteAnimState.clip.name);
			}
		}else{
			// Below full, each full-state clip keeps playing until its current cycle ends and then
			// stops, so the effect is not cut off mid-loop.
			if (m_chargeAnimState_full.enabled)
			{
				if (IsAnimationLooped(m_chargeAnimState_full))
				{
					m_chargeAnimation.Stop(m_chargeAnimName_full);
				}
			}

			if (m_cubeAnimState_colorFull.enabled)
			{
				if (IsAnimationLooped(m_cubeAnimState_colorFull))
				{
					m_cubeAnimation.Stop(m_cubeAnimName_colorFull);
					// Restores the enable or disable colour now that layer 2 is free.
					PlayCubeColorAnimation();
				}
			}

			if (m_cubeAnimState_scaleFull.enabled)
			{
				if (IsAnimationLooped(m_cubeAnimState_scaleFull))
				{
					m_cubeAnimation.Stop(m_cubeAnimName_scaleFull);
				}
			}

			if (m_chargeCompleteAnimState.enabled)
			{
				if (IsAnimationLooped(m_chargeCompleteAnimState))
				{
					m_chargeCompleteAnimation.Stop();
					m_chargeCompleteAnimation.gameObject.SetActive(false);
				}
			}
		}
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  アニメーションが終了したのかの取得
		@param  a_animationState:	アニメーションステート
		@retval 終了したのか (true:終了した/false:まだ途中)
	*/
	//-----------------------------------------------------------------
	private bool IsAnimationLooped(AnimationState a_animationState)
	{
		const float rate0	= 0.0f;

		// Detects a wrap when the time modulo the length is smaller than last frame's. With length
		// 1, time 2.05 and delta 0.1, current is 0.05 and previous is 0.95, so the result is true.
		// Previous is clamped at 0 so it never goes negative.
		float	currentTime		= a_animationState.time		% a_animationState.length;
		float	prevTime		= Mathf.Max(a_animationState.time - BCR_TPS_Time.GetDeltaTime(), rate0)	% a_animationState.length;
		
		return currentTime < prevTime;
	}
}
