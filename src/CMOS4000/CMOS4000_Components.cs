/*
 * Models several digital logic parts as simulator components. Each class maps fixed package pin
 * numbers to voltage handles in DoWirePins, registers which handles are inputs or outputs, and
 * recomputes its pins in sweepPins. DoWirePins has to run before sweepPins, because every pin
 * field stays null until wiring; the null and isWired checks in sweepPins guard pins that were not
 * obtained. The counter keeps a running count between sweeps. The switch models keep which pins
 * are currently joined, and break and make joins between their common and channel pins when the
 * select or enable inputs change.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
	/// <summary>
	/// Twelve-bit counter model that keeps a running count in counterValue and drives its low
	/// twelve bits onto O0 to O11.
	/// </summary>
	public class CMOS4040 : CMOS4K
	{

		public CMOS4040(IVBBApp solutionInfo) : base(solutionInfo, "4040")
		{
		}

		/// <summary>
		/// Package pin numbers passed to getPin. Bit order does not follow pin order: bit 0 is pin
		/// 9 and bit 11 is pin 1. Check any changed constant against the bit its field carries in
		/// sweepPins.
		/// </summary>
		private const int CMOS4040_O0 = 9;
		private const int CMOS4040_O1 = 7;
		private const int CMOS4040_O2 = 6;
		private const int CMOS4040_O3 = 5;
		private const int CMOS4040_O4 = 3;
		private const int CMOS4040_O5 = 2;
		private const int CMOS4040_O6 = 4;
		private const int CMOS4040_O7 = 13;
		private const int CMOS4040_O8 = 12;
		private const int CMOS4040_O9 = 14;
		private const int CMOS4040_O10 = 15;
		private const int CMOS4040_O11 = 1;
		private const int CMOS4040_CP = 10;
		private const int CMOS4040_MR = 11;
		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		/// <summary>
		/// Each of these may be null after wiring. sweepPins tests every output before writing it,
		/// and isWired covers CP and MR.
		/// </summary>
		internal IOpenBELNONORVoltage O0;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage O4;
		internal IOpenBELNONORVoltage O5;
		internal IOpenBELNONORVoltage O6;
		internal IOpenBELNONORVoltage O7;
		internal IOpenBELNONORVoltage O8;
		internal IOpenBELNONORVoltage O9;
		internal IOpenBELNONORVoltage O10;
		internal IOpenBELNONORVoltage O11;
		internal IOpenBELNONORVoltage CP;
		internal IOpenBELNONORVoltage MR;

		/// <summary>
		/// True only when both the clock and reset pins were obtained. Otherwise sweepPins does
		/// nothing, so the count freezes and the outputs keep their last values.
		/// </summary>
		internal bool isWired;
		/// <summary>
		/// Count carried from sweep to sweep. It is never masked, so only its low twelve bits reach
		/// the pins.
		/// </summary>
		internal int counterValue = 0;

		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			O0 = portInterface.getPin(CMOS4040_O0);
			O1 = portInterface.getPin(CMOS4040_O1);
			O2 = portInterface.getPin(CMOS4040_O2);
			O3 = portInterface.getPin(CMOS4040_O3);
			O4 = portInterface.getPin(CMOS4040_O4);
			O5 = portInterface.getPin(CMOS4040_O5);
			O6 = portInterface.getPin(CMOS4040_O6);
			O7 = portInterface.getPin(CMOS4040_O7);
			O8 = portInterface.getPin(CMOS4040_O8);
			O9 = portInterface.getPin(CMOS4040_O9);
			O10 = portInterface.getPin(CMOS4040_O10);
			O11 = portInterface.getPin(CMOS4040_O11);
			CP = portInterface.getPin(CMOS4040_CP);
			MR = portInterface.getPin(CMOS4040_MR);

			// Outputs are registered in bit order O0 to O11, not in pin order.
			registerOutputs(new IOpenBELNONORVoltage[]{O0, O1, O2, O3, O4, O5, O6, O7, O8, O9, O10, O11}, 0);
			registerInputs(new IOpenBELNONORVoltage[]{CP, MR});

			// Computed after all getPin calls. sweepPins reads CP and MR with no further checks,
			// so this flag is their only null guard.
			isWired = ((CP != null) && (MR != null));
		}

		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				// Reset wins over the clock: while MR is high the count stays at 0, even if CP
				// falls during the same sweep.
				if (MR.isHigh())
				{
					counterValue = 0;
				}
				else if (CP.FallingEdge)
				{
					// Counts only on a falling edge as CP reports it. After 4095 (0xFFF) the count
					// becomes 4096 (0x1000), whose low twelve bits are all zero, so the outputs
					// show a wrap to 0 while counterValue keeps growing.
					counterValue = counterValue + 1;
				}

				int newValue = counterValue; //copy to local variable for efficiency.

				// Each output carries one bit. For a count of 5 (binary 101), O0 and O2 go high
				// and O1 goes low.
				if (O0 != null)
					O0.BooleanVoltage = ((newValue & 0x1) != 0);
				if (O1 != null)
					O1.BooleanVoltage = ((newValue & 0x2) != 0);
				if (O2 != null)
					O2.BooleanVoltage = ((newValue & 0x4) != 0);
				if (O3 != null)
					O3.BooleanVoltage = ((newValue & 0x8) != 0);
				if (O4 != null)
					O4.BooleanVoltage = ((newValue & 0x10) != 0);
				if (O5 != null)
					O5.BooleanVoltage = ((newValue & 0x20) != 0);
				if (O6 != null)
					O6.BooleanVoltage = ((newValue & 0x40) != 0);
				if (O7 != null)
					O7.BooleanVoltage = ((newValue & 0x80) != 0);
				if (O8 != null)
					O8.BooleanVoltage = ((newValue & 0x100) != 0);
				if (O9 != null)
					O9.BooleanVoltage = ((newValue & 0x200) != 0);
				if (O10 != null)
					O10.BooleanVoltage = ((newValue & 0x400) != 0);
				if (O11 != null)
					O11.BooleanVoltage = ((newValue & 0x800) != 0);
			}
		}
	}

	/// <summary>
	/// Four independent buffers, each driving a true output and a complementary output from one
	/// input.
	/// </summary>
	public class CMOS4041 : CMOS4K
	{

		public CMOS4041(IVBBApp solutionInfo) : base(solutionInfo, "4041")
		{
		}

		private const int CMOS4041_I1 = 3;
		private const int CMOS4041_I2 = 6;
		private const int CMOS4041_I3 = 10;
		private const int CMOS4041_I4 = 13;
		private const int CMOS4041_O1 = 1;
		private const int CMOS4041_N1 = 2;
		private const int CMOS4041_O2 = 4;
		private const int CMOS4041_N2 = 5;
		private const int CMOS4041_O3 = 8;
		private const int CMOS4041_N3 = 9;
		private const int CMOS4041_O4 = 11;
		private const int CMOS4041_N4 = 12;
		public override int PinCount
		{
			get
			{
				return 14;
			}
		}

		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage N1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage N2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage N3;
		internal IOpenBELNONORVoltage O4;
		internal IOpenBELNONORVoltage N4;

		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			I1 = portInterface.getPin(CMOS4041_I1);
			I2 = portInterface.getPin(CMOS4041_I2);
			I3 = portInterface.getPin(CMOS4041_I3);
			I4 = portInterface.getPin(CMOS4041_I4);
			O1 = portInterface.getPin(CMOS4041_O1);
			N1 = portInterface.getPin(CMOS4041_N1);
			O2 = portInterface.getPin(CMOS4041_O2);
			N2 = portInterface.getPin(CMOS4041_N2);
			O3 = portInterface.getPin(CMOS4041_O3);
			N3 = portInterface.getPin(CMOS4041_N3);
			O4 = portInterface.getPin(CMOS4041_O4);
			N4 = portInterface.getPin(CMOS4041_N4);

			registerInputs(new IOpenBELNONORVoltage[]{I1, I2, I3, I4});
			registerOutputs(new IOpenBELNONORVoltage[]{O1, N1, O2, N2, O3, N3, O4, N4}, 0);
		}

		//CMOS 4041 starts with all outputs low...
		public override void sweepPins(double elapsedTime)
		{
			// A channel whose input is missing leaves both of its outputs untouched. When the
			// input is present, each present output is updated: I1 high gives O1 high and N1 low.
			if (I1 != null)
			{
				if (O1 != null)
					O1.BooleanVoltage = I1.BooleanVoltage;
				if (N1 != null)
					N1.BooleanVoltage = !(I1.BooleanVoltage);

			}
			if (I2 != null)
			{
				if (O2 != null)
					O2.BooleanVoltage = I2.BooleanVoltage;
				if (N2 != null)
					N2.BooleanVoltage = !(I2.BooleanVoltage);
			}
			if (I3 != null)
			{
				if (O3 != null)
					O3.BooleanVoltage = I3.BooleanVoltage;
				if (N3 != null)
					N3.BooleanVoltage = !(I3.BooleanVoltage);
			}
			if (I4 != null)
			{
				if (O4 != null)
					O4.BooleanVoltage = I4.BooleanVoltage;
				if (N4 != null)
					N4.BooleanVoltage = !(I4.BooleanVoltage);
			}
		}
	}

	/// <summary>
	/// Six independent inverters; each output is the negation of its paired input.
	/// </summary>
	public class CMOS4049 : CMOS4K
	{

		public CMOS4049(IVBBApp solutionInfo) : base(solutionInfo, "4049")
		{
		}

		/// <summary>
		/// Inputs and outputs sit on neighbouring pins, for example input pin 3 pairs with output
		/// pin 2. The pairing is made by the field names used in sweepPins.
		/// </summary>
		private const int CMOS4049_I1 = 3;
		private const int CMOS4049_I2 = 5;
		private const int CMOS4049_I3 = 7;
		private const int CMOS4049_I4 = 9;
		private const int CMOS4049_I5 = 11;
		private const int CMOS4049_I6 = 14;
		private const int CMOS4049_O1 = 2;
		private const int CMOS4049_O2 = 4;
		private const int CMOS4049_O3 = 6;
		private const int CMOS4049_O4 = 10;
		private const int CMOS4049_O5 = 12;
		private const int CMOS4049_O6 = 15;

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage I5;
		internal IOpenBELNONORVoltage I6;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage O4;
		internal IOpenBELNONORVoltage O5;
		internal IOpenBELNONORVoltage O6;

		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			I1 = portInterface.getPin(CMOS4049_I1);
			I2 = portInterface.getPin(CMOS4049_I2);
			I3 = portInterface.getPin(CMOS4049_I3);
			I4 = portInterface.getPin(CMOS4049_I4);
			I5 = portInterface.getPin(CMOS4049_I5);
			I6 = portInterface.getPin(CMOS4049_I6);
			O1 = portInterface.getPin(CMOS4049_O1);
			O2 = portInterface.getPin(CMOS4049_O2);
			O3 = portInterface.getPin(CMOS4049_O3);
			O4 = portInterface.getPin(CMOS4049_O4);
			O5 = portInterface.getPin(CMOS4049_O5);
			O6 = portInterface.getPin(CMOS4049_O6);

			registerInputs(new IOpenBELNONORVoltage[]{I1, I2, I3, I4, I5, I6});
			registerOutputs(new IOpenBELNONORVoltage[]{O1, O2, O3, O4, O5, O6}, 0);
		}

		public override void sweepPins(double elapsedTime)
		{
			// A pair is updated only when both its input and its output exist. If the input is
			// missing, the output is never written.
			if ((I1 != null) && (O1 != null))
				O1.BooleanVoltage = !(I1.BooleanVoltage);
			if ((I2 != null) && (O2 != null))
				O2.BooleanVoltage = !(I2.BooleanVoltage);
			if ((I3 != null) && (O3 != null))
				O3.BooleanVoltage = !(I3.BooleanVoltage);
			if ((I4 != null) && (O4 != null))
				O4.BooleanVoltage = !(I4.BooleanVoltage);
			if ((I5 != null) && (O5 != null))
				O5.BooleanVoltage = !(I5.BooleanVoltage);
			if ((I6 != null) && (O6 != null))
				O6.BooleanVoltage = !(I6.BooleanVoltage);
		}
	}

	/// <summary>
	/// Six non-inverting buffers using the same pin layout as CMOS4049; each output copies its
	/// paired input.
	/// </summary>
	public class CMOS4050 : CMOS4K
	{

		public CMOS4050(IVBBApp solutionInfo) : base(solutionInfo, "4050")
		{
		}

		private const int CMOS4050_I1 = 3;
		private const int CMOS4050_I2 = 5;
		private const int CMOS4050_I3 = 7;
		private const int CMOS4050_I4 = 9;
		private const int CMOS4050_I5 = 11;
		private const int CMOS4050_I6 = 14;
		private const int CMOS4050_O1 = 2;
		private const int CMOS4050_O2 = 4;
		private const int CMOS4050_O3 = 6;
		private const int CMOS4050_O4 = 10;
		private const int CMOS4050_O5 = 12;
		private const int CMOS4050_O6 = 15;

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage I5;
		internal IOpenBELNONORVoltage I6;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage O4;
		internal IOpenBELNONORVoltage O5;
		internal IOpenBELNONORVoltage O6;

		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			I1 = portInterface.getPin(CMOS4050_I1);
			I2 = portInterface.getPin(CMOS4050_I2);
			I3 = portInterface.getPin(CMOS4050_I3);
			I4 = portInterface.getPin(CMOS4050_I4);
			I5 = portInterface.getPin(CMOS4050_I5);
			I6 = portInterface.getPin(CMOS4050_I6);
			O1 = portInterface.getPin(CMOS4050_O1);
			O2 = portInterface.getPin(CMOS4050_O2);
			O3 = portInterface.getPin(CMOS4050_O3);
			O4 = portInterface.getPin(CMOS4050_O4);
			O5 = portInterface.getPin(CMOS4050_O5);
			O6 = portInterface.getPin(CMOS4050_O6);

			registerInputs(new IOpenBELNONORVoltage[]{I1, I2, I3, I4, I5, I6});
			registerOutputs(new IOpenBELNONORVoltage[]{O1, O2, O3, O4, O5, O6}, 0);
		}

		public override void sweepPins(double elapsedTime)
		{
			// Same pairing rule as CMOS4049, without the negation.
			if ((I1 != null) && (O1 != null))
				O1.BooleanVoltage = I1.BooleanVoltage;
			if ((I2 != null) && (O2 != null))
				O2.BooleanVoltage = I2.BooleanVoltage;
			if ((I3 != null) && (O3 != null))
				O3.BooleanVoltage = I3.BooleanVoltage;
			if ((I4 != null) && (O4 != null))
				O4.BooleanVoltage = I4.BooleanVoltage;
			if ((I5 != null) && (O5 != null))
				O5.BooleanVoltage = I5.BooleanVoltage;
			if ((I6 != null) && (O6 != null))
				O6.BooleanVoltage = I6.BooleanVoltage;
		}
	}

	/// <summary>
	/// Eight-channel switch model. While E is low, a three-bit address picks one Y pin to join to
	/// the common Z pin.
	/// </summary>
	public class CMOS4051 : CMOS4K
	{

		public CMOS4051(IVBBApp solutionInfo) : base(solutionInfo, "4051")
		{
		}

		private const int CMOS4051_Y0 = 13;
		private const int CMOS4051_Y1 = 14;
		private const int CMOS4051_Y2 = 15;
		private const int CMOS4051_Y3 = 12;
		private const int CMOS4051_Y4 = 1;
		private const int CMOS4051_Y5 = 5;
		private const int CMOS4051_Y6 = 2;
		private const int CMOS4051_Y7 = 4;
		private const int CMOS4051_Z = 3;
		private const int CMOS4051_A0 = 11;
		private const int CMOS4051_A1 = 10;
		private const int CMOS4051_A2 = 9;
		private const int CMOS4051_E = 6;

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}


		internal IOpenBELNONORVoltage Y0;
		internal IOpenBELNONORVoltage Y1;
		internal IOpenBELNONORVoltage Y2;
		internal IOpenBELNONORVoltage Y3;
		internal IOpenBELNONORVoltage Y4;
		internal IOpenBELNONORVoltage Y5;
		internal IOpenBELNONORVoltage Y6;
		internal IOpenBELNONORVoltage Y7;
		internal IOpenBELNONORVoltage Z;
		internal IOpenBELNONORVoltage A0;
		internal IOpenBELNONORVoltage A1;
		internal IOpenBELNONORVoltage A2;
		internal IOpenBELNONORVoltage E;

		/// <summary>
		/// The Y pin currently joined to Z, or null when none is.
		/// </summary>
		internal IOpenBELNONORVoltage connectedTo = null;
		/// <summary>
		/// Address of the current join, with -1 meaning no join. sweepPins compares the new address
		/// against it, so joins change only when the address changes.
		/// </summary>
		internal int address = -1;
		internal bool isWired;
		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			Y0 = portInterface.getPin(CMOS4051_Y0);
			Y1 = portInterface.getPin(CMOS4051_Y1);
			Y2 = portInterface.getPin(CMOS4051_Y2);
			Y3 = portInterface.getPin(CMOS4051_Y3);
			Y4 = portInterface.getPin(CMOS4051_Y4);
			Y5 = portInterface.getPin(CMOS4051_Y5);
			Y6 = portInterface.getPin(CMOS4051_Y6);
			Y7 = portInterface.getPin(CMOS4051_Y7);
			Z = portInterface.getPin(CMOS4051_Z);
			A0 = portInterface.getPin(CMOS4051_A0);
			A1 = portInterface.getPin(CMOS4051_A1);
			A2 = portInterface.getPin(CMOS4051_A2);
			E = portInterface.getPin(CMOS4051_E);

			// Only the address and enable pins are registered as inputs. Y and Z take part through
			// joins, not as registered outputs.
			registerInputs(new IOpenBELNONORVoltage[]{A0, A1, A2, E});

			// Z is required as well, because sweepPins calls breakJoin and makeJoin on it without
			// a null test. The Y pins are not checked here.
			isWired = !(AnyNull(new IOpenBELNONORVoltage[]{A0, A1, A2, E, Z}));
		}

		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				if (E.isLow())
				{
					// Builds the address from A0 (weight 1), A1 (weight 2) and A2 (weight 4). A0
					// and A2 high with A1 low gives 1 + 4 = 5, which selects Y5.
					int addr = 0;
					if (A0.isHigh())
						addr++;
					if (A1.isHigh())
						addr += 2;
					if (A2.isHigh())
						addr += 4;
					// Skipping an unchanged address avoids re-joining on every sweep.
					if (addr != address)
					{
						// The old join is broken before the new one is made, so Z is never joined
						// to two Y pins at once.
						if (connectedTo != null)
						{
							Z.breakJoin(connectedTo, this);
							connectedTo = null;
						}
						switch (addr)
						{
							case 0:
								connectedTo = Y0;
								break;
							case 1:
								connectedTo = Y1;
								break;
							case 2:
								connectedTo = Y2;
								break;
							case 3:
								connectedTo = Y3;
								break;
							case 4:
								connectedTo = Y4;
								break;
							case 5:
								connectedTo = Y5;
								break;
							case 6:
								connectedTo = Y6;
								break;
							case 7:
								connectedTo = Y7;
								break;
						}
						this.address = addr;
						Z.makeJoin(connectedTo, this);
					}
				}
				else
				{
					// When E is not low, any join is dropped once and address resets to -1.
					// Re-enabling therefore always rebuilds the join, even for the same address.
					if (address != -1)
					{
						if (connectedTo != null)
						{
							Z.breakJoin(connectedTo, this);
						}
						connectedTo = null;
						address = -1;
					}
				}

			}
		}
	}

	/// <summary>
	/// Dual four-channel switch model. While E is low, a two-bit address joins ZA to one YnA and ZB
	/// to the matching YnB at the same time.
	/// </summary>
	public class CMOS4052 : CMOS4K
	{

		public CMOS4052(IVBBApp solutionInfo) : base(solutionInfo, "4052")
		{
		}

		private const int CMOS4052_Y0A = 12;
		private const int CMOS4052_Y1A = 14;
		private const int CMOS4052_Y2A = 15;
		private const int CMOS4052_Y3A = 11;
		private const int CMOS4052_Y0B = 1;
		private const int CMOS4052_Y1B = 5;
		private const int CMOS4052_Y2B = 2;
		private const int CMOS4052_Y3B = 4;
		private const int CMOS4052_ZA = 13;
		private const int CMOS4052_ZB = 3;
		private const int CMOS4052_A0 = 10;
		private const int CMOS4052_A1 = 9;
		private const int CMOS4052_E = 6;

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		internal IOpenBELNONORVoltage Y0A;
		internal IOpenBELNONORVoltage Y1A;
		internal IOpenBELNONORVoltage Y2A;
		internal IOpenBELNONORVoltage Y3A;
		internal IOpenBELNONORVoltage Y0B;
		internal IOpenBELNONORVoltage Y1B;
		internal IOpenBELNONORVoltage Y2B;
		internal IOpenBELNONORVoltage Y3B;
		internal IOpenBELNONORVoltage ZB;
		internal IOpenBELNONORVoltage ZA;
		internal IOpenBELNONORVoltage A0;
		internal IOpenBELNONORVoltage A1;
		internal IOpenBELNONORVoltage A2;
		internal IOpenBELNONORVoltage E;
		internal IOpenBELNONORVoltage connectedToA = null;
		internal IOpenBELNONORVoltage connectedToB = null;

		/// <summary>
		/// One address shared by both halves, -1 when neither half is joined.
		/// </summary>
		internal int address = -1;
		internal bool isWired;
		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			Y0A = portInterface.getPin(CMOS4052_Y0A);
			Y1A = portInterface.getPin(CMOS4052_Y1A);
			Y2A = portInterface.getPin(CMOS4052_Y2A);
			Y3A = portInterface.getPin(CMOS4052_Y3A);
			Y0B = portInterface.getPin(CMOS4052_Y0B);
			Y1B = portInterface.getPin(CMOS4052_Y1B);
			Y2B = portInterface.getPin(CMOS4052_Y2B);
			Y3B = portInterface.getPin(CMOS4052_Y3B);
			ZA = portInterface.getPin(CMOS4052_ZA);
			ZB = portInterface.getPin(CMOS4052_ZB);
			A0 = portInterface.getPin(CMOS4052_A0);
			A1 = portInterface.getPin(CMOS4052_A1);
			E = portInterface.getPin(CMOS4052_E);

			registerInputs(new IOpenBELNONORVoltage[]{A0, A1, E});

			// Unlike CMOS4051, ZA and ZB are not required here. Each is checked before every join
			// call, so one half can work without the other.
			isWired = !(AnyNull(new IOpenBELNONORVoltage[]{A0, A1, E}));
		}

		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				if (E.isLow())
				{
					// Address from A0 (weight 1) and A1 (weight 2). A1 high alone gives 2, which
					// joins ZA to Y2A and ZB to Y2B.
					int addr = 0;
					if (A0.isHigh())
						addr++;
					if (A1.isHigh())
						addr += 2;
					if (addr != address)
					{
						// Both halves drop their old joins before either half makes a new one.
						if (connectedToA != null)
						{
							if (ZA != null)
							{
								ZA.breakJoin(connectedToA, this);
							}
							connectedToA = null;
						}
						if (connectedToB != null)
						{
							if (ZB != null)
							{
								ZB.breakJoin(connectedToB, this);
							}
							connectedToB = null;
						}
						switch (addr)
						{
							case 0:
								connectedToA = Y0A;
								connectedToB = Y0B;
								break;
							case 1:
								connectedToA = Y1A;
								connectedToB = Y1B;
								break;
							case 2:
								connectedToA = Y2A;
								connectedToB = Y2B;
								break;
							case 3:
								connectedToA = Y3A;
								connectedToB = Y3B;
								break;
						}
						this.address = addr;
						if (ZA != null)
						{
							ZA.makeJoin(connectedToA, this);
						}
						if (ZB != null)
						{
							ZB.makeJoin(connectedToB, this);
						}
					}
				}
				else
				{
					// Same disable handling as CMOS4051, applied to both halves, with the shared
					// address reset to -1.
					if (address != -1)
					{
						if (connectedToA != null)
						{
							if (ZA != null)
							{
								ZA.breakJoin(connectedToA, this);
							}
						}
						if (connectedToB != null)
						{
							if (ZB != null)
							{
								ZB.breakJoin(connectedToB, this);
							}
						}
						connectedToA = null;
						connectedToB = null;
						address = -1;
					}
				}

			}
		}
	}

	/// <summary>
	/// Triple two-way switch model. While E is low, each of SA, SB and SC independently joins its
	/// common pin to its Y0 or Y1 partner.
	/// </summary>
	public class CMOS4053 : CMOS4K
	{

		public CMOS4053(IVBBApp solutionInfo) : base(solutionInfo, "4053")
		{
		}

		private const int CMOS4053_Y0A = 12;
		private const int CMOS4053_Y1A = 13;
		private const int CMOS4053_Y0B = 2;
		private const int CMOS4053_Y1B = 1;
		private const int CMOS4053_Y0C = 5;
		private const int CMOS4053_Y1C = 3;
		private const int CMOS4053_ZA = 14;
		private const int CMOS4053_ZB = 15;
		private const int CMOS4053_ZC = 4;
		private const int CMOS4053_SA = 11;
		private const int CMOS4053_SB = 10;
		private const int CMOS4053_SC = 9;
		private const int CMOS4053_E = 6;

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		internal IOpenBELNONORVoltage Y0A;
		internal IOpenBELNONORVoltage Y1A;
		internal IOpenBELNONORVoltage Y0B;
		internal IOpenBELNONORVoltage Y1B;
		internal IOpenBELNONORVoltage Y0C;
		internal IOpenBELNONORVoltage Y1C;
		internal IOpenBELNONORVoltage ZA;
		internal IOpenBELNONORVoltage ZB;
		internal IOpenBELNONORVoltage ZC;
		internal IOpenBELNONORVoltage SA;
		internal IOpenBELNONORVoltage SB;
		internal IOpenBELNONORVoltage SC;
		internal IOpenBELNONORVoltage E;

		internal IOpenBELNONORVoltage connectedToA = null;
		internal IOpenBELNONORVoltage connectedToB = null;
		internal IOpenBELNONORVoltage connectedToC = null;

		/// <summary>
		/// Per-switch selection: 0 or 1, or -1 when the switch is not selected. Each switch is
		/// compared against its own field on every sweep.
		/// </summary>
		internal int addressA = -1;
		internal int addressB = -1;
		internal int addressC = -1;
		internal int address = -1;
		internal bool isWired;
		public override void DoWirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			Y0A = portInterface.getPin(CMOS4053_Y0A);
			Y1A = portInterface.getPin(CMOS4053_Y1A);
			Y0B = portInterface.getPin(CMOS4053_Y0B);
			Y1B = portInterface.getPin(CMOS4053_Y1B);
			Y0C = portInterface.getPin(CMOS4053_Y0C);
			Y1C = portInterface.getPin(CMOS4053_Y1C);
			ZA = portInterface.getPin(CMOS4053_ZA);
			ZB = portInterface.getPin(CMOS4053_ZB);
			ZC = portInterface.getPin(CMOS4053_ZC);
			SA = portInterface.getPin(CMOS4053_SA);
			SB = portInterface.getPin(CMOS4053_SB);
			SC = portInterface.getPin(CMOS4053_SC);
			E = portInterface.getPin(CMOS4053_E);

			registerInputs(new IOpenBELNONORVoltage[]{E, SA, SB, SC});

			// Needs E and at least one select pin. A switch whose select pin is missing keeps
			// selection -1, matches its stored -1, and is never joined.
			isWired = ((E != null) && ((SA != null) || (SB != null) || (SC != null)));
		}

		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				if (E.isLow())
				{
					// -1 marks a switch with no select pin. It then equals the stored -1 in the
					// checks below, so that switch is left alone.
					int addrA = -1;
					int addrB = -1;
					int addrC = -1;

					if (SA != null)
					{
						if (SA.isHigh())
						{
							addrA = 1;
						}
						else
						{
							addrA = 0;
						}
					}

					if (SB != null)
					{
						if (SB.isHigh())
						{
							addrB = 1;
						}
						else
						{
							addrB = 0;
						}
					}

					if (SC != null)
					{
						if (SC.isHigh())
						{
							addrC = 1;
						}
						else
						{
							addrC = 0;
						}
					}

					// A switch is re-joined only when its own selection changes. SA low (0) picks
					// Y0A; SA high (1) picks Y1A.
					if (addrA != addressA)
					{
						if (ZA != null)
							ZA.breakJoin(connectedToA, this);
						if (addrA == 0)
							connectedToA = Y0A;
						else
							connectedToA = Y1A;
						if (ZA != null)
							ZA.makeJoin(connectedToA, this);
					}

					if (addrB != addressB)
					{
						if (ZB != null)
							ZB.breakJoin(connectedToB, this);
						if (addrB == 0)
							connectedToB = Y0B;
						else
							connectedToB = Y1B;
						if (ZB != null)
							ZB.makeJoin(connectedToB, this);
					}

					if (addrC != addressC)
					{
						if (ZC != null)
							ZC.breakJoin(connectedToC, this);
						if (addrC == 0)
							connectedToC = Y0C;
						else
							connectedToC = Y1C;
						if (ZC != null)
							ZC.makeJoin(connectedToC, this);
					}

					// Stored after all three switches are handled, so the next sweep compares
					// against this sweep's selections.
					addressA = addrA;
					addressB = addrB;
					addressC = addrC;
				}
				else
				{
					// When E is not low, every active join is broken and all selections reset to
					// -1. Re-enabling then rebuilds the join for every switch that has a select
					// pin.
					if (connectedToA != null)
					{
						if (ZA != null)
							ZA.breakJoin(connectedToA, this);
						connectedToA = null;
					}

					if (connectedToB != null)
					{
						if (ZB != null)
							ZB.breakJoin(connectedToB, this);
						connectedToB = null;
					}

					if (connectedToC != null)
					{
						if (ZC != null)
							ZC.breakJoin(connectedToC, this);
						connectedToC = null;
					}

					addressA = -1;
					addressB = -1;
					addressC = -1;
				}

			}
		}
	}

	//This is identical to the 4016 in all ways...
	public class CMOS4066 : CMOS4016
	{
		/// <summary>
		/// Passes only solutionInfo to CMOS4016 and overrides nothing, so all pin wiring and sweep
		/// behaviour comes from that class.
		/// </summary>
		public CMOS4066(IVBBApp solutionInfo) : base(solutionInfo)
		{
			// ClassName is overwritten with "4066", so this part reports itself under its own
			// name.
			ClassName = "4066";
		}
	}
}
