// Stand-in for CinemaDirector (third-party Unity asset): the items a Cutscene runs. An event fires once at
// its Firetime; an action is triggered at its Firetime, updated while it lasts and ended after Duration.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class TimelineItem : MonoBehaviour
	{
		[SerializeField] protected float firetime = 0f;

		public float Firetime
		{
			get { return firetime; }
			set { firetime = value; }
		}

		/// <summary>Called by the cut scene when it starts playing.</summary>
		public virtual void Initialize() { }

		/// <summary>Called by the cut scene when it is stopped after having played.</summary>
		public virtual void Stop() { }
	}

	public abstract class TimelineAction : TimelineItem
	{
		[SerializeField] protected float duration = 0f;

		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public float EndTime { get { return firetime + duration; } }
	}

	public abstract class CinemaGlobalAction : TimelineAction
	{
		public virtual void Trigger() { }
		/// <summary>Each frame the action lasts: time since its Firetime, and the frame's step.</summary>
		public virtual void UpdateTime(float time, float deltaTime) { }
		public virtual void End() { }
		public virtual void ReverseTrigger() { }
		public virtual void ReverseEnd() { }
		public virtual void SetTime(float time, float deltaTime) { }
		public virtual void Pause() { }
		public virtual void Resume() { }
	}

	public abstract class CinemaGlobalEvent : TimelineItem
	{
		public virtual void Trigger() { }
		public virtual void Reverse() { }
	}

	/// <summary>An event on an actor. Actor track groups are not modelled here, so the actor passed is null.</summary>
	public abstract class CinemaActorEvent : TimelineItem
	{
		public virtual void Trigger(GameObject actor) { }
		public virtual void Reverse(GameObject actor) { }
	}
}
