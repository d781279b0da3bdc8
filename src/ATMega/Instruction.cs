namespace ATMega {
	/// <summary>
	/// Base for decoded instructions. Subclasses match an opcode via DecodeMask/InstructionValue
	/// and execute in Do. Initialise must run after SetDeviceManager, because it resolves memory,
	/// SREG, registers and SP from the manager.
	/// </summary>
	internal abstract class Instruction {
		public const byte NTEST = 0x7F;
		
		#region Protected Variables
		protected DataMemory memory;
		protected StatusRegister statusreg;
		protected StackPointer stackpointer;
		protected byte[] R;

		/// <summary>
		/// Rb[n] gives bit access to general-purpose register n. The same array as R is reached
		/// through the device manager, so writes through either are visible to both.
		/// </summary>
		protected RegisterBits[] Rb;
		protected garvalin.ByteIndexer Ri, Rk;
		
		protected DeviceManager deviceManager;
		protected InstructionBuilder builder;
		#endregion

		#region Abstract Members
		public abstract ushort DecodeMask { get; }
		public abstract ushort InstructionValue { get; }
		public abstract void Do(out ushort PC);
		public abstract Instruction CreateNew();
		public abstract string GetRepresentation();
		#endregion

		#region Properties

		/// <summary>
		/// Overridden by instructions that take a second opcode word. Callers then use the uint
		/// Decode/Ticks overloads.
		/// </summary>
		public virtual bool is32Bit {
			get { return false; }
		}

		#region Register properties
		/// <summary>
		/// SREG and the flag properties below forward straight to the shared status register
		/// device. They hold no per-instruction copy, so a write takes effect immediately.
		/// </summary>
		protected byte SREG {
			get { return statusreg.flag; }
			set { statusreg.flag = value; }
		}
		protected ushort SP {
			get { return stackpointer.Pointer; }
			set { stackpointer.Pointer = value; }
		}
		#endregion

		#region Status Register flag accessors
		protected bool I {
			get { return statusreg.Interrupt_Value; }
			set { statusreg.Interrupt_Value = value; }
		}
		protected bool T {
			get { return statusreg.BitCopy_Value; }
			set { statusreg.BitCopy_Value = value; }
		}
		protected bool H {
			get { return statusreg.HalfCarry_Value; }
			set { statusreg.HalfCarry_Value = value; }
		}
		protected bool S {
			get { return statusreg.Sign_Value; }
			set { statusreg.Sign_Value = value; }
		}
		protected bool V {
			get { return statusreg.OverFlow_Value; }
			set { statusreg.OverFlow_Value = value; }
		}
		protected bool N {
			get { return statusreg.Negative_Value; }
			set { statusreg.Negative_Value = value; }
		}
		protected bool Z {
			get { return statusreg.Zero_Value; }
			set { statusreg.Zero_Value = value; }
		}
		protected bool C {
			get { return statusreg.CARRY_Value; }
			set { statusreg.CARRY_Value = value; }
		}
		#endregion
		#endregion

		#region Protected Classes
		protected struct RegisterBits {
			byte[] regs;
			int RegisterIndex;
			/// <summary>
			/// Keeps a reference to the register array, not a copy of the value, so reads always
			/// see the current register content.
			/// </summary>
			public RegisterBits(int RegisterIndex, DeviceManager deviceManager) {
				this.RegisterIndex = RegisterIndex;
				regs = ((GeneralPurposeRegisters)deviceManager[DeviceManager.Devices.GENERALPURPOSEREGISTERS]).R;
			}
			public bool this[int index] {
				get {
					// index is expected to be 0..7; higher values always read false and have no
					// effect when written.
					return (regs[RegisterIndex] & (1 << index)) > 0;
				}
				set {
					if(value) {
						regs[RegisterIndex] |= (byte)(1 << index);
					}
					else {
						regs[RegisterIndex] &= (byte)~(1 << index);
					}
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Initialises the instruction.
		/// </summary>
		public void Initialise() {
			// One accessor per register r0..r31, indexed by register number.
			Rb = new RegisterBits[] {
				new RegisterBits(0, deviceManager), new RegisterBits(1, deviceManager),
				new RegisterBits(2, deviceManager), new RegisterBits(3, deviceManager),
				new RegisterBits(4, deviceManager), new RegisterBits(5, deviceManager),
				new RegisterBits(6, deviceManager), new RegisterBits(7, deviceManager),
				new RegisterBits(8, deviceManager), new RegisterBits(9, deviceManager),
				new RegisterBits(10, deviceManager), new RegisterBits(11, deviceManager),
				new RegisterBits(12, deviceManager), new RegisterBits(13, deviceManager),
				new RegisterBits(14, deviceManager), new RegisterBits(15, deviceManager),
				new RegisterBits(16, deviceManager), new RegisterBits(17, deviceManager),
				new RegisterBits(18, deviceManager), new RegisterBits(19, deviceManager),
				new RegisterBits(20, deviceManager), new RegisterBits(21, deviceManager),
				new RegisterBits(22, deviceManager), new RegisterBits(23, deviceManager),
				new RegisterBits(24, deviceManager), new RegisterBits(25, deviceManager),
				new RegisterBits(26, deviceManager), new RegisterBits(27, deviceManager),
				new RegisterBits(28, deviceManager), new RegisterBits(29, deviceManager),
				new RegisterBits(30, deviceManager), new RegisterBits(31, deviceManager)};
			memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];
			statusreg = (StatusRegister)deviceManager[DeviceManager.Devices.STATUSREGISTER];
			R = ((GeneralPurposeRegisters)deviceManager[DeviceManager.Devices.GENERALPURPOSEREGISTERS]).R;
			stackpointer = (StackPointer)deviceManager[DeviceManager.Devices.STACKPOINTER];
		}

		/// <summary>
		/// Returns the ticks this instruction takes.
		/// </summary>
		/// <returns>
		/// The ticks.
		/// </returns>
		/// <param name='instruction'>
		/// Instruction value.
		/// </param>
		public virtual int Ticks(ushort instruction) {
			// Default of one cycle. Multi-cycle instructions override one or both overloads.
			return 1;
		}

		/// <summary>
		/// Returns the ticks this instruction takes.
		/// </summary>
		/// <returns>
		/// The ticks.
		/// </returns>
		/// <param name='instruction'>
		/// Instruction value (can be 32bit).
		/// </param>
		public virtual int Ticks(uint instruction) {
			return 1;
		}

		/// <summary>
		/// Decode the specified instruction.
		/// </summary>
		/// <param name='instruction'>
		/// Instruction.
		/// </param>
		/// <param name='PC'>
		/// Program counter.
		/// </param>
		public virtual void Decode(ushort instruction, ushort PC) {}

		/// <summary>
		/// Decode the specified instruction (overload for 32 bit instructions).
		/// </summary>
		/// <param name='instruction'>
		/// Instruction.
		/// </param>
		/// <param name='PC'>
		/// Program counter.
		/// </param>
		public virtual void Decode(uint instruction, ushort PC) {}

		/// <summary>
		/// Sets the DeviceManager parameter within this class.
		/// </summary>
		/// <param name='deviceManager'>
		/// Device manager, containg all emulated devices.
		/// </param>
		public void SetDeviceManager(DeviceManager deviceManager) {
			this.deviceManager = deviceManager;
		}

		/// <summary>
		/// Sets the instruction builder parameter within this class.
		/// </summary>
		/// <param name='builder'>
		/// Instruction builder instance.
		/// </param>
		public void SetInstructionBuilder(InstructionBuilder builder) {
			this.builder = builder;
		}
		#endregion
	}
}
