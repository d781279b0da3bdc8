/*
 * Loads program and debug data for PIC microcontrollers. ReadRemoteHEX passes the text of a HEX
 * file to a converter and returns its program array. loadDebugData reads an assembler listing in
 * two passes. The first pass runs up to the "SYMBOL TABLE" heading and builds the address-to-line
 * and line-to-address maps and the assertion list, and it adds a fixed register table when it sees
 * a "LIST P=" line. The second pass reads name and hex value pairs until "MEMORY USAGE MAP".
 * decode turns base64 text into a gzip-decompressed ArrayList through a binder that limits which
 * types may be created.
 */
using System;
using System.Collections;
using System.IO;
using AppEngine;
using Ionic.Zlib;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Services.Protocols;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Holds no instance state, so one instance can be reused for several listing files. Each call
    /// writes only into the maps and collections passed to it.
    /// </summary>
    public class MPLABFileReader
    {
        public MPLABFileReader()
        {

        }
        /// <summary>
        /// Returns null when the converter reports any result other than 1. Otherwise it returns
        /// the converter's Program array, which the converter fills as a side effect of ConvertHEX.
        /// </summary>
        public static int[] ReadRemoteHEX(string filename, string device, string licenses, string token)
        {
            HEXReaderService converter = new HEXReaderService();

            //Read the file as string
            string hexFileBody = File.ReadAllText(filename);
            // The whole file is sent as one string, along with the token and license text. The
            // last argument is passed as null.
            int ret = converter.ConvertHEX(hexFileBody, token, licenses, null);

            if (ret == 1) 
            {
                return converter.Program;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Base64 text is decoded to bytes, which are read as a gzip stream and deserialized as one
        /// ArrayList. The cast throws if the root object is of another type.
        /// </summary>
        private static ArrayList decode(string b64)
        {
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(b64));
            GZipStream decompressor = new GZipStream(ms, CompressionMode.Decompress);
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder must be set before Deserialize, because it is asked for every type named
            // in the stream.
            formatter.Binder = new SystemTypesBinder();
            ArrayList a = (ArrayList)formatter.Deserialize(decompressor);
            // The gzip stream is closed before the memory stream it wraps.
            decompressor.Close();
            ms.Close();
            return a;
        }

        /// <summary>
        /// Resolves each serialized type by its assembly-qualified name and accepts it only if it
        /// lives in the same assembly as System.Object. Any other type, or a name that does not
        /// resolve, throws SerializationException and stops the whole deserialization.
        /// </summary>
        private sealed class SystemTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes a missing type come back as null instead of throwing, so the
                // check below handles both cases with one message.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || type.Assembly != typeof(object).Assembly)
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }
        }

        /// <summary>
        /// A record of one assertion found in the listing: a program address, a kind such as "PRE",
        /// "POST", "ASSERT", "STACKCHECK" or "UNITTEST", and a value string. Only Value can be
        /// changed after construction.
        /// </summary>
        private class Assert : IDebugAssert
        {
            private int pc_;
            private string name_;
            private string value_;

            public Assert(int pc, string name, string value)
            {
                pc_ = pc;
                name_ = name;
                value_ = value;
            }

            public void clear()
            {
            }

            public int address()
            {
                return pc_;
            }

            public string name()
            {
                return name_;
            }


            public void addChild(IDebugAssert child)
            {
            }

            /// <summary>
            /// Returns false for every debugee, whatever the stored kind or value.
            /// </summary>
            public bool assert_(IDebugee debugee)
            {
                return false;
            }


            public string Value
            {
                get
                {
                    return value_;
                }
                set
                {
                    value_ = value;
                }
            }
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException if the name is already present, so each name can
        /// be added only once per table.
        /// </summary>
        private void addSymbol(Hashtable symbol2Address, int value, string name)
        {
            symbol2Address.Add(name, value);
        }
        /// <summary>
        /// The names and addresses are fixed, so every "LIST P=" line adds the same set. Keys are
        /// compared case-sensitively, so lookups must use the exact spelling here, for example
        /// "portE" but "PortD".
        /// </summary>
        private void addProcessorSymbols(string processor, Hashtable symbol2Address)
        {
            addSymbol(symbol2Address, 0xfff, "TOSU");
            addSymbol(symbol2Address, 0xffe, "TOSH");
            addSymbol(symbol2Address, 0xffd, "TOSL");
            addSymbol(symbol2Address, 0xffc, "STKPTR");
            addSymbol(symbol2Address, 0xffb, "PCLATU");
            addSymbol(symbol2Address, 0xffa, "PCLATH");
            addSymbol(symbol2Address, 0xff9, "PCL");
            addSymbol(symbol2Address, 0xff8, "TBLPTRU");
            addSymbol(symbol2Address, 0xff7, "TBLPTRH");
            addSymbol(symbol2Address, 0xff6, "TBLPTRL");
            addSymbol(symbol2Address, 0xff5, "TABLAT");
            addSymbol(symbol2Address, 0xff4, "PRODH");
            addSymbol(symbol2Address, 0xff3, "PRODL");
            addSymbol(symbol2Address, 0xff2, "INTCON");
            // Several names share one address, such as INTCON and INTCON1 at 0xff2. These are
            // separate keys, so each can be looked up on its own.
            addSymbol(symbol2Address, 0xff2, "INTCON1");
            addSymbol(symbol2Address, 0xff1, "INTCON2");
            addSymbol(symbol2Address, 0xff0, "INTCON3");
            addSymbol(symbol2Address, 0xfef, "INDF0");
            addSymbol(symbol2Address, 0xfef, "INDF");
            addSymbol(symbol2Address, 0xfee, "POSTINC0");
            addSymbol(symbol2Address, 0xfed, "POSTDEC0");
            addSymbol(symbol2Address, 0xfec, "PREINC0");
            addSymbol(symbol2Address, 0xfeb, "PLUSW0");
            addSymbol(symbol2Address, 0xfea, "FSR0H");
            addSymbol(symbol2Address, 0xfe9, "FSR0L");
            addSymbol(symbol2Address, 0xfe9, "FSR");
            addSymbol(symbol2Address, 0xfe8, "WREG");
            addSymbol(symbol2Address, 0xfe7, "INDF1");
            addSymbol(symbol2Address, 0xfe6, "POSTINC1");
            addSymbol(symbol2Address, 0xfe5, "POSTDEC1");
            addSymbol(symbol2Address, 0xfe4, "PREINC1");
            addSymbol(symbol2Address, 0xfe3, "PLUSW1");
            addSymbol(symbol2Address, 0xfe2, "FSR1H");
            addSymbol(symbol2Address, 0xfe1, "FSR1L");
            addSymbol(symbol2Address, 0xfe0, "BSR");
            addSymbol(symbol2Address, 0xfdf, "INDF2");
            addSymbol(symbol2Address, 0xfde, "POSTINC2");
            addSymbol(symbol2Address, 0xfdd, "POSTDEC2");
            addSymbol(symbol2Address, 0xfdc, "PREINC2");
            addSymbol(symbol2Address, 0xfdb, "PLUSW2");
            addSymbol(symbol2Address, 0xfda, "FSR2H");
            addSymbol(symbol2Address, 0xfd9, "FSR2L");
            addSymbol(symbol2Address, 0xfd8, "STATUS");
            addSymbol(symbol2Address, 0xfd7, "TMR0H");
            addSymbol(symbol2Address, 0xfd6, "TMR0L");
            addSymbol(symbol2Address, 0xfd6, "TMR0");
            addSymbol(symbol2Address, 0xfd5, "T0CON");
            addSymbol(symbol2Address, 0xfd3, "OSCCON");
            addSymbol(symbol2Address, 0xfd2, "LVDCON");
            addSymbol(symbol2Address, 0xfd1, "WDTCON");
            addSymbol(symbol2Address, 0xfd0, "RCON");
            addSymbol(symbol2Address, 0xfcf, "TMR1H");
            addSymbol(symbol2Address, 0xfce, "TMR1L");
            addSymbol(symbol2Address, 0xfcd, "T1CON");
            addSymbol(symbol2Address, 0xfcc, "TMR2");
            addSymbol(symbol2Address, 0xfcb, "PR2");
            addSymbol(symbol2Address, 0xfca, "T2CON");
            addSymbol(symbol2Address, 0xfc9, "SSPBUF");
            addSymbol(symbol2Address, 0xfc8, "SSPADD");
            addSymbol(symbol2Address, 0xfc7, "SSPSTAT");
            addSymbol(symbol2Address, 0xfc6, "SSPCON1");
            addSymbol(symbol2Address, 0xfc5, "SSPCON2");
            addSymbol(symbol2Address, 0xfc4, "ADRESH");
            addSymbol(symbol2Address, 0xfc3, "ADRESL");
            addSymbol(symbol2Address, 0xfc2, "ADCON0");
            addSymbol(symbol2Address, 0xfc1, "ADCON1");
            addSymbol(symbol2Address, 0xfbf, "CCPR1H");
            addSymbol(symbol2Address, 0xfbe, "CCPR1L");
            addSymbol(symbol2Address, 0xfbd, "CCP1CON");
            addSymbol(symbol2Address, 0xfbc, "CCPR2H");
            addSymbol(symbol2Address, 0xfbb, "CCPR2L");
            addSymbol(symbol2Address, 0xfba, "CCP2CON");
            addSymbol(symbol2Address, 0xfb3, "TMR3H");
            addSymbol(symbol2Address, 0xfb2, "TMR3L");
            addSymbol(symbol2Address, 0xfb1, "T3CON");
            addSymbol(symbol2Address, 0xfaf, "SPBRG");
            addSymbol(symbol2Address, 0xfae, "RCREG");
            addSymbol(symbol2Address, 0xfad, "TXREG");
            addSymbol(symbol2Address, 0xfac, "TXSTA");
            addSymbol(symbol2Address, 0xfab, "RCSTA");
            addSymbol(symbol2Address, 0xfaa, "EEADRH");
            addSymbol(symbol2Address, 0xfa9, "EEADR");
            addSymbol(symbol2Address, 0xfa8, "EEDATA");
            addSymbol(symbol2Address, 0xfa7, "EECON2");
            addSymbol(symbol2Address, 0xfa6, "EECON1");
            addSymbol(symbol2Address, 0xfa2, "IPR2");
            addSymbol(symbol2Address, 0xfa1, "PIR2");
            addSymbol(symbol2Address, 0xfa0, "PIE2");
            addSymbol(symbol2Address, 0xf9f, "IPR1");
            addSymbol(symbol2Address, 0xf9e, "PIR1");
            addSymbol(symbol2Address, 0xf9d, "PIE1");
            addSymbol(symbol2Address, 0xf96, "TRISE");
            addSymbol(symbol2Address, 0xf95, "TRISD");
            addSymbol(symbol2Address, 0xf94, "TRISC");
            addSymbol(symbol2Address, 0xf93, "TRISB");
            addSymbol(symbol2Address, 0xf92, "TRISA");
            addSymbol(symbol2Address, 0xf8d, "LATE");
            addSymbol(symbol2Address, 0xf8c, "LATD");
            addSymbol(symbol2Address, 0xf8b, "LATC");
            addSymbol(symbol2Address, 0xf8a, "LATB");
            addSymbol(symbol2Address, 0xf89, "LATA");
            addSymbol(symbol2Address, 0xf84, "portE");
            addSymbol(symbol2Address, 0xf83, "PortD");
            addSymbol(symbol2Address, 0xf82, "portC");
            addSymbol(symbol2Address, 0xf81, "PortB");
            addSymbol(symbol2Address, 0xf80, "portA");
            addSymbol(symbol2Address, 0xfa5, "IPR3");
            addSymbol(symbol2Address, 0xfa4, "PIR3");
            addSymbol(symbol2Address, 0xfa3, "PIE3");
            addSymbol(symbol2Address, 0xf6f, "SPBRG2");
            addSymbol(symbol2Address, 0xf6e, "RCREG2");
            addSymbol(symbol2Address, 0xf6d, "TXREG2");
            addSymbol(symbol2Address, 0xf6c, "TXSTA2");
            addSymbol(symbol2Address, 0xf6b, "RCSTA2");
        }
        /// <summary>
        /// pc2src is indexed by program address and is never resized here, so the caller must size
        /// it to cover every address in the listing. src2pc grows as needed, and the new array is
        /// handed back through ref. In assembly mode, lines are keyed by the listing's own
        /// line-number column; otherwise they are keyed by the physical line count of the file.
        /// </summary>
        public void loadDebugData(string filename, ref int[] pc2src,  ref int[] src2pc, Hashtable symbol2Address, Collection asserts, Boolean assemSrc)
        {
            int lineNum = 0;
            int lastListFileLineNum = 0;
            int offset = 0;
            string assert = "";
            int stackCheck = -1;
            // Uses the Visual Basic numbered-file API. FreeFile supplies an unused file number,
            // which all later reads and both closes refer to.
            int f = Microsoft.VisualBasic.FileSystem.FreeFile();
            FileSystem.FileOpen(f, filename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
            try
            {
                while (!FileSystem.EOF(f))
                {
                    // lineNum is incremented before use, so the first physical line is 1.
                    String s = FileSystem.LineInput(f);
                    lineNum++;
                    // Empty lines are counted in lineNum but are otherwise skipped.
                    if (s != "")
                    {
                        int pc;
                        try
                        {
                            // The address starts in the first column (4 digits for 16F
                            // parts, 6 for 18F). A line too short or not hex there gives pc 0.
                            pc = picNumeric.Hex2Dec(s.Substring(0, 6).Trim());
                        }
                        catch (Exception ex)
                        {
                            pc = 0;
                        }
                        // The assertion text is reset for every line, so text from an earlier line
                        // is never used again.
                        assert = "";
                        try
                        {
                            // The assertion text is everything from the 29th character on,
                            // trimmed. Lines of 28 characters or fewer give empty text.
                            if (s.Length > 28)
                            {
                                assert = s.Substring(28).Trim();
                            }
                        }
                        catch (Exception ex)
                        {
                            assert = "";
                        }
                        // A "LIST P=" line adds the register table. Because of the else below,
                        // that line is not checked for assertions.
                        if (s.Contains("LIST P="))
                        {
                            string processor = s.Substring(s.IndexOf("=") + 1);
                            addProcessorSymbols(processor, symbol2Address);
                        }
                        else if (asserts != null && assert != "")
                        {
                            // The branches are tested in order and the first match wins. For
                            // example, "PRE_x;ASSERT TRUE" becomes a PRE entry, not an ASSERT
                            // entry. Unit-test markers count only on lines without "CALL".
                            if (assert.EndsWith(".UnitTest") && !s.Contains("CALL"))
                            {
                                asserts.Add(new Assert(pc, "UNITTEST", assert));
                            }
                            else if (assert.StartsWith("PRE_"))
                            {
                                // The prefix is removed, so "PRE_init" is stored as kind "PRE"
                                // with value "init". POST_ below removes five characters in the
                                // same way.
                                string name = assert.Substring(4);
                                asserts.Add(new Assert(pc, "PRE", name));
                            }
                            else if (assert.StartsWith("POST_"))
                            {
                                string name = assert.Substring(5);
                                asserts.Add(new Assert(pc, "POST", name));
                            }
                            else if (assert.Contains("Special ["))
                            {
                                // Val reads digits from just after the last "[" and stops at the
                                // first non-numeric character, so "Special [3]" gives 3. Text with
                                // no digits there gives 0.
                                stackCheck = (int)Math.Round(Conversion.Val(assert.Substring(assert.LastIndexOf("[") + 1)));
                                asserts.Add(new Assert(pc, "STACKCHECK", (stackCheck).ToString()));
                            }
                            else if (assert.EndsWith(";ASSERT TRUE"))
                            {
                                asserts.Add(new Assert(pc, "ASSERT", "TRUE"));
                            }
                            else if (assert.EndsWith(";ASSERT FALSE"))
                            {
                                asserts.Add(new Assert(pc, "ASSERT", "FALSE"));
                            }
                        }
                        // Only lines that start with a non-space character can map an address to a
                        // line.
                        if (!s.StartsWith(" "))
                        {

                            //      000036                       LINE                 35 00000         0x76DFFDF0
                            //012345678901234567890123456789012345678901234567890123456789

                            //01234567890123456789012345678
                            //000036    LINE            35
                            if (Microsoft.VisualBasic.CompilerServices.Versioned.IsNumeric(Microsoft.VisualBasic.Strings.Mid(s, 21, 5)))
                            {
                                // The numeric test above looks at 1-based columns 21–25, but the
                                // line number is read from columns 23–27.
                                int listFileLineNum = ((int)Math.Round(Conversion.Val(Microsoft.VisualBasic.Strings.Mid(s, 23, 5))));

                                string hex = s.Substring(0, 6).Trim();
                                // Source lines with no address in the first 6 columns are left
                                // out of both maps.
                                if (hex != "")
                                {
                                    pc = picNumeric.Hex2Dec(hex);
                                    if (listFileLineNum < lastListFileLineNum) offset += 0x10000;
                                    lastListFileLineNum = listFileLineNum;
                                    // The index that will be written decides how far src2pc must
                                    // grow.
                                    while ((assemSrc ? listFileLineNum : lineNum) >= src2pc.Length)
                                    {
                                        // CopyArray keeps the old contents. Growing to twice the
                                        // length plus one takes a zero-length array to 1, then 3,
                                        // then 7 entries.
                                        src2pc = (int[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(src2pc, new int[2 * src2pc.Length + 1]);
                                    }

                                    //debug of assembly
                                    if (assemSrc)
                                    {
                                        // A later listing line at the same pc replaces the earlier
                                        // line number in pc2src.
                                        pc2src[pc] = offset + listFileLineNum;
                                        src2pc[listFileLineNum] = pc;
                                    }
                                    else //debug of C program
                                    {
                                        // In this mode the key is the physical line count, so the
                                        // line-number column is used only for the offset
                                        // bookkeeping above.
                                        pc2src[pc] = lineNum;
                                        src2pc[lineNum] = pc;
                                    }
                                }
                            }
                        }
                        // The heading line is processed like any other line before the first pass
                        // stops. The second pass then starts on the next line.
                        if (Strings.Mid(s, 1, 12) == "SYMBOL TABLE")
                        {
                            break;
                        }
                    }
                }
                //symbol_table Name Addr Value Type Link
                while (!FileSystem.EOF(f))
                {
                    string s = FileSystem.LineInput(f);
                    // Reading ends at the memory map heading, or at end of file if the heading
                    // never appears.
                    if (Strings.Left(s, 16) == "MEMORY USAGE MAP")
                    {
                        break;
                    }
                    else if (checked(1 + Strings.Len(Strings.Trim(Strings.Left(s, 34)))) == Strings.InStr(s, " ") && s != "")
                    {
                        // The entry is accepted only when the first space in the line comes right
                        // after the trimmed name in the first 34 characters. So the name must
                        // start in column 1 and contain no spaces. Indented lines and blank lines
                        // are rejected.
                        string sn = Strings.Trim(Strings.Left(s, 34));
                        // Columns 35–42 are read as hex through the "&H" prefix, so "0000003C"
                        // gives 60.
                        int sv = ((int)Math.Round(Conversion.Val("&H" + Strings.Mid(s, 35, 8))));
                        // The first value stored for a name is kept. Names already added from the
                        // register table are not replaced by the listing's own symbol table.
                        if (!symbol2Address.Contains(sn))
                        {
                            symbol2Address.Add(sn, sv);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends both passes and is not passed on. The maps, the assertion
                // list and the symbol table keep whatever was added before the failure.
                FileSystem.FileClose(f);
            }
            FileSystem.FileClose(f);
        }

    }
}
