/*
 * Attribute for fields, enums or structs that carries a name and an on/off marker. The constructor
 * takes the marker as an int and casts it: 0 gives None, 1 gives Enable, 2 gives Disable.
 */
using System;
using UnityEngine;

/// <summary>
/// コンフィグ用の拡張属性
/// </summary>
[System.AttributeUsage( System.AttributeTargets.Field | System.AttributeTargets.Enum | System.AttributeTargets.Struct, AllowMultiple = false )]
public class OBMEREX_List_Attribute : System.Attribute
{
    public enum ListAttributeType
    {
        None,
        Enable,
        Disable,
    }

    private string m_name;
    private ListAttributeType m_attType;

    public OBMEREX_List_Attribute( string _name, int _attType )
    {
        m_name = _name;
        // The cast does not check the value, so an int such as 5 is stored as an unnamed
        // ListAttributeType value.
        m_attType = (ListAttributeType)_attType;
    }

    public string Name
    {
        get
        {
            return m_name;      // 名称
        }
    }

    public ListAttributeType Type
    {
        get
        {
            return m_attType;      // 有効属性
        }
    }
}
