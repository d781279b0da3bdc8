using System;
using System.Globalization;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.events;

namespace com.solvaria.sim
{
	/// <summary>
	/// Base of every part placed on a breadboard. The host hands it its properties, SVG and
	/// toolkit (IopenVBBSVGHost), then calls initialise, propertyChanged and initSVGRenderer; at
	/// run time wirePins, step, sweepPins, draw and ripUp. Every member is virtual and does
	/// nothing, so a part overrides only what it uses. The host's mouse calls arrive as
	/// MouseEvent handlers (mousePressed, mouseReleased, mouseClicked, mouseDragged, mouseMoved,
	/// mouseEntered, mouseExited).
	/// </summary>
	[ComVisible(true)]
	public abstract class OpenBELNONORComponent : IopenBELNONORInterface, IopenVBBSVGHost
	{
		public const int MASK_BIT_0 = 0x0001;
		public const int MASK_BIT_1 = 0x0002;
		public const int MASK_BIT_2 = 0x0004;
		public const int MASK_BIT_3 = 0x0008;
		public const int MASK_BIT_4 = 0x0010;
		public const int MASK_BIT_5 = 0x0020;
		public const int MASK_BIT_6 = 0x0040;
		public const int MASK_BIT_7 = 0x0080;
		public const int MASK_BIT_8 = 0x0100;
		public const int MASK_BIT_9 = 0x0200;
		public const int MASK_BIT_10 = 0x0400;
		public const int MASK_BIT_11 = 0x0800;
		public const int MASK_BIT_12 = 0x1000;
		public const int MASK_BIT_13 = 0x2000;
		public const int MASK_BIT_14 = 0x4000;
		public const int MASK_BIT_15 = 0x8000;

		protected IVBBApp _solutionInfo;

		/// <summary>
		/// The component id given by the host (ComponentId).
		/// </summary>
		protected int id;

		private IopenNorroTo myProperties;
		private IopenVBBSVG mySVG;
		private IPlatformToolkit myPlatformToolkit;
		private string myPath;
		private int myProduct;
		private string myName;
		private string myDescription;
		private object myBELNONORComponent;
		private IopenVBBRTI myRTI;
		private bool myVisible = true;
		private bool myMouseInside;
		private readonly object myLock = new object();

		protected OpenBELNONORComponent()
		{
		}

		protected OpenBELNONORComponent(IVBBApp solutionInfo)
		{
			_solutionInfo = solutionInfo;
		}

		/// <param name="name">the library or class name the part is known by</param>
		protected OpenBELNONORComponent(IVBBApp solutionInfo, string name)
		{
			_solutionInfo = solutionInfo;
			myName = name;
		}

		/// <summary>
		/// Called by the reference class right after the part is created by its class name: the
		/// part gets the application, and the name it was created by if it has none of its own.
		/// </summary>
		public virtual void InitialiseLocked(IVBBApp solutionInfo, string name)
		{
			lock (myLock)
			{
				if (_solutionInfo == null)
					_solutionInfo = solutionInfo;
				if (myName == null)
					myName = name;
			}
		}

		/// <summary>
		/// The name given at construction or by InitialiseLocked.
		/// </summary>
		public virtual string ComponentName
		{
			get { return myName; }
		}

		#region IopenVBBSVGHost

		public virtual IPlatformToolkit PlatformToolkit
		{
			get
			{
				// Falls back to the application's toolkit when the host has not set one.
				if (myPlatformToolkit == null && _solutionInfo != null)
					return _solutionInfo.PlatformToolkit;
				return myPlatformToolkit;
			}
			set { myPlatformToolkit = value; }
		}

		public virtual IopenVBBSVG SVG
		{
			get { return mySVG; }
			set { mySVG = value; }
		}

		public virtual string Path
		{
			get { return myPath; }
			set { myPath = value; }
		}

		public virtual IopenNorroTo Properties
		{
			get { return myProperties; }
			set { myProperties = value; }
		}

		public virtual int Product
		{
			get { return myProduct; }
			set { myProduct = value; }
		}

		#endregion

		#region IopenBELNONORInterface

		public virtual int PinCount
		{
			get { return 0; }
		}

		public virtual double CurrentTime
		{
			get { return 0.0; }
		}

		public virtual string ConfigXML
		{
			get { return null; }
		}

		public virtual IopenVBBRTI RTI
		{
			get { return myRTI; }
			set { myRTI = value; }
		}

		public virtual bool Visible
		{
			get { return myVisible; }
			set { myVisible = value; }
		}

		public virtual int ComponentId
		{
			get { return id; }
			set { id = value; }
		}

		public virtual object BELNONORComponent
		{
			get { return myBELNONORComponent; }
			set { myBELNONORComponent = value; }
		}

		public virtual bool Micro
		{
			get { return false; }
		}

		public virtual bool DualMicro
		{
			get { return false; }
		}

		public virtual bool IsPublishing { get; set; }

		public virtual string Description
		{
			get { return myDescription; }
			set { myDescription = value; }
		}

		public virtual IRectangle Bounds { get; set; }

		public virtual bool IsSchematic
		{
			get { return false; }
		}

		public virtual void initialise()
		{
		}

		public virtual void finalise()
		{
		}

		public virtual void propertyChanged()
		{
		}

		public virtual void initSVGRenderer()
		{
		}

		public virtual void initSVGRendererOverlay()
		{
		}

		public virtual void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
		}

		/// <summary>
		/// A part that does not step tells the scheduler so, which takes it out of the step loop;
		/// its pins still get swept when their voltages change.
		/// </summary>
		public virtual double step(double timeStep, IopenBELNONORStepInfo stepInfo)
		{
			return stepInfo.notifyNeverChanges();
		}

		public virtual void sweepPins(double elapsedTime)
		{
		}

		public virtual bool sweepFinal()
		{
			return false;
		}

		public virtual bool draw()
		{
			return false;
		}

		public virtual bool animate()
		{
			return false;
		}

		public virtual void ripUp()
		{
		}

		public virtual void reset()
		{
		}

		public virtual void halt()
		{
		}

		public virtual void resumeFromHalt()
		{
		}

		public virtual void startRuntime()
		{
		}

		public virtual void Dipose()
		{
			myProperties = null;
			mySVG = null;
			myPlatformToolkit = null;
			myBELNONORComponent = null;
			myRTI = null;
		}

		public virtual object invokeMethod(string methodName, object[] args)
		{
			return null;
		}

		public virtual bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int width, int height)
		{
			return false;
		}

		public virtual bool keyPressed(int keyCode, int ASCII)
		{
			return false;
		}

		public virtual bool keyDown(int keyCode, int ASCII)
		{
			return false;
		}

		public virtual bool keyUp(int keyCode, int ASCII)
		{
			return false;
		}

		#endregion

		#region Mouse

		private MouseEvent createMouseEvent(int button, float x, float y)
		{
			return new MouseEvent((int) x, (int) y, button);
		}

		public virtual void mouseClick(int button, float x, float y)
		{
			mouseClicked(createMouseEvent(button, x, y));
		}

		public virtual void mouseDoubleClick(int button, float x, float y)
		{
		}

		public virtual bool mouseDown(int button, float x, float y)
		{
			return mousePressed(createMouseEvent(button, x, y));
		}

		public virtual void mouseUp(int button, float x, float y)
		{
			mouseReleased(createMouseEvent(button, x, y));
		}

		/// <summary>
		/// A move with a button held is a drag. The first move over the part is an entry; a move
		/// outside its bounds (in the part's own frame) after that is an exit.
		/// </summary>
		public virtual void mouseMoved(int button, float x, float y)
		{
			MouseEvent e = createMouseEvent(button, x, y);
			IRectangle r = Bounds;
			bool inside = (r == null) || (x >= 0 && y >= 0 && x <= r.Width && y <= r.Height);
			if (inside && !myMouseInside)
			{
				myMouseInside = true;
				mouseEntered(e);
			}
			else if (!inside && myMouseInside)
			{
				myMouseInside = false;
				mouseExited(e);
				return;
			}
			if (button != 0)
				mouseDragged(e);
			else
				mouseMoved(e);
		}

		public virtual bool mousePressed(MouseEvent e)
		{
			return false;
		}

		public virtual void mouseClicked(MouseEvent e)
		{
		}

		public virtual void mouseReleased(MouseEvent e)
		{
		}

		public virtual void mouseDragged(MouseEvent e)
		{
		}

		public virtual void mouseMoved(MouseEvent e)
		{
		}

		public virtual void mouseEntered(MouseEvent e)
		{
		}

		public virtual void mouseExited(MouseEvent e)
		{
		}

		#endregion

		#region Property helpers

		/// <summary>
		/// The value of the named property, or defaultValue when there is no such property or it
		/// holds nothing.
		/// </summary>
		public virtual string getPropertyValueString(string name, string defaultValue)
		{
			IopenBELNONORProperty p = (Properties == null) ? null : Properties.getNamedProperty(name);
			if (p == null || string.IsNullOrEmpty(p.Value))
				return defaultValue;
			return p.Value;
		}

		/// <summary>
		/// The leading whole number of the named property ("2. Off" gives 2), or defaultValue when
		/// the property is missing or does not start with a number.
		/// </summary>
		public virtual int getPropertyValueInteger(string name, int defaultValue)
		{
			string s = getPropertyValueString(name, null);
			if (s == null)
				return defaultValue;
			s = s.Trim();
			int end = 0;
			if (end < s.Length && (s[end] == '-' || s[end] == '+'))
				end++;
			while (end < s.Length && char.IsDigit(s[end]))
				end++;
			int result;
			if (int.TryParse(s.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		/// <summary>
		/// The named property as a number, or defaultValue when it is missing or not a number.
		/// </summary>
		public virtual double getPropertyValueDouble(string name, double defaultValue)
		{
			string s = getPropertyValueString(name, null);
			double result;
			if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		/// <summary>
		/// A time such as "100ms", "1 us", "5ns" or "2s" in seconds (a bare number is seconds);
		/// 0 when the text holds no number.
		/// </summary>
		public virtual double decodeTime(string time)
		{
			if (time == null)
				return 0;
			string s = time.Trim().ToLowerInvariant();
			double scale = 1.0;
			if (s.EndsWith("ns"))
			{
				scale = 1e-9;
				s = s.Substring(0, s.Length - 2);
			}
			else if (s.EndsWith("us") || s.EndsWith("µs"))
			{
				scale = 1e-6;
				s = s.Substring(0, s.Length - 2);
			}
			else if (s.EndsWith("ms"))
			{
				scale = 1e-3;
				s = s.Substring(0, s.Length - 2);
			}
			else if (s.EndsWith("s"))
			{
				s = s.Substring(0, s.Length - 1);
			}
			double value;
			if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return 0;
			return value * scale;
		}

		/// <summary>
		/// For example, testBit(0x05, 2) is true and testBit(0x05, 1) is false.
		/// </summary>
		public virtual bool testBit(int value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public virtual IopenBELNONORXmlDocument createXMLDOM()
		{
			return PlatformToolkit.createXmlDocument();
		}

		#endregion

		#region Pin helpers for the chips

		/// <summary>
		/// Registers each wired pin as an input (sink) of this part; unwired (null) pins are
		/// skipped.
		/// </summary>
		public virtual void registerInputs(params IOpenBELNONORVoltage[] pins)
		{
			foreach (IOpenBELNONORVoltage pin in pins)
				if (pin != null)
					pin.RegisterAsVoltageSink(this);
		}

		/// <summary>
		/// Registers each wired pin as an output (source) of this part at the given voltage;
		/// unwired (null) pins are skipped.
		/// </summary>
		public virtual void registerOutputs(double initialVoltage, params IOpenBELNONORVoltage[] pins)
		{
			foreach (IOpenBELNONORVoltage pin in pins)
				if (pin != null)
					pin.RegisterAsVoltageSource(this, initialVoltage);
		}

		public virtual void registerOutputs(IOpenBELNONORVoltage[] pins, double initialVoltage)
		{
			registerOutputs(initialVoltage, pins);
		}

		public virtual void unRegisterInputs(params IOpenBELNONORVoltage[] pins)
		{
			foreach (IOpenBELNONORVoltage pin in pins)
				if (pin != null)
					pin.UnRegisterAsVoltageSink(this);
		}

		public virtual void unRegisterOutputs(params IOpenBELNONORVoltage[] pins)
		{
			foreach (IOpenBELNONORVoltage pin in pins)
				if (pin != null)
					pin.UnRegisterAsVoltageSource(this);
		}

		/// <summary>
		/// True when any of the pins is unwired (null).
		/// </summary>
		public virtual bool AnyNull(params IOpenBELNONORVoltage[] pins)
		{
			foreach (IOpenBELNONORVoltage pin in pins)
				if (pin == null)
					return true;
			return false;
		}

		/// <summary>
		/// Reads the pins as a binary number, the first pin the most significant bit; an unwired
		/// (null) pin reads as 0. {P3, P2, P1, P0} = 1,0,1,1 gives 0x0B.
		/// </summary>
		public virtual int readRegisterBigEndian(IOpenBELNONORVoltage[] pins)
		{
			int value = 0;
			foreach (IOpenBELNONORVoltage pin in pins)
			{
				value = value << 1;
				if (pin != null && pin.BooleanVoltage)
					value = value | 1;
			}
			return value;
		}

		/// <summary>
		/// Copies each input level onto the output at the same index, inverted when invert is
		/// set; a pair with an unwired pin is skipped.
		/// </summary>
		public virtual void bufferPins(IOpenBELNONORVoltage[] ins, IOpenBELNONORVoltage[] outs, bool invert)
		{
			int count = Math.Min(ins.Length, outs.Length);
			for (int i = 0; i < count; i++)
			{
				if (ins[i] != null && outs[i] != null)
					outs[i].BooleanVoltage = invert ? !ins[i].BooleanVoltage : ins[i].BooleanVoltage;
			}
		}

		#endregion
	}
}
