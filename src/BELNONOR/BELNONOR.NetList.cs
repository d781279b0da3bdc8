/*
 * Reads a netlist text file into two keyed collections: nets, each with its pin connections, and
 * components keyed by designation. Callers then look up a component by its display name, list the
 * components not yet placed in a combo box, find the net holding a given pin, or deep-copy the
 * nets.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class NetList
	{
		
		private Collection netlistNodes;
		
		//lookup from designation
		private Collection netlistComponents;

		public NetList(string filename)
		{
			netlistNodes = new Collection();
			netlistComponents = new Collection();
			FileStream fs = new FileStream(filename, FileMode.Open);
			StreamReader r = new StreamReader(fs);
			while (!r.EndOfStream)
			{
				string s = r.ReadLine();
				// A "[" line opens a component block: designation, footprint and value, then three
				// lines that are read and dropped. A "(" line opens a net: its name, then one
				// "designator-pin" line per connection up to ")". Any other line is skipped.
				if (s != "[")
				{
					if (!(s == "("))
					{
						continue;
					}
					string netname = r.ReadLine();
					NetlistNode netnode = new NetlistNode(netname);
					string s0 = r.ReadLine();
					while (s0 != ")")
					{
						netnode.Add(new NetlistNodeConnection(s0));
						s0 = r.ReadLine();
					}
					netlistNodes.Add(netnode, netname, null, null);
				}
				else
				{
					string ss = r.ReadLine();
					string sf = r.ReadLine();
					string sv = r.ReadLine();
					r.ReadLine();
					r.ReadLine();
					r.ReadLine();
					netlistComponents.Add(new NetlistComponent(ss, sf, sv), ss, null, null);
				}
			}
			r.Close();
		}

		public NetList(Collection cloned)
		{
			netlistNodes = cloned;
		}

		public NetlistComponent getComponent(string displayName)
		{
			// The key is the text before the first space, so "R1 0805 10k" gives "R1"; with no
			// space, IndexOf returns -1 and Substring throws.
			int i = displayName.IndexOf(" ");
			return (NetlistComponent)netlistComponents[displayName.Substring(0, i)];
		}

		public void PopulateComponentBin(System.Windows.Forms.ToolStripComboBox componentBin, Collection PlacedComponentsLookup)
		{
			componentBin.Items.Clear();            
            
			foreach (NetlistComponent nlc in netlistComponents)
			{
    			if (!(PlacedComponentsLookup.Contains(nlc.Name))) {
					componentBin.Items.Add(nlc.displayName);
                }
			}
		}


		public NetList clone() {
			Collection cln_netlistNodes = new Collection();
			foreach (NetlistNode n in netlistNodes) {
				cln_netlistNodes.Add(n.clone(), null, null, null);
			}        
			return new NetList(cln_netlistNodes);        
		}


		public Collection Nodes {
			get {
				return netlistNodes;
			}
		}
		

		/// <summary>
		/// Linear scan that returns the first net holding a key such as "U1.14", or null if none
		/// does.
		/// </summary>
		public NetlistNode GetNetListNode(string connectionKey) {		
			foreach (NetlistNode netlistNode in netlistNodes) {
				if (netlistNode.Connections.Contains(connectionKey))
				{
					return netlistNode;
				}
			}

			return null;
		}
	}
}
