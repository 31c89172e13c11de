/*
 * Controls a player actor in one of two modes, chosen each frame by the actor's ghost flag. A
 * ghost mirrors a remote player: OnPreUpdate looks up the user info for the actor's unique id,
 * applies its lock-on target and aim, then tries burst, move, weapon change, reload, attack, cover
 * and stand in that order, starting at most one. A non-ghost runs the base AI pre-update and
 * publishes its own info through the sender in OnUpdate. Burst requests are counted, so an invoke
 * is retried each frame until OnBurstStart confirms it.
 */
using UnityEngine;

public class BCR_TPS_NetworkPlayerController : BCR_TPS_AIController
{
	/// <summary>
	/// Publishes this actor's info on each update while it is not a ghost.
	/// </summary>
	private BCR_TPS_NetworkUserInfoSender m_userInfoSender;
	/// <summary>
	/// Pending burst requests: RequestBurstInvoke adds one, OnBurstStart subtracts one, OnDead
	/// clears them.
	/// </summary>
	private int m_burstInvokeRequestCount;

	public BCR_TPS_NetworkPlayerController()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		m_userInfoSender = new BCR_TPS_NetworkUserInfoSender();
	}

	public override void OnPreUpdate()
	{
		// Non-ghost actors run the normal AI; the rest of this method replays a remote player's
		// received state.
		if(!m_controlTarget.IsGhostEnable())
		{
			base.OnPreUpdate();
			return;
		}

		if(!enabled)
		{
			return;
		}

		if(!m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Player))
		{
			return;
		}

		var info = BCR_TPS_NetworkManager.Instance.FindUserInfo(m_controlTarget.GetUniqueId());
		if(info == null)
		{
			return;
		}

		// A target of 0 leaves the current lock-on unchanged; otherwise the enemy with that unique
		// id becomes the lock-on.
		if(info.target != 0)
		{
			var enemyList = BCR_TPS_Manager.Instance.GetEnemyList();
			for(var node=enemyList.First; node!=null; node=node.Next)
			{
				var target = node.Value;
				if(target.GetUniqueId() == info.target)
				{
					m_controlTarget.SetLockOnTarget(target);
					break;
				}
			}
		}

		UpdateAim();

		// The order sets priority: with a pending burst, a differing move node and an attack
		// state, only the burst starts this frame and the rest wait.
		if(IsEnable())
		{
			if(TryBurstInvoke()) { return; }
			if(TryMove(info)) { return; }
			if(TryWeaponChange(info)) { return; }
			if(TryReload(info)) { return; }
			if(TryAttack(info)) { return; }
			if(TryCover(info)) { return; }
			if(TryStand(info)) { return; }
		}
	}

	public override void OnUpdate()
	{
		if(!enabled)
		{
			return;
		}
		
		if(m_controlTarget.IsGhostEnable())
		{
			return;
		}

		if(!m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Player))
		{
			return;
		}

		// Only a locally driven, non-ghost player sends its info.
		m_userInfoSender.Send(m_controlTarget);
	}

	public override void OnBurstStart()
	{
		// The count drops only when a burst actually starts, so TryBurstInvoke keeps retrying each
		// frame until then.
		m_burstInvokeRequestCount--;
	}

	public override void OnDead(Vector3 a_hitPosition, Vector3 a_damageDirection)
	{
		base.OnDead(a_hitPosition, a_damageDirection);
		// Pending burst requests are discarded on death.
		m_burstInvokeRequestCount = 0;
	}

	public void RequestBurstInvoke()
	{
		m_burstInvokeRequestCount++;
	}

	private bool TryMove(BCR_TPS_NetworkUserInfo a_infomation)
	{
		// 動けない状況なら終了.
		if(!m_controlTarget.CanMove())
		{
			return false;
		}

		// プレイヤーのノードが求まらなければ終了.
		var player = m_controlTarget.GetPathPlayer();
		if(player == null)
		{
			return false;
		}

		// 到着点を取得.
		var goal = (player.IsMoving())? player.GetGoalNode() : player.GetCurrentNode();
		if(goal == null)
		{
			return false;
		}

		// 目的のノードの方向と比較して動く必要がなければ終了.
		if(goal.GetUniqueId() == a_infomation.position)
		{
			return false;
		}

		// 次に行くべきノードを探査する.
		var current = player.GetCurrentNode();
		BCR_TPS_Direction nextDirection;
		// Finds the direction of the next step toward that node; if none is found, nothing moves.
		if(!current.SearchDirectionToDestination(a_infomation.position, out nextDirection))
		{
			return false;
		}

		// 次に行くべき方向へ移動中なら終了.
		if(m_controlTarget.IsMoving(nextDirection))
		{
			return false;
		}
		m_controlTarget.Move(nextDirection);
		return true;
	}

	private bool TryWeaponChange(BCR_TPS_NetworkUserInfo a_infomation)
	{
		// 武器IDが一緒なら終了.
		if(a_infomation.weapon == m_controlTarget.GetEquipWeaponIndex())
		{
			return false;
		}
		// 変化させられない状態なら終了.
		if(!m_controlTarget.CanWeaponChange())
		{
			return false;
		}
		m_controlTarget.ChangeWeapon(a_infomation.weapon);
		return true;
	}

	private bool TryReload(BCR_TPS_NetworkUserInfo a_infomation)
	{
		// リロードステートでなければ終了.
		if(a_infomation.state != (int)BCR_TPS_NetworkActorState.Reload)
		{
			return false;
		}

		// 装備中の武器がリロードできないなら終了.
		var weapon = m_controlTarget.GetEquipWeapon();
		if(weapon == null || !weapon.CanReload())
		{
			return false;
		}

		// リロードできないなら終了.
		if(!m_controlTarget.CanReload())
		{
			return false;
		}
		m_controlTarget.Reload();
		return true;
	}

	private bool TryAttack(BCR_TPS_NetworkUserInfo a_infomation)
	{
		// 移動中なら移動攻撃系のステートチェック
		if(m_controlTarget.IsMoving())
		{
			// Hit and miss variants are treated alike here; whether the actor is moving only picks
			// which pair must match.
			if(	a_infomation.state != (int)BCR_TPS_NetworkActorState.MoveAttack &&
				a_infomation.state != (int)BCR_TPS_NetworkActorState.MoveAttack_Miss)
			{
				return false;
			}
		}
		// 待機中なら停止攻撃系のステートチェック
		else
		{
			if(	a_infomation.state != (int)BCR_TPS_NetworkActorState.Attack &&
				a_infomation.state != (int)BCR_TPS_NetworkActorState.Attack_Miss)
			{
				return false;
			}
		}

		// 攻撃とリロードがともに可能ならリロードを優先.
		if(m_controlTarget.MustReload())
		{
			m_controlTarget.Reload();
		}
		else
		{
			m_controlTarget.Attack();
		}
		return true;
	}

	private bool TryCover(BCR_TPS_NetworkUserInfo a_infomation)
	{
		if(a_infomation.state != (int)BCR_TPS_NetworkActorState.Cover)
		{
			return false;
		}
		if(m_controlTarget.IsCovering())
		{
			return false;
		}
		m_controlTarget.Cover();
		return true;
	}

	private bool TryStand(BCR_TPS_NetworkUserInfo a_infomation)
	{
		if(a_infomation.state != (int)BCR_TPS_NetworkActorState.Stand)
		{
			return false;
		}
		if(!m_controlTarget.IsCovering())
		{
			return false;
		}
		m_controlTarget.Stand();
		return true;
	}

	private bool TryBurstInvoke()
	{
		if(	m_burstInvokeRequestCount > 0 )
		{
			// The gauge is filled to its maximum before invoking, so the burst does not depend on
			// the gauge built up locally.
			m_controlTarget.SetBurstPoint(m_controlTarget.GetMaxBurstPoint());
			m_controlTarget.InvokeBurst();
			return	(true);
		}
		
		return	(false);
	}

	//******************************************************************************
	// デバッグ用.
	//******************************************************************************
	public override string ToString()
	{
		// Ghost actors produce no debug text.
		if(m_controlTarget.IsGhostEnable())
		{
			return string.Empty;
		}
		else
		{
			return base.ToString();
		}
	}
}
