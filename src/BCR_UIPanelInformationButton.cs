/*
 * Shows one information entry as a button. Setup keeps the entry, shows its title, and shows the
 * new marker unless local save records the entry as read.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIPanelInformationButton : MonoBehaviour {

	//	ガチャ情報
	[SerializeField]
	private OBMEREX_UILabel m_label = null;

	[SerializeField]
	private GameObject m_newObj = null;

	[SerializeField]
	private BoxCollider m_collider = null;

    private Infomation m_info = null;

    public Infomation GetInfo()
    {
        return m_info;
    }

	//データをセットアップ
	public void Setup(Infomation _info)
	{
        m_info = _info;

		m_label.text = m_info.title;

        // The marker reflects only the saved read state at setup time; DeativeNew hides it
        // afterwards.
        if (BCR_LocalSaveManager.Instance.IsReadInfo(m_info.id))
        {
            m_newObj.SetActive(false);
        }
        else
        {
            m_newObj.SetActive(true);
        }
    }

	public void DeativeNew()
	{
		m_newObj.SetActive(false);
	}
}
