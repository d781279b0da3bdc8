/*
 * Groups components that share the same "Name" property into chains linked through Sibling, with
 * the first component of each name stored in a Collection keyed by that name.
 */
using System;
using BELNONOR.Core;

namespace BELNONOR
{
    public class NetLabels
    {
        private Microsoft.VisualBasic.Collection nets;

        public NetLabels()
        {
            this.nets = new Microsoft.VisualBasic.Collection();
        }

        private BELNONOR.Core.Component traverseToLast(ref BELNONOR.Core.Component startNet)
        {
            BELNONOR.Core.Component temp = startNet;
            while (temp.Sibling != null)
            {
                temp = temp.Sibling;
            }
            return temp;
        }
        /// <summary>
        /// c is detached and given its index, then linked after the last component in its name's
        /// chain unless it already is that last one. For a name not yet in nets, the Collection
        /// indexer throws and the catch stores c as the chain's head. Name is assigned before the
        /// lookup so the catch can use it as the key.
        /// </summary>
        public void addNew(ref BELNONOR.Core.Component c, ref int index)
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
		    string Name = null;
		    try{
                    c.Sibling = null;
                    c.Index = index;
                    Name = c.getPropertyValue("Name");
                    BELNONOR.Core.Component startNet = ((BELNONOR.Core.Component)nets[Name]);
                    startNet = this.traverseToLast(ref startNet);
                    if (!object.ReferenceEquals(startNet, c))
                    {
                        startNet.Sibling = c;
                    }
			    } catch (Exception exception) {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exception);
				    this.nets.Add(c, Name, null, null);
				    Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			    }
        }
    }
}
