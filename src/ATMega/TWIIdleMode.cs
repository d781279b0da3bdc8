using garvalin;

namespace ATMega
{
	//This class defines the states of the TWI in Idle mode
	internal class TWIIdleMode:TwoWireMode
	{
		internal TWIIdleMode(TwoWire device):base(device)
		{
		}
		/// <summary>
		/// Handles one step of the idle state and returns the bus mode for the next step, based on
		/// the status code that was last set.
		/// </summary>
		internal override TwoWire.TWIMode Tick()
		{
			byte status = _device.GetStatus();
			switch (status)
			{
				case 0x08://The start condition has been transmitted
				case 0x10://repeated start transmitted
					{
						// Bit 7 of TWCR is set here, marking that this step has been handled.
						BitField.Set(ref _device.TWCR, 7);
						//check if read or write
                        if (BitField.Get(_device.TWDR, 0))
						{
			                //Master receive mode - read required
							//Send SLA+R 0x40
							if(((_device.TWDR & 0xFE) >> 1) == _device.interfaceSlaveAddress)
							{
				                // Both branches go into master receive; the status code alone
				                // tells whether the address was acknowledged (0x40) or not (0x48).
				                _device.SetStatus(0x40);
								return TwoWire.TWIMode.MASTER_RECEIVE;
							}
							else
							{
								//Send SLA+R, recieve NACK 0x48 
                                _device.SetStatus(0x48);
								return TwoWire.TWIMode.MASTER_RECEIVE;
							}
						}
						else
						{
							//send 0x00 -i.e. send general call, 
							//or send interface slave address - write required
		
							//Send SLA+W, recieve ACK 0x18
                            if ((_device.TWDR == 0) || ((((_device.TWDR & 0xFE) >> 1) == _device.interfaceSlaveAddress)))
							{
                                _device.SetStatus(0x18);
								return TwoWire.TWIMode.MASTER_TRANSMIT;
							}
							else
							{
								//Send SLA+W, recieve NACK 0x20
                                _device.SetStatus(0x20);
								return TwoWire.TWIMode.MASTER_TRANSMIT;
							}
						}
					}
				case 0xF8://No relevant info, when TWINT is Started
					{

						// An external master's request is checked before this device's own start
						// bit; an empty query is taken as a read, so this device becomes the slave
						// transmitter.
						if (_device.MasterQueryInitiated)
						{
							if (_device.IsEmptyMasterQuery())
							{
								_device.SetStatus(0xA8);
								return TwoWire.TWIMode.SLAVE_TRANSMIT;
							}
							else
							{
								_device.SetStatus(0x60);
								return TwoWire.TWIMode.SLAVE_RECEIVE;
							}
								
						}
						else if (BitField.Get(_device.TWCR, 5))
						{
							_device.SetStatus(0x08);
						}
						return TwoWire.TWIMode.IDLE;
					}
				default:
					{
						return TwoWire.TWIMode.IDLE;
					}
			}
		}
	}
}
