/*
 * Runs an enemy's AI in sync across the network. On the host, once received updates have caught up
 * with sent ones, the base AI picks an action; the Request overrides only record it, and
 * SendActionRequest broadcasts it with a rising sequence number. Because the overrides never act,
 * the action takes effect only when AcceptActionRequest reads the enemy's latest network info and
 * replays it through the base Request methods. Between actions the controller sits in the
 * CommandWait state, whose pre-update keeps polling and lets a peer that has since become host
 * take over deciding.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BCR_TPS_NetworkEnemyController : BCR_TPS_AIController
{
	/// <summary>
	/// Last decided action, filled by the Request overrides and sent by SendActionRequest.
	/// </summary>
	private int m_movePoint;
	private int m_weaponIndex;
	private int m_targetId;

	private BCR_TPS_NetworkActorState m_state;
	/// <summary>
	/// Host flag sampled at activation or set on takeover; compared with the manager's current flag
	/// to detect that this peer has become host.
	/// </summary>
	private bool m_host;
	/// <summary>
	/// Sent counts this controller's broadcasts; received is the highest stateUpdatedCount applied.
	/// The host decides anew only when received has caught up with sent.
	/// </summary>
	private int m_stateSendCount;
	private int m_stateReceiveCount;


	public BCR_TPS_NetworkEnemyController()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		// Registers the handlers used while waiting for the next networked action.
		m_stateController.EntryState((int)State.CommandWait, 4,
			StartStateCommandWait, PreUpdateStateCommandWait, UpdateStateCommandWait, EndStateCommandWait);
	}

	public override void OnActivate()
	{
		// Sequence numbering restarts with each activation, and the host flag is sampled once
		// here.
		m_stateSendCount = 0;
		m_stateReceiveCount = 0;
		m_host = BCR_TPS_NetworkManager.Instance.IsHost();
		base.OnActivate();
	}

	/// <summary>
	/// 次の行動を選択する.
	/// </summary>
	protected override void ChooseNextAction_Combat()
	{
		// The base decision calls the overrides below, which only record the choice; after
		// broadcasting, sent exceeds received, so later calls take the else branch until the
		// update comes back.
		if(BCR_TPS_NetworkManager.Instance.IsHost() && m_stateSendCount <= m_stateReceiveCount)
		{
			base.ChooseNextAction_Combat();
			SendActionRequest();
			EndState(State.CommandWait);
		}
		else if(!AcceptActionRequest())
		{
			// Nothing new to apply, so wait in CommandWait, whose pre-update keeps polling.
			EndState(State.CommandWait);
		}
	}

	/// <summary>
	/// Each Request override stores the choice instead of acting; AcceptActionRequest later calls
	/// the base version to act.
	/// </summary>
	protected override void RequestStand()
	{
		m_state = BCR_TPS_NetworkActorState.Stand;
	}

	protected override void RequestCover()
	{
		m_state = BCR_TPS_NetworkActorState.Cover;
	}

	protected override void RequestWeaponChange(int a_nextWeaponIndex)
	{
		m_state = BCR_TPS_NetworkActorState.WeaponChange;
		m_weaponIndex = a_nextWeaponIndex;
	}

	protected override void RequestReload()
	{
		m_state = BCR_TPS_NetworkActorState.Reload;
	}

	protected override void RequestMove(int a_movePoint, bool a_attack, bool a_attackSucceed)
	{
		if(a_attack)
		{
			if(a_attackSucceed)
			{
				m_state = BCR_TPS_NetworkActorState.MoveAttack;
			}
			else
			{
				m_state = BCR_TPS_NetworkActorState.MoveAttack_Miss;
			}
			// The target id is captured only for attacking moves; a plain move leaves the previous
			// m_targetId value in place.
			m_targetId = GetLockOnTargetId();
		}
		else
		{
			m_state = BCR_TPS_NetworkActorState.Move;
		}
		m_movePoint = a_movePoint;
	}

	protected override void RequestAttack(bool a_succeed)
	{
		if(a_succeed)
		{
			m_state = BCR_TPS_NetworkActorState.Attack;
		}
		else
		{
			m_state = BCR_TPS_NetworkActorState.Attack_Miss;
		}
		m_targetId = GetLockOnTargetId();
	}

	protected override void RequestChargeAttack()
	{
		m_state = BCR_TPS_NetworkActorState.ChargeAttack;
	}

	/// <summary>
	/// 標的としたオブジェクトのユニークＩＤを取得する.
	/// </summary>
	/// <returns>ユニークＩＤ</returns>
	private int GetLockOnTargetId()
	{
		// Returns 0 unless the lock-on target is a Player; receivers treat 0 as leaving their
		// lock-on unchanged.
		var target = m_controlTarget.GetLockOnTarget();
		if(target != null)
		{
			if(target.ContainAttribute(BCR_TPS_Object.Attribute.Player))
			{
				return target.GetUniqueId();
			}
		}
		return 0;
	}

	/// <summary>
	/// 行動要求を送信する.
	/// </summary>
	private void SendActionRequest()
	{
		if(m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
		{
			// Incremented before sending, so the first broadcast carries 1 and exceeds the initial
			// received count of 0.
			m_stateSendCount++;
			BCR_TPS_NetworkManager.Instance.SendGame_EnemyUpdate(m_controlTarget.GetUniqueId(), m_movePoint, (int)m_state, m_targetId, m_weaponIndex, m_stateSendCount);
		}
	}

	/// <summary>
	/// 行動要求を受信する.
	/// </summary>
	private bool AcceptActionRequest()
	{
		if(!m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
		{
			return false;
		}

		var info = BCR_TPS_NetworkManager.Instance.FindEnemyInfo(m_controlTarget.GetUniqueId());
		if(info == null)
		{
			return false;
		}

		// Updates not newer than the last applied one are skipped, so each broadcast is applied
		// once.
		if(info.stateUpdatedCount <= m_stateReceiveCount)
		{
			return false;
		}
		if(info.target != 0)
		{
			var playerList = BCR_TPS_Manager.Instance.GetPlayerList();
			for(var node=playerList.First; node!=null; node=node.Next)
			{
				if(node.Value.GetUniqueId() == info.target)
				{
					m_controlTarget.SetLockOnTarget(node.Value);
					break;
				}
			}
		}

		// The count is recorded before the switch, so an unrecognised state is consumed and not
		// retried.
		m_stateReceiveCount = info.stateUpdatedCount;

		switch((BCR_TPS_NetworkActorState)info.state)
		{
			case BCR_TPS_NetworkActorState.Stand:			{ base.RequestStand();					} break;
			case BCR_TPS_NetworkActorState.Cover:			{ base.RequestCover();					} break;
			case BCR_TPS_NetworkActorState.WeaponChange:	{ base.RequestWeaponChange(info.weapon);} break;
			case BCR_TPS_NetworkActorState.Reload:			{ base.RequestReload();					} break;
			case BCR_TPS_NetworkActorState.Move:			{ base.RequestMove(info.position,false,false);	} break;
			case BCR_TPS_NetworkActorState.MoveAttack:		{ base.RequestMove(info.position,true,true);	} break;
			case BCR_TPS_NetworkActorState.MoveAttack_Miss:	{ base.RequestMove(info.position,true,false);	} break;
			case BCR_TPS_NetworkActorState.Attack:			{ base.RequestAttack(true);				} break;
			case BCR_TPS_NetworkActorState.Attack_Miss:		{ base.RequestAttack(false);			} break;
			case BCR_TPS_NetworkActorState.ChargeAttack:	{ base.RequestChargeAttack();			} break;
			default:										{ return false; }
		}
		return true;
	}

	protected override void CollectAttackTarget(LinkedList<BCR_TPS_Actor> a_targetList, List<BCR_TPS_Actor> a_collection)
	{
		// Targets are grouped by floor(distance / unit) and only the nearest group is kept. With
		// unit 5 and distances 4, 8, 9 the groups are 0, 1, 1 and only the first target stays;
		// with distances 6 and 9 both fall in group 1 and both stay.
		if(m_aiParameter.targetChoiceRangeUnit > 0f)
		{
			// Starting at int.MaxValue makes the first valid target clear whatever the collection
			// held.
			var distanceMin = int.MaxValue;
			var position = m_controlTarget.GetPosition();
			for(var node=a_targetList.First; node!=null; node=node.Next)
			{
				var target = node.Value;
				if(!IsLockOnTargetValid(target))
				{
					continue;
				}
				var distance = Mathf.FloorToInt((target.GetPosition() - position).magnitude / m_aiParameter.targetChoiceRangeUnit);
				if(distance > distanceMin)
				{
					continue;
				}
				if(distance < distanceMin)
				{
					a_collection.Clear();
				}
				a_collection.Add(target);
				distanceMin = distance;
			}
		}
		else
		{
			base.CollectAttackTarget(a_targetList, a_collection);
		}
	}

	/// <summary>
	/// Returning false here and in TryReactionMove leaves all actions to the synchronised requests.
	/// </summary>
	protected override bool AvoidWarning()
	{
		return false;
	}

	protected override bool TryReactionMove()
	{
		return false;
	}

	private void StartStateCommandWait(int a_prevState)
	{
	}

	private void PreUpdateStateCommandWait()
	{
		// 操作端末が接続できていないなら、代理オーナーにする
		if(!AcceptActionRequest() && !m_host && BCR_TPS_NetworkManager.Instance.IsHost())
		{
			// This peer was not host before but is now; setting sent equal to received lets the
			// host check in ChooseNextAction_Combat pass.
			m_host = true;
			m_stateSendCount = m_stateReceiveCount;
			ChooseNextAction();
		}
	}

	private void UpdateStateCommandWait()
	{
	}

	private bool EndStateCommandWait(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		// Leaving CommandWait is refused only for an uncompleted request with negative priority.
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		return true;
	}

//******************************************************************************
// デバッグ用.
//******************************************************************************
	public override string ToString()
	{
		var buf = new StringBuilder(512);
		buf.AppendFormat("\n\n{0}\nHost={0}, Send={1}, Receive={2}",
			BCR_TPS_NetworkManager.Instance.IsHost(),
			m_stateSendCount, m_stateReceiveCount);
		return buf.ToString();
	}
}
