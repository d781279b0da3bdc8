/*
 * Produces a pseudo-random sequence in which each random() call computes the next value from the
 * seed and stores it back as the new seed. The byte, int and boolean helpers each use one step:
 * randomUnsignedInt keeps only the low seven bits, giving 0 to 127, and randomBoolean uses the
 * lowest bit.
 */
using System;
using java.lang;
using System.Runtime.InteropServices;  
namespace java.util
{
      [ComVisible(true)]
   public class Random
   {         
      private long seed; 
      public Random(long seed)
      {
        this.seed=seed;
      } 
	  public long random()
	   {
			 long hi = 16807 * (seed & 0xffff);
	         long lo = 16807 * (seed >> 16);
	
	         hi += (lo & 0x7fff) << 16;
	         hi += lo >> 15;
	
	         if (hi < 0)
	         {
	            hi = (hi & 0x7fffffff) + 1; 
	         }
	         else
	         {
	            
	            hi = hi & 0x7fffffff;
	         }
	         seed = hi;
	
	         return hi;
	   }


	   public void nextBytes(byte[] bytes)
	   {
		   int i = 0;
		   while (i < bytes.Length)
		   {
		      bytes[i] = (byte)this.random();
		      i++;
		   }
	   }

	   public int randomInt()
	   {
		  return (int)this.random();
	   }

	   public int randomSignedInt()
	   {
		  return (int)this.random();
	   }

	   public int randomUnsignedInt()
	   {
		  return (int)this.random() & 0x7f;
	   }

	   public bool randomBoolean()
	   { 
	      return ((this.random() & 1) == 1);
	   }
    }

   

}
