/*
 * Turns logic analyser probe levels into display values and trigger decisions. AnalyserFunction
 * parses a definition of the form Name=Func(probe,...) and keeps the probe objects found in the
 * given table; each Calc reads their current levels to form a decimal or hex number.
 * AnalysisFilter parses a list of Filter(pin) conditions, and Triggered is true only when every
 * condition whose pin was found holds at that moment. Both classes hold references to the probes
 * rather than copied levels, so their results follow the probes as they change.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static BELNONOR.BELNONORCore;
using com.solvaria.interfaces;

namespace BELNONOR.SheetEditors.Instruments
{
public class AnalyserFunction
{
    private const int FUNC_BIG_INT = 1;
    private const int FUNC_LITTLE_INT = 2;
    private const int FUNC_BIG_HEX = 3;
    private const int FUNC_LITTLE_HEX = 4;

    private string name_;
    private int func;

    private IOpenBELNONORVoltage[] @params;
    private int paramCount;
    /// <summary>
    /// Example: for Addr=BigHex(D0,D1,D2), p1 is 4 and p2 is 11, giving name_ Addr and function
    /// BigHex. The probe list is the text after ( with the last character dropped, which is assumed
    /// to be the closing bracket. A def without = or ( makes Substring throw.
    /// </summary>
    public AnalyserFunction(string def, Hashtable probes)
    {
        int p1 = def.IndexOf("=");
        int p2 = def.IndexOf("(");
        name_ = def.Substring(0, p1);
        string name = def.Substring(p1 + 1, p2 - p1 - 1);

        string[] parms = def.Substring(p2 + 1, def.Length - p2 - 2).Split(',');
        // paramCount is the last index, not the count: three names give 2. Names are not trimmed,
        // so "D0, D1" looks up " D1".
        paramCount = parms.Length - 1;
        @params = new IOpenBELNONORVoltage[paramCount + 1];
        for (int i = 0; i <= paramCount; i++)
        {

            // A name missing from the table leaves a null entry, which both bit builders read as
            // low.
            if (probes.ContainsKey(parms[i]))
            {

                @params[i] = (IOpenBELNONORVoltage)probes[parms[i]];
            }
        }

        // An unknown function name leaves func at 0, so Calc returns an empty string.
        switch (name)
        {
            case "BigInt":
                {
                    func = FUNC_BIG_INT;
                    break;
                }

            case "LittleInt":
                {
                    func = FUNC_LITTLE_INT;
                    break;
                }

            case "BigHex":
                {
                    func = FUNC_BIG_HEX;
                    break;
                }

            case "LittleHex":
                {
                    func = FUNC_LITTLE_HEX;
                    break;
                }
        }



    }

    /// <summary>
    /// The first probe is the most significant bit. Example with D0 high, D1 high, D2 low: the
    /// running value goes 1, 3, 6, so the result is 6. The result fits an int only up to 31 probes.
    /// </summary>
    private int bigEndian()
    {
        int result = 0;

        for (int i = 0; i <= paramCount; i++)
        {
            result <<= 1;
            if (@params[i] != null && @params[i].isHigh())
            {
                result += 1;
            }
        }

        return result;
    }

    /// <summary>
    /// The first probe is the least significant bit: each step shifts right and adds the top bit 1
    /// &lt;&lt; paramCount. With D0 high, D1 high, D2 low and p2 of 4, the value goes 4, then
    /// 2+4=6, then 3, so the result is 3.
    /// </summary>
    private int littleEndian()
    {
        int result = 0;
        int p2 = 1 << paramCount;
        for (int i = 0; i <= paramCount; i++)
        {
            result >>= 1;
            if (@params[i] != null && @params[i].isHigh())
            {
                result += p2;
            }
        }

        return result;
    }


    public string Calc()
    {
        switch (func)
        {
            case FUNC_BIG_INT:
                {
                    return Conversions.ToString(bigEndian());
                }

            case FUNC_LITTLE_INT:
                {
                    return Conversions.ToString(littleEndian());
                }

            case FUNC_BIG_HEX:
                {
                    // Conversion.Hex gives upper-case digits with no leading zeros, so 6 becomes
                    // 0x6.
                    return "0x" + Conversion.Hex(bigEndian());
                }

            case FUNC_LITTLE_HEX:
                {
                    return "0x" + Conversion.Hex(littleEndian());
                }
        }

        return "";
    }



    public string Name
    {
        get
        {
            return name_;
        }
    }

}

public class AnalysisFilter
{
    private const int FILTER_FALLING_EDGE = 1;
    private const int FILTER_RISING_EDGE = 2;
    private const int FILTER_ISHIGH = 3;
    private const int FILTER_ISLOW = 4;

    private int[] filter;
    private IOpenBELNONORVoltage[] filterPin;
    private int filterCount;

    /// <summary>
    /// Each def has the form Filter(pin), for example RisingEdge(CLK). The text before ( is the
    /// filter, and the text between ( and the last character is the pin. A def without ( makes
    /// Substring throw.
    /// </summary>
    public AnalysisFilter(string[] defs, Hashtable pins)
    {
        // filterCount is the last index. An empty array gives -1 and no filters, so Triggered is
        // then true.
        filterCount = defs.Length - 1;
        filter = new int[filterCount + 1];
        filterPin = new IOpenBELNONORVoltage[filterCount + 1];
        for (int i = 0, pos; i <= filterCount; i++)
        {
            string def = defs[i];
            pos = def.IndexOf("(");
            string filtername = def.Substring(0, pos);
            string pinname = def.Substring(pos + 1);
            pinname = pinname.Substring(0, pinname.Length - 1);
            // An unknown filter name leaves 0 in that slot, and Triggered treats that slot as
            // always met.
            switch (filtername)
            {
                case "FallingEdge":
                    {
                        filter[i] = FILTER_FALLING_EDGE;
                        break;
                    }

                case "RisingEdge":
                    {
                        filter[i] = FILTER_RISING_EDGE;
                        break;
                    }

                case "High":
                    {
                        filter[i] = FILTER_ISHIGH;
                        break;
                    }

                case "Low":
                    {
                        filter[i] = FILTER_ISLOW;
                        break;
                    }
            }

            // The Hashtable indexer returns null for a missing pin, and Triggered skips a null
            // pin.
            filterPin[i] = (IOpenBELNONORVoltage)pins[pinname];

        }

    }

    public bool Triggered
    {
        get
        {
            // All conditions must hold: the first unmet one returns false. With RisingEdge(CLK)
            // and High(CS), a rising CLK while CS is low gives false.
            for (int i = 0; i <= filterCount; i++)
            {
                IOpenBELNONORVoltage pin = filterPin[i];

                if (pin != null)
                {
                    switch (filter[i])
                    {
                        case FILTER_FALLING_EDGE:
                            {
                                if (!pin.FallingEdge)
                                {
                                    return false;
                                }

                                break;
                            }

                        case FILTER_RISING_EDGE:
                            {
                                if (!pin.RisingEdge)
                                {
                                    return false;
                                }

                                break;
                            }

                        case FILTER_ISHIGH:
                            {
                                if (!pin.isHigh())
                                {
                                    return false;
                                }

                                break;
                            }

                        case FILTER_ISLOW:
                            {
                                if (!pin.isLow())
                                {
                                    return false;
                                }

                                break;
                            }
                    }
                }


            }

            return true;
        }
    }



}
}
