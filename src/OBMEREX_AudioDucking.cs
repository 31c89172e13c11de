/*
 * Produces a volume multiplier that fades from 1.0 down to volumePercentage, holds there, and
 * fades back to 1.0, timed with realtimeSinceStartup. A duck can start through Ducking only after
 * DuckingReady has set the ready flag. Update must be called repeatedly to move through None,
 * DuckedIn, Ducked and DuckedOut and to refresh the volume. Absolute times live in the inherited
 * inTime, outTime and endTime fields. An out or end time of -1 means none has been scheduled, and
 * End only acts on ducks in that unscheduled case.
 */
using UnityEngine;

//----------------------------------------------------------------------------
/// <summary>
/// ダッキング
/// </summary>
//----------------------------------------------------------------------------
public class OBMEREX_AudioDucking : OBMEREX_AudioFilter
{
    /// <summary>状態</summary>
    public	enum	State
    {
        None	= 0,	//!< フィルタなし
        DuckedIn,		//!< ダッキングイン
        Ducked  ,		//!< ダッキング中
        DuckedOut,		//!< ダッキングアウト
	};

    /// <summary>
    /// Target multiplier while fully ducked. Update interpolates between this value and 1.0.
    /// </summary>
    public float  volumePercentage;
    
    /// <summary>
    /// Current multiplier returned by GetVolume, and 1.0 whenever no duck is active.
    /// </summary>
    private float m_volume; 

    /// <summary>準備できているか</summary>
    private bool m_isReady;

    /// <summary>状態</summary>
    private State m_state = State.None;

    //*************************************************************************
    //!	@brief		コンストラクタ。
    //! @param[in]	_volumePercentage	ダッキングの音量割合
    //! @param[in]	_inDuration			インタイムの時間
    //! @param[in]	_outDuration		アウトタイムの時間
    //*************************************************************************
    public OBMEREX_AudioDucking( float _volumePercentage, float _inDuration, float _outDuration ) : base( _inDuration, _outDuration )
    {
        // ダッキングかけてなかったら 1.0f にしておく
        m_volume = 1.0f;
    	volumePercentage	= _volumePercentage;
        m_state			= State.None;
    }

    //*************************************************************************
    //!	@brief		音量
    //! @param[in]	_volume	音量
    //*************************************************************************
    public void SetVolume( float _volume )
    {
        m_volume = _volume;
    }

    //*************************************************************************
    //!	@brief		音量を返す。
    //! @retval		音量
    //*************************************************************************
    public float GetVolume()
    {
        return m_volume;
    }

    //*************************************************************************
    //!	@brief		状態を返す。
    //! @retval		状態
    //*************************************************************************
    public State GetState()
    {
        return m_state;
    }

    //*************************************************************************
    //!	@brief		ダッキングしているか
    //! @retval		ダッキングしてる
    //! @retval		してない
    //*************************************************************************
    public bool IsDucking()
    {
        return ( m_state == State.DuckedIn  ||
                 m_state == State.Ducked    ||
                 m_state == State.DuckedOut );
    }

    //*************************************************************************
    //!	@brief		ダッキングする準備ができているか
    //! @retval		できてる
    //! @retval		できてない
    //*************************************************************************
    public bool IsDuckingReady()
    {
        return ( m_isReady == true );
    }

    //*************************************************************************
    //!	@brief		ダッキングの準備をする。
    //! @param[in]	_volumePercentage	ダッキングの音量割合
    //! @param[in]	_inDuration			インタイムの時間
    //! @param[in]	_outDuration		アウトタイムの時間
    //*************************************************************************
    public void DuckingReady( float _volumePercentage, float _inDuration, float _outDuration )
    {
        // Only records the settings. No fade happens until a Ducking call starts one and Update
        // runs.
        m_isReady           = true;
        volumePercentage    = _volumePercentage;
        inDuration          = _inDuration;
        outDuration         = _outDuration;
    }

    //*************************************************************************
    //!	@brief		ダッキングの準備を終わらせる
    //*************************************************************************
    public void DuckingReadyEnd()
    {
        m_isReady = false;
    }

    //*************************************************************************
    //!	@brief		ダッキングを始める
    //*************************************************************************
    public void Ducking()
    {
        // 準備が終わってなかったらやらない
        if ( !IsDuckingReady() ) return;

        if ( IsDucking() ) return;

        m_isReady       = true;
        m_state			= State.DuckedIn;
        // inTime is absolute: the real-time moment at which the fade-in ends.
        inTime			= UnityEngine.Time.realtimeSinceStartup + inDuration;

        // Out and end times are passed as -1, so this duck has no scheduled end and End is allowed
        // to stop it.
        SetTime( inDuration, outDuration, inTime, -1.0f, -1.0f );
    }

    //*************************************************************************
    //!	@brief		ダッキングを始める
    //*************************************************************************
    public void Ducking( float _volumePercentage, float _inDuration, float _outDuration )
    {
        // 準備が終わってなかったらやらない
        if ( !IsDuckingReady() ) return;

        if ( IsDucking() ) return;

        m_isReady         = true;
        volumePercentage  = _volumePercentage;
        m_state           = State.DuckedIn;
        // Same as the parameterless overload, but the ratio and in duration come from the
        // arguments instead of DuckingReady.
        inTime            = UnityEngine.Time.realtimeSinceStartup + _inDuration;

        SetTime( _inDuration, _outDuration, inTime, -1.0f, -1.0f );
    }

    //*************************************************************************
    //!	@brief		ダッキングする。
    //*************************************************************************
    public void DuckingForTime( float _volumePercentage, float _inDuration, float _outDuration, float _duckedTime )
    {
		// 準備中ならパス
		if ( IsDuckingReady() ) return;

		// ダッキング中らパス
		if ( IsDucking() ) return;

		m_isReady		= true;
		volumePercentage= _volumePercentage;
		inTime			= UnityEngine.Time.realtimeSinceStartup + _inDuration;
		// Example: now 10.0, _inDuration 0.2, _duckedTime 1.0 and _outDuration 0.3 give inTime
		// 10.2, outTime 11.2 and an end time of 11.5.
		outTime		    = inTime + _duckedTime;

        SetTime( _inDuration, _outDuration, inTime, outTime, outTime + _outDuration );

        // Because out and end times are set here, End refuses to cut this duck short, and it runs
        // its full schedule.
        m_state         = State.DuckedIn;
    }

    //*************************************************************************
    //!	@brief		ダッキング解除。
    //*************************************************************************
    public override void End()
	{
		// 準備が終わっていないのでパス
		if ( !IsDuckingReady() ) return;

		// ダッキングしていないのでパス
		if ( !IsDucking() ) return;

		// もう inTime が来て　outTime が設定されていたらパス
		if ( outTime != -1.0f || endTime != -1.0f ) return;

		base.End();
	}

    //*************************************************************************
    //!	@brief		更新
    //*************************************************************************
    public void Update()
    {
        // One clock reading is shared by every check in this call, so all the phase tests compare
        // against the same moment.
        float nowTime = UnityEngine.Time.realtimeSinceStartup;

        switch ( m_state )
        {
            case State.DuckedIn:

                if ( nowTime <= GetInTime() )
                {
                    // 時間の割合 
                    float pct = Mathf.Clamp01( (float)( GetInTime() - nowTime ) / GetInDuration() );

                    SetVolume( Mathf.Lerp( volumePercentage, 1.0f, pct ) );
                }
                else
                {
                    // Only the state changes on the first Update past inTime. The Ducked case
                    // writes the ducked level on the next Update.
                    m_state = State.Ducked;
                }

                break;

            case State.Ducked   :
                
                SetVolume( volumePercentage );

                // With no out time scheduled, the duck stays in Ducked on every Update.
                if ( GetOutTime() > 0.0f )
                {
                    if( nowTime >= GetOutTime() )
                    {
                        m_state = State.DuckedOut;
                    }
                }

                break;

            case State.DuckedOut:

                // Checked before the fade, so an Update arriving after the end time jumps straight
                // to 1.0.
                if ( nowTime >= GetEndTime() )
                {
                    SetVolume( 1.0f );

                    // Resetting to -1 marks the next duck as unscheduled, which End requires.
                    outTime = -1.0f;
                    endTime = -1.0f;

                    m_state = State.None;
                }
                else if (nowTime >= GetOutTime())
                {
                    // 時間の割合 
                    float pct = Mathf.Clamp01( (float)( nowTime - GetOutTime() ) / GetOutDuration() );

                    SetVolume( Mathf.Lerp( volumePercentage, 1.0f, pct ) );
                }

                break;

            default:

                   // While idle, the multiplier is forced back to 1.0 on each Update.
                   SetVolume( 1.0f );

                break;
        }
    }

    /// <summary>
    /// Ducking changes only the volume value and holds no filter component, so the inherited
    /// toggles do nothing here.
    /// </summary>
    public override void DisableFilter() {}
    public override void EnableFilter()  {}
}
