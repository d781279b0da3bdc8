using System.Collections.Generic;
using System.Linq;
using garvalin;

namespace ATMega {
    /// <summary>
    /// Implements the SPI of the ATMega32 AVR micro controller.
    /// </summary>
    public class SPI : ClockedAVRDevice {

        //SPCR - SPI control register
        private const int SPIE = 7;
        private const int SPE = 6;
        private const int DORD = 5;
        private const int MSTR = 4;
        private const int CPOL = 3;
        private const int CPHA = 2;
        private const int SPR1 = 1;
        private const int SPR0 = 0;

        /// <summary>
        /// The interrupt-enable bit is stored in a backing field so that its setter can subscribe
        /// Tick to the IO clock whenever both SPIE and SPIF are set, and unsubscribe it otherwise.
        /// </summary>
        private bool _spcr_spie; //local copy, because we have to register on the stick
        private bool SPCR_SPIE {
            get { return _spcr_spie; }
            set {
                _spcr_spie = value;
                // The handler is removed before it is added so that setting the flag twice never
                // leaves two subscriptions, which would call Tick twice per clock.
                if (value && _spsr_spif) {
                    //register an interrupt for end of transfer
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent -= Tick;
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent += Tick;
                }
                else {
                    //unregister any interrupt for end of transfer
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent -= Tick;
                }
            }
        }
        private bool SPCR_SPE;
        private bool SPCR_DORD;
        private bool SPCR_MSTR;
        private bool SPCR_CPOL;
        private bool SPCR_CPHA;
        private bool SPCR_SPR1;
        private bool SPCR_SPR0;

        /// <summary>
        /// Packs the separate boolean fields into the SPCR byte and unpacks them again. The bit
        /// positions are the constants above; for example, SPE and MSTR set give 0x50.
        /// </summary>
        private byte SPCR {
            get {
                byte ret = 0;
                //recode
                if (SPCR_SPIE) ret |= 1<<SPIE;
                if (SPCR_SPE)  ret |= 1<<SPE;
                if (SPCR_DORD) ret |= 1<<DORD;
                if (SPCR_MSTR) ret |= 1<<MSTR;
                if (SPCR_CPOL) ret |= 1<<CPOL;
                if (SPCR_CPHA) ret |= 1<<CPHA;
                if (SPCR_SPR1) ret |= 1<<SPR1;
                if (SPCR_SPR0) ret |= 1<<SPR0;
                return ret;
            }
            set {
                // Assigning SPIE goes through its property, so writing SPCR can attach Tick to the
                // IO clock or detach it.
                SPCR_SPIE = (value & (1 << SPIE)) == (1 << SPIE);
                SPCR_SPE  = (value & (1 << SPE)) == (1 << SPE);
                SPCR_DORD = (value & (1 << DORD)) == (1 << DORD);
                SPCR_MSTR = (value & (1 << MSTR)) == (1 << MSTR);
                SPCR_CPOL = (value & (1 << CPOL)) == (1 << CPOL);
                SPCR_CPHA = (value & (1 << CPHA)) == (1 << CPHA);
                SPCR_SPR1 = (value & (1 << SPR1)) == (1 << SPR1);
                SPCR_SPR0 = (value & (1 << SPR0)) == (1 << SPR0);
            }
        }

        //SPSR - SPI status register
        private const int SPIF = 7;
        private const int WCOL = 6;
        private const int SPI2X = 0;
        /// <summary>
        /// Mirrors SPCR_SPIE: the interrupt subscription depends on both flags, so each setter
        /// checks the other flag's backing field.
        /// </summary>
        private bool _spsr_spif; //local copy, needed for interrupt handling

        private bool SPSR_SPIF {
            get {
                return _spsr_spif;
            }
            set {
                _spsr_spif = value;
                if (value && _spcr_spie) {
                    //register an interrupt for end of transfer
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent -= Tick;
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent += Tick;
                }
                else {
                    //unregister any interrupt for end of transfer
                    ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent -= Tick;
                }
            }
        }
        private bool SPSR_WCOL;
        private bool SPSR_SPI2X;

        /// <summary>
        /// Only SPIF, WCOL and SPI2X exist in this register. Every other bit reads as zero and is
        /// ignored when the register is written.
        /// </summary>
        private byte SPSR {
            get {
                byte ret = 0;
                if (SPSR_SPIF) ret |= 1 << SPIF;
                if (SPSR_WCOL) ret |= 1 << WCOL;
                if (SPSR_SPI2X) ret |= 1 << SPI2X;
                return ret;
            }
            set {
                // Assigning SPIF through its property can subscribe Tick or unsubscribe it, the
                // same way SPCR_SPIE does.
                SPSR_SPIF = (value & (1 << SPIF)) == (1 << SPIF);
                SPSR_WCOL = (value & (1 << WCOL)) == (1 << WCOL);
                SPSR_SPI2X = (value & (1 << SPI2X)) == (1 << SPI2X);
            }
        }

        //SPDR - SPI data register
        private byte SPDR;

        /// <summary>
        /// These two flags record that SPSR was read while SPIF or WCOL was set. The following
        /// access to SPDR clears the matching status flag.
        /// </summary>
        private bool readWhileSPIFIsSet;
        private bool readWhileWCOLIsSet;

        //queue for sending and receiving bytes
        private Queue<byte> interface_in = new Queue<byte>();
        /// <summary>
        /// interface_out holds bytes waiting to be shifted into SPDR. interface_in collects the
        /// bytes that were shifted out of SPDR.
        /// </summary>
        private Queue<byte> interface_out = new Queue<byte>();

        //Register PRR
        private byte PRR;
        /// <summary>
        /// Bit 2 of PRR. While it is set, an SPDR write in master mode does not start a transfer.
        /// </summary>
        private const int PRSPI = 2;

        //links to the timer
        ClockSource clockSource;
        InterruptController controller;

        //fills the receive buffer of the SPI
        /// <summary>
        /// Adds a byte to the receive buffer of the SPI
        /// </summary>
        /// <param name="b">byte to be added</param>
        public void AddInterfaceByte(byte b) {
            // Queued bytes are consumed in order, one per transfer. Each byte is taken by
            // MasterSend or by InterfaceClock.
            interface_out.Enqueue(b);
        }

        //retrives the byte queue that resembles the data that was sent to this SPI port
        /// <summary>
        /// Returns the send buffer of the SPI; contains the data that has been sent to the SPI since 
        /// the last call of GetInterfaceInBytes.
        /// </summary>
        /// <returns>send buffer</returns>
        public Queue<byte> GetInterfaceInBytes() {
            // Returns the live queue rather than a copy, so callers that drain it empty the SPI's
            // own buffer.
            return interface_in;
        }

        //retrieves the byte queue that resembles the data that was sent by the SPI
        /// <summary>
        /// Returns the receive buffer of the SPI; contains the data that has be been read by the SPI
        /// since the last call of GetInterfaceOutBytes
        /// </summary>
        /// <returns>send buffer</returns>
        public Queue<byte> GetInterfaceOutBytes() {
            // Like the send buffer, this returns the live queue rather than a copy.
            return interface_out;
        }

        //executed once a transfer to/from SPDR is initiatied for calrity
        private void MasterSend(byte b) {
            //the received byte
						byte retByte = SPDR;

						//the sent byte
						if (interface_out.Count > 0) {
							// The byte that arrives from outside replaces SPDR. If the queue is
							// empty, zero is shifted in.
							SPDR = interface_out.Dequeue();
						}
						else {
							SPDR = 0;
						}

						// The old SPDR contents count as sent. They are queued before SPIF is
						// raised, so a reader never sees the flag set without the data.
						interface_in.Enqueue(retByte);

				    SPSR_SPIF = true;

        }

        //--------------

        //one frame is transferred, plus SPIF is set
        /// <summary>
        /// Advanced the SPI one clock cycle.
        /// </summary>
        public bool InterfaceClock() {
            // A transfer may start only while SPIF is clear. The return value reports whether the
            // transfer went ahead.
            bool transferComleted = !SPSR_SPIF;

            if ( transferComleted ) { //else two TRANSFERS AT ONCE (zb SRF08 up)

              // The Dequeue below throws InvalidOperationException if interface_out is empty, so
              // callers must queue a byte before clocking.
              if ( SPCR_SPE) {
                //the received byte
                byte retByte = interface_out.Dequeue();

                //stuff the register content into the queue
                interface_in.Enqueue(SPDR);

                //the sent byte
                SPDR = retByte;

                // Setting SPIF also subscribes Tick if SPIE is set, so the transfer-complete
                // interrupt is raised on the next IO clock.
                SPSR_SPIF = true;

              } else
                Logger.Add("SPI not enabled");

            } else
              Logger.Add("SPI transfer while SPIF is set"); //two TRANSFERS AT ONCE (zb SRF08 up)



            return transferComleted;
        }


        #region overriden

        //registers the locations in the register file belonging to the SPI
        internal SPI(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource) {
            this.deviceManager = deviceManager;
            this.clockSource = clockSource;

            // The interrupt controller has to be registered with the device manager before this
            // constructor runs, because the cast fails otherwise.
            this.controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];

            //registering the SPCR
            f.getRegister(76).makeReadWriteRegister(SPCR_read, SPCR_write);

            //registering the SPSR
            f.getRegister(77).makeReadWriteRegister(SPSR_read, SPSR_write);

            //registering the SPDR
            f.getRegister(78).makeReadWriteRegister(SPDR_read, SPDR_write);

            //regstering the PRSPI bit
            f.getRegister(100).registerBitReadHandler(PRSPI, delegate() {
                // Only the PRSPI bit of register 100 is handled here. Other devices may own the
                // other bits of that register.
                return BitField.Get(PRR, PRSPI);
            });
            f.getRegister(100).registerBitWriteHandler(PRSPI, delegate(bool content) {
                if (content)
                    BitField.Set(ref PRR, PRSPI);
                else
                    BitField.Clear(ref PRR, PRSPI);
            });

            // When the controller clears the SPI_STC vector, SPIF is cleared too. Clearing SPIF
            // also unsubscribes Tick, so the interrupt does not fire again.
            controller.setIntVecClearer(InterruptController.InterruptVectors.SPI_STC, delegate() {
                SPSR_SPIF = false;
            });

        }

        //an interrupt occurs on a transfer
        override public void Tick() {
            // This check is repeated here because Tick can still be called for the rest of the
            // event in which its subscription was removed.
            if (SPCR_SPIE && SPSR_SPIF) {
                controller.SetPending(InterruptController.InterruptVectors.SPI_STC);
            }
        }


        //clears the Queues
        public void Clear() {
            // Only the byte queues are emptied. The register state is left as it is.
            interface_in.Clear();
            interface_out.Clear();
        }

        override public void Reset() {
            // Writing zero through the properties also unsubscribes Tick from the IO clock.
            SPCR = 0;
            SPSR = 0;
            SPDR = 0;
        }

        #endregion

        #region handlers

        /// <summary>
        /// Accessing SPCR cancels a pending read-SPSR-then-SPDR sequence, so the flags are not
        /// cleared by the next SPDR access.
        /// </summary>
        private byte SPCR_read() {
            readWhileSPIFIsSet = false;
            readWhileWCOLIsSet = false;
            return SPCR;
        }

        private void SPCR_write(byte content) {
            readWhileSPIFIsSet = false;
            readWhileWCOLIsSet = false;
            SPCR = content;
        }


        private byte SPSR_read() {
            //SPIF set and SPIF read -> clear the flag once SPDR is read
            if (SPSR_SPIF) readWhileSPIFIsSet = true;
            //same for Write collision
            if (SPSR_WCOL) readWhileWCOLIsSet = true;
            return SPSR;
        }

        /// <summary>
        /// SPIF and WCOL cannot be set by software. Bit 0 is SPI2X, and it is the only bit a write
        /// changes.
        /// </summary>
        private void SPSR_write(byte content) {
            //allow write access to the SPI2X bit only
            SPSR_SPI2X = ((content & 1) == 1);
        }

        /// <summary>
        /// The second step of the flag-clearing sequence. A flag is cleared only if it was seen set
        /// by an earlier SPSR read.
        /// </summary>
        private byte SPDR_read() {
            //clear the flags
            if (readWhileSPIFIsSet)
                SPSR_SPIF = false;
            if (readWhileWCOLIsSet)
                SPSR_WCOL = false;
            readWhileSPIFIsSet = false;
            readWhileWCOLIsSet = false;
            return SPDR;
        }
        private void SPDR_write(byte content) {
            //clear the flags
            if (readWhileSPIFIsSet)
                SPSR_SPIF = false;
            if (readWhileWCOLIsSet)
                SPSR_WCOL = false;
            readWhileSPIFIsSet = false;
            readWhileWCOLIsSet = false;

            // SPDR keeps the written byte only if no master transfer follows. MasterSend then
            // shifts it out and replaces it with the received byte.
            SPDR = content;

            //PRSPI is only available for Atmega169
            if (!BitField.Get(PRR, PRSPI) && SPCR_SPE && SPCR_MSTR) {
                //transmit data to and from the SPI interface
                MasterSend(content);
            }

        }
        #endregion
    }
}
