/*
 * Drives the slave-transmit side of the emulated two-wire bus one step per call while TWINT is
 * clear. Each byte the program puts in TWDR is collected into the master-response queue that
 * GetMasterResponse drains. TWEA decides whether the exchange continues or moves to a closing
 * status, and from a closing status the mode always returns to IDLE.
 */
using garvalin;

namespace ATMega
{
    class TWISlaveTransmitMode : TwoWireMode
    {
        internal TWISlaveTransmitMode(TwoWire device)
            : base(device)
        {

        }

        internal override TwoWire.TWIMode Tick()
        {
            byte TWSR = this._device.GetStatus();

            if (TWSR == 0xA8 || TWSR == 0xB0 || TWSR == 0xB8)
            {

                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // Whatever TWDR holds at this step is queued, so the byte has to be written before
                // TWINT is cleared.
                this._device.AddInterfaceMasterResponse(this._device.TWDR);


                // TWEA set yields 0xB8, which repeats this branch. TWEA clear yields 0xC8, which
                // routes the next step to the closing branch.
                if (BitField.Get(this._device.TWCR, TwoWire.TWEA))
                    this._device.SetStatus(0xB8);
                else
                    this._device.SetStatus(0xC8);
            }

            else if (TWSR == 0xC0 || TWSR == 0xC8)
            {
                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // TWSTA picks 0xF8 when clear and 0x08 when set; TWEA has no effect here. With
                // TWSTO set no case matches, but the fallback below still returns IDLE with the
                // status unchanged.
                if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) && !BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0xF8);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) && BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0xF8);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) && !BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0x08);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) && BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0x08);
                    return TwoWire.TWIMode.IDLE;
                }

                return TwoWire.TWIMode.IDLE;
            }

            return TwoWire.TWIMode.SLAVE_TRANSMIT;
        }
    }
}
