/*
 * Holds fixed sample values and prefab references for popup windows, one serializable nested class
 * per window, each exposed as a public field on this MonoBehaviour. Most nested classes only fill
 * defaults in field initializers or constructors. Window0003 closes through BCR_PopupManager.
 * Window2006 and Window2011 fill their loadout when GetPrefab is called. Window2013 and Window3021
 * build their data in Open and pass it to the matching BCR_PopupManager open method. Those calls
 * use the manager singleton without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

public class BCR_PopupEditorData : MonoBehaviour
{
	public Window0003	m_window0003;
	public Window1002	m_window1002;
	public Window1006	m_window1006;
	public Window1011	m_window1011;
	public Window2006	m_window2006;
	public Window2011	m_window2011;
	public Window2013	m_window2013;
	public Window2014	m_window2014;
	public Window2015	m_window2015;
	public Window2015	m_window2019;
	public Window3002	m_window3002;
	public Window3013	m_window3013;
	public Window3014	m_window3014;
	public Window3015	m_window3015;
	public Window3016	m_window3016;
	public WindowMiniEquipInfo m_windowMiniEquipInfo;
	public Window3020 m_window3020;
	public Window3021 m_window3021;
	public Window3022 m_window3022;
	public Window3027 m_window3027;
	public Window3023 m_window3023;
	public Window4002 m_window4002;
	public Window5005 m_window5005;

	/// <summary>
	/// Shared prefab slot for the window classes that derive from it; classes that don't derive
	/// from it declare their own prefab field.
	/// </summary>
	public class WindowBase
	{
		public GameObject prefab;

	}

	[System.Serializable]
	public class Window0003 : WindowBase
	{
		public UserDetail						userDetail;
		public BCR_Popup_UserStatus.OnClose		onClose;

		public Window0003()
		{
			// Points the close callback at OnClose, so closing the status popup goes through the
			// manager's Close.
			onClose			= OnClose;

			// The detail is built in the constructor with fixed values, so every new Window0003
			// starts with the same profile.
			userDetail		                = new UserDetail();
			userDetail.uid		            = 1;
			userDetail.name		            = "太郎";
			userDetail.title	            = 3;
			userDetail.chara	            = 1;
			userDetail.lv		            = 65;
			userDetail.progress   	        = 4;
			userDetail.single		        = 6;
			userDetail.multi		        = 58;
			userDetail.message				= "メッセージです";
		}

		private void OnClose()
		{
			BCR_PopupManager.Instance.Close();
		}
	}

	[System.Serializable]
	public class Window1002
	{
		public List<Infomation> info;

		public Window1002()
		{
			// Two entries with ids 1 and 2 and the same time value; the second body is a JSON
			// object with a webview key rather than plain text.
			info = new List<Infomation>();

			Infomation info1 = new Infomation();
			info1.title = "緊急サーバメンテナンスのお知らせ";
			info1.body = "緊急メンテナンスのお知らせ\nJST 00:00～02:00 までの間\n緊急メンテナスによりサーバーにログインできません\n皆様にはご迷惑をお掛けします";
			info1.id = 1;
			info1.time = 1396450800;
			info.Add(info1);
			Infomation info2 = new Infomation();
			info2.title = "今週の感染者討伐数ランキング";
			info2.body = "{\"webview\":\"DailyRanking/kill_rank_jp.html\"}";
			info2.id = 2;
			info2.time = 1396450800;
			info.Add(info2);
		}
	}

	[System.Serializable]
	public class Window1006
	{
		public GameObject						prefab;
		public int								num;
		public		Window1006()
		{
			num	= 1;
		}
	}

	[System.Serializable]
	public class Window1011
	{
		public GameObject prefab;
		/// <summary>
		/// Created by the field initializer before the constructor body runs, so the Add calls
		/// below always have a list to fill.
		/// </summary>
		public List<Reward> rewards = new List<Reward>();
		public Window1011()
		{
			// Seven rewards as (type, value) pairs; type 2 appears twice, with values 200 and 300.
			rewards.Add(CreateReward(2, 200));

			rewards.Add(CreateReward(2, 300));

			rewards.Add(CreateReward(1, 3210));

			rewards.Add(CreateReward(5, 1002));

			rewards.Add(CreateReward(4, 1004));

			rewards.Add(CreateReward(3, 2));

			rewards.Add(CreateReward(6, 200));
		}

		/// <summary>
		/// Wraps a type and value in a new Reward through an object initializer; neither value is
		/// range-checked.
		/// </summary>
		public Reward	CreateReward(int _type, int _value)
		{
			return new Reward
			{
				type = _type,
				value = _value
			};
		}
	}


	[System.Serializable]
	public class Window2006
	{
		public GameObject						prefab;
		public BCR_UserData_Loadout				loadout;

		public GameObject	GetPrefab()
		{
			// Every GetPrefab call replaces loadout with a new one built from two null arguments
			// before the prefab is returned.
			loadout = new BCR_UserData_Loadout (null, null);
			return prefab;
		}
	}
	
	[System.Serializable]
	public class Window2011
	{
		public GameObject prefab;
		public BCR_List_Loadout loadout;
		
		public GameObject	GetPrefab()
		{
			// Each call fetches loadout 1 again from the BCR_ParamManager singleton, overwriting
			// whatever loadout held.
			loadout = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(1);
			return prefab;
		}
	}

	[System.Serializable]
	public class Window2013
	{
		public GameObject prefab;
		public int stageId;
		public List<int> loadouts;
		public Window2013()
		{
			stageId = 1;
			loadouts = new List<int>{1001, 1002, 1003, 1501, 1503, 3001, 3002, 3003, 3004, 3005, 3501, 3502, 4001, 4002, 4003, 4004, 4005, 4501};
		}
		public void Open(System.Action OnClose)
		{
			// Reassigns the same fixed id list, so any values put into loadouts beforehand are
			// discarded before the window opens.
			loadouts = new List<int>{1001, 1002, 1003, 1501, 1503, 3001, 3002, 3003, 3004, 3005, 3501, 3502, 4001, 4002, 4003, 4004, 4005, 4501};
			List<BCR_UserData_Loadout> loadoutDatas = new List<BCR_UserData_Loadout> ();
			// Each id becomes a UserLoadout wrapped in a BCR_UserData_Loadout with a null second
			// argument; the 18 ids give 18 entries, in list order.
			for(int i=0;i<loadouts.Count;i++){
				UserLoadout userLoadout = new UserLoadout ();
				userLoadout.id = loadouts [i];
				BCR_UserData_Loadout loadout = new BCR_UserData_Loadout (userLoadout, null);
				loadoutDatas.Add (loadout);
			}
			// Passes the built list, stageId and the caller's close callback to the manager.
			BCR_PopupManager.Instance.OpenWindow2013 (prefab, stageId, loadoutDatas, OnClose);
		}
	}
	
	[System.Serializable]
	public class Window2014
	{
		public GameObject prefab;
	}

	[System.Serializable]
	public class Window2015
	{
		public GameObject prefab;
	}

	[System.Serializable]
	public class Window2019
	{
		public GameObject prefab;
	}

	[System.Serializable]
	public class Window3002 : WindowBase
	{
		public List<int> data;
		public int				kill;
		/// <summary>
		/// Starts at 1; data is not created here and stays null until something assigns it.
		/// </summary>
		public int				continueCount	= 1;
		public Window3002()
		{
		}
	}

	[System.Serializable]
	public class Window3013
	{
		public GameObject					prefab;
		/// <summary>
		/// Defaults to the recovery skill type; Window3014 and Window3015 use the same default.
		/// </summary>
		public BCR_Define_Skill				item = BCR_Define_Skill.SKILLTYPE_recovery;
	}

	[System.Serializable]
	public class Window3014
	{
		public GameObject					prefab;
		public BCR_Define_Skill				item = BCR_Define_Skill.SKILLTYPE_recovery;
	}

	[System.Serializable]
	public class Window3015
	{
		public GameObject					prefab;
		public BCR_Define_Skill				item = BCR_Define_Skill.SKILLTYPE_recovery;
	}

	[System.Serializable]
	public class Window3016
	{
		public GameObject					prefab;
		public BCR_Popup_SortieError.SortieError	error;
		public int								limitedLoadoutId;
	}

	[System.Serializable]
	public class WindowMiniEquipInfo
	{
		public GameObject prefab;
		public int loadoutId;
		public int armourId;
	}

	[System.Serializable]
	public class Window3020
	{
		public GameObject prefab;
		public List<LoadoutSell> sells;
		
		public Window3020()
		{
			sells = new List<LoadoutSell>();

			sells.Add(new LoadoutSell(){id = 1001, cash = 200});
			sells.Add(new LoadoutSell(){id = 1002, cash = 1500});
			sells.Add(new LoadoutSell(){id = 1003, cash = 60000});
		}
	}
	[System.Serializable]
	public class Window3021 : WindowBase
	{
		public int				fromLv	= 3;
		public int				fromXp	= 3;
		public int				toLv	= 6;
		public int				toXp	= 10;
		public bool				multi;
		/// <summary>
		/// Hidden in the Inspector because Open rebuilds both characters from the level and xp
		/// fields on each call.
		/// </summary>
		[HideInInspector]
		public BCR_UserData_Character		from;
		[HideInInspector]
		public BCR_UserData_Character		to;
		
		public void	Open(System.Action OnClose)
		{
			// Two separate BCR_UserData objects keep from and to independent; both pass 1 as the
			// first argument and differ only in level and xp, 3/3 versus 6/10 by default.
			BCR_UserData data = new BCR_UserData();
			data.Create(1, fromLv, fromXp);
			from = data.Character();
			BCR_UserData data2 = new BCR_UserData();
			data2.Create(1, toLv, toXp);
			to = data2.Character();
			
			BCR_PopupManager.Instance.OpenWindow3021(prefab, multi, from, to, OnClose);

		}
	}
	[System.Serializable]
	public class Window3022 : WindowBase
	{
		public List<BCR_UIResultRank.Data>	list;

		public Window3022()
		{
			// Four ranked entries, ranks 1 to 4, with points falling from 1000 to 100; each has
			// three armours and three loadouts.
			list = new List<BCR_UIResultRank.Data>();
			BCR_UIResultRank.Data a = new BCR_UIResultRank.Data();
			a.mbResultUser = new BCR.Network.WsTask.WsMbResultUser(){rank = 1, point = 1000};
			a.mbMatchingUser = new BCR.Network.WsTask.WsMbMatchingUser(){chara = 1, clv = 98, name = "ユーザー1"};
			a.mbMatchingUser.eq_armours = new List<UserArmour>{new UserArmour(){id = 1}, new UserArmour(){id = 1000}, new UserArmour(){id = 2000}};
			// The third loadout is created with no id set, so it keeps the field's default.
			a.mbMatchingUser.eq_loadouts = new List<UserLoadout>{new UserLoadout(){id = 1001}, new UserLoadout(){id = 1002}, new UserLoadout{}};
			list.Add(a);
			BCR_UIResultRank.Data b = new BCR_UIResultRank.Data();
			b.mbResultUser = new BCR.Network.WsTask.WsMbResultUser(){rank = 2, point = 500};
			b.mbMatchingUser = new BCR.Network.WsTask.WsMbMatchingUser(){chara = 2, clv = 105, name = "ユーザー2"};
			b.mbMatchingUser.eq_armours = new List<UserArmour>{new UserArmour(){id = 2}, new UserArmour(){id = 1002}, new UserArmour(){id = 2002}};
			b.mbMatchingUser.eq_loadouts = new List<UserLoadout>{new UserLoadout(){id = 1003}, new UserLoadout(){id = 1004}, new UserLoadout{}};
			list.Add(b);
			BCR_UIResultRank.Data c = new BCR_UIResultRank.Data();
			c.mbResultUser = new BCR.Network.WsTask.WsMbResultUser(){rank = 3, point = 200};
			c.mbMatchingUser = new BCR.Network.WsTask.WsMbMatchingUser(){chara = 3, clv = 110, name = "ユーザー3"};
			c.mbMatchingUser.eq_armours = new List<UserArmour>{new UserArmour(){id = 3}, new UserArmour(){id = 1003}, new UserArmour(){id = 2003}};
			// All three loadouts share id 1001, so this sample includes duplicate ids within one
			// entry.
			c.mbMatchingUser.eq_loadouts = new List<UserLoadout>{new UserLoadout(){id = 1001}, new UserLoadout(){id = 1001}, new UserLoadout(){id = 1001}};
			list.Add(c);
			BCR_UIResultRank.Data d = new BCR_UIResultRank.Data();
			d.mbResultUser = new BCR.Network.WsTask.WsMbResultUser(){rank = 4, point = 100};
			// Shares chara 3 and clv 110 with the previous entry; only name, rank, point and
			// equipment differ.
			d.mbMatchingUser = new BCR.Network.WsTask.WsMbMatchingUser(){chara = 3, clv = 110, name = "ユーザー4"};
			d.mbMatchingUser.eq_armours = new List<UserArmour>{new UserArmour(){id = 4}, new UserArmour(){id = 1004}, new UserArmour(){id = 2004}};
			d.mbMatchingUser.eq_loadouts = new List<UserLoadout>{new UserLoadout(){id = 4001}, new UserLoadout(){id = 4002}, new UserLoadout(){id = 4005}};
			list.Add(d);
		}
	}
	[System.Serializable]
	public class Window3027 : WindowBase
	{
		public int characterId = 1;
	}
	[System.Serializable]
	public class Window3023 : WindowBase
	{
		
	}
	[System.Serializable]
	public class Window4002 : WindowBase
	{
		public Window4002()
		{
		}
	}

	[System.Serializable]
	public class Window5005 : WindowBase
	{

	}
}
