/*
 * A base for animation root scripts. Begin creates a tween of fixed duration and delay on a
 * target. When the tween finishes, it calls AnimationEnd once and sends DestoryTweener to this
 * object, which raises onDestroyTweener and destroys the tween component. Subclasses override
 * AnimationEnd and PlayAnimation.
 */
using UnityEngine;

/// <summary>
/// アニメーションのルートスクリプト
/// </summary>
public class BCR_RootAnimationBase<ANIMATION_TYPE> : MonoBehaviour
{
	public delegate void OnDestroyTweener();
	public OnDestroyTweener onDestroyTweener;
	
	protected readonly float Delay		= 0.01f;
	protected readonly float Duration	= 0.25f;
	
	/// <summary>
	/// TweenObject破棄
	/// </summary>
	protected void DestoryTweener( UITweener _tween )
	{
		Debug.Log("DestoryTweener : " + _tween.name);
		//EVENTを送信
		if(onDestroyTweener != null)
			onDestroyTweener();

		//削除.
		GameObject.Destroy( _tween );
	}

	/// <summary>
	/// アニメーション開始.
	/// </summary>
	protected virtual T Begin<T>(GameObject _target) where T : UITweener
	{
		//アニメーション終了の設定.
		EventDelegate igDelegate = new EventDelegate(AnimationEnd);
		// oneShot removes the delegate after its first call.
		igDelegate.oneShot = true;
		//Tween作成.
		T igTween = UITweener.Begin<T>( _target,Duration );
		igTween.delay			= this.Delay;
		igTween.eventReceiver	= this.gameObject;
		// This string must match the DestoryTweener method name, because the message is sent by
		// name to eventReceiver.
		igTween.callWhenFinished = "DestoryTweener";
		igTween.AddOnFinished( igDelegate  );
		
		return igTween;
	}

	/// <summary>
	/// アニメーション終了.
	/// </summary>
	protected virtual void AnimationEnd()
	{
		Debug.Log("call virtual function : AnimationEnd()");
	}

	/// <summary>
	/// アニメーション開始.
	/// </summary>
	public virtual void PlayAnimation( ANIMATION_TYPE _type )
	{
		Debug.Log("call virtual function : PlayAnimation()");
	}
}
