/*
 * Holds a Setup method that takes a title and does nothing.
 */
using UnityEngine;

public class BCR_Popup_MultiFirstBornus : MonoBehaviour
{
    public void Setup(string _title)
    {

    }
}
