/*
 * A simple UI sample. It sets up the BCR framework in Awake and holds an input field reference and
 * a validation callback for typed characters.
 */
using UnityEngine;

using LitJson;


//----------------------------------------------------------------
// 簡易UIサンプル.
//----------------------------------------------------------------
public class Test_UI : MonoBehaviour
{
	public UIInput		m_input ;		// InputField.


	// 文字入力が変化時のコールバック.
	private char OnInputValidate( string text, int charIndex, char addedChar )
	{
		// Newline and carriage return become the null character, while every other character
		// passes through unchanged.
		if( addedChar == '\n' || addedChar == '\r' ){
			return '\0' ;
		}

		return addedChar ;
	}


	//-------------------------------.
	private void Awake()
	{
		BCR_MainSystem.Setup() ;		// BCRフレームワークのセットアップ.
	}


	//-------------------------------.
	// Use this for initialization
	void	Start()
	{
	}
	
	// Update is called once per frame
	void	Update()
	{

	}


	//-------------------------------.
	private void	OnGUI()
	{
	}
}
