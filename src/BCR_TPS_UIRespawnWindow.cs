using UnityEngine;

/// <summary>
/// リスポーンウィンドウ. Popup that counts down the seconds until the dead player respawns.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIRespawnWindow")]
public class BCR_TPS_UIRespawnWindow : MonoBehaviour
{
	[SerializeField] private GameObject	m_contents			= null;		// hidden while a demo plays
	[SerializeField] private UILabel	m_remainTimeLabel	= null;

	public void SetVisible( bool a_visible )
	{
		m_contents.SetActive( a_visible );
	}

	public void SetRemainTime( int a_remainTime )
	{
		m_remainTimeLabel.text = a_remainTime.ToString();
	}

	public void Close()
	{
		BCR_TPS_PopupWindow.Close();
	}
}
