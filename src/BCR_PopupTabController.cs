/*
 * Builds a row of tab buttons for a popup, highlights the selected tab and returns the others to
 * normal. BCR_PopupTabParam carries one button parameter per tab. Setup instantiates the tab
 * prefab under each slot object in order, routes clicks back to this controller, and then
 * highlights m_InitTabIndex. A click finds the tab index by GameObject name and calls SetTab.
 * SetTab plays the decided color tween on that tab and the reverse tween on every other tab. Start
 * tints an optional line sprite with the character color taken from the out-game manager, then
 * user data, then a fixed fallback.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion Namespaces

/// <summary>
/// ポップアップのタブの情報を保持するクラス.
/// </summary>
public class BCR_PopupTabParam
{
	/// <summary>
	/// タブのパラメーター.
	/// </summary>
	public List<BCR_PopupButtonParam>	m_bcrPopupButtonParamTabList;

	/// <summary>
	/// コンストラクター.
	/// </summary>
	public BCR_PopupTabParam()
	{
		m_bcrPopupButtonParamTabList = null;
	}
};

/// <summary>
/// ポップアップのタブを管理するクラス.
/// </summary>
public class BCR_PopupTabController : MonoBehaviour
{
	/// <summary>
	/// タブのボタンプレハブ.
	/// </summary>
	public GameObject	m_TabButtonPrefab;
	/// <summary>
	/// タブのゲームオブジェクトリスト.
	/// </summary>
	public GameObject[]	m_TabButtonObjList;

	/// <summary>
	/// タブの色を決める用のスプライト.
	/// </summary>
	public UISprite		m_tabline;

	/// <summary>
	/// タブのボタンリスト.
	/// </summary>
	public BCR_UIButton[]	m_tabButtonList;

	/// <summary>
	/// 初期選択強調しているタブのID.
	/// </summary>
	public int			m_InitTabIndex;

	/// <summary>
	/// 今選択強調しているタブのID.
	/// </summary>
	private int			m_nowTab;

	/// <summary>
	/// 最初に読み込むポップアップなどのDepth.
	/// </summary>
	public int			m_allWidgetDepth				= 1;

	/// <summary>
	/// 最初の処理.
	/// </summary>
	private void Start()
	{
		// 部品の色が設定されている場合はキャラクターの強調色を使う
		if( m_tabline != null )
		{
			// The tint is read once in Start, so it reflects whichever source _GetCharacterColor
			// finds at that moment.
			m_tabline.color		= _GetCharacterColor();
		}
	}

	/// <summary>
	/// ポップアップのタブを作る.
	/// </summary>
	/// <param name="tabParam">タブの情報.</param>
	public void Setup( BCR_PopupTabParam tabParam )
	{
		SetupTab( tabParam );
		// m_tabButtonList stays null when SetupTab returns early, and then no initial highlight is
		// applied.
		if( m_tabButtonList == null )
		{
			// 表示するタブはなし→OK
			return;
		}

		// Force is needed because m_nowTab starts at 0, so without it an initial tab of 0 would
		// never be painted.
		SetTab( m_InitTabIndex, true );
	}

	/// <summary>
	/// タブのセットアップ.
	/// </summary>
	/// <param name="tabParam">タブの情報.</param>
	private void	SetupTab( BCR_PopupTabParam tabParam )
	{
		if( m_TabButtonPrefab == null ||
			tabParam == null )
		{
			return;
		}

		if( m_TabButtonObjList == null ||
			m_TabButtonObjList.Length <= 0 )
		{
			return;
		}

		// The list must be non-null here because its Count is read before the later null check.
		// Tab i is parented to slot m_TabButtonObjList[i], so the slot array needs at least as
		// many entries as the list.
		int	tabCount		= tabParam.m_bcrPopupButtonParamTabList.Count;
		m_tabButtonList = new BCR_UIButton[tabCount];

		for( int i = 0; i < tabCount; i++ )
		{
			// タブのボタンの生成
			GameObject	copy	= Instantiate( m_TabButtonPrefab ) as GameObject;
			if( copy == null )
			{
				continue;
			}

			if( m_TabButtonObjList == null )
			{
				continue;
			}

			// オブジェクトの貼り付け
			OBMEREX_Utility_Function.SetLayerInChildren( copy, m_TabButtonObjList[i].layer );
			copy.transform.parent		= m_TabButtonObjList[i].transform;
			copy.transform.localPosition= Vector3.zero;
			copy.transform.localRotation= Quaternion.identity;
			copy.transform.localScale	= Vector3.one;
			// OnClickButtonEvent matches on the names Tab0, Tab1 and so on to recover the index.
			copy.name					= "Tab" + i.ToString();

			// ボタンのUIの設定
			BCR_UIButton	buttonTab	= copy.GetComponent<BCR_UIButton>();
			if( buttonTab == null )
			{
				// A prefab without BCR_UIButton leaves a null entry at index i.
				continue;
			}

			m_tabButtonList[i]			= buttonTab;

			if( tabParam.m_bcrPopupButtonParamTabList != null &&
				tabParam.m_bcrPopupButtonParamTabList.Count > 0 &&
				i < tabParam.m_bcrPopupButtonParamTabList.Count )
			{
				buttonTab.Setup( tabParam.m_bcrPopupButtonParamTabList[i] );
				buttonTab.SetAutoColorMode( false );
				buttonTab.SetAutoAnimationReverseMode( false );
				buttonTab.onClickBCR		= this.OnClickButtonEvent;

				UIWidget	widget			= copy.GetComponent<UIWidget>();
				if( widget != null )
				{
				}

				UILabel		label			= buttonTab.GetLabel();
				if( label != null )
				{
				}
			}
		}
	}

	/// <summary>
	/// タブの強調を設定.
	/// </summary>
	/// <param name="tab">強調タブNo.</param>
	public void	SetTab( int tab, bool force_tab_set = false )
	{
		// 初期化の際はフォースに設定しないと一部の色塗りがおかしくなる
		if( m_nowTab != tab || force_tab_set == true )
		{
			// 設定したタブのみ強調表示、その他は元の色に戻す
			m_nowTab	= tab;
			SetTabButtonColor( tab );
		}
	}

	/// <summary>
	/// 現在選択しているタブを返す.
	/// </summary>
	/// <returns>現在選択しているタブナンバー.</returns>
	public int	GetNowTab()
	{
		return m_nowTab;
	}

	/// <summary>
	/// 指定したタブのボタンを返す.
	/// </summary>
	/// <returns>タブのボタン.</returns>
	/// <param name="tab">タブナンバー.</param>
	/// <param name="check">処理前のチェック.</param>
	public BCR_UIButton	GetTabButton( int tab, bool check = true )
	{
		// パラメーターチェック
		if( check == true )
		{
			// ボタンリストの存在チェック
			if( IsListActive() == false || IsListTabActive( tab ) == false )
			{
				// An empty list or an out-of-range index yields null.
				return null;
			}
		}

		// With check set to false the index is not validated; SetTabButtonDefaultColorAll
		// validates it itself before calling with false.
		return m_tabButtonList[tab];
	}

	/// <summary>
	/// タブをクリックしたときのイベント.
	/// </summary>
	/// <param name="button">押されたタブボタン.</param>
	private void	OnClickButtonEvent( BCR_UIButton button )
	{
		// ボタンリストの存在チェック
		if( IsListActive() == false )
		{
			return;
		}

		// クリックされたボタンはどのタブなのかを取得
		int	tab	= m_tabButtonList.ToList().FindIndex( c => c.name == button.name );

		// タブを切り替える
		SetTab( tab, true );
	}

	/// <summary>
	/// タブボタンのリストの存在チェック.
	/// </summary>
	/// <returns>true:存在する false:存在しない</returns>
	private bool	IsListActive()
	{
		if( m_tabButtonList == null || m_tabButtonList.Length <= 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 指定したタブ番号がタブボタンリストの中に存在するかチェック.
	/// </summary>
	/// <returns>true:存在する false:存在しない</returns>
	/// <param name="tab">タブナンバー.</param>
	private bool	IsListTabActive( int tab )
	{
		if( m_tabButtonList == null )
		{
			return false;
		}

		if( tab < 0 || tab >= m_tabButtonList.Length )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// タブに指定したボタンの色を変更.
	/// </summary>
	/// <param name="tab">タブNo.</param>
	private void	SetTabButtonColor( int tab )
	{
		BCR_UIButton	selectTab	= GetTabButton( tab );

		/// 指定したタブのボタンをクリック状態にする
		selectTab.DecidedTweenColor();

		/// 指定したタブ以外はすべてNormal状態に戻す
		SetTabButtonDefaultColorAll( tab );
	}

	/// <summary>
	/// タブの色を設定.
	/// </summary>
	/// <param name="ui_button">タブボタン.</param>
	/// <param name="defaultSetColor">設定してほしい色.</param>
	private void	SetTabDefaultColor( BCR_UIButton ui_button, Color defaultSetColor )
	{
		if( ui_button == null )
		{
			return;
		}

		// 色が違うなら色のみをNormal状態へ
		if( ui_button.defaultColor != defaultSetColor )
		{
			ui_button.defaultColor	= defaultSetColor;
		}
	}

	/// <summary>
	/// すべてのタブの色を呼出し中心に色を変更する.
	/// </summary>
	/// <param name="ignore_tab">呼出し中心のタブ.</param>
	private void	SetTabButtonDefaultColorAll( int ignore_tab )
	{
		// ボタンリストの存在チェック
		if( IsListActive() == false )
		{
			return;
		}

		// Example: with 3 tabs and ignore_tab 1, indices 0 and 2 get the reverse tween. Null
		// entries left by SetupTab are skipped.
		for( int i = 0; i < m_tabButtonList.Length; i++ )
		{
			// 選択しているタブはスキップ
			if( i == ignore_tab )
			{
				continue;
			}

			// タブの存在チェック
			if( IsListTabActive( i ) == false )
			{
				continue;
			}

			// タブのボタンを返す（チェックなし）
			BCR_UIButton	ui_button	= GetTabButton( i, false );
			if( ui_button == null )
			{
				continue;
			}

			ui_button.DecidedTweenColorReverse();
		}
	}

	/// <summary>
	/// アウトゲーム管理クラスから強調色を取得.
	/// </summary>
	/// <returns>強調色.</returns>
	private Color	_GetCharacterColor()
	{
		// アウトゲーム管理クラス
		if( OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance != null )
		{
			// The out-game manager takes priority over user data when both instances exist.
			return OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterColor();
		}

		// ユーザーデータ
		if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance != null )
		{
			// This is reached only when there is no out-game manager instance. A null character
			// also falls through to the fixed color.
			BCR_UserData_Character	chara = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
			if( chara != null )
			{
				return chara.GetColor();
			}
		}

		// 上記の方法が両方とも失敗した際に返す色
		return new Color( 239.0f/255.0f , 175.0f/255.0f, 0.0f, 255.0f );
	}
}
