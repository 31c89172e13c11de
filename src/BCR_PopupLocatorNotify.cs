/*
 * Registers itself with BCR_PopupManager as the locator source on Start and clears that
 * registration with null on OnDestroy; the getters expose its serialized locators and offset.
 */
using UnityEngine;

public class BCR_PopupLocatorNotify : MonoBehaviour {

	[SerializeField]
	private Transform	m_topBackgroundLocator;
	[SerializeField]
	private Transform	m_topLocator;
	[SerializeField]
	private Transform	m_bottomLocator;
	[SerializeField]
	private int			m_topBackgroundOffset;

	public Transform GetTopBackgroundLocator()
	{
		return m_topBackgroundLocator;
	}

	public Transform GetTopLocator()
	{
		return m_topLocator;
	}

	public Transform GetBottomLocator()
	{
		return m_bottomLocator;
	}

	public int GetTopBackgroundOffset()
	{
		return m_topBackgroundOffset;
	}

	void Start () {
		if(BCR_PopupManager.Instance != null)
		{
			BCR_PopupManager.Instance.SetLocatorNortify( this );
		}
	}


	void OnDestroy() {
		// The null check lets destruction proceed when the manager is already gone.
		if(BCR_PopupManager.Instance != null)
		{
			BCR_PopupManager.Instance.SetLocatorNortify( null );
		}
	}
}
