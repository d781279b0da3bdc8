/*
 * Adds Processing-style print and println overloads to the inherited Arduino class. String, int,
 * long, byte and char arguments are forwarded to the same-named method on base.Serial, so print(x)
 * on the board behaves as Serial.print(x).
 */
using System;

namespace lornedex.processing
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class V18OBoard : lornedex.compatibility.arduino.Arduino
	{
		public void println() {
			base.Serial.println();
		}
		
		public void println(bool b) {
		}
		
		public void print(bool b) {
		}
		
		public void println(String str) {
			base.Serial.println(str);
		}
		public void print(String str) {
			base.Serial.print(str);
		}
		public void println(int i) {
			base.Serial.println(i);
		}
		public void print(int i) {
			base.Serial.print(i);
		}
		public void println(long i) {
			base.Serial.println(i);
		}
		public void print(long i) {
			base.Serial.print(i);
		}
		public void println(byte i) {
			base.Serial.println(i);
		}
		public void print(byte i) {
			base.Serial.print(i);
		}
		public void print(char c) {
			base.Serial.print(c);
		}
		public void println(char c) {
			base.Serial.println(c);
		}

	}
}
