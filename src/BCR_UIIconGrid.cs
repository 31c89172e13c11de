using System;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class BCR_UIIconGrid : MonoBehaviour
{
	/// <summary>
	/// The icon table.
	/// </summary>
	[Serializable]
	public class IconTable : OBMEREX_SerializableDictionary.TableBase<BCR_UIIcon.Type, BCR_UIIcon, IconPair>
	{
	}

	/// <summary>
	/// The icon.
	/// </summary>
	[Serializable]
	public class IconPair : OBMEREX_SerializableDictionary.KeyAndValue<BCR_UIIcon.Type, BCR_UIIcon>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BCR_UIIconGrid+IconPair"/> class.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public IconPair(BCR_UIIcon.Type key, BCR_UIIcon value) : base(key, value)
		{
		}
	}

	/// <summary>
	/// The grid.
	/// </summary>
	[SerializeField]
	private UIGrid m_grid;

	/// <summary>
	/// The icon table.
	/// </summary>
	[SerializeField]
	private IconTable m_iconTable;

	/// <summary>
	/// Sets the active.
	/// </summary>
	/// <param name="_iconType">Icon type.</param>
	/// <param name="_active">If set to <c>true</c> active.</param>
	/// <param name="_reset">If set to <c>true</c> reset.</param>
	public void SetActive(BCR_UIIcon.Type _iconType, bool _active, bool _reset = false)
	{
		// The table lookup by type runs before the null check; a missing type is not caught here.
		BCR_UIIcon bcr_UIIcon = this.m_iconTable.GetTable()[_iconType];
		if (bcr_UIIcon != null)
		{
			bcr_UIIcon.SetActive(_active);
			// Only a reset makes the grid reposition, so several toggles can share one reposition
			// on the last call.
			if (_reset)
			{
				this.Reposition();
			}
		}
	}

	/// <summary>
	/// Reposition this instance.
	/// </summary>
	public void Reposition()
	{
		this.m_grid.Reposition();
	}
}
