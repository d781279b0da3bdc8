/*
 * Produces the Core unit-test program for 18F devices by writing an assembly template, read from a
 * fixed disk path, to the output with its placeholders filled. @device becomes the device name.
 * For 16K, 32K or 64K of program memory, the matching @16, @32 or @64 flag becomes 1 and the other
 * two become 0.
 */
using System;
namespace belnonor.componentImpl.PICMICROS
{
    class CoreTests : SampleGen
    {


		public CoreTests()
		{
        
            
               
		}
   
       
		
		public override String Description()
		{
			return "Core is a collection of unit tests designed to prove the correctness of " +
			"the instruction set and processor model. Incorrect behaviour " +
			"should be reported with an UnitTest for expected behaviour.";
		}

		public override Boolean preConditions(DeviceSim device)
		{
            return device.DeviceName.Contains("18F");
		}

		public override String SampleName()
		{
			return "Core";
		}

		public override void create()
		{
			String str = System.IO.File.ReadAllText( @"C:\BELNONOR.NET\components\PICMICROS.NET\wizard\TEMPLATES\CORE\Core18F.asm");
        	int romSize = device.getDebuggableCPU().RomSize;
			str = str.Replace("@device", device.DeviceName);
			// Only 0x4000, 0x8000 and 0x10000 are matched; any other ROM size leaves all three
			// size placeholders unreplaced in the output.
			switch ( romSize )  {
				case 0x4000:
					str = str.Replace("@16", "1");
					str = str.Replace("@32", "0");
					str = str.Replace("@64", "0");
					break;
				case 0x8000:
					str = str.Replace("@16", "0");
					str = str.Replace("@32", "1");
                    str = str.Replace("@64", "0");
					break;
				case 0x10000:
					str = str.Replace("@16", "0");
					str = str.Replace("@32", "0");
					str = str.Replace("@64", "1");
					break;
			}
            this.@out.Write(str);

		}

    }
    }
