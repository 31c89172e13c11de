using Xunit;

namespace Tests.Jobs
{
	public class OutGameATests
	{
		// Jobs 6 and 7: a new user registers the leader name in the greeting talk and reaches the home screen.
		[Fact]
		public void NewUserRegistersTheNameAndReachesTheHome()
		{
			Play.Top2("Reg1");
			Assert.Equal("Reg1", BCR_UserData.Instance.Status().GetName());
		}
	}
}
