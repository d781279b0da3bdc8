namespace CMOS4000
{
    /// <summary>
    /// Bit masks the counters and shift registers use to pick single stages out of their stored
    /// value.
    /// </summary>
    public static class BitMasks
    {
        public const int MASK_BIT_0 = 0x01;
        public const int MASK_BIT_1 = 0x02;
        public const int MASK_BIT_2 = 0x04;
        public const int MASK_BIT_3 = 0x08;
        public const int MASK_BYTE = 0xFF;
    }
}
