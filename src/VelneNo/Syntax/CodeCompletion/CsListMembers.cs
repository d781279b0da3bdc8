/*
 * Member list whose entries are CsListMember objects built with this list and true;
 * CsParameterInfo passes false instead.
 */
using System.Runtime.InteropServices;

using VelneNo.Common;

namespace VelneNo.Syntax.CodeCompletion {
    [ComVisible(true)]
    public class CsListMembers : ListMembers {
        public override IListMember CreateListMember() {
          return new CsListMember(this, true);
        }
    }
}
