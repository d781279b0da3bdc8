/*
 * Keeps the peripheral pin select registers from 0xEC6 upward in one array and wires the second
 * EUSART's pins from some of them. getRegisterAddresses has to run before read or write, because
 * that is where the value array is allocated. A write to an output register applies a function
 * code to the port pin at the same offset, and code 5 makes that pin the UART's transmit pin. A
 * write to RPINR16 uses the value as an index into the same pin array and makes that pin the
 * receive pin. All other codes and registers are only stored and read back.
 */
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F {
    class PinMap : ISFR {
        const int RPOR0 = 0xEC6;
        const int RPOR1 = 0xEC7;
        const int RPOR2 = 0xEC8;
        const int RPOR3 = 0xEC9;
        const int RPOR4 = 0xECA;
        const int RPOR5 = 0xECB;
        const int RPOR6 = 0xECC;
        const int RPOR7 = 0xECD;
        const int RPOR8 = 0xECE;
        const int RPOR9 = 0xECF;
        const int RPOR10 = 0xED0;
        const int RPOR11 = 0xED1;
        const int RPOR12 = 0xED2;
        const int RPOR13 = 0xED3;
        const int RPOR14 = 0xED4;
        const int RPOR15 = 0xED5;
        const int RPOR16 = 0xED6;
        const int RPOR17 = 0xED7;
        const int RPOR18 = 0xED8;
        const int RPOR19 = 0xED9;
        const int RPOR20 = 0xEDA;
        const int RPOR21 = 0xEDB;
        const int RPOR22 = 0xEDC;
        const int RPOR23 = 0xEDD;
        const int RPOR24 = 0xEDE;

        /// <summary>
        /// The input registers start at 0xEE7, so 0xEDF to 0xEE6 and 0xEF8 to 0xEFA have no named
        /// register. Those addresses still lie in the returned range and just store what is written
        /// to them.
        /// </summary>
        const int RPINR1 = 0xEE7;
        const int RPINR2 = 0xEE8;
        const int RPINR3 = 0xEE9;
        const int RPINR4 = 0xEEA;
        const int RPINR5 = 0xEEB;
        const int RPINR6 = 0xEEC;
        const int RPINR7 = 0xEED;
        const int RPINR8 = 0xEEE;
        const int RPINR9 = 0xEEF;
        const int RPINR10 = 0xEF0;
        const int RPINR11 = 0xEF1;
        const int RPINR12 = 0xEF2;
        const int RPINR13 = 0xEF3;
        const int RPINR14 = 0xEF4;
        const int RPINR15 = 0xEF5;
        const int RPINR16 = 0xEF6;
        const int RPINR17 = 0xEF7;

        const int RPINR21 = 0xEFB;
        const int RPINR22 = 0xEFC;
        const int RPINR23 = 0xEFD;
        const int RPINR24 = 0xEFE;

        private IopenBELNONORInterface parent;
        /// <summary>
        /// Output registers index this array by their offset from RPOR0, and RPINR16 indexes it by
        /// the written pin number. It needs at least 25 entries to cover RPOR0 through RPOR24.
        /// </summary>
        private IOpenBELNONORVoltage[] RPOPins;
        /// <summary>
        /// Holds one slot per address from RPOR0 through RPINR23, that is 0xEC6 to 0xEFD, or 56
        /// entries. It stays null until getRegisterAddresses runs.
        /// </summary>
        int[] RegValues;

        private EUSART UART2;

        public PinMap(IopenBELNONORInterface parent, IOpenBELNONORVoltage[] portPins, EUSART UART2) {
            this.parent = parent;
            RPOPins = portPins;
            this.UART2 = UART2;
        }

        /**
         * Returns the value in a register
         * @param address in hexidecimal
         * @return value of the memory location in the port in hexidecimal
         */
        public int read(int address) {
            // The slot is the address minus RPOR0, so 0xEC8 reads slot 2. A slot holds the last
            // value written there, or 0 if nothing has been written.
            return RegValues[address - RPOR0];
        }

        /***
         * Allows one pin to act as the source for a particular peripheral function
         * @param func function being served, (0,None), (1,U1RX),(2,U1CTS),(3U2RX), (4U2CTS), (5 TX)
         * @param pin The pin object to do this function
         */
        private void setInputPin(int func, IOpenBELNONORVoltage pin) {
        }


        /**
         * Sets a value in memory in a given address space
         * @param address in hexidecimal
         * @param value to set in hexidecimal
         */
        public void write(int address, int value) {
            // The value is stored before any routing, so read returns it even for codes that
            // change no pin.
            RegValues[address - RPOR0] = value;
            // Addresses 0xEC6 to 0xEDE are output mappings, and their offset from RPOR0 chooses
            // the port pin; any higher address is treated as an input mapping.
            if (address <= RPOR24) {
                IOpenBELNONORVoltage v = RPOPins[address - RPOR0];
                // A null entry means the port has no pin at that position, so the value is only
                // recorded.
                if (v != null) {
                    switch (value) {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2:
                            break;
                        case 3:
                            break;
                        case 4:
                            break;
                        case 5: //U2TX
                            // For example, writing 5 to RPOR3 at 0xEC9 takes RPOPins[3] and makes
                            // it the UART's transmit pin.
                            UART2.TXPin = v;
                            break;
                    }
                }
            } else {
                switch (address) {
                    case RPINR1:
                    case RPINR2:
                    case RPINR3:
                    case RPINR4:
                    case RPINR5:
                    case RPINR6:
                    case RPINR7:
                    case RPINR8:
                    case RPINR9:
                    case RPINR10:
                    case RPINR11:
                    case RPINR12:
                    case RPINR13:
                    case RPINR14:
                    case RPINR15:
                        break;
                    case RPINR16:
                        // Here the value is a pin number, not a function code: writing 7 makes
                        // RPOPins[7] the receive pin.
                        UART2.RXPin = RPOPins[value];
                        break;
                    case RPINR17:
                    case RPINR21:
                    case RPINR22:
                    case RPINR23:
                    case RPINR24:
                        break;
                }
            }
        }

        /**
         * Returns the addresses of the peripheral pin select registers
         */
        public int[] getRegisterAddresses() {
            // This call also replaces RegValues with a new zeroed array, so calling it again loses
            // every stored register value.
            int[] addr = new int[RPINR23 - RPOR0 + 1];
            RegValues = new int[RPINR23 - RPOR0 + 1];
            // Fills consecutive addresses, with 0xEC6 at index 0 up to 0xEFD at index 55.
            for (int i = 0; i <= RPINR23 - RPOR0; i++) {
                addr[i] = RPOR0 + i;
            }
            return addr;
        }
    }
}
