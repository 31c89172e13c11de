/// <summary>
/// アセットバンドル読み込み要求 (OBMEREX_AssetManager.LoadBundle)
/// </summary>
public interface OBMEREX_AssetBundleRequest
{
	/// <summary>
	/// Only the contract is set here; implementing classes define when each state holds.
	/// </summary>
	bool IsDone();
	bool IsDownloading();
	float GetProgress();
	string GetBundleName();
	void UnloadRequest();
}
