/*
 * Turns SDK commands into SOAP requests sent over HTTP or HTTPS to a device and maps the replies
 * back into caller objects. Execute first looks for a non-public instance method named after the
 * command; otherwise ProcessCommand finds the Command row, builds the envelope with SetXmlText,
 * sends it through SendSoap and writes the results. Connection, login and error state live in
 * static tables shared by every instance and keyed by each instance's hash code, which the
 * constructor registers. Dotted paths drive both directions: reflection over field names for
 * objects, LocalName matching for XML.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DRADEVIO.OpenApiSDK.util;


namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	public class SdkSoapBase
	{
		private const string SOAP_ENV_NS = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string OPENAPI_NS = "urn:DRADEVIO:OpenApi";
		private const string WSDL_NS = "http://schemas.xmlsoap.org/wsdl/";

		/// <summary>
		/// Shared across all instances; each instance reads and writes only the entry under its own
		/// m_iRootObjHash.
		/// </summary>
		protected static ConnectionInfo connectionInfo = new ConnectionInfo();
		protected static LoginInfo loginInfo = new LoginInfo();
		protected static OpenApiErrInfo openApiErrInfo = new OpenApiErrInfo();
		/// <summary>
		/// Stays null until BuildXmlValidChecker runs, and while it is null ProcessCommand skips
		/// the WSDL operation check.
		/// </summary>
		protected static XmlValidChecker xmlChecker = null;

		protected CYREVEL.Win32.SELMETRODebugLog3 m_debugLog = new CYREVEL.Win32.SELMETRODebugLog3();
		protected object outerImpl;
		protected int m_iRootObjHash;
		protected string strInStructNameSpace;
		protected string strOutStructNameSpace;

		/****************************************/
		/*	Function	:	SdkSoapBase				*/
		/*	ClassName	:	SdkSoapBase				*/
		/*				Constructor					*/
		/*	Comment		:	セッションの作成			*/
		/****************************************/
		public SdkSoapBase()
		{
			// Using this instance means GetType returns the derived class, whose methods Execute
			// searches and whose assembly resolves struct type names.
			outerImpl = this;
			m_iRootObjHash = outerImpl.GetHashCode();
			// Both prefixes come from the same method and are placed before the first segment of
			// each struct path.
			strInStructNameSpace = GetOuterStructNameSpace();
			strOutStructNameSpace = GetOuterStructNameSpace();
			// Registers this instance's entries, which every later lookup by m_iRootObjHash relies
			// on.
			connectionInfo.AddTable(m_iRootObjHash);
			loginInfo.AddTable(m_iRootObjHash);
			openApiErrInfo.AddTable(m_iRootObjHash);
		}

		/****************************************/
		/*	Function	:	Execute					*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータがobjectの配列）		*/
		/*	return		:	int						*/
		/*	Comment		:	cmd と同名のメソッドがあれば呼び、なければコマンドテーブルで処理	*/
		/****************************************/
		public int Execute(string cmd, object[] objIn, object[] objOut)
		{
			// A match needs the exact name and the parameters (string, object[], object[]). Public
			// methods are excluded, so a cmd of "Execute" never finds this method.
			MethodInfo method = outerImpl.GetType().GetMethod(cmd, BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[] { typeof(string), typeof(object[]), typeof(object[]) }, null);
			if (method == null)
			{
				return ProcessCommand(cmd, objIn, objOut);
			}
			try
			{
				// The handler receives the command name itself as its first argument.
				return (int)method.Invoke(outerImpl, new object[] { cmd, objIn, objOut });
			}
			catch (TargetInvocationException e)
			{
				// Rethrows the handler's own exception with its stack trace instead of the
				// reflection wrapper. The throw below only satisfies the compiler, which cannot
				// see that Throw never returns.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		protected string GetOuterStructNameSpace()
		{
			return "DRADEVIO.OpenApiSDK.";
		}

		/****************************************/
		/*	Function	:	GetObjectValue			*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Param		:	strPath	:	"型名.メンバ.メンバ"	*/
		/*	return		:	bool	:	obj が ns+型名 でない、メンバがない、値がnullならfalse	*/
		/****************************************/
		protected static bool GetObjectValue(Assembly asm, string ns, string strPath, object obj, ref object val)
		{
			// With ns "DRADEVIO.OpenApiSDK." and path "cComInf.Port", the type is
			// DRADEVIO.OpenApiSDK.cComInf and Port is read next. A boxed int 0 is non-null, so
			// zero values still return true.
			string[] names = strPath.Split('.');
			Type type = asm.GetType(ns + names[0]);
			if (obj == null || type == null || type.IsInstanceOfType(obj) == false)
			{
				return false;
			}
			for (int i = 1; i < names.Length; i++)
			{
				// Each step uses the runtime type of the current object and finds only public
				// fields.
				FieldInfo field = obj.GetType().GetField(names[i]);
				if (field == null)
				{
					return false;
				}
				obj = field.GetValue(obj);
				if (obj == null)
				{
					return false;
				}
			}
			val = obj;
			return true;
		}

		/****************************************/
		/*	Function	:	SetObjectValue			*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Param		:	strPath	:	"型名.メンバ.メンバ"	*/
		/*				:	val		:	値 (配列のメンバを通るときは要素ごとの値の配列)	*/
		/*	return		:	bool	:	設定できなければfalse	*/
		/*	Comment		:	メンバの型に変換し、途中のオブジェクトがなければ作る	*/
		/****************************************/
		protected static bool SetObjectValue(Assembly asm, string ns, string strPath, ref object obj, object val)
		{
			string[] names = strPath.Split('.');
			Type type = asm.GetType(ns + names[0]);
			// A path with no field segment, such as "cComInf", is rejected.
			if (type == null || names.Length < 2)
			{
				return false;
			}
			try
			{
				// A null root is created here, and because obj is by ref the caller's slot (e.g.
				// objOut[0]) receives the new object.
				if (obj == null)
				{
					obj = NewInstance(type);
				}
				if (type.IsInstanceOfType(obj) == false)
				{
					return false;
				}
				return SetFieldValue(obj, names, 1, val);
			}
			catch (Exception)
			{
				// Any exception from creation or conversion becomes false, but fields written
				// before the failure keep their new values.
				return false;
			}
		}

		private static bool SetFieldValue(object obj, string[] names, int index, object val)
		{
			FieldInfo field = obj.GetType().GetField(names[index]);
			if (field == null)
			{
				return false;
			}
			// The last segment is converted to the field's type and assigned.
			if (index == names.Length - 1)
			{
				field.SetValue(obj, ConvertValue(val, field.FieldType));
				return true;
			}
			bool bResult = true;
			object child = field.GetValue(obj);
			// An array field spreads the values over its elements. For
			// "cSupportVersion.Version.ProtocolVersion.Major" with {"1","2"}, a new two-element
			// array is built, existing elements 0 and 1 are reused and each Major becomes 1 or 2;
			// old elements beyond the new length are dropped.
			if (field.FieldType.IsArray)
			{
				// A single value becomes a one-element array.
				Array arVal = (val is Array) ? (Array)val : new object[] { val };
				Array arOld = (Array)child;
				Type elemType = field.FieldType.GetElementType();
				Array arNew = Array.CreateInstance(elemType, arVal.Length);
				for (int i = 0; i < arVal.Length; i++)
				{
					object elem = (arOld != null && i < arOld.Length) ? arOld.GetValue(i) : null;
					if (elem == null)
					{
						elem = NewInstance(elemType);
					}
					// &= keeps false once any element fails but still writes the remaining
					// elements.
					bResult &= SetFieldValue(elem, names, index + 1, arVal.GetValue(i));
					arNew.SetValue(elem, i);
				}
				child = arNew;
			}
			else
			{
				// A null non-array child is created with its class fields filled before the walk
				// continues into it.
				if (child == null)
				{
					child = NewInstance(field.FieldType);
				}
				bResult = SetFieldValue(child, names, index + 1, val);
			}
			// Writing back is needed for the rebuilt array and for newly created children.
			field.SetValue(obj, child);
			return bResult;
		}

		private static object ConvertValue(object val, Type type)
		{
			// Null and already-assignable values pass through unconverted.
			if (val == null || type.IsInstanceOfType(val))
			{
				return val;
			}
			// Gives lowercase "true"/"false" rather than Convert's "True"/"False".
			if (val is bool && type == typeof(string))
			{
				return ((bool)val) ? "true" : "false";
			}
			// For example, "8080" to int gives 8080, true to int gives 1, and "abc" to int throws
			// FormatException.
			return Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
		}

		private static object NewInstance(Type type)
		{
			// Activator.CreateInstance requires a public parameterless constructor on the type.
			object obj = Activator.CreateInstance(type);
			MakeClassFieldInstance(ref obj);
			return obj;
		}

		/****************************************/
		/*	Function	:	MakeClassFieldInstance	*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Comment		:	クラス型のメンバを再帰的に作る	*/
		/****************************************/
		protected static void MakeClassFieldInstance(ref object obj)
		{
			// Recurses through NewInstance for every null class-typed public field, so types
			// reached this way must not lead back to themselves through their fields.
			foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				if (type.IsClass && type != typeof(string) && type.IsArray == false && field.GetValue(obj) == null)
				{
					field.SetValue(obj, NewInstance(type));
				}
			}
		}

		/****************************************/
		/*	Function	:	GetWsdlDir				*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	return		:	string	:	装置・バージョンごとのWSDLフォルダ	*/
		/****************************************/
		protected string GetWsdlDir()
		{
			return GetDeviceDir("Wsdl");
		}

		protected string GetWsdlVersionFile()
		{
			return Path.Combine(GetWsdlDir(), "WsdlVersion");
		}

		protected string GetConflictDir()
		{
			return GetDeviceDir("Conflict");
		}

		private string GetDeviceDir(string strKind)
		{
			string strAppDataDir = "";
			SdkUtil.GetLocalApplicationDataDirectory(ref strAppDataDir);
			// Builds AppData dir, then kind, then address_port, then Major_Minor; the server
			// endpoint must already be set for this session.
			IPEndPoint ipServer = connectionInfo.GetipServer(m_iRootObjHash);
			return Path.Combine(strAppDataDir, strKind, ipServer.Address + "_" + ipServer.Port,
				connectionInfo.GetVersion_Major(m_iRootObjHash) + "_" + connectionInfo.GetVersion_Minor(m_iRootObjHash));
		}

		/****************************************/
		/*	Function	:	BuildXmlValidChecker	*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Comment		:	WSDLフォルダの*.wsdlからオペレーション名を登録	*/
		/****************************************/
		protected void BuildXmlValidChecker()
		{
			// The checker is created once and shared, but each instance adds its own list of
			// operations.
			if (xmlChecker == null)
			{
				xmlChecker = new XmlValidChecker();
			}
			ArrayList arOperation = new ArrayList();
			// Directory.GetFiles throws if the WSDL folder does not exist.
			foreach (string file in Directory.GetFiles(GetWsdlDir(), "*.wsdl"))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				// Matches every operation element in the WSDL namespace, from portType and binding
				// alike, so a name can be listed more than once.
				foreach (XmlElement operation in doc.GetElementsByTagName("operation", WSDL_NS))
				{
					arOperation.Add(operation.GetAttribute("name"));
				}
			}
			xmlChecker.Add(m_iRootObjHash, arOperation);
		}

		/****************************************/
		/*	Function	:	CertificateEVENT		*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Comment		:	HTTPS接続で受け取った証明書をセッションに保持	*/
		/****************************************/
		protected void CertificateEVENT(object sender, EventArgs e)
		{
			// The event args must be CertificateEVENTArgs, otherwise the cast throws
			// InvalidCastException.
			connectionInfo.SetCertificateInfo(m_iRootObjHash, (CertificateEVENTArgs)e);
		}

		protected int ProcessCommand(string cmd, object[] objIn, object[] objOut)
		{
			// Sends the AuthKey header by default.
			return ProcessCommand(cmd, objIn, objOut, true);
		}

		/****************************************/
		/*	Function	:	ProcessCommand			*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Param		:	cmd		:	コマンド文字		*/
		/*				:	objIn	:	入力パラメータ(objectの配列)	*/
		/*				:	objOut	:	出力パラメータ ([0]値 [1]有無フラグ)	*/
		/*				:	bAuthKey	:	AuthKeyヘッダを送るかどうか	*/
		/*	return		:	int						*/
		/*	Comment		:	コマンドテーブルに従いSOAP要求を送り、応答を objOut に設定	*/
		/****************************************/
		protected int ProcessCommand(string cmd, object[] objIn, object[] objOut, bool bAuthKey)
		{
			Command command = null;
			// Tables are searched in order and the first match wins, so a cmd present in two
			// tables uses the earlier table.
			for (int tbl = 0; tbl < SoapContainer.GetTblNum() && command == null; tbl++)
			{
				foreach (Command item in SoapContainer.GetCommandTbl(tbl))
				{
					if (item.cmd == cmd)
					{
						command = item;
						break;
					}
				}
			}
			if (command == null)
			{
				throw new SoapException(SoapException.ErrorCode.ARGUMENT_ERROR);
			}
			// Clears the previous detail so that an error text from an earlier command does not
			// remain after this one.
			openApiErrInfo.SetDetail(m_iRootObjHash, "");
			if (xmlChecker != null && xmlChecker.IsValid(m_iRootObjHash, command.SoapCommand) == false)
			{
				m_debugLog.OutputFormattedDebugString("    Not in WSDL : " + command.SoapCommand);
				throw new SoapException(SoapException.ErrorCode.PROXY_COMMAND_ERROR);
			}
			Assembly asm = outerImpl.GetType().Assembly;

			// 要求電文の作成
			XmlDocument doc = new XmlDocument();
			XmlElement envelope = doc.CreateElement("soap", "Envelope", SOAP_ENV_NS);
			XmlElement header = doc.CreateElement("soap", "Header", SOAP_ENV_NS);
			XmlElement body = doc.CreateElement("soap", "Body", SOAP_ENV_NS);
			XmlElement operation = doc.CreateElement(command.SoapCommand, OPENAPI_NS);
			doc.AppendChild(envelope);
			envelope.AppendChild(header);
			envelope.AppendChild(body);
			body.AppendChild(operation);
			if (bAuthKey == true)
			{
				// Header elements are created with an empty namespace, unlike the operation body.
				SetXmlText(header, "", "AuthKey", loginInfo.GetLoginAuthKey(m_iRootObjHash));
			}
			if (command.IsOperatorInfo == true)
			{
				// SetXmlText reuses an existing child, so one OperatorInfo element receives all
				// three children.
				SetXmlText(header, "", "OperatorInfo.UserType", loginInfo.GetLoginUserType(m_iRootObjHash));
				SetXmlText(header, "", "OperatorInfo.UserName", loginInfo.GetLoginUserName(m_iRootObjHash));
				SetXmlText(header, "", "OperatorInfo.Password", loginInfo.GetLoginPassword(m_iRootObjHash));
			}
			// E.g. a row {"Request.Mode", "All"} creates Request/Mode under the operation with
			// text All.
			for (int i = 0; i < command.RequestItem.GetLength(0); i++)
			{
				if (command.RequestItem[i, 0] != "")
				{
					SetXmlText(operation, OPENAPI_NS, command.RequestItem[i, 0], command.RequestItem[i, 1]);
				}
			}
			// GetLength(1) counts the columns of row 0.
			for (int i = 0; i < command.InArgStructMem.GetLength(1); i++)
			{
				string strStruct = command.InArgStructMem[0, i];
				object val = null;
				if (strStruct == "")
				{
					continue;
				}
				// A path without a dot means objIn[0] itself is the value; a dotted path reads
				// through the object, and a null result skips the element.
				if (strStruct.IndexOf('.') < 0)
				{
					val = objIn[0];
				}
				else
				{
					GetObjectValue(asm, strInStructNameSpace, strStruct, objIn[0], ref val);
				}
				if (val != null)
				{
					// Convert.ToString writes a bool as "True"/"False", unlike ConvertValue.
					SetXmlText(operation, OPENAPI_NS, command.InArgSoapMem[0, i], Convert.ToString(val, CultureInfo.InvariantCulture));
				}
			}

			// SendSoap throws SoapException on any failure, so the output loop below runs only
			// with a reply.
			XmlElement response = SendSoap(cmd, doc);

			// 応答の設定
			for (int i = 0; i < command.OutArgStructMem.GetLength(1); i++)
			{
				string strStruct = command.OutArgStructMem[0, i];
				if (strStruct == "")
				{
					continue;
				}
				ArrayList arValue = GetXmlTexts(response, command.OutArgSoapMem[0, i]);
				// A response element that is missing leaves the output unchanged.
				if (arValue.Count == 0)
				{
					continue;
				}
				if (strStruct.IndexOf('.') < 0)
				{
					// The value is converted to the existing type of objOut[0], or to string when
					// it is null. E.g. objOut[0] = 0 with "5" gives int 5, and a flag in objOut[1]
					// becomes true, 1 or "true" by its type.
					objOut[0] = ConvertValue(arValue[0], (objOut[0] == null) ? typeof(string) : objOut[0].GetType());
					if (objOut.Length > 1 && objOut[1] != null)
					{
						objOut[1] = ConvertValue(true, objOut[1].GetType());
					}
					continue;
				}
				// One value is passed as a scalar, several as an array so SetFieldValue can spread
				// them over an array field. The result is not checked, so an unresolved path skips
				// this item and the loop continues.
				SetObjectValue(asm, strOutStructNameSpace, strStruct, ref objOut[0], (arValue.Count == 1) ? arValue[0] : arValue.ToArray());
				if (objOut.Length > 1)
				{
					// Mirrors the value path in objOut[1] with one true per value, building a
					// matching structure of flags.
					object[] arFlag = new object[arValue.Count];
					for (int j = 0; j < arFlag.Length; j++)
					{
						arFlag[j] = true;
					}
					SetObjectValue(asm, strOutStructNameSpace, strStruct, ref objOut[1], (arFlag.Length == 1) ? arFlag[0] : arFlag);
				}
			}
			// Success always returns 0; failures come back as exceptions.
			return 0;
		}

		/****************************************/
		/*	Function	:	SendSoap				*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	return		:	XmlElement	:	応答のBody内の要素	*/
		/*	Comment		:	要求を送り、添付ファイルは一時ファイルに書く	*/
		/****************************************/
		private XmlElement SendSoap(string cmd, XmlDocument doc)
		{
			IPEndPoint ipServer = connectionInfo.GetipServer(m_iRootObjHash);
			byte[] data;
			string strContentType;
			try
			{
				bool bSSL = connectionInfo.GetIsSSL(m_iRootObjHash);
				// The URL is the scheme, the endpoint as address:port, and /OpenApi.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create((bSSL ? "https://" : "http://") + ipServer + "/OpenApi");
				request.Method = "POST";
				request.ContentType = "text/xml; charset=utf-8";
				// Sends an empty quoted SOAPAction.
				request.Headers.Add("SOAPAction", "\"\"");
				request.KeepAlive = false;
				// Both timeouts use the session value in milliseconds.
				request.Timeout = connectionInfo.GetSoapTimeout(m_iRootObjHash);
				request.ReadWriteTimeout = request.Timeout;
				if (connectionInfo.GetUserName(m_iRootObjHash) != "")
				{
					request.Credentials = new NetworkCredential(connectionInfo.GetUserName(m_iRootObjHash), connectionInfo.GetPassword(m_iRootObjHash));
				}
				if (bSSL == true)
				{
					// The session's policy object decides whether the server certificate is
					// accepted.
					request.ServerCertificateValidationCallback = connectionInfo.GetSoapBasePolicy(m_iRootObjHash).CheckValidationResult;
				}
				byte[] reqData = Encoding.UTF8.GetBytes(doc.OuterXml);
				request.ContentLength = reqData.Length;
				using (Stream stream = request.GetRequestStream())
				{
					stream.Write(reqData, 0, reqData.Length);
				}
				using (WebResponse response = request.GetResponse())
				{
					strContentType = response.ContentType;
					data = ReadAll(response);
				}
			}
			catch (WebException e)
			{
				m_debugLog.OutputFormattedDebugString(cmd + " : " + e.Message);
				// A timeout maps to CONNECTION_TIMEOUT without reading a fault.
				if (e.Status == WebExceptionStatus.Timeout)
				{
					throw new SoapException(SoapException.ErrorCode.CONNECTION_TIMEOUT, e);
				}
				string strDetail = null;
				// If e.Response is null (no HTTP reply) or its body has no ErrorDetails, the catch
				// below gives PROXY_OTHER_ERROR. Otherwise the detail is stored and
				// PROXY_COMMAND_ERROR is thrown.
				try
				{
					XmlDocument fault = new XmlDocument();
					fault.Load(new MemoryStream(ReadAll(e.Response)));
					// "*" matches ErrorDetails in any namespace.
					strDetail = fault.GetElementsByTagName("ErrorDetails", "*")[0].InnerText;
				}
				catch (Exception)
				{
					throw new SoapException(SoapException.ErrorCode.PROXY_OTHER_ERROR, e);
				}
				openApiErrInfo.SetDetail(m_iRootObjHash, strDetail);
				throw new SoapException(SoapException.ErrorCode.PROXY_COMMAND_ERROR, e);
			}
			catch (Exception e)
			{
				// Any other failure while sending or reading becomes PROXY_OTHER_ERROR.
				m_debugLog.OutputFormattedDebugString(cmd + " : " + e.Message);
				throw new SoapException(SoapException.ErrorCode.PROXY_OTHER_ERROR, e);
			}

			try
			{
				XmlDocument answer = new XmlDocument();
				// Accepts a quoted or bare boundary, e.g. boundary="b1"; type=... captures b1.
				Match boundary = Regex.Match(strContentType, "boundary=\"?([^\";]+)", RegexOptions.IgnoreCase);
				// A reply that is not multipart, or has no boundary, is parsed whole as XML.
				if (strContentType.StartsWith("multipart/related", StringComparison.OrdinalIgnoreCase) == false || boundary.Success == false)
				{
					answer.Load(new MemoryStream(data));
				}
				else
				{
					// multipart/related: 最初のパートがSOAP電文、以降は Content-ID 付きの添付ファイル
					byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
					byte[] separator = Encoding.ASCII.GetBytes("\r\n\r\n");
					int pos = IndexOf(data, delimiter, 0);
					bool bFirst = true;
					while (pos >= 0)
					{
						int next = IndexOf(data, delimiter, pos + delimiter.Length);
						int headEnd = IndexOf(data, separator, pos + delimiter.Length);
						// Stops when no further delimiter follows. The closing delimiter
						// (--boundary--) itself begins with the delimiter, so it ends the last
						// part and then stops the loop.
						if (next < 0 || headEnd < 0 || headEnd > next)
						{
							break;
						}
						string strHead = Encoding.ASCII.GetString(data, pos + delimiter.Length, headEnd - pos - delimiter.Length);
						int start = headEnd + separator.Length;
						// The 2 drops the CRLF that precedes the next delimiter.
						int length = next - 2 - start;
						Match id = Regex.Match(strHead, "Content-ID:\\s*<([^>]+)>", RegexOptions.IgnoreCase);
						// The first part is taken as the SOAP envelope whether or not it has a
						// Content-ID.
						if (bFirst == true)
						{
							answer.Load(new MemoryStream(data, start, length));
							bFirst = false;
						}
						else if (id.Success == true)
						{
							// The name joins the temp path, OpenApiSDK, the server address, the
							// command and the Content-ID up to its first dot; e.g. <file1.a@b>
							// gives file1.
							string text = System.IO.Path.GetTempPath() +
								"\\OpenApiSDK" +
								ipServer.Address +
								cmd +
								id.Groups[1].Value.Split('.')[0] + ".tmp";
							// File.Create overwrites an existing file with the same name.
							using (FileStream file = File.Create(text))
							{
								file.Write(data, start, length);
							}
						}
						pos = next;
					}
				}
				// Returns the first element child of soap:Body. A missing Body throws inside this
				// try, and a Body with no element child falls through; both end in
				// PROXY_OTHER_ERROR.
				foreach (XmlNode node in answer.GetElementsByTagName("Body", SOAP_ENV_NS)[0].ChildNodes)
				{
					if (node is XmlElement)
					{
						return (XmlElement)node;
					}
				}
			}
			catch (Exception e)
			{
				m_debugLog.OutputFormattedDebugString(cmd + " : " + e.Message);
			}
			throw new SoapException(SoapException.ErrorCode.PROXY_OTHER_ERROR);
		}

		private static byte[] ReadAll(WebResponse response)
		{
			// Reads the whole response body into memory.
			MemoryStream buffer = new MemoryStream();
			using (Stream stream = response.GetResponseStream())
			{
				stream.CopyTo(buffer);
			}
			return buffer.ToArray();
		}

		private static int IndexOf(byte[] data, byte[] pattern, int start)
		{
			// Plain byte-by-byte search that returns the first match at or after start, or -1,
			// including when start is past the end.
			for (int i = start; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
				{
					j++;
				}
				if (j == pattern.Length)
				{
					return i;
				}
			}
			return -1;
		}

		/****************************************/
		/*	Function	:	SetXmlText				*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	Comment		:	"A.B.C" の要素を(なければ作って)値を設定	*/
		/****************************************/
		private static void SetXmlText(XmlElement parent, string ns, string strPath, string strText)
		{
			// Each segment reuses a child with that local name (the last one if there are several)
			// or creates one in ns.
			foreach (string name in strPath.Split('.'))
			{
				XmlElement child = null;
				foreach (XmlNode node in parent.ChildNodes)
				{
					if (node is XmlElement && node.LocalName == name)
					{
						child = (XmlElement)node;
					}
				}
				if (child == null)
				{
					child = parent.OwnerDocument.CreateElement(name, ns);
					parent.AppendChild(child);
				}
				parent = child;
			}
			// Replaces any existing content; InnerText escapes the text as XML.
			parent.InnerText = strText;
		}

		/****************************************/
		/*	Function	:	GetXmlTexts				*/
		/*	ClassName	:	SdkSoapBase				*/
		/*	return		:	ArrayList	:	"A.B.C" に当たる全要素の値(出現順)	*/
		/****************************************/
		private static ArrayList GetXmlTexts(XmlElement root, string strPath)
		{
			ArrayList arNode = new ArrayList();
			arNode.Add(root);
			// Collects every match level by level. For "A.B" with two A elements each holding one
			// B, two texts come back in document order; a missing level gives an empty list.
			foreach (string name in strPath.Split('.'))
			{
				ArrayList arChild = new ArrayList();
				foreach (XmlElement element in arNode)
				{
					foreach (XmlNode node in element.ChildNodes)
					{
						if (node is XmlElement && node.LocalName == name)
						{
							arChild.Add(node);
						}
					}
				}
				arNode = arChild;
			}
			ArrayList arText = new ArrayList();
			foreach (XmlElement element in arNode)
			{
				arText.Add(element.InnerText);
			}
			return arText;
		}
	}
}
