/*
 * Emulates clearing one status-register bit chosen by a three-bit field in the opcode.
 */
namespace ATMega
{
    class InstructionBCLR : Instruction
    {
        ushort s;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff8f;        }
        }

        public override ushort InstructionValue
        {
            get { return 0x9488; }
        }


        public override void Decode(ushort instruction, ushort PC)
        {
            // Bits 4-6 of the opcode give the flag index, 0-7.
            s = garvalin.OpCode.Extract(instruction, 0x0070);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The status byte goes through a local copy so the bit helper can modify it by ref,
            // and the new value is then written back.
            byte temp = statusreg.flag;
            garvalin.BitField.Clear(ref temp, s);
            statusreg.flag = temp;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBCLR();
        }
        public override string GetRepresentation()
        {
            return "BCLR " + s;
        }
    }
}
