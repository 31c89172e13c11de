// Stand-in for iTween's iTweenPath (third-party Unity asset): a named list of nodes that iTween.GetPath
// hands out by name (case-insensitive).
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

	static Dictionary<string, iTweenPath> s_paths = new Dictionary<string, iTweenPath>();

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName)) s_paths[pathName.ToLower()] = this;
	}

	void OnDisable()
	{
		iTweenPath p;
		if (!string.IsNullOrEmpty(pathName) && s_paths.TryGetValue(pathName.ToLower(), out p) && p == this)
			s_paths.Remove(pathName.ToLower());
	}

	/// <summary>The nodes of the enabled path with that name, or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		if (string.IsNullOrEmpty(requestedName)) return null;
		string key = requestedName.ToLower();
		iTweenPath path;
		if (!s_paths.TryGetValue(key, out path) || path == null)
		{
			path = null;
			Object[] all = FindObjectsOfType(typeof(iTweenPath));
			for (int i = 0; i < all.Length; ++i)
			{
				iTweenPath p = all[i] as iTweenPath;
				if (p != null && p.enabled && p.pathName != null && p.pathName.ToLower() == key) path = p;
			}
		}
		if (path == null)
		{
			Debug.Log("iTweenPath: no enabled path named " + requestedName);
			return null;
		}
		return path.nodes.ToArray();
	}
}
