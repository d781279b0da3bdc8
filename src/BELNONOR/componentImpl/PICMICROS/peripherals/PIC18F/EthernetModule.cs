/*
 * Places a block of Ethernet control register addresses in the special function register space
 * without modelling how they behave. getRegisterAddresses hands out the addresses. A read of any
 * of them returns 0, and a write is discarded. The module keeps no state between calls, so both
 * the step query and the next-change query report 0.
 */
using com.solvaria.openBELNONOR;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F {
    class EthernetModule : Peripheral, ISFR {

        /// <summary>
        /// The station address bytes come in pairs, 5 and 6 at 0xE80, then 3 and 4, then 1 and 2,
        /// so their numbering does not follow address order.
        /// </summary>
        const int MAADR5=0xE80;
        const int MAADR6=0xE81;
        const int MAADR3=0xE82;
        const int MAADR4=0xE83;
        const int MAADR1=0xE84;
        const int MAADR2=0xE85;
        const int MISTAT=0xE8A;
        const int EFLOCON=0xE97;
        const int EPAUS=0xE98;
        /// <summary>
        /// Each 16-bit register has three names. The plain name and its L form share the low-byte
        /// address, and the H form is the next address up: EPAUS and EPAUSL are both 0xE98 and
        /// EPAUSH is 0xE99.
        /// </summary>
        const int EPAUSL=0xE98;
        const int EPAUSH=0xE99;
        const int MACON1=0xEA0;
        const int MACON3=0xEA2;
        const int MACON4=0xEA3;
        const int MABBIPG=0xEA4;
        const int MAIPG=0xEA6;
        const int MAIPGL=0xEA6;
        const int MAIPGH=0xEA7;
        const int MAMXFL=0xEAA;
        const int MAMXFLL=0xEAA;
        const int MAMXFLH=0xEAB;
        const int MICMD=0xEB2;
        const int MIREGADR=0xEB4;
        const int MIWR=0xEB6;
        const int MIWRL=0xEB6;
        const int MIWRH=0xEB7;
        const int MIRD=0xEB8;
        const int MIRDL=0xEB8;
        const int MIRDH=0xEB9;
        /// <summary>
        /// EHT0 to EHT7 are eight consecutive bytes at 0xEC0 to 0xEC7, and EPMM0 to EPMM7 follow
        /// directly at 0xEC8 to 0xECF.
        /// </summary>
        const int EHT0=0xEC0;
        const int EHT1=0xEC1;
        const int EHT2=0xEC2;
        const int EHT3=0xEC3;
        const int EHT4=0xEC4;
        const int EHT5=0xEC5;
        const int EHT6=0xEC6;
        const int EHT7=0xEC7;
        const int EPMM0=0xEC8;
        const int EPMM1=0xEC9;
        const int EPMM2=0xECA;
        const int EPMM3=0xECB;
        const int EPMM4=0xECC;
        const int EPMM5=0xECD;
        const int EPMM6=0xECE;
        const int EPMM7=0xECF;
        const int EPMCS=0xED0;
        const int EPMCSL=0xED0;
        const int EPMCSH=0xED1;
        const int EPMO=0xED4;
        const int EPMOL=0xED4;
        const int EPMOH=0xED5;
        const int ERXFCON=0xED8;
        const int EPKTCNT=0xED9;
        const int EWRPT=0xEE2;
        const int EWRPTL=0xEE2;
        const int EWRPTH=0xEE3;
        const int ETXST=0xEE4;
        const int ETXSTL=0xEE4;
        const int ETXSTH=0xEE5;
        const int ETXND=0xEE6;
        const int ETXNDL=0xEE6;
        const int ETXNDH=0xEE7;
        const int ERXST=0xEE8;
        const int ERXSTL=0xEE8;
        const int ERXSTH=0xEE9;
        const int ERXND=0xEEA;
        const int ERXNDL=0xEEA;
        const int ERXNDH=0xEEB;
        const int ERXRDPT=0xEEC;
        const int ERXRDPTL=0xEEC;
        const int ERXRDPTH=0xEED;
        const int ERXWRPT=0xEEE;
        const int ERXWRPTL=0xEEE;
        const int ERXWRPTH=0xEEF;
        const int EDMAST=0xEF0;
        const int EDMASTL=0xEF0;
        const int EDMASTH=0xEF1;
        const int EDMAND=0xEF2;
        const int EDMANDL=0xEF2;
        const int EDMANDH=0xEF3;
        const int EDMADST=0xEF4;
        const int EDMADSTL=0xEF4;
        const int EDMADSTH=0xEF5;
        const int EDMACS=0xEF6;
        const int EDMACSL=0xEF6;
        const int EDMACSH=0xEF7;
        const int EIE=0xEFB;
        const int ESTAT=0xEFD;
        const int ECON2=0xEFE;

        public EthernetModule() {
        }

        public int[] getRegisterAddresses() {
            // The paired registers list both the plain name and its L form, so those low-byte
            // addresses appear twice in the array, for example 0xEA6 for both MAIPG and MAIPGL.
            return new int[] {MAADR5,MAADR6,MAADR3,MAADR4,MAADR1,MAADR2,MISTAT,
                EFLOCON,EPAUS,EPAUSL,EPAUSH,MACON1,MACON3,MACON4,MABBIPG,MAIPG,
                MAIPGL,MAIPGH,MAMXFL,MAMXFLL,MAMXFLH,MICMD,MIREGADR,MIWR,MIWRL,
                MIWRH,MIRD,MIRDL,MIRDH,EHT0,EHT1,EHT2,EHT3,EHT4,EHT5,EHT6,EHT7,
                EPMM0,EPMM1,EPMM2,EPMM3,EPMM4,EPMM5,EPMM6,EPMM7,EPMCS,EPMCSL,
                EPMCSH,EPMO,EPMOL,EPMOH,ERXFCON,EPKTCNT,EWRPT,EWRPTL,EWRPTH,ETXST,
                ETXSTL,ETXSTH,ETXND,ETXNDL,ETXNDH,ERXST,ERXSTL,ERXSTH,ERXND,ERXNDL,
                ERXNDH,ERXRDPT,ERXRDPTL,ERXRDPTH,ERXWRPT,ERXWRPTL,ERXWRPTH,EDMAST,
                EDMASTL,EDMASTH,EDMAND,EDMANDL,EDMANDH,EDMADST,EDMADSTL,EDMADSTH,
                EDMACS,EDMACSL,EDMACSH,EIE,ESTAT,ECON2
            };
        }
        public int read(int address) {
            // Every address reads back as 0, whatever was written to it.
            return 0;
        }

        /// <summary>
        /// Values written to any address are dropped, so no write changes what read returns.
        /// </summary>
        public void write(int address, int value) {
        }

        /// <summary>
        /// Returns 0 without looking at the elapsed time.
        /// </summary>
        public override double getNextChange(double elapsedTime) {
            return 0;
        }

        /// <summary>
        /// Returns 0 without looking at the step time or the step info.
        /// </summary>
        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo) {
            return 0;
        }
    }
}
