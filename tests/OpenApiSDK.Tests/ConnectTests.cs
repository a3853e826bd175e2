/*
 * Tests Connect against the device processes of the shared Devices fixture. It checks what Connect
 * reads into cConnectOPData, the files it unpacks under the local application data folder,
 * certificate capture over HTTPS, and the error codes for bad input, for silent and closed ports,
 * and for an older device. Sessions come from Sdk.Connect, which asserts a 0 result. Failures are
 * checked through Sdk.Fails, which returns the SoapException code.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Connect;
using DRADEVIO.OpenApiSDK.util;
using Xunit;

namespace OpenApiSDK.Tests
{
	/// <summary>
	/// The device collection gives this class the same Devices instance as the other test classes.
	/// </summary>
	[Collection("device")]
	public class ConnectTests
	{
		readonly Devices devices;

		public ConnectTests(Devices devices)
		{
			this.devices = devices;
		}

		[Fact]
		public void Connect_Http_ReadsVersionsCapabilityAndFiles_AndReusesWsdl()
		{
			var data = new cConnectOPData();
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Http, false, data);

			// The device lists two protocol versions, and the second has minor 2 and core 2.2.1.
			cSupportVersion versions = data.GetDeviceVersionInf.OpenApiVersionInf.SupportVersion;
			Assert.Equal(2, versions.ArraySize);
			Assert.Equal(2, versions.Version.Length);
			Assert.Equal(2, versions.Version[1].ProtocolVersion.Minor);
			Assert.Equal("2.2.1", versions.Version[1].ImplementVersion.Core);
			// DeviceVersionParaInf is a second object that Connect fills with values of its own,
			// for example minor 1 where the reported version has 2.
			cSupportVersion present = data.DeviceVersionParaInf.OpenApiVersionInf.SupportVersion;
			Assert.Equal(1, present.Version[1].ProtocolVersion.Minor);
			Assert.Equal("true", present.Version[0].ImplementVersion.DeviceCustomize);
			Assert.Equal("DeviceAuthentication", data.GetAuthCapaInf.AuthType);
			Assert.True(data.GetAuthCapaInf.BoxAdmin);
			Assert.Equal("true", data.AuthCapaParaInf.TrackType);
			Assert.Equal(devices.Http, data.ComInf.Port);

			// the WSDL and conflict zips were unpacked through Zip.dll
			string dir = "";
			// This is the same folder that Devices deletes at start-up, so only files from this
			// run are found.
			SdkUtil.GetLocalApplicationDataDirectory(ref dir);
			// Each path holds "_" plus the port, which tells apart the WSDL copies of the HTTP and
			// HTTPS devices.
			string wsdl = Directory.GetFiles(dir, "OpenApi.wsdl", SearchOption.AllDirectories).Single(f => f.Contains("_" + devices.Http));
			Assert.Contains("GetOpenApiVersion", File.ReadAllText(wsdl));
			Assert.Single(Directory.GetFiles(dir, "Conflict.xml", SearchOption.AllDirectories), f => f.Contains("_" + devices.Http));

			// a second Connect keeps the WSDL it has
			File.AppendAllText(wsdl, "<!-- kept -->");
			Sdk.Connect(devices.Http);
			Assert.EndsWith("<!-- kept -->", File.ReadAllText(wsdl));

			// The HTTP session has no device certificate, so the call fails with NO_SSL.
			Assert.Equal(SoapException.ErrorCode.NO_SSL, Sdk.Fails(session, "Get_DevSSLCertificate", null, new cTbsCertificateInf(), new cTbsCertificateInf()));
		}

		[Fact]
		public void Connect_Https_KeepsTheDeviceCertificate()
		{
			SoapConnect2_0_0Impl session = Sdk.Connect(devices.Https, true, new cConnectOPData());
			var certificate = new cTbsCertificateInf();
			var present = new cTbsCertificateInf();
			// The outputs are the certificate and a second object of the same type, which gets
			// other values.
			Assert.Equal(0, session.Execute("Get_DevSSLCertificate", null, new object[] { certificate, present }));
			Assert.Contains("OpenApi device stand-in", certificate.Subject);
			Assert.Equal(certificate.Subject, certificate.Issuer);
			Assert.NotEmpty(certificate.SubjectPublicKeyInfo.SubjectPublicKey);
			// the stand-in's key is RSA: rsaEncryption
			Assert.Equal("1.2.840.113549.1.1.1", certificate.SubjectPublicKeyInfo.Algorithm);
			// The second object holds the text "true" and a one-byte key where the certificate has
			// real values.
			Assert.Equal("true", present.SerialNumber);
			Assert.Equal(new byte[] { 1 }, present.SubjectPublicKeyInfo.SubjectPublicKey);
		}

		[Fact]
		public void Connect_RefusesBadArgumentsAndAddresses()
		{
			var session = new SoapConnect2_0_0Impl();
			var data = new cConnectOPData();
			// An empty address gives ADDRESS_ERROR.
			object[] objIn = Sdk.ConnectIn("", devices.Http, false, 0);
			Assert.Equal(SoapException.ErrorCode.ADDRESS_ERROR, Sdk.Fails(session, "Connect", objIn, data));
			objIn = Sdk.ConnectIn("127.0.0.1", devices.Http, false, 0);
			// A null first version argument gives ARGUMENT_ERROR, which is not an address error.
			objIn[1] = null;
			Assert.Equal(SoapException.ErrorCode.ARGUMENT_ERROR, Sdk.Fails(session, "Connect", objIn, data));
			// The .invalid top-level domain is reserved and never resolves, so the name lookup
			// fails.
			objIn = Sdk.ConnectIn("no-such-device.invalid", devices.Http, false, 0);
			Assert.Equal(SoapException.ErrorCode.ADDRESS_ERROR, Sdk.Fails(session, "Connect", objIn, data));
		}

		[Fact]
		public void Connect_ReportsTimeoutAndOtherFailures()
		{
			// Port 0 lets the operating system pick a free port. The listener never accepts or
			// answers, so the connect with timeout 1000 ends in CONNECTION_TIMEOUT.
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			int port = ((IPEndPoint)silent.LocalEndpoint).Port;
			var session = new SoapConnect2_0_0Impl();
			Assert.Equal(SoapException.ErrorCode.CONNECTION_TIMEOUT, Sdk.Fails(session, "Connect", Sdk.ConnectIn("127.0.0.1", port, false, 1000), new cConnectOPData()));
			// Once the listener is stopped, the port refuses connections, and the SDK reports that
			// as PROXY_OTHER_ERROR.
			silent.Stop();
			Assert.Equal(SoapException.ErrorCode.PROXY_OTHER_ERROR, Sdk.Fails(session, "Connect", Sdk.ConnectIn("127.0.0.1", port, false, 1000), new cConnectOPData()));
		}

		[Fact]
		public void Connect_ToDeviceWhoseWsdlLacksGetOpenApiVersion_IsOldVersion()
		{
			// Starts an extra device process from old-device.json, and this process is killed with
			// the others in Dispose.
			int port = devices.Start(Devices.Config("old-device.json"));
			var session = new SoapConnect2_0_0Impl();
			Assert.Equal(SoapException.ErrorCode.OLD_VERSION, Sdk.Fails(session, "Connect", Sdk.ConnectIn("127.0.0.1", port, false, 0), new cConnectOPData()));
		}
	}
}
