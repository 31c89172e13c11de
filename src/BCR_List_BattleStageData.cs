/*
 * Keeps stage rows in a list on a ScriptableObject asset so they can be edited and loaded as data.
 * Each row is a plain serializable value holder.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_BattleStage

[System.Serializable]
public class BCR_List_BattleStage
{
	public int id;
	public string name_key;
	public string no_key;
	public string atlas;
	public string icon;
	public string button_color;
	public int banner;
	public int priority;
}

#endregion

#region class BCR_List_BattleStageData

public class BCR_List_BattleStageData : ScriptableObject
{
	public List<BCR_List_BattleStage>  list;
}

#endregion // class BCR_List_BattleStageData
