/*
 * Plays the mission-start transition: a wipe plays, the component waits, the wipe plays back, and
 * each step is reported to the callback given to Play. On the first frame the state goes from None
 * to Idle and the object hides. Play then starts WipeOut, and Update steps through Wait,
 * AudioStart, WipeIn and End. In End, the object stays up until the start effect's animation and
 * every roll text have stopped, then hides and returns to Idle.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIGameStart")]
public class BCR_TPS_UIGameStart : MonoBehaviour
{
	public enum Event
	{
		WipeOutStart,
		WipeOutEnd,
		WipeInStart,
		AudioStart,
		WipeInEnd
	}

	public delegate void EventCallback(Event a_event);

	private enum State
	{
		None,
		Idle,
		WipeOut,
		Wait,
		AudioStart,
		WipeIn,
		End
	}

	[SerializeField]
	private OBMEREX_UVFrameAnimation m_wipe;

	[SerializeField]
	private BCR_TPS_UIRollText[] m_rollTextArray;

	[SerializeField]
	private GameObject m_missionStartEffect;

	[SerializeField]
	private float m_waitTime;

	[SerializeField]
	private OBMEREX_UILabel m_missionGoalLabel;

	private State m_state;

	private EventCallback m_eventCallback;

	private float m_waitTimer;

	private int m_characterId;

	private void Awake()
	{
		m_state = State.None;
	}

	private void Start()
	{
	}

	private void Update()
	{
		switch (m_state)
		{
		case State.None:
			base.gameObject.SetActive(false);
			m_state = State.Idle;
			break;
		case State.Idle:
			break;
		case State.WipeOut:
			if (!m_wipe.IsPlaying())
			{
				// Once the wipe-out finishes, the character's start voice plays before the
				// callback fires.
				BCR_TPS_Audio.Instance.PlayMissionStartVoice(m_characterId);
				m_eventCallback(Event.WipeOutEnd);
				m_waitTimer = m_waitTime;
				m_state = State.Wait;
			}
			break;
		case State.Wait:
			// The wait counts down on real delta time and needs a strictly negative timer. With
			// m_waitTime 1.5, wipe-in starts after just over 1.5 seconds.
			m_waitTimer -= BCR_TPS_Time.GetRealDeltaTime();
			if (m_waitTimer < 0f)
			{
				m_eventCallback(Event.WipeInStart);
				m_wipe.PlayReverse();
				// AudioStart lasts one frame, so its event fires on the Update after the reverse
				// wipe begins.
				m_state = State.AudioStart;
			}
			break;
		case State.AudioStart:
			m_eventCallback(Event.AudioStart);
			m_state = State.WipeIn;
			break;
		case State.WipeIn:
			if (!m_wipe.IsPlaying())
			{
				m_eventCallback(Event.WipeInEnd);
				m_state = State.End;
			}
			break;
		case State.End:
		{
			// num counts the elements that are still running; hiding waits for zero.
			int num = 0;
			if (m_missionStartEffect.animation.isPlaying)
			{
				num++;
			}
			for (int i = 0; i < m_rollTextArray.Length; i++)
			{
				if (m_rollTextArray[i].IsActive())
				{
					num++;
				}
			}
			if (num == 0)
			{
				base.gameObject.SetActive(false);
				m_state = State.Idle;
			}
			break;
		}
		}
	}

	public void Play(EventCallback a_eventCallback, string a_missionText, int a_characterId)
	{
		base.gameObject.SetActive(true);
		m_eventCallback = a_eventCallback;
		m_wipe.Play();
		m_wipe.SetNormalizedTime(1f);
		m_missionStartEffect.animation.Play();
		m_characterId = a_characterId;
		BCR_TPS_Audio.Instance.Play("bd_start");
		m_missionGoalLabel.text = a_missionText;
		// The callback is invoked without a null check, so Play requires a non-null
		// a_eventCallback.
		m_eventCallback(Event.WipeOutStart);
		m_state = State.WipeOut;
	}

	private void UpdateTextRollingAudio()
	{
	}
}
