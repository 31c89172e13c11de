/*
 * Groups the audio objects of one category so that volume, ducking and filters can be driven for
 * all of them together. A category counts as loaded while at least one controller name added by
 * Load remains in its set, and it returns to unloaded only when UnLoad has removed every such
 * name. Each filter request sets a bit in m_filterState and keeps the parameters it used. Filter,
 * run from Update and from AddPlayList, then uses those bits and parameters to give the same
 * lowpass, echo or reverb to objects that join the play list later. Ducking is handed to a single
 * OBMEREX_AudioDucking, whose current multiplier the category exposes through GetDuckingVolume.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//----------------------------------------------------------------------------
/// <summary>
/// オーディオカテゴリ
/// </summary>
//----------------------------------------------------------------------------
public class OBMEREX_AudioCategory
{
    /// <summary>音の状態</summary>
    public	enum	State
    {
        None	= 0,	//!< ロード前
        Load,			//!< ロード後
	};

	/// <summary>フィルタの状態</summary>
	[Flags]
	public enum FilterState : int
    {
		None	= 0,	//!< フィルタなし
        Lowpass	= 1,	//!< ローパス
        Highpass= 2,	//!< ハイパス
        Echo	= 4,	//!< エコー
        Reverb	= 8,	//!< リバーブ
        /// <summary>
        /// All is 1+2+4+8 = 15, the four single bits combined. Passing it to HasFlag tests whether
        /// any filter is on, not whether all of them are.
        /// </summary>
        All		= 15,	//!< 全フィルタ
	};

	/// <summary>カテゴリ名</summary>
	public string name;
    
    /// <summary>カテゴリ音量</summary>
    public float volume;
    
    /// <summary>再生リスト</summary>
    public List<OBMEREX_AudioObject> m_playList;

    /// <summary>再生数</summary>
    public int m_playListCount;

    /// <summary>重音数</summary>
    public int m_polyphony;

    /// <summary>状態</summary>
    private State m_state;

	/// <summary>フィルタの状態</summary>
	private FilterState m_filterState;

    /// <summary>使っているオーディオコントローラ</summary>
    private readonly HashSet<string> m_audioController = new HashSet<string>();

    /// <summary>カテゴリパラメータ</summary>
    private OBMEREX_List_AudioCategory m_parameter = null;

    /// <summary>ダッキング</summary>
    private OBMEREX_AudioDucking m_ducking = null;

    /// <summary>ローパス</summary>
    private OBMEREX_AudioHighLowPass.Parameter m_lowpassParameter;

	/// <summary>エコー</summary>
	private OBMEREX_AudioEcho.Parameter m_echoParameter;

	/// <summary>リバーブ</summary>
	private OBMEREX_AudioReverb.Parameter m_reverbParameter;

    /// <summary>独立ダッキング</summary>
    private bool m_duckingIndependency;
    //*************************************************************************
    //!	@brief		コンストラクタ。
    //! @param[in]	name	カテゴリの名前
    //! @param[in]	volume	カテゴリの音量
    //! @param[in]	polyphony	重音数
    //*************************************************************************
    public OBMEREX_AudioCategory( string _categoryName, float _categoryVolume, int _polyphony, OBMEREX_List_AudioCategory _param )
    {
    	name	= _categoryName;
    	volume	= _categoryVolume;
    	m_playList				= new List<OBMEREX_AudioObject>();
    	m_polyphony				= _polyphony;
    	// Every category starts with its own ducking object, using a 0.5 volume ratio and 0.2
    	// second in and out durations until DuckingReady replaces them.
    	m_ducking				= new OBMEREX_AudioDucking(0.5f, 0.2f, 0.2f);
        // The parameter object is kept by reference and read again by SetDefaultVolume, which
        // dereferences it, so that method needs it to be non-null.
        m_parameter				= _param;
		// No filter bit is set yet, so Filter returns at once until one of the filter methods
		// runs. m_state keeps its default value, None.
		m_filterState			= FilterState.None;
	}

    //*************************************************************************
    //!	@brief		名前を返す。
    //! @retval		音量
    //*************************************************************************
    public string GetName()
    {
        return name;
    }

    //*************************************************************************
    //!	@brief		音量を返す。
    //! @retval		音量
    //*************************************************************************
    public float GetVolume()
    {
		return volume;
    }

    //*************************************************************************
    //!	@brief		重音数を返す。
    //! @retval		重音数
    //*************************************************************************
    public int GetPolyphony()
    {
		return m_polyphony;
    }

    //*************************************************************************
    //!	@brief		再生リストを返す。
    //! @retval		再生リスト
    //*************************************************************************
    public List<OBMEREX_AudioObject> GetPlayList()
    {
		return m_playList;
    }

    //*************************************************************************
    //!	@brief		再生リストの数を返す。
    //! @retval		再生リストの数
    //*************************************************************************
    public int GetPlayListCount()
    {
		// Returns the count cached by AddPlayList and RemovePlayList rather than counting the list
		// on each call.
		return m_playListCount;
    }

    //*************************************************************************
    //!	@brief		ダッキング音量を返す。
    //! @retval		ダッキング音量
    //*************************************************************************
    public float GetDuckingVolume()
    {
        // Stays at 1.0 while no duck runs, because the ducking object starts at 1.0 and its Update
        // writes 1.0 in the idle state.
        return m_ducking.GetVolume();
    }

    //*************************************************************************
    //!	@brief		ダッキングフィルタをかけているか。
    //! @retval		true	ダッキングフィルタ中
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsDucking()
    {
        // True in any of the DuckedIn, Ducked or DuckedOut phases, so the Ducking overloads below
        // also refuse to start while a duck is still fading back out.
        return m_ducking.IsDucking();
    }

    //*************************************************************************
    //!	@brief		ダッキングフィルタをかける準備ができているか
    //! @retval		true	できている
    //! @retval		false	まだ
    //*************************************************************************
    public bool IsDuckingReady()
    {
        return m_ducking.IsDuckingReady();
    }

    //*************************************************************************
    //!	@brief		ローパスフィルタをかけているか
    //! @retval		true	ローパスフィルタ中
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsLowpass()
    {
		// Reads only the lowpass bit of m_filterState, which LowpassFilter sets and
		// LowpassFilterEnd clears. It says nothing about the state of the individual objects.
		return HasFlag( FilterState.Lowpass );
    }

    //*************************************************************************
    //!	@brief		ハイパスフィルタをかけているか
    //! @retval		true	ハイパスフィルタ中
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsHighpass()
    {
		return HasFlag( FilterState.Highpass );
    }

    //*************************************************************************
    //!	@brief		エコーフィルタをかけているか
    //! @retval		true	エコーフィルタ中
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsEcho()
    {
		return HasFlag( FilterState.Echo );
    }

    //*************************************************************************
    //!	@brief		リバーブフィルタをかけているか
    //! @retval		true	入っている
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsReverb()
    {
		return HasFlag( FilterState.Reverb );
    }

    //*************************************************************************
    //!	@brief		ロードされているか
    //! @retval		true	ロード済み
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsLoad()
    {
        // State.Load is set by Load and cleared by UnLoad only once no controller name remains.
        return ( m_state == State.Load );
    }

    //*************************************************************************
    //!	@brief		ダッキング独立しているか
    //! @retval		true	ダッキング独立
    //! @retval		false	そうでない
    //*************************************************************************
    public bool IsDuckingIndependency()
    {
        return m_duckingIndependency;
    }

    //*************************************************************************
    //!	@brief		音量を返す。
    //! @param[in]	volume	音量
    //*************************************************************************
    public void SetVolume( float _volume )
    {
		volume = _volume;
    }

    //*************************************************************************
    //!	@brief		パラメータを返す。
    //! @retval		パラメータ
    //*************************************************************************
    public OBMEREX_List_AudioCategory GetParameter()
    {
    	return m_parameter;
    }

    //*************************************************************************
    //!	@brief		ローパスパラメータを返す。
    //! @retval		ローパスパラメータ
    //*************************************************************************
    public OBMEREX_AudioHighLowPass.Parameter GetHighLowpassParameter()
    {
    	return m_lowpassParameter;
    }

    //*************************************************************************
    //!	@brief		エコーパラメータを返す。
    //! @retval		エコーパラメータ
    //*************************************************************************
    public OBMEREX_AudioEcho.Parameter GetEchoParameter()
    {
    	return m_echoParameter;
    }

    //*************************************************************************
    //!	@brief		リバーブパラメータを返す。
    //! @retval		リバーブパラメータ
    //*************************************************************************
    public OBMEREX_AudioReverb.Parameter GetReverbParameter()
    {
    	return m_reverbParameter;
    }

    //*************************************************************************
    //!	@brief		カテゴリをロードする。
    //! @param[in]	_audioControllerName	オーディオコントローラ名
    //*************************************************************************
    public void Load( string _audioControllerName )
    {
    	m_state = State.Load;
        // A HashSet keeps each controller name once. Loading twice from the same controller and
        // then unloading once therefore leaves the category unloaded.
        m_audioController.Add( _audioControllerName );
    }

    //*************************************************************************
    //!	@brief		カテゴリをアンロードする。
    //! @param[in]	_audioControllerName	オーディオコントローラ名
    //*************************************************************************
    public void UnLoad( string _audioControllerName )
    {
        m_audioController.Remove( _audioControllerName );

        // Example: Load("A"), Load("B"), UnLoad("A") leaves "B" in the set, so the category stays
        // loaded until UnLoad("B") runs.
        if ( m_audioController.IsNullOrEmpty() )
        {
            m_state = State.None;
        }
    }

    //*************************************************************************
    //!	@brief		カテゴリを更新する。
    //!	@param[in]	_deltaTime	フレーム差分
    //*************************************************************************
    public void Update( float _deltaTime )
    {
        // ダッキングの更新
        UpdateDucking();

        // フィルタ
        Filter();
    }

    //*************************************************************************
    //!	@brief		デフォルトの音量にする。
    //*************************************************************************
    public void SetDefaultVolume()
    {
        // Restores the volume from the category parameter given to the constructor, which undoes
        // any SetVolume call.
        volume = m_parameter.volume;
    }

    //*************************************************************************
    //!	@brief		フィルタをかける。
    //*************************************************************************
    public void Filter()
    {
		// Returns at once when none of the lowpass, echo or reverb bits is set, so an unfiltered
		// category does no per-object work.
		if ( !IsLowpass() && !IsEcho() && !IsReverb() ) return;

        // Each object is checked on its own. Objects that already report a given filter are left
        // as they are, and only those without it receive it.
        foreach ( OBMEREX_AudioObject obmerexAO in m_playList )
        {
			if ( IsLowpass() )
			{
				if ( !obmerexAO.IsLowpass() )
				{
					// The stored parameter lets objects that were not in the list when the filter
					// was requested get the same settings. LowpassFilterEnd clears it together
					// with the bit.
					if ( m_lowpassParameter != null )
					{
						// Reapplies the stored cutoff and resonance with in and out durations of
						// 0, not with the durations kept in the parameter.
						obmerexAO.LowpassFilter( m_lowpassParameter.cutoffFrequency, m_lowpassParameter.lowpassResonanceQ, 0.0f, 0.0f );
					}
				}
			}

			if ( IsEcho() )
			{
				if ( !obmerexAO.IsEcho() )
				{
					if ( m_echoParameter != null )
					{
						// Uses the four echo values remembered by either Echo overload. For
						// example, after Echo(300, 0.4, 1, 1) a newly added object gets a 300
						// delay and a 0.4 decay.
						obmerexAO.Echo( m_echoParameter.delay, m_echoParameter.decayRatio, m_echoParameter.wetMix, m_echoParameter.dryMix );
					}
				}
			}

			if ( IsReverb() )
			{
				if ( !obmerexAO.IsReverb() )
				{
					if ( m_reverbParameter != null )
					{
						// The same parameter instance is passed to every object that needs reverb.
						obmerexAO.Reverb( m_reverbParameter );
					}
				}
			}
        }
    }

    //*************************************************************************
    //!	@brief		再生リストを追加する。
    //! @param[in]	obmerexAO	オーディオ
    //*************************************************************************
    public void AddPlayList( OBMEREX_AudioObject obmerexAO )
    {
		// The list accepts duplicates, so adding an object twice gives it two entries.
		// RemovePlayList then removes only one of them.
		m_playList.Add( obmerexAO );
		// The count is refreshed before Filter runs, so a filter applied to the new object already
		// sees the updated count through GetPlayListCount.
		m_playListCount = m_playList.Count;

		// フィルタかける
		Filter();
    }

    //*************************************************************************
    //!	@brief		再生リストを削除する。
    //! @param[in]	obmerexAO	オーディオ
    //*************************************************************************
    public void RemovePlayList( OBMEREX_AudioObject obmerexAO )
    {
		// List.Remove drops only the first matching entry and does nothing if the object is
		// absent. Any filter on the removed object is left in place.
		m_playList.Remove( obmerexAO );

		m_playListCount = m_playList.Count;
    }

    //*************************************************************************
    //!	@brief		ダッキングの準備を始める。
    //! @param[in]	_volumePercentage	ダッキング後の音量調整
    //! @param[in]	_inDuaration		ダッキングエフェクトのかかる時間
    //! @param[in]	_outDuaration		ダッキングエフェクトの切れる時間
    //*************************************************************************
    public void DuckingReady( float _volumePercentage, float _inDuaration, float _outDuaration )
    {
        // Only stores the ratio and durations and raises the ready flag. Nothing fades until a
        // Ducking call follows.
        m_ducking.DuckingReady( _volumePercentage, _inDuaration, _outDuaration );
    }

    //*************************************************************************
    //!	@brief		ダッキングの準備を終わらせる
    //*************************************************************************
    public void DuckingReadyEnd()
    {
        m_ducking.DuckingReadyEnd();
    }

    //*************************************************************************
    //!	@brief		ダッキングする。
    //*************************************************************************
    public void Ducking()
    {
        // Starts only if DuckingReady ran earlier and no duck is in progress. The ducking object
        // checks both conditions itself.
        m_ducking.Ducking();
    }

    //*************************************************************************
    //!	@brief		ダッキングする。
    //*************************************************************************
    public void Ducking( float _volumePercentage, float _inDuaration, float _outDuaration )
    {
        // Prevents an active duck from being restarted mid-fade. The ducking object then also
        // requires its ready flag before starting.
        if ( IsDucking() ) return;

        m_ducking.Ducking( _volumePercentage, _inDuaration, _outDuaration );
    }

    //*************************************************************************
    //!	@brief		時間までダッキングする。
    //*************************************************************************
    public void DuckingForTime( float _volumePercentage, float _inDuaration, float _outDuaration, float _duckedTime )
    {
        // Refuses while a duck is running. Whether the timed duck then starts depends on the
        // ready-flag check inside the ducking object.
        if ( IsDucking() ) return;

        m_ducking.DuckingForTime( _volumePercentage, _inDuaration, _outDuaration, _duckedTime );
    }

    //*************************************************************************
    //!	@brief		ダッキングを終了。
    //*************************************************************************
    public void DuckingEnd()
    {
        // This guard only covers the case where nothing is ducking. OBMEREX_AudioDucking.End can still
        // refuse once an out time has been set.
        if ( !IsDucking() ) return;

        m_ducking.End();
    }

    //*************************************************************************
    //!	@brief		更新
    //*************************************************************************
    private void UpdateDucking()
    {
        // Advances the ducking phases against realtimeSinceStartup, independent of the deltaTime
        // passed to Update.
        m_ducking.Update();
    }

    //*************************************************************************
    //!	@brief		ダッキングの独立性
    //*************************************************************************
    public void SetDuckingIndependency( bool _independency )
    {
        m_duckingIndependency = _independency;
    }

    //*************************************************************************
    //!	@brief		ローパスフィルタ。
    //! @param[in]	_inDuration		フィルタエフェクトのかかる時間
    //! @param[in]	_outDuration	フィルタエフェクトの切れる時間
    //*************************************************************************
	public void LowpassFilter( float _inDuration, float _outDuration )
	{
		// A lowpass already active on the category is not replaced. LowpassFilterEnd must run
		// first to change its settings.
		if ( IsLowpass() ) return;

		AudioLowPassFilter filter = null;

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsLowpass() ) continue;

			// フィルタかける
			filter = playList.LowpassFilter( _inDuration, _outDuration );
		}

		// プレイリストが０の場合は適当に一つインスタンスを取得
		// フィルタをクリアしたあと、次の同じような音に直ぐフィルタをかけたい
		// そのため、パラメータだけ保存しておく
		if ( filter == null && m_playList.IsNullOrEmpty() == false )
		{
			// If every object already had a lowpass, the loop produced no component, so the first
			// object's component supplies the values to remember. With an empty list the filter
			// stays null.
			filter = m_playList[ 0 ].GetLowpassFilter();
		}

		// This stored parameter is what Filter later applies to objects that have no lowpass yet.
		m_lowpassParameter = new OBMEREX_AudioHighLowPass.Parameter( filter, _inDuration, _outDuration );

		// The bit is set even when the play list is empty, so the first object added afterwards
		// receives the filter through AddPlayList.
		m_filterState |= FilterState.Lowpass;
	}

    //*************************************************************************
    //!	@brief		ローパスフィルタ。
    //! @param[in]	_cutoffFrequency	カットオフ周波数
    //! @param[in]	_lowpassResonaceQ	ローパスの共振
    //! @param[in]	_inDuration			フィルタエフェクトのかかる時間
    //! @param[in]	_outDuration		フィルタエフェクトの切れる時間
    //*************************************************************************
	public void LowpassFilter( float _cutoffFrequency, float _lowpassResonaceQ, float _inDuration, float _outDuration )
	{
		if ( IsLowpass() ) return;

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsLowpass() ) continue;

			// フィルタかける
			playList.LowpassFilter( _cutoffFrequency, _lowpassResonaceQ, _inDuration, _outDuration );
		}

		// Cutoff and resonance are stored as plain values, so no filter component is needed to
		// remember them.
		m_lowpassParameter = new OBMEREX_AudioHighLowPass.Parameter( _cutoffFrequency, _lowpassResonaceQ, _inDuration, _outDuration );

		m_filterState |= FilterState.Lowpass;
	}

    //*************************************************************************
    //!	@brief		ローパスフィルタ終了。
    //*************************************************************************
	public void LowpassFilterEnd()
	{
		// フィルタ解除
		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
            // Called for every object without checking its own state. Unlike EchoEnd and
            // ReverbEnd, this method has no early return when the lowpass bit is clear.
            playList.LowpassFilterEnd();
		}

		m_lowpassParameter = null;

		// Example: with lowpass, echo and reverb on, the state is 1+4+8 = 13. Clearing bit 1
		// leaves 12, so echo and reverb stay active.
		m_filterState &= ~FilterState.Lowpass;
	}

    //*************************************************************************
    //!	@brief		エコーフィルタ。
    //*************************************************************************
	public void Echo()
	{
		// An active echo is kept as is. EchoEnd must run before new settings can take effect.
		if ( IsEcho() ) return;

		AudioEchoFilter filter = null;

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsEcho() ) continue;

			// フィルタかける
			filter = playList.Echo();
		}

		// プレイリストが０の場合は適当に一つインスタンスを取得
		// フィルタをクリアしたあと、次の同じような音に直ぐフィルタをかけたい
		// そのため、パラメータだけ保存しておく
		if ( filter == null && !m_playList.IsNullOrEmpty() )
		{
			// Falls back to the first object's component when no object took a new echo in the
			// loop.
			filter = m_playList[ 0 ].GetEchoFilter();
		}

		// When no component was found, OBMEREX_AudioEcho.Parameter leaves all four values at 0
		// instead of its defaults.
		m_echoParameter = new OBMEREX_AudioEcho.Parameter( filter );

		m_filterState |= FilterState.Echo;
	}

    //*************************************************************************
    //!	@brief		エコーフィルタ。
    //! @param[in]	delay		Echo delay in ms. 10 to 5000. Default = 500.
    //! @param[in]	decayRatio	Echo decay per delay. 0 to 1. 1.0 = No decay, 0.0 = total decay ( ie simple 1 line delay ). Default = 0.5.
    //! @param[in]	wetMix		Volume of echo signal to pass to output. 0.0 to 1.0. Default = 1.0.
    //! @param[in]	dryMix		Volume of original signal to pass to output. 0.0 to 1.0. Default = 1.0.
    //*************************************************************************
	public void Echo( float _delay, float _decayRatio, float _wetMix, float _dryMix )
	{
		if ( IsEcho() ) return;

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsEcho() ) continue;

			// フィルタかける
			playList.Echo( _delay, _decayRatio, _wetMix, _dryMix );
		}

		// The explicit values are stored so that Filter can give newcomers the same delay, decay
		// and mix.
		m_echoParameter = new OBMEREX_AudioEcho.Parameter( _delay, _decayRatio, _wetMix, _dryMix );

		m_filterState |= FilterState.Echo;
	}

    //*************************************************************************
    //!	@brief		エコーフィルタ終了。
    //*************************************************************************
	public void EchoEnd()
	{
		// When the echo bit is clear this returns without touching any object, even one that
		// carries its own echo.
		if ( !IsEcho() ) return;

		// フィルタ解除
		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
            playList.EchoEnd();
		}

		// Clearing the parameter together with the bit stops Filter from applying echo to objects
		// added later.
		m_echoParameter = null;

		m_filterState &= ~FilterState.Echo;
	}

    //*************************************************************************
    //!	@brief		リバーブフィルタ。
    //*************************************************************************
	public void Reverb()
	{
		// An active reverb is kept as is. ReverbEnd must run first to replace it.
		if ( IsReverb() ) return;

		AudioReverbFilter filter = null;

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsReverb() ) continue;

			// フィルタかける
			filter = playList.Reverb();
		}

		// プレイリストが０の場合は適当に一つインスタンスを取得
		// フィルタをクリアしたあと、次の同じような音に直ぐフィルタをかけたい
		// そのため、パラメータだけ保存しておく
		if ( filter == null && !m_playList.IsNullOrEmpty() )
		{
			// Falls back to the first object's reverb component when the loop applied none, so the
			// settings can still be remembered.
			filter = m_playList[ 0 ].GetReverbFilter();
		}

		// The stored reverb parameter is what Filter passes to objects added later.
		m_reverbParameter = new OBMEREX_AudioReverb.Parameter( filter );

		m_filterState |= FilterState.Reverb;
	}

    //*************************************************************************
    //!	@brief		リバーブフィルタ。
    //! @param[in]	_parameter	リバーブパラメータ
    //*************************************************************************
	public void Reverb( OBMEREX_AudioReverb.Parameter _parameter )
	{
		// An existing reverb blocks the new parameter entirely, both on the category and on the
		// objects.
		if ( IsReverb() ) return;

		m_reverbParameter = _parameter; // リバーブGetのときパラメータ上書きのため先にパラメータセット

		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
			// もうフィルタがかかってたらパス
			if ( playList.IsReverb() ) continue;

			// フィルタかける
			playList.Reverb( _parameter );
		}

		m_reverbParameter = _parameter;

		m_filterState |= FilterState.Reverb;
	}

    //*************************************************************************
    //!	@brief		リバーブフィルタ終了。
    //*************************************************************************
	public void ReverbEnd()
	{
		// Does nothing unless the reverb bit is set, matching EchoEnd.
		if ( !IsReverb() ) return;

		// フィルタ解除
		foreach ( OBMEREX_AudioObject playList in m_playList )
		{
            playList.ReverbEnd();
		}

		// With the parameter null, Filter skips reverb even if the bit were set again without new
		// settings.
		m_reverbParameter = null;

		m_filterState &= ~FilterState.Reverb;
	}

	/// <summary>フィルタの状態説明</summary>
	private bool HasFlag( FilterState flag )
	{
		// Example: state 5 (lowpass and echo) combined with Reverb 8 gives 0, so false; combined
		// with Echo 4 gives 4, so true. Passing None always yields false.
		if ( ( m_filterState & flag ) == 0 ) return false;

		return true;
	}
}
