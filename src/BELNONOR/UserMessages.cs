/*
 * Holds numeric identifiers for user-facing messages and turns an identifier into its fixed
 * English text. Callers pass the identifier boxed as an object to getMessage, which tests it
 * against each constant in turn and returns the matching message, or null when none matches. The
 * constants and the branches in getMessage correspond one to one, so a new message needs both a
 * new constant and a new branch.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	/// <summary>
	/// Static with no state, so getMessage can be called from anywhere in the assembly without
	/// setup.
	/// </summary>
	internal static class UserMessages
	{
		/**
		 * <summary> Displays the application name.  Use it to customize
		 * the text in title bars and message boxes.
		 * </summary>
		 */
		public const short USER_MSG_APPLICATION_NAME = 1;
		
		/// <summary>
		/// Identifiers run from 1 to 22 with no gaps, and each value is matched by exactly one
		/// branch in getMessage.
		/// </summary>
		public const short USER_MSG_SAVE_BEFORE_CLOSE_PROMPT = 2;
		public const short USER_MSG_FILE_ALREADY_EXISTS_WANT_OVERWRITE = 3;
		public const short USER_MESSAGE_NEW_BOARD_NAME = 4;
        public const short USER_MESSAGE_UNLOCK_TITLE = 5;
        public const short USER_MESSAGE_REVERT_SAVED_BREADBOARD = 6;
        public const short USER_MESSAGE_CLOSE_WHILE_RUNNING = 7;
        public const short USER_MESSAGE_ADD_COMPONENT = 8;
        public const short USER_MESSAGE_UNLOCK_SUCCESS = 9;
        public const short USER_MESSAGE_UNLOCK_FAIL = 10;
        public const short USER_MESSAGE_REFERENCE_NOT_UNIQUE = 11;
        public const short USER_MESSAGE_HELP_UNAVAILABLE = 12;
        public const short USER_MESSAGE_ERROR_WITH_HELP_FILE = 13;
        public const short USER_MESSAGE_INVALID_FILE_FORMAT = 14;
        public const short USER_MESSAGE_DUPLICATE_JAVA_CLASSNAME = 15;
        public const short USER_MESSAGE_SAVE_JAVA_BEFORE_CLOSING = 16;
        public const short USER_MESSAGE_DUPLICATE_VIEW = 17;
        public const short USER_MESSAGE_NO_BREADBOARD_SELECTED = 18;
        public const short USER_MESSAGE_MISSING_FILE = 19;
        public const short USER_MESSAGE_RECOVER_FILE = 20;
        public const short USER_MESSAGE_MISSING_PACKAGE_DIRECTORY = 21;
        public const short USER_MESSAGE_INCOMPLETE_INSTALLATION = 22;

		/// <summary>
		/// The id is taken by reference but never modified. Comparison is by value through Visual
		/// Basic object equality, so a boxed int 7 matches the short constant 7.
		/// </summary>
		public static object getMessage(ref object id)
		{
			// Stays null for unknown ids.
			object functionReturnValue = null;
			// Branches are tested in order and the first equal one wins; because the constants are
			// distinct, at most one can match.
			object tempVar = id;
			if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MSG_APPLICATION_NAME, false))
			{
				functionReturnValue = "SolvaRia";
			}
			else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MSG_SAVE_BEFORE_CLOSE_PROMPT, false))
			{
				functionReturnValue = "Save Breadboard before closing?";
			}
			else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MSG_FILE_ALREADY_EXISTS_WANT_OVERWRITE, false))
			{
				functionReturnValue = "Do you want to replace the existing";
			}
			else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_NEW_BOARD_NAME, false))
			{
				functionReturnValue = "Breadboard";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_UNLOCK_TITLE, false))
            {
                // The licence prompt is built in three steps. Each piece of text is followed by
                // two carriage returns, which leaves a blank line between paragraphs.
                functionReturnValue = "SolvaRia requires you to licence the software before you can add new components. This is the only restriction for non-licenced versions.\r\r";
                functionReturnValue = (((functionReturnValue + "To licence the software and obtain an unlock key please visit ") + '\r') + '\r');
                functionReturnValue = (((functionReturnValue + "www.circuit-vendor.example/resellers") + '\r') + '\r');
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_REVERT_SAVED_BREADBOARD, false))
            {
                functionReturnValue = "Breadboard already open; revert to saved Breadboard?";
			}
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_CLOSE_WHILE_RUNNING, false))
            {
                functionReturnValue = "The Breadboard is still running. Do you want to stop it and close?";
			}
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_ADD_COMPONENT, false))
            {
                functionReturnValue = "Package to Add";
			}
			else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_UNLOCK_SUCCESS, false))
			{
                // This message and the unlock-failure message split lines with a lone carriage
                // return, unlike the carriage-return and line-feed pairs used from id 20 on.
                functionReturnValue = "Successfully Licenced.\rYou will now be able use components with this licence in your breadboards";
			}
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_UNLOCK_FAIL, false))
            {
                functionReturnValue = "Unlock failed.\rPlease see Licence Trouble shooting, in the Licence Help document";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_REFERENCE_NOT_UNIQUE, false))
            {
                functionReturnValue = "Component already exits.";
			}
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_HELP_UNAVAILABLE, false))
            {
                functionReturnValue = "Help file unavailable.";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_ERROR_WITH_HELP_FILE, false))
            {
                functionReturnValue = "Error with help file.";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_INVALID_FILE_FORMAT, false))
            {
                functionReturnValue = "Invalid File format.";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_DUPLICATE_JAVA_CLASSNAME, false))
            {
                functionReturnValue = "Duplicate Class name.\rPress OK to modify the class name.";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_SAVE_JAVA_BEFORE_CLOSING, false))
            {
                functionReturnValue = "Save changes before closing?";
			}
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_DUPLICATE_VIEW, false))
            {
                functionReturnValue = "Thumbnail view already selected";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_NO_BREADBOARD_SELECTED, false))
            {
                functionReturnValue = "No Breadboard file selected";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_MISSING_FILE, false))
            {
                functionReturnValue = "Cannot open file. The file you are trying to open has been deleted or moved.";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_RECOVER_FILE, false))
            {
                // The prompt spells out both choices: Yes recovers from the backup, and No loads
                // the last saved version.
                functionReturnValue = "A backup file has been found. Do you want to recover from the Backup file?\r\n"
                    + "Click YES to recover from the backup file.\r\n"
                    + "Click NO to load from the last saved version of this file";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_MISSING_PACKAGE_DIRECTORY, false))
            {
                functionReturnValue = "The /packages directory is missing or has been renamed\r\n"
                    + "Click YES to recover from the backup file.\r\n"
                    + "Click NO to load from the last saved version of this file";
            }
            else if (Operators.ConditionalCompareObjectEqual(tempVar, USER_MESSAGE_INCOMPLETE_INSTALLATION, false))
            {
                functionReturnValue = "There have been problems with the configuration. Sorry I have to shut down.";
            }
			return functionReturnValue;
		}
	}
}
