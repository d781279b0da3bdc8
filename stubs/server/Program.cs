// Stand-in for the cloud services that BELNONOR reaches at fixed hosts, which cannot be had
// here: services.example (/BELNONORHex, /janino, /OpenBELNONOR net mapping, /BELNONORDecodeHex,
// /LornedexCloudCompiler, /VBBSVG, /BELNONORFritzing), importer.example (/fritzing),
// proxy.example (/Proxy.aspx), licensing.example (/BELNONORActivate) and cloudapi.example (/api/).
// The program's setting "ServiceHost" (App.config -> BELNONOR.exe.config) points them all here.
// It listens on loopback only and speaks each protocol as its client in src/ writes and reads it,
// doing the work on the input it gets:
//   /BELNONORHex       Intel HEX text -> program words (client: AppEngine.HEXReaderService)
//   /janino            Java source -> class files, by Janino (Debian libjanino-java) against Java
//                      declarations of the sketch API written from BELNONOR.exe's own types
//                      (client: AppEngine.JavaCompilerService.CompileJavaClassFile)
//   /OpenBELNONOR      link dump -> connected nets (client: AppEngine.OpenBELNONORService)
//   /VBBSVG, /BELNONORFritzing, /fritzing  SVG -> part drawing with its connector pins
//   /Proxy.aspx        unwraps the proxied request and answers it as its own service would
//   /BELNONORDecodeHex, /LornedexCloudCompiler  only the maker's own service can answer these
//                      (board-encoded pages, the V18 compiler): the error reply their clients handle
//   /BELNONORActivate  always refuses: INVALID
//   /api/Logon         always refuses (no user); other /api/ calls need a logon token: 401
// Usage: mono BELNONORServices.exe [port]   (default 47811, as in App.config)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Xml;

namespace BELNONORServices
{
    public static class Program
    {
        const int RESPONSE_OK = 1;
        const int RESPONSE_ERRORS = 2;

        static string _workDir;
        static string _apiStubDir;

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 47811;
            _workDir = Path.Combine(Path.GetTempPath(), "belnonor-services-" + port);
            Directory.CreateDirectory(_workDir);
            _apiStubDir = Path.Combine(_workDir, "api");
            JavaApiStubs.Write(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BELNONOR.exe"), _apiStubDir);
            Janino.Prepare(_workDir);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("BELNONOR services stand-in listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        static void Serve(HttpListenerContext context)
        {
            try
            {
                byte[] body;
                using (MemoryStream mem = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(mem);
                    body = mem.ToArray();
                }
                int status = 200;
                byte[] reply = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, body, ref status);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        static byte[] Answer(string path, System.Collections.Specialized.NameValueCollection query, byte[] body, ref int status)
        {
            switch (path)
            {
                case "/BELNONORHex": return HexReader(body);
                case "/janino": return JaninoService(body);
                case "/OpenBELNONOR": return NetMapping(body);
                case "/VBBSVG": return SvgImport(body, false);
                case "/BELNONORFritzing":
                case "/fritzing": return SvgImport(body, true);
                case "/Proxy.aspx": return Proxy(body, ref status);
                case "/BELNONORDecodeHex":
                    return Reply(RESPONSE_ERRORS, Encoding.UTF8.GetBytes(
                        "Pages captured in the board's encoded mode are decoded only by the maker's own service."));
                case "/LornedexCloudCompiler":
                    return Reply(RESPONSE_ERRORS, Encoding.UTF8.GetBytes(
                        "The Lornedex cloud compiler is the maker's own service and is not available here."));
                case "/BELNONORActivate":
                    return Encoding.UTF8.GetBytes("INVALID");
                case "/api/Logon":
                    return Encoding.UTF8.GetBytes("{}");
            }
            status = path.StartsWith("/api/") ? 401 : 404;
            return new byte[0];
        }

        #region wire format (as the clients in src/AppEngine write and read it)
        static Stream Unzip(byte[] body)
        {
            MemoryStream plain = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(body), CompressionMode.Decompress))
                gzip.CopyTo(plain);
            plain.Position = 0;
            return plain;
        }

        static int ReadInt32(Stream s)
        {
            int v = 0;
            for (int i = 0; i < 4; i++)
            {
                int b = s.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                v = (v << 8) | b;
            }
            return v;
        }

        static byte[] ReadBytes(Stream s)
        {
            int len = ReadInt32(s);
            if (len < 0 || len > s.Length - s.Position)
                throw new InvalidDataException("Invalid block length: " + len);
            byte[] b = new byte[len];
            s.Read(b, 0, len);
            return b;
        }

        static string ReadString(Stream s)
        {
            return Encoding.UTF8.GetString(ReadBytes(s));
        }

        static void WriteInt32(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void WriteBytes(Stream s, byte[] b)
        {
            WriteInt32(s, b.Length);
            s.Write(b, 0, b.Length);
        }

        static byte[] Zip(Action<Stream> write)
        {
            MemoryStream mem = new MemoryStream();
            using (GZipStream gzip = new GZipStream(mem, CompressionMode.Compress))
                write(gzip);
            return mem.ToArray();
        }

        // A response code, then one length-prefixed block.
        static byte[] Reply(int code, byte[] block)
        {
            return Zip(s => { s.WriteByte((byte)code); WriteBytes(s, block); });
        }
        #endregion

        #region /BELNONORHex
        // Request: token, licenses, HEX text. Reply: OK and the image as bytes (words low byte
        // first, as the HEX file holds them; gaps are erased 0xFF), or the errors.
        static byte[] HexReader(byte[] body)
        {
            Stream request = Unzip(body);
            ReadString(request);
            ReadString(request);
            string hex = ReadString(request);
            try
            {
                return Reply(RESPONSE_OK, IntelHex.Parse(hex));
            }
            catch (FormatException e)
            {
                return Reply(RESPONSE_ERRORS, Encoding.UTF8.GetBytes(e.Message));
            }
        }
        #endregion

        #region /janino
        // Request: token, licenses, class name, merged source. Reply: OK, the number of classes
        // and each class file; or the compiler's messages.
        static byte[] JaninoService(byte[] body)
        {
            Stream request = Unzip(body);
            ReadString(request);
            ReadString(request);
            string name = ReadString(request);
            string source = ReadString(request);
            string messages;
            List<byte[]> classes = Janino.Compile(_apiStubDir, name, source, out messages);
            if (classes == null)
                return Reply(RESPONSE_ERRORS, Encoding.UTF8.GetBytes(messages));
            return Zip(s =>
            {
                s.WriteByte(RESPONSE_OK);
                WriteInt32(s, classes.Count);
                foreach (byte[] c in classes)
                    WriteBytes(s, c);
            });
        }
        #endregion

        #region net mapping
        // Request: token, licenses, the link dump of UIState.ResolveOpenBELNONOR: per link a
        // one-byte-length name, a 24-bit pin count and per pin a 24-bit component and pin.
        // Reply: OK and the nets: pins that links join (directly or through shared pins) form one
        // net; each net of two pins or more is a 24-bit count, then per pin its component, pin and
        // the name of the first link that reached it.
        static byte[] NetMapping(byte[] body)
        {
            Stream request = Unzip(body);
            ReadString(request);
            ReadString(request);
            byte[] dump = ReadBytes(request);
            try
            {
                return Reply(RESPONSE_OK, Nets.Map(dump));
            }
            catch (InvalidDataException e)
            {
                return Reply(RESPONSE_ERRORS, Encoding.UTF8.GetBytes(e.Message));
            }
        }
        #endregion

        #region SVG / Fritzing import
        // Request: token, licenses, [connector count and ids], SVG (ASCII). Reply: the drawing,
        // "<svg><g>" + the root's content with each connector's pin + "</g></svg>", as one
        // length-prefixed block; an empty reply (the clients' fallback) when the SVG cannot be read.
        static byte[] SvgImport(byte[] body, bool withConnectors)
        {
            Stream request = Unzip(body);
            ReadString(request);
            ReadString(request);
            string[] connectors = new string[0];
            if (withConnectors)
            {
                connectors = new string[ReadInt32(request)];
                for (int i = 0; i < connectors.Length; i++)
                    connectors[i] = ReadString(request);
            }
            string svg = ReadString(request);
            string drawing;
            try
            {
                drawing = SvgParts.Import(svg, connectors);
            }
            catch (XmlException)
            {
                return new byte[0];
            }
            return Zip(s => WriteBytes(s, Encoding.ASCII.GetBytes(drawing)));
        }
        #endregion

        #region /Proxy.aspx
        // Body: base64 of a BinaryFormatter object[] { url, payload }; answered as the named
        // service answers it.
        static byte[] Proxy(byte[] body, ref int status)
        {
            byte[] raw = Convert.FromBase64String(Encoding.UTF8.GetString(body));
            object[] args = (object[])new BinaryFormatter().Deserialize(new MemoryStream(raw));
            Uri url = new Uri((string)args[0]);
            return Answer(url.AbsolutePath, System.Web.HttpUtility.ParseQueryString(url.Query), (byte[])args[1], ref status);
        }
        #endregion
    }

    public static class IntelHex
    {
        /// <summary>
        /// Reads data (00), end of file (01), extended segment (02) and extended linear (04)
        /// address records; start address records (03, 05) carry no data. Every record's checksum
        /// must hold. Throws FormatException naming the line of the first bad record.
        /// </summary>
        public static byte[] Parse(string hex)
        {
            Dictionary<int, byte> memory = new Dictionary<int, byte>();
            int baseAddress = 0;
            bool end = false;
            string[] lines = hex.Split('\n');
            for (int n = 0; n < lines.Length && !end; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0)
                    continue;
                string where = "Line " + (n + 1) + ": ";
                if (line[0] != ':' || line.Length < 11 || (line.Length - 1) % 2 != 0)
                    throw new FormatException(where + "not an Intel HEX record");
                byte[] record = new byte[(line.Length - 1) / 2];
                for (int i = 0; i < record.Length; i++)
                {
                    if (!byte.TryParse(line.Substring(1 + 2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out record[i]))
                        throw new FormatException(where + "bad hex digits");
                }
                int count = record[0];
                if (record.Length != count + 5)
                    throw new FormatException(where + "length " + count + " does not match the record");
                int sum = 0;
                foreach (byte b in record)
                    sum += b;
                if ((sum & 0xFF) != 0)
                    throw new FormatException(where + "checksum error");
                int address = (record[1] << 8) | record[2];
                switch (record[3])
                {
                    case 0:
                        for (int i = 0; i < count; i++)
                            memory[baseAddress + address + i] = record[4 + i];
                        break;
                    case 1:
                        end = true;
                        break;
                    case 2:
                        baseAddress = ((record[4] << 8) | record[5]) << 4;
                        break;
                    case 4:
                        baseAddress = ((record[4] << 8) | record[5]) << 16;
                        break;
                    case 3:
                    case 5:
                        break;
                    default:
                        throw new FormatException(where + "unknown record type " + record[3]);
                }
            }
            if (!end)
                throw new FormatException("No end of file record");
            int size = memory.Count == 0 ? 0 : memory.Keys.Max() + 1;
            size += size & 1;
            byte[] image = new byte[size];
            for (int i = 0; i < size; i++)
                image[i] = memory.TryGetValue(i, out byte b) ? b : (byte)0xFF;
            return image;
        }
    }

    public static class Nets
    {
        public static byte[] Map(byte[] dump)
        {
            List<long> pins = new List<long>();
            Dictionary<long, int> index = new Dictionary<long, int>();
            List<string> names = new List<string>();
            List<int> parent = new List<int>();
            Func<int, int> find = null;
            find = i => parent[i] == i ? i : (parent[i] = find(parent[i]));

            MemoryStream s = new MemoryStream(dump);
            while (s.Position < s.Length)
            {
                int nameLen = s.ReadByte();
                byte[] nameBytes = new byte[nameLen];
                if (s.Read(nameBytes, 0, nameLen) != nameLen)
                    throw new InvalidDataException("Link dump ends inside a net name");
                string name = Encoding.UTF8.GetString(nameBytes);
                int count = ReadInt24(s);
                int first = -1;
                for (int i = 0; i < count; i++)
                {
                    long pin = ((long)ReadInt24(s) << 24) | (uint)ReadInt24(s);
                    int at;
                    if (!index.TryGetValue(pin, out at))
                    {
                        at = pins.Count;
                        index[pin] = at;
                        pins.Add(pin);
                        names.Add(name);
                        parent.Add(at);
                    }
                    if (first == -1)
                        first = at;
                    else
                        parent[find(at)] = find(first);
                }
            }

            List<int> roots = new List<int>();
            Dictionary<int, List<int>> nets = new Dictionary<int, List<int>>();
            for (int i = 0; i < pins.Count; i++)
            {
                int root = find(i);
                if (!nets.ContainsKey(root))
                {
                    nets[root] = new List<int>();
                    roots.Add(root);
                }
                nets[root].Add(i);
            }

            MemoryStream output = new MemoryStream();
            foreach (int root in roots)
            {
                List<int> net = nets[root];
                if (net.Count < 2)
                    continue;
                WriteInt24(output, net.Count);
                foreach (int i in net)
                {
                    WriteInt24(output, (int)(pins[i] >> 24));
                    WriteInt24(output, (int)(pins[i] & 0xFFFFFF));
                    byte[] name = Encoding.UTF8.GetBytes(names[i]);
                    output.WriteByte((byte)name.Length);
                    output.Write(name, 0, name.Length);
                }
            }
            return output.ToArray();
        }

        static int ReadInt24(Stream s)
        {
            int v = 0;
            for (int i = 0; i < 3; i++)
            {
                int b = s.ReadByte();
                if (b < 0)
                    throw new InvalidDataException("Link dump ends inside a pin");
                v = (v << 8) | b;
            }
            return v;
        }

        static void WriteInt24(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }
    }

    public static class SvgParts
    {
        /// <summary>
        /// The root's content less metadata, with a pin at the centre of each connector element
        /// (rect, circle, ellipse, line), numbered from 1 in the order given, in one group (the
        /// clients strip the svg element and draw what is left as one element).
        /// </summary>
        public static string Import(string svg, string[] connectors)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(svg);
            foreach (XmlNode meta in doc.GetElementsByTagName("metadata").Cast<XmlNode>().ToList())
                meta.ParentNode.RemoveChild(meta);
            int pinNumber = 1;
            foreach (string id in connectors)
            {
                XmlElement node = doc.SelectSingleNode("//*[@id='" + id.Replace("'", "") + "']") as XmlElement;
                if (node == null)
                    continue;
                double cx, cy;
                switch (node.LocalName)
                {
                    case "rect":
                        cx = Number(node, "x") + Number(node, "width") / 2;
                        cy = Number(node, "y") + Number(node, "height") / 2;
                        break;
                    case "line":
                        cx = (Number(node, "x1") + Number(node, "x2")) / 2;
                        cy = (Number(node, "y1") + Number(node, "y2")) / 2;
                        break;
                    case "circle":
                    case "ellipse":
                        cx = Number(node, "cx");
                        cy = Number(node, "cy");
                        break;
                    default:
                        continue;
                }
                XmlElement pin = doc.CreateElement("pin");
                pin.SetAttribute("x", cx.ToString(System.Globalization.CultureInfo.InvariantCulture));
                pin.SetAttribute("y", cy.ToString(System.Globalization.CultureInfo.InvariantCulture));
                pin.SetAttribute("pin", (pinNumber++).ToString());
                node.ParentNode.AppendChild(pin);
            }
            string inner = System.Text.RegularExpressions.Regex.Replace(doc.DocumentElement.InnerXml, " xmlns(:\\w+)?=\"[^\"]*\"", "")
                .Replace("xlink:", "").Replace("sodipodi:", "");
            return "<svg><g>" + inner + "</g></svg>";
        }

        static double Number(XmlElement e, string name)
        {
            string v = e.GetAttribute(name).Replace("px", "");
            return v.Length == 0 ? 0 : double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class Janino
    {
        static string _driverDir;
        static readonly string JaninoJars = "/usr/share/java/janino.jar:/usr/share/java/commons-compiler.jar";

        /// <summary>
        /// Compiles the small Java driver (JaninoCompile.java) that hands a source to Janino.
        /// </summary>
        public static void Prepare(string workDir)
        {
            _driverDir = Path.Combine(workDir, "driver");
            Directory.CreateDirectory(_driverDir);
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaninoCompile.java");
            string output;
            if (Run("javac", "-nowarn -cp " + JaninoJars + " -d \"" + _driverDir + "\" \"" + source + "\"", out output) != 0)
                Console.Error.WriteLine("javac: " + output);
        }

        /// <summary>
        /// The class files of the source, or null with the compiler's messages.
        /// </summary>
        public static List<byte[]> Compile(string apiStubDir, string name, string source, out string messages)
        {
            string dir = Path.Combine(Path.GetTempPath(), "belnonor-janino-" + Guid.NewGuid().ToString("N"));
            string outDir = Path.Combine(dir, "classes");
            Directory.CreateDirectory(outDir);
            try
            {
                string file = Path.Combine(dir, name + ".java");
                File.WriteAllText(file, source);
                int rc = Run("java", "-cp " + JaninoJars + ":\"" + _driverDir + "\" JaninoCompile \"" + apiStubDir + "\" \"" + outDir + "\" \"" + file + "\" " + name, out messages);
                if (rc != 0)
                    return null;
                // The driver prints the class files in Janino's order, the unit's first class first.
                return messages.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(f => File.ReadAllBytes(Path.Combine(outDir, f.Trim()))).ToList();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        static int Run(string program, string arguments, out string output)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process p = Process.Start(info))
                {
                    string err = null;
                    Thread t = new Thread(() => err = p.StandardError.ReadToEnd());
                    t.Start();
                    output = p.StandardOutput.ReadToEnd();
                    t.Join();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        output += err;
                    return p.ExitCode;
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                output = "org.codehaus.commons.compiler.CompileException: " + program + " is not installed: " + e.Message;
                return -1;
            }
        }
    }
}
