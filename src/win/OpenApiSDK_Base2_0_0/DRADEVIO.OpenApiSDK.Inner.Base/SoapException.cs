/*
 * Signals a failed SDK command. It carries an ErrorCode and a message derived from that code, and
 * can wrap the exception that caused the failure.
 */
using System;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// SDKのコマンドが失敗したことを表す例外。Code でエラーの種類を返す
	/// </summary>
	[Serializable]
	public class SoapException : Exception
	{
		/// <summary>
		/// Member names double as message text for every code not handled in GetMessage, so
		/// renaming a member changes the message callers see.
		/// </summary>
		public enum ErrorCode
		{
			FAILED,
			ARGUMENT_ERROR,
			OUTPUT_ARGUMENT_ERROR,
			ADDRESS_ERROR,
			FILE_ERROR,
			OLD_VERSION,
			GET_AUTH_CAPABILITY_FAILED,
			AUTHENTICATION_TYPE_ERROR,
			LOGIN_PARA_FAILED,
			LOGIN_FAILED,
			ALREADY_LOGIN,
			NO_NEED_LOGOUT,
			NO_SSL,
			PROXY_COMMAND_ERROR,
			CONNECTION_TIMEOUT,
			PROXY_OTHER_ERROR
		}

		/// <summary>
		/// エラーの種類
		/// </summary>
		public readonly ErrorCode Code;

		public SoapException(ErrorCode code)
			: this(code, null)
		{
		}

		public SoapException(ErrorCode code, Exception inner)
			: base(GetMessage(code), inner)
		{
			Code = code;
		}

		/****************************************/
		/*	Function	:	GetMessage				*/
		/*	ClassName	:	SoapException			*/
		/*	Param		:	code	:	エラーの種類		*/
		/*	return		:	string					*/
		/*	Comment		:	呼び出し側が比較するメッセージ	*/
		/****************************************/
		private static string GetMessage(ErrorCode code)
		{
			// The three proxy and timeout codes get fixed text. Any other code uses its enum name,
			// so ErrorCode.LOGIN_FAILED yields the message LOGIN_FAILED.
			switch (code)
			{
				case ErrorCode.PROXY_COMMAND_ERROR:
					return "Proxy command Error";
				case ErrorCode.CONNECTION_TIMEOUT:
					return "Connection Timeout";
				case ErrorCode.PROXY_OTHER_ERROR:
					return "Proxy other Error";
			}
			return code.ToString();
		}
	}
}
