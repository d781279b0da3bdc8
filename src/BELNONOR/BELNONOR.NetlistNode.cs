/*
 * Represents one net: a name plus its pin connections, kept in a Collection keyed by each
 * connection's "designator.pin" key so that membership tests and removals work by key.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class NetlistNode
	{
		private Collection netlistConnections;

		private string name;

		public NetlistNode(string name, Collection connections)
		{
			netlistConnections = connections;
			this.name = name;
		}

		public NetlistNode(string name)
		{
			this.name = name;
			netlistConnections = new Collection();
		}

		public void Add(NetlistNodeConnection node)
		{
			Connections.Add(node, node.ConnectionKey, null, null);
		}

		public void RemoveConnections(Collection connectionKeys)
		{
			// Collection.Remove throws for a key that is not present; that error is caught and
			// dropped, so the remaining keys are still removed.
			foreach (object connectionKey in connectionKeys)
			{
				string key = Conversions.ToString(connectionKey);
				try
				{
					netlistConnections.Remove(key);
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception e0 = ex;
					ProjectData.ClearProjectError();
				}
			}
		}


		public Collection Connections
		{
			get
			{
				return netlistConnections;
			}
		}

		public NetlistNode clone() {
			Collection cln_netlistConnections = new Collection();
			foreach (NetlistNodeConnection n in netlistConnections) {
				// Reusing ConnectionKey keeps the copy searchable by key, as GetNetListNode needs.
				cln_netlistConnections.Add(n.clone(), n.ConnectionKey, null, null);
			}        
			return new NetlistNode(name, cln_netlistConnections);        
		}
	} //NetlistNode
}
