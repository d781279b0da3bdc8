using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic;

namespace belnonor.componentImpl.PICMICROS
{
    internal abstract partial class DeviceSim
    {
        /// <summary>
        /// Loads an MPASM listing (.LST). Each line goes into the source (_SC, from line 1); the
        /// "LIST P=" line names the CPU, which must be this device; a line that starts with a
        /// 4-digit hex address followed by a 4-digit hex word puts that word in program memory;
        /// the symbol table after "SYMBOL TABLE" is read into sym. The program is handed to the
        /// core and the file time recorded, so a rebuilt listing is seen as changed. False when the
        /// file is missing or is for another CPU.
        /// </summary>
        private bool loadMPASMFile(string filename)
        {
            if (!File.Exists(filename))
            {
                return false;
            }

            _SC = new picSourceCode();
            sym = new picSymbolTable();
            cpuFound = false;
            List<int> program = new List<int>();
            object picTypeName = DeviceName;

            int f = FileSystem.FreeFile();
            FileSystem.FileOpen(f, filename, OpenMode.Input);
            try
            {
                int lineNo = 0;
                while (!FileSystem.EOF(f))
                {
                    string l = FileSystem.LineInput(f);
                    if (l.StartsWith("SYMBOL TABLE"))
                    {
                        picMod.loadSymbolTable(sym, f.ToString());
                        break;
                    }

                    lineNo++;
                    _SC[lineNo] = l;

                    if (!cpuFound)
                    {
                        object line = l;
                        cpuFound = getCPU(ref line, ref picTypeName);
                    }

                    if (l.Length >= 11 && isHexWord(l.Substring(0, 4)) && l[4] == ' ' && isHexWord(l.Substring(7, 4)))
                    {
                        int address = picNumeric.Hex2Dec(l.Substring(0, 4));
                        while (program.Count <= address)
                        {
                            // Unprogrammed words read as the erased value.
                            program.Add(0x3FFF);
                        }
                        program[address] = picNumeric.Hex2Dec(l.Substring(7, 4));
                    }
                }
            }
            finally
            {
                FileSystem.FileClose(f);
            }

            if (!cpuFound)
            {
                return false;
            }

            cpu.programROM(program.ToArray());
            myFileDetails = FileSystem.FileDateTime(filename);
            return true;
        }

        private static bool isHexWord(string text)
        {
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
