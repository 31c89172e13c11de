/*
 * Watches one player actor through a battle and condenses its behaviour into a BattleAI record,
 * the input of BCR_TPS_AIParameter's BattleAI constructor. SetTarget with a non-null actor resets
 * all tallies. Update adds the frame's delta time to a stand, cover, move or attack bucket and to
 * the equipped weapon, while the On hooks count reloads, attack starts, shots and hits. Hits are
 * matched to recent shots by frame number through an 8-slot ring. CreateAI turns the tallies into
 * floored percentages, rounded-up averages and per-weapon shares.
 */
using UnityEngine;

public class BCR_TPS_PlayerActionLogger
{
	public class WeaponLog
	{
		/// <summary>
		/// useDuration is time alive with this weapon equipped, useCount counts attack starts and
		/// shootCount counts individual shots.
		/// </summary>
		public float useDuration = 0f;
		public int shootCount = 0;
		public int useCount = 0;
	};

	public class HitLog
	{
		/// <summary>
		/// Frame number of a logged shot, or -1 for an empty or already matched slot.
		/// </summary>
		public int traceId = -1;
	};

	private BCR_TPS_Actor m_target = null;
	/// <summary>
	/// Staying flag from the previous Update, used to count each entry into staying once.
	/// </summary>
	private bool m_staying = true;
	private int m_stayCount = 0;
	private float m_coveringDuration = 0f;
	private float m_standingDuration = 0f;
	private float m_movingDuration = 0f;
	private float m_attackingDuration = 0f;
	private int m_attackCount = 0;
	private int m_attackHitCount = 0;
	private int m_manualReloadCount = 0;
	private int m_autoReloadCount = 0;
	private WeaponLog[] m_weaponLogList;
	/// <summary>
	/// Ring of the 8 most recent counted shots, written at m_hitLogIndex.
	/// </summary>
	private HitLog[] m_hitLogList;
	private int m_hitLogIndex = 0;

	public BCR_TPS_PlayerActionLogger()
	{
		// Sized for 3 weapons; higher weapon indexes are not logged.
		m_weaponLogList = new WeaponLog[3];
		for(var i=0; i<m_weaponLogList.Length; i++)
		{
			m_weaponLogList[i] = new WeaponLog();
		}
		m_hitLogList = new HitLog[8];
		for(var i=0; i<m_hitLogList.Length; i++)
		{
			m_hitLogList[i] = new HitLog();
		}
	}

	public void SetTarget(BCR_TPS_Actor a_target)
	{
		m_target = a_target;
		// A null target stops logging but keeps the old tallies; a non-null one resets them.
		// m_stayCount starts at 1 with m_staying true, which counts the initial stay.
		if(m_target != null)
		{
			m_staying = true;
			m_stayCount = 1;
			m_coveringDuration = 0f;
			m_standingDuration = 0f;
			m_movingDuration = 0f;
			m_attackingDuration = 0f;
			m_attackCount = 0;
			m_attackHitCount = 0;
			m_hitLogIndex = 0;
			m_manualReloadCount = 0;
			m_autoReloadCount = 0;
			foreach(var weaponLog in m_weaponLogList)
			{
				weaponLog.useDuration = 0f;
				weaponLog.shootCount = 0;
				weaponLog.useCount = 0;
			}
			foreach(var hitLog in m_hitLogList)
			{
				hitLog.traceId = -1;
			}
		}
	}

	public void Update()
	{
		if(m_target == null)
		{
			return;
		}

		var deltaTime = BCR_TPS_Time.GetDeltaTime();

		// The buckets are exclusive and checked in order: staying, then attack, reload or weapon
		// change, then moving; a frame in none of them adds no time.
		if(m_target.IsStaying())
		{
			// Counts a stay only on the frame staying begins: stay, move, stay after a reset gives
			// a count of 2.
			if(!m_staying) { m_stayCount++; }
			if(m_target.IsCovering())
			{
				m_coveringDuration += deltaTime;
			}
			else
			{
				m_standingDuration += deltaTime;
			}
		}
		else if(m_target.IsAttacking() || m_target.IsReloading() || m_target.IsWeaponChanging())
		{
			m_attackingDuration += deltaTime;
		}
		else if(m_target.IsMoving())
		{
			m_movingDuration += deltaTime;
		}

		// Weapon time accrues only while the actor is alive.
		if(!m_target.IsDead())
		{
			var index = m_target.GetEquipWeaponIndex();
			if(index < m_weaponLogList.Length)
			{
				m_weaponLogList[index].useDuration += deltaTime;
			}
		}
		m_staying = m_target.IsStaying();
	}

	public void OnManualReload()
	{
		m_manualReloadCount++;
	}

	public void OnAutoReload()
	{
		m_autoReloadCount++;
	}

	public void OnAttackStart()
	{
		var index = m_target.GetEquipWeaponIndex();
		if(index < m_weaponLogList.Length)
		{
			m_weaponLogList[index].useCount++;
		}
	}

	public void OnAttack()
	{
		{
			var index = m_target.GetEquipWeaponIndex();
			if(index < m_weaponLogList.Length)
			{
				m_weaponLogList[index].shootCount++;
			}
		}

		var weapon = m_target.GetEquipWeapon();
		// For a weapon with a burst number above 0, only the shot whose burst count is 1 becomes a
		// counted attack, while shootCount above still counts every shot.
		if(weapon != null && weapon.GetBurstNum() > 0 && weapon.GetBurstCount() != 1)
		{
			return;
		}

		m_attackCount++;
		var hitLog = m_hitLogList[m_hitLogIndex];
		// Overwrites the oldest slot: the 9th counted attack reuses slot 0, after which hits for
		// the first shot no longer match.
		m_hitLogIndex = (m_hitLogIndex + 1) % m_hitLogList.Length;
		// The shot is identified by its frame number; OnAttackHit's a_shootFrame has to carry the
		// same value to match.
		hitLog.traceId = Time.frameCount;
	}

	public void OnAttackHit(BCR_TPS_Object a_hitObject, int a_shootFrame)
	{
		// Hits on Background objects do not count toward accuracy.
		if(a_hitObject.GetAttribute() == BCR_TPS_Object.Attribute.Background)
		{
			return;
		}

		for(var i=0; i<m_hitLogList.Length; i++)
		{
			if(m_hitLogList[i].traceId == a_shootFrame)
			{
				m_attackHitCount++;
				// Clearing the slot lets each shot count at most one hit, even if it strikes
				// several objects.
				m_hitLogList[i].traceId = -1;
				break;
			}
		}
	}

	public BCR.Network.Task.BattleAI CreateAI()
	{
		var battleAI = new BCR.Network.Task.BattleAI();
		battleAI.loadouts = new System.Collections.Generic.List<BCR.Network.Task.BattleAILoadout>();

		if(m_target == null)
		{
			return battleAI;
		}

		// Action shares are floored percentages of tracked time: cover 3s, stand 2s, move 4s and
		// attack 1s give hide 30, idle 20, mov 40, atk 10.
		float sumOfActionDuration = m_coveringDuration + m_standingDuration + m_movingDuration + m_attackingDuration;
		battleAI.hide = 0;
		battleAI.idle = 0;
		battleAI.mov = 0;
		battleAI.atk = 0;
		if(sumOfActionDuration > 0f)
		{
			battleAI.hide = Mathf.FloorToInt(100f * m_coveringDuration / sumOfActionDuration);
			battleAI.idle = Mathf.FloorToInt(100f * m_standingDuration / sumOfActionDuration);
			battleAI.mov = Mathf.FloorToInt(100f * m_movingDuration / sumOfActionDuration);
			battleAI.atk = Mathf.FloorToInt(100f * m_attackingDuration / sumOfActionDuration);
		}
		// Average stay time rounded up: 7s standing plus 5s covering over 5 stays is 2.4, sent as
		// 3.
		battleAI.avg = Mathf.CeilToInt((m_standingDuration + m_coveringDuration) / m_stayCount);

		float sumOfReloadCount = m_manualReloadCount + m_autoReloadCount;
		battleAI.reload = 0;
		if(sumOfReloadCount > 0f)
		{
			// Percentage of reloads that were manual.
			battleAI.reload = Mathf.FloorToInt(100f * m_manualReloadCount / sumOfReloadCount);
		}

		// One accuracy value shared by every loadout.
		int hitRatio = (m_attackCount > 0)? Mathf.FloorToInt(100f * ((float)m_attackHitCount / m_attackCount)) : 0;

		int weaponNum = Mathf.Min(m_target.GetWeaponNum(), m_weaponLogList.Length);
		battleAI.loadouts = new System.Collections.Generic.List<BCR.Network.Task.BattleAILoadout>(weaponNum);
		float sumOfUseDuration = 0f;
		for(int weaponIndex=0; weaponIndex<weaponNum; weaponIndex++)
		{
			var loadout = new BCR.Network.Task.BattleAILoadout();
			battleAI.loadouts.Add(loadout);
			var log = m_weaponLogList[weaponIndex];
			sumOfUseDuration += log.useDuration;
			loadout.hit = hitRatio;
			if(log.useCount > 0)
			{
				// Shots per attack start, rounded up: 10 shots over 3 starts gives 4.
				loadout.shot = Mathf.CeilToInt((float)log.shootCount / log.useCount);
			}
			else
			{
				loadout.shot = 0;
			}
		}
		// Use is each weapon's floored share of equipped time; with no recorded time the first
		// loadout gets 100.
		if(sumOfUseDuration > 0f)
		{
			for(int weaponIndex=0; weaponIndex<weaponNum; weaponIndex++)
			{
				battleAI.loadouts[weaponIndex].use = Mathf.FloorToInt(100f * m_weaponLogList[weaponIndex].useDuration / sumOfUseDuration);
			}
		}
		else
		{
			battleAI.loadouts[0].use = 100;
		}

		return battleAI;
	}

	public override string ToString()
	{
		// Formats the current CreateAI result; the cover and stand lines print hide and idle.
		var ai = CreateAI();
		var format = "cover   = {0}\n" +
					 "stand   = {1}\n" +
					 "move    = {2}\n" +
					 "attack  = {3}\n" +
					 "reload  = {4}\n";
		var format2 = "w[{0}].use   = {1}\n" +
					  "w[{0}].hit   = {2}\n" +
					  "w[{0}].shoot = {3}\n";
		var buf = string.Format(format, ai.hide, ai.idle, ai.mov, ai.atk, ai.reload);
		for( int weaponIndex = 0; weaponIndex < ai.loadouts.Count; weaponIndex++ )
		{
			buf += string.Format( format2, weaponIndex, ai.loadouts[weaponIndex].use, ai.loadouts[weaponIndex].hit, ai.loadouts[weaponIndex].shot );
		}
		return buf;
	}
}
