// Stand-in for NGUI (third-party Unity asset): UIAtlas, a named list of sprite rectangles on a texture.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GetSprite searches only this atlas by name, unlike NGUI's UIAtlas, which forwards the lookup to
/// its replacement atlas when one is set.
/// </summary>
public class UIAtlas : MonoBehaviour
{
#pragma warning disable 649 // filled from the atlas asset
	[SerializeField] Material material;
#pragma warning restore 649
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || mSprites == null) return null;
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
		return null;
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}
