/*
 * Lays out one page of a fixed pool of armour or loadout buttons from a data list. Slot i on page
 * _index shows item i + _index × pool size, and slots past the end of the list are hidden and
 * replaced by placeholder objects from m_scrollObject. Each method activates one grid and
 * deactivates the other, turns the placeholder parent off, and turns it back on only when the page
 * runs past the data. Armour slots sit 104 units apart. Loadout slots use width_loadout and reveal
 * two placeholders each, so m_scrollObject must hold at least twice as many entries as
 * m_loadoutList and at least as many as m_armourList.
 */
using UnityEngine;
using System.Collections.Generic;
public class BCR_UICustomizeWrapScroll : MonoBehaviour {

	[SerializeField]	private GameObject				m_gridArmour;		//装甲リスト
	[SerializeField]	private GameObject				m_gridLoadout;		//能力リスト

	[SerializeField]	private GameObject				m_gridScrollObject;

	/// <summary>
	/// Pools reused for every page; their Count sets how many items one page holds.
	/// </summary>
	[SerializeField]	private List< BCR_UIPanelArmourButton >     m_armourList = new List< BCR_UIPanelArmourButton >();
	[SerializeField]	private List< BCR_UIPanelLoadoutButton >    m_loadoutList = new List< BCR_UIPanelLoadoutButton >();

	[SerializeField]	private List< GameObject >                m_scrollObject= new List< GameObject > ();

	/// <summary>
	/// Inspector-set slot spacing and grid position, applied on every loadout setup.
	/// </summary>
	public float			width_loadout;
	public Vector2			pos_loadout;

	/// <summary>
	/// Unlike the other armour setups, this one neither resets selection numbers nor pre-activates
	/// slots; each slot is activated or hidden in its own branch.
	/// </summary>
	public void SetupArmourChange( int _index , List< BCR_UserData_Armour > _list  , int _type ){
		int count = m_armourList.Count;
		m_gridArmour.SetActive(true);
		m_gridLoadout.SetActive(false);
		// The placeholder parent is turned off here and back on at the first slot past the list,
		// so a fully filled page shows no placeholders.
		m_gridScrollObject.SetActive(false);
		// Only this method hides each placeholder first; the other setups only hide the parent, so
		// placeholders activated by an earlier page stay active beneath it.
		foreach( GameObject obj in m_scrollObject ){
			obj.SetActive( false );
		}

		for( int i = 0 ; i < count ; i++ ){
			m_armourList[ i ].gameObject.transform.localPosition  = new Vector3( i * 104.0f , 0.0f , 0.0f );

			//チケット表示オフ
			m_armourList[ i ].SetupFrameLabelOff();

			// Example: with 6 slots and _index 2, slot 3 shows item 15; if _list holds 14 items,
			// that slot is hidden and placeholder 3 is placed at x 312.
			int no = i + ( _index * count );
			if( _list.Count <= no ){
				// A slot hidden here is reactivated when a later page puts an item in it.
				m_armourList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				m_scrollObject[ i ].SetActive( true );
				m_scrollObject[ i ].transform.localPosition = new Vector3( i * 104.0f , 0.0f , 0.0f );
			}else{
				//持っている状態変化の装甲を書き込み
				m_armourList[i].gameObject.SetActive( true );
				m_armourList[i].SetupArmour( no , _list[ no ] , _type );
			}
		}
	}
	/// <summary>
	/// Lays out the page like SetupArmourChange, then also fills the selection's set list and shows
	/// the selection number on selected items.
	/// </summary>
	public void SetupArmour( int _index , List< BCR_UserData_Armour > _list  , SelectDataArmour _selectData , bool _active ){
		int count = m_armourList.Count;
		m_gridArmour.SetActive(true);
		m_gridLoadout.SetActive(false);
		m_gridScrollObject.SetActive(false);
		for( int i = 0 ; i < count ; i++ ){
			m_armourList[ i ].gameObject.SetActive( true );
			m_armourList[ i ].gameObject.transform.localPosition  = new Vector3( i * 104.0f , 0.0f , 0.0f );
			//選択リセット
			m_armourList[ i ].SelectNumReset();
			//チケット表示オフ
			m_armourList[ i ].SetupFrameLabelOff();

			int no = i + ( _index * count );
			if( _list.Count <= no ){
				m_armourList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				m_scrollObject[ i ].SetActive( true );
				m_scrollObject[ i ].transform.localPosition = new Vector3( i * 104.0f , 0.0f , 0.0f );
			}else{
				//持っている状態変化の装甲を書き込み
				m_armourList[i].SetupWrapScroll( no , _list[ no ] , _active );

				//セットリスト格納用リストを積む
				if( _list.Count  > _selectData.GetDataSetList().Count ){
					_selectData.GetDataSetList().Add( m_armourList[i] );
				}
				//選択中の装甲であれば選択数表示
				for( int j = 0 ; j < _selectData.Count() ; j++ ){
					if( no == _selectData.GetCntID( j ) ){
						m_armourList[i].Setup( j+ 1 );
						break;
					}
				}
			}
		}
	}
	public void SetupArmourEx( int _index , List< BCR_UserData_Armour > _list ){
		// A negative page index returns before any grid is touched, leaving the previous layout
		// visible.
		if( _index < 0 ){	return;	}
		int count = m_armourList.Count;
		m_gridArmour.SetActive(true);
		m_gridLoadout.SetActive(false);
		m_gridScrollObject.SetActive(false);
		for( int i = 0 ; i < count ; i++ ){
			m_armourList[ i ].gameObject.SetActive( true );
			m_armourList[ i ].gameObject.transform.localPosition  = new Vector3( i * 104.0f , 0.0f , 0.0f );
			//選択リセット
			m_armourList[ i ].SelectNumReset();
			//チケット表示オフ
			m_armourList[ i ].SetupFrameLabelOff();

			int no = i + ( _index * count );
			if( _list.Count <= no ){
				m_armourList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				m_scrollObject[ i ].SetActive( true );
				m_scrollObject[ i ].transform.localPosition = new Vector3( i * 104.0f , 0.0f , 0.0f );
			}else{

				//持っている状態変化の装甲を書き込み
				m_armourList[i].SetupBuildUpEx( no , _list[ no ] );
			}
		}
	}
	public void SetupArmourSortSell( int _index , List< BCR_UserData_Armour > _list  , SelectDataArmour _selectData , bool _active ){
		int count = m_armourList.Count;
		m_gridArmour.SetActive(true);
		m_gridLoadout.SetActive(false);
		m_gridScrollObject.SetActive(false);
		for( int i = 0 ; i < count ; i++ ){
			m_armourList[ i ].gameObject.SetActive( true );
			m_armourList[ i ].gameObject.transform.localPosition  = new Vector3( i * 104.0f , 0.0f , 0.0f );
			//選択リセット
			m_armourList[ i ].SelectNumReset();
			//チケット表示オフ
			m_armourList[ i ].SetupFrameLabelOff();

			int no = i + ( _index * count );
			if( _list.Count <= no ){
				m_armourList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				m_scrollObject[ i ].SetActive( true );
				m_scrollObject[ i ].transform.localPosition = new Vector3( i * 104.0f , 0.0f , 0.0f );
			}else{
				//持っている状態変化の装甲を書き込み
				m_armourList[i].SetupWrapScroll( no , _list[ no ] , _active );

				//セットリスト格納用リストを積む
				if( _list.Count  > _selectData.GetDataSetList().Count ){
					_selectData.GetDataSetList().Add( m_armourList[i] );
				}
				//選択中の装甲であれば選択数表示
				for( int j = 0 ; j < _selectData.Count() ; j++ ){
					// Matches by database id rather than list index, so a selected armour keeps
					// its number after sorting moves it to another position in _list.
					if( _list[ no ].GetDBID() == _selectData.GetDBID( j ) ){
						m_armourList[i].Setup( j+ 1 );
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Also moves the loadout grid to pos_loadout on every call before placing slots at
	/// width_loadout spacing.
	/// </summary>
	public void SetupLoadoutChange( int _index , List< BCR_UserData_Loadout > _list , int _tab ){
		int count = m_loadoutList.Count;
		m_gridArmour.SetActive(false);
		m_gridLoadout.SetActive(true);
		m_gridScrollObject.SetActive(false);
		//シングルタブに見せたいのでグリットを移動
		m_gridLoadout.transform.localPosition = new Vector3( pos_loadout.x , pos_loadout.y , 0.0f );

		for( int i = 0 ; i < count ; i++ ){
			m_loadoutList[ i ].gameObject.transform.localPosition  = new Vector3( width_loadout * i , 0.0f , 0.0f );

			int no = i + ( _index * count );
			if( _list.Count <= no ){
				m_loadoutList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				// Each missing loadout slot reveals placeholders 2i and 2i+1; for example, slot 2
				// shows placeholders 4 and 5 at x 416 and 520.
				for( int j = ( i * 2 ); j < ( i * 2 ) + 2; j++ ){
					m_scrollObject[ j ].SetActive( true );
					m_scrollObject[ j ].transform.localPosition = new Vector3( j * 104.0f , 0.0f , 0.0f );
				}
			}else{
				//能力アイコン更新・マネーとチケット数表示変更
				m_loadoutList[i].gameObject.SetActive(true);
				m_loadoutList[i].SetupChange( _list[no] , _tab );
			}
		}
	}
	/// <summary>
	/// Uses the same paging as SetupLoadoutChange, but fills each present slot for build-up and
	/// then turns on its frame label.
	/// </summary>
	public void SetupLoadoutBuildup( int _index , List< BCR_UserData_Loadout > _list ){
		int count = m_loadoutList.Count;
		m_gridArmour.SetActive(false);
		m_gridLoadout.SetActive(true);
		m_gridScrollObject.SetActive(false);
		//シングルタブに見せたいのでグリットを移動
		m_gridLoadout.transform.localPosition = new Vector3( pos_loadout.x , pos_loadout.y , 0.0f );

		for( int i = 0 ; i < count ; i++ ){
			m_loadoutList[ i ].gameObject.transform.localPosition  = new Vector3( width_loadout * i , 0.0f , 0.0f );

			int no = i + ( _index * count );
			if( _list.Count <= no ){
				m_loadoutList[i].gameObject.SetActive( false );
				if( !m_gridScrollObject.activeInHierarchy ){
					m_gridScrollObject.SetActive(true);
				}
				for( int j = ( i * 2 ); j < ( i * 2 ) + 2; j++ ){
					m_scrollObject[ j ].SetActive( true );
					m_scrollObject[ j ].transform.localPosition = new Vector3( j * 104.0f , 0.0f , 0.0f );
				}
			}else{
				//能力アイコン書き込み
				m_loadoutList[i].gameObject.SetActive(true);
				//Setupで不要な子供非表示化
				m_loadoutList[i].SetupBuildup( _list[no] );
				//ルアー、数表示
				m_loadoutList[i].SetupFrameLabel();
			}
		}
	}
}
