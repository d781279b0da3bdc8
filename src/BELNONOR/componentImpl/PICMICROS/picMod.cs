using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Module-level shared state and helpers for the simulated PICs; every field here is static and
    /// shared by all PIC instances.
    /// </summary>
    [StandardModule]
    sealed class picMod
    {
        /// <summary>
        /// Passed between a PIC and the source view so search results land in the caller's list for
        /// the right PIC.
        /// </summary>
        public struct symbolIF
        {
            public object pic; // the connected pic
            public List<string> returnList; // where the user interface is asked to put the search results.
            public bool modal; // true if the results should be shown in a modal manner.
        }

        #region enums&Constants

        // ALL GLOBAL VARIABLES -----------------------------------

        // QB color clones
        public const short QBCOLOR_BLACK = 0;
        public const short QBCOLOR_BLUE = 1;
        public const short QBCOLOR_GREEN = 2;
        public const short QBCOLOR_CYAN = 3;
        public const short QBCOLOR_RED = 4;
        public const short QBCOLOR_MAGENTA = 5;
        public const short QBCOLOR_YELLOW = 6;
        public const short QBCOLOR_WHITE = 7;
        public const short QBCOLOR_GRAY = 8;
        public const short QBCOLOR_LIGHT_BLUE = 9;
        public const short QBCOLOR_LIGHT_GREEN = 10;
        public const short QBCOLOR_LIGHT_CYAN = 11;
        public const short QBCOLOR_LIGHT_RED = 12;
        public const short QBCOLOR_LIGHT_MAGENTA = 13;
        public const short QBCOLOR_LIGHT_YELLOW = 14;
        public const short QBCOLOR_BRIGHT_WHITE = 15;

        /// <summary>
        /// Values of the core's debug_flag: doBreak is DEBUG_NOT_RUNNING, so the core stays halted
        /// at the first instruction until the debugger lets it go.
        /// </summary>
        public enum DEBUG_FLAG_VALUES
        {
            doBreak = 1
        }

        #endregion

        #region publics

        public static Microsoft.VisualBasic.Collection PICS = new Microsoft.VisualBasic.Collection(); // current PICs are stored as a collection
        public static symbolIF SymbolExchange; // to get list back from source and to connect to the right pic 
        public static object EOL;
        // International version can be EOL = Linefeed OR VB.CR + VB.LF (non Mormon/Unix)
        public static int findSourceLine; // used when a break point is requested from the source code 
        public static string findString;
        public static bool modalflag;
        public static bool forceRefresh;
        public static bool testingDefinition;
        private static int myKeyCOunter; // * I think this is vestigrial  * the way each piC is indexed. Now hidden,
        public static int debugInstruction;
        public static bool globalHitBreakPoint;
        public static int globalLastCallAddress;

        #endregion

        #region Methods

        // -  START CODE

        public static void Debug_Assert(ref bool val_Renamed, [Optional][DefaultParameterValue(null)] ref object msg)
        {
        }

        /// <summary>
        /// Returns the value of the lowest set bit among bits 0 to 14, not a bit count. Example:
        /// mask 0x0C gives 4 and mask 0x01 gives 1.
        /// </summary>
        public static int masksize(int mask)
        {
            int functionReturnValue = 0; // the size of a mask in bits based on position of first 1 from LS (bit 0). IF no bit then result is 1.
            short ii;

            // A zero mask is treated as one bit wide, so callers never get 0 back for an empty
            // mask.
            if ((mask == 0))
            {
                functionReturnValue = 1;
            }
            else
            {
                // Only bits 0 to 14 are checked, so a mask whose only set bits are 15 or above
                // returns 0.
                for (ii = 0; ii <= 14; ii = (short)(ii + 1))
                {
                    if ((mask & (long)System.Math.Round(System.Math.Pow(2, ii))) > 0)
                    {
                        functionReturnValue = (int)System.Math.Round(System.Math.Pow(2, ii));
                        break;
                    }
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// One address lookup per named register; what comes back for a name this RAM does not
        /// define is up to getSpecialAddress.
        /// </summary>
        public static picConsts.CacheReg getSpecialRegisters(ref picRAM ram)
        {
            picConsts.CacheReg functionReturnValue;

            functionReturnValue.STATUS = ram.getSpecialAddress("STATUS");
            functionReturnValue.FSR = ram.getSpecialAddress("FSR");
            functionReturnValue.pc = ram.getSpecialAddress("PCL");
            functionReturnValue.PCLATH = ram.getSpecialAddress("PCLATH");
            functionReturnValue.PCLATU = ram.getSpecialAddress("PCLATU");

            functionReturnValue.portA = ram.getSpecialAddress("PORTA");
            functionReturnValue.portB = ram.getSpecialAddress("PORTB");
            functionReturnValue.portC = ram.getSpecialAddress("PORTC");
            functionReturnValue.PORTD = ram.getSpecialAddress("PORTD");
            functionReturnValue.PORTE = ram.getSpecialAddress("PORTE");

            functionReturnValue.PORTF = ram.getSpecialAddress("PORTF");
            functionReturnValue.PORTG = ram.getSpecialAddress("PORTG");
            functionReturnValue.PORTH = ram.getSpecialAddress("PORTH");
            functionReturnValue.PortJ = ram.getSpecialAddress("PORTJ");

            functionReturnValue.TRISA = ram.getSpecialAddress("TRISA");
            functionReturnValue.TRISB = ram.getSpecialAddress("TRISB");
            functionReturnValue.TRISC = ram.getSpecialAddress("TRISC");
            functionReturnValue.TRISD = ram.getSpecialAddress("TRISD");
            functionReturnValue.TRISE = ram.getSpecialAddress("TRISE");

            functionReturnValue.TRISF = ram.getSpecialAddress("TRISF");
            functionReturnValue.TRISG = ram.getSpecialAddress("TRISG");
            functionReturnValue.TRISH = ram.getSpecialAddress("TRISH");
            functionReturnValue.TRISJ = ram.getSpecialAddress("TRISJ");

            functionReturnValue.INTCON = ram.getSpecialAddress("INTCON");
            functionReturnValue.SSPCON = ram.getSpecialAddress("SSPCON");
            functionReturnValue.PCON = ram.getSpecialAddress("PCON");

            return functionReturnValue;
        }


        public static void getSpecialBits(ref picConsts.CacheBit bits)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public static void loadSymbolTable(picSymbolTable sym, string f)
        {
            // Strictly : since the temporary symtab generation is a little buggy, the load makes sure all symbols are added.
            while (!Microsoft.VisualBasic.FileSystem.EOF(Conversions.ToInteger(f)))
            {
                string l = Microsoft.VisualBasic.FileSystem.LineInput(Conversions.ToInteger(f));

                // The symbol list ends where the memory usage map starts, so reading stops there
                // even before end of file (case-insensitive match).
                if (Operators.CompareString(Strings.Left(l, 16), "MEMORY USAGE MAP", true) == 0)
                {
                    break;
                }

                // A line counts as a symbol when its first space comes right after the trimmed
                // text in columns 1 to 34. That means the name starts in column 1 and has no
                // embedded space. Empty lines are skipped.
                if (checked(Strings.Len(Strings.Trim(Strings.Left(l, 34))) + 1) == Strings.InStr(l, " ", CompareMethod.Text) & Operators.CompareString(l, "", true) != 0)
                {
                    // The address is taken as the 8 characters starting at column 35 and is passed
                    // on unparsed.
                    object argaddress = Strings.Mid(l, 35, 8);
                    sym.addSymbol(Strings.Trim(Strings.Left(l, 34)), ref argaddress);
                }
            }
        }

        public static void Main()
        {
            // Line ending used elsewhere is CR+LF.
            EOL = "\r\n";
            // International version can be EOL = Linefeed OR VB.CR + VB.LF (Mormon)

            forceRefresh = false; // don't keep updating ram display etc as a hack for 2.8 version speed issue
            testingDefinition = false;
        }

        public static void RefreshForm(ref Form frm)
        {
            // brutal refresh
            frm.Refresh();
        }

        #endregion

        #region Termination

        public static int peekRAM(ref object pic, ref picRAM ram, int address)
        {
            return 0;
        }

        public static int readRAM(ref object pic, ref picRAM ram, int address)
        {
            return 0;
        }

        // *** PORT READ & WRITE ***********************************

        public static int readPortBits(ref IOpenBELNONORVoltage[] port)
        {
            // Builds the value most significant first, so port[0] ends up as bit 0. Example: three
            // pins with [0] and [2] high give 5.
            int returnValue = default; // uses the destination port types current value to find the bit value

            try
            {
                for (short ii = (short)(port.Length - 1); ii >= 0; ii = (short)(ii - 1))
                {
                    // The checked multiply overflows past 31 pins. That exception, or any other
                    // such as a null array, makes the whole read return 0.
                    returnValue = checked(returnValue * 2);
                    // A pin that is not connected reads as 0.
                    if ((port[ii] != null))
                    {
                        if ((port[ii].isHigh()))
                        {
                            returnValue = returnValue + 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                returnValue = 0;
                ProjectData.ClearProjectError();
            }

            return returnValue;
        }

        /// <summary>
        /// Drives each output pin (TRIS bit clear) from its latch bit, port[0] being bit 0: a set
        /// bit gives 1.0 and a clear bit 0.0. Input pins and pins not connected are left alone.
        /// </summary>
        public static void writePortBits(ref IOpenBELNONORVoltage[] port, int tris, int latch)
        {
            for (int ii = 0; ii < port.Length; ii++)
            {
                IOpenBELNONORVoltage pin = port[ii];
                if (pin != null && (tris & (1 << ii)) == 0)
                {
                    if ((latch & (1 << ii)) != 0)
                    {
                        pin.setHigh();
                    }
                    else
                    {
                        pin.setLow();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the port direction to the pins: an output (TRIS bit clear) becomes a voltage
        /// source of this parent starting at its latch level (1.0 or 0.0), an input (TRIS bit set)
        /// becomes a voltage sink. Pins not connected are skipped.
        /// </summary>
        public static void writeTRISPortBits(ref IOpenBELNONORVoltage[] port, ref int tris, ref int latch, ref IopenBELNONORInterface parent)
        {
            for (int ii = 0; ii < port.Length; ii++)
            {
                IOpenBELNONORVoltage pin = port[ii];
                if (pin == null)
                {
                    continue;
                }
                if ((tris & (1 << ii)) == 0)
                {
                    pin.UnRegisterAsVoltageSink(parent);
                    pin.RegisterAsVoltageSource(parent, (latch & (1 << ii)) != 0 ? 1.0 : 0.0);
                }
                else
                {
                    pin.UnRegisterAsVoltageSource(parent);
                    pin.RegisterAsVoltageSink(parent);
                }
            }
        }

        public static IOpenBELNONORVoltage[] MapPort(IopenBELNONORPortInterface portInterface, params object[] pins)
        {
            // The result always has one slot per requested pin and keeps the order of pins. Pins
            // the interface cannot supply stay null.
            IOpenBELNONORVoltage[] vPort = new IOpenBELNONORVoltage[(Information.UBound(pins, 1) + 1)];

            // With no interface, every slot of the array stays null.
            if ((portInterface != null))
            {

                Int32 upperBound = Information.UBound(pins, 1);
                for (short ii = 0; ii <= upperBound; ii = (short)(ii + 1))
                {
                    if ((portInterface.getPin(Conversions.ToInteger(pins[ii])) != null))
                    {
                        vPort[ii] = portInterface.getPin(Conversions.ToInteger(pins[ii]));
                    }
                }
            }

            return vPort;
        }

        public static int getPortHigh(ref bool pullup, ref IOpenBELNONORVoltage[] pins, ref IopenBELNONORInterface parent)
        {
            // get value
            int portBase = 1; //base value
            int returnValue = 0;
            
            // Only pins[4] to pins[7] are read, as bits 0 to 3 of the result, so pins must hold at
            // least 8 entries.
            for (short i = 4; i <= 7; i = (short)(i + 1))
            {
                IOpenBELNONORVoltage pin = pins[i];
                if ((pin != null))
                {
                    // A pin only counts when this parent is registered as a sink for its voltage.
                    if ((pin.isARegisteredVoltageSink(parent)))
                    {
                        // With pull-ups on, any pin that is not driven low (including floating)
                        // reads as 1. Without them, a pin must be actively high.
                        if ((pullup))
                        {
                            if ((!pin.isLow()))
                            {
                                returnValue = returnValue + portBase;
                            }
                        }
                        else
                        {
                            if ((pin.isHigh()))
                            {
                                returnValue = returnValue + portBase;
                            }
                        }
                    }
                }
                // Advance the weight even for null or ignored pins, so each pin keeps its bit
                // position.
                portBase = portBase * 2;
            }
            return returnValue;
        }

        #endregion
    }
}
