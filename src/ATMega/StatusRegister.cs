/*
 * Holds the eight status flags as separate public booleans and exposes them packed into one byte
 * through the flag property. The constructor binds register 95 of the register file to read and
 * write handlers that go through that property. A write of the byte therefore splits it into the
 * booleans, and a read rebuilds the byte from them. Code that sets the booleans directly and code
 * that reads the register see the same state.
 */
using System;

using garvalin;

namespace ATMega {
  /// <summary>
  /// The StatusRegister of the ATMega is located on the adress i/o Port 3fh
  /// </summary>
  internal class StatusRegister : AVRDevice {

      /// <summary>
      /// The values are bit positions within the packed byte, and the getter of flag shifts by
      /// them.
      /// </summary>
      public enum Flags {
          CARRY = 0,
          ZERO = 1,
          NEGATIVE = 2,
          TC_OVERFLOW = 3,
          SIGN = 4,
          HALF_CARRY = 5,
          BIT_COPY = 6,
          INTERRUPT = 7
      }

      public bool CARRY_Value;
      public bool Zero_Value;
      public bool Negative_Value;
      public bool OverFlow_Value;
      public bool Sign_Value;
      public bool HalfCarry_Value;
      public bool BitCopy_Value;
      public bool Interrupt_Value;

      public byte flag {
          get {
              byte ret = 0;
              //recode
              if (CARRY_Value) ret |= (1 << (int)Flags.CARRY);
              if (Zero_Value) ret |= (1 << (int)Flags.ZERO);
              if (Negative_Value) ret |= (1 << (int)Flags.NEGATIVE);
              if (OverFlow_Value) ret |= (1 << (int)Flags.TC_OVERFLOW);
              if (Sign_Value) ret |= (1 << (int)Flags.SIGN);
              if (HalfCarry_Value) ret |= (1 << (int)Flags.HALF_CARRY);
              if (BitCopy_Value) ret |= (1 << (int)Flags.BIT_COPY);
              if (Interrupt_Value) ret |= (1 << (int)Flags.INTERRUPT);
              return ret;
          }
          set {
              // The setter tests the literal masks 1 to 0x80, which match the positions in Flags.
              // Writing 0x82 therefore sets only Zero_Value and Interrupt_Value and clears the
              // other six.
              CARRY_Value = (value & 1) == 1;
              Zero_Value = (value & 2) == 2;
              Negative_Value = (value & 4) == 4;
              OverFlow_Value = (value & 8) == 8;
              Sign_Value = (value & 0x10) == 0x10;
              HalfCarry_Value = (value & 0x20) == 0x20;
              BitCopy_Value = (value & 0x40) == 0x40;
              Interrupt_Value = (value & 0x80) == 0x80;
          }
      }

    //registers the locations in the register file
    public StatusRegister(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource) {
        file.getRegister(95).makeReadWriteRegister(flag_read, flag_write);
        this.deviceManager = deviceManager;
    }

    override public void Reset() {
        // Writing 0 through the property sets all eight booleans to false.
        flag = 0;
    }

    #region handlers

    private byte flag_read() {
        return flag;
    }
    private void flag_write(byte content) {
        flag = content;
    }
    #endregion
  }
}
