/*
 * Simulates a small serial terminal attached to two pins. A UART decodes incoming bytes into a
 * 40-column receive line and a scrolling history. Keystrokes are either sent byte by byte (ASCII
 * mode) or collected and sent as hex-decoded bytes on Enter (HEX mode). initialise must run before
 * wirePins, because wirePins reads the Mode property object that initialise creates; wirePins then
 * builds the UART and the line buffers. The simulator drives sweepPins and step, which forward to
 * the UART, and the UART calls dataArrived for each received byte; dataArrived and keyPressed set
 * dirty, which draw reports once, and drawDirect paints the send line at the top and received
 * lines from the bottom up.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.IO;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.comms;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.comms
{
	[ComVisible(true)]
	public class MiniTerminal : OpenBELNONORComponent, IDataListener
	{
		internal IopenBELNONORXmlNode myPinout;
		internal IOpenBELNONORVoltage myOutputPin;
		internal IOpenBELNONORVoltage myInputPin;
		internal int myPort;
		internal Stream out_;
		internal Stream in_;
		internal bool running = false;
		private static string PROPERTY_MODE = "Mode";
		private static string PROPERTY_ENTER = "Enter";
		private static string PROPERTY_BAUD = "Baud";
		internal bool myOutputState = false;
		internal double myBaud = DEFAULT_BAUD;
		internal double myElapsedTime = 0;
		internal UART myUart = null;
		internal IopenVBBSVGFrame myTextFrame;
		private static string PROPERTY_PORT = "Port";
		private const int numberOfSendLines = 1;
		private const int numberOfReceiveLines = 9;
		/// <summary>
		/// Caps both the receive and send line buffers; bytes past column 40 are dropped, not
		/// wrapped onto a new line.
		/// </summary>
		private int numberOfCols = 40;
		private int charsPerLine = 80;
		private static double DEFAULT_BAUD = 0.00010416666918899864;
		/// <summary>
		/// Finished received lines, oldest first; drawDirect trims this list to the newest 20.
		/// </summary>
		private List<string> myReceivedText;
		private string myCurrentReceivedLine;
		private int rxCursorPos = 0;
		private int txCursorPos = 0;
		internal int width = 280;
		/// <summary>
		/// Reused per-line byte buffers sized to numberOfCols; they are never cleared, so only the
		/// range before each cursor is meaningful.
		/// </summary>
		private byte[] rxLineData, txLineData;

		internal int sendHeight = 14 /*charHeight*/ * numberOfSendLines;
		internal int receiveHeight = 14 /*charHeight*/ * numberOfReceiveLines;

		internal bool dirty = false;
		/// <summary>
		/// Bytes sent after a line on Enter; a length of 2 also switches dataArrived to CR+LF
		/// pairing.
		/// </summary>
		internal int[] eol;
		/// <summary>
		/// Last received byte, kept so dataArrived can tell whether an LF directly follows a CR.
		/// </summary>
		internal byte previous;
		private IopenBELNONORProperty _ptyMode;
		bool _asciimode = false;
		double lastZoom;
		IFont f;

		public override int PinCount
		{
			get
			{
				const int kNumberOfPinsRequired = 2;
				return kNumberOfPinsRequired;
			}
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myOutputPin = portInterface.getPin(1);
			myInputPin = portInterface.getPin(2);
			// The baud comes from the Baud property (default 9600), and registering this object as
			// listener is what routes received bytes to dataArrived.
			myUart = new UART(this, myOutputPin, myInputPin, getPropertyValueInteger(PROPERTY_BAUD, 9600), true);
			myUart.setListener(this);
			rxLineData = new byte[numberOfCols];
			txLineData = new byte[numberOfCols];
			myReceivedText = new List<string>();
			rxCursorPos = 0;
			txCursorPos = 0;
			// Relies on initialise having created _ptyMode; any Mode value other than ASCII is
			// treated as HEX.
			_asciimode = _ptyMode.Value == "ASCII";
			// Any Enter value not matched below, including CR+LF(13,10), falls through to sending
			// CR then LF.
			string ret = getPropertyValueString(PROPERTY_ENTER, "LF(10)");
			if (ret.Equals("CR(13)"))
			{
				eol = new int[] { '\r' };
			}
			else if (ret.Equals("LF(10)"))
			{
				eol = new int[] { '\n' };
			}
			else if (ret.Equals("Empty"))
			{
				eol = new int[0];
			}
			else
			{
				eol = new int[] { '\r', '\n' };
			}
			dirty = true;
		}

		public virtual void dataSent(int bufferSize)
		{
		}
		private string CurrentLine()
		{
			// Skips leading zero bytes before the cursor, e.g. buffer [0,0,'h','i'] with cursor 4
			// gives "hi"; a buffer of only zeros gives an empty string.
			int i = 0;
			while (i < rxCursorPos)
			{
				if (rxLineData[i] != 0)
					return System.Text.Encoding.ASCII.GetString(rxLineData, i, rxCursorPos - i);
				i++;
			}
			return "";
		}
		private string CurrentSendLine()
		{
			// The prompt character is added only for display and is never sent.
			return ">" + System.Text.Encoding.ASCII.GetString(txLineData, 0, txCursorPos);
		}
		public virtual byte dataArrived(byte arrived, object source)
		{
			dirty = true;
			switch (arrived)
			{
				// Backspace only moves the cursor back; the old byte stays in the buffer until the
				// next character overwrites it.
				case (byte)8:
					if (rxCursorPos < numberOfCols)
					{
						if (rxCursorPos > 0)
						{
							rxCursorPos--;
						}
					}
					break;
				case (byte)10:
				case (byte)13:
					// In CR+LF mode only an LF that directly follows a CR ends the line, and a
					// lone CR or LF is skipped but still recorded in previous. In the other modes
					// every CR and every LF ends a line, so a CR LF pair yields the text and then
					// an empty line.
					if (eol.Length == 2)
					{
						bool newEol = arrived == 10 && previous != 13 || arrived != 10;
						if (newEol) break;
					}
					string s = CurrentLine();
					myReceivedText.Add(s);
					rxCursorPos = 0;
					break;
				default:
					// Characters beyond column 40 are dropped until a line end resets the cursor.
					if (rxCursorPos < numberOfCols)
					{
						rxLineData[rxCursorPos++] = arrived;
					}
					break;
			}
			previous = arrived;
			return 0;
		}

		public override bool draw()
		{
			// Reports a pending repaint once and clears the flag, so later calls return true only
			// after new activity.
			if (dirty)
			{
				dirty = false;
				return true;
			}
			return false;
		}

		public static byte[] StringToByteArrayFastest(string hex)
		{
			// Two hex digits make one byte, e.g. "1A3F" gives {0x1A, 0x3F}; halving the length
			// means an odd trailing digit is ignored.
			byte[] HexAsBytes = new byte[hex.Length >> 1];
			for (int index = 0; index < hex.Length >> 1; ++index)
			{
				HexAsBytes[index] = (byte)((GetHexVal(hex[index << 1]) << 4) + (GetHexVal(hex[(index << 1) + 1])));
			}
			return HexAsBytes;
		}

		public static int GetHexVal(char hex)
		{
			int val = (int)hex;
			// Maps '0'-'9' by subtracting 48, 'A'-'F' by 55 and 'a'-'f' by 87, e.g. 'F' (70) gives
			// 15 and 'a' (97) gives 10; other characters are not checked.
			return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
		}

		public override bool keyPressed(int keyCode, int ASCII)
		{
			// Before wirePins there is no UART, so keys are ignored, though the method still
			// returns true.
			if (myUart != null)
			{
				dirty = true;
				switch (ASCII)
				{
					// Backspace is sent immediately in both modes, in addition to moving the local
					// cursor back.
					case (byte)8:
						if (txCursorPos < numberOfCols)
						{
							if (txCursorPos > 0)
							{
								txCursorPos--;
							}
						}
						myUart.WriteByte(ASCII);
						break;
					case (byte)10:
						break;
					// In HEX mode the typed line is decoded only on Enter: "4142" sends bytes 0x41
					// and 0x42, and a line with an odd number of characters sends no data. The
					// line-ending bytes follow in both modes.
					case (byte)13:
						if (!_asciimode)
						{
							string s = System.Text.Encoding.ASCII.GetString(txLineData, 0, txCursorPos);
							if (s.Length % 2 == 0)
							{
								byte[] bytes = StringToByteArrayFastest(s);
								myUart.Write(bytes, 0, bytes.Length);
							}
						}
						for (int k = 0; k < eol.Length; k++)
						{
							myUart.WriteByte(eol[k]);
						}
						txCursorPos = 0;
						break;
					default:
						if (txCursorPos < numberOfCols)
						{
							txLineData[txCursorPos++] = (byte)ASCII;
						}
						// In ASCII mode each character goes out as it is typed, so Enter adds only
						// the line ending.
						if (_asciimode)
							myUart.WriteByte(ASCII);
						break;
				}
			}
			return true;
		}

		public override void propertyChanged()
		{
			myPort = getPropertyValueInteger(PROPERTY_PORT, 5000);
		}

		public override void initialise()
		{
			// Creates the Baud, Enter and Mode properties with their defaults; the same local
			// variable is reused for the Enter property.
			IopenBELNONORProperty ptyBaud = Properties.createProperty(PROPERTY_BAUD);
			ptyBaud.Description = "Baud";
			ptyBaud.Options.AddItem("2400");
			ptyBaud.Options.AddItem("4800");
			ptyBaud.Options.AddItem("9600");
			ptyBaud.Options.AddItem("19200");
			ptyBaud.Options.AddItem("57600");
			ptyBaud.Options.AddItem("115200");
			ptyBaud.Value = "9600";
			Properties.add(ptyBaud);
			ptyBaud = Properties.createProperty(PROPERTY_ENTER);
			ptyBaud.Description = "Enter";
			ptyBaud.Options.AddItem("CR(13)");
			ptyBaud.Options.AddItem("LF(10)");
			ptyBaud.Options.AddItem("CR+LF(13,10)");
			ptyBaud.Options.AddItem("Empty");
			ptyBaud.Value = "LF(10)";
			Properties.add(ptyBaud);
			// Kept in a field because wirePins reads its Value directly.
			_ptyMode = Properties.createProperty(PROPERTY_MODE);
			_ptyMode.Description = "Mode";
			_ptyMode.Options.AddItem("ASCII");
			_ptyMode.Options.AddItem("HEX");
			_ptyMode.Value = "ASCII";
			Properties.add(_ptyMode);
		}
		public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			// With 14-pixel lines, y is 14 + 126 = 140. The send strip starts at y=-28 with the
			// receive area below it, the RX/TX labels sit at y=154 and both pins at y=168.
			int y = sendHeight + receiveHeight;
			string a = "<g>";
			a += "<rect fill=\"black\" x=\"0\" y=\"-28\" width=\"" + BELNONORConverter.ToString(width) + "\" height=\"" + BELNONORConverter.ToString(sendHeight + 2) + "\" /> ";
			a += "<rect fill=\"black\" x=\"0\" y=\"" + BELNONORConverter.ToString(sendHeight + 4 - 28) + "\" width=\"" + BELNONORConverter.ToString(width) + "\" height=\"" + BELNONORConverter.ToString(y - 2) + "\" /> ";
			a += "<text x=\"" + BELNONORConverter.ToString(width - 40) + "\" y=\"" + BELNONORConverter.ToString(y + 14) + "\" font-family=\"courier new\" font-size=\"10\"  stroke=\"gray\">RX</text>";
			a += "<text x=\"" + BELNONORConverter.ToString(width - 20) + "\" y=\"" + BELNONORConverter.ToString(y + 14) + "\" font-family=\"courier new\" font-size=\"10\"  stroke=\"gray\">TX</text>";
			a += "</g>";
			pinout.AppendChild(svg.createGroup(a));
			// With the default width of 280, pin 1 is drawn at x=266 and pin 2 at x=252.
			pinout.AppendChild(svg.createPinCircle(width - 7.0f * 2, y + 14.0f * 2, 1.0f * 2, 1));
			pinout.AppendChild(svg.createPinCircle(width - 14.0f * 2, y + 14.0f * 2, 1.0f * 2, 2));
		} //createStaticGraphic

		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			myPinout = svg.createGroup();
			createStaticGraphic(svg, myPinout, true);
			svg.SetActiveGraphic(myPinout);
		} //initSVGRenderer

		public override void sweepPins(double elapsedTime)
		{
			// myUart exists only after wirePins, so pins must be wired before the simulator sweeps
			// or steps this component.
			myUart.sweepPins(elapsedTime);
		} //sweepPins

		public override double step(double timeStep, IopenBELNONORStepInfo info)
		{
			return myUart.Step(timeStep);
		} //step
		public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
		{
			if (myReceivedText == null)
			{
				return false;
			}
			try
			{
				dirty = false;
				// The font is rebuilt only when the zoom changes, scaled from 8 points at zoom 1.
				if (zoom != lastZoom)
				{
					f = g.createFont("Courier New", 8*zoom);
					lastZoom = zoom;
				}
				g.DrawString(CurrentSendLine(), f, g.BrushesWhite, 0, 2, 0);
				// History is trimmed to the newest 20 lines here, during painting, not when lines
				// arrive.
				while (myReceivedText.Count > 20)
				{
					myReceivedText.RemoveAt(0);
				}
				int fontPitch = (int)(10 * zoom);

				// Drawing goes upward from the bottom. With zoom 1 and h=200 the pitch is 10, so
				// the partial line sits at y=140 and up to 12 stored lines, newest first, at 130,
				// 120 and so on.
				int yy = h - 6 * fontPitch;
				g.DrawString(CurrentLine(), f, g.BrushesWhite, 0, yy, 0);
				yy -= fontPitch;
				int ln = myReceivedText.Count - 1;
				if (ln>=0)
				{
					for (int i = 0; i < 12; i++)
					{
						g.DrawString(myReceivedText[ln--], f, g.BrushesWhite, 0, yy, 0);
						yy -= fontPitch;
						if (ln < 0)
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// Any drawing failure is reported as false rather than thrown.
				return false;
			}
			return true;
		}


	} //MiniTerminal
} //com.solvaria
