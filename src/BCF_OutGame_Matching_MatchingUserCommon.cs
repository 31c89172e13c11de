/*
 * Fills one matching-user panel from a WsMbMatchingUser. The name, level, message, title and
 * burst-skill labels come from parameter and message-sheet lookups, and the character icon is
 * requested asynchronously. The friend icon and the frame depend on whether the user is the local
 * player. SetupCommon stores the user, marks the panel set up and plays the alpha and position
 * tweens forward; PlayReverse runs them backward and clears that state. Subclasses hook the end of
 * the position tween by overriding OnFinishTweenPosition.
 */
using UnityEngine;

using BCR.WS;
using BCR.Network.WsTask;

public class BCF_OutGame_Matching_MatchingUserCommon : MonoBehaviour
{
	/// <summary>
	///	ユーザー称号.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_userTitleLabel;
	/// <summary>
	///	ユーザー名.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_userNameLabel;
	/// <summary>
	/// 奥義.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel	m_burstLabel;
	/// <summary>
	/// レベル.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_userLevelLabel;
	/// <summary>
	/// メッセージ.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_userMessageLabel;
	/// <summary>
	///	ユーザーアイコン.
	/// </summary>
	[SerializeField]
	protected BCR_UIRequestImage m_userIcon;
	/// <summary>
	///	フレンド.
	/// </summary>
	[SerializeField]
	BCR_UIIcon m_friendIcon;
	/// <summary>
	/// アイコンフレーム.
	/// </summary>
	[SerializeField]
	GameObject m_IconFrame;
	/// <summary>
	/// α.
	/// </summary>
	[SerializeField]
	TweenAlpha m_twAlpha;
	/// <summary>
	/// 移動.
	/// </summary>
	[SerializeField]
	TweenPosition m_twPosition;

	// 初期化したか.
	bool m_setup;
	// ユーザー情報.
	WsMbMatchingUser m_user;

	/// <summary>
	/// 初期化されているか.
	/// </summary>
	public bool IsSetuped()
	{
		return m_setup;
	}

	/// <summary>
	/// ユーザー情報を取得する.
	/// </summary>
	/// <returns>The user data.</returns>
	public WsMbMatchingUser GetUserData()
	{
		return m_user;
	}


	public void SetupCommon( WsMbMatchingUser user)
	{
		m_user = user;
		m_setup = true;

		// ユーザー名.
		m_userNameLabel.text = user.name;

		// レベル.
		string levelText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_CharaInfo_Lv");
		// The message template carries a [VALUE] placeholder that is replaced by the character
		// level; for clv 12, a template such as "Lv.[VALUE]" gives "Lv.12".
		m_userLevelLabel.text = levelText.Replace("[VALUE]",user.clv.ToString());
		
		// メッセージ.
		if( m_userMessageLabel != null)
		{
			// The message label may be unassigned; in that case the user's message is simply not
			// shown.
			m_userMessageLabel.text = user.message;
		}
		
		// 称号.
		BCR_List_Title igTitle = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle( user.title );
		// A missing title only logs an error, and the title label keeps whatever text it already
		// had.
		if( igTitle == null )
		{
			Debug.LogError("Not found titleID=" + user.title );
		}
		else{
			m_userTitleLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Title,igTitle.name_key);
		}
		
		// 奥義.
		if( m_burstLabel != null )
		{
			// 奥義をセットする.
			foreach(BCR.Network.Task.UserArmour armour in user.eq_armours )
			{
				// 奥義をセットしている.
				BCR_List_Armour igArmour = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour( armour.id);
				if( igArmour == null )
				{
					Debug.LogError("Not found armourID=" + armour.id );
				}
				else
				{
					// Only the first equipped armour of Skill type decides the burst label. The
					// break below ends the loop there even when its burst lookup fails, so later
					// armours are not checked.
					if( igArmour.type == (int)BCR_ViewParam.Armour.Skill ){
						BCR_List_Burst igBurst = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst( igArmour.burst_id );
						if( igBurst == null )
						{
							Debug.LogError("Not found burstID=" + igArmour.burst_id );
						}
						else
						{
							string burstText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_ArmourBurst");
							// igBurst is only dereferenced here when the lookup above found it.
							m_burstLabel.text = burstText.Replace("[VALUE]",OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill,igBurst.key_name));
						}
						break;
					}
				}
			}
		}
		
		
		BCR_List_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(user.chara);
		if( chara == null )
		{
			Debug.LogError("not found characterID=" + user.chara );
		}
		else{
			// キャラアイコン
			m_userIcon.Request( chara.icon_atlas, chara.icon, OnLoadedIcon );
		}

		// フレンドアイコン
		bool isMine = (user.uid == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId() );
		// The badge is hidden on the local player's own entry. Other users get the guest icon when
		// their relation is Guest, and the friend icon otherwise.
		m_friendIcon.gameObject.SetActive( !isMine );
		if( !isMine )
		{
			m_friendIcon.Setup( ( user.relation == (int)BCR_ViewParam.User_Relation.Guest)? "UIIcon_Guest" : "UIIcon_Friend" );
		}
		
		// フレーム差し替え.
		m_IconFrame.SetActive(isMine);


		// アニメーション.
		if( m_twAlpha != null )
		{
			m_twAlpha.PlayForward();
			m_twAlpha.enabled = true;
		}

		if( m_twPosition != null )
		{
			m_twPosition.PlayForward();
			m_twPosition.enabled = true;
			// When the position tween completes it calls the virtual OnFinishTweenPosition, which
			// does nothing here and is overridden by subclasses.
			m_twPosition.AddOnFinished( new EventDelegate( OnFinishTweenPosition ) );
		}
	}

	/// <summary>
	/// リバースで再生.
	/// </summary>
	public void PlayReverse()
	{
		// Unlike SetupCommon, this does not check the tweens for null, so both must be assigned
		// before it is called.
		m_twAlpha.PlayReverse();
		m_twPosition.PlayReverse();
		
		// Clearing these makes IsSetuped report false and GetUserData return null until the next
		// SetupCommon.
		m_user = null;
		m_setup = false;
	}

	/// <summary>
	/// アイコン完了.
	/// </summary>
	void OnLoadedIcon()
	{
	}

	/// <summary>
	/// 移動アニメーション完了.
	/// </summary>
	virtual protected void OnFinishTweenPosition()
	{
		// 派生クラスでオーバーライドする.
	}
}
