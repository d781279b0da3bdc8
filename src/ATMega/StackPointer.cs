using System;
using garvalin;

namespace ATMega {
  /// <summary>
  /// Represents the stack pointer register
  /// </summary>
  public class StackPointer : AVRDevice{

      //holds the address of the stack pointer
      public UInt16 Pointer = 0x03FF;

      private byte SPH {
          get { return (byte)(Pointer >> 8); }
          // Replaces only the high byte and keeps the low one. For example, 0x03FF with SPH set to
          // 0x04 gives 0x04FF.
          set { Pointer = (UInt16)((Pointer & 0xFF) + (value << 8)); }
      }
      private byte SPL {
          get { return (byte)(Pointer & 0xFF); }
          // Replaces only the low byte. For example, 0x03FF with SPL set to 0x80 gives 0x0380.
          set { Pointer = (UInt16)((Pointer & 0xFF00) + value); }
      }

    //registers the locations in the register file
    public StackPointer(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource) {
        // The high and low bytes are separate register-file entries. Each write changes only its
        // own half of the 16-bit pointer.
        file.getRegister(94).makeReadWriteRegister(SPH_read, SPH_write);
        file.getRegister(93).makeReadWriteRegister(SPL_read, SPL_write);

        this.deviceManager = deviceManager;
    }

    //defauklt stack pointer 03FF
    override public void Reset() {
        // SPH is written first. Either order gives 0x03FF, because each setter keeps the other
        // half.
        SPH = 0x03;
        SPL = 0xFF;
    }

    #region handlers

    private byte SPH_read() {
        return SPH;
    }
    private void SPH_write(byte content) {
        SPH = content;
    }

    private byte SPL_read() {
        return SPL;
    }
    private void SPL_write(byte content) {
        SPL = content;
    }
    #endregion

  }
}
