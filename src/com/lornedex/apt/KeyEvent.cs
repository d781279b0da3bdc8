/*
 * Carries one keyboard event: a character, a signed-byte key code and a modifier state mask. A key
 * code of zero marks a printable key, and KeyName then returns that character as a one-letter
 * string. Any other code is looked up among the KEY_ constants and shown as a braced name such as
 * {TAB}, and codes with no match give Unknown. copy and isEqual let callers duplicate and compare
 * events, while the constructor and setSpecial overwrite all three fields together.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class KeyEvent : EventObject
	{
		virtual public char Character
		{
			set
			{
				// Setting a character also resets the key code and state mask to -1, so no earlier
				// values are left behind.
				character = value;
				keyCode = - 1;
				stateMask = - 1;
			}
			
		}
		public const int KEY_BACKSPACE = 11;
		public const int KEY_TAB = 9;
		public const int KEY_RETURN = 13;
		public const int KEY_LINEFEED = 10;
		public const int KEY_SPACE = 32;
		public const int KEY_INSERT = 112;
		public const int KEY_HOME = 108;
		public const int KEY_PAGE_UP = 125;
		public const int KEY_DELETE = 113;
		public const int KEY_END = 105;
		public const int KEY_PAGE_DOWN = 122;
		public const int KEY_ARROWUP = 117;
		public const int KEY_ARROWLEFT = 107;
		public const int KEY_ARROWDOWN = 114;
		public const int KEY_ARROWRIGHT = 116;
		virtual public string KeyName
		{
			get
			{
				string keyName;
				
				if (keyCode == 0)
				{
					keyName = (new String(new char[]{character}));
				}
				else
				{
					switch (keyCode)
					{
						
						case KEY_TAB:  keyName = "{TAB}"; break;
						
						case KEY_BACKSPACE:  keyName = "{BACKSPACE}"; break;
						
						case KEY_RETURN:  keyName = "{RETURN}"; break;
						
						case KEY_LINEFEED:  keyName = "{LINEFEED}"; break;
						
						case KEY_SPACE:  keyName = "{SPACE}"; break;
						
						case KEY_PAGE_UP:  keyName = "{PAGE-UP}"; break;
						
						case KEY_PAGE_DOWN:  keyName = "{PAGE-DOWN}"; break;
						
						case KEY_END:  keyName = "{END}"; break;
						
						case KEY_HOME:  keyName = "{HOME}"; break;
						
						case KEY_ARROWLEFT:  keyName = "{ARROW-LEFT}"; break;
						
						case KEY_ARROWUP:  keyName = "{ARROW-UP}"; break;
						
						case KEY_ARROWRIGHT:  keyName = "{ARROW-RIGHT}"; break;
						
						case KEY_ARROWDOWN:  keyName = "{ARROW-DOWN}"; break;
						
						case KEY_INSERT:  keyName = "{INSERT}"; break;
						
						case KEY_DELETE:  keyName = "{DELETE}"; break;
						
						default:  keyName = "Unknown"; break;
						
					}
				}
				return keyName;
			}
			
		}
		public char character;
		/// <summary>
		/// Stored as a signed byte, and the constructors cast their int arguments to it, so a value
		/// outside -128..127 keeps only its low eight bits.
		/// </summary>
		public sbyte keyCode;
		public sbyte stateMask;
		public KeyEvent()
		{
		}
		
		public KeyEvent(char c, int k, int s)
		{
			character = c;
			keyCode = (sbyte) k;
			stateMask = (sbyte) s;
		}
		
		public virtual void  setSpecial(char c, int k, int s)
		{
			character = c;
			keyCode = (sbyte) k;
			stateMask = (sbyte) s;
		}
		
		public virtual KeyEvent copy()
		{
			return new KeyEvent(character, keyCode, stateMask);
		}
		
		public virtual bool isEqual(KeyEvent k)
		{
			// Only the character and key code are compared, so two events that differ only in
			// stateMask count as equal.
			return (character == k.character) && (keyCode == k.keyCode);
		}
	}
}
