/*
 * Keeps character rows in a ScriptableObject list that Unity serializes as an asset. Each row
 * mixes display keys, asset names and starting values, and has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Character

[System.Serializable]
public class BCR_List_Character
{
	public int id;
	public string gm_name;
	public string key_name;
	public string key_help;
	public string icon_atlas;
	public string icon;
	public string color;
	public string model;
	public string voice;
	public string battle_type;
	public int unlock_id;
	public int get_title_id;
	/// <summary>
	/// This is a string array, so one character can list several entries, or none if the asset
	/// leaves it empty.
	/// </summary>
	public string[] home_animation_id;
	public float changeloadout;
	public int first_cash;
	public int first_slot;
	/// <summary>
	/// An int array whose length comes from the data, so readers should not assume a fixed count.
	/// </summary>
	public int[] first_loadouts;
	public int first_head_armour;
	public int first_body_armour;
	public int first_acces_armour;
	public string face;
	public string wig;
	public string body;
}

#endregion

#region class BCR_List_CharacterData

public class BCR_List_CharacterData : ScriptableObject
{
	public List<BCR_List_Character>  list;
}

#endregion // class BCR_List_CharacterData
