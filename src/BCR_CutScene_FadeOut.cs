/*
 * Starts a screen fade-out through the main system when the action fires, taking the action's
 * duration as its length.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// フェードアウト
/// </summary>
[CutsceneItem("BCR CutScene Item/Fade", "FadeOut")]
public class BCR_CutScene_FadeOut : CinemaGlobalAction
{
	public override void Trigger()
	{
		BCR_MainSystem.Instance.FadeOut( duration );
	}
	
	public override void End()
	{
	}
}
