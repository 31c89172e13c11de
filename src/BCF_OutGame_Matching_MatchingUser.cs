/*
 * A matching-screen user entry: Setup fills it through the shared base setup, and SetupReverse
 * plays its tweens backward and clears it.
 */
using UnityEngine;
using OBMEREX.Network;
using BCR.WS;
using BCR.Network.WsTask;

public class BCF_OutGame_Matching_MatchingUser : BCF_OutGame_Matching_MatchingUserCommon
{
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="user">User.</param>
	public void Setup( WsMbMatchingUser user)
	{
		SetupCommon( user);
	}

	public void SetupReverse()
	{
		PlayReverse();
	}
}
