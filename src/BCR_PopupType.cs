/// <summary>
/// Kind of a popup controller, set on its prefab (BCR_PopupController.m_type) and listed with a
/// size in the popup editor. No kind is told apart in code; None is the default of the field.
/// </summary>
public enum BCR_PopupType
{
	None		= 0,
}
