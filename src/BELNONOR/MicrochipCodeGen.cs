/*
 * Assembles one MPASM source with the external MPASMWIN tool and turns its hex and list output
 * into a ROM image, source/PC maps, a symbol table and assert data for the debugger. Build reuses
 * a hex file newer than the source. Otherwise it deletes the hex, runs the assembler hidden and
 * judges success by whether the hex exists afterwards, listing the .err lines if not. loadHexFile
 * fills rom, both maps, symbol2Address and assertsInfo, clears viewers and wraps the maps in a
 * DirectMap. AttachDebugee then loads rom into the debugee and builds the views from that shared
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BELNONOR.Core;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Drawing;
using System.CodeDom.Compiler;
using System.IO;
using com.solvaria;
using DebugViewer;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS;

namespace BELNONOR
{
    public class MicrochipCodeGen : CodeGenSheet
    {
        private String name;
        private Panel editor = null;
        private ToolStrip toolbar = null;
        private TabControl tabViews = null;
        /// <summary>
        /// src2pc is indexed by source line and pc2src by program counter; both are filled from the
        /// .lst file.
        /// </summary>
        protected int[] src2pc;
        protected int[] pc2src;
        protected DateTime lastHexWritten;
        protected int[] rom;
        protected Microsoft.VisualBasic.Collection assertsInfo;
        protected string targetLst;
        /// <summary>
        /// A null value means the next AttachDebugee must build the views again.
        /// </summary>
        protected Microsoft.VisualBasic.Collection viewers;
        protected Hashtable symbol2Address;
        protected IDebugSourceInfoProvider provider;
        protected com.solvaria.interfaces.IopenBELNONORProperty ptyTargetDevice;
        /// <summary>
        /// Leaves editor and DesignFile unset, so getEditor and getRuntime return null for sheets
        /// made this way.
        /// </summary>
        public MicrochipCodeGen(BELNONOR.Core.BELNONORProjectX parent)
            : base(parent)
        {


        }
        public MicrochipCodeGen(BELNONOR.Core.BELNONORProjectX parent, Uri filename)
            : base(parent)
        {
            DesignFile = filename;
            toolbar = new ToolStrip();
            editor = new Panel();
            editor.Dock = DockStyle.Fill;
            editor.BackColor = Color.White;
            ptySheetProperties = new BELNONOR.Core.Properties(BELNONORApp);
            myIProperties = ptySheetProperties;
            this.AddTitle(editor);
        }




        /// <summary>
        /// Uses the default path when no setting, or an empty one, is saved. If that file is
        /// missing, it tries the "Program Files (x86)" form of any path containing "Program Files".
        /// Returns "" when neither file exists.
        /// </summary>
        public static String MPASMLocation  //note this is wrong refactor, its really the location of MPASMWIN.exe
        {
            get
            {
                String location = Microsoft.VisualBasic.Interaction.GetSetting("BELNONOR.NET", "MicrochipGen", "MPASMLocation", @"C:\Program Files\Microchip\MPASM Suite\MPASMWIN.exe");
                if (location == "") {
                    location = @"C:\Program Files\Microchip\MPASM Suite\MPASMWIN.exe";
                }
                if (System.IO.File.Exists(location))
                {
                    return location;
                }
                else
                {
                    if (location.Contains("Program Files")) // 64bit Windows
                    {
                        String s2 = location.Replace("Program Files", "Program Files (x86)");
                        if (System.IO.File.Exists(s2))
                        {
                            return s2;
                        }
                    }
                    return "";
                }
            }
            set
            {
                Microsoft.VisualBasic.Interaction.SaveSetting("BELNONOR.NET", "MicrochipGen", "MPASMLocation", value);
            }
        }
        public override Boolean isSourceLevelProject()
        {
            return false;
        }


        public override IDebugSourceInfoProvider DebugProvider()
        {
            return provider;
        }

        /// <summary>
        /// Starts a new collection on each call; the symbol, watch and unit-test views get
        /// symbol2Address and assertsInfo as loaded by the last loadHexFile.
        /// </summary>
        protected virtual void createViews(IDebugee debugee, ISourceViewer source)
        {
            viewers = new Microsoft.VisualBasic.Collection();
            viewers.Add(new SymbolicMemoryView(debugee, symbol2Address));
            viewers.Add(new DynamicMemoryView(debugee));
            viewers.Add(new EEPROMMemoryView(debugee));
            viewers.Add(new WatchMemoryView(debugee, symbol2Address, null));
            viewers.Add(new StopWatchView(debugee));
            viewers.Add(new UnitTestMemoryView(debugee, assertsInfo));
            viewers.Add(new DeviceInfoView(debugee));
        }



        /// <summary>
        /// rom must already be set. Views are built only while viewers is null, so reattaching
        /// reuses them. A view that fails to attach is skipped so the rest still attach, and
        /// asserts are created only after all views are in.
        /// </summary>
        public override void AttachDebugee(IDebugee debugee, DebugViewCtrl debugViewer, ISourceViewer source)
        {
            debugee.setROM(rom, 0, rom.Length);
            if (viewers == null)
            {
                createViews(debugee, source);
            }
            debugViewer.SuspendLayout();
            foreach (IDebugView view in viewers)
            {
                try
                {
                    debugViewer.attachView(view);
                }
                catch (Exception ex)
                {
                }
            }
            debugee.Asserts = debugViewer.createAsserts();

            debugViewer.ResumeLayout();
        }


        /// <summary>
        /// viewers[0] must be an ErrorListView and params[0] must hold the device name, which is
        /// passed to MPASM as /p. Only files[0] is assembled. The .asm extension is matched in any
        /// case; the .hex, .lst and .err names keep the source's path and base name.
        /// </summary>
        public override bool Build(List<string> files, string main, IDebugView[] viewers, object[] @params)
        {
            ErrorListView errlist = (ErrorListView)viewers[0];
            string mpaSrc = files[0];
            string targetHex = "";
            // This local hides the targetLst field, which Build leaves untouched.
            string targetLst = "";
            string targetErrors = "";
            string portParam = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(@params[0]);
            // For any other extension the target names stay empty, so after the assembler runs,
            // the hex check fails and the list reports a missing error file.
            if (mpaSrc.EndsWith(".asm", StringComparison.OrdinalIgnoreCase))
            {
                string stem = stripExtension(mpaSrc);
                targetHex = stem + ".hex";
                targetLst = stem + ".lst";
                targetErrors = stem + ".err";

                if (System.IO.File.Exists(targetHex))
                {
                    DateTime hextime = System.IO.File.GetLastWriteTime(targetHex);
                    // CompareTo gives 1 only when the hex is strictly newer. An older or equally
                    // old hex is deleted, so a hex found after the shell call can only come from
                    // this run.
                    if (hextime.CompareTo(System.IO.File.GetLastWriteTime(mpaSrc)) == 1)
                    {
                        return loadHexFile(targetHex, portParam);

                    }
                    else
                    {
                        System.IO.File.Delete(targetHex);
                    }

                }
                String mpasmLocation = MPASMLocation;
                if (mpasmLocation == "") //Note this is wrong MPASMLOcation is the location of mpasmwin.exe i.e. its misnomer
                {
                    // After this message, or the missing-source one, execution still reaches the
                    // hex check below, which fails and reports the error file.
                    Microsoft.VisualBasic.Interaction.MsgBox("Microchip MPASM Not found - " + MPASMLocation);
                }
                else if (!System.IO.File.Exists(mpaSrc))
                {
                    Microsoft.VisualBasic.Interaction.MsgBox("SourceFile not found - " + mpaSrc);
                }
                else
                {
                    // Runs hidden and waits up to 25000 milliseconds for the assembler.
                    Microsoft.VisualBasic.Interaction.Shell("\"" + mpasmLocation + "\" /q /p" + portParam + "   \"" + mpaSrc + "\"", Microsoft.VisualBasic.AppWinStyle.Hide, true, 25000);
                }
            }
            else
            {
                Microsoft.VisualBasic.Interaction.Shell("\"" + MPASMLocation + "\" /q /p" + portParam + "   \"" + mpaSrc + "\"", Microsoft.VisualBasic.AppWinStyle.Hide, true, 25000);
            }

            if (!System.IO.File.Exists(targetHex))
            {
                errlist.ShowErrors(parseErrors(mpaSrc, targetErrors), null);
                return false;
            }
            else
            {
                if (loadHexFile(targetHex, portParam))
                {
                    errlist.ShowErrors(null, null);
                    return true;

                }
                else
                {
                    errlist.ShowErrors(parseError("Unknown Error Loading Hex File. Check Internet connection"), null);
                    return false;
                }
            }
        }


        /// <summary>
        /// Cuts at the last dot: "prog.asm" gives "prog", and a name with no dot comes back
        /// unchanged.
        /// </summary>
        protected static string stripExtension(string filename)
        {
            int lastDot = filename.LastIndexOf(".");
            if (lastDot >= 0)
            {
                return filename.Substring(0, lastDot);
            }
            else
            {
                return filename;
            }
        }

        /// <summary>
        /// The .hex, .lst and .asm files share the target's stem. If ReadRemoteHEX gives null, rom
        /// stays null, the other state is left as it was, and the method returns false.
        /// </summary>
        protected bool loadHexFile(String target, string targetDevice)
        {
            target = stripExtension(target);

            var hexfile = target + ".hex";
            var lstfile = target + ".lst";
            var srcfile = target + ".asm";
            MPLABFileReader hex = new MPLABFileReader();
            rom = MPLABFileReader.ReadRemoteHEX(hexfile, targetDevice, BELNONORApp.Licenses,BELNONORApp.Token);
            if (rom == null)
            {
                return false;
            }
            src2pc = new int[50001];
            pc2src = new int[rom.Length * 2 + 1];
            symbol2Address = new Hashtable();
            assertsInfo = new Microsoft.VisualBasic.Collection();
            hex.loadDebugData(lstfile, ref pc2src, ref src2pc, symbol2Address, assertsInfo, true);
            // Clearing viewers makes the next AttachDebugee rebuild them around the new symbols
            // and asserts.
            viewers = null;
            provider = new DirectMap(src2pc, pc2src, srcfile);
            return true;
        }

        /// <summary>
        /// Each error file line becomes one error at the line getLine finds; when no error file
        /// exists, a single error names the expected path.
        /// </summary>
        private CompilerErrorCollection parseErrors(String srcFile, String errorFile)
        {
            CompilerErrorCollection list = new CompilerErrorCollection();
            if (!System.IO.File.Exists(errorFile))
            {
                CompilerError err = new CompilerError(srcFile, 0, 1, 1.ToString(), "expected error file - " + errorFile);
                list.Add(err);
            }
            else
            {
                String[] lines = System.IO.File.ReadAllLines(errorFile);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    CompilerError err = new CompilerError(srcFile, getLine(line), 1, 1.ToString(), line);
                    list.Add(err);
                }
            }
            return list;
        }
        private CompilerErrorCollection parseError(String errmsg)
        {
            CompilerErrorCollection list = new CompilerErrorCollection();
            CompilerError err = new CompilerError("", 0, 0, "0", errmsg);
            list.Add(err);
            return list;
        }
        /// <summary>
        /// Reads the token between the last space before " : " and " : " with Val, which gives 0
        /// for text: "Error prog.asm 42 : msg" gives 42. It returns 0 when " : " is missing or at
        /// position 0, or when no space is found after position 0.
        /// </summary>
        private int getLine(string line)
        {
            int idx = line.IndexOf(" : ");
            if (idx > 0)
            {
                int start = line.LastIndexOf(" ", idx - 1);
                if (start > 0)
                {
                    start = start + 1;
                    return (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((line.Substring(start, idx - start))));
                }
            }
            return 0;
        }

        public override string getTreeImage
        {
            get
            {
                return "MCH";
            }
        }

        public override String SheetType
        {
            get
            {
                return CodeGenSheet.DESIGN_SHEET_TYPE_MICROCHIP_GEN;
            }
        }
        public override int getDefaultViewSlot()
        {
            return 2;
        }






        public override Panel getEditor()
        {
            return editor;
        }



        public override Panel getRuntime()
        {
            return editor;
        }
        public override string Extension
        {
            get
            {
                return ".MCH";
            }
        }
        /// <summary>
        /// No sheet settings are saved, only an empty element.
        /// </summary>
        public override string ToXml(bool snapShot)
        {
            return "<microchip>\r\n" +

                "</microchip>\r\n";
        }

        /// <summary>
        /// Maps a single source through the two arrays; sourceName is ignored and every PC reports
        /// the same file.
        /// </summary>
        public class DirectMap : IDebugSourceInfoProvider
        {
            private int[] src2pc;
            private int[] pc2src;
            private string filename;
            public DirectMap(int[] src2pc, int[] pc2src, String filename)
            {
                this.src2pc = src2pc;
                this.pc2src = pc2src;
                this.filename = filename;


            }
            public int PCFromSource(string sourceName, int sourceLine)
            {
                // A line outside src2pc throws IndexOutOfRangeException.
                return src2pc[sourceLine];
            }

            public string SourceFileFromPC(int pc)
            {
                return filename;
            }

            public int SourceLineFromPC(int pc)
            {
                // A PC past the end of pc2src gives -1.
                if (pc < pc2src.Length)
                {
                    return pc2src[pc];
                }
                else
                {
                    return -1;
                }
            }

            public string getDebugXML()
            {
                return "";
            }

            /// <summary>
            /// Nothing is tracked here; each read returns a new, empty array or table.
            /// </summary>
            public int[] AllSourceLinePC
            {
                get
                {
                    return new int[] { };
                }
            }

            public Object SymbolTable
            {
                get
                {
                    return new Hashtable();
                }
            }
        }


    }
}
