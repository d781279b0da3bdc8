namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Timer0 prescaler ratios as the samples pass them to initTimer0: the value is the division
    /// ratio, and 0 leaves Timer0 without a prescaler (it is assigned to the watchdog).
    /// </summary>
    internal enum T0PreScal
    {
        _1_1 = 0,
        _1_2 = 2,
        _1_4 = 4,
        _1_8 = 8,
        _1_16 = 16,
        _1_32 = 32,
        _1_64 = 64,
        _1_128 = 128,
        _1_256 = 256
    }
}
