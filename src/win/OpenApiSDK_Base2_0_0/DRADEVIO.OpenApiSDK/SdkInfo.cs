using System;
using System.IO;
using Microsoft.Win32;

namespace DRADEVIO.OpenApiSDK
{
	/// <summary>
	/// SDKの設置場所と設定値
	/// </summary>
	/// <remarks>設定はレジストリ HKEY_CURRENT_USER\Software\DRADEVIO\OpenApiSDK の DWORD 値
	/// (Mono ではファイル ~/.mono/registry に保存される)</remarks>
	public class SdkInfo
	{
		private const string SETTING_KEY = "Software\\DRADEVIO\\OpenApiSDK";

		/****************************************/
		/*	Function	:	GetOpenApiCodeBase		*/
		/*	ClassName	:	SdkInfo					*/
		/*	return		:	string	:	SDKアセンブリのフォルダ(区切り文字で終わる)	*/
		/*	Comment		:	シャドウコピーされていても元のフォルダを返す	*/
		/****************************************/
		public static string GetOpenApiCodeBase()
		{
			return Path.GetDirectoryName(new Uri(typeof(SdkInfo).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;
		}

		/****************************************/
		/*	Function	:	GetValue				*/
		/*	ClassName	:	SdkInfo					*/
		/*	return		:	object	:	DWORD値(int)、なければnull	*/
		/****************************************/
		public static object GetValue(string strName)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTING_KEY))
			{
				object obj = (key == null) ? null : key.GetValue(strName);
				return (obj is int) ? obj : null;
			}
		}

		/// <summary>
		/// 設定 SimWin が0以外: シミュレータ(接続のたびにWSDLを取り直す)
		/// </summary>
		public static bool IsSimWin()
		{
			object obj = GetValue("SimWin");
			return obj != null && (int)obj != 0;
		}

		/// <summary>
		/// 設定 Debug が0以外: デバッグ動作
		/// </summary>
		public static bool IsDebug()
		{
			object obj = GetValue("Debug");
			return obj != null && (int)obj != 0;
		}
	}
}
