using UnityEngine;

/// <summary>
/// Add clip.
/// </summary>
public class BCR_UIClip : MonoBehaviour 
{
	System.Action m_callback;

	System.Action m_listTapCallback;

	/// Set the Call back method.
	public void SetAction(System.Action in_callback)
	{
		m_callback = in_callback;
	}

	/// For Clip Animation Event Call.
	public void RunAnimationEvent()
	{
		// Animation events only log when no callback is set, so a missing SetAction fails quietly.
		if (m_callback != null)
		{
			m_callback();
		}
		else
		{
			Debug.Log("m_callback == null");
		}
	}

	/// IF Click List
	/// Set the Call back method.
	public void SetActionListTap(System.Action in_callback)
	{
		m_listTapCallback = in_callback;
	}

	public void RunListTapEvent()
	{
		if (m_listTapCallback != null)
		{
			m_listTapCallback();
		}
		else
		{
			Debug.Log("m_listTapCallback == null");
		}
	}
}
