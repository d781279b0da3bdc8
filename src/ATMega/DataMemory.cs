/*
 * Maps data addresses onto two stores. Addresses below 0x100 go to the register file and raise
 * RegisterChanged on every write; higher addresses go to a 0x800-byte array, wrapped modulo its
 * size. Devices that change register contents themselves call IndicateRegisterChange so that
 * listeners also hear about those changes.
 */
using System;

namespace ATMega
{
    public class DataMemory : AVRDevice
    {
        public const int MEMORY_SIZE = 0x800;
        const int DATA_START = 0x100; // Address of start of actual memory

        private byte[] Memory;
        RegisterFile file;
        public event EventHandler<RegisterChangedEventArgs> RegisterChanged;

        public DataMemory(DeviceManager deviceManager, ClockSource clockSource)
        {
            Memory = new byte[MEMORY_SIZE];
            this.deviceManager = deviceManager;
            file = (RegisterFile)deviceManager[DeviceManager.Devices.REGISTER_FILE];
        }

        public byte this[int index]
        {
            get
            {
                // Example: index 0x40 reads the register file, while index 0x900 reads
                // Memory[0x100], because 0x900 % 0x800 is 0x100.
                if (index < DATA_START)
                {
                    return file[index];
                }
                return Memory[index % MEMORY_SIZE];
            }
            set
            {
                if (index < DATA_START)
                {
                    file[index] = value;
                    if (RegisterChanged != null)
                    {
                        // The event is raised with a null sender and the address that was written.
                        RegisterChanged(null, new RegisterChangedEventArgs(index));
                    }
                }
                else
                    Memory[index % MEMORY_SIZE] = value;
            }
        }

        public void IndicateRegisterChange(int address)
        {
            if (RegisterChanged != null)
            {
                RegisterChanged(null, new RegisterChangedEventArgs(address));
            }
        }

        /// <summary>
        /// Reads through the indexer, so the first 0x100 bytes of the clone come from the register
        /// file.
        /// </summary>
        public byte[] GetMemoryClone()
        {
            byte[] clone = new byte[MEMORY_SIZE];
            for (int i = 0; i < MEMORY_SIZE; i++)
            {
                clone[i] = this[i];
            }
            return clone;
        }

        /// <summary>
        /// Only the array is zeroed. The register file is reset by its own Reset, which
        /// DeviceManager also calls.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < MEMORY_SIZE; i++)
            {
                Memory[i] = 0;
            }
        }
    }

    public class RegisterChangedEventArgs : EventArgs
    {
        public int address { private set; get; }

        public RegisterChangedEventArgs(int address)
        {
            this.address = address;
        }
    }
    
}
