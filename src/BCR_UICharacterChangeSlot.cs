/*
 * Fills one equipment slot with the name, rank text and icon of a loadout or an armour, chosen by
 * the slot's serialized type. Setup looks up the record by id in the parameter manager, takes the
 * name from the matching message sheet and hands the icon atlas and icon name to the image
 * component on the sprite. An unknown id logs a warning and leaves the slot's previous contents
 * unchanged.
 */
using UnityEngine;
/// <summary>
/// キャラクターチェンジスロット
/// </summary>
public class BCR_UICharacterChangeSlot : MonoBehaviour {

	public enum Type
	{
		Loadout,
		Armour,

	};
	[SerializeField]
	private OBMEREX_UILabel        m_nameLabel;
	[SerializeField]
	private OBMEREX_UILabel        m_rareLabel;
	[SerializeField]
	private UISprite           m_image;
	[SerializeField]
	private Type				m_type;
	/// <summary>
	/// Filled on first use in the armour branch and reused after that; the loadout branch looks the
	/// component up on every call.
	/// </summary>
	private BCR_UIRequestImage m_requestImage;
	
	public void Setup (int _id)
	{ 
		if(m_type == Type.Loadout)
		{
			string iconName		= string.Empty;
			string atlasName	= string.Empty;

			BCR_List_Loadout loadout = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(_id);
			if(loadout == null)
			{
				Debug.LogWarning("BCR_UICharacterChangeSlot : not found loadoutID=" + _id);
				return;
			}

			m_nameLabel.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, loadout.name_key);
			m_rareLabel.text	= BCF_OutGame_Utility.GetStringRank(loadout.rank);
			iconName			= loadout.asset_icon;
			atlasName			= loadout.asset_icon_atlas;

			// An empty icon or atlas name logs an error after the labels are already set, so the
			// slot shows the new text but keeps its old image.
			if(string.IsNullOrEmpty(iconName))
			{
				Debug.LogError("BCR_UICharacterChangeSlot : icon error. loadoutID=" + _id);
				return;
			}

			if(string.IsNullOrEmpty(atlasName))
			{
				Debug.LogError("BCR_UICharacterChangeSlot : atlas error.  loadoutID=" + _id);
				return;
			}

			// 画像取得
			BCR_UIRequestImage loadImg = m_image.GetComponent<BCR_UIRequestImage>();
			loadImg.Request( atlasName, iconName );
		}
		else if(m_type == Type.Armour)
		{
			BCR_List_Armour armour = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(_id);

			if(armour == null)
			{
				Debug.LogWarning("BCR_UICharacterChangeSlot : not found armourID=" + _id);
				return;
			}

			m_nameLabel.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Armour, armour.key_name);
			m_rareLabel.text	= BCF_OutGame_Utility.GetStringRank(armour.rank);

			if(m_requestImage == null)
			{
				m_requestImage = m_image.GetComponent<BCR_UIRequestImage>();
			}

			m_requestImage.Request( armour.icon_atlas, armour.icon );
		}
	}
}
