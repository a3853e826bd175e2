/*
 * Runs the SDK's session commands in a fixed order against one device whose address and port come
 * from the command line, and prints one result line per command. Every command goes through
 * Execute on the single static session, with an input array and an output array whose objects the
 * call fills; each lambda then builds its line from fields of those objects. Run catches
 * SoapException, so a failing command prints its code and the device's detail text, and the later
 * commands still run. The words ssl and gui may appear anywhere among the arguments and are
 * removed before the positional values are counted.
 */
using System;
using System.Linq;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Connect;

namespace OpenApiSample
{
	/// <summary>
	/// Runs every command of the SDK once against a device (or the stand-in in stubs/device):
	///   mono OpenApiSample.exe address port user password [track trackPassword] [ssl] [gui]
	/// gui: the user and the department are asked in the CommonGUI dialogs.
	/// </summary>
	class Program
	{
		/// <summary>
		/// One session object is shared by every command and by LastError, so Login, Logout and the
		/// rest are issued on the object Connect was issued on.
		/// </summary>
		static SoapConnect2_0_0Impl session = new SoapConnect2_0_0Impl();

		static int Main(string[] args)
		{
			bool ssl = args.Contains("ssl");
			bool gui = args.Contains("gui");
			// Positional values: 4 means address, port, user and password, and 6 adds the
			// department name and password. For example, "host 80 u p ssl" gives 4 values with ssl
			// true.
			string[] values = args.Where(a => a != "ssl" && a != "gui").ToArray();
			if (values.Length != 4 && values.Length != 6)
			{
				Console.WriteLine("usage: mono OpenApiSample.exe address port user password [track trackPassword] [ssl] [gui]");
				// Exit code 2 is returned for a wrong argument count, before any command is
				// issued.
				return 2;
			}
			bool track = values.Length == 6;

			Run("Connect", () =>
			{
				// int.Parse throws FormatException for a non-numeric port, and Run catches only
				// SoapException, so that exception ends the program.
				var connection = new cConnectionInf { IPAddress = values[0], ComInf = new cComInf { Port = int.Parse(values[1]), Ssl = ssl, UserName = "", Password = "" } };
				var data = new cConnectOPData();
				// The inputs are the connection and two cComVersion objects with Major 2, and data
				// is the output object that the call fills.
				session.Execute("Connect", new object[] { connection, new cComVersion { Major = 2 }, new cComVersion { Major = 2 } }, new object[] { data });
				return "versions " + string.Join(", ", data.GetDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version
					.Select(v => v.ProtocolVersion.Major + "." + v.ProtocolVersion.Minor + " (" + v.ImplementVersion.Core + ")"))
					+ "; AuthType " + data.GetAuthCapaInf.AuthType + ", TrackType " + data.GetAuthCapaInf.TrackType;
			});
			Run("GetDevicePermanentSetting_Authentication", () =>
			{
				var setting = new cAuthParmanentInf();
				// The input is a one-element array holding null, and only the first of the two
				// output objects is read here.
				session.Execute("GetDevicePermanentSetting_Authentication", new object[1], new object[] { setting, new cAuthParmanentInf() });
				return "AuthType " + setting.AuthMode.AuthType + ", ListOn " + setting.AuthMode.ListOn + ", TrackType " + setting.TrackMode.TrackType;
			});
			Run("Login", () =>
			{
				// With gui, the type is NotSpecify and neither UserEnable nor TrackEnable is set,
				// so the names are asked for in the dialogs. Without gui, 6 values give All (user
				// and department) and 4 give Auth.
				var login = new cLoginInf
				{
					LoginType = gui ? "NotSpecify" : (track ? "All" : "Auth"),
					CommonGUIFlg = new cComCommonGUIFlg { UsingCommonGui = gui ? "LoopUsing" : "NotUse", UserTypeFilter = 0xF, ShowSaveCheck = true },
					LoginAuthInf = new cLoginAuthInf
					{
						UserEnable = !gui,
						User = new cUserInf { UserType = "User", UserName = values[2], Password = values[3] },
						TrackEnable = track && !gui,
						Track = new cTrackInf { Name = track ? values[4] : "", Password = track ? values[5] : "" }
					}
				};
				var data = new cLoginOPData();
				session.Execute("Login", new object[] { login }, new object[] { data });
				return "user dialog " + data.UserGUICloseCode + ", department dialog " + data.TrackGUICloseCode;
			});
			// Commands without output objects have only Execute's return value to print.
			Run("AuthKeyRefresh", () => session.Execute("AuthKeyRefresh", null, null).ToString());
			// The certificate is asked for only over SSL; on an HTTP session the connect tests
			// expect NO_SSL.
			if (ssl)
			{
				Run("Get_DevSSLCertificate", () =>
				{
					var certificate = new cTbsCertificateInf();
					session.Execute("Get_DevSSLCertificate", null, new object[] { certificate, new cTbsCertificateInf() });
					return certificate.Subject + ", valid " + certificate.Validity.notBefore + " - " + certificate.Validity.notAfter + ", serial " + certificate.SerialNumber;
				});
			}
			// Quotes mark where the device's detail text starts and ends.
			Run("Get_LastOpenAPIError", () => "\"" + LastError() + "\"");
			Run("Logout", () => session.Execute("Logout", null, null).ToString());
			Run("DisConnect", () => session.Execute("DisConnect", null, null).ToString());
			// The program returns 0 even when commands failed, so failures show only in the
			// printed lines.
			return 0;
		}

		/// <summary>
		/// Prints "command: result". On SoapException it prints the code and the device's detail
		/// text, which is fetched with a further Execute call, instead of stopping.
		/// </summary>
		static void Run(string command, Func<string> call)
		{
			try
			{
				Console.WriteLine(command + ": " + call());
			}
			catch (SoapException e)
			{
				Console.WriteLine(command + ": " + e.Code + " (device: \"" + LastError() + "\")");
			}
		}

		/// <summary>
		/// Fetches the device's detail of its last error through Get_LastOpenAPIError on the shared
		/// session.
		/// </summary>
		static string LastError()
		{
			var error = new cLastOpenAPIError();
			session.Execute("Get_LastOpenAPIError", null, new object[] { error });
			return error.ErrorDetails;
		}
	}
}
