namespace CMOS4000
{
    /// <summary>
    /// Voltage levels the gates register their outputs with.
    /// </summary>
    public static class VBConstants
    {
        public const double VOLTAGE_LOW = 0.0;
    }
}
