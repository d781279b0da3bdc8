/*
 * An abstract text printer whose print and println overloads turn values into strings and pass
 * them to the subclass's write(string). println appends a CRLF through that same method.
 */
using System;
using java.io;

namespace solvaria.alriTor.io
{
	public abstract class Print
	{
		public abstract void write(System.String writeMe);
		public abstract void write(int writeMe);
			
		public void  print(int val, int format)
		{
			// Widens to long so the int and long formatted forms share one routine.
			print((long) val, format);
		}
		
		public void  print(long val, int format)
		{
		}
		
		public void  print(float f)
		{
			write(f.ToString());
		}
		
		public void  print(double f)
		{
			write(f.ToString());
		}
		
		public void  println(char c)
		{
		}
		
		public void  print(char c)
		{
		}
		
		
		public void  println(byte c)
		{
			write(c.ToString());
			// The value goes out first and the line ending second, so each println ends its own
			// line.
			println();
		}
		
		public void  print(byte c)
		{
			write(c.ToString());
		}
		
        
		public void  println(long val)
		{
			write(val.ToString());
			println();
		}
		
		public void  print(long val)
		{
			write(val.ToString());
		}
		
		public void  print(int val)
		{
			write(val.ToString());
		}
		
		public void  print(System.String value)
		{
			write(value);
		}
		
		public void  println(float val)
		{
			print(val);
			println();
		}
		
		public void  println(double val)
		{
			print(val);
			println();
		}
		
		public void  println(int val)
		{
			print(val);
			println();
		}
		
		public void  println(int val, int format)
		{
			print(val, format);
			println();
		}
		
		public void  println(System.String value)
		{
			print(value);
			println();
		}
		
		public void  println()
		{
			// Carriage return plus line feed, sent as one string.
			write("\r\n");
		}

		private byte[] buffer = new byte[10];
	}
}
