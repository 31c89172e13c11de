/*
 * Slides a chat message and its icon frame along local X from m_start to m_end over m_duration
 * seconds of real time. When the elapsed fraction reaches 1, playing ends and the next Update
 * deactivates the object.
 */
using UnityEngine;

public class BCR_TPS_UIChatLabel : MonoBehaviour {
	[SerializeField] UILabel m_label;
	[SerializeField] OBMEREX_UVFrameAnimation m_icon;

	Transform m_transform;
	[SerializeField] float m_start = 500;
	[SerializeField] float m_end   = -500;
	[SerializeField] float m_duration = 4.0f;
	bool m_playing = false;
	float m_startTime = 0;

	public void Play(string a_message, int a_iconIndex) {
		gameObject.SetActive(true);
		m_label.text = a_message;
		m_icon.SetFrame(a_iconIndex);
		m_transform.SetLocalPositionX(m_start);
		m_startTime = BCR_TPS_Time.GetRealTime();
		m_playing = true;
	}

	public void Stop() {
		gameObject.SetActive(false);
	}

	public bool IsPlaying() {
		return m_playing;
	}

	void Awake() {
		m_transform = GetComponent<Transform>();
	}

	void Start() {}

	void Update() {
		if(!m_playing) {
			Stop();
			return;
		}
		// With the defaults, 2 s after Play gives time 0.5, so the label sits at X 0, halfway
		// between 500 and -500.
		float time = (BCR_TPS_Time.GetRealTime() - m_startTime) / m_duration;
		if(time >= 1) {
			time = 1;
			m_playing = false;
		}
		float posX = Mathf.Lerp(m_start, m_end, time);
		m_transform.SetLocalPositionX(posX);
	}
}
