/*
 * Maps numeric message ids to fixed text for prompts and notices. The constants name the ids, and
 * getMessage turns an id into its string through one switch. Most multi-line texts break lines
 * with a bare carriage return, while message 20 uses CR LF.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// StandardModule makes this a VB module, so VB callers can use its members without the class
    /// name.
    /// </summary>
    [StandardModule]
    internal sealed class UserMessages
    {
        // Fields
        public const short USER_MESSAGE_ADD_COMPONENT = 8;
        public const short USER_MESSAGE_CLOSE_WHILE_RUNNING = 7;
        public const short USER_MESSAGE_DUPLICATE_JAVA_CLASSNAME = 15;
        public const short USER_MESSAGE_DUPLICATE_VIEW = 0x11;
        public const short USER_MESSAGE_ERROR_WITH_HELP_FILE = 13;
        public const short USER_MSG_FILE_ALREADY_EXISTS_WANT_OVERWRITE = 3;
        public const short USER_MESSAGE_HELP_UNAVAILABLE = 12;
        public const short USER_MESSAGE_INVALID_FILE_FORMAT = 14;
        public const short USER_MESSAGE_MISSING_FILE = 0x13;
        public const short USER_MESSAGE_NEW_BOARD_NAME = 4;
        public const short USER_MESSAGE_NO_BREADBOARD_SELECTED = 0x12;
        public const short USER_MESSAGE_RECOVER_FILE = 20;
        public const short USER_MESSAGE_REFERENCE_NOT_UNIQUE = 11;
        public const short USER_MESSAGE_REVERT_SAVED_BREADBOARD = 6;
        public const short USER_MSG_SAVE_BEFORE_CLOSE_PROMPT = 2;
        public const short USER_MESSAGE_SAVE_JAVA_BEFORE_CLOSING = 0x10;
        public const short USER_MESSAGE_UNLOCK_FAIL = 10;
        public const short USER_MESSAGE_UNLOCK_SUCCESS = 9;
        public const short USER_MESSAGE_UNLOCK_TITLE = 5;
        public const short USER_MSG_APPLICATION_NAME = 1;

        // Methods
        public static string getMessage(int id)
        {
            // Any id without a case returns an empty string, including the constants 7 and 13,
            // zero and anything above 20.
            switch (id)
            {
                case 1:
                    return "SolvaRia";

                case 2:
                    return "Save Breadboard before closing?";

                case 3:
                    return "Do you want to replace the existing";

                case 4:
                    return "Breadboard";

                case 5:
                    // Built from three joined literals, with double carriage returns between
                    // paragraphs.
                    return "SolvaRia requires you to licence the software before you can add new components. This is the only restriction for non-licenced versions.\r\r"
                        + "To licence the software and obtain an unlock key please visit \r\r"
                        + "www.circuit-sim.example/resellers\r\r";

                case 6:
                    return "Breadboard already open; revert to saved Breadboard?";

                case 8:
                    return "Package to Add";

                case 9:
                    return "Successfully Licenced.\rYou will now be able use components with this licence in your breadboards";

                case 10:
                    return "Unlock failed.\rPlease see Licence Trouble shooting, in the Licence Help document";

                case 11:
                    return "Component already exits.";

                case 12:
                    return "Help file unavailable.";

                case 14:
                    return "Invalid File format.";

                case 15:
                    return "Duplicate Class name.\rPress OK to modify the class name.";

                case 16:
                    return "Save changes before closing?";

                case 17:
                    return "Thumbnail view already selected";

                case 18:
                    return "No Breadboard file selected";

                case 19:
                    return "Cannot open file. The file you are trying to open has been deleted or moved.";

                case 20:
                    // The CR LF breaks and the YES and NO wording suit a dialog with those two
                    // buttons.
                    return "A backup file has been found. Do you want to recover from the Backup file?\r\nClick YES to recover from the backup file.\r\nClick NO to load from the last saved version of this file";
            }
            return "";
        }
    }
}
