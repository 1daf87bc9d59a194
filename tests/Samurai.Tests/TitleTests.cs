using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class TitleTests
	{
		[Fact]
		public void ANewPlayerSignsUpAndTheMasterDataLoads()
		{
			GameFixture.SignUp();
			Assert.True(Samurai.App.cGameManager.GetInstance().ParamManager.IsLoadFinished);
		}
	}
}
