using System;
using UnityEngine;

/// <summary>
/// Shows the help overlays of BCR_OverlayData. With auto overlay on, one of the current scene's
/// overlays opens once the player has not touched the screen for m_waitSeconds while no popup is
/// open. An overlay closes on a tap, after a short wait so the tap that opened it does not.
/// </summary>
public class BCR_OverlayManager : OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>
{
	[SerializeField]
	private BCR_OverlayData m_data;

	[SerializeField]
	private Transform m_parent;

	[SerializeField]
	private float m_waitSeconds = 10f;

	private const float CloseWaitSeconds = 0.5f;

	private bool m_auto;
	private bool m_off;
	private float m_idleTime;
	private float m_openTime;
	private GameObject m_overlay;
	private Action m_onClose;

	/// <summary>
	/// Turns the automatic scene overlays on or off; the config's overlay help switch.
	/// </summary>
	public void SetAutoOverlay(bool _enabled)
	{
		m_auto = _enabled;
		CntReset();
	}

	/// <summary>
	/// Starts the idle time again, e.g. when the player types.
	/// </summary>
	public void CntReset()
	{
		m_idleTime = 0f;
	}

	/// <summary>
	/// Closes the overlay and holds the automatic ones until OverlayOn, e.g. while a web view is
	/// open.
	/// </summary>
	public void OverlayOff()
	{
		m_off = true;
		Close();
	}

	public void OverlayOn()
	{
		m_off = false;
		CntReset();
	}

	/// <summary>
	/// Opens a fixed overlay at once. _onClose runs when it closes, or at once when there is no
	/// overlay for the id.
	/// </summary>
	public void SetupOverlayAny(BCR_OverlayData.OverlayAny _id, Action _onClose)
	{
		BCR_OverlayData.BCR_OverlayDataAny data = null;
		if (m_data != null && m_data.GetDataOverlayAny() != null)
		{
			data = m_data.GetDataOverlayAny().Find(c => c.m_Id == _id);
		}
		Open((data != null) ? data.m_Overlay : null, _onClose);
	}

	private void Update()
	{
		if (m_overlay != null)
		{
			if (Time.realtimeSinceStartup - m_openTime > CloseWaitSeconds && Input.GetMouseButtonUp(0))
			{
				Close();
			}
			return;
		}
		if (!m_auto || m_off || Input.GetMouseButton(0) || BCR_PopupManager.Instance == null || BCR_PopupManager.Instance.IsOpen()
			|| BCR_SceneManager.Instance == null || BCR_SceneManager.Instance.IsSceneChange())
		{
			CntReset();
			return;
		}
		m_idleTime += Time.deltaTime;
		if (m_idleTime < m_waitSeconds)
		{
			return;
		}
		CntReset();
		GameObject prefab = GetSceneOverlay();
		if (prefab != null)
		{
			Open(prefab, null);
		}
	}

	/// <summary>
	/// One of the current scene's overlays, picked at random, or null when it has none.
	/// </summary>
	private GameObject GetSceneOverlay()
	{
		if (m_data == null || m_data.GetDataScene() == null)
		{
			return null;
		}
		BCR_SceneManager.SCENE_ID sceneId = BCR_SceneManager.Instance.GetCurrentSceneId();
		BCR_OverlayData.BCR_OverlayDataScene scene = m_data.GetDataScene().Find(c => c.m_SceneID == sceneId);
		if (scene == null || scene.m_ScenePrefab == null || scene.m_ScenePrefab.Count == 0)
		{
			return null;
		}
		return scene.GetOverlay(UnityEngine.Random.Range(0, scene.m_ScenePrefab.Count));
	}

	private void Open(GameObject _prefab, Action _onClose)
	{
		Close();
		m_onClose = _onClose;
		if (_prefab == null)
		{
			Close();
			return;
		}
		m_overlay = (GameObject)Instantiate(_prefab);
		m_overlay.transform.parent = (m_parent != null) ? m_parent : transform;
		m_overlay.transform.localPosition = Vector3.zero;
		m_overlay.transform.localScale = Vector3.one;
		m_openTime = Time.realtimeSinceStartup;
	}

	private void Close()
	{
		if (m_overlay != null)
		{
			Destroy(m_overlay);
			m_overlay = null;
		}
		Action onClose = m_onClose;
		m_onClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
