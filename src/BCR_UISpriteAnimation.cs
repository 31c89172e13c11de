/*
 * Extends the NGUI sprite-frame animation with forward, reverse and ping-pong order and an
 * optional fixed time step. Start picks the first frame and direction, Update advances one frame
 * each time the accumulated time passes 1/mFPS, and SetFrame wraps indices into the sprite list.
 * ChangeMode reruns Start to apply a newly chosen mode.
 */
using UnityEngine;

public class BCR_UISpriteAnimation : UISpriteAnimation {
	public enum AnimationMode{
		Forword,
		Reverse,
		PingPong,
	}
	
	// 欠けないデフォルト値
	[SerializeField]
	[HideInInspector]
	private AnimationMode animMode = AnimationMode.Forword;

	// フレームレートを 1/60 固定で計算しているものを使う
	[HideInInspector]
	[SerializeField]
	private bool m_fixDeltaTime = false;
	
	public AnimationMode animationMode
	{
		get
		{
			return animMode;
		}
		set
		{
			animMode = value;
		}
	}
	
	public bool fixDeltaTime
	{
		get
		{
			return m_fixDeltaTime;
		}
		set
		{
			m_fixDeltaTime = value;
			if( m_fixDeltaTime == true ) {
				CalcFixDeltaTime();
			}
		}
	}
	
	private float m_fixDeltaTimeCalc = 0.0f;
	
	private void CalcFixDeltaTime()
	{
		// For example, a target rate of 60 gives a step of about 0.0167 seconds per Update,
		// whatever the real frame time.
		m_fixDeltaTimeCalc = 1.0f / (float)Application.targetFrameRate;
	}
	
	protected override void Start(){
		RebuildSpriteList();
		
		if(animMode == AnimationMode.Reverse){
			SetFrame(mSpriteNames.Count-1);
			// mIndex is assigned directly because SetFrame changes nothing while mActive is false.
			mIndex = mSpriteNames.Count-1;
			nDelta = -1;
		}else{
			SetFrame(0);
			mIndex = 0;
			nDelta = 1;
		}
		
		// 初期化フラグが立っていたら計算
		if( m_fixDeltaTime == true ) {
			CalcFixDeltaTime();
		}
	}
	
	int nDelta = 1;

	protected override void Update (){
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0f){
			mDelta += (m_fixDeltaTime == true ) ? m_fixDeltaTimeCalc : Time.deltaTime;
			float rate = 1f / mFPS;
			
			if ( mDelta > rate){
				// The leftover time is carried over; for example, with a rate of 0.1 and an
				// accumulated 0.13, the next frame starts from 0.03.
				mDelta = (rate > 0f) ? mDelta - rate : 0f;
				
				// At an end, a looping PingPong flips direction, while a looping Forword or
				// Reverse keeps its direction and SetFrame wraps: with 4 frames at index 3 going
				// +1, 4 % 4 gives 0. Without looping, mActive turns false and SetFrame leaves the
				// frame as it is.
				if (mIndex + nDelta >= mSpriteNames.Count){
					if(mLoop == true){
						switch(animMode){
						case AnimationMode.PingPong:	nDelta = -nDelta;	break;
						}
					}else{
						mActive = false;
					}
				}else if(mIndex + nDelta < 0){
					if(mLoop == true){
						switch(animMode){
						case AnimationMode.PingPong:	nDelta = -nDelta;	break;
						}
					}else{
						mActive = false;
					}
				}
				
				SetFrame(mIndex + nDelta);
			}
		}
	}
	
	public void SetFrame(int _frame){
		if(mActive){
			int nIdx = _frame % mSpriteNames.Count;
			// The C# remainder keeps the sign, so -1 % 4 is -1; adding the count gives 3, the last
			// frame.
			if(nIdx < 0){ nIdx += mSpriteNames.Count; }
			
			mIndex = nIdx;
			mSprite.spriteName = mSpriteNames[mIndex];
			if (mSnap) mSprite.MakePixelPerfect();
		}
	}
	
	// アニメーションモードを切り替えわかるメソッド
	public void ChangeMode(){
		// 一番最初の状態に戻す
		this.Start();
	}
}
