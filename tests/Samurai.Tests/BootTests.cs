using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class BootTests
	{
		[Fact]
		public void TheBootReachesTheTitle()
		{
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TitleMain"), "scene: " + GameFixture.Scene);
		}
	}
}
