/*
 * Builds and plays the out-game dialogue for a selected character. Initialize or BackHome fills a
 * working list from the parameter manager's talk table, keeps only entries whose limiters match
 * the local time, character, level, progress and save state (or the debug selection), and sorts it
 * by priority. NextPage then pops entries from the front and pushes each one's name, text, voice,
 * body motion, facial expression and lip sync to the labels and model given through the two
 * Initialize overloads. A page ends when no remaining entry shares the shown entry's Type_Id;
 * PopData then yields null and the end callback runs. CallEvent sends entries with a popup id
 * through a dialog whose callbacks advance the page.
 */
using OBMEREX;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBMEREX.Audio;

/// <summary>
/// @アウトゲーム セリフ管理
/// </summary>
public class BCR_OutGame_TalkManager : OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>
{
	/// <summary>
	/// PopUpを呼んだよフラグ
	/// </summary>
	protected bool m_call_popup = false;

	/// <summary>
	/// デバッグ日時
	/// </summary>
	protected DateTime _DebugDataTime;

	/// <summary>
	/// 日時
	/// </summary>
	protected DateTime _LocalDataTime;

	/// <summary>
	/// 終了関数
	/// </summary>
	protected Action _EndFunction;

	/// <summary>
	/// テキスト
	/// </summary>
	protected OBMEREX_UILabel m_name, m_text;

	/// <summary>
	/// モデル
	/// </summary>
	protected BCR_OutGame_Character m_model;

	/// <summary>
	/// キャラ
	/// </summary>
	protected BCR_UserData_Character m_character;

	/// <summary>
	/// 現在のセリフのタイプ
	/// </summary>
	protected Int32 m_type_id = 0;

	/// <summary>
	/// 再生データ
	/// </summary>
	protected BCR_List_Talk m_data = null;

	/// <summary>
	/// 全セリフ
	/// </summary>
	protected List<BCR_List_Talk> m_data_list;

	/// <summary>
	/// デバッグモード
	/// </summary>
	[SerializeField]
	protected bool m_debug_mode = false;

	/// <summary>
	/// 時間デバック
	/// </summary>
	[SerializeField]
	protected bool m_debug_time = false;

	/// <summary>
	/// デバッグタイプ
	/// </summary>
	[SerializeField]
	protected int m_debug_type = -1;

	/// <summary>
	/// デバッグキャラ
	/// </summary>
	[SerializeField]
	protected int m_debug_character = -1;

	/// <summary>
	/// デバッグ
	/// </summary>
	[SerializeField]
	protected bool m_debug_all = false;

	/// <summary>
	/// デバッグエリア
	/// </summary>
	[SerializeField]
	protected Rect m_debug_area = new Rect(0, 256, 200, 200);

	/// <summary>
	/// PopUp004
	/// </summary>
	[SerializeField]
	protected GameObject m_PopUp004;

	/// <summary>
	/// リストの取得
	/// </summary>
	public List<BCR_List_Talk> GetDataList()
	{
		// Returns the live list, so a caller that changes it changes what PopData yields next.
		return this.m_data_list;
	}

	/// <summary>
	/// デバッグ日時を設定
	/// </summary>
	public DateTime DebugDataTime { set { this._DebugDataTime = value; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BCR_UserData_Character _character, OBMEREX_UILabel _text, OBMEREX_UILabel _name, Action _end)
	{
		this.m_text = _text;
		this.m_name = _name;
		this._EndFunction = _end;

		// Local time is refreshed on every call, before any rebuild, so day, month, season and
		// hour limiters are tested against the current time.
		this.InitializeTime();

		// The list is rebuilt only when a different character is passed; passing the same
		// character keeps its partly consumed list.
		if(this.m_character != _character)
		{
			this.m_character = _character;
			this.InitializeTalk();
		}

		// Recorded after InitializeTalk so that on a character's first visit the FIRST limiter
		// still sees it as unselected and its first-contact lines are kept.
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddSelectCharcter(_character.GetID());
	}

	/// <summary>
	/// 初期化(モデル)
	/// </summary>
	public void Initialize(BCR_OutGame_Character _model)
	{
		// The model must be set before NextPage plays an entry with motion, face or lip sync data,
		// since those paths call it directly.
		this.m_model = _model;
	}

	/// <summary>
	/// ホームに戻った時の再初期化
	/// </summary>
	public void BackHome()
	{
		// Unlike Initialize, this always rebuilds the list for the current character, re-running
		// every limiter against the refreshed time.
		this.InitializeTime();
		this.InitializeTalk();
	}

	/// <summary>
	/// データが無いかどうか
	/// </summary>
	public Boolean IsDataEnd()
	{
		// A null list and an empty list both count as finished.
		return this.m_data_list == null || this.m_data_list.Count < 1;
	}

	/// <summary>
	/// ページが終わったか
	/// </summary>
	public Boolean IsEndPage()
	{
		// True when no remaining entry has the current type id; m_data_list must already exist
		// here.
		return (this.m_data_list.Find(
			c =>
			{
				return c.Type_Id == this.m_type_id;
			}) == null);
	}

	/// <summary>
	/// 再生データを取得する
	/// </summary>
	public BCR_List_Talk PopData()
	{
		// After an entry has been shown, popping continues only while some remaining entry shares
		// its type: with remaining types [7, 9] after a type 7 line, the front entry is popped;
		// with only [9] left, null is returned.
		if(this.m_data != null)
		{
			if(this.IsEndPage())
			{
				return null;
			}
		}

		if(this.m_data_list == null || this.m_data_list.Count < 1)
		{
			return null;
		}

		BCR_List_Talk _result = this.m_data_list[0];

		this.m_data_list.RemoveAt(0);

		// The popped entry's type becomes the page that the next IsEndPage call tests.
		this.m_type_id = _result.Type_Id;

		return _result;
	}

	/// <summary>
	/// 再生データを追加する
	/// </summary>
	public void AddData(BCR_List_Talk data)
	{
		// Entries that fail the limiters are dropped here, so the list only holds playable lines;
		// InitializeTalk creates the list before calling this.
		if(this.CheckLimiter(data))
		{
			this.m_data_list.Add(data);
		}
	}

	/// <summary>
	/// 再生する
	/// </summary>
	public void CallEvent()
	{
		// An entry with a nonzero CallPopUpId opens a dialog instead of advancing; the dialog's
		// callbacks call NextPage later.
		if(this.m_data != null
		&& this.m_data.CallPopUpId != 0)
		{
			this.CallPopUp();
		}
		else
		{
			this.NextPage();
		}
	}

	/// <summary>
	/// 現在のセリフの内容に応じてダイアログを呼ぶ
	/// </summary>
	private void CallPopUp()
	{
		if(this.m_data == null) { return; }
		if(this.m_data.CallPopUpId == 0) { return; }
		// Stops a second CallEvent from opening the same dialog again; NextPage clears the flag.
		if(this.m_call_popup == true) { return; }

		// In either debug mode popups are skipped and the page advances directly.
		if(this.m_debug_mode == true
		|| this.m_debug_all == true)
		{
			this.NextPage();
			return;
		}

		switch(this.m_data.CallPopUpId)
		{
		// Window 4 gets NextPage as its callback, so the talk continues after it.
		case 4:BCR_PopupManager.Instance.OpenWindow0004(this.m_PopUp004, this.NextPage);break;
		case 5:
			// Marking review before the window opens makes IsRevie return false from then on, so
			// the REVIEW limiter drops review lines on later rebuilds.
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetReview(true);
			BCR_PopupManager.Instance.OpenWindow5029(this.NoReview, this.YesReview);
			break;
		}

		this.m_call_popup = true;
	}

	private void YesReview()
	{
		// Android and iPhone players request different root-text ids; other platforms send no
		// request.
		if (Application.platform == RuntimePlatform.Android){
			BCR_NetworkInterface.RequestRootText(
				5,
				OnNetworkTextCompleteReview,
				OnNetworkTextErrorReview
			);
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			BCR_NetworkInterface.RequestRootText(
				6,
				OnNetworkTextCompleteReview,
				OnNetworkTextErrorReview
			);
		}

	}

	private void OnNetworkTextCompleteReview(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
		// The response is cast to the root-text task's parameter type and its msg is opened as a
		// URL, then the window closes and the talk advances.
		var res = (BCR.Network.Task.TaskRootText.HttpResponseParam)_res;

		// アプリページを開く
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.
				Instance.OpenURL( res.msg );

		BCR_PopupManager.Instance.Close();
		NextPage();
	}

	private void OnNetworkTextErrorReview(int code){
	}

	private void NoReview()
	{
		// Removes every remaining entry of the current page type, so the NextPage below finds
		// IsEndPage true, PopData returns null and the end callback runs.
		this.m_data_list.RemoveAll(
			c =>
			{
				return c.Type_Id == this.m_type_id;
			});

		BCR_PopupManager.Instance.Close();
		this.NextPage();
	}

	/// <summary>
	/// レビュー有りならtrue
	/// </summary>
	private bool IsRevie()
	{
		// Checks in order: no earlier review, the selected character's get_title_id among the
		// user's titles, and progress at least REVIEW_SYSTEM_UNLOCK; with an unlock value of 10,
		// progress 9 gives false and 10 gives true.
		if(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReview() == true)
		{
			return false;
		}

		List<int> _titles = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles();
		if(_titles.Exists(c=>{return c==OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetParam().get_title_id;}) == false)
		{
			return false;
		}

		int _progress = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetProgress();
		if( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.REVIEW_SYSTEM_UNLOCK) >_progress)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 次のページ
	/// </summary>
	public void NextPage()
	{
		// Cleared first so a popup on the new entry can open.
		this.m_call_popup = false;

		this.m_data = this.PopData();

		// Every presenter is called even with null: name and text clear their labels, the others
		// return early.
		this.SetName(this.m_data);
		this.SetText(this.m_data);
		this.PlayVoice(this.m_data);
		this.PlayAnimation(this.m_data);
		this.PlayFacialAnimation(this.m_data);
		this.PlayLipSyncAnimation(this.m_data);

		// Null means the page or list is exhausted; the end callback is the caller's only signal
		// that the talk finished.
		if(this.m_data == null)
		{
			this._EndFunction();
		}
	}

	/// <summary>
	/// 時間の初期化
	/// </summary>
	private void InitializeTime()
	{
		// The real-time seconds are converted once to a local DateTime; every time-based limiter
		// reads this snapshot, not the live clock.
		int _TimeSec = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetRealTime();
		this._LocalDataTime = OBMEREX_Utility_DateTime.GetLocalTime(_TimeSec);
	}

	/// <summary>
	/// セリフの初期化
	/// </summary>
	private void InitializeTalk()
	{
		// The existing list instance is reused, so a reference from GetDataList sees the rebuild.
		if(this.m_data_list == null)
		{
			this.m_data_list = new List<BCR_List_Talk>();
		}
		else
		{
			this.m_data_list.Clear();
		}

		List<BCR_List_Talk> _list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTalkList();

		// Each table entry goes through AddData, which applies CheckLimiter.
		_list.ForEach(this.AddData);

		// Ascending order, so the lowest priority value is popped first; List.Sort is not stable,
		// so entries of equal priority may come out in any order.
		this.m_data_list.Sort(this.SortPriority);

		// m_text is null until Initialize assigns it, and the debug initialize button can rebuild
		// before that.
		if(this.m_text != null)
		{
			this.m_text.text = string.Empty;
		}
	}

	/// <summary>
	/// 必要なUIの初期化
	/// </summary>
	private void SetText(BCR_List_Talk _data)
	{
		// Cleared before the checks so an entry without a key, or the end of the page, leaves the
		// label blank.
		this.m_text.text = string.Empty;

		if(_data == null)
		{ return; }
		if(string.IsNullOrEmpty(_data.key) == true)
		{ return; }

		// キャラIDを入れる
		var _key = _data.key.Replace("[CH_ID]",this.m_character.GetID().ToString());

		// [CH_ID] in the key becomes the character id: a key talk_[CH_ID]_01 for id 3 looks up
		// talk_3_01 in the Talk sheet.
		this.m_text.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>
			.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Talk, _key);
	}

	/// <summary>
	/// 必要なUIの初期化
	/// </summary>
	private void SetName(BCR_List_Talk _data)
	{
		this.m_name.text = string.Empty;

		if(_data == null) { return; }
		if(string.IsNullOrEmpty(_data.name) == true) { return; }

		// キャラIDを入れる
		var _name = _data.name.Replace("[CH_ID]",this.m_character.GetID().ToString());

		// Same [CH_ID] substitution, looked up in the Character sheet.
		this.m_name.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>
			.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Character, _name);
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	private void PlayVoice(BCR_List_Talk _data)
	{
		if(_data == null) { return; }
		if(string.IsNullOrEmpty(_data.voice) == true) { return; }


		// The voice cue name takes the same [CH_ID] substitution before playing.
		var _cue_name = _data.voice.Replace("[CH_ID]",this.m_character.GetID().ToString());
		OBMEREX_AudioManager.Play(_cue_name);
	}

	/// <summary>
 	/// アニメーション
	/// </summary>
	private void PlayAnimation(BCR_List_Talk _data)
	{
		if(_data == null) { return; }
		if(string.IsNullOrEmpty(_data.AnimationMotion) == true) { return; }

		// AnimationMotion must be the exact name of a BCR_Character_AnimationId member, since
		// Enum.Parse throws otherwise; m_data is the same entry NextPage just passed in.
		BCR_Character_AnimationId _id = (BCR_Character_AnimationId)Enum.Parse(typeof(BCR_Character_AnimationId),this.m_data.AnimationMotion);
		this.m_model.PlayAnimation(_id);
	}

	/// <summary>
	/// フェイシャルアニメーション
	/// </summary>
	private void PlayFacialAnimation(BCR_List_Talk _data)
	{
		if(_data == null) { return; }
		if(string.IsNullOrEmpty(_data.AnimationFace) == true) { return; }

		// AnimationFace must likewise name an Expression member exactly.
		BCR_Character_FacialAnimation.Expression _id = (BCR_Character_FacialAnimation.Expression)Enum.Parse(typeof(BCR_Character_FacialAnimation.Expression),this.m_data.AnimationFace);
		this.m_model.GetCharacter().facialAnimation.SetExpression( _id );
	}

	/// <summary>
	/// FacialAnimationのリップシンク
	/// </summary>
	private void PlayLipSyncAnimation(BCR_List_Talk _data)
	{
		if(_data == null) { return; }
		if(string.IsNullOrEmpty(_data.LipSync) == true) { return; }

		// LipSync holds a true/false string; Boolean.Parse ignores case and throws on any other
		// text.
		Boolean _sync = Boolean.Parse(_data.LipSync);
		this.m_model.SetLipSync(_sync);

		// Stopping by name before restarting cancels the previous line's timer, so it cannot
		// switch lip sync off during this line.
		this.StopCoroutine("LipSync");
		this.StartCoroutine("LipSync", _data);
	}

	private IEnumerator LipSync(BCR_List_Talk _data)
	{
		var _key = _data.key.Replace("[CH_ID]",this.m_character.GetID().ToString());

		string _text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>
			.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Talk, _key);

		// The mouth moves for 0.3 seconds per character of the resolved message, e.g. a
		// 12-character line runs 3.6 seconds before lip sync turns off.
		yield return new WaitForSeconds(_text.Length * 0.3f);
		this.m_model.SetLipSync(false);
	}

	/// <summary>
	/// プライオリティによるソート
	/// </summary>
	private int SortPriority(BCR_List_Talk a,BCR_List_Talk b)
	{
		// Negative when a has the lower priority value, which gives the ascending sort.
		return (a.priority - b.priority);
	}

	/// <summary>
	/// 制限のチェック
	/// </summary>
	private bool CheckLimiter(BCR_List_Talk data)
	{
		// && binds tighter than ||, so an entry passes when all seven limiter checks pass, or when
		// the debug check accepts its character id and type whatever the limiters say.
		return this.CheckLimiterDefine(data.Limit_01)
			&& this.CheckLimiterDefine(data.Limit_02)
			&& this.CheckLimiterDefine(data.Limit_03)
			&& this.CheckLimiterDefine(data.Limit_04)
			&& this.CheckLimiterLevel(data.Limit_Lv)
			&& this.CheckLimiterCharacterId(data.Limit_ch_id)
			&& this.CheckLimiterProgress(data.Limit_Progress)
			|| this.CheckDebugTypeAndID(data.Limit_ch_id,data.Type_Id);
	}

	/// <summary>
	/// デバックのIDとタイプのチェック
	/// </summary>
	private bool CheckDebugTypeAndID(int id,int type)
	{
		// With debug all on every entry passes; otherwise both the character id and the type must
		// equal the debug fields.
		return (this.m_debug_mode == true
			&& (this.m_debug_all == true
			||    (this.m_debug_character == id
			    && this.m_debug_type == type)));
	}

	/// <summary>
	/// デバックのタイプのチェック
	/// </summary>
	private bool CheckDebugType(int type)
	{
		return (this.m_debug_mode == true
			&& (this.m_debug_all == true
			||  this.m_debug_type == type));
	}

	/// <summary>
	/// デバックのIDチェック
	/// </summary>
	private bool CheckDebugId(int id)
	{
		return (this.m_debug_mode == true
			&& (this.m_debug_all == true
			||  this.m_debug_character == id));
	}

	/// <summary>
	/// プログレスの制限
	/// </summary>
	private bool CheckLimiterProgress(int progress)
	{
		// Zero means no progress limit; otherwise progress must match exactly, e.g. Limit_Progress
		// 3 passes only at progress 3.
		return (progress == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetProgress())
			|| (progress == 0);
	}

	/// <summary>
	/// レベルの制限
	/// </summary>
	private bool CheckLimiterLevel(int level)
	{
		// Zero means any level; otherwise the character's level must match exactly.
		return (level == this.m_character.GetLevel())
			|| (level == 0);
	}

	/// <summary>
	/// CHのIDの制限
	/// </summary>
	private bool CheckLimiterCharacterId(int id)
	{
		// Zero means any character; otherwise only the matching character id passes.
		return (id == this.m_character.GetID())
			|| (id == 0);
	}

	/// <summary>
	/// 季節・時間帯の制限
	/// </summary>
	private bool CheckLimiterParam(int limiter)
	{
		// The limiter value itself selects the range row whose Limit_01 and Limit_02 give the
		// bounds.
		BCR_List_TalkLimiterParam _param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTalkParam(limiter);

		switch ((BCR_Define_TalkLimiter)limiter)
		{
			case BCR_Define_TalkLimiter.SPRING:
			case BCR_Define_TalkLimiter.SUMMER:
			case BCR_Define_TalkLimiter.AUTUMN:
			case BCR_Define_TalkLimiter.WINTER:
				// Inclusive month range: bounds 3 and 5 accept March through May; a match needs
				// Limit_01 <= month <= Limit_02.
				return (_param.Limit_01 <= this._LocalDataTime.Month
					&& _param.Limit_02 >= this._LocalDataTime.Month);
			case BCR_Define_TalkLimiter.MORNING:
			case BCR_Define_TalkLimiter.DAYTIME:
			case BCR_Define_TalkLimiter.EVENING:
			case BCR_Define_TalkLimiter.NIGHT:
			case BCR_Define_TalkLimiter.MIDNIGHT:
				// Inclusive hour range: bounds 6 and 10 accept 06:00 through 10:59.
				return (_param.Limit_01 <= this._LocalDataTime.Hour
					&& _param.Limit_02 >= this._LocalDataTime.Hour);
		}

		// Limiter values other than seasons and time bands are not range-checked and pass.
		return true;
	}

	/// <summary>
	/// 制限の判定
	/// </summary>
	private bool CheckLimiterDefine(int limiter)
	{
		// Each of Limit_01 to Limit_04 names one condition on the time snapshot, the character or
		// the save state; a value matching no case passes.
		switch ((BCR_Define_TalkLimiter)limiter)
		{
		// 曜日
		case BCR_Define_TalkLimiter.SUNDAY:
			// Weekday conditions compare against the snapshot taken by InitializeTime.
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Sunday;
		case BCR_Define_TalkLimiter.MONDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Monday;
		case BCR_Define_TalkLimiter.TUESDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Tuesday;
		case BCR_Define_TalkLimiter.WEDNESDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Wednesday;
		case BCR_Define_TalkLimiter.THURSDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Thursday;
		case BCR_Define_TalkLimiter.FRIDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Friday;
		case BCR_Define_TalkLimiter.SATURDAY:
			return this._LocalDataTime.DayOfWeek == DayOfWeek.Saturday;

		// 月
		case BCR_Define_TalkLimiter.JANUARY:
			return this._LocalDataTime.Month == 1;
		case BCR_Define_TalkLimiter.FEBRUARY:
			return this._LocalDataTime.Month == 2;
		case BCR_Define_TalkLimiter.MARCH:
			return this._LocalDataTime.Month == 3;
		case BCR_Define_TalkLimiter.APRIL:
			return this._LocalDataTime.Month == 4;
		case BCR_Define_TalkLimiter.MAY:
			return this._LocalDataTime.Month == 5;
		case BCR_Define_TalkLimiter.JUNE:
			return this._LocalDataTime.Month == 6;
		case BCR_Define_TalkLimiter.JULY:
			return this._LocalDataTime.Month == 7;
		case BCR_Define_TalkLimiter.AUGUST:
			return this._LocalDataTime.Month == 8;
		case BCR_Define_TalkLimiter.SEPTEMBER:
			return this._LocalDataTime.Month == 9;
		case BCR_Define_TalkLimiter.OCTOBER:
			return this._LocalDataTime.Month == 10;
		case BCR_Define_TalkLimiter.NOVEMBER:
			return this._LocalDataTime.Month == 11;
		case BCR_Define_TalkLimiter.DECEMBER:
			return this._LocalDataTime.Month == 12;

		// 日
		case BCR_Define_TalkLimiter.DAYS_01st:
			return this._LocalDataTime.Day == 1;
		case BCR_Define_TalkLimiter.DAYS_02nd:
			return this._LocalDataTime.Day == 2;
		case BCR_Define_TalkLimiter.DAYS_03rd:
			return this._LocalDataTime.Day == 3;
		case BCR_Define_TalkLimiter.DAYS_04th:
			return this._LocalDataTime.Day == 4;
		case BCR_Define_TalkLimiter.DAYS_05th:
			return this._LocalDataTime.Day == 5;
		case BCR_Define_TalkLimiter.DAYS_06th:
			return this._LocalDataTime.Day == 6;
		case BCR_Define_TalkLimiter.DAYS_07th:
			return this._LocalDataTime.Day == 7;
		case BCR_Define_TalkLimiter.DAYS_08th:
			return this._LocalDataTime.Day == 8;
		case BCR_Define_TalkLimiter.DAYS_09th:
			return this._LocalDataTime.Day == 9;
		case BCR_Define_TalkLimiter.DAYS_10th:
			return this._LocalDataTime.Day == 10;
		case BCR_Define_TalkLimiter.DAYS_11th:
			return this._LocalDataTime.Day == 11;
		case BCR_Define_TalkLimiter.DAYS_12th:
			return this._LocalDataTime.Day == 12;
		case BCR_Define_TalkLimiter.DAYS_13th:
			return this._LocalDataTime.Day == 13;
		case BCR_Define_TalkLimiter.DAYS_14th:
			return this._LocalDataTime.Day == 14;
		case BCR_Define_TalkLimiter.DAYS_15th:
			return this._LocalDataTime.Day == 15;
		case BCR_Define_TalkLimiter.DAYS_16th:
			return this._LocalDataTime.Day == 16;
		case BCR_Define_TalkLimiter.DAYS_17th:
			return this._LocalDataTime.Day == 17;
		case BCR_Define_TalkLimiter.DAYS_18th:
			return this._LocalDataTime.Day == 18;
		case BCR_Define_TalkLimiter.DAYS_19th:
			return this._LocalDataTime.Day == 19;
		case BCR_Define_TalkLimiter.DAYS_20th:
			return this._LocalDataTime.Day == 20;
		case BCR_Define_TalkLimiter.DAYS_21st:
			return this._LocalDataTime.Day == 21;
		case BCR_Define_TalkLimiter.DAYS_22nd:
			return this._LocalDataTime.Day == 22;
		case BCR_Define_TalkLimiter.DAYS_23rd:
			return this._LocalDataTime.Day == 23;
		case BCR_Define_TalkLimiter.DAYS_24th:
			return this._LocalDataTime.Day == 24;
		case BCR_Define_TalkLimiter.DAYS_25th:
			return this._LocalDataTime.Day == 25;
		case BCR_Define_TalkLimiter.DAYS_26th:
			return this._LocalDataTime.Day == 26;
		case BCR_Define_TalkLimiter.DAYS_27th:
			return this._LocalDataTime.Day == 27;
		case BCR_Define_TalkLimiter.DAYS_28th:
			return this._LocalDataTime.Day == 28;
		case BCR_Define_TalkLimiter.DAYS_29th:
			return this._LocalDataTime.Day == 29;
		case BCR_Define_TalkLimiter.DAYS_30th:
			return this._LocalDataTime.Day == 30;
		case BCR_Define_TalkLimiter.DAYS_31st:
			return this._LocalDataTime.Day == 31;

		// 季節
		case BCR_Define_TalkLimiter.SPRING:
		case BCR_Define_TalkLimiter.SUMMER:
		case BCR_Define_TalkLimiter.AUTUMN:
		case BCR_Define_TalkLimiter.WINTER:
			// Seasons use the month range from the limiter table.
			return this.CheckLimiterParam(limiter);

		// 時間帯
		case BCR_Define_TalkLimiter.MORNING:
		case BCR_Define_TalkLimiter.DAYTIME:
		case BCR_Define_TalkLimiter.EVENING:
		case BCR_Define_TalkLimiter.NIGHT:
		case BCR_Define_TalkLimiter.MIDNIGHT:
			// Time bands use the hour range from the limiter table.
			return this.CheckLimiterParam(limiter);
		
		// 初回接触
		case BCR_Define_TalkLimiter.FIRST:
			// True only until Initialize records this character as selected.
			return !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsSelectCharcter(this.m_character.GetID());

		// チュートリアルのとき
		case BCR_Define_TalkLimiter.TUTORIAL:
			// True while the character greeting tutorial step is not cleared.
			return !OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.CharaGreeting);
			
		// 名前未登録のとき
		case BCR_Define_TalkLimiter.NAMELESS:
			// True while no player name is registered.
			return !OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsRegistName();

		// レビュー起動判定
		case BCR_Define_TalkLimiter.REVIEW:
			// Review lines appear only when IsRevie allows them.
			return this.IsRevie();
		
		}

		// A value matching no case imposes no condition.
		return true;
	}

	/// <summary>
	/// デバッグ表示
	/// </summary>
	protected override void OnDebugGUI()
	{
		// The debug area is split vertically: three buttons a quarter high at 0, 1/4 and 1/2, then
		// two label and field rows an eighth high at 6/8 and 7/8; with the default Rect(0, 256,
		// 200, 200) the buttons sit at y 256, 306, 356 and the rows at 406 and 431.
		if(GUI.Button(new Rect(this.m_debug_area.x, this.m_debug_area.y, this.m_debug_area.width, this.m_debug_area.height / 4f), " debug : " + this.m_debug_mode))
		{
			this.m_debug_mode = !this.m_debug_mode;
		}

		// The other controls are drawn only while debug mode is on.
		if(this.m_debug_mode == false) { return; }

		if(GUI.Button(new Rect(this.m_debug_area.x, this.m_debug_area.y + this.m_debug_area.height / 4f, this.m_debug_area.width, this.m_debug_area.height / 4f), " all debug : " + this.m_debug_all))
		{
			this.m_debug_all = !this.m_debug_all;
		}

		if(GUI.Button(new Rect(this.m_debug_area.x, this.m_debug_area.y + this.m_debug_area.height / 2f, this.m_debug_area.width, this.m_debug_area.height / 4f), " initialize"))
		{
			// Rebuilding applies changed debug settings, since CheckLimiter reads them while
			// filtering.
			this.InitializeTalk();
		}

		GUI.Label(new Rect(this.m_debug_area.x, this.m_debug_area.y + this.m_debug_area.height / 8f * 6f, this.m_debug_area.width / 2f, this.m_debug_area.height / 8f), "debug_type : ");
		// int.TryParse writes 0 when the text is not a number, so clearing or mistyping the field
		// sets the debug type to 0; the character field below works the same way.
		int.TryParse(GUI.TextArea(new Rect(this.m_debug_area.x + this.m_debug_area.width / 2f, this.m_debug_area.y + this.m_debug_area.height / 8f * 6f, this.m_debug_area.width / 2f, this.m_debug_area.height / 8f), this.m_debug_type.ToString()), out this.m_debug_type);

		GUI.Label(new Rect(this.m_debug_area.x, this.m_debug_area.y + this.m_debug_area.height / 8f * 7f, this.m_debug_area.width / 2f, this.m_debug_area.height / 8f), "debug_character : ");
		int.TryParse(GUI.TextArea(new Rect(this.m_debug_area.x + this.m_debug_area.width / 2f, this.m_debug_area.y + this.m_debug_area.height / 8f * 7f, this.m_debug_area.width / 2f, this.m_debug_area.height / 8f), this.m_debug_character.ToString()), out this.m_debug_character);
	}
}
