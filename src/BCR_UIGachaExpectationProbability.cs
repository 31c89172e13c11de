using UnityEngine;
using System.Collections.Generic;

public class BCR_UIGachaExpectationProbability : MonoBehaviour
{
	/// <summary>
	/// The expectation info.
	/// </summary>
	[System.Serializable]
	private struct ExpectationInfo
	{
		public float probability;
		public string name;
	}

	/// <summary>
	/// The probability struct.
	/// </summary>
	[System.Serializable]
	private struct ProbabilityStruct
	{
		public List<ExpectationInfo> list;
	}

	/// <summary>
	/// The m rank3.
	/// </summary>
	[SerializeField]
	private ProbabilityStruct m_rank3;

	/// <summary>
	/// The m rank4.
	/// </summary>
	[SerializeField]
	private ProbabilityStruct m_rank4;

	/// <summary>
	/// The m rank5.
	/// </summary>
	[SerializeField]
	private ProbabilityStruct m_rank5;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// Gets the name of the expectation.
	/// </summary>
	/// <returns>The expectation name.</returns>
	/// <param name="_rank">Rank.</param>
	public string GetExpectationName(int _rank)
	{
		string result = string.Empty;
		int num = _rank;
		// Ranks above 5 use the rank 5 table; ranks below 3 give an empty string.
		if (num >= 5)
		{
			result = this.GetProbabilityName(this.m_rank5);
		}
		else if (num >= 4)
		{
			result = this.GetProbabilityName(this.m_rank4);
		}
		else if (num >= 3)
		{
			result = this.GetProbabilityName(this.m_rank3);
		}
		return result;
	}

	/// <summary>
	/// Gets the name of the probability.
	/// </summary>
	/// <returns>The probability name.</returns>
	/// <param name="_data">Data.</param>
	private string GetProbabilityName(ProbabilityStruct _data)
	{
		// Sums the weights into bounds, so weights 1, 3 give 0, 1, 4, and a pick in [0, 4) lands
		// in the range of one name.
		ProbabilityStruct probabilityStruct = _data;
		string result = string.Empty;
		float num = 0f;
		List<float> list = new List<float>();
		list.Add(0f);
		for (int i = 0; i < probabilityStruct.list.Count; i++)
		{
			num += probabilityStruct.list[i].probability;
			list.Add(num);
		}
		// If all weights are zero the pick is 0 and matches no range, so the result is empty. An
		// empty list also gives empty.
		float num2 = Random.Range(0f, num);
		for (int j = 0; j < probabilityStruct.list.Count; j++)
		{
			if (num2 >= list[j] && num2 < list[j + 1])
			{
				result = probabilityStruct.list[j].name;
				break;
			}
		}
		return result;
	}
}
