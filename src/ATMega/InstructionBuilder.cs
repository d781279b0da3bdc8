/*
 * Turns a 16-bit program word into a fresh instruction object by matching it against a fixed list
 * of prototypes. Each prototype is given the device manager and this builder and is initialised
 * once in the constructor. The indexer returns a new instance from the first prototype whose
 * masked word equals its InstructionValue, with only the builder set on it. The CPU then sets the
 * device manager, initialises and decodes that instance before caching it.
 */
using garvalin;


namespace ATMega
{
	internal class InstructionBuilder
	{
		private Instruction[] instructions;

		internal InstructionBuilder(DeviceManager deviceManager)
		{
			// List order is the match order: the first prototype that matches wins. Any prototype
			// whose words would also match a broader mask further down must therefore come first.
			instructions = new Instruction[] { new InstructionADC(), new InstructionADD(), new InstructionADIW(), new InstructionAND(), new InstructionANDI(), new InstructionASR(), new InstructionBCLR(), new InstructionBLD(), new InstructionBRBC(), new InstructionBRBS(), new InstructionBREAK(), new InstructionBSET(), new InstructionBST(), new InstructionCALL(), new InstructionCBI(), new InstructionCOM(), new InstructionCP(), new InstructionCPC(), new InstructionCPI(), new InstructionCPSE(), new InstructionDEC(), new InstructionEOR(), new InstructionFMUL(), new InstructionFMULS(), new InstructionFMULSU(), new InstructionICALL(), new InstructionIJMP(), new InstructionIN(), new InstructionINC(), new InstructionJMP(), new InstructionLD_X_1(), new InstructionLD_X_2(), new InstructionLD_X_3(), new InstructionLD_Y_1(), new InstructionLD_Y_2(), new InstructionLD_Y_3(), new InstructionLD_Y_4(), new InstructionLD_Z_1(), new InstructionLD_Z_2(), new InstructionLD_Z_3(), new InstructionLD_Z_4(), new InstructionLDI(), new InstructionLDS(), new InstructionLPM_1(), new InstructionLPM_2(), new InstructionLPM_3(), new InstructionLSR(), new InstructionMOV(), new InstructionMOVW(), new InstructionMUL(), new InstructionMULS(), new InstructionMULSU(), new InstructionNEG(), new InstructionNOP(), new InstructionOR(), new InstructionORI(), new InstructionOUT(), new InstructionPOP(), new InstructionPUSH(), new InstructionRCALL(), new InstructionRET(), new InstructionRETI(), new InstructionRJMP(), new InstructionROR(), new InstructionSBC(), new InstructionSBCI(), new InstructionSBI(), new InstructionSBIC(), new InstructionSBIS(), new InstructionSBIW(), new InstructionSBRC(), new InstructionSBRS(), new InstructionSLEEP(), new InstructionSPM(), new InstructionSPM_2(), new InstructionSPM_3(), new InstructionST_X_1(), new InstructionST_X_2(), new InstructionST_X_3(), new InstructionST_Y_1(), new InstructionST_Y_2(), new InstructionST_Y_3(), new InstructionST_Y_4(), new InstructionST_Z_1(), new InstructionST_Z_2(), new InstructionST_Z_3(), new InstructionST_Z_4(), new InstructionSTS(), new InstructionSUB(), new InstructionSUBI(), new InstructionSWAP(), new InstructionWDR() };
			Instruction[] array = instructions;
			foreach (Instruction instruction in array)
			{
				instruction.SetDeviceManager(deviceManager);
				instruction.SetInstructionBuilder(this);
				instruction.Initialise();
			}
		}

		public Instruction this[ushort word]
		{
			get
			{
				for (int i = 0; i < instructions.Length; i++)
				{
					// Example: a prototype with a DecodeMask of 65535 matches exactly one word,
					// the one equal to its InstructionValue.
					if ((word & instructions[i].DecodeMask) == instructions[i].InstructionValue)
					{
						// A new instance is returned so that each cached address keeps its own
						// decoded operands rather than sharing the prototype's fields.
						Instruction inst = instructions[i].CreateNew();
						inst.SetInstructionBuilder(this);
						return inst;
					}
				}
				// For an unknown word, the result is null if the board is already halted.
				// Otherwise the event is logged, the board is halted, and a new instance of the
				// first prototype is returned so that the caller still gets an object.
				if (BoardCrystal.Instance().isHalted())
				{
					return null;
				}
				Logger.Add("Unknown opcode!");
				BoardCrystal.Instance().halt(true);
				return instructions[0].CreateNew();
			}
		}
	}
}
