/*
 * Shows a character-name caption for the span of a cutscene action. Trigger reads the text from
 * the message sheet by key, fades it in at m_pos, and records this item as the cutscene manager's
 * active name. End fades the caption out, and Skip clears it at once; both clear that record.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// 名前表示
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_CutScene_NameDisplay")]
public class BCR_CutScene_NameDisplay : CinemaGlobalAction
{
	[SerializeField] protected string	m_key;
	[SerializeField] protected Vector3	m_pos;
	[SerializeField] private BCR_ParamMessageManager.Sheet	m_sheet = BCR_ParamMessageManager.Sheet.Character;

	public override void Trigger()
	{
		BCR_TPS_UICharacterName charaname = BCR_TPS_Manager.Instance.GetUI().GetCharacterNameDisplay();
		charaname.FadeIn( BCR_ParamMessageManager.Instance.GetMessage(m_sheet, m_key ), m_pos );
		BCR_CutScene_Manager.Instance.m_active_name = this;
	}
	
	public override void End()
	{
		BCR_TPS_UICharacterName charaname = BCR_TPS_Manager.Instance.GetUI().GetCharacterNameDisplay();
		charaname.FadeOut();
		BCR_CutScene_Manager.Instance.m_active_name = null;
	}

	/// <summary>
	/// スキップ
	/// </summary>
	public void Skip()
	{
		BCR_TPS_UICharacterName charaname = BCR_TPS_Manager.Instance.GetUI().GetCharacterNameDisplay();
		charaname.Clear();
		BCR_CutScene_Manager.Instance.m_active_name = null;
	}
}
