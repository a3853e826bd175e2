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
}
