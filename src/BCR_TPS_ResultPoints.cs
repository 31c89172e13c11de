/*
 * Splits a number at the thousands into two digit arrays joined by a comma object, so 12345 shows
 * 12 and 345. Below 1000 the upper group and the comma are hidden, and the lower array has
 * blanking enabled.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ResultPoints")]
public class BCR_TPS_ResultPoints : MonoBehaviour
{
	[SerializeField] public BCR_TPS_UIDigitArray m_lowerPoints;
	[SerializeField] public BCR_TPS_UIDigitArray m_upperPoints;
	[SerializeField] public GameObject m_comma;

	public void SetNumber(int a_number)
	{
		int lowerNumber = a_number % 1000;
		int upperNumber = a_number / 1000;
		if (upperNumber > 0) {
			this.m_lowerPoints.SetBlankEnable(false);
			this.m_lowerPoints.SetNumber(lowerNumber);

			this.m_comma.gameObject.SetActive(true);

			this.m_upperPoints.SetNumber(upperNumber);
			this.m_upperPoints.gameObject.SetActive(true);
		} else {
			this.m_lowerPoints.SetBlankEnable(true);
			this.m_lowerPoints.SetNumber(lowerNumber);

			this.m_comma.gameObject.SetActive(false);

			this.m_upperPoints.gameObject.SetActive(false);
		}
	}
}
