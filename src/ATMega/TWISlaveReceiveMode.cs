/*
 * Drives the slave-receive side of the emulated two-wire bus one step per call while TWINT is
 * clear. Bytes queued by InitiateTWIQuery are taken one at a time through GetMasterQuery and
 * written to TWDR. Once the queue is empty the status moves to 0xA0. From that closing group of
 * statuses, the TWSTA bit chooses between 0xF8 and 0x08 before the mode returns to IDLE. Each
 * handled step sets TWINT, so the program must clear it before the next byte arrives.
 */
using System.Linq;
using garvalin;

namespace ATMega
{
    /// <summary>
    /// This mode receives queries from a master device and is active until the query
    /// is fully processed and the master device finishes its quest.
    /// </summary>
    class TWISlaveReceiveMode : TwoWireMode
    {
        internal TWISlaveReceiveMode(TwoWire device)
            : base(device)
        {

        }

        internal override TwoWire.TWIMode Tick()
        {
            byte TWSR = this._device.GetStatus();

            if (TWSR == 0x60 || TWSR == 0x70 || TWSR == 0x80 || TWSR == 0x90)
            {

                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                byte result;
                bool waiting;
                this._device.GetMasterQuery(out result, out waiting);

                // TWEA decides the status after a byte. When set it gives 0x80, which keeps this
                // branch; when clear it gives 0x88, which the next step treats as the end of the
                // exchange.
                if (waiting)
                {
                    this._device.TWDR = result;

                    if (BitField.Get(this._device.TWCR, TwoWire.TWEA))
                        this._device.SetStatus(0x80);
                    else
                        this._device.SetStatus(0x88);
                }
                else
                {
                    // An empty queue ends the exchange with 0xA0, so the next step goes to the
                    // closing branch.
                    this._device.SetStatus(0xA0);
                }

            }
            else if (TWSR == 0x88 || TWSR == 0x98 || TWSR == 0xA0)
            {

                BitField.Set(ref this._device.TWCR, TwoWire.TWINT);

                // All four checked cases require TWSTO clear, and TWEA does not change the
                // outcome: without TWSTA the status becomes 0xF8, with it 0x08. With TWSTO set no
                // case matches and the mode stays SLAVE_RECEIVE with TWINT set.
                if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) 
                    && !BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0xF8);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (!BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) 
                    && BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0xF8);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) 
                    && !BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0x08);
                    return TwoWire.TWIMode.IDLE;
                }
                else if (BitField.Get(this._device.TWCR, TwoWire.TWSTA) &&
                    !BitField.Get(this._device.TWCR, TwoWire.TWSTO) 
                    && BitField.Get(_device.TWCR, TwoWire.TWEA))
                {
                    this._device.SetStatus(0x08);
                    return TwoWire.TWIMode.IDLE;
                }
            }

            return TwoWire.TWIMode.SLAVE_RECEIVE;
        }
    }
}
