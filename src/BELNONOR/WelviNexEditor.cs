/*
 * Reuses the Java editor unchanged, passing its constructor arguments straight through, and only
 * reports its language as "DROIDINO".
 */
using System;
using System.Windows.Forms;

namespace BELNONOR
{
    public class WelviNexEditor : JavaEditor
    {
        public WelviNexEditor(SourceProjectSheet project, Uri @base, string className) : base(project, @base, className) { }

        public override string Language
        {
            get { return "DROIDINO"; }
        }
    }
}
