/*
 * Provides a byte-output base class whose array writes feed each byte in turn through the abstract
 * write(int), and a PrintStream that turns numbers and strings into text for another OutputStream.
 * PrintStream converts values with ToString, which follows the current culture for floating-point
 * numbers. It then writes each character's code as an int, and the println variants append a
 * carriage return and line feed.
 */
using System;
using System.Runtime.InteropServices;

namespace java.io {
	[ComVisible(true)]
public abstract class OutputStream {
		public abstract void write(int b);

		public void write(byte[] b) {
			write(b, 0, b.Length);

		}
		public void write(byte[] b, int off, int len) {
			// Post-decrement runs the loop exactly len times, so a zero or negative len writes
			// nothing.
			while (len-- > 0) {
				write(b[off++]);               
			}
			
		}

		public void flush() {}
		public void close() {  }
	}

    [ComVisible(true)]
    public class PrintStream :OutputStream{
        OutputStream _out;
        byte[] buffer = new byte[10];
        
        public PrintStream(OutputStream os) {
            _out = os;
        }

        void write(String writeMe) {
            int i = 0;
            while(i<writeMe.Length){ 
                // Each UTF-16 character is passed as its numeric code, so characters above 255 are
                // not narrowed to a byte here.
                _out.write(writeMe[i]);
                i++;
            }
        }   
        
        public override void write(int writeMe) {
            _out.write(writeMe);
        }

        public void write(byte[] buf,int start, int offset) {
            // The third argument is passed to the wrapped stream as the number of bytes to write.
            _out.write(buf,start,offset);
        }

        public void print(float f) {
            write(f.ToString());    
        }

        public void print(double f) {
            write(f.ToString());    
        }

        public void println(char c) {
        }

        public void print(char c) {
        }

        public void println(byte c) {
            write(c.ToString());
            println();
        }

        public void print(byte c) {
            write(c.ToString());
        }

        public void println(long val) { 
            write(val.ToString());
            println();
        }


        public void print(long val) {           
            write(val.ToString());
        }

        public void print(int val) {           
            write(val.ToString());
        } 
        public void print(String value) {           
            write(value);
        }            

        public void println(float val) {
            print(val);
            println();
        }
        public void println(double val) {
            print(val);
            println();
        }
        public void println(int val) {
            print(val);
            println();
        }
        public void println(string value) {
            print(value);
            println();
        }
        public void println() { 
            this.write("\r\n");
        }
    }
}
