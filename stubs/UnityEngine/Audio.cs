// Stand-in for the Unity engine: audio sources, the listener and the filters. No sound is made:
// a source plays for its clip's length in game time, and the settings read back what was written.
namespace UnityEngine
{
	public enum FFTWindow { BlackmanHarris = 5 }
	public enum AudioReverbPreset
	{
		Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar,
		CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe,
		Underwater, Drugged, Dizzy, Psychotic, User
	}

	public sealed class AudioSource : Behaviour
	{
		float m_start = -1f;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		/// <summary>
		/// These only hold what was written and do not move while the source plays, unlike Unity,
		/// where they report the playback position.
		/// </summary>
		public float time { get; set; }
		public int timeSamples { get; set; }
		public bool isPlaying
		{
			get { return m_start >= 0f && clip != null && (loop || Time.time - m_start < clip.length); }
		}
		public void Play() { m_start = Time.time; }
		public void PlayDelayed(float delay) { m_start = Time.time + delay; }
		public void Stop() { m_start = -1f; }
		/// <summary>
		/// Both buffers come back all zeros; Unity fills them with the samples and the spectrum of
		/// the audio being played.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
	}

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float lowpassResonaceQ { get; set; } = 1f;
	}

	public sealed class AudioHighPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }

	public sealed class AudioEchoFilter : Behaviour
	{
		public float delay { get; set; } = 500f;
		public float decayRatio { get; set; } = 0.5f;
		public float wetMix { get; set; } = 1f;
		public float dryMix { get; set; } = 1f;
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
		public float dryLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
		public float roomLF { get; set; }
		public float decayTime { get; set; } = 1f;
		public float decayHFRatio { get; set; } = 0.5f;
		public float reflectionsLevel { get; set; } = -10000f;
		public float reflectionsDelay { get; set; }
		public float reverbLevel { get; set; }
		public float reverbDelay { get; set; } = 0.04f;
		public float hfReference { get; set; } = 5000f;
		public float lFReference { get; set; } = 250f;
		public float diffusion { get; set; } = 100f;
		public float density { get; set; } = 100f;
	}
}
