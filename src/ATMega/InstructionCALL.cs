/*
 * Emulates a two-word absolute call: Decode reads the target from the 32-bit instruction and
 * captures the return address, and Do pushes that address on the stack before jumping.
 */
namespace ATMega
{
    class InstructionCALL : Instruction
    {
        ushort PC;
        byte b1;
        byte b2;

        public override ushort DecodeMask
        {
            get { return 0xfe0e; }
        }

        public override ushort InstructionValue
        {
            get { return 0x940e; }
        }

        public override bool is32Bit
        {
	        get { return true; }
        }

        public override void Decode(uint instruction, ushort PC)
        {
            this.PC = (ushort)garvalin.OpCode.Extract(instruction, 0x1f1ffff);

            // The return address is the word after this two-word call, split into bytes; e.g. PC =
            // 0x0123 stores 0x25 and 0x01.
            b1 = (byte)((PC + 2) & 0x00ff);
            b2 = (byte)((PC + 2) >> 8);
        }

        public override void Do(out ushort PC)
        {
            // The low byte goes at SP and the high byte at SP - 1, then SP drops by two.
            memory[SP] = b1;
            memory[SP - 1] = b2;
            SP = (ushort)(SP-2);
            PC = this.PC;
        }
        
        public override Instruction CreateNew()
        {
            return new InstructionCALL();
        }
        public override string GetRepresentation()
        {
            return "CALL $" + this.PC.ToString("x");
        }
        
    }
}
