/*
 * Brings the transporter in at an entry node and places the player on one of its ride nodes, then
 * finishes on the first update. The attach flag picks the mode. When attached, the player hands
 * its camera to the transporter, is parented to it and passes its movement up, while the
 * transporter passes damage down. Otherwise the transporter is made immune to damage and set
 * moving forward on its own.
 */
using UnityEngine;

using BCR_TPS;

/// <summary>
/// 輸送機突入コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandTransporterEntry : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsInt : int {
		Control,
		RidePointIndex,
		Max
	};

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsString : int {
		Max
	}

	private enum ArgsObject : int
	{
		EntryPoint,
		Max
	}


	public BCR_TPS_ScriptCommandTransporterEntry( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override void OnStart()
	{
		BCR_TPS_Actor player = BCR_TPS_Manager.Instance.GetPlayer();
		BCR_TPS_Vehicle transporter = BCR_TPS_Manager.Instance.GetTransporter();
		// Both the player and the transporter are required; if either is missing, nothing is
		// changed.
		if( player == null ||
			transporter == null )
		{
			return;
		}

		if( attach )
		{
			// The camera handler is detached from the player first and then attached to the
			// transporter, so the handler moves from one to the other.
			BCR_TPS_PathPlayer.CameraHandler camera_handler = player.DetachCamera();
			transporter.AttachCamera( camera_handler );
			transporter.SetTransfarDamageToChild( true );
			player.SetTransfarMoveToParent( true );
			player.SetParent( transporter );
			transporter.Entry( entryPoint );
		}
		else
		{
			transporter.Entry( entryPoint );
			transporter.SetDamageDisable( true );
			transporter.Move( BCR_TPS_Direction.Forward );
		}

		// Done after either branch, so the player ends up on the ride node picked by
		// ridePointIndex once the transporter has entered.
		BCR_TPS_PathNode ride_point = transporter.GetRideNode( ridePointIndex );
		player.SetCurrentPathNode( ride_point );
	}

	protected override bool OnUpdate( float a_dt )
	{
		return true;
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	/// <summary>
	///  輸送機にアタッチして進む場合は true.
	/// 固定して進む場合は false.
	/// </summary>
	public bool attach
	{
		// attach is kept in the slot named Control, as 1 or 0.
		set { m_parameter.argsInt[( int )ArgsInt.Control] = ( value )? 1 : 0; }
		get { return m_parameter.argsInt[( int )ArgsInt.Control] != 0; }
	}

	/// <summary>
	/// 乗車位置インデックス.
	/// </summary>
	public int ridePointIndex
	{
		set { m_parameter.argsInt[( int )ArgsInt.RidePointIndex] = value; }
		get { return m_parameter.argsInt[( int )ArgsInt.RidePointIndex]; }
	}

	public BCR_TPS_PathNode entryPoint
	{
		set { m_parameter.argsObject[( int )ArgsObject.EntryPoint] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.EntryPoint] as BCR_TPS_PathNode; }
	}

	/// <summary>
	/// 整数型の引数の数を取得する.
	/// </summary>
	protected override int GetIntParamNum()
	{
		return ( int )ArgsInt.Max;
	}

	/// <summary>
	/// 浮動小数点型の引数の数を取得する.
	/// </summary>
	protected override int GetFloatParamNum()
	{
		return ( int )ArgsFloat.Max;
	}

	/// <summary>
	/// 文字列型の引数の数を取得する.
	/// </summary>
	protected override int GetStringParamNum()
	{
		return ( int )ArgsString.Max;
	}

	/// <summary>
	/// オブジェクト型の引数の数を取得する.
	/// </summary>
	protected override int GetObjectParamNum()
	{
		return ( int )ArgsObject.Max;
	}
}
