/*
 * Defines the attribute master rows, each an id plus a message key for its name, and the
 * ScriptableObject list that BCR_ParamManager searches by id or returns whole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 属性
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_Attribute
{
	public int id;						// パターン
	public string key_name;				// 属性名称

	//コンストラクタ
	public BCR_List_Attribute()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 属性
//---------------------------------------------------------------------------------------------------------
public class BCR_List_AttributeData : ScriptableObject
{
	/// <summary>
	/// When ids repeat, lookups resolve to the first row.
	/// </summary>
	public List<BCR_List_Attribute> list;

}
