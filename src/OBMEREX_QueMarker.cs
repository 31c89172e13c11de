/*
 * A serializable pairing of an audio id with an array of named markers that each have a start time
 * and a finish time, read by index or by length.
 */
using UnityEngine;

[System.Serializable]
public class OBMEREX_QueMarker
{
	[SerializeField] private string m_audioId;
	[SerializeField] private Marker[] m_markers;
	
	public OBMEREX_QueMarker(string _audioId, Marker[] _markers)
	{
        this.m_audioId = _audioId;
		this.m_markers = _markers;
    }

	public Marker this[int index]
	{
		get
		{
			return m_markers[index];
		}
	}

    public string GetAudioId()
    {
        return m_audioId;
    }

	public int GetMarkerLength()
	{
		return m_markers.Length;
	}

	[System.Serializable]
	public class Marker
	{
		public string name;
		public float  startTime;
		public float  finishTime;
	}
}
