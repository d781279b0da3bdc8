/*
 * Models the six lock bits as static flags and works out the protection modes from pairs of them.
 * LBMode reads LB1 and LB2, BLB0Mode reads BLB01 and BLB02, and BLB1Mode reads BLB11 and BLB12,
 * each by testing the combinations in order. State.PROGRAMMED is 0, so every flag starts out
 * programmed until it is assigned.
 */
namespace ATMega
{
    class LockBits
    {
        public enum State
        {
            PROGRAMMED = 0, UNPROGRAMMED = 1
        }

        public enum LBProtection
        {
            NO_LOCK = 0, PROGRAMMING = 1, PROGRAMMING_VERIFICATION = 2, UNDEFINED = 3
        }

        public enum BLBProtection
        {
            ALLOWED = 0, SPM_NOT_ALLOWED = 1, SPM_LPM_NOT_ALLOWED = 2, LPM_NOT_ALLOWED = 3, UNDEFINED = 4
        }

        /// <summary>
        /// Starts as PROGRAMMED, so before any assignment LBMode yields PROGRAMMING_VERIFICATION
        /// and both BLB modes yield SPM_LPM_NOT_ALLOWED.
        /// </summary>
        public static State BLB12 { get; set; }
        public static State BLB11 { get; set; }
        public static State BLB02 { get; set; }
        public static State BLB01 { get; set; }
        public static State LB2 { get; set; }
        public static State LB1 { get; set; }

        /// <summary>
        /// Only three of the four combinations have a named mode; LB1 programmed with LB2
        /// unprogrammed falls through to UNDEFINED.
        /// </summary>
        public static LBProtection LBMode
        {
            get
            {
                if (LB1 == State.UNPROGRAMMED && LB2 == State.UNPROGRAMMED)
                {
                    return LBProtection.NO_LOCK;
                }
                else if (LB1 == State.UNPROGRAMMED && LB2 == State.PROGRAMMED)
                {
                    return LBProtection.PROGRAMMING;
                }
                else if (LB1 == State.PROGRAMMED && LB2 == State.PROGRAMMED)
                {
                    return LBProtection.PROGRAMMING_VERIFICATION;
                }
                else
                {
                    return LBProtection.UNDEFINED;
                }
            }
        }

        /// <summary>
        /// All four combinations of BLB01 and BLB02 are named, so UNDEFINED comes back only when a
        /// flag holds a value outside the two State members, such as a cast integer.
        /// </summary>
        public static BLBProtection BLB0Mode
        {
            get
            {
                if (BLB01 == State.UNPROGRAMMED && BLB02 == State.UNPROGRAMMED)
                {
                    return BLBProtection.ALLOWED;
                }
                else if (BLB01 == State.UNPROGRAMMED && BLB02 == State.PROGRAMMED)
                {
                    return BLBProtection.SPM_NOT_ALLOWED;
                }
                else if (BLB01 == State.PROGRAMMED && BLB02 == State.PROGRAMMED)
                {
                    return BLBProtection.SPM_LPM_NOT_ALLOWED;
                }
                else if (BLB01 == State.PROGRAMMED && BLB02 == State.UNPROGRAMMED)
                {
                    return BLBProtection.LPM_NOT_ALLOWED;
                }
                else
                {
                    return BLBProtection.UNDEFINED;
                }
            }
        }

        /// <summary>
        /// Uses the same mapping as BLB0Mode, with BLB11 in the role of BLB01 and BLB12 in the role
        /// of BLB02.
        /// </summary>
        public static BLBProtection BLB1Mode
        {
            get
            {
                if (BLB11 == State.UNPROGRAMMED && BLB12 == State.UNPROGRAMMED)
                {
                    return BLBProtection.ALLOWED;
                }
                else if (BLB11 == State.UNPROGRAMMED && BLB12 == State.PROGRAMMED)
                {
                    return BLBProtection.SPM_NOT_ALLOWED;
                }
                else if (BLB11 == State.PROGRAMMED && BLB12 == State.PROGRAMMED)
                {
                    return BLBProtection.SPM_LPM_NOT_ALLOWED;
                }
                else if (BLB11 == State.PROGRAMMED && BLB12 == State.UNPROGRAMMED)
                {
                    return BLBProtection.LPM_NOT_ALLOWED;
                }
                else
                {
                    return BLBProtection.UNDEFINED;
                }
            }
        }
    }
}
