/*
 * Wraps a single char with equality, hashing and string conversion: two instances are equal only
 * when their stored chars match, and the hash code is the char's numeric code.
 */
using System.Runtime.InteropServices;
namespace java.lang {
	[ComVisible(true)]
	public class Character {
		private char value;
        public const int MIN_VALUE = 0x8000;
        public const int MAX_VALUE = 0x7FFF;

		public Character(char val) {
			value=val;
		}


		public bool equals(object o) {
			if(o==null)                 
                return false;                              
			if (o is Character)
				return value==((Character)o).value;
			return false;
		}
		public int hashCode() {
			return value;
		}

		public string toString() {
            // Concatenating with an empty string yields a one-character string.
            return value + "";               
		}

        public static string toString(int i) {
            return i+"";
        }

        public char charValue() {
            return value;
        }
        
	}
}
