using UnityEngine;

public class Test_Belbenix_Background : MonoBehaviour 
{
    public GameObject m_AudioController;

    public string m_bgm = "bgc_bd";
    // Use this for initialization
    void Awake()
    {
        // Awake runs before any Start, so setup finishes before the audio is loaded.
        BCR_MainSystem.Setup();
    }

	void Start () 
    {
        // The controller must be loaded before music can be played.
        OBMEREX.Audio.OBMEREX_AudioManager.LoadAudioController(m_AudioController);
        OBMEREX.Audio.OBMEREX_AudioManager.PlayMusic(m_bgm);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
