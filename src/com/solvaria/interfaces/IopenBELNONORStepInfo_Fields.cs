namespace com.solvaria.interfaces
{
    /// <summary>
    /// Holds a shared timing constant for stepping.
    /// </summary>
    public struct IopenBELNONORStepInfo_Fields
    {
        // Time for a logical, pause in execution, that actually 
        // represents a real pause in execution
        public static readonly double STEP_USER_INTERACTION_TIME = 100.0d / 1000.0d; // about 1/10 of a second
    }	
}
