using System;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Two keyed collections hold the same breakpoint objects, one keyed by program address and one
    /// by source line, both as decimal strings; each breakpoint must be in both.
    /// </summary>
    internal class picBreak
    {

        private Collection myBreakPC = new Collection();
        private Collection myBreakSRC = new Collection();

        /// <summary>
        /// Checks whether a source line holds a breakpoint.
        /// </summary>
        /// <param name="SourceLine">1-based source line of code</param>
        /// <returns>True if the source line holds a breakpoint, False if not</returns>
        public bool breakOnSourceLine(int SourceLine)
        {
            // find my offset into program memory

            try
            {
                picBreakpoint myBreakPoint;
                // A missing key throws, so the catch below is the normal "no breakpoint" path.
                myBreakPoint = (picBreakpoint)myBreakSRC[Conversions.ToString(SourceLine)];
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool breakOnPC(int programCounter)
        {
            try
            {
                if (myBreakPC is null)
                    return false;
                picBreakpoint myBreakPoint = (picBreakpoint)myBreakPC[Conversions.ToString(programCounter)];
                return true;
            }
            catch (Exception)
            {
                return false; // not a breakpoint
            }
        }

        public void clear()
        {
            myBreakSRC = new Collection();
            myBreakPC = new Collection();
        }

        public bool hasBreakpoint(int programCounter)
        {
            return breakOnPC(programCounter);
        }

        /// <summary>
        /// Sets or removes the breakpoint at a program address.
        /// </summary>
        /// <param name="programCounter">program address of the instruction</param>
        /// <param name="SourceLine">number of source code line, 1-based</param>
        /// <returns>True if a breakpoint was set, False if it was removed</returns>
        public bool toggleBreak(int programCounter, int SourceLine)
        {
            picBreakpoint myBreakPoint = new picBreakpoint();
            myBreakPoint.programCounter = programCounter;
            myBreakPoint.SourceLine = SourceLine;

            // Removal looks up only the address; the line key removed is the one passed in, so it
            // must match the line stored when the breakpoint was set.
            if (breakOnPC(programCounter))
            {
                myBreakPC.Remove($"{programCounter}");
                myBreakSRC.Remove($"{SourceLine}");
                return false;
            }
            else
            {
                // Adding a key already present throws, so two addresses on one source line cannot
                // both hold breakpoints.
                myBreakPC.Add(myBreakPoint, $"{programCounter}", null, default);
                myBreakSRC.Add(myBreakPoint, $"{SourceLine}", null, default);
                return true;
            }
        }

        /// <summary>
        /// Array of the 1-based source code line numbers that have breakpoints, filled from index 1
        /// </summary>
        /// <returns></returns>
        public int[] getSourceBreakPoints()
        {
            // Index 0 stays 0, as VB collections are 1-based; the array length is Count + 1.
            int[] sourceLines = new int[myBreakSRC.Count + 1];
            int count = myBreakSRC.Count;
            int i = 1;
            for (; i <= count; i++)
                sourceLines[i] = Conversions.ToInteger(NewLateBinding.LateGet(myBreakSRC[i], null, "SourceLine", new object[0], null, null, null));

            return sourceLines;
        }

        /// <summary>
        /// Records the instruction at each breakpoint so that doTrack can find it again.
        /// </summary>
        /// <param name="rom"></param>
        public void prepareTrack(ref picROM rom)
        {
            // Must run before the ROM is reloaded, so doTrack has the old instruction word to look
            // for.
            foreach (picBreakpoint myBreakPoint in myBreakSRC)
                myBreakPoint.HEX_Renamed = rom.get_instruction(myBreakPoint.programCounter);
        }

        /// <summary>
        /// Moves each breakpoint to the nearby address that holds its recorded instruction.
        /// </summary>
        /// <param name="rom">byref instance of ROM</param>
        public void doTrack(ref picROM rom)

        {
            var myBreakpointsPC = new Collection();
            var myBreakpointsSRC = new Collection();

            // Searches outward up to 10 addresses, trying below before above at each distance; the
            // first match wins.
            foreach (picBreakpoint myBreakpoint in myBreakSRC)
            {
                var tracked = new picBreakpoint();
                int offset = 0;
                do
                {
                    // Clamped at 1, so address 0 is never searched.
                    int address = Math.Max(1, myBreakpoint.programCounter - offset);
                    if (myBreakpoint.HEX_Renamed == rom.get_instruction(address))
                    {
                        tracked.programCounter = address;
                        tracked.SourceLine = rom[address];

                        // Key clashes throw here and break the whole rebuild; a breakpoint with no
                        // match within 10 addresses is dropped.
                        myBreakpointsPC.Add(tracked, Conversions.ToString(tracked.programCounter), null, default);
                        myBreakpointsSRC.Add(tracked, Conversions.ToString(tracked.SourceLine), null, default);
                        break;
                    }

                    address = Math.Min(rom.Size, myBreakpoint.programCounter + offset);
                    if (myBreakpoint.HEX_Renamed == rom.get_instruction(address))
                    {
                        tracked.programCounter = address;
                        tracked.SourceLine = rom[address];

                        myBreakpointsPC.Add(tracked, Conversions.ToString(tracked.programCounter), null, default);
                        myBreakpointsSRC.Add(tracked, Conversions.ToString(tracked.SourceLine), null, default);
                        break;
                    }

                    offset = offset + 1;
                } while (offset <= 10);
            }

            // Swapped only after all are placed, so the old sets stay valid while searching.
            myBreakPC = myBreakpointsPC;
            myBreakSRC = myBreakpointsSRC;
        }
    }

    internal class picBreakpoint
    {
        public int SourceLine;
        public int programCounter;
        public int HEX_Renamed;
    }
}
