using System.Reflection;
using Xunit;

namespace Tests.Jobs
{
	public class BootTests
	{
		// The splash plays its logo and tips and hands over to the title.
		[Fact]
		public void BootShowsTheSplashThenLoadsTheTitle()
		{
			Play.Start();
			Assert.Equal("Boot", Play.Scene());
			Play.Until(() => Play.Scene() == "Title");
		}

		// The title's login with the server out of reach: the game's network error window (5020) shows, and its retry
		// logs in once the server answers.
		[Fact]
		public void TitleLoginShowsTheNetworkErrorAndRetries()
		{
			Play.Start();
			Play.Until(() => Play.Scene() == "Title");
			FieldInfo host = typeof(BCR_LoginManager).GetField("mLoginHost", BindingFlags.Instance | BindingFlags.NonPublic);
			host.SetValue(BCR_LoginManager.Instance, "127.0.0.1:1");
			Play.Press("BCR_OutGame_Title.OnButtonStart", () => Player.Game.Wired("BCR_LoginManager.OnButton_Popup_Retry"), 60);
			host.SetValue(BCR_LoginManager.Instance, Play.Host);
			Play.Press("BCR_LoginManager.OnButton_Popup_Retry", Play.Shown<BCR_Popup_UserPolicy>, 60);
		}
	}
}
