/*
 * Declares the JSON shapes for the websocket events. Each class is a set of public fields that
 * LitJson's JsonMapper maps by name, and each ToString returns that JSON. The notify responses use
 * the system, user, matching, wave, enemy and result types, and BCR_WsTaskGameSend's request uses
 * the WsMbRequest, event and update types. WsMbMatchingUser alone adds behaviour: it computes a
 * battle power through BCR_UserData_Character and caches it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using BCR.Network.Task;


namespace BCR.Network.WsTask
{
	/// <summary>
	/// Shared by all four notify responses: battle, matching, ready and result.
	/// </summary>
	public class WsMbSystem
	{
		public int mb_state;
		public List< int > counter;
		public string mburl;
		public int mb_result;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbWave
	{
		public int wave_id;
		public List< int > enemy_id;
		public List< int > enemy_freq;
		public int spawn_max;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Element type of both match_users and war_ene_users. JsonMapper writes only the public
	/// fields, so battle_power and m_friend_request stay out of the JSON.
	/// </summary>
	public class WsMbMatchingUser
	{
		public int uid;
		public string name;
		public int chara;
		public int clv;
		public List< UserPhysical > physical;
		public List< UserLoadout > eq_loadouts;
		public List< UserArmour > eq_armours;
		public BattleAI ai;
		public int place;
		public int title;
		public int relation;
		public string message;

		/// <summary>
		/// 0 means "not yet computed", so a user whose computed battle power really is 0 is
		/// recalculated on every GetBattlePower call.
		/// </summary>
		private int battle_power = 0;

		public override string ToString(){ return JsonMapper.ToJson( this ); }

		/// <summary>
		/// The first call computes and caches the value. Later calls return the cache, so a change
		/// to the public fields afterwards is not reflected unless the cached value was 0.
		/// </summary>
		public int GetBattlePower()
		{
			if( battle_power == 0 )
				CalcBattlePower();

			return battle_power;
		}

		/// <summary>
		/// Builds a BCR_UserData_Character from BCR_UserData.Instance, loads this user into it with
		/// RecieveMbUser, and stores the value its GetBattlePower returns.
		/// </summary>
		private void CalcBattlePower()
		{
			BCR_UserData_Character param = new BCR_UserData_Character( BCR_UserData.Instance );
			param.RecieveMbUser( this );

			battle_power = param.GetBattlePower();
		}

		/// <summary>
		/// A client-side flag that SetFriendRequest can only turn on; nothing here turns it off,
		/// and it is never serialized.
		/// </summary>
		private bool m_friend_request;
		public void SetFriendRequest() { m_friend_request = true; }
		public bool GetFriendRequest() { return m_friend_request; }
	}
	
	public class WsMbWarScene
	{
		public int line_id;
		public int rate;
		public string scene_env;
		public string scene_id;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Element type of users in the battle, matching and ready notifications; every field is an
	/// int.
	/// </summary>
	public class WsMbUser
	{
		public int uid;
		public int host;
		public int connect;
		public int progress;
		public int hp;
		public int point;
		public int room;
		public int pos;
		public int state;
		public int target;
		public int slot;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbEnemy
	{
		public int id;
		public int enemy_id;
		public int hp;
		public List< WsMbEnemyDown > downs;
		public int pos;
		public int state;
		public int target;
		public int slot;
		public int timing;
		public int down_hp;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbEnemyDown
	{
		public int id;
		public int hp;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}
	

	/// <summary>
	/// One entry of BCR_WsTaskGameSend's damages list: a uid plus lists of user and enemy damage
	/// entries, and each enemy entry can nest its own per-down damage list.
	/// </summary>
	public class WsMbRequestDamage
	{
		public int uid;
		public List< WsMbRequestUser > users;
		public List< WsMbRequestEnemy > enemys;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbRequestUser
	{
		public int uid;
		public int damage;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbRequestEnemy
	{
		public int id;
		public int damage;
		public List< WsMbRequestEnemyDown > downs;
		public int down_hp_dmg;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbRequestEnemyDown
	{
		public int id;
		public int damage;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}


	/// <summary>
	/// target_id is an array rather than a List, and JsonMapper writes it as a JSON array all the
	/// same.
	/// </summary>
	public class WsMbBurstEvent
	{
		public int uid;
		public int no;
		public int burst_id;
		public int[] target_id;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Wraps the spawn list, and each WsMbSpawnEvent can carry its own WsMbSpawnEnemyDown list.
	/// </summary>
	public class WsMbHostEvent
	{
		public List< WsMbSpawnEvent > spawn;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbSpawnEvent
	{
		public int no;
		public int time;
		public int id;
		public int enemy_id;
		public int pos;
		public int hp;
		public List< WsMbSpawnEnemyDown > downs;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbSpawnEnemyDown
	{
		public int time;
		public int id;
		public int type;
		public int pos;
		public int hp;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbRescueEvent
	{
		public int uid;
		public int no;
		public int target_uid;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbRoomMove
	{
		public int uid;
		public int room;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbChat
	{
		public int uid;
		public int no;
		public int chat;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbUserMove
	{
		public int uid;
		public int pos;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbUserUpdate
	{
		public int uid;
		public int pos;
		public int state;
		public int target;
		public int slot;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbEnemyUpdate
	{
		public int id;
		public int pos;
		public int state;
		public int target;
		public int slot;
		public int timing;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Result delivered by BCR_WsTaskResultNotify. Nothing here checks any relation between cash
	/// and the other cash_ fields.
	/// </summary>
	public class WsMbServerResult
	{
		public List< int > kill_enemy;
		public int point;
		public WsMbSeverResultPoint point_calc;
		public int cash_base;
		public int cash_sub;
		public int cash_ability;
		public int cash_first;
		public int cash;
		public List< WsMbFirstReward > first_rewards;
		public List< Reward > clear_rewards;
		public LotteryResult lottery_result;
		/// <summary>
		/// ev0_result to ev2_result are three separate fields rather than a list, so each maps to
		/// its own JSON key.
		/// </summary>
		public WsMbEPResult ev0_result;
		public WsMbEPResult ev1_result;
		public WsMbEPResult ev2_result;

		public UserCharacter character;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbFirstReward
	{
		public int uid;
		public Reward reward;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Each counted item is a pair of a value field and a matching _p field, except
	/// first_contact_p, which has no partner.
	/// </summary>
	public class WsMbSeverResultPoint
	{
		public int boss_dmg;
		public int boss_dmg_p;
		public int zako_kill;
		public int zako_kill_p;
		public int down_dmg;
		public int down_dmg_p;
		public int rescue;
		public int rescue_p;
		public int last_shot;
		public int last_shot_p;
		public int first_contact_p;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbResultUser
	{
		/// <summary>
		/// IsGood defines only No = 0, while good is an int, so comparing the two needs a cast such
		/// as (int)IsGood.No.
		/// </summary>
		public enum IsGood { No = 0 }
		public int uid;
		public int rank;
		public int point;
		public int good;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Sent as the result field of BCR_WsTaskResultSend's request, and WsMbResultRes is read from
	/// that task's reply.
	/// </summary>
	public class WsMbClientResult
	{
		public int star;
		public int shot;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	public class WsMbResultRes
	{
		public Reward reward_star;
		public RewardResult reward_result;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}

	/// <summary>
	/// Shape of ev0_result, ev1_result and ev2_result in WsMbServerResult.
	/// </summary>
	public class WsMbEPResult
	{
		public int point;
		public int special;
		public int final;

		public override string ToString(){ return JsonMapper.ToJson( this ); }
	}
}
