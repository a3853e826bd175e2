/*
 * Tests login through the SDK's dialogs by answering them from a Windows Forms timer on the thread
 * that calls Sdk.Login. Each test arms Answer with one step per expected dialog inside a using
 * block, so the timer is disposed once Login returns. A step fills named text boxes and clicks a
 * named button. The assertions then check the close codes and the user data that the login
 * reports.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Connect;
using Xunit;

namespace OpenApiSDK.Tests
{
	/// <summary>Login through the dialogs; the test answers each dialog the SDK opens.</summary>
	[Collection("device")]
	public class CommonGuiTests
	{
		readonly Devices devices;

		public CommonGuiTests(Devices devices)
		{
			this.devices = devices;
		}

		/// <summary>Runs one step for each dialog that opens on this thread, in order; cancels any dialog past them.</summary>
		static Timer Answer(params Action<Form>[] steps)
		{
			// A Windows Forms timer ticks through the message loop of the thread that created it,
			// so here it fires while a dialog is pumping messages. It polls every 100 ms.
			var timer = new Timer { Interval = 100 };
			Form last = null;
			int n = 0;
			timer.Tick += delegate
			{
				// The newest open form is taken as the dialog. The variable last keeps a form from
				// being answered again on later ticks while it is still open.
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
				if (form != null && form != last && form.Visible)
				{
					// Dialogs beyond the given steps are answered with Cancel, so an unexpected
					// dialog closes instead of waiting forever.
					last = form;
					(n < steps.Length ? steps[n++] : Press("Cancel"))(form);
				}
			};
			timer.Start();
			return timer;
		}

		static Control Find(Form form, string name)
		{
			// Searches nested controls too, and throws IndexOutOfRangeException when no control
			// has the name.
			return form.Controls.Find(name, true)[0];
		}

		static Action<Form> Press(string button, params string[] fields)
		{
			return form =>
			{
				// The fields are name/value pairs. For example, Press("OK", "UserName", "user1",
				// "Password", "pass1") sets two boxes and then clicks OK.
				for (int i = 0; i < fields.Length; i += 2)
				{
					Find(form, fields[i]).Text = fields[i + 1];
				}
				((Button)Find(form, button)).PerformClick();
			};
		}

		static cLoginInf UserDialog(string gui)
		{
			// Uses type Auth with no user or department passed, so both enable flags are false and
			// the dialog must supply the user.
			cLoginInf inf = Sdk.LoginInf("Auth", gui, null, null, null, null);
			inf.CommonGUIFlg.Title = "Sign in";
			return inf;
		}

		[Fact]
		public void Login_ThroughTheUserDialog_OkLogsInAndCancelDoesNot()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			string title = null;
			cLoginOPData data;
			// The title is captured to check that CommonGUIFlg.Title reaches the dialog.
			using (Answer(form => { title = form.Text; Press("OK", "UserName", "user1", "Password", "pass1")(form); }))
			{
				data = Sdk.Login(session, UserDialog("Using"));
			}
			Assert.Equal("Sign in", title);
			Assert.Equal("IDOK", data.UserGUICloseCode);
			Assert.Equal("user1", data.LoginAuthInf.User.UserName);
			Assert.Equal("User", data.LoginAuthInf.User.UserType);
			Assert.True(data.LoginAuthInf.UserEnable);

			session = Sdk.Connect(devices.Http);
			using (Answer(Press("Cancel")))
			{
				Assert.Equal("IDCANCEL", Sdk.Login(session, UserDialog("Using")).UserGUICloseCode);
			}
			// A cancelled dialog leaves no login, so Logout reports NO_NEED_LOGOUT.
			Assert.Equal(SoapException.ErrorCode.NO_NEED_LOGOUT, Sdk.Fails(session, "Logout", null, null));
		}

		[Fact]
		public void Login_LoopUsing_AsksAgainAfterAWrongPassword()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			cLoginOPData data;
			// With LoopUsing, the wrong password brings the dialog back. The second step answers
			// it as Admin, and that type then shows in the result.
			using (Answer(Press("OK", "UserName", "user1", "Password", "wrong"), Press("OK", "UserType", "Admin", "Password", "12345678")))
			{
				data = Sdk.Login(session, UserDialog("LoopUsing"));
			}
			Assert.Equal("IDOK", data.UserGUICloseCode);
			Assert.Equal("Admin", data.LoginAuthInf.User.UserType);
		}

		[Fact]
		public void Login_All_AsksForTheDepartmentPasswordOnly()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http);
			int names = -1;
			cLoginOPData data;
			// The user is given, so only the department dialog is answered. The variable names
			// records how many TrackName boxes it has, and the test expects none.
			using (Answer(form => { names = form.Controls.Find("TrackName", true).Length; Press("OK", "Password", "1111")(form); }))
			{
				data = Sdk.Login(session, Sdk.LoginInf("All", "Using", "user1", "pass1", null, null));
			}
			Assert.Equal(0, names);
			Assert.Equal("IDOK", data.TrackGUICloseCode);
			Assert.True(data.LoginAuthInf.TrackEnable);
		}
	}
}
