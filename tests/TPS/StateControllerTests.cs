/*
 * Enters state 1 with 0 and state 2 with 5, reserves 2, sees reserving 1 refused, and checks the
 * reserved state starts only when Update runs.
 */
using Xunit;

namespace Tests.TPS
{
	public class StateControllerTests
	{
		[Fact]
		public void ReservedStateOfLowerPriorityIsRefusedAndTheWinnerStartsOnUpdate()
		{
			var log = new System.Collections.Generic.List<string>();
			var controller = new BCR_TPS_StateController(null);
			controller.EntryState(1, 0, prev => log.Add("start1 from " + prev), null, (next, completed, priority) => true);
			controller.EntryState(2, 5, prev => log.Add("start2 from " + prev), null, (next, completed, priority) => true);

			Assert.True(controller.SetNextState(2, false));
			Assert.False(controller.SetNextState(1, false));
			controller.Update(0.5f);

			Assert.Equal(2, controller.GetCurrentState());
			// Only state 2's start callback ran, and it received -1 as the previous state because
			// no state was current before.
			Assert.Equal(new[] { "start2 from -1" }, log);
		}
	}
}
