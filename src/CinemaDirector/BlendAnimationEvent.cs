/*
 * Cutscene event that blends the named clip on the actor's legacy Animation component toward
 * TargetWeight over FadeLength seconds. Actors without that component are skipped, and reversing
 * does nothing.
 */
using UnityEngine;


namespace CinemaDirector
{
	[CutsceneItem("Animation", "Blend Animation")]
	public class BlendAnimationEvent : CinemaActorEvent
	{
		public string Animation = string.Empty;
		public float TargetWeight = 1f;
		public float FadeLength = 0.3f;

		public override void Trigger (GameObject actor)
		{
			if( null != actor )
			{
				var animation = actor.GetComponent< Animation >();
				if( !animation ) return;
				animation.Blend( Animation, TargetWeight, FadeLength );
			}
		}
		public override void Reverse (GameObject actor)
		{
		}
	}
}
