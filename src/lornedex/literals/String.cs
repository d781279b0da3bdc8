using System;

namespace lornedex.literals
{
	/// <summary>
	/// This defines an API for strings that the JLang compiler to LSR rewrites in terms of constant arrays
	/// methods are all undefined as the correct semantics are effected by the underlying compiler implementation.
	/// 
	/// NB Strings are odd beasts because they cant be assigned to basic type variables and they dont have
	/// stable locations in memory so they arnt really objects, queue angst ridden debate based on theories of languages.
	/// 
	/// the other thing you will note is that these methods all return non null values (except length of course)
	/// this is also necessary as the target compiler will make no attempt to honour the contracts of the methods and instead
	/// produce the calculated result thay may be somewhat at variance with the 
	/// </summary>
	public class String
	{

		public String()
		{
		}

		public String(char [] c){			
		}

		public String (byte [] b){
			
		}
		public String (byte [] b, int offset, int length){
			
		}
		public String (char [] b, int offset, int length){			
		}
		public String (String str){		
		}

		public int Length{
			// A fixed -1, so code that runs this stub unrewritten can spot the placeholder length.
			get{ return -1; }
		}

		public char [] ToCharArray(){			
			return null;
		}
		public char CharAt(int index){
			return '0';
		}
		public String Substring(int beginIndex, int length){			
			return null;
		}
		public String Substring(int beginIndex){			
			return null;
		}
		public bool EndsWith(String suffix){			
			return false;
		}
		public  bool StartsWith(String prefix){			
			return false;
		}

		public bool StartsWith(String prefix, int toffset){		
			// Unlike the other overload this always returns true.
			return true;
		}

		public int IndexOf(int ch){		
			return -1;
		}

		public int IndexOf(int ch, int fromIndex){	
			return -1;
		}

		public int LastIndexOf(int ch){			
			return -1;
		}

		public int LastIndexOf(int ch, int fromIndex){			
			return -1;
		}

		public int IndexOf(String findMe){			
			return -1;
		}

		public String ToUpper(){			
			return null;
		}
		public String ToLower(){			
			return null;
		}

		public int CompareTo(String compareToMe){			
			return -1;
		}

		public String Replace(char old, char replaceWith){			
			return null;
		}
		public String Replace(String old, String replaceWith){			
			return null;
		}
		public String Trim(){			
			return null;
		}
		public int IndexOf(String findMe, int index){			
			return -1;
		}
		public int LastIndexOf(String findMe){			
			return -1;
		}
		public int LastIndexOf(String findMe, int index){			
			return -1;
		}
	}

}
