/*
 * Holds the numbers a PIC18-family emulator works from: special-register addresses, bit positions
 * within those registers, 16-bit opcode patterns with the masks that isolate them, and a dense
 * 0–74 index for each instruction. lookupPIC18InstructionIndex links the last two groups by
 * mapping one opcode pattern to its index. Its switch only matches exact pattern values, so
 * operand bits must first be cleared with the right mask; a word with operand bits still set falls
 * to the default. All members are constants or static, so the type holds no state and needs no
 * call order.
 */
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Windows.Forms;

namespace belnonor.componentImpl.PICMICROS
{
	/// <summary>
	/// StandardModule marks this as a Visual Basic module, so VB code can use these members without
	/// the class name, while C# callers still write PIC18FConstants.Member.
	/// </summary>
	[StandardModule()]
	sealed class PIC18FConstants
	{
		//special registers location
		public const short PIC18F_W = 0;
		public const short PIC18F_F = 1;
		/// <summary>
		/// Addresses count down from 0xfff and fit in a short; most lie in 0xf80–0xfff, the top 128
		/// bytes of a 12-bit (0x000–0xfff) data space.
		/// </summary>
		public const short PIC18F_TOSU = 0xfff;
		public const short PIC18F_TOSH = 0xffe;
		public const short PIC18F_TOSL = 0xffd;
		public const short PIC18F_STKPTR = 0xffc;
		public const short PIC18F_PCLATU = 0xffb;
		public const short PIC18F_PCLATH = 0xffa;
		public const short PIC18F_PCL = 0xff9;
		public const short PIC18F_TBLPTRU = 0xff8;
		public const short PIC18F_TBLPTRH = 0xff7;
		public const short PIC18F_TBLPTRL = 0xff6;
		public const short PIC18F_TABLAT = 0xff5;
		public const short PIC18F_PRODH = 0xff4;
		public const short PIC18F_PRODL = 0xff3;
		public const short PIC18F_INTCON = 0xff2;
		/// <summary>
		/// Same address as PIC18F_INTCON (0xff2), so either name reaches one register; changing one
		/// value without the other splits them.
		/// </summary>
		public const short PIC18F_INTCON1 = 0xff2;
		public const short PIC18F_INTCON2 = 0xff1;
		public const short PIC18F_INTCON3 = 0xff0;
		public const short PIC18F_INDF0 = 0xfef;
		/// <summary>
		/// PIC18F_INDF is a second name for PIC18F_INDF0 at 0xfef.
		/// </summary>
		public const short PIC18F_INDF = 0xfef;
		public const short PIC18F_POSTINC0 = 0xfee;
		public const short PIC18F_POSTDEC0 = 0xfed;
		public const short PIC18F_PREINC0 = 0xfec;
		public const short PIC18F_PLUSW0 = 0xfeb;
		public const short PIC18F_FSR0H = 0xfea;
		public const short PIC18F_FSR0L = 0xfe9;
		/// <summary>
		/// PIC18F_FSR shares 0xfe9 with PIC18F_FSR0L, the low byte of the pair whose high byte is
		/// PIC18F_FSR0H at 0xfea.
		/// </summary>
		public const short PIC18F_FSR = 0xfe9;
		public const short PIC18F_WREG = 0xfe8;
		public const short PIC18F_INDF1 = 0xfe7;
		public const short PIC18F_POSTINC1 = 0xfe6;
		public const short PIC18F_POSTDEC1 = 0xfe5;
		public const short PIC18F_PREINC1 = 0xfe4;
		public const short PIC18F_PLUSW1 = 0xfe3;
		public const short PIC18F_FSR1H = 0xfe2;
		public const short PIC18F_FSR1L = 0xfe1;
		public const short PIC18F_BSR = 0xfe0;
		public const short PIC18F_INDF2 = 0xfdf;
		public const short PIC18F_POSTINC2 = 0xfde;
		public const short PIC18F_POSTDEC2 = 0xfdd;
		public const short PIC18F_PREINC2 = 0xfdc;
		public const short PIC18F_PLUSW2 = 0xfdb;
		public const short PIC18F_FSR2H = 0xfda;
		public const short PIC18F_FSR2L = 0xfd9;
		public const short PIC18F_STATUS = 0xfd8;
		public const short PIC18F_TMR0H = 0xfd7;
		public const short PIC18F_TMR0L = 0xfd6;
		/// <summary>
		/// PIC18F_TMR0 shares 0xfd6 with PIC18F_TMR0L, so code treating TMR0 as one byte reaches
		/// the low half of the TMR0H:TMR0L pair.
		/// </summary>
		public const short PIC18F_TMR0 = 0xfd6;
		public const short PIC18F_T0CON = 0xfd5;
		/// <summary>
		/// PIC18F_OSCCON2 and PIC18F_LVDCON both hold 0xfd2, so emulating both at once makes them
		/// one register.
		/// </summary>
		public const short PIC18F_OSCCON = 0xfd3;
		public const short PIC18F_OSCCON2 = 0xfd2;
		/// <summary>
		/// Out of address order: 0xf9b sits between PIC18F_PIE1 (0xf9d) and PIC18F_TRISJ (0xf9a)
		/// and collides with no name here.
		/// </summary>
		public const short PIC18F_OSCTUNE = 0xf9b;
		public const short PIC18F_LVDCON = 0xfd2;
		public const short PIC18F_WDTCON = 0xfd1;
		public const short PIC18F_RCON = 0xfd0;
		public const short PIC18F_TMR1H = 0xfcf;
		public const short PIC18F_TMR1L = 0xfce;
		public const short PIC18F_T1CON = 0xfcd;
		public const short PIC18F_TMR2 = 0xfcc;
		public const short PIC18F_PR2 = 0xfcb;
		public const short PIC18F_T2CON = 0xfca;
		/// <summary>
		/// PR4 and T4CON (0xf77, 0xf78) lie below 0xf80, outside the block the other general names
		/// use.
		/// </summary>
		public const short PIC18F_PR4 = 0xf77;
		public const short PIC18F_T4CON = 0xf78;
		public const short PIC18F_SSPBUF = 0xfc9;
		public const short PIC18F_SSPADD = 0xfc8;
		public const short PIC18F_SSPSTAT = 0xfc7;
		public const short PIC18F_SSPCON1 = 0xfc6;
		public const short PIC18F_SSPCON2 = 0xfc5;
		public const short PIC18F_ADRESH = 0xfc4;
		public const short PIC18F_ADRESL = 0xfc3;
		public const short PIC18F_ADCON0 = 0xfc2;
		public const short PIC18F_ADCON1 = 0xfc1;
		public const short PIC18F_ADCON2 = 0xfc0;
		public const short PIC18F_CCPR1H = 0xfbf;
		public const short PIC18F_CCPR1L = 0xfbe;
		public const short PIC18F_CCP1CON = 0xfbd;
		public const short PIC18F_CCPR2H = 0xfbc;
		public const short PIC18F_CCPR2L = 0xfbb;
		public const short PIC18F_CCP2CON = 0xfba;
		public const short PIC18F_TMR3H = 0xfb3;
		public const short PIC18F_TMR3L = 0xfb2;
		public const short PIC18F_T3CON = 0xfb1;
		public const short PIC18F_SPBRG = 0xfaf;
		public const short PIC18F_RCREG = 0xfae;
		public const short PIC18F_TXREG = 0xfad;
		public const short PIC18F_TXSTA = 0xfac;
		public const short PIC18F_RCSTA = 0xfab;
		/// <summary>
		/// Second serial-port set carrying a PIC18F8720 prefix, at 0xf6b–0xf6f. These five
		/// addresses sit 0x40 below PIC18F_SPBRG..RCSTA (0xfaf–0xfab), but the two groups are in
		/// different orders, so the offset does not map each name to its partner.
		/// </summary>
		public const short PIC18F8720_SPBRG2 = 0xf6f;
		public const short PIC18F8720_RCREG2 = 0xf6e;
		public const short PIC18F8720_TXREG2 = 0xf6d;
		public const short PIC18F8720_TXSTA2 = 0xf6c;
		public const short PIC18F8720_RCSTA2 = 0xf6b;
		public const short PIC18F_EEADRH = 0xfaa;
		public const short PIC18F_EEADR = 0xfa9;
		public const short PIC18F_EEDATA = 0xfa8;
		public const short PIC18F_EECON2 = 0xfa7;
		public const short PIC18F_EECON1 = 0xfa6;
		/// <summary>
		/// Only the PIC18F8720 prefix gives an IPR3 name; PIR3 and PIE3 get a second, general name
		/// below.
		/// </summary>
		public const short PIC18F8720_IPR3 = 0xfa5;
		public const short PIC18F8720_PIR3 = 0xfa4;
		public const short PIC18F8720_PIE3 = 0xfa3;
		public const short PIC18F_IPR2 = 0xfa2;
		public const short PIC18F_PIR2 = 0xfa1;
		public const short PIC18F_PIE2 = 0xfa0;
		public const short PIC18F_IPR1 = 0xf9f;
		public const short PIC18F_PIR1 = 0xf9e;
		public const short PIC18F_PIE1 = 0xf9d;
		/// <summary>
		/// Duplicates PIC18F8720_PIR3 and PIC18F8720_PIE3 (0xfa4, 0xfa3), so both spellings resolve
		/// to the same address.
		/// </summary>
		public const short PIC18F_PIR3 = 0xfa4;
		public const short PIC18F_PIE3 = 0xfa3;
		/// <summary>
		/// Port A–H and J registers form three runs of nine spaced 9 apart: PORTx + 9 = LATx and
		/// LATx + 9 = TRISx. For example PORTC 0xf82 + 9 = LATC 0xf8b, and + 9 = TRISC 0xf94. J
		/// sits in the ninth slot right after H.
		/// </summary>
		public const short PIC18F_TRISJ = 0xf9a;
		public const short PIC18F_TRISH = 0xf99;
		public const short PIC18F_TRISG = 0xf98;
		public const short PIC18F_TRISF = 0xf97;
		public const short PIC18F_TRISE = 0xf96;
		public const short PIC18F_TRISD = 0xf95;
		public const short PIC18F_TRISC = 0xf94;
		public const short PIC18F_TRISB = 0xf93;
		public const short PIC18F_TRISA = 0xf92;
		public const short PIC18F_LATJ = 0xf91;
		public const short PIC18F_LATH = 0xf90;
		public const short PIC18F_LATG = 0xf8f;
		public const short PIC18F_LATF = 0xf8e;
		public const short PIC18F_LATE = 0xf8d;
		public const short PIC18F_LATD = 0xf8c;
		public const short PIC18F_LATC = 0xf8b;
		public const short PIC18F_LATB = 0xf8a;
		public const short PIC18F_LATA = 0xf89;
		public const short PIC18F_PORTJ = 0xf88;
		public const short PIC18F_PORTH = 0xf87;
		public const short PIC18F_PORTG = 0xf86;
		public const short PIC18F_PORTF = 0xf85;
		public const short PIC18F_PORTE = 0xf84;
		public const short PIC18F_PORTD = 0xf83;
		public const short PIC18F_PORTC = 0xf82;
		public const short PIC18F_PORTB = 0xf81;
		public const short PIC18F_PORTA = 0xf80;
		
		//IBS_BITS
		public const short PIC18F_IBS0 = 0;
		public const short PIC18F_IBS1 = 1;
		public const short PIC18F_IBS2 = 2;
		public const short PIC18F_IBS3 = 3;
		
		//BIT_LOCATIONS
		public const short PIC18F_RP0 = 0x0;
		public const short PIC18F_RP1 = 0x1;
		public const short PIC18F_RP2 = 0x2;
		public const short PIC18F_RP3 = 0x3;
		public const short PIC18F_RP4 = 0x4;
		/// <summary>
		/// STKFUL and STKUNF are bits 7 and 6, the same numbers GIE and PEIE use below, which is
		/// safe only because they live in different registers.
		/// </summary>
		public const short PIC18F_STKFUL = 0x7;
		public const short PIC18F_STKUNF = 0x6;
		/// <summary>
		/// GIE and GIEH are both bit 7, and PEIE and GIEL both bit 6. Each pair names one physical
		/// bit, so setting either name sets the same bit.
		/// </summary>
		public const short PIC18F_GIE = 0x7;
		public const short PIC18F_GIEH = 0x7;
		public const short PIC18F_PEIE = 0x6;
		public const short PIC18F_GIEL = 0x6;
		public const short PIC18F_TMR0IE = 0x5;
		/// <summary>
		/// Several names below are plain aliases with identical values (T0IE/TMR0IE, INT0E/INT0IE,
		/// T0IF/TMR0IF). Keep each pair equal if one changes.
		/// </summary>
		public const short PIC18F_T0IE = 0x5;
		public const short PIC18F_INT0IE = 0x4;
		public const short PIC18F_INT0E = 0x4;
		public const short PIC18F_RBIE = 0x3;
		public const short PIC18F_TMR0IF = 0x2;
		public const short PIC18F_T0IF = 0x2;
		public const short PIC18F_INT0IF = 0x1;
		public const short PIC18F_INT0F = 0x1;
		public const short PIC18F_RBIF = 0x0;
		/// <summary>
		/// Pairs such as NOT_RBPU/RBPU and NOT_TO/TO carry the same bit number. The NOT_ spelling
		/// changes only the name; any inverted meaning must be handled where the bit is read.
		/// </summary>
		public const short PIC18F_NOT_RBPU = 0x7;
		public const short PIC18F_RBPU = 0x7;
		public const short PIC18F_INTEDG0 = 0x6;
		public const short PIC18F_INTEDG1 = 0x5;
		public const short PIC18F_INTEDG2 = 0x4;
		public const short PIC18F_TMR0IP = 0x2;
		public const short PIC18F_T0IP = 0x2;
		public const short PIC18F_RBIP = 0x0;
		public const short PIC18F_INT2IP = 0x7;
		public const short PIC18F_INT1IP = 0x6;
		public const short PIC18F_INT2IE = 0x4;
		public const short PIC18F_INT1IE = 0x3;
		public const short PIC18F_INT2IF = 0x1;
		public const short PIC18F_INT1IF = 0x0;
		public const short PIC18F_n = 0x4;
		public const short PIC18F_OV = 0x3;
		public const short PIC18F_Z = 0x2;
		public const short PIC18F_DC = 0x1;
		public const short PIC18F_c = 0x0;
		/// <summary>
		/// The T0CON names cover bits 7 down to 0 with no gaps, so (value &gt;&gt; PIC18F_T0PS0)
		/// &amp; 7 extracts the three prescaler bits T0PS2..T0PS0. For value 0x05 that yields 5.
		/// </summary>
		public const short PIC18F_TMR0ON = 0x7;
		public const short PIC18F_T08BIT = 0x6;
		public const short PIC18F_T0CS = 0x5;
		public const short PIC18F_T0SE = 0x4;
		public const short PIC18F_PSA = 0x3;
		public const short PIC18F_T0PS2 = 0x2;
		public const short PIC18F_T0PS1 = 0x1;
		public const short PIC18F_T0PS0 = 0x0;
		public const short PIC18F_SCS = 0x0;
		public const short PIC18F_IRVST = 0x5;
		public const short PIC18F_LVDEN = 0x4;
		public const short PIC18F_LVDL3 = 0x3;
		public const short PIC18F_LVDL2 = 0x2;
		public const short PIC18F_LVDL1 = 0x1;
		public const short PIC18F_LVDL0 = 0x0;
		public const short PIC18F_SWDTEN = 0x0;
		public const short PIC18F_IPEN = 0x7;
		public const short PIC18F_NOT_RI = 0x4;
		public const short PIC18F_RI = 0x4;
		public const short PIC18F_NOT_TO = 0x3;
		public const short PIC18F_TO = 0x3;
		public const short PIC18F_NOT_PD = 0x2;
		public const short PIC18F_PD = 0x2;
		public const short PIC18F_NOT_POR = 0x1;
		public const short PIC18F_POR = 0x1;
		public const short PIC18F_NOT_BOR = 0x0;
		public const short PIC18F_BOR = 0x0;
		public const short PIC18F_RD16 = 0x7;
		/// <summary>
		/// T1CKPS1 and T1CKPS0 are adjacent (5, 4), so the two-bit field is (value &gt;&gt; 4)
		/// &amp; 3. T1CON 0x30 gives 3.
		/// </summary>
		public const short PIC18F_T1CKPS1 = 0x5;
		public const short PIC18F_T1CKPS0 = 0x4;
		public const short PIC18F_T1OSCEN = 0x3;
		public const short PIC18F_NOT_T1SYNC = 0x2;
		public const short PIC18F_T1SYNC = 0x2;
		public const short PIC18F_T1INSYNC = 0x2;
		public const short PIC18F_TMR1CS = 0x1;
		public const short PIC18F_TMR1ON = 0x0;
		/// <summary>
		/// TOUTPS3..TOUTPS0 span bits 6–3 of the same register as TMR2ON (2) and T2CKPS1..0 (1–0).
		/// (value &gt;&gt; 3) &amp; 0xF reads the four-bit field.
		/// </summary>
		public const short PIC18F_TOUTPS3 = 0x6;
		public const short PIC18F_TOUTPS2 = 0x5;
		public const short PIC18F_TOUTPS1 = 0x4;
		public const short PIC18F_TOUTPS0 = 0x3;
		public const short PIC18F_TMR2ON = 0x2;
		public const short PIC18F_T2CKPS1 = 0x1;
		public const short PIC18F_T2CKPS0 = 0x0;
		public const short PIC18F_SMP = 0x7;
		public const short PIC18F_CKE = 0x6;
		/// <summary>
		/// Bit 5 has six names and bit 2 has seven further down. All alias one bit each, so an
		/// emulator testing any of them reads the same position.
		/// </summary>
		public const short PIC18F_D = 0x5;
		public const short PIC18F_I2C_DAT = 0x5;
		public const short PIC18F_NOT_A = 0x5;
		public const short PIC18F_NOT_ADDRESS = 0x5;
		public const short PIC18F_D_A = 0x5;
		public const short PIC18F_DATA_ADDRESS = 0x5;
		public const short PIC18F_p = 0x4;
		public const short PIC18F_I2C_STOP = 0x4;
		public const short PIC18F_s = 0x3;
		public const short PIC18F_I2C_START = 0x3;
		public const short PIC18F_r = 0x2;
		public const short PIC18F_I2C_READ = 0x2;
		public const short PIC18F_NOT_W = 0x2;
		public const short PIC18F_NOT_WRITE = 0x2;
		public const short PIC18F_R_W = 0x2;
		public const short PIC18F_READ_WRITE = 0x2;
		public const short PIC18F_UA = 0x1;
		public const short PIC18F_BF = 0x0;
		public const short PIC18F_WCOL = 0x7;
		public const short PIC18F_SSPOV = 0x6;
		public const short PIC18F_SSPEN = 0x5;
		public const short PIC18F_CKP = 0x4;
		public const short PIC18F_SSPM3 = 0x3;
		public const short PIC18F_SSPM2 = 0x2;
		public const short PIC18F_SSPM1 = 0x1;
		public const short PIC18F_SSPM0 = 0x0;
		public const short PIC18F_GCEN = 0x7;
		public const short PIC18F_ACKSTAT = 0x6;
		public const short PIC18F_ACKDT = 0x5;
		public const short PIC18F_ACKEN = 0x4;
		public const short PIC18F_RCEN = 0x3;
		public const short PIC18F_PEN = 0x2;
		public const short PIC18F_RSEN = 0x1;
		public const short PIC18F_SEN = 0x0;
		/// <summary>
		/// ADCS1, ADCS0 and CHS2..CHS0 are packed at bits 7–3; the conversion-select field is
		/// (value &gt;&gt; 3) &amp; 7, so 0x28 gives 5.
		/// </summary>
		public const short PIC18F_ADCS1 = 0x7;
		public const short PIC18F_ADCS0 = 0x6;
		public const short PIC18F_CHS2 = 0x5;
		public const short PIC18F_CHS1 = 0x4;
		public const short PIC18F_CHS0 = 0x3;
		public const short PIC18F_GO = 0x2;
		public const short PIC18F_NOT_DONE = 0x2;
		public const short PIC18F_DONE = 0x2;
		public const short PIC18F_GO_DONE = 0x2;
		public const short PIC18F_ADON = 0x0;
		public const short PIC18F_ADFM = 0x7;
		public const short PIC18F_ADCS2 = 0x6;
		public const short PIC18F_PCFG3 = 0x3;
		public const short PIC18F_PCFG2 = 0x2;
		public const short PIC18F_PCFG1 = 0x1;
		public const short PIC18F_PCFG0 = 0x0;
		/// <summary>
		/// CCP1 and CCP2 control bits use identical positions (5–0), so code written for one module
		/// works for the other once the register address is swapped.
		/// </summary>
		public const short PIC18F_DC1B1 = 0x5;
		public const short PIC18F_CCP1X = 0x5;
		public const short PIC18F_DC1B0 = 0x4;
		public const short PIC18F_CCP1Y = 0x4;
		public const short PIC18F_CCP1M3 = 0x3;
		public const short PIC18F_CCP1M2 = 0x2;
		public const short PIC18F_CCP1M1 = 0x1;
		public const short PIC18F_CCP1M0 = 0x0;
		public const short PIC18F_DC2B1 = 0x5;
		public const short PIC18F_CCP2X = 0x5;
		public const short PIC18F_DC2B0 = 0x4;
		public const short PIC18F_CCP2Y = 0x4;
		public const short PIC18F_CCP2M3 = 0x3;
		public const short PIC18F_CCP2M2 = 0x2;
		public const short PIC18F_CCP2M1 = 0x1;
		public const short PIC18F_CCP2M0 = 0x0;
		public const short PIC18F_T3CCP2 = 0x6;
		public const short PIC18F_T3CKPS1 = 0x5;
		public const short PIC18F_T3CKPS0 = 0x4;
		public const short PIC18F_T3CCP1 = 0x3;
		public const short PIC18F_NOT_T3SYNC = 0x2;
		public const short PIC18F_T3SYNC = 0x2;
		public const short PIC18F_T3INSYNC = 0x2;
		public const short PIC18F_TMR3CS = 0x1;
		public const short PIC18F_TMR3ON = 0x0;
		/// <summary>
		/// The TX9/NOT_TX8/TX8_9 and RX9/RC9/NOT_RC8/RC8_9 groups each alias bit 6 of their
		/// register.
		/// </summary>
		public const short PIC18F_CSRC = 0x7;
		public const short PIC18F_TX9 = 0x6;
		public const short PIC18F_NOT_TX8 = 0x6;
		public const short PIC18F_TX8_9 = 0x6;
		public const short PIC18F_TXEN = 0x5;
		public const short PIC18F_SYNC = 0x4;
		public const short PIC18F_BRGH = 0x2;
		public const short PIC18F_TRMT = 0x1;
		public const short PIC18F_TX9D = 0x0;
		public const short PIC18F_TXD8 = 0x0;
		public const short PIC18F_SPEN = 0x7;
		public const short PIC18F_RX9 = 0x6;
		public const short PIC18F_RC9 = 0x6;
		public const short PIC18F_NOT_RC8 = 0x6;
		public const short PIC18F_RC8_9 = 0x6;
		public const short PIC18F_SREN = 0x5;
		public const short PIC18F_CREN = 0x4;
		public const short PIC18F_ADDEN = 0x3;
		public const short PIC18F_FERR = 0x2;
		public const short PIC18F_OERR = 0x1;
		public const short PIC18F_RX9D = 0x0;
		public const short PIC18F_RCD8 = 0x0;
		/// <summary>
		/// IP, IF and IE for each interrupt source share one bit number across three registers.
		/// EEIP, EEIF and EEIE are all bit 4, so one mask of 0x10 serves the priority, flag and
		/// enable registers alike.
		/// </summary>
		public const short PIC18F_EEIP = 0x4;
		public const short PIC18F_BCLIP = 0x3;
		public const short PIC18F_LVDIP = 0x2;
		public const short PIC18F_TMR3IP = 0x1;
		public const short PIC18F_CCP2IP = 0x0;
		public const short PIC18F_EEIF = 0x4;
		public const short PIC18F_BCLIF = 0x3;
		public const short PIC18F_LVDIF = 0x2;
		public const short PIC18F_TMR3IF = 0x1;
		public const short PIC18F_CCP2IF = 0x0;
		public const short PIC18F_EEIE = 0x4;
		public const short PIC18F_BCLIE = 0x3;
		public const short PIC18F_LVDIE = 0x2;
		public const short PIC18F_TMR3IE = 0x1;
		public const short PIC18F_CCP2IE = 0x0;
		public const short PIC18F_PSPIP = 0x7;
		public const short PIC18F_ADIP = 0x6;
		public const short PIC18F_RCIP = 0x5;
		public const short PIC18F_TXIP = 0x4;
		public const short PIC18F_SSPIP = 0x3;
		public const short PIC18F_CCP1IP = 0x2;
		public const short PIC18F_TMR2IP = 0x1;
		public const short PIC18F_TMR1IP = 0x0;
		public const short PIC18F_PSPIF = 0x7;
		public const short PIC18F_ADIF = 0x6;
		public const short PIC18F_RCIF = 0x5;
		public const short PIC18F_TXIF = 0x4;
		public const short PIC18F_SSPIF = 0x3;
		public const short PIC18F_CCP1IF = 0x2;
		public const short PIC18F_TMR2IF = 0x1;
		public const short PIC18F_TMR1IF = 0x0;
		public const short PIC18F_PSPIE = 0x7;
		public const short PIC18F_ADIE = 0x6;
		public const short PIC18F_RCIE = 0x5;
		public const short PIC18F_TXIE = 0x4;
		public const short PIC18F_SSPIE = 0x3;
		public const short PIC18F_CCP1IE = 0x2;
		public const short PIC18F_TMR2IE = 0x1;
		public const short PIC18F_TMR1IE = 0x0;
		public const short PIC18F_IBF = 0x7;
		public const short PIC18F_OBF = 0x6;
		public const short PIC18F_IBOV = 0x5;
		public const short PIC18F_PSPMODE = 0x4;
		public const short PIC18F_TRISE2 = 0x2;
		public const short PIC18F_TRISE1 = 0x1;
		public const short PIC18F_TRISE0 = 0x0;
		public const short PIC18F_EEPGD = 0x7;
		public const short PIC18F_CFGS = 0x6;
		public const short PIC18F_FREE = 0x4;
		public const short PIC18F_WRERR = 0x3;
		public const short PIC18F_WREN = 0x2;
		/// <summary>
		/// Port pin bits follow: RAn, RBn and so on equal n, and the function names after each pin
		/// carry the same number. PIC18F_AN4, PIC18F_SS and PIC18F_LVDIN are all bit 5, like RA5.
		/// </summary>
		public const short PIC18F_RA0 = 0x0;
		public const short PIC18F_AN0 = 0x0;
		public const short PIC18F_RA1 = 0x1;
		public const short PIC18F_AN1 = 0x1;
		public const short PIC18F_RA2 = 0x2;
		public const short PIC18F_AN2 = 0x2;
		public const short PIC18F_VREFM = 0x2;
		public const short PIC18F_RA3 = 0x3;
		public const short PIC18F_AN3 = 0x3;
		public const short PIC18F_VREFP = 0x3;
		public const short PIC18F_RA4 = 0x4;
		public const short PIC18F_T0CKI = 0x4;
		public const short PIC18F_RA5 = 0x5;
		public const short PIC18F_AN4 = 0x5;
		public const short PIC18F_SS = 0x5;
		public const short PIC18F_LVDIN = 0x5;
		public const short PIC18F_RA6 = 0x6;
		public const short PIC18F_OSC2 = 0x6;
		public const short PIC18F_CLKO = 0x6;
		public const short PIC18F_RB0 = 0x0;
		public const short PIC18F_INT0 = 0x0;
		public const short PIC18F_RB1 = 0x1;
		public const short PIC18F_INT1 = 0x1;
		public const short PIC18F_RB2 = 0x2;
		public const short PIC18F_INT2 = 0x2;
		public const short PIC18F_RB3 = 0x3;
		public const short PIC18F_CCP2A = 0x3;
		public const short PIC18F_RB4 = 0x4;
		public const short PIC18F_RB5 = 0x5;
		public const short PIC18F_RB6 = 0x6;
		public const short PIC18F_RB7 = 0x7;
		public const short PIC18F_RC0 = 0x0;
		public const short PIC18F_T1OSO = 0x0;
		public const short PIC18F_T1CKI = 0x0;
		public const short PIC18F_RC1 = 0x1;
		public const short PIC18F_T1OSI = 0x1;
		public const short PIC18F_CCP2 = 0x1;
		public const short PIC18F_RC2 = 0x2;
		public const short PIC18F_CCP1 = 0x2;
		public const short PIC18F_RC3 = 0x3;
		public const short PIC18F_SCK = 0x3;
		public const short PIC18F_SCL = 0x3;
		public const short PIC18F_RC4 = 0x4;
		public const short PIC18F_SDI = 0x4;
		public const short PIC18F_SDA = 0x4;
		public const short PIC18F_RC5 = 0x5;
		public const short PIC18F_SDO = 0x5;
		public const short PIC18F_RC6 = 0x6;
		public const short PIC18F_TX = 0x6;
		public const short PIC18F_CK = 0x6;
		public const short PIC18F_RC7 = 0x7;
		public const short PIC18F_RX = 0x7;
		public const short PIC18F_RD0 = 0x0;
		public const short PIC18F_PSP0 = 0x0;
		public const short PIC18F_RD1 = 0x1;
		public const short PIC18F_PSP1 = 0x1;
		public const short PIC18F_RD2 = 0x2;
		public const short PIC18F_PSP2 = 0x2;
		public const short PIC18F_RD3 = 0x3;
		public const short PIC18F_PSP3 = 0x3;
		public const short PIC18F_RD4 = 0x4;
		public const short PIC18F_PSP4 = 0x4;
		public const short PIC18F_RD5 = 0x5;
		public const short PIC18F_PSP5 = 0x5;
		public const short PIC18F_RD6 = 0x6;
		public const short PIC18F_PSP6 = 0x6;
		public const short PIC18F_RD7 = 0x7;
		public const short PIC18F_PSP7 = 0x7;
		/// <summary>
		/// RE0–RE2 each carry two more names with the same bit number, as with the other port pins.
		/// </summary>
		public const short PIC18F_RE0 = 0x0;
		public const short PIC18F_RD = 0x0;
		public const short PIC18F_AN5 = 0x0;
		public const short PIC18F_RE1 = 0x1;
		public const short PIC18F_WR = 0x1;
		public const short PIC18F_AN6 = 0x1;
		public const short PIC18F_RE2 = 0x2;
		public const short PIC18F_CS = 0x2;
		public const short PIC18F_AN7 = 0x2;

		//instruction patterns
		public const int PIC18_BYTEORIENTATED_MASK = 0xfc00;
		/// <summary>
		/// Clears the low nine bits. Patterns such as PIC18_CLRF 0x6a00 need this narrower mask;
		/// under 0xfc00 a word 0x6a00–0x6bff would still reduce to 0x6a00, but so would other
		/// words.
		/// </summary>
		public const int PIC18_BYTEORIENTATED_MASK2 = 0xfe00;
		/// <summary>
		/// Keeps only the top four bits: a word 0x9000–0x9FFF reduces to PIC18_BCF.
		/// </summary>
		public const int PIC18_BITORIENTATED_MASK = 0xf000;
		/// <summary>
		/// Clears the low eight bits. PIC18_MOVLW (0x0e00) and the conditional branches
		/// PIC18_BC..PIC18_BZ (0xE000–0xE700) are all multiples of 0x100, so 0xE2F0 reduces to
		/// 0xE200.
		/// </summary>
		public const int PIC18_LITERALORIENTATED_MASK = 0xff00;
		/// <summary>
		/// Clears the low six bits, so 0xEE00–0xEE3F all reduce to PIC18_LFSR.
		/// </summary>
		public const int PIC18_3BYTE_MASK = 0xffc0;
		/// <summary>
		/// Clears the low four bits, so 0x0100–0x010F reduce to PIC18_MOVLB.
		/// </summary>
		public const int PIC18_3BYTEFULL_MASK = 0xfff0;
		/// <summary>
		/// Same value as the literal mask. It keeps PIC18_CALL (0xec00) and PIC18_CALL_FAST
		/// (0xed00) apart, since they differ only in bit 8.
		/// </summary>
		public const int PIC18_CALLGOTO_MASK = 0xff00;
		/// <summary>
		/// Clears the low eleven bits, which separates PIC18_BRA (0xd000–0xd7ff) from PIC18_RCALL
		/// (0xd800–0xdfff) by bit 11.
		/// </summary>
		public const int PIC18_RELATIVE_MASK = 0xf800;
		/// <summary>
		/// Opcode patterns follow. Each must differ from every other, because the switch below uses
		/// them as case labels and C# rejects duplicate constants there.
		/// </summary>
		public const int PIC18_ADDWF = 0x2400;
		public const int PIC18_ANDWF = 0x1400;
		public const int PIC18_CLRF = 0x6a00;
		public const int PIC18_COMF = 0x1c00;
		public const int PIC18_DECF = 0x0400;
		public const int PIC18_DECFSZ = 0x2c00;
		public const int PIC18_DCFSNZ = 0x4c00;
		public const int PIC18_INCF = 0x2800;
		public const int PIC18_INCFSZ = 0x3c00;
		public const int PIC18_INFSNZ = 0x4800;
		public const int PIC18_IORWF = 0x1000;
		public const int PIC18_MOVF = 0x5000;
		/// <summary>
		/// Only the top four bits are set, so a word reaches this value only once its low twelve
		/// bits are cleared, as the 0xf000 mask does.
		/// </summary>
		public const int PIC18_MOVFF = 0xC000;
		public const int PIC18_MOVWF = 0x6e00;
		/// <summary>
		/// The all-zero word. Fixed words such as PIC18_RETURN (0x0012) masked with 0xfc00 also
		/// become 0, so they land here unless the unmasked word is tried first.
		/// </summary>
		public const int PIC18_NOP = 0x0000;
		public const int PIC18_SUBWF = 0x5c00;
		public const int PIC18_SWAPF = 0x3800;
		public const int PIC18_XORWF = 0x1800;
		public const int PIC18_BCF = 0x9000;
		public const int PIC18_BSF = 0x8000;
		public const int PIC18_BTFSC = 0xb000;
		public const int PIC18_BTFSS = 0xa000;
		public const int PIC18_ADDLW = 0x0f00;
		public const int PIC18_ANDLW = 0x0b00;
		public const int PIC18_IORLW = 0x0900;
		public const int PIC18_MOVLW = 0x0e00;
		public const int PIC18_RETLW = 0x0c00;
		/// <summary>
		/// RETURN, SLEEP, RETFIE, CLRWDT, POP, PUSH, DAW, RESET and the eight TBLRD/TBLWT values
		/// are whole fixed words. They match only when passed unmasked; any of the masks above
		/// reduces every one of them to 0.
		/// </summary>
		public const int PIC18_RETURN = 0x0012;
		public const int PIC18_SLEEP = 0x0003;
		public const int PIC18_RETFIE = 0x0010;
		public const int PIC18_CLRWDT = 0x0004;
		public const int PIC18_SUBLW = 0x0800;
		public const int PIC18_XORLW = 0x0A00;
		public const int PIC18_CALL = 0xec00;
		/// <summary>
		/// Differs from PIC18_CALL only in bit 8, and the lookup gives both the same index.
		/// </summary>
		public const int PIC18_CALL_FAST = 0xed00;
		public const int PIC18_GOTO = 0xef00;
		public const int PIC18_BRA = 0xd000;
		public const int PIC18_RCALL = 0xd800;
		public const int PIC18_TBLRD = 0x0008;
		public const int PIC18_TBLRD_POST_INC = 0x0009;
		public const int PIC18_TBLRD_POST_DEC = 0x000a;
		public const int PIC18_TBLRD_PRE_INC = 0x000b;
		public const int PIC18_TBLWT = 0x000c;
		public const int PIC18_TBLWT_POST_INC = 0x000d;
		public const int PIC18_TBLWT_POST_DEC = 0x000e;
		public const int PIC18_TBLWT_PRE_INC = 0x000f;
		public const int PIC18_RLCF = 0x3400;
		public const int PIC18_RRCF = 0x3000;
		public const int PIC18_RLNCF = 0x4400;
		public const int PIC18_RRNCF = 0x4000;
		public const int PIC18_ADDWFC = 0x2000;
		public const int PIC18_MULWF = 0x0200;
		public const int PIC18_SUBWFB = 0x5800;
		public const int PIC18_SETF = 0x6800;
		public const int PIC18_LFSR = 0xEE00;
		public const int PIC18_MOVLB = 0x0100;
		/// <summary>
		/// The eight conditional branches take 0xE000–0xE700 in steps of 0x100; bits 8–10 pick the
		/// branch, and the low byte is left for the operand.
		/// </summary>
		public const int PIC18_BC = 0xE200;
		public const int PIC18_BN = 0xE600;
		public const int PIC18_BNC = 0xE300;
		public const int PIC18_BNN = 0xE700;
		public const int PIC18_BNOV = 0xE500;
		public const int PIC18_BNZ = 0xE100;
		public const int PIC18_BOV = 0xE400;
		public const int PIC18_BZ = 0xE000;
		public const int PIC18_CPFSEQ = 0x6200;
		public const int PIC18_CPFSGT = 0x6400;
		public const int PIC18_CPFSLT = 0x6000;
		public const int PIC18_NEGF = 0x6c00;
		public const int PIC18_TSTFSZ = 0x6600;
		public const int PIC18_SUBFWB = 0x5400;
		public const int PIC18_BTG = 0x7000;
		public const int PIC18_POP = 0x0006;
		public const int PIC18_PUSH = 0x0005;
		public const int PIC18_RESET = 0x00ff;
		public const int PIC18_DAW = 0x0007;
		public const int PIC18_MULLW = 0x0d00;
	
		//indexes to decoded instructions
		public const int PIC18_NOP_INDEX = 0;
		public const int PIC18_ANDWF_INDEX = 1;
		public const int PIC18_CLRF_INDEX = 2;
		public const int PIC18_COMF_INDEX = 3;
		public const int PIC18_DECF_INDEX = 4;
		public const int PIC18_DECFSZ_INDEX = 5;
		public const int PIC18_DCFSNZ_INDEX = 6;
		public const int PIC18_INCF_INDEX = 7;
		public const int PIC18_INCFSZ_INDEX = 8;
		public const int PIC18_INFSNZ_INDEX = 9;
		public const int PIC18_IORWF_INDEX = 10;
		public const int PIC18_MOVF_INDEX = 11;
		public const int PIC18_MOVFF_INDEX = 12;
		public const int PIC18_MOVWF_INDEX = 13;
		public const int PIC18_ADDWF_INDEX = 14;
		public const int PIC18_SUBWF_INDEX = 15;
		public const int PIC18_SWAPF_INDEX = 16;
		public const int PIC18_XORWF_INDEX = 17;
		public const int PIC18_BCF_INDEX = 18;
		public const int PIC18_BSF_INDEX = 19;
		public const int PIC18_BTFSC_INDEX = 20;
		public const int PIC18_BTFSS_INDEX = 21;
		public const int PIC18_ADDLW_INDEX = 22;
		public const int PIC18_ANDLW_INDEX = 23;
		public const int PIC18_IORLW_INDEX = 24;
		public const int PIC18_MOVLW_INDEX = 25;
		public const int PIC18_RETLW_INDEX = 26;
		public const int PIC18_RETURN_INDEX = 27;
		public const int PIC18_SLEEP_INDEX = 28;
		public const int PIC18_RETFIE_INDEX = 29;
		public const int PIC18_CLRWDT_INDEX = 30;
		public const int PIC18_SUBLW_INDEX = 31;
		public const int PIC18_XORLW_INDEX = 32;
		public const int PIC18_CALL_INDEX = 33;
		public const int PIC18_GOTO_INDEX = 34;
		public const int PIC18_BRA_INDEX = 35;
		public const int PIC18_RCALL_INDEX = 36;
		public const int PIC18_TBLRD_INDEX = 37;
		public const int PIC18_TBLRD_POST_INC_INDEX = 38;
		public const int PIC18_TBLRD_POST_DEC_INDEX = 39;
		public const int PIC18_TBLRD_PRE_INC_INDEX = 40;
		public const int PIC18_TBLWT_INDEX = 41;
		public const int PIC18_TBLWT_POST_INC_INDEX = 42;
		public const int PIC18_TBLWT_POST_DEC_INDEX = 43;
		public const int PIC18_TBLWT_PRE_INC_INDEX = 44;
		public const int PIC18_RLCF_INDEX = 45;
		public const int PIC18_RRCF_INDEX = 46;
		public const int PIC18_RLNCF_INDEX = 47;
		public const int PIC18_RRNCF_INDEX = 48;
		public const int PIC18_ADDWFC_INDEX = 49;
		public const int PIC18_MULWF_INDEX = 50;
		public const int PIC18_SUBWFB_INDEX = 51;
		public const int PIC18_SETF_INDEX = 52;
		public const int PIC18_LFSR_INDEX = 53;
		public const int PIC18_MOVLB_INDEX = 54;
		public const int PIC18_BC_INDEX = 55;
		public const int PIC18_BN_INDEX = 56;
		public const int PIC18_BNC_INDEX = 57;
		public const int PIC18_BNN_INDEX = 58;
		public const int PIC18_BNOV_INDEX = 59;
		public const int PIC18_BNZ_INDEX = 60;
		public const int PIC18_BOV_INDEX = 61;
		public const int PIC18_BZ_INDEX = 62;
		public const int PIC18_CPFSEQ_INDEX = 63;
		public const int PIC18_CPFSGT_INDEX = 64;
		public const int PIC18_CPFSLT_INDEX = 65;
		public const int PIC18_NEGF_INDEX = 66;
		public const int PIC18_TSTFSZ_INDEX = 67;
		public const int PIC18_SUBFWB_INDEX = 68;
		public const int PIC18_BTG_INDEX = 69;
		public const int PIC18_POP_INDEX = 70;
		public const int PIC18_PUSH_INDEX = 71;
		public const int PIC18_RESET_INDEX = 72;
		public const int PIC18_DAW_INDEX = 73;
		public const int PIC18_MULLW_INDEX = 74;
	
		/// <summary>
		/// Maps one masked or fixed opcode pattern to its dense index, choosing by exact equality
		/// only. A raw ADDWF word 0x2612 must first become 0x2612 &amp; 0xfc00 = 0x2400, which
		/// returns 14; passed unmasked it reaches the default. The result is always in 0–74.
		/// </summary>
		public static int lookupPIC18InstructionIndex(int instruction)
		{
			// Every branch assigns index before the break, which satisfies C# definite assignment
			// for the final return.
			int index;
			switch (instruction)
			{
					//byte orientated
				case PIC18_NOP :
					index = PIC18_NOP_INDEX;
					break;
				case PIC18_ANDWF :
					index = PIC18_ANDWF_INDEX;
					break;
				case PIC18_CLRF :
					index = PIC18_CLRF_INDEX;
					break;
				case PIC18_COMF :
					index = PIC18_COMF_INDEX;
					break;
				case PIC18_DECF :
					index = PIC18_DECF_INDEX;
					break;
				case PIC18_DECFSZ :
					index = PIC18_DECFSZ_INDEX;
					break;
				case PIC18_DCFSNZ :
					index = PIC18_DCFSNZ_INDEX;
					break;
				case PIC18_INCF :
					index = PIC18_INCF_INDEX;
					break;
				case PIC18_INCFSZ :
					index = PIC18_INCFSZ_INDEX;
					break;
				case PIC18_INFSNZ :
					index = PIC18_INFSNZ_INDEX;
					break;
				case PIC18_IORWF :
					index = PIC18_IORWF_INDEX;
					break;
				case PIC18_MOVF :
					index = PIC18_MOVF_INDEX;
					break;
				case PIC18_MOVFF :
					index = PIC18_MOVFF_INDEX;
					break;
				case PIC18_MOVWF :
					index = PIC18_MOVWF_INDEX;
					break;
				case PIC18_ADDWF :
					index = PIC18_ADDWF_INDEX;
					break;
				case PIC18_SUBWF :
					index = PIC18_SUBWF_INDEX;
					break;
				case PIC18_SWAPF :
					index = PIC18_SWAPF_INDEX;
					break;
				case PIC18_XORWF :
					index = PIC18_XORWF_INDEX;
					break;
				// Fixed whole-word instructions are listed among the byte-oriented ones, but order
				// does not matter here because a switch on distinct constants matches by value.
				case PIC18_CLRWDT :
					index = PIC18_CLRWDT_INDEX;
					break;
				case PIC18_RESET :
					index = PIC18_RESET_INDEX;
					break;
				case PIC18_RETURN :
					index = PIC18_RETURN_INDEX;
					break;
				case PIC18_SLEEP :
					index = PIC18_SLEEP_INDEX;
					break;
				case PIC18_RETFIE :
					index = PIC18_RETFIE_INDEX;
					break;
				case PIC18_SUBLW :
					index = PIC18_SUBLW_INDEX;
					break;
				case PIC18_XORLW :
					index = PIC18_XORLW_INDEX;
					break;
				case PIC18_CALL :
					index = PIC18_CALL_INDEX;
					break;
				// Sharing PIC18_CALL_INDEX means the index alone cannot tell the two CALL forms
				// apart; bit 8 of the word still holds that difference.
				case PIC18_CALL_FAST :
					index = PIC18_CALL_INDEX;
					break;
				case PIC18_DAW :
					index = PIC18_DAW_INDEX;
					break;
				case PIC18_BRA :
					index = PIC18_BRA_INDEX;
					break;
				case PIC18_RCALL :
					index = PIC18_RCALL_INDEX;
					break;
				case PIC18_TBLRD :
					index = PIC18_TBLRD_INDEX;
					break;
				case PIC18_TBLRD_POST_INC :
					index = PIC18_TBLRD_POST_INC_INDEX;
					break;
				case PIC18_TBLRD_POST_DEC :
					index = PIC18_TBLRD_POST_DEC_INDEX;
					break;
				case PIC18_TBLRD_PRE_INC :
					index = PIC18_TBLRD_PRE_INC_INDEX;
					break;
				case PIC18_TBLWT :
					index = PIC18_TBLWT_INDEX;
					break;
				case PIC18_TBLWT_POST_INC :
					index = PIC18_TBLWT_POST_INC_INDEX;
					break;
				case PIC18_TBLWT_POST_DEC :
					index = PIC18_TBLWT_POST_DEC_INDEX;
					break;
				case PIC18_TBLWT_PRE_INC :
					index = PIC18_TBLWT_PRE_INC_INDEX;
					break;
				case PIC18_RLCF :
					index = PIC18_RLCF_INDEX;
					break;
				case PIC18_RRCF :
					index = PIC18_RRCF_INDEX;
					break;
				case PIC18_RLNCF :
					index = PIC18_RLNCF_INDEX;
					break;
				case PIC18_RRNCF :
					index = PIC18_RRNCF_INDEX;
					break;
				case PIC18_ADDWFC :
					index = PIC18_ADDWFC_INDEX;
					break;
				case PIC18_MULWF :
					index = PIC18_MULWF_INDEX;
					break;
				case PIC18_SUBWFB :
					index = PIC18_SUBWFB_INDEX;
					break;
				case PIC18_SETF :
					index = PIC18_SETF_INDEX;
					break;
				case PIC18_LFSR :
					index = PIC18_LFSR_INDEX;
					break;
				case PIC18_MOVLB :
					index = PIC18_MOVLB_INDEX;
					break;
				case PIC18_BC :
					index = PIC18_BC_INDEX;
					break;
				case PIC18_BN :
					index = PIC18_BN_INDEX;
					break;
				case PIC18_BNC :
					index = PIC18_BNC_INDEX;
					break;
				case PIC18_BNN :
					index = PIC18_BNN_INDEX;
					break;
				case PIC18_BNOV :
					index = PIC18_BNOV_INDEX;
					break;
				case PIC18_BNZ :
					index = PIC18_BNZ_INDEX;
					break;
				case PIC18_BOV :
					index = PIC18_BOV_INDEX;
					break;
				case PIC18_BZ :
					index = PIC18_BZ_INDEX;
					break;
				case PIC18_CPFSEQ :
					index = PIC18_CPFSEQ_INDEX;
					break;
				case PIC18_CPFSGT :
					index = PIC18_CPFSGT_INDEX;
					break;
				case PIC18_CPFSLT :
					index = PIC18_CPFSLT_INDEX;
					break;
				case PIC18_NEGF :
					index = PIC18_NEGF_INDEX;
					break;
				case PIC18_TSTFSZ :
					index = PIC18_TSTFSZ_INDEX;
					break;
				case PIC18_SUBFWB :
					index = PIC18_SUBFWB_INDEX;
					break;
				case PIC18_BTG :
					index = PIC18_BTG_INDEX;
					break;
				case PIC18_POP :
					index = PIC18_POP_INDEX;
					break;
				case PIC18_PUSH :
					index = PIC18_PUSH_INDEX;
					break;
				// These patterns come from the literal (0xff00) and bit (0xf000) masks; under a
				// mask of their own they stay distinct from the byte-oriented values above.
				case PIC18_ADDLW :
					//bit and literal orientated.
					index = PIC18_ADDLW_INDEX;
					break;
				case PIC18_ANDLW :
					index = PIC18_ANDLW_INDEX;
					break;
				case PIC18_IORLW :
					index = PIC18_IORLW_INDEX;
					break;
				case PIC18_MOVLW :
					index = PIC18_MOVLW_INDEX;
					break;
				case PIC18_RETLW :
					index = PIC18_RETLW_INDEX;
					break;
				// 0xef00 matches only once the low eight bits are cleared, as the 0xff00 CALL/GOTO
				// mask does.
				case PIC18_GOTO :
					index = PIC18_GOTO_INDEX;
					break;
				// Bit-oriented patterns keep only their top four bits (0x9000, 0x8000, 0xb000,
				// 0xa000), so the 0xf000 mask must be applied first.
				case PIC18_BCF :
					index = PIC18_BCF_INDEX;
					break;
				case PIC18_BSF :
					index = PIC18_BSF_INDEX;
					break;
				case PIC18_BTFSC :
					index = PIC18_BTFSC_INDEX;
					break;
				case PIC18_BTFSS :
					index = PIC18_BTFSS_INDEX;
					break;
				case PIC18_MULLW :
					index = PIC18_MULLW_INDEX;
					break;
				// Reached by any value not listed, including a word whose operand bits were left
				// set.
				default:
					// Conversion.Hex gives uppercase hex with no leading zeros; prefixing "0000"
					// and keeping the rightmost four pads it, so 0x123 prints as "0123". Longer
					// values keep only their last four digits. Debug.WriteLine is compiled only
					// into builds that define DEBUG.
					Debug.WriteLine("looking for instruction: " + Strings.Right("0000" + Conversion.Hex(instruction), 4));
					// 0 equals PIC18_NOP_INDEX, so from the returned value alone an unmatched
					// pattern looks the same as a NOP.
					index = 0;
					break;
			}
			return index;
		}
	}
	
}
