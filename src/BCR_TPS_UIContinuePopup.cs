/*
 * Holds the labels of a continue popup and writes its message and gold amounts into them as plain
 * text.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIContinuePopup")]
public class BCR_TPS_UIContinuePopup : MonoBehaviour
{
	public UILabel m_messageLabel;
	public UILabel m_nowGoldLabel;
	public UILabel m_beforeGoldLabel;
	public UILabel m_afterGoldLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetMessage(string a_message)
	{
		m_messageLabel.text = a_message;
	}

	public void SetNowGold(int a_gold)
	{
		m_nowGoldLabel.text = a_gold.ToString();
		// Copying the current-gold text makes the before label equal the current amount.
		m_beforeGoldLabel.text = m_nowGoldLabel.text;
	}

	public void SetAfterGold(int a_gold)
	{
		m_afterGoldLabel.text = a_gold.ToString();
	}
}
