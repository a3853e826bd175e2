/*
 * Decides whether an HTTPS connection may continue, and reports the server certificate through
 * m_EVENT. The callback raises the event first. It then accepts the connection when trust-all was
 * chosen at construction or when the platform found no policy errors.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// HTTPS接続時の証明書チェック。受け取った証明書を m_EVENT で通知する
	/// </summary>
	public class SdkSoapBasePolicy
	{
		private bool m_bTrustAll;

		/// <summary>
		/// Raised on every validation callback that carries a certificate, whether or not it
		/// passed. Handlers receive a CertificateEVENTArgs as the EventArgs.
		/// </summary>
		public event EventHandler m_EVENT;

		/// <param name="bTrustAll">true: 検証エラーのある証明書(自己署名など)も受け入れる</param>
		public SdkSoapBasePolicy(bool bTrustAll)
		{
			m_bTrustAll = bTrustAll;
		}

		/****************************************/
		/*	Function	:	CheckValidationResult	*/
		/*	ClassName	:	SdkSoapBasePolicy		*/
		/*	return		:	bool	:	接続を続けるかどうか	*/
		/*	Comment		:	HttpWebRequest の証明書検証コールバック	*/
		/****************************************/
		public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			if (m_EVENT != null && certificate != null)
			{
				m_EVENT(this, new CertificateEVENTArgs(certificate));
			}
			// Example: a self-signed certificate yields RemoteCertificateChainErrors, so it is
			// rejected unless m_bTrustAll is true.
			return m_bTrustAll || errors == SslPolicyErrors.None;
		}
	}

	/// <summary>
	/// 装置の証明書の内容
	/// </summary>
	public class CertificateEVENTArgs : EventArgs
	{
		public string EffectiveDate;
		public string ExpirationDate;
		public string IssuerName;
		public string ControlName;		// サブジェクト
		public string SignatureValue;	// 証明書のハッシュ
		public byte[] PublicKey;
		public string SerialNumber;

		/// <summary>
		/// Every value is copied out of the certificate here, so the args hold plain strings and
		/// bytes once constructed.
		/// </summary>
		public CertificateEVENTArgs(X509Certificate certificate)
		{
			EffectiveDate = certificate.GetEffectiveDateString();
			ExpirationDate = certificate.GetExpirationDateString();
			IssuerName = certificate.Issuer;
			ControlName = certificate.Subject;
			SignatureValue = certificate.GetCertHashString();
			PublicKey = certificate.GetPublicKey();
			SerialNumber = certificate.GetSerialNumberString();
		}
	}
}
