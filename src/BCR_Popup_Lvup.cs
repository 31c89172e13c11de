/*
 * Shows a level-up popup comparing a character's stats before and after. Awake adds a disabled OK
 * button, Start plays the open animation and sound, and Update enables the button once
 * WaitAnimDuration has passed after the animation stops. A click then starts the close animation
 * and runs the close callback once. Update destroys the popup when that animation ends.
 */
using UnityEngine;

public class BCR_Popup_Lvup : MonoBehaviour 
{
	/// <summary>
	/// Seconds to wait after the open animation stops before the OK button is enabled.
	/// </summary>
	public const float WaitAnimDuration = 1f;
	
	#region INSPECTOR
	[SerializeField] private GameObject m_PrefabButton3;
	[SerializeField] private Transform m_TransButton3;

	[SerializeField] private OBMEREX_UILabel m_lvLabel;
	[SerializeField] private OBMEREX_UILabel m_powerLabel;
	[SerializeField] private OBMEREX_UILabel m_hpLabel;
	[SerializeField] private OBMEREX_UILabel m_enduranceLabel;
	[SerializeField] private OBMEREX_UILabel m_speedLabel;
	#endregion
	
	#region PROPERTIES
	private System.Action m_onClose;
	
	private BCR_UIButton m_btn;
	/// <summary>
	/// m_open is true from Start until EnabledButtton runs; m_close is set once closing has begun.
	/// </summary>
	private bool m_close;
    private bool m_open;
	#endregion

	#region MONOBEHAVIOUR
	void Awake()
	{
		GameObject go3 = Instantiate(m_PrefabButton3) as GameObject;
		go3.transform.parent = m_TransButton3;
		go3.transform.localPosition = Vector3.zero;
		go3.transform.localScale = Vector3.one;
        m_btn = go3.GetComponent<BCR_UIButton>();
        m_btn.onClick.Add(new EventDelegate(this, "OnPopupClose"));
		m_btn.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok"));
        // Starts disabled so the popup cannot be closed during the open phase.
        m_btn.Disable();
	}
	
	void Start()
	{
		animation.Play("BCF_UI_MiniPop_Open_anim");
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_levelup");
		m_open = true;
	}
	
	void Update()
	{
		if(m_open)
		{
			// Every frame after the open animation stops, another EnabledButtton call is
			// scheduled, until the first one runs a second later and clears m_open.
			if (!animation.isPlaying)
			{
                Invoke("EnabledButtton", WaitAnimDuration);
			}
		}
		else
		{
			if(m_close)
			{
				if(!animation.isPlaying)
				{
					// m_onClose already ran in OnPopupClose and was cleared there, so nothing runs here.
					if(m_onClose != null) m_onClose();
					Destroy(gameObject);
				}
			}
		}
	}

	private void EnabledButtton()
	{
		m_btn.Enable();
		m_open = false;
	}
    #endregion
	
    #region FUNCTIONS
	/// <summary>
	/// Fills each label by putting the from value into [VALUE1] and the to value into [VALUE2]; for
	/// levels 4 to 5, each level is first put into the [VALUE] slot of the level message.
	/// </summary>
	public void Setup(BCR_UserData_Character _from, BCR_UserData_Character _to, System.Action _onClose)
	{
		m_onClose = _onClose;

		string paramMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3021_MiniPop_ParamNum");
		string lvMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");

		string fromLv = lvMessage.Replace("[VALUE]", _from.GetLevel().ToString());
		string toLv = lvMessage.Replace("[VALUE]", _to.GetLevel().ToString());

		m_lvLabel.text = paramMessage.Replace("[VALUE1]", fromLv).Replace("[VALUE2]", toLv);
		m_powerLabel.text = paramMessage.Replace("[VALUE1]", _from.GetBattlePower().ToString()).Replace("[VALUE2]", _to.GetBattlePower().ToString());
		m_hpLabel.text = paramMessage.Replace("[VALUE1]", _from.GetLifeParameter().ToString()).Replace("[VALUE2]", _to.GetLifeParameter().ToString());
		m_enduranceLabel.text = paramMessage.Replace("[VALUE1]", _from.GetEndurance().ToString()).Replace("[VALUE2]", _to.GetEndurance().ToString());
		m_speedLabel.text = paramMessage.Replace("[VALUE1]", _from.GetMoveSpeed().ToString()).Replace("[VALUE2]", _to.GetMoveSpeed().ToString());
	}
    #endregion

	#region CALLBACKS
	private void OnPopupClose()
	{
		// Ignores clicks during the open phase, so closing can start only after EnabledButtton.
		if(m_open) return;
		
		m_close = true;
		animation.Play("BCF_UI_MiniPop_Close_anim");
		
		// The callback runs when closing starts, not when the animation ends; clearing it keeps a
		// repeated click from running it again.
		if(m_onClose != null) m_onClose();
		m_onClose = null;
	}
	#endregion
}
