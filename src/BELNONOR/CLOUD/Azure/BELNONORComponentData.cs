/*
 * Fetches a component's binary content by qualified name. The name is split into group and part
 * number and sent in a GET to the Azure API, and the Data field of the JSON reply is
 * base64-decoded. The bytes are kept in a static cache keyed by name only, so later calls skip the
 * request whatever access token they pass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

namespace BELNONOR.CLOUD.Azure
{
    public class BelnonorComponentData
    {
        public string Data { get; set; }
        public string DataUWP { get; set; }

        private static Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();

        public static byte[] ComponentData(string accessToken, string component)
        {
            if (_cache.ContainsKey(component))
                return _cache[component];

            // QualifiedName (eg. "Belnonor:Basic:1.BELNONORComponent") 

            
            string[] componentParse = component.Split(':');
            // For the example above, group is "Basic" and partNo is "1"; a name with fewer than
            // three colon-separated parts throws.
            string url = "BelnonorComponent?accessToken=" + accessToken + "&group=" + componentParse[1] + "&partNo=" + componentParse[2].Replace(".BELNONORComponent", "");

            string json = AzureAPI.InvokeGET(url);
            if (json == null)
                return null;

            // Deserialize & Cache
            BelnonorComponentData data = JsonConvert.DeserializeObject<BelnonorComponentData>(json);
            
            byte[] content = Convert.FromBase64String(data.Data);
            _cache.Add(component, content);
            return content;
        }
    }
}
