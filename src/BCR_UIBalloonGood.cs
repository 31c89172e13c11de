/*
 * Shows a balloon with a user name at a given height, plays a sound with an open and then a close
 * animation, and destroys its own GameObject afterwards.
 */
using OBMEREX;
using OBMEREX.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BCR_UIBalloonGood : MonoBehaviour
{
    public enum Location : int
    {
        Left,
        Right,
    }

    [SerializeField]
    private Location m_location;

    [SerializeField]
    private OBMEREX_UILabel m_userNameLabel;

    [SerializeField]
    private Animation m_anim;

    public void Setup(string _name, float _posY)
    {
        // Both locations place it at x 0, so only the height differs between calls.
        if (m_location == Location.Left)
        {
            transform.localPosition = new Vector3(0.0f, _posY, 0.0f);
        }
        else if (m_location == Location.Right)
        {
            transform.localPosition = new Vector3(0.0f, _posY, 0.0f);
        }

        m_userNameLabel.text = _name;
        PlayAnimation();
    }

    private void PlayAnimation()
    {
        OBMEREX_AudioManager.Play("sys_result_good");
        StartCoroutine(_PlayAnim());
    }

    /// <summary>
    /// Runs once per Setup; the GameObject is destroyed at the end, so references to it must not be
    /// used afterwards.
    /// </summary>
    private IEnumerator _PlayAnim()
    {
        m_anim.Play("BCF_Result_Balloon_Open_anim");
        // Waits one frame at a time until the clip stops, and does the same for the close clip.
        while (m_anim.isPlaying)
        {
            yield return null;
        }

        m_anim.Play("BCF_Result_Balloon_Close_anim");
        while (m_anim.isPlaying)
        {
            yield return null;
        }

        // 終わったら自分を破壊.
        Destroy(gameObject);
    }
}
