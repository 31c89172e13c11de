/*
 * Moves the assigned button sprite's object to a world-space position, and does nothing when no
 * sprite is assigned.
 */
using UnityEngine;

//==========================================================
/// <summary>
/// タップ開始ボタン.
/// </summary>
//==========================================================
public class BCR_UISetTapButton : MonoBehaviour {
	[SerializeField] private UISprite m_button;
	
	// ボタンの位置設定.
	public void SetPos( Vector3 _pos )
	{
		if(
			m_button != null 
		){
			m_button.gameObject.transform.position = _pos;
		}
	}
}
