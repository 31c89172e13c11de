/*
 * Declares a serializable burst row and a ScriptableObject holding a list of them as a Unity
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Burst

[System.Serializable]
public class BCR_List_Burst
{
	public int id;
	public string gm_name;
	public string key_name;
	public string key_help;
	public int skill;
}

#endregion

#region class BCR_List_BurstData

public class BCR_List_BurstData : ScriptableObject
{
	public List<BCR_List_Burst>  list;
}

#endregion // class BCR_List_BurstData
