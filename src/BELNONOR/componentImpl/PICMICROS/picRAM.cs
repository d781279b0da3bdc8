/*
 * Models PIC data memory as an array of entries, each with an implemented flag, a redirect
 * address, a value and a written flag. init reads the [RAM] section of a device definition and,
 * through addRAM and addSpecialRegister, grows the array and marks ranges as plain, unimplemented,
 * mirrored by page, or named special registers. constructor18F lays out a fixed 4096-entry map
 * instead. readRAM and writeRAM follow the redirect address so that mirrored locations share one
 * value, while readRamDirect and writeRAMDirect bypass it. reset_Renamed fills values with random
 * bytes, and createState and ToArray take snapshots of the contents.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VB = Microsoft.VisualBasic;
using System.Runtime.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    internal class picRAM
    {
        /// <summary>
        /// One data memory location. implementationAddress is the entry whose Value a read or write
        /// actually uses, so two addresses that share it behave as one register. written records
        /// whether a value has been stored since reset_Renamed.
        /// </summary>
        private struct ram
        {
            public bool implemented;
            public int implementationAddress;
            public int Value;
            public bool written;
        }

        /// <summary>
        /// Named special registers, held as picSymbol items keyed by name. A repeated name makes
        /// later addresses mirror the first one.
        /// </summary>
        private Collection mySpecialRegisters;
        private ram[] myRAM;
        /// <summary>
        /// Highest valid address, not a count. Entries run 0..mySize, and readRAM, writeRAM and
        /// inrange all accept address == mySize.
        /// </summary>
        private int mySize;
        private const short PIC16F877_RCREG = 26; //this ram does not exist, but the UART looks at it.
        /// <summary>
        /// Set only by constructor18F. It selects direct reads in readRAM and the full-copy layout
        /// in createState, and it skips the address 26 exception in implemented.
        /// </summary>
        private bool my18Family;
        private int myWREG_BAK;
        private int mySTATUS_BACK;
        private int myBSR_BACK;
        /// <summary>
        /// ToArray fills and returns this same buffer on every call, so a later call overwrites an
        /// earlier result.
        /// </summary>
        private byte[] _image = new byte[4096];

        public string getState(ref picSymbolTable mySym, ref bool useBackup)
        {
            return default(string);
        }

        /// <summary>
        /// Builds the 18F layout without a definition file: whole banks of 256 from address 0, then
        /// the block 3968..4095, all mapped to themselves. For example, implementedBanks = 2 marks
        /// 0..511 and 3968..4095, and everything in between stays unimplemented and reads as 0.
        /// </summary>
        public void constructor18F(ref int implementedBanks)
        {
            mySize = 4096;
            // Size + 1 entries because mySize is the highest address, giving indexes 0..4096.
            myRAM = new ram[Size + 1];
            my18Family = true;
            int ibank = default(int);
            for (ibank = 0; ibank <= (256 * implementedBanks - 1); ibank++)
            {
                myRAM[ibank].implemented = true;
                myRAM[ibank].implementationAddress = ibank;
            }
            ibank = 0;
            do
            {
                myRAM[ibank + 3968].implemented = true;
                myRAM[ibank + 3968].implementationAddress = ibank + 3968;
                ibank += 1;
            } while (!(ibank > 127));
        }

        /// <summary>
        /// Reads the entry's own Value, ignoring the implemented flag and any mirroring.
        /// createState uses it for the 18F layout.
        /// </summary>
        public int readRamDirect(int address)
        {
            return myRAM[address].Value;
        }

        /// <summary>
        /// Stores into this exact entry even if it is unimplemented or mirrors another address, and
        /// marks it written.
        /// </summary>
        public void writeRAMDirect(int address, int Value)
        {
            myRAM[address].Value = Value;
            myRAM[address].written = true;
        }

        /// <summary>
        /// Returns mySize + 1 boxed values. For the 18F family, entries 0..mySize-1 are copied
        /// directly. Otherwise the two halves of memory are interleaved and read through readRAM,
        /// so mirrors and unimplemented locations appear as they would to the program.
        /// </summary>
        public object[] createState()
        {
            object[] functionReturnValue = default(object[]);

            object[] image = new object[(mySize + 1)];
            int address = default(int);
            int lastLow = default(int);
            int half = default(int);
            if ((my18Family == true))
            {
                for (address = 0; (address <= (mySize - 1)); address++)
                    image[address] = readRamDirect(address);
            }
            else
            {
                // For mySize = 511, 255.5 rounds to 256 by banker's rounding, so entry 2 * address
                // holds that address and entry 2 * address + 1 holds address + 256.
                half = ((int)(Math.Round((double)mySize / (double)2)));
                lastLow = (half - 1);
                for (address = 0; (address <= lastLow); address++)
                {
                    image[2 * address] = readRAM(address);
                    image[2 * address + 1] = readRAM(address + half);
                }
            }
            functionReturnValue = image;

            return functionReturnValue;
        }

        /// <summary>
        /// Gives every entry a random value from 0 to 255, since Rnd() * 255 lies in [0, 255) and
        /// is rounded, and clears all written flags. Afterwards only entries 0 and 3 are marked
        /// written.
        /// </summary>
        public void reset_Renamed()
        {
            picMod.globalHitBreakPoint = true; //HACK to avoid 256 timeslipped CLRFs

            for (int i = 0; i <= Microsoft.VisualBasic.Information.UBound(myRAM, 1); i++)
            {
                myRAM[i].Value = Convert.ToInt32(Math.Round((double)(Microsoft.VisualBasic.VBMath.Rnd() * 255)));
                myRAM[i].written = false;
            }
            //TMR0
            myRAM[0].written = true;
            //PC.Lo
            myRAM[3].written = true;
        }

        public Collection SpecialRegisters
        {
            get { return mySpecialRegisters; }
        }

        public int Size
        {
            get { return mySize; }
        }

        /// <summary>
        /// Accepts 0..mySize inclusive, matching the array bounds set by constructor18F and addRAM.
        /// </summary>
        private bool inrange(int address)
        {
            return (address >= 0) & (address <= mySize);
        }

        /// <summary>
        /// Out-of-range addresses report false. For non-18F parts, address 26 always reports false
        /// even if the definition marked it, while readRAM and writeRAM still go by its flag.
        /// </summary>
        public bool implemented(ref int address)
        {
            bool functionReturnValue = default(bool);

            if (inrange(address))
            {
                if (my18Family == true)
                    functionReturnValue = myRAM[address].implemented;
                else if (address == PIC16F877_RCREG)
                    functionReturnValue = false;
                else
                    functionReturnValue = myRAM[address].implemented;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Compares entry elt against the supplied fields. The written flag is not part of the
        /// comparison.
        /// </summary>
        public bool elementEqual(ref int elt, ref bool implemented, ref int address, ref int Value)
        {
            return (myRAM[elt].implemented == implemented) & (myRAM[elt].implementationAddress == address) & (myRAM[elt].Value == Value);
        }

        /// <summary>
        /// Equal when both sizes match and every entry 0..mySize agrees in implemented flag,
        /// redirect address and value. The first mismatch returns false.
        /// </summary>
        public bool equals_Renamed(ref picRAM equalsMe)
        {
            bool functionReturnValue = default(bool);

            if (Size == equalsMe.Size)
            {
                int upper = mySize;
                for (int i = 0; i <= upper; i++)
                {
                    bool value = !equalsMe.elementEqual(ref i, ref myRAM[i].implemented, ref myRAM[i].implementationAddress, ref myRAM[i].Value);
                    if (value)
                    {
                        functionReturnValue = false;
                        return functionReturnValue;
                    }
                }
                functionReturnValue = true;
            }
            else
            {
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Always covers addresses 0..0xFFF regardless of mySize. Locations above mySize or
        /// unimplemented read as 0, and each value keeps only its low byte, e.g. 0x1A5 becomes
        /// 0xA5.
        /// </summary>
        public byte[] ToArray()
        {

            int i = 0;
            do
            {
                _image[i] = (byte)(readRAM(i) & 0xFF);
                ++i;
            } while (i <= 0xFFF);

            return _image;

        }

        /// <summary>
        /// Out-of-range or unimplemented addresses read as 0. Non-18F reads follow
        /// implementationAddress, so with a mapped page size of 128, address 0xA0 returns the value
        /// stored at 0x20.
        /// </summary>
        public int readRAM(int address)
        {
            int functionReturnValue = default(int);
            if (address <= mySize)
            {
                if ((myRAM[address]).implemented == false)
                {
                    functionReturnValue = 0;
                }
                else if (my18Family)
                {
                    functionReturnValue = myRAM[address].Value;
                }
                else
                {
                    functionReturnValue = myRAM[(myRAM[address]).implementationAddress].Value;
                }
            }
            else
            {
                functionReturnValue = 0;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Writes to unimplemented or out-of-range addresses are dropped silently. Unlike readRAM,
        /// the redirect is followed for both families; for 18F entries set up by constructor18F it
        /// is the address itself.
        /// </summary>
        public void writeRAM(int address, int Value)
        {
            if (address <= mySize)
            {
                if ((myRAM[address]).implemented == true)
                {
                    myRAM[(myRAM[address]).implementationAddress].Value = Value;
                    myRAM[(myRAM[address]).implementationAddress].written = true;
                }
            }
        }

        /// <summary>
        /// Appends one "name : = address" line per register, in the order the registers were added.
        /// </summary>
        public void listSpecialRegisters(List<string> lst)
        {
            foreach (picSymbol symbol in mySpecialRegisters)
            {
                lst.Add(symbol.symbol + " : = " + symbol.Address);
            }
        }

        /// <summary>
        /// A missing name makes the Collection indexer throw; that is caught and reported as -1.
        /// </summary>
        public int getSpecialAddress(string name)
        {
            int functionReturnValue = default(int);

            try
            {
                functionReturnValue = Conversions.ToInteger(((picSymbol)mySpecialRegisters[name]).Address);
            }
            catch (Exception e)
            {
                Exception error = e;
                functionReturnValue = -1;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// The first registration of a name owns a fresh zeroed entry at its address. A later
        /// registration of the same name at another address becomes an alias: a name added first at
        /// 3 and then at 131 leaves entry 131 redirecting to 3, so both addresses share one value.
        /// </summary>
        public void addSpecialRegister(int address, string name)
        {

            if (!mySpecialRegisters.Contains(name))
            {
                var register = new picSymbol
                {
                    symbol = name,
                    Address = address
                };
                mySpecialRegisters.Add(register, name);
                myRAM[address].implementationAddress = address;
                myRAM[address].implemented = true;
                myRAM[address].Value = 0;
            }
            else
            {
                myRAM[address].implementationAddress = getSpecialAddress(name);
                myRAM[address].implemented = true;
            }

        }

        /// <summary>
        /// Grows the array when toAddress is past its end, keeping existing entries and setting
        /// mySize to toAddress; mySize is never lowered. RamName is then applied to
        /// fromAddress..toAddress inclusive.
        /// </summary>
        private void addRAM(ref int fromAddress, ref int toAddress, ref int PageSize, ref string RamName)
        {
            if (toAddress > Microsoft.VisualBasic.Information.UBound(myRAM, 1))
            {
                ram[] newRAM = new ram[toAddress + 1];
                myRAM = (ram[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(myRAM, newRAM);
                mySize = toAddress;
            }

            switch (RamName)
            {
                case "GENERAL":
                    for (int i = fromAddress; i <= toAddress; i++)
                    {
                        myRAM[i].implemented = true;
                        myRAM[i].implementationAddress = i;
                    }
                    break;
                case "UNIMPLEMENTED":
                    for (int i = fromAddress; i <= toAddress; i++)
                    {
                        myRAM[i].implemented = false;
                    }
                    break;
                case "GENERALMAPPED":
                    for (int i = fromAddress; i <= toAddress; i++)
                    {
                        myRAM[i].implemented = true;
                        // Each address aliases its offset within the page, e.g. PageSize 128 maps
                        // 0xF0 to 0x70, so the range mirrors the start of memory.
                        myRAM[i].implementationAddress = i % PageSize;
                    }
                    break;
                // Any other name is a special register. Only fromAddress is registered, so
                // toAddress matters only for growing the array.
                default:
                    addSpecialRegister(fromAddress, RamName);
                    break;
            }

        }

        /// <summary>
        /// Scans the definition from its first line; [END RAM] stops the scan. Lines before [RAM]
        /// are ignored, except [PAGESIZE], whose following line sets the page size for later
        /// GENERALMAPPED ranges, so it must come before them.
        /// </summary>
        public void init(ref picDefinition def)
        {
            int i = default(int);
            int place = 0;
            bool inRAM = false;
            def.moveFirst();
            while (!def.eof_Renamed())
            {
                object line = def.getLine();
                if (Operators.ConditionalCompareObjectEqual(line, "", false))
                    continue;
                if (Operators.ConditionalCompareObjectEqual(line, "[RAM]", false))
                {
                    inRAM = true;
                }
                else if (Operators.ConditionalCompareObjectEqual(line, "[END RAM]", false))
                {
                    break;
                }
                else if (Operators.ConditionalCompareObjectEqual(line, "[PAGESIZE]", false))
                {
                    i = ((int)(Math.Round(Conversion.Val(def.getLine()))));
                }
                else if ((inRAM == true))
                {
                    // Splits the line at its first two spaces: "20 7F GENERAL" gives lowHex "20",
                    // highHex "7F" and name "GENERAL". The name takes the rest of the line.
                    place = 0;
                    int space = Strings.InStr(place + 1, Conversions.ToString(line), " ", VB.CompareMethod.Binary);
                    object lowHex = Strings.Mid(Conversions.ToString(line), place + 1, space - place - 1);
                    place = space;
                    space = Strings.InStr(place + 1, Conversions.ToString(line), " ", VB.CompareMethod.Binary);
                    object highHex = Strings.Mid(Conversions.ToString(line), place + 1, space - place - 1);
                    string name = Strings.Mid(Conversions.ToString(line), space + 1, Strings.Len(RuntimeHelpers.GetObjectValue(line)) - space);
                    int low = picNumeric.Hex2Dec(Conversions.ToString(lowHex));
                    int high = picNumeric.Hex2Dec(Conversions.ToString(highHex));
                    addRAM(ref low, ref high, ref i, ref name);
                }
            }
        }

        /// <summary>
        /// Starts with 4 entries and mySize 0. The addRAM calls made by init grow the array to the
        /// largest address in the definition.
        /// </summary>
        private void Class_Initialize()
        {
            myRAM = new ram[4];
        }

        public picRAM()
            : base()
        {
            mySpecialRegisters = new Collection();
            Class_Initialize();
        }
    }
}
