/*
 * Inspector test fields that show the Range and Multiline attributes on int, float and string
 * values; one of the ranges is built from private constants.
 */
using UnityEngine;

public class testCode : MonoBehaviour {

	private const int TEST_VALUE_INT_MIN		= 100 ;		// 整数値最小値.
	private const int TEST_VALUE_INT_MAX		= 10000 ;	// 整数値最大値.
	
	private const float TEST_VALUE_FLOAT_MIN	= 0.0f  ;	// 小数値最小値.
	private const float TEST_VALUE_FLOAT_MAX	=  1.0f ;	// 小数値最大値.





	[Range(     0, 1 )]
	public	float		testValueFloatDef = 0.0f ;				// (デフォ値が何かおかしいな)

	[Multiline(3)]
	public	string		testString ;


	[Range(     1, 100 )]
	public	int			testValueInt   = 1 ;					// 整数値.
	
	/// <summary>
	/// The constants give a slider from 100 to 10000 that starts at its minimum.
	/// </summary>
	[Range(     TEST_VALUE_INT_MIN, TEST_VALUE_INT_MAX )]
	public	int			testValueIntDef = TEST_VALUE_INT_MIN ;	// (デフォ値が何かおかしいな)
	
	/// <summary>
	/// Integer bounds on a float field still produce a float slider from 1 to 100.
	/// </summary>
	[Range( 1, 100 )]
	public	float		testValueFloat = 1.0f ;					// 小数値.
}
