/*
 * Simulates a character LCD controller: on each falling edge of the enable pin it samples the data
 * lines and either stores a character in display RAM or decodes an instruction, with the RS pin
 * choosing which. In 4-bit mode two strobes build each byte, and dataArrived feeds nibbles in by
 * the same path. A read strobe drives the address counter back onto the bus until R/W falls again.
 * Any state change sets the dirty flag, and draw copies the visible window of display RAM into the
 * SVG text nodes.
 */
using System;

using com.solvaria;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.display.lcd
{
	using System.Runtime.InteropServices;
	[ComVisible(true)] 
    public class HD44780V : OpenBELNONORComponent, IDataListener
    {
            /// <summary>
            /// Slots 0 to 7 hold D0 to D7, so the slot index is the bit's weight in the bus byte.
            /// </summary>
            private IOpenBELNONORVoltage[] BUS = new IOpenBELNONORVoltage[9];
			private IOpenBELNONORVoltage EN;
			private IOpenBELNONORVoltage RW;
			private IOpenBELNONORVoltage RS;
			
			protected IopenBELNONORXmlNode myPinout;
			/// <summary>
			/// Two 40-character rows, the first at indices 0 to 39 and the second at 40 to 79; a
			/// zero char is drawn as a space.
			/// </summary>
			char[] ptyRAM = new char[81];
			private int ptyDisplayLinesValue = 2;
			private int ptyDisplayColsValue = 16;
			protected IopenBELNONORProperty ptyDisplayCols;
            
			IopenBELNONORXmlNode[] ptyText;
			IopenVBBSVGFrame ptyTextFrame;
			
			private int GRIDSIZE = 14;
			
			bool myDataInterface8Bits;
			bool myDataInterface4Bits;
			bool myNumberDisplay2Lines;
			bool myFont5x10;
			/// <summary>
			/// True when the next strobe carries the high nibble of a 4-bit transfer; stays false
			/// in 8-bit mode, so every strobe is a whole byte.
			/// </summary>
			bool myHighNibble;
			int myAddress;
			/// <summary>
			/// Index into ptyRAM, kept within 0 to 79 by the wrap-around arithmetic in writeData
			/// and writeRegister.
			/// </summary>
			int myCursorPos;
			/// <summary>
			/// First RAM column shown on screen, kept within 0 to 39.
			/// </summary>
			int myDisplayLeft;
			bool myDisplayOn;
			bool myCursorOn;
			bool myBlinkOn;
			bool myAutoInc;
			bool myAutoShift;
			
			/// <summary>
			/// Bus value latched from the first strobe of a 4-bit pair.
			/// </summary>
			int busNibble;
			
			/// <summary>
			/// Each code is a single bit, matching what decodeInstruction returns for the highest
			/// set bit of a command byte.
			/// </summary>
			private const int INSTRUCTION_NONE = 0x00;
			private const int INSTRUCTION_CLEAR_DISPLAY = 0x01;
			private const int INSTRUCTION_RETURN_HOME = 0x02;
			private const int INSTRUCTION_ENTRY_MODE_SET = 0x04;
			private const int INSTRUCTION_DISPLAY_ON_OFF_CONTROl = 0x08;
			private const int CURSOR_OR_DISPLAY_SHIFT = 0x10;
			private const int FUNCTION_SET = 0x20;
			private const int SET_CGRAM_ADDRESS = 0x40;
			private const int SET_DDRAM_ADDRESS = 0x80;
			
			private const int ID_MASK = 0x02;
			private const int S_MASK = 0x01;
			private const int B_MASK = 0x01;
			private const int C_MASK = 0x02;
			private const int D_MASK = 0x04;
			private const int SC_MASK = 0x08;
			private const int RL_MASK = 0x04;
			private const int DL_MASK = 0x10;
			private const int N_MASK = 0x08;
			private const int F_MASK = 0x04;
			private const int ADDRESS_MASK = 0x7F;
			
			/// <summary>
			/// Set while this component drives the data lines after a read strobe; cleared by
			/// disableWrite.
			/// </summary>
			bool writeEnabled;
			bool dirty;
			
			/// <summary>
			/// Starts at 0, so the first propertyChanged always rebuilds the renderer.
			/// </summary>
			int prevCols;
			protected bool _isSchematic;
			

		public HD44780V() : base() 
		{
		}

        public HD44780V(IVBBApp app) : base(app) 
		{
		}
		
		
	

        public override void initialise()
        {
            ptyDisplayCols = Properties.createProperty("Display Cols");
            ptyDisplayCols.Description = "Number of Columns";
            ptyDisplayCols.Options.AddItem("8");
            ptyDisplayCols.Options.AddItem("10");
            ptyDisplayCols.Options.AddItem("16");
            ptyDisplayCols.Options.AddItem("20");
            ptyDisplayCols.Options.AddItem("32");
            ptyDisplayCols.Options.AddItem("40");
            ptyDisplayCols.Value="16";
            
            
            Properties.add(ptyDisplayCols);


        }


        
        public override void propertyChanged()
        {
                ptyDisplayColsValue=Convert.ToInt32(ptyDisplayCols.Value);
			// Rebuilding the SVG only on a real change keeps the existing text nodes when other
			// properties change.
			if (ptyDisplayColsValue != prevCols) {
				initSVGRenderer();
				prevCols = ptyDisplayColsValue;
			}
        }
		
		
		private int GetFontSize()
		{
			int size=14;
			// Wider displays get smaller text; any width not listed keeps 14.
			switch(ptyDisplayColsValue) {
				case 8:
				size=18;
				break;
				
				case 10:
				size=16;
				break;
				
				case 16:
				size=14;
				break;
				
				case 20:
				size=12;
				break;
				
				case 32:
				size=8;
				break;
				
				case 40:
				size=7;
				break;
				
			}
			return size;
		}
		
		/**
		* Method that applys to all HD parts (5x8 pixel dot matrix)
		*/
		protected void createDynamicGraphic(IopenVBBSVG svg,int xOffset,int yOffset,int fontSize)
		{
			ptyTextFrame=svg.createFrame();
			int NumberLines=ptyDisplayLinesValue;
			// The display array has two entries, so this works only while the line count is at
			// most 2.
			ptyText=new IopenBELNONORXmlNode[NumberLines+1];
			string[] display={"Liquid","Crystal"};
			for(int i=0;i<NumberLines;i++)
			{
				ptyText[i]=svg.createDynamicText((xOffset+4*GRIDSIZE),(float)(yOffset+5*GRIDSIZE+7+i*2.2*GRIDSIZE),"HD44780",GetFontSize(),"rgb(0,32,0)",display[i]);
				ptyTextFrame.append(ptyText[i]);
			}
			
		}
		
		
        public void createStaticGraphic(IopenVBBSVG svg,IopenBELNONORXmlNode pinout,bool createPins)
		{
			// For 16 columns the body is 170 by 56: 10 units per column plus 10, and the line
			// count plus 2 grid cells.
			float w=(ptyDisplayLinesValue+2)*GRIDSIZE,h=(10*ptyDisplayColsValue+10);
			pinout.AppendChild(svg.createRectangle(0,0,h,w,"black","black"));
			pinout.AppendChild(svg.createRectangle(GRIDSIZE/2,GRIDSIZE/2,h-GRIDSIZE,w-GRIDSIZE,"limegreen","limegreen"));
			
			int pinoutpos=0;
			string[] pinoutText={"E","RS","R/W","D0","D1","D2","D3","D4","D5","D6","D7"};
			
			// Pin circles are numbered i+1, matching wirePins: 1 E, 2 RS, 3 R/W, 4 to 11 D0 to D7.
			// The extra gap before D0 puts E at 14, D0 at 70 and D7 at 168.
			for(int i=0;i<=10;i++)
			{

				pinoutpos+=GRIDSIZE;
				if (i==3)
					pinoutpos+=GRIDSIZE; //skip a pin to allow for vcc text in schematic

				pinout.AppendChild(svg.createText((pinoutpos-4),w+12,"Courier New",7,"black",pinoutText[i]));
				pinout.AppendChild(svg.createPinCircle(pinoutpos,w+GRIDSIZE+4,3,i+1));
			}
		}
		
        public override void initSVGRenderer()
        {
		
		
 			/* get the text string from the XML resource */
 			//the HD44780.XML is linked into project as an Embedded Resource
 			string textString=PlatformToolkit.GetStringResource("HD44780.XML");
 			
            // create the SVG components
             myPinout=SVG.createGroup(textString);
             SVG.SetActiveGraphic(myPinout);
			createDynamicGraphic(SVG,0,0,12);

			   
        }
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			if (this.IsSchematic==true)
				return;
			else {
				// Each rewiring starts in 8-bit mode until a FUNCTION_SET with DL clear.
				myDataInterface4Bits=false;

				EN=portInterface.getPin(1);
				RS=portInterface.getPin(2);
				RW=portInterface.getPin(3);
				
				// No pins are listened to unless both EN and RS are connected; R/W and each data
				// line are optional.
				if (EN!=null&&RS!=null)
				{
					EN.RegisterAsVoltageSink(this);
	   			
			   		RS.RegisterAsVoltageSink(this);
			   		
					if (RW!=null)
						RW.RegisterAsVoltageSink(this);
			   		
					for (int i=0;i<=7;i++)
					{
						BUS[i]=portInterface.getPin(i+4);
			   			if (BUS[i]!=null)
							BUS[i].RegisterAsVoltageSink(this);
					}
				}
			}
		}
		
		/**
		* Reads the data bus and returns it as a single byte
		*/
		private int readBus()
		{
			int value=0;
			// Builds the byte from D7 down to D0, doubling as it goes; an unconnected line reads
			// as 0. With D7 and D4 high the result is 0x90.
			for(int i=7;i>=0;i--)
			{
				IOpenBELNONORVoltage BUSLine;
				BUSLine=BUS[i];
				value=value*2;
				if (BUSLine!=null)
				{
					if (BUSLine.isHigh())
					{
						value=value+1;
					}
				}
				
			}
			return value;
		}
 		private void disableWrite()
 		{
 			// Hands D0 to D7 back to the outside circuit, so the next write strobe reads external
 			// levels again.
 			for(int i=7;i>=0;i--)
			{
				IOpenBELNONORVoltage BUSLine;
				BUSLine=this.BUS[i];
				if (BUSLine!=null)
				{
					BUSLine.UnRegisterAsVoltageSource(this);
					BUSLine.RegisterAsVoltageSink(this);
				}
			}
			writeEnabled=false;

 		}
		/**
		* Writes a byte to the data bus
		*/
		private int writeBus(int value)
		{
			writeEnabled=true;
 		
			if (myDataInterface4Bits)
			{
				// On the low-nibble strobe the value is shifted left 4 so that its low bits reach
				// D7 to D4.
				if (!myHighNibble)
					value=value<<4;
				for(int i=7;i>=4;i--)
				{
					IOpenBELNONORVoltage BUSLine;
					BUSLine=BUS[i];
					if (BUSLine!=null)
					{
						BUSLine.UnRegisterAsVoltageSink(this);

						// Bit 7 of the shifted value sets the current line, so 0x41 on a
						// high-nibble strobe puts 0, 1, 0, 0 on D7 to D4.
						if ((value&0x80)==0x80)
							BUSLine.RegisterAsVoltageSource(this,(double)1f);
					else
							BUSLine.RegisterAsVoltageSource(this,(double)0f);
					}
					value=value<<1;
				}
			}
			else
			{
				for(int i=7;i>=0;i--)
				{
					IOpenBELNONORVoltage BUSLine;
					BUSLine=BUS[i];
					if (BUSLine!=null)
					{
						if ((value&0x80)==0x80)
							BUSLine.RegisterAsVoltageSource(this,(double)1f);
						else
							BUSLine.RegisterAsVoltageSource(this,(double)0f);
					}
					value=value<<1;
				}
			}
			return 0;
		}
		
		public override bool draw()
		{
			bool ret=false;
			if (dirty)
			{
				char[] row1, row2;

				row1 = new char[ptyDisplayColsValue];
				row2 = new char[ptyDisplayColsValue];
				
				for (int i=0;i<ptyDisplayColsValue;i++)
				{
					// The window wraps within each 40-character row: with a left offset of 38,
					// columns 0 to 2 show RAM 38, 39 and 0.
					int pos=((myDisplayLeft+i)%40);
					row1[i]=ptyRAM[pos];
					row2[i]=ptyRAM[pos+40];
					if (row1[i]==(char)0)
						row1[i]=(char)' ';
					if (row2[i]==(char)0)
						row2[i]=(char)' ';
				}
				// The line count comes from the N bit of the last FUNCTION_SET, not from the
				// graphic's two text nodes.
				if (myNumberDisplay2Lines)
				{
					ptyText[0].Value=new String(row1);		
					ptyText[1].Value=new String(row2);
				}
				else
				{
					ptyText[0].Value=new String(row1);		
				}
				
				dirty=false;
				ret=true;
			}
			return ret;
		}
		
		
		private void writeData(int value)
		{
			try
			{
			// Any exception here, such as a cursor past the end of ptyRAM, is caught, and cursor,
			// shift and dirty stay unchanged.
			ptyRAM[myCursorPos]=(char)value;
			if (myAutoInc)
			{
				myCursorPos=(myCursorPos+1)%80;
				if (myAutoShift)
					myDisplayLeft=(myDisplayLeft+1)%40;
			}
			else
			{
				if (myAutoShift)
				{
					// Decrement mode wraps 0 to 39 for the window and 0 to 79 for the cursor,
					// mirroring the modulo used when incrementing.
					myDisplayLeft--;
					if (myDisplayLeft==-1)
						myDisplayLeft=39;
				}
				myCursorPos--;
				if (myCursorPos==-1)
					myCursorPos=79;
			}
			dirty=true;
			}
			catch (Exception)
			{
			}
		}
		
		private void writeRegister(int value)
		{

			// For example, 0x38 decodes to FUNCTION_SET and 0x0C to display control; 0 decodes to
			// INSTRUCTION_NONE and hits default.
			switch (decodeInstruction(value))
			{
				case INSTRUCTION_CLEAR_DISPLAY:
					ptyRAM=new char[81];
					myAddress=0;
					myDisplayLeft=0;
					myCursorPos=0;
					break;
				case INSTRUCTION_RETURN_HOME:
					myAddress=0;
					myDisplayLeft=0;
					myCursorPos=0;
					break;
				case INSTRUCTION_ENTRY_MODE_SET:
					// Bit 0x02 selects increment and bit 0x01 makes each character write shift the
					// window as well.
					myAutoInc=(value&C_MASK)!=0;
					myAutoShift=(value&S_MASK)!=0;
					break;
				case INSTRUCTION_DISPLAY_ON_OFF_CONTROl:
					myDisplayOn=(value&D_MASK)!=0;
					myCursorOn=(value&C_MASK)!=0;
					myBlinkOn=(value&B_MASK)!=0;
					break;
				case CURSOR_OR_DISPLAY_SHIFT:
					// With SC set the window moves, and RL set moves it one column back (+39 mod
					// 40). With SC clear, RL set moves the cursor forward and RL clear moves it
					// back (+79 mod 80).
					if ((value&SC_MASK)!=0)
					{
						if ((value&RL_MASK)!=0)
							myDisplayLeft=(myDisplayLeft+39)%40;
						else
							myDisplayLeft=(myDisplayLeft+1)%40;
					}
					else
					{
						if ((value&RL_MASK)!=0)
							myCursorPos=(myCursorPos+1)%80;
						else
							myCursorPos=(myCursorPos+79)%80;
					}
					break;
				case FUNCTION_SET:
					myDataInterface8Bits=(value&DL_MASK)!=0;
					myNumberDisplay2Lines=(value&N_MASK)!=0;
					myFont5x10=(value&F_MASK)!=0;
					myDataInterface4Bits=!myDataInterface8Bits;
					// Entering 4-bit mode makes the next strobe a high nibble.
					myHighNibble=myDataInterface4Bits;
					break;
				case SET_CGRAM_ADDRESS:
					break;
				case SET_DDRAM_ADDRESS:
					myAddress=value&ADDRESS_MASK;
					myCursorPos=myAddress;
					// Addresses from 40 up lose 24, so address 0x40 (64) maps to RAM index 40, the
					// start of the second row.
					if (myAddress>=40)
						myCursorPos-=24;
					break;
				default:
					break;			
			}
			// Dirty is set for every command, including ignored ones, so the next draw refreshes
			// the text.
			dirty=true;
		}

        private int decodeInstruction(int value)
        {
        	int bitMask=0x80;
        	while (bitMask!=0)
        	{
        		if ((value&bitMask)!=0)
        		{
        			return bitMask;
        		}
        		bitMask=bitMask>>1;
        	}
        	return bitMask;
        }
		
		private void writeData(int busValue,bool rs)
		{
			if (myHighNibble)
			{
				// The whole bus value is kept; the second strobe adds its top four bits as the low
				// nibble.
				busNibble=busValue;
				myHighNibble=false;
			}
			else
			{
				if (myDataInterface4Bits)
				{
					// First strobe 0x40 and second 0x10 give 0x40 + 0x01 = 0x41.
					busValue=busNibble+(busValue>>4);
					myHighNibble=myDataInterface4Bits;
				}
				if (rs)
					writeData(busValue);
				else
					writeRegister(busValue);
			}
		}
		
		public override void sweepPins(double elapsedTime)
		{
			if (EN==null)
				return;
			
			if (EN.FallingEdge)
			{
				int busValue;
				bool write=true;
				busValue=readBus();
				// With no R/W pin every strobe is a write.
				if (RW!=null)
				   write=RW.isLow();
				if (write)
				{
					writeData(busValue,RS.isHigh());
				}
				else
				{
					// A read outputs myAddress, the high nibble first and then the low nibble in
					// 4-bit mode, toggling myHighNibble as a write would.
					if (myHighNibble)
					{
						writeBus(myAddress);
						myHighNibble=false;
					}
					else
					{
						writeBus(myAddress);
						myHighNibble=myDataInterface4Bits;	
					}
				}
			}
			
			//disable write in final half of the strobe period
			if (writeEnabled)
			{
				// Only reached after a read strobe drove the bus, which needs R/W connected.
				if (RW.FallingEdge)
				{
					disableWrite();
				}
			}
		}

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}
		
		
		/**
		*  IDataListener interface
		*/
#region IDataListener Members

		public byte dataArrived(byte port,object source)
		{
			// Bit 0x10 of the port byte selects RS. The low nibble moves to the top four bits, so
			// 0x13 becomes a data nibble of 0x30, the same as one 4-bit bus strobe.
			bool rs = (port & (byte)0x10) != 0;
			port=(byte)((port<<4)&(byte)0xF0);
			
			writeData((int)port,rs);
			
			return 0;
		}

		public void dataSent(int bufferSize)
		{
		}

#endregion
   }
	
}
