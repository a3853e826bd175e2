/*
 * Builds and shows modal Windows Forms dialogs for user authentication and department login. The
 * entered values go back through ref parameters only when the user presses OK. Each public method
 * creates a form with NewDialog, stacks labelled rows with AddRow, finishes with AddSaveCheck and
 * runs ShowDialog, which disposes the form. Each layout helper uses the current client height as
 * its top and then enlarges the form, so the call order fixes the row order. Filter bits choose
 * which user types, rows and checkboxes appear.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DRADEVIO.OpenApiSDK.CommonGUI
{
	/// <summary>
	/// ユーザー種別 (値は kmcomGuiOpenUserAuthentication のフィルタのビット)
	/// </summary>
	public enum UserType
	{
		/// <summary>
		/// Each value is a single bit, so several types can be combined in lFilter and tested with
		/// &amp;.
		/// </summary>
		USERTYPE_USER = 0x1,
		USERTYPE_ADMIN = 0x2,
		USERTYPE_PUBLIC = 0x4,
		USERTYPE_BOXADMIN = 0x8
	}

	/// <summary>
	/// ユーザー認証・部門管理の共通ダイアログ (Windows Forms のモーダルダイアログ)
	/// </summary>
	public class CommonGUI
	{
		/// <summary>
		/// USER_SAVE_CHECK and DEPT_SAVE_CHECK show the save checkbox in their dialogs, and
		/// DEPT_NAME_PASSWORD adds the department name row. Any department filter without 0x1 shows
		/// only the password row.
		/// </summary>
		private const long USER_SAVE_CHECK = 0x40;
		private const long DEPT_NAME_PASSWORD = 0x1;
		private const long DEPT_SAVE_CHECK = 0x00100000;

		/// <summary>
		/// In this class, m_strPath and m_strHelpFile appear only in the debug trace written by
		/// ShowDialog.
		/// </summary>
		private bool m_bDebug;
		private string m_strPath;		// 共通GUIのデータフォルダ
		private string m_strHelpFile;

		public CommonGUI(bool bDebug, string strPath)
		{
			m_bDebug = bDebug;
			m_strPath = strPath;
		}

		public void SetHelpFile(string strHelpFile)
		{
			m_strHelpFile = strHelpFile;
		}

		/****************************************/
		/*	Function	:	kmcomGuiOpenUserAuthentication	*/
		/*	ClassName	:	CommonGUI				*/
		/*	Param		:	lFilter	:	選べるユーザー種別(UserTypeのビット)、0x40 保存チェック	*/
		/*				:	iReserved	:	予約(0)			*/
		/*				:	eUserType, strUserName, strPassword, bChecked	:	初期値と入力結果	*/
		/*				:	strLanguage	:	表示言語(この実装は英語のみ)	*/
		/*				:	strTitle	:	空でなければダイアログのタイトル	*/
		/*	return		:	bool	:	OKならtrue、キャンセルならfalse	*/
		/****************************************/
		public bool kmcomGuiOpenUserAuthentication(long lFilter, int iReserved, ref UserType eUserType, ref string strUserName, ref string strPassword, ref bool bChecked, string strLanguage, string strTitle)
		{
			Form dlg = NewDialog("User Authentication", strTitle);
			ComboBox cmbUserType = new ComboBox();
			cmbUserType.Name = "UserType";
			cmbUserType.DropDownStyle = ComboBoxStyle.DropDownList;
			ArrayList arUserType = new ArrayList();
			// The fixed array order sets the combo order. arUserType holds the offered types index
			// for index with the combo items, so SelectedIndex maps back to an enum value.
			foreach (UserType type in new UserType[] { UserType.USERTYPE_USER, UserType.USERTYPE_ADMIN, UserType.USERTYPE_PUBLIC, UserType.USERTYPE_BOXADMIN })
			{
				if ((lFilter & (long)type) != 0)
				{
					arUserType.Add(type);
					// Strips the prefix, e.g. USERTYPE_ADMIN is listed as "ADMIN".
					cmbUserType.Items.Add(type.ToString().Substring("USERTYPE_".Length));
				}
			}
			TextBox txtUserName = NewTextBox("UserName", strUserName, false);
			TextBox txtPassword = NewTextBox("Password", strPassword, true);
			AddRow(dlg, "User type", cmbUserType);
			AddRow(dlg, "User name", txtUserName);
			AddRow(dlg, "Password", txtPassword);
			CheckBox chkSave = AddSaveCheck(dlg, bChecked, (lFilter & USER_SAVE_CHECK) != 0);
			// Attached before SelectedIndex is set, so the initial selection already applies the
			// rules: Admin disables the name box, and Public disables both name and password.
			cmbUserType.SelectedIndexChanged += delegate(object sender, EventArgs e)
			{
				UserType selected = (UserType)arUserType[cmbUserType.SelectedIndex];
				txtUserName.Enabled = (selected == UserType.USERTYPE_USER);
				txtPassword.Enabled = (selected != UserType.USERTYPE_PUBLIC);
			};
			// IndexOf gives -1 when eUserType is not offered, so the first item is chosen; e.g.
			// filter 0x6 with USERTYPE_USER selects ADMIN. If the filter holds none of the four
			// bits, the list is empty and setting index 0 throws ArgumentOutOfRangeException.
			cmbUserType.SelectedIndex = Math.Max(0, arUserType.IndexOf(eUserType));

			// On cancel, every ref parameter keeps the value the caller passed in.
			if (ShowDialog(dlg) == false)
			{
				return false;
			}
			eUserType = (UserType)arUserType[cmbUserType.SelectedIndex];
			// Disabled fields return empty strings, so an Admin login always returns a blank user
			// name.
			strUserName = txtUserName.Enabled ? txtUserName.Text : "";
			strPassword = txtPassword.Enabled ? txtPassword.Text : "";
			bChecked = chkSave.Checked;
			return true;
		}

		/****************************************/
		/*	Function	:	kmcomGuiOpenDeptManagement	*/
		/*	ClassName	:	CommonGUI				*/
		/*	Param		:	lFilter	:	0x1 部門名とパスワード、0x10 パスワードのみ、0x00100000 保存チェック	*/
		/*				:	iReserved	:	予約(0)			*/
		/*				:	strTrackName, strPassword, bChecked	:	初期値と入力結果	*/
		/*				:	strLanguage	:	表示言語(この実装は英語のみ)	*/
		/*				:	strTitle	:	空でなければダイアログのタイトル	*/
		/*	return		:	bool	:	OKならtrue、キャンセルならfalse	*/
		/****************************************/
		public bool kmcomGuiOpenDeptManagement(long lFilter, int iReserved, ref string strTrackName, ref string strPassword, ref bool bChecked, string strLanguage, string strTitle)
		{
			Form dlg = NewDialog("Department Management", strTitle);
			bool bName = (lFilter & DEPT_NAME_PASSWORD) != 0;
			TextBox txtTrackName = NewTextBox("TrackName", strTrackName, false);
			TextBox txtPassword = NewTextBox("Password", strPassword, true);
			// The name box is created either way but added only with the name bit; without it the
			// method returns an empty department name.
			if (bName == true)
			{
				AddRow(dlg, "Department", txtTrackName);
			}
			AddRow(dlg, "Password", txtPassword);
			CheckBox chkSave = AddSaveCheck(dlg, bChecked, (lFilter & DEPT_SAVE_CHECK) != 0);

			if (ShowDialog(dlg) == false)
			{
				return false;
			}
			strTrackName = bName ? txtTrackName.Text : "";
			// The password row is always shown, so its text is always returned.
			strPassword = txtPassword.Text;
			bChecked = chkSave.Checked;
			return true;
		}

		private Form NewDialog(string strCaption, string strTitle)
		{
			Form dlg = new Form();
			// A null or empty title falls back to the caption passed by each dialog method.
			dlg.Text = (strTitle != null && strTitle != "") ? strTitle : strCaption;
			dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
			dlg.StartPosition = FormStartPosition.CenterScreen;
			dlg.MaximizeBox = false;
			dlg.MinimizeBox = false;
			// Starts at height 12, which becomes the top margin above the first AddRow.
			dlg.ClientSize = new Size(300, 12);
			return dlg;
		}

		private static TextBox NewTextBox(string strName, string strText, bool bPassword)
		{
			TextBox txt = new TextBox();
			txt.Name = strName;
			txt.Text = strText;
			if (bPassword == true)
			{
				txt.PasswordChar = '*';
			}
			return txt;
		}

		/// <summary>
		/// ラベル付きの入力欄を1行追加する
		/// </summary>
		private static void AddRow(Form dlg, string strLabel, Control control)
		{
			// For the first row y is 12: the label goes at 15, the control at 12, and the height
			// becomes 42, so the next row starts at 42.
			int y = dlg.ClientSize.Height;
			Label label = new Label();
			label.Text = strLabel;
			label.SetBounds(12, y + 3, 90, 20);
			control.SetBounds(108, y, 180, 22);
			dlg.Controls.Add(label);
			dlg.Controls.Add(control);
			dlg.ClientSize = new Size(300, y + 30);
		}

		/// <summary>
		/// 保存チェック(表示しないときも値は保持)とOK・キャンセルボタンを追加する
		/// </summary>
		private static CheckBox AddSaveCheck(Form dlg, bool bChecked, bool bVisible)
		{
			int y = dlg.ClientSize.Height;
			CheckBox chkSave = new CheckBox();
			chkSave.Name = "Save";
			chkSave.Text = "Save password";
			chkSave.Checked = bChecked;
			// A hidden checkbox still holds bChecked, and the user cannot change it, so the
			// caller's value comes back unchanged.
			chkSave.Visible = bVisible;
			chkSave.SetBounds(108, y, 180, 22);
			dlg.Controls.Add(chkSave);
			// Only a visible checkbox takes vertical space. After three rows (height 102) the
			// buttons sit at 138 and the form ends at 175; with the checkbox hidden, they sit at
			// 108 and the form ends at 145.
			if (bVisible == true)
			{
				y += 30;
			}
			Button btnOK = new Button();
			btnOK.Name = "OK";
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(132, y + 6, 75, 25);
			Button btnCancel = new Button();
			btnCancel.Name = "Cancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(213, y + 6, 75, 25);
			dlg.Controls.Add(btnOK);
			dlg.Controls.Add(btnCancel);
			// Enter presses OK and Escape presses Cancel.
			dlg.AcceptButton = btnOK;
			dlg.CancelButton = btnCancel;
			dlg.ClientSize = new Size(300, y + 43);
			return chkSave;
		}

		private bool ShowDialog(Form dlg)
		{
			// The using block disposes the form whatever the result, so a form built by NewDialog
			// can be shown only once.
			using (dlg)
			{
				DialogResult result = dlg.ShowDialog();
				if (m_bDebug == true)
				{
					Trace.WriteLine("CommonGUI " + dlg.Text + " : " + result + " (" + m_strPath + ", " + m_strHelpFile + ")");
				}
				// Any result other than OK, including closing from the title bar, is reported as
				// cancel.
				return result == DialogResult.OK;
			}
		}
	}
}
