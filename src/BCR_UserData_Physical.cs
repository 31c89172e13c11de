/*
 * Wraps one server-side physical record and pairs it with its parameter-table entry, looked up by
 * the record's id at construction and again on each OnParamReload. GetParam returns null when the
 * table has no entry for that id.
 */
using UnityEngine;

using BCR.Network;
using BCR.Network.Task;

// -------------------------------------------------------------------------
// Class - BCR_UserData_Physical
// -------------------------------------------------------------------------
public class BCR_UserData_Physical
{
	private BCR_List_Physical	m_param;
	private UserPhysical		m_data = new UserPhysical();
	
	// -------------------------------------------------------------------------
	// constructor
	
	public BCR_UserData_Physical( UserPhysical data )
	{
		m_data = data;
		OnParamReload();
	}

	// -------------------------------------------------------------------------
	// interface

	public int									GetID()
	{
		return m_data.id;
	}

	public BCR_List_Physical					GetParam()
	{
		return m_param;
	}

	public void									OnParamReload()
	{
		m_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetPhysical( m_data.id );
		if ( m_param == null )
		{
			return;
		}
	}
}
