/*
 * A ScriptableObject list of cue markers that OBMEREX_AudioObject searches by audio id.
 */
using UnityEngine;
using System.Collections.Generic;

public class OBMEREX_QueMarkerAsset : ScriptableObject
{
    public List<OBMEREX_QueMarker> m_markers;
}
