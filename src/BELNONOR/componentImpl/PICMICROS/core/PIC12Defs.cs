/*
 * Names the register-file addresses and the bit positions within registers for a 12F-type part, as
 * short constants. It also builds a table from address to register name. Bank 1 addresses are the
 * bank 0 addresses plus the 128-byte page size, and several names share one value. The _P0/_P1
 * pairs for STATUS, PCL, PCLATH and FSR match the addresses that CPU12FCORE switches on. getSFR
 * returns a fresh 256-entry array indexed by address, with null for any address it does not name.
 */
using Microsoft.VisualBasic.CompilerServices;
namespace belnonor.componentImpl.PICMICROS.core
{
    
    
    /// <summary>
    /// StandardModule marks the class as a Visual Basic module, so VB code can use these members
    /// without the class name. From C# they are reached as PIC12Defs.member.
    /// </summary>
    [StandardModule()]
    public sealed class PIC12Defs
    {
        
        /// <summary>
        /// Bank 1 addresses are bank 0 addresses plus this value. For example, STATUS at 3 plus 128
        /// gives 131, and PCLATH at 10 plus 128 gives 138.
        /// </summary>
        public const short PIC12F_PAGESIZE = 128;
        
        /// <summary>
        /// From here to PIC12F_EECON2 the constants are addresses, not bit numbers. A _P0/_P1 pair
        /// names the same register reached from either bank.
        /// </summary>
        public const short PIC12F_INDF_P0 = 0;
        
        public const short PIC12F_INDF_P1 = 128;
        
        /// <summary>
        /// Constants without a _P0/_P1 suffix have one address only. For example, TMR0 is 1 and
        /// GPIO is 5.
        /// </summary>
        public const short PIC12F_TMR0 = 1;
        
        public const short PIC12F_PCL_P0 = 2;
        
        public const short PIC12F_PCL_P1 = 130;
        
        public const short PIC12F_STATUS_P0 = 3;
        
        public const short PIC12F_STATUS_P1 = 131;
        
        public const short PIC12F_FSR_P0 = 4;
        
        public const short PIC12F_FSR_P1 = 132;
        
        public const short PIC12F_GPIO = 5;
        
        public const short PIC12F_PCLATH_P0 = 10;
        
        public const short PIC12F_PCLATH_P1 = 138;
        
        public const short PIC12F_INTCON_P0 = 11;
        
        public const short PIC12F_INTCON_P1 = 139;
        
        public const short PIC12F_PIR1 = 12;
        
        public const short PIC12F_TMR1L = 14;
        
        public const short PIC12F_TMR1H = 15;
        
        public const short PIC12F_T1CON = 16;
        
        public const short PIC12F_CMCON = 25;
        
        public const short PIC12F_OPTION_REG = 129;
        
        public const short PIC12F_TRISIO = 133;
        
        public const short PIC12F_PIE1 = 140;
        
        public const short PIC12F_PCON = 142;
        
        public const short PIC12F_OSCCAL = 144;
        
        public const short PIC12F_WPU = 149;
        
        public const short PIC12F_IOCB = 150;
        
        /// <summary>
        /// IOCB and IOC are two names for address 150.
        /// </summary>
        public const short PIC12F_IOC = 150;
        
        public const short PIC12F_VRCON = 153;
        
        public const short PIC12F_EEDATA = 154;
        
        /// <summary>
        /// EEDATA and EEDAT are two names for address 154.
        /// </summary>
        public const short PIC12F_EEDAT = 154;
        
        public const short PIC12F_EEADR = 155;
        
        public const short PIC12F_EECON1 = 156;
        
        public const short PIC12F_EECON2 = 157;
        
        /// <summary>
        /// From here the values are bit positions, not addresses. IRP to C match the STATUS masks
        /// in CPU12FCORE, so RP0 at 5 is mask 1 &lt;&lt; 5 = 32. NOT_TO and NOT_PD at bits 4 and 3
        /// are bits that CPU12FCORE reads as 0.
        /// </summary>
        public const short PIC12F_IRP = 7;
        
        public const short PIC12F_RP1 = 6;
        
        public const short PIC12F_RP0 = 5;
        
        public const short PIC12F_NOT_TO = 4;
        
        public const short PIC12F_NOT_PD = 3;
        
        public const short PIC12F_Z = 2;
        
        public const short PIC12F_DC = 1;
        
        public const short PIC12F_C = 0;
        
        /// <summary>
        /// Each GPn and GPIOn pair names the same bit number. For example, GP5 and GPIO5 are both
        /// 5.
        /// </summary>
        public const short PIC12F_GP5 = 5;
        
        public const short PIC12F_GPIO5 = 5;
        
        public const short PIC12F_GP4 = 4;
        
        public const short PIC12F_GPIO4 = 4;
        
        public const short PIC12F_GP3 = 3;
        
        public const short PIC12F_GPIO3 = 3;
        
        public const short PIC12F_GP2 = 2;
        
        public const short PIC12F_GPIO2 = 2;
        
        public const short PIC12F_GP1 = 1;
        
        public const short PIC12F_GPIO1 = 1;
        
        public const short PIC12F_GP0 = 0;
        
        public const short PIC12F_GPIO0 = 0;
        
        /// <summary>
        /// Bit numbers repeat across registers, so a value such as 2 stands for T0IF here and for Z
        /// in STATUS. The register must be known separately.
        /// </summary>
        public const short PIC12F_GIE = 7;
        
        public const short PIC12F_PEIE = 6;
        
        public const short PIC12F_T0IE = 5;
        
        public const short PIC12F_INTE = 4;
        
        public const short PIC12F_GPIE = 3;
        
        public const short PIC12F_T0IF = 2;
        
        public const short PIC12F_INTF = 1;
        
        public const short PIC12F_GPIF = 0;
        
        public const short PIC12F_EEIF = 7;
        
        public const short PIC12F_ADIF = 6;
        
        public const short PIC12F_CMIF = 3;
        
        /// <summary>
        /// T1IF and TMR1IF are both bit 0. A switch over these values cannot list both names as
        /// separate cases.
        /// </summary>
        public const short PIC12F_T1IF = 0;
        
        public const short PIC12F_TMR1IF = 0;
        
        public const short PIC12F_TMR1GE = 6;
        
        public const short PIC12F_T1CKPS1 = 5;
        
        public const short PIC12F_T1CKPS0 = 4;
        
        public const short PIC12F_T1OSCEN = 3;
        
        public const short PIC12F_NOT_T1SYNC = 2;
        
        public const short PIC12F_TMR1CS = 1;
        
        public const short PIC12F_TMR1ON = 0;
        
        public const short PIC12F_COUT = 6;
        
        public const short PIC12F_CINV = 4;
        
        public const short PIC12F_CIS = 3;
        
        public const short PIC12F_CM2 = 2;
        
        public const short PIC12F_CM1 = 1;
        
        public const short PIC12F_CM0 = 0;
        
        public const short PIC12F_NOT_GPPU = 7;
        
        public const short PIC12F_INTEDG = 6;
        
        public const short PIC12F_T0CS = 5;
        
        public const short PIC12F_T0SE = 4;
        
        public const short PIC12F_PSA = 3;
        
        public const short PIC12F_PS2 = 2;
        
        public const short PIC12F_PS1 = 1;
        
        public const short PIC12F_PS0 = 0;
        
        public const short PIC12F_EEIE = 7;
        
        public const short PIC12F_ADIE = 6;
        
        public const short PIC12F_CMIE = 3;
        
        public const short PIC12F_T1IE = 0;
        
        public const short PIC12F_TMR1IE = 0;
        
        public const short PIC12F_NOT_POR = 1;
        
        public const short PIC12F_NOT_BOD = 0;
        
        public const short PIC12F_CAL5 = 7;
        
        public const short PIC12F_CAL4 = 6;
        
        public const short PIC12F_CAL3 = 5;
        
        public const short PIC12F_CAL2 = 4;
        
        public const short PIC12F_CAL1 = 3;
        
        public const short PIC12F_CAL0 = 2;
        
        public const short PIC12F_IOCB5 = 5;
        
        public const short PIC12F_IOCB4 = 4;
        
        public const short PIC12F_IOCB3 = 3;
        
        public const short PIC12F_IOCB2 = 2;
        
        public const short PIC12F_IOCB1 = 1;
        
        public const short PIC12F_IOCB0 = 0;
        
        /// <summary>
        /// The IOC bit names repeat the IOCB values one for one, just as the IOC address repeats
        /// the IOCB address.
        /// </summary>
        public const short PIC12F_IOC5 = 5;
        
        public const short PIC12F_IOC4 = 4;
        
        public const short PIC12F_IOC3 = 3;
        
        public const short PIC12F_IOC2 = 2;
        
        public const short PIC12F_IOC1 = 1;
        
        public const short PIC12F_IOC0 = 0;
        
        public const short PIC12F_VREN = 7;
        
        public const short PIC12F_VRR = 5;
        
        public const short PIC12F_VR3 = 3;
        
        public const short PIC12F_VR2 = 2;
        
        public const short PIC12F_VR1 = 1;
        
        public const short PIC12F_VR0 = 0;
        
        public const short PIC12F_WRERR = 3;
        
        public const short PIC12F_WREN = 2;
        
        public const short PIC12F_WR = 1;
        
        public const short PIC12F_RD = 0;
        
        public const short PIC12F_ADCS2 = 6;
        
        public const short PIC12F_ADCS1 = 5;
        
        public const short PIC12F_ADCS0 = 4;
        
        public const short PIC12F_ANS3 = 3;
        
        public const short PIC12F_ANS2 = 2;
        
        public const short PIC12F_ANS1 = 1;
        
        public const short PIC12F_ANS0 = 0;
        
        public const short PIC12F_ADFM = 7;
        
        public const short PIC12F_VCFG = 6;
        
        public const short PIC12F_CHS1 = 3;
        
        public const short PIC12F_CHS0 = 2;
        
        /// <summary>
        /// GO, NOT_DONE and GO_DONE all name bit 1.
        /// </summary>
        public const short PIC12F_GO = 1;
        
        public const short PIC12F_NOT_DONE = 1;
        
        public const short PIC12F_GO_DONE = 1;
        
        public const short PIC12F_ADON = 0;
        
        /// <summary>
        /// These four constants are addresses again, not bits. getSFR gives no name to 30, 31, 158
        /// or 159, so those table slots stay null.
        /// </summary>
        public const short PIC12F_ADRESH = 30;
        
        public const short PIC12F_ADCON0 = 31;
        
        public const short PIC12F_ADRESL = 158;
        
        public const short PIC12F_ANSEL = 159;
        
        /// <summary>
        /// Each call builds a new array. Indices 0 to 255 cover both 128-byte banks, and any
        /// unassigned index is null.
        /// </summary>
        public static string[] getSFR()
        {
            string[] ret = new string[256];
            ret[0] = "INDF";
            ret[128] = "INDF";
            ret[1] = "TMR0";
            ret[2] = "PCL";
            ret[130] = "PCL";
            ret[3] = "STATUS";
            ret[131] = "STATUS";
            ret[4] = "FSR";
            ret[132] = "FSR";
            ret[5] = "GPIO";
            ret[10] = "PCLATH";
            ret[138] = "PCLATH";
            ret[11] = "INTCON";
            ret[139] = "INTCON";
            ret[12] = "PIR1";
            ret[14] = "TMR1L";
            ret[15] = "TMR1H";
            ret[16] = "T1CON";
            ret[25] = "CMCON";
            // Address 129 is named "OPTION", not the constant's OPTION_REG.
            ret[129] = "OPTION";
            // This repeats index 16 with the same text, so the result does not change.
            ret[16] = "T1CON";
            ret[133] = "TRISIO";
            ret[140] = "PIE1";
            ret[142] = "PCON";
            ret[144] = "OSCCAL";
            ret[149] = "WPU";
            ret[150] = "IOCB";
            // Overwrites index 150, so the table holds "IOC" rather than "IOCB".
            ret[150] = "IOC";
            ret[153] = "VRCON";
            ret[154] = "EEDATA";
            // Overwrites index 154, so the table holds "EEDAT" rather than "EEDATA".
            ret[154] = "EEDAT";
            ret[155] = "EEADR";
            ret[156] = "EECON1";
            ret[157] = "EECON2";
            return ret;
        }
    }
}
