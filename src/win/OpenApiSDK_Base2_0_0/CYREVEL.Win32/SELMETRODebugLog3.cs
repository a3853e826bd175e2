/*
 * Sends debug text to System.Diagnostics.Trace, either as given or after string.Format, so it
 * reaches whatever trace listeners are configured.
 */
using System;
using System.Diagnostics;

namespace CYREVEL.Win32
{
	/// <summary>
	/// デバッグ出力 (OutputDebugString 相当を System.Diagnostics.Trace へ書く)
	/// </summary>
	public class SELMETRODebugLog3
	{
		public void OutputFormattedDebugString(string strMessage)
		{
			Trace.WriteLine(strMessage);
		}

		public void OutputFormattedDebugString(string strFormat, params object[] args)
		{
			// A malformed format or too few args makes string.Format throw before anything is
			// written.
			Trace.WriteLine(string.Format(strFormat, args));
		}
	}
}
