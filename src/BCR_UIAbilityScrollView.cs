/*
 * Builds a scroll list of ability buttons in five rows, taken from either a loadout's or a
 * character's physical parameters, and forwards button clicks together with their row. Each
 * Initialize overload adds one row prefab per ability line under m_grid and one button prefab per
 * known ability under that row's grid, keeping the rows in m_abilityLines. Whether m_loadout is
 * set decides which Setup each button gets. UpdateAbilityLine refreshes every button and
 * DestroyAbilityButton removes the rows.
 */
using System.Collections.Generic;
using System.Linq;
using OBMEREX;
using UnityEngine;

/// <summary>
/// @アウトゲーム UI アビリティ（ライン）
/// </summary>
public class BCR_UIAbilityLine
{
	/// <summary>
	/// Row number from 1 to 5; OnButtonClick finds the row by it.
	/// </summary>
	public int lineNo;
	public UIGrid grid;
	public List<BCR_UIPanelAbilityButton> abilityList;

	public BCR_UIAbilityLine(int _lineNo, UIGrid _grid, List<BCR_UIPanelAbilityButton> _list)
	{
		this.lineNo = _lineNo;
		this.grid = _grid;
		this.abilityList = _list;
	}
}

/// <summary>
/// @アウトゲーム UI アビリティ（スクロールビュー）
/// </summary>
public class BCR_UIAbilityScrollView : MonoBehaviour
{
	private const string AbilityLineObjNamePrefix = "AbilityLine";
	private const string AbilityButtonObjNamePrefix = "AbilityButton";

	/// <summary>
	/// スクローラー.
	/// </summary>
	[SerializeField]
	private UIScrollView	m_scrollView;
	
	/// <summary>
	/// スクロールバー.
	/// </summary>
	[SerializeField]
	private UIScrollBar		m_scrollBar;

	/// <summary>
	/// アビリティ行のグリッド.
	/// </summary>
	[SerializeField]
	private UIGrid 			m_grid;

	/// <summary>
	/// アビリティボタンプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject 		m_abilityButtonPrefab;

	/// <summary>
	/// アビリティ行プレハブ.
	/// </summary>
	[SerializeField]
	private GameObject 		m_abilityLinePrefab;

	/// <summary>
	/// ロードアウト.
	/// </summary>
	private BCR_UserData_Loadout m_loadout;

	/// <summary>
	/// キャラクター.
	/// </summary>
	private BCR_UserData_Character m_character;

	/// <summary>
	/// アビリティ行リスト.
	/// </summary>
	private List<BCR_UIAbilityLine> m_abilityLines;

	/// <summary>
	/// コールバック：アビリティボタンクリック
	/// </summary>
	private OnButtonAbility m_onButtonAbility;


	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BCR_UserData_Loadout _loadout, OnButtonAbility _onButtonAbility)
	{
		this.m_abilityLines = new List<BCR_UIAbilityLine>();
		this.m_loadout = _loadout;
		// Clearing the character makes CreateAbilityLine take the loadout Setup path.
		this.m_character = null;
		this.m_onButtonAbility = _onButtonAbility;

		int[] ability_line_1 = this.m_loadout.GetParam().ability_line_1;
		int[] ability_line_2 = this.m_loadout.GetParam().ability_line_2;
		int[] ability_line_3 = this.m_loadout.GetParam().ability_line_3;
		int[] ability_line_4 = this.m_loadout.GetParam().ability_line_4;
		int[] ability_line_5 = this.m_loadout.GetParam().ability_line_5;

		// Rows are numbered 1 to 5 in this order; the number goes into the row's object name and
		// into each button.
		BCR_UIAbilityLine line1 = this.CreateAbilityLine(1, ability_line_1);
		this.m_abilityLines.Add(line1);
		BCR_UIAbilityLine line2 = this.CreateAbilityLine(2, ability_line_2);
		this.m_abilityLines.Add(line2);
		BCR_UIAbilityLine line3 = this.CreateAbilityLine(3, ability_line_3);
		this.m_abilityLines.Add(line3);
		BCR_UIAbilityLine line4 = this.CreateAbilityLine(4, ability_line_4);
		this.m_abilityLines.Add(line4);
		BCR_UIAbilityLine line5 = this.CreateAbilityLine(5, ability_line_5);
		this.m_abilityLines.Add(line5);

		// Repositioned only after all rows exist so the grid lays them out together, then the view
		// scrolls back to its start.
		this.m_grid.Reposition();
		this.m_scrollView.ResetPosition();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BCR_UserData_Character _character, OnButtonAbility _onButtonAbility)
	{
		// Clearing the loadout makes buttons take the character Setup path.
		this.m_loadout = null;
		this.m_character = _character;
		this.m_abilityLines = new List<BCR_UIAbilityLine>();
		this.m_onButtonAbility = _onButtonAbility;
		// The five ability lines come from the physical parameters for this character's id.
		BCR_List_Physical param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetPhysical(_character.GetID());

		int[] ability_line_1 = param.ability_line_1;
		int[] ability_line_2 = param.ability_line_2;
		int[] ability_line_3 = param.ability_line_3;
		int[] ability_line_4 = param.ability_line_4;
		int[] ability_line_5 = param.ability_line_5;
		
		BCR_UIAbilityLine line1 = this.CreateAbilityLine(1, ability_line_1);
		this.m_abilityLines.Add(line1);
		BCR_UIAbilityLine line2 = this.CreateAbilityLine(2, ability_line_2);
		this.m_abilityLines.Add(line2);
		BCR_UIAbilityLine line3 = this.CreateAbilityLine(3, ability_line_3);
		this.m_abilityLines.Add(line3);
		BCR_UIAbilityLine line4 = this.CreateAbilityLine(4, ability_line_4);
		this.m_abilityLines.Add(line4);
		BCR_UIAbilityLine line5 = this.CreateAbilityLine(5, ability_line_5);
		this.m_abilityLines.Add(line5);
		
		this.m_grid.Reposition();
		this.m_scrollView.ResetPosition();
	}

	private void OnButtonClick(BCR_UIButton btn)
	{
		// The clicked button reports its row number; FirstOrDefault gives null when no row has it,
		// and that null is passed to the callback.
		BCR_UIPanelAbilityButton abilityButton = btn.GetComponent<BCR_UIPanelAbilityButton>();
		var lineNo = abilityButton.GetLineNo();

		BCR_UIAbilityLine abilityLine = this.m_abilityLines.FirstOrDefault(c => c.lineNo == lineNo);

		// The callback is optional.
		if (this.m_onButtonAbility != null)
		{
			this.m_onButtonAbility(abilityLine, abilityButton);
		}
	}

	/// <summary>
	/// アビリティ行作成
	/// </summary>
	private BCR_UIAbilityLine CreateAbilityLine(int _lineNo, int[] ability)
	{
		// The row object is named from the prefix and row number, e.g. AbilityLine3.
		GameObject abilityLine = this.m_grid.gameObject.AddChild(this.m_abilityLinePrefab);
		abilityLine.name = AbilityLineObjNamePrefix + _lineNo.ToString("0");
		UIGrid grid = abilityLine.GetComponent<UIGrid>();

		List<BCR_UIPanelAbilityButton> abilityButtonList = new List<BCR_UIPanelAbilityButton>();

		for (int abilityNoOnLine = 0; abilityNoOnLine < ability.Length; abilityNoOnLine++)
		{
			int abilityId = ability[abilityNoOnLine];
			BCR_List_Ability param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAbility(abilityId);

			// Ids with no ability parameters are skipped with a warning; the slot index still
			// advances, so if slot 1 is missing the buttons are AbilityButton00 and
			// AbilityButton02.
			if (param == null)
			{
				Debug.LogWarning("Error : CreateAbilityLine : not found abilityId=" + abilityId);
				continue;
			}

			GameObject abilityButtonObj = grid.gameObject.AddChild(this.m_abilityButtonPrefab);
			abilityButtonObj.name = AbilityButtonObjNamePrefix + abilityNoOnLine.ToString("00");
			
			BCR_UIPanelAbilityButton button = abilityButtonObj.GetComponent<BCR_UIPanelAbilityButton>();

			// 一番右はボタン外線を非表示にする
			bool isShowSenLine = (ability.Length - 1 <= abilityNoOnLine) ? false : true;

			// The flag computed above is false only for the last array slot: with 4 ids, slots 0
			// to 2 show the outer line and slot 3 does not.
			if (this.m_loadout != null)
			{
				button.Setup(_lineNo, abilityNoOnLine, param, this.m_loadout, isShowSenLine, this.OnButtonClick);
			}
			else
			{
				button.Setup(_lineNo, abilityNoOnLine, param, this.m_character, isShowSenLine, this.OnButtonClick);
			}

			abilityButtonList.Add(button);
		}
		
		// Buttons are laid out once all of them are added to the row.
		grid.Reposition();

		var abilityLine2 = new BCR_UIAbilityLine(_lineNo, grid, abilityButtonList);

		return abilityLine2;
	}

	/// <summary>
	/// ポジションのリセット
	/// </summary>
	public void ResetPosition()
	{
		// Recomputes the scrollbars from the current content, then forces the bar to redraw.
		this.m_scrollView.UpdateScrollbars();
		this.m_scrollBar.ForceUpdate();
	}

	/// <summary>
	/// ダーティーを設定
	/// </summary>
	public void SetDirty()
	{
		// Marks the panel so its drawing is rebuilt.
		this.m_scrollView.panel.SetDirty();
	}

	/// <summary>
	/// パネル取得
	/// </summary>
	public UIPanel GetPanel()
	{
		return this.m_scrollView.panel;
	}

	/// <summary>
	/// アビリティ行更新
	/// </summary>
	public void UpdateAbilityLine()
	{
		// Each button rereads its own state; rows and buttons are not recreated.
		for (int i = 0; i < this.m_abilityLines.Count; i++)
		{
			BCR_UIAbilityLine abilityLine = this.m_abilityLines[i];

			int abilityButtonCount = abilityLine.abilityList.Count;

			for(int j = 0; j < abilityButtonCount; j++)
			{
				BCR_UIPanelAbilityButton abilityButton = abilityLine.abilityList[j];
				abilityButton.UpdateButton();
			}
		}
	}

	/// <summary>
	/// アビリティボタン破棄
	/// </summary>
	public void DestroyAbilityButton()
	{
		for(int i = 0; i < this.m_grid.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same while the
			// loop runs and every row is reached.
			GameObject.Destroy(this.m_grid.transform.GetChild(i).gameObject);
		}

		// Emptying the list keeps OnButtonClick and UpdateAbilityLine from reaching the destroyed
		// rows.
		this.m_abilityLines.Clear();
	}

	/// <summary>
	/// Click callback that receives the clicked button and its row, which is null when no row
	/// matches.
	/// </summary>
	public delegate void OnButtonAbility(BCR_UIAbilityLine line, BCR_UIPanelAbilityButton btn);
}
