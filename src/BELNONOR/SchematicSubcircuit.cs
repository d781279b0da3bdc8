/*
 * Wraps one schematic as an XML document plus a fixed width and height, so subcircuits can be
 * sorted and placed on a shared sheet. CompareTo orders wider subcircuits first and breaks ties by
 * creation order. shiftLeft and shiftTop move coordinates in the document in place, and
 * getComponents and getLinks serialize the current nodes, so shifts must happen before those calls
 * for the moved positions to appear.
 */
namespace BELNONOR
{
    public class SchematicSubcircuit : System.IComparable
    {
        private System.Xml.XmlDocument doc;
        private int width;
        private int height;
        private int left;
        private int top;
        /// <summary>
        /// Shared by all instances; each constructor takes its value and then increments it, giving
        /// every subcircuit a distinct sequence number.
        /// </summary>
        private static int id;
        protected int order;

        public SchematicSubcircuit(System.Xml.XmlDocument d, int w, int h)
        {
            doc = d;
            width = w;
            height = h;
            // The first instance created gets 0, the next 1, and so on.
            order = id;
            id = id + 1;
        }

        public int getWidth()
        {
            return width;
        }

        public int getHeight()

        {
            return height;
        }


 
        /// <summary>
        /// Sorts by descending width: widths 5 and 3 give -1, so 5 comes first. At equal width, the
        /// later-created instance (higher order) returns -1 and sorts first.
        /// </summary>
        public int CompareTo(object obj)

        {
 
            // A non-subcircuit argument throws InvalidCastException here.
            SchematicSubcircuit x = (SchematicSubcircuit)obj;

            int w = getWidth();
            int xw = x.getWidth();

            if ( w < xw)

                return 1;

            else if ( w == xw )

                if ( order > x.order)

                    return -1;

                else

                    return 1;

            else
                return -1;

        }

        /// <summary>
        /// Adds shift to each component X text, each left property value and both x ends of every
        /// link line, anywhere in the document; for example X "10" with shift 5 becomes "15".
        /// </summary>
        public void shiftLeft(int shift)

        {

            // shift components horizontally
            foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//component/X"))
                node.FirstChild.Value = System.Convert.ToString(System.Convert.ToDouble(node.FirstChild.Value) + shift);

            // shift left
            foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//properties/property[name=\"left\"]/value"))
                node.FirstChild.Value = System.Convert.ToString(System.Convert.ToDouble(node.FirstChild.Value) + shift);

            // shift links horizontally
            foreach(System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//links//line"))
            {
                // Each line under links needs x1 and x2 attributes, or GetNamedItem returns null
                // and this throws.
                node.Attributes.GetNamedItem("x1").Value = System.Convert.ToString(System.Convert.ToDouble(node.Attributes.GetNamedItem("x1").Value) + shift);
                node.Attributes.GetNamedItem("x2").Value = System.Convert.ToString(System.Convert.ToDouble(node.Attributes.GetNamedItem("x2").Value) + shift);
            }
        }

        public void shiftTop(int shift)

        {

            // shift components vertically

             foreach(System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//component/Y"))
                node.FirstChild.Value = System.Convert.ToString(System.Convert.ToDouble(node.FirstChild.Value) + shift);

            // shift top
            foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//properties/property[name=\"top\"]/value"))
                 node.FirstChild.Value = System.Convert.ToString(System.Convert.ToDouble(node.FirstChild.Value) + shift);

            // shift links vertically

           foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//links//line"))
            {
                // Each line under links needs y1 and y2 attributes in the same way.
                node.Attributes.GetNamedItem("y1").Value = System.Convert.ToString(System.Convert.ToDouble(node.Attributes.GetNamedItem("y1").Value) + shift);
                node.Attributes.GetNamedItem("y2").Value = System.Convert.ToString(System.Convert.ToDouble(node.Attributes.GetNamedItem("y2").Value) + shift);
            }

        }

      


        public string getComponents()
        {
            string s = "";
              // Each component's markup is followed by CRLF; with no components the result is an
              // empty string.
              foreach(System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//components/component"))
                  s = s + node.OuterXml + "\r\n";

            return s;
        }


        public string  getLinks()
        {
            string s = "";
            // Takes only the direct g children of the g whose id is NETLIST_REPRESENTATION.
            foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//links/g[@id=\"NETLIST_REPRESENTATION\"]/g"))
                s = s + node.OuterXml + "\r\n";

            return s;

        }


    }
}
