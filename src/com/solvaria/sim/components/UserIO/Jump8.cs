/*
 * Models a row of on/off jumper switches, each of which bridges a bottom pin to a top pin.
 * wirePins fetches each pin pair. A mouse press toggles a switch, moves its white knob through
 * positionDIP, and joins or breaks the pair's voltages. draw repaints any knob moves that are
 * still pending. Switch state in mySwitch survives rewiring, and halt clears myWired, so presses
 * after that change only the picture until the next wiring.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.events;
using com.solvaria.sim.components;
using com.solvaria.svg;
namespace com.solvaria.sim.components.userio
{
	///<summary> *
	/// 8 pin switch (1 x jump 8)
	///*
	/// </summary>
	[ComVisible(true)]
	public class Jump8:OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				// Each switch has two pins: bottom pins are 1..n and top pins are n+1..2n.
				return myPinCount * 2;
			}
			
		}
		
		public Jump8():this(8)
		{
		}
		
		private int myPinCount = 8;
		internal IopenBELNONORXmlNode myPinout;
		internal IOpenBELNONORVoltage[] myPinA;
		internal IOpenBELNONORVoltage[] myPinB;
		internal IopenVBBSVGFrame[] myjumpSwitch;
		
		/// <summary>
		/// mySwitch holds the on/off state of each switch, myChanged marks toggles whose join has
		/// not been applied yet, and myDrawDirty marks knobs that positionDIP has not moved yet.
		/// </summary>
		private bool[] mySwitch;
		private bool[] myChanged;
		private bool[] myDrawDirty;
        private bool[] myWired;
		
		internal bool dirty = false;
        internal MouseEvent clickEvent;
		
		public Jump8(int pinCount):base()
		{
			this.myPinCount = pinCount;
			
			myChanged = new bool[myPinCount];
			mySwitch = new bool[myPinCount];
			myDrawDirty = new bool[myPinCount];
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
            myWired = new bool[myPinCount];
			myPinA = new IOpenBELNONORVoltage[myPinCount];
			myPinB = new IOpenBELNONORVoltage[myPinCount];
			
			for (int i = 0; i < myPinCount; i++)
			{
				// A switch takes part only if both of its pins are wired; otherwise myWired stays
				// false and presses never join or break it.
				if (portInterface.isAWiredPin(i + 1) && portInterface.isAWiredPin(myPinCount + i + 1))
				{
					myPinA[i] = portInterface.getPin(i + 1);
					myPinB[i] = portInterface.getPin(myPinCount + i + 1);
                    myWired[i] = true;
					
					// Also do joins now if not in static analysis, as we can assume that it's in simulation mode now and make the joins to keep the sim working.
					if (!errors.IsStaticAnalysis)
					{
						if (mySwitch[i])
						{
							myPinA[i].makeJoin(myPinB[i], this);
						}
					}
				}
			}
		}
		
		private void  positionDIP()
		{
			for (int i = 0; i < myPinCount; i++)
			{
				// Only knobs flagged by a press are moved; the on position sits 14 units higher
				// than the off position.
				if (myDrawDirty[i])
				{
					if (mySwitch[i])
					{
						myjumpSwitch[i].translate(i * 14 - 3, - 35);
					}
					else
					{
						myjumpSwitch[i].translate(i * 14 - 3, - 21);
					}
					myDrawDirty[i] = false;
				}
			}
		}
		
		public override bool draw()
		{
			if (dirty)
			{
				positionDIP();
				dirty = false;
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public override void  halt()
		{
			myWired = null;
		}
		
		public override void  initSVGRenderer()
		{
			IopenVBBSVG svg = this.SVG;
			
			// TOP
			myPinout = svg.createGroup();
			myPinout.AppendChild(svg.createRectangle(- 7, - 49, 14 * myPinCount, 49, "darkblue", "darkblue"));
			
			// PINOUTS
			for (int i = 0; i < myPinCount; i++)
			{
				//PIN MIDDLE OF TOP
				myPinout.AppendChild(svg.createRectangle(- 4.6666665f + 14 * i, - 36.4f, 9.38f, 24.5f, "grey", "grey"));
				myPinout.AppendChild(svg.createRectangle(- 4.6666665f + 14 * i, - 36.4f, 1, 24.5f, "darkgrey", "darkgrey"));
				
				myPinout.AppendChild(svg.createPinLine(14 * i, 14, 14 * i, 0, i + 1));
				myPinout.AppendChild(svg.createPinLine(14 * i, - 70, 14 * i, - 49, i + 1 + myPinCount));
			}
			
			//TEXT ON
			myPinout.AppendChild(svg.createText(- 6, - 38.5f, "arial", 6, "white", "ON"));
			
			// To display correctly we must do SetActiveGraphic before we declare the child frames;
			svg.SetActiveGraphic(myPinout);
			
			//SWITCHES
			myjumpSwitch = new IopenVBBSVGFrame[myPinCount];
			
			for (int i = 0; i < myPinCount; i++)
			{
				myjumpSwitch[i] = svg.createFrame();
				myjumpSwitch[i].append(svg.createRectangle(0, 0, 7, 7, "white", "white"));
				myjumpSwitch[i].Visible = true;
				myjumpSwitch[i].translate(i * 14 + - 3, - 21);
			}
		}
		
		public override double step(double stepTime, IopenBELNONORStepInfo info)
		{
			// The switch has no timed behaviour because joins are made in mouse handling, so it
			// asks never to be stepped again and returns 0.
			info.notifyNeverChanges();
			return 0;
		}
		
		public override bool mousePressed(MouseEvent e)
		{
			int mouseX = 5;
			
			// Switch columns are 14 wide with an offset of 5. For example, e.X = 33 gives
			// (33-5)/14 = 2, the third switch; e.X from 1 to 4 also truncates to switch 0.
			if (e.X > 0 && e.X < myPinCount * 14 + mouseX)
			{
				int switchNumber = (e.X - mouseX) / 14;
				myChanged[switchNumber] = true;
				myDrawDirty[switchNumber] = true;
				mySwitch[switchNumber] = ! mySwitch[switchNumber];
				dirty = true;
				positionDIP();
            }
			// While the port is unwired the change flags stay set, and they are applied on the
			// first press after wirePins restores myWired.
			if (myWired != null)
			{
				for (int i = 0; i < myPinCount; i++)
				{
					if (myChanged[i])
					{
						if (myWired[i])
						{
							if (mySwitch[i])
							{
								myPinA[i].makeJoin(myPinB[i], this);
							}
							else
							{
								myPinA[i].breakJoin(myPinB[i], this);
							}
						}
	 					myChanged[i] = false;
					}
				}
			}
			// Reports whether a repaint is pending, which includes earlier presses that have not
			// been drawn yet.
			return dirty;
		}
		
	}
}
