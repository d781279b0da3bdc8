/*
 * Abstract base for Arduino-style serial streams over a .NET input stream. Subclasses supply
 * available and flush(int) and must call begin before reading, since begin sets the input, the
 * timer, the token slots and the timeout. read and peek share a one-byte lookahead in peeked. The
 * waiting methods restart markTime on entry and poll the input every 10 ms through the sleep
 * controller until data arrives or timeOut milliseconds pass. These are readBytes, readBytesUntil,
 * nextToken through find, and readNumber through the parse methods.
 */
using System.Text;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.lornedex.io;
using com.solvaria.interfaces;
using System.Globalization;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public abstract class Stream : PrintFormatter
    {
        private const int DEFAULT_TIMEOUT = 1000;

        private System.IO.Stream out_;
        private System.IO.Stream in_;
        /// <summary>
        /// Milliseconds allowed for each waiting call; 1000 after begin, and changed by setTimeout.
        /// </summary>
        private long timeOut;
	      /// <summary>
	      /// Reused by find and findUntil: slot 0 holds the target, slot 1 an optional terminal, or
	      /// null.
	      /// </summary>
	      private string[] tokens;

        private long markTime;

	      private long timeSinceLast;

	      private Stopwatch sw;

    	  private ISleepController _sleeper;
		  public ISleepController SleepControl
		  {
			  get
			  {
				  return _sleeper;
			  }
		  }

        /// <summary>
        /// Byte taken by peek but not yet consumed; -1 means the lookahead is empty.
        /// </summary>
        private int peeked = -1;

        public Stream(ISleepController sleeper) : base()
        {
		        _sleeper = sleeper;
        }

        protected void begin(System.IO.Stream in_)  
        {
            this.in_ = in_;
	          timeOut = DEFAULT_TIMEOUT;
	          tokens = new String[2];
	          #pragma warning disable 618
	          sw = Stopwatch.StartNew();
	          #pragma warning restore 618
            // Clears any lookahead left from an earlier input.
            peeked = -1;
        }

        // Public Methods //////////////////////////////////////////////////

        public virtual void write(int val)
        {
            // Shares buffer with write(int[]); only the low byte is written, so 258 sends 2.
            buffer[0] = (byte)val;
            write(buffer, 0, 1);
        }

        private byte[] buffer = new byte[1024];
        public virtual void write(int[] values, int len)
        {
            // Nothing is written when values is null or shorter than len; a len above 1024 runs
            // past buffer and throws.
            if (values != null && values.Length >= len) {
			          for (int k=0; k < len; k++) {
				          buffer[k] = (byte)values[k];
			          }
                write(buffer, 0, len);
            }
        }

        public int read()
        {
            int rv;
            // A peeked byte comes out first, so peek followed by read yields that byte once.
            if (peeked != -1)
            {
                rv = peeked;
                peeked = -1;
            }
            else
            {
                try
                {
                    // ReadByte yields 0..255, or -1 at end of stream; an exception also yields -1.
                    rv = in_.ReadByte();
                }
                catch (System.Exception)
                {
                    rv = -1;
                }
            }
            return rv;
        }

        public int readBytes(byte[] buffer, int offset, int len)
        {
		        markTime = sw.ElapsedMilliseconds;
            // Waits while the stream's total length is below len, up to timeOut, then returns
            // whatever Read delivers.
            while (in_.Length < len && sw.ElapsedMilliseconds - markTime < timeOut)
            {
		          SleepControl.Sleep(10);
            }
            return in_.Read(buffer, offset, len);
        }

        public int readBytes(byte[] buffer, int len)
        {
            return readBytes(buffer, 0, len);
        }

        public int readBytesUntil(byte eol, byte[] buffer, int len)
        {
		        // Without begin there is no timer, so nothing is read.
		        if (sw == null)
                return 0;

            markTime = sw.ElapsedMilliseconds;

            int k = 0;
            // Returns the count including eol when eol or len bytes are seen. On timeout it
            // returns the count of bytes already copied into buffer and consumed.
            while(sw.ElapsedMilliseconds - markTime < timeOut){
                // A byte held by peek counts as available input and is returned first.
                if(peeked != -1 || in_.Length > 0){
                    byte c = (byte)read();
                    // E.g. with eol '\n' and input "hi\n", h, i and \n are stored and 3 is
                    // returned.
                    buffer[k++] = c;
                    len--;
                    if(c == eol || len == 0){
                        return k;
                    }
                }
                else{
		              SleepControl.Sleep(10);
                }
            }

            return k;
      }

    	public int peek()
    	{
    		int rv;

    		// do we have a byte available in the peek buffer? if so, return it
   		  if (peeked != -1)
               rv = peeked;
   		  else {
            // Empty input gives -1 without waiting.
            if ((in_).Length == 0) {
                rv = -1;
            }
            else {
                // The byte is kept in peeked so the next read returns it instead of reading again.
                peeked = in_.ReadByte();
         		    rv = peeked;
            }
			  }

    	return rv;

    	}

    	public void flush()
    	{
        // Uses the same timeout as the waiting reads.
        flush((int)timeOut);
    	}

    	public bool find(String findMe)
    	{
    		this.tokens[(0)] = findMe;
    		this.tokens[(1)] = null;
    		// A non-null result means the target was seen; bytes up to and including the match are
    		// consumed.
    		return (this.nextToken(this.tokens) != null);
    	}

    	public bool find(char[] findMe)  
    	{
    		return (this.find(new String(findMe)));
    	}

    	public bool find(char[] findMe, int len)  
    	{
    		// Only the first len characters form the target.
    		return (this.find(new String(findMe, 0, len)));
    	}

    	public bool findUntil(String findMe, String terminal)
    	{
    		this.tokens[(0)] = findMe;
    		this.tokens[(1)] = terminal;
    		return (this.nextToken(this.tokens) != null);
    	}

    	private int maxLen(String[] tokens)
    	{
    		// Null entries are skipped; e.g. {"OK", "ERROR"} gives 5.
    		int retVal = 0;
    		for (int k = 0; k < tokens.Length; k++) 
    		{
    			if (tokens[k] != null)
    				retVal = Math.Max(retVal, ((String)tokens[k]).Length);
    		}
    		return retVal; 
    	}

        public virtual bool compare<T>(IList<T> left, IList<T> right)
        {
            int leftChecker = 0, rightChecker = 0;
            while (leftChecker < left.Count && rightChecker < right.Count)
            {
                // Each element is unboxed as byte, so T must be byte or the cast throws; e.g.
                // {1,2} and {1,2,3} are unequal because one list runs out first.
                if (((byte)(left[leftChecker] as object)) != ((byte)(right[rightChecker] as object)))
                {
                    return false;
                }
                else
                {
                    leftChecker++;
                    rightChecker++;
                }
            }
            return leftChecker == left.Count && rightChecker == right.Count;
        }

    	public String nextToken(String[] tokens)
    	{
		    markTime = sw.ElapsedMilliseconds;

        if (tokens == null)
            return null;

        int maxLen = this.maxLen(tokens);
        // At least one byte long, so the store still works when every token is null or empty.
        byte[] buffer = new byte[Math.Max(maxLen, 1)];
    		while(sw.ElapsedMilliseconds - markTime < timeOut)
    		{
            // Reads in_ directly, so a byte held in peeked is not searched.
            if(in_.Length > 0)
    			{ 
    				// read a new byte into the buffer and compare at every location to each token
    				for (int k = maxLen - 1; k > 0; k--)  {
    					// Shifts older bytes up, so buffer[0] holds the newest byte and
    					// buffer[maxLen-1] the oldest.
    					buffer[k] = buffer[k-1];
    				}
    				buffer[0] = (byte)in_.ReadByte();

    				for (int k = 0; k < tokens.Length; k++)
    				{ 

    					if (tokens[k] != null && CompareToken(buffer, tokens[k]))
    					{
    						return tokens[k];
    					}
    				}
    			}
    			else {
		              SleepControl.Sleep(10);
              }
          }

   		return null;
    	}
    	
    	/// <summary>
    	/// Matches the token's last character against buffer[0] and walks back through older bytes:
    	/// for "OK" after reading 'O' then 'K', buffer is {'K','O'} and both positions match.
    	/// Shorter tokens are checked only against the newest bytes.
    	/// </summary>
    	private bool CompareToken(byte[] buffer, string token)
    	{
    		for (int k = token.Length - 1; k >= 0; k--) 
    			if ((byte)token[(token.Length - 1) - k] != buffer[k]) 
    				return false;
        return true;
    	}

    	public void setTimeout(long timeout) 
    	{
		      timeOut = timeout;
    	}

    	private String readNumber(bool decimalValue)
    	{
		    markTime = sw.ElapsedMilliseconds;
    		int s = 0;
    		String retVal = "";
    		while(sw.ElapsedMilliseconds - markTime < timeOut)
    		{
    			// peek returns -1 on empty input, which falls into the skip branch.
    			int num = this.peek();
    			// Takes digits, a '-' only as the first char, and '.' only while decimalValue is set.
    			// Leading non-numeric bytes are skipped one at a time.
    			if ((num >= '0') && (num <= '9') || ( (s == 0 ) && (num == '-') && (retVal == "")) || (decimalValue && (num == '.')))
    			{
    				retVal += (char)this.read();
    				if (num == '.')
    				{
    					// A second '.' then ends the number: "1.2.3" yields "1.2".
    					decimalValue = false;
    				}
    			}
    			else if (retVal != "")
            	{
    				// The first non-numeric byte after the digits stays in peeked for the next
    				// read.
    				return retVal;
            	}
    			else 
    			{
    				// Discards one non-numeric byte; on empty input read returns -1, so nothing is
    				// lost.
    				this.read();
    			}
                if(in_.Length > 0)
    			{ 
    				// do nothing
    			}
    			else {
    				this.SleepControl.Sleep(10);
    			}
		    }
    		// A timeout gives the digits read so far, or "0" when there are none, so the parse
    		// methods return zero as on an Arduino.
    		return retVal != "" ? retVal : "0";
    	}

    	public float parseFloat()
    	{
    		// The invariant culture keeps '.' as the decimal point whatever the machine's locale.
    		return (float)Double.Parse(readNumber(true), CultureInfo.InvariantCulture);
    	}

    	public double parseDouble()
    	{
    		return Double.Parse(readNumber(true), CultureInfo.InvariantCulture);
    	}
    	
    	public int parseInt()
    	{
    		// E.g. input "x-42y" skips 'x', parses -42 and leaves 'y' peeked.
    		return Int32.Parse(readNumber(false), CultureInfo.InvariantCulture);
    	}
    
    	public long parseLong()
    	{
    		return Int64.Parse(readNumber(false), CultureInfo.InvariantCulture);
    	}

    	/// <summary>
    	/// The bytes available now, one character each.
    	/// </summary>
    	public String readExisting()
    	{
    		StringBuilder text = new StringBuilder();
    		// The subclass's available decides how much counts as pending data.
    		while (available() > 0)
    		{
    			text.Append((char)read());
    		}
    		return text.ToString();
    	}

    	public String toString()
    	{
    		// Consumes the pending input, so a second call returns only what arrived since the
    		// first.
    		return readExisting();
    	}

        public abstract int available();

        public abstract void flush(int timeoutMillis);

    }
}
