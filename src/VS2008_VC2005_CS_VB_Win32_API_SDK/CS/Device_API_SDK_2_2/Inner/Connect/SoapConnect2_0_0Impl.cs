using System;
using DRADEVIO.OpenApiSDK.Inner.Base;

namespace DRADEVIO.OpenApiSDK.Inner.Connect
{
	/// <summary>
	/// SoapConnect2_0_0Impl に対する構造体を定義しています。
	/// </summary>
	/// <remarks>SoapConnect2_0_0Impl の I/F の引数にこれらの型が使用されています</remarks>
	[Serializable]
	public struct sCapabilityNotification
	{
		/// <summary>
		/// Notificationが使用できるWSDLのメジャーバージョン
		/// </summary>
		public string wsdlMajorVer;
		/// <summary>
		/// Notificationが使用できるWSDLのマイナーバージョン
		/// </summary>
		public string wsdlMinorVer;
		/// <summary>
		/// 通知先URLが暗号化(HTTPS:true、HTTP:false)かどうかを表すフラグ
		/// </summary>
		public bool IsSSL;
		/// <summary>
		/// 通知先ポート番号
		/// </summary>
		public int PortNo;
	}
	/// <summary>
	/// SoapConnect2_0_0Impl に対する構造体を定義しています。
	/// </summary>
	/// <remarks>SoapConnect2_0_0Impl の I/F の引数にこれらの型が使用されています</remarks>
	[Serializable]
	public struct sGetFileInf
	{
		public string Type;
		public short Major;
		public short Minor;
	}
	/// <summary>
	/// SoapConnect2_0_0Impl に対する構造体を定義しています。
	/// </summary>
	/// <remarks>SoapConnect2_0_0Impl の I/F の引数にこれらの型が使用されています</remarks>
	[Serializable]
	public struct sGetFileResult
	{
		public string FileName;
		public string theSignedForm;
	}
	/// <summary>
	/// SoapConnect2_0_0Impl に対する構造体を定義しています。
	/// </summary>
	/// <remarks>SoapConnect2_0_0Impl の I/F の引数にこれらの型が使用されています</remarks>
	[Serializable]
	public struct sTrackInfo
	{
		/// <summary>
		/// 入力トラック名
		/// </summary>
		public string TrackName;
		/// <summary>
		/// 入力パスワード
		/// </summary>
		public string Password;
	}
	/// <summary>
	/// SDKの利用者が作成する、OpenAPI 2.0.0 の接続クラスです。
	/// </summary>
	/// <remarks>SoapConnect のコマンドに、Login で送る Get_AuthCapability と ConfirmTrack を加えます</remarks>
	public class SoapConnect2_0_0Impl : SoapConnect
	{
		protected Command[] ImplCommandTbl;

		/****************************************/
		/*	Function	:	SoapConnect2_0_0Impl	*/
		/*	ClassName	:	SoapConnect2_0_0Impl	*/
		/*				Constructor					*/
		/*	Param		:	なし					*/
		/****************************************/
		public SoapConnect2_0_0Impl()
		{
			// The size 2 must equal the number of commands assigned below; a third command needs a
			// larger array.
			this.ImplCommandTbl = new Command[2];

			// This command takes no inputs and returns four AuthCapability values.
			this.ImplCommandTbl[0] =
				new Command
				("Get_AuthCapability",
				"GetAuthCapability",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,4] {{"cAuthCapability.AuthType","cAuthCapability.Public","cAuthCapability.BoxAdmin","cAuthCapability.TrackType"},
									{"","","",""}},
				new string[2,4] {{"AuthCapability.AuthType","AuthCapability.Public","AuthCapability.BoxAdmin","AuthCapability.TrackType"},
									{"","","",""}},
				false);
			this.ImplCommandTbl[1] =
				new Command
				("ConfirmTrack",
				"ConfirmTrack",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"sTrackInfo.TrackName","sTrackInfo.Password"},
									{"",""}},
				new string[2,2] {{"TrackName","Password"},
									{"",""}},
				new string[2,2] {{"short",""},
									{"",""}},
				new string[2,2] {{"TrackID",""},
									{"",""}},
				false);
			// Registration must come after both table entries are filled, or the registered table
			// would still hold null slots.
			SoapContainer.RegiestCommandTbl(ref ImplCommandTbl, this);
		}
	}
}
