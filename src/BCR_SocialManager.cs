/*
 * Debug panel for the social sign-in manager. It shows the authentication flags, the id and the
 * user name in one row of boxes, and a second row of buttons calls SignOut and Authenticate from
 * the base class.
 */
using UnityEngine;

public class BCR_SocialManager : OBMEREX_SocialManager {
	protected override void OnChangeUser(){
	}

	protected override void OnDebugGUI(){
		int h_0 = 22;
		int h_1 = 64;

		// An empty box, as tall as the buttons, pads the panel above the status row.
		GUILayout.Box( string.Empty, GUILayout.Height( h_1 ) );
		GUI.color = Color.white;
		GUILayout.BeginHorizontal();{
			GUILayout.Box( "Authenticated = " + IsAuthenticated(), GUILayout.Height( h_0 ) );
			GUILayout.Box( "Authenticateing = " + IsAuthenticateing(), GUILayout.Height( h_0 ) );
			GUILayout.Box( "ID = " + GetGameCenterId(), GUILayout.Height( h_0 ) );
			GUILayout.Box( "NAME = " + GetGameCenterUserName(), GUILayout.Height( h_0 ) );
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();{
			if( GUILayout.Button( "SignOut", GUILayout.Height( h_1 ) ) ){
				SignOut();
			}
			if( GUILayout.Button( "Authenticate", GUILayout.Height( h_1 ) ) ){
				Authenticate();
			}
		}
		GUILayout.EndHorizontal();
	}
}
