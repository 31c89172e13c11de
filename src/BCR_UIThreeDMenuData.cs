/*
 * Holds one carousel entry: its menu type, an id, an isNew flag and a color, with the shorter
 * constructors filling in not-new and white. The Is* checks group the types into the four
 * categories the controller uses both to choose a prefab and to match pooled objects. Armour
 * covers Body, Head and Accessory, and loadout covers Loadout, Loadout2 and Loadout3.
 */
using UnityEngine;

public class BCR_UIThreeDMenuData
{
	public BCR_UIThreeDMenu.Type type;
	public int id;
	public bool isNew;
	public Color color;
	
	public BCR_UIThreeDMenuData (BCR_UIThreeDMenu.Type _type, int _id) : this(_type, _id, false, Color.white)
	{
	}
	
	public BCR_UIThreeDMenuData (BCR_UIThreeDMenu.Type _type, int _id, bool _isNew) : this(_type, _id, _isNew, Color.white)
	{
	}
	
	public BCR_UIThreeDMenuData (BCR_UIThreeDMenu.Type _type, int _id, bool _isNew, Color _color)
	{
		type = _type;
		id = _id;
		isNew = _isNew;
		color = _color;
	}
	
	public BCR_UIThreeDMenu.Type GetMenuType ()
	{
		return type;
	}
	
	public int GetID ()
	{
		return id;
	}

	/// <summary>
	/// A type outside all four groups matches no prefab and no pooled object.
	/// </summary>
	public bool IsArmour ()
	{
		return type == BCR_UIThreeDMenu.Type.Body || 
				type == BCR_UIThreeDMenu.Type.Head ||
				type == BCR_UIThreeDMenu.Type.Accessory;
	}
	
	public bool IsItem ()
	{
		return type == BCR_UIThreeDMenu.Type.Item;
	}
	
	public bool IsLoadout ()
	{
		return type == BCR_UIThreeDMenu.Type.Loadout ||
				type == BCR_UIThreeDMenu.Type.Loadout2 ||
				type == BCR_UIThreeDMenu.Type.Loadout3;
	}
	
	public bool IsCharacter ()
	{
		return type == BCR_UIThreeDMenu.Type.Character;
	}
}
