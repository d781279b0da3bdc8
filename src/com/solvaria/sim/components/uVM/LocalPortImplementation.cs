/*
 * Exposes a port of pins to callers on another thread, normally carrying each command out during
 * the simulator's step. Most public calls store a command code and its arguments in shared fields,
 * then block in waitForStep until Step runs doPortIOCommand, clears the wait flag and pulses the
 * monitor. In direct mode the command runs at once on the caller's thread. A pin is an input when
 * registered with the parent as a voltage sink and an output when registered as a source. Port
 * values and direction masks put pin i at bit i, and a set direction bit means input.
 */
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM{
    [System.Runtime.InteropServices.ComVisible(true)]
	public class LocalPortImplementation : com.lornedex.apt.Port, IPeripheral{

		/// <summary>
		/// Last value written to each pin, indexed like myPortPins. Reads return it for pins that
		/// are not sinks or not wired, and it is the starting voltage when a pin becomes an output.
		/// </summary>
		private bool[] myPortLatch;
		/// <summary>
		/// Pin nodes indexed by bit position. An entry is null for an unwired pin, and the helpers
		/// check for that before using it.
		/// </summary>
		private IOpenBELNONORVoltage[] myPortPins;

		/// <summary>
		/// Owner passed as the identity whenever a pin is registered or unregistered as a source or
		/// sink.
		/// </summary>
		private IopenBELNONORInterface myParent;

		#region Port IO Commands

		/// <summary>
		/// Cleared by dispose so that a thread blocked in waitForStep stops waiting and Step stops
		/// serving commands.
		/// </summary>
		public bool Running { get; set; }
		private double myExecutionTime;
		private int myInstruction;
 
		private int param1;
		private int hit;
		private int nohit;
		private int myloops;

		private bool myFirst;

		#region IOThread
		private bool myWaitForOperation;
		/// <summary>
		/// Set by waitForStep when a command is pending and cleared by Step after running it; the
		/// blocked caller polls this flag.
		/// </summary>
		private bool myWaitingForStepLock;
		private bool myWaitingForStepLockRelease;
		private bool myExecutingOperation;

		#region Argument Constants
		const int INTARG_UNUSED = (-1);
		const bool BOOLARG_UNUSED = false;
		#endregion

		#region Instructions
		const int INSTRUCTION_SETPORT=1;
		const int INSTRUCTION_GETPORT=2;
		const int INSTRUCTION_SETPORTTRIS=3;
		const int INSTRUCTION_GETPORTTRIS=4;
		const int INSTRUCTION_SETPIN=5;
		const int INSTRUCTION_GETPIN=6;
		const int INSTRUCTION_SETPINTRIS=7;
		const int INSTRUCTION_GETPINTRIS=8;
        const int INSTRUCTION_SETPINS = 9;
		#endregion

		/// <summary>
		/// One pending command, its arguments and its results live in these fields, so only one
		/// request can be outstanding. The caller writes them, Step reads them, and the caller then
		/// reads intReturn or booleanReturn.
		/// </summary>
		private int myCommand;
		private int intReturn;
		private bool booleanReturn;

		//input arguments for Instructions
		private bool ArgValueBool;
		private int ArgValueInt;
		private bool ArgForceTris;
		private int ArgPinId;
		private int[] ArgPinIds;
		
		private int myStepsSinceLastPortIO;
		private double myElapsedTimeSinceLastPortIOOperation;

		/// <summary>
		/// Starts in stepped mode with every latch false, so pins that are not sinks read low until
		/// they are written.
		/// </summary>
		public LocalPortImplementation (IOpenBELNONORVoltage[] portPins, IopenBELNONORInterface parent){
			myPortPins = portPins;
			myParent = parent;
            myPortLatch = new bool[portPins.Length];
			this.Running = true;
            direct = false;
		}

		/// <summary>
		/// Disposes each wired pin node and drops the array and the parent. This differs from
		/// dispose, which only releases waiting callers.
		/// </summary>
		public void Dispose(){
			myParent = null;
			if(myPortPins != null){
				for(int i=0;i<myPortPins.Length;i++){
					if(myPortPins[i] != null){
						myPortPins[i].Dispose();
					}
					myPortPins[i] = null;
				}
				myPortPins = null;			
			}
		}

		public virtual void setPort(int portData){
			// forceTris is true, so any pin not already a source is switched to an output as it is
			// written.
			waitForStep(INSTRUCTION_SETPORT,portData,BOOLARG_UNUSED,INTARG_UNUSED,true);
		}

		public virtual int getPort(){
			waitForStep(INSTRUCTION_GETPORT,INTARG_UNUSED,BOOLARG_UNUSED,INTARG_UNUSED,false);
			return intReturn;
		}

        private bool direct;
        public bool directMode { set { this.direct = value; } }

        /// <summary>
        /// Reading returns the direction mask, with 1 meaning input. Writing sets each pin's
        /// direction from the matching bit.
        /// </summary>
        public virtual int Tris
        {
            get
            {
                waitForStep(INSTRUCTION_GETPORTTRIS, INTARG_UNUSED, BOOLARG_UNUSED, INTARG_UNUSED, false);
                return intReturn;
            }
            set
            {
                waitForStep(INSTRUCTION_SETPORTTRIS, value, BOOLARG_UNUSED, INTARG_UNUSED, false);
            }
        }

		/// <summary>
		/// The getter reads the whole port through a step and shifts it, so 0x5A gives 5. The
		/// setter reads the current value directly on the caller's thread, keeps the low four bits
		/// and places value above them: low nibble 0xA with value 3 writes 0x3A.
		/// </summary>
		public virtual int PortUpperBCD{
			get{
				waitForStep(INSTRUCTION_GETPORT,INTARG_UNUSED,BOOLARG_UNUSED,INTARG_UNUSED,false);
				return (intReturn >> 4);
			}
			set{
                int lower = doPeekPortValue() & 0x0F;
				waitForStep(INSTRUCTION_SETPORT,lower+(value <<4),BOOLARG_UNUSED,INTARG_UNUSED,false);
			}
		}

        /// <summary>
        /// The getter keeps the low four bits, so 0x5A gives 0xA. The setter keeps the current
        /// upper four bits and replaces the low ones with value masked to four bits.
        /// </summary>
        public virtual int PortLowerBCD{
			get{
				waitForStep(INSTRUCTION_GETPORT,INTARG_UNUSED,BOOLARG_UNUSED,INTARG_UNUSED,false);
				return (intReturn & 0x0F);
			}
			set{
                int upper = doPeekPortValue() & 0xF0;
				waitForStep(INSTRUCTION_SETPORT,upper + (value &0x0F),BOOLARG_UNUSED,INTARG_UNUSED,false);
			}
		}

		/// <summary>
		/// The assigned value is a pin index, not a level. With forceTris false, the pin keeps its
		/// source or sink registration and only its latch and node value are written.
		/// </summary>
		public virtual int OutputPinHigh{
			set{
				waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,true,value,false);
			}
		}

		public virtual int OutputPinLow{
			set{
				waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,false,value,false);
			}
		}

		/// <summary>
		/// The assigned value is a pin index; only that pin's direction changes, and the direction
		/// command ignores the force flag.
		/// </summary>
		public virtual int PinAsInput{
			set{
				waitForStep(INSTRUCTION_SETPINTRIS,INTARG_UNUSED,true,value,false);
			}
		}

		public virtual int PinAsOutput{
			set{
			    waitForStep(INSTRUCTION_SETPINTRIS,INTARG_UNUSED,false,value,false);
			} 
		}

		public IopenBELNONORInterface getParent(){
			return myParent;
		}

		#endregion
		#endregion

		#region IOThread
		/// <summary>
		/// Timer that waitForStep uses to wake the main run loop; setTime must be called before any
		/// stepped-mode call.
		/// </summary>
		private com.lornedex.apt.Time t;
		public void setTime(com.lornedex.apt.Time time){
			t = time;			
		}

		/// <summary>
		/// Clearing the flag and Running ends the loop in waitForStep, and PulseAll wakes a waiting
		/// caller from its one-millisecond wait at once.
		/// </summary>
		public virtual void dispose(){
			myWaitingForStepLock = false;
			Running = false;
			lock (this){
				System.Threading.Monitor.PulseAll(this);
			}
		}
		#endregion


		/// <summary>
		/// Returns the node itself, null for an unwired pin; pinid must lie inside the array.
		/// </summary>
		public virtual IOpenBELNONORVoltage getPinVoltage(int pinid){
            return myPortPins[pinid];
		}

		private double getVoltage(bool v){
            if (v)
            {
			    return 1.0;
			}else{
				return 0.0;
			}
		}

		/// <summary>
		/// Latch mapped to 1.0 or 0.0, used as the starting voltage when a pin becomes an output.
		/// </summary>
		private double getLatchVoltage(int index){
			if(myPortLatch[index]){
				return 1.0;
			}else{
				return 0.0;
			}
		}
		
		public virtual bool requiresStep(){
			return true;
		}
	
		/// <summary>
		/// The pending command runs before the flag is cleared and waiters are pulsed, so the
		/// result fields are filled before the caller sees the flag drop. Returns 1 in every case.
		/// </summary>
		public virtual double Step(double elapsedTime){

			if(Running && myWaitingForStepLock){

				doPortIOCommand();
				myWaitingForStepLock = false;
				lock (this){
                    System.Threading.Monitor.PulseAll(this);
				}
			}
			return 1;
		}

		/// <summary>
		/// Dispatches the stored command to its helper, and an unknown code does nothing. Reads
		/// leave their result in intReturn or booleanReturn for the waiting caller.
		/// </summary>
		private void doPortIOCommand(){
			switch(myCommand){
				case INSTRUCTION_SETPORT:
                    doSetPort(ArgValueInt, ArgForceTris);
					break;
				case INSTRUCTION_GETPORT:
                    intReturn = doGetPort(ArgForceTris);					
                    break;
 				case INSTRUCTION_SETPORTTRIS:
                    doSetPortTris(ArgValueInt);
					break;
				case INSTRUCTION_GETPORTTRIS:
                    intReturn = doGetTrisPort();
					break;
				case INSTRUCTION_SETPIN:
                    doSetPin(ArgPinId, ArgValueBool, ArgForceTris);
					break;
				case INSTRUCTION_GETPIN:
                    booleanReturn = doGetPin(ArgPinId, ArgForceTris);
					break;
				case INSTRUCTION_SETPINTRIS:
                    doSetPinTris(ArgPinId, ArgValueBool);
					break;
				case INSTRUCTION_GETPINTRIS:
                    booleanReturn = doGetPinTris(ArgPinId);
                    break;
				// Every listed pin gets the same level and the same force flag.
				case INSTRUCTION_SETPINS:
					for(int i=0;i<ArgPinIds.Length;i++){
						doSetPin(ArgPinIds[i], ArgValueBool, ArgForceTris);
					}
					break;
            }		
		}

		/// <summary>
		/// Otherwise the command is marked pending, and the loop runs until Step clears the flag or
		/// dispose clears Running. Monitor.Wait releases the lock and wakes on a pulse or after one
		/// millisecond, so a missed pulse delays the check only briefly.
		/// </summary>
		private void  waitForStep(){
            if (direct)
            {
                myExecutingOperation = true;
                doPortIOCommand();
            }
            else
            {
                // kick the main run loop early
                t.waitForTimeOut(10);
			
			    myExecutingOperation = false;
			    myWaitingForStepLock = true;
			    myStepsSinceLastPortIO = 100; //this needs to be bigger than the virtual bb refresh rate
			
			    while((myWaitingForStepLock) && Running){ // loop while waiting for the BELNONOR thread to release us
                    lock(this){
						System.Threading.Monitor.Wait(this,1);
					}
                }
            }
        }

		/// <summary>
		/// Both overloads fill the shared argument fields before waiting; they differ only in
		/// taking one pin index or an array.
		/// </summary>
		private void  waitForStep(int command, int value, bool boolValue, int PinId, bool forceTris){
			myCommand = command;
			ArgValueBool = boolValue;
			ArgValueInt = value;
			ArgForceTris = forceTris;
			ArgPinId = PinId;
			waitForStep();
        }

		private void  waitForStep(int command, int value, bool boolValue, int[] PinId, bool forceTris){
			myCommand = command;
			ArgValueBool = boolValue;
			ArgValueInt = value;
			ArgForceTris = forceTris;
			ArgPinIds = PinId;
			waitForStep();
        }

		/// <summary>
		/// The latch is written first, so even an unwired pin remembers the value. With forceTris,
		/// a pin that is not yet a source stops being a sink and becomes a source at 1.0 or 0.0.
		/// Otherwise the node's boolean voltage is assigned directly.
		/// </summary>
		private void  doSetPin(int pin, bool value, bool forceTris){
		
			myPortLatch[pin] = value;

			if(myPortPins[pin] != null){			
                if (forceTris && !myPortPins[pin].isARegisteredVoltageSource(this.myParent))
                {
					// unregister as a sink and then register as a Source
					myPortPins[pin].UnRegisterAsVoltageSink(this.myParent);
					myPortPins[pin].RegisterAsVoltageSource(this.myParent, getVoltageFromBoolean(value));
				}
				else{
					if(value){
						myPortPins[pin].BooleanVoltage = value;
					}
					else{
						myPortPins[pin].BooleanVoltage = value;
					}						                   
				}
			}
        }

		/// <summary>
		/// Reads without waiting for a step. A sink pin gives the node's level, while a source or
		/// unwired pin gives the latch, which is the last value written.
		/// </summary>
		private bool doPeekPinValue(int pinId){
			IOpenBELNONORVoltage pin = myPortPins[pinId];
            if (pin != null && pin.isARegisteredVoltageSink(this.myParent))
            {
				return pin.BooleanVoltage;
			}else{
				return myPortLatch[pinId];
			}
		}

		/// <summary>
		/// true means input: any pin not registered as a source, including an unwired one.
		/// </summary>
		private bool doPeekPinTris(int pinId){
			IOpenBELNONORVoltage pin = myPortPins[pinId];
			if(pin != null && pin.isARegisteredVoltageSource(this.myParent)){
				return false;
			}else{
				return true;
			}
		}

		/// <summary>
		/// An unwired pin returns its latch. With forceInput, a pin that is not a sink is moved
		/// from source to sink before reading, so it stays an input afterwards.
		/// </summary>
		public virtual bool doGetPin(int pinId,bool forceInput){
			
			IOpenBELNONORVoltage pin = myPortPins[pinId];
            if (pin == null)
            {
                return myPortLatch[pinId];
            }
			else{
				if(forceInput){
					if(!pin.isARegisteredVoltageSink(myParent)){
						pin.UnRegisterAsVoltageSource(myParent);
						pin.RegisterAsVoltageSink(myParent);
					}		
				}
				return pin.BooleanVoltage;
			}
		}

		/// <summary>
		/// Makes the pin a sink only (input) or a source only (output). A new output starts at its
		/// latch voltage, so a value written while the pin was an input appears once it becomes an
		/// output. Unwired pins are ignored.
		/// </summary>
		private void  doSetPinTris(int pinId, bool isInputPin){

			IOpenBELNONORVoltage pin = myPortPins[pinId];

			if(pin != null){
				if(isInputPin){
					if( pin.isARegisteredVoltageSource(myParent)){
						pin.UnRegisterAsVoltageSource(myParent);
					}
					if(!pin.isARegisteredVoltageSink(myParent)){
						pin.RegisterAsVoltageSink(myParent);
					}
				}
				else{
					if(pin.isARegisteredVoltageSink(myParent)){
						pin.UnRegisterAsVoltageSink(myParent);
					}
					if(!pin.isARegisteredVoltageSource(myParent)){
						pin.RegisterAsVoltageSource(myParent, getLatchVoltage(pinId));
					}
				}	
			}
		}

		private double getVoltageFromBoolean(bool value){
			
			if(value){
				return 1.0;
			}else{
				return 0.0;
			}
		}

		/// <summary>
		/// Same rule as doPeekPinTris: true unless the pin is a registered source.
		/// </summary>
		private bool doGetPinTris(int pinId){
			IOpenBELNONORVoltage pin = myPortPins[pinId];
			if(pin == null){
                return true;
			}
			else{
				return (!pin.isARegisteredVoltageSource(myParent));
			}
		}

		private int doGetTrisPort(){
			return doPeekPortTris();
		}
		/// <summary>
		/// With forceInput, every wired pin becomes a sink first, so the value comes from the nodes
		/// rather than the latches.
		/// </summary>
		public virtual int doGetPort(bool forceInput){

			if(forceInput){
				UnregisterVoltageSources();
				RegisterAsVoltageSink();
			}
			return doPeekPortValue();
		}

		/// <summary>
		/// The value is built most significant bit first, starting from the highest pin. For example, with
		/// only pins 0 and 2 high the result is binary 101 = 5.
		/// </summary>
		private int doPeekPortValue(){
			int retVal = 0;
			for(int i=0;i<myPortPins.Length;i++){
                retVal *= 2;
                if (doPeekPinValue(myPortPins.Length - 1 - i))
                {
					retVal++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Direction mask built like doPeekPortValue, with 1 for input; four unwired pins give
		/// binary 1111 = 15.
		/// </summary>
		private int doPeekPortTris(){
			int retVal = 0;
			for(int i=0;i<myPortPins.Length;i++){
                retVal *= 2;
                if (doPeekPinTris(myPortPins.Length - 1 - i))
                {
					retVal++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Pin i takes bit i of portData, and bits at or above the pin count are ignored. With four
		/// pins, 0x35 sets pins 0 and 2 high and pins 1 and 3 low.
		/// </summary>
		private void doSetPort(int portData, bool forceTris){

			for(int i=0;i<myPortPins.Length;i++){
                doSetPin(i, testBit(portData, i), forceTris);
			}
        }

		/// <summary>
		/// A set bit i makes pin i an input; a clear bit makes it an output.
		/// </summary>
		private void  doSetPortTris(int ioDirectionFlags){
			for(int i=0;i<myPortPins.Length;i++){
                doSetPinTris(i, testBit(ioDirectionFlags, i));
			}
        }

		/// <summary>
		/// setPin forces the pin to an output, while setOutputPin writes the level without changing
		/// the pin's registration.
		/// </summary>
		public virtual void setPin(bool value, int pinId){
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,value,pinId,true);
		}

        public virtual void setPort(bool value, int[] portPinId){
			waitForStep(INSTRUCTION_SETPINS,INTARG_UNUSED,value,portPinId,true);
		}

		/// <summary>
		/// getPin, isPinHigh and isPinLow turn the pin into an input before reading; getInputPin
		/// reads it as it is.
		/// </summary>
		public virtual bool getPin(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,true);
			return booleanReturn;
		}

		public virtual void setOutputPin(bool value, int pinId){		
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,value,pinId,false);
		}

		public virtual bool getInputPin(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,false);
			return booleanReturn;
		}

		public virtual void setPinHigh(int pinId){
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,true,pinId,true);
		}

		public virtual void setPinLow(int pinId){
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,false,pinId,true);
		}

		public virtual bool isPinHigh(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,true);
			return booleanReturn;
		}

		public virtual bool isPinLow(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,true);
			return (! booleanReturn);
		}

		/// <summary>
		/// forceTris is false, so the pin is read without changing its registration.
		/// </summary>
		public virtual bool isInputPinHigh(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,false);
			return booleanReturn;
		}

		/// <summary>
		/// forceTris is true here, so the pin is made an input before it is read, unlike in
		/// isInputPinHigh.
		/// </summary>
		public virtual bool isInputPinLow(int pinId){
			waitForStep(INSTRUCTION_GETPIN,INTARG_UNUSED,BOOLARG_UNUSED,pinId,true);
			return (! booleanReturn);
		}



		/// <summary>
		/// The current value is read directly on the caller's thread, then its inverse is written
		/// through a step with the pin forced to an output.
		/// </summary>
		public virtual void togglePin(int pinId){
			bool input = doPeekPinValue(pinId);
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,!input,pinId,true);
		}

		public virtual void toggleOutputPin(int pinId){
			bool input = doPeekPinValue(pinId);
			waitForStep(INSTRUCTION_SETPIN,INTARG_UNUSED,!input,pinId,false);
		}

		/// <summary>
		/// The direction is read directly, then the opposite direction is applied through a step.
		/// </summary>
		public virtual void togglePinTris(int pinId){
			bool input = doPeekPinTris(pinId);
			waitForStep(INSTRUCTION_SETPINTRIS,INTARG_UNUSED,!input,pinId,true);
		}

		/// <summary>
		/// 255 minus the mask inverts its low eight bits, so directions 0x0F become 0xF0. For ports
		/// of up to eight pins this flips every pin, and doSetPortTris ignores bits above the pin
		/// count.
		/// </summary>
		public virtual void toggleTris(){
			int input = doPeekPortTris();
			waitForStep(INSTRUCTION_SETPORTTRIS,(255-input),BOOLARG_UNUSED,INTARG_UNUSED,true);
		}

		/// <summary>
		/// Inverts the port value the same way, but without forcing pins to outputs.
		/// </summary>
		public virtual void togglePort(){
			int input = doPeekPortValue();
			waitForStep(INSTRUCTION_SETPORT,(255-input),BOOLARG_UNUSED,INTARG_UNUSED,false);
		}

  		/// <summary>
  		/// true only for an index inside the array whose pin is wired.
  		/// </summary>
  		private bool isValidPin(int pinId){
			if(pinId<myPortPins.Length && pinId >=0){
				return myPortPins[pinId] != null;
			}else{
				return false;
			}
		}

		/// <summary>
		/// For example, testBit(0x35, 2) is true and testBit(0x35, 1) is false.
		/// </summary>
		private bool testBit(int testme, int bitpos)
		{
			return ((testme & (1 << bitpos)) != 0);
		}

		/// <summary>
		/// Used by doGetPort: each wired pin that is a source stops being one, and
		/// RegisterAsVoltageSink then makes it a sink.
		/// </summary>
		private void UnregisterVoltageSources()
		{
			for(int i=0;i<myPortPins.Length;i++){
				
				if((myPortPins[i] != null) && myPortPins[i].isARegisteredVoltageSource(myParent))
				{
					myPortPins[i].UnRegisterAsVoltageSource(myParent);
				}
			}
		}
		
		private void RegisterAsVoltageSink()
		{
			for(int i=0;i<myPortPins.Length;i++){				
				if((myPortPins[i] != null) && !myPortPins[i].isARegisteredVoltageSink(myParent))
				{
					myPortPins[i].RegisterAsVoltageSink(myParent);
				}
			}
		}
		
		/// <summary>
		/// Makes each wired pin that is not yet a source into one, all starting at defaultValue.
		/// </summary>
		private void RegisterAsVoltageSource(double defaultValue)
		{
			for(int i=0;i<myPortPins.Length;i++){				
				if((myPortPins[i] != null) && !myPortPins[i].isARegisteredVoltageSource(myParent))
				{
					myPortPins[i].RegisterAsVoltageSource(myParent,defaultValue);
				}
			}
		}
		
		public virtual void sweepPins(double elapsedTime)
		{
		}
		
		/// <summary>
		/// false for an index at or beyond the pin count, or for an unwired pin.
		/// </summary>
		public bool IsWiredPin(int pinNo){
			if (pinNo < myPortPins.Length)
			{
				return myPortPins[pinNo] != null;
			}
			else
			{
				return false;
			}
		}
    }
}
