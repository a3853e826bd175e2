/*
 * Tests the inherited reflection helpers of SoapConnect2_0_0Impl by deriving from it. A path names
 * a type under the given namespace prefix followed by fields, for example
 * cConnectionInf.ComInf.Port. GetObjectValue returns false for a null or wrong-typed object, an
 * unknown field or a null value on the way. SetObjectValue converts text to the field type,
 * creates missing nested objects, spreads an array value over array elements, and writes back
 * through ref so that boxed structs keep the change.
 */
using System.Reflection;
using DRADEVIO.OpenApiSDK;
using DRADEVIO.OpenApiSDK.Inner.Connect;
using Xunit;

namespace OpenApiSDK.Tests
{
	/// <summary>The reflection rules Connect and the engine rest on.</summary>
	public class ObjectValueTests : SoapConnect2_0_0Impl
	{
		/// <summary>
		/// This is the SDK assembly that holds the types the paths name.
		/// </summary>
		static readonly Assembly Sdk = typeof(cComVersion).Assembly;
		const string Outer = "DRADEVIO.OpenApiSDK.";
		const string Inner = "DRADEVIO.OpenApiSDK.Inner.Connect.";

		[Fact]
		public void GetObjectValue_IsFalseForNullWrongTypeMissingFieldOrNullValue()
		{
			object val = null;
			var inf = new cConnectionInf { IPAddress = "10.0.0.1" };
			Assert.False(GetObjectValue(Sdk, Outer, "cComVersion.Major", null, ref val));
			Assert.False(GetObjectValue(Sdk, Outer, "cComVersion.Major", inf, ref val));
			// Address is not a member of cConnectionInf, so the call returns false.
			Assert.False(GetObjectValue(Sdk, Outer, "cConnectionInf.Address", inf, ref val));
			// ComInf was left null, so the path stops there with false.
			Assert.False(GetObjectValue(Sdk, Outer, "cConnectionInf.ComInf.Port", inf, ref val));
			Assert.True(GetObjectValue(Sdk, Outer, "cConnectionInf.IPAddress", inf, ref val));
			Assert.Equal("10.0.0.1", val);
		}

		[Fact]
		public void SetObjectValue_ConvertsMakesMissingObjectsAndFillsBoxedStructs()
		{
			object inf = new cConnectOPData();
			Assert.True(SetObjectValue(Sdk, Outer, "cConnectOPData.ComInf.Port", ref inf, "8080"));
			Assert.Equal(8080, ((cConnectOPData)inf).ComInf.Port);
			// Text that can't be converted to the field type gives false.
			Assert.False(SetObjectValue(Sdk, Outer, "cConnectOPData.ComInf.Port", ref inf, "eighty"));
			// The type at the start of the path must match the object, and cComVersion doesn't
			// match cConnectOPData.
			Assert.False(SetObjectValue(Sdk, Outer, "cComVersion.Major", ref inf, 1));

			object version = new cDeviceVersionInf();
			// Each array entry fills one element: majors 1 and 2, then minors 5 and 6, so element
			// 1 ends up as 2.6.
			Assert.True(SetObjectValue(Sdk, Outer, "cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ProtocolVersion.Major", ref version, new object[] { "1", "2" }));
			Assert.True(SetObjectValue(Sdk, Outer, "cDeviceVersionInf.OpenApiVersionInf.SupportVersion.Version.ProtocolVersion.Minor", ref version, new object[] { "5", "6" }));
			cOpenApiVersion[] versions = ((cDeviceVersionInf)version).OpenApiVersionInf.SupportVersion.Version;
			Assert.Equal(new short[] { 2, 6 }, new short[] { versions[1].ProtocolVersion.Major, versions[1].ProtocolVersion.Minor });

			// sGetFileResult is boxed in result, so the set shows only through the ref argument.
			object result = new sGetFileResult();
			Assert.True(SetObjectValue(Sdk, Inner, "sGetFileResult.FileName", ref result, "OpenApi.zip"));
			Assert.Equal("OpenApi.zip", ((sGetFileResult)result).FileName);
		}
	}
}
