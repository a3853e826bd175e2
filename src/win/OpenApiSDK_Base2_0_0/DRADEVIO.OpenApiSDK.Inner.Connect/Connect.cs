/*
 * Opens a session to a device over SOAP, logs a user and an optional track in and out, and reports
 * errors and the device SSL certificate. The constructor registers eight command entries with
 * SoapContainer; Connect, Login, Logout, DisConnect and the other handlers then run them through
 * ProcessCommand by name. Per-session state lives in connectionInfo, loginInfo and openApiErrInfo,
 * each keyed by m_iRootObjHash. The fields strInStructNameSpace and strOutStructNameSpace are
 * shared, so each call that uses the inner structures sets them to the inner namespace first and
 * restores the outer one afterwards. Connect must run before Login, and Login before a device
 * Logout.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Net;
using System.IO;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.util;
using DRADEVIO.OpenApiSDK.CommonGUI;
using DRADEVIO.OpenApiSDK.Inner.Base;


namespace DRADEVIO.OpenApiSDK.Inner.Connect
{
	/// <summary>
	/// Handler class for connection-level commands. Each protected handler takes a command string
	/// plus input and output object arrays, and reads or writes their members by dotted path
	/// through GetObjectValue and SetObjectValue.
	/// </summary>
	public class SoapConnect:SdkSoapBase
	{
		/// <summary>
		/// Lifetime value sent as the single short TimeOut input of OpenAPILogin, both from Login
		/// and from the common-GUI login loop. The code sends it as 60 and does not convert it to
		/// any unit.
		/// </summary>
		protected readonly short sAUTHKEY_LIFETIME = 60;
		/// <summary>
		/// Command entries built once per instance and handed to SoapContainer. SearchCommandTbl
		/// and ProcessCommand find them there by their first string.
		/// </summary>
		protected Command[] ConnectCommandTbl;

		/****************************************/
		/*	Function	:	SoapConnect				*/
		/*	ClassName	:	SoapConnect				*/
		/*				Constructor					*/
		/*	Param		:	なし					*/
		/****************************************/
		public SoapConnect()
		{
			// The eight slots below are filled in order 0 to 7. Each entry starts with a lookup
			// name and a second name, for example "AuthKeyRefresh" and "ConfirmConnect". The
			// 2-by-N string arrays pair a first row of dotted member paths with a second row of
			// empty strings.
			this.ConnectCommandTbl = new Command[8];


			// Version query. Its two path arrays map the device's SupportVersionList fields onto
			// the cDeviceVersionInf members that GetOpenApiVersion later passes back to the
			// caller.
			this.ConnectCommandTbl[0] =
				new Command
				("GetOpenApiVersion",
				"GetOpenApiVersion",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2, 2] { { "", "" },
									{ "", "" } },
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,5]{{"cDeviceVersionInf.OpenApiVersionInf.SupportVersion.ArraySize",
									"cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ProtocolVersion.Major",
									"cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ProtocolVersion.Minor",
									"cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ImplementVersion.Core",
									"cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ImplementVersion.DeviceCustomize"},
									{"",
										"",
										"",
										"",
										""}},
				new string[2,5]{{"SupportVersionList.ArraySize",
							"SupportVersionList.SupportVersion.OpenApiVersion.ProtocolVersion.Major",
							"SupportVersionList.SupportVersion.OpenApiVersion.ProtocolVersion.Minor",
							"SupportVersionList.SupportVersion.OpenApiVersion.ImplementVersion.Core",
							"SupportVersionList.SupportVersion.OpenApiVersion.ImplementVersion.DeviceCustomize"},
									{"",
										"",
										"",
										"",
										""}},
				false);

			// Permanent-setting query whose third name, "Authentication", matches the RequestItem
			// pair in its first array. Its nineteen paths map each AuthSetting member onto the
			// matching cAuthParmanentInf member, position by position. Both rows must stay the
			// same length, 19 here.
			this.ConnectCommandTbl[1] =
				new Command
				("GetDevicePermanentSetting_Authentication",
				"GetDevicePermanentSetting",
				"Authentication",

				new string[2,2] {{"RequestItem","Authentication"},
									{"",""}},
				new string[2,1] {{""},
									{""}},
				new string[2,1] {{""},
									{""}},
				new string[2, 19] { { "cAuthParmanentInf.CommonMode.LimitAction",
									"cAuthParmanentInf.CommonMode.NoAuthPrintOn",
									"cAuthParmanentInf.CommonMode.NoAuthPullScanOn",
									"cAuthParmanentInf.AuthMode.AuthType",
									"cAuthParmanentInf.AuthMode.ListOn",
									"cAuthParmanentInf.AuthMode.AssignedAuthUser",
									"cAuthParmanentInf.AuthMode.PublicUser",
									"cAuthParmanentInf.AuthMode.BoxAdmin",
									"cAuthParmanentInf.AuthMode.ServerSetting.ServerType",
									"cAuthParmanentInf.AuthMode.ServerSetting.ActiveDirectoryDomain",
									"cAuthParmanentInf.AuthMode.ServerSetting.NtlmDomain",
									"cAuthParmanentInf.AuthMode.ServerSetting.NdsTree",
									"cAuthParmanentInf.AuthMode.ServerSetting.NdsContext",
									"cAuthParmanentInf.AuthMode.ServerSetting.FunctionLimit.Copy",
									"cAuthParmanentInf.AuthMode.ServerSetting.FunctionLimit.Scan",
									"cAuthParmanentInf.AuthMode.ServerSetting.FunctionLimit.Fax",
									"cAuthParmanentInf.AuthMode.ServerSetting.FunctionLimit.Box",
									"cAuthParmanentInf.AuthMode.ServerSetting.FunctionLimit.Print",
									"cAuthParmanentInf.TrackMode.TrackType"},
									{"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										""}},
				new string[2,19]{{"AuthSetting.CommonMode.LimitAction",
							"AuthSetting.CommonMode.NoAuthPrintOn",
							"AuthSetting.CommonMode.NoAuthPullScanOn",
							"AuthSetting.AuthMode.AuthType",
							"AuthSetting.AuthMode.ListOn",
							"AuthSetting.AuthMode.AssignedAuthUser",
							"AuthSetting.AuthMode.PublicUser",
							"AuthSetting.AuthMode.BoxAdmin",
							"AuthSetting.AuthMode.ServerSetting.ServerType",
							"AuthSetting.AuthMode.ServerSetting.ActiveDirectoryDomain",
							"AuthSetting.AuthMode.ServerSetting.NtlmDomain",
							"AuthSetting.AuthMode.ServerSetting.NdsTree",
							"AuthSetting.AuthMode.ServerSetting.NdsContext",
							"AuthSetting.AuthMode.ServerSetting.FunctionLimit.Copy",
							"AuthSetting.AuthMode.ServerSetting.FunctionLimit.Scan",
							"AuthSetting.AuthMode.ServerSetting.FunctionLimit.Fax",
							"AuthSetting.AuthMode.ServerSetting.FunctionLimit.Box",
							"AuthSetting.AuthMode.ServerSetting.FunctionLimit.Print",
							"AuthSetting.TrackMode.TrackType"},
								   {"","","","","","","","","","",
								"","","","","","","","",""}},
				false);
			// GetWsdl sends the major and minor version and a file type, and returns a file name
			// and a signed-form string. DownloadWsdl builds the temp file name from that signed
			// form.
			this.ConnectCommandTbl[2] =
				new Command
				("GetWsdl",
				"GetWsdl",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,3] {{"sGetFileInf.Major","sGetFileInf.Minor","sGetFileInf.Type"},
									{"","",""}},
				new string[2,3] {{"Version.Major","Version.Minor","Type"},
									{"","",""}},
				new string[2,2] {{"sGetFileResult.FileName","sGetFileResult.theSignedForm"},
									{"",""}},
				new string[2,2] {{"FileName","theSignedForm"},
									{"",""}},
				false);
			// Same shape as GetWsdl without the type field. DownloadConflict sends the stored
			// session version with it.
			this.ConnectCommandTbl[3] =
				new Command
				("GetConflictInfo",
				"GetConflictInfo",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"sGetFileInf.Major","sGetFileInf.Minor"},
									{"",""}},
				new string[2,2] {{"Version.Major","Version.Minor"},
									{"",""}},
				new string[2,2] {{"sGetFileResult.FileName","sGetFileResult.theSignedForm"},
									{"",""}},
				new string[2,2] {{"FileName","theSignedForm"},
									{"",""}},
				false);
			// Disconnect entry with no mapped members. DisConnect sends it only when the stored
			// application ID is nonzero.
			this.ConnectCommandTbl[4] =
				new Command
				("DisConnectStep1",
				"Disconnect",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				false);
			// The only entry whose last flag is true. Its input is a single short named TimeOut
			// and its output a single string named AuthKey, which matches the one-element arrays
			// that Login and UserAuthCommonGUI pass.
			this.ConnectCommandTbl[5] =
				new Command
				("OpenAPILogin",
				"Login",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"short",""},
									{"",""}},
				new string[2,2] {{"TimeOut","",},
									{"",""}},
				new string[2,2] {{"String",""},
									{"",""}},
				new string[2,2] {{"AuthKey",""},
									{"",""}},
				true);
			// Logout sends this with one-element empty arrays, and no member paths are mapped.
			this.ConnectCommandTbl[6] =
				new Command
				("Logout",
				"Logout",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				false);
			// Refresh entry that AuthKeyRefresh sends by the name "AuthKeyRefresh". Its second
			// name is "ConfirmConnect".
			this.ConnectCommandTbl[7] =
				new Command
				("AuthKeyRefresh",
				"ConfirmConnect",
				"",

				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				new string[2,2] {{"",""},
									{"",""}},
				false);
			// Registers the table, passing this instance, so that lookups such as
			// SearchCommandTbl("Exit_DeviceLock") can scan every registered table.
			SoapContainer.RegiestCommandTbl(ref ConnectCommandTbl, this);
		}

		/****************************************/
		/*	Function	:	Connect					*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	Connect					*/
		/****************************************/
		protected int Connect(string cmd, object[] objIn, object[] objOut)
		{
			// Stays null unless the address string fails to parse as an IP literal and DNS
			// resolution is needed.
			System.Net.IPHostEntry hs = null;
			short sMajor, sMinor;
			object obVersion;
			string[] arConflict;
			string strFilePath;

            // objIn[0] holds the connection data, objIn[1] the version stored for the session, and
            // objIn[2] the version used to request WSDL files. Only null and empty arrays are
            // rejected here.
            if (objIn == null)
            {
                throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR, null);
            }
            if (objIn.GetLength(0) == 0)
            {
                throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR, null);
            }

            // The input's assembly is used to resolve every outer structure type by name, so all
            // output objects must come from the same assembly as objIn[0].
            Assembly asmInput = Assembly.GetAssembly(objIn[0].GetType());
			object obval = null;
			// A missing IPAddress member is an ARGUMENT_ERROR. A present but empty one is an
			// ADDRESS_ERROR.
			if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.IPAddress", objIn[0], ref obval) == false)
			{
				m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (cConnectionInf.IPAddress)");		// パラメータのデータが足りない	
				throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
            if (obval.ToString().Length == 0)
            {
                throw new SoapException(SoapException.ErrorCode.ADDRESS_ERROR);
            }

			string strServer = obval.ToString();
			try
			{
				IPAddress.Parse(strServer);
			}
			catch (System.Exception)
			{
				try
				{
					// A resolution failure is logged and reported as ADDRESS_ERROR.
					hs = Dns.Resolve(obval.ToString());
				}
				catch (System.Exception e2)
				{
					m_debugLog.OutputFormattedDebugString(e2.Message);
					throw new SoapException(SoapException.ErrorCode.ADDRESS_ERROR);
				}
				try
				{
					// Each resolved address overwrites obval, so the last entry in AddressList is
					// the one later parsed into the endpoint. With two addresses A and B, B is
					// used.
					foreach (IPAddress hsAdderess in hs.AddressList)
					{
						obval = hsAdderess.ToString();
						m_debugLog.OutputFormattedDebugString("IP:" + obval.ToString());
					}
				}
				catch (System.Exception e3)
				{
					m_debugLog.OutputFormattedDebugString("Cannot Resolve FQDN→IP" + e3.Message);
				}
			}
			m_debugLog.OutputFormattedDebugString("Input Address:" + strServer);
			// The name as the caller typed it is stored, not the resolved address.
			connectionInfo.SetFQDNName(m_iRootObjHash, strServer);

			//バージョン整合性チェック
			obVersion = null;
			// The session version is read from objIn[1]. DownloadConflict later sends this stored
			// pair, while the WSDL download uses the pair from objIn[2].
			if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cComVersion.Major", objIn[1], ref obVersion) == false)
			{
				m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotConnectDeviceVersion)");		// パラメータのデータが足りない	
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			// The cast unboxes directly, so the Major member must be boxed as Int16; any other
			// boxed type throws InvalidCastException.
			connectionInfo.SetVersion_Major(m_iRootObjHash, (System.Int16)obVersion);
			obVersion = null;
			if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cComVersion.Minor", objIn[1], ref obVersion) == false)
			{
				m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotConnectDeviceVersion)");		// パラメータのデータが足りない	
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}

			connectionInfo.SetVersion_Minor(m_iRootObjHash, (System.Int16)obVersion);

			object obPort = null;
			// The port is kept boxed and only converted with Convert.ToInt32 when the endpoint is
			// built.
			if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.ComInf.Port", objIn[0], ref obPort) == false)
			{
				m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotGetPortNo)");		// パラメータのデータが足りない	
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}

			object obSSl = null;
			if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.ComInf.Ssl", objIn[0], ref obSSl) == false)
			{
				m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotGetSSLInfo)");		// パラメータのデータが足りない	
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			// Unboxed straight to bool, so Ssl must be a boolean member.
			connectionInfo.SetIsSSL(m_iRootObjHash, (bool)obSSl);

			{
				//ユーザー情報の登録
				object obval1 = null;
				if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.ComInf.UserName", objIn[0], ref obval1) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (cConnectionInf.ComInf.UserName)");		// パラメータのデータが足りない	
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				connectionInfo.SetUserName(m_iRootObjHash, obval1.ToString());

				obval1 = null;
				if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.ComInf.Password", objIn[0], ref obval1) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (cConnectionInf.ComInf.Password)");		// パラメータのデータが足りない	
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				connectionInfo.SetPassword(m_iRootObjHash, obval1.ToString());

				object obval2 = 0;
				if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectionInf.ComInf.TimeOut", objIn[0], ref obval2) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (cConnectionInf.ComInf.TimeOut)");		// パラメータのデータが足りない	
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				// The value is unboxed as int. A zero timeout means "use the default", so 0
				// becomes 180000; any other value, such as 30000, passes through unchanged.
				if ((int)obval2 == 0)
				{
					obval2 = 180000;
				}
				connectionInfo.SetSoapTimeout(m_iRootObjHash, (int)obval2);

				// Application ID 0 makes DisConnect skip the DisConnectStep1 command.
				connectionInfo.SetApplicationID(m_iRootObjHash, 0);

				{
					// The policy is created with true and its m_EVENT is wired to CertificateEVENT
					// before being stored for the session. Get_DevSSLCertificate later reads
					// certificate data from connectionInfo.
					SdkSoapBasePolicy soapBasePolicy = new SdkSoapBasePolicy(true);
					soapBasePolicy.m_EVENT += new EventHandler(CertificateEVENT);	// イベントハンドラの登録
					connectionInfo.SetSoapBasePolicy(m_iRootObjHash, soapBasePolicy);
					// The connected flag is set before any network work. The catch below resets it
					// to false for any exception thrown inside the try, then rethrows.
					connectionInfo.SetIsConnect(m_iRootObjHash, true);
					try
					{
						try
						{
							// obval is now either the literal address or the last resolved one. A
							// port outside the IPEndPoint range, or an unparsable address, becomes
							// ADDRESS_ERROR.
							connectionInfo.SetipServer(m_iRootObjHash, new System.Net.IPEndPoint(IPAddress.Parse(obval.ToString()), Convert.ToInt32(obPort)));
						}
						catch (System.Exception e)
						{
							m_debugLog.OutputFormattedDebugString(e.Message);
							throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ADDRESS_ERROR);
						}

						object objmjVersion = 0, objmnVersion = 0;
						// Unlike the stored version, these two are converted with Convert.ToInt16,
						// so any numeric boxed type within short range works.
						if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cComVersion.Major", objIn[2], ref objmjVersion) == false)
						{
							m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotConnectDeviceVersion)");
							throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
						}
						sMajor = Convert.ToInt16(objmjVersion);

						if (GetObjectValue(asmInput, GetOuterStructNameSpace(), "cComVersion.Minor", objIn[2], ref objmnVersion) == false)
						{
							m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Connect)    (CanNotConnectDeviceVersion)");		// パラメータのデータが足りない	
							throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
						}
						sMinor = Convert.ToInt16(objmnVersion);

						strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
						strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";

                        string strAppDataDir = "";
						// Returns -5 directly from inside the try, so the catch that clears the
						// connected flag does not run on this path.
						if (SdkUtil.GetLocalApplicationDataDirectory(ref strAppDataDir) == false)
						{
							// エラー処理
							return -5;
						}

						// Loads the zip assembly from the implementation directory now. A load
						// failure throws FAILED, which the catch turns into a disconnected state.
						ZipService zipService = new ZipService(GetZipAssemblyFile(), m_debugLog);

						// The lock is on the type object, so every SoapConnect instance in the
						// process shares the WSDL directory work below and the conflict work
						// later.
						lock (typeof(SoapConnect))
						{
							if (CreateDir(GetWsdlDir()) == false)
							{
								// エラー処理
								return -5;
							}
							// A download happens only when the version marker file is missing or
							// the simulator flag is on. Otherwise the WSDL files already on disk
							// are reused.
							if (HasUpdateWsdl(GetWsdlVersionFile()) == true)
							{
								// A non-null path is a zip already moved into the WSDL directory.
								// It is unpacked there and then deleted even when extraction
								// throws.
								strFilePath = DownloadWsdl(GetWsdlDir(), GetWsdlVersionFile(), sMajor, sMinor);
								if (strFilePath != null)
								{
									try
									{
										zipService.Extract(strFilePath, GetWsdlDir());
									}
									finally
									{
										System.IO.File.Delete(strFilePath);
									}
								}
							}
						}

						// The outer namespace is restored before the version and capability
						// queries, which fill caller-assembly types. The xmlChecker entry for this
						// session is removed and rebuilt, so a reconnect loads the freshly
						// extracted WSDL list.
						strInStructNameSpace = GetOuterStructNameSpace();
						strOutStructNameSpace = GetOuterStructNameSpace();
						// WSDL有効性判定クラスのセッション情報登録
						if (null == xmlChecker)
						{
							m_debugLog.OutputFormattedDebugString(" &&&&&&& Connect: Make new WSDL List !! &&&&&&&");
							BuildXmlValidChecker();
						}
						else
						{
							xmlChecker.Remove(m_iRootObjHash);
							BuildXmlValidChecker();
							m_debugLog.OutputFormattedDebugString(" $$$$$$$ Connect: Remake new WSDL List !! $$$$$$$");
						}
						//Version取得
						GetOpenApiVersion(asmInput, objOut);

                        //認証情報取得
                        GetAuthCapability(asmInput, objOut);

                        //矛盾解消ファイル取得

                        lock (typeof(SoapConnect))
						{
							// The conflict zip is fetched, unpacked and deleted on every connect.
							// The first extracted name, if any, is stored as the session's
							// conflict file name.
							strFilePath = DownloadConflict(GetConflictDir());
							try
							{
								arConflict = zipService.Extract(strFilePath, GetConflictDir());
								if (arConflict.Length > 0)
								{
									connectionInfo.SetConflictName(m_iRootObjHash, arConflict[0]);
								}
							}
							finally
							{
								System.IO.File.Delete(strFilePath);
							}

                        }
						// Echoes the effective settings to the caller, including the 180000
						// default timeout if zero was passed and the endpoint's port.
						SetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectOPData.ComInf.Ssl", ref objOut[0], connectionInfo.GetIsSSL(m_iRootObjHash));
						SetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectOPData.ComInf.Port", ref objOut[0], connectionInfo.GetipServer(m_iRootObjHash).Port);
						SetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectOPData.ComInf.UserName", ref objOut[0], connectionInfo.GetUserName(m_iRootObjHash));
						SetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectOPData.ComInf.Password", ref objOut[0], connectionInfo.GetPassword(m_iRootObjHash));
						SetObjectValue(asmInput, GetOuterStructNameSpace(), "cConnectOPData.ComInf.TimeOut", ref objOut[0], connectionInfo.GetSoapTimeout(m_iRootObjHash));
						return 0;
					}
					catch (System.Exception)
					{
						// Any failure from the endpoint step onward leaves the session marked not
						// connected, and the original exception continues upward.
						connectionInfo.SetIsConnect(m_iRootObjHash, false);
						m_debugLog.OutputFormattedDebugString(" Cannot connect !! \n");
						throw;
					}
				}
			}
		}

        /// <summary>
        /// Returns false instead of throwing, so Connect can map a directory failure to its -5
        /// result.
        /// </summary>
        private bool CreateDir(string path)
        {
			try
			{
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
			}
			catch (Exception ex)
			{
				m_debugLog.OutputFormattedDebugString("Cannot Create Directory:" + ex.Message);
				return false;
			}
			return true;
        }

        /// <summary>
        /// Joins dir and name, then rejects the result if its full path leaves dir. For dir "C:\d"
        /// and name "..\x.zip" the full path "C:\x.zip" does not start with "C:\d\", so FILE_ERROR
        /// is thrown.
        /// </summary>
        private static string GetPathInDir(string dir, string name)
        {
            // Trailing separators are trimmed and exactly one is added back, so "C:\d" and "C:\d\"
            // both give the prefix "C:\d\". This stops a sibling such as "C:\dx" from matching.
            string fullDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(dir + Path.DirectorySeparatorChar + name);
            // Ordinal comparison is case-sensitive, so the prefix must match the form returned by
            // GetFullPath exactly.
            if (!fullPath.StartsWith(fullDir, StringComparison.Ordinal))
            {
                throw new SoapException(SoapException.ErrorCode.FILE_ERROR);
            }
            return fullPath;
        }

        /// <summary>
        /// The path is code base, then implementation directory, then separator, then "Zip.dll".
        /// The code base string is used as returned, with no separator added after it.
        /// </summary>
        private string GetZipAssemblyFile()
        {
            return SdkInfo.GetOpenApiCodeBase() + connectionInfo.GetImplDirectory(m_iRootObjHash) + Path.DirectorySeparatorChar + "Zip.dll";
        }

        /// <summary>
        /// The marker file is only created by DownloadWsdl after a move, so once it exists later
        /// connects skip the download unless the simulator flag is set.
        /// </summary>
        private bool HasUpdateWsdl(string VersionFile)
        {
            return (File.Exists(VersionFile) == false || SdkInfo.IsSimWin() == true);
        }

        /// <summary>
        /// Empties the WSDL directory, requests all WSDL files for the given version, moves the
        /// temp file that the request left behind into the directory, and writes the marker file.
        /// Returns the moved zip path.
        /// </summary>
        private string DownloadWsdl(string strAppDataWsdlDir, string VersionFile, short wsdlMajor, short wsdlMinor)
		{
            string filePath = null;

            m_debugLog.OutputFormattedDebugString("    Get NEW WSDL !!!!");

            // Delete failures are logged per file and skipped, so one locked file does not stop
            // the download.
            String[] files = Directory.GetFiles(strAppDataWsdlDir, "*.*");
            foreach (String file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    m_debugLog.OutputFormattedDebugString("WsdlFiles Delete :" + e.Message + "\n");
                }
            }

			// Only the first output slot is read back after the call. The second is passed because
			// GetWsdl has two output structures.
			sGetFileInf sFileInf = new sGetFileInf();
			sGetFileResult sResult = new sGetFileResult();
			sGetFileResult sResultFile = new sGetFileResult();
			sFileInf.Type = "All";
			sFileInf.Major = wsdlMajor;
			sFileInf.Minor = wsdlMinor;

            m_debugLog.OutputFormattedDebugString("Version :" + sFileInf.Major.ToString() + "-" + sFileInf.Minor.ToString());			// コマンド発行
			object[] oIn = { sFileInf };
			object[] oOut = { sResult, sResultFile };
            try
            {
                // The last argument is false on this call, as on the other internal file queries.
                ProcessCommand("GetWsdl", oIn, oOut, false);
            }
            catch (System.Exception e)
            {
                m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
                throw;
            }
			sResult = (sGetFileResult)oOut[0];
			// The temp name joins the temp path, "\OpenApiSDK", the server address, "GetWsdl", and
			// the part of theSignedForm between the first ':' and the following '.'. For
			// "sig:1234.5" that part is "1234", giving "...OpenApiSDK<address>GetWsdl1234.tmp".
			string text = System.IO.Path.GetTempPath() +
					   "\\OpenApiSDK" +
					   connectionInfo.GetipServer(m_iRootObjHash).Address +
					   "GetWsdl" +
					   sResult.theSignedForm.Split(':')[1].Split('.')[0] + ".tmp";
            try
            {
				// A missing temp file restores the outer namespace and throws FILE_ERROR. The
				// catch logs it and rethrows.
				if (System.IO.File.Exists(text))
				{
					// The file name comes from the device reply, so it is checked to stay inside
					// the WSDL directory before the move.
					filePath = GetPathInDir(strAppDataWsdlDir, sResult.FileName);

                    System.IO.File.Move(text, filePath);
				}
				else
				{
					strInStructNameSpace = GetOuterStructNameSpace();
					strOutStructNameSpace = GetOuterStructNameSpace();
					m_debugLog.OutputFormattedDebugString("Failure WsdlFile Copy:Not Exists TempFile\n");			// コピー失敗
                    throw new SoapException(SoapException.ErrorCode.FILE_ERROR);
				}
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString("Failure WsdlFile Copy:" + e.Message + "\n");			// コピー失敗
				throw;
			}

            // The marker is an empty file. Failing to create it is only logged, so the next
            // connect downloads again.
            try
			{
				System.IO.FileStream rwFS = System.IO.File.Create(VersionFile);
				rwFS.Close();
			}
			catch
			{
				m_debugLog.OutputFormattedDebugString("Failure Create WSDL VersionFile\n");
			}

            return filePath;
        }

        /// <summary>
        /// Creates two fresh cDeviceVersionInf instances with their nested fields allocated, fills
        /// them through GetOpenApiVersion, and stores them in the caller's output as the version
        /// info and its per-field companion.
        /// </summary>
        private void GetOpenApiVersion(Assembly rootAsm, object[] objOut)
		{
			Type clsModeType = rootAsm.GetType(GetOuterStructNameSpace() + "cDeviceVersionInf");

            object clsMode1 = Activator.CreateInstance(clsModeType);
            MakeClassFieldInstance(ref clsMode1);

            object clsMode2 = Activator.CreateInstance(clsModeType);
            MakeClassFieldInstance(ref clsMode2);
			object[] oIn = new object[1];
			object[] oOut = { clsMode1, clsMode2 };

			try
            {
			    ProcessCommand("GetOpenApiVersion", oIn, oOut, false);
            }
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
                // The type is compared by full name and the message by exact text. Only a
                // SoapException reading "Proxy command Error" becomes OLD_VERSION; everything else
                // is rethrown unchanged.
                if (typeof(SoapException).FullName == e.GetType().FullName && "Proxy command Error" == e.Message)
                {
                    throw new SoapException(SoapException.ErrorCode.OLD_VERSION);
                }
                throw;
			}

			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cConnectOPData.GetDeviceVersionInf", ref objOut[0], oOut[0]);
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cConnectOPData.DeviceVersionParaInf", ref objOut[0], oOut[1]);
		}


		/// <summary>
		/// Same two-instance pattern as the version query, for cAuthCapability. Afterwards it
		/// records whether the device authenticates users at all.
		/// </summary>
		private void GetAuthCapability(Assembly rootAsm, object[] objOut)
		{
			//認証情報取得
			Type clsModeType = rootAsm.GetType(GetOuterStructNameSpace() + "cAuthCapability");

			object clsMode1 = Activator.CreateInstance(clsModeType);
			MakeClassFieldInstance(ref clsMode1);

			object clsMode2 = Activator.CreateInstance(clsModeType);
			MakeClassFieldInstance(ref clsMode2);
			object[] oIn = new object[1];
			object[] oOut = { clsMode1, clsMode2 };
			try
			{
				ProcessCommand("Get_AuthCapability", oIn, oOut, false);
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
				// A connection timeout and a "Proxy other Error" pass through unchanged. Any other
				// failure, including non-SOAP exceptions, is replaced by
				// GET_AUTH_CAPABILITY_FAILED.
				if (typeof(SoapException).FullName == e.GetType().FullName && "Connection Timeout" == e.Message)
				{
					throw;
				}
				if (typeof(SoapException).FullName == e.GetType().FullName && "Proxy other Error" == e.Message)
				{
					throw;
				}
				throw new SoapException(SoapException.ErrorCode.GET_AUTH_CAPABILITY_FAILED);
			}
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cConnectOPData.GetAuthCapaInf", ref objOut[0], oOut[0]);
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cConnectOPData.AuthCapaParaInf", ref objOut[0], oOut[1]);
			object obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cAuthCapability.AuthType", oOut[0], ref obval) == false)
			{
				throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			// Only the exact text "None" turns authentication off. The stored flag later decides
			// whether bit 0x1 of the user-type filter is kept in Login and UserAuthCommonGUI.
			if (obval.ToString() == "None")
			{
				connectionInfo.SetIsAuth(m_iRootObjHash, false);
			}
			else
			{
				connectionInfo.SetIsAuth(m_iRootObjHash, true);
			}
		}

		/****************************************/
		/*	Function	:	DownloadConflict		*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	strAppDataConflictDir	:	string	*/
		/*	return		:	string					*/
		/*	Comment		:	矛盾ファイルのダウンロード			*/
		/****************************************/
		private string DownloadConflict(string strAppDataConflictDir)
		{
			// Requests the conflict zip for the stored session version, empties or creates the
			// conflict directory, moves the temp file in, and returns its full path. Connect
			// extracts and deletes it.
			sGetFileInf GetFileStr = new sGetFileInf();
			sGetFileResult ResultStr = new sGetFileResult();
			sGetFileResult ResultFileStr = new sGetFileResult();
			GetFileStr.Major = connectionInfo.GetVersion_Major(m_iRootObjHash);
			GetFileStr.Minor = connectionInfo.GetVersion_Minor(m_iRootObjHash);
			// The inner namespace is in force while GetConflictInfo fills the internal structures.
			// Each exit path below resets it to the outer one except when the GetConflictInfo call
			// itself throws.
			strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
			strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";

			object[] oIn = { GetFileStr };
			object[] oOut = { ResultStr, ResultFileStr };
			try
			{
				ProcessCommand("GetConflictInfo", oIn, oOut, false);
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
				throw;
			}
			ResultStr = (sGetFileResult)oOut[0];
			
			try
			{
				// Clearing or creating the directory is best effort. An error here is only logged,
				// and a later failed move then surfaces as FILE_ERROR.
				if (System.IO.Directory.Exists(strAppDataConflictDir) == true)
				{
					String[] files = System.IO.Directory.GetFiles(strAppDataConflictDir, "*.*");
					foreach (String file in files)
					{
						System.IO.File.Delete(file);
					}
				}
				else
				{
					System.IO.Directory.CreateDirectory(strAppDataConflictDir);
				}
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString("ConflictFile:" + e.Message);
			}

			{
				try
				{
					// The temp name is built like the WSDL one, with "GetConflictInfo" as the
					// middle tag and the signed-form token from this reply.
					string text = System.IO.Path.GetTempPath() +
								"\\OpenApiSDK" +
								connectionInfo.GetipServer(m_iRootObjHash).Address +
								"GetConflictInfo" +
								ResultStr.theSignedForm.Split(':')[1].Split('.')[0] + ".tmp";
					if (System.IO.File.Exists(text))
					{
						// Every failure in this block, including a path escaping the directory,
						// becomes FILE_ERROR.
						System.IO.File.Move(text, GetPathInDir(strAppDataConflictDir, ResultStr.FileName));
					}
					else
					{
						strInStructNameSpace = GetOuterStructNameSpace();
						strOutStructNameSpace = GetOuterStructNameSpace();

						throw new SoapException(SoapException.ErrorCode.FILE_ERROR);
					}

				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString("Failure ConflictFile Copy:" + e.Message + "\n");			// コピー失敗
					throw new SoapException(SoapException.ErrorCode.FILE_ERROR);
				}
				strInStructNameSpace = GetOuterStructNameSpace();
				strOutStructNameSpace = GetOuterStructNameSpace();
				// Re-derives the same checked path used for the move, so the caller gets the
				// location of the moved zip.
				return GetPathInDir(strAppDataConflictDir, ((sGetFileResult)oOut[0]).FileName);
			}
		}

		/****************************************/
        /*	Function	:	Login					*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	Login					*/
		/****************************************/
		protected int Login(string cmd, object[] objIn, object[] objOut)
		{
			// The four flags record which checks apply and which steps succeeded. The outer catch
			// uses them to undo partly stored login data when the device reports a proxy command
			// error.
			bool bCheckLoginType = false;
			bool bCheckTrackType = false;
			bool bCheckOpenAPILoginType = false;
			bool bCheckTrackInfoType = false;

			try
			{
				// objIn[0] is the cLoginInf input. objOut[0] receives the cLoginOPData results,
				// such as the GUI close codes.
				if (objIn == null)
				{
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				if (objIn.GetLength(0) == 0)
				{
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}

				// Capabilities are fetched fresh on every login. The Public, BoxAdmin, AuthType
				// and TrackType values decide which combinations are allowed below.
				Assembly rootAsm = Assembly.GetAssembly(objIn[0].GetType());
				Type clsModeType = rootAsm.GetType(GetOuterStructNameSpace() + "cAuthCapability");
				
				//認証情報取得
				object clsMode1 = Activator.CreateInstance(clsModeType);
				MakeClassFieldInstance(ref clsMode1);

				object clsMode2 = Activator.CreateInstance(clsModeType);
				MakeClassFieldInstance(ref clsMode2);
				object[] oIn = new object[1];
				object[] oOut = { clsMode1, clsMode2 };
				try
				{
					ProcessCommand("Get_AuthCapability", oIn, oOut, false);
				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
					throw;
				}
				object obPubliceAuth = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cAuthCapability.Public", oOut[0], ref obPubliceAuth) == false)
				{
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				object obBoxAdmin = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cAuthCapability.BoxAdmin", oOut[0], ref obBoxAdmin) == false)
				{
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				object obAuthType = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cAuthCapability.AuthType", oOut[0], ref obAuthType) == false)
				{
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				object obTrackType = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cAuthCapability.TrackType", oOut[0], ref obTrackType) == false)
				{
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				// Login type and the GUI flag are required. User fields are read only when
				// UserEnable is true, and track fields only when TrackEnable is true, so the other
				// objects stay null.
				object obLoginType = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginType", objIn[0], ref obLoginType) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginType)");		// パラメータのデータが足りない	
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}

				object obCommonGUIFlg = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.CommonGUIFlg", objIn[0], ref obCommonGUIFlg) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.CommonGUIFlg)");		// パラメータのデータが足りない	
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				object obUsingCommonGUI = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UsingCommonGui", obCommonGUIFlg, ref obUsingCommonGUI) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cComCommonGUIFlg.UsingCommonGui)");		// パラメータのデータが足りない	
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				object obAuthusertype = null;
				object obAuthusername = null;
				object obAuthuserpass = null;
				object obAuthUserEnable = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.UserEnable", objIn[0], ref obAuthUserEnable) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.UserEnable)");		// パラメータのデータが足りない	
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				if (Convert.ToBoolean(obAuthUserEnable))
				{
					if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.User.UserType", objIn[0], ref obAuthusertype) == false)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.User.UserType)");		// パラメータのデータが足りない	
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
					if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.User.UserName", objIn[0], ref obAuthusername) == false)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.User.UserName)");		// パラメータのデータが足りない	
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
					if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.User.Password", objIn[0], ref obAuthuserpass) == false)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.User.Password)");		// パラメータのデータが足りない	
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
				}
				object obTrackEnable = null;
				object obTrackname = null;
				object obTrackpass = null;
				if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.TrackEnable", objIn[0], ref obTrackEnable) == false)
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.TrackEnable)");		// パラメータのデータが足りない	
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}

				if (Convert.ToBoolean(obTrackEnable))
				{
					if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.Track.Name", objIn[0], ref obTrackname) == false)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.Track.Name)");		// パラメータのデータが足りない	
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
					if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginInf.LoginAuthInf.Track.Password", objIn[0], ref obTrackpass) == false)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    (cLoginInf.LoginAuthInf.Track.Password)");		// パラメータのデータが足りない	
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
				}
				// NotSpecify leaves the choice to the common GUI, so it is rejected when the GUI
				// is "NotUse".
				if (obLoginType.ToString() == "NotSpecify" && obUsingCommonGUI.ToString() == "NotUse")
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:LoginType/UseGui>");		// パラメータのデータが足りない
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}

				// Builds the user-type filter exactly as UserAuthCommonGUI does, only to reject a
				// filter with no allowed bit. For a requested 0x7 with public users allowed and
				// authentication off, the bits kept are 4 and 2, giving 6.
				if (obUsingCommonGUI.ToString() != "NotUse")
				{
					object objUserTypeFilter = 0;
					GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UserTypeFilter", obCommonGUIFlg, ref objUserTypeFilter);
					long lUserTypeFilter = 0;
					if (Convert.ToBoolean(obPubliceAuth) == true && ((Convert.ToUInt32(objUserTypeFilter) & 0x4) == 0x4))
					{
						lUserTypeFilter = 4;
					}
					if (Convert.ToBoolean(obBoxAdmin) == true && ((Convert.ToUInt32(objUserTypeFilter) & 0x8) == 0x8))
					{
						lUserTypeFilter |= 8;
					}
					// Bit 0x2 is kept whenever it is requested, with no capability check.
					if ((Convert.ToUInt32(objUserTypeFilter) & 0x2) == 0x2)
					{
						lUserTypeFilter |= 2;
					}
					if (connectionInfo.GetIsAuth(m_iRootObjHash) == true && ((Convert.ToUInt32(objUserTypeFilter) & 0x1) == 0x1))
					{
						lUserTypeFilter |= 1;
					}
					if (lUserTypeFilter == 0)
					{
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <cLoginInf.CommonGUIFlg.UserTypeFilter>");		// オプションチェック
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}

				}

				// "All" needs both user and track login and refuses a device whose track type is
				// OnWithUserAuthentication. "Auth" needs the user login only. "NotSpecify" adds
				// the track step only for track types other than None and
				// OnWithUserAuthentication. Any other value is an argument error.
				if (obLoginType.ToString() == "All")
				{
					bCheckLoginType = true;
					if (obTrackType.ToString() == "OnWithUserAuthentication")
					{
						throw new SoapException(SoapException.ErrorCode.AUTHENTICATION_TYPE_ERROR);
					}
                    bCheckTrackType = true;
				}
				else if (obLoginType.ToString() == "Auth")
				{
					bCheckLoginType = true;
				}
				else if (obLoginType.ToString() == "NotSpecify")
				{
					if (obUsingCommonGUI.ToString() == "NotUse")
					{
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
					bCheckLoginType = true;
					if (obTrackType.ToString() != "None" && obTrackType.ToString() != "OnWithUserAuthentication")
					{
						bCheckTrackType = true;
					}
				}
				else
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:LoginType/UseGui>");		// パラメータのデータが足りない
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}
				//----------------------------------------------------
				// ユーザ認証チェック
				//----------------------------------------------------
				if (bCheckLoginType == true)
				{
					// Without user data and without the GUI there is nothing to log in with. A
					// device with no authentication gives LOGIN_PARA_FAILED; any other device
					// gives ARGUMENT_ERROR.
					if (Convert.ToBoolean(obAuthUserEnable) == false && obUsingCommonGUI.ToString() == "NotUse")
					{
						if (obAuthType.ToString() == "None")
						{
							throw new SoapException(SoapException.ErrorCode.LOGIN_PARA_FAILED);
						}
						m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:EnabelUser/NotUseGui>");		// パラメータのデータが足りない
						throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
					}
					if (Convert.ToBoolean(obAuthUserEnable) == true)
					{
						// An explicit "User" login against a device whose AuthType is None is
						// refused, unless the login type is NotSpecify.
						if (obAuthusertype.ToString() == "User" && obLoginType.ToString() != "NotSpecify" && obAuthType.ToString() == "None")
						{
							throw new SoapException(SoapException.ErrorCode.LOGIN_PARA_FAILED);
						}
						// The same "User" name and type while the session is already logged in
						// gives ALREADY_LOGIN. Other user types may log in again.
						if ((loginInfo.GetLoginUserType(m_iRootObjHash).CompareTo(obAuthusertype.ToString()) == 0)
							&& (loginInfo.GetLoginUserName(m_iRootObjHash).CompareTo(obAuthusername) == 0)
							&& (obAuthusertype.ToString() == "User")
							&& (loginInfo.GetIsLogin(m_iRootObjHash) == true))
						{
							throw new SoapException(SoapException.ErrorCode.ALREADY_LOGIN);
						}
						// Public and BoxAdmin users are refused when the capability reply does not
						// permit them.
						if (obAuthusertype.ToString() == "Public" && Convert.ToBoolean(obPubliceAuth) == false)
						{
							m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:Not Permit PublicUser>");		// パラメータのデータが足りない
							throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
						}
						if (obAuthusertype.ToString() == "BoxAdmin" && Convert.ToBoolean(obBoxAdmin) == false)
						{
							m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:Not Permit BoxAdmin>");		// パラメータのデータが足りない
							throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
						}
					}

                    // Together with the check on OnWithUserAuthentication above, an "All" login
                    // also refuses a track type of None.
                    if ((obLoginType.ToString() == "All") && (obTrackType.ToString() == "None"))
					{
						throw new SoapException(SoapException.ErrorCode.AUTHENTICATION_TYPE_ERROR);
					}
				}

				// Track data must be supplied when the track step applies, the login type is
				// explicit and no GUI will ask for it.
				if (bCheckTrackType == true && Convert.ToBoolean(obTrackEnable) == false && obLoginType.ToString() != "NotSpecify" && obUsingCommonGUI.ToString() == "NotUse")
				{
					m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Login)    <Combination Missmatch:Need TrackInfo>");		// パラメータのデータが足りない
					throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
				}

				if (bCheckLoginType == true)
				{
					//OpenAPILoginコマンドの発行
					object[] oInput = new object[1];
					object[] oOutput = new object[1];

					// An existing login is logged out first, which clears the stored login data
					// before the new values are written.
					if (loginInfo.GetIsLogin(m_iRootObjHash) == true)
					{
						Logout("Logout", oInput, oOutput);
					}

					loginInfo.SetLoginAuthKey(m_iRootObjHash, "");
					// The password is kept for every type except Public, and the name only for
					// "User". Public gets an empty name and password, BoxAdmin an empty name.
					if (Convert.ToBoolean(obAuthUserEnable))
					{
						loginInfo.SetLoginUserType(m_iRootObjHash, obAuthusertype.ToString());
						if (obAuthusertype.ToString() == "User")
						{
							loginInfo.SetLoginUserName(m_iRootObjHash, obAuthusername.ToString());
						}
						else
						{
							loginInfo.SetLoginUserName(m_iRootObjHash, "");
						}
						if (obAuthusertype.ToString() != "Public")
						{
							loginInfo.SetLoginPassword(m_iRootObjHash, obAuthuserpass.ToString());
						}
						else
						{
							loginInfo.SetLoginPassword(m_iRootObjHash, "");
						}
					}
					else
					{
						loginInfo.SetLoginUserType(m_iRootObjHash, "");
						loginInfo.SetLoginUserName(m_iRootObjHash, "");
						loginInfo.SetLoginPassword(m_iRootObjHash, "");
					}

					// Without the GUI the caller gets "NOTOPENED" as the user dialog close code.
					if (obUsingCommonGUI.ToString() == "NotUse")
					{
						SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.UserGUICloseCode", ref objOut[0], "NOTOPENED");
					}

					// A direct device login is tried only with explicit user data and an explicit
					// login type. Otherwise the flag stays false and the GUI path below runs.
					if (obLoginType.ToString() != "NotSpecify" && Convert.ToBoolean(obAuthUserEnable) == true)
					{
						strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
						strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
						short timeout = this.sAUTHKEY_LIFETIME;
						string AuthKey = "";
						oInput = new object[] { timeout };
						oOutput = new object[] { AuthKey };
						try
						{
							ProcessCommand("OpenAPILogin", oInput, oOutput);
							loginInfo.SetLoginAuthKey(m_iRootObjHash, (String)oOutput[0]);
							loginInfo.SetIsOpenAPILogin(m_iRootObjHash, true);
							bCheckOpenAPILoginType = true;
							strInStructNameSpace = GetOuterStructNameSpace();
							strOutStructNameSpace = GetOuterStructNameSpace();
						}
						catch (System.Exception e)
						{
							// Only an illegal account or password can fall back to the GUI. Other
							// device errors and connection timeouts propagate, and without the GUI
							// the failure becomes LOGIN_FAILED.
							if (openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalAccount" && openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalPassword")
							{
								throw;
							}
							if (typeof(SoapException).FullName == e.GetType().FullName && "Connection Timeout" == e.Message)
							{
								throw;
							}
							if (obUsingCommonGUI.ToString() == "NotUse")
							{
								throw new SoapException(SoapException.ErrorCode.LOGIN_FAILED);
							}
							bCheckOpenAPILoginType = false;
						}
					}

					if (bCheckOpenAPILoginType == false)
					{
						// The GUI returns false when the user cancels. Login then returns 0
						// without marking the session logged in, and the close code "IDCANCEL"
						// tells the caller.
						if (UserAuthCommonGUI(rootAsm, obCommonGUIFlg, ref objOut, obPubliceAuth, obBoxAdmin, obAuthType, obLoginType, ref bCheckOpenAPILoginType) == false)
						{
							strInStructNameSpace = GetOuterStructNameSpace();
							strOutStructNameSpace = GetOuterStructNameSpace();
							return 0;
						}

					}
				}
				if (bCheckTrackType == true)
				{
					// The track ID is reset to 0 before any attempt, so a failed track step leaves
					// no earlier ID behind.
					loginInfo.SetLoginTrackID(m_iRootObjHash, 0);
                    sTrackInfo wTrackInfo = new sTrackInfo();
					if(Convert.ToBoolean(obTrackEnable) == true)
					{
						wTrackInfo.Password = obTrackpass.ToString();
						wTrackInfo.TrackName = obTrackname.ToString();
					}
					SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.TrackGUICloseCode", ref objOut[0], "NOTOPENED");
					short tid = 0;
					short flg = 0;

					// Mirrors the user step: a direct ConfirmTrack only with explicit track data
					// and login type. The first output short becomes the stored track ID.
					if (obLoginType.ToString() != "NotSpecify" && Convert.ToBoolean(obTrackEnable) == true)
					{
						strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
						strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
						object[] oInput = { wTrackInfo };
						object[] oOutput = { tid, flg };
						try
						{
							ProcessCommand("ConfirmTrack", oInput, oOutput, true);
							loginInfo.SetLoginTrackID(m_iRootObjHash, (short)oOutput[0]);
							bCheckTrackInfoType = true;
						}
						catch (System.Exception e)
						{
							m_debugLog.OutputFormattedDebugString(e.StackTrace);						// スタックトレースの表示
							// Only an illegal track name or password falls back to the GUI.
							// Without the GUI, that failure becomes LOGIN_FAILED.
							if (openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalTrackName" && openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalTrackPassword")
							{
								throw;
							}
							if (typeof(SoapException).FullName == e.GetType().FullName && "Connection Timeout" == e.Message)
							{
								throw;
							}
							if (obUsingCommonGUI.ToString() == "NotUse")
							{
								throw new SoapException(SoapException.ErrorCode.LOGIN_FAILED);
							}
							bCheckTrackInfoType = false;
						}
					}
					if (bCheckTrackInfoType == false)
					{
						if (TrackAuthCommonGUI(rootAsm, obCommonGUIFlg, ref objOut, obTrackType, wTrackInfo, ref bCheckTrackInfoType) == false)
						{
							strInStructNameSpace = GetOuterStructNameSpace();
							strOutStructNameSpace = GetOuterStructNameSpace();
							return 0;
						}
                    }
                }
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
				// Only a proxy command error undoes partly stored state: user data if the device
				// login never succeeded, and the track ID if the track step never did. The
				// namespaces are restored on every exception.
				if (e.Message == "Proxy command Error")
				{
					if (bCheckLoginType == true)
					{
						if (bCheckOpenAPILoginType == false)
						{
							loginInfo.SetIsLogin(m_iRootObjHash, false);
							loginInfo.SetLoginUserType(m_iRootObjHash, "");
							loginInfo.SetLoginUserName(m_iRootObjHash, "");
							loginInfo.SetLoginPassword(m_iRootObjHash, "");
						}
					}
					if (bCheckTrackType == true)
					{
						if (bCheckTrackInfoType == false)
						{
							loginInfo.SetLoginTrackID(m_iRootObjHash, 0);
						}
					}
				}
				strInStructNameSpace = GetOuterStructNameSpace();
				strOutStructNameSpace = GetOuterStructNameSpace();
				throw;
			}
			strInStructNameSpace = GetOuterStructNameSpace();
			strOutStructNameSpace = GetOuterStructNameSpace();
			// Reached only when every required step succeeded, directly or through the GUI.
			loginInfo.SetIsLogin(m_iRootObjHash, true);
			return 0;
		}


        /****************************************/
		/*	Function	:	UserAuthCommonGUI		*/
		/*	ClassName	:	SoapConnect				*/
		/*	return		:	bool					*/
		/*	Comment		:	ユーザー認証処理		*/
		/****************************************/
		protected bool UserAuthCommonGUI(Assembly rootAsm, object objGUI, ref object[] Obj, object bPublic, object bBoxAdmin, object eAuthType, object eLoginType, ref bool bCheckAuth)
		{
			// Opens the common user-authentication dialog and sends OpenAPILogin with the entered
			// values. It repeats while "LoopUsing" is set and the device rejects the account or
			// password. Returns false on cancel, throws LOGIN_FAILED when the last attempt failed,
			// and otherwise writes the result into Obj[0].
			bool bLoopUsing = false;
			bool bCanDelPass = false;
			bool bUserChecked = false;
			UserType EnumDefaultLoginUserType = 0;
			string TargetUserName;
			string TargetPassword;
			string Title = "";
			string Language = "";

			object obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UsingCommonGui", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			if ("LoopUsing" == obval.ToString())
			{
				bLoopUsing = true;
			}
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.ShowSaveCheck", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			bCanDelPass = Convert.ToBoolean(obval);
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UserChecked", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			bUserChecked = Convert.ToBoolean(obval);
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.Title", objGUI, ref obval) == true)
			{
				Title = obval.ToString();
			}
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.Language", objGUI, ref obval) == true)
			{
				Language = obval.ToString();
			}
			// The user-type filter is optional. If it cannot be read, obval stays 0 and the filter
			// check below throws ARGUMENT_ERROR.
			obval = 0;
			GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UserTypeFilter", objGUI, ref obval);
			long lUserTypeFilter = 0;
			if (Convert.ToBoolean(bPublic) == true && ((Convert.ToUInt32(obval) & 0x4) == 0x4))
			{
				lUserTypeFilter = 4;
			}
			if (Convert.ToBoolean(bBoxAdmin) == true && ((Convert.ToUInt32(obval) & 0x8) == 0x8))
			{
				lUserTypeFilter |= 8;
			}
			if ((Convert.ToUInt32(obval) & 0x2) == 0x2)
			{
				lUserTypeFilter |= 2;
			}
			if (connectionInfo.GetIsAuth(m_iRootObjHash) == true && ((Convert.ToUInt32(obval) & 0x1) == 0x1))
			{
				lUserTypeFilter |= 1;
			}
			if (lUserTypeFilter == 0)
			{
				throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			// Bit 0x40 is added only after the zero check, so ShowSaveCheck alone cannot make an
			// empty filter pass.
			if (bCanDelPass == true)
			{
				lUserTypeFilter |= 0x40;
			}

			// The dialog starts on the user type stored for the session. An unrecognised or empty
			// type leaves the enum value at 0.
			if (loginInfo.GetLoginUserType(m_iRootObjHash) == "User")
			{
				EnumDefaultLoginUserType = UserType.USERTYPE_USER;
			}
			else if (loginInfo.GetLoginUserType(m_iRootObjHash) == "Public")
			{
				EnumDefaultLoginUserType = UserType.USERTYPE_PUBLIC;
			}
			else if (loginInfo.GetLoginUserType(m_iRootObjHash) == "Admin")
			{
				EnumDefaultLoginUserType = UserType.USERTYPE_ADMIN;
			}
			else if (loginInfo.GetLoginUserType(m_iRootObjHash) == "BoxAdmin")
			{
				EnumDefaultLoginUserType = UserType.USERTYPE_BOXADMIN;
			}
			TargetUserName = loginInfo.GetLoginUserName(m_iRootObjHash);
			TargetPassword = loginInfo.GetLoginPassword(m_iRootObjHash);
			bool bClickOk = false;

			// The same one-element input and output arrays are reused on every pass of the loop.
			// After a success, oOutput[0] holds the new key.
			short auth_timeout = this.sAUTHKEY_LIFETIME;
			string AuthKey = "";
			object[] oInput = { auth_timeout };
			object[] oOutput = { AuthKey };
			// Dialog data lives in a "CommonGui" folder under the local application data
			// directory, created on first use.
			string strPath = "";
			SdkUtil.GetLocalApplicationDataDirectory(ref strPath);
			strPath = strPath + "\\CommonGui";
			if (!System.IO.Directory.Exists(strPath))
			{
				System.IO.Directory.CreateDirectory(strPath);
			}
			CommonGUI.CommonGUI CmnGUICommonGUI = new CommonGUI.CommonGUI(SdkInfo.IsDebug(),strPath);
			CmnGUICommonGUI.SetHelpFile(SdkInfo.GetOpenApiCodeBase() + "\\" + connectionInfo.GetImplDirectory(m_iRootObjHash));
			 
			do
			{
				// The dialog edits the user type, name, password and the save check in place
				// through the ref arguments.
				bClickOk = CmnGUICommonGUI.kmcomGuiOpenUserAuthentication(lUserTypeFilter, 0, ref EnumDefaultLoginUserType, ref TargetUserName, ref TargetPassword, ref bUserChecked,Language, Title);
				if (bClickOk == false)
				{
					SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.UserGUICloseCode", ref Obj[0], "IDCANCEL");
					return false;
				}

				// Only "User" keeps a name. Public also loses its password. Admin and BoxAdmin
				// keep the password with an empty name.
				if (EnumDefaultLoginUserType == UserType.USERTYPE_USER)
				{
					loginInfo.SetLoginUserType(m_iRootObjHash, "User");
				}
				else
				{
					TargetUserName = "";
					if (EnumDefaultLoginUserType == UserType.USERTYPE_PUBLIC)
					{
						TargetPassword = "";
					}
					loginInfo.SetLoginUserType(m_iRootObjHash, EnumDefaultLoginUserType == UserType.USERTYPE_PUBLIC ? "Public" : (EnumDefaultLoginUserType == UserType.USERTYPE_ADMIN ? "Admin" : "BoxAdmin"));
				}
				loginInfo.SetLoginUserName(m_iRootObjHash, TargetUserName);
				loginInfo.SetLoginPassword(m_iRootObjHash, TargetPassword);

				strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
				strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";

				// Bad credentials set bCheckAuth to false. Any other device error or a timeout
				// leaves the method by exception, with the namespaces still set to the inner one.
				try
				{
					//OpenAPILoginコマンド発行
					ProcessCommand("OpenAPILogin", oInput, oOutput);
					loginInfo.SetLoginAuthKey(m_iRootObjHash, (String)oOutput[0]);
					loginInfo.SetIsOpenAPILogin(m_iRootObjHash, true);
					bCheckAuth = true;
					strInStructNameSpace = GetOuterStructNameSpace();
					strOutStructNameSpace = GetOuterStructNameSpace();
				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString(e.StackTrace);				// スタックトレースの表示
					if (openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalAccount" && openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalPassword")
					{
						throw;
					}
					if (typeof(SoapException).FullName == e.GetType().FullName && "Connection Timeout" == e.Message)
					{
						throw;
					}
					bCheckAuth = false;
				}
				// Without LoopUsing there is a single attempt whatever its result. With it, a
				// failure clears the name and password and reopens the dialog.
				if (bLoopUsing == false)
				{
					break;
				}

				if (bCheckAuth == true)
				{
					break;
				}
				TargetUserName = "";
				TargetPassword = "";
			} while (true);

			// The close code is "IDOK" once the dialog was confirmed, even when the login then
			// failed and LOGIN_FAILED follows.
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.UserGUICloseCode", ref Obj[0], "IDOK");

			if (bCheckAuth == false)
			{
				throw new SoapException(SoapException.ErrorCode.LOGIN_FAILED);
			}

			loginInfo.SetLoginAuthKey(m_iRootObjHash, (String)oOutput[0]);

			// The password is returned only when the user ticked the save check. The name, type
			// and UserEnable are always returned.
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.SaveUserPass", ref Obj[0], bUserChecked);
			if (bUserChecked == true)
			{
				SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.User.Password", ref Obj[0], loginInfo.GetLoginPassword(m_iRootObjHash));
			}

			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.User.UserName", ref Obj[0], loginInfo.GetLoginUserName(m_iRootObjHash));
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.User.UserType", ref Obj[0], loginInfo.GetLoginUserType(m_iRootObjHash));
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.UserEnable", ref Obj[0], true);

			return true;

		}

		/****************************************/
		/*	Function	:	TrackAuthCommonGUI		*/
		/*	ClassName	:	SoapConnect				*/
		/*	return		:	bool					*/
		/*	Comment		:	部門認証処理			*/
		/****************************************/
		protected bool TrackAuthCommonGUI(Assembly rootAsm, object objGUI, ref object[] Obj, object eTrackType, sTrackInfo TrackInfo, ref bool bCheckTrack)
		{
			// Track counterpart of UserAuthCommonGUI. It opens the department dialog, sends
			// ConfirmTrack, stores the returned track ID on success, and uses the same cancel,
			// loop and output rules.
			bool bLoopUsing = false;
			bool bCanDelPass = false;
			bool bUserChecked = false;
			string Title = "";
			string Language = "";

			object obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UsingCommonGui", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			if ("LoopUsing" == obval.ToString())
			{
				bLoopUsing = true;
			}
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.ShowSaveCheck", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			bCanDelPass = Convert.ToBoolean(obval);
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.UserChecked", objGUI, ref obval) == false)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			bUserChecked = Convert.ToBoolean(obval);
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.Title", objGUI, ref obval) == true)
			{
				Title = obval.ToString();
			}
			obval = null;
			if (GetObjectValue(rootAsm, GetOuterStructNameSpace(), "cComCommonGUIFlg.Language", objGUI, ref obval) == true)
			{
				Language = obval.ToString();
			}

			string strPath = "";
			SdkUtil.GetLocalApplicationDataDirectory(ref strPath);
			strPath = strPath + "\\CommonGui";
			if (!System.IO.Directory.Exists(strPath))
			{
				System.IO.Directory.CreateDirectory(strPath);
			}
			CommonGUI.CommonGUI CmnGUICommonGUI = new CommonGUI.CommonGUI(SdkInfo.IsDebug(),strPath);
			CmnGUICommonGUI.SetHelpFile(SdkInfo.GetOpenApiCodeBase() + "\\" + connectionInfo.GetImplDirectory(m_iRootObjHash));
			
			string strTrackName = TrackInfo.TrackName;
			string strTrackPassword = TrackInfo.Password;
			bool bClickOk = false;
			sTrackInfo wTrackInfo = new sTrackInfo();
			short tid = 0;
			short flg = 0;
			long lDeptFilter = 0;
			// Track type "Password" selects filter 0x10 and starts with an empty track name. Any
			// other type uses 0x1. ShowSaveCheck adds 0x00100000 to either.
			if (eTrackType.ToString() == "Password")
			{
				lDeptFilter = 0x10;
				strTrackName = "";
			}
			else
			{
				lDeptFilter = 0x1;
			}

			if (bCanDelPass == true)
			{
				lDeptFilter |= 0x00100000;
			}
			do
			{
				bClickOk = CmnGUICommonGUI.kmcomGuiOpenDeptManagement(lDeptFilter, 0, ref strTrackName , ref strTrackPassword, ref bUserChecked, Language, Title);
				if (bClickOk == false)
				{
					SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.TrackGUICloseCode", ref Obj[0], "IDCANCEL");
					return false;
				}
				
				wTrackInfo.TrackName = strTrackName;
				wTrackInfo.Password = strTrackPassword;

				object[] oIn = { wTrackInfo };
				object[] oOut = { tid, flg };

				strInStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
				strOutStructNameSpace = "DRADEVIO.OpenApiSDK.Inner.Connect.";
				try
				{
					//ConfirmTrackコマンドの発行
					ProcessCommand("ConfirmTrack", oIn, oOut, true);

					bCheckTrack = true;
				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString(e.StackTrace);		// スタックトレースの表示
					if (openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalTrackName" && openApiErrInfo.GetDetail(m_iRootObjHash) != "AuthIllegalTrackPassword")
					{
						throw;
					}
					if (typeof(SoapException).FullName == e.GetType().FullName && "Connection Timeout" == e.Message)
					{
						throw;
					}
					bCheckTrack = false;
				}
				// A success stores the first output as the track ID and leaves at once. A failure
				// leaves only when LoopUsing is off; otherwise the name and password are cleared
				// and the dialog reopens.
				if (bCheckTrack == true)
				{
					loginInfo.SetLoginTrackID(m_iRootObjHash, (short)oOut[0]);
					break;
				}
				else
				{
					if(bLoopUsing == false)
					{
						break;
					}
				}
				strTrackName = "";
				strTrackPassword = "";
			} while (true);

			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.TrackGUICloseCode", ref Obj[0], "IDOK");

			if (bCheckTrack == false)
			{
				throw new SoapException(SoapException.ErrorCode.LOGIN_FAILED);
			}


			// The track password is returned only with the save check ticked. The name and
			// TrackEnable are always set.
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.SaveTrackPass", ref Obj[0], bUserChecked);
			if (bUserChecked == true)
			{
				SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.Track.Password", ref Obj[0], strTrackPassword);
			}
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.Track.Name", ref Obj[0], strTrackName);
			SetObjectValue(rootAsm, GetOuterStructNameSpace(), "cLoginOPData.LoginAuthInf.TrackEnable", ref Obj[0], true);

			return true;

		}

		/****************************************/
		/*	Function	:	Logout					*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	Logout					*/
		/****************************************/
		protected int Logout(string cmd, object[] objIn, object[] objOut)
		{
			Command CommandTblStr;

			// Releases any device lock, sends Logout, then clears the stored login data. Both the
			// success path and the catch clear it, so the data is gone even when an exception such
			// as NO_NEED_LOGOUT is thrown.
			try
			{
				//ロック中はロック解除
				if (connectionInfo.GetLockKey(m_iRootObjHash) != null && connectionInfo.GetLockKey(m_iRootObjHash) != "")
				{
					m_debugLog.OutputFormattedDebugString(cmd + "(): LockKey={0}", connectionInfo.GetLockKey(m_iRootObjHash));
					// LOCK入力パラメータにLockKeyを入れる
					CommandTblStr = SearchCommandTbl("Exit_DeviceLock");
					if (CommandTblStr == null)
					{
						throw new SoapException(SoapException.ErrorCode.FAILED);
					}
					if (CommandTblStr.InArgStructMem == null)
					{
						throw new SoapException(SoapException.ErrorCode.FAILED);
					}
					// Only the first path segment of the command's first input member is used, for
					// example "cX" from "cX.LockKey". It names the outer type to instantiate from
					// the assembly that holds outerImpl.
					string[] arArgPath = CommandTblStr.InArgStructMem[0, 0].Split('.');
					Type tIn = outerImpl.GetType();
					Assembly asmIn = tIn.Assembly;
					if (asmIn == null)
					{
						throw new SoapException(SoapException.ErrorCode.FAILED);
					}
					Type t = asmIn.GetType(GetOuterStructNameSpace() + arArgPath[0]);
					Object o = Activator.CreateInstance(t);
					if (o == null)
					{
						throw new SoapException(SoapException.ErrorCode.FAILED);
					}
					Type objType = o.GetType();
					System.Reflection.FieldInfo[] cfInfo = objType.GetFields();
					// The first public field whose lower-case name contains "lockkey" receives the
					// stored key. If no field matches, the command is sent with the instance as
					// created.
					foreach (System.Reflection.FieldInfo item1 in cfInfo)
					{
						if (item1.Name.ToLower().IndexOf("lockkey") >= 0)
						{
							item1.SetValue(o, connectionInfo.GetLockKey(m_iRootObjHash));
							break;
						}
					}
					object[] oIn = { o };
					object[] oOut = new object[1];
					try
					{
						ProcessCommand("Exit_DeviceLock", oIn, oOut);		// コマンド発行
						// The stored key is cleared only after the unlock succeeds. On failure the
						// outer catch clears it.
						connectionInfo.SetLockKey(m_iRootObjHash, null);
					}
					catch (System.Exception e)
					{
						m_debugLog.OutputFormattedDebugString(e.StackTrace);					// スタックトレースの表示
						throw;
					}
				}
				object[] oIn1 = new object[1];
				object[] oOut1 = new object[1];
				try
				{
					ProcessCommand("Logout", oIn1, oOut1);
				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
					// AuthNotFoundAuthKey counts as already logged out, so it is swallowed and the
					// local checks continue.
					if (openApiErrInfo.GetDetail(m_iRootObjHash) == "AuthNotFoundAuthKey")
					{
						// 他プロセスで認証キー再発行処理中のためエラーだが既にログアウトしている状態なので、無視する
					}
					else
					{
						throw;
					}
				}
                // The device Logout has already been sent before this check. A session not marked
                // logged in then throws NO_NEED_LOGOUT, and the catch still clears the lock key
                // and login data.
                if (loginInfo == null || (loginInfo.GetIsLogin(m_iRootObjHash) == false))
				{
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.NO_NEED_LOGOUT);
				}
				if (loginInfo != null)
				{
					loginInfo.DataClear(m_iRootObjHash);
				}
				return 0;
			}
			catch (System.Exception)
			{
				if (connectionInfo.GetLockKey(m_iRootObjHash) != null && connectionInfo.GetLockKey(m_iRootObjHash) != "")
				{
					connectionInfo.SetLockKey(m_iRootObjHash, null);
				}
				if (loginInfo != null)
				{
					loginInfo.DataClear(m_iRootObjHash);
				}
				throw;
			}
		}


		/****************************************/
		/*	Function	:	DisConnect				*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	DisConnect				*/
		/****************************************/
		protected int DisConnect(string cmd, object[] objIn, object[] objOut)
		{
			//Logout command
			object[] oIn = new object[1];
			object[] oOut = new object[1];
            // An active login is ended first, and any error from that Logout propagates before the
            // connection check.
            if (loginInfo.GetIsLogin(m_iRootObjHash) == true)
			{
				Logout("Logout", oIn, oOut);
			}
            if (connectionInfo == null || (connectionInfo.GetIsConnect(m_iRootObjHash) == false))
            {
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.ADDRESS_ERROR);
			}
            try
            {
                // Connect stores application ID 0, and in that case no device-side disconnect
                // command is sent.
                if (connectionInfo.GetApplicationID(m_iRootObjHash) != 0)
                {
				    ProcessCommand("DisConnectStep1", objIn, objOut);
			    }
			}
			catch (System.Exception e)
			{
				m_debugLog.OutputFormattedDebugString(e.StackTrace);							// スタックトレースの表示
				throw;
			}
			if (loginInfo != null)
			{
				loginInfo.DataClear(m_iRootObjHash);
			}
            if (connectionInfo != null)
			{
				// The session's connection entry is removed and added back under the same key, and
				// its WSDL checker entry is dropped. A later Connect rebuilds the checker through
				// BuildXmlValidChecker.
				connectionInfo.RemoveTable(m_iRootObjHash);
				connectionInfo.AddTable(m_iRootObjHash);
				xmlChecker.Remove(m_iRootObjHash);
			}
			return 0;
		}

		/****************************************/
		/*	Function	:	Get_LastOpenAPIError	*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	Get_LastOpenAPIError	*/
		/****************************************/
		protected int Get_LastOpenAPIError(string cmd, object[] objIn, object[] objOut)
		{

			// Copies the last error detail recorded for this session into the caller's
			// cLastOpenAPIError.ErrorDetails. The output object's own assembly resolves the type.
			if (objOut[0] == null)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(DRADEVIO.OpenApiSDK.Inner.Base.SoapException.ErrorCode.OUTPUT_ARGUMENT_ERROR);
			}

			try
			{
				Assembly oASM = Assembly.GetAssembly(objOut[0].GetType());

				SetObjectValue(oASM, GetOuterStructNameSpace(), "cLastOpenAPIError.ErrorDetails", ref objOut[0], openApiErrInfo.GetDetail(m_iRootObjHash));
			}
			catch (Exception e)
			{
				m_debugLog.OutputFormattedDebugString("Fail To Set Info openApiErrInfo.Detail");
				m_debugLog.OutputFormattedDebugString(e.StackTrace);
				throw;
			}

			return 0;
		}

		/****************************************/
		/*	Function	:	SearchCommandTbl		*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*	return		:	Command					*/
		/*	Comment		:	コマンド情報検索		*/
		/****************************************/
		protected static Command SearchCommandTbl(string cmd)
		{
			// Scans the registered tables in index order and returns the first entry whose name
			// matches exactly, or null. Null tables are skipped.
			int CommandTblNum = DRADEVIO.OpenApiSDK.Inner.Base.SoapContainer.GetTblNum();

			bool bCheck = false;
			Command CommandTblStr = null;

			for (int tbl = 0; tbl < CommandTblNum; tbl++)
			{
				Command[] CommandTbl = DRADEVIO.OpenApiSDK.Inner.Base.SoapContainer.GetCommandTbl(tbl);
				if (CommandTbl != null)
				{
					for (int i = 0; i < CommandTbl.Length; i++)
					{
						if (CommandTbl[i].cmd == cmd)
						{
							CommandTblStr = CommandTbl[i];
							bCheck = true;
							break;
						}
					}
					if (bCheck == true)
					{
						break;
					}
				}
			}

			if (CommandTblStr == null)
			{
				return null;
			}
			return CommandTblStr;
		}
		/****************************************/
		/*	Function	:	AuthKeyRefresh			*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*	return		:	int						*/
		/*	Comment		:	AuthKeyRefresh			*/
		/****************************************/
		protected int AuthKeyRefresh(string cmd, object[] objIn, object[] objOut)
		{
			object[] oIn = new object[1];
			object obState = null;

			//本番WINのシミュレータ用のフラグの判定
			if ((obState = SdkInfo.GetValue("DummySimWinFlag")) == null)
			{
				// With no DummySimWinFlag value, or a value of 0, the refresh command goes to the
				// device. Any other value skips it. The same array serves as input and output, and
				// 0 is returned either way.
				ProcessCommand("AuthKeyRefresh", oIn, oIn, true);
			}
			else
			{
				if ( (int)obState == 0 )
				{
					ProcessCommand("AuthKeyRefresh", oIn, oIn, true);
				}
			}
			return 0;
		}

		/****************************************/
		/*	Function	:	Get_DevSSLCertificate	*/
		/*	ClassName	:	SoapConnect				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	イベントハンドラから取得した情報	*/
		/****************************************/
		protected int Get_DevSSLCertificate(string cmd, object[] objIn, object[] objOut)
		{
			// objOut[0] receives the certificate values and objOut[1] a parallel structure of
			// per-field markers, so objOut needs at least two elements.
			if (objOut == null)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(DRADEVIO.OpenApiSDK.Inner.Base.SoapException.ErrorCode.ARGUMENT_ERROR);
			}

			if (objOut.GetLength(0) == 0)
			{
				throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(DRADEVIO.OpenApiSDK.Inner.Base.SoapException.ErrorCode.ARGUMENT_ERROR);
			}

			{
				try
				{
					Assembly oASM = Assembly.GetAssembly(objOut[0].GetType());
					// NO_SSL is thrown when the session is not SSL or when no certificate
					// information was stored for it.
					if (connectionInfo.GetIsSSL(m_iRootObjHash) == false)
					{
						throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(DRADEVIO.OpenApiSDK.Inner.Base.SoapException.ErrorCode.NO_SSL);
					}
					CertificateEVENTArgs CrtEvent = connectionInfo.GetCertificateInfo(m_iRootObjHash);
					if (CrtEvent == null)
					{
						throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(DRADEVIO.OpenApiSDK.Inner.Base.SoapException.ErrorCode.NO_SSL);
					}
					// The signature, algorithm and version fields are fixed constants, each with a
					// "true" marker. The version is 2 in the value structure and 1 in the marker
					// structure.
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.IssuerUniqueID", ref objOut[1], 0);
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.SubjectUniqueID", ref objOut[1], 0);
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.Extension", ref objOut[1], 0);
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Signature", ref objOut[0], "1.2.840.113549.1.1.4");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Signature", ref objOut[1], "true");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SignatureAlgorithm", ref objOut[0], "1.2.840.113549.1.1.4");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SignatureAlgorithm", ref objOut[1], "true");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.Algorithm", ref objOut[0], "1.2.840.113549.1.1.1");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.Algorithm", ref objOut[1], "true");
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Version", ref objOut[0], 2);
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Version", ref objOut[1], 1);
					//不具合対応 BEGIN
					//今後エラー時の処理を追加する可能性を考慮して、if文で判定する
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notBefore", ref objOut[0], CrtEvent.EffectiveDate))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notBefore", ref objOut[1], "true");
					}
					else
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notBefore", ref objOut[1], "false");
					}
					// Each certificate field from the stored event is written, and its marker is
					// set to "true" or "false" according to whether SetObjectValue succeeded.
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notAfter", ref objOut[0], CrtEvent.ExpirationDate))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notAfter", ref objOut[1], "true");
					}
					else
					{
                        SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Validity.notAfter", ref objOut[1], "false");
					}
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Issuer", ref objOut[0], CrtEvent.IssuerName))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Issuer", ref objOut[1], "true");
					}
					else
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Issuer", ref objOut[1], "false");
					}
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Subject", ref objOut[0], CrtEvent.ControlName))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Subject", ref objOut[1], "true");
					}
					else
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.Subject", ref objOut[1], "false");
					}
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SignatureValue", ref objOut[0], CrtEvent.SignatureValue))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SignatureValue", ref objOut[1], "true");
					}
					else
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SignatureValue", ref objOut[1], "false");
					}
					if (CrtEvent.PublicKey == null)
					{
						m_debugLog.OutputFormattedDebugString("PublicKey is NULL");
					}
					else
					{
						m_debugLog.OutputFormattedDebugString("PublicKey:" + CrtEvent.PublicKey[0].ToString());
					}
					// The public-key marker is a one-byte array holding 1 on success or 0 on
					// failure, not a string like the other markers.
					byte[] tmpBoolean = new byte[1];
					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.SubjectPublicKey", ref objOut[0], CrtEvent.PublicKey))
					{
						tmpBoolean[0] = 1;
					}
					else
					{
						tmpBoolean[0] = 0;
					}
					SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SubjectPublicKeyInfo.SubjectPublicKey", ref objOut[1], tmpBoolean);

					if (SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SerialNumber", ref objOut[0], CrtEvent.SerialNumber))
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SerialNumber", ref objOut[1], "true");
					}
					else
					{
						SetObjectValue(oASM, GetOuterStructNameSpace(), "cTbsCertificateInf.SerialNumber", ref objOut[1], "false");
					}
					//不具合対応 END

					return 0;
				}
				catch (System.Exception e)
				{
					m_debugLog.OutputFormattedDebugString("Get_DevSSLCertificate Exception" + e.Message);
					throw;
				}
			}
		}
		/// <summary>
		/// Wraps a zip reader loaded by reflection from an assembly file. Extract unpacks every
		/// file entry flat into one directory and returns the names written.
		/// </summary>
		private class ZipService
		{
            private Type typeZipReader;
			private Type typeZipEntry;

			private CYREVEL.Win32.SELMETRODebugLog3 logger;

			/// <summary>
			/// The ZipReader and ZipEntry types are resolved once here. A load failure is logged
			/// and becomes FAILED.
			/// </summary>
			public ZipService(string assemblyFile, CYREVEL.Win32.SELMETRODebugLog3 logger)
			{
				this.logger = logger;

				try
				{
					Assembly asmZip = Assembly.LoadFrom(assemblyFile);

                    typeZipReader = asmZip.GetType("OrganicBit.Zip.ZipReader");
					typeZipEntry = asmZip.GetType("OrganicBit.Zip.ZipEntry");
				}
				catch (System.Exception e)
				{
					Log(e.StackTrace);
					Log("** Zip.dll CanNotLoad **\n");
					throw new SoapException(SoapException.ErrorCode.FAILED);
				}
			}

			/// <summary>
			/// Any failure while reading or writing becomes FILE_ERROR, after the message and stack
			/// are logged.
			/// </summary>
			public string[] Extract(string file, string dir)
			{
				System.Collections.ArrayList ar = new System.Collections.ArrayList();

				try
				{
					Log("    zip path is " + file);
					Object[] constructorArgs = { file };
					// Creates the reader instance with the zip path as its only constructor
					// argument.
					Object zr = typeZipReader.InvokeMember("OrganicBit.Zip.ZipReader", BindingFlags.Public | BindingFlags.Instance | BindingFlags.CreateInstance | BindingFlags.Default, null, null, constructorArgs);
					byte[] buff = new byte[4096];
					while (Convert.ToBoolean(typeZipReader.InvokeMember("MoveNext", BindingFlags.Default | BindingFlags.InvokeMethod, null, zr, null)))
					{
						Object ze = typeZipReader.InvokeMember("Current", BindingFlags.Default | BindingFlags.GetProperty, null, zr, null);
						// Directory entries are created under dir, checked by GetPathInDir, even
						// though file entries are flattened and never written into them.
						if (Convert.ToBoolean(typeZipEntry.InvokeMember("IsDirectory", BindingFlags.Default | BindingFlags.GetProperty, null, ze, null)))
						{
							Object dN = typeZipEntry.InvokeMember("Name", BindingFlags.Default | BindingFlags.GetProperty, null, ze, null);
							Directory.CreateDirectory(GetPathInDir(dir, dN.ToString()));
						}
						else
						{
							Object fN = typeZipEntry.InvokeMember("Name", BindingFlags.Default | BindingFlags.GetProperty, null, ze, null);
							// Only the part after the last '/' is kept. "a/b/c.xsd" gives "c.xsd".
							// A name whose only '/' is at index 0 is left whole.
							int sP = fN.ToString().LastIndexOf("/");
							if (sP > 0)
							{
								fN = fN.ToString().Substring(sP + 1);
							}
							// FileMode.Create overwrites, so two entries that flatten to the same
							// name leave the later one on disk, with the name listed twice.
							System.IO.FileStream f = System.IO.File.Open(GetPathInDir(dir, fN.ToString()), System.IO.FileMode.Create);

							Object[] argument = { buff, 0, buff.Length };
							int len;
							// The reader fills the shared 4096-byte buffer through the argument
							// array, and each positive count is written out until Read returns 0
							// or less.
							while ((len = Convert.ToInt32(typeZipReader.InvokeMember("Read", BindingFlags.Default | BindingFlags.InvokeMethod, null, zr, argument))) > 0)
							{
								f.Write(buff, 0, len);
							}
							f.Close();
							ar.Add(fN.ToString());
						}
					}
					// The reader is closed only after every entry has been read. An exception
					// skips this call.
					typeZipReader.InvokeMember("Close", BindingFlags.Default | BindingFlags.InvokeMethod, null, zr, null);
				}
				catch (System.Exception e)
				{
					Log("CanNotUnZip : " + file + " : " + e.Message);
					Log(e.StackTrace);
					throw new DRADEVIO.OpenApiSDK.Inner.Base.SoapException(SoapException.ErrorCode.FILE_ERROR);
				}
                
				// Names are returned in archive order. Connect uses index 0 as the conflict file
				// name.
				return (System.String[])ar.ToArray(typeof(System.String));
			}

			/// <summary>
			/// A null logger silences output instead of throwing.
			/// </summary>
			private void Log(string s)
			{
				if (logger == null)
				{
					return;
				}
				logger.OutputFormattedDebugString(s);
			}
		}
    }
}
