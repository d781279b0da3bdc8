/*
 * Sends JSON by HTTP POST, or fetches text by GET, from an address formed by appending an API name
 * to a fixed base and passing it through AppEngine.ServiceHost.Url. Both methods return the
 * response body as a string, or null if any exception is thrown along the way.
 */
using System;
using System.Net;
using System.IO;

namespace BELNONOR.CLOUD.Azure
{
	/**
	 * API wrapper 
	 */
	public class AzureAPI
	{
        private const String baseUrl = "https://cloudapi.example/api/";
		public static string InvokePOST(string api, string json)
		{
			try
			{
				string url = AppEngine.ServiceHost.Url(baseUrl + api);
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.ContentType = "application/json";
				request.Method = "POST";

				// The body is written and the stream closed before GetResponse is called, so the
				// complete JSON is sent before the reply is read.
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					writer.Write(json);
					writer.Flush();
					writer.Close();
				}

				using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static string InvokeGET(string api)
		{
			WebClient client = new WebClient();
            string url = AppEngine.ServiceHost.Url(baseUrl + api);
			try
			{
				return client.DownloadString(url);
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
