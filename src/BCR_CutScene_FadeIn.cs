/*
 * Starts a screen fade-in through the main system when the action fires, lasting the action's own
 * duration.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// フェードイン
/// </summary>
[CutsceneItem("BCR CutScene Item/Fade", "FadeIn")]
public class BCR_CutScene_FadeIn : CinemaGlobalAction
{
	public override void Trigger()
	{
		BCR_MainSystem.Instance.FadeIn( duration );
	}

	public override void End()
	{
	}
}
