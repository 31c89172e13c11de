/*
 * A Cinema Director global action listed under the "BCR_Test" category. It overrides each cutscene
 * callback, and Awake as well, to pass a fixed label and that callback's own public flag to
 * TestLog. UpdateTime and SetTime also add their time values to the label.
 */
using UnityEngine;


[CinemaDirector.CutsceneItem( "BCR CutScene Item", "BCR_Test" )]
public class BCR_CutScene_TestGlobalAction : CinemaDirector.CinemaGlobalAction
{
	void Awake()
	{
		TestLog( isLogAwake, "Awake" );
	}

	public override void Initialize()
	{
		TestLog( isLogInitialize, "Initialize" );
	}

	public override void Trigger()
	{
		TestLog( isLogTrigger, "Trigger" );
	}

	public override void ReverseTrigger()
	{
		TestLog( isLogReverseTrigger, "ReverseTrigger" );
	}

	public override void UpdateTime(float time, float deltaTime)
	{
		// The label joins both values; for example, time 1.5 and deltaTime 0.02 give "UpdateTime(
		// time : 1.5, deltaTime : 0.02 ) ".
		TestLog( isLogUpdateTime, "UpdateTime( time : " + time + ", deltaTime : " + deltaTime + " ) " );
	}

	public override void SetTime(float time, float deltaTime)
	{
		TestLog( isLogSetTime, "SetTime( time : " + time + ", deltaTime : " + deltaTime + " ) " );
	}

	public override void End()
	{
		TestLog( isLogEnd, "End" );
	}

	public override void ReverseEnd()
	{
		TestLog( isLogReverseEnd, "ReverseEnd" );
	}
	
	public override void Stop()
	{
		TestLog( isLogStop, "Stop" );
	}
	
	public override void Pause()
	{
		TestLog( isLogPause, "Pause" );
	}
	
	public override void Resume()
	{
	  TestLog( isLogResume, "Resume" );
	}
	
	/// <summary>
	/// Unlike every other flag, this one defaults to false, so UpdateTime messages stay off unless
	/// the flag is set in the Inspector.
	/// </summary>
	public bool isLogUpdateTime	= false;
	public bool isLogAwake 	= true;
	public bool isLogInitialize 	= true;
	public bool isLogTrigger 		= true;
	public bool isLogReverseTrigger = true;
	public bool isLogSetTime 		= true;
	public bool isLogEnd			= true;
	public bool isLogReverseEnd	= true;
	public bool isLogStop 			= true;
	public bool isLogPause		= true;
	public bool isLogResume		= true;
	
	private void TestLog( bool out_log, string log )
	{
	}
}
