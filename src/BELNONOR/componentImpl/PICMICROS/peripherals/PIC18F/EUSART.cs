/*
 * Models an enhanced serial port by decoding register reads and writes into flags, while a UART
 * object does the bit timing on the pins. RCSTA and TXSTA writes attach or detach the receive and
 * transmit pins and keep the peripheral registered while either side is active. stepPeripheral,
 * getNextChange and sweep then forward to the UART. Received bytes come in through dataArrived
 * into a two-slot FIFO. Transmitted bytes go from TXREG to the UART, with one extra byte held
 * until dataSent runs. Baud register writes recompute the UART bit period.
 */
using belnonor;
using com.solvaria.sim.components;
using com.solvaria.sim.components.peripherals;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    class EUSART : Peripheral, ISFR, com.solvaria.interfaces.IDataListener
    {
        //from PIR1
        private const short RCIF = 5;

        //from PIE1
        private const short RCIE = 5;
        private const short TXIE = 4;
        //from TXSTA
        private const short CSRC = 7;
        private const short TX9 = 6;
        private const short TXEN = 5;
        private const short SYNC = 4;
        private const short BRGH = 2;
        private const short TRMT = 1;
        private const short TX9D = 0;

        // from RCSTA
        private const short SPEN = 7;
        private const short RX9 = 6;
        private const short SREN = 5;
        private const short CREN = 4;
        private const short ADDEN = 3;
        private const short FERR = 2;
        private const short OERR = 1;
        private const short RX9D = 0;

        /// <summary>
        /// Bit period in clock periods, as last computed by computeBaudSteps; TXSTA compares
        /// against it to avoid needless resets.
        /// </summary>
        private int baudGeneratorSteps;
        private int baudSampleStep;
        private bool baudSample;
        private bool myWaitingForStartBitFallingEdge;

        private int currentBaudStep;
        private int myBaudX;


        private belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit myRCIF;
        private belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit myTXIF;

        private double myTimeStep;
        

        private bool myIsAsynchronous; //false for synchronous, true for asynchronous


        private bool myIsHighSpeed; //false for low speed eusart

        /// <summary>
        /// Byte last accepted by TXREG; while TXBufferFull is set, it is the byte waiting for the
        /// shift register.
        /// </summary>
        private int myTXREG;

        private int mySPBRG;

        /// <summary>
        /// Two-slot receive FIFO in which slot 0 always holds the next byte to be read.
        /// </summary>
        private int[] myRCREG = new int[2];
        /// <summary>
        /// Index of the last filled FIFO slot: -1 means empty, 0 means one byte, and 1 means full.
        /// </summary>
        private int myRCPointer;


        private bool myCSRC;
        private bool myTX9;
        private bool myTXEN_TransmitterEnabled;
        private bool mySYNC_SynchronousMode;
        private bool myBRGH_HighBaudRateMode;
        /// <summary>
        /// True when a TXREG write can go straight to the UART; TXREG, dataSent and
        /// resetBaudGenerator change it.
        /// </summary>
        private bool myTRMT_TSRAvailable;
        private bool myTXD;


        private bool mySPEN_SerialPortEnabled;
        private bool myRX9_9BitReceiveEnable;
        private bool mySREN_SingleReceiveEnable;
        private bool myCREN_ContinuousReceiveEnable;
        private bool myADDEN_AddressDetectEnable;
        private bool myFERR_FramingError;
        private bool myOERR_OverrunError;
        private bool myRX9_9thBitofReceivedData;


        private bool myBRG16_Enabled;

        private int mySPBRGH;

        private com.solvaria.openBELNONOR.OpenBELNONORStepInfoImpl myStepInfo = new com.solvaria.openBELNONOR.OpenBELNONORStepInfoImpl();

        private com.solvaria.sim.components.peripherals.UART myUART;
        /// <summary>
        /// Set when a second byte waits behind the one being shifted out; dataSent hands it to the
        /// UART.
        /// </summary>
        private bool TXBufferFull;

        private com.solvaria.interfaces.IOpenBELNONORVoltage myWiredRCPin;
        private com.solvaria.interfaces.IOpenBELNONORVoltage myWiredTXPin;

        /// <summary>
        /// Receive and transmit share one peripheral registration; each side unregisters it only
        /// when the other side's flag is false.
        /// </summary>
        private bool myRXRegistered, myTXRegistered;

        private int[] myRegisters;
        /// <summary>
        /// Indexed by address minus 0xF00 and holding that register's *_X index, so every listed
        /// address must lie between 0xF00 and 0xFFF.
        /// </summary>
        private int[] myRegisterMap = new int[0x100];
        private const int TXSTA_X = 0;
        private const int TXREG_X = 1;
        private const int RCSTA_X = 2;
        private const int RCREG_X = 3;
        private const int SPBRG_X = 4;
        private const int SPBRGH_X = 5;
        private const int BAUDCON_X = 6;


        private com.solvaria.interfaces.IopenBELNONORExec stdOut;

        private Port txPort;
        private int txPinNo;

        /// <summary>
        /// True only for seven-address lists, which adds SPBRGH and BAUDCON and enables the BRG16
        /// baud path.
        /// </summary>
        bool myIsKDevice;

        public EUSART(DeviceSim device, Port txPort, int txPinNo, ref com.solvaria.interfaces.IOpenBELNONORVoltage RCPin, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit RCIF, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit TXIF) :
            this(device, txPort, txPinNo, RCPin, RCIF, TXIF, new int[] {0xFAC,0xFAD,0xFAB,0xFAE, 0xFAF})
        {
        }

        public EUSART(DeviceSim device, Port TXPort, int TXPinNo, com.solvaria.interfaces.IOpenBELNONORVoltage RCPin, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit RCIF, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit TXIF, int[] registers) :
            base(device)
        {
            txPort = TXPort;
            txPinNo = TXPinNo;

            stdOut = stdOut;

            // The receive FIFO starts empty and the shift register free. TXIF starts set because
            // the transmit buffer is empty.
            myRCPointer = -1;
            myTRMT_TSRAvailable = true;

            myRCIF = RCIF;
            myTXIF = TXIF;

            myTXIF.InterruptFlag = true;

            myWiredRCPin = RCPin;

            if(TXPort != null)
                myWiredTXPin = TXPort[TXPinNo];

            // This object becomes the UART's data listener; dataArrived pushes each byte it is
            // handed into the receive FIFO.
            myUART = new com.solvaria.sim.components.peripherals.UART(true, false);
            myUART.setListener(this);

            myRegisters = registers;

            // Example: 0xFAC puts TXSTA_X (0) in slot 0xAC, and 0xFAE puts RCREG_X (3) in slot
            // 0xAE.
            for(int x=0;x<myRegisters.Length;x++)
                myRegisterMap[myRegisters[x] - 0xF00] = x;

            myIsKDevice = myRegisters.Length == 7;
        }


        public void setStdOut(com.solvaria.interfaces.IopenBELNONORExec stdOut)
        {
            this.stdOut = stdOut;
        }

        #region rs232 interfaces

        public com.solvaria.interfaces.IOpenBELNONORVoltage RXPin
        {
            set { myWiredRCPin = value; }
        }
        public com.solvaria.interfaces.IOpenBELNONORVoltage TXPin
        {
            set { myWiredTXPin = value; }
        }

        byte com.solvaria.interfaces.IDataListener.dataArrived(byte arrived, object source)
        {
            // The ninth bit and frame error are passed as false, and the returned byte is always
            // 0.
            setRCREG(arrived & 0xFF, false, false);

            return default(byte);
        }
        #endregion

        public int SPBRG
        {
            get { return mySPBRG; }
            // Every baud register write recomputes the bit period, which also marks TRMT free and
            // sets TXIF.
            set { mySPBRG = value; resetBaudGenerator(); }
        }

        public int SPBRGH
        {
            get { return mySPBRGH; }
            set { mySPBRGH = value; resetBaudGenerator(); }
        }

        public int BaudCON
        {
            // Only bit 3 (BRG16) is kept. All other BAUDCON bits read as 0, and writes to them are
            // dropped.
            get { return buildRegister(false, false, false, false, myBRG16_Enabled, false, false, false); }
            set { myBRG16_Enabled = (value & 0x08) != 0; resetBaudGenerator(); }
        }

        public int RCSTA
        {
            get { return buildRegister(mySPEN_SerialPortEnabled, myRX9_9BitReceiveEnable, mySREN_SingleReceiveEnable, myCREN_ContinuousReceiveEnable, myADDEN_AddressDetectEnable, myFERR_FramingError, myOERR_OverrunError, myRX9_9thBitofReceivedData); }
            set
            {
                // Every bit is copied, FERR and OERR included, so a write here can set or clear
                // them.
                myWaitingForStartBitFallingEdge = true;

                mySPEN_SerialPortEnabled = (value & 0x80) != 0;
                myRX9_9BitReceiveEnable = (value & 0x40) != 0;
                mySREN_SingleReceiveEnable = (value & 0x20) != 0;
                myCREN_ContinuousReceiveEnable = (value & 0x10) != 0;
                myADDEN_AddressDetectEnable = (value & 0x08) != 0;
                myFERR_FramingError = (value & 0x04) != 0;
                myOERR_OverrunError = (value & 0x02) != 0;
                myRX9_9thBitofReceivedData = (value & 0x01) != 0;

                // Receiving needs SPEN together with either CREN or SREN. The
                // isARegisteredVoltageSink check keeps the sink registration from being added
                // twice on repeated writes.
                if (mySPEN_SerialPortEnabled && (myCREN_ContinuousReceiveEnable || mySREN_SingleReceiveEnable))
                {
                    if (myWiredRCPin != null)
                    {
                        if (!myWiredRCPin.isARegisteredVoltageSink(this.parent))
                            myWiredRCPin.RegisterAsVoltageSink(this.parent);
                    }

                    myUART.RXPin = myWiredRCPin;

                    myRXRegistered = true;

                    registerPeripheral();
                }
                else
                {
                    if (myWiredRCPin != null)
                    {
                        if (myWiredRCPin.isARegisteredVoltageSink(this.parent))
                            myWiredRCPin.UnRegisterAsVoltageSink(this.parent);
                    }

                    myUART.RXPin = null;
                    myRXRegistered = false;

                    // The peripheral stays registered while the transmitter still uses it.
                    if (!myTXRegistered)
                        unRegisterPeripheral();

                }

            }
        }

        public bool isTXPinOverridden
        {
            get { return myTXEN_TransmitterEnabled; }
        }



        public int TXSTA
        {
            // Bit 3 always reads 0, and TRMT reports the simulated shift register state rather
            // than anything written.
            get { return buildRegister(myCSRC, myTX9, myTXEN_TransmitterEnabled, mySYNC_SynchronousMode, false, myBRGH_HighBaudRateMode, myTRMT_TSRAvailable, myTXD); }
            set
            {
                myCSRC = (value & 0x80) != 0;
                myTX9 = (value & 0x40) != 0;

                bool prevTXEN = myTXEN_TransmitterEnabled;
                myTXEN_TransmitterEnabled = (value & 0x20) != 0;

                // TXIF is raised only when TXEN changes from 0 to 1, so rewriting TXSTA with TXEN
                // already set leaves the flag alone.
                if (myTXEN_TransmitterEnabled)
                {

                    if (prevTXEN != myTXEN_TransmitterEnabled)
                    {

                        myTXIF.InterruptFlag = true;
                    }


                }

                mySYNC_SynchronousMode = (value & 0x10) != 0;

                myBRGH_HighBaudRateMode = (value & 0x04) != 0;

                myTXD = (value & 0x01) != 0;

                // The generator is reset only when the step count changes, because a reset also
                // forces TRMT and TXIF high.
                if (baudGeneratorSteps != computeBaudSteps()) resetBaudGenerator();

                if (myTXEN_TransmitterEnabled)
                {
                    if (myWiredTXPin != null)
                    {
                        // On first enable the pin is locked to the peripheral and its TRIS bit is
                        // cleared before the parent registers as a voltage source on it.
                        if (!myWiredTXPin.isARegisteredVoltageSource(this.parent))
                        {
                            myWiredTXPin.PeripheralLocked = true;
                            txPort.ClearTrisBit(txPinNo);

                            myWiredTXPin.RegisterAsVoltageSource(this.parent, 1);

                        }
                    }


                    // The UART is given the pin even when it is null. The peripheral registration
                    // is shared with the receive side.
                    myUART.TXPin = myWiredTXPin;

                    registerPeripheral();
                    myTXRegistered = true;
                }
                else
                {
                    if (myWiredTXPin != null)
                    {
                        if (myWiredTXPin.isARegisteredVoltageSource(this.parent))
                        {
                            myWiredTXPin.PeripheralLocked = false;
                            myWiredTXPin.UnRegisterAsVoltageSource(this.parent);

                        }
                    }

                    myUART.TXPin = null;
                    myTXRegistered = false;

                    if (!myRXRegistered)
                        unRegisterPeripheral();

                }
            }
        }

        public void dataSent(int bufferSize)
        {
            // With a byte waiting, the buffer is drained into the UART, TRMT stays clear and TXIF
            // is set because the buffer is empty again. With no byte waiting, the shift register
            // is simply marked free.
            if (TXBufferFull)
            {
                TXBufferFull = false;
                
                myUART.WriteByte(myTXREG);
                myTRMT_TSRAvailable = false;
                myTXIF.InterruptFlag = true;
            }
            else
                myTRMT_TSRAvailable = true;
        }

        public int TXREG
        {
            get { return myTXREG; }
            // Trace: with the shift register free, byte A goes to the UART, TRMT clears and TXIF
            // stays set. Byte B then fills the buffer and clears TXIF. A third write before
            // dataSent runs reaches the assertion.
            set
            {
                if (myTRMT_TSRAvailable)
                {
                    myTXREG = value;

                    myTRMT_TSRAvailable = false;

                    myUART.WriteByte(value);

                    myTXIF.InterruptFlag = true;

                    changelistener.notifyVoltageChanged(null);
                }
                else
                {
                    // TXIF acts as the buffer-empty flag on this path.
                    if (myTXIF.InterruptFlag)
                    {
                        TXBufferFull = true;

                        myTXREG = value;

                        myTXIF.InterruptFlag = false;

                        changelistener.notifyVoltageChanged(null);
                    }
                    else
                    {
                        bool assertion = false;
                        object message = "Transmitting on a non empty buffer";
                        picMod.Debug_Assert(ref assertion, ref message);
                    }
                }

            }
        }


        public int RCREG
        {
            get
            {
                // Each read pops the FIFO and clears RCIF once it is empty. When cpu.wasHalted()
                // reports true, the value is returned without popping. An empty FIFO reads 0.
                int reg;

                if (myRCPointer >= 0)
                {
                    reg = myRCREG[0];

                    if (!cpu.wasHalted())
                    {
                        myRCREG[0] = myRCREG[1];
                        myRCPointer--;

                        if (myRCPointer == -1) myRCIF.InterruptFlag = false;
                    }
                }
                else reg = 0;

                return reg;
            }
        }

        

        public bool isEnabled() { return true; }

        private bool isHighSpeedMode(ref picRAM ram) { return picNumeric.testBit(ram.readRAM(TXSTA), BRGH); }

        public void resetBaudGenerator()
        {
            // Example without BRG16: SPBRG 25 gives (64*26)>>2 = 416 steps with BRGH clear, or
            // (16*26)>>2 = 104 with BRGH set. The UART bit period is the step count times
            // clockPeriod.
            baudGeneratorSteps = computeBaudSteps();

            currentBaudStep = baudGeneratorSteps;

            baudSampleStep = baudGeneratorSteps / 2;

            // After a reset, TRMT and TXIF are both set, so the next TXREG write goes straight to
            // the UART.
            myTXIF.InterruptFlag = true;
            myTRMT_TSRAvailable = true;

            myUART.BitPeriod = baudGeneratorSteps * clockPeriod;
        }

        private int computeBaudSteps()
        {
            // SPBRGH joins the divisor only on K devices with BRG16 set.
            int baudX = mySPBRG;

            int bgSteps;

            if (myIsKDevice)
            {
                if (mySYNC_SynchronousMode)
                {
                    if (myBRGH_HighBaudRateMode)
                    {
                        // X synchronostus transmit
                        bool assertion = true;
                        object message = null;
                        picMod.Debug_Assert(ref assertion, ref message);
                    }
                    else
                    {

                        // X synchronastus

                        bool assertion = true;
                        object message = null;
                        picMod.Debug_Assert(ref assertion, ref message);
                    }

                    // Synchronous mode calls Debug_Assert and yields 0 steps, which makes the UART
                    // bit period 0.
                    bgSteps = 0;
                }
                else
                {
                    if (myBRG16_Enabled)
                    {
                        // Example: SPBRGH 1 and SPBRG 0xA0 give baudX 416; BRGH set yields 417
                        // steps, and BRGH clear yields (16*417)>>2 = 1668.
                        baudX += (mySPBRGH << 8);

                        if (myBRGH_HighBaudRateMode)
                            {
                                bgSteps = ( 4* (baudX + 1)) >> 2;
                            }
                            else
                            {
                                // x async normal
                                bgSteps = (16 * (baudX + 1)) >> 2;
                            }

                    }
                    else
                    {
                        if (myBRGH_HighBaudRateMode)
                        {
                            bgSteps = (16 * (baudX + 1)) >> 2;
                        }
                        else
                        {
                            // x async low speed
                            bgSteps = (64 * (baudX + 1)) >> 2;
                        }
                    }

                }
            }
            else
            {
                if (mySYNC_SynchronousMode)
                {
                    if (myBRGH_HighBaudRateMode)
                    {
                        // X synchronostus transmit
                        bool assertion = true;
                        object message = null;
                        picMod.Debug_Assert(ref assertion, ref message);
                    }
                    else
                    {

                        // X synchronastus

                        bool assertion = true;
                        object message = null;
                        picMod.Debug_Assert(ref assertion, ref message);
                    }

                    bgSteps = 0;
                }
                else
                {
                    if (myBRGH_HighBaudRateMode)
                    {
                        bgSteps = (16 * (baudX + 1)) >> 2;
                    }
                    else
                    {
                        // x async low speed
                        bgSteps = (64 * (baudX + 1)) >> 2;
                    }

                }
            }
            return bgSteps;
        }

        

        void setRCREG(int regValue, bool Bit9, bool FrameError)
        {
            // A full FIFO sets OERR and drops the incoming byte, keeping the two bytes already
            // queued.
            if (myRCPointer == 1)
            {
                myOERR_OverrunError = true;
            }
            else
            {
                myRCPointer++;

                myRCREG[myRCPointer] = regValue;

                myRCIF.InterruptFlag = true;
            }
        }
        /// <summary>
        /// Packs eight flags into one byte, with b7 as 0x80 down to b0 as 0x01.
        /// </summary>
        private int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0)
        {
            int reg = 0;

            if (b7) reg += 0x80;
            if (b6) reg += 0x40;
            if (b5) reg += 0x20;
            if (b4) reg += 0x10;
            if (b3) reg += 0x08;
            if (b2) reg += 0x04;
            if (b1) reg += 0x02;
            if (b0) reg += 0x01;

            return reg;
        }

        // CCP2 needs to check if it is overriden by EUSARTS TXPin
        public int CCPPortCOverrideTris(int trisValue)
        {
            int ret;

            // With the transmitter enabled, bit 6 of the TRIS value is cleared so that pin is
            // forced to output; for example, 0xFF becomes 0xBF.
            if ( myTXEN_TransmitterEnabled)
            {
                ret = trisValue & 0xBF;

            }
            else
                ret = trisValue;


            return ret;
        }
        public int CCPPortCOverride(int cport, int overrideBit)
        {
            int ret;

            if (myTXEN_TransmitterEnabled)
            {
                ret = cport;

            }
            else
                ret = cport;

            return ret;
        }

       
        public override void sweep(double elapsedTime)
        {
            // Pin sampling, stepping and next-change timing all come from the UART.
            myUART.sweepPins(elapsedTime);
        }
        public override double stepPeripheral(double stepTime, com.solvaria.openBELNONOR.OpenBELNONORStepInfoImpl stepInfo)
        {

            return myUART.Step(stepTime);

        }

        public override double getNextChange(double elapsedTime)
        {
            return myUART.getNextChange(elapsedTime);

        }

        public virtual int read(int address) 
        {
            // The address must lie between 0xF00 and 0xFFF for this lookup.
            int addr = myRegisterMap[address - 0xF00];

            int data=0;

            switch (addr)
            {
                case TXSTA_X:
                    data = TXSTA;
                    break;
                case TXREG_X:
                    data = TXREG;
                    break;
                case RCSTA_X:
                    data = RCSTA;
                    break;
                case RCREG_X:
                    data = RCREG;
                    break;
                case SPBRG_X:
                    data = SPBRG;
                    break;
                case SPBRGH_X:
                    data = SPBRGH;
                    break;
                case BAUDCON_X:
                    data = BaudCON;
                    break;
            }

            return data;
        }
        public virtual void write(int address, int value) 
        {
            int addr = myRegisterMap[address - 0xF00];

            switch (addr)
            {
                case TXSTA_X:
                    TXSTA = value;
                    break;
                case TXREG_X:
                    // When stdOut was supplied through setStdOut, each TXREG write is echoed to it
                    // as a character before transmission, even if the TXREG setter then refuses
                    // the byte.
                    if (stdOut != null)
                    stdOut.writeStdOut(Microsoft.VisualBasic.Strings.Chr(value).ToString());
                    TXREG = value;
                    break;
                case RCSTA_X:
                    RCSTA = value;
                    break;
                case RCREG_X:
                    // RCREG writes are discarded.
                    break;
                case SPBRG_X:
                    SPBRG = value;
                    break;
                case SPBRGH_X:
                    SPBRGH = value;
                    break;
                case BAUDCON_X:
                    BaudCON = value;
                    break;
            }

        }

        public virtual int[] getRegisterAddresses()
        {
            // Returns the array passed to the constructor, not a copy.
            return myRegisters;
        }
    }
}
