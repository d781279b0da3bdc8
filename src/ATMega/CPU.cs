/*
 * Runs the emulated processor one CPU-clock tick at a time. Each time the countdown in ticks
 * reaches zero, it either starts taking a pending interrupt or fetches, decodes and caches the
 * instruction at PC. When the countdown reaches one, it performs that step. Decoded instructions
 * and their tick counts are cached per word address, so later changes to program memory are only
 * seen after clearCache. The constructor takes program memory, data memory, the interrupt
 * controller, the status register and the stack pointer from the DeviceManager, so those devices
 * must already exist when the CPU is built.
 */
using garvalin;

namespace ATMega
{
    public class CPU : ClockedAVRDevice
    {
        /// <summary>
        /// Countdown of CPU ticks left for the current instruction or interrupt entry. A value of 0
        /// means the next Tick starts a new step, and 1 means this Tick performs it.
        /// </summary>
        private int ticks;
        private ProgramMemory memory;
        private DataMemory dmemory;
        private InterruptController controller;
        private StackPointer stackpointer;
        /// <summary>
        /// Word address of the next instruction, and also the index into both caches and the
        /// breakpoint table.
        /// </summary>
        private ushort PC;
        /// <summary>
        /// Raw first word at PC, re-read on every fetch even on a cache hit, because Tick compares
        /// it with the RETI word after the instruction runs.
        /// </summary>
        private ushort word;
        private Instruction instruction;
        private InstructionBuilder builder;
        private bool inInterruptHandling;
        /// <summary>
        /// Vector chosen at the last interrupt entry. It is kept afterwards so that a later RETI
        /// hands the same value to controller.reti.
        /// </summary>
        private InterruptController.InterruptVectors vector;
        private StatusRegister statusRegister;
        private ushort bootStart;
        /// <summary>
        /// One flag per word address, 16384 entries, set and cleared by the breakpoint methods
        /// below.
        /// </summary>
        private bool[] PCBreakPoints;
        private bool doOneInstruction;
        private ushort breakLocation;
        /// <summary>
        /// Decoded instruction objects keyed by word address, filled lazily by Tick and
        /// disAssemble. An entry keeps the operands it was decoded with until clearCache drops it.
        /// </summary>
        private Instruction[] InstructionCache;
        /// <summary>
        /// Tick count for each cached address. It only has meaning where InstructionCache holds an
        /// entry.
        /// </summary>
        private int[] TickCache;

        protected ushort SP
        {
            get
            {
                return stackpointer.Pointer;
            }
            set
            {
                stackpointer.Pointer = value;
            }
        }

        public CPU(DeviceManager deviceManager, ClockSource clockSource)
        {
            PCBreakPoints = new bool[16384];
            breakLocation = ushort.MaxValue;

            // Reset runs before the device fields are set; it only uses ProgramMemory.GetBootStart
            // and FuseBits, so it needs none of them.
            Reset();
            this.deviceManager = deviceManager;

            // Get references
            memory = (ProgramMemory)deviceManager[DeviceManager.Devices.PROGRAMMEMORY];
            dmemory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];
            controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];

            builder = new InstructionBuilder(deviceManager);

            bootStart = ProgramMemory.GetBootStart();

            statusRegister = (StatusRegister)deviceManager[DeviceManager.Devices.STATUSREGISTER];
            stackpointer = (StackPointer)deviceManager[DeviceManager.Devices.STACKPOINTER];

            // Listen for CPU Clock events
            ((CPUClock)clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += Tick;


            InstructionCache = new Instruction[16384];
            TickCache = new int[16384];
        }

        public void AddBreakPoint(ushort address)
        {
            PCBreakPoints[address] = true;
        }

        public void RemoveBreakPoint(ushort address)
        {
            PCBreakPoints[address] = false;
        }

        public bool HasBreakPoint(ushort address)
        {
            return PCBreakPoints[address];
        }

        public void ClearAllBreakPoints()
        {
            // Replaces the table with a fresh 16384-entry array in which every flag is false.
            PCBreakPoints = new bool[16384];
        }

        public void SingleStep()
        {
            doOneInstruction = true;
        }

        public void StopSingleStep()
        {
            doOneInstruction = false;
        }

        public void clearCache()
        {
            // Only the instruction entries are dropped. TickCache keeps old counts, but every
            // rebuilt entry rewrites its count before Tick reads it.
            for (int i = 0; i < InstructionCache.Length; i++)
            {
                InstructionCache[i] = null;
            }
        }

        public override void Tick()
        {
            // Start of a new step. An interrupt is only taken while the global interrupt flag is
            // set and PC is below the boot section start, so code in the boot section is not
            // interrupted here.
            if (ticks == 0)
            {
                if (statusRegister.Interrupt_Value && PC < bootStart)
                {
                    vector = controller.GetFirstPending();
                    if (vector != InterruptController.InterruptVectors.NONE)
                    {
                        inInterruptHandling = true;
                        // Interrupt entry takes four ticks; the push and the jump happen on the
                        // last one, when ticks has counted down to 1.
                        ticks = 4;
                    }
                }
                if (!inInterruptHandling)
                {
                    // Cache hit: the instruction was already decoded for this same address, so
                    // only the raw word is reloaded.
                    if (InstructionCache[PC] != null)
                    {
                        instruction = InstructionCache[PC];
                        word = memory[PC];
                    }
                    else
                    {
                        word = memory[PC];   // Read instruction
                        instruction = builder[word];
                        // A word the builder cannot decode while the board is halted gives null;
                        // the CPU then stays at that word.
                        if (instruction == null)
                            return;
                        instruction.SetDeviceManager(deviceManager);
                        instruction.Initialise();
                        // If 32bit
                        if (instruction.is32Bit)
                        {
                            uint longWord;
                            // Get another 16bit
                            longWord = (((uint)word) << 16) + (memory[(ushort)(PC + 1)]);
                            // The first word goes into the upper 16 bits; for example, words
                            // 0x1234 and 0x5678 give 0x12345678.
                            instruction.Decode(longWord, PC);
                        }
                        else
                        {
                            instruction.Decode(word, PC);
                        }
                        // Only fully decoded instructions enter the cache, and their tick count is
                        // computed from the first word alone.
                        InstructionCache[PC] = instruction;
                        TickCache[PC] = instruction.Ticks(word);
                    }
                    // Worked case: a count of 2 sets ticks to 2, the ticks-- at the end leaves 1,
                    // and the next Tick executes. A count of 1 executes in this same Tick, because
                    // the check below already sees 1.
                    ticks = TickCache[PC];
                }
            }

            if (ticks == 1)
            {
                if (inInterruptHandling)
                {
                    // push PC onto the stack * 2 bytes
                    // low byte first

                    dmemory[SP] = (byte)(PC & 0xFF);
                    // Example: with PC 0x0123 and SP 0x08FF, 0x23 goes to 0x08FF and 0x01 to
                    // 0x08FE, and SP then becomes 0x08FD.
                    dmemory[SP - 1] = (byte)(PC >> 8);
                    // '>> 8' pushes high byte down by 8 bits = lower 8 bits

                    SP = (ushort)(SP - 2);
                    // The enum value of the chosen vector is used directly as the new word
                    // address.
                    PC = (ushort)vector;
                    // With the global flag cleared, no further interrupt is taken until it is set
                    // again. Clearing the pending bit keeps the same vector from being taken
                    // twice.
                    statusRegister.Interrupt_Value = false;
                    controller.ClearPending(vector);
                    inInterruptHandling = false;
                }
                else
                {
                    // The instruction reports its next PC through the out parameter, so jumps,
                    // skips and 32-bit instructions choose the next address themselves.
                    instruction.Do(out PC);
                    // RETI is recognised by its raw word, and controller.reti receives the vector
                    // saved at the last interrupt entry.
                    if (word == 0x9518) // RETI
                    {
                        controller.reti(vector);
                    }
                }
            }

            // Runs on every Tick, including the ones that start or finish a step.
            ticks--;
        }

        public ushort getPC()
        {
            return PC;
        }

        /// <summary>
        /// Sets the next fetch address directly. A step that is already counting down keeps its
        /// instruction and finishes with it.
        /// </summary>
        public void setPC(ushort PC)
        {
            this.PC = PC;
        }

        /// <summary>
        /// Picks the start address from the BOOTRST fuse: the boot section start when it is
        /// programmed, otherwise 0. Only PC and bootStart change; ticks, caches and breakpoints
        /// keep their values.
        /// </summary>
        public override void Reset()
        {
            bootStart = ProgramMemory.GetBootStart();
            if (FuseBits.IsFuseProgrammed(FuseBits.Bits.BOOTRST))
            {
                PC = bootStart;
            }
            else
            {
                PC = 0;
            }
        }

        /// <summary>
        /// Lists 0x400 words starting at block * 0x400; for example, block 2 covers 0x800 to 0xBFF.
        /// Each line holds a four-digit hex address, the word (or both words of a 32-bit
        /// instruction) right-aligned in eight characters, and the instruction text, ending in
        /// CRLF. As a side effect it fills InstructionCache and TickCache, which later Ticks reuse.
        /// </summary>
        public string disAssemble(int block)
        {
            string stringOut = "";
            ushort word;
            Instruction instruction;
            ushort i = (ushort)(block * 0x400);

            while (i < ((block + 1) * 0x400))
            {
                stringOut = stringOut + i.ToString("x").PadLeft(4, '0') + " ";
                // Uses local word and instruction, so the fields that Tick uses stay untouched.
                word = memory[i];   // Read instruction
                if (InstructionCache[i] != null)
                {
                    instruction = InstructionCache[i];
                }
                else
                {
                    instruction = builder[word];
                    if (instruction != null)
                    {
                        instruction.SetDeviceManager(deviceManager);
                        instruction.Initialise();
                        TickCache[i] = instruction.Ticks(word);
                    }
                    // A null result is stored as well, which leaves the entry empty, so Tick tries
                    // to build it again.
                    InstructionCache[i] = instruction;
                }
                if (instruction != null)
                {
                    // If 32bit
                    if (instruction.is32Bit)
                    {
                        uint longWord;
                        // Get another 16bit
                        longWord = (((uint)word) << 16) + (memory[(ushort)(i + 1)]);
                        instruction.Decode(longWord, i);
                        // A 32-bit instruction consumes two words, so its second word gets no line
                        // of its own.
                        i += 2;
                        stringOut = stringOut + longWord.ToString("x").PadLeft(8,' ') + " ";
                    }
                    else
                    {
                        instruction.Decode(word, i);
                        i++;
                        stringOut = stringOut + word.ToString("x").PadLeft(8, ' ') + " ";
                    }
                    stringOut = stringOut + instruction.GetRepresentation() + "\r\n";
                }
                else
                {
                    // Words the builder cannot decode are printed raw and skipped one at a time.
                    stringOut = stringOut + word.ToString("x").PadLeft(8, ' ') + " ";
                    stringOut = stringOut + "NO INSTRUCTION\r\n";
                    i++;
                }
            }
            return stringOut;
        }
    }
}
