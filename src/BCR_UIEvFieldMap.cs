using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

public class BCR_UIEvFieldMap : MonoBehaviour
{
	/// <summary>
	/// The line number.
	/// </summary>
	private const int LineNum = 3;

	/// <summary>
	/// The icon number.
	/// </summary>
	private const int IconNum = 3;

	/// <summary>
	/// Select state.
	/// </summary>
	public enum SelectState
	{
		A,
		B,
		C,
	}

	/// <summary>
	/// The select.
	/// </summary>
	[System.Serializable]
	private struct SelectEffect
	{
		public GameObject m_lineSelect;
		public UITexture m_lineColor;
		public BCR_UIPanelBattleLine m_lineButton;
		public List<BCR_UIEvWeaponIcon> m_listenemy;
	}

	/// <summary>
	/// The select.
	/// </summary>
	[SerializeField]
	private List<SelectEffect> m_lineData;

	/// <summary>
	/// The start line.
	/// </summary>
	[System.Serializable]
	private struct StartLine
	{
		public UISprite mine;
		public UISprite enemy;
	}

	/// <summary>
	/// The start line.
	/// </summary>
	[SerializeField]
	private StartLine m_startLine;

	/// <summary>
	/// The color red.
	/// </summary>
	private readonly Color ColorRed = new Color( 1.0f,0.0f,0.0f,1.0f);

	/// <summary>
	/// The color blue.
	/// </summary>
	private readonly Color ColorBlue = new Color( 0.0f,0.5137254901960784f,1.0f,1.0f );
	
	/// <summary>
	/// The color blue line.
	/// </summary>
	private readonly Color ColorBlueLine = new Color(0.0f,0.5137254901960784f,1.0f,1.0f );

	/// <summary>
	/// The m team I.
	/// </summary>
	private int m_teamID;

	/// <summary>
	/// The state of the m select.
	/// </summary>
	private SelectState m_selectState;

    /// <summary>
    /// The m weapon battle I.
    /// </summary>
    private List<int> m_weaponBattleIDList = new List<int>();

	/// <summary>
	/// The m multi battle I.
	/// </summary>
	private List<int> m_multiBattleIDList = new List<int>();

	/// <summary>
	/// The m weapon stack list.
	/// </summary>
	private List<EventWarBattle> m_weaponStackList = new List<EventWarBattle>();

	/// <summary>
	/// The m battles.
	/// </summary>
	private List<EventWarBattle> m_battles = new List<EventWarBattle>();

	/// <summary>
	/// The m weapon infos.
	/// </summary>
	private List<EventWarWeaponInfo> m_weaponInfos = new List<EventWarWeaponInfo>();

	/// <summary>
	/// On wait crush.
	/// </summary>
	public delegate void OnWaitCrush(int _index);

	/// <summary>
	/// Setup the specified _selectID, _teamID, battles and weapon_infos.
	/// </summary>
	/// <param name="_selectID">Select I.</param>
	/// <param name="_teamID">Team I.</param>
	/// <param name="battles">Battles.</param>
	/// <param name="weapon_infos">Weapon infos.</param>
	public void Setup( SelectState _selectID , int _teamID, List<EventWarBattle> battles,List<EventWarWeaponInfo>weapon_infos ,BCF_OutGame_BattleEvEntrance.State state  )
	{
		// The starting line is selected and tweened before colours and icons are set, so the ID
		// getters read this selection.
		switch (_selectID)
		{
		case SelectState.A:
			OnButtonA();
			m_lineData[0].m_lineButton.GetButton().DecidedTweenColor();
			break;
		case SelectState.B:
			OnButtonB();
			m_lineData[1].m_lineButton.GetButton().DecidedTweenColor();
			break;
		case SelectState.C:
			this.OnButtonC();
			m_lineData[2].m_lineButton.GetButton().DecidedTweenColor();
			break;
		}
		// Team 0 takes red for its own start and lines; team 1 takes blue. Any other id leaves the
		// colours as they were.
		if (_teamID == 0)
		{
			this.m_startLine.mine.color = this.ColorRed;
			this.m_startLine.enemy.color = this.ColorBlue;
			for (int i = 0; i < this.m_lineData.Count; i++)
			{
				this.m_lineData[i].m_lineColor.color = this.ColorRed;
			}
		}
		else if (_teamID == 1)
		{
			this.m_startLine.enemy.color = this.ColorRed;
			this.m_startLine.mine.color = this.ColorBlue;
			for (int j = 0; j < this.m_lineData.Count; j++)
			{
				this.m_lineData[j].m_lineColor.color = this.ColorBlueLine;
			}
		}
		this.SetupWeaponIcon(_teamID, battles, weapon_infos,state);
	}

	/// <summary>
	/// Setups the weapon icon.
	/// </summary>
	/// <param name="_teamID">Team I.</param>
	/// <param name="battles">Battles.</param>
	/// <param name="weapon_infos">Weapon infos.</param>
	private void SetupWeaponIcon(int _teamID, List<EventWarBattle> battles, List<EventWarWeaponInfo> weapon_infos ,BCF_OutGame_BattleEvEntrance.State state )
	{
		// The icon count of line 0 is used for every line, so each line needs at least that many
		// icons.
		int num = this.m_lineData[0].m_listenemy.Count;

        m_weaponBattleIDList.Clear();
		m_multiBattleIDList.Clear();
		// Outside AUTO the stored stacks are rebuilt from scratch. In AUTO they are kept so they
		// can be compared with the new battles, which needs an earlier non-AUTO Setup to have
		// filled one entry per line.
		if( state != BCF_OutGame_BattleEvEntrance.State.AUTO )
		{
			this.m_weaponStackList.Clear();
		}
		for (int i = 0; i < this.m_lineData.Count; i++)
		{
			if( state != BCF_OutGame_BattleEvEntrance.State.AUTO )
			{			
				for (int j = 0; j < num; j++)
				{
					if (j < battles[i].weapon_stack.Count)
					{					
						this.m_lineData[i].m_listenemy[j].Setup(_teamID, battles[i].weapon_stack[j], weapon_infos);
					}
					else
					{
						this.m_lineData[i].m_listenemy[j].SetupActiveFalse();
					}
				}
				this.m_weaponStackList.Add( battles[i] );	
			}
			else if( state  == BCF_OutGame_BattleEvEntrance.State.AUTO )
			{
				int num4 = battles[i].weapon_stack.Count;
				this.m_teamID = _teamID;
				this.m_battles = battles;
				this.m_weaponInfos = weapon_infos;
				if (num4 > 0)
				{
					// StackFew and StackMany compare the old and new stack lengths, so at most one
					// of them animates per line.
					this.StackFew(i);
					this.StackMany(i);	
				}
				else
				{
					// A line with no weapons left plays the crush on every icon; icons that were
					// never set up skip it.
					for (int n = 0; n < num; n++)
					{
						this.m_lineData[i].m_listenemy[n].AnimationCrush();
					}		
				}
				// The new battle replaces the old one only after the comparison, so the next AUTO
				// update compares against this one.
				this.m_weaponStackList[i] = battles[i];
			}

			// Both ID lists get exactly one entry per line, in line order, so GetWeaponBattleID
			// and GetMultiBattleID can index them by the selected line.
			if (battles[i].weapon_stack.Count > 0)
			{
                m_weaponBattleIDList.Add(battles[i].weapon_stack[0].weapon_battle_id);
                EventWarWeaponInfo eventWarWeaponInfo = weapon_infos.Find(c => c.weapon_id == battles[i].weapon_stack[0].weapon_id);
                if (eventWarWeaponInfo != null)
                {
					// A team id other than 0 or 1 adds nothing here, so later lines shift down one
					// index in the multi list.
					if(_teamID == 0 )
					{
						this.m_multiBattleIDList.Add( eventWarWeaponInfo.battle_id_red );	
					}
					else if( _teamID == 1 )
					{
						this.m_multiBattleIDList.Add( eventWarWeaponInfo.battle_id_blue );	
					}
                }
				else
				{
					// With no weapon info for the top weapon, the weapon battle id becomes 0 and
					// the line's own battle id is used.
					m_weaponBattleIDList[m_weaponBattleIDList.Count - 1] = 0;
					this.m_multiBattleIDList.Add( battles[i].battle_id );	
				}
			}
			else
			{
				m_weaponBattleIDList.Add(0);
				this.m_multiBattleIDList.Add( battles[i].battle_id );	
			}
		}
	}

	/// <summary>
	/// Stacks the few.
	/// </summary>
	/// <param name="index">Index.</param>
	private void StackFew(int index)
	{
		// Runs when the line lost weapons. Up to 3 top icons crush, one per lost weapon, but never
		// more than are left; 5 old and 3 new gives 2 crushes. Only the first icon's crush calls
		// back to redraw the line.
		int count = this.m_weaponStackList[index].weapon_stack.Count;
		int count2 = this.m_battles[index].weapon_stack.Count;	
		int num2 = 0;
		
		if (count > count2)
		{
			int num3 = count - count2;
			num2 = ((num3 <= IconNum) ? num3 : IconNum);
			for (int i = 0; i < num2; i++)
			{
				if (i < count2)
				{
					OnWaitCrush callback;
					if (i == 0)
					{
						callback = new OnWaitCrush(this.WaitCrush);
					}
					else
					{
						callback = null;
					}
					this.m_lineData[index].m_listenemy[i].AnimationCrush(callback, index);
				}
			}
		}
	}

	/// <summary>
	/// Stacks the many.
	/// </summary>
	/// <param name="index">Index.</param>
	private void StackMany(int index)
	{
		// Runs when the line kept or gained weapons. It counts how many of the new top 3 ids are
		// missing from the old top 3, at most 3.
		int count = this.m_weaponStackList[index].weapon_stack.Count;
		int count2 = this.m_battles[index].weapon_stack.Count;
		int num2 = 0;
		if (count2 >= count)
		{
			List<EventWarWeaponStack> list = new List<EventWarWeaponStack>();
			for (int i = 0; i < count; i++)
			{
				list.Add(this.m_weaponStackList[index].weapon_stack[i]);
				if (list.Count >= IconNum)
				{
					break;
				}
			}
			// The loop stops at the old top-3 count, so index j in the new stack is always valid
			// because the new stack is at least as long.
			for (int j = 0; j < list.Count; j++)
			{
				int id_now = this.m_battles[index].weapon_stack[j].weapon_battle_id;
				if (!list.Exists((EventWarWeaponStack c) => c.weapon_battle_id == id_now))
				{
					num2++;
					if (num2 >= IconNum)
					{
						break;
					}
				}
			}
			if (num2 != 0)
			{
				// Changed ids crush the top icons, and the first crush calls back to redraw. With
				// no change, the icons are just redrawn.
				for (int k = 0; k < num2; k++)
				{
					if (k < count2)
					{
						OnWaitCrush callback;
						if (k == 0)
						{
							callback = new OnWaitCrush(this.WaitCrush);
						}
						else
						{
							callback = null;
						}
						this.m_lineData[index].m_listenemy[k].AnimationCrush(callback, index);
					}
				}			
			}
			else
			{

				for (int l = 0; l < IconNum; l++)
				{
					if (l < this.m_battles[index].weapon_stack.Count)
					{
						this.m_lineData[index].m_listenemy[l].Setup(this.m_teamID, this.m_battles[index].weapon_stack[l], this.m_weaponInfos);
					}
					else
					{
						this.m_lineData[index].m_listenemy[l].SetupActiveFalse();
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits the crush.
	/// </summary>
	/// <param name="index">Index.</param>
	private void WaitCrush(int index)
	{
		// Called after the first crush ends: it redraws the top 3 icons from the new stack and
		// hides the rest. The line needs at least 3 icons.
		for (int i = 0; i < IconNum; i++)
		{
			if (i < this.m_battles[index].weapon_stack.Count)
			{
				this.m_lineData[index].m_listenemy[i].SetupActiveFalse();
				this.m_lineData[index].m_listenemy[i].Setup(this.m_teamID, this.m_battles[index].weapon_stack[i], this.m_weaponInfos);
			}
			else
			{
				this.m_lineData[index].m_listenemy[i].SetupActiveFalse();
			}
		}
	}

	/// <summary>
	/// Raises the button a event.
	/// </summary>
	public void OnButtonA()
	{
		this.m_lineData[0].m_lineButton.SelectEnable();
		this.m_lineData[1].m_lineButton.SelectDisable();
		this.m_lineData[2].m_lineButton.SelectDisable();
		this.m_lineData[0].m_lineSelect.SetActive(true);
		this.m_lineData[1].m_lineSelect.SetActive(false);
		this.m_lineData[2].m_lineSelect.SetActive(false);
		this.m_selectState = SelectState.A;
	}

	/// <summary>
	/// Raises the button b event.
	/// </summary>
	public void OnButtonB()
	{
		this.m_lineData[1].m_lineButton.SelectEnable();
		this.m_lineData[0].m_lineButton.SelectDisable();
		this.m_lineData[2].m_lineButton.SelectDisable();
		this.m_lineData[1].m_lineSelect.SetActive(true);
		this.m_lineData[0].m_lineSelect.SetActive(false);
		this.m_lineData[2].m_lineSelect.SetActive(false);
		this.m_selectState = SelectState.B;
	}

	/// <summary>
	/// Raises the button c event.
	/// </summary>
	public void OnButtonC()
	{
		this.m_lineData[2].m_lineButton.SelectEnable();
		this.m_lineData[1].m_lineButton.SelectDisable();
		this.m_lineData[0].m_lineButton.SelectDisable();
		this.m_lineData[2].m_lineSelect.SetActive(true);
		this.m_lineData[1].m_lineSelect.SetActive(false);
		this.m_lineData[0].m_lineSelect.SetActive(false);
		this.m_selectState = SelectState.C;
	}

	/// <summary>
	/// Gets the weapon battle I.
	/// </summary>
	/// <returns>The weapon battle I.</returns>
	public int GetWeaponBattleID()
	{
		// Returns 0 when the selected line has no entry, as before any Setup.
		int num = (int)this.GetSelectState();
		if (this.m_weaponBattleIDList.Count <= num)
		{
			return 0;
		}
		return this.m_weaponBattleIDList[num];
	}

	/// <summary>
	/// Gets the multi battle I.
	/// </summary>
	/// <returns>The multi battle I.</returns>
	public int GetMultiBattleID()
	{
		int num = (int)GetSelectState();
		if (m_multiBattleIDList.Count <= num)
		{
			return 0;
		}
		return m_multiBattleIDList[num];
	}

	/// <summary>
	/// Gets the state of the select.
	/// </summary>
	/// <returns>The select state.</returns>
	private SelectState GetSelectState()
	{
		return this.m_selectState;
	}
}
