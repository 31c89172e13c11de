/*
 * Shows a multi-battle result popup. It picks a win or lose title, adds a single OK button and
 * fills row widgets from the results sorted by rank, each joined with its matching user by uid.
 * The user rows are revealed once the popup animation stops. Closing shuts the popup and then runs
 * the callback given to Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Data;
using BCR.Network.WsTask;

public class BCR_Popup_MBPtsRank : BCR_PopupController 
{
	#region ATTRIBUTE
	[SerializeField] private GameObject m_RootUsers;
	[SerializeField] private List<BCF_OutGame_Matching_MatchingUserResult>		m_Users;
	
	#endregion
	
	private System.Action m_onClose;

	void Start()
	{
		BCR_ParamMessageManager msgMgr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		
		// The title stays on the win key unless the player is logged in and the result is Lose.
		string labelTitle = "UI_Window_3007_Title_Win";

		if(OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
		{
			var param = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
			var result = param.GetMbResult();

			if(result == BCR_MB_DEFINE.RESULT.Lose)
			{
				labelTitle = "UI_Window_3007_Title_Lose";
			}
		}

		string title = msgMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, labelTitle);
		SetupTitle( title );
		
		// OK
		string ok = msgMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");
		var buttonList = new List<BCR_PopupButtonParam>()
		{
			null, // default
			null, // default
			new BCR_PopupButtonParam
			{
				onClick = OnPopupClose,
				text = ok
			},
			
		};
		SetupButton(buttonList);
		
		var m_resultUsers = new List<WsMbResultUser>();
		var m_matchingUsers = new List<WsMbMatchingUser>();

		//result取得
		var result2 = BCR_MB_DEFINE.RESULT.None;
		if(OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
		{
			var db = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
			m_resultUsers = db.m_result_users;
			m_matchingUsers = db.m_matching_users;
			result2 = db.GetMbResult();
		}

		// When not logged in, the lists stay empty and no row is filled below.
		m_resultUsers.Sort(SortRank);
		
		// Rows come from m_Users, filled only as far as there are results.
		for(int i = 0; i < m_Users.Count && i < m_resultUsers.Count; ++i)
		{
			var result = m_resultUsers[i];
			var user = m_matchingUsers.Find(c => c.uid == result.uid);

			if(result == null) Debug.LogError("result is null !! rank = " + (i + 1));
			if(user == null) Debug.LogError("user is null !! uid = " + result.uid);

			// This value does not depend on i, so every row gets the same isOdd: true only for a
			// Win with odd_flag equal to 1.
			var multiParam = BCF_OutGame_Database.Instance.GetBattle().GetMultiParam();
			var odd = multiParam.odd_flag;
			var isOdd = result2 == BCR_MB_DEFINE.RESULT.Win && odd == 1;

			m_Users[i].Setup(user, result, isOdd);
		}
	}

	/// <summary>
	/// Sorts by ascending rank, so ranks 3, 1, 2 fill rows in the order 1, 2, 3.
	/// </summary>
	private int SortRank(WsMbResultUser a, WsMbResultUser b)
	{
		return a.rank - b.rank;
	}
	
	public void Setup(System.Action _onClose)
	{
		m_onClose = _onClose;
	}
	
	void Update()
	{
		// Reveals the user rows once IsPlayAnimation reports false.
		if(!this.m_RootUsers.activeInHierarchy)
		{
			if(!IsPlayAnimation())
			{
				this.m_RootUsers.SetActive(true);
			}
		}
	}
	
	private void OnPopupClose()
	{
		// The popup is closed before the callback runs.
		BCR_PopupManager.Instance.Close();
		
		if(m_onClose != null) m_onClose();
	}
}
