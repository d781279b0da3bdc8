using System;
using System.Drawing;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Emulated data EEPROM of the PIC16F877, also used for 18F parts with relocated SFRs.
    /// A write needs 0x55 then 0xAA written to EECON2 before WR is set; on completion
    /// WR is cleared and the EEPROM interrupt is raised.
    /// </summary>
    internal class picEEPROM_16F877
    {
        /// <summary>
        /// Left unused; a write lasts 100 clock() calls, set in setEECON1.
        /// </summary>
        private const short WRITE_TIME = 1; // '' Time to perform an EEPROM Erase/Write Operation
        private const short RD = 0; // '' Read EEPROM Control Bit
        private const short WR = 1; // '' Write EEPROM Control Bit
        private const short WREN = 2; // '' EEPROM Write Enable Bit
        private const short WRERR = 3; // '' EEPROM Error Flag Bit
        private const short EEPGD = 7; // '' Program Memory/EEPROM Data Select Bit
        private const short EEIF = 4; // '' EEPROM Write Operation Interrupt Flag Bit for PIR2, PIE2 and INTCON

        /// <summary>
        /// INTCON is taken as the same address on every variant, not remapped for 18F parts.
        /// </summary>
        private const short INTCON = 0xb; // '' INTCON Address (valid for all PIC16F877 variants)

        private const short EEIE = 4; // PIE2 bit4
        private const short GIE = 7; // INTCON bit7

        // '' some of these SFR are different
        // '' on the 18F880/887
        private const short PIC16F877_EEADR_ = 0x10d;
        private const short PIC16F877_EEADRH_ = 0x10f;
        private const short PIC16F877_EEDATA_ = 0x10c;
        private const short PIC16F877_EECON1_ = 0x18c;
        private const short PIC16F877_EECON2_ = 0x18d;
        private const short PIC16F877_PIR2_ = 0x0d;
        private const short PIC16F877_PIE2_ = 0x8d;

        #region SFR Registers
        private int EEDATA;      // '' EEPROM Data Register

        private int EEADR;       // '' EEPROM Address Register Low Byte. EEADR<7> = 0 on smaller (8k) PIC16F877 devices
        // '' EEADR<8> = 0 except on 18F880, 18F887 

        private int EEADRH;      // '' EEPROM Address Register High Byte.

        private int EECON1;      // '' EEPROM Control Register 1
        private int EECON2;      // '' EEPROM Control Register 2

        // '' also INTCON(0x0b), but is in the Interrupt Logic
        private int PIR2;        // '' EEPROM Write Peripheral Interrupt Flag Register
        private int PIE2;        // '' EEPROM Write Peripheral Interrupt Control Register
        #endregion

        // '' according to errata, EECON2 is enhanced RO
        // '' allows detection of EEPROM operation
        private int previousEECON2;  // check for 0->55, 0->aa, 0x55->AA
        private int currentEECON2;  // check for 0->0x55, 0x55->AA

        private int[] myEEPROM;    // '' emulated EEPROM

        private int WriteCycle;
        private double myTimeStep;
        private bool writing;
        private bool myRDSet; // used by EECON1
        private bool myWRSet; // used by EECON1

        private InterruptLogic myInterrupt;

        /// <summary>
        /// Picks the register addresses for the family; the array has Size + 1 cells, all starting
        /// at 0xFF as an erased EEPROM reads.
        /// </summary>
        public void constructor(ref bool is18F, ref int Size)
        {
            if (is18F)
            {
                EEDATA = 0xfa8;
                EEADR = 0xfa9;
                EEADRH = 0xfaa;

                EECON1 = 0xfa6;
                EECON2 = 0xfa7;

                PIR2 = 0xfa1;
                PIE2 = 0xfa0;
            }
            else
            {
                EEDATA = PIC16F877_EEDATA_; //268
                EEADR = PIC16F877_EEADR_;   //269
                EEADRH = PIC16F877_EEADRH_; //271

                EECON1 = PIC16F877_EECON1_; //396
                EECON2 = PIC16F877_EECON2_; //397

                PIR2 = PIC16F877_PIR2_;     // 13
                PIE2 = PIC16F877_PIE2_;     // 141
            }

            myEEPROM = new int[Size + 1];
            int last = Information.UBound(myEEPROM, 1);
            for (int i = 0; i <= last; i++)
                myEEPROM[i] = 0xff;
        }

        public int read(ref int address)
        {
            return myEEPROM[address];
        }

        // 2.1 chagned from read
        public void updateValue(int address, int Value)
        {
            myEEPROM[address] = Value;
        }

        public void watch(ref object g, ref bool hexView)
        {

            // Hidden while the 17x17 grid is rebuilt, and the cursor is restored afterwards.
            NewLateBinding.LateSet(g, null, "Visible", new object[] { false }, null, null);
            int savedRow = Conversions.ToInteger(NewLateBinding.LateGet(g, null, "row", new object[0], null, null, null));
            int savedCol = Conversions.ToInteger(NewLateBinding.LateGet(g, null, "col", new object[0], null, null, null));
            NewLateBinding.LateSet(g, null, "Cols", new object[] { 17 }, null, null);
            NewLateBinding.LateSet(g, null, "Rows", new object[] { 17 }, null, null);
            NewLateBinding.LateCall(g, null, "set_ColWidth", new object[] { 0, 600 }, null, null, null, true);
            NewLateBinding.LateSet(g, null, "row", new object[] { 0 }, null, null);
            int index = 0;
            object hexValue;
            object hexPlaces;
            do
            {
                NewLateBinding.LateSet(g, null, "col", new object[] { index + 1 }, null, null);
                hexValue = index;
                hexPlaces = 2;
                object headerText = picNumeric.Dec2HexPlaces(ref hexValue, ref hexPlaces);
                index = Conversions.ToInteger(hexValue);
                NewLateBinding.LateSet(g, null, "Text", new object[] { headerText }, null, null);
                NewLateBinding.LateCall(g, null, "set_ColWidth", new object[] { index + 1, 400 }, null, null, null, true);
                index = index + 1;
            } while (index <= 15);

            NewLateBinding.LateSet(g, null, "col", new object[] { 0 }, null, null);
            index = 0;
            do
            {
                NewLateBinding.LateSet(g, null, "row", new object[] { index + 1 }, null, null);
                hexValue = index * 16;
                hexPlaces = 4;
                NewLateBinding.LateSet(g, null, "Text", new object[] { picNumeric.Dec2HexPlaces(ref hexValue, ref hexPlaces) }, null, null);

                index = index + 1;
            } while (index <= 15);

            for (int j = 0; j <= 15; j++)
            {
                for (int _Offset = 0; _Offset <= 15; _Offset++)
                {
                    NewLateBinding.LateSet(g, null, "row", new object[] { j + 1 }, null, null);
                    NewLateBinding.LateSet(g, null, "col", new object[] { _Offset + 1 }, null, null);
                    int _ByteOffset = _Offset + (16 * j);
                    string _newValue;
                    if (hexView)
                    {
                        hexValue = myEEPROM[_ByteOffset];
                        hexPlaces = 2;
                        object cellText = picNumeric.Dec2HexPlaces(ref hexValue, ref hexPlaces);
                        // The value passed by reference is written back, so the cell may take any
                        // change made by Dec2HexPlaces.
                        myEEPROM[_ByteOffset] = Conversions.ToInteger(hexValue);
                        _newValue = " " + Conversions.ToString(cellText);
                    }
                    else
                    {
                        _newValue = " " + Conversions.ToString(myEEPROM[_ByteOffset]);
                    }

                    // Changed cells turn red and get new text; unchanged ones go back to black.
                    if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(g, null, "Text", new object[0], null, null, null), _newValue, false))
                    {
                        NewLateBinding.LateSet(g, null, "CellForeColor", new object[] { ColorTranslator.FromOle(Information.QBColor(0)) }, null, null);
                    }
                    else
                    {
                        NewLateBinding.LateSet(g, null, "CellForeColor", new object[] { ColorTranslator.FromOle(Information.QBColor(12)) }, null, null);
                        NewLateBinding.LateSet(g, null, "Text", new object[] { _newValue }, null, null);
                    }
                }
            }

            NewLateBinding.LateSet(g, null, "row", new object[] { savedRow }, null, null);
            NewLateBinding.LateSet(g, null, "col", new object[] { savedCol }, null, null);
            NewLateBinding.LateSet(g, null, "Visible", new object[] { true }, null, null);
        }

        public void setInterruptLogic(ref InterruptLogic interrupt)
        {
            myInterrupt = interrupt;
        }

        public void initialise(double t,
                               int Size)
        {
            myTimeStep = t;
        }

        /// <summary>
        /// Always returns false; completion is signalled only through the interrupt logic.
        /// </summary>
        public bool clock(ref picRAM ram)
        {
            bool _EEINTERRUPT = false;
            if (writing)
            {
                WriteCycle = WriteCycle - 1;
                // The data is already stored when writing starts; this only delays clearing WR and
                // the interrupt.
                if (WriteCycle <= 0)
                {
                    // write operation complete: clear WR and raise the EEPROM interrupt
                    ram.writeRAM(EECON1, picNumeric.clrBit(ram.readRAM(EECON1), WR));

                    myInterrupt.doEEPROMInterrupt();

                    writing = false;
                }
            }

            return _EEINTERRUPT;
        }

        private bool correctWriteSequence()
        {
            // the write must be preceded by 0x55 and 0xaa written to EECON2
            return (previousEECON2 == 0x55) & (currentEECON2 == 0xaa);
        }

        public int CON2 { set
            { 
                // Keeps the last two values only; setting CON2 is the sole way they change.
                previousEECON2 = currentEECON2;
                currentEECON2 = value;
            } 
        }

        public void setEECON1(ref picRAM ram, ref int EECON1Val)
        {

            // RD and WR cannot be cleared by software writes; bits seen set by GetEECON1 are
            // forced back on.
            if (myRDSet)
                EECON1Val = picNumeric.setBit(EECON1Val, RD);

            if (myWRSet)
                EECON1Val = picNumeric.setBit(EECON1Val, WR);

            if (!picNumeric.testBit(EECON1Val, EEPGD))
            { // do the read or write only if program memory NOT 
              // selected in EECON1<EEPGD>
                if (picNumeric.testBit(EECON1Val, RD))
                {
                    EECON1Val = picNumeric.clrBit(EECON1Val, RD);
                    // read EEPROM at EEADRH:EEADR into EEDATA

                    if (Information.UBound(myEEPROM, 1) > 256) ram.writeRAM(EEDATA, myEEPROM[256 * (short)(ram.readRAM(EEADRH) & 3) + ram.readRAM(EEADR)]); else ram.writeRAM(EEDATA, myEEPROM[ram.readRAM(EEADR)]);
                }
                else
                {
                    // WR becomes 0 in clock() on completion of the write operation
                    if (picNumeric.testBit(EECON1Val, WREN))
                    {  // write operation
                        if (picNumeric.testBit(EECON1Val, WR) && correctWriteSequence())
                        {

                            writing = true;
                            // realise the write to emulated EEPROM
                            if (Information.UBound(myEEPROM, 1) > 256) myEEPROM[256 * ram.readRAM(EEADRH) + ram.readRAM(EEADR)] = ram.readRAM(EEDATA); else myEEPROM[ram.readRAM(EEADR)] = ram.readRAM(EEDATA);
                            WriteCycle = 100;
                        }
                    }
                    else
                    {
                        // Writing to EEPROM not enabled
                        EECON1Val = picNumeric.clrBit(EECON1Val, WR);
                    }
                }
            }

        }

        public void GetEECON1(ref picRAM ram, int EECON1Val)
        {
            myRDSet = picNumeric.testBit(EECON1Val, RD);
            myWRSet = picNumeric.testBit(EECON1Val, WR);
        }
    }
}
