/*
 * Provides a debug scene driver for trying out popup windows. Start sets up the main system and
 * begins loading the StatusBar scene additively. Update applies the time-scale slider each frame
 * and hides the status bar once that load finishes. OnGUI draws an immediate-mode panel with a
 * state readout, a collapse toggle, an audio playback test and a text field. A numeric ID typed
 * there opens the matching popup window with sample arguments, taken from m_data or written
 * inline. The panel also has buttons to open a raw test popup and to close popups. GetWidth and
 * GetHeight look up sizes per popup type in m_popupList.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using OBMEREX;
using OBMEREX.Audio;
using BCR.Network.Task;

public class BCR_PopupEditor : MonoBehaviour
{
//----------------------------------------------------------
	[Serializable]
	public class PopupType
	{
		public BCR_PopupType type;
		public int width;
		public int height;
	}

//----------------------------------------------------------
	public		BCR_PopupEditorData		m_data;
	/// <summary>
	/// GetWidth and GetHeight search this list by type and take the first match, so a later entry
	/// with the same type is never read.
	/// </summary>
	public		List<PopupType>			m_popupList;
	public		GameObject				m_prefab;
	public		List<Vector2>			m_buttonOffset_One;		//ボタン追加オフセット値
	public		List<Vector2>			m_buttonOffset_Two;		//ボタン追加オフセット値
	public		List<Vector2>			m_buttonOffset_Three;	//ボタン追加オフセット値
	public		GameObject				m_prefab_0004;
	public		GameObject				m_prefab_3002;
	public		GameObject				m_prefab_3003;
	public		GameObject				m_prefab_3007;
	public		GameObject				m_prefab_3010;
	public		GameObject				m_prefab_3012;
	public		GameObject				m_prefab_3020;
	/// <summary>
	/// Returned as is by GetBoxColliderSize.
	/// </summary>
	public		Vector3					m_boxColliderSize		= new Vector3(1280, 2560, 1);
	/// <summary>
	/// Update copies this to Time.timeScale every frame. For example, 0.5 runs time-based motion at
	/// half speed and 0 stops it.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public		float					m_timeScale				= 1.0f;
	public		AudioSource				m_audioSorce;
	public		AudioClip				m_audioClip;

	/// <summary>
	/// Holds the pending additive load of the StatusBar scene. Update sets it to null after
	/// handling the finished load, so the hide runs only once.
	/// </summary>
	private		AsyncOperation			m_async;
	/// <summary>
	/// True from the Play click until the audio source reports that it is playing.
	/// </summary>
	private		bool					m_playPending			= false;


	//----------------------------------------------------------
	private		string					textToEdit				= "TextField";
	/// <summary>
	/// When false, OnGUI draws only the state label and the toggle button.
	/// </summary>
	private		bool					m_gui					= true;

	//----------------------------------------------------------
	private void Start()
	{
		// Main system setup runs before the status bar scene load is started.
		BCR_MainSystem.Setup();

		// An additive load adds the StatusBar scene's objects to the current scene without
		// unloading it.
		m_async = Application.LoadLevelAdditiveAsync("StatusBar");
	}

	public int GetWidth(BCR_PopupType _type)
	{
		// FirstOrDefault returns null for a type with no entry, and reading width from null then
		// throws a NullReferenceException.
		return m_popupList.Where(c => c.type == _type).FirstOrDefault().width;
	}

	public int GetHeight(BCR_PopupType _type)
	{
		// Uses the same lookup as GetWidth, so a missing type throws in the same way.
		return m_popupList.Where(c => c.type == _type).FirstOrDefault().height;
	}

	public Vector3 GetBoxColliderSize()
	{
		return m_boxColliderSize;
	}

	private void OnClose()
	{
		BCR_PopupManager.Instance.Close();
	}

	private void OnCloseAll()
	{
		BCR_PopupManager.Instance.CloseAll();
	}

	/// <summary>
	/// Callback for the audio controller load started by ID 10000. It logs the name of the loaded
	/// controller.
	/// </summary>
	private void OnEnd( OBMEREX_AudioControllerRequest _request )
	{
		Debug.Log ("Request" + _request.ac.name);
	}

	/// <summary>
	/// Passed to window 2015. It logs the chosen sort and then closes through the popup manager.
	/// </summary>
	private void OnCloseSort( BCR_Popup_Sort.Sort _sort )
	{
		Debug.Log ("OnCloseSort" + _sort);
		OnClose();
	}

	private void OnWebView()
	{
		BCR_PopupManager.Instance.OpenWindow5007( "http://www.google.co.jp/", OnClose);
	}

	private void Update()
	{
		Time.timeScale = m_timeScale;
		if(m_async != null)
		{
			if (m_async.isDone)
			{
				// The object is looked up only after the load is done, because before that it is
				// not in the hierarchy.
				var statusBarUI = GameObject.Find("BCF_UI_StatusBar");
				statusBarUI.SetActive(false);
				m_async = null;
			}
		}
	}

	private void OnGUI()
	{
		const float width = 220.0f;
		// The state label is drawn before the toggle, so it stays visible when the panel is
		// collapsed.
		GUILayout.Label("state=" + BCR_PopupManager.Instance.GetState());
		// Gives a fixed size of 220 by 48 to the controls that take it. The Play button uses the
		// default layout instead.
		GUILayoutOption[] ops = new GUILayoutOption[]{GUILayout.Width(width), GUILayout.Height(48)};


		if (GUILayout.Button("■GUI >> " + ((m_gui == true) ? "Close" : "Open") + "■", ops))
		{
			m_gui = !m_gui;
		}

		// Returning here skips every control below, including the audio check.
		if (!m_gui)
		{
			return;
		}

		if (GUILayout.Button("Play"))
		{
			m_audioSorce.clip = m_audioClip;
			// Playback starts 0.25 seconds into the clip and plays once, after a delay of 0.2
			// seconds.
			m_audioSorce.time = 0.25f;
			m_audioSorce.loop = false;
			m_audioSorce.PlayDelayed(0.2f);
			// isPlaying stays false during the delay. Without this flag, the check below would
			// clear the clip before playback starts.
			m_playPending = true;
		}

		// The clip is cleared once playback stops, but not while a delayed play has yet to start.
		if (m_audioSorce != null)
		{
			// OnGUI can run several times per frame, once per GUI event, so this check runs often.
			// The flag is cleared as soon as playback is seen.
			if (m_audioSorce.isPlaying)
			{
				m_playPending = false;
			}
			else if (!m_playPending)
			{
				m_audioSorce.clip = null;
			}
		}

		// The field's contents are kept in textToEdit between frames, so the ID stays typed.
		textToEdit = GUILayout.TextField (textToEdit, ops);
		if (GUILayout.Button ("Open ID=" + textToEdit, ops))
		{
			int id = -1;
			// For text that is not a number, TryParse fails and nothing happens. A number with no
			// matching case reaches the default branch and logs an error.
			if (int.TryParse(textToEdit, out id))
			{
				// Case labels are window numbers. 192, 10102 and 10152 are variants: 192 opens the
				// 0019_2 window, 10102 repeats 1010 with a trailing false, and 10152 passes true
				// where 1015 passes false.
				switch(id)
				{
					case 2 :
					{
						BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, OnClose, BCR_Popup_Shop.ShopTab.Gold);
						break;
					}
					case 3 :
					{
						// Here the close callback comes from m_data rather than OnClose.
						BCR_PopupManager.Instance.OpenWindow0003(false, m_data.m_window0003.userDetail, Vector3.zero, m_data.m_window0003.onClose);
						break;
					}
					case 4 :
					{
						BCR_PopupManager.Instance.OpenWindow0004(m_prefab_0004, OnClose);
						break;
					}
					case 7 :
					{
						BCR_PopupManager.Instance.OpenWindow0007(OnClose);
						break;
					}
					case 8 :
					{
						BCR_PopupManager.Instance.OpenWindow0008(OnClose, OnClose);
						break;
					}
					case 9 :
					{
						BCR_PopupManager.Instance.OpenWindow0009(OnClose, OnClose);
						break;
					}
					case 10 :
					{
						BCR_PopupManager.Instance.OpenWindow0010("購入物", 999, OnClose, OnClose);
						break;
					}
					case 11 :
					{
						BCR_PopupManager.Instance.OpenWindow0011("購入物", OnClose);
						break;
					}
					case 12 :
					{
						BCR_PopupManager.Instance.OpenWindow0012("ユーザー名", OnClose);
						break;
					}
					case 13 :
					{
						BCR_PopupManager.Instance.OpenWindow0013("文章が入ります。じゅげむじゅげむごこうのすりきれかいじゃりすいぎょのすいぎょうまつうんらいまつふうらいまつくうねるところにすむところやぶらこうじのぶらこうじぱいぽぱいぽぱいぽのしゅーりんがんしゅーりんがんのぐーりんだい文章が入ります。じゅげむじゅげむごこうのすりきれかいじゃりすいぎょのすいぎょうまつうんらいまつふうらいまつくうねるところにすむところやぶらこうじのぶらこうじぱいぽぱいぽぱいぽのしゅーりんがんしゅーりんがんのぐーりんだい文章が入ります。じゅげむじゅげむごこうのすりきれかいじゃりすいぎょのすいぎょうまつうんらいまつふうらいまつくうねるところにすむところやぶらこうじのぶらこうじぱいぽぱいぽぱいぽのしゅーりんがんしゅーりんがんのぐーりんだい文章が入ります。じゅげむじゅげむごこうのすりきれかいじゃりすいぎょのすいぎょうまつうんらいまつふうらいまつくうねるところにすむところやぶらこうじのぶらこうじぱいぽぱいぽぱいぽのしゅーりんがんしゅーりんがんのぐーりんだい", OnClose);
						break;
					}

					case 15 :
					{
						BCR_PopupManager.Instance.OpenWindow0015("称号名", OnClose);
						break;
					}

					case 17 :
					{
						BCR_PopupManager.Instance.OpenWindow0017(OnClose);
						break;
					}

					case 18 :
					{
						BCR_PopupManager.Instance.OpenWindow0018(OnClose, OnClose);
						break;
					}

					case 19 :
					{
						BCR_PopupManager.Instance.OpenWindow0019(OnClose, OnClose);
						break;
					}

					case 192 :
					{
						BCR_PopupManager.Instance.OpenWindow0019_2(OnClose);
						break;
					}

					case 1002 :
					{
						BCR_PopupManager.Instance.OpenWindow1002(m_data.m_window1002.info, OnClose);
						break;
					}

					case 1004:
					{
						BCR_PopupManager.Instance.OpenWindow1004(Vector3.zero, OnClose);
						break;
					}

					case 1006:
					{
						BCR_PopupManager.Instance.OpenWindow1006(
							m_data.m_window1006.prefab,
							m_data.m_window1006.num,
							Vector3.zero,
							OnClose);
						break;
					}

					case 1009:
					{
						BCR_PopupManager.Instance.OpenWindow1009(OnClose);
						break;
					}

					case 1010:
					{
						BCR_PopupManager.Instance.OpenWindow1010(
							Vector3.zero,
							new SupportUser
							{
								chara = 1,
								lv = 123,
								login = 1422327600,
								name = "あいうえお",
								title = 1,
								uid = 999,
								eq_armours = new List<UserArmour> {
									new UserArmour {
										id = 2001,
										lv = 1
										}
								},
								message = "ひとこと"
							},
							OnClose,
							OnClose);
						break;
					}
					case 10102:
					{
						BCR_PopupManager.Instance.OpenWindow1010(
							Vector3.zero,
							new SupportUser
							{
								chara = 1,
								lv = 123,
								login = 1422327600,
								name = "あいうえお",
								title = 1,
								uid = 999,
								eq_armours = new List<UserArmour> {
									new UserArmour {
										id = 2001,
										lv = 1
										}
								},
								message = "ひとこと"
							},
							OnClose,
							OnClose, false);
						break;
					}

					case 1011:
					{
						BCR_PopupManager.Instance.OpenWindow1011(
							m_data.m_window1011.prefab,
							m_data.m_window1011.rewards,
							OnClose);
						break;
					}
					case 1012:
					{
						BCR_PopupManager.Instance.OpenWindow1012(OnClose, OnClose);
						break;
					}
					case 1013:
					{
						BCR_PopupManager.Instance.OpenWindow1013(OnClose, OnClose);
						break;
					}
					case 1014:
					{
						BCR_PopupManager.Instance.OpenWindow1014(OnClose);
						break;
					}
					case 1015:
					{
						BCR_PopupManager.Instance.OpenWindow1015(OnClose, false);
						break;
					}
					case 10152:
					{
						BCR_PopupManager.Instance.OpenWindow1015(OnClose, true);
						break;
					}
					case 1016:
					{
						BCR_PopupManager.Instance.OpenWindow1016(OnClose);
						break;
					}
					case 1017:
					{
						BCR_PopupManager.Instance.OpenWindow1017(OnClose);
						break;
					}
					case 1018:
					{
						BCR_PopupManager.Instance.OpenWindow1018(OnClose,1,0,1);
						break;
					}
					case 1019:
					{
						BCR_PopupManager.Instance.OpenWindow1019(102, 100, OnClose, OnClose, OnClose, true);
						break;
					}
					case 1020:
					{
						BCR_PopupManager.Instance.OpenWindow1020(OnClose);
						break;
					}
					case 1021:
					{
						BCR_PopupManager.Instance.OpenWindow1021(OnClose);
						break;
					}
				    case 1022:
				    {
				        BCR_PopupManager.Instance.OpenWindow1022(OnClose);
				        break;
				    }
				    case 1023:
				    {
				        BCR_PopupManager.Instance.OpenWindow1023(OnClose);
				        break;
				    }
				    case 1024:
				    {
				        BCR_PopupManager.Instance.OpenWindow1024(OnClose);
				        break;
				    }

					case 2006 :
					{
						BCR_PopupManager.Instance.OpenWindow2006(
							//ロードアウトのみ
							m_data.m_window2006.prefab,
							m_data.m_window2006.loadout,
							Vector3.zero, OnClose, OnClose);
						break;
					}
					case 2009 :
					{
						BCR_PopupManager.Instance.OpenWindow2009(100, true, OnClose, OnClose);
						break;
					}
					case 2010 :
					{
						BCR_PopupManager.Instance.OpenWindow2010("ああああ", OnClose);	//正式版のメッセージ
						break;
					}
					case 2011 :
					{
						BCR_PopupManager.Instance.OpenWindow2011(m_data.m_window2011.GetPrefab(), "マイア", //armorの名前
																 //ロードアウトのみ
																 m_data.m_window2011.loadout,
						                                         Vector3.zero, OnClose);
						break;
					}
					case 2012 :
					{
						BCR_PopupManager.Instance.OpenWindow2012(2001, OnClose); //amorのID
						break;
					}
					case 2013 :
					{
						// For 2013 and 3021, the m_data entry opens the window through its own
						// Open method.
						m_data.m_window2013.Open(OnClose);
						break;
					}
					case 2014:
					{
						BCR_PopupManager.Instance.OpenWindow2014(m_data.m_window2014.prefab, Vector3.zero, OnClose, null, null, 0);
						break;
					}
					case 2015:
					{
						BCR_PopupManager.Instance.OpenWindow2015(m_data.m_window2015.prefab, Vector3.zero, OnCloseSort);
						break;
					}
					case 2017:
					{
						BCR_PopupManager.Instance.OpenWindow2017(Vector3.zero, OnClose);
						break;
					}
					case 2019 :
					{
						BCR_PopupManager.Instance.OpenWindow2019(m_data.m_window2019.prefab,
						                                         3,
						                                         BCR_ParamManager.Instance.GetLoadout(1005),
						                                         OnClose);
						break;
					}
					case 3002 :
					{
						BCR_PopupManager.Instance.OpenWindow3002(m_data.m_window3002.prefab, m_data.m_window3002.data.ToArray(), m_data.m_window3002.kill, m_data.m_window3002.continueCount, 1, OnClose, OnClose);
						break;
					}
					case 3003 :
					{
						BCR_PopupManager.Instance.OpenWindow3003(m_prefab_3003, 3, new string[]{ "2000キャッシュ" }, BCR_UserData.Instance.Character(), OnClose);
						break;
					}
					case 3007 :
					{
						BCR_PopupManager.Instance.OpenWindow3007(m_prefab_3007, OnClose);
						break;
					}
					case 3010 :
					{
						BCR_PopupManager.Instance.OpenWindow3010(m_prefab_3010, 100, OnClose, OnClose);
						break;
					}
					case 3013 :
					{
						BCR_PopupManager.Instance.OpenWindow3013(
								m_data.m_window3013.prefab,
								(int)m_data.m_window3013.item,
								BCR_UserData.Instance.Character(),
								OnClose,
								OnClose);
						break;
					}
					case 3014 :
					{
						BCR_PopupManager.Instance.OpenWindow3014(
								m_data.m_window3014.prefab,
								(int)m_data.m_window3014.item,
								BCR_UserData.Instance.Character(),
								OnClose,
								OnClose);
						break;
					}
					case 3015 :
					{
						BCR_PopupManager.Instance.OpenWindow3015(
								m_data.m_window3015.prefab,
								(int)m_data.m_window3015.item,
								BCR_UserData.Instance.Character(),
								OnClose,
								OnClose);
						break;
					}
					case 3016 :
					{
						BCR_PopupManager.Instance.OpenWindow3016(
								m_data.m_window3016.prefab,
								OnClose,
								m_data.m_window3016.error,
								m_data.m_window3016.limitedLoadoutId
						);
						break;
					}
					case 3019 :
					{
						BCR_PopupManager.Instance.OpenWindow3019(200, OnClose);
						break;
					}
					case 3020 :
					{
						BCR_PopupManager.Instance.OpenWindow3020(
								m_data.m_window3020.prefab,
								m_data.m_window3020.sells,
								OnClose
								);
						break;
					}
					case 3021:
					{
						m_data.m_window3021.Open(OnClose);
						break;
					}
					case 3022:
					{
						BCR_PopupManager.Instance.OpenWindow3022(
						    m_data.m_window3022.prefab,
						    m_data.m_window3022.list,
						    OnClose
						);
						break;
					}
					case 3023:
					{
						BCR_PopupManager.Instance.OpenWindow3023(m_data.m_window3023.prefab, "UI_Common_ResultTitle2", 100, 20, 120, OnClose);
						break;
					}

					case 3024:
					{
						BCR_PopupManager.Instance.OpenWindow3024("「バトル名」", OnClose);
						break;
					}
					case 3027:
					{
						BCR_PopupManager.Instance.OpenWindow3027(
							m_data.m_window3027.prefab,
							m_data.m_window3027.characterId,
							OnClose);
						break;
					}

					case 4002 : {
						// This window opens through BCR_TPS_PopupWindow instead of the popup
						// manager, with all three callbacks null.
						BCR_TPS_PopupWindow.OpenContinueCheckWindow(m_data.m_window4002.prefab, 200, null, null, null);
						break;
					}
					case 5005 :
					{
						BCR_PopupManager.Instance.OpenWindow5005(
								m_data.m_window5005.prefab,
								Vector3.zero,
								1001,
								OnClose, OBMEREX_PopupStack.None);
						break;
					}
					case 5007 :
					{
						BCR_PopupManager.Instance.OpenWindow5007("http://www.google.co.jp/", OnClose);
						break;
					}
					case 5008 :
					{
						BCR_PopupManager.Instance.OpenWindow5008(25, OnClose);
						break;
					}
					case 5016 :
					{
						BCR_PopupManager.Instance.OpenWindow5016(1419925376, OnClose);
						break;
					}
					case 5019 :
					{
						BCR_PopupManager.Instance.OpenWindow5019("123", OnClose);
						break;
					}
					case 5020 :
					{
						BCR_PopupManager.Instance.OpenWindow5020("999", OnClose, OnClose);
						break;
					}
					case 5021 :
					{
						BCR_PopupManager.Instance.OpenWindow5021(OnClose);
						break;
					}
					case 5101 :
					{
						BCR_PopupManager.Instance.OpenWindow5101(OnClose, OnClose, OBMEREX_PopupStack.Push);
						break;
					}
					case 5102 :
					{
						BCR_PopupManager.Instance.OpenWindow5102(OnClose);
						break;
					}
					case 5103 :
					{
						BCR_PopupManager.Instance.OpenWindow5103(OnClose);
						break;
					}
					case 5104 :
					{
						BCR_PopupManager.Instance.OpenWindow5104(OnClose);
						break;
					}
					case 20001:
					{
						BCR_PopupManager.Instance.OpenWindowEquipInfoLoadout(m_data.m_windowMiniEquipInfo.prefab,
							m_data.m_windowMiniEquipInfo.loadoutId,
							OnClose, false, 0);
						break;
					}
					case 20002:
					{
						BCR_PopupManager.Instance.OpenWindowEquipInfoArmour(m_data.m_windowMiniEquipInfo.prefab,
							m_data.m_windowMiniEquipInfo.armourId,
							OnClose, 0);
						break;
					}
					case 10000:
					{
						// IDs 10000 and 10001 are not windows. They load, and then destroy, the
						// audio controller named here.
						OBMEREX_AudioManager.LoadAudioController("AUDIO_Additional", OnEnd);
						break;
					}
					case 10001:
					{
						OBMEREX_AudioManager.DestroyAudioController("AUDIO_Additional");
						break;
					}
					default :
					{
						Debug.LogError("cannot open window");
						break;
					}
				}
			}
		}

		if( GUILayout.Button("Open statck=false, force=true", ops) )
		{
			// Builds a popup from m_prefab that uses forceClose and reports animation ends to
			// OnAnimFinished. It is opened in Normal mode with PopupStack.None.
			OBMEREX_Popup popup = new OBMEREX_Popup(m_prefab);
			popup.forceClose = true;
			popup.animFinished = OnAnimFinished;
			popup = BCR_PopupManager.Instance.Open(popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None);
			if( popup == null ) { Debug.Log("popup is null"); }
			if( popup.controller == null ) { Debug.Log("popupController is null"); }
			// The controller is cast to BCR_PopupTestController and initialized with that name as
			// its argument.
			BCR_PopupTestController  controller = popup.controller as BCR_PopupTestController;
			controller.Initialize("BCR_PopupTestController");
		}

		if( GUILayout.Button("Close", ops) )
		{
			// These buttons call the popup manager directly, in the same way as the OnClose and
			// OnCloseAll handlers.
			BCR_PopupManager.Instance.Close();
		}

		if (GUILayout.Button("CloseAll", ops))
		{
			BCR_PopupManager.Instance.CloseAll();
		}
	}

	/// <summary>
	/// Animation callback for the raw test popup. It logs Open when _close is false and Close
	/// otherwise.
	/// </summary>
	private void OnAnimFinished(OBMEREX_Popup _popup, bool _close)
	{
		if( _close == false )
		{
			Debug.Log("Open");
		}
		else
		{
			Debug.Log("Close");
		}
	}
}
