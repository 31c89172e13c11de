using UnityEngine;
using CinemaDirector;

/// <summary>
/// ライト
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_Light")]
public class BCR_CutScene_Light : CinemaGlobalAction
{
	[SerializeField] protected bool m_light;

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		// End leaves the light as set; a later Light item is needed to switch it back.
		BCR_TPS_Manager.Instance.SetEnviromentLightEnable( m_light );
	}

	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
	}
}
