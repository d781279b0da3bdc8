using System;
using System.Net;

namespace AppEngine
{
    public class BELNONORWebClient : WebClient
    {
        const int RETRIES = 3;

        /// <summary>
        /// Tries the download up to three times; the last failure is thrown to the caller.
        /// </summary>
        public string DownloadStringWithRetry(string url)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return DownloadString(url);
                }
                catch (WebException)
                {
                    if (attempt >= RETRIES)
                        throw;
                }
            }
        }
    }
}
