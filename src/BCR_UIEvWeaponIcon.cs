/*
 * Shows one weapon icon with its kill count and team colour, and plays a crush animation with a
 * sound. Setup finds the stack's weapon info, parses its JSON data for the icon image and sets
 * m_setup. Both AnimationCrush overloads do nothing unless the object is active in the hierarchy
 * and m_setup is true. When the animation ends and a further 0.1 s passes, WaitAnimCrush either
 * calls the stored line callback or, after the plain overload, hides the icon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BCR.Network.Task;
using LitJson;
using BCR;
using OBMEREX.Audio;

public class BCR_UIEvWeaponIcon : MonoBehaviour 
{

	private class WeaponJson
	{
		
		public string atlas = string.Empty;
		
		public string texture = string.Empty;

		public string atlas_icon = string.Empty;
		
		public string icon = string.Empty;
		
		public string name = string.Empty;
		
		public string help = string.Empty;
	}

	/// <summary>
	/// The icon.
	/// </summary>
	[System.Serializable]
	private struct WeaponIcon
	{
		public GameObject root;

		public OBMEREX_UILabel num;

		public BCR_UIRequestImage image;

		public UISprite sprite;
	}

	/// <summary>
	/// The icon.
	/// </summary>
	[SerializeField]
	private WeaponIcon icon;

	[SerializeField]
	private Animation m_animeCrush;




    private const string CRUSH = "BCF_EVMap_Crushing_anim";

	private WeaponJson m_json;

	private bool m_setup;

	private int m_lineNo;

	private BCR_UIEvFieldMap.OnWaitCrush m_waitCrushCallback;

	private bool m_create = false;
	public void Setup(int _teamID,EventWarWeaponStack stack, List<EventWarWeaponInfo> weapon_infos)
	{
			this.icon.root.SetActive(true);
			EventWarWeaponInfo info = weapon_infos.Find(c => c.weapon_id == stack.weapon_id);
			// If no info matches the stack's weapon_id, the root is hidden.
			if (info != null)
			{
				this.m_json = JsonMapper.ToObject<BCR_UIEvWeaponIcon.WeaponJson>(info.data);
				this.icon.image.Request(this.m_json.atlas_icon, this.m_json.icon);
				this.icon.num.text = stack.kill_cnt.ToString();
				// Team 1 gets red and team 0 blue; any other id keeps the sprite's current colour.
				if (_teamID == 1)
				{
					this.icon.sprite.color = new Color(1f, 0f, 0f, 1f);
				}
				else if (_teamID == 0)
				{
					this.icon.sprite.color = new Color(0.14117647058823529f, 0.5843137254901961f, 1f, 1f);
				}
			}
			else
			{
				this.icon.root.SetActive(false);
			}
		// m_setup becomes true even when no info was found and the root was hidden, so a later
		// crush animation can still play.
		this.m_setup = true;
	}

	/// <summary>
	/// Setups the active false.
	/// </summary>
	public void SetupActiveFalse()
	{
		this.icon.root.SetActive(false);
		this.m_setup = false;
	}

	/// <summary>
	/// Plays the crush animation when set up, otherwise hides the icon.
	/// </summary>
	public void SetupActiveCheck()
	{
		if (this.m_setup)
		{
			this.AnimationCrush();
		}
		else
		{
			this.SetupActiveFalse();
		}
	}

	/// <summary>
	/// Animations the crush.
	/// </summary>
	public void AnimationCrush()
	{
		// StartCoroutine below needs an active GameObject, so an inactive icon returns without
		// playing.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (!this.m_setup)
		{
			return;
		}
		this.m_animeCrush.Play(CRUSH);
		OBMEREX_AudioManager.Play("sys_ev_massive00");
		StartCoroutine(this.WaitAnimCrush());
	}

	/// <summary>
	/// Animations the crush.
	/// </summary>
	/// <param name="callback">Callback.</param>
	/// <param name="lineNo">The line number.</param>
	public void AnimationCrush(BCR_UIEvFieldMap.OnWaitCrush callback, int lineNo)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (!this.m_setup)
		{
			return;
		}

		// m_create marks the callback variant, so WaitAnimCrush calls the callback instead of
		// hiding the icon.
		m_create = true;
		m_waitCrushCallback = callback;
		m_lineNo = lineNo;
		this.m_animeCrush.Play(CRUSH);
		OBMEREX_AudioManager.Play("sys_ev_massive00");
		StartCoroutine(this.WaitAnimCrush());
	}

	/// <summary>
	/// Waits the animation crush.
	/// </summary>
	/// <returns>The animation crush.</returns>
	private IEnumerator WaitAnimCrush()
	{
		// Polls once per frame until the crush clip stops.
		while (this.m_animeCrush.IsPlaying(CRUSH))
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);
		if (m_create)
		{
			if (m_waitCrushCallback != null)
			{
				// The callback is cleared after one call, so it fires at most once for each
				// AnimationCrush call.
				m_waitCrushCallback(m_lineNo);
				m_waitCrushCallback = null;
			}
			m_create = false;
		}
		else
		{
			// After the plain overload, the icon is hidden and m_setup is cleared.
			SetupActiveFalse();
		}
	}
}
