/*
 * Accumulates a 16-bit sum in which successive bytes fall alternately into the high and low half
 * of a word, starting with the high half. putBytes, check, putByte, putInt16 and checkString all
 * feed the same running total and count. For bytes 0x12, 0x34, 0x56 the total is 0x1200 + 0x34 +
 * 0x5600 = 0x6834. reset clears the sum and restarts at the high half; PadHigh only forces the
 * next byte high.
 */
namespace USB.LornedexIO
{
	public class CheckSum
	{
		private bool myCheckHigh = true;
		private int myCheckSum = 0;
		private int myCount;
		public int count()
		{
			return myCount;
		}


		public static int computeCheckSum(byte[] bytes)
		{
			CheckSum checkSum = new CheckSum();
			checkSum.putBytes(bytes);
			return checkSum.getCheckSum();
		}


		public void putBytes(byte[] bytes)
		{
			putBytes(bytes, 0, bytes.Length);
		}

		public void putBytes(byte[] bytes, int start, int len)
		{
			while (len-- != 0)
			{
				int newByte;
				newByte = bytes[start++] & 0xff;
				if (myCheckHigh)
					myCheckSum += (newByte & 0xff) << 8;
				else
					myCheckSum += (newByte & 0xff);
				myCheckHigh = !myCheckHigh;
				myCount++;
			}
		}

		public int getHighByteInverted()
		{
			return ~ getCheckSum() >> 8 & 0xff;
		}
		
		public int getLowByteInverted()
		{
			return ~ getCheckSum() & 0xff;
		}
		
		public void putByte(int b)
		{
			check(b);
		}

		public void putInt16(int b)
		{
			check(b >> 8);
			check(b);
		}

		public void checkString(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				check(s[i]);
			}
		}
		
		public void check(int b)
		{
			
			if (myCheckHigh)
				myCheckSum += (b & 0xff) << 8;
			else
				myCheckSum += (b & 0xff);
			myCheckHigh = !myCheckHigh;
			myCount++;
		}

		public int getCheckSum()
		{
			int temp = myCheckSum;
			// Carries above bit 15 fold back in, so 0x1FFFE becomes 0xFFFE + 1 = 0xFFFF.
			while ((temp >> 16) != 0)
			{
				temp = (temp & 0xffff) + (temp >> 16);
			}
			
			return temp;
		}

		public int getCheckSum1()
		{
			return myCheckSum;
		}

		public bool isAValidChecksum(int offset)
		{
			return getCheckSum() == 0xffff;
		}

		public void reset()
		{
			myCheckHigh = true;
			myCheckSum = 0;
		}

		public void PadHigh()
		{
			myCheckHigh = true;
		}
	}
}
