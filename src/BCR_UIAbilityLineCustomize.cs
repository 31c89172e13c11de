using System.Collections.Generic;

/// <summary>
/// @アウトゲーム UI アビリティ（ライン）: one ability line of the customize screen.
/// </summary>
public class BCR_UIAbilityLineCustomize
{
	public int lineNo;
	public UIGrid grid;
	public List<BCR_UIPanelAbilityButtonCustomize> abilityList;

	public BCR_UIAbilityLineCustomize(int _lineNo, UIGrid _grid, List<BCR_UIPanelAbilityButtonCustomize> _list)
	{
		this.lineNo = _lineNo;
		this.grid = _grid;
		this.abilityList = _list;
	}
}
