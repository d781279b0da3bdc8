/*
 * Turns frequency writes into tone requests on the given exec: values below 10000 reach playTone
 * as a short, and others are dropped.
 */
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM.belnonorHelpers
   {
   [ComVisible(true)]
   public class TonePlayer
      {
      public TonePlayer(IopenBELNONORExec exec, int channel)
         {
         myExec = exec;
         pwmChannel = channel;
         }

      /// <summary>
      /// Write-only. A write of 440 calls playTone(440), while 10000 or more does nothing. Every
      /// write is ignored while myExec is null.
      /// </summary>
      public virtual long Frequency
         {
         set
            {
            if (value < 10000)
               {
               if (myExec != null)
                  {
                  myExec.playTone((short)value);
                  }
               }
            }
         }
      /// <summary>
      /// Returns the channel given to the constructor; Frequency does not use it.
      /// </summary>
      public virtual int Channel
         {
         get
            {
            return pwmChannel;
            }
         }

      private int pwmChannel = 0;
      internal IopenBELNONORExec myExec = null;
      }
   }
