// Stand-in for CinemaDirector (third-party Unity asset): a Cutscene plays the timeline items under it over
// Duration seconds of game time (times playbackSpeed) in the player loop: events fire at their Firetime,
// actions are triggered, updated and ended; Pause, Stop and UpdateCutscene as the callers use them.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	public enum CutsceneState { Inactive, Playing, Paused }

	public class Cutscene : MonoBehaviour
	{
		[SerializeField] float duration = 30f;
		float mPlaybackSpeed = 1f;

		float mRunningTime = 0f;
		CutsceneState mState = CutsceneState.Inactive;
		List<TimelineItem> mItems = new List<TimelineItem>();
		HashSet<TimelineItem> mTriggered = new HashSet<TimelineItem>();
		HashSet<TimelineItem> mEnded = new HashSet<TimelineItem>();

		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public float playbackSpeed
		{
			get { return mPlaybackSpeed; }
			set { mPlaybackSpeed = value; }
		}

		/// <summary>Setting it jumps the play head; items are processed from there on the next update.</summary>
		public float RunningTime
		{
			get { return mRunningTime; }
			set { mRunningTime = Mathf.Clamp(value, 0f, duration); }
		}

		public CutsceneState State { get { return mState; } }

		public void Play()
		{
			if (mState == CutsceneState.Playing) return;
			if (mState == CutsceneState.Paused)
			{
				mState = CutsceneState.Playing;
				foreach (CinemaGlobalAction a in ActiveActions()) a.Resume();
				return;
			}
			mItems.Clear();
			mItems.AddRange(GetComponentsInChildren<TimelineItem>());
			mTriggered.Clear();
			mEnded.Clear();
			mRunningTime = 0f;
			mState = CutsceneState.Playing;
			for (int i = 0; i < mItems.Count; ++i) mItems[i].Initialize();
		}

		public void Pause()
		{
			if (mState != CutsceneState.Playing) return;
			mState = CutsceneState.Paused;
			foreach (CinemaGlobalAction a in ActiveActions()) a.Pause();
		}

		/// <summary>Back to the start; items of a cut scene that has run get Stop.</summary>
		public void Stop()
		{
			bool ran = mState != CutsceneState.Inactive || mRunningTime > 0f;
			mState = CutsceneState.Inactive;
			mRunningTime = 0f;
			if (ran)
				for (int i = 0; i < mItems.Count; ++i)
					if (mItems[i] != null) mItems[i].Stop();
			mTriggered.Clear();
			mEnded.Clear();
		}

		void Update()
		{
			if (mState == CutsceneState.Playing) UpdateCutscene(Time.deltaTime * mPlaybackSpeed);
		}

		/// <summary>Moves the play head on by deltaTime and runs what falls in that step.</summary>
		public void UpdateCutscene(float deltaTime)
		{
			if (mState == CutsceneState.Inactive) return;
			float from = mRunningTime;
			float to = Mathf.Min(from + Mathf.Max(0f, deltaTime), duration);
			mRunningTime = to;
			for (int i = 0; i < mItems.Count; ++i)
			{
				TimelineItem item = mItems[i];
				if (item == null) continue;
				CinemaGlobalAction action = item as CinemaGlobalAction;
				if (action != null) { RunAction(action, to, to - from); continue; }
				if (mTriggered.Contains(item) || item.Firetime > to || (item.Firetime < from && from > 0f)) continue;
				mTriggered.Add(item);
				CinemaGlobalEvent ge = item as CinemaGlobalEvent;
				if (ge != null) ge.Trigger();
				CinemaActorEvent ae = item as CinemaActorEvent;
				if (ae != null) ae.Trigger(null);
			}
			if (mState == CutsceneState.Playing && to >= duration) Finish();
		}

		void RunAction(CinemaGlobalAction action, float now, float delta)
		{
			if (mEnded.Contains(action) || now < action.Firetime) return;
			if (!mTriggered.Contains(action))
			{
				mTriggered.Add(action);
				action.Trigger();
			}
			if (now >= action.EndTime)
			{
				mEnded.Add(action);
				action.End();
			}
			else action.UpdateTime(now - action.Firetime, delta);
		}

		/// <summary>At the end the play head stays at Duration and the cut scene becomes inactive.</summary>
		void Finish()
		{
			foreach (CinemaGlobalAction a in ActiveActions())
			{
				mEnded.Add(a);
				a.End();
			}
			mState = CutsceneState.Inactive;
		}

		List<CinemaGlobalAction> ActiveActions()
		{
			List<CinemaGlobalAction> list = new List<CinemaGlobalAction>();
			for (int i = 0; i < mItems.Count; ++i)
			{
				CinemaGlobalAction a = mItems[i] as CinemaGlobalAction;
				if (a != null && mTriggered.Contains(a) && !mEnded.Contains(a)) list.Add(a);
			}
			return list;
		}
	}
}
