/*
 * An IMGUI debug panel of stacked buttons. They change the UICamera's orthographic size in steps
 * of 0.1 and move the target transform's local X or Y through the AddLocalPosition calls in steps
 * of 15.
 */
using UnityEngine;

public class Test_AlphaMask : MonoBehaviour
{
    [SerializeField]
    UICamera    m_camera;

    [SerializeField]
    Transform   m_transform;


    void OnGUI()
    {
        // This first button only shows the current size; its click has no effect.
        if (GUILayout.Button("size" + m_camera.camera.orthographicSize, GUILayout.Height(50)))
            {

            }
        if (GUILayout.Button("size++", GUILayout.Height(50)))
        {
            m_camera.camera.orthographicSize += 0.1f;
        }
        if (GUILayout.Button("size--", GUILayout.Height(50)))
        {
            m_camera.camera.orthographicSize -= 0.1f;
        }
        if (GUILayout.Button("y++", GUILayout.Height(50)))
        {
            m_transform.AddLocalPositionY(15);
        }
        if (GUILayout.Button("y--", GUILayout.Height(50)))
        {
            m_transform.AddLocalPositionY(-15);
        }
        if (GUILayout.Button("x++", GUILayout.Height(50)))
        {
            m_transform.AddLocalPositionX(15);
        }
        if (GUILayout.Button("x--", GUILayout.Height(50)))
        {
            m_transform.AddLocalPositionX(-15);
        }
    }
}
