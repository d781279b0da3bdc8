/*
 * Edits MPASM assembly sources inside the project's source editor by giving its text control an
 * MPASM language built from the application data. It reads files that sit beside the source, found
 * by replacing ".asm" in the local path: a .hex output whose write time is tracked across checks,
 * and a .err file whose lines become compiler errors. Each error gets its line number from the
 * text just before " : ". Files ending in .LST count as debug-only listings and, like read-only
 * files, are not written on save.
 */
using BELNONOR.My;
using BELNONOR.Core;
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    #region MPASMEditor Class

    /// <summary>
    /// Source editor class for MPASM assembly files
    /// </summary>
    public class MPASMEditor : SourceEditor
    {
        public MPASMEditor(SourceProjectSheet project, System.Uri @base, string relativeFilename) : base(project, @base, relativeFilename)
        {
            this.textEdit.Language = new BELNONOR.Languages.MPASM.MPASM(BELNONORCore.AppData);
        }

        public override string Language
        {
            get
            {
                return "MPASM";
            }
        }

        #region Fields
        /// <summary>
        /// Starts at the default DateTime value, so the first HexChanged read normally reports a
        /// change.
        /// </summary>
        System.DateTime lastHexWritten;
        Collection assertsInfo;
        Collection viewers;
        #endregion
        #region Properties

        protected bool HexChanged
        {
            get
            {
                bool b;
                // Replace swaps every ".asm" in the path, not only the extension.
                System.DateTime t = System.IO.File.GetLastWriteTime(this.SourceURI.LocalPath.Replace(".asm", ".hex"));
                System.DateTime t1 = lastHexWritten;
                if (System.DateTime.Compare(t1, t) == 0)
                    b = false;
                else
                {
                    // Reading the property stores the new time, so a second read with no rebuild
                    // in between returns false.
                    this.lastHexWritten = t;
                    b = true;
                }
                return b;
            }
        }

        public bool isDebugOnly
        {
            get
            {
                bool b;
                try
                {
                    // Comparison is upper-cased, so ".lst" also matches; any failure reading the
                    // path yields false.
                    b = this.SourceURI.LocalPath.ToUpper().EndsWith(".LST");
                }
                catch (System.Exception _ex)
                {
                    b = false;
                }
                return b;
            }
        }
        #endregion

        #region Methods

        public bool build()
        {
            bool result = true;

            return result;
        }

        private int getLine(string line)
        {
            int result;
            int i = line.IndexOf(" : ");
            if (i > 0)
            {
                // Searches backwards from just before " : ", so for "main.asm 42 : Undefined" the
                // number starts after the space before "42", and Val turns "42" into 42.
                int p = line.LastIndexOf(" ", i - 1);
                if (p > 0)
                {
                    p = p + 1;
                    string x = line.Substring(p, i - p);
                    result = (int)System.Math.Round(Conversion.Val(x));
                }
                else
                    result = 0;
            }
            else
                result = 0;
            return result;
        }

        private System.CodeDom.Compiler.CompilerErrorCollection parseErrorMessage(string errorFile)
        {
            System.CodeDom.Compiler.CompilerErrorCollection cec = new System.CodeDom.Compiler.CompilerErrorCollection();
            string[] b = System.IO.File.ReadAllLines(this.SourceURI.LocalPath.Replace(".asm", ".err"));
            int n = 0;
            while (n < b.Length)
            {
                string error = b[n];
                System.CodeDom.Compiler.CompilerError err = new System.CodeDom.Compiler.CompilerError(SourceURI.LocalPath, getLine(error), 1, Conversion.Int(1).ToString(), error);
                cec.Add(err);
                n = n + 1;
            }
            return cec;
        }


        public override void detachDebugee(IDebugee debugee, DebugViewer.DebugViewCtrl debugViewer)
        {
            debugViewer.attachView(this.DebugMessages);
        }

        /// <summary>
        /// Saves the current contents of the source editor back to the file it originated from.
        /// </summary>
        public override void save(System.Uri projectDirectory)
        {
            // A project directory that differs from the stored base, compared case-sensitively,
            // replaces it before the text is written.
            if (!(readonlyFile | isDebugOnly))
            {
                if (base.@base == null)
                    base.@base = projectDirectory;
                else if (((Operators.CompareString(projectDirectory.LocalPath, base.@base.LocalPath, false) != 0)))
                    base.@base = projectDirectory;
                textEdit.SaveFile(SourceURI.LocalPath);
            }
        }
        #endregion

        private string getXml()
        {
            return "";
        }
    }
    #endregion
}
