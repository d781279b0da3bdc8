/*
 * Builds a project by running a LornedexCompiler inside its own AppDomain, then gives the compiled
 * image and its source-to-PC mapping to the debugger. Build picks the root class from the file
 * list. It skips all work when a domain already exists and the file contents match the last build.
 * Otherwise it unloads any old domain, creates a LornedexCompilerPartition proxy in a new one and
 * calls Compile. On success the hex image becomes rom, and the assembly, class and allocation text
 * go to any matching views. The source-lookup members and createViews read from that same proxy,
 * so they depend on an earlier successful Build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BELNONOR.Core;
using System.Windows.Forms;
using System.Xml;
using System.CodeDom.Compiler;
using System.IO;
using com.solvaria.interfaces;
using DebugViewer;
using System.Reflection;

namespace BELNONOR
{
    /// <summary>
    /// Serves as its own debug source provider, so DebugProvider returns this, and every lookup
    /// goes through theLornedexCompiler rather than a DirectMap.
    /// </summary>
    public class LornedexCodeGen : MicrochipCodeGen, IDebugSourceInfoProvider
    {
        /// <summary>
        /// Chains to the one-argument base constructor, so filename is ignored and no DesignFile or
        /// editor panel is set up here.
        /// </summary>
        public LornedexCodeGen(BELNONORProjectX parent, Uri filename)
            : base(parent)
        {
            ram = new int[4096 + 1];
            srcKey = "";

        }
        /// <summary>
        /// Replaced on every real rebuild; the previous domain is unloaded before the new one is
        /// created.
        /// </summary>
        AppDomain theCompilerAppDomain;
        LornedexCompilerPartition theLornedexCompiler;
        private LornedexAssemblyView srcViewer;
        private int[] ram;
        /// <summary>
        /// Holds the concatenated file contents from the last Build; it is set to null after a
        /// failed compile so no later comparison can match.
        /// </summary>
        private string srcKey;

        public void download()
        {

        }

        public override Boolean isSourceLevelProject()
        {
            return true;
        }
        public override IDebugSourceInfoProvider DebugProvider()
        {
            return this;
        }

        /// <summary>
        /// Runs after base views are created and relies on Build having set theLornedexCompiler. The
        /// local variable view is created first because the stack trace view is given it.
        /// </summary>
        protected override void createViews(IDebugee debugee, ISourceViewer source)
        {
            base.createViews(debugee, source);

            viewers.Add(new StdOutputView(debugee, null, null));

            if (theLornedexCompiler.SymbolTable != null)
            {
                viewers.Add(new DebugViewer.LornedexPerformanceMonitor(debugee, assertsInfo, theLornedexCompiler.SymbolTable));
            }

            viewers.Add(new DebugViewer.LornedexDebugDocView(this, debugee, BELNONORApp.SolutionDirectory.LocalPath));
            var locals = new DebugViewer.LornedexLocalVariableView(this, debugee);
            viewers.Add(locals);
            viewers.Add(new DebugViewer.LornedexStackTraceView(this, debugee, source, locals));
        }

        /// <summary>
        /// Compares the concatenation of all file contents, in list order, with the stored key,
        /// then stores the new key, so each call changes state whatever it returns.
        /// </summary>
        private bool sourceUnChanged(List<String> files)
        {
            string thiskey = "";
            foreach (string aFile in files)
            {
                thiskey = thiskey + System.IO.File.ReadAllText(aFile);
            }
            var aresult = thiskey == srcKey;
            srcKey = thiskey;
            return aresult;
        }
        /// <summary>
        /// Views are found by type and the last match of each type wins; either view may be
        /// missing, and its result is then not shown.
        /// </summary>
        public override bool Build(List<string> files, string main, IDebugView[] viewers, object[] @params)
        {

            LornedexCompiledClassesView classMap = null;
            LornedexStatisticsView statistics = null;
            foreach (var aView in viewers)
            {
                if (aView is LornedexCompiledClassesView)
                {
                    classMap = (LornedexCompiledClassesView)aView;
                }
                if (aView is LornedexStatisticsView)
                {
                    statistics = (LornedexStatisticsView)aView;
                }
            }

            // Because & does not short-circuit, sourceUnChanged runs even on the first build and
            // records the key. Compilation is skipped only when a domain is loaded and the
            // contents are identical.
            if ((theCompilerAppDomain != null) & sourceUnChanged(files))
            {
                return true;
            }
            // The partition is created by the entry assembly's full name, so its type must live in
            // the assembly that started the process. The new domain resolves from the current
            // directory and reuses this domain's config file.
            String assemblyname = Assembly.GetEntryAssembly().FullName;
            AppDomainSetup appScope = new AppDomainSetup();
            appScope.ApplicationBase =
    "file:///" + System.Environment.CurrentDirectory;
            appScope.DisallowBindingRedirects = false;
            appScope.DisallowCodeDownload = true;
            appScope.ConfigurationFile =
    AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            if (theCompilerAppDomain != null)
            {
                // Unloading drops the previous compiler and its debug data; theLornedexCompiler is
                // reassigned right after, because calls through the old proxy fail once its domain
                // is gone.
                AppDomain.Unload(theCompilerAppDomain);
            }
            theCompilerAppDomain = AppDomain.CreateDomain("LornedexCompiler1", null, appScope);

            theLornedexCompiler = (LornedexCompilerPartition)
                theCompilerAppDomain.CreateInstanceAndUnwrap(
                    assemblyname,
                    typeof(LornedexCodeGen.LornedexCompilerPartition).FullName);
            // getMain may rewrite files[0]; the SDK folder passed is the lornedex folder under
            // AppData.
            if (theLornedexCompiler.Compile(Solution.SolutionDirectory.LocalPath, BELNONORCore.AppData + "/lornedex", getMain(files)))
            {
                rom = (int[])theLornedexCompiler.Hex.Clone();
                if (srcViewer != null)
                {
                    srcViewer.Source = theLornedexCompiler.Source;
                }

                if (classMap != null)
                {
                    classMap.ClassMap = theLornedexCompiler.ClassFiles;
                }

                if (statistics != null)
                {
                    statistics.Statistics = theLornedexCompiler.Allocation;
                }
                return true;
            }
            else
            {
                // The next Build then recompiles even when nothing changed, since a concatenation
                // of file text is never null.
                srcKey = null;
                return false;
            }
        }

        /// <summary>
        /// Finds the FRAME whose sourcePC equals the current PC; if another frame follows it, the
        /// debugee runs to that frame's sourcePC and is then resumed. For example, at PC 120 a
        /// matching frame followed by one with sourcePC 64 runs to 64. Exceptions are swallowed,
        /// and go is skipped if the failure comes first.
        /// </summary>
        public void doStepOut(IDebugee debugee)
        {
            try
            {
                String xmlmodel = getDebugXML();
                XmlDocument debugModel = new XmlDocument();
                debugModel.LoadXml(xmlmodel);
                int pc = debugee.PC;
                XmlNode currentFrame = debugModel.SelectSingleNode("//THREADS/THREAD/FRAME[@sourcePC=\"" + pc + "\" ] ");
                if (currentFrame != null && currentFrame.NextSibling != null)
                {
                    int nextPC = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(currentFrame.NextSibling.Attributes.GetNamedItem("sourcePC").Value);
                    debugee.runToNextSourceLine(nextPC);
                }

                debugee.go();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same frame lookup, but the target is the matched frame's own sourcePC, which equals the
        /// current PC, so at PC 120 it calls runToNextSourceLine(120) and then go.
        /// </summary>
        public void doStepOver(IDebugee debugee)
        {
            try
            {
                String xmlmodel = getDebugXML();
                XmlDocument debugModel = new XmlDocument();
                debugModel.LoadXml(xmlmodel);
                int pc = debugee.PC;
                XmlNode currentFrame = debugModel.SelectSingleNode("//THREADS/THREAD/FRAME[@sourcePC=\"" + pc + "\" ] ");
                if (currentFrame != null)
                {
                    int nextPC = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(currentFrame.Attributes.GetNamedItem("sourcePC").Value);
                    debugee.runToNextSourceLine(nextPC);
                }

                debugee.go();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// With a single file, the main class is that file's name without path or extension.
        /// files[0] is overwritten with whatever removePath leaves in its ref argument. With
        /// several files, the first one that contains "extends LornedexRunnable" (spaces ignored) is
        /// chosen. Returns "" if none does.
        /// </summary>
        private String getMain(List<String> files)
        {
            if (files.Count == 1)
            {
                String aFile = files[0];
                String filenameonly = BELNONORCore.removePath(ref aFile);
                files[0] = aFile;
                return Utilities.removeExtension(ref filenameonly);
            }
            foreach (string fname in files)
            {
                // Only spaces are removed, so any number of spaces between the words still
                // matches, but a tab or line break between them does not.
                if (System.IO.File.ReadAllText(fname).Replace(" ", "").Contains("extendsLornedexRunnable"))
                {
                    String aFile = fname;
                    String filenameonly = BELNONORCore.removePath(ref aFile);
                    return Utilities.removeExtension(ref filenameonly);
                }
            }
            return "";
        }

        public override string Extension
        {
            get
            {
                return ".MUV";
            }
        }

        public override string getTreeImage
        {
            get
            {
                return "MUV";
            }
        }

        public override String SheetType
        {
            get
            {
                return CodeGenSheet.DESIGN_SHEET_TYPE_LORNEDEX_GEN;
            }
        }
        public override int getDefaultViewSlot()
        {
            return 2;
        }

        public override Panel getEditor()
        {
            return null;
        }



        public override Panel getRuntime()
        {
            return null;
        }
        public override string ToXml(bool snapShot)
        {
            return "<lornedex/>";
        }


        public int[] AllSourceLinePC
        {
            get
            {
                return theLornedexCompiler.AllSourceLinePC;
            }
        }
        public string getDebugXML()
        {
            return null;
        }

        /// <summary>
        /// These lookups forward to the partition in the compiler domain, so theLornedexCompiler
        /// must have been set by Build first.
        /// </summary>
        public int PCFromSource(string sourceName, int sourceLine)
        {
            return theLornedexCompiler.PCFromSource(sourceName, sourceLine);
        }

        public string SourceFileFromPC(int pc)
        {
            return theLornedexCompiler.SourceFileFromPC(pc);
        }

        public int SourceLineFromPC(int pc)
        {
            return theLornedexCompiler.SourceLineFromPC(pc);
        }

        public Object SymbolTable
        {
            get
            {
                return null;
            }
        }

        
        /// <summary>
        /// Lives in the compiler domain; because it derives from MarshalByRefObject, callers hold a
        /// proxy and every member call crosses domains. It keeps the last compile's outputs and the
        /// last source location it resolved.
        /// </summary>
        public class LornedexCompilerPartition : MarshalByRefObject
        {
            private string theClassFiles;
            private string theAllocation;
            private string theClasses;
            private string theSymbolTable;
            private string theASM;
            private int[] thehex;
            private LornedexCompiler compiler;
            private int currentSourceLine;
            private string currentSourceFile;

            public LornedexCompilerPartition()
            {
                currentSourceFile = "";
            }
            public int[] Hex
            {
                get
                {
                    return thehex;
                }
            }
            public string Source
            {
                get
                {
                    return theASM;
                }
            }
            public string ClassFiles
            {
                get
                {
                    return theClassFiles;
                }
            }
            public string Allocation
            {
                get
                {
                    return theAllocation;
                }
            }

            /// <summary>
            /// thehex is cleared first, so the method returns true only when this call produced an
            /// image. The working directory is switched to the project and restored afterwards even
            /// when compilation throws, because the catch swallows the exception.
            /// </summary>
            public bool Compile(string projectDirectory, string lornedexSDK, string rootClassName)
            {
                thehex = null;
                String oldFolder = System.IO.Directory.GetCurrentDirectory();
                try
                {
                    projectDirectory = projectDirectory.Replace("\\", "/");
                    compiler = new LornedexCompiler();
                    // Member access binds tighter than +, so Replace only touches the literal:
                    // with projectDirectory P and lornedexSDK S, the classpath is
                    // "P;S/lib/lornedex-RIO.jar;".
                    String[] param = new String[]{ "-E", projectDirectory+";sdk/lib/lornedex-RIO.jar;".Replace("sdk",lornedexSDK),rootClassName };
                    System.IO.Directory.SetCurrentDirectory(projectDirectory);
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    thehex = compiler.Compile(param);
                    theASM = compiler.getProgramAsm();
                    theClassFiles = compiler.getClassesXml();
                    theAllocation = compiler.getAllocationXml();
                    theSymbolTable = compiler.getSymbolTable();

                }
                catch (Exception ex)
                {
                }

                System.IO.Directory.SetCurrentDirectory(oldFolder);


                return thehex != null;
            }

            public int[] AllSourceLinePC
            {
                get
                {
                    return compiler.getDebugger().getAllSourceLinePC();
                }
            }
            public string getDebugXML(int[] ram, int pc)
            {
                return compiler.getDebugger().generateModel(ram, pc, false);
            }

            /// <summary>
            /// Gives -1 when the debugger cannot map the file and line.
            /// </summary>
            public int PCFromSource(string sourceName, int sourceLine)
            {
                try
                {
                    return compiler.getDebugger().getPC(sourceName, sourceLine);
                }
                catch (Exception ex)
                {
                }
                return -1;
            }

            /// <summary>
            /// Everything before the last dot of the location, plus ".java", is the file, so
            /// "Blink.12" gives "Blink.java". An empty location, or one with no dot (Substring then
            /// throws), keeps the name from the previous call.
            /// </summary>
            public string SourceFileFromPC(int pc)
            {
                try
                {
                    string loc = compiler.getDebugger().getSourceLocation(pc);
                    if (loc != "")
                    {
                        currentSourceFile = loc.Substring(0, loc.LastIndexOf("."));
                        currentSourceFile = currentSourceFile + ".java";
                    }
                }
                catch (Exception ex)
                {
                }
                return currentSourceFile;
            }

            /// <summary>
            /// Parses the text after the last dot, so "Blink.12" gives 12. Text that is not a
            /// number throws inside the try and leaves the previous line.
            /// </summary>
            public int SourceLineFromPC(int pc)
            {
                try
                {
                    string loc = compiler.getDebugger().getSourceLocation(pc);
                    if (loc != "")
                    {
                        currentSourceLine = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(loc.Substring(loc.LastIndexOf(".") + 1));
                    }
                }
                catch (Exception ex)
                {
                }

                return currentSourceLine;
            }

            /// <summary>
            /// Builds a new Hashtable on every read from comma-separated name/address pairs:
            /// "a,10,b,20" gives a→"10" and b→"20". imax stops at the last complete pair, so an
            /// unpaired trailing item is dropped. A repeated name makes Add throw.
            /// </summary>
            public Hashtable SymbolTable
            {
                get
                {
                    Hashtable symbol2Address = new Hashtable();
                    string[] symbols = theSymbolTable.Split(","[0]);
                    int imax = symbols.Length - 2;
                    for (int i = 0; i <= imax; i = i + 2)
                    {
                        string name = symbols[i];
                        string loc = symbols[i + 1];
                        symbol2Address.Add(name, loc);
                    }

                    return symbol2Address;
                }
            }

        }
    }
}
