// Stand-in for the Unity engine: yield instructions, Coroutine and asynchronous operations.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Kind { Frame, Seconds, Until, EndOfFrame, Fixed }
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal object m_wait;
		internal Kind m_kind;
		internal int m_frame;
		internal float m_time;
		internal Coroutine m_child;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { m_owner = owner; m_routine = routine; m_name = name; }
	}

	// Scene loads finish when the player loop runs them; asset requests finish in the next frame.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;
		internal int m_readyFrame = -1;
		internal string m_scene;
		internal bool m_additive;
		internal int m_frame;
		bool m_allow = true;
		internal AsyncOperation() { }
		internal AsyncOperation(bool nextFrame) { m_readyFrame = Time.frameCount; }
		public bool isDone { get { return m_done || (m_readyFrame >= 0 && Time.frameCount > m_readyFrame); } }
		public float progress { get { return isDone ? 1f : m_progress; } }
		public bool allowSceneActivation { get { return m_allow; } set { m_allow = value; } }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		internal ResourceRequest(Object asset) : base(true) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		internal AssetBundleRequest(Object asset) : base(true) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
	}
}
