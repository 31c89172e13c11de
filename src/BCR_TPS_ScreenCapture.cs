/// <summary>
/// 画面キャプチャを行う
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_ScreenCapture")]
public class BCR_TPS_ScreenCapture : UnityEngine.MonoBehaviour
{
	public UnityEngine.RenderTexture m_screenCaptureTexture = null;

	//================================================================//

	public void Capture()
	{
		enabled = true;
	}

	public UnityEngine.RenderTexture GetTexture()
	{
		return m_screenCaptureTexture;
	}

	void Awake()
	{
		// Disabled by default so OnRenderImage does not run every frame; Capture enables it for
		// the next rendered frame only.
		enabled = false;
	}

	void Start()
	{
	}

	void OnRenderImage(UnityEngine.RenderTexture a_srcImage, UnityEngine.RenderTexture a_dstImage)
	{
		if (m_screenCaptureTexture != null)
		{
			// Copies the frame into the target texture when one is assigned, and the second blit
			// still passes the image on to the destination.
			UnityEngine.Graphics.Blit(a_srcImage, m_screenCaptureTexture);
		}

		UnityEngine.Graphics.Blit(a_srcImage, a_dstImage);

		enabled = false;
	}
}
