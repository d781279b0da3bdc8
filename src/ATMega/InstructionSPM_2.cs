/*
 * Matches only the exact opcode 0x95E8, since the mask keeps all 16 bits, and does nothing except
 * advance the program counter. Decode computes the next address and Do hands it back, so Decode
 * must run first.
 */
namespace ATMega
{
    class InstructionSPM_2: Instruction
    {
        public override ushort DecodeMask
        {
            get
            {
                return 0xFFFF;
            }
        }

        public override ushort InstructionValue
        {
            get
            {
                return 0x95E8;
            }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // not implemented (significantly)

            this.PC = (ushort)(PC + 1);
        }

        /// <summary>
        /// Next address from Decode, carried to Do; a decoded PC of 0xFFFF wraps it to 0.
        /// </summary>
        ushort PC;
        public override void Do(out ushort PC)
        {
            // not implemented (significantly)

            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSPM_2();
        }

        public override string GetRepresentation()
        {
            return "SPM (not implemented)";
        }
    }
}
