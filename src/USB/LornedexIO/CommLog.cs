/*
 * Collects a text trace of the device exchange in an in-memory StringBuilder. Send(string) appends
 * one line. SendData appends a "Sending : " line and Received a "Received" line with the byte
 * count, both listing the bytes as comma-separated decimals. Received also records the
 * milliseconds since its previous call on a stopwatch started in the constructor, so the first gap
 * counts from construction. DoReport, Sent, the parameterless Received and Send(int) have empty
 * bodies.
 */
using System.Text;
using System.Diagnostics;

namespace USB.LornedexIO
{
	public class CommLog
	{
		private StringBuilder _out;
		private Stopwatch _sw;
		private long _markSend;
		private long _markReceive;
		
		public CommLog()
		{
			_sw = Stopwatch.StartNew();
			_out = new StringBuilder();
		}
		
		public void DoReport()
		{
		}
		
		public void Received()
		{
			
		}
		
		public void Sent()
		{
			
		}
		
		public void Send(string msg)
		{
			_out.AppendLine(msg);
		}
		
		public void Send(int len)
		{
			
		}

        public void SendData(byte[] data, int start, int len)
        {
            if (len > 0)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("Sending : ");
                for (int i = 0; i < len; i++)
                {
                    builder.Append(data[start++]);
                    builder.Append(",");
                }
                _out.AppendLine(builder.ToString());
            }
        }

		public void Received(byte[] data, int start, int len)
		{
			if (len > 0)
			{
				long time = _sw.ElapsedMilliseconds - _markReceive;
				_markReceive = _sw.ElapsedMilliseconds;
				StringBuilder builder = new StringBuilder();
				builder.Append("Received  ");
				builder.Append(len);
				builder.Append(" Bytes @ ");
				builder.Append(time);
				builder.Append(" :");
				for (int i = 0; i < len; i ++)
				{
					builder.Append(data[start++]);
					builder.Append(",");
				}
				_out.AppendLine(builder.ToString());
			}
		}
	}
}
