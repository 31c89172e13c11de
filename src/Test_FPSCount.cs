/*
 * Shows on a label how many frames were counted in each span of at least one real second, and sets
 * the target frame rate to 60 at start.
 */
using UnityEngine;

public class Test_FPSCount : MonoBehaviour 
{
    public UILabel m_Label;

    float m_lastUpdateTime;
    int m_lastUpdateFrame;
    int m_fps;


    void Start()
    {
        m_lastUpdateTime = Time.realtimeSinceStartup;
        Application.targetFrameRate = 60;
    }


    void Update()
    {
        // realtimeSinceStartup is not affected by timeScale. For example, if 1.02 s have passed
        // and frameCount went from 120 to 181, the label shows FPS:61. The first reading counts
        // from frame 0, because m_lastUpdateFrame starts at zero.
        var _time = (Time.realtimeSinceStartup - m_lastUpdateTime);
        if (_time >= 1.0f)
        {
            m_fps = Time.frameCount - m_lastUpdateFrame;
            m_lastUpdateFrame = Time.frameCount;
            m_lastUpdateTime = Time.realtimeSinceStartup;
            m_Label.text = "FPS:" + m_fps.ToString();
        }
    }
}
