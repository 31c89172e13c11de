/*
 * Model picker entry. Setup stores a Resources path and a callback and shows the file name. A
 * click reports the path and marks this entry in a static field shared by all entries. Each
 * entry's Update turns its label yellow when it is the marked entry and white otherwise.
 */
using System.IO;
using UnityEngine;

public class OBMEREX_ModelViewer_ModelSelection : MonoBehaviour
{
	public delegate	void	SelectCallback( string a_modelPath );

	[SerializeField]
	UILabel	m_modelNameLabel;			// モデルの名前を表示するラベル.

	private string	m_modelPath;		// モデルのパス.
	
	private SelectCallback	m_selectCallback;

	private bool	m_isSelected;		// 選択肢が選ばれているかを制御する変数.

	public void Setup( string a_modelPath, SelectCallback a_selectCallback )
	{
		m_modelPath = a_modelPath;
		m_modelNameLabel.text = Path.GetFileName( a_modelPath );
		
		m_selectCallback = a_selectCallback;
	}
	
	// Use this for initialization
	void Start( )
	{
	}
	
	// Update is called once per frame
	void Update( )
	{
		// The colour is reassigned only when the selected state flips, not every frame.
		bool isSelected = s_currentSelection == this;
		
		// 選択状態に合わせてラベルの色を変える.
		if( isSelected != m_isSelected )
		{
			m_modelNameLabel.color = isSelected ? Color.yellow : Color.white;
			m_isSelected = isSelected;
		}
	}
	
	private void OnClick( )
	{
		// クリックされたら自身をコールバックに知らせる.
		if( m_selectCallback != null )
		{
			m_selectCallback( m_modelPath );
			
			// 選択肢が選ばれたことを知らせる.
			s_currentSelection = this;
		}
	}
	
	private static OBMEREX_ModelViewer_ModelSelection	s_currentSelection = null;
}
