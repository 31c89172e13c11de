/*
 * Cutscene action that overrides the game camera's field of view and near and far clip planes for
 * its span: Trigger saves the camera's current three values and writes the configured ones, and
 * End writes the saved ones back.
 */
using UnityEngine;

using CinemaDirector;

using OBMEREX;

[CutsceneItemAttribute( "BCR CutScene Item/Camera", "FieldOfView" )]
public class BCR_CutScene_FieldOfView : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 値

	// カメラ
	protected Camera m_camera = null;

	// 変更前の値
	protected float m_save = 0f;
	/// <summary>
	/// Near clip plane saved by Trigger for End to restore.
	/// </summary>
	protected float m_save_n = 0f;
	/// <summary>
	/// Far clip plane saved by Trigger for End to restore.
	/// </summary>
	protected float m_save_f = 0f;

	//--------------------------------------------------------------
	// フラグ情報
	
	//--------------------------------------------------------------
	// 情報 : RangeLimit

	// 視野角
	[SerializeField]
	protected float m_field_of_view = 60f;
	
	// ニアクリップ
	[SerializeField]
	protected float m_near_clip_plane = 0.1f;
	
	// ファークリップ
	[SerializeField]
	protected float m_far_clip_plane = 1000f;
	
	
	//--------------------------------------------------------------
	// メソッド

	/**
	 * 起動
	 * @return なし
	 */
	private void Start()
	{
		// プレイ中のみ初期化
		if( Application.isPlaying == true )
		{
			this.m_camera = BCR_TPS_Manager.Instance.GetGameCamera();
		}
	}
	

	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// Saving must come before the writes below. A second Trigger before End would save this
		// item's own values, and End would then restore those. Example: a camera at 60/0.3/500
		// with this item set to 40/0.1/1000 returns to 60/0.3/500 at End.
		this.m_save = this.m_camera.fieldOfView;
		this.m_save_n = this.m_camera.nearClipPlane;
		this.m_save_f = this.m_camera.farClipPlane;

		this.m_camera.fieldOfView = this.m_field_of_view;
		this.m_camera.nearClipPlane = this.m_near_clip_plane;
		this.m_camera.farClipPlane = this.m_far_clip_plane;
		
	}

	/**
	 * 終了
	 * @return なし
	 */
	public override void End()
	{
		this.m_camera.fieldOfView = this.m_save;
		this.m_camera.nearClipPlane = this.m_save_n;
		this.m_camera.farClipPlane = this.m_save_f;
	}	
	
}
