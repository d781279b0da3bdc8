using System.IO;
using com.lornedex.io;

#if COMPILE_STANDALONE
#else
#endif

namespace com.solvaria.sim.components.uVM{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FlashDataStoreImplementation : DataStore{
	
#if COMPILE_STANDALONE
#else
        public virtual System.IO.Stream InputStream
        {
            get
            {
                return null;
            }
        }

        public virtual System.IO.Stream OutputStream
        {
            get
            {
                return null;
            }
        }
#endif

		int myCounter;
		int[] myData;
		

		public FlashDataStoreImplementation(int size)
		{
			this.myData = new int[size];
		}

		public virtual int read(){
		
			if(myCounter < myData.Length){		
				myCounter = myCounter + 1;
				return myData[myCounter-1];			
			}else{
                return -1;
			}
		
		}
		
		public virtual void  write(int b){
		
			if(myCounter < myData.Length){
			
                myData[myCounter] = b & 0xff;
				myCounter = myCounter + 1;

			}else{
                throw new IOException();
			}
		
		}
		
		public virtual void seek(int position){
		
			if(position >= 0 && position < myData.Length){
				myCounter = position;
			}else{
                throw new IOException();
			}
		}
	}
}
