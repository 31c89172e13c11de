/*
 * Each frame, drives the target Terrain's detail distance and density from two sliders and shows
 * the results on labels; it does nothing while no Terrain is assigned.
 */
using UnityEngine;

public class Test_TerrainSetting : MonoBehaviour
{
	public Terrain		m_Terrain ;						// ターゲットのTerrain.

	// Slider.
	public UISlider		m_Slider_DetailDistance ;		// 詳細追加間隔.
	public UISlider		m_Slider_DetailDensity ;		// 詳細追加密度.

	// UIラベル.
	public UILabel		m_Label_DetailDistance ;		// 詳細追加間隔ラベル.
	public UILabel		m_Label_DetailDensity ;			// 詳細追加密度ラベル.


	void	Start()
	{
		
	}
	
	void	Update()
	{
		if( m_Terrain == null ){
			return ;
		}

		// A slider value from 0 to 1 maps to a distance from 0 to 250; for example, 0.4 gives 100.
		m_Terrain.detailObjectDistance = m_Slider_DetailDistance.value * 250.0f ;
		m_Label_DetailDistance.text = "Distance:" + m_Terrain.detailObjectDistance.ToString() ;
		
		// Density maps to the range 0 to 0.2, so a slider value of 0.5 gives 0.1.
		m_Terrain.detailObjectDensity = m_Slider_DetailDensity.value * 0.2f ;
		m_Label_DetailDensity.text = "Density:" + m_Terrain.detailObjectDensity.ToString() ;
	}
}
