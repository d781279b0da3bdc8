/*
 * Board contract: assign XML nets to pins, build component headers, remap pin ids.
 */
using System.Collections.Generic;
using System.Xml;

namespace BELNONOR
{
    interface RoutableBoard
    {
        string AllocateNet(XmlNode net, int bbid, Dictionary<string, string> reservedNets, List<int> freePins);
        string CreateHeader(Core.Component c);
        int MapPinId(int pinId);
    }
}
