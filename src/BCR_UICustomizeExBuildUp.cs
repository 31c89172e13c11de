/*
 * Drives the screen for evolving an armour past its limit: it lists armours that can evolve, lets
 * the player pick one, lays out the required materials in a grid, checks the cost, sends the
 * evolve request, then plays the absorb and level-up sequence. CreateList filters the owned
 * armours into the scroll view. ListTap takes the first selected armour as m_base, and
 * ListTapAnime derives the material slots in m_armourDataList and the running totals in
 * m_materialCntList. The confirm popup's yes button runs BuildUpExDone, which turns those two
 * lists into database IDs for the request. Success chains AbsorpStart, NowBuildClear and
 * OpneDoneWindow, and closing the result popup returns through TapSetListArmour to CreateList.
 * ListTap, TapSetListArmour and BuildUpExDone turn global input off; WaitGridFrame,
 * CheckSetListCnt, OpneDoneWindow and CallbackError turn it back on.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using BCR.Network;
using BCR.Network.Http;

public class BCR_UICustomizeExBuildUp : MonoBehaviour
{
	// アニメーション記述
	private const string SELECT_IN = "BCF_Customize_SelectIn_anim";			// 進化素材選択
	private const string SELECT_OUT = "BCF_Customize_SelectOut_anim";		// キャラクターに戻る（進化なし
	private const string SCROLL_OUT = "BCF_Customize_ScrollOut_anim";		// 左オブジェクトのスクロール出る
	private const string SCROLL_BG_OUT = "BCF_Customize_ScrollBGOut_anim";	// 左下オブジェクトが出る
	private const string SCROLL_IN = "BCF_Customize_ScrollIn_anim";			// 左オブジェクトのスクロール収納
	private const string SCROLL_BG_IN = "BCF_Customize_ScrollBGIn_anim";	// 左下オブジェクトが収納

	private const string DECIDED = "BCF_Customaize_Decided_anim";			// 外す
	private const string DELETED = "BCF_Customaize_Deleted_anim";			// 外れる

	private const string SET = "BCF_Customaize_Set_anim";					// 進化素材決定により進化素材リストに遷移
	private const string SELECTAND_SET = "BCF_Customize_SelectAndSet_anim";	// 進化素材選択のキャンセル
	private const string OUT = "BCF_Customaize_Out_anim";					// 進化素材リストから進化素材選択に戻る
	private const string DECIDED_OUT = "BCF_Customize_DecidedOut_Build_anim";// 進化素材決定ボタンとキャンセルボタンを処理が終わった時の下に出る

	private const string INFO_FADE = "BCF_Customaize_InfoFade_anim";		// infoの右側が消える
	private const string ARMOUR_FRAMEFADE = "BCF_Customaize_ArmourSet_FrameFade_anim";		// 装備枠表示

	private const string ARMOUR_SET_DECIDED = "BCF_Customaize_ArmourSetDecide_anim";		// 目の前に出て消える
	private const string ARMOUR_SET_IN = "BCF_Customaize_ArmourSetIn_anim";					// 元の場所に帰る

	private const string BUILD_UP_END = "BCF_Customaize_EXBuildUpEnded_anim";// 選んだ素材の取得

	private const string BUILD_UP_PLAY = "BCF_Customize_EFF_UPdatetext_anim";// 文字出力
	private const string TEX_EFF_EVOLUTION = "BCF_Customize_EFF_LevelUpText_anim";// UPエフェクト
	[Serializable]
	private class CustomizeAnimation
	{
		public Animation scrollBottom;
		public Animation scrollBG;
		public Animation scrollArmour;
		public Animation nowBuildUp;
		public Animation evolutionEnd;
		public Animation texEffEvolution;
		public GameObject gridFrame;
		public GameObject gridArmour;
	}

	[SerializeField]CustomizeAnimation m_anime;

	[Serializable]
	private class EquipmentInfo
	{
		public BCR_UIEquipmentInfo m_BuildUpNow;
		public BCR_UIEquipmentInfo m_BuildUpNext;
		public OBMEREX_UILabel m_labelGuide;
	}

	[SerializeField]EquipmentInfo m_eInfo;			// 進化前と進化後のequipmentinfo

	List<BCR_UserData_Armour> m_armourDataListFilter = new List<BCR_UserData_Armour>();	// 進化素材になる可能性のある装備をフィルターしたリスト
	List<BCR_UserData_Armour> m_armourDataList = new List<BCR_UserData_Armour>();			// 進化素材リスト
	/// <summary>
	/// Running totals aligned with the material slots; for example, two of item 101, one of item
	/// 202 and one copy of the base armour give [2, 3, 4], and BuildUpExDone stops collecting
	/// database IDs for slot i once its list reaches entry i.
	/// </summary>
	List<int> m_materialCntList = new List<int>();	// メイン進化素材使用数と総使用数を基準にした、素材使用数リスト

	//UIコンポーネント
	[SerializeField] BCR_UIScrollViewWrap m_ScrollView;
	// 進化素材リスト取得を行うウィンドウ
	[SerializeField] GameObject m_cautionExBuild;
	// 進化時の演出表示画面
	[SerializeField] GameObject	m_exBuildupObj;
	// UPエフェクト表示画面
	[SerializeField] GameObject m_texEffEvolution;

	/// <summary>
	/// Set from the first selected entry in ListTap and replaced by the evolved copy in BuildUpEnd,
	/// so later popups and lookups read the new evolution value.
	/// </summary>
	BCR_UserData_Armour m_base;					// 進化元装備データ
	int m_materialCnt;							// 進化素材リストを作成する工程で使う
	/// <summary>
	/// Reset to zero in WaitGridFrame and raised by one as each slot's WaitGridArmour coroutine
	/// reaches its end.
	/// </summary>
	int m_setListCnt;							// 進化素材リストホルダが増加する工程で使用
	/// <summary>
	/// False from ListTap and true only after the result popup closes, so that CheckSetListCnt does
	/// not replay the slot animation on slots that were already absorbed.
	/// </summary>
	bool m_windowReturn;						// レベルアップウィンドウが閉じた後の表示
	/// <summary>
	/// Both captured in ListTap before evolving and passed unchanged to the result popup as the old
	/// and new level caps.
	/// </summary>
	int m_lvMax;								// レベルアップ時の使用
	int m_lvMaxNext;							// レベルアップ時の使用

	BCF_OutGame_Customize m_game;

	void Start()
	{
		// Every later method goes through m_game, so this lookup on the root object has to succeed
		// before any list or tap handler runs.
		m_game = this.gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();// ロードが完了した時
	}

	public void ClearArmourList()
	{
		// Empties both the scroll view and the shared selection that ListTap reads from.
		m_ScrollView.Clear(false);
		m_game.m_selectDataArmour.Clear();
	}

	/// <summary>
	/// 進化素材になる可能性がある武器をフィルターリングしてリストを生成する
	/// </summary>
	public void CreateList()
	{
		// 取得確認を呼ぶ
		m_cautionExBuild.SetActive(true);

		// 借りている武器の対象を持っているのか
		m_game.SetHaveArmour();

		// message取得 進化をするメインの対象以外から選択して下さい
		m_eInfo.m_labelGuide.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_EXBuildUpGuide1");

		m_game.m_selectDataArmour.Clear();
		m_armourDataListFilter.Clear();

		// 武器データ
		List<BCR_UserData_Armour> armourDataList = BCR_UserData.Instance.Armour().GetArmours();
		for (int i = 0; i < armourDataList.Count; i ++)
		{
			// 進化素材を取得できるか
			if(armourDataList[i].CanEvolutionMaterial() && armourDataList[i].IsEvoLvLimitOver())
			{
				m_armourDataListFilter.Add(armourDataList[i]);
			}
		}
		// Rows are needed before Initialize because the view is built row by row, with four
		// armours to a row.
		int scrollCount = GetScrollCountArmour();
		// The scroll view keeps seven item objects behind the visible area, independent of the row
		// count.
		int itemCount = 7;

		// スクロールビューのクリア
		m_ScrollView.Clear(false);

		// 最大表示アイテム数を設定（スクロールのうしろにあるやつの数）
		m_ScrollView.SetMaxItemCount(itemCount);

		// スクロールビューの初期化が終了した時の処理
		m_ScrollView.onInitilizeEnd = () =>
		{
			OnInitializeEnd();
		};

		// スクロールアイテムを生成
		m_ScrollView.Initialize(scrollCount, OnInitializeItem);
	}

	/// <summary>
	/// 進化素材一覧
	/// </summary>
	public int GetScrollCountArmour()
	{

		// Rounds the filtered count up to whole rows of four and pads to at least three rows. For
		// example, 9 armours give 9 / 4 = 2 plus 1 for the remainder, so 3 rows; 13 give 4 rows; 0
		// give 0 and are raised to 3.
		int a = 0;

		// 端数が発生してんだよん
		if(m_armourDataListFilter.Count % 4 > 0)
		{
			a = 1;		// 補正値 これで三マスより小さいも移動できる
		}

		a = (m_armourDataListFilter.Count / 4) + a; 

		if(a < 3)
		{
			a = 3;		// 最小は３マス
		}

		return a;
	}

	void OnInitializeEnd()
	{
		// スクロールさせる
		m_game.GetScrollArmour().GetScrollBar().value = 0.0f;
		m_game.GetScrollArmour().GetScrollView().UpdatePosition();
		
		// 三マス分とかのスクロールの有無
		var visible = m_game.GetScrollArmour().CanScrollView(m_game.GetScrollArmour().GetItems().Count);
		m_game.GetScrollArmour().GetScrollView().enabled = visible;

		// From here SkipBuildUp is handed to the game object as the per-frame update, so taps can
		// cut the effect animations short later.
		m_game.SetUpdate(BuildUpExUpdateInfo);
	}

	void BuildUpExUpdateInfo()
	{
		SkipBuildUp();
	}

	void OnInitializeItem(BCR_UIButton btn, int index)
	{
		// Each scroll item binds itself by index into the filtered list, so the filtered list must
		// not change while the view is live.
		BCR_UICustomizeWrapScroll m_Wrap = btn.GetComponent<BCR_UICustomizeWrapScroll>();
		m_Wrap.SetupArmourEx(index, m_armourDataListFilter);
	}

	/// <summary>
	/// 装備がタップされた
	/// </summary>
	public void ListTap()
	{
		// Input stays off until WaitGridFrame finishes the slot animations; only the first
		// selected entry is used, and the selection is cleared right away.
		BCR_MainSystem.Instance.InputEnable(false);
		m_windowReturn = false;
		m_base = null;
		m_base = m_game.m_selectDataArmour.GetData(0);
		m_game.m_selectDataArmour.Clear();

		// 進化素材を取得できないArmour以外
		if(!m_base.CanEvolutionMaterial())
		{
			// An armour that cannot be evolution material gets an error popup, and m_base is
			// cleared so later handlers see no target.
			string title = string.Empty;
			string body = string.Empty;

			title = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_W_EXBuildUp_Error1");
			body = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_W_EXBuildUp_Error4");

			// W
			EXBuildUpErrorWindow(title, body, BCR_PopupManager.Instance.Close);
			m_base = null;
		}
		else
		{
			// レベルアップ時算出用
			m_lvMax = m_base.GetLevelMax();
			m_lvMaxNext = m_base.GetLevelMaxEvo();

			// 径路ペインの文字をダウン
			m_game.GetTween().TweenExBuildUpForword(m_base.GetEvolutionCash());
			// Paired with ReturnBuildUpExActive(false) in CheckSetListCnt when leaving the
			// material grid.
			m_game.ReturnBuildUpExActive(true);

			// infoパネルに必要データを送る
			m_anime.nowBuildUp.gameObject.GetComponent<BCR_UIClip>().SetAction(SetActionStrength);

			// みためのアニメーションをハンドリング
			ListTapAnime();

			// オブジェクト遷移
			m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.SET_LIST_EX_BUILD);
		}
	}

	/// <summary>
	/// Shows m_base in the "now" panel for the current character; it is called from the animation
	/// clip set up in ListTap.
	/// </summary>
	private void SetActionStrength()
	{
		BCR_UserData_Armour data = m_base;
		m_eInfo.m_BuildUpNow.ActiveArmour(true);
		m_eInfo.m_BuildUpNow.SetSelectPanelInfoArmourEx(data, BCR_UserData.Instance.Character().GetID());
	}

	/// <summary>
	/// タップ後のアニメーション
	/// </summary>
	private void ListTapAnime()
	{
		List<int> armourIdList = new List<int>();

		// Clears the item callback and the previous material slots before new ones are derived.
		m_ScrollView.onInitializeItem = null;
		m_armourDataList.Clear();

		// IDリストのスクロールと背景と上が消える
		m_anime.nowBuildUp.Play(SET);
		m_anime.scrollArmour.Play(SCROLL_OUT);
		m_anime.scrollBottom.Play(SCROLL_OUT);
		m_anime.scrollBG.Play(SCROLL_BG_OUT);

		// 装備アイテムの全アイテム数を取得するため初期化
		m_materialCntList.Clear();

		// With no target, or with no limit table, or with the evolution count already at
		// limit_count, the out animations play but no slot is filled.
		if(m_base == null) return;

		// 進化素材リストを作成するのですが
		// サーバーから取得したデータから
		// 元のArmourIDを基準にしてデータベースから装備リストを作成しなきゃならんのね（プログラムでは使いにくいよね...）
		// 進化素材に必要なArmourの量を取得
		BCR_List_ArmLimitOver armLimitOverData = m_base.GetLimitTableData();

		if(armLimitOverData == null)
		{
			return;
		}

		if(m_base.GetEvolution() >= armLimitOverData.limit_count)
		{
			return;
		}

		// Each of the three ID arrays is paired by position with GetEvolutionMatCnt(list_no),
		// which gives how many of each listed armour that stage needs; zero IDs and stages with a
		// zero count are skipped.
		int[] id_1 = armLimitOverData.armour_id_1;
		int[] id_2 = armLimitOverData.armour_id_2;
		int[] id_3 = armLimitOverData.armour_id_3;

		List<int[]> id_list = new List<int[]>() {id_1, id_2, id_3};
		List<BCR_UserData_Armour> haveList;

		for(int list_no = 0; list_no < id_list.Count; ++list_no)
		{
			for(int index = 0; index < id_list[list_no].Length; ++index)
			{
				if(id_list[list_no][index] != 0 && m_base.GetEvolutionMatCnt(list_no) > 0)
				{
					// A material ID gets one display slot however many copies are needed; the
					// owned copy is shown if there is one.
					if(!m_armourDataList.Exists((c) => c.GetID() == id_list[list_no][index]))
					{
						haveList = BCR_UserData.Instance.Armour().GetArmourById(id_list[list_no][index]);
						
						if(haveList.Count > 0)
						{
							m_armourDataList.Add(haveList[0]);
						}
						else
						{
							// Builds a level-1 data object from the ID alone, so a slot can
							// display an armour the player does not own.
							var tmpArmour = new BCR.Network.Task.UserArmour()
							{
								id = id_list[list_no][index],
								lv = 1,
							};
							var data = new BCR_UserData_Armour(tmpArmour);

							m_armourDataList.Add(data);
						}
					}
					
					// Repeats the ID once per copy needed, so armourIdList holds the full material
					// multiset that is passed to the slot buttons.
					for(int j = 0;j < m_base.GetEvolutionMatCnt(list_no);j++)
					{
						// ArmourIdが書いてあるところを素材数分追加していく
						armourIdList.Add(id_list[list_no][index]);
					}

					// Index + 素材数を代入していくことにより全素材数を出し比較に使う
					m_materialCntList.Add(armourIdList.Count);
				}
			}
		}

		// 進化対象のArmourと同じものが進化素材の場合があるので、ここで特別に進化元武器を進化素材として登録
		for (int i = 0; i < armLimitOverData.same_armour; i++)
		{
			// リストに登録されてない場合は確保表示用のデータとして登録を行う
			if(!m_armourDataList.Exists((c) => c.GetID() == m_base.GetID()))
			{
				haveList = BCR_UserData.Instance.Armour().GetArmourById(m_base.GetID());

				if(haveList.Count > 0)
				{
					m_armourDataList.Add(haveList[0]);
				}
				else
				{
					var tmpArmour = new BCR.Network.Task.UserArmour()
					{
						id = m_base.GetID(),
						lv = 1,
					};
					var data = new BCR_UserData_Armour(tmpArmour);

					m_armourDataList.Add(data);
				}
			}

			armourIdList.Add(m_base.GetID());
		}

		// 同じキャラクターの物だけの数を加算
		m_materialCntList.Add(armourIdList.Count);

		// 進化素材の選択リスト制作
		EvolutionMaterialList(armourIdList);
	}

	/// <summary>
	/// 進化素材リスト作成
	/// </summary>
	private void EvolutionMaterialList(List<int> _list)
	{
		// Runs the frame fade backwards on one frame per material slot before the slot contents
		// are filled in by WaitGridFrame.
		GameObject FrameArmour = m_anime.gridFrame;

		for(int fdx = 0; fdx < m_armourDataList.Count; ++fdx)
		{
			FrameArmour.transform.GetChild(fdx).gameObject.GetComponent<Animation>().enabled = true;
			FrameArmour.transform.GetChild(fdx).gameObject.GetComponent<Animation>().PlayReverse(ARMOUR_FRAMEFADE);
		}

		StartCoroutine(WaitGridFrame(_list));	
	}

	/// <summary>
	/// Fills the slots one after another, spaced by the configured panel interval. StartCoroutine
	/// runs WaitGridArmour up to its first yield immediately, so the last slot's decide animation
	/// is already playing when the wait loop checks it; input comes back 0.2 seconds after that
	/// animation stops.
	/// </summary>
	IEnumerator WaitGridFrame(List<int> _list)
	{
		m_setListCnt = 0;

		for(int fdx = 0; fdx < m_armourDataList.Count; ++fdx)
		{
			yield return new WaitForSeconds(BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.CUSTOMIZE_SET_PANEL_INTERVAL));
			
			StartCoroutine(WaitGridArmour(fdx, m_armourDataList[fdx], _list));
		}

		Animation last_anime = m_anime.gridArmour.transform.GetChild(m_armourDataList.Count - 1).gameObject.GetComponent<Animation>();

		while(last_anime.IsPlaying(ARMOUR_SET_DECIDED))
		{
			yield return new WaitForEndOfFrame();
		}

		// ちょっとウェイト
		yield return new WaitForSeconds(0.2f);

		// インプット許可
		BCR_MainSystem.Instance.InputEnable(true);
	}

	/// <summary>
	/// Hands the slot button its 1-based number, data, tap handler, the full material ID list and
	/// the base database ID, then plays the decide animation with a sound. After that it sends the
	/// armour back with a reversed set-in and fades the frame in forward.
	/// </summary>
	IEnumerator WaitGridArmour(int _index, BCR_UserData_Armour _info, List<int> _list)
	{
		// 情報を送る
		BCR_UIPanelArmourButton button
			= m_anime.gridArmour.transform.GetChild(_index).Find("Position/BCR_Btn_Panel_Armour").gameObject.GetComponent<BCR_UIPanelArmourButton>();
		button.SetupEx(_index + 1, _info, TapSetListArmour, _list, m_base.GetDBID());

		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_DECIDED);
		
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_custom_sel01");

		while(m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_SET_DECIDED))
		{
			yield return new WaitForEndOfFrame();
		}

		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().PlayReverse(ARMOUR_SET_IN);

		// 枠
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
		// Time and speed are reset because EvolutionMaterialList last ran this clip backwards;
		// without the reset the frame would not fade in from the start.
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1.0f;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);

		m_setListCnt ++;
	}

	/// <summary>
	/// 進化素材になる武器が選択された
	/// </summary>
	/// <param name="_index"></param>
	private void TapSetListArmour(int _index)
	{
		// The index is not read on this path; a slot tap, ListReturn and the result popup all come
		// back here to leave the grid.
		BCR_MainSystem.Instance.InputEnable(false);
		
		// キャラクター情報に戻る
		m_game.GetTween().TweenExBuildUpReverse();

		StartCoroutine(CheckSetListCnt(_index));
	}

	/// <summary>
	/// Restores every slot and frame, waits for the last frame fade, rebuilds the armour list
	/// through CreateList, and slides the list back in. Only after the scroll animations stop are
	/// the return flag set and input enabled again.
	/// </summary>
	IEnumerator CheckSetListCnt(int _index)
	{
		int lastId = 0;

		for(int idx = 0; idx < m_armourDataList.Count; ++ idx)
		{
			// After a finished evolution the absorbed slots have already played set-in, so it is
			// only replayed on a plain return.
			if(!m_windowReturn)
			{
				m_anime.gridArmour.transform.GetChild(idx).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].time = 0f;
				m_anime.gridArmour.transform.GetChild(idx).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].speed = 1.0f;
				m_anime.gridArmour.transform.GetChild(idx).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_IN);
			}

			// 枠
			m_anime.gridFrame.transform.GetChild(idx).gameObject.GetComponent<Animation>().enabled = true;
			m_anime.gridFrame.transform.GetChild(idx).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
			m_anime.gridFrame.transform.GetChild(idx).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1.0f;
			m_anime.gridFrame.transform.GetChild(idx).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);
			lastId = idx;
		}

		// With an empty material list lastId stays 0, and the wait uses the first frame.
		while(m_anime.gridFrame.transform.GetChild(lastId).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_FRAMEFADE))
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.1f);

		// 装備リスト作成
		CreateList();

		yield return new WaitForSeconds(0.2f);

		// selectリストとIDリストファインの物を先に実施
		m_anime.scrollBottom.Play(SCROLL_IN);
		m_anime.scrollBG.Play(SCROLL_BG_IN);
		m_anime.scrollArmour.Play(SCROLL_IN);
		m_game.SetCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_EX_BUILD);
		m_game.ReturnBuildUpExActive(false);

		// IDリストのスクロールと背景と上が消える
		m_anime.nowBuildUp.Play(OUT);

		// 終了
		m_armourDataList.Clear();

		while(m_anime.scrollArmour.IsPlaying(SCROLL_IN) || m_anime.scrollBG.IsPlaying(SCROLL_BG_IN) || m_anime.scrollBottom.IsPlaying(SCROLL_IN))
		{
			yield return new WaitForEndOfFrame();
		}

		m_game.CustomizeReturn = true;
		BCR_MainSystem.Instance.InputEnable(true);
	}

	/// <summary>
	/// 進化素材リストアイテムから戻るがタップされた
	/// </summary>
	public void ListReturn()
	{
		// Set false here; CheckSetListCnt sets it true again once the scroll-in animations end.
		m_game.CustomizeReturn = false;
		// キャラクター情報に戻る
		TapSetListArmour(0);
	}


	/// <summary>
	/// 最終実行ボタンが押された
	/// </summary>
	public void BuildUpRun()
	{
		// Missing materials take priority over the cash check and show the reason through
		// CanCheck; otherwise, if the cash is too low, the shop popup opens instead of the confirm
		// popup.
		if(!BCR_UserData.Instance.Armour().CanEvolution(m_base))
		{
			// 進化素材が不足していればメッセージ
			CanCheck();
			return;
		}

		// 現在所持してる以上の鍵を使っている家確認
		if(BCR_UserData.Instance.GetCash() >= m_base.GetEvolutionCash())
		{
			// 選択した進化素材の確認する
			bool rankCheck = false;

			// Any material slot of rank 3 or more, including placeholder entries, switches the
			// confirm text to the rare-material warning.
			for(int index = 0; index < m_armourDataList.Count; ++index)
			{
				if(m_armourDataList[index] != null && m_armourDataList[index].GetRank() >= 3)
				{
					rankCheck = true;
					break;
				}
			}

			EXBuildUpConfWindow(rankCheck, BuildUpExDone, DoneCancel);
		}
		else
		{
			// 鍵購入に飛ぶ
			BCR_PopupManager.Instance.OpenWindow5102(BCR_PopupManager.Instance.Close);
		}
	}

	/// <summary>
	/// Picks the error text: insufficient level when the base cannot evolve by level, otherwise
	/// insufficient materials.
	/// </summary>
	private void CanCheck()
	{
		BCR_ParamMessageManager message = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet ui = BCR_ParamMessageManager.Sheet.UI;

		string title = string.Empty;
		string body = string.Empty;

		if(!m_base.CanEvolutionLevel())
		{
			// レベルが足りてません
			title = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Error3");
			body = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Error6");
		}
		else
		{
			title = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Error2");
			body = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Error5");
		}
		EXBuildUpErrorWindow(title, body, BCR_PopupManager.Instance.Close);
	}

	/// <summary>
	/// 進化素材リスト取得確認
	/// </summary>
	void BuildUpExDone()
	{
		// Runs from the confirm popup's yes button: it locks main input until the absorb sequence
		// ends or the request fails, and it unlocks every button found in the scene.
		BCR_PopupManager.Instance.Close();
		BCR_MainSystem.Instance.InputEnable(false);
		BCF_OutGame_StatusBar.InputEnable();

		BCR_UIButton[] buttons = GameObject.FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
		foreach(BCR_UIButton button in buttons)
		{
			button.UnLock();
		}

		List<int> materialIdList = new List<int>();
		List<BCR_UserData_Armour> haveList = new List<BCR_UserData_Armour>();

		// For each slot, owned copies are sorted weakest first and unequipped ones are taken by
		// database ID, skipping the base armour itself and duplicates. Collection stops once the
		// whole list reaches that slot's running total in m_materialCntList.
		for (int i = 0;i < m_armourDataList.Count;i++)
		{
			haveList.Clear();
			haveList = BCR_UserData.Instance.Armour().GetArmourById(m_armourDataList[i].GetID());
			haveList.Sort(SortHaveList);

			for (int j = 0;j < haveList.Count;j++ )
			{
				if (haveList[j].GetEqChara().Count <= 0)
				{
					bool exists = materialIdList.Exists( c => c == haveList[j].GetDBID() );
					if (!exists)
					{
						int DBID = haveList[j].GetDBID();
						if (m_base.GetDBID() != DBID)
						{
							materialIdList.Add(DBID);
							if (materialIdList.Count >= m_materialCntList[i])
							{
								break;
							}
						}
					}
				}
			}
		}

		// Sends the base database ID with the chosen materials; success goes to CallbackCompleteEx
		// and failure to CallbackError.
		BCR_NetworkInterface.RequestArmourEvolve(m_base.GetDBID(), materialIdList, CallbackCompleteEx, CallbackError);
	}

	/// <summary>
	/// Orders ascending by level, then evolution, then ID, so the lowest-level copies are spent as
	/// material first; the values are compared by subtraction.
	/// </summary>
	int SortHaveList(BCR_UserData_Armour a, BCR_UserData_Armour b)
	{
		//LV
		if (a.GetLevel() != b.GetLevel())
		{
			return a.GetLevel() - b.GetLevel();
		}
		//EVO
		if (a.GetEvolution() != b.GetEvolution())
		{
			return a.GetEvolution() - b.GetEvolution();
		}

		return a.GetID() -  b.GetID();
	}

	/// <summary>
	/// Re-sorts the stored armour list with the user's current sort type before the animations
	/// start.
	/// </summary>
	private void CallbackCompleteEx(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
		//SortをデータBASEで行う
        BCR_UserData.Instance.Armour().Sort(BCR_UserData.Instance.Armour().GetSortType());

		// 演出は別で出す
		StartCoroutine(AbsorpStart());
	}

	/// <summary>
	/// On error, the input lock set in BuildUpExDone is released.
	/// </summary>
	private void CallbackError(int code)
	{
		BCR_MainSystem.Instance.InputEnable(true);
	}

	/// <summary>
	/// Waits for the confirm popup to finish closing so the absorb sequence does not start under
	/// it.
	/// </summary>
	public IEnumerator AbsorpStart()
	{
		// 確認ポップが消えた後
		while(!BCR_PopupManager.Instance.IsClose())
		{
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(NowBuildClear());		
	}

	/// <summary>
	/// Fades the info panel, shows the evolve effect and walks the slots. Slots whose frame fade
	/// speed is -1 have the fade replayed forward, and the rest are absorbed 0.2 seconds apart;
	/// indexTime keeps the last absorbed slot, or 0 if there was none.
	/// </summary>
	IEnumerator NowBuildClear()
	{
		// 最大時間を保存しにいく
		int indexTime = 0;

		// オブジェクトをインフォの左下に移動する
		m_anime.nowBuildUp.Play(INFO_FADE);
		m_exBuildupObj.SetActive(true);
		
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_armour_up02");

		for(int i = 0; i < m_armourDataList.Count; ++ i)
		{
			if(m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed == -1.0f)
			{
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].time = 0.0f;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>()[ARMOUR_FRAMEFADE].speed = 1.0f;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().Play(ARMOUR_FRAMEFADE);
			}
			else
			{
				yield return new WaitForSeconds (0.2f);
				AbsorpList(i);
				indexTime = i;
			}
		}
		StartCoroutine(OpneDoneWindow(indexTime));
	}

	/// <summary>
	/// Waits for the last absorbed slot, swaps in the evolved data, then waits through the text and
	/// UP effects. It then returns slots 0 to _index to their places, restores input and opens the
	/// result popup with the stored level caps.
	/// </summary>
	IEnumerator OpneDoneWindow(int _index)
	{
		while(m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying(ARMOUR_SET_IN))
		{
			yield return new WaitForEndOfFrame();
		}

		// 一番右下が襖通過選択した後
		// UPの枠の中の装備をとる
		BuildUpEnd();

		// UPした装備が目的地に行く所が終わった後
		while(m_anime.evolutionEnd.IsPlaying(BUILD_UP_PLAY))
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.1f);

		// UPエフェクトを表示
		m_texEffEvolution.SetActive(true);
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_armour_up02_center");

		while(m_anime.texEffEvolution.IsPlaying(TEX_EFF_EVOLUTION))
		{
			yield return new WaitForEndOfFrame();
		}

		for(int i = 0; i < _index + 1; ++ i)
		{
			AbsorbReverse(i);
		}

		BCR_MainSystem.Instance.InputEnable(true);

		// ステータスバーの操作も可能にする
		BCF_OutGame_StatusBar.InputEnable();
		BCR_UIButton[] buttons = GameObject.FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
		foreach(BCR_UIButton button in buttons)
		{
			button.UnLock();
		}

		// windowが表示される
		BuildUpDoneWindow(m_lvMax, m_lvMaxNext, CloseDoneWindow);

		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_popup00");
	}

	/// <summary>
	/// The evolved copy is built from m_base with its evolution raised by one, not from the server
	/// reply, and then replaces m_base.
	/// </summary>
	void BuildUpEnd()
	{
		// 帰ってきデータを入れ直す
		var tmpArmour = new BCR.Network.Task.UserArmour()
		{
			id = m_base.GetID(),
			dbid = m_base.GetDBID(),
			exp = m_base.GetExp(),
			lv = m_base.GetLevel(),
			evo = m_base.GetEvolution() + 1
		};
		var data = new BCR_UserData_Armour(tmpArmour);

		m_eInfo.m_BuildUpNow.SetSelectPanelInfoArmour(data, BCR_UserData.Instance.Character().GetID());
		m_base = data;
	}

	/// <summary>
	/// Runs every frame after OnInitializeEnd; a release of the first mouse button or touch during
	/// an effect moves the clip time to its end so the effect finishes at once.
	/// </summary>
	private void SkipBuildUp()
	{
		// 再生中だった時
		if(m_anime.evolutionEnd.IsPlaying(BUILD_UP_PLAY))
		{
			if(Input.GetMouseButtonUp(0))
			{
				// 最初にひとまとめで読み出して以降、speed：-1流した分
				m_anime.evolutionEnd[BUILD_UP_PLAY].time = m_anime.evolutionEnd[BUILD_UP_PLAY].clip.length;
				// Skipping the text animation also hides the effect object and stops its sound.
				m_exBuildupObj.SetActive(false);
				OBMEREX.Audio.OBMEREX_AudioManager.Stop("sys_armour_up02");
			}
		}
		// 文字用のエフェクトが再生中だった時
		else if(m_anime.texEffEvolution.IsPlaying(TEX_EFF_EVOLUTION))
		{
			if(Input.GetMouseButtonUp(0))
			{
				// 最初にひとまとめで読み出して以降、speed：-1流した分
				m_anime.texEffEvolution[TEX_EFF_EVOLUTION].time = m_anime.texEffEvolution[TEX_EFF_EVOLUTION].clip.length;
			}
		}
	}

	private void CloseDoneWindow()
	{
		BCR_PopupManager.Instance.Close();
		
		StartCoroutine(WaitCloseDoneWindow());
	}

	/// <summary>
	/// Hides both effect objects once the popup has closed, and sets m_windowReturn so the return
	/// path leaves the absorbed slots alone.
	/// </summary>
	private IEnumerator WaitCloseDoneWindow()
	{
		// 確認ポップが消えた後
		while(!BCR_PopupManager.Instance.IsClose())
		{
			yield return new WaitForEndOfFrame();
		}

		// 演出オブジェクトを消す
		m_exBuildupObj.SetActive(false);
		m_texEffEvolution.SetActive(false);
		m_windowReturn = true;

		// お金がなくなっているので,来た後にListTapする
		TapSetListArmour(0);
	}

	/// <summary>
	/// Replays set-in from the start and moves the slot forward with its position tween;
	/// AbsorbReverse later plays that tween back.
	/// </summary>
	private void AbsorpList(int _index)
	{
		// 装備リストから目の前に出て消える
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].time = 0f;
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>()[ARMOUR_SET_IN].speed = 1.0f;
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().Play(ARMOUR_SET_IN);

		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<TweenPosition>().PlayForward();

		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_armour_up00");

	}

	private void AbsorbReverse(int _index)
	{
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<TweenPosition>().PlayReverse();
	}

	private void DoneCancel()
	{
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// OpenWindow0510 takes three button slots by position; the error popup uses only the first,
	/// with empty text.
	/// </summary>
	public void EXBuildUpErrorWindow(string _title, string _body, System.Action _close)
	{
		List<BCR_PopupButtonParam> btnParams = new List<BCR_PopupButtonParam> {
			new BCR_PopupButtonParam() {
				onClick = _close, text = string.Empty
			},
			null,
			null
		};

		// opne外す
		BCR_PopupManager.Instance.OpenWindow0510(_title, _body, OBMEREX_PopupStack.Push, Vector3.zero, btnParams);
	}

	// 進化素材リスト取得確認
	public void EXBuildUpConfWindow(bool rankCheck, System.Action _action, System.Action _close)
	{
		BCR_ParamMessageManager message = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet ui = BCR_ParamMessageManager.Sheet.UI;

		string title = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Conf1");
		string no = message.GetMessage(ui, "UI_Common_No");
		string yes = message.GetMessage(ui, "UI_Common_Yes");
		string body = string.Empty;
		// The No button goes in the second slot and the Yes button in the third; the body text
		// depends on whether a rank 3 or higher material is among the slots.
		if(!rankCheck)
		{
			// 退化素材の中にはEXの武器はございません基本的にTitleウィンドウと同じだ
			body = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Conf2");
		}
		else
		{
			// レアリティの高い武器が選択されていますがよろしいですか
			body = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Conf3");
		}

		List<BCR_PopupButtonParam> btnParams = new List<BCR_PopupButtonParam> {
			null,
			new BCR_PopupButtonParam() {
				onClick = _close, text = no
			},
			new BCR_PopupButtonParam() {
				onClick = _action, text = yes
			},
		};

		// opne外す
		BCR_PopupManager.Instance.OpenWindow0510(title, body, OBMEREX_PopupStack.Push, Vector3.zero, btnParams);
	}

	public void BuildUpDoneWindow(int prevLv, int nextLv, System.Action _action)
	{
		BCR_ParamMessageManager message = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet ui = BCR_ParamMessageManager.Sheet.UI;

		string title = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Done1");
		// The [VALUE1] and [VALUE2] placeholders are replaced with the old and new level caps from
		// ListTap.
		string body = message.GetMessage(ui, "UI_Customize_W_EXBuildUp_Done2").Replace("[VALUE1]", prevLv.ToStringBCR()).Replace("[VALUE2]", nextLv.ToStringBCR());
		string ok = message.GetMessage(ui, "UI_Common_Ok");

		List<BCR_PopupButtonParam> btnParams = new List<BCR_PopupButtonParam> {
			null,
			null,
			new BCR_PopupButtonParam() {
				onClick = _action, text = ok
			},
		};

		// opne外す
		BCR_PopupManager.Instance.OpenWindow0510(title, body, OBMEREX_PopupStack.Push, Vector3.zero, btnParams);
	}
}
