/*
 * Advances the master-receive side of the emulated two-wire bus by one step each time TwoWire.Tick
 * calls it while TWINT is clear. Bytes come from the slave-response queue filled by
 * SetSlaveResponse and are placed in TWDR. In the other status group, TWSTA and TWSTO pick a
 * status and a return to IDLE. Every handled step sets TWINT, which holds further steps until the
 * program writes a one to it.
 */
using garvalin;

namespace ATMega
{
    /// <summary>
    /// This mode initiates ongoing query to a slave device and is active until the packet 
    /// is fully acquired.
    /// </summary>
    class TWIMasterReceiveMode : TwoWireMode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal TWIMasterReceiveMode(TwoWire device)
            : base(device)
        { }
        /// <summary>
        /// Implementation of mode transition logic.
        /// </summary>
        /// <returns>The next mode of the TWI module.</returns>
        internal override TwoWire.TWIMode Tick()
        {
            byte TWSR = this._device.GetStatus();

            // For status 0x40 or 0x50 the step hands over the next response byte. Any status
            // outside this group and 0x48/0x58 leaves every register untouched and keeps the mode.
            if (TWSR == 0x40 || TWSR == 0x50)
            {
                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // A pending start or stop request skips the byte transfer, so only TWINT changes.
                if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) && !BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    if (!BitField.Get(this._device.TWCR, TwoWire.TWEA))
                        Logger.Add("TWI send NOT ACK");

                    byte result;
                    bool waiting;
                    
                    this._device.GetSlaveResponse(out result, out waiting);

                    // An empty response queue gives waiting false, so TWDR and the status keep
                    // their values.
                    if (waiting)
                    {
                        this._device.TWDR = result;
                        // With TWEA set the next status is 0x50, so the first branch runs again on
                        // the next step. With TWEA clear it is 0x58, which sends the next step to
                        // the branch below.
                        this._device.SetStatus(BitField.Get(this._device.TWCR, TwoWire.TWEA) ? (byte)0x50 : (byte)0x58);
                    }
                }
            }
            else if (TWSR == 0x48 || TWSR == 0x58)
            {
                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // If neither TWSTA nor TWSTO is set, no case matches and the mode stays
                // MASTER_RECEIVE with TWINT set.
                if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) && !BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    this._device.SetStatus(0x10);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) && BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    this._device.SetStatus(0xF8);
                    BitField.Clear(ref this._device.TWCR, TwoWire.TWSTO);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) && BitField.Get(this._device.TWCR, TwoWire.TWSTO))
                {
                    this._device.SetStatus(0x08);
                    BitField.Clear(ref this._device.TWCR, TwoWire.TWSTO);
                    return TwoWire.TWIMode.IDLE;
                }
            }

            return TwoWire.TWIMode.MASTER_RECEIVE;
        }
    }
}
