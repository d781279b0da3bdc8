/*
 * Serves as the base for generators that write PIC assembly source as text. generateSample binds a
 * device, points the shared writer at an in-memory stream and seeds the variable address counter
 * from the device. It then runs the subclass's create and returns the written bytes. The print and
 * instruction helpers each append one line to that writer, so they only work while create runs
 * inside generateSample. declareVariable hands out consecutive data addresses from the seeded
 * counter, and device-specific TRIS and Timer0 setup is delegated to the device, which writes to
 * the same writer.
 */
using System;
using System.IO;

namespace belnonor.componentImpl.PICMICROS
{
    internal abstract class SampleGen
    {
        /// <summary>
        /// Set only by generateSample and null before that; Description overrides that read it must
        /// not be called earlier.
        /// </summary>
        protected DeviceSim device;
        protected TextWriter @out;
        /// <summary>
        /// Next free data address, reset from the device for each generated sample and advanced by
        /// one per declared variable.
        /// </summary>
        private int baseVariableAddress;

        public abstract void create();
        public abstract string Description();
        public abstract string SampleName();

        protected SampleGen()
        {
        }

        /// <summary>
        /// Returning false makes the wizard skip this sample for the given device entirely, with no
        /// output and no pass or fail count.
        /// </summary>
        public virtual bool preConditions(DeviceSim device)
        {
            return true;
        }

        public byte[] generateSample(DeviceSim dev)
        {
            device = dev;
            MemoryStream src = new MemoryStream();
            @out = new StreamWriter(src);
            baseVariableAddress = dev.BaseVariableAddress;
            create();
            // Closing flushes the StreamWriter's buffer into the MemoryStream; without it ToArray
            // could miss the tail of the text. ToArray still works on the closed stream.
            @out.Close();
            return src.ToArray();
        }

        public void printHeader()
        {
            PrintStarRow();
            PrintCentered(SampleName());
            PrintStarRow();
            PrintTrucated(Description());
            PrintStarRow();
            PrintLn("\t#include <p" + device.DeviceName + ".inc>");
            PrintLn();
        }

        public void PrintCentered(string text)
        {
            // Pads the text to centre it in 80 columns after the semicolon. "BLINK" gives (80 - 5)
            // / 2 = 37.5, which Math.Round's default to-even rounding turns into 38 spaces. Text
            // longer than 81 characters gives a negative count, and new string throws.
            @out.WriteLine(";" + new string(' ', checked((int)Math.Round((80 - text.Length) / 2.0d))) + text);
        }

        public void PrintStarRow()
        {
            @out.WriteLine(";" + new string('*', 80));
        }

        /// <summary>
        /// Wraps words into comment lines prefixed "; ". The counter starts at 1 and adds each
        /// word's length plus its trailing space. When it reaches 75, a new line starts before that
        /// word and the counter restarts at that word's width. Consecutive spaces yield empty
        /// words, each adding one column.
        /// </summary>
        public void PrintTrucated(string text)
        {
            string[] words;
            int columnCounter = 1;

            words = text.Split(' ');

            @out.Write("; ");
            foreach (string word in words)
            {
                columnCounter = checked(columnCounter + word.Length + 1);
                if (columnCounter >= 75)
                {
                    @out.WriteLine();
                    @out.Write("; ");
                    columnCounter = checked(word.Length + 1);
                }
                @out.Write(word + " ");
            }
            @out.WriteLine();
        }

        protected void declareVariable(string variable)
        {
            // The leading dot is the assembler's decimal prefix. With a base of 32, "Counter"
            // becomes "Counter\tEQU .32" and the next variable gets 33.
            @out.WriteLine(variable + "\tEQU ." + baseVariableAddress);
            baseVariableAddress = checked(baseVariableAddress + 1);
        }

        protected void initTimer0(bool Enabled, bool is8BitCounter, bool CounterMode, bool risingEdge, int prescalor)
        {
            device.initTimer0(@out, Enabled, is8BitCounter, CounterMode, risingEdge, prescalor);
        }

        protected void SetTRIS(string port, int value)
        {
            device.SetTRIS(@out, port, value);
        }

        public void PrintLn(string line)
        {
            @out.WriteLine(line);
        }

        public void PrintLn()
        {
            @out.WriteLine();
        }

        public void Label(string label)
        {
            @out.WriteLine(label);
        }

        public void doCall(string label)
        {
            PrintLn("\tCALL " + label);
        }

        public void CLRF(string f)
        {
            PrintLn("\tCLRF " + f);
        }

        public void BCF(string f, string bit)
        {
            PrintLn("\tBCF " + f + " , " + bit);
        }

        public void BSF(string f, string bit)
        {
            PrintLn("\tBSF " + f + " , " + bit);
        }

        public void BTFSS(string f, string bit)
        {
            PrintLn("\tBTFSS " + f + " , " + bit);
        }

        public void BTFSC(string f, string bit)
        {
            PrintLn("\tBTFSC " + f + " , " + bit);
        }

        /// <summary>
        /// The dot marks the literal as decimal, so MOVLW(15) emits "MOVLW .15". ANDLW instead
        /// takes a string, so its callers write the radix themselves, as in "0xF8".
        /// </summary>
        public void MOVLW(int val)
        {
            PrintLn("\tMOVLW ." + val);
        }

        public void INCF_F(string val)
        {
            PrintLn("\tINCF " + val + " , F ");
        }

        public void ADDWF_F(string val)
        {
            PrintLn("\tADDWF " + val + " , F ");
        }

        public void IORWF_W(string val)
        {
            PrintLn("\tIORWF " + val + " , W ");
        }

        public void ANDLW(string val)
        {
            PrintLn("\tANDLW " + val);
        }

        public void MOVF_W(string val)
        {
            PrintLn("\tMOVF " + val + " , W ");
        }

        public void XORWF_F(string val)
        {
            PrintLn("\tXORWF " + val + " , F ");
        }

        public void RETFIE()
        {
            PrintLn("\tRETFIE");
        }

        public void MOVWF(string f)
        {
            PrintLn("\tMOVWF " + f);
        }

        public void XORWF_W(string f)
        {
            PrintLn("\tXORWF " + f + " , W");
        }

        public void RLF_F(string f)
        {
            PrintLn("\tRLF " + f + " , F ");
        }

        public void RLF_W(string f)
        {
            PrintLn("\tRLF " + f + " , W ");
        }

        public void RRF_F(string f)
        {
            PrintLn("\tRRF " + f + " , F ");
        }

        public void RRF_W(string f)
        {
            PrintLn("\tRRF " + f + " , W ");
        }

        public void RRCF_F(string f)
        {
            PrintLn("\tRRCF " + f + " , F ");
        }

        public void RRCF_W(string f)
        {
            PrintLn("\tRRCF " + f + " , W ");
        }

        public void DECFSZ_F(string f)
        {
            PrintLn("\tDECFSZ " + f + ", F");
        }

        public void NOP()
        {
            PrintLn("\tNOP");
        }

        public void doRETURN()
        {
            PrintLn("\tRETURN");
        }

        public void doGOTO(string label)
        {
            PrintLn("\tGOTO " + label);
        }

        public void doEnd()
        {
            PrintLn("\tEND");
        }

        public void ORG(int address)
        {
            PrintLn("\tORG ." + address);
        }
    }
}
