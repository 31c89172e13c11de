/*
 * Destroys a breakable object by dealing it a system explosion strong enough to exceed both its
 * life and its resistance, then finishes on the first update. A missing target is ignored.
 */
using UnityEngine;

using BCR_TPS;

/// <summary>
/// オブジェクト破壊コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandObjectBreak : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsObject : int {
		Target,
		Max
	};

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsInt : int {
		Max
	}

	private enum ArgsString : int {
		Max
	}


	public BCR_TPS_ScriptCommandObjectBreak( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override void OnStart()
	{
		// The damage is the larger of max life and resistance plus one. For example, max life 50
		// with resistance 80 gives 81, and max life 200 with resistance 10 gives 200.
		if( target != null )
		{
			// 耐性を上回るダメージ(爆発で処理).
			int damage = Mathf.Max( target.GetMaxLife(), target.m_resistance + 1 );
			UnityEngine.Vector3 epicenter = target.GetPosition();
			// The blast centre is placed one unit below the object's position. The same damage
			// value fills both damage arguments, and the object's main collider is passed along
			// with the fixed 3f value.
			epicenter.y -= 1f;
			target.DamageExplosion( BCR_TPS_DamageFactor.System, null, damage, null, damage, epicenter, 3f, target.GetMainCollider() );
		}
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
	///  検索にヒットしたオブジェクト.
	/// </summary>
	public BCR_TPS_Breakable target
	{
		set { m_parameter.argsObject[( int )ArgsObject.Target] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.Target] as BCR_TPS_Breakable; }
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
