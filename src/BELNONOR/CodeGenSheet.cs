/*
 * Abstract design sheet for projects that can be built and debugged. Subclasses build from a file
 * list and entry point, attach a debuggee and viewers, supply debug source information and report
 * whether they are source-level projects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using BELNONOR;

namespace BELNONOR
{
        public abstract class CodeGenSheet : BELNONOR.Core.DesignSheet
        {
            public abstract Boolean Build(List<string> files, string main, com.solvaria.interfaces.IDebugView[] viewers, object[] @params);
            public abstract void AttachDebugee(com.solvaria.interfaces.IDebugee debugee, DebugViewer.DebugViewCtrl debugViewer, com.solvaria.interfaces.ISourceViewer source);
            public abstract com.solvaria.interfaces.IDebugSourceInfoProvider DebugProvider();
            public abstract Boolean isSourceLevelProject();
            public CodeGenSheet(BELNONOR.Core.BELNONORProjectX parent) : base(parent) { }
        }
}
