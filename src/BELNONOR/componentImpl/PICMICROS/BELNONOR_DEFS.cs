/*
 * Gathers named constants in two static classes that hold no methods. BELNONORDefs carries the
 * codes the editor works with: toolbar and select-bar positions, component type keys, image
 * indexes, undo kinds, step flags, orientations and bus pin numbers. picConsts carries register
 * names, processor and opcode numbers, instruction word masks and structs for cached register and
 * flag values. The only mutable state is a handful of static fields (dx, dy, scaleFactor,
 * previousRAM, previousROM, previousPC), shared by every reader in the process. Many groups are
 * numbered sequences whose position matters, so inserting a value shifts the meaning of every
 * later code.
 */
namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// A top-level static class with no access modifier is internal, so every reader sits in this
    /// assembly. Const values are copied into each use when it is compiled, so a changed value
    /// takes effect when this assembly is rebuilt. The class cannot be instantiated; members are
    /// read through the class name.
    /// </summary>
    static class BELNONORDefs
    {
        /// <summary>
        /// The default and the application name hold the same string but are separate constants, so
        /// changing one leaves the other as it is.
        /// </summary>
        public const string BELNONOR_DEFAULT = "SOLVARIA";
        public const string BELNONOR_APPNAME = "SOLVARIA";

        public const short MIN_PICK_DIST = 5; /*pixels*/
        /// <summary>
        /// The normal cursor is 0, so a zero-initialized cursor field reads as MOUSE_NORMAL until
        /// it is set to MOUSE_HOURGLASS.
        /// </summary>
        public const short MOUSE_HOURGLASS = 11;
        public const short MOUSE_NORMAL = 0;
        /// <summary>
        /// Two negative sentinels one apart must be tested with exact equality: -99998 is
        /// RUNTIME_OPEN_CIRCUIT, not merely a value above RUNTIME_UNDETERMINED. Both lie inside the
        /// MIN_INT..MAX_INT range further down, so a range check alone cannot tell them from
        /// ordinary results.
        /// </summary>
        public const int RUNTIME_UNDETERMINED = -99999;
        public const int RUNTIME_OPEN_CIRCUIT = -99998;

        /// <summary>
        /// The rails are the doubles 1.0 and 0.0, so a level halfway between them is 0.5 on this
        /// scale.
        /// </summary>
        public const double BELNONOR_VDD = 1.0;
        public const double BELNONOR_VSS = 0.0;

        /* MAIN FORM ********************************************/
        public const short OPTIONS_ENVIRONMENT_START_SAVE = 0;
        /// <summary>
        /// The three start-up choices run 0, 1, 2 with the save option at 0, so a zero-initialized
        /// setting selects saving.
        /// </summary>
        public const short OPTIONS_ENVIRONMENT_START_PROMT = 1;
        public const short OPTIONS_ENVIRONMENT_START_DONT_SAVE = 2;
        /* Events macros */
        public const short BELNONOR_EVENT_JEDITOR_CHANGED = 1;

        /* Bus Extension Card */
        public const short JDEV_IO_OUTPUT = 0;
        /// <summary>
        /// Output is 0 and input is 1, so a zero-initialized direction reads as output.
        /// </summary>
        public const short JDEV_IO_INPUT = 1;

        /* PROJECT ********************************************/
        public const string BELNONOR_PROJECT_FILE_FILTER = "BELNONOR";
        /// <summary>
        /// The file filters are bare upper-case extensions with no "*." prefix, unlike
        /// UJ_BREADBOARD further down, which is a full lower-case wildcard pattern. Code that
        /// builds a dialog filter from these has to add the prefix, and a direct string compare
        /// between the two forms never matches.
        /// </summary>
        public const string BELNONOR_GROUP_FILE_FILTER = "VPG";
        public const string BELNONOR_PACKAGE_FILE_FILTER = "VPL";
        public const string BELNONOR_JAVA_FILE_FILTER = "JAVA";

        /* New file dialog macros*/
        public const string BELNONOR_NEWCLASS_CLASS = "Class";
        /// <summary>
        /// These values are mixed-case words, and C# string equality is case-sensitive, so "class"
        /// does not match BELNONOR_NEWCLASS_CLASS.
        /// </summary>
        public const string BELNONOR_NEWCLASS_MAIN = "Main";
        public const string BELNONOR_NEWCLASS_WIZARD = "Wizard";
        public const string BELNONOR_NEWCLASS_INTERFACE = "Interface";
        public const string BELNONOR_NEWCLASS_FILENAME = "Filename";

        /* GROUP FORM ********************************************/
        /* Select bar macros */
        public const short SELECT_ARROW = 1;
        /// <summary>
        /// Select-bar positions run 1 to 19 and count separators as slots. SELECT_SEP1 takes 4, so
        /// SELECT_LINK_BLUE is 5 rather than 4, and adding a button shifts every later position by
        /// one.
        /// </summary>
        public const short SELECT_ROTATE_RIGHT = 2;
        public const short SELECT_ROTATE_LEFT = 3;
        public const short SELECT_SEP1 = 4;
        public const short SELECT_LINK_BLUE = 5;
        public const short SELECT_LINK_GREEN = 6;
        public const short SELECT_LINK_RED = 7;
        public const short SELECT_LINK_YELLOW = 8;
        public const short SELECT_LINK_BLACK = 9;
        /// <summary>
        /// SELECT_SEP2 at 10 and SELECT_SEP3 at 16 split the bar into five link colours (5 to 9),
        /// five link shapes (11 to 15) and three zoom controls (17 to 19).
        /// </summary>
        public const short SELECT_SEP2 = 10;
        public const short SELECT_LINK_VER_HOR_VER = 11;
        public const short SELECT_LINK_HOR_VER_HOR = 12;
        public const short SELECT_LINK_DIAG = 13;
        public const short SELECT_LINK_HOR_UP = 14;
        public const short SELECT_LINK_UP_HOR = 15;
        public const short SELECT_SEP3 = 16;
        public const short SELECT_ZOOM_IN = 17;
        public const short SELECT_ZOOM_OUT = 18;
        public const short SELECT_ZOOM_LIST = 19;

        /* Component stuff ********************************************/
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND2 = "AND2";
        /// <summary>
        /// Component type keys are matched as whole strings. The gate keys differ only in a 2, 4 or
        /// 8 suffix, so AND2, AND4 and AND8 are distinct types, and a prefix test on "AND" would
        /// catch all three.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND4 = "AND4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND8 = "AND8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND2 = "NAND2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND4 = "NAND4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND8 = "NAND8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR2 = "OR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR4 = "OR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR8 = "OR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR2 = "NOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR4 = "NOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR8 = "NOR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR2 = "XOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR4 = "XOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR8 = "XOR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR2 = "XNOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR4 = "XNOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR8 = "XNOR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOT = "NOT";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_TRIS = "TRIS";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_DTYPE = "DTYPE";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_COMPARATOR = "COMPARATOR";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_LATCH = "LATCH";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_SR = "SR";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_JK = "JK";
        /// <summary>
        /// The identifiers mix split and joined forms (COMPONENT_PCB_PLUG beside
        /// COMPONENT_PCBSOCKET), while every stored value is joined upper case.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_PLUG = "PCBPLUG";
        public const string BELNONOR_BUILTIN_COMPONENT_PCBSOCKET = "PCBSOCKET";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_BUS_PLUG = "PCBBUSPLUG";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_BUS_SOCKET = "PCBBUSSOCKET";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_SIMMSTICKMOTHER = "SIMMSTICKMOTHER";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_SIMMSTICKDAUGHTER = "SIMMSTICKDAUGHTER";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_CRISSCROSS4 = "CRISSCROSS4";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_CRISSCROSS = "CRISSCROSS";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_JOIN2 = "JOIN2";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_JOIN4 = "JOIN4";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_JOIN8 = "JOIN8";
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_NC = "NC";
        public const string BELNONOR_BUILTIN_COMPONENT_JUNCTION = "JUNCTION";
        public const string BELNONOR_BUILTIN_COMPONENT_LABEL = "LABEL";
        public const string BELNONOR_BUILTIN_COMPONENT_DMM = "DMM";
        public const string BELNONOR_BUILTIN_COMPONENT_VDD = "VDD";
        public const string BELNONOR_BUILTIN_COMPONENT_VSS = "VSS";
        /// <summary>
        /// From here several identifiers drop the COMPONENT part, and some values are mixed case,
        /// such as "Dial12", "KEYPAD4x3" and "Diode". Lookups compare exactly, so each value must
        /// keep its case as written.
        /// </summary>
        public const string BELNONOR_BUILTIN_7SEG_COMMON = "7SEGCMN";
        public const string BELNONOR_BUILTIN_VGAIN = "VGAIN";
        public const string BELNONOR_BUILTIN_VSUM8 = "VSUM8";
        public const string BELNONOR_BUILTIN_VSUM4 = "VSUM4";
        public const string BELNONOR_BUILTIN_VSUM2 = "VSUM2";
        public const string BELNONOR_BUILTIN_DIAL12 = "Dial12";
        public const string BELNONOR_BUILTIN_DIAL8 = "Dial8";
        public const string BELNONOR_BUILTIN_DIAL5 = "Dial5";
        public const string BELNONOR_BUILTIN_KEYPAD4X3 = "KEYPAD4x3";
        public const string BELNONOR_BUILTIN_KEYPAD5X3 = "KEYPAD5x3";
        public const string BELNONOR_BUILTIN_COMPONENT_FEEDBACK = "FEEDBACK";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP = "PULLUP";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP1 = "PULLUP1";
        public const string BELNONOR_BUILTIN_COMPONENT_SWITCH = "SWITCH";
        public const string BELNONOR_BUILTIN_COMPONENT_BUTTON = "BUTTON";
        public const string BELNONOR_BUILTIN_COMPONENT_MOMENTARY = "MOMENTARY";
        public const string BELNONOR_BUILTIN_COMPONENT_VSOURCE = "VSOURCE";
        public const string BELNONOR_BUILTIN_COMPONENT_DPST = "DPST";
        public const string BELNONOR_BUILTIN_COMPONENT_LED = "LED";
        public const string BELNONOR_BUILTIN_COMPONENT_LED1 = "LED1";
        public const string BELNONOR_BUILTIN_COMPONENT_LED4 = "LED4";
        public const string BELNONOR_BUILTIN_COMPONENT_LED8 = "LED8";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP1 = "DIP1";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP4 = "DIP4";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP8 = "DIP8";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP1 = "JUMP1";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP4 = "JUMP4";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP8 = "JUMP8";
        public const string BELNONOR_BUILTIN_COMPONENT_POT = "POT";
        public const string BELNONOR_BUILTIN_COMPONENT_RELAY = "RELAY";
        /// <summary>
        /// Identifier and value differ here: BELNONOR_BUILTIN_COMPONENT_CLOCK holds "555" and
        /// BELNONOR_BUILTIN_COMPONENT_KEYPAD holds "KEYPAD4x4". A text search for the stored key
        /// finds the value, not a matching identifier.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_CLOCK = "555";
        public const string BELNONOR_BUILTIN_COMPONENT_SEG7 = "SEG7";
        public const string BELNONOR_BUILTIN_COMPONENT_KEYPAD = "KEYPAD4x4";
        public const string BELNONOR_BUILTIN_COMPONENT_I2C = "I2C";
        public const string BELNONOR_BUILTIN_COMPONENT_RS232 = "RS232";

        /// <summary>
        /// Identifier casing varies in this group (UJRT_877, ujVM877, ujSTICK), and each value
        /// begins with lower-case "uj"; use each constant exactly as spelled.
        /// </summary>
        public const string BELNONOR_BUILTIN_UJRT_877 = "ujRT877";
        public const string BELNONOR_BUILTIN_ujVM877 = "ujVM877";
        public const string BELNONOR_BUILTIN_ujSTICK = "ujSTICK";
        public const string BELNONOR_BUILTIN_WIREDAND = "WIREDAND";
        public const string BELNONOR_BUILTIN_DIODE = "Diode";
        public const string BELNONOR_BUILTIN_DIGITAL4 = "DIGITAL4";
        public const string BELNONOR_BUILTIN_DIGITAL8 = "DIGITAL8";
        public const string BELNONOR_BUILTIN_DIGITAL16 = "DIGITAL16";
        public const string BELNONOR_BUILTIN_NETLABEL = "NETLABEL";
        public const string BELNONOR_BUILTIN_POTSLIDER = "POTSLIDER";
        public const string BELNONOR_BUILTIN_KEYPADDECODED = "KEYPADDECODED";
        public const string BELNONOR_BUILTIN_KEYPADSERIAL = "KEYPADSERIAL";
        public const string BELNONOR_BUILTIN_VOLTAGEDIVIDER8 = "VOLTAGEDIVIDER8";
        public const string BELNONOR_BUILTIN_PINCOMPARE16 = "PINCOMPARE16";
        public const string BELNONOR_BUILTIN_PINCOMPARE8 = "PINCOMPARE8";
        public const string BELNONOR_BUILTIN_CONDITION = "CONDITION";

        /// <summary>
        /// These two values carry the TOOLBOX_ prefix in the string itself, so they differ from
        /// bare keys such as "CONDITION".
        /// </summary>
        public const string BELNONOR_BUILTIN_TOOLBOX_AND = "TOOLBOX_AND";
        public const string BELNONOR_BUILTIN_TOOLBOX_IF = "TOOLBOX_IF";


        /* Resource image indexes */
        public const short BELNONOR_IMAGE_Junction = 0;
        /// <summary>
        /// Image indexes run 0 to 43 without gaps, one per entry in this order. An image inserted
        /// mid-list shifts every later index, and every stored index would then point one entry
        /// off.
        /// </summary>
        public const short BELNONOR_IMAGE_Label = 1;
        public const short BELNONOR_IMAGE_VariableVoltageSource = 2;
        public const short BELNONOR_IMAGE_VDD = 3;
        public const short BELNONOR_IMAGE_VSS = 4;
        public const short BELNONOR_IMAGE_Switches = 5;
        public const short BELNONOR_IMAGE_WireJoins = 6;
        public const short BELNONOR_IMAGE_Clocks = 7;
        public const short BELNONOR_IMAGE_Potentiometers = 8;
        public const short BELNONOR_IMAGE_7SegDisplays = 9;
        public const short BELNONOR_IMAGE_Pullup = 10;
        public const short BELNONOR_IMAGE_NotConnected = 11;
        public const short BELNONOR_IMAGE_Feedback = 12;
        public const short BELNONOR_IMAGE_Voltmeter = 13;
        public const short BELNONOR_IMAGE_LEDDisplay = 14;
        public const short BELNONOR_IMAGE_KeyPad = 15;
        public const short BELNONOR_IMAGE_DIP = 16;
        public const short BELNONOR_IMAGE_JUMP = 17;
        public const short BELNONOR_IMAGE_Crossover = 18;
        public const short BELNONOR_IMAGE_LogicLatch = 19;
        public const short BELNONOR_IMAGE_NOR = 20;
        public const short BELNONOR_IMAGE_XNOR = 21;
        public const short BELNONOR_IMAGE_OR = 22;
        public const short BELNONOR_IMAGE_XOR = 23;
        public const short BELNONOR_IMAGE_NAND = 24;
        public const short BELNONOR_IMAGE_AND = 25;
        public const short BELNONOR_IMAGE_TRIS = 26;
        public const short BELNONOR_IMAGE_INVERTER = 27;
        public const short BELNONOR_IMAGE_PCBInterconnect = 28;
        public const short BELNONOR_IMAGE_Relay = 29;
        public const short BELNONOR_IMAGE_AMP = 30;
        public const short BELNONOR_IMAGE_DIAL = 31;
        public const short BELNONOR_IMAGE_SUM = 32;
        public const short BELNONOR_IMAGE_LED = 33;
        public const short BELNONOR_IMAGE_LED2 = 34;
        public const short BELNONOR_IMAGE_GROUP = 35;
        public const short BELNONOR_IMAGE_BREADBOARD = 36;
        public const short BELNONOR_IMAGE_CHIP = 37;
        public const short BELNONOR_IMAGE_BUS_SOCKET = 38;
        public const short BELNONOR_IMAGE_BUS_PLUG = 39;
        public const short BELNONOR_IMAGE_MICRO_JAVA = 40;
        public const short BELNONOR_IMAGE_MICRO_JAVA_SOURCE = 41;
        public const short BELNONOR_IMAGE_COMMS = 42;
        public const short BELNONOR_IMAGE_EXTERN = 43;
        /// <summary>
        /// The count equals the last index (43), not the number of entries (44). A loop that runs
        /// up to and including BELNONOR_IMAGE_COUNT touches every image. A new image appended after
        /// BELNONOR_IMAGE_EXTERN must also move this alias.
        /// </summary>
        public const short BELNONOR_IMAGE_COUNT = BELNONOR_IMAGE_EXTERN;

	/* Events macros */
        public const short BELNONOR_EVENT_SCROLLX = 1;
        /// <summary>
        /// BELNONOR_EVENT_SCROLLX above has value 1, the same as BELNONOR_EVENT_JEDITOR_CHANGED, so
        /// one switch over event codes cannot use both as case labels.
        /// </summary>
        public const short BELNONOR_EVENT_SCROLLY = 2;

        /// <summary>
        /// The change codes are three negatives, COMPONENT_ALL at 0 and two positives, all
        /// distinct. COMPONENT_ORIENTATION is 2, the same number as COMPONENT_ORIENTATION_DOWN, so
        /// passing one where the other is expected compiles and silently changes meaning.
        /// </summary>
        public const short COMPONENT_RESTORE = (-3);
        public const short COMPONENT_VALUES_ONLY = (-2);
        public const short COMPONENT_CHANGED = (-1);
        public const short COMPONENT_TYPE = 1;
        public const short COMPONENT_ORIENTATION = 2;
        public const short COMPONENT_ALL = 0;



        /* toolbar buttons */
        public const short GUI_BUTTON_NEW = 1;
        /// <summary>
        /// Button positions run 1 to 19, with separators at 4, 8, 10 and 17 taking slots.
        /// GUI_BUTTON_UNDO is 9 because GUI_BUTTON_SEP2 sits at 8, and a new button shifts every
        /// later position.
        /// </summary>
        public const short GUI_BUTTON_OPEN = 2;
        public const short GUI_BUTTON_SAVE = 3;
        public const short GUI_BUTTON_SEP1 = 4;
        public const short GUI_BUTTON_CUT = 5;
        public const short GUI_BUTTON_COPY = 6;
        public const short GUI_BUTTON_PASTE = 7;
        public const short GUI_BUTTON_SEP2 = 8;
        public const short GUI_BUTTON_UNDO = 9;
        public const short GUI_BUTTON_SEP3 = 10;
        public const short GUI_BUTTON_RUN = 11;
        public const short GUI_BUTTON_HALT = 12;
        public const short GUI_BUTTON_STEP = 13;
        public const short GUI_BUTTON_STEPOVER = 14;
        public const short GUI_BUTTON_RESET = 15;
        public const short GUI_BUTTON_END = 16;
        public const short GUI_BUTTON_SEP4 = 17;
        public const short GUI_BUTTON_ZOOMIN = 18;
        public const short GUI_BUTTON_ZOOMOUT = 19;


        /// <summary>
        /// Image keys pair with buttons by name only. Separators have no image, so these 15 keys
        /// cover the 15 non-separator buttons among the 19 positions.
        /// </summary>
        public const string GUI_IMAGE_NEW = "5k";
        public const string GUI_IMAGE_OPEN = "6k";
        public const string GUI_IMAGE_SAVE = "10k";
        public const string GUI_IMAGE_CUT = "1k";
        public const string GUI_IMAGE_COPY = "0k";
        public const string GUI_IMAGE_PASTE = "7k";
        public const string GUI_IMAGE_UNDO = "14k";
        public const string GUI_IMAGE_RUN = "9k";
        public const string GUI_IMAGE_HALT = "18k";
        public const string GUI_IMAGE_STEP = "11k";
        public const string GUI_IMAGE_STEPOVER = "12k";
        public const string GUI_IMAGE_RESET = "19k";
        public const string GUI_IMAGE_END = "3k";
        public const string GUI_IMAGE_ZOOMIN = "20k";
        public const string GUI_IMAGE_ZOOMOUT = "21k";

        /****************************************************/

        /* initial state of the GUI */
        public const short ENABLES_STATE_INITIAL = 1;

        /* current action of the gui */
        /* do not mess with the order */
        public const short GUI_COMPONENT_NEW = 1;
        /// <summary>
        /// The eight actions run 1 to 8 without gaps. With the order pinned as the comment above
        /// says, a new action added after GUI_MULTI_PASTED leaves every existing value in place.
        /// </summary>
        public const short GUI_COMPONENT_MOVE = 2;
        public const short GUI_LINK_START = 3;
        public const short GUI_LINK_END = 4;
        public const short GUI_FREE_SELECT = 5;
        public const short GUI_MULTI_SELECT = 6;
        public const short GUI_MULTI_SELECTED = 7;
        public const short GUI_MULTI_PASTED = 8;

        /* rotate direcitons */
        public const short GUI_ROTATE_LEFT = 1;
        /// <summary>
        /// These rotate codes are 1 and 2, while SELECT_ROTATE_RIGHT and SELECT_ROTATE_LEFT are 2
        /// and 3, so a select-bar position cannot be passed as a rotate direction.
        /// </summary>
        public const short GUI_ROTATE_RIGHT = 2;

        /* level of selection */
        public const short GUI_SELECT_NONE = 1;

        /* clipboard paste position shifts (in pixels) */
        public const short PASTE_SHIFT_X = 100;
        /// <summary>
        /// The paste shift is the same 100 pixels on both axes, so a pasted copy moves diagonally
        /// from its source.
        /// </summary>
        public const short PASTE_SHIFT_Y = 100;

        /// <summary>
        /// 0x1B is the ASCII escape character, 27 decimal, so it compares directly with a char or
        /// key code value.
        /// </summary>
        public const short ASCI_ESC = 0x1B;

        /* Selected mode values ***************************************** */
        /* The GUI is actively selecting a link */
        public const short SELECTED_NONE = 0;
        /// <summary>
        /// SELECTED_NONE is 0 while GUI_SELECT_NONE above is 1; they are separate schemes. A
        /// zero-initialized selection mode reads as SELECTED_NONE.
        /// </summary>
        public const short SELECTED_LINK = 1;
        /* The GUI is actively selecting a component */
        public const short SELECTED_COMPONENT = 2;
        public const short SELECTED_GROUP = 3;

        /* DATA ********************************************/
        public const int MAX_INT = 999999999;
        /// <summary>
        /// The bounds are ±999,999,999 rather than the int limits. The sum of two such values,
        /// 1,999,999,998, still fits below int.MaxValue (2,147,483,647), so adding two bounds does
        /// not overflow.
        /// </summary>
        public const int MIN_INT = (-999999999);

        /* undo stack defines */
        public const short UNDO_DELETE = 1;
        /// <summary>
        /// Undo kinds run 1 to 6 with no kind at 0, so a zero-initialized entry matches none of
        /// them.
        /// </summary>
        public const short UNDO_ADD_COMPONENT = 2;
        public const short UNDO_ADD_LINK = 3;
        public const short UNDO_MOVE_COMPONENTS = 4;
        public const short UNDO_ROTATE_COMPONENT = 5;
        /// <summary>
        /// UNDO_PASTE, further down, is an alias with value 6. A paste entry therefore reads back
        /// as UNDO_CHANGE_PROPERTIES, and a switch cannot list both as case labels.
        /// </summary>
        public const short UNDO_CHANGE_PROPERTIES = 6;
        /* for backward compatiblity */
        public const short UNDO_PASTE = UNDO_CHANGE_PROPERTIES;	

        /// <summary>
        /// Each flag is a single bit from bit 20 (0x100000) to bit 26 (0x4000000), all above
        /// STEP_MASK. Flags can be ORed with each other and with a low part without touching it.
        /// All of them fit in a positive int.
        /// </summary>
        public const int STEP_PIN_NO_CHANGE = 0x100000;
        public const int STEP_PIN_CHANGE = 0x200000;
        public const int STEP_NEVER_CHANGES = 0x400000;
        public const int STEPOVER_STEP_REQUEST = 0x800000;
        public const int STEPOVER_RUN_REQUEST = 0x1000000;
        public const int STEP_HALT_REQUEST = 0x2000000;
        public const int STEP_DRAW_REQUEST = 0x4000000;

        /// <summary>
        /// STEP_MASK keeps the low 20 bits, 0 to 1,048,575. For example, (STEP_PIN_CHANGE | 5) is
        /// 0x200005; ANDing it with STEP_MASK gives 5, and ANDing it with STEP_PIN_CHANGE gives a
        /// nonzero result.
        /// </summary>
        public const int STEP_MASK = 0xfffff;

        /// <summary>
        /// DRAW_OK and DRAW_REQUEST are plain values 0 and 1, separate from the STEP_DRAW_REQUEST
        /// bit, which is tested with a bitwise AND.
        /// </summary>
        public const short DRAW_OK = 0;
        public const short DRAW_REQUEST = 1;

        /* component orientations */
        public const short COMPONENT_ORIENTATION_UP = 1;
        /// <summary>
        /// Orientations run 1 to 4 with nothing at 0, so a zero-initialized orientation matches
        /// none of them.
        /// </summary>
        public const short COMPONENT_ORIENTATION_DOWN = 2;
        public const short COMPONENT_ORIENTATION_LEFT = 3;
        public const short COMPONENT_ORIENTATION_RIGHT = 4;

        /* The direction from the image to the label text */
        public const short PIN_JUSTIFY_INVISIBLE = 0;
        /// <summary>
        /// Justification 0 means the label is not drawn; 1 to 6 pick a side of the image.
        /// </summary>
        public const short PIN_JUSTIFY_TOP_RIGHT = 1;
        public const short PIN_JUSTIFY_TOP_LEFT = 2;
        public const short PIN_JUSTIFY_BOTTOM_LEFT = 3;
        public const short PIN_JUSTIFY_BOTTOM_RIGHT = 4;
        public const short PIN_JUSTIFY_TOP_CENTER = 5;
        public const short PIN_JUSTIFY_BOTTOM_CENTER = 6;
        /// <summary>
        /// GRID_SIZE is exactly four SNAP_SIZE steps (28 = 4 × 7), so every grid line also lies on
        /// a snap point.
        /// </summary>
        public const short GRID_SIZE = 28;
        public const short SNAP_SIZE = 7;

        /// <summary>
        /// -1 marks no object, a value no zero-based index can take.
        /// </summary>
        public const short NULL_OBJECT = -1;
        /// <summary>
        /// These three are mutable static fields typed object, shared by every reader in the
        /// process. They are null until assigned, and reading one as a number needs a cast that
        /// throws if the boxed type differs.
        /// </summary>
        public static object dx;
        public static object dy;
        public static object scaleFactor;

        public const short TRUETYPE_FONTTYPE = 0x4;

        /* uJava */
        public const string UJ_FILELISTNAME = "SourceFileList";
        /// <summary>
        /// Unlike the bare upper-case filters above, this is a complete wildcard pattern with a
        /// lower-case extension.
        /// </summary>
        public const string UJ_BREADBOARD = "*.belnonor";
        public const short MAX_THUMBNAILS = 10;


        /* Bus Extension Card */
        public const short BELNONOR_UJSTICK_CARD_SELECT = 0xf;
        /// <summary>
        /// The bus codes are consecutive from CARD_SELECT (0xf, 15) through D7 (0x1e, 30):
        /// INTERRUPT, CLK and ACK come next, then C0 to C3 at 0x13 to 0x16.
        /// </summary>
        public const short BELNONOR_UJSTICK_INTERRUPT = 0x10;
        public const short BELNONOR_UJSTICK_CLK = 0x11;
        public const short BELNONOR_UJSTICK_ACK = 0x12;
        public const short BELNONOR_UJSTICK_C0 = 0x13;
        public const short BELNONOR_UJSTICK_C1 = 0x14;
        public const short BELNONOR_UJSTICK_C2 = 0x15;
        public const short BELNONOR_UJSTICK_C3 = 0x16;
        /// <summary>
        /// D0 to D7 step by one, so Dn is D0 + n. For example, D5 = 0x17 + 5 = 0x1c, matching
        /// BELNONOR_UJSTICK_D5.
        /// </summary>
        public const short BELNONOR_UJSTICK_D0 = 0x17;
        public const short BELNONOR_UJSTICK_D1 = 0x18;
        public const short BELNONOR_UJSTICK_D2 = 0x19;
        public const short BELNONOR_UJSTICK_D3 = 0x1a;
        public const short BELNONOR_UJSTICK_D4 = 0x1b;
        public const short BELNONOR_UJSTICK_D5 = 0x1c;
        public const short BELNONOR_UJSTICK_D6 = 0x1d;
        public const short BELNONOR_UJSTICK_D7 = 0x1e;

        /* timer */
        public const short SCHEDULE_10FPS = 10000;
    }

    /// <summary>
    /// Internal static class, like BELNONORDefs. Besides consts it holds three mutable static
    /// fields, one shared copy per process.
    /// </summary>
    static class picConsts
    {
        /// <summary>
        /// Typed int because 60000 exceeds the short maximum of 32767.
        /// </summary>
        public const int globalMAXFLASH = 60000;
        /// <summary>
        /// These model names contain hyphens and mixed case and are compared as exact strings.
        /// </summary>
        public const string UVM_877A = "uVM-877A";
        public const string UVM_452 = "uVM-452";
        public const string UVM_8720 = "uVM-8720";
        public const string UVM_8722 = "uVM-8722";
        /// <summary>
        /// Register names are exact, case-sensitive strings; the constant named options holds
        /// "OPTION".
        /// </summary>
        public const string INDIRECT_REGISTER = "INDF";
        public const string TIMER0 = "TMR0";
        public const string PROGRAM_COUNTER = "PCL";
        public const string STATUS = "STATUS";
        public const string FSR = "FSR";
        public const string IOPORTA = "PORTA";
        public const string IOPORTB = "PORTB";
        public const string IOPORTC = "PORTC";
        public const string IOPORTD = "PORTD";
        public const string IOPORTE = "PORTE";
        public const string IOPORTF = "PORTF";
        public const string IOPORTG = "PORTG";
        public const string IOPORTH = "PORTH";
        public const string IOPORTJ = "PORTJ";
        public const string ADCON0 = "ADCON0";
        public const string ADCON1 = "ADCON1";
        public const string ADRES = "ADRES";
        public const string PCLATH = "PCLATH";
        public const string PCLATU = "PCLATU";
        public const string INTCON = "INTCON";
        public const string options = "OPTION";
        public const string SSPCON = "SSPCON";
        public const string PCON = "PCON";
        /// <summary>
        /// The TRIS names pair one-to-one with the port names above, covering A to H and J.
        /// </summary>
        public const string TRISA = "TRISA";
        public const string TRISB = "TRISB";
        public const string TRISC = "TRISC";
        public const string TRISD = "TRISD";
        public const string TRISE = "TRISE";
        public const string TRISF = "TRISF";
        public const string TRISG = "TRISG";
        public const string TRISH = "TRISH";
        public const string TRISJ = "TRISJ";
        public const string PIR1 = "PIR1";
        public const string PIE1 = "PIE1";
        /// <summary>
        /// The three operand types run 0 to 2, so a zero-initialized operand type reads as
        /// OPTYPE_BYTE.
        /// </summary>
        public const short OPTYPE_BYTE = 0;
        public const short OPTYPE_BIT = 1;
        public const short OPTYPE_LIT = 2;
        /// <summary>
        /// The GP numbers run in reverse: GPn is 7 - n, so GP3 is 4 and GP5 is 2.
        /// </summary>
        public const short PIC_DIP8_GP0 = 7;
        public const short PIC_DIP8_GP1 = 6;
        public const short PIC_DIP8_GP2 = 5;
        public const short PIC_DIP8_GP3 = 4;
        public const short PIC_DIP8_GP4 = 3;
        public const short PIC_DIP8_GP5 = 2;
        /// <summary>
        /// Processor codes are -1 for unknown and 1 to 16, with nothing at 0. A zero-initialized
        /// processor field therefore matches neither a known processor nor PROCESSOR_UNKNOWN.
        /// </summary>
        public const short PROCESSOR_UNKNOWN = -1;
        public const short PROCESSOR_PIC16C715 = 1;
        public const short PROCESSOR_PIC16C71 = 2;
        public const short PROCESSOR_PIC16C54 = 3;
        public const short PROCESSOR_PIC16C55 = 4;
        public const short PROCESSOR_PIC16C56 = 5;
        public const short PROCESSOR_PIC16C57 = 6;
        public const short PROCESSOR_PIC16C84 = 7;
        public const short PROCESSOR_PIC16F877 = 8;
        public const short PROCESSOR_PIC16C62B = 9;
        public const short PROCESSOR_PIC12c508 = 10;
        public const short PROCESSOR_PIC12c518 = 11;
        public const short PROCESSOR_PIC12c509 = 12;
        public const short PROCESSOR_PIC12c519 = 13;
        public const short PROCESSOR_PIC16F628 = 14;
        public const short PROCESSOR_PIC16F84 = 15;
        public const short PROCESSOR_PIC16F684 = 16;

        /// <summary>
        /// Twelve int fields, one per named flag. As a struct, assigning a CacheBit copies all
        /// twelve, so a change to the copy does not reach the source.
        /// </summary>
        public struct CacheBit
        {
            public int GIE;
            public int EEIE;
            public int TOIE;
            public int INTE;
            public int RBIE;
            public int TOIF;
            public int INTF;
            public int RBIF;
            public int TOCS;
            public int TOSE;
            public int PSA;
            public int EEIF;
        }

        /// <summary>
        /// Twenty-six int fields, copied whole on assignment like CacheBit. Port field names use
        /// three casings (portA to portC, PORTD to PORTH, PortJ), so each must be spelled as
        /// declared.
        /// </summary>
        public struct CacheReg
        {
            public int pc;
            public int PCLATH;
            public int PCLATU;
            public int STATUS;
            public int FSR;
            public int portA;
            public int portB;
            public int portC;
            public int PORTD;
            public int PORTE;
            public int PORTF;
            public int PORTG;
            public int PORTH;
            public int PortJ;
            public int TRISA;
            public int TRISB;
            public int TRISC;
            public int TRISD;
            public int TRISE;
            public int TRISF;
            public int TRISG;
            public int TRISH;
            public int TRISJ;
            public int INTCON;
            public int SSPCON;
            public int PCON;
        }

        /// <summary>
        /// Static fields: one pair of previous RAM and ROM values and one previous PC for the whole
        /// process, shared by every reader. previousPC starts at 0 until assigned.
        /// </summary>
        public static picRAM previousRAM;
        public static picROM previousROM;
        public static int previousPC;
        /// <summary>
        /// The opcode indices run 0 to 34 without gaps, 35 values in all, so each fits as an index
        /// into a 35-entry array.
        /// </summary>
        public const short pic16CXXADDWF = 0;
        public const short pic16CXXANDWF = 1;
        public const short pic16CXXCLRF = 2;
        public const short pic16CXXCLRW = 3;
        public const short pic16CXXCOMF = 4;
        public const short pic16CXXDECF = 5;
        public const short pic16CXXDECFSZ = 6;
        public const short pic16CXXINCF = 7;
        public const short pic16CXXINCFSZ = 8;
        public const short pic16CXXIORWF = 9;
        public const short pic16CXXMOVF = 10;
        public const short pic16CXXMOVWF = 11;
        public const short pic16CXXNOP = 12;
        public const short pic16CXXRLF = 13;
        public const short pic16CXXRRF = 14;
        public const short pic16CXXSUBWF = 15;
        public const short pic16CXXSWAPF = 16;
        public const short pic16CXXXORWF = 17;
        public const short pic16CXXBCF = 18;
        public const short pic16CXXBTFSC = 19;
        public const short pic16CXXBSF = 20;
        public const short pic16CXXBTFSS = 21;
        public const short pic16CXXADDLW = 22;
        public const short pic16CXXANDLW = 23;
        public const short pic16CXXCALL = 24;
        public const short pic16CXXCLRWDT = 25;
        public const short pic16CXXGOTO = 26;
        public const short pic16CXXIORLW = 27;
        public const short pic16CXXMOVLW = 28;
        public const short pic16CXXRETFIE = 29;
        public const short pic16CXXRETLW = 30;
        public const short pic16CXXRETURN = 31;
        public const short pic16CXXSLEEP = 32;
        public const short pic16CXXSUBLW = 33;
        public const short pic16CXXXORLW = 34;
        /// <summary>
        /// The masks keep the low 16, 14 and 12 bits (65535, 16383, 4095). For example, 0x12345
        /// &amp; WORDSIZE_16F is 0x2345. WORDSIZE_18F is an int because 0xffff exceeds the short
        /// maximum of 32767.
        /// </summary>
        public const int WORDSIZE_18F = 0xffff;
        public const short WORDSIZE_16F = 0x3fff;
        public const short WORDSIZE_16C = 0xfff;

        /// <summary>
        /// Holds one decoded instruction: its opcode value, its name and up to two operand values,
        /// copied on assignment as a struct.
        /// </summary>
        public struct decodeInstruction
        {
            public int opcode;
            public string name;
            public int operand1;
            public int operand2;
        }

        /// <summary>
        /// Holds one table entry: a name, an opcode value, a mask for the opcode and a mask for
        /// each of the two operands.
        /// </summary>
        public struct instruction
        {
            public string name;
            public int opcode;
            public int opcode_mask;
            public int operand1_mask;
            public int operand2_mask;
        }
    }

}
