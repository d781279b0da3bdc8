/*
 * Keeps three fuse bytes of an ATmega-style device as static state and lets callers set or query
 * one fuse by name. A switch maps each Bits value to one of the three bytes and to the bit
 * position held in the matching constant. The stored bit is 0 when the fuse is programmed and 1
 * when it is unprogrammed. ProgramFuse writes through garvalin.BitField.Set, and IsFuseProgrammed
 * reads through garvalin.BitField.Get and inverts the result. The bytes are static, so every
 * instance and every static caller, including the watchdog, sees the same fuse values.
 */
namespace ATMega
{
    class FuseBits
    {
        /// <summary>
        /// These values are only sequential identifiers for the switches, not bit positions, so
        /// Bits.CKSEL0 (18) still selects bit 0 of LowByte.
        /// </summary>
        public enum Bits
        {
            BODLEVEL2 =0,
            BODLEVEL1 =1,
            BODLEVEL0 =2,
            RSTDISBL =3,
            DWEN =4,
            SPIEN =5,
            WDTON =6,
            EESAVE =7,
            BOOTSZ1 =8,
            BOOTSZ0 =9,
            BOOTRST =10,
            CKDIV8 = 11,
            CKOUT = 12,
            SUT1 = 13,
            SUT0 = 14,
            CKSEL3 = 15,
            CKSEL2 = 16,
            CKSEL1 = 17,
            CKSEL0 = 18
        }
        /// <summary>
        /// The numeric values match the stored bit: 0 for programmed, 1 for unprogrammed.
        /// </summary>
        public enum State
        {
            PROGRAMMED = 0, UNPROGRAMMED = 1
        }

        /// <summary>
        /// Bit positions inside ExtendedFuseByte; no fuse here addresses the other bits of that
        /// byte.
        /// </summary>
        public const int BODLEVEL2 = 2;
        public const int BODLEVEL1 = 1;
        public const int BODLEVEL0 = 0;

        /// <summary>
        /// Bit positions inside HighByte, from bit 7 down to bit 0.
        /// </summary>
        public const int RSTDISBL = 7;
        public const int DWEN = 6;
        public const int SPIEN = 5;
        public const int WDTON = 4;
        public const int EESAVE = 3;
        public const int BOOTSZ1 = 2;
        public const int BOOTSZ0 = 1;
        public const int BOOTRST = 0;

        /// <summary>
        /// Bit positions inside LowByte, from bit 7 down to bit 0.
        /// </summary>
        public const int CKDIV8 = 7;
        public const int CKOUT = 6;
        public const int SUT1 = 5;
        public const int SUT0 = 4;
        public const int CKSEL3 = 3;
        public const int CKSEL2 = 2;
        public const int CKSEL1 = 1;
        public const int CKSEL0 = 0;

        /// <summary>
        /// Starting fuse values, where a 0 bit means programmed; 7 is 00000111, so all three
        /// BODLEVEL fuses read as unprogrammed.
        /// </summary>
        public static byte ExtendedFuseByte = 7;
        /// <summary>
        /// 217 is 11011001, so bits 5, 2 and 1 are 0 and IsFuseProgrammed reports SPIEN, BOOTSZ1
        /// and BOOTSZ0 as programmed, while WDTON (bit 4) reads as unprogrammed.
        /// </summary>
        public static byte HighByte = 217;
        /// <summary>
        /// 98 is 01100010, so only CKOUT, SUT1 and CKSEL1 read as unprogrammed and every other low
        /// fuse reads as programmed.
        /// </summary>
        public static byte LowByte = 98;

        /// <summary>
        /// This is an instance method, but it changes the static bytes, so the change is seen by
        /// all other users of FuseBits; a Bits value outside the enum matches no case and changes
        /// nothing.
        /// </summary>
        public void ProgramFuse(Bits fuse, State state)
        {
            // The third argument to Set is true exactly when the fuse is unprogrammed, so
            // programming a fuse writes a 0 bit.
            int val = state == State.PROGRAMMED ? 0 : 1; //1-u 0-p

            switch (fuse)
            {
                case Bits.BODLEVEL2:
                    garvalin.BitField.Set(ref ExtendedFuseByte, BODLEVEL2, (val == 1));
                    break;
                case Bits.BODLEVEL1:
                    garvalin.BitField.Set(ref ExtendedFuseByte, BODLEVEL1, (val == 1));
                    break;
                case Bits.BODLEVEL0:
                    garvalin.BitField.Set(ref ExtendedFuseByte, BODLEVEL0, (val == 1));
                    break;
                case Bits.RSTDISBL:
                    garvalin.BitField.Set(ref HighByte, RSTDISBL, (val == 1));
                    break;
                case Bits.DWEN:
                    garvalin.BitField.Set(ref HighByte, DWEN, (val == 1));
                    break;
                case Bits.SPIEN:
                    garvalin.BitField.Set(ref HighByte, SPIEN, (val == 1));
                    break;
                case Bits.WDTON:
                    garvalin.BitField.Set(ref HighByte, WDTON, (val == 1));
                    break;
                case Bits.EESAVE:
                    garvalin.BitField.Set(ref HighByte, EESAVE, (val == 1));
                    break;
                case Bits.BOOTSZ1:
                    garvalin.BitField.Set(ref HighByte, BOOTSZ1, (val == 1));
                    break;
                case Bits.BOOTSZ0:
                    garvalin.BitField.Set(ref HighByte, BOOTSZ0, (val == 1));
                    break;
                case Bits.BOOTRST:
                    garvalin.BitField.Set(ref HighByte, BOOTRST, (val == 1));
                    break;
                case Bits.CKDIV8:
                    garvalin.BitField.Set(ref LowByte, CKDIV8, (val == 1));
                    break;
                case Bits.CKOUT:
                    garvalin.BitField.Set(ref LowByte, CKOUT, (val == 1));
                    break;
                case Bits.SUT1:
                    garvalin.BitField.Set(ref LowByte, SUT1, (val == 1));
                    break;
                case Bits.SUT0:
                    garvalin.BitField.Set(ref LowByte, SUT0, (val == 1));
                    break;
                case Bits.CKSEL3:
                    garvalin.BitField.Set(ref LowByte, CKSEL3, (val == 1));
                    break;
                case Bits.CKSEL2:
                    garvalin.BitField.Set(ref LowByte, CKSEL2, (val == 1));
                    break;
                case Bits.CKSEL1:
                    garvalin.BitField.Set(ref LowByte, CKSEL1, (val == 1));
                    break;
                case Bits.CKSEL0:
                    garvalin.BitField.Set(ref LowByte, CKSEL0, (val == 1));
                    break;
            }
        }

        /// <summary>
        /// Returns true when the selected bit is 0, which inverts the raw bit read by Get.
        /// </summary>
        public static bool IsFuseProgrammed(Bits fuse)
        {
            switch (fuse)
            {
                case Bits.BODLEVEL2:
                    return !garvalin.BitField.Get(ExtendedFuseByte, BODLEVEL2);
                case Bits.BODLEVEL1:
                    return !garvalin.BitField.Get(ExtendedFuseByte, BODLEVEL1);
                case Bits.BODLEVEL0:
                    return !garvalin.BitField.Get(ExtendedFuseByte, BODLEVEL0);
                case Bits.RSTDISBL:
                    return !garvalin.BitField.Get(HighByte, RSTDISBL);
                case Bits.DWEN:
                    return !garvalin.BitField.Get(HighByte, DWEN);
                case Bits.SPIEN:
                    return !garvalin.BitField.Get(HighByte, SPIEN);
                case Bits.WDTON:
                    return !garvalin.BitField.Get(HighByte, WDTON);
                case Bits.EESAVE:
                    return !garvalin.BitField.Get(HighByte, EESAVE);
                case Bits.BOOTSZ1:
                    return !garvalin.BitField.Get(HighByte, BOOTSZ1);
                case Bits.BOOTSZ0:
                    return !garvalin.BitField.Get(HighByte, BOOTSZ0);
                case Bits.BOOTRST:
                    return !garvalin.BitField.Get(HighByte, BOOTRST);

                case Bits.CKDIV8:
                    return !garvalin.BitField.Get(LowByte, CKDIV8);
                case Bits.CKOUT:
                    return !garvalin.BitField.Get(LowByte, CKOUT);
                case Bits.SUT1:
                    return !garvalin.BitField.Get(LowByte, SUT1);
                case Bits.SUT0:
                    return !garvalin.BitField.Get(LowByte, SUT0);
                case Bits.CKSEL3:
                    return !garvalin.BitField.Get(LowByte, CKSEL3);
                case Bits.CKSEL2:
                    return !garvalin.BitField.Get(LowByte, CKSEL2);
                case Bits.CKSEL1:
                    return !garvalin.BitField.Get(LowByte, CKSEL1);
                case Bits.CKSEL0:
                    return !garvalin.BitField.Get(LowByte, CKSEL0);
            }
            // Reached only by a Bits value that no case matches; such a value is reported as not
            // programmed.
            return false;
        }
    }
}
