namespace ZalraTro
{
    /// <summary>
    /// Bits of a net voltage's RuntimeFlags (OpenBELNONORVoltage sets them) that the pins draw.
    /// </summary>
    public enum BreadBoardFlag
    {
        ShortCircuit = 1
    }
}
