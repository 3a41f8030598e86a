using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsAtTheMainMenuAndQuits()
		{
			var game = new Host.Game();
			game.Command("quit");
			Assert.True(game.Quitting);
		}
	}
}
