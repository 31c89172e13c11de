/*
 * A popup controller whose Initialize call puts the given text on its label.
 */
using UnityEngine;

public class BCR_PopupTestController : BCR_PopupController
{
    public UILabel m_label;


    public void Initialize(string _text)
    {
        m_label.text = _text;
    }
}
