/*
 * Keeps assembler symbols in two Collections of picSymbol objects: one keyed by
 * picNumeric.createKey of the name, the other by "K" plus the decimal address. addSymbol fills
 * both, whether called directly or by parse from a comma-separated list. getAddress and
 * getAddressEndOfSymbol go from name to address, and getLabel goes from address to name. Failed
 * lookups return -1 or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VB = Microsoft.VisualBasic;

namespace belnonor.componentImpl.PICMICROS
{
    internal partial class picSymbolTable
    {
        private Collection mySymbolTable;
        private Collection myLookupTable;

        public picSymbolTable()
            : base()
        {
            mySymbolTable = new Collection();
            myLookupTable = new Collection();
        }

        /// <summary>
        /// For example, address 32 gives the key "K32".
        /// </summary>
        private string createAddressKey(ref int address)
        {
            return "K" + Conversions.ToString(address);
        }

        /// <summary>
        /// Reads the Address property through late binding. A missing name, or an address that
        /// cannot be converted to an integer, gives -1.
        /// </summary>
        public int getAddress(string symbol)
        {
            int functionReturnValue = default(int);

            try
            {
                functionReturnValue = Conversions.ToInteger(NewLateBinding.LateGet(mySymbolTable[picNumeric.createKey(symbol)], null, "address", new object[0], null, null, null));
            }
            catch (Exception e)
            {
                Exception sz = e;
                functionReturnValue = -1;

            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns the first symbol recorded for this address, or an empty string if there is none.
        /// </summary>
        public string getLabel(int address)
        {
            string functionReturnValue = default(string);

            try
            {
                functionReturnValue = Conversions.ToString(NewLateBinding.LateGet(myLookupTable[createAddressKey(ref address)], null, "symbol", new object[0], null, null, null));
            }
            catch (Exception e)
            {
                Exception erre = e;
                functionReturnValue = "";
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns the address of the first symbol, in insertion order, whose name ends with the
        /// given text, compared case-sensitively; e.g. "LOOP" matches "MAIN_LOOP". An empty
        /// argument matches the first symbol, and no match gives -1.
        /// </summary>
        public int getAddressEndOfSymbol(string symbol)
        {
            int functionReturnValue = default(int);

            int len = Strings.Len(symbol);
            foreach (picSymbol sym in mySymbolTable)
            {
                if (Operators.CompareString(Strings.Right(Conversions.ToString(sym.symbol), len), symbol, false) == 0)
                {
                    functionReturnValue = Conversions.ToInteger(sym.Address);
                    return functionReturnValue;
                }
            }
            functionReturnValue = -1;
            return functionReturnValue;
        }

        /// <summary>
        /// Records a symbol under its name and its address. The address is kept as given (hex text
        /// from a listing's symbol table, or a number); text is read as hex for the address lookup.
        /// A name or address already recorded keeps its first entry, so a listing that repeats a
        /// symbol loads without error.
        /// </summary>
        public void addSymbol(string symbol, ref object address)
        {
            picSymbol newSymbol = new picSymbol();
            newSymbol.symbol = symbol;
            newSymbol.Address = address;

            string key = picNumeric.createKey(symbol);
            if (!mySymbolTable.Contains(key))
            {
                mySymbolTable.Add(newSymbol, key);
            }

            int value;
            if (address is string)
            {
                value = picNumeric.Hex2Dec(Strings.Trim(Conversions.ToString(address)));
            }
            else
            {
                value = Conversions.ToInteger(address);
            }
            string addressKey = createAddressKey(ref value);
            // If the name was already present but the address is new, this indexes the new
            // picSymbol, not the one kept in mySymbolTable.
            if (!myLookupTable.Contains(addressKey))
            {
                myLookupTable.Add(newSymbol, addressKey);
            }
        }

        /// <summary>
        /// Name and numeric value pair handed out by listSymbols.
        /// </summary>
        public class SymbolData
        {
            public string Name;
            public int Value;

            public SymbolData(string name, int value)
            {
                Name = name;
                Value = value;
            }
        }

        /// <summary>
        /// Appends symbols in insertion order, converting each Address through its text with
        /// picNumeric.Hex2Dec.
        /// </summary>
        public void listSymbols(List<SymbolData> lst)
        {
            foreach (picSymbol symbol in mySymbolTable)
            {
                lst.Add(new SymbolData(Conversions.ToString(symbol.symbol), picNumeric.Hex2Dec(Conversions.ToString(symbol.Address))));
            }
        }

        /// <summary>
        /// True when no comma follows position oldplace.
        /// </summary>
        private bool islast(string map, int oldplace)
        {
            return Strings.InStr(oldplace + 1, map, ",", VB.CompareMethod.Binary) == 0;
        }

        /// <summary>
        /// Returns the text between oldplace and the next comma and moves oldplace onto that comma;
        /// e.g. "A,5," from 0 gives "A" with oldplace 2. With no comma left, it returns an empty
        /// string and sets oldplace to 0.
        /// </summary>
        private string getNext(string map, ref int place, ref int oldplace)
        {
            string functionReturnValue = default(string);
            functionReturnValue = "";
            place = Strings.InStr(oldplace + 1, map, ",", VB.CompareMethod.Binary);
            if ((place != 0))
            {
                functionReturnValue = Strings.Mid(map, oldplace + 1, place - oldplace - 1);
            }
            oldplace = place;
            return functionReturnValue;
        }

        /// <summary>
        /// Reads name,value pairs. "A,5,B,7," adds A = 5 and ends its first pass at oldplace 4,
        /// then adds B = 7 and stops because no comma follows position 8. Without the trailing
        /// comma, B's value text is empty and B is added as 0.
        /// </summary>
        public void parse(ref string parseMe)
        {
            int oldplace = default(int);
            int place = default(int);
            int value = default(int);
            do
            {
                string newSymb = getNext(parseMe, ref place, ref oldplace);

                value = (int)Math.Round(Conversion.Val(getNext(parseMe, ref place, ref oldplace)));

                object obj = value;
                addSymbol(newSymb, ref obj);
                value = Conversions.ToInteger(obj);

            } while (oldplace != 0 && islast(parseMe, oldplace) == false);
        }

        /// <summary>
        /// One "name : address" line per symbol, each ending in CR LF, in insertion order. The
        /// result is empty when the table is empty.
        /// </summary>
        public string toString_Renamed()
        {
            string functionReturnValue = "";
            foreach (picSymbol symbol in mySymbolTable)
            {
                functionReturnValue = functionReturnValue + Conversions.ToString(symbol.symbol) + " : " + Conversions.ToString(symbol.Address) + "\r\n";
            }
            return functionReturnValue;
        }
    }
}
