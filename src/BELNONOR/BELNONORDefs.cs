/*
 * Defines the program's shared constants in one static class. They cover file filter extensions,
 * component type names, image list indices, toolbar, selection and mode codes, orientation and pin
 * layout codes, and bit flags for stepping. Most groups are counted sequences where position
 * matters, such as image indices that run up to a COUNT bound that the next range starts from, so
 * inserting a value means renumbering what follows. The only mutable members are three static
 * object fields, dx, dy and scaleFactor, which start as null and are shared by any code that
 * assigns them.
 */
namespace BELNONOR
{
    /// <summary>
    /// Being internal and static, the class cannot be instantiated and its members are reached only
    /// as BELNONORDefs.Name from within this assembly.
    /// </summary>
    internal static class BELNONORDefs
    {
        // Graphical geometry constants
        public const int MIN_PICK_DIST = 5;


        // OPTIONS file (stored in local user settings)
        public const short OPTIONS_ENVIRONMENT_START_SAVE = 0;
        /// <summary>
        /// The three start options take 0, 1 and 2, with SAVE at 0, which is also the default value
        /// of an unset short.
        /// </summary>
        public const short OPTIONS_ENVIRONMENT_START_PROMT = 1;
        public const short OPTIONS_ENVIRONMENT_START_DONT_SAVE = 2;


        // events
        public const short BELNONOR_EVENT_JEDITOR_CHANGED = 1;


        // jdev message types
        public const short JDEV_IO_OUTPUT = 0;
        /// <summary>
        /// Output is 0 and input is 1, so these two are the only message types defined here.
        /// </summary>
        public const short JDEV_IO_INPUT = 1;


        // filter types for file operations
        public const string BELNONOR_SCHEMATIC_FILE_FILTER = "VBS";
        /// <summary>
        /// These are bare extensions with no dot or wildcard, unlike UJ_BREADBOARD below, which is
        /// a full "*.belnonor" search pattern; the two forms are not interchangeable.
        /// </summary>
        public const string BELNONOR_PROJECT_FILE_FILTER = "BELNONOR";
        /// <summary>
        /// Like the project filter, the group, package, jar and PCB filters are upper-case bare
        /// extensions.
        /// </summary>
        public const string BELNONOR_GROUP_FILE_FILTER = "VPG";
        public const string BELNONOR_PACKAGE_FILE_FILTER = "VPL";
        public const string BELNONOR_JAR_FILE_FILTER = "JAR";
        public const string BELNONOR_PCB_FILE_FILTER = "VPC";

        // supported classes to load into the micro engine
        public const string BELNONOR_NEWCLASS_CLASS = "Class";
        /// <summary>
        /// The new-class kinds are plain words rather than dotted names, so they share no prefix
        /// with the component strings below.
        /// </summary>
        public const string BELNONOR_NEWCLASS_MAIN = "Main";
        public const string BELNONOR_NEWCLASS_WIZARD = "Wizard";
        public const string BELNONOR_NEWCLASS_INTERFACE = "Interface";
        public const string BELNONOR_NEWCLASS_FILENAME = "Filename";


        // GUI specifics
        public const short SELECT_ARROW = 1;
        /// <summary>
        /// The selection codes run from 1 to 19 with no gaps, and the separators SEP1, SEP2 and
        /// SEP3 take the slots 4, 10 and 16 between the groups of real tools; no code uses 0.
        /// </summary>
        public const short SELECT_ROTATE_RIGHT = 2;
        public const short SELECT_ROTATE_LEFT = 3;
        public const short SELECT_SEP1 = 4;
        public const short SELECT_LINK_BLUE = 5;
        public const short SELECT_LINK_GREEN = 6;
        public const short SELECT_LINK_RED = 7;
        public const short SELECT_LINK_YELLOW = 8;
        public const short SELECT_LINK_BLACK = 9;
        public const short SELECT_SEP2 = 10;
        public const short SELECT_LINK_VER_HOR_VER = 11;
        public const short SELECT_LINK_HOR_VER_HOR = 12;
        public const short SELECT_LINK_DIAG = 13;
        public const short SELECT_LINK_HOR_UP = 14;
        public const short SELECT_LINK_UP_HOR = 15;
        public const short SELECT_SEP3 = 16;
        /// <summary>
        /// The zoom tools close the sequence at 17 to 19, so a new tool appended after ZOOM_LIST
        /// would take 20.
        /// </summary>
        public const short SELECT_ZOOM_IN = 17;
        public const short SELECT_ZOOM_OUT = 18;
        public const short SELECT_ZOOM_LIST = 19;

        /// <summary>
        /// Each gate name has a Logic. prefix and a suffix giving its input width of 2, 4 or 8; for
        /// example, AND4 is "Logic.AND4".
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND2 = "Logic.AND2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND4 = "Logic.AND4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_AND8 = "Logic.AND8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND2 = "Logic.NAND2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND4 = "Logic.NAND4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NAND8 = "Logic.NAND8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR2 = "Logic.OR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR4 = "Logic.OR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_OR8 = "Logic.OR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR2 = "Logic.NOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR4 = "Logic.NOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOR8 = "Logic.NOR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR2 = "Logic.XOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR4 = "Logic.XOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XOR8 = "Logic.XOR8";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR2 = "Logic.XNOR2";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR4 = "Logic.XNOR4";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_XNOR8 = "Logic.XNOR8";
        /// <summary>
        /// The NOT constant maps to "Logic.INVERTER", so the string does not match the word used in
        /// the identifier.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_NOT = "Logic.INVERTER";
        /// <summary>
        /// From TRIS through JK, the names carry no Logic. prefix, even though the identifiers
        /// include LOGIC.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_TRIS = "TRIS";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_DTYPE = "DTYPE";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_COMPARATOR = "COMPARATOR";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_LATCH = "LATCH";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_SR = "SR";
        public const string BELNONOR_BUILTIN_COMPONENT_LOGIC_JK = "JK";

        /// <summary>
        /// These PCB connector names are bare upper-case words and are separate from the dotted
        /// BELNONOR_PCB_* names further down.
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
        /// <summary>
        /// Label and DMM use full dotted paths under com.solvaria.sim.components, unlike the short
        /// names around them.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_LABEL = "com.solvaria.sim.components.doc.Label";
        public const string BELNONOR_BUILTIN_COMPONENT_DMM = "com.solvaria.sim.components.instruments.DigitalVoltMeter";

        /// <summary>
        /// VDD and VSS share the Power. prefix with PULLUP and PULLDOWN, while VCOMM repeats its
        /// own word on both sides of the dot.
        /// </summary>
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
        /// <summary>
        /// PULLUP1 is a bare word, so it is a different string from "Power.PULLUP" and not a
        /// variant of it.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP = "Power.PULLUP";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLDOWN = "Power.PULLDOWN";
        public const string BELNONOR_BUILTIN_COMPONENT_PULLUP1 = "PULLUP1";
        public const string BELNONOR_BUILTIN_COMPONENT_SWITCH = "SWITCH";
        public const string BELNONOR_BUILTIN_COMPONENT_BUTTON = "BUTTON";
        public const string BELNONOR_BUILTIN_COMPONENT_MOMENTARY = "MOMENTARY";
        public const string BELNONOR_BUILTIN_COMPONENT_VSOURCE = "VSOURCE";
        public const string BELNONOR_BUILTIN_COMPONENT_DPST = "DPST";
        public const string BELNONOR_BUILTIN_UVM = "com.solvaria.sim.components.uVM.uVM";
        public const string BELNONOR_BUILTIN_COMPONENT_LED = "com.solvaria.sim.components.userio.led1";
        /// <summary>
        /// This is the same string as BELNONOR_BUILTIN_COMPONENT_LED, so the two identifiers name
        /// one component.
        /// </summary>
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
        /// <summary>
        /// The CLOCK identifier maps to the timer555 path, so its string does not contain the word
        /// clock.
        /// </summary>
        public const string BELNONOR_BUILTIN_COMPONENT_CLOCK = "com.solvaria.sim.components.timers.timer555";
        public const string BELNONOR_BUILTIN_COMPONENT_SEG7 = "com.solvaria.sim.components.userio.seg7";
        public const string BELNONOR_BUILTIN_COMPONENT_KEYPAD = "com.solvaria.sim.components.userio.NumericKeypad";
        public const string BELNONOR_BUILTIN_COMPONENT_I2C = "I2C";
        public const string BELNONOR_BUILTIN_COMPONENT_RS232 = "RS232";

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

        /// <summary>
        /// SVGDoc and Junction both hold 0, so an index alone cannot tell these two images apart.
        /// </summary>
        public const short BELNONOR_IMAGE_SVGDoc = 0;
        public const short BELNONOR_IMAGE_Junction = 0;
        public const short BELNONOR_IMAGE_Label = 1;
        /// <summary>
        /// Values are not declared in numeric order: VariableVoltageSource is 4 but comes before
        /// VDD at 2 and VSS at 3. Taken together, the indices cover every value from 0 to 47.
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
        /// COUNT is one past the highest index, 47, and the VISIJ indices below begin at this
        /// value.
        /// </summary>
        public const short BELNONOR_IMAGE_COUNT = 48;

        // images from the 2D library
        public const int VISIJ_IMAGE_Player = BELNONOR_IMAGE_COUNT;
        /// <summary>
        /// VISIJ images continue the same index range: offsets 0 to 43 give indices 48 to 91. These
        /// are int while the BELNONOR indices are short.
        /// </summary>
        public const int VISIJ_IMAGE_V2D_CONVERTER = BELNONOR_IMAGE_COUNT + 1;
        public const int VISIJ_IMAGE_D2V_CONVERTER = BELNONOR_IMAGE_COUNT + 2;
        public const int VISIJ_IMAGE_MINDSTORMS_RCX = BELNONOR_IMAGE_COUNT + 3;
        public const int VISIJ_IMAGE_COMMS = BELNONOR_IMAGE_COUNT + 4;
        public const int VISIJ_IMAGE_MOTOR = BELNONOR_IMAGE_COUNT + 5;
        public const int VISIJ_IMAGE_TIME = BELNONOR_IMAGE_COUNT + 6;
        public const int VISIJ_IMAGE_FORMAT_HHMMSS = BELNONOR_IMAGE_COUNT + 7;
        public const int VISIJ_IMAGE_SEG7_ARRAY = BELNONOR_IMAGE_COUNT + 8;
        public const int VISIJ_IMAGE_KEYPAD = BELNONOR_IMAGE_COUNT + 9;
        public const int VISIJ_IMAGE_SHIFTREGISTER = BELNONOR_IMAGE_COUNT + 10;
        public const int VISIJ_IMAGE_LOG = BELNONOR_IMAGE_COUNT + 11;
        public const int VISIJ_IMAGE_TIMECOUNT = BELNONOR_IMAGE_COUNT + 12;
        public const int VISIJ_IMAGE_TRANSFORM = BELNONOR_IMAGE_COUNT + 13;
        public const int VISIJ_IMAGE_WEB = BELNONOR_IMAGE_COUNT + 14;
        public const int VISIJ_IMAGE_AND = BELNONOR_IMAGE_COUNT + 15;
        public const int VISIJ_IMAGE_JOIN = BELNONOR_IMAGE_COUNT + 16;
        public const int VISIJ_IMAGE_SPLIT = BELNONOR_IMAGE_COUNT + 17;
        public const int VISIJ_IMAGE_TRIGGER = BELNONOR_IMAGE_COUNT + 18;
        public const int VISIJ_IMAGE_NAND = BELNONOR_IMAGE_COUNT + 19;
        public const int VISIJ_IMAGE_NOR = BELNONOR_IMAGE_COUNT + 20;
        public const int VISIJ_IMAGE_PINSHIFT = BELNONOR_IMAGE_COUNT + 21;
        public const int VISIJ_IMAGE_SONG = BELNONOR_IMAGE_COUNT + 22;
        public const int VISIJ_IMAGE_FREQUENCY = BELNONOR_IMAGE_COUNT + 23;
        public const int VISIJ_IMAGE_ROBODRIVER = BELNONOR_IMAGE_COUNT + 24;
        public const int VISIJ_IMAGE_JOBOT = BELNONOR_IMAGE_COUNT + 25;
        public const int VISIJ_IMAGE_JOBOT_JNR = BELNONOR_IMAGE_COUNT + 26;
        public const int VISIJ_IMAGE_CONTAINER = BELNONOR_IMAGE_COUNT + 27;
        public const int VISIJ_IMAGE_FINISH_FLAG = BELNONOR_IMAGE_COUNT + 28;
        public const int VISIJ_IMAGE_START_LIGHTS = BELNONOR_IMAGE_COUNT + 29;
        public const int VISIJ_IMAGE_JOBOTJNR_RCX = BELNONOR_IMAGE_COUNT + 30;
        public const int VISIJ_IMAGE_MERGE = BELNONOR_IMAGE_COUNT + 31;
        public const int VISIJ_IMAGE_LOOPECOUNTER = BELNONOR_IMAGE_COUNT + 32;

        public const int VISIJ_IMAGE_ANALOG_SENSOR = BELNONOR_IMAGE_COUNT + 33;
        public const int VISIJ_IMAGE_BUSHBUTTON = BELNONOR_IMAGE_COUNT + 34;
        public const int VISIJ_IMAGE_SUBROUTINE = BELNONOR_IMAGE_COUNT + 35;
        public const int VISIJ_IMAGE_ROGUEBLUE = BELNONOR_IMAGE_COUNT + 36;
        public const int VISIJ_IMAGE_RECORD_LEVEL = BELNONOR_IMAGE_COUNT + 37;
        public const int VISIJ_IMAGE_DRIVER = BELNONOR_IMAGE_COUNT + 38;
        public const int VISIJ_IMAGE_CASIOKEYBOARD = BELNONOR_IMAGE_COUNT + 39;
        public const int VISIJ_IMAGE_DISK = BELNONOR_IMAGE_COUNT + 40;
        public const int VISIJ_IMAGE_LABEL = BELNONOR_IMAGE_COUNT + 41;
        public const int VISIJ_IMAGE_SVG = BELNONOR_IMAGE_COUNT + 42;
        public const int VISIJ_IMAGE_FB = BELNONOR_IMAGE_COUNT + 43;
        /// <summary>
        /// This count is a plain 44 and not an offset index; added to BELNONOR_IMAGE_COUNT it gives
        /// 92 combined entries, numbered 0 to 91.
        /// </summary>
        public const short VISIJ_IMAGE_COUNT = 44;

        /// <summary>
        /// Schematic and PCB images each start again at 0, an index range separate from the
        /// BELNONOR and VISIJ images.
        /// </summary>
        public const short BELNONOR_SCHEMATIC_IMAGE_NPN = 0;
        /// <summary>
        /// The schematic image indices run from 0 to 18 in a range of their own.
        /// </summary>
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
        /// <summary>
        /// PHOTO has an image index but no matching BELNONOR_SCHEMATIC_* name, while names such as
        /// RES1, ELECTRO1 and FUSE2 have no image index.
        /// </summary>
        public const short BELNONOR_SCHEMATIC_IMAGE_PHOTO = 11;
        public const short BELNONOR_SCHEMATIC_IMAGE_FUSE = 12;
        public const short BELNONOR_SCHEMATIC_IMAGE_BRIDGE = 13;
        public const short BELNONOR_SCHEMATIC_IMAGE_RELAY = 14;
        public const short BELNONOR_SCHEMATIC_IMAGE_TRANSFORMER = 15;
        public const short BELNONOR_SCHEMATIC_IMAGE_INDUCTOR = 16;
        public const short BELNONOR_SCHEMATIC_IMAGE_BELL = 17;
        public const short BELNONOR_SCHEMATIC_IMAGE_BUZZER = 18;

        /// <summary>
        /// The three PCB image indices, 0 to 2, follow the same order as the dip, resistor and pad
        /// names below.
        /// </summary>
        public const short BELNONOR_PCB_IMAGE_DIP = 0;
        public const short BELNONOR_PCB_IMAGE_RESISTOR = 1;
        public const short BELNONOR_PCB_IMAGE_PAD = 2;

        /// <summary>
        /// This is the prefix shared by the PCB names below; for example, BELNONOR_PCB_DIP is this
        /// plus "dip".
        /// </summary>
        public const string BELNONOR_PCB_BASE = "com.solvaria.sim.pcb.generic.";
        /// <summary>
        /// Each full name is written out in full rather than built from BELNONOR_PCB_BASE, so
        /// changing the base string requires editing every one of these.
        /// </summary>
        public const string BELNONOR_PCB_DIP = "com.solvaria.sim.pcb.generic.dip";
        public const string BELNONOR_PCB_RESISTOR = "com.solvaria.sim.pcb.generic.resistor";
        public const string BELNONOR_PCB_PAD = "com.solvaria.sim.pcb.generic.pad";

        /// <summary>
        /// This is the prefix shared by the schematic names below; for example,
        /// BELNONOR_SCHEMATIC_NPN is this plus "npn".
        /// </summary>
        public const string BELNONOR_SCHEMATIC_BASE = "com.solvaria.sim.schematics.device.";
        /// <summary>
        /// The schematic names are also written out in full, so they do not follow a change to
        /// BELNONOR_SCHEMATIC_BASE.
        /// </summary>
        public const string BELNONOR_SCHEMATIC_NPN = "com.solvaria.sim.schematics.device.npn";
        public const string BELNONOR_SCHEMATIC_RES = "com.solvaria.sim.schematics.device.resistor";
        public const string BELNONOR_SCHEMATIC_RES1 = "com.solvaria.sim.schematics.device.resistor1";
        public const string BELNONOR_SCHEMATIC_PNP = "com.solvaria.sim.schematics.device.pnp";
        public const string BELNONOR_SCHEMATIC_NMOSFET = "com.solvaria.sim.schematics.device.mosfetn";
        public const string BELNONOR_SCHEMATIC_PMOSFET = "com.solvaria.sim.schematics.device.mosfetp";
        public const string BELNONOR_SCHEMATIC_PJFET = "com.solvaria.sim.schematics.device.jfetp";
        public const string BELNONOR_SCHEMATIC_NJFET = "com.solvaria.sim.schematics.device.jfetn";
        public const string BELNONOR_SCHEMATIC_CAP = "com.solvaria.sim.schematics.device.cap";
        public const string BELNONOR_SCHEMATIC_ELECTRO1 = "com.solvaria.sim.schematics.device.electro1";
        public const string BELNONOR_SCHEMATIC_ELECTRO2 = "com.solvaria.sim.schematics.device.electro2";
        /// <summary>
        /// GND maps to the suffix "vss", not "gnd".
        /// </summary>
        public const string BELNONOR_SCHEMATIC_GND = "com.solvaria.sim.schematics.device.vss";
        public const string BELNONOR_SCHEMATIC_CRYSTAL = "com.solvaria.sim.schematics.device.crystal";
        public const string BELNONOR_SCHEMATIC_DIODE = "com.solvaria.sim.schematics.device.diode";
        public const string BELNONOR_SCHEMATIC_FUSE1 = "com.solvaria.sim.schematics.device.fuse1";
        public const string BELNONOR_SCHEMATIC_FUSE2 = "com.solvaria.sim.schematics.device.fuse2";
        public const string BELNONOR_SCHEMATIC_BRIDGE = "com.solvaria.sim.schematics.device.bridge";
        public const string BELNONOR_SCHEMATIC_RELAY = "com.solvaria.sim.schematics.device.relay";
        /// <summary>
        /// The numbered identifiers end one digit above their strings: TRANSFORMER1 is
        /// "transformer", TRANSFORMER2 is "transformer1", and likewise INDUCTOR1 to INDUCTOR4 map
        /// to "inductor" through "inductor3".
        /// </summary>
        public const string BELNONOR_SCHEMATIC_TRANSFORMER1 = "com.solvaria.sim.schematics.device.transformer";
        public const string BELNONOR_SCHEMATIC_TRANSFORMER2 = "com.solvaria.sim.schematics.device.transformer1";
        public const string BELNONOR_SCHEMATIC_INDUCTOR1 = "com.solvaria.sim.schematics.device.inductor";
        public const string BELNONOR_SCHEMATIC_INDUCTOR2 = "com.solvaria.sim.schematics.device.inductor1";
        public const string BELNONOR_SCHEMATIC_INDUCTOR3 = "com.solvaria.sim.schematics.device.inductor2";
        public const string BELNONOR_SCHEMATIC_INDUCTOR4 = "com.solvaria.sim.schematics.device.inductor3";
        public const string BELNONOR_SCHEMATIC_BELL = "com.solvaria.sim.schematics.device.bell";
        public const string BELNONOR_SCHEMATIC_BUZZER = "com.solvaria.sim.schematics.device.buzzer";

        // Events
        public const short BELNONOR_EVENT_SCROLLX = 1;
        /// <summary>
        /// The scroll events are 1 and 2, so SCROLLX has the same value as
        /// BELNONOR_EVENT_JEDITOR_CHANGED; the two event sets cannot be told apart by number alone.
        /// </summary>
        public const short BELNONOR_EVENT_SCROLLY = 2;

        // Property Changes
        public const short COMPONENT_RESTORE = -3;
        /// <summary>
        /// Negative codes sit below COMPONENT_ALL at 0, and TYPE at 1 and ORIENTATION at 2 sit
        /// above it; the declaration order is not numeric order.
        /// </summary>
        public const short COMPONENT_VALUES_ONLY = -2;
        public const short COMPONENT_CHANGED = -1;
        public const short COMPONENT_TYPE = 1;
        public const short COMPONENT_ORIENTATION = 2;
        public const short COMPONENT_ALL = 0;

        // Buttons on BELNONOR Main Interface
        public const short GUI_BUTTON_NEW = 1;
        /// <summary>
        /// The button codes run from 1 to 18 with no gaps, and the separators take the slots 4, 8,
        /// 10 and 17.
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
        public const short GUI_BUTTON_SENSORS = 18;

        // Toolbar Images
        public const string GUI_IMAGE_NEW = "5k";
        /// <summary>
        /// The toolbar images are string keys rather than numeric indices, and their order does not
        /// follow the button codes.
        /// </summary>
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
        /// <summary>
        /// ZOOMIN and ZOOMOUT have no GUI_BUTTON code of their own, while SENSORS pairs with
        /// GUI_BUTTON_SENSORS at 18.
        /// </summary>
        public const string GUI_IMAGE_ZOOMIN = "20k";
        public const string GUI_IMAGE_ZOOMOUT = "21k";
        public const string GUI_IMAGE_SENSORS = "22k";

        // Variables for use in the Enables subsystem
        public const short ENABLES_STATE_INITIAL = 1;

        /// <summary>
        /// The interaction modes run from 1 to 8, and no mode uses 0.
        /// </summary>
        public const short GUI_COMPONENT_NEW = 1;
        public const short GUI_COMPONENT_MOVE = 2;
        public const short GUI_LINK_START = 3;
        public const short GUI_LINK_END = 4;
        public const short GUI_FREE_SELECT = 5;
        public const short GUI_MULTI_SELECT = 6;
        public const short GUI_MULTI_SELECTED = 7;
        public const short GUI_MULTI_PASTED = 8;

        /// <summary>
        /// These rotate codes do not line up with the SELECT_ROTATE codes: GUI_ROTATE_RIGHT matches
        /// SELECT_ROTATE_RIGHT at 2, but GUI_ROTATE_LEFT is 1 while SELECT_ROTATE_LEFT is 3.
        /// </summary>
        public const short GUI_ROTATE_LEFT = 1;
        public const short GUI_ROTATE_RIGHT = 2;

        /// <summary>
        /// GUI_SELECT_NONE is 1 while SELECTED_NONE is 0, so the two "none" values belong to
        /// different sets and cannot be swapped.
        /// </summary>
        public const short GUI_SELECT_NONE = 1;

        /// <summary>
        /// The x and y shifts are equal, at 100 each.
        /// </summary>
        public const short PASTE_SHIFT_X = 100;
        public const short PASTE_SHIFT_Y = 100;

        /// <summary>
        /// The value 27 is the ASCII code for the escape character.
        /// </summary>
        public const short ASCI_ESC = 27;

        /// <summary>
        /// The selection kinds run from 0 to 3, with 0 meaning nothing is selected.
        /// </summary>
        public const short SELECTED_NONE = 0;
        public const short SELECTED_LINK = 1;
        public const short SELECTED_COMPONENT = 2;
        public const short SELECTED_GROUP = 3;

        /// <summary>
        /// These bounds are 999999999 and its negative, well inside the range of int, and are not
        /// the same as int.MaxValue or int.MinValue.
        /// </summary>
        public const int MAX_INT = 999999999;
        public const int MIN_INT = -999999999;

        /// <summary>
        /// Each step flag is a single bit, from bit 20 (0x100000) up to bit 27 (0x8000000), so
        /// flags can be combined with OR above a 20-bit value.
        /// </summary>
        public const int STEP_PIN_NO_CHANGE = 0x100000;
        public const int STEP_PIN_CHANGE = 0x200000;
        public const int STEP_NEVER_CHANGES = 0x400000;
        public const int STEPOVER_STEP_REQUEST = 0x800000;
        public const int STEPOVER_RUN_REQUEST = 0x1000000;
        public const int STEP_HALT_REQUEST = 0x2000000;
        public const int STEP_DRAW_REQUEST = 0x4000000;
        public const int STEP_END_REQUEST = 0x8000000;
        /// <summary>
        /// The mask keeps the low 20 bits, which lie below the flags; for example, (0x200000 | 42)
        /// &amp; STEP_MASK gives 42, and &amp; ~STEP_MASK leaves only STEP_PIN_CHANGE.
        /// </summary>
        public const int STEP_MASK = 0xFFFFF;

        /// <summary>
        /// These are plain values 0 and 1, unrelated to the bit flag STEP_DRAW_REQUEST.
        /// </summary>
        public const short DRAW_OK = 0;
        public const short DRAW_REQUEST = 1;

        /// <summary>
        /// The orientations run from 1 to 4, so 0 matches none of them.
        /// </summary>
        public const short COMPONENT_ORIENTATION_UP = 1;
        public const short COMPONENT_ORIENTATION_DOWN = 2;
        public const short COMPONENT_ORIENTATION_LEFT = 3;
        public const short COMPONENT_ORIENTATION_RIGHT = 4;

        /// <summary>
        /// The value 0 hides the pin label, and 1 to 6 give its placement.
        /// </summary>
        public const short PIN_JUSTIFY_INVISIBLE = 0;
        public const short PIN_JUSTIFY_TOP_RIGHT = 1;
        public const short PIN_JUSTIFY_TOP_LEFT = 2;
        public const short PIN_JUSTIFY_BOTTOM_LEFT = 3;
        public const short PIN_JUSTIFY_BOTTOM_RIGHT = 4;
        public const short PIN_JUSTIFY_TOP_CENTER = 5;
        public const short PIN_JUSTIFY_BOTTOM_CENTER = 6;

        /// <summary>
        /// This is -1, which sits outside the non-negative index ranges above.
        /// </summary>
        public const short NULL_OBJECT = -1;

        /// <summary>
        /// These three fields are the only mutable members; being static object fields, they are
        /// null until assigned, are shared by all users, and need a cast or unboxing to be read as
        /// numbers.
        /// </summary>
        public static object dx;
        public static object dy;
        public static object scaleFactor;

        public const short TRUETYPE_FONTTYPE = 4;


        /// <summary>
        /// This file-list name is a bare word with no extension.
        /// </summary>
        public const string UJ_FILELISTNAME = "SourceFileList";
        /// <summary>
        /// The extension here is lower case, while BELNONOR_PROJECT_FILE_FILTER is upper case.
        /// </summary>
        public const string UJ_BREADBOARD = "*.belnonor";

        public const short MAX_THUMBNAILS = 10;

        // the next bits are not real IO they only serve to mark the selected line on 
        // the interface, the entire set of lines are deselect on CLK assertion

        public const short BELNONOR_UJSTICK_CARD_SELECT = 15;
        public const short BELNONOR_UJSTICK_INTERRUPT = 16;
        public const short BELNONOR_UJSTICK_CLK = 17;
        public const short BELNONOR_UJSTICK_ACK = 18;
        /// <summary>
        /// The four C lines are numbered consecutively from 19 to 22.
        /// </summary>
        public const short BELNONOR_UJSTICK_C0 = 19;
        public const short BELNONOR_UJSTICK_C1 = 20;
        public const short BELNONOR_UJSTICK_C2 = 21;
        public const short BELNONOR_UJSTICK_C3 = 22;
        /// <summary>
        /// The data lines follow on from the C lines, so Dn is 23 + n; for example, D5 is 28 and D7
        /// ends the set at 30.
        /// </summary>
        public const short BELNONOR_UJSTICK_D0 = 23;
        public const short BELNONOR_UJSTICK_D1 = 24;
        public const short BELNONOR_UJSTICK_D2 = 25;
        public const short BELNONOR_UJSTICK_D3 = 26;
        public const short BELNONOR_UJSTICK_D4 = 27;
        public const short BELNONOR_UJSTICK_D5 = 28;
        public const short BELNONOR_UJSTICK_D6 = 29;
        public const short BELNONOR_UJSTICK_D7 = 30;

        public const short SCHEDULE_10FPS = 10000;

        public const string Version2DLL = "belnonor2";
    }
}
