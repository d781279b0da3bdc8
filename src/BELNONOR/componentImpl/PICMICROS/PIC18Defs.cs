/*
 * PIC18 definitions holder; its constructor takes a device name and stores nothing.
 */
namespace belnonor.componentImpl.PICMICROS
{
    public class PIC18Defs
    {
        #region Constructors (1) 

        public PIC18Defs(string device)
        {
        }

        #endregion Constructors 
    }
}
