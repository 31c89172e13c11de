/*
 * Picks one id at random with a chance proportional to its weight. Choose sums the weights of the
 * enabled entries with positive weight, draws a number below that sum through a replaceable random
 * function, then walks the list subtracting weights until the draw falls inside one entry.
 */
using System.Collections.Generic;

/// <summary>
/// 重み付き抽選。Add(id, 重み)で登録し、Chooseで有効な要素から重みに比例して一つ選ぶ。
/// Elements are found by id; a disabled element or one with a weight of zero or less is never
/// chosen.
/// </summary>
public class OBMEREX_Lottery
{
	/// <summary>a_min以上a_max未満の整数を返す乱数関数</summary>
	public delegate int RandomFunction( int a_min, int a_max );

	private class Element
	{
		public int	id;
		public int	weight;
		public bool	enable;
	}

	private List<Element>	m_elements			= new List<Element>();
	private RandomFunction	m_randomFunction	= UnityEngine.Random.Range;

	public void Add( int a_id, int a_weight )
	{
		Element element = new Element();
		element.id		= a_id;
		element.weight	= a_weight;
		element.enable	= true;
		m_elements.Add( element );
	}

	/// <summary>
	/// This changes every entry with this id, since Add does not reject duplicate ids.
	/// </summary>
	public void SetElementEnable( int a_id, bool a_enable )
	{
		foreach( Element element in m_elements )
		{
			if( element.id == a_id )
			{
				element.enable = a_enable;
			}
		}
	}

	public void ResetElementEnable()
	{
		foreach( Element element in m_elements )
		{
			element.enable = true;
		}
	}

	public void SetRandomFunction( RandomFunction a_function )
	{
		m_randomFunction = a_function;
	}

	/// <summary>
	/// 抽選する。選べる要素がなければfalseを返し、a_idは0
	/// </summary>
	public bool Choose( out int a_id )
	{
		a_id = 0;
		int total = 0;
		foreach( Element element in m_elements )
		{
			if( element.enable && element.weight > 0 )
			{
				total += element.weight;
			}
		}
		if( total <= 0 )
		{
			return false;
		}

		// Trace: weights 3, 1 and 6 give a total of 10. A draw of 5 skips the first entry (5 - 3 =
		// 2), skips the second (2 - 1 = 1) and lands in the third.
		int value = m_randomFunction( 0, total );
		foreach( Element element in m_elements )
		{
			if( !element.enable || element.weight <= 0 )
			{
				continue;
			}
			if( value < element.weight )
			{
				a_id = element.id;
				return true;
			}
			value -= element.weight;
		}
		return false;
	}
}
