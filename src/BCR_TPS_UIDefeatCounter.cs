/*
 * Shows a current defeat count beside a target count by passing each number to its own digit
 * array, and can hide the whole counter.
 */
using UnityEngine;

public class BCR_TPS_UIDefeatCounter : MonoBehaviour {

	[SerializeField] BCR_TPS_UIDigitArray m_nowDisplay;
	[SerializeField] BCR_TPS_UIDigitArray m_targetDisplay;

	public void	SetVisible( bool a_visible ){
		gameObject.SetActive(a_visible);
	}

	public void SetNowCount( int a_count ){
		m_nowDisplay.SetNumber(a_count);
	}

	public void SetTargetCount( int a_count ){
		m_targetDisplay.SetNumber(a_count);
	}
}
