/*
 * Pause button whose touch test passes only while both its renderer and the component are enabled,
 * with On and Off playing the active-in and active-out animations. Each frame, Update ties the
 * renderer to the main system's fade state, so the button stays hidden and untouchable until the
 * fade has ended. When there is no main system instance, the renderer is left as it is.
 */
using UnityEngine;

public class BCR_TPS_UIPauseButton : BCR_TPS_UITouchable {
	public BCR_TPS_UIPauseButton					(){
	}

	private const string AnimName_In				= "anim_UI_Pause_button_Active_In"			;
	private const string AnimName_Out				= "anim_UI_Pause_button_Active_Out"			;
	private const string AnimName_Default			= "anim_UI_Pause_button_Default"			;
	
	[SerializeField]
	private Animation m_animation					;//アニメーションを格納する
	[SerializeField]
	private Renderer m_renderer						;//Rendererを格納する

	public override bool Raycast(Ray a_ray)
	{
		// 表示されていなかったら処理しない
		if(!m_renderer.enabled)
		{
			return false;
		}
		
		// 有効化されていなかったら処理しない
		if(!enabled)
		{
			return false;
		}
		// タッチを判定する
		return base.Raycast(a_ray)		;
	}

	/// <summary>
	/// 表示非表示を切り替える
	/// </summary>
	public void SetVisible(bool a_enabled)
	{
		gameObject.SetActive(a_enabled)	;
	}

	/// <summary>
	/// 表示されているか判定する
	/// </summary>
	public bool IsVisible()
	{
		return gameObject.activeInHierarchy	;
	}

	/// <summary>
	/// アニメーションを開始する
	/// </summary>
	public void On()
	{
		m_animation.Play(AnimName_In)	;
	}
	
	/// <summary>
	/// アニメーションを終了する
	/// </summary>
	public void Off()
	{
		m_animation.Play(AnimName_Out)	;
	}

	/// <summary>
	/// 起動時の処理
	/// </summary>
	void Start ()
	{
		// Plays the out animation at startup so the button begins with its inactive look.
		Off()		;
	}
	
	/// <summary>
	/// 毎フレーム行う処理
	/// </summary>
	void Update()
	{
		if(OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance == null){
			return		;
		}
		
		// 表示判定
		bool visible = OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()	;
		if (m_renderer.enabled != visible)
		{
			// 描画設定を変更する
			m_renderer.enabled = visible	;
		}
	}
}
