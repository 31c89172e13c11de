/*
 * On start, gives the audio source a random pitch drawn from pitchRange.
 */
using UnityEngine;
using PigeonCoopToolkit.Utillities;

public class PitchShifter : MonoBehaviour
{
	public Range	pitchRange;
	public 	AudioSource	src;

	void Start ()
	{
		src.pitch = Random.Range(pitchRange.Min, pitchRange.Max);
	}

}
