/*
 * Checks that the tap speed counter, fed 1005 taps stamped 0 to 1004, counts the taps from a given
 * time on.
 */
using Assets.Scripts.Game.Logic;
using Xunit;

namespace Game.Tests
{
	public class TapTests
	{
		[Fact]
		public void TapSpeedCountsOnlyTheTapsSinceTheGivenTime()
		{
			var counter = new TapSpeedCounter();
			for (int i = 0; i < 1005; i++)
			{
				counter.AddTap(i);
			}

			// Taps 995 through 1004 make the ten counted here.
			Assert.Equal(10, counter.GetTapsByTime(995f));
			Assert.Equal(1000, counter.GetTapsByTime(0f));
			Assert.Equal(0, counter.GetTapsByTime(-1f));
		}
	}
}
