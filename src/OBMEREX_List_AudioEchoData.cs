/*
 * Keeps echo settings rows of delay, decay_ratio, wet_mix and dry_mix, keyed by id, in a
 * ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioEcho

[System.Serializable]
public class OBMEREX_List_AudioEcho
{
	public int id;
	public float delay;
	public float decay_ratio;
	public float wet_mix;
	public float dry_mix;
}

#endregion

#region class OBMEREX_List_AudioEchoData

public class OBMEREX_List_AudioEchoData : ScriptableObject
{
	public List<OBMEREX_List_AudioEcho>  list;
}

#endregion // class OBMEREX_List_AudioEchoData
