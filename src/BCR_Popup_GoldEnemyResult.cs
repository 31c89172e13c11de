/*
 * Shows a gold enemy result with a title, the character's name in the body and two result lines
 * taken from the front of a string list. Button 2 is disabled in Setup. Update enables it once
 * Setup has run, the popup open animation is over and the effect animation has stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_Popup_GoldEnemyResult : MonoBehaviour
{
    [SerializeField]
    private BCR_Popup_WindowS     m_windowS = null;

    [SerializeField]
    private OBMEREX_UILabel           m_character = null;

    [SerializeField]
    private OBMEREX_UILabel           m_result_01 = null;
    [SerializeField]
    private OBMEREX_UILabel           m_result_02 = null;

    [SerializeField]
    private Animation             m_effectAnimation = null;

    private LinkedList<string>    m_list_result;

    private bool                  m_setup;

    public void Setup(string _title, string body1, LinkedList<string> body2, BCR_UserData_Character _character)
    {
        // The caller's list is consumed in place: each SetResult removes its first node. It needs
        // at least two entries, since LinkedList.First is null when empty.
        m_list_result = body2;
        
        m_windowS.SetupTitle(_title);

        m_btn = m_windowS.GetButton(2);
        m_btn.Disable();
        
        m_character.text = body1.Replace("[VALUE]", _character.GetName());        

        InitializeResult();

        m_setup = true;
    }

    private void InitializeResult()
    {
        // Two shifts fill both labels. For a list {A, B, C}, the first call puts A in label 2. The
        // second call moves A up to label 1 and puts B in label 2, leaving {C}.
        SetResult();
        SetResult();
    }

    private void SetResult()
    {
        m_result_01.text = m_result_02.text;
        m_result_02.text = m_list_result.First.Value;

        m_list_result.RemoveFirst();
    }

    BCR_UIButton m_btn;

    void Update()
    {
        if ( m_setup && 
            !BCR_PopupManager.Instance.IsOpenAnimation() && 
            !m_effectAnimation.isPlaying )
        {
            // Enable is called every frame once all three conditions hold.
            m_btn.Enable();
        }
    }
}
