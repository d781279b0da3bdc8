/*
 * Base class for one source file shown in an editor panel within a project. The file's location is
 * a base directory, or the application temp directory when there is none, joined with a relative
 * path. The constructor loads the file into a text editor, and save writes it back unless the file
 * is marked read-only. The class also links the editor to a debugger: breakpoint edits arrive
 * through breakpointsChanged, which turns source lines into program-counter addresses using the
 * project's debug provider and sets or clears them on the debuggee. The lines last sent are kept,
 * so later edits are applied as differences and attachDebugee can replay them.
 */
using static BELNONOR.BELNONORCore;
using DebugViewer;
using System;
using com.solvaria.interfaces;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR {
    /**
     * <summary>Represents a differenct source editor</summary>
     */
    abstract public class SourceEditor : IBreakpointChangedListener
    {
        /// <summary>
        /// Project that owns this editor; the debug provider, the debuggee, the error list and the
        /// current-editor selection are all reached through it.
        /// </summary>
        protected SourceProjectSheet parentProject;
        /// <summary>
        /// Directory the relative path is resolved against; null means the application temp
        /// directory. save may replace it with a different project directory.
        /// </summary>
        protected Uri @base;
        protected string designFileRelative;
        protected Panel editor;
        protected ToolStrip toolBar;
        protected Hashtable symbol2Address;
        protected BELNONOR.Languages.AnyEditor.BELNONOREditor textEdit;
        /// <summary>
        /// Last write time seen by FileChanged; it starts at the default DateTime value.
        /// </summary>
        private DateTime lastWritten;
        /// <summary>
        /// Lines whose breakpoints were last sent to the debuggee, in the provider's order.
        /// previousBreakpointLookup holds the same lines as string keys for fast lookup, and the
        /// two are always replaced together.
        /// </summary>
        protected int[] previousBreakpoints;
        protected Hashtable previousBreakpointLookup;

        /**
         * <summary>The language of the source file.</summary>
         */
        public abstract string Language { get; }

        /**
         * <summary>Speciial Method for classes like Serial Monitor</summary>
         */
        public virtual void AddComponent(string className) {
        }

        /// <summary>
        /// Drops the first character, so "$name" gives "name". Null or empty input gives an empty
        /// string instead of throwing.
        /// </summary>
        protected string StripPrefix(string v)
        {
            string functionReturnValue = "";
            if (string.IsNullOrEmpty(v)) {
                functionReturnValue = "";
            } else {
                functionReturnValue = v.Substring(1);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Maps a language name to a file extension by exact, case-sensitive match. ARDUINO and
        /// DROIDINO share .java, and any other name, including null, gives an empty string.
        /// </summary>
        public static string FileExtension(string language) {
            switch (language) {
                case "ARDUINO":
                case "DROIDINO":
                    return ".java";
                case "MPASM":
                    return ".asm";
                case "SKETCH":
                    return ".ino";
                default:
                    return "";
            }
        }

        public IDebugSourceInfoProvider DebugProvider
        {
            get
            {
                return this.parentProject.DebugProvider;
            }
        }

        public IDebugee Debugee
        {
            get
            {
                return this.parentProject.Debugee;
            }
        }

        /**
         * <summary>Rename the source file to the specified name</summary>
         * <param name = "newName">Filename to rename editor to </param>
         */
        public bool rename(string newName)
        {
            try {
                Uri old = SourceURI;
                string oldName = this.getDisplayName();
                string oldRelative = this.designFileRelative;
                // Every occurrence of the old display name in the relative path is replaced, so
                // "src/blink.ino" renamed to "led.ino" becomes "src/led.ino". SourceURI then
                // reflects the new path.
                this.designFileRelative = this.designFileRelative.Replace(oldName, newName);
                Uri newFile = SourceURI;
                // The URI is computed both before and after the path change, so the file is moved
                // from the old location to the new one. If the move fails, designFileRelative is
                // restored and the method returns false.
                try {
                    FileSystem.Rename(old.LocalPath, newFile.LocalPath);
                } catch {
                    this.designFileRelative = oldRelative;
                    throw;
                }
                // The project is updated only after the file move has succeeded.
                parentProject.update(this);
                return true;
            } catch (Exception e) {
                ProjectData.SetProjectError(e);
                Exception ex = e;
                ProjectData.ClearProjectError();
                return false;
            }
        }

        public string getDisplayName()
        {
            string functionReturnValue = null;
            Uri fileName = SourceURI;
            // The last URI segment is unescaped, so ".../My%20Sketch.ino" gives "My Sketch.ino".
            functionReturnValue = Uri.UnescapeDataString(fileName.Segments[fileName.Segments.Length-1]);
            return functionReturnValue;
        }

        public virtual void CleanBeforeSave()
        {
        }

        /**
         * <summary>Save editor information to disk </summary>
         */
        public virtual void save(Uri projectDirectory)
        {
            // A read-only file is never written, and CleanBeforeSave runs just before each write.
            if (!this.readonlyFile) {
                CleanBeforeSave();
                // With no base yet, the given project directory becomes the base; if that is null
                // too, nothing is saved. A project directory whose local path differs (exact,
                // case-sensitive comparison) replaces the base, so the file is written under the
                // new directory at the same relative path: base C:\a\ and directory C:\b\ write
                // C:\b\sketch.ino.
                if (@base == null) {
                    if (projectDirectory != null) {
                        @base = projectDirectory;
                    } else {
                        return;
                    }
                } else if (projectDirectory != null    && !(Operators.CompareString(projectDirectory.LocalPath, @base.LocalPath, false) == 0)) {
                    @base = projectDirectory;
                }
                textEdit.SaveFile(SourceURI.LocalPath);
            }
        }

        public SourceEditor(
            SourceProjectSheet project, Uri @base, string relativeFilename)
        {
            parentProject = project;
            this.designFileRelative = relativeFilename;
            this.@base = @base;
            // The file is writable when it has no base or lives in the temp directory. Otherwise
            // it is read-only unless its base's local path exactly matches the solution directory,
            // compared case-sensitively.
            if (@base == null) {
                readonlyFile = false;
            } else if (@base == BELNONORApp.TempDirectory) {
                readonlyFile = false;
            } else {
                readonlyFile = !(Operators.CompareString(@base.LocalPath, project.Solution.SolutionDirectory.LocalPath, false) == 0);
            }
            this.toolBar = new ToolStrip();
            this.editor = new Panel();
            textEdit = new BELNONOR.Languages.AnyEditor.BELNONOREditor();
            // The editor is linked back to this object and registered for breakpoint notifications
            // before the file is loaded.
            textEdit.Source = this;
            textEdit.SetBreakpointListener(this);
            editor.Dock = DockStyle.Fill;
            textEdit.Dock = DockStyle.Fill;
            textEdit.AllowDrop = true;
            textEdit.EditorSelected += new BELNONOR.Languages.AnyEditor.BELNONOREditor.EditorSelectedEventHandler(EditorSelected);
            editor.Controls.Add(textEdit);
            previousBreakpoints = new int[0];
            previousBreakpointLookup = new Hashtable();
            // A file that cannot be loaded is ignored, which leaves the editor empty.
            try {
                textEdit.LoadFile(SourceURI.LocalPath);
            } catch (Exception e) {
                ProjectData.SetProjectError(e);
                Exception ex = e;
                ProjectData.ClearProjectError();
            }
        }
        protected bool readonlyFile;

        internal bool ReadOnlySourceFile
        {
            get
            {
                return this.readonlyFile;
            }
            set
            {
                this.readonlyFile = value;
            }
        }

        protected bool FileChanged
        {
            get
            {
                // Each read compares the file's write time with the stored one and then stores the
                // new time, so a second read with no write in between returns false.
                DateTime thisWrite= System.IO. File.GetLastWriteTime(SourceURI.LocalPath);
                bool functionReturnValue = false;
                if (DateTime.Compare(this.lastWritten, thisWrite) == 0) {
                    functionReturnValue = false;
                } else {
                    this.lastWritten = thisWrite;
                    functionReturnValue = true;
                }
                return functionReturnValue;
            }
        }

        protected ErrorListView DebugMessages
        {
            get
            {
                return this.parentProject.DebugMessages;
            }
        }

        /**
         * <summary>The URI of the source file.</summary>
         */
        public Uri SourceURI
        {
            get
            {
                Uri functionReturnValue = null;
                if (this.@base == null) {
                    // Resolved by standard relative-URI rules, so the result depends on whether
                    // the base ends with a slash.
                    functionReturnValue = new Uri(BELNONORApp.TempDirectory, this.designFileRelative);
                } else {
                    functionReturnValue = new Uri(this.@base, this.designFileRelative);
                }
                return functionReturnValue;
            }
        }

        public string SourceName {
            // The setter discards its value; the name always comes from designFileRelative.
            get { return BELNONORCore.removePath(ref designFileRelative); }
            set {
            }
        }

        public virtual string BreakSourceName
        {
            get
            {
                return SourceURI.LocalPath;
            }
        }

        public virtual void doStep()
        {
            if (Debugee != null)
                Debugee.step();
        }

        private bool isSteppingOver;
        private int breakPoint;
        /// <summary>
        /// After a step-over halts, both temporary breakpoints set by doStepOver are removed; halts
        /// outside a step-over change nothing.
        /// </summary>
        public virtual void notifyHalt()
        {
            if (this.isSteppingOver) {
                Debugee.clearBreakpoint(this.breakPoint);
                Debugee.clearBreakpoint(this.breakPoint + 2);
                this.isSteppingOver = false;
            }
        }

        /**
         * <summary>Execute one step</summary>
         */
        public virtual void doStepOver()
        {
            if ((Debugee != null)) {
                isSteppingOver = true;
                // Temporary breakpoints go at PC+2 and PC+4, so PC 0x100 sets 0x102 and 0x104.
                // Execution then resumes until one of them is hit, and notifyHalt clears both.
                breakPoint = Debugee.PC + 2;
                Debugee.Breakpoint = breakPoint;
                Debugee.Breakpoint = (breakPoint + 2);
                Debugee.go();
            }
        }

        /**
         * <summary>Clear breakpoint information and current line in source file</summary>
         */
        public void ClearBreakpoints()
        {
            // -1 removes the current-line mark. Emptying the tracked lines makes the next
            // breakpointsChanged treat every breakpoint as new.
            textEdit.CurrentLine = -1;
            textEdit.ClearBreakpoints();
            previousBreakpoints = new int[0];
            previousBreakpointLookup = new Hashtable();
        }

        /**
         * <summary>The breakpoint information iin the source file has changed</summary>
         */
        public virtual void breakpointsChanged(IBreakpointProvider provider)
        {
            // Without a debug provider nothing is applied, and the tracked lines keep their old
            // values.
            IDebugSourceInfoProvider debugProvider = this.parentProject.DebugProvider;
            if ((debugProvider != null)) {
                int[] newBreakpoints = provider.GetBreakpoints("this filename.. ");
                Hashtable newLocations = new Hashtable();
                int i;
                int lastNew = (newBreakpoints.Length - 1);
                // Lines not in the previous set are added to the debuggee as addresses from
                // PCFromSource. The provider's list must not repeat a line, because Hashtable.Add
                // throws on a duplicate key.
                for (i = 0; (i <= lastNew); i++) {
                    int position = newBreakpoints[i];
                    newLocations.Add(Conversions.ToString(position), Conversions.ToString(position));
                    if ((!this.previousBreakpointLookup.ContainsKey(Conversions.ToString(position)) && Debugee != null)) {
                        Debugee.Breakpoint=(debugProvider.PCFromSource(
                            this.BreakSourceName, position));
                    }
                }
                int i1;
                int lastPrevious = (previousBreakpoints.Length - 1);
                for (i1 = 0; (i1 <= lastPrevious); i1++) {
                    int position = this.previousBreakpoints[i1];
                    if ((!newLocations.ContainsKey(Conversions.ToString(position)) && Debugee != null)) {
                        Debugee.clearBreakpoint(
                            debugProvider.PCFromSource(this.BreakSourceName, position));
                    }
                }
                // The tracked lines are updated even when no debuggee is attached, so
                // attachDebugee can install them later.
                previousBreakpoints = newBreakpoints;
                this.previousBreakpointLookup = newLocations;
            }
        }

        /**
         * <summary>Return a specified line in the current source file</summary>
         * <param name="line">The line number</param>
         * <returns>The specified line text </returns>
         */
        [System.Runtime.CompilerServices.IndexerName("LineText")]
        public string this[string line]
        {
            get
            {
                return textEdit.LineText(Conversions.ToInteger(line));
            }
        }

        public void setCurrentLine(int line)
        {
            textEdit.CurrentLine = line;
        }

        public void setCurrentCallingLine(int line)
        {
            textEdit.CurrentCaller= line;
        }

        /// <summary>
        /// Keeps the project's current editor in step with whichever text editor raised the
        /// selection event.
        /// </summary>
        private void EditorSelected(BELNONOR.Languages.AnyEditor.BELNONOREditor editor)
        {
            this.parentProject.CurrentEditor = editor;
        }

        /// <summary>
        /// A PC with no known source line (-1) leaves the current-line mark where it was.
        /// </summary>
        public void setCurrentLineToPC(int pc)
        {
            if (DebugProvider != null) {
                int line = DebugProvider.SourceLineFromPC(pc);
                if (line != -1) {
                    textEdit.CurrentLine = line;
                }
            }
        }

        /// <summary>
        /// Replays every tracked breakpoint line onto the newly attached debuggee, translated to
        /// addresses. This is how breakpoints set before attaching take effect.
        /// </summary>
        public virtual void attachDebugee(IDebugee debugee, DebugViewer.DebugViewCtrl debugViewer)
        {
            if ((DebugProvider != null)) {
                int i;
                int lastIndex = (previousBreakpoints.Length - 1);
                for (i = 0; (i <= lastIndex); i++) {
                    debugee.Breakpoint = DebugProvider.PCFromSource(this.BreakSourceName, previousBreakpoints [i]);
                }
            }
        }

        public virtual void detachDebugee(IDebugee debugee, DebugViewer.DebugViewCtrl debugViewer)
        {
            //Do nothing
        }
        public System.Windows.Forms.Panel getEditor()
        {
            return editor;
        }

        public BELNONOR.Languages.AnyEditor.BELNONOREditor TextEditor
        {
            get
            {
                return this.textEdit;
            }
        }

        public SourceProjectSheet SourceProject
        {
            get
            {
                return parentProject;
            }
        }
    }
}
