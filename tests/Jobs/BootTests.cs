using Xunit;

namespace Tests.Jobs
{
	public class BootTests
	{
		// Job 1: the splash plays its logo and tips and hands over to the title.
		[Fact]
		public void BootShowsTheSplashThenLoadsTheTitle()
		{
			Play.Start();
			Assert.Equal("Boot", Play.Scene());
			Play.Until(() => Play.Scene() == "Title");
		}
	}
}
