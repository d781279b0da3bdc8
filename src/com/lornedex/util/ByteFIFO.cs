using System;
using System.Runtime.InteropServices; 
namespace com.lornedex.util
{
      /// <summary>
      /// Circular byte buffer like lornedex.io.FIFO, but its mutating methods lock on this
      /// instance. size, peek and available read without the lock.
      /// </summary>
      [ComVisible(true)]
   public class ByteFIFO
   {

	   internal int readPos;

       internal  int fifoSize;

       internal int currentSize;

	   internal int writePos;

       internal  byte[] fifo;

	   public virtual bool Full
	   {
		   get
		   {
            return(fifoSize == currentSize);
		   }
	   }

	   public virtual bool Empty
	   {
		   get
		   {
			 return (currentSize == 0);
		   }
	   }

       public ByteFIFO(int size)
	   {
         fifoSize = size;
         fifo = new byte[size];
		 writePos = 0;
		 readPos = 0;
         currentSize=0;
	   }

	  public virtual int size()
	  {
          return this.currentSize;
	  }

      public virtual void writeFifo(byte b)
	  {
          lock (this){
            int tempSize = fifoSize;
		    int tempCurSize = currentSize;
		    // When full, the byte is dropped silently.
		    if(tempCurSize !=tempSize){

                fifo[writePos++]=b;
                currentSize = tempCurSize + 1;

                if(writePos == tempSize ){
                    writePos=0;
                }
		    }              
                
          }
      }
     
	  public virtual int readFifo()
	  {
          lock (this){
            int tempCurSize = currentSize;
            int tempReadPos = readPos;
		    if(tempCurSize !=0){
			      byte retVal = fifo[tempReadPos++];
                   if(tempReadPos == fifoSize ){
                        readPos=0;
                    }else{
                       readPos = tempReadPos;
                    }
			      currentSize=tempCurSize-1;
			      // The mask keeps bytes in 0..255 so -1 can only mean empty.
			      return retVal &0xff;
		    }
          }
		    return -1;
	  }



      

       public virtual int skip(int len){
          lock (this){
              // Skipping at least the whole contents resets both positions to zero.
              if(len >= currentSize ){
                  writePos=0;
                  readPos=0;
                  len = currentSize;
                  currentSize=0;
                  return len;                
              }
              
              readPos += len;

              if (readPos >= fifoSize ){
                  readPos -= fifoSize;
              }
              currentSize-=len;
          }
          return len;

      }


      public virtual int readIntoArray(byte[] buf, int start, int len){
          lock (this)
          {
              int tempCurSize = currentSize;
              int tempWritePos = writePos;
              if (len > tempCurSize)
              {
                  len = tempCurSize;
              }

              if (len == 0)
              {
                  return 0;
              }

              int tempSize = fifoSize - readPos;
             
              // Copies in one part unless the data wraps. When it wraps, the tail of the array is
              // copied first, then the rest from index 0.
              if (readPos < writePos || (len < tempSize))
              {
                  Array.Copy(fifo, readPos, buf, start, len);
              }
              else
              {
                  Array.Copy(fifo, readPos, buf, start, tempSize);
                  start += tempSize;
                  tempSize = len - tempSize;
                  Array.Copy(fifo, 0, buf, start, tempSize);
              }
              readPos += len;
              if (readPos >= fifoSize)
              {
                  readPos -= fifoSize;
              }
              currentSize -= len;
              return len;
          }
      }

      /// <summary>
      /// Input beyond the free space is dropped without notice, and no count is returned.
      /// </summary>
      public virtual void writeFifo(byte[] writeMe, int start, int len)
	  {
          lock (this){
            int tempSize ;
            int space = fifoSize - currentSize;
            if(len > space) {
                len = space;
            }
            if(len == 0) {
                return;
            }

            tempSize= fifoSize - writePos;
            if(readPos > writePos || (tempSize > len)) {
                Array.Copy(writeMe,start,fifo,writePos,len);
            }else{
                Array.Copy(writeMe,start,fifo,writePos,tempSize);
                start += tempSize;
                tempSize = len - tempSize;
                Array.Copy(writeMe,start,fifo,0,tempSize);
            }
            writePos +=len;
            if(writePos >= fifoSize) {
                writePos -= fifoSize;
            }
            currentSize += len; 
          }      
       }    

        /// <summary>
        /// Not checked against size, so on an empty buffer it returns a stale byte.
        /// </summary>
        public virtual byte peekFifo()
        {
            return this.fifo[readPos];
        }

        public virtual int available(){
            return (fifoSize - currentSize);
        }   
        public virtual int maxSize(){
            return this.fifoSize;
        }        


        /// <summary>
        /// Takes a snapshot of the size, then drains all of it.
        /// </summary>
        public virtual byte[] readAll()
        {
            byte[] all = new byte[this.currentSize];
            readIntoArray(all, 0, this.currentSize);
            return all;
        }        
   }
}
