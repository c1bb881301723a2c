// The start: hands the courier app's assembly and the data folder (args[0]) to the Android device stand-in, which
// launches the app's [Activity(MainLauncher = true)] and reads shell commands from stdin.
static class Program
{
	static int Main(string[] args)
	{
		return AndroidDevice.Device.Main(typeof(BelvaNex.App).Assembly, args);
	}
}
