/*
 * Starts one effect and finishes at once. On start it picks the effect to play, preferring an
 * effect object passed as an argument over one popped from the manager by name. It then plays that
 * effect at the locator transform when one is given. If neither source yields an effect, the
 * command does nothing.
 */
using UnityEngine;
using BCR_TPS;

/// <summary>
/// エフェクト再生コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandEffectPlay : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsString : int {
		EffectName,
		Max
	};

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsInt : int {
		Max,
	}

	private enum ArgsObject : int
	{
		Effect,
		Locator,
		Max
	}


	public BCR_TPS_ScriptCommandEffectPlay( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override void OnStart()
	{
		BCR_TPS_Effect ef = null;
		// An assigned effect object wins. effectName is only consulted when the object slot is
		// empty or holds something that is not a BCR_TPS_Effect, because the getter uses as.
		if( effect != null )
		{
			ef = effect;
		}
		else if( !string.IsNullOrEmpty( effectName ) )
		{
			ef = BCR_TPS_Manager.Instance.PopEffect( effectName );
		}
		if( ef == null )
		{
			return;
		}

		if( locator != null )
		{
			ef.Play( locator );
		}
		else
		{
			ef.Play();
		}
	}

	/// <summary>
	/// Returns true on the first update, so the command does not wait for the effect to end.
	/// </summary>
	protected override bool OnUpdate( float a_dt )
	{
		return true;
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	/// <summary>
	///  「エフェクト名」.
	/// </summary>
	public string effectName
	{
		set { m_parameter.argsString[( int )ArgsString.EffectName] = value; }
		get { return( string )m_parameter.argsString[( int )ArgsString.EffectName]; }
	}

	/// <summary>
	/// エフェクト.
	/// </summary>
	public BCR_TPS_Effect effect
	{
		set { m_parameter.argsObject[( int )ArgsObject.Effect] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.Effect] as BCR_TPS_Effect; }
	}

	/// <summary>
	/// エフェクト再生場所.
	/// </summary>
	public UnityEngine.Transform locator
	{
		set { m_parameter.argsObject[( int )ArgsObject.Locator] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.Locator] as UnityEngine.Transform; }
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
