/*
 * A cutscene item whose end stops the running cutscene through the shared cutscene manager, while
 * its trigger does nothing.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// カットシーン終了
/// </summary>
[CutsceneItem("BCR CutScene Item/End", "CutScene_End")]
public class BCR_CutScene_End : CinemaGlobalAction
{
	public override void Trigger()
	{
	}

	public override void End()
	{
		BCR_CutScene_Manager.Instance.LDCutStop();
	}
}
