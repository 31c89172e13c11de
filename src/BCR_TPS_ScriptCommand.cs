/*
 * Base of every scripted stage command: it wraps one serialized Parameter and runs it through a
 * fixed life cycle driven by Exec. A single call to Exec can move the command from Init (reset and
 * register callbacks) through Trigger (wait for the configured condition) to Exec (run the
 * subclass's OnUpdate) in the same frame. Subclasses supply OnUpdate, whether they are
 * asynchronous, an optional OnStart and repeat flag, and the sizes of the four argument arrays,
 * which the constructor uses to resize the shared Parameter. CreateCommand maps each Type value to
 * its subclass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BCR_TPS_ScriptCommand
{
	/// <summary>
	/// Values are consecutive integers from 0 in declaration order, so inserting or reordering
	/// members changes which number each name maps to.
	/// </summary>
	public enum	Type : int
	{
		None = 0,

		// group Enemy
		EnemyEntry,				    //	エネミー登場
		EnemyActivate,		        //	エネミー行動開始
		EnemyDeactivate,		    //	エネミー行動無効
		ZoneMove,					//	ゾーン移動
		EnemyMove,					//	エネミー移動
		CameraFocusEnemy,			//	カメラ追従
		CameraUnfocus,				//	カメラ追従解除
		BulletTime,					//	トリガー弾丸タイム発生
		EnemyAttack,				//	エネミー攻撃
		EnemyAttackPattern,			//	エネミー攻撃パターン設定

		WindowPopup,				//	ウィンドウ表示
		Sneaking,					//	スニーキングマップ


		AnimationPlay,				//	アニメーション再生
		DemoStart,					//	デモ開始
		DemoEnd,					//	デモ終了
		CameraSwitch,				//	カメラ切り替え
		EnemyAnimationPlay,			//	エネミーアニメーション再生
		PlayerAnimationPlay,		//	プレイヤーアニメーション再生
		CutScenePlay,				//	カットシーン再生
		EnemyExit,					//	エネミー退場
		CaptionPlay,				//	キャプション表示
		TransporterEntry,			//	輸送・降下機・対戦車砲発進
		ObjectMove,					//	オブジェクト移動
		EnemyFollowTarget,			//	エネミー退場ターゲット追従
		Tutorial,					//	チュートリアル開始・終了
		FriendEntry,				//	味方エネミー登場
		FriendExit,					//	味方エネミー退場
		EffectPlay,					//	エフェクト再生
		ObjectBreak,				//	オブジェクト破壊
		GameExit,					//	ゲーム終了
		AudioPlay,					//	オーディオ再生
		TipsPopup,					//	Tips表示
		TargetEncounter,			//	ターゲットエンカウント
	};

	/// <summary>
	/// Selects how UpdateTrigger decides that the command may start. triggerFloat, triggerFloat2,
	/// triggerString and triggerObject supply its operands.
	/// </summary>
	public enum Trigger : int
	{
		Immediate = 0,			//	即実行
		Delay,					//	時間経過（秒）
		Event,					//	イベント群（斃したとか）
		PlayerArrivesNode,		//	指定の移動先に到着した時
		EnemyDead,				//	指定した敵が死んだ時
		EnemyDeactive,			//	指定した敵が非アクティブになった時
		PlayerLife,				//	プレイヤーのライフ範囲
		EnemyLife,				//	指定の敵がいて、ライフが指定した範囲内の時
		CaptionEnd,				//	字幕表示が終了したとき
	};

	public enum State
	{
		Init = 0,
		Trigger,
		Exec,
	};

	/// <summary>
	/// Continue makes the script's update loop stop at this command, ContinueAsync lets it go on to
	/// the next command, and Complete gets the command removed.
	/// </summary>
	public enum	Result : int
	{
		Continue = 0,
		ContinueAsync,	//	マップ実行速度キャタクターのベース移動など、待ち時間を行いながら実行する際に使用
		Complete,
	};

	/// <summary>
	/// Serialized description of one command. The meaning of each args slot is defined by the
	/// subclass's Args enums.
	/// </summary>
	[Serializable]
	public class	Parameter
	{
		public bool			enabled = true;
		public Type			commandType;
		public Trigger		trigger;
		public float		triggerFloat;
		public float		triggerFloat2;
		public string		triggerString;
		public UnityEngine.Object		triggerObject;
		public int[]		argsInt;
		public float[]		argsFloat;
		public string[]		argsString;
		public UnityEngine.Object[]		argsObject;
		public string		comment;

		public Parameter()
		{
			Clear();
		}

		/// <summary>
		/// Copies the four arrays into new arrays, so resizing or writing slots of the copy leaves
		/// the source untouched. Object references inside them are shared, not duplicated.
		/// </summary>
		public Parameter( Parameter a_param )
		{
			enabled = a_param.enabled;
			commandType = a_param.commandType;
			trigger = a_param.trigger;
			triggerFloat = a_param.triggerFloat;
			triggerFloat2 = a_param.triggerFloat2;
			triggerString = a_param.triggerString;
			triggerObject = a_param.triggerObject;
			argsInt = new int[a_param.argsInt.Length];
			a_param.argsInt.CopyTo( argsInt, 0 );
			argsFloat = new float[a_param.argsFloat.Length];
			a_param.argsFloat.CopyTo( argsFloat, 0 );
			argsString = new string[a_param.argsString.Length];
			a_param.argsString.CopyTo( argsString, 0 );
			argsObject = new UnityEngine.Object[a_param.argsObject.Length];
			a_param.argsObject.CopyTo( argsObject, 0 );
			comment = a_param.comment;
		}

		//────────────────────────────────────
		public void	Clear()
		{
			enabled = true;
			commandType = Type.None;
			trigger = Trigger.Immediate;
			triggerFloat = 0.0f;
			triggerFloat2 = 0.0f;
			triggerString = string.Empty;
			triggerObject = null;
			argsInt = new int[0];
			argsFloat = new float[0];
			argsString = new string[0];
			argsObject = new UnityEngine.Object[0];
			comment = string.Empty;
		}
	};

	//────────────────────────────────────
	protected Parameter		m_parameter;
	/// <summary>
	/// Index of the Parameter in the script's list; used in error logs.
	/// </summary>
	protected int			m_id;
	/// <summary>
	/// Time.time when Init last ran. The Delay trigger measures from this point.
	/// </summary>
	protected float			m_startTime;
	/// <summary>
	/// Latched true once the trigger condition holds. For Event and PlayerArrivesNode, callbacks
	/// set it between frames.
	/// </summary>
	private bool			m_isInvoke;
	private State			m_state;

	//────────────────────────────────────
	protected abstract bool OnUpdate( float a_dt );
	protected abstract bool IsAsyncCommand();

	protected abstract int GetIntParamNum();
	protected abstract int GetFloatParamNum();
	protected abstract int GetStringParamNum();
	protected abstract int GetObjectParamNum();

	//────────────────────────────────────
	public BCR_TPS_ScriptCommand( Parameter a_param, int a_id )
	{
		m_parameter = a_param;
		m_id = a_id;
		m_startTime = 0.0f;
		m_isInvoke = false;
		m_state = State.Init;
		// Runs from the base constructor, so subclass constructors already see argument arrays of
		// the right length.
		FormatParam();
	}

	//────────────────────────────────────
	public static BCR_TPS_ScriptCommand	CreateCommand( Parameter a_param, int a_id )
	{
		switch( a_param.commandType )
		{
		case BCR_TPS_ScriptCommand.Type.None:				return new BCR_TPS_ScriptCommandNone( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyEntry:						return new BCR_TPS_ScriptCommandEnemyEntry( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyActivate:					return new BCR_TPS_ScriptCommandEnemyActivate( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyDeactivate:				return new BCR_TPS_ScriptCommandEnemyDeactivate( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.ZoneMove:						return new BCR_TPS_ScriptCommandZoneMove( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyMove:						return new BCR_TPS_ScriptCommandEnemyMove( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.CameraFocusEnemy:				return new BCR_TPS_ScriptCommandCameraFocusEnemy( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.CameraUnfocus:					return new BCR_TPS_ScriptCommandCameraUnfocus( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.BulletTime:						return new BCR_TPS_ScriptCommandBulletTime( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyAttack:					return new BCR_TPS_ScriptCommandEnemyAttack( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyAttackPattern:				return new BCR_TPS_ScriptCommandEnemyAttackPattern( a_param, a_id );

		case BCR_TPS_ScriptCommand.Type.WindowPopup:					return new BCR_TPS_ScriptCommandWindowPopup( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.Sneaking:						return new BCR_TPS_ScriptCommandSneaking( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.AnimationPlay:					return new BCR_TPS_ScriptCommandAnimationPlay( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.DemoStart:						return new BCR_TPS_ScriptCommandDemoStart( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.DemoEnd:						return new BCR_TPS_ScriptCommandDemoEnd( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.CameraSwitch:					return new BCR_TPS_ScriptCommandCameraSwitch( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyAnimationPlay:				return new BCR_TPS_ScriptCommandEnemyAnimationPlay( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.PlayerAnimationPlay:			return new BCR_TPS_ScriptCommandPlayerAnimationPlay( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.CutScenePlay:					return new BCR_TPS_ScriptCommandCutScenePlay(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyExit:						return new BCR_TPS_ScriptCommandEnemyExit( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.CaptionPlay:					return new BCR_TPS_ScriptCommandCaptionPlay( a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.TransporterEntry:				return new BCR_TPS_ScriptCommandTransporterEntry(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.ObjectMove:						return new BCR_TPS_ScriptCommandObjectMove(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EnemyFollowTarget:				return new BCR_TPS_ScriptCommandEnemyFollowTarget(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.Tutorial:						return new BCR_TPS_ScriptCommandTutorial(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.FriendEntry:					return new BCR_TPS_ScriptCommandFriendEntry(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.FriendExit:						return new BCR_TPS_ScriptCommandFriendExit(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.EffectPlay:						return new BCR_TPS_ScriptCommandEffectPlay(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.ObjectBreak:					return new BCR_TPS_ScriptCommandObjectBreak(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.GameExit:						return new BCR_TPS_ScriptCommandGameExit(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.AudioPlay:						return new BCR_TPS_ScriptCommandAudioPlay(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.TipsPopup:						return new BCR_TPS_ScriptCommandTipsPopup(a_param, a_id );
		case BCR_TPS_ScriptCommand.Type.TargetEncounter:				return new BCR_TPS_ScriptCommandTargetEncounter(a_param, a_id);
		}
		// Reached only for a commandType value that has no case above.
		return	null;
	}

	//────────────────────────────────────
	public Result Exec( float a_dt )
	{
		// Init runs on the first Exec, not at construction, so Delay timing starts from the frame
		// the script's update first reaches this command.
		if( m_state == State.Init )
		{
			Init();
			m_state = State.Trigger;
		}

		if( m_state == State.Trigger )
		{
			if( UpdateTrigger( a_dt ) )
			{
				OnStart();
				m_state = State.Exec;
			}
		}

		if( m_state == State.Exec )
		{
			// OnUpdate can run in the same frame as OnStart.
			if( OnUpdate( a_dt ) == true )
			{
				//	コマンド実行終了
				if( IsRepeat() == false )
				{
					return	Result.Complete;
				}
				else
				{
					// A repeating command re-arms here: Init resets m_isInvoke and the start time
					// and registers callbacks again, then the command waits for its trigger once
					// more.
					Init();
					m_state = State.Trigger;
				}
			}
		}

		// Also returned while the command is still waiting on its trigger, so a synchronous
		// command blocks later ones even before it starts.
		return	IsAsyncCommand() ? Result.ContinueAsync : Result.Continue;
	}

	//────────────────────────────────────
	public bool	IsEnable()
	{
		return m_parameter.enabled;
	}

	//────────────────────────────────────
	private void Init()
	{
		m_isInvoke = false;
		m_startTime = Time.time;

		switch (m_parameter.trigger)
		{
			case BCR_TPS_ScriptCommand.Trigger.Event:
				{
					BCR_TPS_EventTrigger eventTrigger = m_parameter.triggerObject as BCR_TPS_EventTrigger;
					if (eventTrigger == null)
					{
						Debug.LogError("not set event trigger = " + m_id);
						// Falling back to Immediate writes into the shared Parameter. The command
						// then starts at once, and the change stays in the script's list.
						m_parameter.trigger = BCR_TPS_ScriptCommand.Trigger.Immediate;
					}
					else
					{
						eventTrigger.AddCallback(OnEvent);
					}
				}
				break;

			case BCR_TPS_ScriptCommand.Trigger.PlayerArrivesNode:
				{
					BCR_TPS_PathNode node = m_parameter.triggerObject as BCR_TPS_PathNode;
					if (node == null)
					{
						Debug.LogError("not set node = " + m_id);
						m_parameter.trigger = BCR_TPS_ScriptCommand.Trigger.Immediate;
					}
					// 条件は到着したタイミング
					BCR_TPS_Manager.Instance.AddPlayerArrivesNodeCallback(OnPlayerArrivesNode);
				}
				break;
		}
	}

	//────────────────────────────────────
	private bool UpdateTrigger( float a_dt )
	{
		// Event and PlayerArrivesNode have no case here; for them the method returns whatever
		// their callback has latched.
		switch( m_parameter.trigger )
		{
		case BCR_TPS_ScriptCommand.Trigger.Immediate:
			m_isInvoke = true;
			break;
		
		case BCR_TPS_ScriptCommand.Trigger.Delay:
			// The comparison is strictly greater: with triggerFloat 2 and Init at Time.time 10,
			// the trigger fires on the first frame after 12. It reads Time.time and ignores a_dt.
			if( ( Time.time - m_startTime ) > m_parameter.triggerFloat )
			{
				m_isInvoke = true;
			}
			break;

		case BCR_TPS_ScriptCommand.Trigger.EnemyDead:
			BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
			if( manager.IsEnemyDead( m_parameter.triggerString ) == true )
			{
				m_isInvoke = true;
			}
			break;

		case BCR_TPS_ScriptCommand.Trigger.EnemyDeactive:
			BCR_TPS_Manager manager1 = BCR_TPS_Manager.Instance;
			if( manager1.IsEnemyActive( m_parameter.triggerString ) == false )
			{
				m_isInvoke = true;
			}
			break;

		case BCR_TPS_ScriptCommand.Trigger.PlayerLife:
			BCR_TPS_Actor player = BCR_TPS_Manager.Instance.GetPlayer();
			m_isInvoke = IsActorLifeInRange( player );
			break;

		case BCR_TPS_ScriptCommand.Trigger.EnemyLife:
			// If no active enemy has that name, the actor is null and the range check fails.
			BCR_TPS_Actor enemy = BCR_TPS_Manager.Instance.FindActiveEnemyByName( m_parameter.triggerString );
			m_isInvoke = IsActorLifeInRange( enemy );
			break;

		case BCR_TPS_ScriptCommand.Trigger.CaptionEnd:
			BCR_TPS_UICaption caption = BCR_TPS_Manager.Instance.GetCaption();
			// True as soon as no caption is playing, including when none was started.
			m_isInvoke = !caption.IsPlaying();
			break;
		}

		return	m_isInvoke;
	}

	//────────────────────────────────────
	private bool IsActorLifeInRange( BCR_TPS_Actor a_actor )
	{
		// Null or dead actors never match. The range is (triggerFloat2, triggerFloat]: with 0.25
		// and 0.5, a life rate of 0.5 matches and 0.25 does not.
		if (a_actor != null && !a_actor.IsDead())
		{
			float life = a_actor.GetLifeRate();
			return (m_parameter.triggerFloat2 < life && life <= m_parameter.triggerFloat);
		}
		return false;
	}

	//────────────────────────────────────
	private void OnEvent()
	{
		BCR_TPS_EventTrigger eventTrigger = m_parameter.triggerObject as BCR_TPS_EventTrigger;
		// Unregisters itself, so one event fires the trigger once per cycle; Init registers again
		// if the command repeats.
		eventTrigger.RemoveCallback(OnEvent);
		m_isInvoke = true;
	}

	//────────────────────────────────────
	private bool OnPlayerArrivesNode( BCR_TPS_PathNode a_node )
	{
		BCR_TPS_PathNode node = m_parameter.triggerObject as BCR_TPS_PathNode;
		if( node == a_node )
		{
			m_isInvoke = true;
			return true;
		}
		return false;
	}

	//────────────────────────────────────
	protected bool IsTouchBegan()
	{
		// Only the first touch is looked at.
		if (BCR_TPS_Input.GetTouchCount() > 0)
		{
			return BCR_TPS_Input.GetTouch( 0 ).phase == TouchPhase.Began;
		}
		return false;
	}

	//────────────────────────────────────
	protected bool IsTouchHold()
	{
		if (BCR_TPS_Input.GetTouchCount() > 0)
		{
			BCR_TPS_Input.Touch touch = BCR_TPS_Input.GetTouch( 0 );
			// Began counts as held, so a hold is reported from the touch's first frame; Ended and
			// Canceled do not count.
			return touch.phase == TouchPhase.Began || 
					touch.phase == TouchPhase.Moved ||
					touch.phase == TouchPhase.Stationary;
		}
		return false;
	}

	//────────────────────────────────────
	protected virtual void OnStart()
	{
	}

	//────────────────────────────────────
	protected virtual bool IsRepeat()
	{
		return	false;
	}

	//────────────────────────────────────
	public State GetState()
	{
		return m_state;
	}

	//────────────────────────────────────
	public Parameter GetParameter()
	{
		return m_parameter;
	}

	//────────────────────────────────────
	public void FormatParam()
	{
		// Array.Resize keeps existing values up to the new length, pads with default values or
		// drops trailing slots, and stores the new array on the shared Parameter.
		if( m_parameter.argsInt.Length != GetIntParamNum() )
		{
			Array.Resize<int>( ref m_parameter.argsInt, GetIntParamNum() );
		}
		if( m_parameter.argsFloat.Length != GetFloatParamNum() )
		{
			Array.Resize<float>( ref m_parameter.argsFloat, GetFloatParamNum() );
		}
		if( m_parameter.argsString.Length != GetStringParamNum() )
		{
			Array.Resize<string>( ref m_parameter.argsString, GetStringParamNum() );
		}
		if( m_parameter.argsObject.Length != GetObjectParamNum() )
		{
			Array.Resize<UnityEngine.Object>( ref m_parameter.argsObject, GetObjectParamNum() );
		}
	}

	//────────────────────────────────────
	public Type GetCommandType()
	{
		return	m_parameter.commandType;
	}
}
