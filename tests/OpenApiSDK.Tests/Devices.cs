/*
 * Starts the Python device script as child processes on ports the operating system picks, and
 * shares them with every test class in the "device" collection. Sdk wraps the SDK calls that the
 * tests repeat. The constructor first deletes the SDK's local application data folder, then starts
 * one HTTP and one HTTPS device. Devices that tests start later through Start are killed with
 * these two in Dispose. Test parallelization is turned off for the assembly, so tests that share
 * devices and registry settings don't overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Connect;
using DRADEVIO.OpenApiSDK.util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpenApiSDK.Tests
{
	/// <summary>Starts the device stand-in (stubs/device/device.py) on free ports of 127.0.0.1.</summary>
	public sealed class Devices : IDisposable
	{
		/// <summary>
		/// FindRoot walks up from the test binaries folder until a folder holding
		/// stubs/device/device.py is found.
		/// </summary>
		public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
		readonly List<Process> started = new List<Process>();
		public readonly int Http, Https;

		public Devices()
		{
			// no WSDL of an earlier run is reused
			string dir = "";
			SdkUtil.GetLocalApplicationDataDirectory(ref dir);
			// Directory.Delete throws DirectoryNotFoundException when the folder doesn't exist, so
			// construction fails in that case.
			Directory.Delete(dir, true);
			Http = Start("");
			Https = Start("--ssl");
		}

		public int Start(string args)
		{
			// The script is passed port 0 and the extra arguments, for example "--ssl" or a
			// "--config" path.
			var info = new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "device", "device.py") + "\" --port 0 " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			Process p = Process.Start(info);
			started.Add(p);
			// Blocks until the script writes its first line, then takes the text after the last
			// colon. For example, a line ending in ":54321" gives port 54321.
			string line = p.StandardOutput.ReadLine();
			return int.Parse(line.Substring(line.LastIndexOf(':') + 1));
		}

		public static string Config(string name)
		{
			// The path is quoted so that one with spaces stays a single argument.
			return "--config \"" + Path.Combine(Root, "tests", "OpenApiSDK.Tests", name) + "\"";
		}

		static string FindRoot(string dir)
		{
			return File.Exists(Path.Combine(dir, "stubs", "device", "device.py")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
		}

		public void Dispose()
		{
			foreach (Process p in started)
			{
				// Every process that Start launched is killed here, including those started by
				// tests.
				p.Kill();
			}
		}
	}

	/// <summary>
	/// The collection fixture makes xUnit create one Devices instance and pass it to the
	/// constructor of each test class in the collection.
	/// </summary>
	[CollectionDefinition("device")]
	public class DeviceCollection : ICollectionFixture<Devices>
	{
	}

	/// <summary>The calls an application makes, through SoapConnect2_0_0Impl.Execute.</summary>
	static class Sdk
	{
		public static object[] ConnectIn(string address, int port, bool ssl, int timeout)
		{
			// ComInf gets empty credentials, and the timeout is passed as given, including 0.
			var inf = new cConnectionInf { IPAddress = address, ComInf = new cComInf { Port = port, Ssl = ssl, UserName = "", Password = "", TimeOut = timeout } };
			return new object[] { inf, new cComVersion { Major = 2 }, new cComVersion { Major = 2 } };
		}

		public static SoapConnect2_0_0Impl Connect(int port, bool ssl, cConnectOPData data)
		{
			var session = new SoapConnect2_0_0Impl();
			// The helper asserts a 0 result itself, so a failed Connect fails the calling test at
			// this point. It uses timeout 10000.
			Assert.Equal(0, session.Execute("Connect", ConnectIn("127.0.0.1", port, ssl, 10000), new object[] { data }));
			return session;
		}

		public static SoapConnect2_0_0Impl Connect(int port)
		{
			return Connect(port, false, new cConnectOPData());
		}

		public static cLoginInf LoginInf(string loginType, string gui, string user, string password, string track, string trackPassword)
		{
			return new cLoginInf
			{
				LoginType = loginType,
				CommonGUIFlg = new cComCommonGUIFlg { UsingCommonGui = gui, UserTypeFilter = 0x3 },
				LoginAuthInf = new cLoginAuthInf
				{
					UserEnable = user != null,
					User = new cUserInf { UserType = "User", UserName = user, Password = password },
					TrackEnable = track != null,
					Track = new cTrackInf { Name = track, Password = trackPassword }
				}
			};
		}

		public static cLoginOPData Login(SoapConnect2_0_0Impl session, cLoginInf inf)
		{
			var data = new cLoginOPData();
			Assert.Equal(0, session.Execute("Login", new object[] { inf }, new object[] { data }));
			return data;
		}

		public static SoapException.ErrorCode Fails(SoapConnect2_0_0Impl session, string cmd, object[] objIn, params object[] objOut)
		{
			// Assert.Throws demands exactly SoapException and fails the test if Execute returns
			// normally.
			return Assert.Throws<SoapException>(() => session.Execute(cmd, objIn, objOut)).Code;
		}

		public static string LastError(SoapConnect2_0_0Impl session)
		{
			var error = new cLastOpenAPIError();
			session.Execute("Get_LastOpenAPIError", null, new object[] { error });
			return error.ErrorDetails;
		}
	}
}
