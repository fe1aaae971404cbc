using Xunit;

public class MenuTests
{
	[Fact]
	public void HostStartsOnTheMenuScene()
	{
		HostRun run = HostRun.Run("show\n");
		Assert.Contains("scene menu", run.Output);
	}
}
