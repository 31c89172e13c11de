/*
 * Abstract base for an audio filter that moves in and out over a transition; subclasses implement
 * EnableFilter and DisableFilter and record timing through SetTime.
 */
using UnityEngine;

public abstract class OBMEREX_AudioFilter
{

	//トランジション途中のオーディオフィルター。
	protected float inDuration;
	protected float outDuration;

	//ゲームが始まってからのフィルター開始／終了時間。
	protected float inTime;
	protected float outTime;
	protected float endTime;
	
	public OBMEREX_AudioFilter(float _inDuration, float _outDuration)
	{
		inDuration = _inDuration;
		outDuration = _outDuration;
	}
	
	
	public abstract void DisableFilter();
	
	public abstract void EnableFilter();
	
	public float GetInDuration()
	{
		return inDuration;
	}
	
	public float GetOutDuration()
	{
		return outDuration;
	}
	
	public float GetInTime()
	{
		return inTime;
	}
	
	
	public float GetOutTime()
	{
		return outTime;
	}
	
	public float GetEndTime()
	{
		return endTime;
	}
	
	protected void SetTime(float _inDuration, float _outDuration, float _inTime, float _outTime, float _endTime)
	{
		inDuration = _inDuration;
		outDuration = _outDuration;
		inTime = _inTime;
		outTime = _outTime;
		endTime = _endTime;
	}
	
	
	/// <summary>
	/// Starts the out transition now: with outDuration 0.5 and realtimeSinceStartup 10, outTime
	/// becomes 10 and endTime 10.5.
	/// </summary>
	public virtual void End()
	{
		outTime = Time.realtimeSinceStartup;
		endTime = outTime + outDuration;
	}
	
}
