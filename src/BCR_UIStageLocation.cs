/*
 * Fills a stage banner's title and subtitle from the Battle message sheet, using the name and
 * number keys of the stage record found by ID. An unknown ID logs an error and leaves both labels
 * as they were.
 */
using UnityEngine;

public class BCR_UIStageLocation : MonoBehaviour {
	[SerializeField] private OBMEREX_UILabel m_titleLabel;		// タイトル.
	[SerializeField] private OBMEREX_UILabel m_subTitleLabel;	// サブタイトル.
	[SerializeField] private UISprite m_line;				// 線.
	[SerializeField] private UISprite m_point;				// 点.
	
	public void Setup( int _stageID )
	{
		BCR_List_BattleStage _stage = BCR_ParamManager.Instance.GetStage( _stageID );
		if( _stage == null ) {
			Debug.LogError( "stageParam is not found" );
			return;
		}
		
		m_titleLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
			BCR_ParamMessageManager.Sheet.Battle, 
			_stage.name_key);
			
		m_subTitleLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
			BCR_ParamMessageManager.Sheet.Battle,
			_stage.no_key);
	}
}
