/*
 * Keeps per-session values in nested synchronized hashtables: the outer table is keyed by an
 * integer session hash, and each inner table by a value name. ConnectionInfo, LoginInfo and
 * OpenApiErrInfo add typed accessors over the protected Get and Set, each with its own default for
 * a value never set. A session's table is created by AddTable or by the first Set, emptied by
 * DataClear and dropped by RemoveTable. Getters for a removed or cleared session fall back to
 * their defaults.
 */
using System;
using System.Collections;
using System.Net;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// セッション(m_iRootObjHash)ごとの値の表
	/// </summary>
	public class SessionTable
	{
		private Hashtable m_tbl = Hashtable.Synchronized(new Hashtable());

		public void AddTable(int iHash)
		{
			// Overwrites any existing table for this hash, so calling it on a live session
			// discards all of its values.
			m_tbl[iHash] = Hashtable.Synchronized(new Hashtable());
		}

		public void RemoveTable(int iHash)
		{
			m_tbl.Remove(iHash);
		}

		/****************************************/
		/*	Function	:	DataClear				*/
		/*	ClassName	:	SessionTable			*/
		/*	Comment		:	セッションの値を初期値に戻す	*/
		/****************************************/
		public void DataClear(int iHash)
		{
			// Replaces the inner table with an empty one, so every getter then returns its
			// default; for example GetSoapTimeout returns 180000 and GetIsSSL returns false.
			AddTable(iHash);
		}

		protected object Get(int iHash, string strName, object objDefault)
		{
			Hashtable tbl = (Hashtable)m_tbl[iHash];
			// A missing session and a missing name are treated alike and yield objDefault. A name
			// explicitly set to null returns null, not the default.
			if (tbl == null || tbl.ContainsKey(strName) == false)
			{
				return objDefault;
			}
			return tbl[strName];
		}

		protected void Set(int iHash, string strName, object objValue)
		{
			// The lock makes check-and-create atomic, so two threads storing the first values of a
			// new session cannot each create a table and lose the other's value.
			lock (m_tbl)
			{
				if (m_tbl.ContainsKey(iHash) == false)
				{
					AddTable(iHash);
				}
			}
			((Hashtable)m_tbl[iHash])[strName] = objValue;
		}
	}

	/// <summary>
	/// 接続情報
	/// </summary>
	public class ConnectionInfo : SessionTable
	{
		/// <summary>
		/// GetImplDirectory returns this same value for every session hash.
		/// </summary>
		private const string IMPL_DIRECTORY = "OpenApiSDK_Base2_0_0";

		public void SetFQDNName(int iHash, string strValue) { Set(iHash, "FQDNName", strValue); }
		public void SetVersion_Major(int iHash, short sValue) { Set(iHash, "Version_Major", sValue); }
		/// <summary>
		/// The default is boxed as (short)0 so that the unboxing cast to short also succeeds when
		/// the value was never set; a plain 0 would box as int and fail.
		/// </summary>
		public short GetVersion_Major(int iHash) { return (short)Get(iHash, "Version_Major", (short)0); }
		public void SetVersion_Minor(int iHash, short sValue) { Set(iHash, "Version_Minor", sValue); }
		public short GetVersion_Minor(int iHash) { return (short)Get(iHash, "Version_Minor", (short)0); }
		public void SetIsSSL(int iHash, bool bValue) { Set(iHash, "IsSSL", bValue); }
		public bool GetIsSSL(int iHash) { return (bool)Get(iHash, "IsSSL", false); }
		public void SetUserName(int iHash, string strValue) { Set(iHash, "UserName", strValue); }
		public string GetUserName(int iHash) { return (string)Get(iHash, "UserName", ""); }
		public void SetPassword(int iHash, string strValue) { Set(iHash, "Password", strValue); }
		public string GetPassword(int iHash) { return (string)Get(iHash, "Password", ""); }
		public void SetSoapTimeout(int iHash, int iValue) { Set(iHash, "SoapTimeout", iValue); }
		public int GetSoapTimeout(int iHash) { return (int)Get(iHash, "SoapTimeout", 180000); }
		public void SetApplicationID(int iHash, int iValue) { Set(iHash, "ApplicationID", iValue); }
		public int GetApplicationID(int iHash) { return (int)Get(iHash, "ApplicationID", 0); }
		public void SetSoapBasePolicy(int iHash, SdkSoapBasePolicy policy) { Set(iHash, "SoapBasePolicy", policy); }
		public SdkSoapBasePolicy GetSoapBasePolicy(int iHash) { return (SdkSoapBasePolicy)Get(iHash, "SoapBasePolicy", null); }
		public void SetIsConnect(int iHash, bool bValue) { Set(iHash, "IsConnect", bValue); }
		public bool GetIsConnect(int iHash) { return (bool)Get(iHash, "IsConnect", false); }
		public void SetipServer(int iHash, IPEndPoint ipValue) { Set(iHash, "ipServer", ipValue); }
		public IPEndPoint GetipServer(int iHash) { return (IPEndPoint)Get(iHash, "ipServer", null); }
		public void SetConflictName(int iHash, string strValue) { Set(iHash, "ConflictName", strValue); }
		public void SetIsAuth(int iHash, bool bValue) { Set(iHash, "IsAuth", bValue); }
		public bool GetIsAuth(int iHash) { return (bool)Get(iHash, "IsAuth", false); }
		public void SetLockKey(int iHash, string strValue) { Set(iHash, "LockKey", strValue); }
		/// <summary>
		/// Unlike the other string getters, this one defaults to null rather than an empty string,
		/// so an unset lock key can be told apart from an empty one.
		/// </summary>
		public string GetLockKey(int iHash) { return (string)Get(iHash, "LockKey", null); }
		public void SetCertificateInfo(int iHash, CertificateEVENTArgs crtValue) { Set(iHash, "CertificateInfo", crtValue); }
		/// <summary>
		/// Holds the certificate details passed by SdkSoapBasePolicy's event, and is null until one
		/// is stored.
		/// </summary>
		public CertificateEVENTArgs GetCertificateInfo(int iHash) { return (CertificateEVENTArgs)Get(iHash, "CertificateInfo", null); }

		/// <summary>
		/// 実装のフォルダ名 (SDKフォルダ内の Zip.dll などの置き場所)
		/// </summary>
		public string GetImplDirectory(int iHash) { return IMPL_DIRECTORY; }
	}

	/// <summary>
	/// ログイン情報
	/// </summary>
	public class LoginInfo : SessionTable
	{
		/// <summary>
		/// The same per-session pattern holds login state here: strings default to empty and
		/// IsLogin defaults to false.
		/// </summary>
		public void SetLoginUserType(int iHash, string strValue) { Set(iHash, "LoginUserType", strValue); }
		public string GetLoginUserType(int iHash) { return (string)Get(iHash, "LoginUserType", ""); }
		public void SetLoginUserName(int iHash, string strValue) { Set(iHash, "LoginUserName", strValue); }
		public string GetLoginUserName(int iHash) { return (string)Get(iHash, "LoginUserName", ""); }
		public void SetLoginPassword(int iHash, string strValue) { Set(iHash, "LoginPassword", strValue); }
		public string GetLoginPassword(int iHash) { return (string)Get(iHash, "LoginPassword", ""); }
		public void SetIsLogin(int iHash, bool bValue) { Set(iHash, "IsLogin", bValue); }
		public bool GetIsLogin(int iHash) { return (bool)Get(iHash, "IsLogin", false); }
		public void SetLoginAuthKey(int iHash, string strValue) { Set(iHash, "LoginAuthKey", strValue); }
		public string GetLoginAuthKey(int iHash) { return (string)Get(iHash, "LoginAuthKey", ""); }
		public void SetIsOpenAPILogin(int iHash, bool bValue) { Set(iHash, "IsOpenAPILogin", bValue); }
		public void SetLoginTrackID(int iHash, int iValue) { Set(iHash, "LoginTrackID", iValue); }
	}

	/// <summary>
	/// 装置が返した最後のエラー
	/// </summary>
	public class OpenApiErrInfo : SessionTable
	{
		/// <summary>
		/// One detail string per session. Each set replaces the previous one, and an unset session
		/// reads as empty.
		/// </summary>
		public void SetDetail(int iHash, string strValue) { Set(iHash, "Detail", strValue); }
		public string GetDetail(int iHash) { return (string)Get(iHash, "Detail", ""); }
	}
}
