/*
 * Draws a runtime IMGUI panel for testing the audio system through OBMEREX_AudioManager. The upper
 * 60% of the screen is a scrolling area with rows to load or destroy controller prefabs, play or
 * stop music, run three separate sound slots, stop everything, switch the log view and unload
 * unused assets. The lower area shows either the sounds now playing or the loaded category names.
 * UpdateAudioId runs at Start and after each Load or Destroy; it rebuilds the shared audioId set
 * from which every music and play row picks its entries, and it resets each selection index.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace OBMEREX.Audio
{
	/// <summary>
	/// Keeps the last-awoken instance in a static field so other code can reach it through
	/// Instance.
	/// </summary>
	public class OBMEREX_AudioEditor : MonoBehaviour
	{
		public static OBMEREX_AudioEditor s_instance;

		[Header("Common")]
		public Vector2 scrollPosition;

		// AudioControllerのプレハブ一覧.
		public GameObject[] m_audioControllerPrefab;

		// ログ.
		Log m_log;

		// ログ表示切り替え関連.
		int m_logIndex;

		// AudioControllerの再生関連.
		int m_audioControllerIndex;

		// 音楽の再生関連.
		int m_musicIndex;

		// 再生関連.
		int m_play1Index;
		int m_play2Index;
		int m_play3Index;
		
		//再生中の音情報の保持用リスト.
		OBMEREX_AudioObject[] m_playObjects;

		//カテゴリーの保持リスト.
		List<OBMEREX_AudioCategory> m_loadCategory = new List<OBMEREX_AudioCategory>();

		//音Id取得用.
		HashSet<string> audioId = new HashSet<string>();

		// スクロールポジション.
		Vector2 m_scrollPosition1;

		//GUIのボタンの大きさ.
		int m_buttonWidth = 90;
		int m_buttonHeight = 55;

		public static OBMEREX_AudioEditor Instance
		{
			get
			{
				return s_instance;
			}
		}

		protected virtual void Awake()
		{
			// Overwritten by each Awake, so with several editors the most recent one wins.
			s_instance = this;
		}

		protected virtual void Start()
		{
			// Builds the audio name list before the first OnGUI so the play rows have entries.
			UpdateAudioId();
		}

		protected virtual void OnGUI()
		{
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height * 0.6f));
			// Both scrollbars are always shown, and the position is stored so scrolling persists
			// between frames.
			m_scrollPosition1 = GUILayout.BeginScrollView(m_scrollPosition1, true, true);

			//プレハブがnullでなければ.
			if (m_audioControllerPrefab.IsNullOrEmpty() == false) {
				OnGUIAudioController("AudioController", m_audioControllerPrefab);
				GUILayout.FlexibleSpace();
			}

			// The set is copied into a fresh array for each row on every OnGUI call.
			OnGUIPlayMusic("PlayMusic", audioId.ToArray());
			GUILayout.FlexibleSpace();

			//再生(3箇所分).
			OnGUIPlay("Play1", audioId.ToArray(), ref m_play1Index);
			GUILayout.FlexibleSpace();
			OnGUIPlay("Play2", audioId.ToArray(), ref m_play2Index);
			GUILayout.FlexibleSpace();
			OnGUIPlay("Play3", audioId.ToArray(), ref m_play3Index);
			GUILayout.FlexibleSpace();

			//その他(全停止ボタン、ログ切り替え).
			GUILayout.BeginHorizontal();

			if (GUILayout.Button("StopAll", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				OBMEREX_AudioManager.StopAll();
			}

			if (GUILayout.Button("ChangeLog", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				// Steps through the Log values and wraps to the first: with the two members, 0
				// goes to 1 and 1 goes back to 0.
				m_logIndex++;

				if (m_logIndex > System.Enum.GetNames(typeof(Log)).Length - 1) {
					m_logIndex = 0;
				}

				m_log = (Log)m_logIndex;
			}

			if (GUILayout.Button("UnloadUnusedAssets", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				Resources.UnloadUnusedAssets();
			}
			GUILayout.EndHorizontal();

			GUILayout.EndScrollView();
			GUILayout.EndArea();

			// The log area starts where the upper area ends, at 60% of the screen height.
			GUILayout.BeginArea(new Rect(0, Screen.height * 0.6f, Screen.width, Screen.height * 0.5f));
			
			//ログ表示.
			if (m_log == Log.Audio) {
				OnGUILog();
			} else if (m_log == Log.Category) {
				OnGUILogCategory();
			}

			GUILayout.EndArea();
		}

		//AudioControllerをロード。
		void OnGUIAudioController<T>(string _groupName, T[] _list)
		{
			//配列のサイズ.
			int count = _list.IsNullOrEmpty() ? 0 : _list.Length;

			//グループ名.
			GUILayout.Label(_groupName + "(" + count + ")");

			//左から右へレイアウト.
			GUILayout.BeginHorizontal();

			//再生中の文字列分スペース(左).
			GUILayout.FlexibleSpace();

			//前のファイル(-1、-10).
			GUILayout.BeginVertical();
			if (GUILayout.Button("<<", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				// Clamped to the list bounds, so stepping past either end stops at the first or
				// last entry.
				m_audioControllerIndex = Mathf.Clamp(m_audioControllerIndex - 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button("<<(-10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_audioControllerIndex = Mathf.Clamp(m_audioControllerIndex - 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//プレハブがnullでなければ.
			if (_list.IsNullOrEmpty() == false) {
				//文字列初期化.
				string name = string.Empty;

				//プレハブがnullでなければ.
				if (_list[m_audioControllerIndex] != null) {
					// The element's name is shown only for GameObject or string elements; any
					// other T leaves the label showing just the index.
					if (typeof(T) == typeof(GameObject)) {
						var obj = _list[m_audioControllerIndex] as GameObject;

						name = obj.name;
					}
					else if (typeof(T) == typeof(string)) {
						string str = _list[m_audioControllerIndex] as string;

						name = str;
					}
				}

				//ボタン表示.
				if (GUILayout.Button(m_audioControllerIndex + ": " + name, GUILayout.Width(180), GUILayout.Height(m_buttonHeight * 2))) {}
			}

			//再生中の文字列分スペース(右).
			GUILayout.FlexibleSpace();

			//次のファイル(+1、+10).
			GUILayout.BeginVertical();
			if (GUILayout.Button(">>", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_audioControllerIndex = Mathf.Clamp(m_audioControllerIndex + 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button(">>(+10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_audioControllerIndex = Mathf.Clamp(m_audioControllerIndex + 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//LoadボタンDestroyボタン.
			if (GUILayout.Button("Load", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight * 2))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、プレハブ配列がnullいでなければ事前にロード.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//AudioControllerをロード.
					OBMEREX_AudioManager.LoadAudioController(m_audioControllerPrefab[m_audioControllerIndex]);
				}

				// Runs even when nothing was loaded, so the indices reset on every click.
				UpdateAudioId();
			}

			//再生中の文字列分スペース(左).
			GUILayout.FlexibleSpace();

			//Destroy.
			if (GUILayout.Button("Destroy", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight * 2))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、プレハブ配列がnullいでなければアンロード(破棄).
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//AudioControllerをアンロード.
					OBMEREX_AudioManager.DestroyAudioController(m_audioControllerPrefab[m_audioControllerIndex].name);
				
					// Runs after the destroy so assets the removed controller used can be released
					// before the ID list is rebuilt.
					Resources.UnloadUnusedAssets();
	
					UpdateAudioId();
				}
			}

			//再生中の文字列分スペース(左).
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
		}

		//AudioIdを更新する.
		void UpdateAudioId()
		{
			//AudioControllerのインデックス初期化.
			m_audioControllerIndex = 0;

			//インデックス初期化.
			m_musicIndex = 0;
			m_play1Index = 0;
			m_play2Index = 0;
			m_play3Index = 0;

			//音Idをクリア.
			audioId.Clear();

			m_loadCategory = OBMEREX_AudioManager.GetCategoryList();

			//カテゴリーの数だけ.
			for (int i = 0; i < m_loadCategory.Count; i++) {
				// The category is looked up by its name; the OBMEREX category object supplies only
				// that name.
				AudioCategory audioC = AudioController.GetCategory(m_loadCategory[i].name);

				//中身がnullでなければ.
				if (audioC.AudioItems.IsNullOrEmpty() == false) {

					//要素数分回す.
					for (int j = 0; j < audioC.AudioItems.Length; j++) {
						audioId.Add(audioC.AudioItems[j].Name);
					}
				}
			}

			//AudioControllerの情報を所得.
			if (OBMEREX_AudioManager.Instance == null) {
				return;
			}
			// These controllers are walked in addition to the named categories, so controllers
			// loaded during startup are counted too.
			var acList = OBMEREX_AudioManager.Instance.GetLoadedAudioControllerList();

			//実行中のAudioControllerポインタ管理リストの数だけ回す.
			for (int k = 0; k < acList.Count; k++) {

				//初期プロセスで読み込んでいるコントローラーを数に含める.
				AudioController ac = acList[k];

				//カテゴリーの数だけ.
				for (int i = 0; i < ac.AudioCategories.Length; i++) {
					AudioCategory audioC = ac.AudioCategories[i];

					//中身がnullでなければ.
					if (audioC.AudioItems.IsNullOrEmpty() == false) {

						//要素数分回す.
						for (int j = 0; j < audioC.AudioItems.Length; j++) {
							audioId.Add(audioC.AudioItems[j].Name);
						}
					}
				}
			}
		}

		//音楽再生.
		void OnGUIPlayMusic(string _groupName, string[] _list)
		{
			//配列のサイズ.
			int count = _list.IsNullOrEmpty() ? 0 : _list.Length;

			//グループ名.
			GUILayout.Label(_groupName + "(" + count + ")");

			//左から右へレイアウト.
			GUILayout.BeginHorizontal();

			//再生中の文字列分スペース(左).
			GUILayout.FlexibleSpace();

			//前のファイル(-1、-10).
			GUILayout.BeginVertical();
			if (GUILayout.Button("<<", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				// For example, with 5 names and the index at 0, pressing "<<" clamps -1 to 0, and
				// ">>(+10)" clamps 10 to 4.
				m_musicIndex = Mathf.Clamp(m_musicIndex - 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button("<<(-10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_musicIndex = Mathf.Clamp(m_musicIndex - 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//リストがnullでなければ.
			if (_list.IsNullOrEmpty() == false) {

				//ボタンの横幅、高さ計算.
				int width  = m_buttonWidth * 2;
				int height = m_buttonHeight * 2;

				//ボタン表示.
				if (GUILayout.Button(m_musicIndex + ":" + _list[m_musicIndex], GUILayout.Width(width), GUILayout.Height(height))) {}
			}

			//再生中の文字列分スペース(右).
			GUILayout.FlexibleSpace();

			//次のファイル(+1、+10).
			GUILayout.BeginVertical();
			if (GUILayout.Button(">>", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_musicIndex = Mathf.Clamp(m_musicIndex + 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button(">>(+10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				m_musicIndex = Mathf.Clamp(m_musicIndex + 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//PlayボタンStopボタン.
			if (GUILayout.Button("Play", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight * 2))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、リストがnullでなければ再生.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//再生開始.
					OBMEREX_AudioManager.PlayMusic(_list[m_musicIndex]);
				}
			}
			GUILayout.FlexibleSpace();

			//Stopボタン 停止.
			if (GUILayout.Button("Stop", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight * 2))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、リストがnullでなければ停止.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//音楽を停止.
					OBMEREX_AudioManager.StopMusic(0.2f);
				}
			}
			GUILayout.FlexibleSpace();

			GUILayout.EndHorizontal();
		}

		//再生.
		void OnGUIPlay(string _groupName, string[] _list, ref int _index)
		{
			//配列のサイズ.
			int count = _list.IsNullOrEmpty() ? 0 : _list.Length;

			//グループ名.
			GUILayout.Label(_groupName + "(" + count + ")");

			//左から右へレイアウト.
			GUILayout.BeginHorizontal();

			//再生中の文字列分スペース(左).
			GUILayout.FlexibleSpace();

			//前のファイル(-1、-10).
			GUILayout.BeginVertical();
			if (GUILayout.Button("<<", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				// Decrements _index in place and then stores the clamped result, so the net effect
				// equals _index - 1 clamped.
				_index = Mathf.Clamp(_index -= 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button("<<(-10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				_index = Mathf.Clamp(_index - 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//リストがnullでなければ.
			if (_list.IsNullOrEmpty() == false) {

				//ボタンの横幅、高さ計算.
				int width  = m_buttonWidth * 2;
				int height = m_buttonHeight * 2;

				//ボタン表示.
				if (GUILayout.Button(_index + ":" + _list[_index], GUILayout.Width(width), GUILayout.Height(height))) {}
			}

			//再生中の文字列分スペース(右).
			GUILayout.FlexibleSpace();

			//次のファイル(+1、+10).
			GUILayout.BeginVertical();
			if (GUILayout.Button(">>", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				_index = Mathf.Clamp(_index += 1, 0, _list.Length - 1);
			}
			if (GUILayout.Button(">>(+10)", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				_index = Mathf.Clamp(_index + 10, 0, _list.Length - 1);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			//Playボタン 再生.
			if (GUILayout.Button("Play", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight * 2))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、リストがnullでなければ再生.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//再生開始.
					OBMEREX_AudioManager.Play(_list[_index]);
				}
			}
			GUILayout.FlexibleSpace();

			GUILayout.BeginVertical();
			//Stopボタン 停止.
			if (GUILayout.Button("Stop", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、リストがnullでなければ停止.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//停止する.
					OBMEREX_AudioManager.Stop(_list[_index], 0.1f);
				}
			}
			GUILayout.FlexibleSpace();

			//Finishボタン 終了.
			if (GUILayout.Button("Finish", GUILayout.Width(m_buttonWidth), GUILayout.Height(m_buttonHeight))) {
				//OBMEREX_AudioManager.Instanceがnullでなく、リストがnullでなければ終了.
				if (OBMEREX_AudioManager.Instance != null && _list.IsNullOrEmpty() == false) {
					//終了する.
					OBMEREX_AudioManager.FinishSequence(_list[_index]);
				}
			}
			GUILayout.EndVertical();

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		//ログ表示.
		void OnGUILog()
		{
			if (OBMEREX_AudioManager.Instance != null) {
				m_playObjects = OBMEREX_AudioManager.GetPlayingAudioObjects();
			}
			
			//左から右へレイアウト.
			GUILayout.BeginHorizontal();
			GUILayout.Label("AudioId", GUILayout.Width(200));
			GUILayout.Label("AudioItem", GUILayout.Width(250));
			GUILayout.Label("AudioTime", GUILayout.Width(150));
			GUILayout.Label("Volume", GUILayout.Width(150));
			GUILayout.EndHorizontal();

			if (m_playObjects.IsNullOrEmpty() == false) {
				for (int i = 0; i < m_playObjects.Length; i++) {
					OBMEREX_AudioObject obmerex_ao = m_playObjects[i];
					GUILayout.BeginHorizontal();
					LogAudioId(obmerex_ao);
					LogSubItem(obmerex_ao);
					LogAudioTime(obmerex_ao);
					LogVolume(obmerex_ao);
					GUILayout.EndHorizontal();
				}
			}
		}

		void LogAudioId(OBMEREX_AudioObject obmerex_ao)
		{
			GUILayout.Label(obmerex_ao.GetAudioId(), GUILayout.Width(200));
		}

		void LogSubItem(OBMEREX_AudioObject obmerex_ao)
		{
			string str = string.Empty;
			// Left empty unless the object has an inner audio object whose subItem holds a clip.
			if (obmerex_ao.GetAudioObject() != null && obmerex_ao.GetAudioObject().subItem != null) {
				AudioSubItem item = obmerex_ao.GetAudioObject().subItem;
				if (item.Clip != null) {
					str = item.ToString();
				}
			}
			GUILayout.Label(str, GUILayout.Width(250));
		}

		void LogAudioTime(OBMEREX_AudioObject obmerex_ao)
		{
			// Shows -1 when the wrapper has no inner audio object.
			float time = obmerex_ao.GetAudioObject() == null ? -1 : obmerex_ao.GetAudioObject().audioTime;
			GUILayout.Label(time.ToString(), GUILayout.Width(150));
		}

		void LogVolume(OBMEREX_AudioObject obmerex_ao)
		{
			GUILayout.Label(obmerex_ao.GetVolume().ToString(), GUILayout.Width(150));
		}
		
		//カテゴリーのログ表示.
		void OnGUILogCategory()
		{
			// Draws nothing when no manager exists, not even the header.
			if (OBMEREX_AudioManager.Instance == null) return;
			GUILayout.Label("Category", GUILayout.Width(150));
			GUILayout.Space(8);
			
			// Read fresh from the manager on each call instead of from the m_loadCategory cache.
			List<OBMEREX_AudioCategory> list = OBMEREX_AudioManager.GetCategoryList();
			
			// The scroll view starts at the origin every frame and its returned position is not
			// kept.
			GUILayout.BeginScrollView(new Vector3(0, 0, 0));
			for (int i=0; i<list.Count; ++i)
			{
				GUILayout.Label(list[i].name, GUILayout.Width(150));
			}
			GUILayout.EndScrollView();
		}
		
		/// <summary>
		/// ChangeLog casts an incrementing int to this enum and wraps at the member count, so
		/// adding a member adds it to the cycle in declaration order.
		/// </summary>
		enum Log
		{
			Audio,
			Category,
		}
	}
}
