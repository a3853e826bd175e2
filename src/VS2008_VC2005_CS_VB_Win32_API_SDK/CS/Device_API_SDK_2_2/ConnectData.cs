/*
 * Serializable data classes carry connection settings, device version and authentication
 * capability, login input and results, the last error text and certificate details. They nest by
 * field, so a root such as cConnectOPData reaches a leaf through a chain like ComInf then Port.
 * Every member is a public field. SdkSoapBase resolves dotted paths by exact, case-sensitive field
 * name, so renaming a field changes which paths resolve. When SdkSoapBase creates an object along
 * a path, it also fills each null class-typed field and leaves string and array fields null.
 */
using System;

namespace DRADEVIO.OpenApiSDK
{
	/// <summary>
	/// Connect、Login、Get_LastOpenAPIError、Get_DevSSLCertificate、
	/// GetDevicePermanentSetting_Authentication の I/F で使用するデータクラスです。
	/// </summary>
	/// <remarks>出力は [0] が値、[1] が同じ型の有無フラグ (true / 1 / "true")</remarks>
	[Serializable]
	public class cComVersion
	{
		/// <summary>
		/// Both parts are 16-bit. A value such as "40000" makes Convert.ChangeType throw, and
		/// SdkSoapBase.SetObjectValue then returns false instead of setting the field.
		/// </summary>
		public short Major;
		public short Minor;
	}

	/// <summary>
	/// Per-connection transport values: port, SSL switch, HTTP user name and password, and the SOAP
	/// timeout.
	/// </summary>
	[Serializable]
	public class cComInf
	{
		public int Port;
		public bool Ssl;
		public string UserName;
		public string Password;
		/// <summary>
		/// SOAP通信のタイムアウト(ms)。0は180000
		/// </summary>
		public int TimeOut;
	}

	[Serializable]
	public class cConnectionInf
	{
		/// <summary>
		/// 装置のIPアドレスまたはFQDN
		/// </summary>
		public string IPAddress;
		/// <summary>
		/// Uses the same cComInf type as cConnectOPData.ComInf, so both carry the same set of
		/// transport fields.
		/// </summary>
		public cComInf ComInf;
	}

	/// <summary>
	/// Holds two cDeviceVersionInf members and two cAuthCapability members of identical types,
	/// distinguished only by their Get prefix or ParaInf suffix.
	/// </summary>
	[Serializable]
	public class cConnectOPData
	{
		public cComInf ComInf;
		public cDeviceVersionInf GetDeviceVersionInf;
		public cDeviceVersionInf DeviceVersionParaInf;
		public cAuthCapability GetAuthCapaInf;
		public cAuthCapability AuthCapaParaInf;
	}

	/// <summary>
	/// cDeviceVersionInf, cOpenApiVersionInf and cSupportVersion each wrap a single field, so a
	/// path must name every level, e.g.
	/// cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ProtocolVersion.Major.
	/// </summary>
	[Serializable]
	public class cDeviceVersionInf
	{
		public cOpenApiVersionInf OpenApiVersionInf;
	}

	[Serializable]
	public class cOpenApiVersionInf
	{
		public cSupportVersion SupportVersion;
	}

	[Serializable]
	public class cSupportVersion
	{
		/// <summary>
		/// When SdkSoapBase.SetFieldValue writes a path through Version, it rebuilds that array
		/// with one element per value, so its length follows the data; ArraySize is a separate
		/// field and gets no value that way.
		/// </summary>
		public int ArraySize;
		public cOpenApiVersion[] Version;
	}

	[Serializable]
	public class cOpenApiVersion
	{
		/// <summary>
		/// The protocol version is numeric (two shorts), while the implementation version is held
		/// as free-form strings.
		/// </summary>
		public cComVersion ProtocolVersion;
		public cImplementVersion ImplementVersion;
	}

	[Serializable]
	public class cImplementVersion
	{
		public string Core;
		public string DeviceCustomize;
	}

	[Serializable]
	public class cAuthCapability
	{
		/// <summary>
		/// "None" は認証なし
		/// </summary>
		public string AuthType;
		/// <summary>
		/// These flags line up with the Public and BoxAdmin user types that the login classes name
		/// as strings.
		/// </summary>
		public bool Public;
		public bool BoxAdmin;
		/// <summary>
		/// "None"、"OnWithUserAuthentication"、"Password" など
		/// </summary>
		public string TrackType;
	}

	[Serializable]
	public class cLoginInf
	{
		/// <summary>
		/// "All"、"Auth"、"NotSpecify"
		/// </summary>
		public string LoginType;
		/// <summary>
		/// The UserTypeFilter bits in this class have the same values as the UserType enum in
		/// CommonGUI, so one mask selects the same types in both.
		/// </summary>
		public cComCommonGUIFlg CommonGUIFlg;
		public cLoginAuthInf LoginAuthInf;
	}

	[Serializable]
	public class cComCommonGUIFlg
	{
		/// <summary>
		/// "NotUse"、"Using"、"LoopUsing"
		/// </summary>
		public string UsingCommonGui;
		/// <summary>
		/// 0x1 User、0x2 Admin、0x4 Public、0x8 BoxAdmin
		/// </summary>
		public int UserTypeFilter;
		public bool ShowSaveCheck;
		public bool UserChecked;
		public string Title;
		public string Language;
	}

	[Serializable]
	public class cLoginAuthInf
	{
		/// <summary>
		/// Each Enable flag goes with the object that follows it: UserEnable with User and
		/// TrackEnable with Track.
		/// </summary>
		public bool UserEnable;
		public cUserInf User;
		public bool TrackEnable;
		public cTrackInf Track;
	}

	[Serializable]
	public class cUserInf
	{
		/// <summary>
		/// "User"、"Admin"、"Public"、"BoxAdmin"
		/// </summary>
		public string UserType;
		public string UserName;
		public string Password;
	}

	[Serializable]
	public class cTrackInf
	{
		public string Name;
		public string Password;
	}

	[Serializable]
	public class cLoginOPData
	{
		/// <summary>
		/// "NOTOPENED"、"IDOK"、"IDCANCEL"
		/// </summary>
		public string UserGUICloseCode;
		public string TrackGUICloseCode;
		/// <summary>
		/// Per-dialog save choices, one for the user login and one for the department (track)
		/// login.
		/// </summary>
		public bool SaveUserPass;
		public bool SaveTrackPass;
		public cLoginAuthInf LoginAuthInf;
	}

	[Serializable]
	public class cLastOpenAPIError
	{
		public string ErrorDetails;
	}

	[Serializable]
	public class cTbsCertificateInf
	{
		/// <summary>
		/// Certificate fields are kept as text apart from the integer Version and the raw public
		/// key bytes.
		/// </summary>
		public int Version;
		public string SerialNumber;
		public string Signature;
		public string SignatureAlgorithm;
		public string Issuer;
		public cValidity Validity;
		public string Subject;
		public cSubjectPublicKeyInfo SubjectPublicKeyInfo;
		public string SignatureValue;
	}

	[Serializable]
	public class cValidity
	{
		public string notBefore;
		public string notAfter;
	}

	[Serializable]
	public class cSubjectPublicKeyInfo
	{
		public string Algorithm;
		/// <summary>
		/// SdkSoapBase leaves array fields null when it creates an object, so this stays null until
		/// a value is written.
		/// </summary>
		public byte[] SubjectPublicKey;
		public int IssuerUniqueID;
		public int SubjectUniqueID;
		public int Extension;
	}

	/// <summary>
	/// Groups the common, authentication and tracking settings into three nested objects.
	/// </summary>
	[Serializable]
	public class cAuthParmanentInf
	{
		public cCommonMode CommonMode;
		public cAuthMode AuthMode;
		public cTrackMode TrackMode;
	}

	[Serializable]
	public class cCommonMode
	{
		public string LimitAction;
		public bool NoAuthPrintOn;
		public bool NoAuthPullScanOn;
	}

	[Serializable]
	public class cAuthMode
	{
		public string AuthType;
		public bool ListOn;
		public bool AssignedAuthUser;
		public bool PublicUser;
		public bool BoxAdmin;
		public cServerSetting ServerSetting;
	}

	[Serializable]
	public class cServerSetting
	{
		public string ServerType;
		public string ActiveDirectoryDomain;
		public string NtlmDomain;
		public string NdsTree;
		public string NdsContext;
		public cFunctionLimit FunctionLimit;
	}

	[Serializable]
	public class cFunctionLimit
	{
		/// <summary>
		/// One switch per device function: copy, scan, fax, box and print.
		/// </summary>
		public bool Copy;
		public bool Scan;
		public bool Fax;
		public bool Box;
		public bool Print;
	}

	[Serializable]
	public class cTrackMode
	{
		public string TrackType;
	}
}
