/*
 * A serializable pairing of a mesh with the materials used to render it.
 */
using UnityEngine;
using System;





[System.Serializable]
public class BCR_Character_Skin
{
	public Mesh			mesh;				// メッシュ
	public Material[]	materialList;		// マテリアル リスト
}
