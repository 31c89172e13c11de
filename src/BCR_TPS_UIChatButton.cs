/*
 * Greys out a chat button for a set duration after Disable, during which Raycast reports no hit;
 * once the deadline passes, Update re-enables it and restores white.
 */
using UnityEngine;

public class BCR_TPS_UIChatButton : BCR_TPS_UITouchable {
	[SerializeField] OBMEREX_MeshModifier m_button;
	float m_disableTime;
	bool m_enabled = true;

	public override bool Raycast(Ray a_ray) {
		if(IsInDisablePeriod()) { return false; }
		return base.Raycast(a_ray);
	}

	public void SetVisible(bool a_enabled) {
		gameObject.SetActive(a_enabled);
	}

	public void Enable() {
		m_enabled = true;
		m_button.SetColor(Color.white);
	}

	public void Disable(float a_disableDuration) {
		m_disableTime = BCR_TPS_Time.GetTime() + a_disableDuration;
		m_enabled = false;
		m_button.SetColor(Color.gray);
	}

	void Update() {
		if(!m_enabled && !IsInDisablePeriod()) { Enable(); }
	}

	bool IsInDisablePeriod() {
		// The inclusive compare keeps the button blocked at the exact deadline.
		return BCR_TPS_Time.GetTime() <= m_disableTime;
	}
}
