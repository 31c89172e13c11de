/*
 * Builds and drives the scrolling list of ability lines on the customize screen. Initialize
 * creates five line objects under the grid from the loadout's ability_line_1 to ability_line_5
 * arrays, fills each with one button per known ability id and sizes the drag area to fit the
 * longest line. Lines are kept in m_abilityLines in creation order, so the public methods take a
 * one-based line number and subtract one. Button clicks go to the caller's callback, and
 * NextStandby carries status percentages forward along a line. DestroyAbilityButton tears
 * everything down so the list can be built again.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// カスタマイズ画面時のスクロールビュー。
/// </summary>
public class BCR_UICustomizeAbilityScrollView : MonoBehaviour
{
    /// <summary>
    /// Callback for ability button presses; the only call in this class passes null for the line
    /// argument.
    /// </summary>
    public delegate void OnButtonAbility( BCR_UIAbilityLine line, BCR_UIPanelAbilityButtonCustomize btn );
	
	[SerializeField]
	private UIScrollView	m_scrollView;
	[SerializeField]
	private UIScrollBar		m_scrollBar;
	[SerializeField]
	private UIGrid			m_grid;
	[SerializeField]
	private UIPanel			m_panel;
	[SerializeField]
	private GameObject		m_dragObject;
	
	[SerializeField]
	private UISprite		m_scrollBG;
	
    [SerializeField]
    private GameObject m_abilityButtonPrefab;
    [SerializeField]
    private GameObject m_abilityLinePrefab;
	
	/// <summary>
	/// Local x position given to the grid after it is repositioned in Initialize.
	/// </summary>
	public float			m_wrapPosX;
	
    /// <summary>
    /// Prefixes for generated object names, such as AbilityLine3 and AbilityButton07.
    /// </summary>
    private const string AbilityLineObjNamePrefix = "AbilityLine";
    private const string AbilityButtonObjNamePrefix = "AbilityButton";

    private BCR_UserData_Loadout m_loadout;
    private List<BCR_UIAbilityLineCustomize> m_abilityLines;
    private OnButtonAbility m_onButtonAbility;
	
	/***
	 * スクロールビュー取得
	 */
	public UIScrollView GetScrollView()
	{
		return m_scrollView;
	}

    public void Initialize( BCR_UserData_Loadout _loadout, OnButtonAbility _onButtonAbility )
	{
        // Length of the longest ability array across the five lines, used to size the scrollable
        // area.
        int wrapMaxNum = 0;

        m_abilityLines = new List<BCR_UIAbilityLineCustomize>();
        m_loadout = _loadout;
         m_onButtonAbility = _onButtonAbility;

		// ラインを追加し、そのラインに対応するボタンを追加していく
		int[] ability_line_1 = m_loadout.GetParam().ability_line_1;
        BCR_UIAbilityLineCustomize lineCustomize1 = CreateAbilityLine(1, ability_line_1);
        m_abilityLines.Add( lineCustomize1 );
        if ( ability_line_1.Length > wrapMaxNum )
        {
            wrapMaxNum = ability_line_1.Length;
        }
		// ラインを追加し、そのラインに対応するボタンを追加していく
        int[] ability_line_2 = m_loadout.GetParam().ability_line_2;
        BCR_UIAbilityLineCustomize lineCustomize2 = CreateAbilityLine(2, ability_line_2);
        m_abilityLines.Add(lineCustomize2);
        if (ability_line_2.Length > wrapMaxNum)
        {
            wrapMaxNum = ability_line_2.Length;
        }
        // ラインを追加し、そのラインに対応するボタンを追加していく
        int[] ability_line_3 = m_loadout.GetParam().ability_line_3;
        BCR_UIAbilityLineCustomize lineCustomize3 = CreateAbilityLine(3, ability_line_3);
        m_abilityLines.Add(lineCustomize3);
        if (ability_line_3.Length > wrapMaxNum)
        {
            wrapMaxNum = ability_line_3.Length;
        }
        // ラインを追加し、そのラインに対応するボタンを追加していく
        int[] ability_line_4 = m_loadout.GetParam().ability_line_4;
        BCR_UIAbilityLineCustomize lineCustomize4 = CreateAbilityLine(4, ability_line_4);
        m_abilityLines.Add(lineCustomize4);
        if (ability_line_4.Length > wrapMaxNum)
        {
            wrapMaxNum = ability_line_4.Length;
        }
        // ラインを追加し、そのラインに対応するボタンを追加していく
        int[] ability_line_5 = m_loadout.GetParam().ability_line_5;
        BCR_UIAbilityLineCustomize lineCustomize5 = CreateAbilityLine(5, ability_line_5);
        m_abilityLines.Add(lineCustomize5);
        if (ability_line_5.Length > wrapMaxNum)
        {
            wrapMaxNum = ability_line_5.Length;
        }

        // Example: a longest line of 4 with cellHeight 100 gives (4 + 1) * 100 = 500; with a
        // background 400 high the drag area becomes 500 high, while a taller background keeps its
        // own height.
        int panelHeight = m_scrollBG.height;
        int gridHeight = ( wrapMaxNum + 1 ) * (int)m_grid.cellHeight;
        if ( panelHeight < gridHeight )
        {
            panelHeight = gridHeight;
        }

        // グリッドを整列し、ドラッグ範囲をパネルに合わせる
        m_grid.Reposition();
        m_grid.transform.localPosition = new Vector3( m_wrapPosX, 0f, 0f );
        // The drag widget spans the panel's view width and the computed height so dragging works
        // over the whole content, and the view is then reset to its start.
        m_dragObject.GetComponent<UIWidget>().width = (int)m_panel.GetViewSize().x;
        m_dragObject.GetComponent<UIWidget>().height = panelHeight;
        m_scrollView.ResetPosition();
	}

    /// <summary>
    /// ボタンクリック時
    /// </summary>
    void OnButtonClick( BCR_UIButton btn )
    {
        BCR_UIPanelAbilityButtonCustomize pushBtn = btn.GetComponent<BCR_UIPanelAbilityButtonCustomize>();

        // Only the pressed button is reported; the line argument is null here.
        m_onButtonAbility( null, pushBtn );
    }
    
	/// <summary>
    /// ラインの生成
	/// </summary>
    /// <param name="_lineNo">ライン番号。1～5</param>
    private BCR_UIAbilityLineCustomize CreateAbilityLine( int _lineNo, int[] ability )
    {
        // GameObjectを作成
        GameObject lineObj = NGUITools.AddChild( m_grid.gameObject, m_abilityLinePrefab );
        lineObj.name = AbilityLineObjNamePrefix + _lineNo.ToString( "0" );

        // アビリティ数分のボタンを生成
        UIGrid grid = lineObj.GetComponent<UIGrid>();

        // リスト生成
        List<BCR_UIPanelAbilityButtonCustomize> abilityButtonList = new List<BCR_UIPanelAbilityButtonCustomize>();

        for ( int i = 0; i < ability.Length; i++ )
        {
            int abilityId = ability[i];

            // Ids missing from the parameter data are skipped with a warning, so the button list
            // can be shorter than the array while later buttons keep their array index i in their
            // name and Setup.
            BCR_List_Ability param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAbility( abilityId );
            if ( param == null )
            {
                Debug.LogWarning( "Error : CreateAbilityLine : not found abilityId=" + abilityId );
                continue;
            }


            GameObject btnObj = NGUITools.AddChild( grid.gameObject, m_abilityButtonPrefab );
            btnObj.name = AbilityButtonObjNamePrefix + i.ToString( "00" );
            BCR_UIPanelAbilityButtonCustomize abilityButton = btnObj.GetComponent<BCR_UIPanelAbilityButtonCustomize>();

            // アビリティボタンセットアップ
            bool lockStandby = ( ability.Length - 1 <= i ) ? false : true;
            // キャラクタが登録されていない時はNULLが入ってくる。
            if ( m_loadout != null )
            {
                // When this Setup is skipped, the unconfigured button is still added to the list
                // below.
                abilityButton.Setup( _lineNo, i, param, ability, m_loadout, lockStandby, OnButtonClick );
            }
            
            abilityButtonList.Add( abilityButton );
            int lastIndex = abilityButtonList.Count - 1;

            // 発動前に計算済みのステータス％アビリティを引き継ぐ
            int firstEnableIndex = 0;
            // firstEnableIndex counts the leading buttons for which IsLearningPossible is false
            // and stops at the first that returns true; if none does, it equals the list count and
            // the next loop adds nothing.
            for ( int j = 0; j < abilityButtonList.Count; j++ )
            {
                if ( abilityButtonList[j].IsLearningPossible() )
                {
                    break;
                }
                firstEnableIndex++;
            }
            // Each button from that index up to and including the new one, unless it is a
            // LoadOut_Replace type, passes its type_value to SetPrebSum on the new button only.
            // Example: with button 0 not learnable and buttons 1 and 2 learnable and non-replace,
            // adding button 2 gives it the values of buttons 1 and 2.
            for ( int j = firstEnableIndex; j < abilityButtonList.Count; j++ )
            {
                if ( abilityButtonList[j].GetAbilityParam().type != (int)BCR_ParamAbility.Type.LoadOut_Replace )
                {
                    abilityButtonList[lastIndex].SetPrebSum( abilityButtonList[j].GetAbilityParam().type_value );
                }

            }
        }

        // Laid out once all buttons exist, then wrapped together with its line number and button
        // list.
        grid.Reposition();
        BCR_UIAbilityLineCustomize abilityLineCustomize = new BCR_UIAbilityLineCustomize( _lineNo, grid, abilityButtonList );

        return abilityLineCustomize;
    }
	
	/// <summary>
	/// スクロール位置を初期化する
	/// </summary>
	public void ResetPosition()
	{	
        // Refreshes the scrollbars from the current content; unlike Initialize, it does not call
        // ResetPosition on the scroll view.
        m_scrollView.UpdateScrollbars();
        m_scrollBar.ForceUpdate();
	}
	
	/// <summary>
	/// アビリティリストの更新.
	/// </summary>
	public void SetDirty()
	{
		// Marks the scroll view's panel dirty so it rebuilds its widgets.
		m_scrollView.panel.SetDirty();
	}
	
	/// <summary>
	/// Panel取得.
	/// </summary>
	/// <returns>The panel.</returns>
	public UIPanel GetPanel()
	{
		return m_scrollView.panel;
	}

    #region Learning Standby
    /// <summary>
    /// _no is the one-based line number and _index a position in that line's button list; nothing
    /// happens for the last button. Example: in a line of four, _index 1 puts button 2 on standby
    /// and, unless button 1 is LoadOut_Replace, adds its type_value to buttons 2 and 3 through
    /// SetPrebSumNextStandby.
    /// </summary>
    public void NextStandby(int _no, int _index)
    {

        if( m_abilityLines[_no-1].abilityList.Count <= (_index + 1) )
            return;

        // 次のスキルを起動待機
        m_abilityLines[_no-1].abilityList[(_index + 1)].Standby();


        // 現在のスキルのステータス%値が未適用の場合、次のスキルに反映する % 内容加算
        if ( m_abilityLines[_no-1].abilityList[_index].GetAbilityParam().type != (int)BCR_ParamAbility.Type.LoadOut_Replace )
        {
            float sumValue = m_abilityLines[_no-1].abilityList[_index].GetAbilityParam().type_value;
            for (int i = ( _index + 1 ); i < m_abilityLines[_no-1].abilityList.Count; i++)
            {
                m_abilityLines[_no-1].abilityList[i].SetPrebSumNextStandby(sumValue);
            }
        }

    }

    /// <summary>
    /// カスタマイズシーケンス初期化時に呼ぶ
    /// 次のスキルが待機中の場合true
    /// </summary>
    public bool IsNextStandbyAnimation(int _no, int _index)
    {
        // False for the last button of a line; otherwise reports whether the following button is
        // waiting for its learning animation.
        if (m_abilityLines[_no-1].abilityList.Count <= (_index + 1))
            return false;
        return m_abilityLines[_no-1].abilityList[(_index + 1)].IsLearningAnimationStandby();
    }
    #endregion

    /// <summary>
    /// 初期化が終わった時に呼ぶ.
    /// </summary>
    public void InitializeEnd()
    {
        // Notifies every button of every line, in line order, that initialization is done.
        for (int no = 0; no < m_abilityLines.Count; no++)
        {
            for (int index = 0; index < m_abilityLines[no].abilityList.Count; index++)
            {
                m_abilityLines[no].abilityList[index].InitializeEnd();
            }
        }
    }

	public void		DestroyAbilityButton()
	{
		// Destroy takes effect at the end of the frame, so the children stay in place and
		// GetChild(i) reaches each one during this loop.
		for (int i = 0; i < m_grid.transform.childCount; i++)
		{
			Destroy (m_grid.transform.GetChild(i).gameObject);
		}

        // After this the line list is empty until Initialize builds it again.
        m_abilityLines.Clear();
	}
}
