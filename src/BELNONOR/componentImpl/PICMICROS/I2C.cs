using System;

namespace belnonor.componentImpl.PICMICROS
{

	internal class I2C
	{
	private bool myWCOL_WriteCollisionDetectBit;
	private bool mySSPOV_ReceiveOverflowIndicatorBit;
	private bool mySSPENSynchronousSerialPortEnableBit;
	private bool myCKPClockPolaritySelectBit;
	private bool mySENStartConditionEnabled;
	private bool myACKSTATAcknowledgeStatusBit;
	private bool myRCENReceiveEnable;
	private bool myACKDITAcknowledgeDataBit;
	private bool myACKENAcknowledgeSequenceEnable;
	private bool myPENStopConditionEnable;
	private bool myRSENRepeatStartCondition;
	private bool mySStartBit3;
	private bool myBFBufferFull0;
	private bool myDADataAdressBit;
	private bool myRWReadWriteBit2;
	private const short SLAVE_BUS_IDLE = 0;
	private const short SLAVE_READ_ADDRESS_BYTE = 1;
	private const short SLAVE_READ_BYTE = 2;
	private const short SLAVE_WRITE_ACKNOWLEDGE_NEXT_FALLING_CLK = 3;
	private const short SLAVE_WRITE_ACKNOWLEDGE_UNTIL_NEXT_FALLING_CLK = 4;
	private const short SLAVE_WRITE_BYTE = 5;
	private const short SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED = 6;
	private const short SLAVE_READ_ACK_ON_NEXT_RISING_CLK = 7;
	private bool mySSPMasterMode;
	private bool mySSPEdge;
	private bool mySSP_CK;
	private bool mySSP_DAT;
	private global::com.solvaria.interfaces.IOpenBELNONORVoltage mySDI;
	private global::com.solvaria.interfaces.IOpenBELNONORVoltage mySDO;
	private global::com.solvaria.interfaces.IOpenBELNONORVoltage mySCK;
	private global::com.solvaria.interfaces.IOpenBELNONORVoltage mySDA;
	private global::com.solvaria.interfaces.IOpenBELNONORVoltage mySCL;
	private int mySPPReadBit;
	private int mySSPRead;
	private int mySSPWriteBit;
	private int mySSPCLOCKS;
	private int mySSPSubClocks;
	private int mySSPCurrentClocks;
	private bool mySSPTransmitting;
	private bool mySMP_Sample_bit;
	private bool myCKE_SPI_Clock_Edge_Select;
	private int myNextState;
	private int mySPBRG;
	private int mySSPBUF;
	private int mySSPADD;
	private int mySSPSR;
	private int myState;
	private const short IDLE_BUS = 0;
	private const short STARTBIT_IDLE = 1;
	private const short STARTBIT_SAMPLEHIGH = 2;
	private const short STARTBIT_DRIVELOW = 3;
	private const short START_CONDITION = 4;
	private const short TX_CLOCKHIGH = 5;
	private const short TX_CLOCKLOW = 6;
	private const short RESTART_RAISE_CLOCK = 7;
	private const short RX_CLOCKLOW = 8;
	private const short RX_CLOCKHIGH = 9;
	private const short ACK_CLOCKLOW = 10;
	private const short ACK_CLOCKHIGH = 11;
	private const short STOP_DATA_HIGH = 12;
	private const short STOP_CLOCK_HIGH = 13;
	private const short TX_SHIFT_DATA = 14;
	private bool myCurrentSCL;
	private bool myCurrentSDA;
	private bool myPreviousSCL;
	private bool myPreviousSDA;
	private belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic myInterrupt;
	private double myTimeStep;
	private int myBaudGenerator;
	private int myBit;
	private bool myI2C7BitSlave;
	private bool myI2C10BitSlave;
	private bool myI2CMasterMode;
	private bool mySSPSlaveMode;
	private int myMode;
	private bool mySSPREADPhaseShift;
	private bool mySSPCLKPhaseShift;
	private bool mySSPIdleClock;
	private int mySSPTX;
	private int mySSPRX;
	private int mySSPBit;
	private global::com.solvaria.interfaces.IopenBELNONORInterface parent;

	public void constructor(ref belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic interrupt,ref global::com.solvaria.interfaces.IopenBELNONORInterface theParent, ref global::com.solvaria.interfaces.IOpenBELNONORVoltage sdi,ref  global::com.solvaria.interfaces.IOpenBELNONORVoltage sdo,ref  global::com.solvaria.interfaces.IOpenBELNONORVoltage sck,ref  global::com.solvaria.interfaces.IOpenBELNONORVoltage sda,ref  global::com.solvaria.interfaces.IOpenBELNONORVoltage scl)
	{
		myInterrupt = interrupt;
		mySDI = sdi;
		mySDO = sdo;
		mySCK = sck;
		mySDA = sda;
		mySCL = scl;
		parent = theParent;
	}

	public double timestep
	{
		set
		{
			myTimeStep = value;
		}
	}

	/// <summary>
	/// Reading SSPBUF always clears BF, so a status poll taken after this read shows the buffer
	/// empty.
	/// </summary>
	public int SSPBUF
	{
		get
		{
			int SSPBUF = 0;
			 SSPBUF = mySSPBUF;
			myBFBufferFull0 = false;
			return SSPBUF;
		}
		set
		{
        // While a Start condition is still pending, a write only sets WCOL and the byte is
        // dropped: SSPBUF is left unchanged.
        if(mySENStartConditionEnabled)
        {
            myWCOL_WriteCollisionDetectBit = true;
        }
        else
        {
            //' I2C MODE
            mySSPBUF = value;
            if(mySSPMasterMode)
            {
                //'SPI MASTER MODE
                mySPPReadBit = 0x80;
                mySSPWriteBit = 7;
                mySSPSubClocks = 0;
                mySSPCurrentClocks = 1;
                mySSPTransmitting = true;
                mySSPRead = 0;
                // These four cases reduce to phase shift = CKE and idle clock level = CKP.
                if (!(myCKPClockPolaritySelectBit) && !(myCKE_SPI_Clock_Edge_Select))
                {
                    mySSPCLKPhaseShift = false;
                    mySSPIdleClock = false;
                }
                if (myCKPClockPolaritySelectBit && !(myCKE_SPI_Clock_Edge_Select))
                {
                    mySSPCLKPhaseShift = false;
                    mySSPIdleClock = true;
                }
                if (!(myCKPClockPolaritySelectBit) && myCKE_SPI_Clock_Edge_Select)
                {
                    mySSPCLKPhaseShift = true;
                    mySSPIdleClock = false;
                }
                if (myCKPClockPolaritySelectBit && myCKE_SPI_Clock_Edge_Select)
                {
                    mySSPCLKPhaseShift = true;
                    mySSPIdleClock = true;
                }
                // SMP picks whether SDI is sampled on even or odd sub-clocks; see SSPRead.
                mySSPREADPhaseShift = mySMP_Sample_bit;
                clockSPIMasterMode();
            }
            else
            {
                //'I2C MASTER MODE
                if(myState == START_CONDITION)
                {
                    //'we have just put the byte in the buffer
                    //'so we can start the clock
                    loadBaudGenerator();
                    myBFBufferFull0 = true;
                    // Bit 7 goes on SDA now, before the first clock high, so the bit counter
                    // continues from 1.
                    driveSDALow(!(Utilities.tstBit(mySSPBUF, 7)));
                    myBit = 1;
                    // R/W reads 1 for the whole transmit and is cleared once the ACK slot is
                    // sampled.
                    myRWReadWriteBit2 = true;
                    myState = TX_CLOCKHIGH;
                }
            }
        }
		}
	}

	public int SSPADD
	{
		get
		{
			return mySSPADD;
		}
		set
		{
			mySSPADD = value;
		}
	}

	/// <summary>
	/// Bits 3..0 of the returned value echo the last mode written.
	/// </summary>
	public int SSPCON
	{
		get
		{
			int SSPCON = 0;
        //'b7 WCOL  Write Collision Detect bit (Transmit mode only)
        //'1 = The SSPBUFF register is written while it is still transmitting the previous word (must be cleared in software).
        //'0 = No collision
        //'b6 SSPOV Receive Overflow Indicator bit
        //'In SPI mode
        //'1 = A new byte is received while the SSPBUF register is still holding the previous data. In case of overflow,
        //'the data in SSPSR is lost. Overflow can only occur in slave mode. The user must read the SSPBUF, even
        //'if only transmitting data, to avoid setting overflow.
        //'0 = No overflow
        //'In I2C mode
        //'1 = A byte is received while the SSPBUF register is still holding the previous byte.
        //'0 = No overflow
        //'b5 SSPEN Synchronous Serial Port Enable bit
        //'1 = Enables the serial port and configures the SDA and SCL pins as the serial port pins
        //'0 = Disables serial port and configures these pins as I/O port pins
        //'b4 CKP Clock Polarity Select bit
        //'In SPI mode
        //'1= Idle state for clock
        //'In I2C mode
        //'1= Release control of SCL
        //'0= Hold clock low (clock stretch)
        //'b3-0 SSPM3:SSPM0 Synchronous Serial Port Mode Select bits
        //'1111 = I2C Slave mode, 10-bit address with Start and Stop bit interrupts enabled
        //'1110 = I2C Slave mode, 7-bit address with Start and Stop bit interrupts enabled
        //'1011 = I2C Firmware Controlled Master mode (slave Idle)
        //'1000 = I2C Master mode, clock=FOSC/(4 * (SSPADD+1)) (SPI=FOSC/(4*SSPADD)
        //'0101 = SPI Slave mode, SS pin control disabled
        //'0100 = SPI Slave mode, SS pin control enabled
        //'0001 = SPI Master mode, Clock=Fosc/8
        //'0010 = SPI Master mode, Clock=Fosc/64
        //'0000 = SPI Master mode, Clock=Fosc/4

		SSPCON = buildRegister(myWCOL_WriteCollisionDetectBit, mySSPOV_ReceiveOverflowIndicatorBit, mySSPENSynchronousSerialPortEnableBit, myCKPClockPolaritySelectBit, (myMode & (int)(Math.Pow(2.0, 3.0))) != 0, (myMode & (int)(Math.Pow(2.0, 2.0))) != 0, (myMode & (int)(Math.Pow(2.0, 1.0))) != 0, (myMode & (int)(Math.Pow(2.0, 0.0))) != 0);

			return SSPCON;
		}
		set
		{
        myWCOL_WriteCollisionDetectBit = Utilities.tstBit(value, 7);
        mySSPOV_ReceiveOverflowIndicatorBit = Utilities.tstBit(value, 6);
        mySSPENSynchronousSerialPortEnableBit = Utilities.tstBit(value, 5);
        myCKPClockPolaritySelectBit = Utilities.tstBit(value, 4);
        // In SPI modes the idle clock level follows CKP at once. This uses the mode flags from
        // earlier writes, because the mode of this write is decoded afterwards.
        if(mySSPMasterMode || mySSPSlaveMode)
        {
            if(!(mySCK == null))
            {
                mySCK.BooleanVoltage = myCKPClockPolaritySelectBit;
            }
        }
        myMode = value & 0xF;
        switch(myMode)
        {
            case 0:
                mySSPMasterMode = true;
                // mySSPCLOCKS is the number of clock() calls per SPI sub-clock. One bit takes two
                // sub-clocks, so mode 0 spends 8 calls per bit and 68 calls per byte (17
                // sub-clocks × 4).
                mySSPCLOCKS = 0x4;
                break;
            case 1:
                mySSPMasterMode = true;
                mySSPCLOCKS = 0x10;
                break;
            case 2:
                mySSPMasterMode = true;
                mySSPCLOCKS = 0x40;
                break;
            case 3:
                //RES
                break;
            case 4:
                mySSPSlaveMode = true;
                break;
            case 5:
                mySSPSlaveMode = true;
                break;
            case 6:
                myI2C7BitSlave = true;
                mySSPCLOCKS = 0x4;
                break;
            case 7:
                break;
            case 8:
                myI2CMasterMode = true;
                break;
        }
        // The sampling edge depends on CKP, so it is worked out again after every SSPCON write.
        setSSPEdge();
		}
	}

	public int SSPCON2
	{
		get
		{
			int SSPCON2 = 0;

        //'b7 GCEN General Call Enable bit
        //'(Slave mode only) 1 = Enable interrupt when a general call address (0000h) is received in the SSPSR 0 = General call address disabled
        //'b6 ACKSTAT Acknowledge Status bit (Master Transmit mode only)
        //'1 = Acknowledge was not received from slave
        //'0 = Acknowledge was received from slave
        //'b5 ACKDT Acknowledge Data bit (Master Receive mode only)
        //'Value that will be supplied to the slave when the master issues an acknowledge
        //'1 = Not Acknowledge 0 = Acknowledge
        //'b4 ACKEN Acknowledge Sequence Enable bit (Master Receive mode only) setting this bit will initiate ack sequency (auto clears when done)
        //'1 = Initiate Acknowledge sequence on SDA and SCL pins and transmit ACKDT data bit. 0 = Acknowledge sequence Idle
        //'b3 RCEN Receive Enable bit (Master mode only)
        //'1 = Enables Receive mode for I2C
        //'0 = Receive Idle
        //'b2 PEN Stop Condition Enable bit (Master mode only)
        //'1 = Initiate Stop condition on SDA and SCL pins
        //'0 = Stop condition Idle
        //'b1 RSEN Repeated Start Condition Enabled bit (Master mode only)
        //'1 = Initiate repeated Start condition on SDA and SCL pins 0 = Repeated Start condition Idle
        //'b0 SEN Start Condition Enabled bit (Master mode only)
        //'1 = Initiate Start condition on SDA and SCL pins
        //'0 = Start condition Idle

			SSPCON2 = buildRegister(false, myACKSTATAcknowledgeStatusBit, myACKDITAcknowledgeDataBit, myACKENAcknowledgeSequenceEnable, myRCENReceiveEnable, myPENStopConditionEnable, myRSENRepeatStartCondition, mySENStartConditionEnabled);
    
			return SSPCON2;
		}
		// Only set bits act: writing a 0 clears none of the enable flags. When several bits are
		// set, they run in the order ACK, RCEN, PEN, RSEN, SEN, and each one overwrites myState,
		// so the last set bit decides the state.
		set
		{
    //b7 GCEN General Call Enable bit
    //(Slave mode only) 1 = Enable interrupt when a general
    //call address (0000h) is received in the SSPSR?
    //0 = General call address disabled
    //b6 ACKSTAT Acknowledge Status bit
    //(Master Transmit mode only)
    //1 = Acknowledge was not received from slave
    //0 = Acknowledge was received from slave
    //b5 ACKDT Acknowledge Data bit
    //(Master Receive mode only) Value that will be supplied
    //to the slave when the master issues an
    //acknowledge
    //1 = Not Acknowledge
    //0 = Acknowledge
    //b4 ACKEN Acknowledge Sequence Enable bit
    //(Master Receive mode only) setting this bit will initiate ack sequency (auto clears when done)
    //1 = Initiate Acknowledge sequence on SDA and
    //SCL pins and transmit ACKDT data bit.
    //0 = Acknowledge sequence Idle
    //b3 RCEN Receive Enable bit (Master mode only)
    //1 = Enables Receive mode for I2C
    //0 = Receive Idle
    //b2 PEN Stop Condition Enable bit (Master mode only)
    //1 = Initiate Stop condition on SDA and SCL pins
    //0 = Stop condition Idle
    //b1 RSEN Repeated Start Condition Enabled bit
    //(Master mode only)
    //1 = Initiate repeated Start condition on SDA and
    //SCL pins
    //0 = Repeated Start condition Idle
    //b0 SEN Start Condition Enabled bit
    //(Master mode only)
    //1 = Initiate Start condition on SDA and SCL pins
    //0 = Start condition Idle
        myACKDITAcknowledgeDataBit = Utilities.tstBit(value,5);
        if(Utilities.tstBit(value, 4))
        {
            myACKENAcknowledgeSequenceEnable = true;
            startACK();
        }
        if((value & 8) > 0)
        {
            myRCENReceiveEnable = true;
            startReceive();
        }
        if((value & 4) > 0)
        {
            myPENStopConditionEnable = true;
            startStop();
        }
        if((value & 2) > 0)
        {
            myRSENRepeatStartCondition = true;
            generateRestartCondition();
        }
        if((value & 1) > 0)
        {
            mySENStartConditionEnabled = true;
            generateStartCondition();
        }
		}
	}

	public int SSPSTAT
	{
		get
		{
			int SSPSTAT = 0;

			// Layout: b5 = D/A, b3 = S, b2 = R/W, b0 = BF; every other bit reads 0.
			SSPSTAT = buildRegister(false, false, myDADataAdressBit, false, mySStartBit3, myRWReadWriteBit2, false, myBFBufferFull0);
    
			return SSPSTAT;
		}
		set
		{
			mySMP_Sample_bit = Utilities.tstBit(value,7);
			myCKE_SPI_Clock_Edge_Select = Utilities.tstBit(value,6);
			setSSPEdge();
		}
	}

	/// <summary>
	/// Start condition: SDA falls while SCL is high. It needs the previous sample, so it is valid
	/// only once per slave7Bitclock call.
	/// </summary>
	private bool isStartCondition()
	{
		return myCurrentSCL && !myCurrentSDA && myPreviousSDA;
	}

	/// <summary>
	/// Stop condition: SDA rises while SCL is high.
	/// </summary>
	private bool isStopCondition()
	{
		return !myPreviousSDA && myCurrentSDA && myCurrentSCL;
	}

	private bool isClockEdge()
	{
		return myCurrentSCL && !myPreviousSCL;
	}

	private bool isFallingClock()
	{
		return !myCurrentSCL && myPreviousSCL;
	}

	/// <summary>
	/// The incoming byte carries the address in bits 7..1, so SSPADD holds the 7-bit address
	/// unshifted. For example, address byte 0xA0 matches SSPADD 0x50.
	/// </summary>
	private bool matchesMyAddress(int match)
	{
		return mySSPADD == match / 2;
	}

	/// <summary>
	/// Shifts SDA in MSB first on each rising SCL. Returns true once myBit reaches 8, so the caller
	/// must reset myBit before the next byte.
	/// </summary>
	private bool slaveReadByte()
	{
        if(isClockEdge())
        {
            //This is the clock edge
            if(myBit == 0)
            {
                //Initalize the slave shift register
                mySSPSR = 0;
            }
            if(myCurrentSDA)
            {
                //Shift in a 1
                mySSPSR = 2 * mySSPSR + 1;
            }
            else
            {
                //Shift in a 0
                mySSPSR = 2 * mySSPSR;
            }
            myBit = myBit + 1;
        }
        return (myBit == 8);
	}

	private void slaveAcknowledgeThen(int nextState)
	{
		myState = SLAVE_WRITE_ACKNOWLEDGE_NEXT_FALLING_CLK;
		myNextState = nextState;
		myBit = 0;
	}

	/// <summary>
	/// Drives bits on falling SCL edges. Bit 7 is put out earlier, by the caller, which then starts
	/// myBit at 1. The ninth falling edge (myBit == 9) ends the byte and leaves SDA as set by the
	/// last data bit.
	/// </summary>
	private object slaveWriteByte()
	{
        if(isFallingClock())
        {
            if(myBit < 8)
            {
                driveSDALow(!(Utilities.tstBit(mySSPSR, 7 - myBit)));
            }
            myBit = myBit + 1;
        }
        return (myBit == 9);
	}

	/// <summary>
	/// Open-drain model: pulling low registers a 0 V source on the pin, and releasing unregisters
	/// it so the line floats back up. The registration check keeps a pin from being registered
	/// twice and avoids unregistering a source that was never added.
	/// </summary>
	private void driveSDALow(bool drive)
	{
		if(mySDA != null)
		{
        if(drive)
        {
            if(!(mySDA.isARegisteredVoltageSource(parent)))
            {
                mySDA.RegisterAsVoltageSource(parent, 0d);
            }
        }
        else
        {
            if(mySDA.isARegisteredVoltageSource(parent))
            {
                mySDA.UnRegisterAsVoltageSource(parent);
            }
        }
		}
	}

	private void driveSCLLow(bool drive)
	{
		if(mySCL != null)
		{
        if(drive)
        {
            if(!(mySCL.isARegisteredVoltageSource(parent)))
            {
                mySCL.RegisterAsVoltageSource(parent, 0d);
            }
        }
        else
        {
            if(mySCL.isARegisteredVoltageSource(parent))
            {
                mySCL.UnRegisterAsVoltageSource(parent);
            }
        }
		}
	}

	/// <summary>
	/// Releases SDA so the master can drive the ACK/NACK, then samples it on the next rising clock.
	/// </summary>
	private void slaveReadacknowledgeThen(int nextState)
	{
        myState = SLAVE_READ_ACK_ON_NEXT_RISING_CLK;
		myNextState = nextState;
		driveSDALow(false);
        myBit = 0;
        mySSPSR = 0;
	}

	public void sweep()
	{
		if(mySSPSlaveMode)
		{
        slaveSSPClock();
		}
	}

	/// <summary>
	/// The data direction follows mySSPEdge: when it is true, SDI is sampled on the rising SCK edge
	/// and SDO changes on the falling edge, and the other way round when it is false.
	/// </summary>
	private void slaveSSPClock()
	{
        if(mySSPEdge & mySCK.RisingEdge | (!mySSPEdge & mySCK.FallingEdge))
        {
            if(mySSPBit == 0)
            {
                mySSPRX = 0;
            }
            mySSPRX = mySSPRX * 2;
            if(mySDI.isHigh())
            {
                mySSPRX = mySSPRX + 1;
            }
            // The counter wraps modulo 8. Every eighth sampled bit copies the byte into SSPBUF and
            // raises the SSP interrupt; BF and SSPOV are not touched here.
            mySSPBit = (mySSPBit + 1) % 8;
            if(mySSPBit == 0)
            {
                //full byte received
                mySSPBUF = mySSPRX;
                myInterrupt.doSSPInterrupt();
            }
        }
        if(mySSPEdge & mySCK.FallingEdge | (!mySSPEdge & mySCK.RisingEdge))
        {
            if(mySSPBit == 0)
            {
                // The outgoing byte is latched from SSPBUF only at a byte boundary, so writing
                // SSPBUF in the middle of a byte does not change the bits already being sent.
                mySSPTX = mySSPBUF;
            }
            if((mySSPTX & 128) == 0)
            {
                mySDO.setLow();
            }
            else
            {
                mySDO.setHigh();
            }
            mySSPTX = mySSPTX * 2;
        }
	}

	private void slave7Bitclock()
	{
    //' update the system I/O map
    //' pin is low = is 0V
    //' pin is high = is 5V
    myCurrentSCL = mySCL.isHigh();
    myCurrentSDA = mySDA.isHigh();
    if(isStartCondition())
    {
        myState = SLAVE_READ_ADDRESS_BYTE;
        myBit = 0;
    }
    if(isStopCondition())
    {
        myState = SLAVE_BUS_IDLE;
        myBit = 0;
    }
    switch(myState)
    {
        case SLAVE_BUS_IDLE:
            //'SLAVE_BUS_IDLE
            myBit = 0;
            break;
        case SLAVE_READ_ADDRESS_BYTE:
            //SLAVE_READ_ADDRESS_BYTE:
            
            if(slaveReadByte())
            {
                if(matchesMyAddress(mySSPSR & 254))
                {
                    //we are addressed--acknowledge
                    myRWReadWriteBit2 = (mySSPSR & 1) == 0;
                    myBFBufferFull0 = true;
                    myDADataAdressBit = false;
                    if(myRWReadWriteBit2)
                    {
                        //Ack the byte written to our address register
                        slaveAcknowledgeThen(SLAVE_READ_BYTE);
                    }
                    else
                    {
                        //store the byte in the buffer
                        mySSPSR = mySSPBUF;
                        //Ack and write the byte back to master
                        slaveAcknowledgeThen(SLAVE_WRITE_BYTE);
                    }
                }
                else
                {
                    myState = SLAVE_BUS_IDLE;
                }
            }
            break;
        case SLAVE_READ_BYTE:
            //SLAVE_READ_BYTE:
            //Reading subsequent byte from master.
            if(slaveReadByte())
            {
                //Reading--ack the byte
                myDADataAdressBit = true;
                mySSPBUF = mySSPSR;
                myBFBufferFull0 = true;
                slaveAcknowledgeThen(SLAVE_READ_BYTE);
            }
            break;
        case SLAVE_WRITE_ACKNOWLEDGE_NEXT_FALLING_CLK:
            //SLAVE_WRITE_ACKNOWLEDGE_NEXT_FALLING_CLK:
            //We are acknowledging the last byte from the master.
            //Wait for the next falling clock and then assert our acknowledge.
            if(isFallingClock())
            {
                myState = SLAVE_WRITE_ACKNOWLEDGE_UNTIL_NEXT_FALLING_CLK;
                driveSDALow(true);
            }
            break;
        case SLAVE_WRITE_ACKNOWLEDGE_UNTIL_NEXT_FALLING_CLK:
            //SLAVE_WRITE_ACKNOWLEDGE_UNTIL_NEXT_FALLING_CLK:
            //We are asserting our acknowledge.  Modified to be a much more
            //lower level clock driven state machines
            if(isFallingClock())
            {
                myInterrupt.doSSPInterrupt();
                myState = myNextState;
                //'the application should service the interrupt and modify the
                //'stay/release clock control mode as needed
                switch (myNextState)
                {
                    case SLAVE_READ_BYTE:
                        //SLAVE_READ_BYTE:
                        driveSDALow(false);
                        break;
                    case SLAVE_WRITE_BYTE:
                        //SLAVE_WRITE_BYTE:
                        myCKPClockPolaritySelectBit = false;
                        //'SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED
                        myState = SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED;
                        break;
                }
            }
            break;
        case SLAVE_WRITE_BYTE:
            //SLAVE_WRITE_BYTE:
            if(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(slaveWriteByte()))
            {
                slaveReadacknowledgeThen(SLAVE_WRITE_BYTE);
            }
            break;
        case SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED:
            //SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED:
            //We asserted acknowledge until the application
            //fields the interrupt and sets the control bit
            if(myCKPClockPolaritySelectBit)
            {
                mySSPSR = mySSPBUF;
                myState = SLAVE_WRITE_BYTE;
                myBit = 1;
                // The MSB is put on SDA as soon as the hold is released; slaveWriteByte then
                // continues from bit 1.
                driveSDALow(!(Utilities.tstBit(mySSPSR, 7)));
            }
            break;
        case SLAVE_READ_ACK_ON_NEXT_RISING_CLK:
            if(isClockEdge())
            {
                //This is the clock edge--sample the negative ACK
                myInterrupt.doSSPInterrupt();
                // SDA high in the ACK slot means NACK, which ends the read. SDA low means the
                // master wants another byte; the hold is taken again so the application can load
                // SSPBUF and set CKP before the byte is sent.
                if(myCurrentSDA)
                {
                    //This is a nack--go to idle
                    myState = SLAVE_BUS_IDLE;
                }
                else
                {
                    //we ack'd so there is more data
                    myCKPClockPolaritySelectBit = false;
                    myState = SLAVE_WRITE_ACKNOWLEDGE_UNTIL_RELEASED;
                }
            }
            break;
    }
    myPreviousSCL = myCurrentSCL;
    myPreviousSDA = myCurrentSDA;
	}

	/// <summary>
	/// Each master state waits until the baud counter drops below 0, so a state lasts SSPADD + 1
	/// calls to clock(); for example, SSPADD = 9 gives 10 calls.
	/// </summary>
	private void clockMasterMode()
	{
    //The baud generator counts down at the twice the I2C Clock rate.
    //The low order bit of the state then toggles the I2C Clock line
    //high and low. So the baud generator is initalized to the starting
    //value with the I2C Clock Low, then it counts down to 0 and toggles
    //the low order bit which is the I2C clock. The next state then sees the I2C
    //Clock high.
    if(myState != IDLE_BUS)
    {
        myBaudGenerator = myBaudGenerator - 1;
        if(myBaudGenerator < 0)
        {
            switch(myState)
            {
                case STARTBIT_SAMPLEHIGH:
                    // Before SDA is pulled low for a Start, both lines must still be high.
                    // Otherwise another driver owns the bus, so a collision is reported and both
                    // lines are released.
                    if(mySDA.isHigh() & mySCL.isHigh())
                    {
                        loadBaudGenerator();
                        driveSDALow(true);
                        myState = STARTBIT_DRIVELOW;
                        mySStartBit3 = true;
                    }
                    else
                    {
                        myInterrupt.doBusCollision();
                        mySENStartConditionEnabled = false;
                        myState = IDLE_BUS;
                        driveSDALow(false);
                        driveSCLLow(false);
                    }
                    break;
                case STARTBIT_DRIVELOW:
                    // SDA must now read low with SCL still high, or the Start did not take.
                    if(mySCL.isHigh() & !mySDA.isHigh())
                    {
                        // The Start is complete: SEN and RSEN clear themselves, SCL is held low,
                        // and the master waits in START_CONDITION for the application to write
                        // SSPBUF.
                        myRSENRepeatStartCondition = false;
                        mySENStartConditionEnabled = false;
                        myInterrupt.doSSPInterrupt();
                        driveSCLLow(true);
                        myState = START_CONDITION;
                    }
                    else
                    {
                        myInterrupt.doBusCollision();
                        mySENStartConditionEnabled = false;
                        myState = IDLE_BUS;
                        driveSDALow(false);
                        driveSCLLow(false);
                    }
                    break;
                case TX_CLOCKHIGH:
                    loadBaudGenerator();
                    driveSCLLow(false);
                    myState = TX_CLOCKLOW;
                    break;
                case TX_CLOCKLOW:
                    driveSCLLow(true);
                    // A short count of 1 means the data shift happens two calls after SCL is
                    // pulled low, instead of a full baud period later.
                    myBaudGenerator = 1;
                    myState = TX_SHIFT_DATA;
                    break;
                case RESTART_RAISE_CLOCK:
                    loadBaudGenerator();
                    driveSCLLow(false);
                    // A repeated Start reuses the normal Start sequence once SCL has been released
                    // with SDA high.
                    myState = STARTBIT_SAMPLEHIGH;
                    break;
                case RX_CLOCKLOW:
                    //'only got 8 bits save it and synthesize the ack
                    if(myBit == 8)
                    {
                        myRCENReceiveEnable = false;
                        myBFBufferFull0 = true;
                        mySSPBUF = mySSPSR;
                        myInterrupt.doSSPInterrupt();
                        myState = START_CONDITION;
                    }
                    else
                    {
                        loadBaudGenerator();
                        driveSCLLow(false);
                        myState = RX_CLOCKHIGH;
                    }
                    break;
                case RX_CLOCKHIGH:
                    driveSCLLow(true);
                    loadBaudGenerator();
                    //' capture the incoming bit
                    if(mySDA.isHigh())
                    {
                        // The received bit is shifted in MSB first, sampled just before the clock
                        // is pulled low again.
                        mySSPSR = 2 * mySSPSR + 1;
                    }
                    else
                    {
                        mySSPSR = 2 * mySSPSR;
                    }
                    myState = RX_CLOCKLOW;
                    myBit = myBit + 1;
                    break;
                case ACK_CLOCKLOW:
                    loadBaudGenerator();
                    driveSCLLow(false);
                    myState = ACK_CLOCKHIGH;
                    break;
                case ACK_CLOCKHIGH:
                    //Issue an interrupt
                    loadBaudGenerator();
                    driveSCLLow(true);
                    myInterrupt.doSSPInterrupt();
                    // ACKEN clears itself, and SDA is released so the bus is free for the next
                    // transfer.
                    myACKENAcknowledgeSequenceEnable = false;
                    driveSDALow(false);
                    myState = START_CONDITION;
                    //At this point it is lets wait for the application to set up
                    //the tx mode
                    break;
                // STOP_CLOCK_HIGH releases SCL while SDA stays low. STOP_DATA_HIGH then releases
                // SDA while SCL is high, and that SDA rise is the Stop.
                case STOP_CLOCK_HIGH:
                    loadBaudGenerator();
                    driveSCLLow(false);
                    myState = STOP_DATA_HIGH;
                    driveSDALow(true);
                    break;
                case STOP_DATA_HIGH:
                    loadBaudGenerator();
                    driveSCLLow(false);
                    driveSDALow(false);
                    myState = IDLE_BUS;
                    myPENStopConditionEnable = false;
                    myInterrupt.doSSPInterrupt();
                    break;
                case TX_SHIFT_DATA:
                    //'If we're asked to transmit the next byte here then
                    //'we will shifting next byte into the shift register
                    //'goto the tx_clockhigh state so the clock is up and
                    //'the next bit is pulled off, the transmit can then
                    //'continue until the next interrupt.
                    loadBaudGenerator();
                    // myBit 1..7 send data bits 6..0, 8 releases SDA for the slave's ACK, and 9
                    // samples the ACK. Each pass returns through TX_CLOCKHIGH, so every bit takes
                    // one full clock pulse.
                    switch (myBit)
                    {
                        case 8:
                            //'ack is done stop driving the signal
                            driveSDALow(false);
                            myState = TX_CLOCKHIGH;
                            myBFBufferFull0 = false;
                            break;
                        case 9:
                            loadBaudGenerator();
                            //' we're in the ack window 1 clock cycle
                            //' capture the acknowledge
                            myACKSTATAcknowledgeStatusBit = mySDA.isHigh();
                            //'this should interupt so the applicaton can
                            //'let us know How to proceed
                            myInterrupt.doSSPInterrupt();
                            myState = START_CONDITION;
                            myRWReadWriteBit2 = false;
                            //'pull the clock down and wait for the application
                            break;
                        default:
                            loadBaudGenerator();
                            //' any other bit is a regular write bit
                            driveSDALow(!(Utilities.tstBit(mySSPBUF, 7 - myBit)));
                            myState = TX_CLOCKHIGH;
                            break;
                    }
                    myBit = myBit + 1;
                    break;
            }
        }
    }
	}

	/// <summary>
	/// With phase shift, odd sub-clocks are active and even ones idle. Without it, even sub-clocks
	/// are active, except sub-clock 16, which returns to idle. Either way, sub-clock 16 ends on the
	/// idle level.
	/// </summary>
	private void SSPClock()
	{
    if(mySSPCLKPhaseShift)
    {
        if(mySSPSubClocks % 2 == 1)
        {
            mySSP_CK = !mySSPIdleClock;
        }
        else
        {
            //'SSPSubClocks Mod 2 = 0 Then
            mySSP_CK = mySSPIdleClock;
        }
    }
    else
    {
        if(mySSPSubClocks == 16)
        {
            mySSP_CK = mySSPIdleClock;
        }
        else
        {
            if(mySSPSubClocks % 2 == 0)
            {
                mySSP_CK = !mySSPIdleClock;
            }
            else
            {
                //'SSPSubClocks Mod 2 = 1 Then
                mySSP_CK = mySSPIdleClock;
            }
        }
    }
    if(!(mySCK == null))
    {
        mySCK.BooleanVoltage = mySSP_CK;
    }
	}

	/// <summary>
	/// Data changes only on even sub-clocks 0..14, which gives bits 7 down to 0. Once the bit index
	/// passes 0, SDO is left alone.
	/// </summary>
	private void SSPWrite()
	{
    if(mySSPSubClocks % 2 == 0)
    {
        if(mySSPWriteBit >= 0)
        {
            if(!(mySDO == null))
            {
                mySDO.BooleanVoltage = Utilities.tstBit(mySSPBUF, mySSPWriteBit);
            }
            mySSPWriteBit--;
        }
    }
	}

	/// <summary>
	/// Sub-clock 0 is never sampled. The mask halves on each sample, going 0x80, 0x40 … 0x01, so
	/// exactly eight bits are collected by sub-clock 16. The return value is always false.
	/// </summary>
	private bool SSPRead()
	{
		bool tempVar = false;

    if(mySSPSubClocks > 0)
    {
        if(mySSPSubClocks % 2 == 0 & mySSPREADPhaseShift | mySSPSubClocks % 2 == 1 & !mySSPREADPhaseShift)
        {
            if(mySDI.isHigh())
            {
                mySSPRead = mySSPRead + mySPPReadBit;
            }
            mySPPReadBit = mySPPReadBit / 2;
        }
    }
		return tempVar;
	}

	/// <summary>
	/// mySSPEdge true means SDI is sampled on the rising SCK edge. It is true when CKP and CKE
	/// differ.
	/// </summary>
	private void setSSPEdge()
	{
        //set the ssp edge
        //edge is high
        //to high
        if(myCKPClockPolaritySelectBit)
        {
            //we idle high for the clock
            if(myCKE_SPI_Clock_Edge_Select)
            {
                mySSPEdge = false;
            }
            else
            {
                //edge is low to high
                mySSPEdge = true;
            }
        }
        else
        {
            if(myCKE_SPI_Clock_Edge_Select)
            {
                mySSPEdge = true;
            }
            else
            {
                mySSPEdge = false;
            }
        }
	}

	private void clockSPIMasterMode()
	{
        //'The SPI clock runs on it's own on the rising edge
        //'doesn't really sync up with the rest of the program
        //'but seems to work out to be the same error
        //'the date clocks in on a bit less than a clock after
        //'the clock goes high, but the high time itself also
        //'shortens by the same amount
        //'this is the way the data looks on a scope anyway
        //'since the data is latched at about 100ns after clock start
        //'with a 500ns clock is 25% .. who knows if this is right
        //'the data starts to transition before the clock does
        if(mySSPTransmitting)
        {
            //process byte...
            //'we can smear this each sub clock as a firm
            //'0.5 is half way through
            //'0.25 is in the middle of the first half
            //'0.75 is in the middle of the last half
            mySSPCurrentClocks = mySSPCurrentClocks - 1;
            // SSPClock, SSPRead and SSPWrite all read the current sub-clock index, so the index
            // must only be advanced after all three have run.
            if(mySSPCurrentClocks == 0)
            {
                //Next SPI Clock
                SSPClock();
                SSPRead();
                SSPWrite();
                mySSPSubClocks = mySSPSubClocks + 1;
                // Sub-clocks 0..16 make 17 steps. The last step leaves the clock idle, puts the
                // read byte in SSPBUF and sets BF.
                if(mySSPSubClocks == 17)
                {
                    //all bits written, and all bits read
                    mySDO.setLow();
                    myBFBufferFull0 = true;
                    mySSPBUF = mySSPRead;
                    mySSPTransmitting = false;
                }
                else
                {
                    mySSPCurrentClocks = mySSPCLOCKS;
                }
            }
        }
	}

	/// <summary>
	/// Does nothing while SSPEN is clear. More than one mode handler can run in the same call if
	/// several mode flags are set.
	/// </summary>
	public void clock()
	{
		if(mySSPENSynchronousSerialPortEnableBit)
		{
        if(myI2CMasterMode)
        {
            clockMasterMode();
        }
        if(myI2C7BitSlave)
        {
            slave7Bitclock();
        }
        if(mySSPMasterMode)
        {
            clockSPIMasterMode();
        }
        if(mySSPSlaveMode)
        {
            slaveSSPClock();
        }
        //'Watch our own mode selection
        bool modesConsistent = !(myI2C7BitSlave & myI2CMasterMode);
        object clashMessage = "Slave/Master I2C Mode Clash";
        picMod.Debug_Assert(ref modesConsistent, ref clashMessage);
		}
	}

	/// <summary>
	/// Starts a master receive from scratch: bit count and shift register are cleared, and the
	/// first state raises SCL.
	/// </summary>
	private void startReceive()
	{
		myBit = 0;
		mySSPSR = 0;
		loadBaudGenerator();
		myState = RX_CLOCKLOW;
	}

	private void startStop()
	{
		loadBaudGenerator();
		driveSDALow(true);
		driveSCLLow(true);
		myState = STOP_CLOCK_HIGH;
		// Requesting a Stop also sets the simulator's global breakpoint flag.
		picMod.globalHitBreakPoint = true;
	}

	/// <summary>
	/// The ACKDT level is driven with SCL held low, so SDA is stable before the ACK clock pulse
	/// goes high.
	/// </summary>
	private void startACK()
	{
    driveSDALow(!myACKDITAcknowledgeDataBit);
    driveSCLLow(true);
    loadBaudGenerator();
    myState = ACK_CLOCKLOW;
	}

	private void generateStartCondition()
	{
    // Without both I2C pins the request is ignored. If the bus is not idle high, a collision is
    // reported and myState is left unchanged.
    if(!(mySDA == null | mySCL == null))
    {
        if(mySDA.isHigh() & mySCL.isHigh())
        {
            loadBaudGenerator();
            myState = STARTBIT_SAMPLEHIGH;
        }
        else
        {
            myInterrupt.doBusCollision();
            mySENStartConditionEnabled = false;
        }
    }
	}

	private void generateRestartCondition()
	{
    loadBaudGenerator();
    myState = RESTART_RAISE_CLOCK;
    driveSDALow(false);
	}

	private void loadBaudGenerator()
	{
		myBaudGenerator = mySSPADD;
	}

	/// <summary>
	/// Packs the eight flags into a byte, b7 first. For example, b5 and b0 set gives 0x21.
	/// </summary>
	private int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0)
	{
		int temp = 0;
		if(b7)
		{
        temp = temp + (int) Math.Pow((double) 2, 7.0);
		}
		if(b6)
		{
        temp = temp + (int) Math.Pow((double) 2, 6.0);
		}
		if(b5)
		{
        temp = temp + (int) Math.Pow((double) 2, 5.0);
		}
		if(b4)
		{
        temp = temp + (int) Math.Pow((double) 2, 4.0);
		}
		if(b3)
		{
        temp = temp + (int) Math.Pow((double) 2, 3.0);
		}
		if(b2)
		{
        temp = temp + (int) Math.Pow((double) 2, 2.0);
		}
		if(b1)
		{
        temp = temp + (int) Math.Pow((double) 2, 1.0);
		}
		if(b0)
		{
        temp = temp + (int) Math.Pow((double) 2, 0.0);
		}
		return temp;
	}
	/// <summary>
	/// Only disables the port and idles the master state machine; the pins and the other flags keep
	/// their values.
	/// </summary>
	public void reset_Renamed()
	{
		mySSPENSynchronousSerialPortEnableBit = false; //shut it off
    myState = IDLE_BUS;
	}

	/// <summary>
	/// This runs before constructor() has supplied the pins, so the null checks in driveSDALow and
	/// driveSCLLow make these calls do nothing.
	/// </summary>
	private void Class_Initialize_Renamed()
	{
    //set the open drain pull-downs low
    driveSDALow(false);
    driveSCLLow(false);
	}

	public I2C()
	{
		Class_Initialize_Renamed();
	}

	}
}
