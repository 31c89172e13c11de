using System;
using System.Collections.Generic;

/// <summary>
/// Keeps four parallel lists, where entry i in each belongs to the same armour selection;
/// m_buttonSetList is tracked separately.
/// </summary>
public class SelectDataArmour 
{
	public List<Int32> m_cntID = new List<Int32>();
	public List<Int32> m_dbID = new List<Int32>();
	public List<BCR_UserData_Armour> m_armourData = new List<BCR_UserData_Armour>();
	public List<BCR_UIPanelArmourButton>m_armourDataButton = new List<BCR_UIPanelArmourButton>();
	public List<BCR_UIPanelArmourButton> m_buttonSetList = new List<BCR_UIPanelArmourButton>();

	public SelectDataArmour() 
	{
	
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	public void SetData(Int32 m_id, Int32 _dbID, BCR_UserData_Armour _data, BCR_UIPanelArmourButton _button) 
	{
		m_cntID.Add(m_id);
		m_dbID.Add(_dbID);
		m_armourData.Add (_data);
		m_armourDataButton.Add (_button);
	}

	/// <summary>
	/// Sets the button.
	/// </summary>
	public void SetButton(BCR_UIPanelArmourButton _button)
	{
		m_buttonSetList.Add(_button);	
	}

	/// <summary>
	/// Removes the data.
	/// </summary>
	public void RemoveData(Int32 _index)
	{
		// Removal is by position, so the same entry goes from each list and
		// the lists stay in step.
		m_cntID.RemoveAt (_index);
		m_dbID.RemoveAt (_index);
		m_armourData.RemoveAt (_index);
		m_armourDataButton.RemoveAt (_index);
	}

	/// <summary>
	/// Removes the button.
	/// </summary>
	public void RemoveButton(Int32 _index)
	{
		m_buttonSetList.Remove(m_buttonSetList [_index]);
	}

	/// <summary>
	/// Gets the cnt I.
	/// </summary>
	public Int32 GetCntID(Int32 _index)
	{
		return m_cntID [_index];	
	}

	/// <summary>
	/// Gets the DBI.
	/// </summary>
	public Int32 GetDBID(Int32 _index)
	{
		return m_dbID [_index];
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	public List<BCR_UserData_Armour> GetData()
	{
		return m_armourData;
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	public BCR_UserData_Armour GetData(Int32 _index)
	{
		return m_armourData [_index];
	}
	/// <summary>
	/// Gets the data.
	/// </summary>
	public BCR_UIPanelArmourButton GetButtonData(Int32 _index)
	{
		return m_armourDataButton [_index];
	}
	/// <summary>
	/// Gets the data.
	/// </summary>
	public List<BCR_UIPanelArmourButton> GetButtonData()
	{
		return m_armourDataButton;
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	public BCR_UIPanelArmourButton GetDataSetList(Int32 _index)
	{
		return m_buttonSetList [_index];
	}


	/// <summary>
	/// Gets the data.
	/// </summary>
	public List<BCR_UIPanelArmourButton> GetDataSetList()
	{
		return m_buttonSetList;
	}

	/// <summary>
	/// The count comes from m_dbID, which matches the other parallel lists while they stay aligned.
	/// </summary>
	public Int32 Count()
	{
		return m_dbID.Count;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear() 
	{
		m_cntID.Clear();
		m_dbID.Clear ();
		m_armourData.Clear ();
		m_armourDataButton.Clear ();
        m_buttonSetList.Clear();
	}

    /// <summary>
    /// Unlike Clear, this leaves m_buttonSetList untouched.
    /// </summary>
    public void ResetSelect()
    {
        m_cntID.Clear();
        m_dbID.Clear();
        m_armourData.Clear();
        m_armourDataButton.Clear();
    }


}
