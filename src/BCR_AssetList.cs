/*
 * ScriptableObject asset that stores a serialized list of Unity objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_AssetList : ScriptableObject
{
	public List<Object> list;
}
