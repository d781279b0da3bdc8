/*
 * Parameter-info list whose CreateListMember builds a CsListMember bound to this list, passing
 * false where CsListMembers passes true.
 */
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using VelneNo.Common;

namespace VelneNo.Syntax.CodeCompletion {
    [ComVisible(true)]
    public class CsParameterInfo : ParameterInfo {

        //---------------------------------------------------------
        public override IListMember CreateListMember() {
            return new CsListMember(this, false);
        }
    }
}
