using Xunit;

namespace BelvaNex.Tests
{
	// One test a job of shared/JOBS.md, driven through the device stand-in's shell commands.
	public class JobTests
	{
		[Fact]
		public void Job01_StartRoutesByTheSavedSignIn()
		{
			using (var run = new AppRun(signedIn: false))
			{
				var screen = run.Run("screen");
				Assert.Contains("AuthPreferencesActivity", screen);
			}
			using (var run = new AppRun())
			{
				Assert.Contains("== MainActivity", run.Run("screen"));
			}
		}
	}
}
