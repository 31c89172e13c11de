/*
 * Shows a mission-goal bar with one number, either a time count or a kill count, that slides in,
 * holds, slides out and then hides itself. Play decides between ignoring the request, refreshing
 * the number and restarting the hold, or restarting the whole sequence. Update advances a small
 * state machine (In, then Loop, then Out, then Stop), and each step waits on the Animation
 * component or on the unscaled clock. Stop and OnDisable both reset the shown type to None, so any
 * deactivation makes the next Play start again from the In animation.
 */
using UnityEngine;

public class BCR_TPS_UIMissionGoalNotice : MonoBehaviour
{
	private const string AnimName_In = "anim_BCF_UI_Info_bar_in";
	private const string AnimName_Loop = "anim_BCF_UI_Info_bar_loop";
	private const string AnimName_Out = "anim_BCF_UI_Info_bar_out";
	
	private const string AudioName_In		= "sys_slidein01";
	private const string AudioName_Out		= "sys_slideout01";
	private const string AudioName_TimeCountDown	= "sys_count03";
	
	private enum State
	{
		None,
		In,
		Loop,
		Out,
	}
	
	[SerializeField]
	private float m_duration = 1.1f;
	[SerializeField]
	private Animation m_animation = null;
	[SerializeField]
	private GameObject m_gameOverTimeCountLabelRoot = null;
	[SerializeField]
	private UILabel m_gameOverTimeCountLabel = null;
	[SerializeField]
	private GameObject m_gameClearTimeCountLabelRoot = null;
	[SerializeField]
	private UILabel m_gameClearTimeCountLabel = null;
	[SerializeField]
	private GameObject m_gameClearKillCountLabelRoot = null;
	[SerializeField]
	private UILabel m_gameClearKillCountLabel = null;
	/// <summary>
	/// The notice type now on screen. Stop resets it to None, and Play compares requests against it
	/// by enum order.
	/// </summary>
	private BCR_TPS_UIMissionGoalNoticeType m_nowNoticeType = BCR_TPS_UIMissionGoalNoticeType.None;
	private int	m_number = 0;
	private State m_state = State.None;
	/// <summary>
	/// The unscaled time at which Loop hands over to Out. For example, a loop starting at 10.0 with
	/// the default duration of 1.1 ends at 11.1.
	/// </summary>
	private float m_loopEndTime = 0.0f;
	
	/// <summary>
	///	再生
	/// </summary>
	public void Play( BCR_TPS_UIMissionGoalNoticeType a_noticeType, int a_number )
	{
		//番号切り替え中に、より優先度の低い表示を要求された場合は、見送る
		if( a_noticeType < m_nowNoticeType )
		{
			// A type with a lower enum value than the one shown is dropped while the current
			// notice is still running.
			return;
		}
		
		gameObject.SetActive( true );
		
		//同じ種類の表示の場合ループ再生を更新する
		if( a_noticeType == m_nowNoticeType )
		{
			//変化無しの場合は更新を見送る
			if( a_number == m_number )
			{
				// The same number again changes nothing: the text, the countdown sound and the
				// loop timer all stay as they are.
				return;
			}
			m_number = a_number;
			//数値Labelを更新する
			UpdateText();
			//ループ状態に移行する
			StartStateLoop();
			return;
		}

		//違う種類の表示の場合最初から再生する
		m_nowNoticeType	= a_noticeType;
		m_number		= a_number;
		//数値Labelを更新する
		UpdateText();
		//In状態に移行する
		StartStateIn();
	}
	/// <summary>
	///	停止
	/// </summary>
	public void	Stop()
	{
		m_state = State.None;
		m_nowNoticeType = BCR_TPS_UIMissionGoalNoticeType.None;
		m_animation.Stop();
		gameObject.SetActive( false );
	}
	
	/// <summary>
	///	数値Labelを更新する
	/// </summary>
	private void	UpdateText()
	{
		// Exactly one label root is left active for the three known types. Any other type, None
		// included, changes no label.
		switch( m_nowNoticeType )
		{
			case BCR_TPS_UIMissionGoalNoticeType.GameOverTimeCount	:
				ActivateLabel( m_gameOverTimeCountLabelRoot, m_gameOverTimeCountLabel, m_number, "INGR_MissionGoal_TimeCount" );
				m_gameClearTimeCountLabelRoot.SetActive( false );
				m_gameClearKillCountLabelRoot.SetActive( false );
				PlayTimeCountDownAudio();
				break;
			case BCR_TPS_UIMissionGoalNoticeType.GameClearTimeCount	:
				ActivateLabel( m_gameClearTimeCountLabelRoot, m_gameClearTimeCountLabel, m_number, "INGR_MissionGoal_TimeCount" );
				m_gameOverTimeCountLabelRoot.SetActive( false );
				m_gameClearKillCountLabelRoot.SetActive( false );
				PlayTimeCountDownAudio();
				break;
			case BCR_TPS_UIMissionGoalNoticeType.GameClearKillCount	:
				ActivateLabel( m_gameClearKillCountLabelRoot, m_gameClearKillCountLabel, m_number, "INGR_MissionGoal_KillCount" );
				m_gameOverTimeCountLabelRoot.SetActive( false );
				m_gameClearTimeCountLabelRoot.SetActive( false );
				break;
		}
	}
	
    private void PlayTimeCountDownAudio()
    {
        // The countdown beep plays only at 5 or below, which includes zero and negative numbers.
        if (m_number <= 5)
        {
            BCR_TPS_Audio.Instance.Play(AudioName_TimeCountDown);
        }
    }
	
	/// <summary>
	///	指定したフォーマットで数値Labelを更新する
	/// </summary>
	private void	ActivateLabel( GameObject a_root, UILabel a_label, int a_number, string a_formatKey )
	{
		a_root.SetActive( true );
		string	format	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Ingame, a_formatKey );
		// The message text must contain the literal "[Value]". Without it, the label shows the
		// format text unchanged.
		a_label.text	= format.Replace( "[Value]", a_number.ToString() );
	}
	
	void Start()
	{
		//OnDisable()用
	}
	
	void Update()
	{
		switch( m_state )
		{
			// With nothing playing, Update calls Stop, so an object switched on without Play hides
			// itself on its first frame.
			case State.None	: Stop();			break;
			case State.In	: UpdateStateIn();	break;
			case State.Loop	: UpdateStateLoop();break;
			case State.Out	: UpdateStateOut();	break;
		}
	}

	/// <summary>
	///	無効になった
	/// </summary>
	private void OnDisable()
	{
		// This also runs when a parent disables the object, which clears the type so a later Play
		// replays In.
		Stop();
	}
	
	/// <summary>
	///	In状態に移行する
	/// </summary>
	private void	StartStateIn()
	{
		m_state = State.In;
		m_animation.Play( AnimName_In );
		BCR_TPS_Audio.Instance.Play( AudioName_In );
	}
	
	/// <summary>
	///	In状態の動作
	/// </summary>
	private void	UpdateStateIn()
	{
		// Waits for the In clip to finish before starting the timed loop.
		if( m_animation.isPlaying == true )
		{
			return;
		}
		StartStateLoop();
	}
	/// <summary>
	///	ループ状態に移行する
	/// </summary>
	private void	StartStateLoop()
	{
		m_state = State.Loop;
		// The hold is timed on BCR_TPS_Time's unscaled clock rather than by counting frames.
		m_loopEndTime = BCR_TPS_Time.GetUnscaledTime() + m_duration;
		m_animation.Play( AnimName_Loop );
	}
	/// <summary>
	///	ループ状態の動作
	/// </summary>
	private void	UpdateStateLoop()
	{
		if( BCR_TPS_Time.GetUnscaledTime() < m_loopEndTime )
		{
			return;
		}
		StartStateOut();
	}
	/// <summary>
	///	Out状態に移行する
	/// </summary>
	private void	StartStateOut()
	{
		m_state = State.Out;
		m_animation.Play( AnimName_Out );
		BCR_TPS_Audio.Instance.Play( AudioName_Out );
	}
	/// <summary>
	///	Out状態の動作
	/// </summary>
	private void	UpdateStateOut()
	{
		if( m_animation.isPlaying == true )
		{
			return;
		}
		// When the Out clip ends, Stop hides the bar and resets its state.
		Stop();
	}
}
