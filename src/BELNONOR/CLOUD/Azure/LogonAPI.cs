/*
 * Sends the credentials as JSON to a remote Logon call and maps the JSON reply onto this class;
 * the returned end date then feeds the subscriber check and the status text.
 */
using System;
using Newtonsoft.Json;

namespace BELNONOR.CLOUD.Azure
{
	/**
	 * Utility class for logging on
	 */
	public class LogonAPI
	{
        public bool IsNewsletterSubscriber { get; set; }
		public String UserName { get; set; }
		public String Token { get; set; }
        public DateTime SubscriptionEnds { get; set; }
	    public static LogonAPI Logon(String username, string password)
        {
			string r = AzureAPI.InvokePOST("Logon", JsonConvert.SerializeObject(new { email = username ?? "", password = password ?? "" }));
			if (r != null)
			{
				LogonAPI l = JsonConvert.DeserializeObject<LogonAPI>(r);
				// A reply without a user name is treated as a failed logon.
				if (l.UserName == null)
					return null;
				return l;
			}
		return null;
		}
        public bool IsSubscriber()
        {
            TimeSpan diff = SubscriptionEnds.Subtract(DateTime.Now);
            // Days truncates, so 20 days and some hours left gives 20, which returns false.
            return diff.Days > 20;
        }

        public String SubscriptionEndsDays()
        {
            TimeSpan diff = SubscriptionEnds.Subtract(DateTime.Now);
            int days = diff.Days;
            if (days < 0)
                return "Free User";
            return "Powered Up for " + days.ToString() + " days";
        }
	}
}
