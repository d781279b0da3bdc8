/*
 * Groups connected pins into voltage nodes for the scheduler, and merges nodes when a connection
 * joins pins that already belong to different ones. Two maps hold the shared state. myVoltageNodes
 * keeps each live node under its own Key, and myVoltageNodesByPins points each connected pin's Key
 * at its node. addNode handles one wire between two pins and passes a merge of two existing nodes
 * to addNodes, which also takes any number of pins. After either call, each passed pin's
 * VoltageNode is the node that now owns it.
 */
using System;
using System.Collections.Generic;

using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR
{
    internal class OpenBELNONORVoltages
    { private OpenBELNONORSchedular myScheduler;

        //IOpenBELNONORVoltage represents a netl
        /// <summary>
        /// Map of voltage names 
        /// </summary>
        Dictionary<string, IOpenBELNONORVoltage> myVoltageNodes = new Dictionary<string, IOpenBELNONORVoltage>();

        /// <summary>
        /// Map of pin names 
        /// </summary>
        Dictionary<string, IOpenBELNONORVoltage> myVoltageNodesByPins = new Dictionary<string, IOpenBELNONORVoltage>();

        /// <summary>
        /// This list is kept in step with myVoltageNodes: each node added there is appended here,
        /// and each node a merge removes is removed here too. VoltageNodes returns this list
        /// itself.
        /// </summary>
        List<IOpenBELNONORVoltage> nodes = new List<IOpenBELNONORVoltage>();

        /// <summary>
        /// default constructor
        /// </summary>
        public OpenBELNONORVoltages(OpenBELNONORSchedular scheduler)
        {
            myScheduler = scheduler;
        }

        /// <summary>
        /// Disposes each value of the pin map, then each value of the node map, and then clears
        /// both maps, so a node shared by several pins receives Dispose more than once.
        /// </summary>
        public void Dispose()
        { foreach (IOpenBELNONORVoltage v in myVoltageNodesByPins.Values)
              v.Dispose();
            myVoltageNodesByPins.Clear();
            foreach (IOpenBELNONORVoltage v in myVoltageNodes.Values)
                v.Dispose();
            myVoltageNodes.Clear();
            myScheduler           = null;
        }

        public List<IOpenBELNONORVoltage> VoltageNodes
        {
            get { return nodes; }
        }

        /// <summary>
        /// Generates a (pseudo)spice file. This will aid in the future development of a proper circit simulation 
        /// </summary>
        public String generateNetList()
        {
            // Concatenates the NetList text of the nodes in dictionary order; with no nodes the
            // result is an empty string.
            String value = "";
            // The cast assumes every stored node is an OpenBELNONORVoltage; an entry of another
            // IOpenBELNONORVoltage type throws InvalidCastException.
            foreach (OpenBELNONORVoltage v in myVoltageNodes.Values)
                value += v.NetList;
            return value;
        }

        public void appendVoltagesByPin(Dictionary<string, OpenBELNONORVoltage> voltages, OpenBELNONORPin pin)
        {
            // Adds the stored node that matches pin.VoltageNode to voltages under that node's Key.
            // A node already in voltages is skipped, and nothing is added when no stored node
            // matches.
            OpenBELNONORVoltage v = null;
            foreach (IOpenBELNONORVoltage voltage in myVoltageNodes.Values)
            {
                v = (OpenBELNONORVoltage)voltage;
                if ((pin.VoltageNode == v)
                    && !(voltages.ContainsKey(v.Key)))
                    voltages.Add(v.Key, v);
            }
        }

        private List<IOpenBELNONORVoltage> getAllExistingPin(OpenBELNONORPin[] pins)
        {
            List<IOpenBELNONORVoltage> voltages = new List<IOpenBELNONORVoltage>();
            foreach (OpenBELNONORPin p in pins)
                if (myVoltageNodesByPins.ContainsKey(p.Key))
                    voltages.Add(myVoltageNodesByPins[p.Key]);
            return voltages;
        }
        private IOpenBELNONORVoltage getAnyExistingPin(OpenBELNONORPin[] pins)
        {
            foreach (OpenBELNONORPin p in pins)
                if (myVoltageNodesByPins.ContainsKey(p.Key))
                    return myVoltageNodesByPins[p.Key];

            return null;
        }
        // Just add as many nodes as possible to one voltage
        public void addNodes(OpenBELNONORPin[] pins)
        {
            IOpenBELNONORVoltage node = null;
            int count = 0;
            // Gets the node of each already mapped pin, in pin order; it repeats when pins share a
            // node. With no hits a new node is created and registered, one hit becomes the target,
            // and with several hits all of them are folded into the first.
            List<IOpenBELNONORVoltage> voltages = getAllExistingPin(pins);
            if (voltages.Count == 0)
            { node = new OpenBELNONORVoltage(myScheduler);
              myVoltageNodes.Add(node.Key, node);
              nodes.Add(node);
              voltages.Add(node);
            }
            else if (voltages.Count == 1)
                node = voltages[0];
            else
            { node = voltages[0];
              // Example: A is mapped to N1, C is mapped to N2 and B is unmapped, so voltages is
              // [N1, N2]. Each pin in N2.Pins moves to N1 and is remapped to it, and N2 leaves
              // myVoltageNodes and nodes. The loops below then map B to N1 and set VoltageNode to
              // N1 on A, B and C.
              for (count = 1; count <= voltages.Count - 1; count++)
              { Dictionary<string, IOpenBELNONORPin> ps = ((OpenBELNONORVoltage)voltages[count]).Pins;
                foreach (OpenBELNONORPin pin in ps.Values)
                { node.addPin(pin);
                  pin.VoltageNode = node;
                  // The old entry is removed here and added again in the next loop, so each moved
                  // pin ends up mapped to the surviving node.
                  if (myVoltageNodesByPins.ContainsKey(pin.Key))
                        myVoltageNodesByPins.Remove(pin.Key);
                }
                foreach (OpenBELNONORPin pin in ps.Values)
                  if (!myVoltageNodesByPins.ContainsKey(pin.Key))
                        myVoltageNodesByPins.Add(pin.Key, node);
                // voltages can repeat the surviving node when several passed pins already shared
                // it; this check keeps that node registered.
                if (voltages[count] != node)
                { myVoltageNodes.Remove(voltages[count].Key);
                  nodes.Remove(voltages[count]);
                }
              }
            }
            for (count=0; count <= pins.Length-1; count++)
                node.addPin(pins[count]);

            // Only pins with no entry yet are mapped; existing entries are not overwritten.
            for (count = 0; count <= pins.Length - 1; count++)
                if (!myVoltageNodesByPins.ContainsKey(pins[count].Key))
                    myVoltageNodesByPins.Add(pins[count].Key, node);

            for (count = 0; count <= pins.Length - 1; count++)
                pins[count].VoltageNode = node;
        }

        public void addNode(OpenBELNONORPin src, OpenBELNONORPin dst)
        {
            // If neither pin is mapped they form a new node. If only one is mapped, the other
            // joins its node. If both map to the same node, only VoltageNode is set.
            IOpenBELNONORVoltage node = null;
            IOpenBELNONORVoltage voltageNode = null;
            if (( myVoltageNodesByPins.ContainsKey (src.Key)) 
                | (myVoltageNodesByPins.ContainsKey(dst.Key)))
            { if (myVoltageNodesByPins.ContainsKey(src.Key))
              { node = myVoltageNodesByPins[src.Key];
                // When both pins are already mapped to different nodes, the two nets are merged
                // through addNodes.
                if (!myVoltageNodesByPins.ContainsKey(dst.Key))
                { myVoltageNodesByPins.Add(dst.Key, node);
                  node.addPin(dst);
                }
                else if (myVoltageNodesByPins[dst.Key] != node)
                { addNodes(new OpenBELNONORPin[] { src, dst });
                  return;
                }
              }
              else
               { node = myVoltageNodesByPins[dst.Key];
                myVoltageNodesByPins.Add(src.Key, node);
                node.addPin(src);
              }
            }
            else
            { node = new OpenBELNONORVoltage(myScheduler);
              voltageNode = node;
              node.addPin(src);
              node.addPin(dst);
              myVoltageNodes.Add(voltageNode.Key, node);
              nodes.Add(node);
              // src and dst need distinct Keys here, since a second Add with the same Key throws
              // ArgumentException.
              myVoltageNodesByPins.Add(src.Key, node);
              myVoltageNodesByPins.Add(dst.Key, node);
            }
            src.VoltageNode = node;
            dst.VoltageNode = node;
        }

    }

    

    
}
