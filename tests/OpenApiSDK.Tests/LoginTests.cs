/*
 * Tests Login, AuthKeyRefresh, the permanent authentication settings, Logout and DisConnect
 * against the shared device processes, and against extra ones started with a config file or a
 * timeout scale. Each test connects a session of its own first. Successful calls are checked for
 * 0, and failures by error code and by the device's detail text from Get_LastOpenAPIError. One
 * test writes DummySimWinFlag into the SDK's registry settings key and deletes it in finally, so
 * later tests don't see it.
 */
using System.Threading;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Connect;
using Microsoft.Win32;
using Xunit;

namespace OpenApiSDK.Tests
{
	[Collection("device")]
	public class LoginTests
	{
		readonly Devices devices;

		public LoginTests(Devices devices)
		{
			this.devices = devices;
		}

		[Fact]
		public void Login_UserThenUserAndTrack_AndTheSameUserAgainIsAlreadyLoggedIn()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			cLoginOPData data = Sdk.Login(session, Sdk.LoginInf("Auth", "NotUse", "user1", "pass1", null, null));
			// No dialog was used because UsingCommonGui is NotUse, so the close code is NOTOPENED.
			Assert.Equal("NOTOPENED", data.UserGUICloseCode);
			// A second login of the same user on the same session gives ALREADY_LOGIN.
			Assert.Equal(SoapException.ErrorCode.ALREADY_LOGIN, Sdk.Fails(session, "Login", new object[] { Sdk.LoginInf("Auth", "NotUse", "user1", "pass1", null, null) }, new cLoginOPData()));

			// A new session is used for the All login with department "design".
			data = Sdk.Login(Sdk.Connect(devices.Http), Sdk.LoginInf("All", "NotUse", "user1", "pass1", "design", "2222"));
			Assert.Equal("NOTOPENED", data.TrackGUICloseCode);
		}

		[Fact]
		public void Login_WithWrongPasswords_FailsWithTheDevicesDetail()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			// A wrong user password and a wrong department password both give LOGIN_FAILED, and
			// only the detail text tells them apart.
			Assert.Equal(SoapException.ErrorCode.LOGIN_FAILED, Sdk.Fails(session, "Login", new object[] { Sdk.LoginInf("Auth", "NotUse", "user1", "wrong", null, null) }, new cLoginOPData()));
			Assert.Equal("AuthIllegalPassword", Sdk.LastError(session));
			Assert.Equal(SoapException.ErrorCode.LOGIN_FAILED, Sdk.Fails(session, "Login", new object[] { Sdk.LoginInf("All", "NotUse", "user1", "pass1", "design", "1111") }, new cLoginOPData()));
			Assert.Equal("AuthIllegalTrackPassword", Sdk.LastError(session));
		}

		[Fact]
		public void Login_RefusesCombinationsTheDeviceCannotTake()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			// NotSpecify without dialogs gives an argument error.
			Assert.Equal(SoapException.ErrorCode.ARGUMENT_ERROR, Sdk.Fails(session, "Login", new object[] { Sdk.LoginInf("NotSpecify", "NotUse", "user1", "pass1", null, null) }, new cLoginOPData()));
			// On a device started from no-auth-device.json, the same Auth login fails with
			// LOGIN_PARA_FAILED.
			session = Sdk.Connect(devices.Start(Devices.Config("no-auth-device.json")));
			Assert.Equal(SoapException.ErrorCode.LOGIN_PARA_FAILED, Sdk.Fails(session, "Login", new object[] { Sdk.LoginInf("Auth", "NotUse", "user1", "pass1", null, null) }, new cLoginOPData()));
		}

		[Fact]
		public void AuthKeyRefresh_KeepsTheKeyAlive_AndSendsNothingUnderDummySimWinFlag()
		{
			// AuthKeys of this device live 60 * 0.04 = 2.4 s
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Start("--timeout-scale 0.04"));
			Sdk.Login(session, Sdk.LoginInf("Auth", "NotUse", "user1", "pass1", null, null));
			// Two refreshes 1.6 s apart take 3.2 s, longer than one 2.4 s lifetime, so their
			// success shows that each refresh extends the key.
			for (int i = 0; i < 2; i++)
			{
				Thread.Sleep(1600);
				Assert.Equal(0, session.Execute("AuthKeyRefresh", null, null));
			}
			// 2.6 s without a refresh exceeds the 2.4 s lifetime, so the key has expired.
			Thread.Sleep(2600);
			Assert.Equal(SoapException.ErrorCode.PROXY_COMMAND_ERROR, Sdk.Fails(session, "AuthKeyRefresh", null, null));
			Assert.Equal("AuthNotFoundAuthKey", Sdk.LastError(session));

			// This is the key that SdkInfo reads its DWORD settings from.
			RegistryKey settings = Registry.CurrentUser.CreateSubKey("Software\\DRADEVIO\\OpenApiSDK");
			settings.SetValue("DummySimWinFlag", 1, RegistryValueKind.DWord);
			try
			{
				// With the flag set, the refresh returns 0 although the key has expired.
				Assert.Equal(0, session.Execute("AuthKeyRefresh", null, null));
			}
			finally
			{
				settings.DeleteValue("DummySimWinFlag");
			}
		}

		[Fact]
		public void GetDevicePermanentSetting_Authentication_ReadsTheDevicesSettings()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			var setting = new cAuthParmanentInf();
			var present = new cAuthParmanentInf();
			// The input is one null element, and there are two output objects.
			Assert.Equal(0, session.Execute("GetDevicePermanentSetting_Authentication", new object[1], new object[] { setting, present }));
			Assert.Equal("StopJob", setting.CommonMode.LimitAction);
			Assert.True(setting.CommonMode.NoAuthPullScanOn);
			Assert.Equal("EXAMPLE", setting.AuthMode.ServerSetting.NtlmDomain);
			Assert.False(setting.AuthMode.ServerSetting.FunctionLimit.Fax);
			Assert.Equal("Password", setting.TrackMode.TrackType);
			// The second object holds other values, for example Fax true where the first has
			// false.
			Assert.True(present.AuthMode.ServerSetting.FunctionLimit.Fax);
		}

		[Fact]
		public void Logout_ThenDisConnect_EachOnlyOnce()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			Sdk.Login(session, Sdk.LoginInf("Auth", "NotUse", "user1", "pass1", null, null));
			Assert.Equal(0, session.Execute("Logout", null, null));
			// The second Logout gives NO_NEED_LOGOUT, and the second DisConnect gives
			// ADDRESS_ERROR.
			Assert.Equal(SoapException.ErrorCode.NO_NEED_LOGOUT, Sdk.Fails(session, "Logout", null, null));
			Assert.Equal(0, session.Execute("DisConnect", null, null));
			Assert.Equal(SoapException.ErrorCode.ADDRESS_ERROR, Sdk.Fails(session, "DisConnect", null, null));
		}
	}
}
