/*
 * A test screen with five stacked 256x128 buttons. Four of them play a movie full screen from a
 * fixed address at different bitrates or resolutions, and the fifth asks the serialized cutscene
 * manager to play cut 0.
 */
using UnityEngine;

public class BCR_TestScene_Movie : MonoBehaviour 
{
	[SerializeField]
	protected BCR_CutScene_Manager manager;
  
	static readonly string url_01 = "http://203.0.113.10/movie/BCFtest_10Mbps.mp4";
	static readonly string url_02 = "http://203.0.113.10/movie/BCFtest_3Mbps.mp4";
	
	static readonly string url_03 = "http://203.0.113.10/movie/BCFtest_480x360android_1.mp4";
	static readonly string url_04 = "http://203.0.113.10/movie/BCFtest_640x480iPhone_1.mp4";

	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 256, 128), "10Mbps"))
		{
			// CancelOnInput stops playback when the user touches the screen, and black is the
			// background colour around the movie.
			Handheld.PlayFullScreenMovie(url_01, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
		if (GUI.Button(new Rect(0, 128, 256, 128), "3Mbps"))
		{
			Handheld.PlayFullScreenMovie(url_02, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}

		if (GUI.Button(new Rect(0, 256, 256, 128), "Android"))
		{
			Handheld.PlayFullScreenMovie(url_03, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
		if (GUI.Button(new Rect(0, 384, 256, 128), "iOS"))
		{
			Handheld.PlayFullScreenMovie(url_04, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}

		// Rows sit at y = 0, 128, 256, 384 and 512, so this fifth button lies directly under the
		// four movie buttons.
		if (GUI.Button(new Rect(0, 512, 256, 128), "cut scene"))
		{
			manager.LDCutPlay(0);
		}
    }
}
