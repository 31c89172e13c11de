/*
 * A popup that shows blueprints missing for a loadout. Each slot shows owned over needed counts
 * and turns red and grey when short. Two stage rows show which blueprints stages 1 and 2 provide.
 * SetBlueprint and SetGetStageInfo write to separate fields, so their order does not matter. The
 * top image is a fixed item icon.
 */
#region Namespaces

using UnityEngine;
using OBMEREX;

#endregion Namespaces

/// <summary>
/// 図面不足のポップアップ.
/// </summary>
public class BCR_Popup_BlueprintLess : MonoBehaviour
{
	#region Serialize Classes

	[System.Serializable]
	private struct Blueprint
	{
		public GameObject	root;
		public OBMEREX_UILabel	label;
	}

	/// <summary>
	/// One stage row: its grid root, its text label, and one icon sprite per stage blueprint,
	/// indexed like that stage's blueprint array.
	/// </summary>
	[System.Serializable]
	private struct GetStageInfo
	{
		public GameObject	root_grid;
		public OBMEREX_UILabel	label;
		public System.Collections.Generic.List<UISprite>		sprite;
	}

	#endregion Serialize Classes

	#region Serialize Fields

	[SerializeField]
	private System.Collections.Generic.List<Blueprint>		m_bluuprint;

	/// <summary>
	/// ステージ1で入手可能.
	/// </summary>
	[SerializeField]
	private GetStageInfo									m_info1;

	/// <summary>
	/// ステージ2で入手可能.
	/// </summary>
	[SerializeField]
	private GetStageInfo									m_info2;

	/// <summary>
	/// 上部の図面の画像.
	/// </summary>
	[SerializeField]
	private BCR_UIRequestImage			m_image;

	#endregion Serialize Fields

	#region Public Functions

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="loadout"></param>
	public void		Setup( BCR_List_Loadout loadout )
	{
		this.SetBlueprint( loadout );
		this.SetGetStageInfo( loadout );

		// メタルビルドの画像はここで設定
		m_image.Request( "BCR_UIImg_Item01_Atlas", "UIImg_Item8" );

	}

	#endregion Public Functions

	#region Private Functions

	/// <summary>
	/// ビルド数を設定する.
	/// </summary>
	private void	SetBlueprint( BCR_List_Loadout _loadout )
	{
		int		itemNum		= 0;
		int		needItem	= 0;
		string	text		= string.Empty;

		for( int i = 0; i < m_bluuprint.Count; i++ )
		{
			if( _loadout.need_item.Length > i )
			{
				// A zero item id leaves the slot visible with its label untouched.
				if( _loadout.need_item[i] != 0 )
				{
					// アイテムテーブルのIDから所持数を取る.
					itemNum		= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( _loadout.need_item[i] );

					// 必要な数を取る.
					needItem	= _loadout.item_value[i];

					text		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_BlueprintNum" );

					// 大きい値は直された.
					if( itemNum > needItem )
					{
						// Because the count is capped first, the shortage check below is true
						// exactly when fewer are owned than needed, for example 2 of 5.
						itemNum		= needItem;
					}

					m_bluuprint[i].label.text	= text.Replace( "[VALUE1]", itemNum.ToString() ).Replace( "[VALUE2]", needItem.ToString() );

					// 必要ビルド数が足りてない場合は.
					if( needItem > itemNum )
					{
						// 文字を赤色へ
						m_bluuprint[i].label.color	= BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
						// 画像をモノクロに
						m_bluuprint[i].root.GetComponent<UISprite>().color	= new Color( 100.0f/255.0f , 100.0f/255.0f, 100.0f/255.0f, 255.0f/255.0f );
					}
				}
			}
			else
			{
				// 必要ビルド数がないレベルの設定.
				m_bluuprint[i].root.SetActive( false );
			}
		}
	}

	/// <summary>
	/// ステージ情報設定.
	/// </summary>
	/// <param name="_loadout"></param>
	private void	SetGetStageInfo( BCR_List_Loadout _loadout )
	{
		// 国際化.
		var	msgManager	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var	sheet		= BCR_ParamMessageManager.Sheet.UI;
		var	sheetLod	= BCR_ParamMessageManager.Sheet.Loadout;

		// 各ビルド画像の名前.
		var	atorasCell	= new string[]{ "UIIcon_BluePrintA",
										"UIIcon_BluePrintB",
										"UIIcon_BluePrintC",
										"UIIcon_BluePrintD",
										"UIIcon_BluePrintE"
									  };

		// ステージフレーバーテキストを取る
		var	stageText_1	= msgManager.GetMessage( sheetLod, _loadout.get_stage_1 );
		var	stageText_2	= msgManager.GetMessage( sheetLod, _loadout.get_stage_2 );

		// 文章の結合.
		m_info1.label.text	= msgManager.GetMessage( sheet, "UI_Window_2023_Info" ).Replace( "[VALUE]", stageText_1 );
		m_info2.label.text	= msgManager.GetMessage( sheet, "UI_Window_2023_Info" ).Replace( "[VALUE]", stageText_2 );

		// 折り畳む.
		m_info1.sprite.ForEach( c => { c.gameObject.SetActive( false ); } );
		// All icons start hidden. Only matched blueprints are switched back on below.
		m_info2.sprite.ForEach( c => { c.gameObject.SetActive( false ); } );

		// ステージで入手できる図面を光らせる.
		for( int stage_1_count = 0; stage_1_count < _loadout.get_stage_blueprint_1.Length; stage_1_count++ )
		{
			for( int itemNumber = 0; itemNumber < _loadout.need_item.Length; itemNumber++ )
			{
				// Icon k lights for the k-th stage blueprint and uses the sprite of the first
				// need_item index with the same id. For example, need_item {11,12,13} with stage
				// list {13} gives icon 0 the UIIcon_BluePrintC sprite.
				if( _loadout.get_stage_blueprint_1[stage_1_count] == _loadout.need_item[itemNumber] )
				{
					m_info1.sprite[stage_1_count].gameObject.SetActive( true );

					// 画像の差し替え.
					m_info1.sprite[stage_1_count].spriteName	= atorasCell[itemNumber];
					break;
				}
			}
		}

		// Stage 2 counts as absent when its first blueprint id is 0. In that case its label and
		// grid are hidden instead of matched.
		if( _loadout.get_stage_blueprint_2[0] == 0 )
		{
			// ステージ2ではないことを表示する.
			m_info2.label.gameObject.SetActive( false );

			// ステージ2の表示のための図面入れを折りたたむ
			m_info2.root_grid.SetActive( false );
		}
		else
		{
			// 光らせる的なやつの順番を計算.
			int	num_2	= Mathf.Min( _loadout.get_stage_blueprint_1.Length + _loadout.get_stage_blueprint_2.Length, _loadout.need_item.Length );

			// 光らせる.
			for( int stage_2_count = 0; stage_2_count < _loadout.get_stage_blueprint_2.Length; stage_2_count++ )
			{
				// num_2 limits the search to the smaller of the two stage lists' combined length
				// and the need_item length. For example, 2+1 stage blueprints with 5 requirements
				// searches indices 0 to 2.
				for( int itemNumber = 0; itemNumber < num_2; itemNumber++ )
				{
					if( _loadout.get_stage_blueprint_2[stage_2_count] == _loadout.need_item[itemNumber] )
					{
						m_info2.sprite[stage_2_count].gameObject.SetActive( true );

						// 画像の差し替え
						m_info2.sprite[stage_2_count].spriteName	= atorasCell[itemNumber];
						break;
					}
				}
			}
		}
	}

	#endregion Private Functions
}
