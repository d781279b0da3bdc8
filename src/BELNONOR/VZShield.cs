/*
 * Maps net names of a VZ-SHIELD board to numeric pin ids and hands out a spare pin when a net has
 * no fixed pin. netMap holds the fixed name-to-pin table. AllocateNetType looks a name up there;
 * otherwise it asks AllocateNC for the next entry of NCPins that is neither reserved nor already
 * allocated, and records it in allocatedNCPins so one instance never gives the same pin twice.
 * CreateHeader emits the BOARD line from component properties, and MapPinId shifts a pin id down
 * by two.
 */
using System;
using System.Collections.Generic;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class VZShield : RoutableBoard
    {
        /// <summary>
        /// Pins run from 40 for D0 down to 1 for NC0; 5V and VDD share 19, and 5V+ and VDD+ share
        /// 18, so either name resolves to the same pin.
        /// </summary>
        Dictionary<string, Int32> netMap;
        Dictionary<string, string> allocatedNCPins;
        /// <summary>
        /// AllocateNC tries these names in this order; every entry is a netMap key, so its lookup
        /// there cannot miss.
        /// </summary>
        private string[] NCPins =
            {
                "NC0", "NC1", "NC2", "NC3", "NC4", "NC5", "NC6", "NC7", "NC8", "NC9", "NC10",
                "D2", "D3", "D4", "D5", "D6", "D7", "D8", "D9", "D10", "D11", "D12", "D13",
                "A0", "A1", "A2", "A3", "A4", "A5"
            };
        private bool redRailLinked = false;
        private string _redBus;        
                
        public VZShield()
        {
            allocatedNCPins = new Dictionary<string, string>();
            
            netMap = new Dictionary<string, int>();
            netMap.Add("D0",40);
            netMap.Add("A5",39);
            netMap.Add("D1", 38);
            netMap.Add("A4", 37);
            netMap.Add("D2", 36);
            netMap.Add("A3", 35);
            netMap.Add("D3", 34);
            netMap.Add("A2", 33);
            netMap.Add("D4", 32);
            netMap.Add("A1", 31);
            netMap.Add("D5", 30);
            netMap.Add("A0", 29);
            netMap.Add("D6", 28);
            netMap.Add("D7", 27);
            netMap.Add("Vin", 26);
            netMap.Add("D8", 24);
            netMap.Add("D9", 23);
            netMap.Add("D10", 22);
            netMap.Add("D11", 21);
            netMap.Add("D12", 20);
            netMap.Add("5V", 19);
            netMap.Add("5V+", 18);
            netMap.Add("VDD", 19);
            netMap.Add("VDD+", 18);
            netMap.Add("D13", 17);
            netMap.Add("3V3", 16);
            netMap.Add("3V3+", 15);
            netMap.Add("AREF", 14);
            netMap.Add("NC10", 13);
            netMap.Add("RESET", 12);
            netMap.Add("IOREF", 11);
            netMap.Add("NC9", 10);
            netMap.Add("NC8", 9);
            netMap.Add("NC7", 8);
            netMap.Add("NC6", 7);
            netMap.Add("NC5", 6);
            netMap.Add("NC4", 5);
            netMap.Add("NC3", 4);
            netMap.Add("NC2", 3);
            netMap.Add("NC1", 2);
            netMap.Add("NC0", 1);
        }
        /// <summary>
        /// Returns the netMap number of the first free entry, or 0 when every entry is reserved or
        /// taken; for example, with NC0 reserved and nothing allocated yet, it records NC1 and
        /// returns 2.
        /// </summary>
        private int AllocateNC(Dictionary<string,string> reservedNets)
        {
            int result = 0;
            foreach (string NCPin in NCPins)
            {
                if ((!reservedNets.ContainsKey(NCPin)) && (!allocatedNCPins.ContainsKey(NCPin)))
                {
                    allocatedNCPins.Add(NCPin, NCPin);
                    result = netMap[NCPin];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes the head of freePins and returns it with a trailing comma, so [5, 9] gives "5,"
        /// and leaves [9].
        /// </summary>
        private string AllocateIndirectPin(List<int> freePins)
        { 
            if (freePins.Count == 0)
            {
                AllocationError("Allocation Error - No free pins to connect Vdd");
            }
            Int32 pinId = (Int32)freePins[0];
            freePins.RemoveAt(0);
            return Conversions.ToString(pinId) + ",";
        }

        private void AllocationError(string msg)
        {
            Interaction.MsgBox(msg, MsgBoxStyle.OkOnly, null);
        }

        /// <Summary> Given a net name, determine the real pin or NC that it is connected to</Summary>
        private string AllocateNetType(string netName, Dictionary<string, string> reservedNets)
        {
            string result;
            // A known name never uses up a spare pin; an unknown name gets "0" once every NCPins
            // entry is reserved or allocated.
            if (netMap.ContainsKey(netName))
            {
                result = Conversions.ToString(this.netMap[netName]);
            } else {
                result = Conversions.ToString(AllocateNC(reservedNets));
            }
            return result;
        }

        public string AllocateNet(System.Xml.XmlNode net, Int32 bbid, Dictionary<string, string> reservedNets, List<Int32> freePins)
        {
            string result;

            object pinIds = null;
            result = Conversions.ToString(pinIds);

            return result;
        }

        public string CreateHeader(BELNONOR.Core.Component c)
        {
            this._redBus = c.PropertyValue("Red Bus");
            return "<BOARD boardType=\"VZ-SHIELD\" cols=\"16\" servoRail=\"True\" redBus=\"" + _redBus + "\" copyright=\"" + c.PropertyValue("Copyright") + "\" revision=\"" + c.PropertyValue("Revision") + "\" />\r\n";
        }

        public Int32 MapPinId(Int32 pinId)
        {
            // For example, 40 becomes 38 and 1 becomes -1; no range check is applied.
            pinId += -2;
            return pinId;
        }
    }
}
