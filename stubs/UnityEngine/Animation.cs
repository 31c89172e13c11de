// Stand-in for the Unity engine: legacy Animation (states that play for their clip's length in game time)
// and Animator.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Motion : Object { }

	// A clip the host never gave (missing art) has length 0: it ends in the frame after it starts.
	public sealed class AnimationClip : Motion
	{
		public AnimationClip() { }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner; this.clip = clip; this.name = name; speed = 1f; weight = 1f;
		}
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		WrapMode m_wrap;
		public WrapMode wrapMode { get { return m_wrap != WrapMode.Default ? m_wrap : clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_owner.wrapMode; } set { m_wrap = value; } }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal int m_playFrame = -1;	// a state played this frame starts stepping in the next one
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<string> m_queue = new List<string>();
		AnimationClip m_clip;
		// Missing art: an animation nobody gave a clip has a blank one (length 0).
		public AnimationClip clip
		{
			get { if (m_clip == null) { m_clip = new AnimationClip(); m_clip.name = name; } return m_clip; }
			set { m_clip = value; }
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		internal override void OnEngineEnable() { if (playAutomatically && m_clip != null) Play(); }
		internal override void OnCloned()
		{
			List<AnimationState> old = m_states;
			m_states = new List<AnimationState>();
			m_queue = new List<string>();
			foreach (AnimationState s in old) AddClip(s.clip, s.name);
		}

		AnimationState Find(string name) { foreach (AnimationState s in m_states) if (s.name == name) return s; return null; }
		AnimationState Get(string name)
		{
			AnimationState s = Find(name);
			if (s == null)
			{
				AnimationClip c = new AnimationClip();
				c.name = name;
				s = new AnimationState(this, c, name);
				m_states.Add(s);
			}
			return s;
		}
		/// <summary>
		/// A name with no state gets a new blank state (clip length 0) instead of null, which Unity
		/// gives for an unknown name.
		/// </summary>
		public AnimationState this[string name] { get { return Get(name); } }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s != null ? s.clip : null; }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState(this, clip, newName));
		}
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// Play always returns true, even for a name that had no clip, where Unity returns false
		/// when the animation cannot be played.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Get(animation);
			foreach (AnimationState o in m_states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Stop(o);
			s.enabled = true;
			s.weight = 1f;
			s.m_playFrame = Time.frameCount;
			return true;
		}
		/// <summary>
		/// The fade length is ignored: the new state starts at full weight at once, where Unity
		/// fades the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Get(animation);
			s.enabled = true;
			s.weight = targetWeight;
		}
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying) Play(animation);
			else m_queue.Add(animation);
			return Get(animation);
		}
		static void Stop(AnimationState s) { s.enabled = false; s.time = 0f; }
		public void Stop() { foreach (AnimationState s in m_states) Stop(s); m_queue.Clear(); }
		public void Stop(string name) { AnimationState s = Find(name); if (s != null) Stop(s); }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = Find(name); if (s != null) s.time = 0f; }
		/// <summary>
		/// Sample does nothing here; in Unity it applies the current state of every animation to
		/// the object at once.
		/// </summary>
		public void Sample() { }

		internal void Step(float dt)
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled || s.m_playFrame == Time.frameCount) continue;
				s.time += dt * s.speed;
				float len = s.length;
				WrapMode w = s.wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) { if (len > 0f) s.time = Mathf.Repeat(s.time, len); }
				else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, len);
				else if ((s.speed >= 0f && s.time >= len) || (s.speed < 0f && s.time <= 0f)) Stop(s);
			}
			if (m_queue.Count > 0 && !isPlaying) { string n = m_queue[0]; m_queue.RemoveAt(0); Play(n); }
		}
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;
		public int nameHash { get { return m_hash; } }
		public float length { get { return 1f; } }
		public float normalizedTime { get { return m_time; } }
	}

	// No controller art: a played state lasts one second of game time, scaled by speed.
	public class Animator : Behaviour
	{
		int m_state;
		float m_start;
		Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		public float speed { get; set; } = 1f;
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_state = stateNameHash;
			m_start = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) / (speed == 0f ? 1f : speed);
		}
		/// <summary>
		/// The value is only stored and changes no state; in Unity it feeds the controller's
		/// transitions.
		/// </summary>
		public void SetBool(string name, bool value) { m_bools[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo i = new AnimatorStateInfo();
			i.m_hash = m_state;
			i.m_time = (Time.time - m_start) * speed;
			return i;
		}
		// Unity hashes state names with CRC-32.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
