/*
 * Helpers that build an iTween from a parameter set and leave it disabled until StartTween enables
 * it. SetTween fills a Hashtable with the name, caller entries, timing, loop and ease settings,
 * and passes it to m_setAction. It then finds the tween on the target by name, configures and
 * disables it, and stores it in the shared Data for StartTween.
 */
using UnityEngine;
using System.Collections;

public class BCR_CutScene_TweenManager {
	//================================================================
	[System.Serializable]
	public class Data {
		public iTween			m_iTween	= null;
		public float			m_speed = 0.0f;
		public iTween.LoopType	m_loopType  = iTween.LoopType.none;
		/// <summary>
		/// When true the tween is driven by the time passed to SetTween, otherwise by m_speed.
		/// </summary>
		public bool				m_timeActive = true;
		public iTween.EaseType	m_easeType = iTween.EaseType.linear;
	};

	/// <summary>
	/// iTweenを格納しているゲームオブジェクトと再生するデータ.
	/// </summary>
	public class ParamBase {
		public GameObject m_target = null;	//iTweenを設置しているゲームオブジェクト.
		public string m_tweenName = string.Empty;
		public BCR_CutScene_TweenManager.Data m_data = null;	//iTweenを動かすのに必要な情報.

		public ParamBase () {
			m_target = null;
			m_tweenName = string.Empty;
			m_data = null;
		}
	}

	//================================================================
	/// <summary>
	/// Tween素材.
	/// </summary>
	public class TweenParam {
		/// <summary>
		/// Both callbacks get the same Hashtable: m_addHashParam before the timing entries are
		/// added, and m_setAction after all of them.
		/// </summary>
		public delegate void TweenEventCallBack ( Hashtable hash );

		public BCR_CutScene_TweenManager.ParamBase m_paramBase = null;

		public TweenEventCallBack m_addHashParam = null;
		public TweenEventCallBack m_setAction = null;

		public TweenParam ( BCR_CutScene_TweenManager.ParamBase set_param_base ) {
			m_paramBase = set_param_base;
		}

		//親Paramを取得.
		public BCR_CutScene_TweenManager.ParamBase GetParamBase () {
			if ( m_paramBase == null ) {
				return null;
			}
			return m_paramBase;
		}

		//iTween用ハッシュパラメータ追加.
		public void AddHashParam ( Hashtable hash ) {
			if ( m_addHashParam != null ) {
				m_addHashParam ( hash );
			}
		}

		//iTween用ハッシュパラメータ割り当てを行う.
		public void SetAction ( Hashtable hash ) {
			if ( m_setAction != null ) {
				m_setAction ( hash );
			}
		}
	}

	//================================================================
	//指定のゲームオブジェクトからiTweenを名前で探す.
	public static iTween GetTween ( GameObject target, string tweenName ) {
		if ( target == null ) {
			return null;
		}

		iTween[] tweens = target.GetComponents<iTween> ();

		if (tweens != null){
			for (int i = 0; i < tweens.Length; i++) {
				iTween data = tweens [i];
				if (data == null){
					continue;
				}

				//名前が一致したら返す.
				if (data._name != tweenName){
					continue;
				}
				return data;
			}
		}

		return null;
	}

	//================================================================
	/// <summary>
	/// パラメータを設置する.
	/// </summary>
	/// <param name="tween_param">Tween parameter.</param>
	/// <param name="time">Time. 時間で動かす場合は0以上を代入。速度設定でアニメーションを動かす場合は-1を代入。</param>
	public static void SetTween ( BCR_CutScene_TweenManager.TweenParam tween_param, float time ) {

		if ( tween_param == null ) {
			return;
		}

		BCR_CutScene_TweenManager.ParamBase paramBase = tween_param.GetParamBase ();

		if ( paramBase == null 
			|| paramBase.m_target == null 
			|| paramBase.m_data == null) {

			return ;	//Data / Targetが無い場合.
		}
		//iTween用パラメータメモリ確保.
		Hashtable hash = new Hashtable ();
		if ( hash == null ) {
			return ;
		}

		string name = paramBase.m_tweenName;
		//ハッシュパラメータセット.
		
		hash.Add ( "name", name );

		//個別パラメータの設置.
		tween_param.AddHashParam ( hash );

		if ( paramBase.m_data.m_timeActive ) {
			// Example: with m_timeActive true and time 2, the hash gets time 2 and m_speed is
			// ignored; with it false, the time argument is ignored.
			hash.Add ( "time", time );
		}else{
			hash.Add ( "speed", paramBase.m_data.m_speed );
		}
		hash.Add ( "looptype", paramBase.m_data.m_loopType );
		hash.Add ( "easetype", paramBase.m_data.m_easeType );

		//パラメータ設定.
		tween_param.SetAction ( hash );

		//tween取得.
		paramBase.m_data.m_iTween = GetTween ( paramBase.m_target, name );

		//iTweenが見つかった場合のみ設定して停止状態にする.
		if ( paramBase.m_data.m_iTween != null ) {
			paramBase.m_data.m_iTween.loopType	= paramBase.m_data.m_loopType;
			paramBase.m_data.m_iTween.easeType	= paramBase.m_data.m_easeType;
			// Disabled and paused so the tween waits until StartTween enables it.
			paramBase.m_data.m_iTween.enabled	= false;
			paramBase.m_data.m_iTween.isPaused	= true;
		}
	}

	//================================================================
	/// <summary>
	/// Tween開始.
	/// </summary>
	public static void StartTween ( BCR_CutScene_TweenManager.Data data ) {
		if ( data == null || data.m_iTween == null ) {
			return;
		}
		data.m_iTween.enabled = true;
	}
}
