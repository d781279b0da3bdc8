/*
 * Packs a byte payload and an access token into a JSON request, posts it through
 * AzureAPI.InvokePOST, and decodes the reply back into bytes. The three public methods post to the
 * same endpoint and differ only in the service name they place in the request. Payloads travel as
 * Base64 in both directions.
 */
using System;
using Newtonsoft.Json;

namespace BELNONOR.CLOUD.Azure
{
	public class OpenVBBAPI
	{
		public static byte[] Map(String accessToken, byte[] request)
		{
			return InvokeAzureOpenBELNONOR(accessToken, "OpenBELNONOR", request);
		}

		public static byte[] ReadHex(String accessToken, byte[] request)
		{
			return InvokeAzureOpenBELNONOR(accessToken, "BELNONORHex", request);
		}

		public static byte[] Janino(String accessToken, byte[] request)
		{
			return InvokeAzureOpenBELNONOR(accessToken, "janino", request);
		}

		private static byte[] InvokeAzureOpenBELNONOR(String accessToken, String service, byte[] request)
		{
			OpenVBBAPIRequest req = new OpenVBBAPIRequest(accessToken, service, Convert.ToBase64String(request));
			string json = JsonConvert.SerializeObject(req);
			// A null reply, which InvokePOST returns for any failed request, is passed on to the
			// caller as null.
			string r = AzureAPI.InvokePOST("OpenBELNONOR", json);

			if (r != null)
			{
				OpenVBBAPIResponse response = JsonConvert.DeserializeObject<OpenVBBAPIResponse>(r);
				// No exception is caught here, so a malformed JSON or Base64 reply raises an
				// exception in the caller.
				return Convert.FromBase64String(response.response);                
			}
			return null;
		}

		/// <summary>
		/// Json.NET uses the property names as they stand, so they become the JSON keys
		/// accessToken, request and service.
		/// </summary>
		private class OpenVBBAPIRequest
		{
			public String accessToken { get; set; }
			public String request { get; set; }
			public String service { get; set; }
			public OpenVBBAPIRequest(String accessToken, String service, String request) {
				this.accessToken = accessToken;
				this.request = request;
				this.service = service;
			}
		}

		private class OpenVBBAPIResponse
		{
			public String response { get; set; }
		}
	}
}
