/*
 * Fixed numbers for a PIC16F register model: file-register addresses, and bit positions inside
 * those registers. Each address is a bank number times PIC16F_PAGESIZE plus an offset within the
 * bank. A register listed for several banks gets one constant per bank, with an _Pn suffix for
 * bank n. The bit constants give the position of a named bit within a register byte, and several
 * names can share one position. The class holds only compile-time constants and no state, so
 * nothing depends on call order.
 */
using System.Drawing.Design;
using System.Drawing.Imaging;

using Microsoft.VisualBasic;
using System.Xml.Serialization;

namespace belnonor.componentImpl.PICMICROS.core
{
    /// <summary>
    /// Every member is a const, so its value is compiled into each caller; changing a value here
    /// only takes effect in code that is rebuilt against it.
    /// </summary>
    public sealed class PIC16Defs
    {
        /// <summary>
        /// Bank stride for all derived addresses: bank n starts at n * 128, so bank 1 covers
        /// 128..255, bank 2 covers 256..383 and bank 3 covers 384..511.
        /// </summary>
        public const short PIC16F_PAGESIZE = 128;
        /// <summary>
        /// The _P1 form adds one stride, so INDF in bank 1 is 0 + 128 = 128.
        /// </summary>
        public const short PIC16F_INDF_P0 = 0;
        public const short PIC16F_INDF_P1 = PIC16F_INDF_P0 + PIC16F_PAGESIZE;
        /// <summary>
        /// Only banks 0 and 2 are given here, so the bank 2 copy is 1 + 256 = 257.
        /// </summary>
        public const short PIC16F_TMR0_P0 = 0x1;
        public const short PIC16F_TMR0_P2 = PIC16F_TMR0_P0 + (PIC16F_PAGESIZE * 2);
        /// <summary>
        /// Only banks 1 and 3 are given here: 128 + 1 = 129, then 129 + 256 = 385 for bank 3.
        /// </summary>
        public const short PIC16F_OPTION_P1 = PIC16F_PAGESIZE + 1;
        public const short PIC16F_OPTION_P3 = PIC16F_OPTION_P1 + (PIC16F_PAGESIZE * 2);
        /// <summary>
        /// Port addresses sit in bank 0 and have no _Pn suffix; their direction registers below
        /// reuse the same offsets one bank up.
        /// </summary>
        public const short PIC16F_PORTA = 0x5;
        public const short PIC16F_PORTB = 0x6;
        public const short PIC16F_PORTC = 0x7;
        public const short PIC16F_PORTD = 0x8;
        public const short PIC16F_PORTE = 0x9;
        /// <summary>
        /// Each TRIS address is its port's offset in bank 1, for example TRISB = 6 + 128 = 134
        /// (0x86). Changing a PORT constant moves its TRIS constant with it.
        /// </summary>
        public const short PIC16F_TRISA = PIC16F_PORTA + PIC16F_PAGESIZE;
        public const short PIC16F_TRISB = PIC16F_PORTB + PIC16F_PAGESIZE;
        public const short PIC16F_TRISC = PIC16F_PORTC + PIC16F_PAGESIZE;
        public const short PIC16F_TRISD = PIC16F_PORTD + PIC16F_PAGESIZE;
        public const short PIC16F_TRISE = PIC16F_PORTE + PIC16F_PAGESIZE;
        /// <summary>
        /// PCL, PCLATH, STATUS, FSR and INTCON each have a constant for all four banks, built as
        /// offset + k * 128, for example PCL in bank 3 is 2 + 384 = 386.
        /// </summary>
        public const short PIC16F_PCL_P0 = 0x2;
        public const short PIC16F_PCL_P1 = PIC16F_PCL_P0 + PIC16F_PAGESIZE;
        public const short PIC16F_PCL_P2 = PIC16F_PCL_P0 + (PIC16F_PAGESIZE * 2);
        public const short PIC16F_PCL_P3 = PIC16F_PCL_P0 + (PIC16F_PAGESIZE * 3);
        public const short PIC16F_PCLATH_P0 = 0xa;
        public const short PIC16F_PCLATH_P1 = PIC16F_PCLATH_P0 + PIC16F_PAGESIZE;
        public const short PIC16F_PCLATH_P2 = PIC16F_PCLATH_P0 + (PIC16F_PAGESIZE * 2);
        public const short PIC16F_PCLATH_P3 = PIC16F_PCLATH_P0 + (PIC16F_PAGESIZE * 3);
        public const short PIC16F_STATUS_P0 = 0x3;
        public const short PIC16F_STATUS_P1 = PIC16F_STATUS_P0 + PIC16F_PAGESIZE;
        public const short PIC16F_STATUS_P2 = PIC16F_STATUS_P0 + (PIC16F_PAGESIZE * 2);
        public const short PIC16F_STATUS_P3 = PIC16F_STATUS_P0 + (PIC16F_PAGESIZE * 3);
        public const short PIC16F_FSR_P0 = 0x4;
        public const short PIC16F_FSR_P1 = PIC16F_FSR_P0 + PIC16F_PAGESIZE;
        public const short PIC16F_FSR_P2 = PIC16F_FSR_P0 + (PIC16F_PAGESIZE * 2);
        public const short PIC16F_FSR_P3 = PIC16F_FSR_P0 + (PIC16F_PAGESIZE * 3);
        /// <summary>
        /// The bank 0 name has no _P0 suffix, but the _P1 to _P3 forms still derive from it: 11 +
        /// 128 = 139, 11 + 256 = 267 and 11 + 384 = 395.
        /// </summary>
        public const short PIC16F_INTCON = 0xb;
        public const short PIC16F_INTCON_P1 = PIC16F_INTCON + PIC16F_PAGESIZE;
        public const short PIC16F_INTCON_P2 = PIC16F_INTCON + (PIC16F_PAGESIZE * 2);
        public const short PIC16F_INTCON_P3 = PIC16F_INTCON + (PIC16F_PAGESIZE * 3);
        /// <summary>
        /// These enable registers share their bank offsets with PIR1 and PIR2 one bank lower, so
        /// PIE1 = 128 + 12 = 140 and PIR1 = 12.
        /// </summary>
        public const short PIC16F_PIE1 = PIC16F_PAGESIZE + 0xc;
        public const short PIC16F_PIE2 = PIC16F_PAGESIZE + 0xd;
        public const short PIC16F_PIR1 = 0xc;
        public const short PIC16F_PIR2 = 0xd;
        public const short PIC16F_TMR1L = 0xe;
        public const short PIC16F_TMR1H = 0xf;
        public const short PIC16F_T1CON = 0x10;
        public const short PIC16F_TMR2 = 0x11;
        public const short PIC16F_T2CON = 0x12;
        public const short PIC16F_SSPBUF = 0x13;
        public const short PIC16F_SSPCON = 0x14;
        /// <summary>
        /// These bank 1 addresses reuse the offsets of SSPBUF and SSPCON: SSPADD = 128 + 19 = 147
        /// and SSPSTAT = 128 + 20 = 148.
        /// </summary>
        public const short PIC16F_SSPADD = PIC16F_PAGESIZE + 0x13;
        public const short PIC16F_SSPSTAT = PIC16F_PAGESIZE + 0x14;
        public const short PIC16F_SSPCON2 = PIC16F_PAGESIZE + 0x11;
        public const short PIC16F_CCPR1L = 0x15;
        public const short PIC16F_CCPR1H = 0x16;
        public const short PIC16F_CCP1CON = 0x17;
        public const short PIC16F_CCPR2L = 0x1b;
        public const short PIC16F_CCPR2H = 0x1c;
        public const short PIC16F_CCP2CON = 0x1d;
        public const short PIC16F_RCSTA = 0x18;
        public const short PIC16F_TXREG = 0x19;
        public const short PIC16F_RCREG = 0x1a;
        public const short PIC16F_ADRESH = 0x1e;
        public const short PIC16F_ADCON0 = 0x1f;
        /// <summary>
        /// These bank 1 registers are single-bank constants with no _Pn variants, for example
        /// ADCON1 = 128 + 31 = 159.
        /// </summary>
        public const short PIC16F_PR2 = PIC16F_PAGESIZE + 0x12;
        public const short PIC16F_TXSTA = PIC16F_PAGESIZE + 0x18;
        public const short PIC16F_SPBRG = PIC16F_PAGESIZE + 0x19;
        public const short PIC16F_ADRESL = PIC16F_PAGESIZE + 0x1e;
        public const short PIC16F_ADCON1 = PIC16F_PAGESIZE + 0x1f;
        /// <summary>
        /// The offsets here mix hexadecimal and decimal: EEDATA = 256 + 12 = 268, EEADR = 256 + 13
        /// = 269, EEDATH = 256 + 14 = 270 and EEADRH = 256 + 15 = 271.
        /// </summary>
        public const short PIC16F_EEDATA = (PIC16F_PAGESIZE * 2) + 0xc;
        public const short PIC16F_EEDATH = (PIC16F_PAGESIZE * 2) + 14;
        public const short PIC16F_EEADR = (PIC16F_PAGESIZE * 2) + 0xd;
        public const short PIC16F_EEADRH = (PIC16F_PAGESIZE * 2) + 15;
        /// <summary>
        /// These sit in bank 2 at offsets 7, 8 and 9, so their addresses are 263, 264 and 265.
        /// </summary>
        public const short PIC16F_SRAM_ADRL = (PIC16F_PAGESIZE * 2) + 7;
        public const short PIC16F_SRAM_ADRH = (PIC16F_PAGESIZE * 2) + 8;
        public const short PIC16F_SRAM_DATA = (PIC16F_PAGESIZE * 2) + 9;
        /// <summary>
        /// Bank 3 gives EECON1 = 384 + 12 = 396 and EECON2 = 384 + 13 = 397, the highest addresses
        /// defined here.
        /// </summary>
        public const short PIC16F_EECON1 = (PIC16F_PAGESIZE * 3) + 0xc;
        public const short PIC16F_EECON2 = (PIC16F_PAGESIZE * 3) + 0xd;
        /// <summary>
        /// From here on every constant is a bit position in 0..7, not an address. The mask is 1
        /// &lt;&lt; position, so IRP at 7 gives 0x80.
        /// </summary>
        public const short PIC16F_IRP = 7;
        public const short PIC16F_RP1 = 0x6;
        public const short PIC16F_RP0 = 0x5;
        public const short PIC16F_NOT_TO = 0x4;
        public const short PIC16F_NOT_PD = 0x3;
        /// <summary>
        /// These positions are read within INTCON, so a bit is tested as (value &gt;&gt; position)
        /// &amp; 1. With GIE = 7, 0x80 &gt;&gt; 7 gives 1.
        /// </summary>
        public const short PIC16F_GIE = 7;
        public const short PIC16F_PEIE = 0x6;
        public const short PIC16F_T0IE = 0x5;
        public const short PIC16F_INTE = 0x4;
        public const short PIC16F_RBIE = 0x3;
        public const short PIC16F_T0IF = 0x2;
        public const short PIC16F_INTF = 0x1;
        public const short PIC16F_RBIF = 0x0;
        /// <summary>
        /// Several of these names repeat positions used by the INTCON bits above. A bit position
        /// means nothing without the register it is applied to.
        /// </summary>
        public const short PIC16F_PSPIF = 7;
        public const short PIC16F_ADIF = 0x6;
        public const short PIC16F_RCIF = 0x5;
        public const short PIC16F_TXIF = 0x4;
        public const short PIC16F_SSPIF = 0x3;
        public const short PIC16F_CCP1IF = 0x2;
        public const short PIC16F_TMR2IF = 0x1;
        public const short PIC16F_TMR1IF = 0x0;
        /// <summary>
        /// Only positions 4, 3 and 0 are named in this group, so the other positions have no
        /// constant.
        /// </summary>
        public const short PIC16F_EEIF = 0x4;
        public const short PIC16F_BCLIF = 0x3;
        public const short PIC16F_CCP2IF = 0x0;
        /// <summary>
        /// The two clock-prescale bits are adjacent, so a two-bit field can be read as (value
        /// &gt;&gt; 4) &amp; 3.
        /// </summary>
        public const short PIC16F_T1CKPS1 = 0x5;
        public const short PIC16F_T1CKPS0 = 0x4;
        public const short PIC16F_T1OSCEN = 0x3;
        /// <summary>
        /// Three names share position 2, so any of them selects the same bit.
        /// </summary>
        public const short PIC16F_NOT_T1SYNC = 0x2;
        public const short PIC16F_T1INSYNC = 0x2;
        public const short PIC16F_T1SYNC = 0x2;
        public const short PIC16F_TMR1CS = 0x1;
        public const short PIC16F_TMR1ON = 0x0;
        /// <summary>
        /// The four postscale bits span positions 6 down to 3, so the field is read as (value
        /// &gt;&gt; 3) &amp; 0x0F.
        /// </summary>
        public const short PIC16F_TOUTPS3 = 0x6;
        public const short PIC16F_TOUTPS2 = 0x5;
        public const short PIC16F_TOUTPS1 = 0x4;
        public const short PIC16F_TOUTPS0 = 0x3;
        public const short PIC16F_TMR2ON = 0x2;
        public const short PIC16F_T2CKPS1 = 0x1;
        public const short PIC16F_T2CKPS0 = 0x0;
        /// <summary>
        /// The four mode bits occupy the low nibble, so value &amp; 0x0F yields the whole mode
        /// field.
        /// </summary>
        public const short PIC16F_WCOL = 7;
        public const short PIC16F_SSPOV = 0x6;
        public const short PIC16F_SSPEN = 0x5;
        public const short PIC16F_CKP = 0x4;
        public const short PIC16F_SSPM3 = 0x3;
        public const short PIC16F_SSPM2 = 0x2;
        public const short PIC16F_SSPM1 = 0x1;
        public const short PIC16F_SSPM0 = 0x0;
        /// <summary>
        /// The second CCP group repeats these same positions, so code can handle either group with
        /// one set of shifts.
        /// </summary>
        public const short PIC16F_CCP1X = 0x5;
        public const short PIC16F_CCP1Y = 0x4;
        public const short PIC16F_CCP1M3 = 0x3;
        public const short PIC16F_CCP1M2 = 0x2;
        public const short PIC16F_CCP1M1 = 0x1;
        public const short PIC16F_CCP1M0 = 0x0;
        /// <summary>
        /// Position 6 has four names and position 0 has two, so the same bit can be reached through
        /// several names.
        /// </summary>
        public const short PIC16F_SPEN = 7;
        public const short PIC16F_RX9 = 0x6;
        public const short PIC16F_RC9 = 0x6;
        public const short PIC16F_NOT_RC8 = 0x6;
        public const short PIC16F_RC8_9 = 0x6;
        public const short PIC16F_SREN = 0x5;
        public const short PIC16F_CREN = 0x4;
        public const short PIC16F_ADDEN = 0x3;
        public const short PIC16F_FERR = 0x2;
        public const short PIC16F_OERR = 0x1;
        public const short PIC16F_RX9D = 0x0;
        public const short PIC16F_RCD8 = 0x0;
        public const short PIC16F_CCP2X = 0x5;
        public const short PIC16F_CCP2Y = 0x4;
        public const short PIC16F_CCP2M3 = 0x3;
        public const short PIC16F_CCP2M2 = 0x2;
        public const short PIC16F_CCP2M1 = 0x1;
        public const short PIC16F_CCP2M0 = 0x0;
        /// <summary>
        /// The channel bits CHS2 to CHS0 span positions 5 down to 3, so the channel is (value
        /// &gt;&gt; 3) &amp; 7.
        /// </summary>
        public const short PIC16F_ADCS1 = 7;
        public const short PIC16F_ADCS0 = 0x6;
        public const short PIC16F_CHS2 = 0x5;
        public const short PIC16F_CHS1 = 0x4;
        public const short PIC16F_CHS0 = 0x3;
        /// <summary>
        /// GO, NOT_DONE and GO_DONE all name position 2.
        /// </summary>
        public const short PIC16F_GO = 0x2;
        public const short PIC16F_NOT_DONE = 0x2;
        public const short PIC16F_GO_DONE = 0x2;
        public const short PIC16F_ADON = 0x0;
        /// <summary>
        /// The prescaler field PS2 to PS0 is the low three bits, value &amp; 7.
        /// </summary>
        public const short PIC16F_NOT_RBPU = 7;
        public const short PIC16F_INTEDG = 0x6;
        public const short PIC16F_T0CS = 0x5;
        public const short PIC16F_T0SE = 0x4;
        public const short PIC16F_PSA = 0x3;
        public const short PIC16F_PS2 = 0x2;
        public const short PIC16F_PS1 = 0x1;
        public const short PIC16F_PS0 = 0x0;
        /// <summary>
        /// Only positions 7 to 4 and 2 to 0 are named here; position 3 has no constant.
        /// </summary>
        public const short PIC16F_IBF = 7;
        public const short PIC16F_OBF = 0x6;
        public const short PIC16F_IBOV = 0x5;
        public const short PIC16F_PSPMODE = 0x4;
        public const short PIC16F_TRISE2 = 0x2;
        public const short PIC16F_TRISE1 = 0x1;
        public const short PIC16F_TRISE0 = 0x0;
        /// <summary>
        /// These enable positions mirror the flag positions listed earlier one for one, for example
        /// ADIE and ADIF are both 6.
        /// </summary>
        public const short PIC16F_PSPIE = 7;
        public const short PIC16F_ADIE = 0x6;
        public const short PIC16F_RCIE = 0x5;
        public const short PIC16F_TXIE = 0x4;
        public const short PIC16F_SSPIE = 0x3;
        public const short PIC16F_CCP1IE = 0x2;
        public const short PIC16F_TMR2IE = 0x1;
        public const short PIC16F_TMR1IE = 0x0;
        /// <summary>
        /// Only positions 4, 3 and 0 are named in this group, the same ones as its flag group.
        /// </summary>
        public const short PIC16F_EEIE = 0x4;
        public const short PIC16F_BCLIE = 0x3;
        public const short PIC16F_CCP2IE = 0x0;
        /// <summary>
        /// Two names share position 0.
        /// </summary>
        public const short PIC16F_NOT_POR = 0x1;
        public const short PIC16F_NOT_BO = 0x0;
        public const short PIC16F_NOT_BOR = 0x0;
        /// <summary>
        /// Each of positions 7 through 0 has exactly one name in this group.
        /// </summary>
        public const short PIC16F_GCEN = 7;
        public const short PIC16F_ACKSTAT = 0x6;
        public const short PIC16F_ACKDT = 0x5;
        public const short PIC16F_ACKEN = 0x4;
        public const short PIC16F_RCEN = 0x3;
        public const short PIC16F_PEN = 0x2;
        public const short PIC16F_RSEN = 0x1;
        public const short PIC16F_SEN = 0x0;
        /// <summary>
        /// Positions 5, 4, 3 and 2 each carry several aliases, so a search by one name can miss
        /// uses of the others.
        /// </summary>
        public const short PIC16F_SMP = 7;
        public const short PIC16F_CKE = 0x6;
        public const short PIC16F_D = 0x5;
        public const short PIC16F_I2C_DATA = 0x5;
        public const short PIC16F_NOT_A = 0x5;
        public const short PIC16F_NOT_ADDRESS = 0x5;
        public const short PIC16F_D_A = 0x5;
        public const short PIC16F_DATA_ADDRESS = 0x5;
        public const short PIC16F_p = 0x4;
        public const short PIC16F_I2C_STOP = 0x4;
        public const short PIC16F_s = 0x3;
        public const short PIC16F_I2C_START = 0x3;
        public const short PIC16F_r = 0x2;
        public const short PIC16F_I2C_READ = 0x2;
        public const short PIC16F_NOT_W = 0x2;
        public const short PIC16F_NOT_WRITE = 0x2;
        public const short PIC16F_R_W = 0x2;
        public const short PIC16F_READ_WRITE = 0x2;
        public const short PIC16F_UA = 0x1;
        public const short PIC16F_BF = 0x0;
        /// <summary>
        /// Position 6 has three names, position 0 has two, and position 3 is not named.
        /// </summary>
        public const short PIC16F_CSRC = 7;
        public const short PIC16F_TX9 = 0x6;
        public const short PIC16F_NOT_TX8 = 0x6;
        public const short PIC16F_TX8_9 = 0x6;
        public const short PIC16F_TXEN = 0x5;
        public const short PIC16F_SYNC = 0x4;
        public const short PIC16F_BRGH = 0x2;
        public const short PIC16F_TRMT = 0x1;
        public const short PIC16F_TX9D = 0x0;
        public const short PIC16F_TXD8 = 0x0;
        /// <summary>
        /// Only position 7 and the low nibble are named, so the configuration field is value &amp;
        /// 0x0F.
        /// </summary>
        public const short PIC16F_ADFM = 7;
        public const short PIC16F_PCFG3 = 0x3;
        public const short PIC16F_PCFG2 = 0x2;
        public const short PIC16F_PCFG1 = 0x1;
        public const short PIC16F_PCFG0 = 0x0;
        /// <summary>
        /// Positions 6, 5 and 4 have no constant in this last group.
        /// </summary>
        public const short PIC16F_EEPGD = 7;
        public const short PIC16F_WRERR = 0x3;
        public const short PIC16F_WREN = 0x2;
        public const short PIC16F_WR = 0x1;
        public const short PIC16F_RD = 0x0;
    }
}
