using System;
using System.Configuration;

namespace AppEngine
{
    /// <summary>
    /// The one setting that points every fixed service host the clients name (services.example,
    /// licensing.example, importer.example, proxy.example, cloudapi.example) at another host:
    /// appSettings "ServiceHost" in BELNONOR.exe.config, e.g. "http://127.0.0.1:47811", where the
    /// stand-in stubs/server answers. The path and query of the URL are kept.
    /// </summary>
    public static class ServiceHost
    {
        public const string SETTING = "ServiceHost";

        private static string _host;

        public static string Host
        {
            get
            {
                if (_host == null)
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(typeof(ServiceHost).Assembly.Location);
                    KeyValueConfigurationElement entry = config.AppSettings.Settings[SETTING];
                    _host = entry == null ? "" : entry.Value;
                }
                return _host;
            }
        }

        public static string Url(string url)
        {
            if (Host.Length == 0)
                return url;
            return Host.TrimEnd('/') + new Uri(url).PathAndQuery;
        }
    }
}
