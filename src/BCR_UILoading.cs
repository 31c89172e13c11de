/*
 * Keeps one lazily created loading screen: the first static call loads the UILoading prefab from
 * Resources and keeps the instance across scene loads. Activate shows it with its camera at the
 * given depth and optionally the gauge, Deactivate hides it, and SetLoadProgress drives the bar
 * and a percentage readout.
 */
using UnityEngine;

public class BCR_UILoading : MonoBehaviour {

	static BCR_UILoading s_instance;
	public Camera m_camera;
	public BCR_TPS_UIDigitArray	m_progressNumberDisp;
	public Animation m_progressBarAnimation;
	public GameObject m_loadGaugeRoot;
	AnimationState m_progressBarAnimState;





	//----------------------
	// Private Function.
	//----------------------
	static BCR_UILoading GetInstance()
	{
		if (s_instance == null)
		{
			// Every public static goes through here, so even IsActive or Deactivate creates the
			// object on first use. Awake runs during Instantiate and leaves the object inactive.
			GameObject prefab = Resources.Load("Prefabs/System/UILoading") as GameObject;
			Debug.Log(prefab);
			s_instance = (Instantiate(prefab) as GameObject).GetComponent<BCR_UILoading>();
			DontDestroyOnLoad(s_instance);
		}
		return s_instance;
	}



    public static void Activate(int a_cameraDepth)
    {
        GetInstance()._Activate(a_cameraDepth, true);
    }
    public static void Activate(int a_cameraDepth, bool a_isLoadGaugeVisible)
    {
        GetInstance()._Activate(a_cameraDepth, a_isLoadGaugeVisible);
    }
	public static void Deactivate()
	{
		GetInstance().gameObject.SetActive(false);
	}
	public static bool IsActive()
	{
		return GetInstance().gameObject.activeInHierarchy;
	}
	public static void SetLoadProgress(float a_progress)
	{
		GetInstance()._SetLoadProgress(a_progress);
	}





	//----------------------
	// Built-in Function.
	//----------------------
	// 初期化処理とか。
	void	Awake()
	{
		// The bar's clip is never played over time; _SetLoadProgress scrubs it to a pose instead.
		m_progressBarAnimState = m_progressBarAnimation[m_progressBarAnimation.clip.name];
		m_progressBarAnimation.Play();
		_SetLoadProgress(0);

		gameObject.SetActive(false);
	}



	void Start()
	{
	}


	// Update is called once per frame
	void Update()
	{
	}





	//----------------------
	// PrivateFunction.
	//----------------------
    void _Activate(int a_cameraDepth, bool a_isLoadGaugeVisible)
    {
        m_camera.depth = a_cameraDepth;
        gameObject.SetActive(true);
        m_loadGaugeRoot.gameObject.SetActive(a_isLoadGaugeVisible);
    }
	void _SetLoadProgress(float a_progress)
	{
		// Enabling the state, setting normalizedTime and calling Sample poses the bar at that
		// point of the clip, and disabling it again stops the clip from advancing on its own. A
		// progress of 0.456 shows the number 45, because the cast truncates.
		m_progressBarAnimState.enabled = true;
		m_progressBarAnimState.normalizedTime = a_progress;
		m_progressBarAnimation.Sample();
		m_progressBarAnimState.enabled = false;

		m_progressNumberDisp.SetNumber((int)(100 * a_progress));
	}
}
