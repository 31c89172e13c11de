/*
 * Cutscene event that cross-fades the actor's legacy Animation component to the named clip,
 * passing TargetWeight as the fade length and PlayMode as the mode. Actors without the component
 * are skipped, and reversing does nothing.
 */
using UnityEngine;


namespace CinemaDirector
{
	[CutsceneItem("Animation", "Cross Fade Animation")]
	public class CrossFadeAnimationEvent : CinemaActorEvent
	{
		public PlayMode PlayMode;
		public string Animation = string.Empty;
		public float TargetWeight = 1f;
		public override void Trigger (GameObject actor)
		{
			if( null != actor )
			{
				var animation = actor.GetComponent< Animation >();
				if( !animation ) return;
				animation.CrossFade( Animation, TargetWeight, PlayMode );
			}
		}
		public override void Reverse (GameObject actor)
		{
		}
	}
}
