/*
 * Simulates the core of a 14-bit-instruction PIC16 microcontroller by fetching instruction words
 * from program ROM, decoding them and running them against the working register, status flags,
 * call stack and data RAM. At construction an instruction-definition resource is parsed into
 * opcode and mask records, and every possible instruction word is decoded once into decodeTable.
 * After that, the execution loop only indexes that table and switches on a small internal opcode
 * number. clockInnerLoop spends a budget of clocks: each op method advances pc_reg, updates W,
 * flags and RAM through readRAM/writeRAM, and returns its cycle count, which is counted down
 * before the next fetch. The object also serves PCL, STATUS, FSR and PCLATH in all four banks,
 * holding them as fields that read and write pack and unpack. Banked and indirect addressing both
 * go through calcRegister, so every file instruction depends on the STATUS and FSR state left by
 * earlier writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using com.solvaria;


namespace belnonor.componentImpl.PICMICROS
{
    // Base microprocessor code for the registered 14 bit instruction set family
    // Implementes that portion of the instruction set that is common to the pic16xx sub family
    class CPU16FCORE : DebuggableCORE, ISFR
    {
        /// <summary>
        /// True if the CPU is asleep
        /// </summary>
        private bool asleep = false;


        /// <summary>
        /// Internal opcode numbers, 0 to 34, one per mnemonic. buildDecodeTable stores them in each
        /// decodeTable entry by matching the mnemonic text, and clockInnerLoop switches on them.
        /// The machine encoding of each instruction comes from the definition resource, not from
        /// these values.
        /// </summary>
        const short picADDWF = 0;
        const short picANDWF = 1;
        const short picCLRF = 2;
        const short picCLRW = 3;
        const short picCOMF = 4;
        const short picDECF = 5;
        const short picDECFSZ = 6;
        const short picINCF = 7;
        const short picINCFSZ = 8;
        const short picIORWF = 9;
        const short picMOVF = 10;
        const short picMOVWF = 11;
        const short picNOP = 12;
        const short picRLF = 13;
        const short picRRF = 14;
        const short picSUBWF = 15;
        const short picSWAPF = 16;
        const short picXORWF = 17;
        const short picBCF = 18;
        const short picBTFSC = 19;
        const short picBSF = 20;
        const short picBTFSS = 21;
        const short picADDLW = 22;
        const short picANDLW = 23;
        const short picCALL = 24;
        const short picCLRWDT = 25;
        const short picGOTO = 26;
        const short picIORLW = 27;
        const short picMOVLW = 28;
        const short picRETFIE = 29;
        const short picRETLW = 30;
        const short picRETURN = 31;
        const short picSLEEP = 32;
        const short picSUBLW = 33;
        const short picXORLW = 34;
        /// <summary>
        /// Indexed directly by a raw instruction word and filled once by buildDecodeTable with the
        /// name, operands and internal opcode for that word.
        /// </summary>
        picConsts.decodeInstruction[] decodeTable;  // table to decode instructions

        /// <summary>
        /// STATUS bit weights: 16 is bit 4, the bit WatchdogTimeout clears. PA0 and PA1 carry 32
        /// and 64, the same weights that read and write use for RP0_ and RP1_.
        /// </summary>
        private const short PDB = 8;
        private const short TOB = 16;
        protected const short PA0 = 32;
        protected const short PA1 = 64;

        /// <summary>
        /// Parsed instruction definitions. The count is raised before each entry is written, so
        /// entries sit at 1 to myInstructionCount, slot 0 stays empty, and decode searches from
        /// index 1.
        /// </summary>
        private picConsts.instruction[] myInstructions;
        private int myInstructionCount;
        private picConsts.decodeInstruction myDecode;
        private int[] myFlashWriteSequence;
        /// <summary>
        /// Set to pc_reg after every executed instruction in clockInnerLoop.
        /// </summary>
        private int myPreviousPC;
        private com.solvaria.interfaces.IOpenBELNONORVoltage myMR;
        private com.solvaria.interfaces.IopenBELNONORInterface myParent;
        /// <summary>
        /// Reset to 0 when an interrupt is taken, on RETFIE and in resetDevice.
        /// </summary>
        private int myInterruptDepth;
        private double myTMR1OSCFreq;

        /// <summary>
        /// Full program counter, wider than the 8-bit PCL. read exposes only its low byte, and a
        /// PCL write rebuilds it from PCLATH.
        /// </summary>
        protected int pc_reg;
        protected int pclath_reg;
        /// <summary>
        /// Low and high bytes of an address and a data word. getProgramAddress and getProgramData
        /// join each pair as high*256 + low, and read serves them at 0x10c to 0x10f.
        /// </summary>
        protected int eeadr_reg;
        protected int eeadrh_reg;
        protected int eedata_reg;
        protected int eedath_reg;
        protected int fsr_reg;
        /// <summary>
        /// Working register, the target of every operation whose destination field (operand1) is 0
        /// and of all literal operations.
        /// </summary>
        protected int w_reg;
        /// <summary>
        /// STATUS is kept as separate flags. read rebuilds the byte from them and write splits a
        /// byte back into them, so these fields are the only place the flag state lives.
        /// </summary>
        protected bool C_;
        protected bool Z_;
        protected bool DC_;
        protected bool PDB_;
        protected bool TOB_;
        protected bool IRP_;
        protected bool RP0_;
        protected bool RP1_;
        /// <summary>
        /// Bank base added to every direct file address: (STATUS &amp; 0x60) &lt;&lt; 2, giving 0,
        /// 0x80, 0x100 or 0x180. Only a STATUS write and resetDevice change it, so it follows RP0_
        /// and RP1_ only when they are set through write.
        /// </summary>
        protected int pageOffset;

        /// <summary>
        /// Constructor.  Call the base class constructor to build the memory map.
        /// Create the decode table, build the reverse lookup table
        /// Specify the SFR class as this, since this class will implement in its portion of the registers
        /// </summary>
        /// 
        /// <param name="device">Container object for all of the PIC's resources</param>
        /// <param name="romSize">Program memory size in bytes</param>
        /// <param name="ramSize">Data EEPROM size in bytes</param>
        /// <param name="rom">Actual ROM memory array</param>
        /// <param name="eepromSize">EEPROM size in bytes</param>
        /// <param name="memoryMap">Contains the appropriate tables for memory writes</param>
        public CPU16FCORE(DeviceSim device, int romSize, int ramSize, picROM rom, int eepromSize, int[] memoryMap)
            : base(device, romSize, ramSize, rom, eepromSize,memoryMap)
        {
            // One slot for each word from 0 to 0x4000, so every 14-bit instruction word (0 to
            // 0x3FFF) indexes it directly. It must exist before initialiseDecoder runs, because
            // that call fills it.
            decodeTable = new picConsts.decodeInstruction[16385];
            _WDT = new picWDt();
            myFlashWriteSequence = new int[2];
            
            // Only slots 0 to 7 are ever reached, because pushStack masks the pointer with 0x07.
            myStack = new int[21];

            // Builds myInstructions from the resource text and then decodeTable. This must happen
            // before any clocking, because clockInnerLoop indexes decodeTable on every fetch.
            initialiseDecoder(parseResource("PIC16CORE.INI"));
            
            registerSFR(this); // register this object with the base (DebuggableCORE)
        }


        /// <summary>
        /// Created once in the constructor. CLRWDT, SLEEP, WatchdogTimeout and resetDevice all act
        /// on this one instance.
        /// </summary>
        private picWDt _WDT; // watch dog timer
        public picWDt WDT
        {
            get
            {
                return _WDT;
            }
        }
 
        /// <summary>
        /// 16 bits/word therefore 1 byte port is sufficient
        /// </summary>
        /// <returns>Number of bytes in the PC</returns>
        public override int addressBytes()
        {
      return 1;
        }
        /// <summary>
        /// build a string with information about the CPU's state
        /// </summary>
        protected override string getDebugMessage()
        {
      // Builds a line such as "PC:0x001A W:0x05 z dc C  clocks 12". PC is padded to four
      // upper-case hex digits and W to two. Z, DC and C follow, in capitals when set and lower
      // case when clear, and the step count comes last.
      string result = "PC:0x" + Convert.ToString(pc_reg, 16).PadLeft(4, '0').ToUpper();
      result = result + " W:0x" + Convert.ToString(w_reg, 16).PadLeft(2, '0').ToUpper();
            if (Z_==false)
            {
                result += " z ";
            }
            else
            {
                result += " Z ";
            }
            if (DC_==false)
            {
                result += "dc ";
            }
            else
            {
                result += "DC ";
            }
            if (C_==false)
            {
                result += "c ";
            }
            else
            {
                result += "C ";
            }
      result = result + " clocks " + Convert.ToString(mySteps);
      return result;
        }
        /// <summary>
        /// This part of the PIC has those RAM locations which are stored in all 4 banks
        /// </summary>
        int[] ISFR.getRegisterAddresses()
        {
      // Four registers, each at four bank mirrors 0x80 apart: FSR at 4, PCL at 2, PCLATH at 0xA
      // and STATUS at 3, each repeated at +0x80, +0x100 and +0x180. These match the mirrored cases
      // in read and write.
      return new int[] { 4, 0x84, 0x104, 0x184, 2, 0x82, 0x102, 0x182, 0xa, 0x8a, 0x10a, 0x18a, 3, 0x83, 0x103, 0x183 };
        }


        public override int family()
        {
            return 16;
        }

        /// <summary>
        /// Program an FX, This is normally done at the factory, but for the sim the client can set HEX
        /// </summary>
        /// <param name="programHex">an array describing the program.  If the array is a single element
        /// nothing is written</param>
        public override void programROM(int[] programHex)
        {
            picROM ROM = myROM;
            // Last index to write, capped by MAX_ROM_M1 so that a longer array is cut to the ROM
            // size. An empty array gives -1, which writes nothing but still takes the reset path
            // below.
            int k = Math.Min(programHex.Length - 1, MAX_ROM_M1);

            // A single-element array is treated as a clear request and leaves ROM, flags and debug
            // state untouched.
            if (programHex.Length == 1) //clearing the ROM
            {
            }
            else //writing the ROM
            {
                // Words are stored one per index, so programHex[i] becomes the instruction at
                // address i.
                for (int i = 0; i <= k; ++i)
                    ROM.set_instruction(i, programHex[i]);    
                
                isProgrammed = true;

                resetCPU(); // base

                // After a program is loaded, the debugger is set to break on the first
                // instruction; a pending PC request is kept for doStep to apply.
                debug_flag = (int)picMod.DEBUG_FLAG_VALUES.doBreak | (debug_flag & DEBUG_SETPC);
                // Set after the reset call, so these two flags are set when the new program
                // starts, the same state CLRWDT leaves.
                PDB_ = true;
                TOB_ = true;
            }


        }

        /// <summary>
        /// The PCL accessors read and replace the whole pc_reg, not just its low byte, unlike a PCL
        /// register write through write().
        /// </summary>
        public override int getPCL()
        {
            return pc_reg;
        }

        public override void setPCL(int pc)
        {
            pc_reg = pc;
        }

        /// <summary>
        /// Serves the SFR addresses this core owns; any other address reads as 0.
        /// </summary>
        public int read(int address)
        {
            int result;
            switch (address)
            {
                case 0x02:
                case 0x82:
                case 0x102:
                case 0x182:
                   {
                        // PCL exposes only the low 8 bits of pc_reg. Example: pc_reg 0x123 reads
                        // as 0x23.
                        result = pc_reg & 0xff;

                        break;
                    }
                case 0x0a:
                case 0x8a:
                case 0x10a:
                case 0x18a:
                    {
                        // PCLATH is returned exactly as last written, with no masking.
                        result = pclath_reg;

                        break;
                    }
                case 0x03:
                case 0x83:
                case 0x103:
                case 0x183:
                    {
                        // STATUS is rebuilt from the flags with C=1, DC=2, Z=4, RP0=32, RP1=64 and
                        // IRP=128, so bits 3 and 4 always read as 0 here. Example: C, Z and RP0
                        // set give 1+4+32 = 0x25.
                        result = 0;
                        if(C_)
                        {
                            result += 1;
                        }
                        if(DC_)
                        {
                            result += 2;
                        }
                        if(Z_)
                        {
                            result += 4;
                        }
                        if(RP0_)
                        {
                            result += 32;
                        }
                        if(RP1_)
                        {
                            result += 64;
                        }
                        if(IRP_)
                        {
                            result += 128;
                        }
                        break;
                    }
                case 0x04:
                case 0x84:
                case 0x104:
                case 0x184:
                    {
                        result = fsr_reg;

                        break;
                    }
                // The EE address and data bytes are served only at these single addresses in the
                // 0x100 bank, with no mirrors.
                case 0x10d:
                    {
                        result = eeadr_reg;

                        break;
                    }
                case 0x10f:
                    {
                        result = eeadrh_reg;

                        break;
                    }
                case 0x10c:
                    {
                        result = eedata_reg;

                        break;
                    }
                case 0x10e:
                    {
                        result = eedath_reg;

                        break;
                    }
                default:
                    {
                        result = 0;
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Only the four mirrored registers respond. Any other address is ignored, including the EE
        /// addresses that read serves.
        /// </summary>
        public void write(int address, int value)
        {
            switch (address)
            {
                case 0x02:
                case 0x82:
                case 0x102:
                case 0x182:
                    {
                        // Writing PCL is a jump: the new PC is PCLATH bits 0-4 placed above the
                        // written byte. Example: PCLATH 0x12 and value 0x34 give pc_reg 0x1234.
                        pc_reg = ((pclath_reg & 0x1f) << 8) | (value & 0xff);
                        break;
                    }
                case 0x0a:
                case 0x8a:
                case 0x10a:
                case 0x18a:
                    {
                        // Stored whole. A PCL write uses bits 0-4 of it, while CALL and GOTO use
                        // bits 3-4.
                        pclath_reg = value;

                        break;
                    }
                case 0x03:
                case 0x83:
                case 0x103:
                case 0x183:
                    {
                        // Bits 3 and 4 of the written byte are dropped, so a STATUS write never
                        // changes PDB_ or TOB_.
                        C_ = (value & 1) != 0;
                        DC_ = (value & 2) != 0;
                        Z_ = (value & 4) != 0;
                        RP0_ = (value & 32) != 0;
                        RP1_ = (value & 64) != 0;
                        IRP_ = (value & 0x80) != 0;
                        // Bank base from RP1:RP0. Example: 0x20 (RP0) gives 0x80, 0x40 gives 0x100
                        // and 0x60 gives 0x180; calcRegister adds this to every direct file
                        // address.
                        pageOffset = (value & 0x60) << 2;
                        break;
                    }
                case 0x04:
                case 0x84:
                case 0x104:
                case 0x184:
                    {
                        // Stored unmasked; calcRegister uses it as is for indirect access.
                        fsr_reg = value;

                        break;
                    }
            }
        }


        private int getProgramData(ref picRAM ram)
        {
            // Joins the EE data pair as high*256 + low. Example: high 0x12 and low 0x34 give
            // 0x1234.
            return eedata_reg + eedath_reg * 256;
        }

        private int getProgramAddress(ref picRAM ram)
        {
            // Same join for the address pair. Example: high 0x01 and low 0x20 give 0x120.
            return eeadr_reg + eeadrh_reg * 256;

        }

        public int getDecodeTableSize()
        {
            // Highest valid index into decodeTable, which is 0x4000.
            return decodeTable.Length - 1;
        }
        /// <summary>
        /// Build the decodeTable by decoding every possible opcode, so this routine should only be called once
        /// </summary>
        private void buildDecodeTable()
        {
            // Runs 16385 times, once per table slot. Each decode call scans every definition, so
            // this whole pass happens only once, at construction.
            for (int i = 0; i <= 0x4000; ++i)
            {
                // decode returns the first definition whose masked bits match, and its name then
                // selects the internal opcode below. A word that no definition matches comes back
                // with a null name, which matches no case, so its opcode stays 0.
                decodeTable[i] = decode(ref i);
                string instruction = decodeTable[i].name;
                switch (instruction)
                {
                    case "ADDWF":
                        {
                            decodeTable[i].opcode = picADDWF;
                            break;
                        }
                    case "ANDWF":
                        {
                            decodeTable[i].opcode = picANDWF;
                            break;
                        }
                    case "CLRF":
                        {
                            decodeTable[i].opcode = picCLRF;
                            break;
                        }
                    case "CLRW":
                        {
                            decodeTable[i].opcode = picCLRW;
                            break;
                        }
                    case "COMF":
                        {
                            decodeTable[i].opcode = picCOMF;
                            break;
                        }
                    case "DECF":
                        {
                            decodeTable[i].opcode = picDECF;
                            break;
                        }
                    case "DECFSZ":
                        {
                            decodeTable[i].opcode = picDECFSZ;
                            break;
                        }
                    case "INCF":
                        {
                            decodeTable[i].opcode = picINCF;
                            break;
                        }
                    case "INCFSZ":
                        {
                            decodeTable[i].opcode = picINCFSZ;
                            break;
                        }
                    case "IORWF":
                        {
                            decodeTable[i].opcode = picIORWF;
                            break;
                        }
                    case "MOVF":
                        {
                            decodeTable[i].opcode = picMOVF;
                            break;
                        }
                    case "MOVWF":
                        {
                            decodeTable[i].opcode = picMOVWF;
                            break;
                        }
                    case "NOP":
                        {
                            decodeTable[i].opcode = picNOP;
                            break;
                        }
                    case "RLF":
                        {
                            decodeTable[i].opcode = picRLF;
                            break;
                        }
                    case "RRF":
                        {
                            decodeTable[i].opcode = picRRF;
                            break;
                        }
                    case "SUBWF":
                        {
                            decodeTable[i].opcode = picSUBWF;
                            break;
                        }
                    case "SWAPF":
                        {
                            decodeTable[i].opcode = picSWAPF;
                            break;
                        }
                    case "XORWF":
                        {
                            decodeTable[i].opcode = picXORWF;
                            break;
                        }
                    case "BCF":
                        {
                            decodeTable[i].opcode = picBCF;
                            break;
                        }
                    case "BTFSC":
                        {
                            decodeTable[i].opcode = picBTFSC;
                            break;
                        }
                    case "BSF":
                        {
                            decodeTable[i].opcode = picBSF;
                            break;
                        }
                    case "BTFSS":
                        {
                            decodeTable[i].opcode = picBTFSS;
                            break;
                        }
                    case "ADDLW":
                        {
                            decodeTable[i].opcode = picADDLW;
                            break;
                        }
                    case "ANDLW":
                        {
                            decodeTable[i].opcode = picANDLW;
                            break;
                        }
                    case "CALL":
                        {
                            decodeTable[i].opcode = picCALL;
                            break;
                        }
                    case "CLRWDT":
                        {
                            decodeTable[i].opcode = picCLRWDT;
                            break;
                        }
                    case "GOTO":
                        {
                            decodeTable[i].opcode = picGOTO;
                            break;
                        }
                    case "IORLW":
                        {
                            decodeTable[i].opcode = picIORLW;
                            break;
                        }
                    case "MOVLW":
                        {
                            decodeTable[i].opcode = picMOVLW;
                            break;
                        }
                    case "RETFIE":
                        {
                            decodeTable[i].opcode = picRETFIE;
                            break;
                        }
                    case "RETLW":
                        {
                            decodeTable[i].opcode = picRETLW;
                            break;
                        }
                    case "RETURN":
                        {
                            decodeTable[i].opcode = picRETURN;
                            break;
                        }
                    case "SLEEP":
                        {
                            decodeTable[i].opcode = picSLEEP;
                            break;
                        }
                    case "SUBLW":
                        {
                            decodeTable[i].opcode = picSUBLW;
                            break;
                        }
                    case "XORLW":
                        {
                            decodeTable[i].opcode = picXORLW;
                            break;
                        }
                }
            }
        }

        public void pushStack(ref int returnAddress)
        {
            // The check runs before the increment. Starting from -1 after reset, eight pushes
            // leave the pointer at 7, so the warning fires on a ninth push with no pop in between.
            bool ok = myStackPointer < 7;
            object message = "Warning Stack Overflow";
            picMod.Debug_Assert(ref ok, ref message);
            
            // Stack pointer points to the top of the stack, the stack wraps after 8 entries
            myStackPointer = (myStackPointer + 1) & 0x07;
            // Example: pointer 7 becomes (7+1)&7 = 0, so a ninth return address overwrites the
            // first.
            myStack[myStackPointer] = returnAddress;
        }
        public int popStack()
        {
            // A pointer below 0 only occurs after resetDevice, before anything has been pushed.
            bool ok = myStackPointer >= 0;
            object message = "Stack Underflow";
            picMod.Debug_Assert(ref ok, ref message);
            // Even if pop is called more times than there are elements on the stack, we do not
            // propagate an underflow error
            int result = myStack[myStackPointer];
            myStackPointer = myStackPointer - 1;
            // The pointer is clamped at 0 rather than -1, so repeated pops keep returning slot 0
            // and the next push lands in slot 1.
            if (myStackPointer < 0)
            {
                myStackPointer = 0;
            }
            
            return result;
        }

        public void initialiseDecoder(ArrayList def)
        {
            int i = 0;
            try
            {
                // def is a flat list with five items per instruction: name, opcode bits, opcode
                // mask, operand 1 mask and operand 2 mask, the last four as binary text.
                while (i < def.Count)
                {
                    // The count is raised first and the array regrown to count+1, so entries land
                    // at 1, 2, 3 and so on; checked arithmetic turns an overflow into an exception
                    // caught below.
                    myInstructionCount = checked(myInstructionCount + 1);
                    // CopyArray keeps the existing entries while making the array one element
                    // larger per instruction.
                    myInstructions = (picConsts.instruction[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(myInstructions, new picConsts.instruction[checked(myInstructionCount + 1)]);
                    myInstructions[myInstructionCount].name = Convert.ToString(def[i]);
                    ++i;
                    string opcodeText = Convert.ToString(def[i]);
                    // Bin2Dec takes the text by ref, and that text is stored back into def, so
                    // parsing changes the list the caller passed in.
                    int opcode = picNumeric.Bin2Dec(ref opcodeText);
                    def[i] = opcodeText;
                    myInstructions[myInstructionCount].opcode = opcode;
                    ++i;
                    string opcodeMaskText = Convert.ToString(def[i]);
                    int opcodeMask = picNumeric.Bin2Dec(ref opcodeMaskText);
                    def[i] = opcodeMaskText;
                    myInstructions[myInstructionCount].opcode_mask = opcodeMask;
                    ++i;
                    string operand1MaskText = Convert.ToString(def[i]);
                    int operand1Mask = picNumeric.Bin2Dec(ref operand1MaskText);
                    def[i] = operand1MaskText;
                    myInstructions[myInstructionCount].operand1_mask = operand1Mask;
                    ++i;
                    string operand2MaskText = Convert.ToString(def[i]);
                    int operand2Mask = picNumeric.Bin2Dec(ref operand2MaskText);
                    def[i] = operand2MaskText;
                    myInstructions[myInstructionCount].operand2_mask = operand2Mask;
                    ++i;
                }
            }
            catch (Exception)
            {
                // Any exception, such as a list whose length is not a multiple of five running off
                // its end, is only logged. Entries already read stay in place.
                Debug.WriteLine("Exception in PIC16iniReader");
            }
            // Runs whether or not parsing stopped early, so decodeTable is always built from
            // whatever definitions exist.
            buildDecodeTable();
        }
        public string InstructionName(int instruction)
        {
            // Decodes on the fly instead of reading decodeTable, so it accepts any int, including
            // values above 0x4000.
            return decode(ref instruction).name;
        }

        private picConsts.decodeInstruction decode(ref int instruction)
        {
            picConsts.decodeInstruction result = default(picConsts.decodeInstruction);

            int myInstrCount = myInstructionCount;
            // Definitions are tried in the order they were read, and the first whose masked bits
            // equal its opcode wins. Where two patterns overlap, the earlier one decides.
            for (int j = 1; j <= myInstrCount; ++j)
            {
                int masked = instruction & myInstructions[j].opcode_mask;
                if ((masked ^ myInstructions[j].opcode) == 0)
                {
                    result.name = myInstructions[j].name;
                    // Operand 1 is the masked field divided by the value picMod.masksize returns
                    // for the mask, then rounded. Operand 2 is the masked field left in place.
                    // File instructions use operand 1 as the destination or bit number and operand
                    // 2 as the file address; literal and jump instructions use operand 1 as the
                    // value.
                    result.operand1 = (int)Math.Round((double)(short)(instruction & myInstructions[j].operand1_mask) / (double)((short)picMod.masksize(myInstructions[j].operand1_mask)));
                    result.operand2 = instruction & myInstructions[j].operand2_mask;
                    return result;
                }
            }
            // No definition matched: the name is null and both operands and the opcode are 0.
            result = default(picConsts.decodeInstruction);
            return result;
        }

        public bool usesPC(int nInstruction, ref picRAM ram)
        {
            // Literal, control, CLRF, CLRW, NOP, CLRWDT and SLEEP instructions answer false
            // without looking at any register.
            switch (decodeTable[nInstruction].opcode)
            {
                case picCLRF:
                case picCLRW:
                case picNOP:
                case picADDLW:
                case picANDLW:
                case picCLRWDT:
                case picIORLW:
                case picMOVLW:
                case picSLEEP:
                case picSUBLW:
                case picXORLW:
                    {
                        return false;
                    }
                case picCALL:
                case picGOTO:
                case picRETFIE:
                case picRETLW:
                case picRETURN:
                    {
                        return false;
                    }
            }
            // For the remaining file instructions the answer depends on the current bank and FSR
            // state applied by calcRegister. It is true only when the effective address is PCL (2)
            // or PCLATH (0xA) in one of the four banks.
            int register = calcRegister(decodeTable[nInstruction].operand2);
            if ((register != 2) && (register != 10) && (register != 130) && (register != 0x8a) && (register != 0x102) && (register != 0x10a) && (register != 0x182) && (register != 0x18a))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public int calcRegister(int registerLB)
        {
            int result;
            // A field of 0 means indirect access: the address is FSR, plus 256 when IRP_ is set.
            // Example: FSR 0x20 with IRP_ set gives 0x120.
            if (registerLB == 0)
            {
                if (IRP_)
                {
                    result = fsr_reg + 256;
                }
                else
                {
                    result = fsr_reg;
                }
            }
            else
            {
                // Direct access adds the bank base to the field. Example: RP0 set (pageOffset
                // 0x80) and field 5 give 0x85.
                result = pageOffset + registerLB;
            }

            return result;
        }


        private int opADDWF(ref picConsts.decodeInstruction decode)
        {
            int fileAddress; // Since many of the instructions are indistinugishable in terms
            // of length of execution 2.0x it reduces program size to simply increment pc
            // and return numberofCmd;

            pc_reg = pc_reg + 1;
            fileAddress = calcRegister(decode.operand2);

            int result = readRAM(fileAddress);
            // DC is set when the low nibbles carry out, meaning (W&15)+(f&15) reaches 16. Example:
            // W 0x0F and f 0x01 give 0x10, so DC is set, C is clear and the result is 0x10.
            DC_ = ((w_reg & 15) + (result & 15) & 240) != 0;
            result = result + w_reg;
            // C is bit 8 of the 9-bit sum. The result is then cut to 8 bits before Z is tested, so
            // 0xFF + 0x01 sets both C and Z.
            C_ = (result & 0x100) != 0;
            result = result & 0xFF;
            Z_ = result == 0; 
            // A destination of 0 keeps the result in W and leaves the file untouched; any other
            // value writes it back to the same address. The other file operations below follow the
            // same rule.
            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }
            return 1; //nCommand = 1 cycle instruction

        }


        private int opADDLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            // Same flag rules as ADDWF, with the literal from operand 1 in place of the file
            // value; the result always goes to W.
            int value = decode.operand1;
            DC_ = ((w_reg & 0xf) + (value & 0xf) & 0xf0) != 0;
            value = w_reg + value;
            C_ = (value & 0x100) != 0;
            value = value & 0xFF;
            Z_ = value == 0;
            w_reg = value; 
            return 1; // 1 cycle instruction        
        }


        private int opSUBLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            
            // Computes the literal minus W, with C and DC set when no borrow occurs. Example:
            // literal 5 and W 0x10 give -11, so C clears and W becomes 0x100-11 = 0xF5; DC is set
            // because 5-0 is not negative.
            int value = decode.operand1 - w_reg;
            DC_ = ((decode.operand1 & 0xf) - (w_reg & 0xf)) >= 0;
            // Z is tested before wrapping, and 0 is the only value that sets it either way.
            Z_ = value == 0;
            if (value < 0)
            {
                C_ = false;
                value = 0x100 + value;
            }
            else
            {
                C_ = true;
            }
            w_reg = value; 
            return 1; // 1 cycle instruction
        }



        private int opANDLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int result = w_reg & decode.operand1;
            // The logic literal operations change only Z; C and DC keep their values.
            Z_ = result == 0;
            w_reg = result; 
            return 1; // 1 cycle instruction        
        }


        private int opIORLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int result = w_reg | decode.operand1;
            Z_ = result == 0;
            w_reg = result; 
            return 1; // 1 cycle instruction
        }


        private int opXORLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int result = w_reg ^ decode.operand1;
            Z_ = result == 0;
            w_reg = result; 
            return 1; // 1 cycle instruction            
        }


        private int opSWAPF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);
            // If == 0 then w used

            object binary = picNumeric.Dec2BinByte(readRAM(fileAddress));
            // The byte is turned into binary text by picNumeric.Dec2BinByte, and its right four
            // characters are placed before its left four. For eight-digit text this swaps the
            // nibbles: 0x3A, "00111010", becomes "10100011", which is 0xA3. No flags change.
            string swapped = Microsoft.VisualBasic.Strings.Right(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(binary), 4) + Microsoft.VisualBasic.Strings.Left(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(binary), 4);
            int result = picNumeric.Bin2Dec(ref swapped);

            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }
            

            return 1; // 1 cycle instruction        
        }


        private int opCLRWDT(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            WDT.clear();
            int result = 1; // 1 cycle instruction

            // Sets both PDB_ and TOB_; SLEEP instead clears PDB_.
            PDB_ = true;
            TOB_ = true;
            return result;
        }


        private int opSLEEP(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            WDT.clear();
            PDB_ = false;
            TOB_ = true;
            // Once this is set, clockInnerLoop stops fetching and only polls
            // interrupt.wakeFromSleep. pc_reg already points past SLEEP, so execution resumes at
            // the next word after a wake.
            asleep = true;
            
            return 1; // 1 cycle instruction            
        }


        private int opSUBWF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            int value = readRAM(fileAddress);
            // Computes f minus W with the same no-borrow rules for C and DC as SUBLW. Example: f
            // 0x10 and W 0x01: the low nibbles give 0-1, which is negative, so DC clears; 0x0F is
            // not negative, so C is set.
            DC_ = ((value & 0xf) - (w_reg & 0xf)) >= 0;
            value = value - w_reg;
            Z_ = value == 0;
            if (value < 0)
            {
                C_ = false;
                value = 0x100 + value;
            }
            else
            {
                C_ = true;
            }
            if (decode.operand1 == 0)
            {
                w_reg = value;
            }
            else
            {
                writeRAM(fileAddress, value);
            }


            return 1; // 1 cycle            
        }


        private int opXORWF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            int value = readRAM(fileAddress);
            // Only Z changes.
            value = value ^ w_reg;
            Z_ = value == 0;
            if (decode.operand1 == 0)
            {
                w_reg = value;
            }
            else
            {
                writeRAM(fileAddress, value);
            }


            return 1; // 1 cycle instruction            
        }

        private int opIORWF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            int value = readRAM(fileAddress);
            // Only Z changes.
            value = value | w_reg;
            Z_ = value == 0;
            if (decode.operand1 == 0)
            {
                w_reg = value;
            }
            else
            {
                writeRAM(fileAddress, value);
            }
            

            return 1; // 1 cycle instruction          
        }

        private int opANDWF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            // Only Z changes.
            int res = readRAM(fileAddress) & w_reg;
            Z_ = res == 0;
            if (decode.operand1 == 0)
            {
                w_reg = res;
            }
            else
            {
                writeRAM(fileAddress, res);
            }
            


            return 1; // 1 cycle instruction            
        }


        private int opCLRW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            w_reg = 0;
            Z_ = true;

            return 1; // 1 cycle instruction            
        }


        private int opCOMF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            // complement f, destination w/f
            int result = (255 ^ readRAM(fileAddress));
            // XOR with 255 inverts the 8 bits of a byte, so 0x0F becomes 0xF0, and Z is set only
            // when the input was 0xFF.
            Z_ = result == 0;

            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }

            

            return 1; // 1 cycle instruction            
        }

        private int opCLRF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            // Writes 0 to the effective address, so a field of 0 clears the register that FSR
            // points to.
            writeRAM(calcRegister(decode.operand2), 0);
            Z_ = true;
            

            return 1; // 1 cycle instruction            
        }

        private int opBCF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int fileAddress = calcRegister(decode.operand2);

            // Clears bit operand1 by first setting it and then subtracting its weight, so the
            // result is the same whether the bit was set or not. Example: f 0x0C and bit 2 give
            // 0x0C|4 = 0x0C, minus 4 = 0x08. Flags are untouched.
            int sum = (int)Math.Round((double)((short)(readRAM(fileAddress) | (long)Math.Round(Math.Pow(2, (double)decode.operand1))) - Math.Pow(2, (double)decode.operand1)));
            writeRAM(fileAddress, sum);

            return 1; // 1 cycle instruction            
        }

        private int opBSF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int fileAddress = calcRegister(decode.operand2);


            // ORs in 2^operand1. Example: f 0x08 and bit 0 give 0x09. Flags are untouched.
            int sum = (int)(readRAM(fileAddress) | (long)Math.Round(Math.Pow(2, (double)decode.operand1)));
            writeRAM(fileAddress, sum);
            return 1; // 1 cycle instruction            
        }

        private int opMOVLW(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            w_reg = decode.operand1;

            return 1; // 1 cycle instruction            
        }

        private int opCALL(ref picConsts.decodeInstruction decode)
        {
            // Records the address of the CALL itself in picMod.globalLastCallAddress before the
            // jump.
            picMod.globalLastCallAddress = pc_reg;
            int returnAddress = pc_reg + 1;
            this.pushStack(ref returnAddress);
            // The target is PCLATH bits 3-4 shifted up by 8, plus the address field. Example:
            // PCLATH 0x08 and operand 0x123 give 0x923; PCLATH bits 0-2 play no part.
            pc_reg = ((pclath_reg & 0x18) << 8) + decode.operand1;
                      

            return 2; // 2 cycle instruction           
        }

        private int opRETURN(ref picConsts.decodeInstruction decode)
        {
            // Takes the return address straight off the stack without adding 1, because CALL
            // already pushed the address of the following word.
            pc_reg = this.popStack();


            return 2; // 2 cycle instruction        
        }

        private int opRETFIE(ref picConsts.decodeInstruction decode)
        {
            // Pops the address pushed when the interrupt was taken and sets GIE again through
            // interrupt.setGIE, passing myPC.
            myInterruptDepth = 0;
            pc_reg = this.popStack();
            this.interrupt.setGIE(true, myPC);

            return 2; // 2 cycle instruction        
        }

        private int opRETLW(ref picConsts.decodeInstruction decode)
        {
            // W is loaded with the literal before the pop, and no flags change.
            w_reg = decode.operand1;
            pc_reg = this.popStack();

            return 2; // 2 cycle instruction        
        }

        private int opMOVF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;
            int fileAddress = calcRegister(decode.operand2);
            int result = readRAM(fileAddress);
            Z_ = result == 0;
            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                // With the file as destination, the value is written back unchanged, so only Z
                // changes unless the write itself has effects.
                writeRAM(fileAddress, result);
            }

            return 1; // 1 cycle instruction            
        }

        private int opINCF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);
            // If == 0 then w used

            int result = readRAM(fileAddress) + 1 & 0xFF;

            // The increment is masked to 8 bits before Z is tested, so 0xFF wraps to 0x00 and sets
            // Z. C is not touched.
            Z_ = result == 0;

            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }


            
            return 1; // 1 cycle instruction            
        }

        private int opDECF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;



            int fileAddress = calcRegister(decode.operand2);

            int result = readRAM(fileAddress) - 1;
            // dont underflow
            if (result < 0)
            {result = 255;}
            // Z is set only when f was 1; a 0 input wraps to 255 above and leaves Z clear. C is
            // not touched.
            Z_ = result == 0;

            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }

            
            return 1; // 1 cycle instruction            
        }

        private int opINCFSZ(ref picConsts.decodeInstruction decode)
        {
            
            // Unlike INCF, this leaves Z alone.
            int fileAddress = calcRegister(decode.operand2);
            // If == 0 then w used

            int result = readRAM(fileAddress) + 1 & 0xFF;

            if (decode.operand1 == 0)
            {
                w_reg = result;
            }
            else
            {
                writeRAM(fileAddress, result);
            }

            

            // A result of 0 skips the next word by adding 2 to pc_reg; the reported cycle count is
            // 1 on both paths.
            if (result == 0)
            {
                pc_reg = pc_reg + 2;
                return 1;
            }
            else
            {
                pc_reg = pc_reg + 1;
                return 1;
            }
        }

        private int opBTFSC(ref picConsts.decodeInstruction decode)
        {
            
            int fileAddress = calcRegister(decode.operand2);
            // Tests bit operand1 by masking with 2^operand1; bit 3, for example, masks with 8.
            int result = (int)(readRAM(fileAddress) & (long)Math.Round(Math.Pow(2, (double)decode.operand1)));
            // A clear bit skips the next word and reports 2 cycles; a set bit falls through and
            // reports 1.
            if (result == 0)
            {
                pc_reg = pc_reg + 2;
                return 2;
            }
            else
            {
                pc_reg = pc_reg + 1;
                return 1;
            }

            // Important NOTE
            // Cycle counting is required to make the instruction execute in the same amount of time
            // as the real hardware due to the interaction with the time-base.
        }

        private int opBTFSS(ref picConsts.decodeInstruction decode)
        {
            
            int fileAddress = calcRegister(decode.operand2);

            int result = (int)(readRAM(fileAddress) & (long)Math.Round(Math.Pow(2, (double)decode.operand1)));

            // The reverse of BTFSC: a clear bit falls through in 1 cycle, and a set bit skips in
            // 2.
            if (result == 0)
            {
                pc_reg = pc_reg + 1;
                return 1;
            }
            else
            {
                pc_reg = pc_reg + 2;
                return 2;
            }

            // Important NOTE
            // Cycle counting is required to make the instruction execute in the same amount of time
            // as the real hardware due to the interaction with the time-base.
        }


        private int opRLF(ref picConsts.decodeInstruction decode) // 1 cycle instruction
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            int value = readRAM(fileAddress);
            // Shifts left with C into bit 0, then bit 8 becomes the new C and only the low 8 bits
            // are kept. Example: f 0x81 with C clear gives 0x102, so C is set and the result is
            // 0x02. Z is not touched.
            value = value << 1;
            if (C_)
            {
                value = value + 1;
            }
            // conditionally clear carry bit
            C_ = (value & 0x100) != 0;

            if (decode.operand1 == 0)
            {
                w_reg = value & 255;
            }
            else
            {
                writeRAM(fileAddress, value & 255);
            }


            return 1; // 1 cycle instruction            
        }

        private int opRRF(ref picConsts.decodeInstruction decode)
        {
            pc_reg = pc_reg + 1;

            int fileAddress = calcRegister(decode.operand2);

            int value = readRAM(fileAddress);
            // C goes into bit 8 before the shift, so it lands in bit 7, and bit 0 becomes the new
            // C. Example: f 0x01 with C set gives 0x101, so C stays set and the result is 0x80.
            if (C_)
            {
                value = value + 0x100;
            }
            C_ = (value & 1) == 1;
            value = value >> 1;

            if (decode.operand1 == 0)
            {
                w_reg = value;
            }
            else
            {
                writeRAM(fileAddress, value);
            }


            return 1;
        }

        /// <summary>
        /// Noop happens so often it optimizes better this way
        /// Might be called in an on execution every cycle so make it cheap
        /// </summary>
        private object opNOP(ref int typeofNOP)
        {
            // NOP instruction types      
            

            return default(object);
        }

        /// <summary>
        /// Expose the private variable myStackPointer
        /// </summary>
        public int getStackSize
        {
            // Returns the index of the top entry, not a count: -1 after reset with nothing pushed,
            // and 0 after one push.
            get
            {
                return myStackPointer;
            }
        }

        /// <summary>
        /// The watchdog timer is unique to each device since it has a separate oscillator
        /// </summary>
        ///
        /// <param name="t">The time since the last check</param>
        public override void WatchdogTimeout(double t)
        {
            // On time-out, execution restarts at address 0 with the watchdog cleared, and address
            // 3 is written back with bit 4 cleared by picNumeric.clrBit. The stack, W and the
            // other flags are left as they are.
            if (WDT.TimedOut(t))
            {
                setPCL(0);
                WDT.clear();
                writeRAM(0x03, picNumeric.clrBit(readRAM(0x03), 4));
            }
        }

        /// <summary>
        /// Execute instructions for as long as possible but try to avoid obviously bad things like
        /// updating anything that isn't the CPU for memory reasons since we don't know how far this
        /// is going to go (at least with the current architecture)
        /// </summary>
        /// 
        /// <param name="predictedClocks">the minimum cycle time for a breadboard update</param>
        public override void clockInnerLoop(int predictedClocks, bool singleStep)
        {
            picROM ROM = myROM;
            bool[] breakPoint = myBreakpoints;

            // clocks is the remaining budget. Each pass of the loop spends one, so a multi-cycle
            // instruction spans several passes.
            int clocks = predictedClocks;
            // Cleared here. If anything sets it while an instruction runs, the loop stops at the
            // top of the next pass.
            changedOutputPin = false; // IOPin

            try
            { //try and step up to predictedClocks
                while (clocks > 0)
                {
                    if (changedOutputPin)
                    {
                        break;
                    }

                    // While asleep, the countdown of the last instruction still finishes, and
                    // after that each pass polls for a wake event instead of fetching.
                    if (asleep)
                    {
                        // don't execute instruction as the CPU is asleep
                        myCPUClocks = myCPUClocks - 1;

                        if (myCPUClocks > 0)
                        {
                            clocks = clocks - 1;
                            mySteps = mySteps + 1;
                            continue;
                        }
                        else
                        {
                            myCPUClocks = 0;
                        }

                        // While asleep, each pass with the count at 0 polls for a wake event. A
                        // pass that finds no event spends one clock from the budget and returns
                        // to the top of the loop.
                        if (interrupt.wakeFromSleep())
                        {
                            // A wake falls through to the fetch below in the same pass, without
                            // the interrupt check done on the awake path.
                            asleep = false;
                        }
                        else
                        { // no wake event so only spend a clock
                            clocks = clocks - 1;
                            continue;
                        }
                    }
                    else
                    // Begin Instruction clocking - numCmd is set to 0 on startup
                    {
                        // myCPUClocks holds the cycles left of the last instruction. Example with
                        // a 3-clock budget and a GOTO: pass 1 runs GOTO and sets 2; pass 2 counts
                        // down to 1 and only spends a clock; pass 3 reaches 0 and fetches the next
                        // word.
                        myCPUClocks = myCPUClocks - 1;

                        if (myCPUClocks > 0)
                        {
                            clocks = clocks - 1;
                            mySteps = mySteps + 1;
                            continue;
                        }
                        else
                        {
                            myCPUClocks = 0;
                        }

                        // Interrupts are checked only between instructions, once the countdown has
                        // reached 0.
                        if (interrupt.onInterrupt())
                        {
                            // GIE is cleared, the next instruction's address in pc_reg is pushed,
                            // and execution moves to address 4. Taking the interrupt costs one
                            // extra clock from the budget, and the instruction at 4 is fetched in
                            // this same pass.
                            interrupt.setGIE(false, myPC);
                            // clear call/return stack
                            myInterruptDepth = 0;
                            // Call will make room for this value on the return stack
                            pushStack(ref pc_reg);
                            pc_reg = 4;
                            --clocks;
                            ++mySteps;
                        }
                    }

                    // Fetch and decode happen in one step, because the ROM word indexes
                    // decodeTable directly. A word above 0x4000 would index past the table and end
                    // in the catch below.
                    picConsts.decodeInstruction decode = decodeTable[ROM.get_instruction(pc_reg)];
                    switch (decode.opcode)
                    {
                        case picADDWF:
                            myCPUClocks = opADDWF(ref decode);
                            break;
                        case picANDWF:
                            myCPUClocks = opANDWF(ref decode);
                            break;
                        case picCLRF:
                            myCPUClocks = opCLRF(ref decode);
                            break;
                        case picCLRW:
                        {
                         myCPUClocks = opCLRW(ref decode);
                         break;
                        }
                        case picCOMF: // 1 cycle
                        {
                         myCPUClocks = opCOMF(ref decode);
                         break;
                        }
                      case picDECF:
                        {
                            myCPUClocks = opDECF(ref decode);
                            break;
                        }
                      // Handled inline: the value is decremented with 0 wrapping to 0xFF and
                      // stored by the destination field. A result of 0 skips the next word in 2
                      // cycles; anything else advances in 1. No flags change.
                      case picDECFSZ:
                      { // 1,2 cycle instruction
                        int addr = calcRegister(decode.operand2);
                        int val = readRAM(addr) - 1;
                        if (val < 0) { val = 0xff; }
                        if (decode.operand1 == 0) {
                           w_reg = val;
                        } else {
                           writeRAM(addr, val);
                        }
                        if (val == 0) {
                           pc_reg = pc_reg + 2;
                           myCPUClocks = 2;
                        } else {
                           pc_reg = pc_reg + 1;
                           myCPUClocks = 1;
                        }
                        break;
                      }
                      case picINCF:
                        {
                            myCPUClocks = opINCF(ref decode);
                            break;
                        }
                      case picINCFSZ:
                        {
                            myCPUClocks = opINCFSZ(ref decode);
                            break;
                        }
                      case picIORWF:
                        {
                            myCPUClocks = opIORWF(ref decode);
                            break;
                        }
                      case picMOVF:
                        {
                            myCPUClocks = opMOVF(ref decode);
                            break;
                        }
                      case picMOVWF:
                      { // 1 cycle instruction
                        // Copies W to the effective address; no flags change.
                        ++pc_reg;
                        writeRAM(calcRegister(decode.operand2), w_reg);
                        myCPUClocks = 1;
                        break;
                      }
                      case picNOP:
                      { // 1 cycle instruction
                        // Handled inline; opNOP is never called from here.
                        ++pc_reg;
                        myCPUClocks = 1;
                        break;
                      }
                      case picRLF: // 1 cycle instruction
                        myCPUClocks = opRLF(ref decode);
                        break;
                      case picRRF: // 1 cycle instruction
                        myCPUClocks = opRRF(ref decode);
                        break;
                      case picSUBWF: // 1 cycle instruction
                        myCPUClocks = opSUBWF(ref decode);
                        break;
                      case picSWAPF: // 1 cycle instruction
                        myCPUClocks = opSWAPF(ref decode);
                        break;
                      case picXORWF: // 1 cycle instruction
                        myCPUClocks = opXORWF(ref decode);
                        break;
                      case picBCF: // 1 cycle instruction
                        myCPUClocks = opBCF(ref decode);
                        break;
                      case picBTFSC: // 1 or 2 cycles
                        myCPUClocks = opBTFSC(ref decode);
                        break;
                      case picBSF: // 1 cycle instruction
                        myCPUClocks = opBSF(ref decode);
                        break;
                      case picBTFSS: // 2, 1 cycle instruction
                        myCPUClocks = opBTFSS(ref decode);
                        break;
                      case picADDLW: // 1 cycle instruction
                        myCPUClocks = opADDLW(ref decode);
                        break;
                      case picANDLW: // 1 cycle instruction
                        myCPUClocks = opANDLW(ref decode);
                        break;
                      case picCALL: // 2 cycle instruction
                        // Before the call, ROM.matchPage is given pc_reg and PCLATH shifted right
                        // by 3. If it reports false, the global break flag is set and a message
                        // box is shown, but the CALL still runs.
                        int page = pclath_reg >> 3;
                        if (!ROM.matchPage(ref pc_reg, ref page)) 
                        {
                           picMod.globalHitBreakPoint = true;
                           Microsoft.VisualBasic.Interaction.MsgBox("Paging error?");
                        }
                        myCPUClocks = opCALL(ref decode);
                        break;
                      case picCLRWDT: // 1 cycle instruction      
                        myCPUClocks = opCLRWDT(ref decode);
                        break;
                      case picGOTO: // 2 cycle instruction                        
                        // Same target as CALL, with PCLATH bits 3-4 above the address field, but
                        // nothing is pushed; 2 cycles.
                        pc_reg = ((0x18 & pclath_reg) << 8) + decode.operand1;
                        myCPUClocks = 2;
                        break;
                      case picIORLW: // 1 cycle instruction
                        myCPUClocks = opIORLW(ref decode);
                        break;
                      case picMOVLW: 
                        myCPUClocks = opMOVLW(ref decode);
                        break;
                      case picRETFIE: 
                        myCPUClocks = opRETFIE(ref decode);
                        break;
                      case picRETLW: 
                        myCPUClocks = opRETLW(ref decode);
                        break;
                      case picRETURN: 
                        myCPUClocks = opRETURN(ref decode);
                        break;
                      case picSLEEP: 
                        myCPUClocks = opSLEEP(ref decode);
                        break;
                      case picSUBLW: 
                        myCPUClocks = opSUBLW(ref decode);
                        break;
                      case picXORLW: 
                        myCPUClocks = opXORLW(ref decode);
                        break;
                    }

                    // mySteps is also raised in countdown passes and on interrupt entry, so it
                    // counts clocks rather than instructions. Only a sleeping pass that finds no
                    // wake event spends a clock without counting it.
                    ++mySteps;
                    --clocks;
                    myPreviousPC = pc_reg;

                    // Halts after one instruction in single-step mode, or when the new pc_reg has
                    // a breakpoint. The check uses the address about to run, so a breakpoint halts
                    // before its instruction executes.
                    if (singleStep || breakPoint[pc_reg])
                    {
                        this.halt();
                        break;
                    }
                } // end while (clocks > 0)
            } // end try
            catch (Exception)
            {
                // Any exception raised while stepping, such as an index out of range, halts the
                // CPU instead of propagating.
                this.halt();
            }
        }

        /// <summary>
        /// This is the define reset state for a CPU, Reset is different from power on in that wdt_reg
        /// is set to 0xFF on power on, but a reset simply spins the wheel forward by 1
        /// </summary>
        public override void resetDevice()
        {
            // Clears the flags, bank bits and page offset so that direct addresses start in bank
            // 0, and restarts at address 0 with PCLATH 0. W, FSR and the EE registers keep their
            // values.
            C_ = false;
            Z_ = false;
            DC_ = false;
            PDB_ = false;
            TOB_ = false;
            IRP_ = false;
            RP0_ = false;
            RP1_ = false;
            pageOffset = 0;
            pc_reg = 0;
            pclath_reg = 0;
            // -1 marks an empty stack, so the first push lands in slot 0.
            myStackPointer = -1;

            WDT.timestep(myTimeStep);
            // Clears sleep, so a reset always leaves the CPU awake.
            asleep = false;

            myInterruptDepth = 0;

            // The step count shown by getDebugMessage restarts at 0.
            mySteps = 0;
        }


        /// <summary>
        /// call sweep on each enabled peripheral
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void sweepPins(double elapsedTime)
        {
            IEnumerator enumerator = null;

            try
            {
                // Each enabled peripheral is cast to Peripheral, so an item of any other type
                // throws InvalidCastException. All are swept in list order with the same elapsed
                // time.
                enumerator = enabledPeripherals.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    Peripheral peripheral = (Peripheral)enumerator.Current;
                    peripheral.sweep(elapsedTime);
                }
            }
            finally
            {
                // The enumerator is disposed if it supports IDisposable, even when a sweep throws.
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
        }

     }
}
