/*
 * Describes a 30-pin package whose drawing comes from an embedded XML resource: createSVG reads
 * that resource as one string, builds a group from it on the given SVG surface and makes that
 * group the active graphic. The three properties return fixed footprint, pin-definition file and
 * signature strings.
 */
using System.IO;
using com.solvaria;

namespace belnonor.componentImpl.PICMICROS
{
	class packageICEShield : DevicePackage
	{

        public packageICEShield()
        {
            myPinCount = 30;
        }

        public override bool createSVG(com.solvaria.interfaces.IopenVBBSVG svg, com.solvaria.interfaces.IopenNorroTo p, string svgPath)
        {
            StreamReader xmlStream = Utils.getEmbeddedStream("ICEShield.XML");
            string xmlDefinition = xmlStream.ReadToEnd();
            svg.SetActiveGraphic(svg.createGroup(xmlDefinition));
            // No path returns false, so a caller cannot use the result to tell whether the drawing
            // loaded.
            return true;
        }
        public override void propertiesChanged(com.solvaria.interfaces.IopenNorroTo p)
        {
        }

        public override string FootprintName
        {
            get
            {
                return "ICEShield";
            }
        }
        public override string SVGFileName
        {
            get
            {
                return "ICEShield_PinDef.xml";
            }
        }
        public override string Signature
        {
            get
            {
                return "-IP";
            }
        }
	}
}
