/*
 * Provides Arduino-style serial reading over a .NET input stream, while subclasses supply buffer
 * writes, available and flush. begin must run first: it sets the input stream, a 1000 ms timeout,
 * the token array and the stopwatch that every timed loop measures against. One peeked byte is
 * shared by peek, read and the reading loops, so a byte that has been looked at is returned next.
 * Waiting loops poll the stream's Length and pause 10 ms through the optional sleep controller,
 * and without one they spin until the timeout.
 */
using System;
using com.solvaria.interfaces;
using solvaria.alriTor.text;
using System.Diagnostics;
namespace solvaria.alriTor.io
{
    abstract public class Stream : PrintFormatter
    {
        private const int DEFAULT_TIMEOUT = 1000;
        private System.IO.Stream out_;
        private System.IO.Stream in_;
        /// <summary>
        /// -1 means no byte is held; otherwise it is a byte already taken from in_ by peek, which
        /// read must return before touching the stream.
        /// </summary>
        private int peeked = -1;
        /// <summary>
        /// Shared scratch space for both int write overloads, so at most 1024 bytes go out per
        /// call.
        /// </summary>
        private byte[] buffer = new byte[1024];
        private long timeOut;
        private string[] tokens;
        /// <summary>
        /// Stopwatch reading, in milliseconds, taken at the start of the current timed operation;
        /// each timed method overwrites it.
        /// </summary>
        private long markTime;
        private long timeSinceLast;
        private Stopwatch sw;
        private byte[] readlnBuf;
        /// <summary>
        /// Null when the parameterless constructor is used, which makes Sleep do nothing.
        /// </summary>
        private ISleepController _sleeper;

        public Stream() { }
        public Stream(ISleepController sleeper){
            _sleeper=sleeper;
        }

        abstract public int available();
        
        /** Intended to wait until all outgoing characters are sent. */
        abstract public void flush(int timeoutMillis);
        
        protected void begin(System.IO.Stream in_) {
            this.in_ = in_;
            timeOut = DEFAULT_TIMEOUT;
            tokens = new string[2];
            sw = Stopwatch.StartNew();
            // Clearing peeked stops a byte held from an earlier stream from being returned first.
            peeked = -1;
        }
        public virtual void write(int val) {
            buffer[0] = (byte)val;
            write(buffer, 1);
        }
        public virtual void write(int[] values, int len) {
            // A null array or one shorter than len writes nothing; each value keeps only its low 8
            // bits, so 300 is sent as 44.
            if (values != null && values.Length >= len) {
                for (int i = 0; i < len; i++) {
                    this.buffer[i] = (byte)values[i];
                }
                write(buffer, len);
            }
        }

        public int read() {
            if(peeked!=-1){
                int val = peeked;
                peeked = -1;
                return val;
            }

            int result;
            try {
                // ReadByte gives a byte in 0..255, or -1 at end of stream; a thrown exception also
                // yields -1.
                result = in_.ReadByte();
            } catch (Exception e) {
                result = -1;
            }
            return result;
        }
        
        /// <summary>
        /// Waits up to timeOut for the stream's Length to reach len, then returns whatever count
        /// Read gives, which can be less than len; a byte held by peek is not included.
        /// </summary>
        public int readBytes(byte[] buffer, int offset, int len) {
            markTime = sw.ElapsedMilliseconds;
            while(in_.Length<len && (sw.ElapsedMilliseconds-markTime<timeOut)){
                Sleep(10);
            }
            return in_.Read(buffer, offset, len);
        }


        public int readBytes(byte[] buffer, int len) {
            return readBytes(buffer, 0, len);
        }
        
        /// <summary>
        /// Returns the count including the eol byte, or len bytes if the buffer fills first.
        /// On timeout returns the count of bytes already copied into buffer and consumed.
        /// </summary>
        public int readBytesUntil(byte eol, byte[] buffer, int len) {
            // sw is only set by begin, so before that nothing is read.
            if(sw==null){ //uninitialized
                return 0;
            }
            markTime = sw.ElapsedMilliseconds;
            int index = 0;
            while (sw.ElapsedMilliseconds - markTime < timeOut) {
                // The held peeked byte is drained first through read. len counts the room left, so
                // with len 3 the method returns after the third byte even if no eol arrived.
                while(peeked!=-1 || in_.Length>0) {
                    byte current = (byte) read();
                    buffer[index++]=current;
                    len--;
                    if (current == eol || len == 0) {
                        return index;
                    }
                }
                Sleep(10);
            }
            return index;
        }

        public int peek() {
            if(peeked!=-1){
                return peeked;
            }
            if(in_.Length==0){
                return -1;
            }
            peeked = (int) in_.ReadByte();
            return peeked;
        }

        public void flush() {
            flush((int)timeOut);
        }

        public bool find(string findMe) {
            tokens[0] = findMe;
            tokens[1] = null;
            return nextToken(tokens)!=null;
        }

        public bool find(char[] findMe) {
            return find(new string(findMe));
        }
        public bool find(char[] findMe, int len) {
            return find(new string(findMe, 0, len));
        }

        public bool findUntil(string findMe, string terminal) {
            tokens[0] = findMe;
            tokens[1] = terminal;
            return nextToken(tokens) != null;
        }
        /// <summary>
        /// Null entries are skipped; the longest token sets the size of the match window.
        /// </summary>
        private int maxLen(string[] tokens) {
            int max = 0;
            for(int i=0; i<tokens.Length; i++){
                if(tokens[i]!=null){
                    max = Math.Max(max, tokens[i].Length);
                }
            }
            return max;
        }
        
        /// <summary>
        /// Keeps a sliding window of the last max bytes with the newest at index 0 and checks
        /// tokens in array order after each byte. Reading 'O' then 'K' leaves the window as K,O,
        /// which matches "OK". It reads in_ directly, so a peeked byte is not seen.
        /// </summary>
        public string nextToken(string[] tokens) {
            markTime = sw.ElapsedMilliseconds;
            if(tokens==null){
                return null;
            }
            int max = maxLen(tokens);
            byte[] buffer = new byte[max];
            while (sw.ElapsedMilliseconds - markTime < timeOut) {
                int available = (int)in_.Length;

                if (available > 0) {
                    // Shifts the window down by one, dropping the oldest byte at index max-1.
                    for (int i = max - 1; i > 0; i--) {
                        //push all characters down the buffer, make room for this char
                        buffer[i] = buffer[i - 1];
                    }
                    buffer[0] = (byte)in_.ReadByte();
                    for(int i=0; i<tokens.Length; i++){
                        if(tokens[i]!=null && CompareToken(buffer, tokens[i])){
                            return tokens[i];
                        }
                    }
                
                } else {
                    Sleep(10);
                }
            }
            return null;
        }
        /// <summary>
        /// Compares the token backwards against the newest bytes: for "AB", token[1] 'B' must equal
        /// buffer[0] and token[0] 'A' must equal buffer[1].
        /// </summary>
        private bool CompareToken(byte[] buffer, string token){
            //buffer should already be reversed ( should contain the last token.length characters read)
            int len = (token.Length)-1;
            for(int i=0; i<=len; i++){
                if( ((byte)token[len-i])!=buffer[i]){
                    return false;
                }
            }
            return true;
        }
        public void setTimeout(long timeout) {
            timeOut = timeout;
        }
        /// <summary>
        /// Skips non-number bytes until a run of digits, '-' or '.' starts, and returns that run at
        /// the first byte outside it. On timeout returns the run so far, or "0" if none started.
        /// </summary>
        private string readNumber(bool decimalValue) {
            markTime = sw.ElapsedMilliseconds;
            int decimalCount = 0;
            string builder = "";
            while (sw.ElapsedMilliseconds - markTime < timeOut) {
                while(in_.Length>0){
                    int c = peek();
                    // '-' is accepted only as the first char of the run; '.' only while decimalValue
                    // is set.
                    if ((c >= '0' && c <= '9') || (decimalCount == 0 && ((c == '-' && builder == "") || (decimalValue && c == '.')))) {
                        builder += (char)read();
                        if (c == '.') {
                            // Clearing decimalValue stops a second '.' from joining, so "1.2.3"
                            // returns "1.2" with the second '.' left peeked.
                            decimalValue = false;
                        }
                    } else {
                        if (builder.Equals("") == false) {
                            return builder;
                        } else {
                            // Bytes before the run starts are consumed and discarded.
                            read();
                        }
                    }
                }
                Sleep(10);
            }
            // A timeout gives the digits read so far, or "0" when there are none, as on an Arduino.
            return builder.Equals("") ? "0" : builder;
        }

        /** Returns null if timeOut. */
        public string readln() {
            if (readlnBuf == null) {
                // Allocated once and reused, so a line can use at most 40 bytes.
                readlnBuf = new byte[40];
            }
            if (available() == 0) {
                return null;
            }
            int count = readBytesUntil((byte) '\n', readlnBuf, readlnBuf.Length);
            if (count > 0) {
                // Drops the newline from the count; "\n" alone, or "\r\n" after removing the '\r',
                // leaves 0 and gives null.
                count--;
                if(count==0){
                    return null;
                }
                if (readlnBuf[count - 1] == '\r') {// remove trailing \r if it exists
                    count --;
                }
                if(count==0){
                    return null;
                }
                return System.Text.Encoding.UTF8.GetString(readlnBuf,0, count);
            }
            return null;
        }
        
        public float parseFloat() {
            // Invariant culture makes '.' the decimal separator whatever the local culture is; a
            // timeout with no digits parses "0".
            return (float)Double.Parse(readNumber(true), System.Globalization.CultureInfo.InvariantCulture);
        }
        public Double parseDouble() {
            return Double.Parse(readNumber(true), System.Globalization.CultureInfo.InvariantCulture);
        }
        public int parseInt() {
            // readNumber(false) makes '.' end the run, so "3.7" gives 3 and leaves '.' as the next
            // byte.
            return int.Parse(readNumber(false), System.Globalization.CultureInfo.InvariantCulture);
        }
        public long parseLong() {
            return long.Parse(readNumber(false), System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// The bytes available now, one character each.
        /// </summary>
        public string readExisting() {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            while (available() > 0) {
                // Each byte becomes one char directly, with no UTF-8 decoding as readln does.
                text.Append((char)read());
            }
            return text.ToString();
        }

        public string toString() {
            return readExisting();
        }

        public void Sleep(int ms){
            if(_sleeper!=null){
                // Forwarded only when a sleep controller was given; otherwise the polling loops do
                // not pause.
                _sleeper.Sleep((int)ms);
            }
        }    
    }
}
