/*
 * Signs in through Unity's Social.localUser and keeps the signed-in id and name; a user counts as
 * signed in while the id is not empty. OnChangeUser runs only when the id actually changes,
 * whether through sign-in, failed sign-in or SignOut.
 */
using UnityEngine;

/// <summary>
/// プラットフォームのソーシャル機能(ゲームセンター等)へのサインイン。Social.localUserで認証し、
/// サインインしているユーザーが変わるとOnChangeUserを呼ぶ。
/// </summary>
public class OBMEREX_SocialManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_SocialManager>
{
	private bool	m_isAuthenticating	= false;
	private string	m_userId			= string.Empty;
	private string	m_userName			= string.Empty;

	public void Authenticate()
	{
		// A second call while a request is pending is ignored; OnAuthenticate clears the flag.
		if( m_isAuthenticating )
		{
			return;
		}
		m_isAuthenticating = true;
		Social.localUser.Authenticate( OnAuthenticate );
	}

	public void SignOut()
	{
		SetUser( string.Empty, string.Empty );
	}

	public bool IsAuthenticated()
	{
		return !string.IsNullOrEmpty( m_userId );
	}

	public bool IsAuthenticateing()
	{
		return m_isAuthenticating;
	}

	public string GetGameCenterId()
	{
		return m_userId;
	}

	public string GetGameCenterUserName()
	{
		return m_userName;
	}

	/// <summary>
	/// サインインしているユーザーが変わった
	/// </summary>
	protected virtual void OnChangeUser()
	{
	}

	private void OnAuthenticate( bool a_success )
	{
		m_isAuthenticating = false;
		if( a_success )
		{
			SetUser( Social.localUser.id, Social.localUser.userName );
		}
		else
		{
			SetUser( string.Empty, string.Empty );
		}
	}

	private void SetUser( string a_id, string a_name )
	{
		// Only the id is compared, so a new name for the same id updates m_userName without
		// calling OnChangeUser.
		bool changed	= ( a_id != m_userId );
		m_userId		= a_id;
		m_userName		= a_name;
		if( changed )
		{
			OnChangeUser();
		}
	}
}
