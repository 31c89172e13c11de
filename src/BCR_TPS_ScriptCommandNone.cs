/*
 * Placeholder command for Type.None: it takes no arguments, completes on the first frame its
 * trigger allows, and is synchronous, so it holds back later script commands until then.
 */
using UnityEngine;

public class BCR_TPS_ScriptCommandNone : BCR_TPS_ScriptCommand
{
	public BCR_TPS_ScriptCommandNone( Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
	}


	protected override bool OnUpdate( float a_dt )
	{
		return true;
	}


	protected override bool IsAsyncCommand()
	{
		return false;
	}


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
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsObject : int
	{
		Max,
	};
}
