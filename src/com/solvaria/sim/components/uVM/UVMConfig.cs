/*
 * A plain COM-visible settings holder: five read/write properties each store and return their own
 * private field with no checks or conversion. Nothing runs in the setters, so the values are only
 * read back by callers. Until set, the three pin strings and the class name are null and Baud is
 * 0.
 */
using System;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM
   {
   [ComVisible(true)]
   public class UVMConfig
      {
      /// <summary>
      /// A public parameterless constructor lets COM clients create the object before filling in
      /// the properties.
      /// </summary>
      public UVMConfig()
      {}

      public string UVMRunnableClassname
         {
         get
            {
            return runnable_;
            }
         set
            {
            runnable_ = value;
            }
         }

      public string ServoSignalPins
         {
         get
            {
            return servoSignalPins_;
            }
         set
            {
            servoSignalPins_ = value;
            }
         }

      public string DCMotorPins
         {
         get
            {
            return dcMotorPins_;
            }
         set
            {
            dcMotorPins_ = value;
            }
         }

      public string PulsePins
         {
         get
            {
            return pulsePins_;
            }
         set
            {
            pulsePins_ = value;
            }
         }
      public int Baud
         {
         get
            {
            return baud_;
            }
         set
            {
            baud_ = value;
            }
         }

      /// <summary>
      /// Backing fields; the strings keep whatever text the caller supplied, including null or
      /// empty.
      /// </summary>
      private String runnable_;
      private int baud_;
      private String pulsePins_;
      private String dcMotorPins_;
      private String servoSignalPins_;
      }
   }
