// Stand-ins for the third-party Unity assets the game uses (Unity's Assembly-CSharp-firstpass): NGUI,
// CinemaDirector, iTween, DynamicBone, Audio Toolkit, Prime31 Google IAB, Tapjoy, F.O.X, unity-webview
// and Pigeon Coop's trails, each in its own folder, written from their callers in src/.
