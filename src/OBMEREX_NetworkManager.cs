using UnityEngine;
using OBMEREX.Network;

/// <summary>
/// Holds the fixed login keys and, once a frame, runs the HTTP task queue (NetworkTaskManager, which
/// drives HttpConnection). It sits on the system object beside the other managers.
/// </summary>
public class OBMEREX_NetworkManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>
{
	// 鍵 (プレースホルダ)
	[SerializeField]
	private string TEMP_SESSION_ID = "TEMP_SESSION_ID";
	[SerializeField]
	private string SHA256_HASH_KEY = "SHA256_HASH_KEY";

	public string GetTEMP_SESSION_ID()
	{
		return TEMP_SESSION_ID;
	}

	public string GetSHA256_HASH_KEY()
	{
		return SHA256_HASH_KEY;
	}

	protected override void Initialize()
	{
		HttpConnection.Initialize();
	}

	void Update()
	{
		NetworkTaskManager.Update();
	}
}
