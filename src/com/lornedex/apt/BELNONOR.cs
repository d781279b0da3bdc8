/*
 * Declares contracts only, with no method bodies, so all behaviour lives in classes that implement
 * these interfaces. The com.lornedex.apt interfaces carry ComVisible(true), which exposes them to
 * COM clients. PeripheralFactory is the hub that returns many of the device interfaces, and its
 * create methods often take a listener, a priority or an implementation selector. Events flow back
 * to callers through listener interfaces, which callers pass in at creation or through add and
 * remove pairs. The later namespaces add byte-store and stream contracts, and then drawing,
 * debugger and debuggee control, net voltage nodes and platform file and resource access.
 */
namespace com.lornedex.apt
{
	
	using System.Runtime.InteropServices;

	/// <summary>
	/// OutputPins, Duration and Frequency are write-only, so a caller that needs these settings
	/// later must keep its own copy. ready() takes no arguments and returns a bool, so a caller can
	/// poll it between start() and stop().
	/// </summary>
	[ComVisible(true)]
	public interface FrequencyGenerator
	{

	  int OutputPins {set;}
	  int Duration {set;}
	  /// <summary>
	  /// Frequency is a long, while Duration and OutputPins are ints. PWM.Frequency is also a
	  /// set-only long, but PeripheralFactory.createPWM takes its frequency as an int.
	  /// </summary>
	  long Frequency {set;}

	  void start();

	  bool ready();

	  void stop();
	}

	/// <summary>
	/// Offers the bus at two levels: single steps (start, stop and restart bits, one byte at a
	/// time) and whole transfers through write and read, which report a bool.
	/// </summary>
	[ComVisible(true)]
	public interface I2CMaster
	{
		void start();
		void stop();
		void generateStartBit();
		void generateStopBit();
		void generateRestartBit();
		void sendByte(sbyte b);
		/// <summary>
		/// The ACK flag is passed for each received byte here. The block read below takes a single
		/// terminatingACK flag for the whole call.
		/// </summary>
		sbyte receiveByte(bool ACK);
		/// <summary>
		/// write and read take both an array and a length, so a transfer can use fewer bytes than
		/// the array holds. Bytes here are signed sbyte, while IPropellerCog.Write uses unsigned
		/// byte.
		/// </summary>
		bool write(sbyte[] writeMe, int length);
		bool read(sbyte[] readInto, int length, bool terminatingACK);
	}

	/// <summary>
	/// The wait methods and the byte queue methods take a cogId as their first argument. WritePin,
	/// ReadPin, getCNT and getCLOCK take none, so pin access and counter reads are not tied to a
	/// cog through this interface.
	/// </summary>
	[ComVisible(true)]
	public interface IPropellerCog
	{
	  int getCNT();

	  int getCLOCK();

	  void WaitForRisingEdge(int cogId, int pin);

	  void WaitForFallingEdge(int cogId, int pin);

	  void WaitForHigh(int cogId, int pin);

	  void WaitForLow(int cogId, int pin);

	  void WritePin(int pin, int value);

	  int ReadPin(int pin);

	  void WaitForCounter(int cogId, int clocks);

	  /// <summary>
	  /// IncomingFIFO is typed as object, so callers must cast it to whatever type the
	  /// implementation returns.
	  /// </summary>
	  object IncomingFIFO {get;}

	  void WriteCog2App(int cogId, byte data);

	  byte DequeueByte(int cogId);

	  /// <summary>
	  /// Takes a slice of toWrite that starts at pos and runs for len bytes, and returns an int.
	  /// WriteCog2App and DequeueByte move one byte at a time for the same cogId key.
	  /// </summary>
	  int Write(int cogId, byte[] toWrite, int pos, int len);

	  int Tick();

	}

	/// <summary>
	/// Receives KeyEvent callbacks from a Keyboard. A listener can be supplied to
	/// PeripheralFactory.createKeyboard or added later through Keyboard.addListener.
	/// </summary>
	[ComVisible(true)]
	public interface KeyListener
	{

	  void keyPressed(KeyEvent e);

	  void keyReleased(KeyEvent e);

	}

	/// <summary>
	/// Listeners are managed through an add and remove pair, so one keyboard can notify several
	/// KeyListener objects.
	/// </summary>
	[ComVisible(true)]
	public interface Keyboard
	{

	  void addListener(KeyListener listener);

	  void removeListener(KeyListener listener);

	  void start();

	  void stop();

	}  

	/// <summary>
	/// Duty can be read and written. DutyRange is read-only, so a caller reads it from the
	/// implementation instead of assuming a fixed scale for Duty. Frequency can be set but not read
	/// back.
	/// </summary>
	[ComVisible(true)]
	public interface PWM
	{

	  int Duty {get;set;}
	  int DutyRange {get;}
	  long Frequency {set;}

	  void start();
	  void stop();

	}

	/// <summary>
	/// Period can be read and written after creation. PeripheralFactory.createPeriodicTimer takes
	/// an initial delayms value along with a first TimerListener, and further listeners use the add
	/// and remove pair.
	/// </summary>
	[ComVisible(true)]
	public interface PeriodicTimer
	{

	  int Period {get;set;}

	  void addTimerListener(TimerListener listener);

	  void removeTimerListener(TimerListener listener);

	  void start();

	  void stop();

	}

	/// <summary>
	/// The get members take no arguments and return existing facilities such as the byte store,
	/// device info and port I/O. The create members build new device objects from their arguments.
	/// Both getPortIO and createPortIO return IPortIO, one through each style.
	/// </summary>
	[ComVisible(true)]
	public interface PeripheralFactory
	{

		com.lornedex.io.ByteDataStore getEEPROM();

		DeviceInfo getDeviceInfo();

		com.lornedex.io.IPortIO getPortIO();

		/// <summary>
		/// The devices come back as an untyped object[], so callers must cast each element.
		/// </summary>
		object[] getBELNONORDevices();

		string GetPropertyValue(string property);

		/// <summary>
		/// The global:: prefix is needed because this code sits inside com.lornedex.apt. Without
		/// it, the name lornedex would resolve to com.lornedex instead of the top-level lornedex
		/// namespace.
		/// </summary>
		global::lornedex.LornedexRunnable UVMRunnable {set;}
	  
		com.lornedex.io.IPortIO createPortIO();

		
		IPropellerCog createPropeller();

		StepperMotorController createStepperMotorController();

		ADCReader createADCReader(int channel, int samplingMode);

		/// <summary>
		/// There are two overloads. This one takes a typed SerialPortListener with a priority and
		/// an implementation selector. The next one takes the listener as object plus a baud rate,
		/// so its listener type is not checked at compile time.
		/// </summary>
		SerialPort createSerialPort(SerialPortListener listener, int priority, int implementation);

		SerialPort createSerialPort(object listener, int baud);

		/// <summary>
		/// A pin monitor identifies its pin by a single portPinId, while createPin takes portId and
		/// pinId as separate arguments.
		/// </summary>
		PinMonitor createPinMonitor(PinListener listener,int portPinId, int pinConfigFlags, int priority);

		PortMonitor createPortMonitor(PortListener listener, int portConfigFlags, int priority);

		RealTimeClock createRealTimeClock(TimerListener timer, int priority);

		FrequencyGenerator createFrequencyGenerator(int implementation);

		PulseTrainGen createPulseTrainGenerator(int implementation);

		I2CMaster createI2CMaster(int configFlags);

		SPIMaster createSPIMaster(int configFlags);

		PWM createPWM(int channel, int frequency);

		Time createTime();

		Keyboard createKeyboard(KeyListener listener, int priority, int implementation);

		PointingDevice createPointingDevice(PointingDeviceListener listener, int priority, int implementation);

		PeriodicTimer createPeriodicTimer(TimerListener listener, int delayms, int priority);

		/// <summary>
		/// The two createPulseMonitor overloads differ only in maxPulseWidthMicroSeconds, a long
		/// given in microseconds, which this overload takes and the next one leaves out.
		/// </summary>
		PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, long maxPulseWidthMicroSeconds, int priority);

		PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, int priority);

		MultiServoController createMultiServoController();

		/// <summary>
		/// A caller that doesn't pick an implementation uses the parameterless overload above.
		/// </summary>
		MultiServoController createMultiServoController(int implementation);

		MultiDCMotorController createMultiDCMotorController(int implementation);


		/// <summary>
		/// createPin needs both a port and a pin id. createLocalPort needs only the port id and
		/// returns a Port whose members then take a pinId for each pin.
		/// </summary>
		Pin createPin(int portId, int pinId);

		Port createLocalPort(int portId);
		
		/** SuperCAM specialisation
		 * 
		 */
		object createCamera();
	
		/** Debugger Interface
		 * 
		 */
		com.solvaria.interfaces.IDebugger Debugger {get;set;}
	
		void RipUp();
	
	}

	/// <summary>
	/// Offers several overlapping ways to drive and read one pin. Writes go through the OutputPin
	/// setter, setPin, setPinHigh and setPinLow, and the setOutputPin pair. Reads go through
	/// getPin, isPinHigh, isPinLow and the InputPin properties. setPinAsInput and setPinAsOutput
	/// set the direction explicitly, while the toggle methods take no value.
	/// </summary>
	[ComVisible(true)]
	public interface Pin
	{

	  bool OutputPin {set;}

	  bool InputPin {get;}

	  bool InputPinHigh {get;}

	  bool InputPinLow {get;}

	  void setPin(bool value_Renamed);

	  bool getPin();

	  void setPinHigh();

	  void setOutputPinHigh();

	  void setPinLow();

	  void setOutputPinLow();

	  void setPinAsInput();

	  void setPinAsOutput();

	  bool isPinHigh();

	  bool isPinLow();

	  void togglePin();

	  void toggleOutputPin();

	  void togglePinTris();

	}

	[ComVisible(true)]
	public interface PinListener
	{

	  /// <summary>
	  /// Pin changes reach a caller through this single callback, registered by passing the
	  /// listener to PeripheralFactory.createPinMonitor.
	  /// </summary>
	  void pinChanged(PinEvent e);

	}

	/// <summary>
	/// All four callbacks receive a PointerEvent. A single listener is given to
	/// PeripheralFactory.createPointingDevice.
	/// </summary>
	[ComVisible(true)]
	public interface PointingDeviceListener
	{

	  void PointerButtonDown(PointerEvent e);

	  void PointerButtonUp(PointerEvent e);

	  void PointerClicked(PointerEvent e);

	  void PointerMoved(PointerEvent e);

	}

	/// <summary>
	/// Works on the whole port as an int bit pattern through Tris, setPort and getPort, and on
	/// single pins through methods that take a pinId. OutputPinHigh, OutputPinLow, PinAsInput and
	/// PinAsOutput are write-only int properties.
	/// </summary>
	[ComVisible(true)]
	public interface Port
	{

	  int Tris {get;set;}

	  int PortUpperBCD {get;set;}

	  int PortLowerBCD {get;set;}

	  int OutputPinHigh {set;}

	  int OutputPinLow {set;}

	  int PinAsInput {set;}

	  int PinAsOutput {set;}
	  void setPort(int portData);

	  int getPort();

	  void toggleTris();

	  void togglePort();

	  /// <summary>
	  /// Each single-pin method takes the pinId as its last or only argument, so setPin(value,
	  /// pinId) puts the value first.
	  /// </summary>
	  void setPin(bool value_Renamed, int pinId);

	  bool getPin(int pinId);

	  void setOutputPin(bool value_Renamed, int pinId);

	  bool getInputPin(int pinId);

	  void setPinHigh(int pinId);

	  void setPinLow(int pinId);

	  bool isPinHigh(int pinId);

	  bool isPinLow(int pinId);

	  bool isInputPinHigh(int pinId);

	  bool isInputPinLow(int pinId);

	  void togglePin(int pinId);

	  void toggleOutputPin(int pinId);

	  void togglePinTris(int pinId);  

	}

	[ComVisible(true)]
	public interface PortListener
	{

	  void portChanged(PortEvent e);

	}

	[ComVisible(true)]
	public interface PortSampler
	{
		/// <summary>
		/// Capture returns nothing. Results reach the caller only through the captureTo array,
		/// whose length the caller chooses.
		/// </summary>
		void Capture(sbyte[] captureTo);
	}

	[ComVisible(true)]
	public interface PulseListener
	{

	  void pulseArrived(PulseEvent e);

	}
	/// <summary>
	/// Time is read through the separate read-only Hours, Minutes and Seconds properties. Both
	/// setCurrentTime and setMatchFilter take hours, then minutes, then seconds.
	/// </summary>
	[ComVisible(true)]
	public interface RealTimeClock
	{

	  int Seconds {get;}

	  int Minutes {get;}

	  int Hours {get;}

	  void setMatchFilter(int matchHours, int matchMinutes, int matchSeconds);

	  void setCurrentTime(int hours, int minutes, int seconds);

	  void start();

	  void stop();

	  void addTimerListener(TimerListener listener);

	  void removeTimerListener(TimerListener listener);

	}

		[ComVisible(true)]
	public interface SerialPortListener
	{

	  /// <summary>
	  /// Takes its event through a parameter named event_Renamed. Listeners reach the port through
	  /// the first PeripheralFactory.createSerialPort overload.
	  /// </summary>
	  void serialEvent(SerialPortEvent event_Renamed);

	}

		[ComVisible(true)]
		public interface SerializerListener
		{
			void receivedPacket(Serializer packet);
		}

		/// <summary>
		/// getPosition returns a long, while the stepping calls take int steps and stepsPerSecond.
		/// stepResponse takes a signed sbyte for directionPort, and lockCount returns an int.
		/// </summary>
		[ComVisible(true)]
		public interface StepperMotorController
		{
			long getPosition();
			void stepResponse(int stepsPerSecond, sbyte directionPort);
			void stepLinear(int steps, int stepsPerSecond);
			void start();
			void stop();
  
			int lockCount();
		}

		/// <summary>
		/// currentTime returns a double, and currentTimeMicros and currentTimeMillis return longs.
		/// consumeTime takes a double, while waitForTimeOut and markTime(long) take their values in
		/// microseconds.
		/// </summary>
		[ComVisible(true)]
		public interface Time
		{
			double currentTime();
			long currentTimeMicros();
			long currentTimeMillis();
			void consumeTime(double t);

			bool waitForTimeOut(long timeOutInMicros);
			bool timedOut();
			/// <summary>
			/// markTime has two overloads: one with no argument, and one that takes
			/// markFutureMicros as a microsecond value.
			/// </summary>
			void markTime();
			void markTime(long markFutureMicros);
			void notifyExitWait();
			void ResetTime();
			} 

		/// <summary>
		/// TimerListener is shared by PeriodicTimer, RealTimeClock and
		/// PeripheralFactory.createRealTimeClock, so one Timer(TimerEvent) handler can serve any of
		/// them.
		/// </summary>
		[ComVisible(true)]
		public interface TimerListener
		{
			void Timer(TimerEvent e);
		}
 
}
namespace com.lornedex.io
{
	using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.IO;
    using com.lornedex.io;
    
	
	
	/// <summary>
	/// peekByte returns an int while pokeByte takes an sbyte, so callers convert between the two.
	/// peekInt16 and pokeInt16 also pass their values as int. lockStore and unlockStore form a pair
	/// with no arguments.
	/// </summary>
	[ComVisible(true)]
	public interface ByteDataStore
	{

	  int size();

	  int peekByte(int index);

	  void pokeByte(int index, sbyte b);

	  int peekInt16(int pos);

	  void pokeInt16(int index, int int32);

	  /// <summary>
	  /// indexOf takes a start index, an sbyte to match and a step, and returns an int.
	  /// </summary>
	  int indexOf(int start, sbyte match, int step);

	  void unlockStore();
	  void lockStore();

	}

		/// <summary>
		/// Exposes separate read-only input and output Stream properties plus seek(int). The
		/// position passed to seek is an int, which limits it to the int range.
		/// </summary>
		[ComVisible(true)]
		public interface DataStore
		{
                    Stream InputStream { get; }
                    Stream OutputStream { get; }
			void seek (int pos);
		}


	
}
namespace com.lornedex.superCAM {

	using System.Runtime.InteropServices;

	/// <summary>
	/// lock_Renamed returns an RLEStream and release takes nothing, forming a pair. The read and
	/// write positions are reset independently through resetRead and resetWrite. ColorFilter is a
	/// write-only sbyte array.
	/// </summary>
	[ComVisible(true)]
	public interface RLEStream
	{
		RLEStream lock_Renamed();

		void release();
		
		int size();
	
		/// <summary>
		/// read returns an int for each call.
		/// </summary>
		int read();

		void resetRead();

		void resetWrite();
		sbyte[] ColorFilter{set;}
	}
}
namespace com.solvaria.interfaces
{

    using System;
    using System.IO;
    using System.Collections.Generic;
using com.lornedex.io;
	 
	/// <summary>
	/// The interfaces in this namespace carry no ComVisible attribute, unlike those in
	/// com.lornedex.apt.
	/// </summary>
	public interface IAppEngine
	{
		/// <summary>
		/// Both ConvertHEX overloads return an int. This one takes the hex source as a string,
		/// while the other takes the content as a list of byte arrays with a counter.
		/// </summary>
		int ConvertHEX(string HexSource, string token, string licenses, string accessToken);

		int ConvertHEX(string licenses, string token, int counter, List<byte[]> blocks);

		string Program { get; set; }
		
	}

	/// <summary>
	/// Pixel access goes through SetPixel and GetPixel with IColor values. Update takes another
	/// IBitmap.
	/// </summary>
	public interface IBitmap
	{

		/// <summary>
		/// Dispose is declared directly, not through IDisposable, so a using statement can't be
		/// applied to an IBitmap. The same holds for IBrush, IFont, IPen, IGraphics and
		/// IOpenBELNONORVoltage.
		/// </summary>
		void Dispose();

		int Height {get;}

		int Width {get;}

		void MakeTransparent(IColor color);

		/// <summary>
		/// HashCode is a string property declared by this interface. It is separate from
		/// object.GetHashCode, which returns an int.
		/// </summary>
		string HashCode { get; }

		void SetPixel(int x, int y, IColor color);
		IColor GetPixel(int x, int y);
		string ToBinary64();

		void Update(IBitmap bmp);

		bool IsClippedElipse { get; set; }

	}

	/// <summary>
	/// Most search methods return void and append matches to a caller-supplied results list, so the
	/// caller owns and may reuse that list. FindPinDiagramMembers instead returns a dictionary
	/// whose type matches the frame parameter of getPinDiagramSVG.
	/// </summary>
	public interface IBreadboardQuery
	{

		string getPinDiagramSVG(Dictionary<IDXComponentCallback, IDXComponentCallback> frame, double scale, IPoint point);
		void PopulateMatchingComponentProperty(List<string> names, string component, string propertyname);
		Dictionary<IDXComponentCallback, IDXComponentCallback> FindPinDiagramMembers();
		IPoint getOrigin();
		void FindComponentProperty(string PropertyName, string PropertyValue, List<IDXComponentCallback> results);

		void FindPropertyByComponent(string ComponentName, string PropertyName, string PropertyValue, List<IDXComponentCallback> results);

		void FindComponent(string ComponentName, List<IDXComponentCallback> results);

		void FindComponents(List<string> ComponentName, List<IDXComponentCallback> results);

		void Close();
	}

	/// <summary>
	/// The callback passes the provider itself, so a listener can call GetBreakpoints on it without
	/// holding its own reference.
	/// </summary>
	public interface IBreakpointChangedListener
	{
	  void breakpointsChanged(IBreakpointProvider provider);
	}


	/// <summary>
	/// The listener is given through SetBreakpointListener, a single setter rather than an add and
	/// remove pair. GetBreakpoints returns line numbers as an int array for one class name.
	/// </summary>
	public interface IBreakpointProvider
	{

	  int[] GetBreakpoints(string className);

	  void SetBreakpointListener(IBreakpointChangedListener listener);

	  void SetCurrentLine(string className, int lineNo);

	}

	public interface IBrush
	{
		void Dispose();

		IColor Color {get;set;}

		void Parse(string color);
	}
    

	/// <summary>
	/// R, G and B are read-only while A can be set, so changing the colour channels needs a new
	/// IColor, for example from IGraphics.FromArgb. Clone returns a separate IColor.
	/// </summary>
	public interface IColor
	{
		string Name { get; }

		int ToArgb();

		int Color2RGB {get;}

		int Color2InvRGB {get;}

		int R { get; }
		int G { get; }
		int B { get; }

		int A { get; set; }

		IColor Clone();
	}

	/// <summary>
	/// Every member is read-only, so an error's file, position and description are fixed once it is
	/// obtained.
	/// </summary>
	public interface ICompilerError
	{

	  string File {get;}

	  int Line {get;}

	  int Column {get;}

	  string Description {get;}

	}

	/// <summary>
	/// Extends IUndoActionListener, so every component callback is also an undo action listener.
	/// MouseDown and the three key methods return a bool, while Click, MouseMove and MouseUp return
	/// void. scalor is write-only, and Renderable is also write-only.
	/// </summary>
	public interface IDXComponentCallback : IUndoActionListener
	{
		object Tag { get; set; }
		IopenBELNONORInterface BELNONORComponent { get; }
		IopenBELNONORPortInterface Nets { get; }
		IopenNorroTo Properties { get; }
		IopenBELNONORXmlNode getSVGUse { get;}

		IDXRenderablePublic Renderable { set; }

		bool IsDirty { get; set; }
		void PrepareDraw();
		float scalor { set; }
		float x { get; set; }
		float y { get; set; }
		bool IsResizable { get; }
		int Rotation { get; set; }
		bool Locked { get; set; }
		string name { get; }

		void Click(int x, int y, int xAbs, int yAbs, int button);
		void MouseMove(int x, int y, int xAbs, int yAbs, int button);
		void MouseUp(int x, int y, int xAbs, int yAbs, int button);
		bool MouseDown(int x, int y, int xAbs, int yAbs, int button);
		bool KeyPressed(int keyCode, int ascii);
		bool KeyDown(int keyCode, int ascii);
		bool KeyUp(int keyCode, int ascii);
		void setBounds(int left, int top, int width, int height);
		int Id { get; }

		/// <summary>
		/// PropertyValue and getPropertyValue below have the same shape, a string in and a string
		/// out.
		/// </summary>
		string PropertyValue(string propertyName);

		int[] PinMap();

		/// <summary>
		/// draw takes a zoom as a double and integer bounds, and returns a bool.
		/// </summary>
		bool draw(IGraphics g, double zoom, int x, int y, int width, int height);

		string ActiveName { get; }
		string PassiveName { get; }

		bool Linked { get; set; }

		void resize(int w, int h);

		string getPropertyValue(string name);

		bool IsMoving { get; set; }

		void RefreshSVG();

		IUndoManager UndoManager { get; }

	}
	public interface IDXRenderableContainer
	{
		IDXRenderableFrame Frame { get; set; }

		IopenBELNONORXmlNode getGroup(string groupName);
	}

	/// <summary>
	/// Unlike IBitmap, this interface inherits IDisposable, so a using statement can wrap it, and
	/// IsDisposed lets callers check its state afterwards.
	/// </summary>
	public interface IDXRenderableFrame : IDisposable
	{
		IopenBELNONORFrameControl createFrame();

		bool parseFrameXML(IopenBELNONORXmlNode xml);

		bool IsDisposed { get; }
	}

	public interface IDXRenderablePublic
	{

	  bool Visible {set;}

	  int RenderedWidth {get;}

	  void Dirty();

	}

	/// <summary>
	/// dataArrived returns a byte for each byte received, along with the source object. dataSent
	/// reports a buffer size as an int.
	/// </summary>
	public interface IDataListener
	{

	  byte dataArrived(byte arrived, object source);

	  void dataSent(int bufferSize);

	}

	/// <summary>
	/// Asserts form a tree through addChild and clear. Each one checks itself against an IDebugee
	/// through assert_, and IDebugee.Asserts is write-only.
	/// </summary>
	public interface IDebugAssert
	{

	  string Value {get;set;}

	  bool assert_(IDebugee debugee);

	  int address();

	  string name();

	  void addChild(IDebugAssert assert_);

	  void clear();

	}

	public interface IDebugController
	{

	  void stepInto();

	  void stepOver();

	  void stepOut();

	  void run();

	  void pause();

	  void quit();

	  void restart();

	}

	/// <summary>
	/// Listeners are registered for one address at a time through IDebugee.registerRamListener.
	/// Each notification carries the address, the value and the elapsed clocks as a long.
	/// </summary>
	public interface IDebugRamListener
	{

		void notifyWrite(int address, int value, long elapsedClocks);

	}

	/// <summary>
	/// Maps in both directions: PCFromSource goes from a file and line to a program counter, and
	/// SourceLineFromPC with SourceFileFromPC go back.
	/// </summary>
	public interface IDebugSourceInfoProvider
	{

		int[] AllSourceLinePC {get;}

		object SymbolTable {get;}

		string getDebugXML();

		int PCFromSource(string sourceName, int sourceLine);

		int SourceLineFromPC(int pc);

		string SourceFileFromPC(int pc);

	}

	public interface IDebugView
	{

	  void refreshView(bool stepped);

	  object createTab();

	  List<IDebugAssert> getAsserts();

	  object uniqueKey {get;}

	}

	/// <summary>
	/// Breakpoint, SourceMap and Asserts are write-only, while PC can be read and written.
	/// </summary>
	public interface IDebugee
	{
	  IopenBELNONORExec StdOut {get;set;}

	  string DeviceName {get;}

	  int RamSize {get;}

	  int RomSize {get;}

	  int EEPROMSize {get;}

	  int Breakpoint {set;}

	  int[] RequestBreakpoints(string sourceFile, int[] breakOnSourceLines);

	  int PC {get; set;}

	  int[] SourceMap {set;}

	  IDebugAssert[] Asserts {set;}

	  int ElapsedClocks {get;}

	  int getRAM(int address);

	  /// <summary>
	  /// In the sbyte and byte overloads, start and len come before the destination array. In the
	  /// int[] overload the array comes first, so callers must follow each signature's order.
	  /// </summary>
	  void getRAM(int start, int len, sbyte[] readIntoMe);
	  void getRAM(int start, int len, byte[] readIntoMe);

	  void getRAM(int[] readMintoMe, int start, int len);

	  byte[] DeltaEEPROM();


	  void readEEPROM(int[] readIntoMe, int start, int len);

	  void writeEEPROM(int[] writeMe, int start, int len);

	  void clearBreakpoint(int breakpoint);

	  void setROM(int[] rom, int start, int len);

	  bool go();

	  void halt();

	  void step();

	  /// <summary>
	  /// fastStep returns an int array, while step returns nothing.
	  /// </summary>
	  int[] fastStep();

	  void stop();

	  void reset();

	  bool wasHalted();

	  void traceStepBack();

	  void traceStepForward();

	  string[] specialFunctionRegisters();

	  void stepSourceLine();

	  void stepOut();

	  void stepOver();

	  bool close();

	  bool connect(bool debugMode);

	  void runToNextSourceLine(int pc);

	  void registerRamListener(int address, IDebugRamListener listener);

	  bool Disposed {get;set;}

	}

	/// <summary>
	/// attach and notifyHalt both take a debuggerName string, so one debugger object can tell apart
	/// the debuggees it has been attached to.
	/// </summary>
	public interface IDebugger
	{

	  void attach(IDebugee debugee, System.String debuggerName);

	  void notifyHalt(System.String debuggerName, System.String debuggeeMessage);

	}

	public interface IDesignMods
	{
	  string ReplaceComponent(string component);
	}


	public interface IDirty
	{

	  bool Dirty();

	  bool CheckDirty();

	  void RuntimeNotifications();

	  void Render();
	}

	/// <summary>
	/// Peek and Peek(n) return an int while Pop returns a byte. Skip discards n items, and Read
	/// copies up to len items into readInto starting at offset, returning an int.
	/// </summary>
	public interface IFifoStream
	{

		int Peek();

		int Peek(int n);

		byte Pop();

		void Skip(int n);

		int Available();

		int Read(byte[] readInto, int offset, int len);

	}

	public interface IFont
	{
		string FontFamily { get; }
		float Size { get; }

		void Dispose();
	}

	public interface IGameControl
	{
	  void NotifyMissionSuccess();
	  void NotifyMissionFail();	
	}

	public interface IGraphicUpdate
	{

		void UpdateGraphicList(object[] op);

		void NotifyDirty();
		
		void AppendAsyncCallBack(IAsyncRequest resolve);

	}

	/// <summary>
	/// Acts as both a drawing surface and a factory for pens, brushes, colours, fonts, paths,
	/// points, rectangles, bitmaps and child graphics, so callers build primitives through the same
	/// object they draw on.
	/// </summary>
	public interface IGraphics
	{

		void Clear(IColor color);

		/// <summary>
		/// Replaces the current overlay with an empty overlay.
		/// Call this operation to commit the content of the current overlay.
		/// </summary>
		void ClearOverlay();

		void MarkOverlay();

		void LocalMatrixTransform(IMatrix matrix);

		void MatrixTransform(IMatrix matrix);

		/// <summary>
		/// Scale will change the scale of every shape in the overlay
		/// </summary>
		void ScaleTransform(float scaleX, float scaleY);

		void TranslateTransform(float x, float y);

		void RotateTransform(float rotate);

		void ResetTransform();

		void ClearTransform();

		bool Visible {set;}

		void ShiftMoveOverlay(float x, float y);

		/// <summary>
		/// Draws the current move overlay into the specified graphics
		/// </summary>
		/// <param name="g"></param>
		void DrawMoveOverlay(IGraphics g);

		/// <summary>
		/// Draws the current graphics into the specified graphics
		/// </summary>
		/// <param name="g"></param>
		void DrawGraphics(IGraphics g);

		IGraphics Background {get;set;}

		/// <summary>
		/// Draws the current graphics into the specified graphics
		/// </summary>
		/// <param name="g"></param>
		void DrawGraphics(IGraphics g, int x, int y);
    
		void DrawImage(IBitmap image, IRectangle rect);

		void DrawImage(IBitmap image, int x, int y);
    
		void DrawImage(IBitmap image, int x, int y, int width, int height);
    
		/// <summary>
		/// srcRectangle and units are typed as object, so the compiler doesn't check what is passed
		/// for them.
		/// </summary>
		void DrawImage(IBitmap image, int x, int y, /*Rectangle srcRectangle*/object srcRectangle, /*GraphicsUnit*/object units);
    
		void DrawImage(IBitmap canvas, IRectangle dest, int x, int y, int width, int height, IImageProperties iaAlphaBlend);

		void DrawImage(IBitmap img, IRectangle dst, IRectangle src);

		void FillPath(IBrush brush, IGraphicsPath gpathDraw);

		void DrawPath(IPen myPen, IGraphicsPath gpathDraw);

		void ResetClip();

		void setClipExclude(IGraphicsPath gpath);
    
		void FillEllipse(IBrush brush, double x, double y, double width, double height);

		void DrawEllipse(IPen myPen, double x, double y, double width, double height);

		void FillRectangle(IBrush brush, int x, int y, int width, int height);

		void DrawRectangle(IPen pen, int x, int y, int width, int height);

		IRectangle MeasureString(string s, IFont font);

		void DrawLine(IPen pen, double x1, double y1, double x2, double y2);

		void DrawString(IopenBELNONORXmlNode draw, IFont font, IBrush brush, float x, float y, int rotation);

		void DrawString(string draw, IFont font, IBrush brush, float x, float y, int rotation);

		void DrawString(string draw, IFont font, IBrush brush, IRectangle rectangle, int rotation);

		void DrawStringFar(string draw, IFont font, IBrush brush, float x, float y, int rotation);

		/// <summary>
		/// This overload takes double coordinates and a TextDrawDrawMode, while the others take
		/// floats or a rectangle.
		/// </summary>
		void DrawString(string draw, IFont font, IBrush brush, double x, double y, int rotation, com.solvaria.parameters.TextDrawDrawMode drawMode);

		IBitmap RotateImage(IBitmap src, int orientation);

		IGraphics createGraphicsFromImage(IBitmap img);

		IGraphics CreateGraphics(int w, int h, bool isRoot);

		IGraphics CreateGraphicsFrame(bool isRoot);

		void AppendFrame(IGraphics frame);

		int Width {get;}
		int Height {get;}

		IGraphics createGraphicsFromImageAntiAliasText(IBitmap img);

		IGraphicsPath createGraphicsPath();

		IImageProperties createImageProperties(float[][] colorMatrix);

		IPen createPen(IColor color, double width);

		IPen createdPenDotted(IColor color, double width);

		IPen createdPenRoundCapped(IColor color, double width);

		IBrush createSolidBrush(IColor color);
    
		/// <summary>
		/// FromArgb has four overloads. This one combines an alpha value with an existing colour,
		/// and the others build a colour from components or from one packed int.
		/// </summary>
		IColor FromArgb(int alpha, IColor color);
    
		IColor FromArgb(int alpha, int r, int g, int b);
    
		IColor FromArgb(int r, int g, int b);
    
		IColor FromArgb(int rgb);

		IColor ColorBlack {get;}
		IColor ColorMagenta {get;}
		IColor ColorRed {get;}
		IColor ColorBlue {get;}
		IColor ColorGreen {get;}
		IColor ColorPink {get;}
		IColor ColorWhite {get;}
		IColor ColorTransparent {get;}



		IBrush BrushesLime {get;}

		IBrush BrushesRed {get;}

		IBrush BrushesBlack {get;}

		IBrush BrushesLightGrey {get;}

		IBrush BrushesWhite {get;}

		IBrush BrushesTan {get;}
    
    
		IPen PensBlue {get;}

		IPen PensDarkRed {get;}

		IPen PensBlack {get;}

		IPen PensRed {get;}

		IPen PensWhite {get;}

		IBitmap createBitmap(int width, int height);
    
		IBitmap createBitmap(string filename);
    

		void Dispose();

		IPoint[] createPointArray(int len);

		IPoint createPoint(int x, int y);

		void FillPolygon(IBrush brush, IPoint[] points);

		void DrawPolygon(IPen pen, IPoint[] points);

		void DrawLines(IPen pen, IPoint[] points);

		IColor ModifyBrightness(IColor rgb, double intensity);

		IColor getSVGColor(string name);

		IFont createFont(string fontFamily, double size);

		IRectangle VisibleClipBounds {get;}

		IRectangle createRectangle(int x, int y, int width, int height);

		IRectangle createRectangle(float x, float y, float width, float height);

		IBitmap CreateBitmapFromPixels(byte[] pixels, int width, int height, int bitsPerPixel);

		IBitmap createB64Image(string b64);

		IBitmap createBitmap(Stream stream);

	}

	/// <summary>
	/// AddLine comes in a two-point form and a four-value form. AddStart takes a single x and y,
	/// and Size reports an int count.
	/// </summary>
	public interface IGraphicsPath
	{
		void AddLine(double x1, double y1);
    
		void AddLine(double x1, double y1, double x2, double y2);
    
		void AddEllipse(double x1, double y1, double x2, double y2);
    
		void AddBezier(double p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8);
    
		void AddPath(IGraphicsPath path);

		void AddArc(double rx, double ry, double toX, double toY);

		void AddStart(double x, double y);
    
		int Size { get; }
		bool Contains(IGraphicsPath path);
	}

	public interface IHighlightError
	{

	  void highlightError(string filename, int line, int pos);

	  string getSourceLine(string filename, int line);

	}

	public interface IHighlighter
	{

	  void highlight(object runtimeInfo, object highlightMe);

	  void highlight(int visijIndex);

	  void highlight(int visijIndex, object highlightMe, object visijEvent, bool force);
	}

	public interface IInfinityViewerNotification
	{

	  void BELNONOR2Infinity(string msg);

	  void Infinitity2BELNONOR(string msg);

	}

	public interface ILanguageProvider
	{

	   object Lexer {get;}

	   string Build(string lornedexRoot, string[] files, bool targetEmbedded);

	}

	public interface ILicenseProvider
	{

	  List<string> ReadLicenses();

	  bool Append(string license);

	  bool RemoveAt(int index);

	  string Token {get;}

	  string LicensesCSV {get;}

	  string Name {get;}

	}

	/// <summary>
	/// IsUnity and setUnity pair together. multiply returns an IMatrix. computeX and computeY each
	/// take both x and y, so a transform can mix the two axes.
	/// </summary>
	public interface IMatrix
	{
		bool IsUnity { get; }

		double computeX(double x, double y);

		double computeY(double x, double y);

		IMatrix clone();

		double Element(int row, int col);
    
		void setElement(int row, int col, double value);
    
		void setUnity();

		void setTranslate(double dx, double dy);

		/// <summary>
		/// Sets the current matrix to a scale matrix which can be multiplied
		/// into other matrices to adjust the matrix accordingly.
		/// </summary>
		/// <param name="sx">the x axis scale</param>
		/// <param name="sy">the y axis scale</param>
		void setScale(double sx, double sy);

		void setRotate(float angle);

		void setRotateSpecial(int orientation);

		double[,] getMatrix();

		/// <summary>
		/// Multiplies two matrices together.
		/// </summary>
		/// <param name="multiplyWith">the matrix to multiply with this matrix</param>
		IMatrix multiply(IMatrix multiplyWith);

		string toString();

		IRectangle getBOXRECT(double x, double y, double width, double Height);
	}

	public interface IMessenger
	{

	  void notifyMessage(string messageType, string msg);

	}

	/// <summary>
	/// Items are fetched by index through getItem, with Count giving the size. Devices returns
	/// names as a string array.
	/// </summary>
	public interface IOpenBELNONORCollection
	{

	  int Count {get;}

	  string[] Devices {get;}

	  IopenBELNONORInterface getItem(int index);

	}


	/// <summary>
	/// VoltageNode can be read and written, linking a pin to a voltage node.
	/// IOpenBELNONORVoltage.addPin and getPins keep the reverse link.
	/// </summary>
	public interface IOpenBELNONORPin
	{

		IOpenBELNONORVoltage VoltageNode { get; set; }

		string Key { get; }

		int PinNumber { get; }

		int ComponentId { get; }
	}
	public interface IOpenVBBSVGGraphics
	{
        bool SVGDefExists(string name, bool resetPins);

        void AppendSVGUse(IopenBELNONORXmlNode svgUse);

        void AttachSVGDef(IDXRenderableContainer svg, string groupName);

        void AppendSVGDef(IopenBELNONORXmlNode svgGroup);

        void AppendComponent(IDXComponentCallback component);



        void RegisterDrawingParameter(object param);

        void RefreshAll();

        void RefreshSelected();
	}

	/// <summary>
	/// Most registrations come in register and unregister pairs: sources, sinks, voltage and
	/// source-sink listeners, pull-ups, pull-downs and sample sources. SuperNode refers to another
	/// node of the same interface type.
	/// </summary>
	public interface IOpenBELNONORVoltage
	{

		void Dispose();

	  bool IsPWM {get;set;}

	  bool PeripheralLocked {get;set;}

	  bool BooleanVoltage {get;set;}

	  bool DigitalWrite {get;}

	  bool RisingEdge {get;}

	  bool FallingEdge {get;}

	  double Voltage {get;set;}

	  double VoltagePWM {get;set;}


	  string NetMembership();

	  string IdMembershipInfo();

	  int SinkCount {get;}

	  bool SourceSet {get;}

	  IOpenBELNONORVoltage SuperNode {get;set;}

	  IopenVBBRTI RTI {get;}

	  string Type {get;set;}

	  bool isLow();

	  bool isHigh();

	  void setLow();

	  void setHigh();

	  void RegisterAsTLCActionListener(IopenVBBTLCActionListener listener);

	  void SendTLCRequest(string message);

	  string EventId {get;}

	  void RegisterAsVoltageListener(IOpenBELNONORVoltageChangeListener listener);

	  void UnRegisterAsVoltageListener(IOpenBELNONORVoltageChangeListener listener);

	  void RegisterAsSourceSinkListener(IopenBELNONORSourceSinkRegistrationListener listener);

	  void UnRegisterAsSourceSinkListener(IopenBELNONORSourceSinkRegistrationListener listener);

	  void RegisterAsVoltageSource(IopenBELNONORInterface registerMe, double initialVoltage);

	  void RegisterAsPWMVoltageSource(IopenBELNONORInterface registerMe, double initialVoltage);

	  void RegisterAsVoltageSource(IopenBELNONORInterface registerMe, object dataSource, double initialVoltage);

	  void write(string protocol, int address, byte[] data, int startPos, int len);

	  string getProtocol();

	  int getAddress();

	  byte[] getData();

	  void RegisterAsFixedVoltageSource(IopenBELNONORInterface registerMe, double initialVoltage);

	  object DataSource();

	  void RegisterAsPWMVoltageSink(IopenBELNONORInterface registerMe);

	  void RegisterAsVoltageSink(IopenBELNONORInterface registerMe);

	  void RegisterAsVoltageSink(IopenBELNONORInterface registerMe, object dataSink);

	  bool ContainsSinkType(System.Type type);

	  object GetTypedSink(System.Type type);

	  void UnRegisterAsVoltageSource(IopenBELNONORInterface unregisterMe);

	  void UnRegisterAsVoltageSink(IopenBELNONORInterface unregisterMe);

	  void UnRegisterAsVoltageSink(IopenBELNONORInterface unregisterMe, object dataSink);

	  bool isARegisteredVoltageSink(IopenBELNONORInterface isMe);

	  bool isARegisteredVoltageSource(IopenBELNONORInterface isMe);

	  /// <summary>
	  /// The parameterless getVoltageSource and the indexed overload below both return
	  /// IopenBELNONORInterface.
	  /// </summary>
	  IopenBELNONORInterface getVoltageSource();
	
	  bool hasAVoltageSource();

	  IopenBELNONORInterface getVoltageSource(int index);

	  IopenBELNONORInterface getVoltageSink(int SinkIndex);

	  /// <summary>
	  /// makeJoin and breakJoin take another node plus the interface making the change. One
	  /// breakJoin overload adds clearRuntimeFlags, which relates to the RuntimeFlags property.
	  /// </summary>
	  void makeJoin(IOpenBELNONORVoltage VoltageNode, IopenBELNONORInterface changeMaker);

	  void breakJoin(IOpenBELNONORVoltage VoltageNode, IopenBELNONORInterface changeMaker);

	  void breakJoin(IOpenBELNONORVoltage VoltageNode, IopenBELNONORInterface changeMaker, bool clearRuntimeFlags);

	  void RegisterAsPullup(double ohms);

	  void UnRegisterAsPullup();

	  void RegisterAsPullDown(double ohms);

	  void UnRegisterAsPullDown();

	  bool dataAvailable();

	  void addPin(IOpenBELNONORPin pin);

	  List<IOpenBELNONORPin> getPins();

	  void registerSampleSource(IOpenBELNONORVoltageSampleListener source);

	  void unregisterSampleSource(IOpenBELNONORVoltageSampleListener source);

	  string Key {get;}

	  int NetIndex {get;set;}

	  int RuntimeFlags {get;set;}

	  int Id {get;}

	  void RegisterController(string busName, object link);

	  object GetController(string busName);

	  void notifyChanged();

	}

	public interface IOpenBELNONORVoltageChangeListener
	{

	  void notifyVoltageChanged(IOpenBELNONORVoltage v);

	}


		/// <summary>
		/// Sample is write-only, so a sample source is handed a voltage node and can't report one
		/// back through this interface.
		/// </summary>
		public interface IOpenBELNONORVoltageSampleListener
		{
			IOpenBELNONORVoltage Sample {set;}
		}



	public interface IPen
	{

		void Dispose();

		double Thickness {get;}

		bool IsDotted {get;}

		bool IsRoundCapped {get;}
	}

	/// <summary>
	/// File access is offered both by string filename and by Uri, so callers can use either form.
	/// Resources come back as strings, streams or byte arrays depending on the method.
	/// </summary>
	public interface IPlatformToolkit
	{
		IVBBApp App { get; }
	
		IopenBELNONORXmlDocument createXmlDocument();

		IRectangle CreateRectangle(int left, int top, int width, int height);

		IGraphics GetGraphics();

		string GetDesignSheetXml(string name);

		bool FileExists(string filename);

		bool FileExists(Uri file);

		string FileReadAllText(string filename);

		string[] FileReadAllLines(string filename);
    
		bool IsFontAvailable(string fontName);

		IopenVBBRMI CreateComponent(string name);

		string EditProperty(string editor, string initialiser, string name, string value);

		bool MatchDirectory(Uri directory, Uri file);

		Uri GetDefaultProjectDirectory();

		IBreadboardQuery CreateBreadboardQuery(string query);

		IopenBELNONORXmlDocument CreateXmlDocument(string resourceName);

		string GetDefinition(string def, bool schematic);

		string GetStringResource(string name);

		Stream GetImageResource(string name);

		byte[] GetResourceBytes(string name);

		byte[] ReadUriAsBytes(Uri file);    

		void DeleteDirectory(Uri directory);

		string ReadUriAsString(Uri file);    

		IopenBELNONORXmlDocument createXmlDocument(Uri src);

		void WriteStringToUri(Uri file, string fileData);

		void WriteBytesToUri(Uri file, byte[] data);

		string GetImage64Resource(string href);

		void DeleteFile(Uri file);

		string ImportSVG(string fname, string token, string licenses);

		string BackupDirectory(Uri directory);

		Uri RestoreDirectory(Uri directory, string backup);

		void ShowMessage(string msg);

		string ReadProperty(string name);

		void WriteProperty(string name, string value);

		IopenNorroTo CreateProperties();

	}

	/// <summary>
	/// X and Y are doubles, while IGraphics.createPoint builds a point from int coordinates.
	/// </summary>
	public interface IPoint
	{
		double X {get;set;}

		double Y {get;set;}
	}

	public interface IQuit
	{

		void quit();

		void Tick();

	}

	/// <summary>
	/// Append takes one string and returns nothing.
	/// </summary>
	public interface IRecentlyUsed
	{

		void Append(string append);

	}
}
