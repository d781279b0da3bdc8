/*
 * Provides the shared debug-control core of a simulated PIC CPU: concrete subclasses supply
 * clockInnerLoop, programROM, resetDevice and the PC accessors, while this class paces execution
 * against simulator time and handles debugger requests. Debugger calls such as go, halt, step,
 * reset and the PC setter mostly just change bits in debug_flag, or the trace and breakpoint
 * state. doStep, called once per simulator tick, reads those bits under stepMonitor, applies reset
 * and PC changes, decides whether and how long to run, and then steps the registered peripherals.
 * RAM access goes through readRAM and writeRAM, which send each address to a registered SFR, a
 * memory-map translation or the plain ram array. In this class myRealTime is created only by
 * clearProgram, so clearProgram must run before go, halt or ElapsedRealTime.
 */
namespace belnonor.componentImpl.PICMICROS
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using belnonor.componentImpl.PICMICROS.Asserts;
    using belnonor.componentImpl.PICMICROS.interruptControl;
    using com.solvaria.interfaces;
    using com.solvaria.openBELNONOR;

    internal abstract class DebuggableCORE : IOpenBELNONORVoltageChangeListener, IDebugee
    {
        /// <summary>
        /// Bit flags combined in debug_flag: NOT_RUNNING 1, RESET 2, SETPC 4, STEP 8 and
        /// NOT_PROGRAMMED 0x10; a value of 0 means the CPU runs freely.
        /// </summary>
        protected const int DEBUG_NOT_RUNNING = 1;
        protected const int DEBUG_NOT_PROGRAMMED = 0x10;
        protected const int DEBUG_RESET = 2;
        /// <summary>
        /// Per-address SFR handlers; a non-null entry takes over both reads and writes of that
        /// address from the ram array.
        /// </summary>
        private ISFR[] sfr;
        protected IDebugRamListener[] ramListeners;
        protected int[] ram;
        protected int[] shadowRam;
        protected picRAM myRAM;
        protected picROM myROM;
        protected Stopwatch myRealTime;
        protected bool changedOutputPin;
        protected double myTimeStep;
        protected const int DEBUG_SETPC = 4;
        protected const int DEBUG_STEP = 8;
        /// <summary>
        /// Pending debugger requests as a set of the DEBUG_ bits, consumed by doStep under
        /// stepMonitor.
        /// </summary>
        protected int debug_flag;
        /// <summary>
        /// PC requested through the PC setter, or -1 when none is pending; the PC getter reports it
        /// until doStep applies it.
        /// </summary>
        protected int debug_pc;
        protected bool debug_wasHalted;
        protected InterruptController interrupt;
        protected ArrayList enabledPeripherals;
        protected ArrayList removedPeripherals;
        protected IDebugger theDebugger;
        protected string theDebuggerProject;
        /// <summary>
        /// Largest number of entries that can be stepped back through, and also the wrap mask for
        /// the 0x400-entry myTraceFifo.
        /// </summary>
        protected const int TRACE_SIZE = 0x3ff;
        /// <summary>
        /// Circular PC history: myTracePos marks the live end, myTraceReadPos the entry being
        /// viewed while stepping back, and myTraceLength how many steps back the view is.
        /// </summary>
        protected int[] myTraceFifo;
        protected int myTracePos;
        protected int myTraceReadPos;
        protected int myTraceLength;
        protected int myPC;
        /// <summary>
        /// Live PC saved when trace stepping begins and restored when the view returns to the live
        /// end; go sets it to -1 once it has used it.
        /// </summary>
        protected int myPCBak;
        protected IDebugAssert[] myAsserts;
        protected SourceLineModel mySourceLineModel;
        protected DeviceSim device;
        /// <summary>
        /// Breakpoint flags indexed by address, sized 2*romSize+1 by the constructor; the
        /// Breakpoint setter never sets index 0.
        /// </summary>
        protected bool[] myBreakpoints;
        protected DebuggableEEPROM eeprom_;
        private int ramSize_;
        protected int runTo;
        protected int[] myStack;
        protected int myStackPointer;
        protected bool myStackFull;
        protected bool myStackUnderflow;
        /// <summary>
        /// Index of the one-shot breakpoint placed on the top-of-stack return address, or -1 when
        /// none is set.
        /// </summary>
        private int myStepOutBreakpoint;
        /// <summary>
        /// Optional translation from a simulated address to a ram index; an entry of -1 marks an
        /// unmapped address.
        /// </summary>
        private int[] myMemoryMap;
        private IopenBELNONORExec ptyStdOut;
        private peripherals.PIC18F.EUSART ptyStdOutPeripheral;
        protected bool myInterrupted;
        private RemoteMPLAB8Handler myDebugServer;
        protected int[] program;
        protected bool isProgrammed;
        protected int MAX_ROM;
        protected int MAX_ROM_M1;
        protected int singleStepCount;
        /// <summary>
        /// PCs recorded by the current multi-step request, filled from the last index downward.
        /// </summary>
        private int[] stepPCTrace;
        /// <summary>
        /// Lock shared by doStep, doSteps and the PC setter, and also the object waited on and
        /// pulsed to signal that a step or PC change has completed.
        /// </summary>
        private object stepMonitor;
        private TcpClient _debugClient;
        private byte[] _image;
        private bool _wdtEnabled;
        private bool _disposed;
        /// <summary>
        /// Simulator time received but too short to make a whole clock, carried into the next
        /// doStep.
        /// </summary>
        private double elapsedSinceLastClock;
        protected int myCPUClocks;
        protected long mySteps;

        /// <summary>
        /// Arrays are sized one past romSize and ramSize, so those values are themselves valid
        /// indexes. When a memory map is given, ram slots whose map entry is -1 are preset to -1.
        /// The trace buffer gets 0x400 entries to match the 0x3ff wrap mask.
        /// </summary>
        public DebuggableCORE(DeviceSim device, int romSize, int ramSize, picROM rom, int eepromSize, int[] memoryMap)
        {
            this.debug_flag = DEBUG_NOT_PROGRAMMED;
            this.debug_pc = -1;
            this.program = null;
            this.stepPCTrace = new int[10];
            this.stepMonitor = RuntimeHelpers.GetObjectValue(new object());
            this._image = new byte[0x1000];
            this.program = new int[romSize + 1];
            this.myBreakpoints = new bool[(romSize * 2) + 1];
            this.ram = new int[ramSize + 1];
            this.ramListeners = new IDebugRamListener[ramSize + 1];
            this.shadowRam = new int[ramSize + 1];
            this.sfr = new ISFR[ramSize + 1];
            this.eeprom_ = new DebuggableEEPROM(eepromSize);
            this.device = device;
            this.ramSize_ = ramSize;
            this.myROM = rom;
            this.MAX_ROM = romSize;
            this.MAX_ROM_M1 = this.MAX_ROM - 1;
            this.myStepOutBreakpoint = -1;
            this.myMemoryMap = memoryMap;
            if (memoryMap != null)
            {
                int num2 = memoryMap.Length - 1;
                for (int i = 0; i <= num2; i++)
                {
                    if (memoryMap[i] == -1)
                    {
                        this.ram[i] = -1;
                    }
                }
            }
            this.myTraceFifo = new int[0x400];
        }

        /// <summary>
        /// Does nothing until a debugger is set through the Debugger property; the project name is
        /// kept for later halt notifications.
        /// </summary>
        public void attachProject(string projectName)
        {
            if (this.theDebugger != null)
            {
                this.theDebuggerProject = projectName;
                this.theDebugger.attach(this, projectName);
            }
        }

        /// <summary>
        /// Copies the first UBound(ram) entries of ram into shadowRam.
        /// </summary>
        public void capture()
        {
            Array.Copy(this.ram, this.shadowRam, Information.UBound(this.ram, 1));
        }

        public bool close()
        {
            Interaction.MsgBox("Close", MsgBoxStyle.OkOnly, null);
            return false;
        }

        public void compare()
        {
        }

        /// <summary>
        /// Called once per simulator tick. It converts the offered time, plus any carried
        /// remainder, into whole CPU clocks, applies pending debug requests, runs the CPU, reports
        /// the simulated time actually used, and steps the peripherals. Example with myTimeStep
        /// 1e-7 and ForecastTimeStep 4e-8: the first call gets 0.4 clocks, rounds to 0, carries
        /// 4e-8 and reports 4e-8. The next call has 8e-8, rounds to 1 clock and, if one step runs,
        /// reports 1e-7 - 4e-8 = 6e-8, so the two calls together account for exactly one clock.
        /// </summary>
        public void doStep(IopenBELNONORStepInfo stepinfo)
        {
            bool singleStep = false;
            int stepsRun = 0;
            double actualElapsed = stepinfo.ForecastTimeStep;
            double availableTime = stepinfo.ForecastTimeStep + this.elapsedSinceLastClock;
            int clocks = (int) Math.Round((availableTime / this.myTimeStep));
            // Too little time for one clock: bank it and run nothing, leaving actualElapsed at the
            // offered step.
            if (clocks == 0)
            {
                this.elapsedSinceLastClock = availableTime;
            }
            else
            {
                object stepMonitor = this.stepMonitor;
                ObjectFlowControl.CheckForSyncLockOnValueType(stepMonitor);
                Monitor.Enter(stepMonitor);
                try
                {
                    // Requests are checked in a fixed order: not-programmed first, then reset,
                    // then a PC change, then step or halt, so a halted CPU still accepts reset and
                    // PC changes.
                    if (this.debug_flag != 0)
                    {
                        if ((this.debug_flag & DEBUG_NOT_PROGRAMMED) == DEBUG_NOT_PROGRAMMED)
                        {
                            // Sleeps 50 ms, reports zero elapsed time and asks for the same step
                            // again, so simulated time does not advance; the return still passes
                            // through the finally, which releases stepMonitor.
                            Thread.Sleep(50);
                            stepinfo.ActualElapsedTime = 0.0;
                            stepinfo.NextChangeForecast = stepinfo.ForecastTimeStep;
                            return;
                        }
                        if ((this.debug_flag & DEBUG_RESET) == DEBUG_RESET)
                        {
                            this.resetCPU();
                            // Subtracting the bit clears it, because the test above proved it was
                            // set.
                            this.debug_flag -= DEBUG_RESET;
                        }
                        if ((this.debug_flag & DEBUG_SETPC) == DEBUG_SETPC)
                        {
                            if (this.debug_pc != -1)
                            {
                                this.setPCL(this.debug_pc);
                                // Wakes the PC setter, which waits up to one second for this.
                                Monitor.Pulse(RuntimeHelpers.GetObjectValue(this.stepMonitor));
                            }
                            this.debug_pc = -1;
                            this.debug_flag -= DEBUG_SETPC;
                        }
                        if ((this.debug_flag & DEBUG_STEP) == DEBUG_STEP)
                        {
                            // Each stepping tick runs myCPUClocks clocks, or 1 when that is 0,
                            // whatever time was offered.
                            if (this.myCPUClocks == 0)
                            {
                                clocks = 1;
                            }
                            else
                            {
                                clocks = this.myCPUClocks;
                            }
                            if (this.singleStepCount > 0)
                            {
                                this.singleStepCount--;
                                // Records the PC for this step, scaled by addressBytes; with a
                                // count of 10 the first step writes index 9 and the last writes
                                // index 0.
                                this.stepPCTrace[this.singleStepCount] = this.myPC * this.addressBytes();
                                // After the last requested step, STEP is cleared and doSteps is
                                // woken; NOT_RUNNING, which doSteps set together with STEP, then
                                // keeps the CPU idle on later ticks.
                                if (this.singleStepCount == 0)
                                {
                                    this.debug_flag -= DEBUG_STEP;
                                    Monitor.Pulse(RuntimeHelpers.GetObjectValue(this.stepMonitor));
                                }
                            }
                            else
                            {
                                // STEP with no count left is cleared without recording a PC,
                                // though this tick still runs as a single step.
                                this.debug_flag -= DEBUG_STEP;
                            }
                            singleStep = true;
                        }
                        else if ((this.debug_flag & DEBUG_NOT_RUNNING) == DEBUG_NOT_RUNNING)
                        {
                            // Halted: gives the same idle reply as the not-programmed case.
                            Thread.Sleep(50);
                            stepinfo.ActualElapsedTime = 0.0;
                            stepinfo.NextChangeForecast = stepinfo.ForecastTimeStep;
                            return;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(stepMonitor);
                }
                this.changedOutputPin = false;
                double runTime = clocks * this.myTimeStep;
                // runTime / myTimeStep gives back clocks, rounded to a whole number.
                int predictedClocks = (int) Math.Round(runTime / this.myTimeStep);
                long mySteps = this.mySteps;
                try
                {
                    // Exceptions from the subclass inner loop are swallowed; the time reported
                    // below still counts only the steps that completed, taken from the change in
                    // mySteps.
                    this.clockInnerLoop(predictedClocks, singleStep);
                }
                catch (Exception exception1)
                {
                    ProjectData.SetProjectError(exception1);
                    Exception exception = exception1;
                    ProjectData.ClearProjectError();
                }
                stepinfo.RealElapsedTime = this.ElapsedRealTime;
                try
                {
                    stepsRun = (int) (this.mySteps - mySteps);
                    // Subtracts the remainder banked on earlier zero-clock calls, because that
                    // time was already reported by those calls.
                    actualElapsed = (stepsRun * this.myTimeStep) - this.elapsedSinceLastClock;
                }
                catch (Exception exception2)
                {
                    ProjectData.SetProjectError(exception2);
                    Exception exception3 = exception2;
                    ProjectData.ClearProjectError();
                }
                // The banked remainder has been used up by this run.
                this.elapsedSinceLastClock = 0.0;
                singleStep = false;
            }
            stepinfo.ActualElapsedTime = actualElapsed;
            stepinfo.LocalElapsedTime = this.mySteps * this.myTimeStep;
            // WatchdogTimeout receives the same elapsed time as the peripherals; the base
            // implementation ignores it.
            if (this._wdtEnabled)
            {
                this.WatchdogTimeout(actualElapsed);
            }
            // Each peripheral returns when it next expects a change and the smallest value wins,
            // capped at 0.1; stepinfo must be an OpenBELNONORStepInfoImpl here, or the cast
            // throws.
            double val = 0.1;
            if (this.enabledPeripherals != null)
            {
                foreach (Peripheral peripheral in this.enabledPeripherals)
                {
                    val = Math.Min(peripheral.stepPeripheral(actualElapsed, (OpenBELNONORStepInfoImpl) stepinfo), val);
                }
            }
            // Removals queued by unRegisterPeripheral are applied only after the loop, because
            // changing enabledPeripherals inside the foreach would break its enumerator.
            if (this.removedPeripherals != null)
            {
                foreach (Peripheral peripheral2 in this.removedPeripherals)
                {
                    this.enabledPeripherals.Remove(peripheral2);
                }
                this.removedPeripherals = null;
            }
            stepinfo.NextChangeForecast = val;
        }

        /// <summary>
        /// Programs the device if needed and leaves any trace view. It then asks doStep for
        /// stepCount recorded steps by setting debug_flag to STEP|NOT_RUNNING (8|1 = 9), which
        /// discards any other pending bits. stepCount must not exceed the 10 slots of stepPCTrace.
        /// It waits, up to 1000 ms, for doStep's pulse only when a debug server exists; otherwise
        /// it returns at once and the steps happen on later ticks.
        /// </summary>
        private void doSteps(int stepCount)
        {
            this.programDevice();
            this.resetTrace();
            object stepMonitor = this.stepMonitor;
            ObjectFlowControl.CheckForSyncLockOnValueType(stepMonitor);
            Monitor.Enter(stepMonitor);
            try
            {
                this.debug_flag = 9;
                this.singleStepCount = stepCount;
                if (this.myDebugServer != null)
                {
                    Monitor.Wait(RuntimeHelpers.GetObjectValue(this.stepMonitor), 0x3e8);
                }
            }
            finally
            {
                Monitor.Exit(stepMonitor);
            }
        }

        /// <summary>
        /// Returns the shared stepPCTrace array itself, so its contents change with the next step
        /// request; entry 9 holds the first stepped PC.
        /// </summary>
        public int[] fastStep()
        {
            this.doSteps(10);
            return this.stepPCTrace;
        }

        /// <summary>
        /// Fills the reused 0x1000-byte buffer with the low byte of each address from 0 to 0xfff as
        /// readRAM sees it, so unmapped addresses, which read as -1, appear as 0xff. Callers get
        /// the same array every time.
        /// </summary>
        private byte[] ReadImage()
        {
            int index = 0;
            do
            {
                this._image[index] = (byte) (this.readRAM(index) & 0xff);
                index++;
            }
            while (index <= 0xfff);
            return this._image;
        }

        /// <summary>
        /// Resolves an address in this order: a registered SFR, then the memory map (returning -1
        /// for unmapped entries), then ram directly. Addresses outside the arrays throw
        /// IndexOutOfRangeException, which getRAM(int) turns into -1.
        /// </summary>
        protected int readRAM(int f)
        {
            ISFR isfr = this.sfr[f];
            if (isfr == null)
            {
                if (this.myMemoryMap == null)
                {
                    return this.ram[f];
                }
                f = this.myMemoryMap[f];
                if (f == -1)
                {
                    return -1;
                }
                return this.ram[f];
            }
            return isfr.read(f);
        }

        /// <summary>
        /// Duplicates are ignored. enabledPeripherals exists only after the InterruptController
        /// property is set, so that must happen first.
        /// </summary>
        public void registerPeripheral(Peripheral periph)
        {
            if (!this.enabledPeripherals.Contains(periph))
            {
                this.enabledPeripherals.Add(periph);
                this.changedOutputPin = true;
            }
        }

        /// <summary>
        /// Only queues the removal; doStep drops queued peripherals after its next peripheral loop.
        /// Peripherals that are not enabled, or are already queued, are ignored.
        /// </summary>
        public void unRegisterPeripheral(Peripheral periph)
        {
            if (this.removedPeripherals == null)
            {
                this.removedPeripherals = new ArrayList();
            }
            if (!this.removedPeripherals.Contains(periph) & this.enabledPeripherals.Contains(periph))
            {
                this.removedPeripherals.Add(periph);
                this.changedOutputPin = true;
            }
        }

        /// <summary>
        /// Keeps one listener per address, replacing any earlier one; out-of-range addresses are
        /// ignored.
        /// </summary>
        public void registerRamListener(int address, IDebugRamListener listener)
        {
            if (this.ramListeners != null)
            {
                if ((address >= 0) & (address < this.ramListeners.Length))
                {
                    this.ramListeners[address] = listener;
                }
            }
        }

        /// <summary>
        /// Unlike the overload below, does no bounds check, so an address outside sfr throws.
        /// </summary>
        public void registerSFR(ISFR specialFunctionRegister, int address)
        {
            this.sfr[address] = specialFunctionRegister;
        }

        /// <summary>
        /// Installs the register at each address it reports, skipping out-of-range ones; a later
        /// registration at the same address replaces an earlier one.
        /// </summary>
        public void registerSFR(ISFR specialFunctionRegister)
        {
            int[] registerAddresses = specialFunctionRegister.getRegisterAddresses();
            int num2 = registerAddresses.Length - 1;
            for (int i = 0; i <= num2; i++)
            {
                int index = registerAddresses[i];
                if ((index >= 0) & (index < this.sfr.Length))
                {
                    this.sfr[index] = specialFunctionRegister;
                }
            }
        }

        /// <summary>
        /// Takes a byte address and halves it to an instruction index. It then scans from the
        /// following instruction for the first one with an assert and stores that index in runTo;
        /// for pc 0x20 the scan starts at index 0x11. If none is found, runTo keeps its old value.
        /// </summary>
        public void runToNextSourceLine(int pc)
        {
            picInstruction[] rom = this.myROM.GetROM();
            pc = pc >> 1;
            rom = this.myROM.GetROM();
            pc++;
            while (pc < rom.Length)
            {
                if (rom[pc].assert != null)
                {
                    this.runTo = pc;
                    return;
                }
                pc++;
            }
        }

        /// <summary>
        /// Stored so that the StdOut setter can hand its value to this UART.
        /// </summary>
        public void setStdOutPeripheral(peripherals.PIC18F.EUSART uart)
        {
            this.ptyStdOutPeripheral = uart;
        }

        public abstract int addressBytes();

        public bool connect(bool debugMode)
        {
            return true;
        }

        /// <summary>
        /// -1 clears every breakpoint, and an index from 1 to the array end clears that one. Any
        /// other value, including 0, clears the step-out breakpoint if one is set.
        /// </summary>
        public void clearBreakpoint(int breakpoint)
        {
            if (breakpoint == -1)
            {
                int num4 = this.myBreakpoints.Length - 1;
                for (int i = 0; i <= num4; i++)
                {
                    this.myBreakpoints[i] = false;
                }
            }
            else if ((breakpoint > 0) & (breakpoint < this.myBreakpoints.Length))
            {
                this.myBreakpoints[breakpoint] = false;
            }
            else if (this.myStepOutBreakpoint != -1)
            {
                this.myBreakpoints[this.myStepOutBreakpoint] = false;
                this.myStepOutBreakpoint = -1;
            }
        }

        /// <summary>
        /// Replaces every pending bit with NOT_PROGRAMMED, so doStep idles until go or a step
        /// request, and installs a fresh, stopped stopwatch.
        /// </summary>
        public void clearProgram()
        {
            this.debug_flag = DEBUG_NOT_PROGRAMMED;
            this.myRealTime = new Stopwatch();
        }

        /// <summary>
        /// programROM receives the buffered image from setROM only while isProgrammed is false.
        /// </summary>
        private void programDevice()
        {
            if (!this.isProgrammed)
            {
                this.programROM(this.program);
            }
        }

        /// <summary>
        /// Only zeroes the step count here; the CPU reset itself runs on the next doStep tick under
        /// stepMonitor.
        /// </summary>
        public void reset()
        {
            this.mySteps = 0L;
            this.debug_flag |= DEBUG_RESET;
        }

        /// <summary>
        /// Runs in this order: the trace view is dropped, the subclass device is reset, then the
        /// EEPROM is reset.
        /// </summary>
        public void resetCPU()
        {
            this.resetTrace();
            this.resetDevice();
            this.EEPROM.Reset();
        }

        public abstract void resetDevice();

        /// <summary>
        /// Refreshes device properties and, when a debug client socket is set, sends it a single
        /// command byte; unlike halt, it leaves debug_flag unchanged.
        /// </summary>
        public void stop()
        {
            this.device.updateProperties();
            if (this._debugClient != null)
            {
                NetworkStream stream = this._debugClient.GetStream();
                stream.WriteByte(0x51);
                stream.Flush();
            }
        }

        /// <summary>
        /// Reads the embedded resource named by this namespace plus resource, one list entry per
        /// line. A missing resource gives a null stream, and the StreamReader constructor then
        /// throws.
        /// </summary>
        protected ArrayList parseResource(string resource)
        {
            Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("belnonor.componentImpl.PICMICROS." + resource);
            StreamReader reader = new StreamReader(manifestResourceStream);
            ArrayList list = new ArrayList();
            while (!reader.EndOfStream)
            {
                list.Add(reader.ReadLine());
            }
            return list;
        }

        public abstract int family();

        public string[] specialFunctionRegisters()
        {
            return this.device.getSpecialFunctionRegisters;
        }

        public void step()
        {
            this.doSteps(1);
        }

        private void printTrace()
        {
            int pos = this.myTracePos;
            int num2 = this.myTraceLength;
            for (int i = 0; i <= num2; i++)
            {
                pos--;
                if (pos < 0)
                {
                    pos += this.myTraceFifo.Length;
                }
            }
        }

        /// <summary>
        /// When the view is stepped back from the live end, restores the live PC saved in myPCBak
        /// and moves the view back to the live end; otherwise nothing changes.
        /// </summary>
        private void resetTrace()
        {
            if (this.myTraceReadPos != this.myTracePos)
            {
                this.myPC = this.myPCBak;
                this.myTraceReadPos = this.myTracePos;
                this.myTraceLength = 0;
            }
        }

        public abstract int getPCL();

        public abstract void setPCL(int pc);

        public void notifyVoltageChanged(IOpenBELNONORVoltage v)
        {
            this.changedOutputPin = true;
        }

        /// <summary>
        /// Copies len values, read through readRAM from start onward, into readMintoMe from index
        /// 0; a len of 0 copies nothing.
        /// </summary>
        public void getRAM(int[] readMintoMe, int start, int len)
        {
            len--;
            int num2 = len;
            for (int i = 0; i <= num2; i++)
            {
                readMintoMe[i] = this.readRAM(start + i);
            }
        }

        /// <summary>
        /// Addresses above ramSize_ read as 0. Others keep their low byte, read as signed, so 0xC8
        /// (200) becomes -56.
        /// </summary>
        public void getRAM(int start, int len, sbyte[] readIntoMe)
        {
            int num2 = len - 1;
            for (int i = 0; i <= num2; i++)
            {
                int address = start + i;
                if (address > this.ramSize_)
                {
                    readIntoMe[i] = 0;
                }
                else
                {
                    int value = this.readRAM(address) & 0xff;
                    if (value > 0x7f)
                    {
                        value -= 0x100;
                    }
                    readIntoMe[i] = (sbyte) value;
                }
            }
        }

        /// <summary>
        /// Returns -1 both when the read throws and when the address is unmapped.
        /// </summary>
        public int getRAM(int address)
        {
            int value;
            try
            {
                value = this.readRAM(address);
            }
            catch (Exception exception1)
            {
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                value = -1;
                ProjectData.ClearProjectError();
            }
            return value;
        }

        /// <summary>
        /// Same as the sbyte overload but keeps the unsigned low byte.
        /// </summary>
        public void getRAM(int start, int len, byte[] readIntoMe)
        {
            int num2 = len - 1;
            for (int i = 0; i <= num2; i++)
            {
                int address = start + i;
                if (address > this.ramSize_)
                {
                    readIntoMe[i] = 0;
                }
                else
                {
                    readIntoMe[i] = (byte) (this.readRAM(address) & 0xff);
                }
            }
        }

        /// <summary>
        /// A connected debug client is sent a command byte, then the PC as four bytes, most
        /// significant first (0x1234 goes out as 00 00 12 34), then the 0x1000-byte RAM image.
        /// After that the run-to target is cleared and NOT_RUNNING is set so doStep idles.
        /// wasHalted is set for one read, the real-time stopwatch stops, and any debugger is told,
        /// with the subclass's debug message.
        /// </summary>
        public void halt()
        {
            if (this._debugClient != null)
            {
                NetworkStream stream = this._debugClient.GetStream();
                int pC = this.myPC;
                stream.WriteByte(0x53);
                stream.WriteByte((byte) ((pC >> 0x18) & 0xff));
                stream.WriteByte((byte) ((pC >> 0x10) & 0xff));
                stream.WriteByte((byte) ((pC >> 8) & 0xff));
                stream.WriteByte((byte) ((pC & 0xff) & 0xff));
                stream.Write(this.ReadImage(), 0, 0x1000);
                stream.Flush();
            }
            this.runTo = -1;
            this.debug_flag |= DEBUG_NOT_RUNNING;
            this.debug_wasHalted = true;
            this.myRealTime.Stop();
            if (this.theDebugger != null)
            {
                this.theDebugger.notifyHalt(this.theDebuggerProject, this.getDebugMessage());
            }
        }

        protected abstract string getDebugMessage();

        public void readEEPROM(int[] readIntoMe, int start, int len)
        {
            this.EEPROM.readEEPROM(readIntoMe, start, len);
        }

        public void writeEEPROM(int[] writeMe, int start, int len)
        {
            this.EEPROM.writeEEPROM(writeMe, start, len);
        }

        /// <summary>
        /// Copies into the program buffer, cut to fit: with a 0x1001-entry buffer, start 0xFF0 and
        /// len 0x40, only 0x11 values are copied. Clearing isProgrammed makes the next go or step
        /// call programROM again. Any failure, such as a negative start, comes out as a plain
        /// Exception with a fixed message.
        /// </summary>
        public void setROM(int[] rom, int start, int len)
        {
            try
            {
                this.isProgrammed = false;
                Array.Copy(rom, 0, this.program, start, Math.Min(len, this.program.Length - start));
            }
            catch (Exception exception1)
            {
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                throw new Exception("Failed to Program the Device ROM");
            }
        }

        public abstract void sweepPins(double elapsedTime);

        public abstract void programROM(int[] program);

        /// <summary>
        /// Moves the view one entry back through the circular trace, saving the live PC on the
        /// first step back, and shows that PC through halt. It refuses with a message box once
        /// 0x3ff steps back have been taken, so the view never wraps onto the live end.
        /// </summary>
        public void traceStepBack()
        {
            if (this.myTraceLength == 0x3ff)
            {
                Interaction.MsgBox("Out of trace memory", MsgBoxStyle.OkOnly, null);
            }
            else
            {
                if (this.myTraceReadPos == this.myTracePos)
                {
                    this.myPCBak = this.myPC;
                }
                this.myTraceReadPos--;
                if (this.myTraceReadPos < 0)
                {
                    // Wraps index 0 around to 0x3ff.
                    this.myTraceReadPos += 0x400;
                }
                this.myTraceLength++;
                this.myPC = this.myTraceFifo[this.myTraceReadPos];
                this.halt();
            }
        }

        /// <summary>
        /// Moves the view one entry forward, wrapping 0x3ff to 0 by masking. When the last step
        /// back is undone, the live PC from myPCBak returns; halt reports the new position.
        /// </summary>
        public void traceStepForward()
        {
            if (this.myTraceLength > 0)
            {
                this.myTraceReadPos = (this.myTraceReadPos + 1) & 0x3ff;
                this.myTraceLength--;
                if (this.myTraceLength == 0)
                {
                    this.myPC = this.myPCBak;
                }
                else
                {
                    this.myPC = this.myTraceFifo[this.myTraceReadPos];
                }
                this.halt();
            }
        }

        /// <summary>
        /// The address's listener hears every write, with the current clock count, before the write
        /// is applied. The write then follows the same order as readRAM: SFR, then memory map, then
        /// ram.
        /// </summary>
        protected void writeRAM(int f, int writeVal)
        {
            if (this.ramListeners[f] != null)
            {
                this.ramListeners[f].notifyWrite(f, writeVal, this.ElapsedClocks);
            }
            ISFR isfr = this.sfr[f];
            if (isfr == null)
            {
                if (this.myMemoryMap == null)
                {
                    this.ram[f] = writeVal;
                }
                else if (this.myMemoryMap[f] != -1)
                {
                    // Mapped writes go to the translated slot; an unmapped entry of -1 is ignored.
                    this.ram[this.myMemoryMap[f]] = writeVal;
                }
            }
            else
            {
                isfr.write(f, writeVal);
            }
        }

        public void stepOut()
        {
        }

        public void stepOver()
        {
        }

        /// <summary>
        /// Advances the source-line model, if one was set through SourceMap, then resumes running.
        /// </summary>
        public void stepSourceLine()
        {
            if (this.mySourceLineModel != null)
            {
                this.mySourceLineModel.StepLine();
            }
            this.go();
        }

        /// <summary>
        /// Programs the device if needed and leaves the trace view before changing flags, then
        /// restarts the real-time stopwatch. A PC still held in myPCBak becomes the live PC, and
        /// the backup is then marked used with -1.
        /// </summary>
        public bool go()
        {
            this.debug_wasHalted = false;
            this.programDevice();
            this.resetTrace();
            // Clears the halted, step and not programmed flags so doStep runs freely; pending
            // reset and PC requests are kept for doStep to apply.
            this.debug_flag &= (DEBUG_RESET | DEBUG_SETPC);
            this.myRealTime.Start();
            if (this.myPCBak != -1)
            {
                this.myPC = this.myPCBak;
            }
            this.myPCBak = -1;
            return true;
        }

        public virtual void WatchdogTimeout(double t)
        {
        }

        /// <summary>
        /// Stops any running server first, so at most one exists; doSteps waits for its steps to
        /// finish only while a server exists.
        /// </summary>
        public void StartDebugServer()
        {
            this.StopDebugServer();
            this.myDebugServer = new RemoteMPLAB8Handler(this, this.device);
            this.myDebugServer.StartService();
        }

        public void StopDebugServer()
        {
            if (this.myDebugServer != null)
            {
                this.myDebugServer.StopService();
                this.myDebugServer = null;
            }
        }

        public bool Disposed
        {
            get
            {
                return this._disposed;
            }
            set
            {
                this._disposed = value;
            }
        }

        public IDebugAssert[] Asserts
        {
            set
            {
                this.myAsserts = value;
            }
        }

        /// <summary>
        /// A value past the array end means step out: a one-shot breakpoint goes on the return
        /// address at the top of myStack, doubled when family() is 0x12, and clearBreakpoint can
        /// later remove it. Values from 1 up set that breakpoint, and 0 and negatives are ignored.
        /// </summary>
        public int Breakpoint
        {
            set
            {
                if (value > this.myBreakpoints.Length)
                {
                    if (this.family() == 0x12)
                    {
                        this.myStepOutBreakpoint = this.myStack[this.myStackPointer] * 2;
                    }
                    else
                    {
                        this.myStepOutBreakpoint = this.myStack[this.myStackPointer];
                    }
                    this.myBreakpoints[this.myStepOutBreakpoint] = true;
                }
                else if (value > 0)
                {
                    this.myBreakpoints[value] = true;
                }
            }
        }

        public IDebugger Debugger
        {
            get
            {
                return this.theDebugger;
            }
            // Attaches at once under the project name defaultHEX; a null value throws.
            set
            {
                this.theDebugger = value;
                value.attach(this, "defaultHEX");
            }
        }

        public string DeviceName
        {
            get
            {
                return this.device.DeviceName;
            }
        }

        public long ElapsedRealTime
        {
            get
            {
                return this.myRealTime.ElapsedMilliseconds;
            }
        }

        public int ElapsedClocks
        {
            get
            {
                return (int) this.device.cpu.getClockCount();
            }
        }

        public int EEPROMSize
        {
            get
            {
                return this.EEPROM.Size;
            }
        }

        public DebuggableEEPROM EEPROM
        {
            get
            {
                return this.eeprom_;
            }
        }

        public int RamSize
        {
            get
            {
                return this.ramSize_;
            }
        }

        public int RomSize
        {
            get
            {
                return this.MAX_ROM;
            }
        }

        public int[] SourceMap
        {
            set
            {
                this.mySourceLineModel = new SourceLineModel(value);
            }
        }

        /// <summary>
        /// The setter forwards only to a UART given through setStdOutPeripheral and does nothing
        /// without one; the getter returns the ptyStdOut field instead.
        /// </summary>
        public IopenBELNONORExec StdOut
        {
            set
            {
                if (this.ptyStdOutPeripheral != null)
                {
                    this.ptyStdOutPeripheral.setStdOut(value);
                    return;
                }
            }
            get
            {
                return this.ptyStdOut;
            }
        }

        public InterruptController InterruptController
        {
            get
            {
                return this.interrupt;
            }
            // Setting the controller also creates a fresh, empty peripheral list, dropping any
            // peripherals registered before.
            set
            {
                this.interrupt = value;
                this.enabledPeripherals = new ArrayList();
            }
        }

        public double TimeStep
        {
            get
            {
                return this.myTimeStep;
            }
            // Time per CPU clock, in the units of the simulator's step times; doStep divides by
            // it, so it must be set before the first tick.
            set
            {
                this.myTimeStep = value;
            }
        }

        /// <summary>
        /// Reads and clears the flag, so it returns true only once after each halt.
        /// </summary>
        public bool wasHalted()
        {
            if (this.debug_wasHalted)
            {
                this.debug_wasHalted = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts every requested line unchanged.
        /// </summary>
        public int[] RequestBreakpoints(string sourceFile, int[] breakOnSourceLines)
        {
            return breakOnSourceLines;
        }

        public byte[] DeltaEEPROM()
        {
            return this.EEPROM.Delta;
        }

        public bool IsWatchDogEnabled
        {
            get
            {
                return this._wdtEnabled;
            }
            set
            {
                this._wdtEnabled = value;
            }
        }

        /// <summary>
        /// Counts executed steps and is zeroed by reset; ElapsedClocks reads the device CPU's own
        /// count instead.
        /// </summary>
        public long getClockCount()
        {
            return this.mySteps;
        }

        public abstract void clockInnerLoop(int predictedClocks, bool singleStep);

        /// <summary>
        /// Throws a plain Exception when family() is 0x10; checkNotPIC18 does the same for 0x12.
        /// </summary>
        public void checkNotPIC16()
        {
            if (this.family() == 0x10)
            {
                throw new Exception();
            }
        }

        public void checkNotPIC18()
        {
            if (this.family() == 0x12)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// The getter reports a pending PC request before the subclass PC. The setter leaves any
        /// trace view, queues the value with SETPC, and waits up to 1000 ms for doStep to apply it
        /// and pulse; Wait releases stepMonitor meanwhile so doStep can take it. doStep handles
        /// SETPC even while halted, but while NOT_PROGRAMMED is set the wait runs out and the
        /// request stays pending.
        /// </summary>
        public int PC
        {
            get
            {
                if (this.debug_pc != -1)
                {
                    return this.debug_pc;
                }
                return this.getPCL();
            }
            set
            {
                object stepMonitor = this.stepMonitor;
                ObjectFlowControl.CheckForSyncLockOnValueType(stepMonitor);
                Monitor.Enter(stepMonitor);
                try
                {
                    this.resetTrace();
                    this.debug_pc = value;
                    this.debug_flag |= DEBUG_SETPC;
                    Monitor.Wait(RuntimeHelpers.GetObjectValue(this.stepMonitor), 0x3e8);
                }
                finally
                {
                    Monitor.Exit(stepMonitor);
                }
            }
        }
    }
}
