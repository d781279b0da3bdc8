using garvalin;

namespace ATMega
{
    /// <summary>
    /// This mode transmits data to a slave device by control of a master device.
    /// The system remains in this mode as long as a packet is sent.
    /// </summary>
    class TWIMasterTransmitMode : TwoWireMode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal TWIMasterTransmitMode(TwoWire device)
            : base(device)
        { }

        /// <summary>
        /// Implementation of mode transition logic.
        /// </summary>
        /// <returns>The next mode of the TWI module.</returns>
        internal override TwoWire.TWIMode Tick()
        {
            // Only the upper five bits of TWSR count as the status; GetStatus masks off the two
            // prescaler bits.
            byte TWSR = this._device.GetStatus();

            // Each of these codes is a state where the hardware has finished a step and waits for
            // software; any other status leaves the mode unchanged.
            if (TWSR == 0x18 || TWSR == 0x20 || TWSR == 0x28 || TWSR == 0x30)
            {
                // Raising TWINT stops the device from calling Tick again until software writes a
                // one to TWINT, which clears it.
                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // If the operation completes as planned and SLA+W for slave is ACKed, or if data is ACKed by slave.
                if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) && !BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    // The byte is handed to the attached slave before the status changes, so the
                    // queue holds it by the time software sees 0x28.
                    this._device.AddInterfaceSlaveSent(this._device.TWDR);
                    this._device.SetStatus(0x28);
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) && !BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    this._device.SetStatus(0x10);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) && BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    // A STOP returns to the idle status 0xF8 and clears TWSTO itself, so software
                    // never has to clear that bit.
                    this._device.SetStatus(0xF8);

                    BitField.Clear(ref this._device.TWCR, TwoWire.TWSTO);

                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) && BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    // When START and STOP are both set, STOP is consumed and a fresh START is
                    // reported with status 0x08.
                    this._device.SetStatus(0x08);

                    BitField.Clear(ref this._device.TWCR, TwoWire.TWSTO);

                    return TwoWire.TWIMode.IDLE;
                }
            }

            // No handled status or control combination means the transfer is still in progress.
            return TwoWire.TWIMode.MASTER_TRANSMIT;
        }
    }
}
