/*
 * Declares the data shapes used by event replies: the event type codes, title progress, war battle
 * scores with per-weapon kill stacks, delivered weapon totals, and chat log lines. Each class is a
 * plain set of public fields, and its ToString serializes the whole object with LitJson.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using BCR.Main;

namespace BCR.Network.Task
{
	public class EventInfo
	{
		// イベント種別 (EventJson.type)
		public enum Type
		{
			/// <summary>
			/// The numbers are the integer codes carried in EventJson.type. Renumbering an entry
			/// would change which type an incoming value maps to.
			/// </summary>
			SB_SCORE		= 0,
			SB_COIN_ADD		= 1,
			SB_SCORE_MULTI	= 2,
			MB_POINT		= 3,	// MB個人
			MB_SCORE		= 4,	// MBキャラ別
			MB_COIN_ADD		= 5,	// MBギルド
		}
	}

	public class TitleProgress
	{
		public int id;
		public int progress;
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
	
	public class EventWarBattle
	{
		public int battle_id; // 今数値動いてる戦場ID
		public int point_red; // 赤点数
		public int point_blue;// 青点数
		/// <summary>
		/// Each entry ties a kill count to a weapon and to the battle it was counted in.
		/// </summary>
		public List<EventWarWeaponStack> weapon_stack; // キルカウント情報
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
	
	public class EventWarWeaponInfo {
		public int weapon_id;       // 武器ID
		public int battle_id_red;   // 赤戦場で届けた武器数
		public int battle_id_blue;  // 青戦場で届けた武器数
		public UInt64 cash;         // ユーザーからだと、自分の戦場で届けたレアガチャ通過数を集計
		public int kill_num;
		public string data;         // 武器情報 [C162°L100][C509°L100][C1000°L100][C411°L100][C1410°L100]
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
	
	/// <summary>
	/// One kill-count record; EventWarBattle.weapon_stack holds a list of these.
	/// </summary>
	public class EventWarWeaponStack
	{
		public int weapon_id;       // 武器ID
		public int kill_cnt;        // 武器のキルカウント数値
		public int weapon_battle_id;// 武器がキルカウントされた戦場 
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
	
	// 会話ログ
	public class EventWarLog
	{
		public int time;
		public string msg;
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
