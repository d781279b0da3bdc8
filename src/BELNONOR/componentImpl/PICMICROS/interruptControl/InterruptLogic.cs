/*
 * Models a PIC interrupt controller as one bool per enable and flag bit. The INTCON, PIR1–3 and
 * PIE1–3 properties pack these bits into register values with buildRegister and unpack written
 * values with picNumeric.testBit, while the do...Interrupt methods let peripherals raise single
 * flags. Register writes, most setters and every do...Interrupt method set myChanged. onInterrupt
 * examines the bits only when myChanged is set, reports whether global enable and a matching
 * flag/enable pair are both on, and then clears myChanged. Flags are never cleared here except by
 * register writes or flag setters.
 */
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    internal class InterruptLogic
    {
        private bool iGIE;
        private bool iT0IF;
        private bool iT0IE;
        private bool iINTF;
        /// <summary>
        /// Public fields; assigning them directly does not set myChanged.
        /// </summary>
        public bool iINTE;
        private bool iRBIF;
        public bool iRBIE;
        private bool iPEIE;
        private bool iEEIF;
        private bool iEEIE;
        private bool iPSPIF;
        private bool iPSPIE;
        private bool iADIF;
        private bool iADIE;
        private bool iRCIF;
        private bool iRCIE;
        private bool iTXIF;
        private bool iTXIE;
        private bool iRC2IF;
        private bool iRC2IE;
        private bool iTX2IF;
        private bool iTX2IE;
        private bool iSSPIF;
        private bool iSSPIE;
        private bool iCCP1IF;
        private bool iCCP1IE;
        private bool iTMR2IF;
        private bool iTMR2IE;
        private bool iTMR1IF;
        private bool iTMR1IE;
        private bool iCCP2IE;
        private bool iCCP2IF;
        private bool iBCLIE;
        private bool iBCLIF;
        /// <summary>
        /// Set whenever a bit changes through a register write, a flag setter or a do...Interrupt
        /// call; cleared only by onInterrupt.
        /// </summary>
        private bool myChanged;

        /// <summary>
        /// Unlike the other setters, T0IE and T0IF do not set myChanged, so onInterrupt sees their
        /// change only after something else marks one.
        /// </summary>
        public bool T0IE
        {
            set
            {
                this.iT0IE = value;
            }
        }

        public bool T0IF
        {
            set
            {
                this.iT0IF = value;
            }
        }

        public bool PEIE
        {
            get
            {
                return this.iPEIE;
            }
        }

        public bool SSPIF
        {
            get
            {
                return this.iSSPIF;
            }
        }

        public bool EEIE
        {
            get
            {
                return this.iEEIE;
            }
        }

        public bool EEIF
        {
            get
            {
                return this.iEEIF;
            }
        }

        public bool RCIE
        {
            get
            {
                return this.iRCIE;
            }
        }

        public bool TXIE
        {
            get
            {
                return this.iTXIE;
            }
        }

        /// <summary>
        /// The setters for RCIF, TXIF, RC2IF and TX2IF set myChanged, so clearing one of these
        /// flags also counts as a change.
        /// </summary>
        public bool RCIF
        {
            get
            {
                return this.iRCIF;
            }

            set
            {
                this.iRCIF = value;
                this.myChanged = true;
            }
        }

        public bool TXIF
        {
            get
            {
                return this.iTXIF;
            }

            set
            {
                this.iTXIF = value;
                this.myChanged = true;
            }
        }

        public bool RC2IE
        {
            get
            {
                return this.iRC2IE;
            }
        }

        public bool TX2IE
        {
            get
            {
                return this.iTX2IE;
            }
        }

        public bool RC2IF
        {
            get
            {
                return this.iRC2IF;
            }

            set
            {
                this.iRC2IF = value;
                this.myChanged = true;
            }
        }

        public bool TX2IF
        {
            get
            {
                return this.iTX2IF;
            }

            set
            {
                this.iTX2IF = value;
                this.myChanged = true;
            }
        }

        public bool INTE
        {
            get
            {
                return this.iINTE;
            }
        }

        public bool INTF
        {
            get
            {
                return this.iINTF;
            }
        }

        /// <summary>
        /// Maps to INTCON bit 7.
        /// </summary>
        public bool GlobalInterrupt
        {
            get
            {
                return this.iGIE;
            }

            set
            {
                this.iGIE = value;
                this.myChanged = true;
            }
        }

        public int INTCON
        {
            get
            {
                // Bits from 7 down to 0 are GIE, PEIE, T0IE, INTE, RBIE, T0IF, INTF, RBIF; with
                // only GIE and T0IF set this reads 0x84.
                return this.buildRegister(this.iGIE, this.iPEIE, this.iT0IE, this.iINTE, this.iRBIE, this.iT0IF, this.iINTF, this.iRBIF);
            }

            set
            {
                // Every INTCON bit comes from value, including the three flags, so writing 0
                // clears them all.
                this.iGIE = picNumeric.testBit(value, 7);
                this.iPEIE = picNumeric.testBit(value, 6);
                this.iT0IE = picNumeric.testBit(value, 5);
                this.iINTE = picNumeric.testBit(value, 4);
                this.iRBIE = picNumeric.testBit(value, 3);
                this.iT0IF = picNumeric.testBit(value, 2);
                this.iINTF = picNumeric.testBit(value, 1);
                this.iRBIF = picNumeric.testBit(value, 0);
                this.myChanged = true;
            }
        }

        public int PIR1
        {
            get
            {
                return this.buildRegister(this.iPSPIF, this.iADIF, this.iRCIF, this.iTXIF, this.iSSPIF, this.iCCP1IF, this.iTMR2IF, this.iTMR1IF);
            }

            set
            {
                // Bit 4 is not taken from value, so writing PIR1 leaves TXIF as it was, while the
                // getter still reports it at bit 4.
                this.iPSPIF = picNumeric.testBit(value, 7);
                this.iADIF = picNumeric.testBit(value, 6);
                this.iRCIF = picNumeric.testBit(value, 5);
                this.iSSPIF = picNumeric.testBit(value, 3);
                this.iCCP1IF = picNumeric.testBit(value, 2);
                this.iTMR2IF = picNumeric.testBit(value, 1);
                this.iTMR1IF = picNumeric.testBit(value, 0);
                this.myChanged = true;
            }
        }

        public int PIE1
        {
            get
            {
                return this.buildRegister(this.iPSPIE, this.iADIE, this.iRCIE, this.iTXIE, this.iSSPIE, this.iCCP1IE, this.iTMR2IE, this.iTMR1IE);
            }

            set
            {
                this.iPSPIE = picNumeric.testBit(value, 7);
                this.iADIE = picNumeric.testBit(value, 6);
                this.iRCIE = picNumeric.testBit(value, 5);
                this.iTXIE = picNumeric.testBit(value, 4);
                this.iSSPIE = picNumeric.testBit(value, 3);
                this.iCCP1IE = picNumeric.testBit(value, 2);
                this.iTMR2IE = picNumeric.testBit(value, 1);
                this.iTMR1IE = picNumeric.testBit(value, 0);
                this.myChanged = true;
            }
        }

        public int PIR2
        {
            get
            {
                // Only bits 4 (EEIF), 3 (BCLIF) and 0 (CCP2IF) are kept; the other bits read 0.
                return this.buildRegister(false, false, false, this.iEEIF, this.iBCLIF, false, false, this.iCCP2IF);
            }

            set
            {
                // Bits of value other than 4, 3 and 0 are ignored.
                this.iEEIF = picNumeric.testBit(value, 4);
                this.iBCLIF = picNumeric.testBit(value, 3);
                this.iCCP2IF = picNumeric.testBit(value, 0);
                this.myChanged = true;
            }
        }

        public int PIE2
        {
            get
            {
                return this.buildRegister(false, false, false, this.iEEIE, this.iBCLIE, false, false, this.iCCP2IE);
            }

            set
            {
                this.iEEIE = picNumeric.testBit(value, 4);
                this.iBCLIE = picNumeric.testBit(value, 3);
                this.iCCP2IE = picNumeric.testBit(value, 0);
                this.myChanged = true;
            }
        }

        public int PIR3
        {
            get
            {
                // Only bit 5 (RC2IF) and bit 4 (TX2IF) are kept; the rest read 0 and are ignored
                // on write.
                return this.buildRegister(false, false, this.iRC2IF, this.iTX2IF, false, false, false, false);
            }

            set
            {
                this.iRC2IF = picNumeric.testBit(value, 5);
                this.iTX2IF = picNumeric.testBit(value, 4);
                this.myChanged = true;
            }
        }

        public int PIE3
        {
            get
            {
                return this.buildRegister(false, false, this.iRC2IE, this.iTX2IE, false, false, false, false);
            }

            set
            {
                this.iRC2IE = picNumeric.testBit(value, 5);
                this.iTX2IE = picNumeric.testBit(value, 4);
                this.myChanged = true;
            }
        }

        public void doSSPInterrupt()
        {
            this.iSSPIF = true;
            this.myChanged = true;
        }

        public void doBusCollision()
        {
            this.iBCLIF = true;
            this.myChanged = true;
        }

        /// <summary>
        /// Returns myChanged without clearing it, so checking for wake-up does not consume the
        /// change onInterrupt needs.
        /// </summary>
        public bool wakeFromSleep()
        {
            return this.myChanged;
        }

        public void doADCInterrupt()
        {
            this.iADIF = true;
            this.myChanged = true;
        }

        /// <summary>
        /// Returns true only if myChanged was set, GIE is on, and some flag/enable pair holds. The
        /// Timer0, INT and PORTB pairs count without PEIE; the peripheral pairs count only with
        /// PEIE. The order of the tests does not affect the result.
        /// </summary>
        public bool onInterrupt()
        {
            var returnValue = this.myChanged;
            if (returnValue)
            {
                if (this.iGIE)
                {
                    // For example, after INTCON is written with 0xE0 (GIE, PEIE, T0IE) and
                    // doTimer0Interrupt sets T0IF, this pair matches and the call returns true.
                    if (this.iT0IF && this.iT0IE)
                        returnValue = true;
                    else if (this.iINTF && this.iINTE)
                        returnValue = true;
                    else if (this.iRBIE && this.iRBIF)
                        returnValue = true;
                    else if (this.iPEIE)
                    {
                        if (this.iEEIF && this.iEEIE)
                            returnValue = true;
                        else if (this.iPSPIF && this.iPSPIE)
                            returnValue = true;
                        else if (this.iADIF && this.iADIE)
                            returnValue = true;
                        else if (this.iRCIF && this.iRCIE)
                            returnValue = true;
                        else if (this.iTXIF && this.iTXIE)
                            returnValue = true;
                        else if (this.iSSPIF && this.iSSPIE)
                            returnValue = true;
                        else if (this.iCCP1IF && this.iCCP1IE)
                            returnValue = true;
                        else if (this.iTMR2IF && this.iTMR2IE)
                            returnValue = true;
                        else if (this.iTMR1IF && this.iTMR1IE)
                            returnValue = true;
                        else if (this.iCCP2IE && this.iCCP2IF)
                            returnValue = true;
                        else if (this.iBCLIE && this.iBCLIF)
                            returnValue = true;
                        else if (this.iRC2IE && this.iRC2IF)
                            returnValue = true;
                        else if (this.iTX2IE && this.iTX2IF)
                            returnValue = true;
                        else
                            returnValue = false;
                    }
                    else
                        returnValue = false;
                }
                else
                    returnValue = false;
                // Cleared whether or not a pair matched, so a pending enabled flag is not reported
                // again until something sets myChanged.
                this.myChanged = false;
            }
            else
                returnValue = false;
            return returnValue;
        }

        public void wakeUp()
        {
            // Marks a change without raising any flag, so the next onInterrupt call re-evaluates
            // the current bits.
            this.myChanged = true;
        }

        public void doPORTBInterrupt()
        {
            this.myChanged = true;
            this.iRBIF = true;
        }

        public void doCCP1Interrupt()
        {
            this.iCCP1IF = true;
            this.myChanged = true;
        }

        public void doCCP2Interrupt()
        {
            this.iCCP2IF = true;
            this.myChanged = true;
        }

        public void doTimer0Interrupt()
        {
            this.iT0IF = true;
            this.myChanged = true;
        }

        public void doTimer1Interrupt()
        {
            this.iTMR1IF = true;
            this.myChanged = true;
        }

        public void doTimer2Interrupt()
        {
            this.iTMR2IF = true;
            this.myChanged = true;
        }

        public void doINTB0Interrupt()
        {
            this.iINTF = true;
            this.myChanged = true;
        }

        public void doEEPROMInterrupt()
        {
            this.iEEIF = true;
            this.myChanged = true;
        }

        public void doUSARTTXInterrupt()
        {
            this.iTXIF = true;
            this.myChanged = true;
        }

        public void doUSARTRCInterrupt()
        {
            this.iRCIF = true;
            this.myChanged = true;
        }

        /// <summary>
        /// Sums one power of two per true argument, b7 worth 0x80 down to b0 worth 0x01; b6 and b0
        /// alone give 0x41.
        /// </summary>
        private int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0)
        {
            int returnValue = 0;
            if (b7)
                returnValue += 0x80;
            if (b6)
                returnValue += 0x40;
            if (b5)
                returnValue += 0x20;
            if (b4)
                returnValue += 0x10;
            if (b3)
                returnValue += 0x8;
            if (b2)
                returnValue += 0x4;
            if (b1)
                returnValue += 0x2;
            if (b0)
                returnValue += 0x1;
            return returnValue;
        }
    }
}
