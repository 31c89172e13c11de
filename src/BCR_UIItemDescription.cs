using UnityEngine;

[RequireComponent(typeof(BCR_UIRequestImage))]
public class BCR_UIItemDescription : MonoBehaviour
{
	/// <summary>
	/// The icon.
	/// </summary>
	[SerializeField]
	private UISprite m_icon;

	/// <summary>
	/// The label.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel m_label;


	/// <summary>
	/// The request.
	/// </summary>
	private BCR_UIRequestImage m_request;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// The image component is fetched again in Setup, because Setup can run before Start.
		this.m_request = base.GetComponent<BCR_UIRequestImage>();
	}

	/// <summary>
	/// Setup the specified _itemId.
	/// </summary>
	/// <param name="_itemId">Item identifier.</param>
	public void Setup(int _itemId)
	{
		BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(_itemId);
		// An unknown item only logs a warning and leaves the label and image as they were.
		if (item == null)
		{
			Debug.LogWarning("not found parameter itemID=" + _itemId);
			return;
		}
		// The help text comes from the Skill sheet by the item's help key.
		this.m_label.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, item.key_help);
		if (this.m_request == null)
		{
			this.m_request = base.GetComponent<BCR_UIRequestImage>();
		}
		if (this.m_request != null)
		{
			this.m_request.Request(item.icon_atlas, item.icon);
		}
	}
}
