/*
 * Simulates a matrix keypad of Rows by Columns keys whose pins are the columns followed by the
 * rows. Mouse events are stored in nextEvent and handled in step, which maps the position to a
 * key, keeps at most one key held, toggles its graphic and calls doSwitch to join or break that
 * key's column pin with its row pin. initSVGRenderer rebuilds the body, pin labels and keys only
 * when rows, columns or mask change, and wirePins releases any held key.
 */
namespace com.solvaria.sim.components.userio
{
	using System;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.svg.events;
	using Microsoft.VisualBasic;
	
    [System.Runtime.InteropServices.ComVisible(true)]
	public class NumericKeypad : OpenBELNONORComponent
	{
		/// <summary>
		/// Key pitch, used both to place keys and to turn a mouse position into a key index.
		/// </summary>
		private const int KEYWIDTH = 42;
		private const int KEYHEIGHT = 42;
		private const int YOFFSET = 5;
		
		public override int PinCount
		{
			get
			{
				return myPinCount;
			}
		}
		
		internal int myPinCount = 8;
		internal int myRows = 4;
		internal int myCols = 4;
		/// <summary>
		/// Starts empty so the first initSVGRenderer with a non-empty mask does not take the
		/// no-change exit.
		/// </summary>
		internal string myMask = "";
		
		/// <summary>
		/// Index of the held key, or -1 when none is held.
		/// </summary>
		internal int myCurrentKey = - 1;
		
		internal NumericKey[] myKeys;
		
		internal IopenBELNONORXmlNode myPinout;
		internal IOpenBELNONORVoltage[] myPins;
		
		
		internal IOpenBELNONORVoltage myFusedPin;
		
		/// <summary>
		/// Set whenever a key changes and cleared by draw, which returns true once per change.
		/// </summary>
		internal bool dirty;

		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myPins = new IOpenBELNONORVoltage[myPinCount];
			for (int i = 0; i < myPinCount; i++)
			{
				if (portInterface.getPin(i + 1) != null)
				{
					myPins[i] = portInterface.getPin(i + 1);
				}
			}
			// Clears the held key's graphic and breaks its join, so a rewired circuit starts with
			// no key pressed.
			if (myCurrentKey != - 1)
			{
				myKeys[myCurrentKey].toggle();
				doSwitch(myCurrentKey, false);
				myCurrentKey = - 1;
				dirty = true;
			}
			// Drops any event that step has not handled yet.
			nextEvent = null;
		}
		
		public override bool draw()
		{
			if (dirty)
			{
				dirty = false;
				return true;
			}
			return false;
		}
		
		public override void  propertyChanged()
		{
			if (myPinout != null)
			{
				initSVGRenderer();
			}
		}
		
		public override void  initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			int rows = getPropertyValueInteger("Rows", 4);
			int cols = getPropertyValueInteger("Columns", 4);
			string mask = getPropertyValueString("Keymask", "123F456E789DA0BC");
			
			if (rows == myRows && cols == myCols && mask.Equals(myMask))
			{
				return ;
			}
			// A held key is released against the old pins before the layout changes.
			if (myCurrentKey != - 1)
			{
				doSwitch(myCurrentKey, false);
			}
			myRows = rows;
			myCols = cols;
			myMask = mask;
			
			// Every column and row gets one pin: 4 by 4 gives 8 pins.
			myPinCount = (myRows + myCols);
			myCurrentKey = - 1;
			
			myPinout = svg.createGroup();
			
			myPinout.AppendChild(svg.createRectangle(- 14, (- myRows * 42 - 14), myCols * 42 + 14, myRows * 42 + 14, "black", "black"));
			
			for (int i = 0; i < myCols + myRows; i++)
			{
				myPinout.AppendChild(svg.createPinCircle(14 * i, 14, 2, i + 1));
				if (i < myCols)
				{
					// Columns are labelled C1 upward from pin 1; rows count down, so with 4 by 4
					// pin 5 is R4 and pin 8 is R1, matching the pin doSwitch picks for each row.
					myPinout.AppendChild(svg.createText(i * 14 - 7, 14, "courier new", 8, "black", "C" + Convert.ToString(i + 1)));
				}
				else
				{
					myPinout.AppendChild(svg.createText(i * 14 - 7, 14, "courier new", 8, "black", "R" + Convert.ToString(myPinCount - i)));
				}
			}
			
			svg.SetActiveGraphic(myPinout);
			
			myKeys = new NumericKey[myRows * myCols];
			for (int r = 0; r < myRows; r++)
			{
				for (int c = 0; c < myCols; c++)
				{
					// Keys are numbered row by row; row 0 is drawn highest, at y = -myRows*42, and
					// the last row at y = -42. With the default mask, row 1, column 2 is index 6
					// and shows "6".
					int index = (myCols * r) + c;
					if (index > myMask.Length)
					{
					}
					else
					{
						// When the mask is shorter than the key count, Substring throws and the
						// slot stays null; step skips null slots.
						try
						{
							myKeys[index] = new NumericKey(svg, (KEYWIDTH * c), (- (myRows - r) * KEYHEIGHT), myMask.Substring(index, (index + 1) - index));
						}
						catch (Exception exp)
						{
						}
					}
				}
			}
		}
		
		public override void  initialise()
		{
			IopenBELNONORProperty ptyRows;
			ptyRows = Properties.createProperty("Rows");
			ptyRows.Description = "Number of switch rows";
			ptyRows.Value = "4";
			Properties.add(ptyRows);
			
			IopenBELNONORProperty ptyCols;
			ptyCols = Properties.createProperty("Columns");
			ptyCols.Description = "Number of switch rows";
			ptyCols.Value = "4";
			Properties.add(ptyCols);
			
			IopenBELNONORProperty ptyKeyMask;
			ptyKeyMask = Properties.createProperty("Keymask");
			ptyKeyMask.Description = "The keys to display on the key buttons";
			ptyKeyMask.Value = "123F456E789DA0BC";
			Properties.add(ptyKeyMask);
		}
		
		public override double step(double stepTime, IopenBELNONORStepInfo info)
		{
			if (nextEvent != null)
			{
				int kx, ky;
				int ki;
				
				// Divides the event position by the key pitch: with 4 columns, X 100 and Y 50 give
				// column 2, row 1, key 6.
				kx = nextEvent.X / KEYWIDTH;
				ky = nextEvent.Y / KEYHEIGHT;
				ki = (myCols * ky) + kx;
				
				if (ki < myKeys.Length && myKeys[ki] != null)
				{
					// With nothing held the key is pressed; clicking the held key releases it;
					// clicking another key releases the old one before pressing the new one.
					if (myCurrentKey == - 1)
					{
						myCurrentKey = ki;
						myKeys[myCurrentKey].toggle();
						doSwitch(myCurrentKey, true);
					}
					else
					{
						if (myCurrentKey == ki)
						{
							myKeys[myCurrentKey].toggle();
							doSwitch(myCurrentKey, false);
							myCurrentKey = - 1;
						}
						else
						{
							myKeys[myCurrentKey].toggle();
							doSwitch(myCurrentKey, false);
							myCurrentKey = ki;
							myKeys[myCurrentKey].toggle();
							doSwitch(myCurrentKey, true);
						}
					}
					dirty = true;
				}
				nextEvent = null;
				return 0;
			}
			else
				return 0.1;
		}

        private void doSwitch(int keyIndex, bool OnOff)
		{
			// i is the column and j the row, and the row pin is counted from the end: in a 4 by 4
			// pad key 6 joins pin 3 (C3) with pin 7 (R2). If either pin is unwired nothing
			// happens.
			int i = keyIndex % myCols;
			int j = keyIndex / myCols;
			
			IOpenBELNONORVoltage pin1 = myPins[i];
			IOpenBELNONORVoltage pin2 = myPins[myPinCount - j - 1];
			if (pin2 != null && pin1 != null)
			{
				if (OnOff)
				{
					pin2.makeJoin(pin1, this);
				}
				else
				{
					pin2.breakJoin(pin1, this);
				}
			}
		}

        public override bool mousePressed(MouseEvent e)
		{
            // Both press and click overwrite nextEvent, so only the latest unhandled event is
            // acted on.
            nextEvent = e;
			return true;
		}
		
		public override void  mouseClicked(MouseEvent e)
		{
            nextEvent = e;
		}
		
		internal MouseEvent nextEvent;
	}
}
