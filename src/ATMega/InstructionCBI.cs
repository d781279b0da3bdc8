/*
 * Emulates clearing one bit of an I/O register addressed by a five-bit I/O number, with the bit
 * index taken from the opcode; no flags are touched.
 */
namespace ATMega
{
    class InstructionCBI : Instruction
    {
        ushort A;
        ushort b;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9800; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
             A =          garvalin.OpCode.Extract(instruction, 0x00f8);
            b = garvalin.OpCode.Extract(instruction, 0x0007);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // I/O number A maps to data-memory address A + 32; e.g. A = 5 reads memory[37], clears
            // bit b and writes the byte back.
            byte temp = memory[A + 32];
            garvalin.BitField.Clear(ref temp, b);
            memory[A + 32] = temp;
            PC = this.PC;
        }


        public override Instruction CreateNew()
        {
            return new InstructionCBI();
        }
        public override string GetRepresentation()
        {
            return "CBI " + A +", "+b ;
        }
    }
}
