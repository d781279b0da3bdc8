/*
 * Sends an SVG drawing and a list of connector element ids to a remote import service and returns
 * SVG markup to embed. When the service answers with no bytes, it builds that markup locally. The
 * request is a gzip stream of big-endian, length-prefixed ASCII strings plus a connector count,
 * and the reply is a gzip stream holding one length-prefixed ASCII block. The local path parses
 * the SVG and derives a scale from the root's width, viewBox and, for inches, height. It marks
 * each connector's centre with a small circle and a numbered pin, then wraps the content in a
 * scaled group. The scaleFactor field is shared: formatSVGHHeader and the local import path both
 * overwrite it.
 */
using System;

using System.Windows.Forms;
using System.Drawing.Design;
using OpenBELNONOR.Platform.Windows;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Ionic.Zlib;
using System.Xml;
using System.Globalization;
using System.Reflection;
using com.solvaria.interfaces;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Security.Policy;
using System.Security.Permissions;
using System.Net;

namespace OpenBELNONOR.Platform.Windows.Fritzing
{
    public class FritzingImporterServiceImpl
    {
        /// <summary>
        /// Last computed scale, overwritten by formatSVGHHeader and by the empty-response path of
        /// ImportFritzing.
        /// </summary>
        private double scaleFactor;
        /// <summary>
        /// Read by both ScaleHeader overloads to force the fixed scale; formatSVGHHeader computes
        /// its own local of the same name instead of setting this.
        /// </summary>
        private bool isIllustrator;
        private string svgHeader;

        /// <summary>
        /// Restricts deserialization to System.String; any other type named in the stream throws
        /// before an object of that type is created.
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string).FullName) return typeof(string);
                throw new SerializationException("Unexpected type in response: " + typeName);
            }
        }

        /// <summary>
        /// Reverses encodeRequest's outer layers: base64 text to bytes, gunzip, then one
        /// binary-formatted string read through StringOnlyBinder.
        /// </summary>
        private string decodeResponse(string src64)
        {
            MemoryStream mem = new MemoryStream(Convert.FromBase64String(src64));
            GZipStream gzipped = new GZipStream(mem, CompressionMode.Decompress);
            BinaryFormatter d = new BinaryFormatter();
            d.Binder = new StringOnlyBinder();
            System.String a = (System.String)d.Deserialize(gzipped);
            gzipped.Close();
            return a;
        }

        /// <summary>
        /// Builds the wire format that ImportFritzing posts: token, licenses, connector count, each
        /// connector, then the SVG, all inside one gzip stream. Closing the gzip stream flushes its
        /// last block before the buffer is copied out.
        /// </summary>
        private byte[] encodeRequestRaw(string[] connectors,string svg, string token, string licenses)
        {
            MemoryStream mem = new MemoryStream();
            GZipStream gzipped = new GZipStream(mem, CompressionMode.Compress);
            int numConnectors = connectors.Length;
            WriteASCIIString(gzipped, token);
            WriteASCIIString(gzipped, licenses);
            WriteInt32(gzipped, numConnectors);
            for (int i = 0; i < numConnectors; i++)
            {
                string aString = connectors[i];
                WriteASCIIString(gzipped, aString);
            }

            WriteASCIIString(gzipped, svg);
            gzipped.Close();
            
            return mem.ToArray();
        }

        /// <summary>
        /// Older layout using binary serialization and base64: the connector count, each connector
        /// and the SVG are serialized in that order; unlike encodeRequestRaw it carries no token or
        /// licenses.
        /// </summary>
        private string encodeRequest(string[] connectors, string svg)
        {
            MemoryStream mem = new MemoryStream();
            GZipStream gzipped = new GZipStream(mem, CompressionMode.Compress);
            BinaryFormatter b = new BinaryFormatter();
            int numConnectors = connectors.Length;
            b.Serialize(gzipped,numConnectors);
            for(int i = 0;i<numConnectors;i++)
            {
                string aString = connectors[i];
                b.Serialize(gzipped,aString);
            }

            b.Serialize(gzipped,svg);
            gzipped.Close();

            return Convert.ToBase64String(mem.ToArray());
        }

        /// <summary>
        /// Additive operators bind tighter than shifts, so this evaluates to b0&lt;&lt;24 |
        /// b1&lt;&lt;16 | b2&lt;&lt;8 | b3, matching WriteInt32; bytes 00 00 01 02 give 258. A
        /// stream that ends early returns -1 from ReadByte, which can make the result negative.
        /// </summary>
        private int ReadInt32(Stream o)
        {
            return (((o.ReadByte() << 8) + o.ReadByte() << 8) + o.ReadByte() << 8) + o.ReadByte();
        }
        /// <summary>
        /// Big-endian: 258 is written as 00 00 01 02.
        /// </summary>
        private void WriteInt32(Stream o, int int32)
        {
           o.WriteByte((byte)((int32 >> 24) & 0xff));
           o.WriteByte((byte)((int32 >> 16) & 0xff));
           o.WriteByte((byte)((int32 >> 8) & 0xff));
           o.WriteByte((byte)((int32) & 0xff));
        }
        /// <summary>
        /// The prefix counts bytes, not characters; Encoding.ASCII turns any non-ASCII character
        /// into '?', so such text arrives altered.
        /// </summary>
        private void WriteASCIIString(Stream o, string s)
        {
            byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(s);
            WriteInt32(o, asciiBytes.Length);
            o.Write(asciiBytes, 0, asciiBytes.Length);
        }
        /// <summary>
        /// Plain text scan, not XML parsing: takes the first occurrence of name plus "=" and
        /// returns what lies between the next two double quotes, e.g. width="2in" gives "2in"; a
        /// missing attribute or closing quote gives null.
        /// </summary>
        public string extractAttribute(string headerSVG, string attrib)
        {
            int attribLoc = headerSVG.IndexOf(attrib + "=");
            if (attribLoc == -1)
            {
                return null;
            }
            attribLoc = headerSVG.IndexOf('"', attribLoc);
            int quote2 = headerSVG.IndexOf('"', attribLoc + 1);
            if (attribLoc != -1 && quote2 != -1 && quote2 > attribLoc)
            {
                return headerSVG.Substring(attribLoc + 1, quote2 - attribLoc - 1);
            }
            return null;
        }

       /// <summary>
       /// Same rules as the string overload, but reads the attributes from the parsed root element;
       /// a missing width throws on EndsWith unless isIllustrator is set.
       /// </summary>
       private double ScaleHeader(XmlDocument svg)
       {
           string width = svg.DocumentElement.Attributes.GetNamedItem("width")?.Value;
           string height = svg.DocumentElement.Attributes.GetNamedItem("height")?.Value;
           string viewBox = svg.DocumentElement.Attributes.GetNamedItem("viewBox")?.Value;
           double scaleFactor = 0;
           if (isIllustrator)
           {
               scaleFactor = 1.9444;
           }
           else if (width.EndsWith("in"))
           {
               string[] bits = viewBox.Split(' ');
               double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
               // Inch case, e.g. width "2in" with viewBox "0 0 200 100": 2 * 140 / 200 = 1.4; the
               // height is parsed as well, so a bad height value also throws.
               double mmWidth = double.Parse(width.Substring(0, width.Length - 2), CultureInfo.InvariantCulture) * 140 / inWidth;

               double inHeight = double.Parse(bits[3], CultureInfo.InvariantCulture);
               double mmHeight = double.Parse(height.Substring(0, height.Length - 2), CultureInfo.InvariantCulture) * 140 / inHeight;
               scaleFactor = mmWidth;
           }
           else if (width.EndsWith("px"))
           {
               width = width.Substring(0, width.Length - 2);
               string[] bits = viewBox.Split(' ');
               double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
               // Pixel case, e.g. width "100px" with viewBox "0 0 50 50": 1.9444 * 100 / 50 =
               // 3.8888.
               scaleFactor = 1.9444 * (double.Parse(width, CultureInfo.InvariantCulture) / inWidth);
           }
           else if (width.EndsWith("mm"))
           {
               // 25.4 mm to the inch, at the 140 units per inch of the "in" case.
               string[] bits = viewBox.Split(' ');
               double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
               // Width "50.8mm" with viewBox "0 0 100 100": 50.8 / 25.4 * 140 / 100 = 2.8.
               scaleFactor = double.Parse(width.Substring(0, width.Length - 2), CultureInfo.InvariantCulture) / 25.4 * 140 / inWidth;
           }
           else
           {
                if (viewBox == null)
                {
                    // Same value the unitless branch gives when the width equals the viewBox
                    // width: 1.9444 / 1.25 = 1.55552.
                    return 1.55552;
                }
               string[] bits = viewBox.Split(' ');
               double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
               // Unitless width, e.g. "100" with viewBox "0 0 100 100": 1.9444 * 100 / 100 / 1.25
               // = 1.55552; a width with any other suffix fails to parse and throws.
               scaleFactor = 1.9444 * (double.Parse(width, CultureInfo.InvariantCulture) / inWidth);
               scaleFactor = scaleFactor / 1.25;

           }
           return scaleFactor;
       }

        /// <summary>
        /// Works on raw header text through extractAttribute, so it can run before the SVG is
        /// parsed as XML; the unit branches and numbers match the XmlDocument overload.
        /// </summary>
        private double ScaleHeader(string svg)
        {
            // SCALE HEADER
            string width = extractAttribute(svg, "width");
            string height = extractAttribute(svg, "height");
            string viewBox =extractAttribute(svg,"viewBox");
            double scaleFactor = 0;
            if (isIllustrator)
            {
                scaleFactor = 1.9444;
            }
            else if (width.EndsWith("in"))
            {
                string[] bits = viewBox.Split(' ');
                double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
                double mmWidth = double.Parse(width.Substring(0, width.Length - 2), CultureInfo.InvariantCulture) * 140 / inWidth;

                double inHeight = double.Parse(bits[3], CultureInfo.InvariantCulture);
                double mmHeight = double.Parse(height.Substring(0, height.Length - 2), CultureInfo.InvariantCulture) * 140 / inHeight;
                scaleFactor = mmWidth;
            }
            else if (width.EndsWith("px"))
            {
                width = width.Substring(0, width.Length - 2);
                string[] bits = viewBox.Split(' ');
                double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
                scaleFactor = 1.9444 * (double.Parse(width, CultureInfo.InvariantCulture) / inWidth);
            }
            else if (width.EndsWith("mm"))
            {
                // 25.4 mm to the inch, at the 140 units per inch of the "in" case.
                string[] bits = viewBox.Split(' ');
                double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
                scaleFactor = double.Parse(width.Substring(0, width.Length - 2), CultureInfo.InvariantCulture) / 25.4 * 140 / inWidth;
            }
            else
            {
                if (viewBox == null)
                {
                    return 1.55552;
                }
                string[] bits = viewBox.Split(' ');
                double inWidth = double.Parse(bits[2], CultureInfo.InvariantCulture);
                scaleFactor = 1.9444 * (double.Parse(width, CultureInfo.InvariantCulture) / inWidth);
                scaleFactor = scaleFactor / 1.25;

            }
            return scaleFactor;
        }

        /// <summary>
        /// Returns null unless the first line is an XML declaration. It then joins lines until the
        /// text starting at "&lt;svg" ends with "&gt;", so the whole opening tag is present for
        /// ScaleHeader, which sets the scaleFactor field. Running out of lines first also gives
        /// null.
        /// </summary>
        public System.IO.Stream formatSVGHHeader(string xmlDoc)
        {
            StringReader tr = new StringReader(xmlDoc);
            string wholeFirstLine = tr.ReadLine();
            if (wholeFirstLine == null) return null;
            if (!wholeFirstLine.StartsWith("<?xml")) return null;

            // SCALE HEADER
            bool isIllustrator = false;
            while (true)
            {
                isIllustrator = isIllustrator || wholeFirstLine.Contains("Adobe Illustrator");
                int tempInt = wholeFirstLine.IndexOf("<svg");
                // Any text before "<svg" on the joined line is cut off, so later passes find the
                // tag at index 0 and only test for the closing ">".
                if (tempInt > 0)
                {
                    wholeFirstLine = wholeFirstLine.Substring(tempInt);
                    tempInt = 0;
                }
                if (tempInt == 0)
                {
                    if (wholeFirstLine.Trim().EndsWith(">")) break;
                }
                string nextLine = tr.ReadLine();
                if (nextLine == null) return null;

                wholeFirstLine += nextLine;
            }           

            scaleFactor = ScaleHeader(wholeFirstLine);
            
            // CREATE NEW SVG
            MemoryStream mem = new MemoryStream();
            StreamWriter w = new StreamWriter(mem);
            // The original root tag with its attributes is replaced by a bare "<svg>"; the
            // source's own closing tag arrives with the copied lines.
            w.WriteLine("<svg>");
            bool inMetaData = false;
            string aLine;
            while ((aLine = tr.ReadLine()) != null)
            {
                // Text on the same line before "<metadata" is dropped, and lines up to the closing
                // tag are skipped; the rest of the line after "</metadata>" is kept.
                if (!inMetaData) inMetaData = aLine.Contains("<metadata"); // opening of the metadata
                if (inMetaData)
                {
                    int tempInt = aLine.IndexOf("</metadata>"); // closing bit of header in this line?
                    if (tempInt != -1)
                    {
                        aLine = aLine.Substring(tempInt + "</metadata>".Length); // write rest of the line                      
                        inMetaData = false;
                    }
                }
                // write the svg
                if (!inMetaData)
                {
                    // Both namespace prefixes are removed from every kept line, including inside
                    // text and attribute values.
                    aLine = aLine.Replace("xlink:", "");
                    aLine = aLine.Replace("sodipodi:", "");
                    w.WriteLine(aLine);
                }
            }

            w.Flush();
            // The bytes are copied into a fresh stream positioned at 0, so the caller can read it
            // from the start.
            return new MemoryStream(mem.ToArray());
        }

        private void appendAttribute(XmlDocument svgDoc, XmlNode node, string name, string value)
        {
            XmlAttribute attrib = svgDoc.CreateAttribute(name);
            attrib.Value = value;
            node.Attributes.Append(attrib);
        }

        public string ImportFritzing(string svgXml, string[] connectorNames, string token, string licenses)
        {
            byte[] request = encodeRequestRaw(connectorNames, svgXml,token,licenses);
            WebClient wc = new WebClient();
            // UploadData posts the raw request bytes and blocks until the whole response is in
            // memory.
            byte[] response = wc.UploadData(AppEngine.ServiceHost.Url("http://importer.example/fritzing"), request);
            wc.Dispose();

            // An empty reply switches to the local fallback built from the caller's SVG.
            if (response.Length == 0)
            {
                XmlDocument XMLdoc1 = new XmlDocument();
                // With a null resolver no external DTDs or entities are fetched while loading.
                XMLdoc1.XmlResolver = null;
                XMLdoc1.LoadXml(svgXml);
                scaleFactor = ScaleHeader(XMLdoc1);

                // add connectors to SVG
                int pinNum = 1;
                foreach(string nodeName in connectorNames)
                {
                    // find the connector element
                    XmlNode node = XMLdoc1.DocumentElement.SelectSingleNode("//*[ @id = '" + nodeName + "' ]");
                    double cx = 0;
                    double cy = 0;
                    // On any failure, such as a missing element or attribute, the connector is
                    // logged and skipped without taking a pin number, so pins stay numbered 1, 2,
                    // 3 over the connectors that succeed.
                    try
                    {
                        if (node.Name == "rect")
                        {
                            cx = double.Parse(node.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
                            cy = double.Parse(node.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
                            double rx = double.Parse(node.Attributes.GetNamedItem("width").Value, CultureInfo.InvariantCulture);
                            double ry = double.Parse(node.Attributes.GetNamedItem("height").Value, CultureInfo.InvariantCulture);
                            // The centre of a rect is its corner plus half its size: x 10, width 4
                            // gives cx 12.
                            cx += (rx / 2);
                            cy += (ry / 2);
                        }
                        else if (node.Name == "line")
                        {
                            double x1 = double.Parse(node.Attributes.GetNamedItem("x1").Value, CultureInfo.InvariantCulture);
                            double y1 = double.Parse(node.Attributes.GetNamedItem("y1").Value, CultureInfo.InvariantCulture);
                            double x2 = double.Parse(node.Attributes.GetNamedItem("x2").Value, CultureInfo.InvariantCulture);
                            double y2 = double.Parse(node.Attributes.GetNamedItem("y2").Value, CultureInfo.InvariantCulture);
                            // A line's centre is its midpoint: (0,0) to (4,2) gives (2,1).
                            cx = (x1 + x2) / 2;
                            cy = (y1 + y2) / 2;
                        }
                        else if (node.Name == "circle")
                        {
                            cx = double.Parse(node.Attributes.GetNamedItem("cx").Value, CultureInfo.InvariantCulture);
                            cy = double.Parse(node.Attributes.GetNamedItem("cy").Value, CultureInfo.InvariantCulture);
                        }
                        // create red dot at cx,cy
                        XmlNode element = XMLdoc1.CreateElement("circle");
                        appendAttribute(XMLdoc1, element, "cx", cx.ToString(CultureInfo.InvariantCulture));
                        appendAttribute(XMLdoc1, element, "cy", cy.ToString(CultureInfo.InvariantCulture));
                        appendAttribute(XMLdoc1, element, "stroke-width", "1");
                        appendAttribute(XMLdoc1, element, "stroke", "red");
                        // The radius is divided by the scale so that, once the group transform
                        // below is applied, the dot has radius 1; a scale of 2 gives r 0.5.
                        appendAttribute(XMLdoc1, element, "r", (1 / scaleFactor).ToString(CultureInfo.InvariantCulture)); 
                        node.ParentNode.AppendChild(element);
                        // create tagged pin
                        element = XMLdoc1.CreateElement("pin");
                        appendAttribute(XMLdoc1, element, "x", cx.ToString(CultureInfo.InvariantCulture));
                        appendAttribute(XMLdoc1, element, "y", cy.ToString(CultureInfo.InvariantCulture));
                        appendAttribute(XMLdoc1, element, "pin", pinNum.ToString());
                        node.ParentNode.AppendChild(element);
                        pinNum++;
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
                // Only the root's inner XML is kept, so the root attributes are dropped, and
                // everything is wrapped in a group that applies scaleFactor.
                string newsvg ="<g transform=\"scale("+scaleFactor.ToString(CultureInfo.InvariantCulture)+") \" >"+  XMLdoc1.DocumentElement.InnerXml + "\r\n</g>\r\n";
                Console.WriteLine(newsvg);
                return newsvg;
            }
            GZipStream ungzip = new GZipStream(new MemoryStream(response), CompressionMode.Decompress);
            int byteSize = ReadInt32(ungzip);
            // A negative length, including one from a stream too short for the four bytes, is
            // rejected before any data is read.
            if (byteSize < 0)
            {
                throw new InvalidDataException("Invalid response length: " + byteSize);
            }

            MemoryStream responseData = new MemoryStream();
            byte[] buffer = new byte[8192];
            int remaining = byteSize;
            int read;
            // Copies at most byteSize bytes in 8192-byte chunks and stops early if the stream
            // ends; 20000 bytes are read as 8192, 8192 and 3616.
            while (remaining > 0 && (read = ungzip.Read(buffer, 0, Math.Min(buffer.Length, remaining))) > 0)
            {
                responseData.Write(buffer, 0, read);
                remaining -= read;
            }
            byte[] responseBytes = responseData.ToArray();
            // The service's svg tags are removed so the result can be embedded inside another
            // document; only these exact tag strings are matched.
            return System.Text.Encoding.ASCII.GetString(responseBytes).Replace("<svg>","").Replace("</svg>","");
        }


    }
}
