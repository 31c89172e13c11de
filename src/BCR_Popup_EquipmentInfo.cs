/*
 * Small popup that describes a loadout or an armour item and can offer buttons to enhance or equip
 * it. Awake creates the info panel and a close button, a Setup method fills the panel and adds any
 * other buttons, and Start places the popup near the last touch and plays the open animation.
 * Every closing path goes through CloseCommon, which starts the close animation and calls the
 * close callback once; Update destroys the object when that animation has stopped. The equip and
 * enhance handlers give the customize database a category, an action, a return scene and a slot
 * index, then load the customize scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OBMEREX.Network;

using BCR.Network.Task;

using SelectCustomize = BCF_OutGame_Database.Customize.SelectCustomize;
using Active = BCF_OutGame_Database.Customize.Active;


public class BCR_Popup_EquipmentInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject	m_PrefabButton1;
	
	[SerializeField]
	private Transform	m_TransButton1;
	
	[SerializeField]
	private GameObject	m_PrefabButton2;
	
	[SerializeField]
	private Transform	m_TransButton2;
	
	[SerializeField]
	private GameObject	m_PrefabButton3;
	
	[SerializeField]
	private Transform	m_TransButton3;
	
	[SerializeField]
	private GameObject	m_PrefabInfo;
	
	[SerializeField]
	private Transform	m_TransInfo;
	
	/// <summary>
	/// Holds every button created, the close button included; OnPopupClose locks all of them.
	/// </summary>
	private List<BCR_UIButton>	m_buttons				= new List<BCR_UIButton>();
	
	private BCR_UIEquipmentInfo	m_Info;
	
	private Action				m_onClose;
	
	/// <summary>
	/// Set only by CloseCommon; once true, further close requests do nothing and Update destroys
	/// the object after the close animation.
	/// </summary>
	private bool				m_close;

	private BCR_UserData_Armour m_armour;
	private BCR_UserData_Loadout m_loadout;
	
	// 武器（アーマー）バーストポップアップの深度が状態異常更新バナーの深度1000より低いため
	// バナー深度以上に調整
	readonly int ARMOUR_BURST_PANEL_DEPTH = 1099;
	
	/// <summary>
	/// Runs before any Setup call, so m_Info already exists when SetupLoadout, SetupArmour or
	/// SetupArmourEx uses it.
	/// </summary>
	void Awake()
	{
		// 説明文のプレハブ生成
		GameObject gameObject = Instantiate(m_PrefabInfo) as GameObject;
	
		gameObject.transform.parent = m_TransInfo;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;

		m_Info = gameObject.GetComponent<BCR_UIEquipmentInfo>();
		
		// ボタン
		m_buttons.Clear();
		
		// 閉じるボタン生成
		CreateButton("OnPopupClose", null, m_PrefabButton1, m_TransButton1);
	}

	/// <summary>
	/// 強化ボタンを生成
	/// </summary>
	private void CreateButton2(string _methodName)
	{
		CreateButton(_methodName, "UI_Customize_M_BuildUp", m_PrefabButton2, m_TransButton2);
	}

	/// <summary>
	/// 装備ボタンを生成
	/// </summary>
	private void CreateButton3(string _methodName)
	{
		CreateButton(_methodName, "UI_Customize_M_Change", m_PrefabButton3, m_TransButton3);
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	private void CreateButton(string _methodName, string _txt_key, GameObject prefab, Transform trans)
	{
		// ボタンのプレハブ生成
		var instance = Instantiate(prefab) as GameObject;
		instance.transform.parent = trans;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		
		BCR_UIButton button = instance.GetComponent<BCR_UIButton>();
		// The handler is bound by method name, so the names passed to CreateButton, CreateButton2
		// and CreateButton3 must match methods of this class exactly.
		button.onClick.Add(new EventDelegate(this, _methodName));
		// The close button passes a null key and keeps its prefab's own text.
		if (_txt_key != null)
		{
			var msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, _txt_key);
			button.Setup(msg);
		}
		
		m_buttons.Add(button);
	}
	
	private void SetupPosition()
	{
		Vector3 touchPos = 
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetRecordTouchPosition();
		
		// 縦に合わせて、横の幅を調整する！
		Vector3 scale = new Vector3(
			Screen.width  / BCR_Screen.fixWidth,
			Screen.height / BCR_Screen.fixHeight,
			Screen.width  / BCR_Screen.fixWidth
			);
		
		// All axes take the smaller of the width and height ratios, so the layout scales uniformly
		// to fit the tighter dimension.
		if(scale.x > scale.y)
		{
			scale.x = scale.y;
			scale.z = scale.y;
		}
		else
			if(scale.y > scale.x)
			{
				scale.y = scale.x;
				scale.z = scale.x;
			}
		
		Vector3 resultPos = Vector3.zero;
		
		float baseScale = scale.z;
		
		float baseWidth = Screen.width/2;
		
		resultPos.z = -100;
		// Worked example with baseScale 1 on a 1000x1080 screen: a touch at (560, 900) gives x =
		// (560 - 500) = 60 and y = (900 - 1080) + 100 = -80; y is then clamped into [-860, -220]
		// to -220, and x stays inside [-70, 70]. Screen.width/2 is integer division, so an odd
		// width drops the half.
		resultPos.x = (touchPos.x - baseWidth) / baseScale;
		resultPos.y = (touchPos.y - Screen.height) / baseScale;
		
		resultPos.y += 100;
		
		resultPos.x = Mathf.Clamp(resultPos.x, -70, 70);
		resultPos.y = Mathf.Clamp(resultPos.y, -Screen.height + 220, -220);
		
		transform.localPosition = resultPos;
	}

	// Use this for initialization
	void Start()
	{
		SetupPosition();
		
		animation.Play("BCF_UI_MiniPop_Open_anim");
	}
	
	// Update is called once per frame
	void Update()
	{
		// Destruction waits for the close animation to finish, then invokes m_onClose if it is still
		// set before destroying.
		if(m_close && !animation.isPlaying)
		{
			// CloseCommon clears m_onClose after calling it, so this check keeps the callback from
			// running twice.
			if(m_onClose != null)
			{
				m_onClose();
			}
			
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The equip button appears whenever _equip is true, but the enhance button only for a non-null
	/// loadout, which MoveLoadoutBuildup depends on because it reads m_loadout's ID.
	/// </summary>
	public void SetupLoadout(BCR_UserData_Loadout in_loadout, Action _onClose, bool _equip, int _charaID)
	{
		m_onClose = _onClose;
		
		m_Info.SetSelectPanelInfoLoadout(in_loadout, true, _charaID);
		
		m_Info.ActiveLoadout(true);
		m_Info.SetLabelDetails();
		
		if(_equip)
		{
			if(in_loadout != null)
			{
				CreateButton2("OnButtonBuildLoadout");
			}
			
			CreateButton3("OnButtonEquipLoadout");
		}
		
		m_loadout = in_loadout;
	}

	public void SetupLoadout(int loadout_id, Action _onClose, bool _equip, int _charaID)
	{
		// Builds a loadout from the ID alone, with five zero ability entries and null as the
		// second constructor argument, then reuses the overload above.
		BCR.Network.Task.UserLoadout userloadout = new BCR.Network.Task.UserLoadout
		{
			id = loadout_id,
			abilitys = new List<int>() { 0, 0, 0, 0, 0 }
		};

		BCR_UserData_Loadout loadout = new BCR_UserData_Loadout(userloadout, null);
		
		SetupLoadout(loadout, _onClose, _equip, _charaID);
	}
	
	// インベントリのb
	public void SetupArmour(BCR_UserData_Armour in_armour, Action _onClose, bool equip, int _charaID)
	{
		m_onClose = _onClose;
		
		m_Info.SetSelectPanelInfoArmour(in_armour, _charaID);
		
		m_Info.ActiveArmour(true);
		
		m_Info.SetLabelDetails();
				
		// アーマーバーストポップアップの深度番が状態異常更新バナーより下に位置するため、バナー深度以上になるように引数変更
		m_Info.SetArmourBurstPanelDepth(ARMOUR_BURST_PANEL_DEPTH);
		
		if(equip)
		{
			// Equip and enhance buttons appear only if the user owns armour with this DB ID that
			// is personal to 0 or to the current character; otherwise only the close button
			// exists.
			BCR_UserData_Armour got_armour = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(in_armour.GetDBID());
			
			if(got_armour != null)
			{
				if(got_armour.IsPersonal(0) || got_armour.IsPersonal(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()))
				{
					CreateButton3("OnButtonEquipArmour");
					CreateButton2("OnButtonBuildArmour");
				}
			}
		}
		
		m_armour = in_armour;
	}

	public void SetupArmour(int armour_id, Action _onClose, int _charaID)
	{
		BCR.Network.Task.UserArmour userarmour = new BCR.Network.Task.UserArmour
		{
			id = armour_id,
			lv = 1
		};
		
		// Always level 1 and shown without equip or enhance buttons, since equip is passed as
		// false.
		BCR_UserData_Armour armour = new BCR_UserData_Armour(userarmour);

		SetupArmour(armour, _onClose, false, _charaID);
	}
	
	// アーマーエクステンドのポップアップ
	public void SetupArmourEx(int armour_id, Action _onClose)
	{
		BCR.Network.Task.UserArmour userarmour = new BCR.Network.Task.UserArmour
		{
			id = armour_id,
			lv = 1
		};
		
		BCR_UserData_Armour armour = new BCR_UserData_Armour(userarmour);
		
		m_onClose					= _onClose;
		
		// Unlike SetupArmour, this sets no detail labels, creates no extra buttons and leaves
		// m_armour unset, so the close button is the only action.
		m_Info.SetSelectPanelInfoArmourExPopup(armour);
		
		m_Info.ActiveArmour(true);
		
		// アーマーバーストポップアップの深度番が状態異常更新バナーより下に位置するため、バナー深度以上になるように引数変更
		m_Info.SetArmourBurstPanelDepth(ARMOUR_BURST_PANEL_DEPTH);
	}

	/// <summary>
	/// Locking every button keeps a second tap from registering again, and CloseCommon also returns
	/// early once m_close is set.
	/// </summary>
	private void OnPopupClose()
	{
		// ボタンは多重登録を避けるために、全てロックしておく
		m_buttons.ForEach((BCR_UIButton c) =>
		{
			c.Lock(true);
		});
		
		CloseCommon();
	}

	// 閉じる処理をまとめる
	private void CloseCommon()
	{
		if(m_close)
		{
			return;
		}
		
		m_close = true;
		
		animation.Play("BCF_UI_MiniPop_Close_anim");
		
		// Called once and then cleared, so Update's own check cannot run it again after the
		// animation.
		if(m_onClose != null)
		{
			m_onClose();
			m_onClose = null;
		}
	}
	
	// 装備する
	// アーマー
	private void OnButtonEquipArmour()
	{
		// With a pending battle character change, the move runs only as CheckCallChangeApi's
		// callback; otherwise it runs at once.
		if (BCF_OutGame_Database.Instance.GetBattleCharaChange() != null)
		{
			BCF_OutGame_Database.Instance.GetBattleCharaChange().CheckCallChangeApi(MoveArmourEquip);
		}
		else
		{
			MoveArmourEquip();
		}
	}
	// ここに遷移
	private void MoveArmourEquip()
	{
		CloseCommon();
		
		BCR_PopupManager.Instance.CloseAll();
	
		int index = 0;
	
		// The checks run head, body, accessory in order, so if more than one is true the last one
		// wins; if none is true the index stays 0.
		if(m_armour.IsHead())
		{
			index = 0;
		}
		if(m_armour.IsBody())
		{
			index = 1;
		}
		if(m_armour.IsAccessory())
		{
			index = 2;
		}
		
		// 現在のシーンがバトルの場合はバトルに戻し、そうでない場合はトップに戻す
		BCR_SceneManager.SCENE_ID sceneID;
		if (OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == BCR_SceneManager.SCENE_ID.BATTLE)
		{
			sceneID = BCR_SceneManager.SCENE_ID.BATTLE;
		}
		else
		{
			sceneID = BCR_SceneManager.SCENE_ID.TOP2;
		}
		
		// 什器中に何度か来る可能性がある為、一度クリアする。back対応
		BCF_OutGame_Database.Instance.ClearBattleCharaChange();
		// 初期化
		BCF_OutGame_Database.Instance.InitializeCustomize();
		// 変更の指定を行う
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect
			(
				SelectCustomize.ARMOUR,Active.CHANGE_EQUIP,
				sceneID
			,index
			);
		
		MovedScene();
	}
	
	// ロードアウトのb
	private void OnButtonEquipLoadout()
	{
		
		// The loadout handlers go ahead only when a battle character change exists; without one, a
		// tap leads to no scene move.
		if (BCF_OutGame_Database.Instance.GetBattleCharaChange() != null)
		{
			BCF_OutGame_Database.Instance.GetBattleCharaChange().CheckCallChangeApi(MoveLoadoutEquip);
		}
	}
	
	// ここに遷移
	private void MoveLoadoutEquip()
	{
		CloseCommon();
		
		BCR_PopupManager.Instance.CloseAll();
		
		var equips = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadouts();
		
		int index = 0;
		
		// Finds the equipped slot holding m_loadout's ID, or the first empty slot when m_loadout
		// is null; for example slots [A, null, B] with m_loadout B give 2, and with no match the
		// index stays 0.
		for(int i = 0; i < equips.Count; ++i)
		{
			if(equips[i] != null)
			{
				if(m_loadout != null)
				{
					if(equips[i].GetID() == m_loadout.GetID())
					{
						index = i;
						break;
					}
				}
			}
			else
			{
				if(equips[i] == null && m_loadout == null)
				{
					index = i;
					break;
				}
			}
		}
		
		// 什器中に何度か来る可能性がある為、一度クリアする。back対応
		BCF_OutGame_Database.Instance.ClearBattleCharaChange();
		// 初期化
		BCF_OutGame_Database.Instance.InitializeCustomize();
		// 変更の指定を行う
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect(SelectCustomize.LOADOUT, Active.CHANGE_EQUIP
			,BCR_SceneManager.SCENE_ID.BATTLE,index);

		MovedScene();
	}
	
	// 強化する
	// アーマー
	private void OnButtonBuildArmour()
	{
		if (BCF_OutGame_Database.Instance.GetBattleCharaChange() != null)
		{
			BCF_OutGame_Database.Instance.GetBattleCharaChange().CheckCallChangeApi(MoveArmourBuildup);
		}
		else
		{
			MoveArmourBuildup();
		}
	}
	
	// ここに遷移
	private void MoveArmourBuildup()
	{
		CloseCommon();
		
		BCR_PopupManager.Instance.CloseAll();
		
		int index = 0;
		
		if(m_armour.IsHead())
		{
			index = 0;
		}
		if(m_armour.IsBody())
		{
			index = 1;
		}
		if(m_armour.IsAccessory())
		{
			index = 2;
		}
		
		// 現在のシーンがバトルの場合はバトルに戻し、そうでない場合はトップに戻す
		BCR_SceneManager.SCENE_ID sceneID;
		if (OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == BCR_SceneManager.SCENE_ID.BATTLE)
		{
			sceneID = BCR_SceneManager.SCENE_ID.BATTLE;
		}
		else
		{
			sceneID = BCR_SceneManager.SCENE_ID.TOP2;
		}
		
		// 初期化
		BCF_OutGame_Database.Instance.InitializeCustomize();
		// 強化する武器を選択箇所を捨象する
		BCF_OutGame_Database.Instance.GetCustomize().SetArmour(m_armour);
		// 変更の指定を行う
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect(SelectCustomize.ARMOUR, Active.BUILD_UP, sceneID,index);
		
		MovedScene();
	}

	// ロードアウトのb
	private void OnButtonBuildLoadout()
	{
		if (BCF_OutGame_Database.Instance.GetBattleCharaChange() != null )
		{
			BCF_OutGame_Database.Instance.GetBattleCharaChange().CheckCallChangeApi(MoveLoadoutBuildup);
		}
	}
	
	// ここに遷移
	private void MoveLoadoutBuildup()
	{
		CloseCommon();
		
		BCR_PopupManager.Instance.CloseAll();
		
		var equips = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadouts();
		
		int index = 0;
		
		// The loop is bounded by GetEquiptLoadoutCount rather than equips.Count, and m_loadout
		// must be non-null here, which SetupLoadout ensures by creating this button only for a
		// non-null loadout.
		for(int i = 0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquiptLoadoutCount(); ++i)
		{
			if(equips[i] != null)
			{
				if(equips[i].GetID() == m_loadout.GetID())
				{
					index = i;
					break;
				}
			}
		}

		// 什器中に何度か来る可能性がある為、一度クリアする。back対応
		BCF_OutGame_Database.Instance.ClearBattleCharaChange();
		// 初期化
		BCF_OutGame_Database.Instance.InitializeCustomize();
		// 強化するロードアウトを捨象しておく
		BCF_OutGame_Database.Instance.GetCustomize().SetLoadout(m_loadout);
		// 変更の指定を行う
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect(SelectCustomize.LOADOUT, Active.BUILD_UP, BCR_SceneManager.SCENE_ID.BATTLE, index);

		MovedScene();
	}
	
	// とりあえず、ここにシーン遷移のパターンを全部入れておく。
	// シーンキャッシュ対応
	private void MovedScene()
	{
		var scene = OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId();
		
		if( scene == BCR_SceneManager.SCENE_ID.GACHA_STAGE )
		{
			// 倉庫シーンからの呼び出しはDestroy強制
			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
		}
		else
		{
			// 他は基本的にCacheが正しい
			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
		}
	}
}
