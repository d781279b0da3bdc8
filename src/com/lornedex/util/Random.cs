/*
 * Generates a repeatable pseudo-random sequence from one long seed, which each random() call
 * replaces with its own result, so equal seeds replay equal sequences. The byte, int and boolean
 * helpers each take their value from one random() step.
 */
using System;
using System.Runtime.InteropServices; 
namespace com.lornedex.util
{
      [ComVisible(true)]
   public class Random
   {         
      internal long seed;

      public Random()
      {
        // Subtracts a fixed offset from the clock ticks, then divides by 10000 to turn the
        // 100-nanosecond units into milliseconds for a time-based starting seed.
        seed=(DateTime.Now.Ticks - 621355968000000000)/10000;          
      }

      public Random(long seed)
      {
        this.seed=seed;
      } 
      [ComVisible(true)]
      public virtual long random()
	   {
			 long hi = 16807 * (seed & 0xfff);
	         long lo = 16807 * (seed >> 16);
	
	         hi += (lo & 0x7fff) << 16;
	         hi += lo >> 15;
	
	         // A negative sum is masked to its low 31 bits and then incremented; a non-negative
	         // sum is only masked.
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


	   public virtual void nextBytes(sbyte[] bytes)
	   {
		   int i = 0;
		   while (i < bytes.Length)
		   {
		      bytes[i] = (sbyte)this.random();
		      i++;
		   }
	   }


	   public virtual int randomInt()
	   {
		  return (int)this.random();
	   }

	   public virtual int randomSignedInt()
	   {
		  return (int)this.random();
	   }

	   public virtual int randomUnsignedInt()
	   {
		  return (int)this.random() & 0x7f;
	   }

	   public virtual bool randomBoolean()
	   { 
	      return ((this.random() & 1) == 1);
	   }



    }

   

}
