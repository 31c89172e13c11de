/*
 * Builds the stored user for play without a server: CreateNewUser replaces any earlier user with a
 * new one holding only character id 1 with clv 1, empty lists and a default status, and returns
 * it.
 */
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// User data for play without the server (OBMEREX.Network.VirtualServer): a new user starts with
/// character 1 and nothing else.
/// </summary>
public class BCR_NetworkVirtualServerDatabase : OBMEREX_SingletonMonoBehaviour<BCR_NetworkVirtualServerDatabase>
{
	public class VirtualUserDatabase
	{
		public int uid;
		public UserStatus status;
		public List<UserArmour> armours;
		public List<int> titles;
		public List<UserCharacter> characters;

		/// <summary>
		/// Returns characters[0]; after CreateNewUser that is the single starting character, and an
		/// empty list would throw.
		/// </summary>
		public UserCharacter GetMainChara()
		{
			return characters[0];
		}
	}

	private VirtualUserDatabase m_user = null;

	public VirtualUserDatabase CreateNewUser( int uid )
	{
		UserCharacter chara = new UserCharacter();
		chara.id = 1;
		chara.clv = 1;
		// Collections and tickets start empty, not null.
		chara.loadouts = new List<UserLoadout>();
		chara.eq_loadouts = new List<int>();
		chara.eq_armours = new List<int>();
		chara.physical = new List<UserPhysical>();
		chara.ticket_s = new UserTicket();
		chara.ticket_m = new UserTicket();

		m_user = new VirtualUserDatabase();
		m_user.uid = uid;
		m_user.status = new UserStatus();
		m_user.status.gold = new UserGold();
		m_user.armours = new List<UserArmour>();
		m_user.titles = new List<int>();
		m_user.characters = new List<UserCharacter>{ chara };
		return m_user;
	}
}
