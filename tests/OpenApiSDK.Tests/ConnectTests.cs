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

			cSupportVersion versions = data.GetDeviceVersionInf.OpenApiVersionInf.SupportVersion;
			Assert.Equal(2, versions.ArraySize);
			Assert.Equal(2, versions.Version.Length);
			Assert.Equal(2, versions.Version[1].ProtocolVersion.Minor);
			Assert.Equal("2.2.1", versions.Version[1].ImplementVersion.Core);
			cSupportVersion present = data.DeviceVersionParaInf.OpenApiVersionInf.SupportVersion;
			Assert.Equal(1, present.Version[1].ProtocolVersion.Minor);
			Assert.Equal("true", present.Version[0].ImplementVersion.DeviceCustomize);
			Assert.Equal("DeviceAuthentication", data.GetAuthCapaInf.AuthType);
			Assert.True(data.GetAuthCapaInf.BoxAdmin);
			Assert.Equal("true", data.AuthCapaParaInf.TrackType);
			Assert.Equal(devices.Http, data.ComInf.Port);

			// the WSDL and conflict zips were unpacked through Zip.dll
			string dir = "";
			SdkUtil.GetLocalApplicationDataDirectory(ref dir);
			string wsdl = Directory.GetFiles(dir, "OpenApi.wsdl", SearchOption.AllDirectories).Single(f => f.Contains("_" + devices.Http));
			Assert.Contains("GetOpenApiVersion", File.ReadAllText(wsdl));
			Assert.Single(Directory.GetFiles(dir, "Conflict.xml", SearchOption.AllDirectories).Where(f => f.Contains("_" + devices.Http)));

			// a second Connect keeps the WSDL it has
			File.AppendAllText(wsdl, "<!-- kept -->");
			Sdk.Connect(devices.Http);
			Assert.EndsWith("<!-- kept -->", File.ReadAllText(wsdl));

			Assert.Equal(SoapException.ErrorCode.NO_SSL, Sdk.Fails(session, "Get_DevSSLCertificate", null, new cTbsCertificateInf(), new cTbsCertificateInf()));
		}
	}
}
