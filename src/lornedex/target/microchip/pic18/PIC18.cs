/*
 * Exposes a PIC18-style LATC register whose RC3 bit is forwarded to pin 13 of an optional board;
 * the static PIC18.LATCbits instance has no board, so RC3 reads 1 and writes to it are dropped.
 */
namespace lornedex.target.microchip.pic18
{
    public class LATCbits
    {
        public LATCbits()
        {
        }
        public LATCbits(board.IBoogieBoard boogie)
        {
            this.boogie = boogie;
        }
		private board.IBoogieBoard boogie;
		
		public virtual int RC3
		{
			get
			{
				if(boogie == null)
					return 1;
				
				return boogie.digitalRead(13);
			}
			set
			{
				if(boogie != null)
					boogie.digitalWrite(13, value & 0x1);
			}
		}
	}

	public class PIC18
	{
		public static LATCbits LATCbits = new LATCbits();
        
        public static int getProperty(string s)
        {
            return 0;
        }
    }
}
