/*
 * Cutscene action whose Trigger activates or deactivates the game camera's GameObject according to
 * m_camera.
 */
using UnityEngine;

using CinemaDirector;


/// <summary>
/// カメラの操作
/// </summary>
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_CutScene_OnOff" )]
public class BCR_CutScene_OnOff : CinemaGlobalAction
{
    //--------------------------------------------------------------
    // メンバー変数
    //--------------------------------------------------------------
    [SerializeField]
    protected bool m_camera = true;

    //--------------------------------------------------------------
    // メソッド

    /**
	 * 開始
	 * @return なし
	 */
    public override void Trigger()
    {
		// カメラの情報で。OnOffを切り替える
        GameObject obj = BCR_TPS_Manager.Instance.GetGameCamera().gameObject;
        // End is empty, so the camera stays in the state set here after the item ends.
        obj.SetActive( this.m_camera );
    }

    /**
     * 終了
     * @return なし
     */
    public override void End()
    {

    }
}
