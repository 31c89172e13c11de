/// <summary>
/// ランダム開始アニメーション
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_RandomStartAnimation")]
[UnityEngine.RequireComponent(typeof(UnityEngine.Animation))]
public class BCR_TPS_RandomStartAnimation : UnityEngine.MonoBehaviour
{
	public bool playAutomatically = true;

	void OnEnable()
	{
		if (playAutomatically)
		{
			Play();
		}
	}

	void Play()
	{
		Play(animation.clip.name);
	}

	void Play(string a_animationName)
	{
		animation.Play(a_animationName);
		// A random normalized time makes copies of the same clip play out of phase, and this is
		// repeated every time the object is enabled.
		animation[a_animationName].normalizedTime = UnityEngine.Random.value;
	}
}
