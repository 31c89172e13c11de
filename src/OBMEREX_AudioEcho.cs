/*
 * Wraps one AudioEchoFilter component and tracks whether this wrapper has switched it on. Begin
 * stores the component, enables it and sets the state to Echo; End disables it and returns the
 * state to None. EnableFilter and DisableFilter toggle the component without changing that state.
 * The nested Parameter class holds the four echo settings, taken from defaults, from explicit
 * values or from a live filter, so they can be reapplied elsewhere.
 */
using UnityEngine;

//----------------------------------------------------------------------------
/// <summary>
/// エコークラス
/// </summary>
//----------------------------------------------------------------------------
public class OBMEREX_AudioEcho : OBMEREX_AudioFilter
{
    /// <summary>パラメータ</summary>
    public class Parameter
    {
	    public float delay;
	    public float decayRatio;
	    public float wetMix;
	    public float dryMix;

	    public Parameter()
	    {
		    // Defaults: 500 ms delay, half decay per repeat, and full wet and dry mix.
		    delay		= 500.0f;
		    decayRatio	= 0.5f;
		    wetMix		= 1.0f;
		    dryMix		= 1.0f;
	    }

	    public Parameter( AudioEchoFilter _filter )
	    {
	    	// A null filter leaves every field at the float default 0, not at the values of the
	    	// parameterless constructor.
	    	if ( _filter != null )
	    	{
			    delay		= _filter.delay;
			    decayRatio	= _filter.decayRatio;
			    wetMix		= _filter.wetMix;
			    dryMix		= _filter.dryMix;
		    }
	    }

	    public Parameter( float _delay, float _decayRatio, float _wetMix, float _dryMix )
	    {
		    delay		= _delay;
		    decayRatio	= _decayRatio;
		    wetMix		= _wetMix;
		    dryMix		= _dryMix;
	    }
    }

    /// <summary>状態</summary>
    public	enum	State
    {
        None	= 0,	//!< フィルタなし
        Echo,			//!< エコー
	};

	/// <summary>エコーフィルタ</summary>
	private AudioEchoFilter m_echoFilter;

    /// <summary>状態</summary>
    private State m_state = State.None;

    //*************************************************************************
    //!	@brief		コンストラクタ。
    //*************************************************************************
    public OBMEREX_AudioEcho() : base( 0.0f, 0.0f )
    {
        m_state	= State.None;
    }

    //*************************************************************************
    //!	@brief		エコーフィルタのインスタンスを返す。
    //! @retval		エコーフィルタインスタンス
    //*************************************************************************
    public AudioEchoFilter GetEchoFilter()
    {
        return m_echoFilter;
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
    //!	@brief		エコーしているか
    //! @retval		エコーしてる
    //! @retval		していない
    //*************************************************************************
    public bool IsEcho()
    {
        return m_state == State.Echo;
    }

    //*************************************************************************
    //!	@brief		開始。
    //! @param[in]	filter	エコーフィルタ
    //*************************************************************************
    public AudioEchoFilter Begin( AudioEchoFilter filter )
	{
		m_echoFilter	= filter;

		// The component is dereferenced here, so filter must not be null.
		m_echoFilter.enabled = true;

        m_state         = State.Echo;

		return m_echoFilter;
	}

    //*************************************************************************
    //!	@brief		終了。
    //*************************************************************************
    public override void End()
	{
        // フィルタオフ
        DisableFilter();

        // The state is reset only after DisableFilter, because DisableFilter returns early unless
        // the state is still Echo. Swapping the two lines would leave the component enabled.
        m_state = State.None;
	}

    //*************************************************************************
    //!	@brief		更新
    //! @param[in]	_deltaTime	フレーム差分
    //*************************************************************************
    public void Update( float _deltaTime )
    {}

    //*************************************************************************
    //!	@brief		エコーフィルタを無効
    //*************************************************************************
    public override void DisableFilter()
    {
        // A wrapper that was never begun, or has already ended, leaves the component untouched.
        if ( !IsEcho() ) return;

        if ( m_echoFilter != null )
        {
            m_echoFilter.enabled = false;
        }
    }

    //*************************************************************************
    //!	@brief		エコーフィルタを有効
    //*************************************************************************
    public override void EnableFilter()
    {
        // There is no state check here, so the component can be re-enabled after End while IsEcho
        // still reports false.
        if ( m_echoFilter != null )
        {
            m_echoFilter.enabled = true;
        }
    }
}
