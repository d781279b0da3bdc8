/*
 * Represents an HTTP request, built either from given parts or by parsing a raw request line.
 * Parsing takes the path from the first slash up to a space or question mark. It then splits the
 * query on ampersands up to the next space, decoding a few percent escapes in each parameter.
 * ShortSignatureUrl joins the path and parameters back into one string.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class WebRequest:EventObject
	{
		virtual public int Port
		{
			get
			{
				return myPort;
			}
			
		}
		virtual public System.String IpAddress
		{
			get
			{
				return myIpAddress;
			}
			
		}
		virtual public System.String ShortSignatureUrl
		{
			get
			{
				// For path /led with parameters on=1 and x=2, this returns "/led?on=1&x=2 " with a
				// trailing space. Each parameter must be a string, or the cast throws.
				System.String ret = myUrl;
				if (myArgs != null)
				{
					for (int i = 0; i < myArgs.Length; i++)
					{
						if (i == 0)
						{
							ret += "?";
						}
						else
						{
							ret += "&";
						}
						ret += (System.String) myArgs[i];
					}
				}
				return ret + " ";
			}
			
		}

		private System.Object[] myArgs;
		private System.String myUrl;
		private System.String myFullUrl;
		
		private int myPort;
		private System.String myIpAddress;
		
		public WebRequest(System.Object parent, System.String url, int port, System.Object[] args)
		{
			mySource = parent;
			myPort = port;
			myUrl = url;
			myArgs = args;
		}

		public WebRequest(System.String request, System.String ipAddress, int port)
		{
			myUrl = getUrl(request);
			myArgs = getParams(request);
			myPort = port;
			myIpAddress = ipAddress;
			myFullUrl = request;
		}

		public virtual object[] getParams()
		{
			return myArgs;
		}

		public virtual System.String getUrl()
		{
			return myUrl;
		}

		public static System.String getUrl(System.String request)
		{
			// For "GET /led?on=1 HTTP/1.1" the slash is at index 4 and the question mark at 8, so
			// the result is "/led".
			int start = request.IndexOf('/');
			for (int i = start; i < request.Length; i++)
			{
				char c = request[i];
				if (c == ' ' || c == '?')
				{
					return request.Substring(start, i - start);
				}
			}
			return request;
		}
		
		private static System.String decode(System.String decodeMe)
		{
			sbyte[] rawD = SupportClass.ToSByteArray(SupportClass.ToByteArray(decodeMe));
			sbyte[] newD = new sbyte[rawD.Length];
			int pos = 0;
			for (int i = 0, n = rawD.Length; i < n; i++)
			{
				sbyte c = rawD[i];
				try
				{
					// %00 and %20 become a space. %0A, %2A, %0D and %2D, in either letter case,
					// become a backslash followed by n or r, not a control character. A percent
					// sign followed by anything else is dropped.
					if (c == 37)
					{
						sbyte d2 = rawD[i + 1];
						if (d2 == 48 || d2 == 50)
						{
							sbyte d3 = rawD[i + 2];
							if (d3 == 48)
							{
								newD[pos++] = 32;
								i += 2;
							}
							else if (d3 == 97 || d3 == 65)
							{
								newD[pos++] = 92;
								newD[pos++] = 110;
								i += 2;
							}
							else if (d3 == 100 || d3 == 68)
							{
								newD[pos++] = 92;
								newD[pos++] = 114;
								i += 2;
							}
						}
					}
					else
						newD[pos++] = rawD[i];
				}
				catch (System.Exception)
				{
					// A percent sign too near the end makes the lookahead index throw, and this
					// catch keeps that byte unchanged.
					newD[pos++] = rawD[i];
				}
			}
			return new System.String(SupportClass.ToCharArray(newD), 0, pos);
		}
		
		public static System.Object[] getParams(System.String request)
		{
			System.Collections.Generic.List<System.Object> param = new System.Collections.Generic.List<System.Object>();
			sbyte[] rawD = SupportClass.ToSByteArray(SupportClass.ToByteArray(request));
			int start = request.IndexOf('?') + 1;
			if (start == 0)
			{
				// With no question mark there are no parameters, so an empty array is returned.
				return new System.Object[0];
			}
			for (int i = start, n = rawD.Length; i < n; i++)
			{
				sbyte c = rawD[i];
				if (c == 32)
				{
					param.Add(decode(request.Substring(start, (i) - (start))));
					return param.ToArray();
				}
				else if (c == 38)
				{
					param.Add(decode(request.Substring(start, (i) - (start))));
					start = i + 1;
				}
			}
			// If the end is reached without a space, null is returned instead of an array, so
			// callers must handle both.
			return null;
		}
	}
}
