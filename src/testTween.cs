using UnityEngine;

//---------------------------------------------------------------------.
// iTween.
/*
MoveTo
MoveFrom
MoveBy
ScaleTo
ScaleFrom
ScaleBy
RotateTo
RotateFrom
RotateAdd
ColorTo
ColorFrom
ValueTo
FadeTo
FadeFrom
ShakePosition
ShakeScale
ShakeRotation
PunchScale
LookFrom
LookTo
LookUpdate
StopByName
StopByID
Stab
cancel
pause
resume
*/
//---------------------------------------------------------------------.
public class testTween : MonoBehaviour {

	public GameObject target;
	public iTween _iTween;
	
	public Vector3 startMarker = Vector3.zero;
	public Vector3 endMarker = Vector3.zero;
	
	
	public float time = 10.0f;
	
	public bool pause = true;

	//---------------------------------------------------------------------
	void Start () {
		TweenCash();
	}
	
	//---------------------------------------------------------------------
	public void TweenCash () {
		if (target == null) {
			return ;
		}
		// プレイ中かつテストchache時だけ、cache内部でTween.
		// これ以外はCashを外部から使用する。
		if (Application.isPlaying && _iTween == null) {
			_iTween = GetComponent<iTween>();
			if (_iTween == null) {
				// 登録用の仮移動.
				iTween.MoveTo(target, endMarker, time);
				if (_iTween == null) {
					// ここで自分を探して無効化してしまう。
					_iTween = GetComponent<iTween>();
					if (_iTween != null) {
						_iTween.enabled  = false;
						_iTween.isPaused = true;
					}
				}
			}
		}
	}
	
	//---------------------------------------------------------------------
	void Update () {
		// Clearing pause in the Inspector enables the tween once, then pause is set back so it
		// acts a single time.
		if (!pause) {
			pause = true;
			if (_iTween != null) {
				_iTween.enabled = true;
			}
		}
	}
}
