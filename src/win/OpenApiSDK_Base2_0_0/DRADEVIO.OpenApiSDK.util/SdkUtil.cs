/*
 * Resolves a per-user SDK folder under the local application data folder, creating it if needed.
 */
using System;
using System.IO;

namespace DRADEVIO.OpenApiSDK.util
{
	public class SdkUtil
	{
		/****************************************/
		/*	Function	:	GetLocalApplicationDataDirectory	*/
		/*	ClassName	:	SdkUtil					*/
		/*	Param		:	strPath	:	SDKのローカルアプリケーションデータフォルダ	*/
		/*	return		:	bool	:	フォルダを用意できなければfalse	*/
		/****************************************/
		public static bool GetLocalApplicationDataDirectory(ref string strPath)
		{
			try
			{
				string strDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DRADEVIO", "OpenApiSDK");
				// Does nothing when the folder already exists. Any failure here or above leaves
				// strPath unchanged and returns false.
				Directory.CreateDirectory(strDir);
				strPath = strDir;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
