/*
 * Declares skill rows and a ScriptableObject that stores them. Each row carries three float values
 * and an int array whose length depends on the data.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Skill

[System.Serializable]
public class BCR_List_Skill
{
	public int id;
	public int type;
	public float value0;
	public float value1;
	public float value2;
	public int[] attribute;
	public int target_type;
	public string effect;
	public int effect_type;
}

#endregion

#region class BCR_List_SkillData

public class BCR_List_SkillData : ScriptableObject
{
	public List<BCR_List_Skill>  list;
}

#endregion // class BCR_List_SkillData
