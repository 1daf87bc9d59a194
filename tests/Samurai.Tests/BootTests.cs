using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class BootTests
	{
		[Fact]
		public void TheBootReachesTheTitle()
		{
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded.Contains("TitleMain")), "scene: " + GameFixture.Scene);
			Assert.Equal(new[] { "TitleEntryPoint", "TitleMain" }, GameFixture.Loaded.GetRange(0, 2));
		}
	}
}
