using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BCR.Network.Task;

/// <summary>
/// データベースクラス
/// </summary>
public class BCF_OutGame_Database
{
	/// <summary>
	/// 生成
	/// </summary>
	public static void Initialize()
	{
		// A second call keeps the existing instance and all the state it holds.
		if (s_instance == null)
		{
			s_instance = new BCF_OutGame_Database();
		}
	}

	/// <summary>
	/// インスタンス
	/// </summary>
	public static BCF_OutGame_Database Instance { get { return s_instance; } }


	/// <summary>
	/// トップページ情報を取得
	/// </summary>
	public BCF_OutGame_Database.Top GetTop()
	{
		return m_top;
	}

	/// <summary>
	/// トップページ情報を初期化
	/// </summary>
	public void InitializeTop(TopPage _topPage)
	{
		m_top = new BCF_OutGame_Database.Top(_topPage);
	}


	/// <summary>
	/// バトルデータを取得
	/// </summary>
	public BCF_OutGame_Database.BattleData GetBattle()
	{
		return m_battleData;
	}

	/// <summary>
	/// バトルデータを初期化
	/// </summary>
	public BCF_OutGame_Database.BattleData InitializeBattle(bool multi)
	{
		// The mode is set straight after creation because SetBattle and every cost getter branch
		// on it.
		m_battleData = new BattleData();
		m_battleData.SetMulit(multi);
		return m_battleData;
	}

	/// <summary>
	/// バトルデータをクリア
	/// </summary>
	public void ClearBattle()
	{
		m_battleData = null;
	}




	/// <summary>
	/// ガチャ情報を取得
	/// </summary>
	public BCF_OutGame_Database.Gacha GetGacha()
	{
		return m_gacha;
	}

	/// <summary>
	/// ガチャ情報を初期化
	/// </summary>
	public void InitializeGacha()
	{
		m_gacha = new BCF_OutGame_Database.Gacha();
	}

	/// <summary>
	/// ガチャ情報のクリア
	/// </summary>
	public void ClearGacha()
	{
		m_gacha = null;
	}




	/// <summary>
	/// ガチャ移行画面への遷移ID
	/// </summary>
	public GachaMoveScene GetGachaMove()
	{
		return m_gachaMove;
	}

	/// <summary>
	/// ガチャ移行画面への遷移ID
	/// </summary>
	public void InitializeGachaMove()
	{
		m_gachaMove = new GachaMoveScene();
	}

	/// <summary>
	/// ガチャ移行画面への遷移ID
	/// </summary>
	public void ClearGachaMove()
	{
		m_gachaMove = null;
	}


	/// <summary>
	/// アバター情報を取得
	/// </summary>
	public Customize GetCustomize()
	{
		return m_customize;
	}

	/// <summary>
	/// アバター情報を初期化
	/// </summary>
	public void InitializeCustomize()
	{
		m_customize = new Customize();
	}

	/// <summary>
	/// アバター情報のクリア
	/// </summary>
	public void ClearCustomize()
	{
		m_customize = null;
	}



	/// <summary>
	/// 着せ切替え情報を取得
	/// </summary>
	public CharacterChange GetCharacterChange()
	{
		return m_characterChange;
	}

	/// <summary>
	/// 着せ切替え情報を初期化
	/// </summary>
	public void InitializeCharacterChange(List<UserCharacter> _characters)
	{
		// An existing instance is kept, so a later call with a fresh character list is ignored
		// until ClearCharacterChange runs.
		if (m_characterChange == null)
		{
			m_characterChange = new CharacterChange(_characters);
		}
	}

	/// <summary>
	/// 着せ切替え情報のクリア
	/// </summary>
	public void ClearCharacterChange()
	{
		m_characterChange = null;
	}



	/// <summary>
	/// btl内キャラ切り替え情報を取得
	/// </summary>
	public BattleCharaChange GetBattleCharaChange()
	{
		return m_battleChangeData;
	}

	/// <summary>
	/// btl内キャラ切り替え情報を初期化
	/// </summary>
	public void InitializeBattleCharaChange()
	{
		m_battleChangeData = new BattleCharaChange();
	}

	/// <summary>
	/// btl内キャラ切り替え情報のクリア
	/// </summary>
	public void ClearBattleCharaChange()
	{
		m_battleChangeData = null;
	}


	/// <summary>
	/// 変化するマルチバトルパラメータを取得
	/// </summary>
	public BCF_OutGame_Database.MultiBatteData GetMBData()
	{
		return m_mbData;
	}

	/// <summary>
	/// 変化するマルチバトルパラメータを初期化
	/// </summary>
	public void InitializeMBData()
	{
		m_mbData = new MultiBatteData();
	}

	/// <summary>
	/// 変化するマルチバトルパラメータのクリア
	/// </summary>
	public void CleatMBData()
	{
		m_mbData = null;
	}






	/// <summary>
	/// インスタンス
	/// </summary>
	private static BCF_OutGame_Database s_instance;

	/// <summary>
	/// トップページ
	/// </summary>
	private BCF_OutGame_Database.Top m_top;

	/// <summary>
	/// バトル
	/// </summary>
	private BCF_OutGame_Database.BattleData m_battleData;

	/// <summary>
	/// ガチャ情報
	/// </summary>
	private BCF_OutGame_Database.Gacha m_gacha;

	/// <summary>
	/// ガチャ移行画面
	/// </summary>
	private BCF_OutGame_Database.GachaMoveScene m_gachaMove;

	/// <summary>
	/// アバター情報
	/// </summary>
	private BCF_OutGame_Database.Customize m_customize;

	/// <summary>
	/// 着せ切替え情報
	/// </summary>
	private BCF_OutGame_Database.CharacterChange m_characterChange;

	/// <summary>
	/// btl内キャラ切り替え情報
	/// </summary>
	private BCF_OutGame_Database.BattleCharaChange m_battleChangeData;

	/// <summary>
	///	変化するマルチバトルパラメータ
	/// </summary>
	private BCF_OutGame_Database.MultiBatteData m_mbData;








	/// <summary>
	/// トップページ
	/// </summary>
	public class Top
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Top(TopPage _topPage)
		{
			// _topPage must not be null: its counters are copied here and throw otherwise.
			m_topPage = _topPage;

			// These counters are copies taken at construction. Their setters change only the
			// copies, not the TopPage object.
			m_presentNum	= _topPage.present_num;
			m_offerNum 		= _topPage.friend_offer;
		}


		/// <summary>
		/// トップページ情報を取得
		/// </summary>
		public TopPage GetTopPage()
		{
			return m_topPage;
		}



		/// <summary>
		/// お知らせ情報をセット
		/// </summary>
		public void SetInfo(List<Infomation> _info)
		{
			m_info = _info;
		}

		/// <summary>
		/// お知らせ情報を取得
		/// </summary>
		public List<Infomation> GetInfo()
		{
			return m_info;
		}



		/// <summary>
		/// プレゼントの残数を取得
		/// </summary>
		public int GetPresentNum()
		{
			return m_presentNum;
		}

		/// <summary>
		/// プレゼントの残数をセット
		/// </summary>
		public void SetPresentNum(int _num)
		{
			m_presentNum = _num;
		}



		/// <summary>
		/// 勧誘数
		/// </summary>
		public int GetFriendOfferNum()
		{
			return m_offerNum;
		}

		/// <summary>
		/// 勧誘数
		/// </summary>
		public void SetFriendOfferNum(int _num)
		{
			m_offerNum = _num;
		}


		/// <summary>
		/// バナーを取得
		/// </summary>
		public List<Banner> GetBanners()
		{
			return m_topPage != null ? m_topPage.banners : null;
		}

		/// <summary>
		/// ログインボーナスを取得
		/// </summary>
		public LoginBonus GetLoginBonus()
		{
			return m_topPage != null ? m_topPage.login_bonus : null;
		}

		/// <summary>
		/// ログインボーナスをチェック済みの処理
		/// </summary>
		public void CheckedLoginBonus()
		{
			if (m_topPage != null)
			{
				// Clearing the bonus on the shared TopPage makes GetLoginBonus return null from
				// now on, so the bonus is shown only once.
				m_topPage.login_bonus = null;
			}
		}



		/// <summary>
		/// イベント可否
		/// </summary>
		public bool IsEvent()
		{
			// Returns false either when there is no page or when the event list is null or empty.
			return m_topPage != null ? (m_topPage.events.IsNullOrEmpty() == false) : false;
		}

		/// <summary>
		/// プレゼントボックスに警告UIを表示するかどうか
		/// </summary>
		public bool IsWarningPresentBox()
		{
			int num = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.WARNING_PBOX);
			// The warning is based on the server's present count, not on the local copy changed by
			// SetPresentNum. It assumes the page is set, unlike the other getters.
			return (m_topPage.present_num >= num);
		}


		/// <summary>
		/// 情報
		/// </summary>
		private TopPage m_topPage;

		/// <summary>
		/// お知らせ
		/// </summary>
		private List<Infomation> m_info;
		

		/// <summary>
		/// プレゼントの残数
		/// </summary>
		private int m_presentNum;

		/// <summary>
		/// 勧誘数
		/// </summary>
		private int m_offerNum;
	}


	/// <summary>
	/// バトルデータ
	/// </summary>
	public class BattleData
	{
		/// <summary>
		/// バトル開始前に持っていた称号をセット
		/// </summary>
		/// <param name="_titles"></param>
		public void SetBeforeTitles(List<int> _titles)
		{
			beforeTitles = _titles;
		}

		/// <summary>
		/// その称号を持っていたかどうかを返す
		/// </summary>
		/// <param name="title"></param>
		/// <returns></returns>
		public bool HasBeforeTitle(int title)
		{
			// Returns false both when no titles were recorded and when the list is empty.
			return beforeTitles.IsNullOrEmpty() ? false : beforeTitles.Any(c => c == title);
		}



		/// <summary>
		/// バトル情報取得
		/// </summary>
		public Battle GetBattle()
		{
			return battle;
		}


		/// <summary>
		/// サポートキャラクターを取得
		/// </summary>
		public SupportUser GetSupportUser()
		{
			return supportUser;
		}

		/// <summary>
		/// 選んだキャラクターを取得
		/// </summary>
		public BCR_UserData_Character GetCharacter()
		{
			return beforeCharacter;
		}

		/// <summary>
		/// シングル
		/// </summary>
		public BCR_List_BattleSingle GetSingleParam()
		{
			return sbParam;
		}

		/// <summary>
		/// マルチ
		/// </summary>
		public BCR_List_BattleMulti GetMultiParam()
		{
			return mbParam;
		}

		/// <summary>
		/// ゲームスタート時点での対戦数
		/// </summary>
		public int GetBattleCount()
		{
			return battleCount;
		}


		/// <summary>
		/// バトル情報のセット
		/// </summary>
		/// <param name="_battle"></param>
		public void SetBattle(Battle _battle)
		{
			battle = _battle;

			// Only the table matching the mode is loaded; the other field stays null, so the mode
			// must be set before SetBattle.
			if (!multi)
			{
				sbParam = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(_battle.id);
			}
			else
			{
				mbParam = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(_battle.id);
			}
		}

		/// <summary>
		/// サポートキャラクターをセット
		/// </summary>
		public void SetSupportUser(SupportUser _supportUser)
		{
			supportUser = _supportUser;
		}

		/// <summary>
		/// 選んだキャラクターをセット
		/// </summary>
		public void SetCharacter(BCR_UserData_Character _character)
		{
			beforeCharacter = _character;
		}

		/// <summary>
		/// マルチかどうか
		/// </summary>
		public void SetMulit(bool _multi)
		{
			multi = _multi;
		}




		/// <summary>
		/// abウィンドウを表示するか
		/// </summary>
		public bool IsDisplayABWindow()
		{
			return abWindow;
		}

		/// <summary>
		/// ロックしたキャラIDを記録
		/// </summary>
		/// <param name="_charaId"></param>
		public void AddLockCharacter(int _charaId)
		{
			lockCharacterList.Add(_charaId);
		}

		/// <summary>
		/// ロックしたキャラIDリスト取得
		/// </summary>
		public List<int> GetLockCharacterList()
		{
			return lockCharacterList;
		}

		/// <summary>
		/// abウィンドウ表示のセット
		/// </summary>
		public void SetDisplayABWindow(bool _display)
		{
			abWindow = _display;
		}

		/// <summary>
		/// 消灯後の行動
		/// </summary>
		public bool IsPlayVoice()
		{
			return resultPlayVoice;
		}

		/// <summary>
		/// 消灯後の行動のセット
		/// </summary>
		public void SetPlayVoice(bool _play)
		{
			resultPlayVoice = _play;
		}


		/// <summary>
		/// ゴールドのエネミー討伐数を加算
		/// </summary>
		public void AddGoldEnemyKillCount(int _addCnt)
		{
			goldEnemyKillCount += _addCnt;
		}

		/// <summary>
		/// ゴールドエネミーの討伐数を取得
		/// </summary>
		/// <returns></returns>
		public int GetGoldEnemykillCount()
		{
			return goldEnemyKillCount;
		}

		/// <summary>
		/// ゴールドエネミーの討伐レベルをセット
		/// </summary>
		/// <param name="_level"></param>
		public void SetGoldEnemyLevel(int _level)
		{
			goldEnemyLevel = _level;
		}

		/// <summary>
		/// ゴールドエネミーの討伐レベルを取得
		/// </summary>
		public int GetGoldEnemyLevel()
		{
			return goldEnemyLevel;
		}



		/// <summary>
		/// イベント情報セット
		/// </summary>
		/// <param name="_eventInfo"></param>
		public void SetEventInfo(BCF_OutGame_Battle.EventInfo _eventInfo)
		{
			eventInfo = _eventInfo;
		}

		/// <summary>
		/// イベント起動中か
		/// </summary>
		public bool IsEvent()
		{
			// eventInfo is dereferenced with no null check, so SetEventInfo must have been called
			// before this or IsSBStandardEvent.
			if (eventInfo.detail == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// シングル＆標準ルール＆イベント起動中
		/// </summary>
		/// <returns></returns>
		public bool IsSBStandardEvent()
		{
			if (eventInfo.detail == null)
			{
				return false;
			}
			// Only event type 0 counts; any other type returns false even while an event is
			// running.
			if (eventInfo.data.type != 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ptsの表示名を取得する
		/// </summary>
		/// <returns></returns>
		public string GetEventPtsName()
		{
			// For type 4 the "[VALUE]" placeholder is replaced with the current character's name.
			// Every other type returns ptsName unchanged, placeholder included.
			if (eventInfo.detail != null && eventInfo.data.type == 4)
			{
				string	str_name = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetName();
				return eventInfo.ptsName.Replace("[VALUE]", str_name);
			}
			return eventInfo.ptsName;
		}


		/// <summary>
		/// 解析済みブループリントかどうか
		/// </summary>
		public bool IsCompleteBlueprint(int _blueprintId)
		{
			return completeBlueprint.Contains(_blueprintId);
		}
		/// <summary>
		/// 解析済みブループリント情報の計算
		/// </summary>
		public void CalcCompleteBlueprint()
		{
			// Rebuilds the list from scratch on each call, so a blueprint drops out again as soon
			// as the held count falls below the requirement.
			if (completeBlueprint == null)
			{
				completeBlueprint = new List<int>();
			}
			completeBlueprint.Clear();

			var items = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList();
			foreach (var item in items)
			{
				// ブループリントかつ解析済み(or解析済みにできる)
				if (item.type == 7 && IsLoadoutBlueprintLimit(item))
				{
					completeBlueprint.Add(item.id);
				}
			}
		}
		/// <summary>
		/// 与えられたブループリントで解除できるか
		/// </summary>
		private bool IsLoadoutBlueprintLimit(BCR_List_Item _blueprint)
		{
			var param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();

			// Find returns null when no loadout row has an id equal to the blueprint's rank, and
			// the loop below then throws on need_item. Every blueprint item therefore needs a
			// matching loadout row.
			var load = param.Find(c => c.id == _blueprint.rank);
			// The need_item and item_value arrays are read in parallel, so item_value must be at
			// least as long as need_item.
			for (int i = 0; load.need_item.Length > i; ++i)
			{
				// 必要な物がブループリントかどうか
				if (load.need_item[i] == _blueprint.id)
				{
					// 所持数
					var haveNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(_blueprint.id);

					// 指定個数
					if (load.item_value[i] <= haveNum)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// ★制限されたパーツの種類を取得
		/// </summary>
		/// <returns></returns>
		public int GetLimitedLoadoutCategory()
		{
			// Multi battles never have a loadout limit and return 0 without touching sbParam,
			// which is null in multi mode.
			return multi ? 0 : sbParam.loadout_category_limit;
		}

		/// <summary>
		/// ★制限されたパーツの数を取得
		/// </summary>
		/// <returns></returns>
		public int GetLimitedLoadoutNum()
		{
			return multi ? 0 : sbParam.loadout_num_limit;
		}

		/// <summary>
		/// 必要なチケット
		/// </summary>
		/// <returns></returns>
		public int GetNeedTicket()
		{
			// These getters read only the table chosen by the mode flag, so SetBattle must have
			// run in the same mode or the table read is null.
			return multi ? mbParam.ticket_cost : sbParam.ticket_cost;
		}

		/// <summary>
		/// 掛け金
		/// </summary>
		/// <returns></returns>
		public float GetCashCost()
		{
			return multi ? mbParam.cash_cost : sbParam.cash_cost;
		}

		/// <summary>
		/// アイテム取得
		/// </summary>
		/// <returns></returns>
		public int[] GetNeedItem()
		{
			return multi ? mbParam.id_item : sbParam.id_item;
		}

		/// <summary>
		/// バトルテーブルのID取得
		/// </summary>
		public int GetBattleID()
		{
			return multi ? mbParam.id : sbParam.id;
		}

		/// <summary>
		/// マルチかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsMulti()
		{
			return multi;
		}

		/// <summary>
		/// 対戦数を加算
		/// </summary>
		public void StartBattle()
		{
			// Counts battles started in this BattleData, for comparison with MaxBattleCount. A new
			// InitializeBattle resets it to 0.
			++battleCount;
		}

		/// <summary>
		/// チェインバトルの最大対戦数
		/// </summary>
		public int MaxBattleCount()
		{
			return OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.SINGLE_BATTLE_CHAIN_MAX);
		}


		/// <summary>
		/// マルチかどうか
		/// </summary>
		private bool multi;

		/// <summary>
		/// バトル情報
		/// </summary>
		private BCR.Network.Task.Battle battle;

		/// <summary>
		/// 現在稼働中のイベント情報
		/// </summary>
		private BCF_OutGame_Battle.EventInfo eventInfo;

		/// <summary>
		/// サポートキャラ情報
		/// </summary>
		private SupportUser supportUser;

		/// <summary>
		/// プレイヤーが選んだキャラクター
		/// </summary>
		private BCR_UserData_Character beforeCharacter;

		/// <summary>
		/// バトル開始前に持っていた称号一覧
		/// </summary>
		private List<int> beforeTitles;

		/// <summary>
		/// ロックをしたキャラのIDリスト
		/// </summary>
		private List<int> lockCharacterList = new List<int>();

		/// <summary>
		/// ゲームスタート時点での対戦数
		/// </summary>
		private int battleCount;

		/// <summary>
		/// 消灯後の行動
		/// </summary>
		private bool resultPlayVoice;

		/// <summary>
		/// abウィンドウ表示
		/// </summary>
		private bool abWindow;

		/// <summary>
		/// バトルブループリント解析済み情報
		/// </summary>
		private List<int> completeBlueprint = new List<int>();

		/// <summary>
		/// ゴールドのエネミー討伐数
		/// </summary>
		private int goldEnemyKillCount;

		/// <summary>
		/// ゴールドエネミーの遭遇レベル
		/// </summary>
		private int goldEnemyLevel;
		

		/// <summary>
		/// シングル
		/// </summary>
		private BCR_List_BattleSingle sbParam;

		/// <summary>
		/// マルチ
		/// </summary>
		private BCR_List_BattleMulti mbParam;
	}



	/// <summary>
	/// ガチャ情報
	/// </summary>
	public class Gacha
	{
		/// <summary>
		/// 情報のセット
		/// </summary>
		/// <param name="in_gacha"></param>
		public void SetGachaData(LotteryResult in_gacha, int in_type, bool in_play)
		{
			param = in_gacha;
			type = in_type;
			// The play flag is set together with the result, so a result shown with false displays
			// only its outcome.
			playGacha = in_play;
		}

		/// <summary>
		/// ガチャを引く前時点での所持アーマー情報セット
		/// </summary>
		public void SetHaveArmours(List<BCR_UserData_Armour> _armours)
		{
			haveArmours = _armours;
		}


		/// <summary>
		/// ガチャを回すか・リザルトのみ表示なのかのフラグ
		/// </summary>
		public void SetPlayGachaFlg(bool _bool)
		{
			playGacha = _bool;
		}


		/// <summary>
		/// テーブルパラメータ
		/// </summary>
		public LotteryResult GetParam()
		{
			return param;
		}

		/// <summary>
		/// 振り方区分
		/// </summary>
		public int GetPriceType()
		{
			return type;
		}

		/// <summary>
		/// ガチャを回すか
		/// </summary>
		public bool IsPlayGacha()
		{
			return playGacha;
		}

		/// <summary>
		/// ガチャを引く前時点での所持アーマー情報
		/// </summary>
		public List<BCR_UserData_Armour> GetRunPrevArmours()
		{
			return haveArmours;
		}

		/// <summary>
		/// ガチャの情報
		/// </summary>
		private LotteryResult param;

		/// <summary>
		/// ガチャを回した時に使用したボタン
		/// </summary>
		private int type;

		/// <summary>
		/// ガチャを回すかどうか
		/// </summary>
		private bool playGacha;

		/// <summary>
		/// ガチャを引く前時点での所持アーマー
		/// </summary>
		private List<BCR_UserData_Armour> haveArmours = new List<BCR_UserData_Armour>();
	}


	/// <summary>
	/// ガチャ移行画面
	/// </summary>
	public class GachaMoveScene
	{
		/// <summary>
		/// 移動するガチャのセット
		/// </summary>
		public void SetMoveID(BCR_SceneManager.SCENE_ID _id)
		{
			move_id = _id;
		}

		/// <summary>
		/// 移動するガチャの取得
		/// </summary>
		public BCR_SceneManager.SCENE_ID GetMoveID()
		{
			return move_id;
		}

		/// <summary>
		/// 移動するガチャのID
		/// </summary>
		private BCR_SceneManager.SCENE_ID move_id = BCR_SceneManager.SCENE_ID.NONE;
	}


	/// <summary>
	/// アバター
	/// </summary>
	public class Customize
	{
		/// <summary>
		/// 選択中のカスタマイズ(初期は装備)
		/// </summary>
		public enum SelectCustomize
		{
			/// <summary>
			/// NONE is -1, so a field left at default(SelectCustomize) starts out as LOADOUT (0).
			/// </summary>
			NONE = -1,
			LOADOUT,
			ARMOUR,
		}


		/// <summary>
		/// 選択してから次の遷移(初期はエクイップ)
		/// </summary>
		public enum Active
		{
			TOP = 0,
			CHANGE,
			CHANGE_EQUIP,
			BUILD_UP,
			SELL,
		}

		/// <summary>
		/// 選択したものの情報とカスタマイズの種類をセット
		/// </summary>
		public void SetSelect(SelectCustomize in_select, Active in_active)
		{
			select = in_select;
			active = in_active;
			// The two-argument overload always takes TOP2 as the launch scene and leaves the tab
			// unchanged.
			id = BCR_SceneManager.SCENE_ID.TOP2;
		}


		/// <summary>
		/// 選択したものの情報とカスタマイズの種類をセット
		/// </summary>
		public void SetSelect(SelectCustomize in_select, Active in_active, BCR_SceneManager.SCENE_ID in_id)
		{
			// This overload leaves the previously stored tab in place.
			select = in_select;
			active = in_active;
			id = in_id;
		}

		/// <summary>
		/// 選択したものの情報とカスタマイズの種類をセット
		/// </summary>
		public void SetSelect(SelectCustomize in_select, Active in_active, BCR_SceneManager.SCENE_ID in_id, int _tab)
		{
			select = in_select;
			active = in_active;
			id = in_id;
			tab = _tab;
		}

		/// <summary>
		/// ローアウトセット
		/// </summary>
		public void SetLoadout(BCR_UserData_Loadout _loadout)
		{
			loadout = _loadout;
		}

		/// <summary>
		/// アーマーセット
		/// </summary>
		public void SetArmour(BCR_UserData_Armour _armour)
		{
			armour = _armour;
		}

		/// <summary>
		/// 選択中のカスタマイズ
		/// </summary>
		public SelectCustomize GetSelect()
		{
			return select;
		}

		/// <summary>
		/// 選択してから行われる処理のカスタマイズ
		/// </summary>
		public Active GetActive()
		{
			return active;
		}

		/// <summary>
		/// カスタマイズの遷移先
		/// </summary>
		public BCR_SceneManager.SCENE_ID GetSceneID()
		{
			return id;
		}

		/// <summary>
		/// 選択中のアーマー
		/// </summary>
		public BCR_UserData_Armour GetArmour()
		{
			return armour;
		}

		/// <summary>
		///	選択中のローアウト
		/// </summary>
		public BCR_UserData_Loadout GetLoadout()
		{
			return loadout;
		}

		/// <summary>
		/// 選択中のタブ
		/// </summary>
		/// <returns></returns>
		public int GetTab()
		{
			return tab;
		}




		/// <summary>
		/// 選択中のカスタマイズ
		/// </summary>
		private SelectCustomize select;

		/// <summary>
		/// 選択完了後の遷移先
		/// </summary>
		private Active active;

		/// <summary>
		/// カスタム画面の起動元
		/// </summary>
		private BCR_SceneManager.SCENE_ID id;

		/// <summary>
		/// 選択中のローアウト
		/// </summary>
		private BCR_UserData_Loadout loadout;

		/// <summary>
		/// 選択中のアーマー
		/// </summary>
		private BCR_UserData_Armour armour;

		/// <summary>
		/// 選択中のタブ
		/// </summary>
		private int tab;

	}


	/// <summary>
	/// 着せ切替え情報
	/// </summary>
	public class CharacterChange
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CharacterChange(List<UserCharacter> characters)
		{
			m_characters = characters;
		}

		/// <summary>
		/// 指定キャラクターの情報
		/// </summary>
		private UserCharacter GetCharacter(int _characterId)
		{
			return m_characters.Find(c => c.id == _characterId);
		}

		/// <summary>
		/// 装備済み頭アーマーを取得
		/// </summary>
		public int GetHead(int _characterId)
		{
			var character = GetCharacter(_characterId);
			// Slot 0 holds the head armour. An unknown character id returns -1, while a known
			// character with fewer than three equipped slots throws instead.
			return character != null ? OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(character.eq_armours[0]).GetID() : -1;
		}

		/// <summary>
		/// 装備済み本体アーマーを取得
		/// </summary>
		public int GetBody(int _characterId)
		{
			var character = GetCharacter(_characterId);
			// Slot 1 holds the body armour.
			return character != null ? OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(character.eq_armours[1]).GetID() : -1;
		}

		/// <summary>
		/// 装備済みアクセサリーアーマーを取得
		/// </summary>
		public int GetAccessory(int _characterId)
		{
			var character = GetCharacter(_characterId);
			// Slot 2 holds the accessory armour.
			return character != null ? OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(character.eq_armours[2]).GetID() : -1;
		}


		/// <summary>
		/// ユーザーの全着せキャラクター情報
		/// </summary>
		private List<UserCharacter> m_characters = null;
	}


	/// <summary>
	/// battle内のキャラ変更
	/// </summary>
	public class BattleCharaChange
	{
		/// <summary>
		/// idのセット
		/// </summary>
		public void SetChangeID(int _id)
		{
			id = _id;
		}

		/// <summary>
		/// api呼ぶかどうか
		/// </summary>
		/// <param name="_flag"></param>
		public void SetApiCall(bool _flag)
		{
			apiCall = _flag;
		}

		/// <summary>
		/// コールバックセット
		/// </summary>
		public void SetCallbackCenter(Action _callback)
		{
			callbackCenter = _callback;
		}

		/// <summary>
		/// 変更後のキャラid取得
		/// </summary>
		public int GetChangeID()
		{
			return id;
		}

		/// <summary>
		/// api呼び出し
		/// </summary>
		public void CheckCallChangeApi(Action _callback)
		{
			// The centre callback fires on every call, before the request is sent and whether or
			// not the API is used.
			if (callbackCenter != null)
			{
				callbackCenter();
			}

			// The callback is stored before the request goes out because both response handlers
			// read it from the field. A second call made before the first response arrives
			// replaces it, so only the newest callback is invoked.
			callback = _callback;

			if (apiCall)
			{
				BCR_NetworkInterface.RequestCharaSelect(id, OnNetwork_CharaSelectComplete, OnNetwork_CharaSelectError);
			}
			else
			{
				//即時実行
				callback();
			}
		}

		/// <summary>
		/// charaSelectAPI成功
		/// </summary>
		/// <param name="_res"></param>
		private void OnNetwork_CharaSelectComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
		{
			// 今表示しているキャラクター(id:1~)
			int _charaId = id - 1;

			// The server id counts from 1 while the local character list counts from 0, so id 1
			// maps to index 0 and id 3 to index 2. An id of -1 (the default when SetChangeID was
			// never called) or 0 gives a negative index and throws before the callback runs.
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[_charaId], true);

			// The callback runs before the character model is rebuilt, so code inside it still
			// sees the previously displayed model in the scene.
			callback();

			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.CustomizeLeft, true, false, true);
		}

		/// <summary>
		/// charaSelectAPI失敗
		/// </summary>
		private void OnNetwork_CharaSelectError(int code)
		{
			// A failed request still runs the callback, so the caller carries on exactly as on
			// success, only without the user data being updated.
			Debug.LogError("error : " + code);

			callback();
		}



		/// <summary>
		/// api送信するかどうか
		/// </summary>
		private bool apiCall;

		/// <summary>
		/// id
		/// </summary>
		private int id = -1;

		/// <summary>
		/// コールバック
		/// </summary>
		private Action callback;

		/// <summary>
		/// コールバック
		/// </summary>
		private Action callbackCenter;
	}



	/// <summary>
	/// マルチバトル規制管理クラス
	/// </summary>
	public class MultiBatteData
	{
		/// <summary>
		/// テーブル選択のIDセット
		/// </summary>
		public void SetIDSelect(int _select)
		{
			select_id = _select;
		}

		/// <summary>
		/// 武器のIDセット
		/// </summary>
		public void SetIDWeapon(int _weapon)
		{
			weapon_id = _weapon;
		}

		/// <summary>
		/// チケット消費なし
		/// </summary>
		public void SetFree(bool _free)
		{
			ticket_free = _free;
		}

		/// <summary>
		/// byMatching情報セット
		/// </summary>
		/// <param name="_select"></param>
		/// <param name="_weapon"></param>
		/// <param name="_free"></param>
		public void SetMBData(int _select, int _weapon, bool _free)
		{
			// Sets all three values at once and leaves the GvG flag as it was.
			SetIDSelect(_select);
			SetIDWeapon(_weapon);
			SetFree(_free);
		}

		/// <summary>
		/// ギルド総力
		/// </summary>
		/// <param name="_gvg"></param>
		public void SetGvG(bool _gvg)
		{
			is_gvg = _gvg;
		}

		/// <summary>
		/// テーブル選択のID
		/// </summary>
		public int GetIDSelect()
		{
			return select_id;
		}
		
		/// <summary>
		/// 武器のID
		/// </summary>
		public int GetIDWeapon()
		{
			return weapon_id;
		}
		
		/// <summary>
		/// チケット消費なし
		/// </summary>
		public bool GetFree()
		{
			return ticket_free;
		}

		/// <summary>
		/// ギルド総力戦かどうか
		/// </summary>
		public bool IsGvG()
		{
			return is_gvg;
		}

		/// <summary>
		/// 選んだテーブルのID
		/// </summary>
		private int select_id;

		/// <summary>
		/// キャラクターが持つ武器のID
		/// </summary>
		private int weapon_id;

		/// <summary>
		/// 無料起動か
		/// </summary>
		private bool ticket_free;

		/// <summary>
		/// ギルド総合戦
		/// </summary>
		private bool is_gvg;
	}
}
