/// <summary>
/// アセット読み込み要求 (OBMEREX_AssetManager.LoadAsset)
/// </summary>
public interface OBMEREX_AssetRequest
{
	bool IsDone();
	bool IsError();
	float GetProgress();
	/// <summary>
	/// Returns the base UnityEngine.Object, so a concrete asset type needs a cast.
	/// </summary>
	UnityEngine.Object GetAsset();
	string GetAssetId();
	void UnloadRequest();
}
