/// <summary>
/// シーン読み込み要求 (OBMEREX_AssetManager.LoadScene)
/// </summary>
public interface OBMEREX_SceneRequest
{
	bool IsDone();
	float GetProgress();
}
