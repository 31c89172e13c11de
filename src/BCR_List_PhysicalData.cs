/*
 * Stores per-id rows of five int arrays in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Physical

[System.Serializable]
public class BCR_List_Physical
{
	public int id;
	/// <summary>
	/// Each ability_line array may have its own length, and this type does not check them against
	/// each other.
	/// </summary>
	public int[] ability_line_1;
	public int[] ability_line_2;
	public int[] ability_line_3;
	public int[] ability_line_4;
	public int[] ability_line_5;
}

#endregion

#region class BCR_List_PhysicalData

public class BCR_List_PhysicalData : ScriptableObject
{
	public List<BCR_List_Physical>  list;
}

#endregion // class BCR_List_PhysicalData
