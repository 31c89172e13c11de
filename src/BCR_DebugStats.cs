/*
 * Shows a frame rate and memory readout in the upper-right corner through a legacy GUIText. Start
 * positions and styles the text and adds a GUILayer to each camera that lacks one. It then starts
 * two endless coroutines: one samples the frame rate and one samples the managed heap size, each
 * at its own interval. Both coroutines write their own field and call UpdateGUIText. UpdateGUIText
 * rebuilds the whole string from the two latest values and turns it red when either value crosses
 * its warning threshold.
 */
using UnityEngine;
using System.Collections;

// GUI Text にフレームレートとメモリ使用量を表示するメソッド
[RequireComponent(typeof(GUIText))]
public class BCR_DebugStats : OBMEREX_SingletonMonoBehaviour<BCR_DebugStats>
{
    public UILabel m_label;

    public int m_FPS = 0; // フレームレート値の格納
    public int m_MEM = 0; // メモリ使用量値の格納

    public float m_FPS_frequency = 1f; //フレームレート計算間隔
    public int m_WarningFPS = 20; //この値を基準に値が小さくなったら、テキスト色の変更

    public float m_MEM_frequency = 1f; // メモリ使用量計算間隔
    /// <summary>
    /// 104857600 bytes is 100 MB in the same 1048576-byte units that CreateString uses.
    /// </summary>
    public int m_WarningMEM = 104857600; //この値を基準に値が大きくなったら、テキスト色の変更

    private void Start()
    {
        // Upper-right justification
        guiText.anchor      = TextAnchor.UpperRight;
        guiText.alignment   = TextAlignment.Right;

        // Text Size
        guiText.fontSize    = 16;

        // Offset from the upper-right corner
        guiText.pixelOffset = new Vector2(Screen.width, Screen.height);

        guiText.font        = (Font)Resources.Load("Arial");

        // Enable GUI Layer.
        Camera [] cameras = (Camera[])FindObjectsOfType(typeof(Camera));
        // A GUIText is drawn only by cameras that have a GUILayer, so one is added to each camera
        // that lacks it.
        foreach (Camera camera in cameras)
        {
            if (camera != null)
            {
                GUILayer guiLayer = camera.GetComponent<GUILayer>();
                if (guiLayer == null)
                {
                    // If there is no GUI Layer component, add it
                    camera.gameObject.AddComponent<GUILayer>();
                }
            }
        }

        // FPS Coroutine
        StartCoroutine(FPS()); 

        //Memory Coroutine
        StartCoroutine(MemoryCount());
    }

    IEnumerator FPS()
    {
        for(;;)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            yield return new WaitForSeconds(m_FPS_frequency);
            
            // Real time is measured because WaitForSeconds follows scaled time. For example, 30
            // frames counted over 1.0 real seconds gives 30 fps.
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            m_FPS = Mathf.RoundToInt(frameCount / timeSpan);
            UpdateGUIText();
        }
    }

    IEnumerator MemoryCount()
    {
        for(;;)
        {
            yield return new WaitForSeconds(m_MEM_frequency);

            // Managed heap size in bytes, taken without forcing a collection and cast to int for
            // comparison with m_WarningMEM.
            m_MEM = (int)System.GC.GetTotalMemory(false);
            UpdateGUIText();
        }
    }


    // fps と mem を結合した文字列の作成
    string CreateString()
    {
        string str_FpsOrg = m_FPS.ToString() + " fps";
        // Integer division truncates the value: 157286400 bytes shows as 150 MB.
        string str_MemOrg = (m_MEM / 1048576) + " MB";

        return str_FpsOrg + " : " + str_MemOrg;
    }

    void UpdateGUIText()
    {      
        // color
        bool flagWarning = false;
        // The text turns light red when the frame rate is below m_WarningFPS or memory is above
        // m_WarningMEM, and is white otherwise. The offset is re-applied on each update so the
        // text follows changes in screen size.
        if(m_WarningFPS > m_FPS)
        {
            flagWarning = true;
        }
        if(m_WarningMEM < m_MEM)
        {
            flagWarning = true;
        }

        guiText.color = flagWarning ? new Color(1f, 0.5f, 0.5f) : Color.white;

        // text
        guiText.text = CreateString();
        // position
        guiText.pixelOffset = new Vector2(Screen.width, Screen.height);
    }
}
