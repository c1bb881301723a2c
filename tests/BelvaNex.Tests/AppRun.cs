extern alias server;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AndroidDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelvaNex.Tests
{
	// One run of the app on the device stand-in, in an AppDomain of its own so that the app's statics start
	// fresh, on an emptied Personal folder (HOME, set by test.runsettings), against a server stand-in of its own.
	public sealed class AppRun : IDisposable
	{
		public static readonly string DataFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		readonly AppDomain _domain;
		readonly Remote _remote;
		public readonly ServiceHost Server;
		public readonly StringWriter ServerLog = new StringWriter();
		public readonly string ServerData = Path.Combine(Path.GetDirectoryName(DataFolder.TrimEnd('/')), "server.json");
		public readonly string Url;

		// signedIn seeds the settings a signed-in courier has (login, password, service URL, the flag).
		public AppRun(bool signedIn = true, string login = "ivanov", string password = "12345", Func<string, string> editData = null)
		{
			if (Directory.Exists(DataFolder))
				Directory.Delete(DataFolder, true);
			Directory.CreateDirectory(DataFolder);
			var data = File.ReadAllText(Path.Combine(Root, "stubs", "MobileService", "data.json"));
			File.WriteAllText(ServerData, editData == null ? data : editData(data));
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Url = string.Format("http://127.0.0.1:{0}/MobileService.svc", port);
			Server = server::MobileService.Service.Start(port, ServerData, ServerLog);
			if (signedIn)
				SetPrefs("<string name=\"AuthLoginTextPref\">" + login + "</string><string name=\"AuthPasswordTextPref\">" + password
					+ "</string><string name=\"ServiceURLTextPref\">" + Url + "</string><boolean name=\"AuthFlagBoolPref\" value=\"true\" />");
			var setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ShadowCopyFiles = "false";
			setup.ApplicationBase = Path.GetDirectoryName(new Uri(typeof(AppRun).Assembly.CodeBase).LocalPath);
			_domain = AppDomain.CreateDomain("app", null, setup);
			_remote = (Remote)_domain.CreateInstanceAndUnwrap(typeof(Remote).Assembly.FullName, typeof(Remote).FullName);
			_remote.Start();
		}

		public static string Root
		{
			get
			{
				var dir = Path.GetDirectoryName(new Uri(typeof(AppRun).Assembly.CodeBase).LocalPath);
				while (!Directory.Exists(Path.Combine(dir, "stubs")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return dir;
			}
		}

		public static void SetPrefs(string entries)
		{
			var dir = Path.Combine(DataFolder, "shared_prefs");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "ru.belvanex.courier_preferences.xml"), "<?xml version='1.0' encoding='utf-8' standalone='yes' ?><map>" + entries + "</map>");
		}

		// Runs shell commands on the device and returns what they print.
		public string Run(params string[] commands)
		{
			var output = "";
			foreach (var c in commands)
				output += _remote.Run(c);
			return output;
		}

		// Runs a static method of the app's in the app's domain.
		public T Call<T>(Func<T> f) { return _remote.Call(f); }

		public void Dispose()
		{
			try { _remote.Stop(); } finally { AppDomain.Unload(_domain); Server.Abort(); }
		}

		sealed class Remote : MarshalByRefObject
		{
			Device _device;
			public void Start() { _device = Device.Start(typeof(App).Assembly); }
			public string Run(string command) { return _device.Run(command); }
			public T Call<T>(Func<T> f) { return f(); }
			public void Stop() { _device.Stop(); }
		}
	}
}
