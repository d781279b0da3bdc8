using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace belnonor
{
    namespace componentImpl
    {
        namespace PICMICROS
        {
            internal class CPU18FCORE : DebuggableCORE, ISFR
            {
                /// <summary>
                /// 4096 bytes is the 12-bit data space calcRegister works in. Every FSR step and
                /// PLUSW sum there is masked with 4095, so pre-incrementing FSR0 from 4095 gives 0
                /// rather than 4096.
                /// </summary>
                private const int MAX_FAMILY_RAM = 4096;
                private const short STATUS_FLAG_ZERO = 1;
                private const short STATUS_FLAG_CARRY = 2;
                private const short STATUS_FLAG_DC = 4;
                private const short STATUS_FLAG_OV = 8;
                private const short STATUS_FLAG_N = 16;
                private const short ALU_ADD = 1;
                private const short ALU_SUB = 2;
                private const short ALU_MUL = 4;
                private const short ALU_DIV = 8;
                private const short ALU_AND = 16;
                private const short ALU_OR = 32;
                private const short ALU_XOR = 64;
                /// <summary>
                /// Base of the special-register region (0xF00). In access mode, an operand from
                /// deviceAccessPartition up to 255 is added to this base. Operand 0xD8 therefore
                /// reaches 3840 + 216 = 4056, the STATUS address that read and write serve from the
                /// flag fields.
                /// </summary>
                private const short SFR_BASE = 3840;
                /// <summary>
                /// Set by SLEEP. While it is true, clockInnerLoop only counts down pending clocks
                /// and then asks the interrupt controller whether to wake. It is cleared on wake
                /// and by resetDevice.
                /// </summary>
                private bool asleep;
                private const short PDB = 8;
                private const short TOB = 16;
                /// <summary>
                /// One voltage source per port A pin, indexed by pin number in getPORTAAnalog; a
                /// pin whose TRISA bit is set reads its scaled voltage from this array.
                /// </summary>
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myExternalPortAAnalog = new com.solvaria.interfaces.IOpenBELNONORVoltage[9];
                private picConsts.instruction[] myInstructions;
                private int myInstructionCount;
                private picConsts.decodeInstruction myDecode;
                private int myProcessorType;
                private picConsts.CacheReg FCache;
                /// <summary>
                /// Last byte moved by MOVF or MOVFF, or the toggled result of BTG; it is a field,
                /// so the value is still there after the handler returns.
                /// </summary>
                private int registerValue;
                private int[] myFlashWriteSequence = new int[2];
                /// <summary>
                /// Written after every executed instruction in clockInnerLoop, so it holds the word
                /// PC that instruction left behind, which is where the next fetch starts unless an
                /// interrupt is taken.
                /// </summary>
                private int myPreviousPC;
                private picSourceCode mysrc;
                private string myInterruptState;
                private int myLastPC;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortAPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortBPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortCPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortDPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortEPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortFPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortGPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortHPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPortJPins;
                private com.solvaria.interfaces.IOpenBELNONORVoltage pinTOKI;
                private com.solvaria.interfaces.IOpenBELNONORVoltage pinB0;
                private com.solvaria.interfaces.IOpenBELNONORVoltage myMR;
                private com.solvaria.interfaces.IopenBELNONORInterface myParent;
                /// <summary>
                /// Set to 0 on interrupt entry, by RETFIE and by resetDevice; RETFIE shows a
                /// message box when it finds the value above 2.
                /// </summary>
                private bool myEndOfCode;
                private int myInterruptDepth;
                private int[] InstructionSet;
                /// <summary>
                /// Eight-byte holding buffer for table writes. Each TBLWT form shifts slots 0..6 up
                /// by one and puts TABLAT into slot 0, so after eight writes slot 7 holds the
                /// oldest byte and slot 0 the newest. writeFlash packs the buffer into four program
                /// words.
                /// </summary>
                private int[] myWriteFlashData = new int[9];
                private picEEPROM_16F877 myEE;
                private string myName;
                /// <summary>
                /// Byte address of the most recent table write; writeFlash takes it as the last
                /// byte of the eight-byte block it stores, so the block starts 7 bytes lower.
                /// </summary>
                private int myCurrentflashAddress;
                /// <summary>
                /// Splits the access bank. In calcRegister, access operands below this value
                /// address RAM 0..value-1 directly, and operands from it to 255 map to SFR_BASE +
                /// operand. The constructor stores the caller's value;
                /// initialiseSpecialFunctionRegisters later overwrites it with 128 or 96.
                /// </summary>
                private int deviceAccessPartition;

                private const bool TODO = false;

                /// <summary>
                /// Bank select value. In banked addressing the RAM address is 256 * bank + operand,
                /// so bank 2 with operand 0x10 gives 0x210. MOVLB sets it from a 4-bit literal;
                /// writes to 4064, the Bank property and fast returns set it from whatever value
                /// they carry.
                /// </summary>
                private int myCurrentBank;
                /// <summary>
                /// 12-bit indirect pointers. LFSR loads a whole value, writes to the FSRnL/FSRnH
                /// addresses replace one byte, and calcRegister reads them for INDFn and PLUSWn and
                /// steps them for the PREINC, POSTINC and POSTDEC addresses.
                /// </summary>
                private int myFSR0;
                private int myFSR1;
                private int myFSR2;
                /// <summary>
                /// Holds the PCLATH byte in bits 8-15 and the PCLATU byte in bits 16-23, with bits
                /// 0-7 clear. Adding a PCL byte to it therefore gives a byte address directly,
                /// which is what a write to 4089 does before halving it into myPC.
                /// </summary>
                private int myPCLATH;
                /// <summary>
                /// Table pointer kept as one byte address into program memory. It is assembled from
                /// writes to 4086 (low), 4087 (high) and 4088 (upper); table reads halve it to a
                /// word index and use its low bit to pick the high or low byte of that word.
                /// </summary>
                private int myFlashPointerByteAddress;
                /// <summary>
                /// Table latch: table reads store the fetched byte here, and each TBLWT form shifts
                /// it into myWriteFlashData. Address 4085 reads and writes it directly.
                /// </summary>
                private int myTableLAT;
                /// <summary>
                /// Shadow copies of W, the five flags and the bank. Interrupt entry and CALL with
                /// the fast bit fill them; RETURN and RETFIE with the fast bit copy them back. Only
                /// one set exists, so a later save overwrites an earlier one.
                /// </summary>
                private int regShadowW;
                private int regShadowBSR;
                /// <summary>
                /// The arithmetic flags are kept as booleans, not in a RAM byte. read and write at
                /// 4056 pack and unpack them (C=1, DC=2, Z=4, OV=8, N=16), so program access to
                /// STATUS and the instruction handlers see the same state.
                /// </summary>
                private bool C;
                private bool Z;
                private bool DC;
                private bool N;
                private bool OV_;
                private bool regShadowSTATUS_C;
                private bool regShadowSTATUS_Z;
                private bool regShadowSTATUS_DC;
                private bool regShadowSTATUS_N;
                private bool regShadowSTATUS_OV;
                /// <summary>
                /// W as a value 0..255. WREG at 4072 reads and writes this field, and signedW gives
                /// its two's-complement view for PLUSW addressing.
                /// </summary>
                private int regW;
                /// <summary>
                /// In this class only CLRWDT and SLEEP write any of these fields, and only PD and
                /// TO.
                /// </summary>
                private bool RCON_IPEN;
                private bool RCON_SBOREN;
                private bool RCON_RI;
                private bool RCON_TO;
                private bool RCON_PD;
                private bool RCON_POR;
                private bool RCON_BOR;

                /// <summary>
                /// Builds a one-line register summary: W as two uppercase hex digits, then each
                /// flag in capitals when set and in lower case when clear. W = 0x3C with only Z set
                /// gives "W:0x3C Z dc c n ov ".
                /// </summary>
                protected override string getDebugMessage()
                {
                    string TextOut;

                    // Conversion.Hex drops leading zeros, so PadLeft turns W = 5 into "05" and
                    // keeps the field two characters wide for values below 16.
                    TextOut = "W:0x" + Conversion.Hex(regW).PadLeft(2, '0').ToUpper();
                    if (Z)
                        TextOut = TextOut + " Z ";
                    else
                        TextOut = TextOut + " z ";
                    if (DC)
                        TextOut = TextOut + "DC ";
                    else
                        TextOut = TextOut + "dc ";
                    if (C)
                        TextOut = TextOut + "C ";
                    else
                        TextOut = TextOut + "c ";
                    if (N)
                        TextOut = TextOut + "N ";
                    else
                        TextOut = TextOut + "n ";
                    if (OV_)
                        TextOut = TextOut + "OV ";
                    else
                        TextOut = TextOut + "ov ";
                    return TextOut;
                }

                /// <summary>
                /// Builds the RAM model for the 18 family, fills InstructionSet and stores the
                /// caller's access partition. It also gives the core a 33-slot return stack and
                /// passes itself to registerSFR, since as an ISFR it supplies read, write and
                /// getRegisterAddresses for the core registers held in fields.
                /// </summary>
                public CPU18FCORE(DeviceSim device, int romSize, int ramSize, picROM ROM, int deviceAccessPartition, int eepromSize) : base(device, romSize, ramSize, ROM, eepromSize, null)
                {
                    myRAM = new picRAM();
                    // constructor18F takes the family code by reference, so the value 6 has to go
                    // through a local variable rather than a literal.
                    int argfamily = 6;
                    myRAM.constructor18F(ref argfamily);
                    initialiseInstructionSet();
                    this.deviceAccessPartition = deviceAccessPartition;
                    // pushStack increments before storing and stops at pointer 31, so return
                    // addresses occupy slots 1..31. Slot 0 is what the TOS registers show while
                    // the pointer is 0.
                    myStack = new int[33];
                    registerSFR(this);
                }

                public override int family()
                {
                    return 18;
                }

                /// <summary>
                /// Takes a byte address and keeps the word address. An odd byte address loses bit
                /// 0, so 0x1A and 0x1B both give word 13.
                /// </summary>
                public override void setPCL(int pc)
                {
                    myPC = pc >> 1;
                }

                /// <summary>
                /// Inverse of setPCL: word 13 comes back as byte address 0x1A.
                /// </summary>
                public override int getPCL()
                {
                    return myPC << 1;
                }

                public override int addressBytes()
                {
                    return 2;
                }

                /// <summary>
                /// Names the special registers of the 0xF80-0xFFF region in the given RAM model.
                /// Some names share an address as aliases: INTCON/INTCON1 at 4082, INDF0/INDF at
                /// 4079, FSR0L/FSR at 4073 and TMR0L/TMR0 at 4054. The method also sets the
                /// access-bank split, which calcRegister uses for every access-mode operand.
                /// </summary>
                public void initialiseSpecialFunctionRegisters(ref picRAM ram, ref bool is8720)
                {
                    // Addresses 4085-4095 hold the stack top, stack pointer, PC latches, table
                    // pointer and table latch. read and write in this class compute these from
                    // fields rather than RAM bytes.
                    ram.addSpecialRegister(4095, "TOSU");
                    ram.addSpecialRegister(4094, "TOSH");
                    ram.addSpecialRegister(4093, "TOSL");
                    ram.addSpecialRegister(4092, "STKPTR");
                    ram.addSpecialRegister(4091, "PCLATU");
                    ram.addSpecialRegister(4090, "PCLATH");
                    ram.addSpecialRegister(4089, "PCL");
                    ram.addSpecialRegister(4088, "TBLPTRU");
                    ram.addSpecialRegister(4087, "TBLPTRH");
                    ram.addSpecialRegister(4086, "TBLPTRL");
                    ram.addSpecialRegister(4085, "TABLAT");
                    ram.addSpecialRegister(4084, "PRODH");
                    ram.addSpecialRegister(4083, "PRODL");
                    ram.addSpecialRegister(4082, "INTCON");
                    ram.addSpecialRegister(4082, "INTCON1");
                    ram.addSpecialRegister(4081, "INTCON2");
                    ram.addSpecialRegister(4080, "INTCON3");
                    ram.addSpecialRegister(4079, "INDF0");
                    ram.addSpecialRegister(4079, "INDF");
                    ram.addSpecialRegister(4078, "POSTINC0");
                    ram.addSpecialRegister(4077, "POSTDEC0");
                    ram.addSpecialRegister(4076, "PREINC0");
                    ram.addSpecialRegister(4075, "PLUSW0");
                    ram.addSpecialRegister(4074, "FSR0H");
                    ram.addSpecialRegister(4073, "FSR0L");
                    ram.addSpecialRegister(4073, "FSR");
                    ram.addSpecialRegister(4072, "WREG");
                    ram.addSpecialRegister(4071, "INDF1");
                    ram.addSpecialRegister(4070, "POSTINC1");
                    ram.addSpecialRegister(4069, "POSTDEC1");
                    ram.addSpecialRegister(4068, "PREINC1");
                    ram.addSpecialRegister(4067, "PLUSW1");
                    ram.addSpecialRegister(4066, "FSR1H");
                    ram.addSpecialRegister(4065, "FSR1L");
                    ram.addSpecialRegister(4064, "BSR");
                    ram.addSpecialRegister(4063, "INDF2");
                    ram.addSpecialRegister(4062, "POSTINC2");
                    ram.addSpecialRegister(4061, "POSTDEC2");
                    ram.addSpecialRegister(4060, "PREINC2");
                    ram.addSpecialRegister(4059, "PLUSW2");
                    ram.addSpecialRegister(4058, "FSR2H");
                    ram.addSpecialRegister(4057, "FSR2L");
                    ram.addSpecialRegister(4056, "STATUS");
                    ram.addSpecialRegister(4055, "TMR0H");
                    ram.addSpecialRegister(4054, "TMR0L");
                    ram.addSpecialRegister(4054, "TMR0");
                    ram.addSpecialRegister(4053, "T0CON");
                    ram.addSpecialRegister(4051, "OSCCON");
                    ram.addSpecialRegister(4050, "LVDCON");
                    ram.addSpecialRegister(4049, "WDTCON");
                    ram.addSpecialRegister(4048, "RCON");
                    ram.addSpecialRegister(4047, "TMR1H");
                    ram.addSpecialRegister(4046, "TMR1L");
                    ram.addSpecialRegister(4045, "T1CON");
                    ram.addSpecialRegister(4044, "TMR2");
                    ram.addSpecialRegister(4043, "PR2");
                    ram.addSpecialRegister(4042, "T2CON");
                    ram.addSpecialRegister(4041, "SSPBUF");
                    ram.addSpecialRegister(4040, "SSPADD");
                    ram.addSpecialRegister(4039, "SSPSTAT");
                    ram.addSpecialRegister(4038, "SSPCON1");
                    ram.addSpecialRegister(4037, "SSPCON2");
                    ram.addSpecialRegister(4036, "ADRESH");
                    ram.addSpecialRegister(4035, "ADRESL");
                    ram.addSpecialRegister(4034, "ADCON0");
                    ram.addSpecialRegister(4033, "ADCON1");
                    ram.addSpecialRegister(4031, "CCPR1H");
                    ram.addSpecialRegister(4030, "CCPR1L");
                    ram.addSpecialRegister(4029, "CCP1CON");
                    ram.addSpecialRegister(4028, "CCPR2H");
                    ram.addSpecialRegister(4027, "CCPR2L");
                    ram.addSpecialRegister(4026, "CCP2CON");
                    ram.addSpecialRegister(4019, "TMR3H");
                    ram.addSpecialRegister(4018, "TMR3L");
                    ram.addSpecialRegister(4017, "T3CON");
                    ram.addSpecialRegister(4015, "SPBRG");
                    ram.addSpecialRegister(4014, "RCREG");
                    ram.addSpecialRegister(4013, "TXREG");
                    ram.addSpecialRegister(4012, "TXSTA");
                    ram.addSpecialRegister(4011, "RCSTA");
                    ram.addSpecialRegister(4010, "EEADRH");
                    ram.addSpecialRegister(4009, "EEADR");
                    ram.addSpecialRegister(4008, "EEDATA");
                    ram.addSpecialRegister(4007, "EECON2");
                    ram.addSpecialRegister(4006, "EECON1");
                    ram.addSpecialRegister(4002, "IPR2");
                    ram.addSpecialRegister(4001, "PIR2");
                    ram.addSpecialRegister(4000, "PIE2");
                    ram.addSpecialRegister(3999, "IPR1");
                    ram.addSpecialRegister(3998, "PIR1");
                    ram.addSpecialRegister(3997, "PIE1");
                    ram.addSpecialRegister(3990, "TRISE");
                    ram.addSpecialRegister(3989, "TRISD");
                    ram.addSpecialRegister(3988, "TRISC");
                    ram.addSpecialRegister(3987, "TRISB");
                    ram.addSpecialRegister(3986, "TRISA");
                    ram.addSpecialRegister(3981, "LATE");
                    ram.addSpecialRegister(3980, "LATD");
                    ram.addSpecialRegister(3979, "LATC");
                    ram.addSpecialRegister(3978, "LATB");
                    ram.addSpecialRegister(3977, "LATA");
                    ram.addSpecialRegister(3972, "portE");
                    ram.addSpecialRegister(3971, "PortD");
                    ram.addSpecialRegister(3970, "portC");
                    ram.addSpecialRegister(3969, "PortB");
                    ram.addSpecialRegister(3968, "portA");
                    // Default split: access operands 0x80-0xFF reach 0xF80-0xFFF, which covers
                    // every register named above.
                    deviceAccessPartition = 128;
                    // The is8720 variant adds registers below 0xF80: IPR3/PIR3/PIE3 and a second
                    // serial port at 3947-3951 (0xF6B-0xF6F). With a split of 96, access operands
                    // 0x60-0xFF reach 0xF60-0xFFF, so these addresses become reachable without a
                    // bank switch.
                    if (is8720)
                    {
                        ram.addSpecialRegister(4005, "IPR3");
                        ram.addSpecialRegister(4004, "PIR3");
                        ram.addSpecialRegister(4003, "PIE3");
                        ram.addSpecialRegister(3951, "SPBRG2");
                        ram.addSpecialRegister(3950, "RCREG2");
                        ram.addSpecialRegister(3949, "TXREG2");
                        ram.addSpecialRegister(3948, "TXSTA2");
                        ram.addSpecialRegister(3947, "RCSTA2");
                        deviceAccessPartition = 96;
                    }
                }

                /// <summary>
                /// True when the high byte is 0x08-0x0F or 0xE0-0xE7. Both groups carry their
                /// operand in the low byte, a literal or a signed branch offset, which
                /// literalOrientatedInstructions extracts unchanged.
                /// </summary>
                private bool isALiteralOpcode(ref int instruction)
                {
                    switch (instruction & 65280) // (instruction And &HFF00)
                    {
                        // High bytes 0x08-0x0F are operations on W with an 8-bit literal;
                        // getOpcodeName names SUBLW, IORLW, XORLW, ANDLW, RETLW, MOVLW and ADDLW
                        // among them.
                        case 2048:
                            {
                                return true;
                            }

                        case 2304:
                            {
                                return true;
                            }

                        case 2560:
                            {
                                return true;
                            }

                        case 2816:
                            {
                                return true;
                            }

                        case 3072:
                            {
                                return true;
                            }

                        case 3328:
                            {
                                return true;
                            }

                        case 3584:
                            {
                                return true;
                            }

                        case 3840:
                            {
                                return true;
                            }

                        // High bytes 0xE0-0xE7 are the conditional branches BZ to BNN, whose low
                        // byte is a signed word offset that the branch handlers sign-extend.
                        case 57344:
                            {
                                return true;
                            }

                        case 57600:
                            {
                                return true;
                            }

                        case 57856:
                            {
                                return true;
                            }

                        case 58112:
                            {
                                return true;
                            }

                        case 58368:
                            {
                                return true;
                            }

                        case 58624:
                            {
                                return true;
                            }

                        case 58880:
                            {
                                return true;
                            }

                        case 59136:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }
                }

                /// <summary>
                /// True for high bytes 0xEC and 0xED, the two CALL patterns that differ only in bit
                /// 8 (the fast flag), and 0xEF (GOTO). All three take a second word that
                /// multiByteInstructions reads.
                /// </summary>
                private bool isACALLORGOTO(ref int instruction)
                {
                    switch (instruction & 65280) // (instruction And &HFF00)
                    {
                        case 60416:
                            {
                                return true;
                            }

                        case 60672:
                            {
                                return true;
                            }

                        case 61184:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }
                }

                /// <summary>
                /// Checks the top five bits: 11010 (0xD000, BRA) or 11011 (0xD800, the pattern
                /// dispatched to opRCALL). The remaining 11 bits are a signed word offset.
                /// </summary>
                private bool isARELATIVE(ref int instruction)
                {
                    switch (instruction & 63488) // (instruction And &HF800)
                    {
                        case 53248:
                        case 55296:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }
                }

                /// <summary>
                /// Matches the first word of LFSR (0xEE00-0xEE3F, with the FSR number in bits 4-5)
                /// and MOVLB (0x0100-0x010F). getOpcode returns the 0xFFC0-masked value for both,
                /// which is 0xEE00 or 0x0100.
                /// </summary>
                private bool isA3ByteInstruction(ref int instruction)
                {
                    switch (instruction & 65472)
                    {
                        case 60928:
                            {
                                return (true);
                            }
                    }
                    switch (instruction & 65520)
                    {
                        case 256:
                            {
                                return (true);
                            }
                    }
                    return (false);
                }

                /// <summary>
                /// Top nibble 7 to 0xC: the five single-bit operations BTG, BSF, BCF, BTFSS and
                /// BTFSC, plus MOVFF at 0xC000. preCompute later sends MOVFF to the two-word path
                /// instead of bit decoding.
                /// </summary>
                private bool isABitWiseOpcode(ref int instruction)
                {
                    switch (instruction & 61440) // (instruction And &HF000)
                    {
                        case 28672:
                            {
                                return true;
                            }

                        case 32768:
                            {
                                return true;
                            }

                        case 36864:
                            {
                                return true;
                            }

                        case 40960:
                            {
                                return true;
                            }

                        case 45056:
                            {
                                return true;
                            }

                        case 49152:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }
                }

                /// <summary>
                /// Seven-bit opcodes: MULWF (0x0200) and 0x6000-0x6E00 in steps of 0x200 (CPFSLT to
                /// MOVWF). Bit 9 belongs to the opcode here, so these instructions have no
                /// destination bit, only the access bit 8.
                /// </summary>
                private bool isAByteOpcode2(ref int instruction)
                {
                    switch (instruction & 65024) // (instruction And &HFE00)
                    {
                        case 512:
                            {
                                return true;
                            }

                        case 24576:
                            {
                                return true;
                            }

                        case 25088:
                            {
                                return true;
                            }

                        case 25600:
                            {
                                return true;
                            }

                        case 26112:
                            {
                                return true;
                            }

                        case 26624:
                            {
                                return true;
                            }

                        case 27136:
                            {
                                return true;
                            }

                        case 27648:
                            {
                                return true;
                            }

                        case 28160:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }

                }

                /// <summary>
                /// Six-bit opcodes under mask 0xFC00, where bit 9 is the destination and bit 8 the
                /// access flag; 0x2400 is ADDWF and 0x5000 is MOVF.
                /// </summary>
                private bool isAByteOpcode(ref int instruction)
                {
                    switch (instruction & 64512) // (instruction And &HFC00)
                    {
                        case 1024:
                            {
                                return true;
                            }

                        case 7168:
                            {
                                return true;
                            }

                        case 9216:
                            {
                                return true;
                            }

                        case 11264:
                            {
                                return true;
                            }

                        case 13312:
                            {
                                return true;
                            }

                        case 15360:
                            {
                                return true;
                            }

                        case 17408:
                            {
                                return true;
                            }

                        case 19456:
                            {
                                return true;
                            }

                        case 21504:
                            {
                                return true;
                            }

                        case 23552:
                            {
                                return true;
                            }

                        case 4096:
                            {
                                return true;
                            }
                        case 5120:
                            {
                                return true;
                            }

                        case 6144:
                            {
                                return true;
                            }

                        case 8192:
                            {
                                return true;
                            }

                        case 10240:
                            {
                                return true;
                            }

                        case 12288:
                            {
                                return true;
                            }

                        case 14336:
                            {
                                return true;
                            }

                        case 16384:
                            {
                                return true;
                            }

                        case 18432:
                            {
                                return true;
                            }

                        case 20480:
                            {
                                return true;
                            }

                        case 22528:
                            {
                                return true;
                            }

                        case 27136:
                            {
                                return true;
                            }

                        case 28160:
                            {
                                return true;
                            }

                        default:
                            {
                                return false;
                            }
                    }

                }

                /// <summary>
                /// Reduces a raw program word to the opcode pattern that preCompute switches on and
                /// getOpcodeName names. Control instructions are matched as whole words; everything
                /// else is matched by family masks.
                /// </summary>
                private int getOpcode(ref int instruction)
                {
                    switch (instruction)
                    {
                        // Exact control words: 0 (NOP), 3-15 (SLEEP through the table-write forms)
                        // and 255 (RESET) are returned as they are.
                        case 0:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 255:
                            {
                                return instruction;
                            }

                        // Bit 0 is the fast flag of RETFIE (16/17) and RETURN (18/19). Both values
                        // fold into one pattern here, and preCompute reads the flag back from the
                        // raw word.
                        case 16:
                        case 17:
                            {
                                return 16;
                            }

                        case 18:
                        case 19:
                            {
                                return 18;
                            }

                        case 1:
                        case 2:
                        default:
                            {
                                // Families are tried in a fixed order, and the first match's mask
                                // gives the pattern; a word no family claims yields 0, the NOP
                                // pattern. For 0x6E15 the 0xFC00 test gives 0x6C00, which is not
                                // listed, so the 0xFE00 test returns 0x6E00 (MOVWF).
                                if (isAByteOpcode(ref instruction))
                                    return instruction & 64512;
                                // 0xFC00
                                if (isAByteOpcode2(ref instruction))
                                    return instruction & 65024;
                                // 0xFE00
                                if (isABitWiseOpcode(ref instruction))
                                    return instruction & 61440;
                                // 0xF000
                                if (isA3ByteInstruction(ref instruction))
                                    return instruction & 65472;
                                // 0xFFC0
                                if (isALiteralOpcode(ref instruction))
                                    return instruction & 65280;
                                // 0xFF00
                                if (isACALLORGOTO(ref instruction))
                                    return instruction & 65280;
                                // 0xFF00
                                if (isARELATIVE(ref instruction))
                                    return instruction & 63488;
                                // 0xF800
                                return 0;

                            }
                    }

                }

                /// <summary>
                /// Decodes the destination/access/file layout. operand1 is the destination bit 9 (0
                /// sends the result to W, 1 writes it back to the file register), operand2 is the
                /// 8-bit file operand, and accessRam is true when bit 8 is clear. For 0x2615 this
                /// gives ADDWF with d = 1, f = 0x15 and access mode.
                /// </summary>
                private void byteOrientatedInstructions(ref picInstruction decode)
                {
                    // For patterns from isAByteOpcode2, bit 9 is part of the opcode, so operand1
                    // is 1; none of their handlers (MULWF, CPFSxx, TSTFSZ, SETF, CLRF, NEGF,
                    // MOVWF) read it.
                    decode.operand1 = (int)Math.Round((decode.instruction & 512) / 512d);
                    decode.operand2 = decode.instruction & 255;
                    // 0x100
                    decode.accessRam = (decode.instruction & 256) == 0;
                }

                /// <summary>
                /// The bit number sits in bits 9-11 and becomes operand1. 0x8A05 decodes as BSF bit
                /// (0xA00 / 512) = 5 of access-mode file 0x05.
                /// </summary>
                private void bitOrientatedInstructions(ref picInstruction decode)
                {
                    decode.operand1 = (decode.instruction & 3584) / 512;
                    // 0xE00
                    decode.operand2 = decode.instruction & 255;
                    // 0x100
                    decode.accessRam = (decode.instruction & 256) == 0;
                }

                /// <summary>
                /// operand1 holds the 8-bit literal or, for the 0xE0-0xE7 branches, the raw offset
                /// byte; the branch handlers treat 128 and above as negative.
                /// </summary>
                private void literalOrientatedInstructions(ref picInstruction decode)
                {
                    decode.operand1 = decode.instruction & 255;
                    // 0xFF
                    decode.operand2 = 0;
                    // None of the literal or conditional-branch handlers call calcRegister, so
                    // clearing the access flag only keeps the record consistent.
                    decode.accessRam = false;
                }

                /// <summary>
                /// Keeps an 11-bit offset for BRA and the 0xD800 pattern; their handlers treat 1024
                /// and above as negative by subtracting 2048.
                /// </summary>
                private void relativeOrientatedInstructions(ref picInstruction decode)
                {
                    decode.operand1 = decode.instruction & 2047;
                    // 0x7FF
                    decode.operand2 = 0;
                    decode.accessRam = false;
                }

                /// <summary>
                /// Combines a two-word instruction with the word after it. It sets the second
                /// word's opcode to 0, the value clockInnerLoop's case 0 runs as a NOP, and
                /// programROM then skips decoding that word, so the 0 remains.
                /// </summary>
                private void multiByteInstructions(ref picInstruction decode, ref picInstruction decodeNext)
                {
                    switch (decode.opcode)
                    {
                        // MOVFF: operand1 is the 12-bit source from the first word and operand2
                        // the 12-bit destination from the second. 0xC123 followed by 0xF456 copies
                        // RAM 0x123 to 0x456.
                        case 49152:
                            {
                                // MOVFF
                                decode.operand1 = decode.instruction & 4095;
                                // 0xFFF
                                decode.operand2 = decodeNext.instruction & 4095;
                                // 0xFFF
                                decodeNext.opcode = 0;
                                break;
                            }

                        // CALL builds a 20-bit word target from the second word's low 12 bits
                        // above the first word's low byte: 0xEC10 then 0xF002 gives 0x002 * 256 +
                        // 0x10 = 0x210 (byte 0x420). Both 0xEC and 0xED collapse to 60416, and the
                        // fast field keeps the bit-8 difference.
                        case 60416:
                        case 60672:
                            {
                                // CALL
                                decode.operand1 = checked((decodeNext.instruction & 4095) * 256 + (decode.instruction & 255));
                                decode.fast = (decode.instruction & 256) == 256;
                                decode.opcode = 60416;
                                decodeNext.opcode = 0;
                                break;
                            }

                        // LFSR: the FSR number comes from bits 4-7 of the first word, and the
                        // 12-bit value from its low nibble above the second word's low byte.
                        case 60928:
                            {
                                // LFSR
                                decode.operand1 = (decode.instruction & 4095) / 16 & 15;
                                // 0xEE21 then 0xF0A0 gives FSR 2 and value 1 * 256 + 0xA0 = 0x1A0,
                                // which opLFSR loads directly.
                                decode.operand2 = checked(256 * (decode.instruction & 15) + (decodeNext.instruction & 255));
                                decodeNext.opcode = 0;
                                break;
                            }

                        // GOTO uses the same 20-bit word target as CALL but has no fast flag and
                        // no stack push.
                        case 61184:
                            {
                                // GOTO
                                decode.operand1 = checked((decodeNext.instruction & 4095) * 256 + (decode.instruction & 255));
                                decodeNext.opcode = 0;
                                break;
                            }
                    }
                }

                /// <summary>
                /// Stores the image into ROM and builds the decoded cache. Each word is decoded
                /// when the loop reaches the word after it, so that preCompute can pass the
                /// following word to two-word instructions. Assertions and source lines are then
                /// re-attached, and execution is restarted at word 0.
                /// </summary>
                public override void programROM(int[] programHex)
                {
                    bool skipNext = default;
                    picInstruction decode = null;
                    picROM ROM = myROM;
                    // Words beyond MAX_ROM_M1 are not stored, and a shorter image leaves the later
                    // ROM words as they were.
                    int programmedBoundary = Math.Min(programHex.Length - 1, MAX_ROM_M1);
                    // A one-word image returns before anything is stored or decoded.
                    if (programHex.Length == 1)
                        return;
                    for (int i = 0, loopTo1 = programmedBoundary; i <= loopTo1; i++)
                    {
                        // preCompute decodes the previous word with the current one as its
                        // successor; on the first pass the previous word is null and preCompute
                        // returns false at once.
                        picInstruction previousDecode = decode;
                        ROM.set_instruction(i, programHex[i]);
                        decode = ROM.get_getPicInstruction(i);
                        // Stale attachments are dropped here for every stored word; the loops
                        // below re-attach assertions and source lines.
                        decode.assert = null;
                        // skipNext is true right after a two-word instruction. Its second word was
                        // given opcode 0 by multiByteInstructions and must not be decoded as an
                        // instruction of its own, so decoding resumes with the word after it.
                        if (!skipNext)
                            skipNext = preCompute(ref previousDecode, ref decode);
                        else
                            skipNext = false;
                    }
                    var nullDecode = (picInstruction)null;
                    // The loop never decodes the final stored word as "previous", so it is decoded
                    // here with null as its successor.
                    preCompute(ref decode, ref nullDecode);
                    isProgrammed = true;
                    // Every assertion and source line is cleared before any is attached, so items
                    // from an earlier program state do not carry over.
                    if (myAsserts is object)
                    {
                        foreach (var assertItem in myAsserts)
                        {
                            if (assertItem is object)
                                assertItem.clear();
                        }
                    }
                    if (mySourceLineModel is object)
                    {
                        foreach (var sourceLine in mySourceLineModel.SourceLines)
                        {
                            if (sourceLine is object)
                                sourceLine.clear();
                        }
                    }
                    // Each assertion with a nonzero byte address is hung on the word at address /
                    // 2. When a word already has one, the new item is chained with addChild, so
                    // several can share one word; items at address 0 are not attached.
                    if (myAsserts is object)
                    {
                        foreach (var assertItem in myAsserts)
                        {
                            if (assertItem is object)
                            {
                                if (assertItem.address() != 0)
                                {
                                    // Byte address to word index: an assertion at byte 0x0104
                                    // lands on word 0x82.
                                    int sourcePos = assertItem.address() >> 1;
                                    if (ROM.get_getPicInstruction(sourcePos).assert is object)
                                        ROM.get_getPicInstruction(sourcePos).assert.addChild(assertItem);
                                    else
                                        ROM.get_getPicInstruction(sourcePos).assert = assertItem;
                                }
                            }
                        }
                    }
                    // Source lines go into the same assert slot as assertions and chain the same
                    // way, so clockInnerLoop's check before executing a word covers both.
                    if (mySourceLineModel is object)
                    {
                        foreach (var sourceLine in mySourceLineModel.SourceLines)
                        {
                            if (sourceLine is object)
                            {
                                if (sourceLine.address() != 0)
                                {
                                    int sourcePos = sourceLine.address() >> 1;
                                    if (ROM.get_getPicInstruction(sourcePos).assert is object)
                                        ROM.get_getPicInstruction(sourcePos).assert.addChild(sourceLine);
                                    else
                                        ROM.get_getPicInstruction(sourcePos).assert = sourceLine;
                                }
                            }
                        }
                    }
                    // Execution restarts at word 0, and the stack pointer is cleared after go()
                    // runs.
                    myPC = 0;
                    go();
                    myStackPointer = 0;
                }

                /// <summary>
                /// Fills the operand fields of one cached instruction from its raw word and, for
                /// two-word instructions, from decodeNext; it returns true only for those. At the
                /// end the raw opcode pattern is replaced by an index from
                /// lookupPIC18InstructionIndex, which is what clockInnerLoop switches on, so every
                /// comparison with a raw pattern must happen before that replacement.
                /// </summary>
                private bool preCompute(ref picInstruction decode, ref picInstruction decodeNext)
                {
                    bool bRet = false;
                    // A null record (the first pass of programROM) decodes nothing and asks for no
                    // skip.
                    if (decode is null)
                        return bRet;
                    picInstruction withBlock = decode;
                    int instruction = decode.instruction;
                    // withBlock is the same object as decode, so the opcode written here is the
                    // one the switch below tests.
                    withBlock.opcode = getOpcode(ref instruction);
                    switch (decode.opcode)
                    {
                        // RETFIE and RETURN keep bit 0 of the raw word as the fast flag: 0x0011 is
                        // RETFIE with fast restore of the shadow registers.
                        case 16:
                        case 18:
                            {
                                // RETFIE, RETURN
                                decode.fast = (decode.instruction & 1) != 0;
                                break;
                            }

                        // MOVLB keeps the 4-bit bank literal from the low nibble; it uses no file
                        // register, so the access flag is cleared.
                        case 256:
                            {
                                // MOVLB
                                decode.operand1 = decode.instruction & 15;
                                decode.operand2 = 0;
                                decode.accessRam = false;
                                break;
                            }

                        // Every pattern from isAByteOpcode and isAByteOpcode2 that getOpcode can
                        // return shares the destination/access/file decode.
                        case 512:
                        case 1024:
                        case 4096:
                        case 5120:
                        case 6144:
                        case 7168:
                        case 8192:
                        case 9216:
                        case 10240:
                        case 11264:
                        case 12288:
                        case 13312:
                        case 14336:
                        case 15360:
                        case 16384:
                        case 17408:
                        case 18432:
                        case 19456:
                        case 20480:
                        case 21504:
                        case 22528:
                        case 23552:
                        case 24576:
                        case 25088:
                        case 25600:
                        case 26112:
                        case 26624:
                        case 27136:
                        case 27648:
                        case 28160:
                            {
                                byteOrientatedInstructions(ref decode);
                                break;
                            }

                        // The literal group and the conditional branches share one decode because
                        // both carry their operand in the low byte.
                        case 2048:
                        case 2304:
                        case 2560:
                        case 2816:
                        case 3072:
                        case 3328:
                        case 3584:
                        case 3840:
                        case 57344:
                        case 57600:
                        case 57856:
                        case 58112:
                        case 58368:
                        case 58624:
                        case 58880:
                        case 59136:
                            {
                                literalOrientatedInstructions(ref decode);
                                break;
                            }

                        // Bit operations only. MOVFF has the same 0xF000 mask but is handled below
                        // as a two-word instruction.
                        case 28672:
                        case 32768:
                        case 36864:
                        case 40960:
                        case 45056:
                            {
                                bitOrientatedInstructions(ref decode);
                                break;
                            }

                        case 49152:
                        case 60416:
                        case 60672:
                        case 60928:
                        case 61184:
                            {
                                //  Multibyte Instructions
                                multiByteInstructions(ref decode, ref decodeNext);
                                // True makes programROM skip the following word, which
                                // multiByteInstructions has already consumed and marked with
                                // opcode 0.
                                bRet = true;
                                break;
                            }

                        // BRA and the 0xD800 pattern share the 11-bit offset decode.
                        case 53248:
                        case 55296:
                            {
                                relativeOrientatedInstructions(ref decode);
                                break;
                            }
                    }

                    // From here on the record's opcode is a dispatch index, not a bit pattern, so
                    // getOpcodeName and the isA tests no longer apply to it.
                    decode.opcode = PIC18FConstants.lookupPIC18InstructionIndex(decode.opcode);
                    return bRet;
                }

                /// <summary>
                /// Maps a raw opcode pattern, as returned by getOpcode, to its mnemonic. Both CALL
                /// patterns give "CALL", and patterns not listed give an empty string. It expects
                /// values from before the lookup in preCompute.
                /// </summary>
                private string getOpcodeName(ref int opcode)
                {
                    switch (opcode)
                    {
                        case 0:
                            {
                                return "NOP";
                            }

                        case 3:
                            {
                                return "SLEEP";
                            }

                        case 4:
                            {
                                return "CLRWDT";
                            }

                        case 5:
                            {
                                return "PUSH";
                            }

                        case 6:
                            {
                                return "POP";
                            }

                        case 7:
                            {
                                return "DAW";
                            }

                        case 8:
                            {
                                return "TBLRD";
                            }

                        case 9:
                            {
                                return "TBLRD_POST_INC";
                            }

                        case 10:
                            {
                                return "TBLRD_POST_DEC";
                            }

                        case 11:
                            {
                                return "TBLRD_PRE_INC";
                            }

                        case 12:
                            {
                                return "TBLWT";
                            }

                        case 13:
                            {
                                return "TBLWT_POST_INC";
                            }

                        case 14:
                            {
                                return "TBLWT_POST_DEC";
                            }

                        case 15:
                            {
                                return "TBLWT_PRE_INC";
                            }

                        case 16:
                            {
                                return "RETFIE";
                            }

                        case 18:
                            {
                                return "RETURN";
                            }

                        case 255:
                            {
                                return "RESET";
                            }

                        case 256:
                            {
                                return "MOVLB";
                            }

                        case 512:
                            {
                                return "MULWF";
                            }

                        case 1024:
                            {
                                return "DECF";
                            }

                        case 2048:
                            {
                                return "SUBLW";
                            }

                        case 2304:
                            {
                                return "IORLW";
                            }

                        case 2560:
                            {
                                return "XORLW";
                            }

                        case 2816:
                            {
                                return "ANDLW";
                            }

                        case 3072:
                            {
                                return "RETLW";
                            }

                        case 3584:
                            {
                                return "MOVLW";
                            }

                        case 3840:
                            {
                                return "ADDLW";
                            }

                        case 4096:
                            {
                                return "IORWF";
                            }

                        case 5120:
                            {
                                return "ANDWF";
                            }

                        case 6144:
                            {
                                return "XORWF";
                            }

                        case 7168:
                            {
                                return "COMF";
                            }

                        case 8192:
                            {
                                return "ADDWFC";
                            }

                        case 9216:
                            {
                                return "ADDWF";
                            }

                        case 10240:
                            {
                                return "INCF";
                            }

                        case 11264:
                            {
                                return "DECFSZ";
                            }

                        case 12288:
                            {
                                return "RRCF";
                            }

                        case 13312:
                            {
                                return "RLCF";
                            }

                        case 14336:
                            {
                                return "SWAPF";
                            }

                        case 15360:
                            {
                                return "INCFSZ";
                            }

                        case 16384:
                            {
                                return "RRNCF";
                            }

                        case 17408:
                            {
                                return "RLNCF";
                            }

                        case 18432:
                            {
                                return "INFSNZ";
                            }

                        case 19456:
                            {
                                return "DCFSNZ";
                            }

                        case 20480:
                            {
                                return "MOVF";
                            }

                        case 21504:
                            {
                                return "SUBFWB";
                            }

                        case 22528:
                            {
                                return "SUBWFB";
                            }

                        case 23552:
                            {
                                return "SUBWF";
                            }

                        case 24576:
                            {
                                return "CPFSLT";
                            }

                        case 25088:
                            {
                                return "CPFSEQ";
                            }

                        case 25600:
                            {
                                return "CPFSGT";
                            }

                        case 26112:
                            {
                                return "TSTFSZ";
                            }

                        case 26624:
                            {
                                return "SETF";
                            }

                        case 27136:
                            {
                                return "CLRF";
                            }

                        case 27648:
                            {
                                return "NEGF";
                            }

                        case 28160:
                            {
                                return "MOVWF";
                            }

                        case 28672:
                            {
                                return "BTG";
                            }

                        case 32768:
                            {
                                return "BSF";
                            }

                        case 36864:
                            {
                                return "BCF";
                            }

                        case 40960:
                            {
                                return "BTFSS";
                            }

                        case 45056:
                            {
                                return "BTFSC";
                            }

                        case 49152:
                            {
                                return "MOVFF";
                            }

                        case 53248:
                            {
                                return "BRA";
                            }

                        case 57344:
                            {
                                return "BZ";
                            }

                        case 57600:
                            {
                                return "BNZ";
                            }

                        case 57856:
                            {
                                return "BC";
                            }

                        case 58112:
                            {
                                return "BNC";
                            }

                        case 58368:
                            {
                                return "BOV";
                            }

                        case 58624:
                            {
                                return "BNOV";
                            }

                        case 58880:
                            {
                                return "BN";
                            }

                        case 59136:
                            {
                                return "BNN";
                            }

                        case 60416:
                        case 60672:
                            {
                                return "CALL";
                            }

                        case 60928:
                            {
                                return "LFSR";
                            }

                        case 61184:
                            {
                                return "GOTO";
                            }

                        default:
                            {
                                return "";
                            }
                    }
                }

                /// <summary>
                /// Pushes a word address. When the stack is already full the call does nothing, so
                /// that return address is lost; the by-reference argument is not modified.
                /// </summary>
                public void pushStack(ref int returnAddress)
                {
                    if (!myStackFull)
                    {
                        // The pointer moves before the store, so the first push goes to slot 1 and
                        // the pointer always names the top entry that the TOS registers read.
                        myStackPointer = myStackPointer + 1;
                        myStack[myStackPointer] = returnAddress;
                        // Full is set once the pointer reaches 31 and is cleared by popStack or by
                        // a write to STKPTR.
                        myStackFull = myStackPointer == 31;
                    }
                }

                /// <summary>
                /// Returns the top word address and lowers the pointer. With the pointer at 0 it
                /// sets the underflow flag and throws CallStackUnderflowed; clockInnerLoop catches
                /// that, shows a message and halts.
                /// </summary>
                public int popStack()
                {
                    if (myStackPointer == 0)
                    {
                        myStackUnderflow = true;
                        throw new CallStackUnderflowed();
                    }

                    int popStackRet = myStack[myStackPointer];
                    myStackPointer = myStackPointer - 1;
                    // Any successful pop leaves room for a push, so the full flag is cleared.
                    myStackFull = false;
                    return popStackRet;
                }

                /// <summary>
                /// The attribute stops the JIT from inlining or optimizing this method.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
                private void appendToPCFile()
                {
                    // Appends the current word PC as one text line to a fixed file, opening and
                    // closing the file on every call.
                    int fileNumber = FileSystem.FreeFile();
                    FileSystem.FileOpen(fileNumber, "c:\\jdoe\\PC.txt", OpenMode.Append);
                    FileSystem.PrintLine(fileNumber, myPC);
                    FileSystem.FileClose(fileNumber);
                }

                /// <summary>
                /// Returns a comma-separated text of five bytes read through the given RAM model
                /// with W in the second position.
                /// </summary>
                private object getState(ref picRAM ram)
                {
                    return ram.readRAM(3) + "," + regW + "," + ram.readRAM(4) + "," + ram.readRAM(10) + "," + ram.readRAM(124) + "," + ram.readRAM(121);
                }

                private void registerRX()
                {
                }

                /// <summary>
                /// Clears the 64-byte program-memory block that holds the table pointer, writing 0
                /// into its 32 words. For pointer 0x1234 the block starts at 0x1234 - 0x34 =
                /// 0x1200, word 0x900, so words 0x900-0x91F are zeroed.
                /// </summary>
                private void eraseFlash(ref picRAM ram)
                {
                    int flashAddress = myFlashPointerByteAddress;
                    // Byte addresses at or above 3145728 are left alone.
                    if (flashAddress >= 3145728)
                    {
                        return;
                    }

                    flashAddress = flashAddress - flashAddress % 64;
                    // The block start is a multiple of 64, so halving it to a word index is exact.
                    flashAddress = (int)Math.Round(flashAddress / 2d);
                    int i = 0;
                    do
                    {
                        myROM.set_instruction(flashAddress + i, 0);
                        i = i + 1;
                    }
                    while (i <= 31);
                }

                /// <summary>
                /// Writes the eight buffered table-write bytes as four program words into the block
                /// that ends at myCurrentflashAddress. For writes to bytes 0x100-0x107, the current
                /// address is 0x107 and the block starts at word (0x107 - 7) / 2 = 0x80.
                /// </summary>
                private void writeFlash(ref picRAM ram)
                {
                    int flashAddress = myCurrentflashAddress;
                    // Byte addresses at or above 3145728 are not written.
                    if (flashAddress >= 3145728)
                    {
                        return;
                    }

                    // When the last byte is at an odd address, as after eight writes starting on
                    // an even one, the halving is exact.
                    flashAddress = (int)Math.Round((flashAddress - 7) / 2d);
                    int i = 0;
                    do
                    {
                        checked
                        {
                            // Slot 7 holds the oldest byte, so word i takes myWriteFlashData[7 -
                            // 2i] as its low byte and the next newer byte as its high byte: word
                            // 0x80 gets the bytes written to 0x100 (low) and 0x101 (high).
                            myROM.set_instruction(flashAddress + i, myWriteFlashData[7 - (2 * i)] + 256 * myWriteFlashData[7 - (2 * i + 1)]);
                            i = i + 1;
                        }
                    }
                    while (i <= 3);
                }

                /// <summary>
                /// Turns an instruction's file operand into a RAM address. It picks the operand,
                /// applies access-bank or banked mapping, then redirects the indirect-register
                /// addresses to the address an FSR points at, updating that FSR for the pre/post
                /// forms. Each handler calls it once and uses the result for both its read and its
                /// write, so a read-modify-write through POSTINC0 steps FSR0 only once.
                /// </summary>
                public int calcRegister(ref picInstruction instruct, ref picRAM ram, [Optional, DefaultParameterValue(null)] ref object reg1)
                {
                    int calcRegisterRet = default;
                    int reg;

                    // A null selector picks operand2, the file operand of ordinary instructions.
                    // Any non-null selector picks operand1, which opMOVFF uses to resolve its
                    // source before resolving the destination with a null selector.
                    if (Information.IsNothing(RuntimeHelpers.GetObjectValue(reg1)))
                    {
                        reg = instruct.operand2;
                    }
                    else
                    {
                        reg = instruct.operand1;
                    }

                    int ramAddress;
                    // Access mode: operands below the partition are plain RAM 0..partition-1, and
                    // the rest of 0..255 map into the register region. With partition 128, operand
                    // 0x20 is RAM 0x20 and operand 0xE8 is 0xFE8 (WREG).
                    if (instruct.accessRam)
                    {
                        // Banked Area
                        if (reg < deviceAccessPartition)
                        {
                            ramAddress = reg;
                        }
                        // Map to ACCESS RAM
                        else if (reg < 256)
                        {
                            ramAddress = SFR_BASE + reg;
                        }

                        else
                        {
                            // Operands of 256 and above arrive only from MOVFF's 12-bit fields and
                            // are used unchanged.
                            ramAddress = reg;
                        }
                    }
                    else
                    {
                        // Banked mode prefixes the bank: bank 3 with operand 0x45 gives 0x345.
                        // opMOVFF sets the bank to 0 so this path returns its 12-bit operands as
                        // given.
                        ramAddress = checked(256 * myCurrentBank + reg);
                    } // banked register model

                    int ramFileAddress = ramAddress;
                    // Only the register region needs more work. The five indirect-register
                    // addresses of each FSR are replaced by the address that FSR selects, so the
                    // caller's readRAM or writeRAM reaches the target byte, not the register slot.
                    if (ramFileAddress < SFR_BASE)
                    {
                    }
                    else
                    {
                        // INDF, POSTINC, POSTDEC, PREINC, PLUSW
                        if (ramFileAddress == 4079 | ramFileAddress == 4079)
                        {
                            // Plain INDFn uses the FSR as it stands and leaves it unchanged.
                            ramAddress = myFSR0; // INDF
                        }
                        else if (ramFileAddress == 4071) // INDF1
                        {
                            ramAddress = myFSR1;
                        }
                        else if (ramFileAddress == 4063) // INDF2
                        {
                            ramAddress = myFSR2;
                        }
                        else if (ramFileAddress == 4075) // PLUSW0 
                        {
                            // PLUSWn adds W as a signed byte and wraps in 12 bits: FSR0 = 0x100
                            // with W = 0xFE (-2) gives 0x0FE; the FSR itself is not changed.
                            ramAddress = checked(myFSR0 + signedW) & 4095;
                        }
                        else if (ramFileAddress == 4067) // PLUSW1
                        {
                            ramAddress = checked(myFSR1 + signedW) & 4095;
                        }
                        else if (ramFileAddress == 4059) // PLUSW2
                        {
                            ramAddress = checked(myFSR2 + signedW) & 4095;
                        }
                        else if (ramFileAddress == 4076) // PREINC0
                        {
                            // Pre-increment steps the FSR first and wraps, so FSR0 = 0xFFF gives
                            // address 0x000 and leaves FSR0 at 0.
                            myFSR0 = checked(myFSR0 + 1) & 4095;
                            ramAddress = myFSR0;
                        }
                        else if (ramFileAddress == 4068) // PREINC1
                        {
                            myFSR1 = checked(myFSR1 + 1) & 4095;
                            ramAddress = myFSR1;
                        }
                        else if (ramFileAddress == 4060) // PREINC2
                        {
                            myFSR2 = checked(myFSR2 + 1) & 4095;
                            ramAddress = myFSR2;
                        }
                        else if (ramFileAddress == 4078) // POSTINC0
                        {
                            // Post-increment returns the old FSR value and leaves the pointer one
                            // higher for the next access.
                            ramAddress = myFSR0;
                            myFSR0 = checked(myFSR0 + 1) & 4095;
                        }
                        else if (ramFileAddress == 4070) // POSTINC1
                        {
                            ramAddress = myFSR1;
                            myFSR1 = checked(myFSR1 + 1) & 4095;
                        }
                        else if (ramFileAddress == 4062) // POSTINC2
                        {
                            ramAddress = myFSR2;
                            myFSR2 = checked(myFSR2 + 1) & 4095;
                        }
                        else if (ramFileAddress == 4077) // POSTDEC0
                        {
                            // Post-decrement returns the old value; (0 - 1) & 4095 is 4095, so a
                            // pointer at 0 wraps to the top of data space.
                            ramAddress = myFSR0;
                            myFSR0 = checked(myFSR0 - 1) & 4095;
                        }
                        else if (ramFileAddress == 4069) // POSTDEC1
                        {
                            ramAddress = myFSR1;
                            myFSR1 = checked(myFSR1 - 1) & 4095;
                        }
                        else if (ramFileAddress == 4061) // POSTDEC2
                        {
                            ramAddress = myFSR2;
                            myFSR2 = checked(myFSR2 - 1) & 4095;
                        }
                    }

                    calcRegisterRet = ramAddress;
                    return calcRegisterRet;
                }

                /// <summary>
                /// W as a two's-complement byte for PLUSW addressing: 200 gives 200 - 256 = -56,
                /// and 100 stays 100.
                /// </summary>
                public int signedW
                {
                    get
                    {
                        int signedWRet = default;
                        if (regW >= 128)
                        {
                            signedWRet = regW - 256;
                        }
                        else
                        {
                            signedWRet = regW;
                        }

                        return signedWRet;
                    }
                }

                /// <summary>
                /// Adds the literal to W and updates all five flags; one word, one clock. W = 0x8F
                /// plus k = 0x71: the nibbles F + 1 carry, so DC is set; the sum 0x100 sets C; the
                /// masked result 0 sets Z; N is clear; OV is clear because the operands differ in
                /// sign.
                /// </summary>
                private int opADDLW(ref picInstruction decode, ref picRAM ram)
                {
                    int kLiteral = decode.operand1;
                    myPC = checked(myPC + 1);
                    // DC is set when the two low nibbles add past 15, i.e. a carry out of bit 3.
                    DC = ((checked((regW & 15) + (kLiteral & 15)) & 240) != 0);
                    // Overflow is computed from the operands before W is overwritten; the sum
                    // itself follows.
                    OVAdd(kLiteral, regW, 0);
                    kLiteral = checked(regW + kLiteral);
                    C = ((kLiteral & 256) != 0);
                    N = ((kLiteral & 128) != 0);
                    kLiteral = kLiteral & 255;
                    Z = (kLiteral == 0);
                    regW = kLiteral;
                    return 1;
                }

                /// <summary>
                /// AND of W with the literal. Only Z and N change; C, DC and OV keep their earlier
                /// values.
                /// </summary>
                private int opANDLW(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    int lAND = regW & decode.operand1;
                    Z = (lAND == 0);
                    N = ((lAND & 128) != 0);
                    regW = lAND;
                    return 1;
                }

                /// <summary>
                /// Inclusive OR of W with the literal; only Z and N are updated.
                /// </summary>
                private int opIORLW(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    int lOR = regW | decode.operand1;
                    Z = (lOR == 0);
                    N = ((lOR & 128) != 0);
                    regW = lOR;
                    return 1;
                }

                /// <summary>
                /// Exclusive OR of W with the literal; only Z and N are updated. k = 0xFF inverts
                /// W.
                /// </summary>
                private int opXORLW(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    int lXOR = regW ^ decode.operand1;
                    Z = (lXOR == 0);
                    N = ((lXOR & 128) != 0);
                    regW = lXOR;
                    return 1;
                }

                /// <summary>
                /// Loads FSR 0, 1 or 2 with the 12-bit value decoded from both words and moves the
                /// PC past the second word itself. Any other FSR number changes no pointer but
                /// still costs two words and two clocks.
                /// </summary>
                private int opLFSR(ref picInstruction decode)
                {
                    myPC = checked(myPC + 2);
                    switch (decode.operand1)
                    {
                        case 0:
                            {
                                myFSR0 = decode.operand2;
                                break;
                            }

                        case 1:
                            {
                                myFSR1 = decode.operand2;
                                break;
                            }

                        case 2:
                            {
                                myFSR2 = decode.operand2;
                                break;
                            }
                    }

                    return 2;
                }

                /// <summary>
                /// Sets the bank from the low nibble of the literal; no flags change.
                /// </summary>
                private int opMOVLB(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    myCurrentBank = decode.operand1 & 15;
                    return 1;
                }

                /// <summary>
                /// Multiplies the literal by W into PRODH (4084) and PRODL (4083) without touching
                /// flags or W. 0xFF * 0xFF = 0xFE01 gives PRODH 0xFE and PRODL 0x01.
                /// </summary>
                private int opMULLW(ref picInstruction decode, ref picRAM ram)
                {
                    int prod;
                    myPC = checked(myPC + 1);
                    prod = checked(decode.operand1 * regW);
                    writeRAM(4084, prod / 256 & 255);
                    writeRAM(4083, prod & 255);
                    return 1;
                }

                /// <summary>
                /// Computes literal minus W into W, with C meaning "no borrow". k = 0x10 with W =
                /// 0x20 gives -0x10: C is cleared, W becomes 0xF0 and N is set; DC stays set
                /// because the low nibbles 0 - 0 do not borrow.
                /// </summary>
                private int opSUBLW(ref picInstruction decode, ref picRAM ram)
                {
                    int kLiteral = decode.operand1;
                    myPC = checked(myPC + 1);
                    // DC is cleared only when the literal's low nibble is smaller than W's, i.e. a
                    // borrow out of bit 4.
                    DC = checked((kLiteral & 15) - (regW & 15)) >= 0;
                    OVSub(kLiteral, regW, 0);
                    kLiteral = checked(kLiteral - regW);
                    // A negative difference is folded back into 0..255 by adding 256, and C is
                    // cleared to show the borrow.
                    if (kLiteral < 0)
                    {
                        C = false;
                        kLiteral = checked(256 + kLiteral);
                    }
                    else
                        C = true;
                    Z = kLiteral == 0;
                    N = ((kLiteral & 128) != 0);
                    regW = kLiteral;
                    return 1;
                }

                /// <summary>
                /// Swaps the nibbles of a file register without touching flags: 0xA5 becomes 0x5A.
                /// The destination bit chooses between W and the register.
                /// </summary>
                private int opSWAPF(ref picInstruction decode, ref picRAM ram)
                {
                    int temp;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    temp = readRAM(address);
                    // Shifting left by 4 can reach bit 11, so the mask keeps the swapped byte
                    // only.
                    temp = (temp >> 4 | temp << 4) & 255;
                    if (decode.operand1 == 0)
                    {
                        regW = temp;
                    }
                    else
                    {
                        writeRAM(address, temp);
                    }

                    return 1;
                }

                /// <summary>
                /// Rotates right through carry as a 9-bit value (the RRCF pattern). With C = 1 and
                /// f = 0x02 the value 0x102 shifts to 0x81, C takes the old bit 0 (0), and N is
                /// set.
                /// </summary>
                private int opRRF(ref picInstruction decode, ref picRAM ram)
                {
                    int temp;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    temp = readRAM(address);
                    if (C)
                    {
                        temp = temp | 256;
                    }

                    C = ((temp & 1) != 0);
                    temp = temp >> 1;
                    N = ((temp & 128) != 0);
                    Z = (temp == 0);
                    if (decode.operand1 == 0)
                    {
                        regW = temp;
                    }
                    else
                    {
                        writeRAM(address, temp);
                    }

                    return 1;
                }

                /// <summary>
                /// Rotates left through carry (the RLCF pattern). f = 0x80 with C = 0 shifts to
                /// 0x100: C becomes 1 and the stored byte 0 sets Z.
                /// </summary>
                private int opRLF(ref picInstruction decode, ref picRAM ram)
                {
                    int temp;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    temp = readRAM(address) << 1;
                    if (C)
                    {
                        temp = temp | 1;
                    }

                    C = ((temp & 256) != 0);
                    temp = temp & 255;
                    N = ((temp & 128) != 0);
                    Z = (temp == 0);
                    if (decode.operand1 == 0)
                    {
                        regW = temp;
                    }
                    else
                    {
                        writeRAM(address, temp);
                    }

                    return 1;
                }

                /// <summary>
                /// Adds W, the file register and the carry flag. W = 0xFF, f = 0x00, C = 1: DC from
                /// 1 + 15 + 0 = 16, the sum 0x100 sets C, the result 0 sets Z, and OV is clear
                /// because the operands differ in sign.
                /// </summary>
                private int opADDWFC(ref picInstruction decode, ref picRAM ram)
                {
                    int reg1;
                    int Carry = 0;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg1 = readRAM(address);
                    if (C)
                    {
                        Carry = 1;
                    }

                    DC = ((checked(Carry + (regW & 15) + (reg1 & 15)) & 240) != 0);
                    OVAdd(reg1, regW, Carry);
                    reg1 = checked(reg1 + regW + Carry);
                    C = ((reg1 & 256) != 0);
                    N = ((reg1 & 128) != 0);
                    reg1 = reg1 & 255;
                    Z = (reg1 == 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(address, reg1);
                    }

                    return 1;
                }

                /// <summary>
                /// Computes the file register minus W, with C meaning "no borrow" and DC meaning no
                /// borrow from the low nibble. f = 0x05 with W = 0x05 gives 0, with Z and C set.
                /// </summary>
                private int opSUBWF(ref picInstruction decode, ref picRAM ram)
                {
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    int reg1 = readRAM(address);
                    myPC = checked(myPC + 1);
                    DC = checked((reg1 & 15) - (regW & 15)) >= 0;
                    OVSub(reg1, regW, 0);
                    reg1 = checked(reg1 - regW);
                    if (reg1 < 0)
                    {
                        C = false;
                        reg1 = checked(256 + reg1);
                    }
                    else
                        C = true;
                    Z = reg1 == 0;
                    N = ((reg1 & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(address, reg1);
                    }

                    return 1;
                }

                /// <summary>
                /// Sets one bit of a file register with a read-modify-write; no flags change.
                /// </summary>
                private int opBSF(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    writeRAM(address, readRAM(address) | 1 << decode.operand1);
                    return 1;
                }

                /// <summary>
                /// Clears one bit: the shift binds tighter than XOR, so the mask is 255 ^ (1
                /// &lt;&lt; b), e.g. b = 3 gives 0xF7.
                /// </summary>
                private int opBCF(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    writeRAM(address, readRAM(address) & (255 ^ 1 << decode.operand1));
                    return 1;
                }

                /// <summary>
                /// Skips the next word when the bit is set. The skip adds 2 words and reports 2
                /// clocks; when the skipped instruction is a two-word one, the PC lands on its
                /// second word, which runs as a NOP.
                /// </summary>
                private int opBTFSS(ref picInstruction decode, ref picRAM ram)
                {
                    object selector = null;
                    int result = readRAM(calcRegister(ref decode, ref ram, ref selector)) & 1 << decode.operand1;
                    if (result == 0)
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                    else
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                }

                /// <summary>
                /// Adds W to the file register and updates all five flags. W = 0x70 with f = 0x20
                /// gives 0x90: OV is set (two positive operands, negative result), N is set, and C
                /// is clear.
                /// </summary>
                private int opADDWF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg1;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg1 = readRAM(address);
                    DC = ((checked((regW & 15) + (reg1 & 15)) & 240) != 0);
                    OVAdd(reg1, regW, 0);
                    reg1 = checked(regW + reg1);
                    C = ((reg1 & 256) != 0);
                    N = ((reg1 & 128) != 0);
                    reg1 = reg1 & 255;
                    Z = (reg1 == 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(address, reg1);
                    }

                    return 1;
                }

                /// <summary>
                /// Decrements a file register. OV is set only when decrementing 0x80 to 0x7F. DC is
                /// cleared when the low nibble was 0 (0x10 becomes 0x0F with a borrow). C is
                /// cleared only for 0 → 0xFF.
                /// </summary>
                private int opDECF(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    int result = readRAM(address);
                    OV_ = result == 128;
                    DC = checked((result & 15) - 1) >= 0;
                    result = checked(result - 1);
                    if (result < 0)
                    {
                        C = false;
                        result = checked(256 + result);
                    }
                    else
                        C = true;
                    Z = result == 0;
                    N = ((result & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = result;
                    }
                    else
                    {
                        writeRAM(address, result);
                    }

                    return 1;
                }

                /// <summary>
                /// Increments a file register. 0xFF becomes 0 with C, Z and DC set; 0x7F becomes
                /// 0x80 with OV and N set; DC is set whenever the low nibble was 0xF.
                /// </summary>
                private int opINCF(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    int result = readRAM(address);
                    DC = ((checked(1 + (result & 15)) & 240) != 0);
                    OV_ = result == 127;
                    result = checked(1 + result);
                    C = ((result & 256) != 0);
                    N = ((result & 128) != 0);
                    result = result & 255;
                    Z = (result == 0);
                    if (decode.operand1 == 0)
                    {
                        regW = result;
                    }
                    else
                    {
                        writeRAM(address, result);
                    }

                    return 1;
                }

                /// <summary>
                /// Rotates left without carry: bit 7 re-enters at bit 0, so 0x81 becomes 0x03. No
                /// flags change.
                /// </summary>
                private int opRLNCF(ref picInstruction decode, ref picRAM ram)
                {
                    int temp;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    temp = readRAM(address);
                    if ((temp & 128) != 0)
                    {
                        temp = checked((temp << 1) + 1);
                    }
                    else
                    {
                        temp = temp << 1;
                    }

                    if (decode.operand1 == 0)
                    {
                        regW = temp & 255;
                    }
                    else
                    {
                        writeRAM(address, temp & 255);
                    }

                    return 1;
                }

                /// <summary>
                /// Rotates right without carry: bit 0 re-enters at bit 7, so 0x01 becomes 0x80. No
                /// flags change.
                /// </summary>
                private int opRRNCF(ref picInstruction decode, ref picRAM ram)
                {
                    int temp;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    temp = readRAM(address);
                    if ((temp & 1) != 0)
                    {
                        temp = checked((temp >> 1) + 128);
                    }
                    else
                    {
                        temp = temp >> 1;
                    }

                    if (decode.operand1 == 0)
                    {
                        regW = temp;
                    }
                    else
                    {
                        writeRAM(address, temp);
                    }

                    return 1;
                }

                /// <summary>
                /// Multiplies the file register by W into PRODH and PRODL without flags. 0x10 *
                /// 0x20 = 0x200 gives PRODH 0x02 and PRODL 0x00; with byte operands the product is
                /// at most 0xFE01, so prod &gt;&gt; 8 fits a byte.
                /// </summary>
                private int opMULWF(ref picInstruction decode, ref picRAM ram)
                {
                    int prod;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    prod = readRAM(calcRegister(ref decode, ref ram, ref selector));
                    prod = checked(prod * regW);
                    writeRAM(4084, prod >> 8);
                    writeRAM(4083, prod & 255);
                    return 1;
                }

                /// <summary>
                /// Exclusive OR of W with the file register; only Z and N change, and the
                /// destination bit chooses W or the register.
                /// </summary>
                private int opXORWF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg = readRAM(address) ^ regW;
                    Z = (reg == 0);
                    N = ((reg & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg;
                    }
                    else
                    {
                        writeRAM(address, reg);
                    }

                    return 1;
                }

                /// <summary>
                /// Inclusive OR of W with the file register; only Z and N change.
                /// </summary>
                private int opIORWF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg = readRAM(address) | regW;
                    Z = (reg == 0);
                    N = ((reg & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg;
                    }
                    else
                    {
                        writeRAM(address, reg);
                    }

                    return 1;
                }

                /// <summary>
                /// Complements a file register: 0x0F becomes 0xF0 and sets N. Only Z and N change.
                /// </summary>
                private int opCOMF(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    int result = readRAM(address) ^ 255;
                    Z = result == 0;
                    N = ((result & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = result;
                    }
                    else
                    {
                        writeRAM(address, result);
                    }

                    return 1;
                }

                /// <summary>
                /// AND of W with the file register; only Z and N change, and d = 0 leaves the file
                /// register untouched.
                /// </summary>
                private int opANDWF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg = readRAM(address) & regW;
                    Z = (reg == 0);
                    N = ((reg & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg;
                    }
                    else
                    {
                        writeRAM(address, reg);
                    }

                    return 1;
                }

                /// <summary>
                /// Stores W into the resolved register, possibly through an FSR; flags are
                /// untouched.
                /// </summary>
                private int opMOVWF(ref picInstruction decode, ref picRAM ram)
                {
                    int address = default;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    address = calcRegister(ref decode, ref ram, ref selector);
                    writeRAM(address, regW);
                    return 1;
                }

                /// <summary>
                /// Branches when C is clear. The offset byte is a signed word count from the next
                /// word: operand 0xFE gives PC + 1 - 2, one word back. Both outcomes report 2
                /// clocks.
                /// </summary>
                private int opBNC(ref picInstruction decode, ref picRAM ram)
                {
                    if (!C)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + decode.operand1 - 256);
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when N is set, using the same signed byte offset from the next word.
                /// </summary>
                private int opBN(ref picInstruction decode, ref picRAM ram)
                {
                    if (N)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + decode.operand1 - 256);
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when N is clear; operand 0x05 moves to PC + 6.
                /// </summary>
                private int opBNN(ref picInstruction decode, ref picRAM ram)
                {
                    if (!N)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + decode.operand1 - 256);
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when OV is clear; 128 and above count backwards.
                /// </summary>
                private int opBNOV(ref picInstruction decode, ref picRAM ram)
                {
                    if (!OV_)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + decode.operand1 - 256);
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when Z is clear. A typical loop uses a negative byte such as 0xFB,
                /// giving PC + 1 - 5.
                /// </summary>
                private int opBNZ(ref picInstruction decode, ref picRAM ram)
                {
                    if (!Z)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + decode.operand1 - 256);
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }

                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when Z is set. Operand 0xFF gives PC + 1 - 1, the branch itself, so the
                /// loop spins until Z changes.
                /// </summary>
                private int opBZ(ref picInstruction decode, ref picRAM ram)
                {
                    if (Z)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + (decode.operand1 - 256));
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }

                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when OV is set, otherwise falls through one word; both outcomes cost 2
                /// clocks.
                /// </summary>
                private int opBOV(ref picInstruction decode, ref picRAM ram)
                {
                    if (OV_)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + (decode.operand1 - 256));
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }

                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Branches when C is set; operand 0x80 is the most negative offset, PC + 1 - 128.
                /// </summary>
                private int opBC(ref picInstruction decode, ref picRAM ram)
                {
                    if (C)
                    {
                        if (decode.operand1 >= 128)
                        {
                            myPC = checked(myPC + 1 + (decode.operand1 - 256));
                        }
                        else
                        {
                            myPC = checked(myPC + 1 + decode.operand1);
                        }
                    }

                    else
                    {
                        myPC = checked(myPC + 1);
                    }

                    return 2;
                }

                /// <summary>
                /// Writes 0 to the register and sets Z; N and the other flags keep their earlier
                /// values.
                /// </summary>
                private int opCLRF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    writeRAM(reg, 0);
                    Z = true;
                    return 1;
                }

                /// <summary>
                /// Writes 255 to the register; no flags change.
                /// </summary>
                private int opSETF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    writeRAM(reg, 255);
                    return 1;
                }

                /// <summary>
                /// Toggles one bit with XOR; the shift binds tighter, so bit 2 of 0x05 turns it
                /// into 0x01. The result stays in registerValue.
                /// </summary>
                private int opBTG(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    myPC = checked(myPC + 1);
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    registerValue = readRAM(reg) ^ 1 << decode.operand1;
                    writeRAM(reg, registerValue);
                    return 1;
                }

                /// <summary>
                /// Loads W with the literal; no flags change.
                /// </summary>
                private int opMOVLW(ref picInstruction decode)
                {
                    myPC = checked(myPC + 1);
                    regW = decode.operand1;
                    return 1;
                }

                /// <summary>
                /// Copies a file register to W or back onto itself and updates Z and N. Writing
                /// back with d = 1 is a plain flag test of the register.
                /// </summary>
                private int opMOVF(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    if (reg == 4089) // PCL
                    {
                        // Reading PCL latches the upper bytes of the current byte address into
                        // myPCLATH. For myPC = 0x123 (byte 0x246) the latch becomes 0x200, so
                        // PCLATH then reads 0x02 and a later PCL write of 0x80 jumps to word
                        // 0x140.
                        myPCLATH = (myPC << 1) & 16776960;
                    }

                    myPC = checked(myPC + 1);
                    registerValue = readRAM(reg);
                    Z = (registerValue == 0);
                    N = ((registerValue & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = registerValue;
                    }
                    else
                    {
                        writeRAM(reg, registerValue);
                    }

                    return 1;
                }

                /// <summary>
                /// Copies between two full 12-bit addresses. The bank is forced to 0 for both
                /// resolutions so banked mapping leaves the operands unchanged, then restored. The
                /// PC moves one word only; the second word, opcode 0, then runs as a NOP, so the
                /// copy spans two passes plus the returned 2 clocks.
                /// </summary>
                private int opMOVFF(ref picInstruction decode, ref picRAM ram)
                {
                    int source;
                    int destination;
                    int temp;
                    temp = myCurrentBank;
                    myCurrentBank = 0;
                    object selector = true;
                    source = calcRegister(ref decode, ref ram, ref selector);
                    if (source == 4089) // PCL
                    {
                        myPCLATH = (myPC << 1) & 16776960;
                    }

                    myPC = checked(myPC + 1);
                    selector = null;
                    destination = calcRegister(ref decode, ref ram, ref selector);
                    registerValue = readRAM(source);
                    writeRAM(destination, registerValue);
                    myCurrentBank = temp;
                    return 2;
                }

                /// <summary>
                /// Jumps to the 20-bit word target; the second word is never fetched.
                /// </summary>
                private int opGOTO(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = decode.operand1;
                    return 2;
                }

                /// <summary>
                /// Exposes the bank value used by banked addressing; the setter stores the value
                /// without masking, unlike MOVLB, which keeps 4 bits.
                /// </summary>
                public int Bank
                {
                    get
                    {
                        return myCurrentBank;
                    }

                    set
                    {
                        myCurrentBank = value;
                    }
                }

                /// <summary>
                /// Signed overflow for A + B + C, where the parameter C is the integer carry-in and
                /// hides the C flag field. Only operands of equal sign can overflow: 0x70 + 0x20
                /// gives 0x90, which changes bit 7, so OV is set.
                /// </summary>
                private void OVAdd(int A, int B, int C)
                {
                    if ((A & 128) == (B & 128))
                    {
                        OV_ = !((checked(A + B + C) & 128) == (A & 128));
                    }

                    else
                    {
                        OV_ = false;
                    }
                }

                /// <summary>
                /// Signed overflow for A - (B + C). Only operands of opposite sign can overflow:
                /// 0x80 - 0x01 gives 0x7F, whose sign differs from A, so OV is set.
                /// </summary>
                private void OVSub(int A, int B, int C)
                {
                    if (!((A & 128) == (B & 128)))
                    {
                        OV_ = !((checked(A - (B + C)) & 128) == (A & 128));
                    }

                    else
                    {
                        OV_ = false;
                    }
                }

                /// <summary>
                /// Subtracts W and the borrow from the file register; the borrow is 1 when C is
                /// clear. f = 0x10, W = 0x0F, C = 0 gives 0x10 - 0x10 = 0, setting Z and C.
                /// </summary>
                private int opSUBWFB(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    int Carry = 0;
                    if (!C)
                    {
                        Carry = 1;
                    }

                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg = readRAM(address);
                    myPC = checked(myPC + 1);
                    DC = checked((reg & 15) - ((regW + Carry) & 15)) >= 0;
                    OVSub(reg, regW, Carry);
                    reg = checked(reg - (regW + Carry));
                    if (reg < 0)
                    {
                        C = false;
                        reg = checked(256 + reg);
                    }
                    else
                        C = true;
                    Z = reg == 0;
                    N = ((reg & 128) != 0);
                    if (decode.operand1 == 0)
                    {
                        regW = reg;
                    }
                    else
                    {
                        writeRAM(address, reg);
                    }

                    return 1;
                }

                /// <summary>
                /// Subtracts the file register and the borrow from W; the borrow is 1 when C is
                /// clear. W = 0x05, f = 0x03, C = 1 gives 2; with C = 0 it gives 1. C is set
                /// whenever the difference is not negative.
                /// </summary>
                private int opSUBFWB(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    int Carry = 0;
                    myPC = checked(myPC + 1);
                    if (!C)
                    {
                        Carry = 1;
                    }

                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    reg = readRAM(address);
                    OVAdd(regW, reg, Carry);
                    DC = checked((regW & 15) - ((reg + Carry) & 15)) >= 0;
                    reg = checked(regW - (reg + Carry));
                    int lSUB = reg & 255;
                    N = lSUB >= 128;
                    C = reg >= 0;
                    Z = lSUB == 0;
                    if (decode.operand1 == 0)
                    {
                        regW = lSUB;
                    }
                    else
                    {
                        writeRAM(address, lSUB);
                    }

                    return 1;
                }

                /// <summary>
                /// Calls a subroutine. The address is stored in picMod.globalLastCallAddress, the
                /// return address skips both words of the CALL, and with the fast flag W, the flags
                /// and the bank are saved to the shadow set. On a full stack the push is dropped,
                /// and the jump still happens.
                /// </summary>
                private int opCALL(ref picInstruction decode, ref picRAM ram)
                {
                    picMod.globalLastCallAddress = myPC;
                    int argreturnAddress = checked(myPC + 2);
                    pushStack(ref argreturnAddress);
                    if (decode.fast)
                    {
                        regShadowW = regW;
                        regShadowSTATUS_C = C;
                        regShadowSTATUS_Z = Z;
                        regShadowSTATUS_DC = DC;
                        regShadowSTATUS_N = N;
                        regShadowSTATUS_OV = OV_;
                        regShadowBSR = myCurrentBank;
                    }

                    myPC = decode.operand1;
                    return 2;
                }

                /// <summary>
                /// Relative call. The return address is the next word, and the 11-bit offset is
                /// signed: 0x7FE gives PC + 1 - 2, one word back.
                /// </summary>
                private int opRCALL(ref picInstruction decode, ref picRAM ram)
                {
                    picMod.globalLastCallAddress = myPC;
                    int argreturnAddress = checked(myPC + 1);
                    pushStack(ref argreturnAddress);
                    if (decode.operand1 >= 1024)
                    {
                        myPC = checked(myPC + 1 + (decode.operand1 - 2048));
                    }
                    else
                    {
                        myPC = checked(myPC + 1 + decode.operand1);
                    }

                    return 2;
                }

                /// <summary>
                /// Pops the return address; with the fast flag it restores W, the flags and the
                /// bank from the shadow set. An empty stack throws from popStack.
                /// </summary>
                private int opRETURN(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = popStack();
                    if (decode.fast)
                    {
                        regW = regShadowW;
                        C = regShadowSTATUS_C;
                        Z = regShadowSTATUS_Z;
                        DC = regShadowSTATUS_DC;
                        N = regShadowSTATUS_N;
                        OV_ = regShadowSTATUS_OV;
                        myCurrentBank = regShadowBSR;
                    }

                    return 2;
                }

                /// <summary>
                /// Advances past PUSH first, so the new top of stack is the address of the
                /// following instruction.
                /// </summary>
                private int opPush(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    pushStack(ref myPC);
                    return 1;
                }

                /// <summary>
                /// Resets through resetCPU; the returned 0 lets the next pass fetch immediately.
                /// </summary>
                private int opReset(ref picInstruction decode, ref picRAM ram)
                {
                    resetCPU();
                    return default;
                }

                /// <summary>
                /// Discards the top of stack and moves on one word; popping an empty stack throws.
                /// </summary>
                private int opPop(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    popStack();
                    return 1;
                }

                /// <summary>
                /// Returns from an interrupt: it pops the PC, re-enables interrupts to match how
                /// they were entered, and with the fast flag restores the shadow set. With
                /// priorities on, a high-priority entry cleared GIE, so GIE is set again; a
                /// low-priority entry cleared only GIEL and left GIE set, so GIEL is set again.
                /// </summary>
                private int opRETFIE(ref picInstruction decode, ref picRAM ram)
                {
                    myInterrupted = false;
                    if (myInterruptDepth > 2)
                    {
                        Interaction.MsgBox("ERROR with return from interrupt - unbalanced stack");
                    }

                    myInterruptDepth = 0;
                    myPC = popStack();
                    var pic18Interrupt = (belnonor.componentImpl.PICMICROS.interruptControl.PIC18InterruptController)interrupt;
                    if (pic18Interrupt.prioritiesEnabled)
                    {
                        bool gie;
                        gie = pic18Interrupt.GIE;
                        if (gie)
                        {
                            pic18Interrupt.GIEL = true;
                        }

                        else
                        {
                            pic18Interrupt.setGIE(true, myPC);
                        }
                    }

                    else
                    {
                        this.interrupt.setGIE(true, myPC);
                    }

                    if (decode.fast)
                    {
                        regW = regShadowW;
                        C = regShadowSTATUS_C;
                        Z = regShadowSTATUS_Z;
                        DC = regShadowSTATUS_DC;
                        N = regShadowSTATUS_N;
                        OV_ = regShadowSTATUS_OV;
                        myCurrentBank = regShadowBSR;
                    }

                    compare();
                    return 2;
                }

                /// <summary>
                /// Loads W with the literal and pops the return address, as a table lookup by
                /// computed call would need.
                /// </summary>
                private int opRETLW(ref picInstruction decode, ref picRAM ram)
                {
                    regW = decode.operand1;
                    myPC = popStack();
                    return 2;
                }

                /// <summary>
                /// Sets the PD and TO flags in RCON; no other state changes.
                /// </summary>
                private int opCLRWDT(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    RCON_PD = true;
                    RCON_TO = true;
                    return 1;
                }

                /// <summary>
                /// Marks the core asleep after moving the PC on, so execution resumes at the next
                /// word once the interrupt controller wakes it.
                /// </summary>
                private int opSLEEP(ref picInstruction decode, ref picRAM ram)
                {
                    myPC = checked(myPC + 1);
                    RCON_PD = false;
                    RCON_TO = true;
                    asleep = true;
                    return 1;
                }

                /// <summary>
                /// Decrements and skips the next word when the result is 0; no flags change. 1
                /// becomes 0 and skips; 0 wraps to 255 and does not skip.
                /// </summary>
                private int opDECFSZ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    int reg1 = checked(readRAM(reg) - 1);
                    if (reg1 < 0)
                    {
                        reg1 = 255;
                    }

                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(reg, reg1);
                    }

                    if (reg1 == 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                }

                /// <summary>
                /// Decrements and skips when the result is not 0. Only a start value of 1 falls
                /// through.
                /// </summary>
                private int opDCFSNZ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    int reg1 = checked(readRAM(reg) - 1);
                    if (reg1 < 0)
                    {
                        reg1 = 255;
                    }

                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(reg, reg1);
                    }

                    if (reg1 != 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                }

                /// <summary>
                /// Increments with 8-bit wrap and skips when the result is 0, so only 255 skips; no
                /// flags change.
                /// </summary>
                private int opINCFSZ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    int reg1 = checked(readRAM(reg) + 1) & 255;
                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(reg, reg1);
                    }

                    if (reg1 == 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                }

                /// <summary>
                /// Increments and skips when the result is not 0; 255 wraps to 0 and falls through.
                /// </summary>
                private int opINCFSNZ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = calcRegister(ref decode, ref ram, ref selector);
                    int reg1 = checked(readRAM(reg) + 1) & 255;
                    if (decode.operand1 == 0)
                    {
                        regW = reg1;
                    }
                    else
                    {
                        writeRAM(reg, reg1);
                    }

                    if (reg1 != 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                }

                /// <summary>
                /// Skips the next word when the bit is clear; the result of the AND is the masked
                /// bit, not a 0/1 value.
                /// </summary>
                private int opBTFSC(ref picInstruction decode, ref picRAM ram)
                {
                    object selector = null;
                    int result = readRAM(calcRegister(ref decode, ref ram, ref selector)) & 1 << decode.operand1;
                    if (result == 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }
                    else
                    {
                        myPC = checked(myPC + 1);
                        return 1;
                    }
                }

                /// <summary>
                /// Negates a file register in place by inverting and adding 1. 0x01 becomes 0xFF
                /// with N set and C clear; 0x80 stays 0x80 with OV set; 0 stays 0 with C, Z and DC
                /// set.
                /// </summary>
                private int opNEGF(ref picInstruction decode, ref picRAM ram)
                {
                    int regValue;
                    int resINV;
                    int resNEG;
                    object selector = null;
                    int address = calcRegister(ref decode, ref ram, ref selector);
                    regValue = readRAM(address);
                    resINV = (regValue ^ 255) & 255;
                    resNEG = checked(resINV + 1) & 255;
                    myPC = checked(myPC + 1);
                    N = resNEG >= 128;
                    OV_ = regValue == 128;
                    DC = (resINV & 15) == 15;
                    // C and DC are taken from the inverted value: C is set only when inverting
                    // gives 0xFF (input 0), and DC when the inverted low nibble is 0xF.
                    C = resINV == 255;
                    Z = resNEG == 0;
                    writeRAM(address, resNEG);
                    return default;
                }

                /// <summary>
                /// Decimal-adjusts W after adding two packed BCD bytes. W = 0x1C (DC and C clear)
                /// gives a low digit of 2 with a carry and a high digit of 1 + 1, so W = 0x22. W =
                /// 0x9A overflows both digits: W becomes 0x00 and C is set.
                /// </summary>
                private int opDAW(ref picInstruction decode, ref picRAM ram)
                {
                    int workValue = regW;
                    int cadd = 0;
                    if (DC)
                    {
                        cadd = 1;
                    }

                    int lowNibble;
                    // The low digit gets +6 when DC was set or the digit exceeds 9; cadd then
                    // carries into the high digit only when the digit itself was above 9.
                    if (cadd == 1 | (workValue & 15) > 9)
                    {
                        lowNibble = checked(workValue + 6) & 15;
                        cadd = (workValue & 15) > 9 ? 1 : 0;
                    }

                    else
                    {
                        lowNibble = workValue & 15;
                    }

                    int highNibble = workValue >> 4;
                    // The high digit gets +6 plus the low carry when C was set or the digit would
                    // exceed 9, and C is set. Otherwise C keeps its earlier value.
                    if (C | checked(highNibble + cadd) > 9)
                    {
                        highNibble = checked(highNibble + 6 + cadd) & 15;
                        C = true;
                    }

                    else
                    {
                        highNibble = checked(highNibble + ((workValue & 15) > 9 ? 1 : 0));
                    }

                    regW = checked(16 * highNibble + lowNibble);
                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Skips the next word when the file register is 0; flags are not changed.
                /// </summary>
                private int opTSTFSZ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg;
                    object selector = null;
                    reg = readRAM(calcRegister(ref decode, ref ram, ref selector));
                    if (reg == 0)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }

                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Skips the next word when the file register equals W.
                /// </summary>
                private int opCPFSEQ(ref picInstruction decode, ref picRAM ram)
                {
                    int reg1;
                    object selector = null;
                    reg1 = readRAM(calcRegister(ref decode, ref ram, ref selector));
                    if (reg1 == regW)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }

                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Skips when the file register is greater than W, compared as unsigned bytes: 0x80
                /// &gt; 0x7F skips.
                /// </summary>
                private int opCPFSGT(ref picInstruction decode, ref picRAM ram)
                {
                    int reg1;
                    object selector = null;
                    reg1 = readRAM(calcRegister(ref decode, ref ram, ref selector));
                    if (reg1 > regW)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }

                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Skips when the file register is less than W, compared as unsigned bytes.
                /// </summary>
                private int opCPFSLT(ref picInstruction decode, ref picRAM ram)
                {
                    int reg1;
                    object selector = null;
                    reg1 = readRAM(calcRegister(ref decode, ref ram, ref selector));
                    if (reg1 < regW)
                    {
                        myPC = checked(myPC + 2);
                        return 2;
                    }

                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Advances one word for one clock. The second words of two-word instructions also
                /// arrive here, because their cached opcode is 0.
                /// </summary>
                private int opNOP(ref picInstruction decode, ref picRAM ram, ref int typeofNOP)
                {
                    myPC = checked(myPC + 1);
                    return 1;
                }

                /// <summary>
                /// Fills slots 0-74 with raw opcode patterns of the kind getOpcode returns, e.g.
                /// 9216 is the ADDWF pattern and 60416 the CALL pattern; slots 0 and 1 hold the
                /// same value.
                /// </summary>
                private void initialiseInstructionSet()
                {
                    InstructionSet = new int[76];
                    InstructionSet[0] = 9216;
                    InstructionSet[1] = 9216;
                    InstructionSet[2] = 5120;
                    InstructionSet[3] = 27136;
                    InstructionSet[4] = 7168;
                    InstructionSet[5] = 1024;
                    InstructionSet[6] = 11264;
                    InstructionSet[7] = 19456;
                    InstructionSet[8] = 10240;
                    InstructionSet[9] = 15360;
                    InstructionSet[10] = 18432;
                    InstructionSet[11] = 4096;
                    InstructionSet[12] = 20480;
                    InstructionSet[13] = 49152;
                    InstructionSet[14] = 28160;
                    InstructionSet[15] = 0;
                    InstructionSet[16] = 23552;
                    InstructionSet[17] = 14336;
                    InstructionSet[18] = 6144;
                    InstructionSet[19] = 36864;
                    InstructionSet[20] = 32768;
                    InstructionSet[21] = 45056;
                    InstructionSet[22] = 40960;
                    InstructionSet[23] = 3840;
                    InstructionSet[24] = 2816;
                    InstructionSet[25] = 2304;
                    InstructionSet[26] = 3584;
                    InstructionSet[27] = 3072;
                    InstructionSet[28] = 18;
                    InstructionSet[29] = 3;
                    InstructionSet[30] = 16;
                    InstructionSet[31] = 4;
                    InstructionSet[32] = 2048;
                    InstructionSet[33] = 2560;
                    InstructionSet[34] = 60416;
                    InstructionSet[35] = 61184;
                    InstructionSet[36] = 8;
                    InstructionSet[37] = 9;
                    InstructionSet[38] = 10;
                    InstructionSet[39] = 11;
                    InstructionSet[40] = 12;
                    InstructionSet[41] = 13;
                    InstructionSet[42] = 14;
                    InstructionSet[43] = 15;
                    InstructionSet[44] = 13312;
                    InstructionSet[45] = 12288;
                    InstructionSet[46] = 17408;
                    InstructionSet[47] = 16384;
                    InstructionSet[48] = 8192;
                    InstructionSet[49] = 53248;
                    InstructionSet[50] = 55296;
                    InstructionSet[51] = 512;
                    InstructionSet[52] = 22528;
                    InstructionSet[53] = 26624;
                    InstructionSet[54] = 60928;
                    InstructionSet[55] = 256;
                    InstructionSet[56] = 57856;
                    InstructionSet[57] = 58880;
                    InstructionSet[58] = 58112;
                    InstructionSet[59] = 59136;
                    InstructionSet[60] = 58624;
                    InstructionSet[61] = 57600;
                    InstructionSet[62] = 58368;
                    InstructionSet[63] = 57344;
                    InstructionSet[64] = 25088;
                    InstructionSet[65] = 25600;
                    InstructionSet[66] = 24576;
                    InstructionSet[67] = 27648;
                    InstructionSet[68] = 26112;
                    InstructionSet[69] = 21504;
                    InstructionSet[70] = 28672;
                    InstructionSet[71] = 5;
                    InstructionSet[72] = 6;
                    InstructionSet[73] = 255;
                    InstructionSet[74] = 7;
                }

                /// <summary>
                /// Reads one port A pin as a byte. When its TRISA bit is set, the pin returns the
                /// external voltage scaled by 255, truncated and reduced modulo 256, so 0.5 gives
                /// 127. Otherwise it returns 255 when the portA bit is set and 0 when it is clear.
                /// </summary>
                public int getPORTAAnalog(ref picRAM ram, ref int pin)
                {
                    int getPORTAAnalogRet = default;
                    if (picNumeric.testBit(ram.readRAM(FCache.TRISA), pin))
                    {
                        getPORTAAnalogRet = checked((int)Math.Round(Conversion.Int(255d * myExternalPortAAnalog[pin].Voltage) % 256d));
                    }
                    else if (picNumeric.testBit(ram.readRAM(FCache.portA), pin))
                    {
                        getPORTAAnalogRet = 255;
                    }

                    return getPORTAAnalogRet;
                }

                /// <summary>
                /// Reports 0.
                /// </summary>
                public int getStackSize
                {
                    get
                    {
                        return default;
                    }
                }

                /// <summary>
                /// TBLRD*+ reads the byte at the table pointer into TABLAT, then increments the
                /// pointer. Byte 0x101 is word 0x80, and its odd low bit selects that word's high
                /// byte.
                /// </summary>
                private int opTBLRD_POST_INC(ref picInstruction decode, ref picRAM ram)
                {
                    int flashAddress = myFlashPointerByteAddress;
                    myFlashPointerByteAddress = checked(myFlashPointerByteAddress + 1);
                    int bottom12Bits = myROM.get_instruction(flashAddress / 2);
                    if ((flashAddress & 1) == 1)
                        bottom12Bits = bottom12Bits / 256;
                    myTableLAT = bottom12Bits & 255;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLRD+* increments the pointer first and then reads, so pointer 0x100 reads byte
                /// 0x101.
                /// </summary>
                private int opTBLRD_PRE_INC(ref picInstruction decode, ref picRAM ram)
                {
                    myFlashPointerByteAddress = checked(myFlashPointerByteAddress + 1);
                    int flashAddress = myFlashPointerByteAddress;
                    int bottom12Bits = myROM.get_instruction(flashAddress / 2);
                    if ((flashAddress & 1) == 1)
                        bottom12Bits = bottom12Bits / 256;
                    myTableLAT = bottom12Bits & 255;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLRD reads the byte at the table pointer without moving it; an even address
                /// takes the word's low byte.
                /// </summary>
                private int opTBLRD(ref picInstruction decode, ref picRAM ram)
                {
                    int flashAddress = myFlashPointerByteAddress;
                    int bottom12Bits = myROM.get_instruction(flashAddress / 2);
                    if ((flashAddress & 1) == 1)
                        bottom12Bits = bottom12Bits / 256;
                    myTableLAT = bottom12Bits & 255;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLRD*- reads at the current pointer, then decrements it, for walking a table
                /// downward.
                /// </summary>
                private int opTBLRD_POST_DEC(ref picInstruction decode, ref picRAM ram)
                {
                    int flashAddress = myFlashPointerByteAddress;
                    myFlashPointerByteAddress = checked(myFlashPointerByteAddress - 1);
                    int bottom12Bits = myROM.get_instruction(flashAddress / 2);
                    if ((flashAddress & 1) == 1)
                        bottom12Bits = bottom12Bits / 256;
                    myTableLAT = bottom12Bits & 255;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLWT*+ shifts TABLAT into the write buffer, records the current pointer as the
                /// latest write address, then increments the pointer. Eight of these from 0x100
                /// leave myCurrentflashAddress at 0x107, as writeFlash expects.
                /// </summary>
                private int opTBLWT_POST_INC(ref picInstruction decode, ref picRAM ram)
                {
                    int lat = myTableLAT;
                    int q = 7;
                    do
                    {
                        // Moves slots 0..6 up to 1..7, dropping the oldest byte in slot 7, so slot
                        // 0 is free for the new byte.
                        myWriteFlashData[q] = myWriteFlashData[q - 1];
                        q = checked(q + -1);
                    }
                    while (q >= 1);

                    myWriteFlashData[0] = lat;
                    int flashAddress = myFlashPointerByteAddress;
                    myFlashPointerByteAddress = checked(myFlashPointerByteAddress + 1);
                    myCurrentflashAddress = flashAddress;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLWT+* increments the pointer first, so the recorded write address is one past
                /// the old pointer.
                /// </summary>
                private int opTBLWT_PRE_INC(ref picInstruction decode, ref picRAM ram)
                {
                    myFlashPointerByteAddress = checked(myFlashPointerByteAddress + 1);
                    int flashAddress = myFlashPointerByteAddress;
                    myCurrentflashAddress = flashAddress;
                    int lat = myTableLAT;
                    int q = 7;
                    do
                    {
                        myWriteFlashData[q] = myWriteFlashData[q - 1];
                        q = checked(q + -1);
                    }
                    while (q >= 1);

                    myWriteFlashData[0] = lat;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// TBLWT buffers TABLAT and records the pointer without moving it.
                /// </summary>
                private int opTBLWT(ref picInstruction decode, ref picRAM ram)
                {
                    int lat = myTableLAT;
                    int q = 7;
                    do
                    {
                        myWriteFlashData[q] = myWriteFlashData[q - 1];
                        q = checked(q + -1);
                    }
                    while (q >= 1);

                    myWriteFlashData[0] = lat;
                    int flashAddress = myFlashPointerByteAddress;
                    myCurrentflashAddress = flashAddress;
                    myPC = checked(myPC + 1);
                    return 2;
                }

                /// <summary>
                /// Unconditional relative branch over an 11-bit signed word offset: operand 0x005
                /// gives PC + 6, and 0x7FF gives PC + 1 - 1, the branch itself.
                /// </summary>
                private int opBRA(ref picInstruction decode, ref picRAM ram)
                {
                    if (decode.operand1 >= 1024)
                    {
                        // backwards branch
                        myPC = checked(myPC + 1 + (decode.operand1 - 2048));
                    }
                    else
                    {
                        myPC = checked(myPC + 1 + decode.operand1);
                    }

                    return 2;
                }

                /// <summary>
                /// Runs the core for up to predictedClocks clock ticks, each loop pass spending
                /// one. A pass either burns a pending clock of the last instruction, idles in
                /// sleep, or fetches and executes one cached instruction (after a possible
                /// interrupt entry). The pass then checks for halts. It stops early on output-pin
                /// changes, asserts, halts and exceptions, and always writes the trace position
                /// back.
                /// </summary>
                public override void clockInnerLoop(int predictedClocks, bool singleStep)
                {
                    // Fields are copied to locals for the loop; only tracePos is written back at
                    // the end.
                    var breakpoints = myBreakpoints;
                    var traceFifo = myTraceFifo;
                    int tracePos = myTracePos;
                    var INTIF = (belnonor.componentImpl.PICMICROS.interruptControl.PIC18InterruptController)interrupt;
                    var ram = myRAM;
                    var rom = myROM;
                    // The flag is cleared so that only pin changes made during this slice end it
                    // early.
                    changedOutputPin = false;
                    // The decoded cache from programROM; each record's opcode is already a
                    // dispatch index.
                    var program = myROM.GetROM();
                    int timeAvailable = predictedClocks;
                    try
                    {
                        while (timeAvailable > 0)
                        {
                            if (changedOutputPin)
                                // interrupts in queue can only be processed when outer loop is entered again
                                break;
                            // In sleep the remaining clocks of the last instruction are spent
                            // first; only then is the controller asked about waking. A woken core
                            // runs the next instruction in the same pass without the interrupt
                            // check.
                            if (asleep)
                            {
                                myCPUClocks = myCPUClocks - 1;
                                if (myCPUClocks > 0)
                                {
                                    mySteps = mySteps + 1;
                                    timeAvailable = timeAvailable - 1;
                                    continue;
                                }

                                myCPUClocks = 0;
                                bool woken = interrupt.wakeFromSleep();
                                if (woken)
                                    asleep = false;
                                else
                                {
                                    // skip tick while in sleep, spending one clock
                                    timeAvailable = timeAvailable - 1;
                                    continue;
                                }
                            }
                            else
                            {
                                // myCPUClocks holds the clocks returned by the last handler. A
                                // 2-clock instruction sets it to 2: the next pass drops it to 1
                                // and idles, and the one after drops it to 0 and fetches. A result
                                // of 0 or 1 lets the next pass fetch at once.
                                myCPUClocks = myCPUClocks - 1;
                                if (myCPUClocks > 0)
                                {
                                    mySteps = mySteps + 1;
                                    timeAvailable = timeAvailable - 1;
                                    continue;
                                }

                                myCPUClocks = 0;

                                // Interrupts are taken only at instruction boundaries, once the
                                // pending clocks have run out.
                                bool interrupted = INTIF.onInterrupt();
                                if (interrupted)
                                {
                                    capture();
                                    regShadowW = regW;
                                    regShadowSTATUS_C = C;
                                    regShadowSTATUS_Z = Z;
                                    regShadowSTATUS_DC = DC;
                                    regShadowSTATUS_N = N;
                                    regShadowSTATUS_OV = OV_;
                                    regShadowBSR = myCurrentBank;
                                    myInterrupted = true;
                                    myInterruptDepth = 0;
                                    // The pushed return address is the instruction that has not
                                    // yet run, so RETFIE resumes exactly there.
                                    pushStack(ref myPC);
                                    // With priorities enabled, the controller chooses between the
                                    // high and low vectors; without them, every interrupt uses
                                    // word 4.
                                    if (INTIF.prioritiesEnabled)
                                    {
                                        if (INTIF.onHighpriorityInterrupt())
                                        {
                                            // Word 4 is byte address 0x08. Clearing GIE masks
                                            // further interrupts until RETFIE sets it again.
                                            myPC = 4;
                                            INTIF.setGIE(false, myPC);
                                        }
                                        else
                                        {
                                            // Word 12 is byte address 0x18. A low-priority entry
                                            // clears only GIEL, so a high-priority interrupt can
                                            // still be taken.
                                            myPC = 12;
                                            INTIF.GIEL = false;
                                        }
                                    }
                                    else
                                    {
                                        myPC = 4;
                                        INTIF.setGIE(false, myPC);
                                    }

                                    // Entry spends one clock; the first instruction at the vector
                                    // then executes in this same pass.
                                    mySteps = mySteps + 1;
                                    timeAvailable = timeAvailable - 1;
                                }
                            }

                            // save the trace buffer
                            traceFifo[tracePos] = myPC;
                            // The trace ring stores word PCs, and the index wraps by masking with
                            // TRACE_SIZE.
                            tracePos = checked(tracePos + 1) & TRACE_SIZE;
                            picInstruction instruct = program[myPC];
                            // An attached assertion or source line that reports true halts before
                            // the instruction at this PC executes, so the PC still points at it.
                            if (instruct.assert is object)
                            {
                                if (instruct.assert.assert_(this))
                                {
                                    halt();
                                    break;
                                }
                            }

                            // Each case calls one handler and keeps its clock count for the
                            // countdown above. Every handler advances or sets myPC itself.
                            switch (instruct.opcode)
                            {
                                case 0:
                                    {
                                        // NOP (and any second word of a two-word instruction) is
                                        // run through opNOP. The ROM word is read before the call
                                        // and stored back after it.
                                        int nopAddress = myPC;
                                        int instructionInROM = rom.get_instruction(nopAddress);
                                        int clocks = opNOP(ref instruct, ref ram, ref instructionInROM);
                                        rom.set_instruction(nopAddress, instructionInROM);
                                        myCPUClocks = clocks;
                                        // NOPs are taken back out of the trace by stepping
                                        // tracePos back one slot; at -1 it is set to 999.
                                        tracePos = checked(tracePos - 1);
                                        if (tracePos == -1)
                                            tracePos = 999;
                                        break;
                                    }

                                case 1:
                                    {
                                        myCPUClocks = opANDWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 2:
                                    {
                                        myCPUClocks = opCLRF(ref instruct, ref ram);
                                        break;
                                    }

                                case 3:
                                    {
                                        myCPUClocks = opCOMF(ref instruct, ref ram);
                                        break;
                                    }

                                case 4:
                                    {
                                        myCPUClocks = opDECF(ref instruct, ref ram);
                                        break;
                                    }

                                case 5:
                                    {
                                        myCPUClocks = opDECFSZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 6:
                                    {
                                        myCPUClocks = opDCFSNZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 7:
                                    {
                                        myCPUClocks = opINCF(ref instruct, ref ram);
                                        break;
                                    }

                                case 8:
                                    {
                                        myCPUClocks = opINCFSZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 9:
                                    {
                                        myCPUClocks = opINCFSNZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 10:
                                    {
                                        myCPUClocks = opIORWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 11:
                                    {
                                        myCPUClocks = opMOVF(ref instruct, ref ram);
                                        break;
                                    }

                                case 12:
                                    {
                                        myCPUClocks = opMOVFF(ref instruct, ref ram);
                                        break;
                                    }

                                case 13:
                                    {
                                        myCPUClocks = opMOVWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 14:
                                    {
                                        myCPUClocks = opADDWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 15:
                                    {
                                        myCPUClocks = opSUBWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 16:
                                    {
                                        myCPUClocks = opSWAPF(ref instruct, ref ram);
                                        break;
                                    }

                                case 17:
                                    {
                                        myCPUClocks = opXORWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 18:
                                    {
                                        myCPUClocks = opBCF(ref instruct, ref ram);
                                        break;
                                    }

                                case 19:
                                    {
                                        myCPUClocks = opBSF(ref instruct, ref ram);
                                        break;
                                    }

                                case 20:
                                    {
                                        myCPUClocks = opBTFSC(ref instruct, ref ram);
                                        break;
                                    }

                                case 21:
                                    {
                                        myCPUClocks = opBTFSS(ref instruct, ref ram);
                                        break;
                                    }

                                case 22:
                                    {
                                        myCPUClocks = opADDLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 23:
                                    {
                                        myCPUClocks = opANDLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 24:
                                    {
                                        myCPUClocks = opIORLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 25:
                                    {
                                        myCPUClocks = opMOVLW(ref instruct);
                                        break;
                                    }

                                case 26:
                                    {
                                        myCPUClocks = opRETLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 27:
                                    {
                                        myCPUClocks = opRETURN(ref instruct, ref ram);
                                        break;
                                    }

                                case 28:
                                    {
                                        myCPUClocks = opSLEEP(ref instruct, ref ram);
                                        break;
                                    }

                                case 29:
                                    {
                                        myCPUClocks = opRETFIE(ref instruct, ref ram);
                                        break;
                                    }

                                case 30:
                                    {
                                        myCPUClocks = opCLRWDT(ref instruct, ref ram);
                                        break;
                                    }

                                case 31:
                                    {
                                        myCPUClocks = opSUBLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 32:
                                    {
                                        myCPUClocks = opXORLW(ref instruct, ref ram);
                                        break;
                                    }

                                case 33:
                                    {
                                        myCPUClocks = opCALL(ref instruct, ref ram);
                                        break;
                                    }

                                case 34:
                                    {
                                        myCPUClocks = opGOTO(ref instruct, ref ram);
                                        break;
                                    }

                                case 35:
                                    {
                                        myCPUClocks = opBRA(ref instruct, ref ram);
                                        break;
                                    }

                                case 36:
                                    {
                                        myCPUClocks = opRCALL(ref instruct, ref ram);
                                        break;
                                    }

                                case 37:
                                    {
                                        myCPUClocks = opTBLRD(ref instruct, ref ram);
                                        break;
                                    }

                                case 38:
                                    {
                                        myCPUClocks = opTBLRD_POST_INC(ref instruct, ref ram);
                                        break;
                                    }

                                case 39:
                                    {
                                        myCPUClocks = opTBLRD_POST_DEC(ref instruct, ref ram);
                                        break;
                                    }

                                case 40:
                                    {
                                        myCPUClocks = opTBLRD_PRE_INC(ref instruct, ref ram);
                                        break;
                                    }

                                case 41:
                                    {
                                        myCPUClocks = opTBLWT(ref instruct, ref ram);
                                        break;
                                    }

                                case 42:
                                    {
                                        myCPUClocks = opTBLWT_POST_INC(ref instruct, ref ram);
                                        break;
                                    }

                                case 44:
                                    {
                                        myCPUClocks = opTBLWT_PRE_INC(ref instruct, ref ram);
                                        break;
                                    }

                                case 45:
                                    {
                                        myCPUClocks = opRLF(ref instruct, ref ram);
                                        break;
                                    }

                                case 46:
                                    {
                                        myCPUClocks = opRRF(ref instruct, ref ram);
                                        break;
                                    }

                                case 47:
                                    {
                                        myCPUClocks = opRLNCF(ref instruct, ref ram);
                                        break;
                                    }

                                case 48:
                                    {
                                        myCPUClocks = opRRNCF(ref instruct, ref ram);
                                        break;
                                    }

                                case 49:
                                    {
                                        myCPUClocks = opADDWFC(ref instruct, ref ram);
                                        break;
                                    }

                                case 50:
                                    {
                                        myCPUClocks = opMULWF(ref instruct, ref ram);
                                        break;
                                    }

                                case 51:
                                    {
                                        myCPUClocks = opSUBWFB(ref instruct, ref ram);
                                        break;
                                    }

                                case 52:
                                    {
                                        myCPUClocks = opSETF(ref instruct, ref ram);
                                        break;
                                    }

                                case 53:
                                    {
                                        myCPUClocks = opLFSR(ref instruct);
                                        break;
                                    }

                                case 54:
                                    {
                                        myCPUClocks = opMOVLB(ref instruct, ref ram);
                                        break;
                                    }

                                case 55:
                                    {
                                        myCPUClocks = opBC(ref instruct, ref ram);
                                        break;
                                    }

                                case 56:
                                    {
                                        myCPUClocks = opBN(ref instruct, ref ram);
                                        break;
                                    }

                                case 57:
                                    {
                                        myCPUClocks = opBNC(ref instruct, ref ram);
                                        break;
                                    }

                                case 58:
                                    {
                                        myCPUClocks = opBNN(ref instruct, ref ram);
                                        break;
                                    }

                                case 59:
                                    {
                                        myCPUClocks = opBNOV(ref instruct, ref ram);
                                        break;
                                    }

                                case 60:
                                    {
                                        myCPUClocks = opBNZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 61:
                                    {
                                        myCPUClocks = opBOV(ref instruct, ref ram);
                                        break;
                                    }

                                case 62:
                                    {
                                        myCPUClocks = opBZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 63:
                                    {
                                        myCPUClocks = opCPFSEQ(ref instruct, ref ram);
                                        break;
                                    }

                                case 64:
                                    {
                                        myCPUClocks = opCPFSGT(ref instruct, ref ram);
                                        break;
                                    }

                                case 65:
                                    {
                                        myCPUClocks = opCPFSLT(ref instruct, ref ram);
                                        break;
                                    }

                                case 66:
                                    {
                                        myCPUClocks = opNEGF(ref instruct, ref ram);
                                        break;
                                    }

                                case 67:
                                    {
                                        myCPUClocks = opTSTFSZ(ref instruct, ref ram);
                                        break;
                                    }

                                case 68:
                                    {
                                        myCPUClocks = opSUBFWB(ref instruct, ref ram);
                                        break;
                                    }

                                case 69:
                                    {
                                        myCPUClocks = opBTG(ref instruct, ref ram);
                                        break;
                                    }

                                case 70:
                                    {
                                        myCPUClocks = opPop(ref instruct, ref ram);
                                        break;
                                    }

                                case 71:
                                    {
                                        myCPUClocks = opPush(ref instruct, ref ram);
                                        break;
                                    }

                                case 72:
                                    {
                                        myCPUClocks = opReset(ref instruct, ref ram);
                                        break;
                                    }

                                case 73:
                                    {
                                        myCPUClocks = opDAW(ref instruct, ref ram);
                                        break;
                                    }

                                case 74:
                                    {
                                        myCPUClocks = opMULLW(ref instruct, ref ram);
                                        break;
                                    }

                                // An index with no case raises the global breakpoint flag; myPC is
                                // not advanced here.
                                default:
                                    {
                                        // unknown instruction
                                        picMod.globalHitBreakPoint = true;
                                        break;
                                    }
                            }

                            // Every executed instruction counts one step and one clock here, on
                            // top of the idle passes counted above.
                            mySteps = mySteps + 1;
                            timeAvailable = timeAvailable - 1;
                            myPreviousPC = myPC;
                            // Breakpoints are indexed by byte address (myPC << 1), while runTo is
                            // compared with the word PC. Any of the four conditions halts after
                            // the instruction completes.
                            if (debug_wasHalted | singleStep | breakpoints[myPC << 1] | (myPC == runTo))
                            {
                                halt();
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, a stack underflow from popStack or otherwise, ends the
                        // slice with a message box and a halt; the trace position is still saved
                        // below.
                        if (ex is CallStackUnderflowed)
                            Interaction.MsgBox("CallStackUnderFlow Exception", MsgBoxStyle.Exclamation);
                        else
                            Interaction.MsgBox(" Debug Exception " + ex.ToString(), MsgBoxStyle.Exclamation);
                        halt();
                    }

                    // Read and write positions both move to the newest slot, so a trace viewer
                    // starts from the latest entry.
                    myTracePos = tracePos;
                    myTraceReadPos = tracePos;
                }

                /// <summary>
                /// Advances each enabled peripheral by the elapsed time.
                /// </summary>
                public override void sweepPins(double elapsedTime)
                {
                    foreach (Peripheral p in enabledPeripherals)
                    {
                        p.sweep(elapsedTime);
                    }
                }

                /// <summary>
                /// Registers this core as a voltage listener on every non-null pin of the array; a
                /// null array is skipped.
                /// </summary>
                private void registerChange(Array port)
                {
                    if (port is object)
                    {
                        foreach (var pin in port)
                        {
                            if (pin is object)
                                ((com.solvaria.interfaces.IOpenBELNONORVoltage)pin).RegisterAsVoltageListener(this);
                        }
                    }
                }

                /// <summary>
                /// Returns the core to its start-up state: RAM reset, stack pointer and PC at 0,
                /// awake, interrupts reset, step count cleared. W, the flags, the bank, the FSRs
                /// and the table registers keep their values.
                /// </summary>
                public override void resetDevice()
                {
                    myRAM.reset_Renamed();
                    myStackPointer = 0;
                    myPC = 0;
                    asleep = false;
                    myInterrupted = false;
                    interrupt.reset();
                    mySteps = 0L;
                    myInterruptDepth = 0;
                }

                /// <summary>
                /// Lists the 20 register addresses whose values read and write compute from fields:
                /// the STATUS byte, FSR pairs, WREG, BSR, PC latches, stack registers and table
                /// registers.
                /// </summary>
                public int[] getRegisterAddresses()
                {
                    int[] getRegisterAddressesRet = default;
                    int[] sfrBlock = { 4073, 4074, 4065, 4066, 4057, 4058, 4056, 4072, 4064, 4089, 4090, 4091, 4094, 4095, 4093, 4088, 4087, 4086, 4085, 4092 };
                    getRegisterAddressesRet = sfrBlock;
                    return getRegisterAddressesRet;
                }

                /// <summary>
                /// Serves reads of the core registers held in fields; an address without a case
                /// returns 0. Address 256 also returns the bank, although it is not in
                /// getRegisterAddresses.
                /// </summary>
                public int read(int address)
                {
                    int readRet = default;
                    switch (address)
                    {
                        case 256:
                            {
                                readRet = myCurrentBank;
                                break;
                            }

                        // Packs the flags as C=1, DC=2, Z=4, OV=8, N=16, so C and Z set read as 5.
                        case 4056:
                            {
                                {
                                    var withBlock = this;
                                    if (withBlock.C)
                                        readRet = readRet + 1;
                                    if (withBlock.DC)
                                        readRet = readRet + 2;
                                    if (withBlock.Z)
                                        readRet = readRet + 4;
                                    if (withBlock.OV_)
                                        readRet = readRet + 8;
                                    if (withBlock.N)
                                        readRet = readRet + 16;
                                    readRet = readRet;
                                    break;
                                }
                            }

                        // FSR2L returns the low 8 bits of the 12-bit pointer.
                        case 4057:
                            {
                                readRet = myFSR2 & 255;
                                break;
                            }

                        // FSR2H returns bits 8-11, so FSR2 = 0x3A0 reads 0x03.
                        case 4058:
                            {
                                readRet = myFSR2 >> 8 & 255;
                                break;
                            }

                        // BSR returns the bank value as stored.
                        case 4064:
                            {
                                readRet = myCurrentBank;
                                break;
                            }

                        case 4065:
                            {
                                readRet = myFSR1 & 255;
                                break;
                            }

                        case 4066:
                            {
                                readRet = myFSR1 >> 8 & 255;
                                break;
                            }

                        // WREG is W itself, so file instructions aimed at 4072 work on W.
                        case 4072:
                            {
                                readRet = regW;
                                break;
                            }

                        case 4073:
                            {
                                readRet = myFSR0 & 255;
                                break;
                            }

                        case 4074:
                            {
                                readRet = myFSR0 >> 8 & 255;
                                break;
                            }

                        // TABLAT returns the latch filled by table reads.
                        case 4085:
                            {
                                readRet = myTableLAT;
                                break;
                            }

                        // The three TBLPTR bytes are slices of the byte address: 0x012345 reads as
                        // 0x45, 0x23, 0x01.
                        case 4086:
                            {
                                readRet = myFlashPointerByteAddress & 255;
                                break;
                            }

                        case 4087:
                            {
                                readRet = myFlashPointerByteAddress >> 8 & 255;
                                break;
                            }

                        case 4088:
                            {
                                readRet = myFlashPointerByteAddress >> 16 & 255;
                                break;
                            }

                        // PCL returns the low byte of the current byte address: myPC = 0x123 reads
                        // 0x46. Unlike opMOVF, this read does not update myPCLATH.
                        case 4089:
                            {
                                readRet = myPC << 1 & 255;
                                break;
                            }

                        // PCLATH is kept at bits 8-15 of myPCLATH, so it is shifted down by 8.
                        case 4090:
                            {
                                readRet = myPCLATH >> 8 & 255;
                                break;
                            }

                        // PCLATU sits at bits 16-23 of myPCLATH.
                        case 4091:
                            {
                                readRet = myPCLATH >> 16 & 255;
                                break;
                            }

                        // STKPTR combines the pointer with full (+128) and underflow (+64): a full
                        // stack at pointer 31 reads 159.
                        case 4092:
                            {
                                readRet = myStackPointer;
                                if (myStackFull)
                                    readRet = readRet + 128;
                                if (myStackUnderflow)
                                    readRet = readRet + 64;
                                break;
                            }

                        // Stack entries are word addresses, so TOSL is the low byte of entry << 1:
                        // entry 0x1234 (byte 0x2468) gives 0x68.
                        case 4093:
                            {
                                //  read low order
                                readRet = myStack[myStackPointer] << 1 & 255;
                                break;
                            }

                        // Shifting the word address right by 7 gives bits 8-15 of the byte
                        // address: 0x1234 gives 0x24.
                        case 4094:
                            {
                                //  read middle
                                readRet = myStack[myStackPointer] >> 7 & 255;
                                break;
                            }

                        // Shifting right by 15 gives bits 16-23 of the byte address.
                        case 4095:
                            {
                                //  read high order bits
                                readRet = myStack[myStackPointer] >> 15 & 255;
                                break;
                            }
                    }

                    return readRet;
                }

                /// <summary>
                /// Serves writes to the core registers held in fields; addresses without a case are
                /// ignored.
                /// </summary>
                public void write(int address, int value)
                {
                    {
                        var withBlock = this;
                        switch (address)
                        {
                            // Unpacks STATUS bits into the flag fields: writing 0x1F sets all
                            // five, and 0 clears them.
                            case 4056:
                                {
                                    withBlock.C = (value & 1) == 1;
                                    withBlock.DC = (value & 2) == 2;
                                    withBlock.Z = (value & 4) == 4;
                                    withBlock.OV_ = (value & 8) == 8;
                                    withBlock.N = (value & 16) == 16;
                                    break;
                                }

                            // An FSR low-byte write keeps bits 8-15 and ORs the value in.
                            case 4057:
                                {
                                    myFSR2 = myFSR2 & 65280 | value;
                                    break;
                                }

                            // An FSR high-byte write keeps only the value's low nibble, so writing
                            // 0x03 to FSR0H with FSR0 = 0x1A0 gives 0x3A0.
                            case 4058:
                                {
                                    myFSR2 = ((value & 15) << 8) | myFSR2 & 255;
                                    break;
                                }

                            // BSR is stored as written, with no masking.
                            case 4064:
                                {
                                    myCurrentBank = value;
                                    break;
                                }

                            case 4065:
                                {
                                    myFSR1 = myFSR1 & 65280 | value;
                                    break;
                                }

                            case 4066:
                                {
                                    myFSR1 = ((value & 15) << 8) | myFSR1 & 255;
                                    break;
                                }

                            // A write to WREG replaces W directly.
                            case 4072:
                                {
                                    regW = value;
                                    break;
                                }

                            case 4073:
                                {
                                    myFSR0 = myFSR0 & 65280 | value;
                                    break;
                                }

                            case 4074:
                                {
                                    myFSR0 = ((value & 15) << 8) | myFSR0 & 255;
                                    break;
                                }

                            case 4085:
                                {
                                    myTableLAT = value;
                                    break;
                                }

                            // Each TBLPTR write replaces one byte of the pointer: writing 0x12 to
                            // the high byte keeps the other bytes, giving 0x??12??.
                            case 4086:
                                {
                                    myFlashPointerByteAddress = (myFlashPointerByteAddress & 16776960) | value;
                                    break;
                                }

                            case 4087:
                                {
                                    myFlashPointerByteAddress = (myFlashPointerByteAddress & 16711935) | (value << 8);
                                    break;
                                }

                            case 4088:
                                {
                                    myFlashPointerByteAddress = (myFlashPointerByteAddress & 65535) | (value << 16);
                                    break;
                                }

                            // A PCL write jumps: the latched upper bytes plus the new low byte
                            // form a byte address, which is halved into the word PC. With the
                            // latch at 0x200, writing 0x80 gives myPC = 0x140.
                            case 4089:
                                {
                                    withBlock.myPC = checked(withBlock.myPCLATH + value) >> 1;
                                    break;
                                }

                            // PCLATH goes into bits 8-15, and PCLATU in bits 16-23 is preserved.
                            case 4090:
                                {
                                    myPCLATH = (myPCLATH & 16711680) | value << 8;
                                    break;
                                }

                            // PCLATU goes into bits 16-23, and PCLATH in bits 8-15 is preserved.
                            case 4091:
                                {
                                    myPCLATH = (myPCLATH & 65280) | value << 16;
                                    break;
                                }

                            // The full and underflow flags can only be cleared by a write: a flag
                            // already clear stays clear whatever bit is written. The pointer takes
                            // the low 5 bits.
                            case 4092:
                                {
                                    // stack toggle bits only
                                    if (withBlock.myStackFull)
                                        withBlock.myStackFull = (value & 128) == 128;
                                    if (withBlock.myStackUnderflow)
                                        withBlock.myStackUnderflow = (value & 64) == 64;
                                    withBlock.myStackPointer = value & 31;
                                    break;
                                }

                            // Each TOS write converts the top entry to a byte address, replaces
                            // one byte, and halves it back. Bit 0 of a written TOSL is therefore
                            // lost: writing 0x69 to entry 0x1234 leaves 0x1234.
                            case 4093:
                                {
                                    myStack[myStackPointer] = (((myStack[myStackPointer] << 1) & 16776960) | value) >> 1;
                                    break;
                                }

                            // TOSH replaces bits 8-15 of the entry's byte address.
                            case 4094:
                                {
                                    myStack[myStackPointer] = (((myStack[myStackPointer] << 1) & 16711935) | (value << 8)) >> 1;
                                    break;
                                }

                            // TOSU replaces bits 16-23 of the entry's byte address.
                            case 4095:
                                {
                                    myStack[myStackPointer] = (((myStack[myStackPointer] << 1) & 65535) | (value << 16)) >> 1;
                                    break;
                                }
                        }
                    }
                }
            }
        }
    }
}
