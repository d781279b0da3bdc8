using com.solvaria;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.display.lcd
{
	using System.Runtime.InteropServices;
	[ComVisible(true)] 
	public class HD44780_2x8 : HD44780V
	{
        	public override void initialise()
        	{
              
            // This override only fixes the width at 8 columns and gives no column choices. The
            // base list of options is never built.
            ptyDisplayCols = Properties.createProperty("Display Cols");
            ptyDisplayCols.Value="8";
            
            Properties.add(ptyDisplayCols);			
        	}
		
        	

        	public override void initSVGRenderer()
        	{
		
			//*** get the text string from the XML resource ***/
			//the HD44780_2x8.XML is linked into project as an Embedded Resource
			string textString=PlatformToolkit.GetStringResource("HD44780_2x8.XML");
			
   		 	// create the SVG components
  			 myPinout=SVG.createGroup(textString);
             		SVG.SetActiveGraphic(myPinout);
			// The offsets and font size fit the text into the drawing for this part. The font size
			// argument is not used when the text is created.
			createDynamicGraphic(SVG,7,21,17);

			   
        	}
	}
}
