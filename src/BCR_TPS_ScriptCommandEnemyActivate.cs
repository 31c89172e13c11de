/*
 * Command that, once its trigger fires, turns on the controller of a living enemy found by the
 * name in its one string argument, and completes in that same frame. It is asynchronous, so the
 * script keeps running later commands while this one waits for its trigger. If no living enemy has
 * that name, or the enemy has no controller, nothing happens and the command still completes.
 */
using UnityEngine;

public class BCR_TPS_ScriptCommandEnemyActivate : BCR_TPS_ScriptCommand
{
	private enum	ArgsInt : int
	{
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsFloat : int
	{
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsString : int
	{
		EnemyName,
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsObject : int
	{
		Max,
	};

	//────────────────────────────────────
	public BCR_TPS_ScriptCommandEnemyActivate( Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
	}


	//────────────────────────────────────
	protected override void OnStart()
	{
		BCR_TPS_Actor enemy = BCR_TPS_Manager.Instance.FindLivedEnemyByName( enemyName );
		if( enemy != null )
		{
			BCR_TPS_ActorController controller = enemy.GetController();
			if( controller != null )
			{
				controller.SetEnable( true );
			}
		}
	}

	//────────────────────────────────────
	protected override bool OnUpdate( float a_dt )
	{
		// Completing at once, since all the work happens in OnStart.
		return	true;
	}
	
	//────────────────────────────────────
	protected override bool IsAsyncCommand()
	{
		return	true;
	}


	//────────────────────────────
	public string enemyName
	{
		get
		{
			return m_parameter.argsString[(int)ArgsString.EnemyName];
		}
		set 
		{
			m_parameter.argsString[(int)ArgsString.EnemyName] = value;
		}
	}


	//────────────────────────────
	protected override int GetIntParamNum()
	{
		return (int)ArgsInt.Max;
	}

	protected override int GetFloatParamNum()
	{
		return (int)ArgsFloat.Max;
	}

	protected override int GetStringParamNum()
	{
		return (int)ArgsString.Max;
	}

	protected override int GetObjectParamNum()
	{
		return (int)ArgsObject.Max;
	}
}
