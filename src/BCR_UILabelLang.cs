/*
 * Puts localized text into the OBMEREX_UILabel on the same GameObject. The sheet and key select a
 * message from BCR_ParamMessageManager, and Start and each real change of sheet or key write it to
 * the label.
 */
using UnityEngine;

[RequireComponent(typeof(OBMEREX_UILabel))]
[AddComponentMenu("BCR/UI/Label Lang")]
public class BCR_UILabelLang : MonoBehaviour
{
	#region field

	private OBMEREX_UILabel m_OBMEREX_UILabel;

#pragma warning disable 0649
    [SerializeField]
    private BCR_ParamMessageManager.Sheet m_Sheet = BCR_ParamMessageManager.Sheet.UI;
#pragma warning restore 0649

#pragma warning disable 0649
    [SerializeField]
	private string m_Key = "";
#pragma warning restore 0649

	public SystemLanguage m_DebugLang = SystemLanguage.Korean;
    #endregion // field

    #region property
    public BCR_ParamMessageManager.Sheet sheet{
        get {return m_Sheet;}
        set {
            if (m_Sheet != value)
            {
                m_Sheet = value;
                SetLangText();
            }
        }
    }

	public string key{
		get {return m_Key;}
		set {
			// Null or empty keys are ignored, so this property cannot clear the key.
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			if (m_Key != value)
			{
				m_Key = value;
				SetLangText();
			}
		}
	}
	#endregion // property

	#region MonoBehaviour function

	void Start()
	{
		if (m_OBMEREX_UILabel == null)
		{
			m_OBMEREX_UILabel = gameObject.GetComponent<OBMEREX_UILabel>();
		}

		SetLangText();
	}
	#endregion // MonoBehaviour function

	public void SetLangText()
	{
		// Does nothing until Start has cached the label, so a sheet or key set earlier is only
		// stored and then applied by Start.
		if (m_OBMEREX_UILabel != null && OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance != null )
		{
			m_OBMEREX_UILabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(m_Sheet, m_Key);
		}
	}

	public void DebugSetLangText()
	{
	}
}
