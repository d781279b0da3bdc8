using System;
using System.Collections.Generic;

namespace ZalraTro
{
    /// <summary>The BELNONORDefs class defines global constants and public 
    /// variables that are used through-out the BELNONOR2 application.</summary>
    static class BELNONORDefs
    {
        /// <summary>Name of the application.</summary>
		public const string PRODUCT_APP = "BELNONOR";

        /// <summary>The path is relative to the user's
        /// classpath .jar/dll for a PackageReference object.</summary>
		public const int PACKAGE_REFEREENCE_DLL = 0;
		
        /// <summary>The path is a full path to a .PACKAGE file, i.e.
        /// "z:\solvaria_src\BreadboardJ\user\components\castor\packageDmm.vpl".</summary>
		public const int PACKAGE_REFEREENCE_CLASS_FILE = 1;
		
        /// <summary>Used for reference a path to a .class file for .jar.</summary>
		public const int PACKAGE_REFEREENCE_CLASS_JAR = 2;
		
		public const int MIN_PICK_DIST = 5;
        public const short OPTIONS_ENVIRONMENT_START_SAVE = 0;
        public const short OPTIONS_ENVIRONMENT_START_PROMT = 1;
        public const short OPTIONS_ENVIRONMENT_START_DONT_SAVE = 2;
        public const short BELNONOR_EVENT_JEDITOR_CHANGED = 1;


        /// <summary>A simulation component output event : direction of pin.</summary>
        public const short JDEV_IO_OUTPUT = 0;

        /// <summary>A simulation component output event : direction of pin.</summary>
        public const short JDEV_IO_INPUT = 1;

        /// <summary>
        /// Extensions are stored upper case with no dot or wildcard. UJ_BREADBOARD further down is
        /// a full "*.belnonor" pattern, so the two forms are not interchangeable.
        /// </summary>
        public const string BELNONOR_SCHEMATIC_FILE_FILTER = "VBS";
        public const string BELNONOR_PROJECT_FILE_FILTER = "BELNONOR";
        public const string BELNONOR_GROUP_FILE_FILTER = "VPG";
        public const string BELNONOR_PACKAGE_FILE_FILTER = "VPL";
        public const string BELNONOR_JAVA_FILE_FILTER = "JAVA";
        public const string BELNONOR_JAR_FILE_FILTER = "JAR";
        public const string BELNONOR_PCB_FILE_FILTER = "VPC";

        //New Breadboards List
        public const string BELNONOR_NEWCLASS_CLASS = "Class";
        public const string BELNONOR_NEWCLASS_MAIN = "Main";
        public const string BELNONOR_NEWCLASS_WIZARD = "Wizard";
        public const string BELNONOR_NEWCLASS_INTERFACE = "Interface";
        public const string BELNONOR_NEWCLASS_FILENAME = "Filename";

        //OpenBELNONOR component constants.
        public const string BELNONOR_BUILTIN_COMPONENT_PCB_PLUG = "PCBPLUG";
        /// <summary>
        /// Component names come in two forms: short keys such as "PCBSOCKET" and fully qualified
        /// class names such as the Label entry. A lookup matches only the exact string, case
        /// included.
        /// </summary>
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
        /// <summary>
        /// Fully qualified names here are dotted class paths, not file paths. Keep them identical
        /// to the names used by the component side.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LABEL = "com.solvaria.sim.components.doc.Label";
        public const string BELNONOR_BUILTIN_COMPONENT_DMM = "com.solvaria.sim.components.instruments.DigitalVoltMeter";
        public const string BELNONOR_BUILTIN_COMPONENT_VDD = "Power.VDD";
        public const string BELNONOR_BUILTIN_COMPONENT_VSS = "Power.VSS";
        public const string BELNONOR_BUILTIN_COMPONENT_VCOMM = "VCOMM.VCOMM";
        public const string BELNONOR_BUILTIN_SVGDOC = "SVGVIEW.SVGDoc";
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
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP = "Power.PULLUP";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLDOWN = "Power.PULLDOWN";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP1 = "PULLUP1";
        public const string BELNONOR_BUILTIN_COMPONENT_SWITCH = "SWITCH";
        public const string BELNONOR_BUILTIN_COMPONENT_BUTTON = "BUTTON";
        public const string BELNONOR_BUILTIN_COMPONENT_MOMENTARY = "MOMENTARY";
        public const string BELNONOR_BUILTIN_COMPONENT_VSOURCE = "VSOURCE";
        public const string BELNONOR_BUILTIN_COMPONENT_DPST = "DPST";
        public const string BELNONOR_BUILTIN_UVM = "com.solvaria.sim.components.uVM.uVM";
        /// <summary>
        /// BELNONOR_BUILTIN_COMPONENT_LED and BELNONOR_BUILTIN_COMPONENT_LED1 hold the same string. They can
        /// never be told apart by value, and both cannot be case labels in one switch.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LED = "com.solvaria.sim.components.userio.led1";
        public const string BELNONOR_BUILTIN_COMPONENT_LED1 = "com.solvaria.sim.components.userio.led1";
        public const string BELNONOR_BUILTIN_COMPONENT_LED4 = "com.solvaria.sim.components.userio.led4";
        public const string BELNONOR_BUILTIN_COMPONENT_LED8 = "com.solvaria.sim.components.userio.led8";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP1 = "com.solvaria.sim.components.userio.dip1";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP4 = "com.solvaria.sim.components.userio.dip4";
        public const string BELNONOR_BUILTIN_COMPONENT_DIP8 = "com.solvaria.sim.components.userio.dip8";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP1 = "com.solvaria.sim.components.userio.jump1";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP4 = "com.solvaria.sim.components.userio.jump4";
        public const string BELNONOR_BUILTIN_COMPONENT_JUMP8 = "com.solvaria.sim.components.userio.jump8";
        public const string BELNONOR_BUILTIN_COMPONENT_POT = "POT";
        public const string BELNONOR_BUILTIN_COMPONENT_RELAY = "RELAY";
        public const string BELNONOR_BUILTIN_COMPONENT_CLOCK = "com.solvaria.sim.components.timers.timer555";
        public const string BELNONOR_BUILTIN_COMPONENT_SEG7 = "com.solvaria.sim.components.userio.seg7";
        public const string BELNONOR_BUILTIN_COMPONENT_KEYPAD = "com.solvaria.sim.components.userio.NumericKeypad";
        public const string BELNONOR_BUILTIN_COMPONENT_I2C = "I2C";
        public const string BELNONOR_BUILTIN_COMPONENT_RS232 = "RS232";

        //ujSTICK specific
        public const string BELNONOR_BUILTIN_ujSTICK_FOURDIGIT = "com.solvaria.sim.components.ujSTICK.display.FourDigitSeg7";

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

        public const string BELNONOR_BUILTIN_TOOLBOX_AND = "TOOLBOX_AND";

        public const string BELNONOR_BUILTIN_TOOLBOX_IF = "TOOLBOX_IF";


        //Group image constants
        public const short BELNONOR_IMAGE_SVGDoc = 0;
        public const short BELNONOR_IMAGE_Junction = 0; //SAME AS SVGDoc
        public const short BELNONOR_IMAGE_Label = 1;
        /// <summary>
        /// Image values are indices, not declaration order. VariableVoltageSource is 4, while VDD
        /// and VSS below take 2 and 3.
        /// </summary>
        public const short BELNONOR_IMAGE_VariableVoltageSource = 4;
        public const short BELNONOR_IMAGE_VDD = 2;
        public const short BELNONOR_IMAGE_VSS = 3;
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
        public const short BELNONOR_IMAGE_PACKAGE = 44;
        public const short BELNONOR_IMAGE_SCHEMATIC = 45;
        public const short BELNONOR_IMAGE_WORLD = 46;
        public const short BELNONOR_IMAGE_ROBOPAL = 47;
        /// <summary>
        /// One past the highest group index (ROBOPAL = 47), so valid indices are 0 to 47. A new
        /// group image takes 48, and this count then becomes 49.
        /// </summary>
        public const short BELNONOR_IMAGE_COUNT = 48;

        //VISIJ_IMAGE
        public const int VISIJ_IMAGE_MINDSTORMS_RCX = 51;
        public const int VISIJ_IMAGE_COMMS = 52;
        public const int VISIJ_IMAGE_MOTOR = 53;
        public const int VISIJ_IMAGE_TIME = 54;
        public const int VISIJ_IMAGE_FORMAT_HHMMSS = 55;
        public const int VISIJ_IMAGE_SEG7_ARRAY = 56;
        public const int VISIJ_IMAGE_KEYPAD = 57;
        public const int VISIJ_IMAGE_SHIFTREGISTER = 58;
        public const int VISIJ_IMAGE_LOG = 59;
        public const int VISIJ_IMAGE_TIMECOUNT = 60;
        public const int VISIJ_IMAGE_TRANSFORM = 61;
        public const int VISIJ_IMAGE_WEB = 62;
        public const int VISIJ_IMAGE_AND = 63;
        public const int VISIJ_IMAGE_JOIN = 64;
        public const int VISIJ_IMAGE_SPLIT = 65;
        public const int VISIJ_IMAGE_TRIGGER = 66;
        public const int VISIJ_IMAGE_NAND = 67;
        public const int VISIJ_IMAGE_NOR = 68;
        public const int VISIJ_IMAGE_PINSHIFT = 69;
        public const int VISIJ_IMAGE_SONG = 70;
        public const int VISIJ_IMAGE_FREQUENCY = 71;
        public const int VISIJ_IMAGE_ROBODRIVER = 72;
        public const int VISIJ_IMAGE_JOBOT = 73;
        public const int VISIJ_IMAGE_JOBOT_JNR = 74;
        public const int VISIJ_IMAGE_CONTAINER = 75;
        public const int VISIJ_IMAGE_FINISH_FLAG = 76;
        public const int VISIJ_IMAGE_START_LIGHTS = 77;
        public const int VISIJ_IMAGE_JOBOTJNR_RCX = 78;
        public const int VISIJ_IMAGE_MERGE = 79;
        public const int VISIJ_IMAGE_LOOPECOUNTER = 80;
        public const int VISIJ_IMAGE_ANALOG_SENSOR = 81;
        public const int VISIJ_IMAGE_BUSHBUTTON = 82;
        public const int VISIJ_IMAGE_SUBROUTINE = 83;
        public const int VISIJ_IMAGE_ROGUEBLUE = 84;
        public const int VISIJ_IMAGE_RECORD_LEVEL = 85;
        public const int VISIJ_IMAGE_DRIVER = 86;
        public const int VISIJ_IMAGE_CASIOKEYBOARD = 87;
        public const int VISIJ_IMAGE_DISK = 88;
        public const int VISIJ_IMAGE_LABEL = 89;
        public const int VISIJ_IMAGE_SVG = 90;
        public const int VISIJ_IMAGE_FB = 91;

        public const short VISIJ_IMAGE_COUNT = 44;

        /// <summary>
        /// Schematic images are numbered from 0 independently of the BELNONOR_IMAGE_* values. For
        /// example, 0 here and BELNONOR_IMAGE_SVGDoc share a value.
        /// </summary>
        public const short BELNONOR_SCHEMATIC_IMAGE_NPN = 0;
        public const short BELNONOR_SCHEMATIC_IMAGE_RES = 1;
        public const short BELNONOR_SCHEMATIC_IMAGE_PNP = 2;
        public const short BELNONOR_SCHEMATIC_IMAGE_PMOSFET = 3;
        public const short BELNONOR_SCHEMATIC_IMAGE_NMOSFET = 4;
        public const short BELNONOR_SCHEMATIC_IMAGE_PJFET = 5;
        public const short BELNONOR_SCHEMATIC_IMAGE_NJFET = 6;
        public const short BELNONOR_SCHEMATIC_IMAGE_CAP = 7;
        public const short BELNONOR_SCHEMATIC_IMAGE_GND = 8;
        public const short BELNONOR_SCHEMATIC_IMAGE_CRYSTAL = 9;
        public const short BELNONOR_SCHEMATIC_IMAGE_DIODE = 10;
        public const short BELNONOR_SCHEMATIC_IMAGE_PHOTO = 11;
        public const short BELNONOR_SCHEMATIC_IMAGE_FUSE = 12;
        public const short BELNONOR_SCHEMATIC_IMAGE_BRIDGE = 13;
        public const short BELNONOR_SCHEMATIC_IMAGE_RELAY = 14;
        public const short BELNONOR_SCHEMATIC_IMAGE_TRANSFORMER = 15;
        public const short BELNONOR_SCHEMATIC_IMAGE_INDUCTOR = 16;
        public const short BELNONOR_SCHEMATIC_IMAGE_BELL = 17;
        public const short BELNONOR_SCHEMATIC_IMAGE_BUZZER = 18;

        /// <summary>
        /// PCB images also restart at 0, with three entries (0 to 2).
        /// </summary>
        public const short BELNONOR_PCB_IMAGE_DIP = 0;
        public const short BELNONOR_PCB_IMAGE_RESISTOR = 1;
        public const short BELNONOR_PCB_IMAGE_PAD = 2;

        //PCB specific components
        public const string BELNONOR_PCB_BASE =
        "com.solvaria.sim.pcb.generic.";
        /// <summary>
        /// Each name spells out the BELNONOR_PCB_BASE prefix literally instead of concatenating it.
        /// Changing the base means editing every entry below it.
        /// </summary>
        public const string BELNONOR_PCB_DIP =
        "com.solvaria.sim.pcb.generic.dip";
        public const string BELNONOR_PCB_RESISTOR =
        "com.solvaria.sim.pcb.generic.resistor";
        public const string BELNONOR_PCB_PAD =
        "com.solvaria.sim.pcb.generic.pad";

        //schematic specific components
        public const string BELNONOR_SCHEMATIC_BASE =
        "com.solvaria.sim.schematics.device.";
        /// <summary>
        /// These names repeat the BELNONOR_SCHEMATIC_BASE prefix literally. A new device name must start
        /// with the same prefix by hand.
        /// </summary>
        public const string BELNONOR_SCHEMATIC_NPN =
        "com.solvaria.sim.schematics.device.npn";
        public const string BELNONOR_SCHEMATIC_RES =
        "com.solvaria.sim.schematics.device.resistor";
        public const string BELNONOR_SCHEMATIC_RES1 =
        "com.solvaria.sim.schematics.device.resistor1";
        public const string BELNONOR_SCHEMATIC_PNP =
        "com.solvaria.sim.schematics.device.pnp";
        public const string BELNONOR_SCHEMATIC_NMOSFET =
        "com.solvaria.sim.schematics.device.mosfetn";
        public const string BELNONOR_SCHEMATIC_PMOSFET =
        "com.solvaria.sim.schematics.device.mosfetp";
        public const string BELNONOR_SCHEMATIC_PJFET =
        "com.solvaria.sim.schematics.device.jfetp";
        public const string BELNONOR_SCHEMATIC_NJFET =
        "com.solvaria.sim.schematics.device.jfetn";
        public const string BELNONOR_SCHEMATIC_CAP =
        "com.solvaria.sim.schematics.device.cap";
        public const string BELNONOR_SCHEMATIC_ELECTRO1 =
        "com.solvaria.sim.schematics.device.electro1";
        public const string BELNONOR_SCHEMATIC_ELECTRO2 =
        "com.solvaria.sim.schematics.device.electro2";
        /// <summary>
        /// The ground symbol's class name ends in "vss", not "gnd".
        /// </summary>
        public const string BELNONOR_SCHEMATIC_GND =
        "com.solvaria.sim.schematics.device.vss";
        public const string BELNONOR_SCHEMATIC_CRYSTAL =
        "com.solvaria.sim.schematics.device.crystal";
        public const string BELNONOR_SCHEMATIC_DIODE =
        "com.solvaria.sim.schematics.device.diode";
        public const string BELNONOR_SCHEMATIC_FUSE1 =
        "com.solvaria.sim.schematics.device.fuse1";
        public const string BELNONOR_SCHEMATIC_FUSE2 =
        "com.solvaria.sim.schematics.device.fuse2";
        public const string BELNONOR_SCHEMATIC_BRIDGE =
        "com.solvaria.sim.schematics.device.bridge";
        public const string BELNONOR_SCHEMATIC_RELAY =
        "com.solvaria.sim.schematics.device.relay";
        public const string BELNONOR_SCHEMATIC_TRANSFORMER1 =
        "com.solvaria.sim.schematics.device.transformer";
        public const string BELNONOR_SCHEMATIC_TRANSFORMER2 =
        "com.solvaria.sim.schematics.device.transformer1";
        public const string BELNONOR_SCHEMATIC_INDUCTOR1 =
        "com.solvaria.sim.schematics.device.inductor";
        public const string BELNONOR_SCHEMATIC_INDUCTOR2 =
        "com.solvaria.sim.schematics.device.inductor1";
        public const string BELNONOR_SCHEMATIC_INDUCTOR3 =
        "com.solvaria.sim.schematics.device.inductor2";
        public const string BELNONOR_SCHEMATIC_INDUCTOR4 =
        "com.solvaria.sim.schematics.device.inductor3";
        public const string BELNONOR_SCHEMATIC_BELL =
        "com.solvaria.sim.schematics.device.bell";
        public const string BELNONOR_SCHEMATIC_BUZZER =
        "com.solvaria.sim.schematics.device.buzzer";
        //bkwd compat

        /// <summary>Syncs the ScrollBars with the TextEditor when a scrollbar is changed.
        /// Sent by JTextEditor.</summary>
		public const short BELNONOR_EVENT_SCROLLX = 1;
		
        /// <summary>Syncs the ScrollBars with the TextEditor when a scrollbar is changed.
        /// Sent by JTextEditor.</summary>
		public const short BELNONOR_EVENT_SCROLLY = 2;
		
		/// <summary>
		/// The notification codes are negative (-3 to -1), which keeps them apart from
		/// COMPONENT_ALL, COMPONENT_TYPE and COMPONENT_ORIENTATION (0 to 2).
		/// </summary>
		public const short COMPONENT_RESTORE = -3;
		
        /// <summary>Notifies a component to NOT to change it's type, orientation, 
        /// only the value properties.</summary>
		public const short COMPONENT_VALUES_ONLY = -2;
		
        /// <summary>Notifies a component to change it's type, orientation, 
        /// and any additional properties. </summary>
		public const short COMPONENT_CHANGED = -1;
		
		public const short COMPONENT_TYPE = 1;
		public const short COMPONENT_ORIENTATION = 2;
		public const short COMPONENT_ALL = 0;
		/// <summary>
		/// Button numbers run 1 to 18, and the separators take numbers of their own (4, 8, 10, 17).
		/// Inserting a button shifts every later value.
		/// </summary>
		public const short GUI_BUTTON_NEW = 1;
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
        public const short GUI_BUTTON_SENSORS = 18;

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

        public const string GUI_IMAGE_SENSORS = "22k";

        public const short ENABLES_STATE_INITIAL = 1;
        public const short GUI_COMPONENT_NEW = 1;

        public const short GUI_COMPONENT_MOVE = 2;

		/// <summary>
		/// Editor states run 1 to 8 as one sequence. GUI_ROTATE_*, GUI_SELECT_NONE and
		/// ENABLES_STATE_INITIAL reuse the values 1 and 2, so a value alone does not tell which set
		/// it came from.
		/// </summary>
		public const short GUI_LINK_START = 3;
        public const short GUI_LINK_END = 4;
		public const short GUI_FREE_SELECT = 5;
		public const short GUI_MULTI_SELECT = 6;
		public const short GUI_MULTI_SELECTED = 7;

        public const short GUI_MULTI_PASTED = 8;
		
		public const short GUI_ROTATE_LEFT = 1;
		public const short GUI_ROTATE_RIGHT = 2;
		public const short GUI_SELECT_NONE = 1;
		public const short PASTE_SHIFT_X = 100;
		public const short PASTE_SHIFT_Y = 100;
		/// <summary>
		/// 27 is the ASCII code of the Escape key.
		/// </summary>
		public const short ASCI_ESC = 27;

        /// <summary>0, no object is selected</summary>
		public const short SELECTED_NONE = 0;
		
        /// <summary>1, a dxInterconnect is selected</summary>
		public const short SELECTED_LINK = 1;
		
        /// <summary>2, a dxComponent is selected</summary>
		public const short SELECTED_COMPONENT = 2;
		
        /// <summary>3, multiple dxComponents are selected</summary>
		public const short SELECTED_GROUP = 3;
		
        /// <summary>For dxModelInterconnect</summary>
		public const int MAX_INT = 999999999;
		
        /// <summary>For dxModelInterconnect</summary>
		public const int MIN_INT = -999999999;
		public const short UNDO_DELETE = 1;
		public const short UNDO_ADD_COMPONENT = 2;
		public const short UNDO_ADD_LINK = 3;
		public const short UNDO_MOVE_COMPONENTS = 4;
		public const short UNDO_ROTATE_COMPONENT = 5;
		public const short UNDO_CHANGE_PROPERTIES = 6;
		public const short UNDO_PASTE = 6;
		
        /// <summary>3 bit field to determine if a dxComponent has changed
        /// since the previous Step.</summary>
		public const int STEP_PIN_NO_CHANGE = 1048576;
		
        /// <summary>3 bit field to determine if a dxComponent has changed
        /// since the previous Step.</summary>
		public const int STEP_PIN_CHANGE = 2097152;
		
        /// <summary>3 bit field to determine if a dxComponent has changed
        /// since the previous Step.</summary>
		public const int STEP_NEVER_CHANGES = 4194304;
		
        /// <summary>3 bit field used for dxComponent return values.  Step
        /// once</summary>
		public const int STEPOVER_STEP_REQUEST = 8388608;
		
        /// <summary>3 bit field used for dxComponent return values.  Run.
        /// </summary>
		public const int STEPOVER_RUN_REQUEST = 16777216;
		
        /// <summary>3 bit field used for dxComponent return values.  Halt.
        /// </summary>
		public const int STEP_HALT_REQUEST = 33554432;
		
        /// <summary>3 bit field used for dxComponent return values.  Request
        /// the system to issue  a DrawCache() event.</summary>
		public const int STEP_DRAW_REQUEST = 67108864;
		
        /// <summary>3 bit field used for dxComponent return values.  Used to
        /// inform the system that this step should be the last of a time
        /// event.</summary>
		public const int STEP_END_REQUEST = 134217728;
		
        /// <summary>The mask for the returned STEP_* values.</summary>
		public const int STEP_MASK = 1048575;
		/// <summary>
		/// The STEP_* flags above are single bits 20 to 27 (1048576 = 2^20 up to 134217728 = 2^27).
		/// STEP_MASK is 2^20 - 1 = 1048575, the low 20 bits, so no flag falls inside it. For
		/// example, STEP_PIN_CHANGE | STEP_DRAW_REQUEST | 5 masks to 5. DRAW_OK and DRAW_REQUEST
		/// are plain codes, not flags.
		/// </summary>
		public const short DRAW_OK = 0;
		public const short DRAW_REQUEST = 1;
		/// <summary>
		/// Orientations start at 1; 0 is not an orientation value.
		/// </summary>
		public const short COMPONENT_ORIENTATION_UP = 1;
		public const short COMPONENT_ORIENTATION_DOWN = 2;
		public const short COMPONENT_ORIENTATION_LEFT = 3;
		public const short COMPONENT_ORIENTATION_RIGHT = 4;
		/// <summary>
		/// 0 is the invisible case, and the six visible placements are 1 to 6.
		/// </summary>
		public const short PIN_JUSTIFY_INVISIBLE = 0;
		public const short PIN_JUSTIFY_TOP_RIGHT = 1;
		public const short PIN_JUSTIFY_TOP_LEFT = 2;
		public const short PIN_JUSTIFY_BOTTOM_LEFT = 3;
		public const short PIN_JUSTIFY_BOTTOM_RIGHT = 4;
		public const short PIN_JUSTIFY_TOP_CENTER = 5;
		public const short PIN_JUSTIFY_BOTTOM_CENTER = 6;
		/// <summary>
		/// GRID_SIZE is 14, twice SNAP_SIZE (7). Each grid spacing therefore holds two snap steps,
		/// and a snapped position such as 21 can lie between grid dots.
		/// </summary>
		public const short GRID_SIZE = 14;

        /// <summary>Components are snapped to grid dots in multiples of SNAP_SIZE.</summary>
		public const short SNAP_SIZE = 7;
		
		/// <summary>
		/// COMPONENT_CHANGED is also -1. Compare against this constant by equality in its own
		/// context, not by a sign check.
		/// </summary>
		public const short NULL_OBJECT = -1;
		
        /// <summary>All COM structs and classes use a 
        /// Single for points instead of a double, but it 
        /// can be swtiched on the fly for debugging.</summary>
		public static object dx;
		
        /// <summary>All COM structs and classes use a 
        /// Single for points instead of a double, but it 
        /// can be swtiched on the fly for debugging.</summary>
		public static object dy;
		/// <summary>
		/// Declared as object, so every read needs a cast. Unboxing must match the stored type
		/// exactly: a boxed double cannot be unboxed as float.
		/// </summary>
		public static object scaleFactor;
		public const short TRUETYPE_FONTTYPE = 4;
		public const string UJ_FILELISTNAME = "SourceFileList";
		/// <summary>
		/// A wildcard pattern, unlike the bare upper-case extensions in the *_FILE_FILTER
		/// constants.
		/// </summary>
		public const string UJ_BREADBOARD = "*.belnonor";
		public const short MAX_THUMBNAILS = 10;

		//Interactive Experiment!  Specific ujSTICK2 pin constants, in sync with Java.
		//IO pins
        /// <summary>ujSTICK Port's Card Select pin.</summary>
		public const short BELNONOR_UJSTICK_CARD_SELECT = 15;
		
        /// <summary>ujSTICK Port's Interrupt pin.</summary>
		public const short BELNONOR_UJSTICK_INTERRUPT = 16;
		
        /// <summary>ujSTICK Port's Clock pin.</summary>
		public const short BELNONOR_UJSTICK_CLK = 17;
		
        /// <summary>ujSTICK Port's ACKnowledge pin.</summary>
		public const short BELNONOR_UJSTICK_ACK = 18;
		
        /// <summary>ujSTICK Port's Command bus pin 0.</summary>
		public const short BELNONOR_UJSTICK_C0 = 19;
		
        /// <summary>ujSTICK Port's Command bus pin 1.</summary>
		public const short BELNONOR_UJSTICK_C1 = 20;
		
        /// <summary>ujSTICK Port's Command bus pin 2.</summary>
		public const short BELNONOR_UJSTICK_C2 = 21;
		
        /// <summary>ujSTICK Port's Command bus pin 3.</summary>
		public const short BELNONOR_UJSTICK_C3 = 22;
		
        /// <summary>ujSTICK Port's Data Bus pin 0.</summary>
		public const short BELNONOR_UJSTICK_D0 = 23;
		
        /// <summary>ujSTICK Port's Data Bus pin 1.</summary>
		public const short BELNONOR_UJSTICK_D1 = 24;
		
        /// <summary>ujSTICK Port's Data Bus pin 2.</summary>
		public const short BELNONOR_UJSTICK_D2 = 25;
		
        /// <summary>ujSTICK Port's Data Bus pin 3.</summary>
		public const short BELNONOR_UJSTICK_D3 = 26;
		
        /// <summary>ujSTICK Port's Data Bus pin 4.</summary>
		public const short BELNONOR_UJSTICK_D4 = 27;
		
        /// <summary>ujSTICK Port's Data Bus pin 5.</summary>
		public const short BELNONOR_UJSTICK_D5 = 28;
		
        /// <summary>ujSTICK Port's Data Bus pin 6.</summary>
		public const short BELNONOR_UJSTICK_D6 = 29;
		
        /// <summary>ujSTICK Port's Data Bus pin 7.</summary>
		public const short BELNONOR_UJSTICK_D7 = 30;
		public const short SCHEDULE_10FPS = 10000;

        /// <summary>The version of the external DLL for globally shared modules
        /// and classes (i.e. com.solvaria.interfaces).</summary>
		public const string Version2DLL = "belnonor2";
    }
}
