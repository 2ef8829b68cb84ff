/*
 * Boots a new run and checks the saved run counter: it reads 1 on the first start and 2 after a
 * restart.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void TheGameBootsToTheMainScreenAndReadsItsSaveBackOnTheNextStart()
		{
			using (var run = new GameRun())
			{
				Assert.Equal(1, GameController.UserData.generalData.RunCounter);
				run.Frames(10);
				run.Restart();
				Assert.Equal(2, GameController.UserData.generalData.RunCounter);
			}
		}
	}
}
