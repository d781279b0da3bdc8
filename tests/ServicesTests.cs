/*
 * Runs the application's service clients end to end and checks their results: Intel HEX reading
 * and writing, Java compilation with error mapping and unreachable-host handling, the Boo source
 * wrapper, the Fritzing SVG importer, the link-to-net mapper, licence activation, board
 * enumeration and the phone link protocol. Each call that takes licence data is given the same
 * unlicensed provider, so results never depend on a real licence. Source files go to fresh
 * temporary folders. Private members are reached through reflection where a test has to change or
 * call them. The one test that swaps the service host puts it back in a finally block, so later
 * tests see the usual host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using AppEngine;
using BELNONOR.Core;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using USB.LornedexIO;
using Xunit;

namespace BELNONOR.Tests
{
    // Through the clients' own code against the running stand-in stubs/server (.ci/run starts it;
    // BELNONOR.exe.config points every service host at it).
    public class ServicesTests
    {
        /// <summary>
        /// Licence provider built in place: both values are fresh GUIDs, and ReadLicenses splits
        /// the CSV on commas, so a single GUID gives one entry. Append and RemoveAt refuse every
        /// change by returning false.
        /// </summary>
        class Licences : ILicenseProvider
        {
            public string Token { get; set; }
            public string LicensesCSV { get; set; }
            public string Name { get { return "test"; } }
            public List<string> ReadLicenses() { return new List<string>(LicensesCSV.Split(',')); }
            public bool Append(string license) { return false; }
            public bool RemoveAt(int index) { return false; }
        }

        static readonly Licences Unlicensed = new Licences { Token = Guid.NewGuid().ToString(), LicensesCSV = Guid.NewGuid().ToString() };

        [Fact]
        public void HexFileIsConvertedToProgramWords()
        {
            // Four records: an extended linear address of 0, four data bytes at address 0, two
            // bytes at address 6, then the end-of-file record.
            string hex = ":020000040000FA\n:0400000001020304F2\n:02000600FFEE0B\n:00000001FF\n";
            var service = new HEXReaderService();

            int code = service.ConvertHEX(hex, Unlicensed.Token, Unlicensed.LicensesCSV, null);

            Assert.Equal(AppEngineService.RESPONSE_OK, code);
            // Bytes are paired little-endian into words: 01 02 gives 0x0201 and 03 04 gives
            // 0x0403. Byte address 6 is word 3, so FF EE gives 0xEEFF, and the unwritten word 2 is
            // filled with 0xFFFF.
            Assert.Equal(new[] { 0x0201, 0x0403, 0xFFFF, 0xEEFF }, service.Program);
        }

        [Fact]
        public void IntelHexRecordsStartAtTheirWordsAndEndAtABlank()
        {
            // The -1 entry writes no bytes, so the record breaks there. Word 3 starts a new record
            // at byte address 6, and each word goes out low byte first (01 00, 02 00, 03 00).
            string hex = HEXGenerator.GetIntelHEX(new[] { 1, 2, -1, 3 }, 0x100, 4);

            Assert.Equal(new[] { ":020000040000FA", ":0400000001000200F9", ":020006000300F5", ":00000001FF" },
                hex.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void HexFileWithExtendedAddressPlacesWordsThere()
        {
            // Extended segment address 0x0001 -> base 0x10.
            string hex = ":020000020001FB\n:020000003412B8\n:00000001FF\n";
            var service = new HEXReaderService();

            Assert.Equal(AppEngineService.RESPONSE_OK, service.ConvertHEX(hex, Unlicensed.Token, Unlicensed.LicensesCSV, null));
            // A segment base of 0x10 bytes is word 8, so the program grows to 9 words. Words 0 to
            // 7 are the 0xFFFF fill, and 34 12 is read as 0x1234.
            Assert.Equal(9, service.Program.Length);
            Assert.Equal(0x1234, service.Program[8]);
            Assert.Equal(0xFFFF, service.Program[0]);
        }

        [Fact]
        public void CorruptHexFileIsRefusedWithItsLine()
        {
            // The second record's checksum does not match its bytes, so conversion stops with an
            // error that names the line and the cause.
            string hex = ":0400000001020304F2\n:0400040005060708F3\n:00000001FF\n";
            var service = new HEXReaderService();

            int code = service.ConvertHEX(hex, Unlicensed.Token, Unlicensed.LicensesCSV, null);

            Assert.Equal(AppEngineService.RESPONSE_EXCEPTION_ERRORS, code);
            Assert.Contains("Line 2", service.ExceptionErrors);
            Assert.Contains("checksum", service.ExceptionErrors);
        }

        /// <summary>
        /// Each call makes its own GUID-named folder, so files with the same name in different
        /// tests never overwrite each other.
        /// </summary>
        static string WriteSource(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "belnonor-test-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void JavaClassIsCompiled()
        {
            string file = WriteSource("Blink.java",
                "import lornedex.io.*;\n" +
                "public class Blink {\n" +
                "  FIFO queue;\n" +
                "  int count;\n" +
                "  public void loop() { count = count + 1; }\n" +
                "}\n");
            var service = new JavaCompilerService();

            // The third argument is false here and true in the proxy test; that is the only
            // difference between the two calls.
            int code = service.CompileJavaClassFile(new List<string> { file }, Unlicensed, false, null);

            Assert.Equal(JavaCompilerService.RESPONSE_JAVACLASS_OK, code);
            List<Stream> classes = service.JavaClasses;
            Assert.Single(classes);
            byte[] magic = new byte[4];
            // Reading from the start of the first stream; 0xCAFEBABE is the magic number that
            // opens every Java class file.
            classes[0].Read(magic, 0, 4);
            Assert.Equal(new byte[] { 0xCA, 0xFE, 0xBA, 0xBE }, magic);
        }

        [Fact]
        public void CompileErrorIsReportedAtItsFileAndLine()
        {
            // Merged, the headers of both files come first, so the error sits on another line of
            // the merged source than in Second.java; the source map takes it back.
            string first = WriteSource("First.java", "import java.util.*;\npublic class First {\n  int a;\n}\n");
            string second = WriteSource("Second.java", "import java.io.*;\nclass Second {\n  void f() {\n    undefinedCall();\n  }\n}\n");
            var service = new JavaCompilerService();

            int code = service.CompileJavaClassFile(new List<string> { first, second }, Unlicensed, false, null);

            Assert.Equal(JavaCompilerService.RESPONSE_COMPILE_ERRORS, code);
            List<ICompilerError> errors = service.ErrorMap;
            Assert.Single(errors);
            Assert.Equal(second, errors[0].File);
            Assert.Equal(4, errors[0].Line);
            Assert.Contains("undefinedCall", errors[0].Description);
        }

        [Fact]
        public void AnUnreachableCloudCompilerIsReportedAsUnreachable()
        {
            string file = WriteSource("Blink.java", "public class Blink {\n}\n");
            // The host lives in a private static field, so it is read and written through
            // reflection; the value from ServiceHost.Host is kept so it can be written back.
            FieldInfo host = typeof(ServiceHost).GetField("_host", BindingFlags.NonPublic | BindingFlags.Static);
            string before = ServiceHost.Host;
            // Nothing is expected to answer on port 1 of the loopback address, so the compile call
            // cannot reach a server.
            host.SetValue(null, "http://127.0.0.1:1");
            try
            {
                var service = new JavaCompilerService();

                Assert.Equal(JavaCompilerService.RESPONSE_UNREACHABLE, service.CompileBinary(new List<string> { file }, Unlicensed.Token, Unlicensed.LicensesCSV));
                // Beyond the return code, the client also records errors for the failed call.
                Assert.NotNull(service.CompilerErrors);
            }
            finally
            {
                host.SetValue(null, before);
            }
        }

        [Fact]
        public void JavaClassIsCompiledThroughTheProxy()
        {
            string file = WriteSource("Proxied.java", "public class Proxied {\n  int x;\n}\n");
            var service = new JavaCompilerService();

            int code = service.CompileJavaClassFile(new List<string> { file }, Unlicensed, true, null);

            Assert.Equal(JavaCompilerService.RESPONSE_JAVACLASS_OK, code);
            Assert.Single(service.JavaClasses);
        }

        [Fact]
        public void BooCodeAfterAOneLineOrAnIndentedDocstringIsStillIndentedIntoTheClass()
        {
            var info = new SourceInfo { Name = "Blink", Source = new List<string> {
                "def setup():", "    \"\"\"Blink the LED.\"\"\"", "    pass",
                "def loop():", "    \"\"\"", "    Toggle it.", "    \"\"\"", "    pass" } };

            // The wrapper is private and runs on a list of sources, changing each SourceInfo in
            // place and setting HeaderOffset to the number of lines put in front.
            typeof(JavaCompilerService).GetMethod("AddAlriTorFramework", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new JavaCompilerService(), new object[] { new List<SourceInfo> { info } });

            // Traced: "    pass" turns its four spaces into a tab and gains one more for the
            // class, giving two tabs, while "def loop():" gains one. Offset 7 is the final pass,
            // after the three-line docstring.
            Assert.Equal("\t\tpass", info.Source[info.HeaderOffset + 2]);
            Assert.Equal("\tdef loop():", info.Source[info.HeaderOffset + 3]);
            Assert.Equal("\t\tpass", info.Source[info.HeaderOffset + 7]);
        }

        [Fact]
        public void FritzingPartGetsAPinAtEachConnector()
        {
            string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\"><metadata>x</metadata>"
                + "<rect id=\"connector0pin\" x=\"10\" y=\"20\" width=\"4\" height=\"6\" />"
                + "<circle id=\"connector1pin\" cx=\"30\" cy=\"40\" r=\"2\" /></svg>";

            string part = new com.solvaria.svg.FritzingImporterService().ImportFritzing(svg, new[] { "connector0pin", "connector1pin" }, Unlicensed.Token, Unlicensed.LicensesCSV);

            // The rect's pin is its centre: 10 + 4/2 = 12 and 20 + 6/2 = 23. The circle's centre
            // is used as it stands. Pins are numbered from 1 in the order of the connector ids
            // given.
            Assert.Contains("<pin x=\"12\" y=\"23\" pin=\"1\"", part);
            Assert.Contains("<pin x=\"30\" y=\"40\" pin=\"2\"", part);
            Assert.DoesNotContain("metadata", part);
        }

        // One link as dxLink.SerialiseLinkInfo writes it: name, 24-bit pin count, component/pin pairs.
        static void Link(Stream s, string name, params int[] pins)
        {
            byte[] n = Encoding.UTF8.GetBytes(name);
            // The name's length goes out as one byte before its UTF-8 bytes.
            s.WriteByte((byte)n.Length); s.Write(n, 0, n.Length);
            int count = pins.Length / 2;
            // The count and each value take three bytes, high bytes first; only the low byte is
            // set, so only values up to 255 come out as given.
            s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)count);
            foreach (int v in pins)
            {
                s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)v);
            }
        }

        [Fact]
        public void LinkDumpIsMappedToConnectedNets()
        {
            var dump = new MemoryStream();
            Link(dump, "A", 1, 0, 2, 3);   // A and B share pin 2.3: one net
            Link(dump, "B", 2, 3, 3, 1);
            Link(dump, "C", 4, 0, 5, 0);
            Link(dump, "D", 6, 0);         // a lone pin joins nothing
            var model = new OpenBELNONORModel(null, 7);

            // The service turns the raw dump into net data, and Resolve loads that data into the
            // model that answers getVoltageNode.
            byte[] nets = new OpenBELNONORService().MapOpenBELNONOR(dump.ToArray(), Unlicensed.Token, Unlicensed.LicensesCSV, null);
            model.Resolve(nets);

            Assert.Equal(model.getVoltageNode(1, 0), model.getVoltageNode(3, 1));
            Assert.Equal(model.getVoltageNode(4, 0), model.getVoltageNode(5, 0));
            Assert.NotEqual(model.getVoltageNode(1, 0), model.getVoltageNode(4, 0));
            // A pin that belongs to no shared net gives "?" as its node.
            Assert.Equal("?", model.getVoltageNode(6, 0));
        }

        [Fact]
        public void LicenceActivationIsRefusedAndNoFeatureIsLicensed()
        {
            var licences = new LicenseManagerBELNONOR(null);

            bool answered = licences.ActivateWithGoogle(Unlicensed);

            // The call reports that the server answered, even though the activation itself was
            // refused.
            Assert.True(answered);
            // Every feature index from 0 up to FEATURE_COUNT is checked, so no feature is licensed
            // after a refused activation.
            for (int feature = 0; feature < LicenseManagerBELNONOR.FEATURE_COUNT; feature++)
                Assert.False(licences.IsFeatureLicensed(feature));
            Assert.False(licences.IsPowerUpLicensed);
        }

        [Fact]
        public void WithNoBoardAttachedEnumerationFindsNone()
        {
            Assert.Empty(BelnonorIODevice.EnumerateBELNONORDevices(true));
            Assert.Empty(BelnonorIODevice.EnumerateBELNONORLicenseProviders(true));
        }

        // The WelviNex phone link as WelviNexActivity joins it: SocketClient fills a JavaInputStream
        // and sends the JavaOutputStream each cycle; RemoteConnection reads and writes over them.
        [Fact]
        public void AByteArrayFromThePhoneWaitsForItsLengthToArrive()
        {
            var fromPhone = new welvinex.protocol.JavaInputStream();
            var connection = new welvinex.protocol.RemoteConnection(fromPhone, new welvinex.protocol.JavaOutputStream());
            // The bytes arrive 200 ms after the read starts. The first byte, 3, is the length,
            // followed by three data bytes.
            var phone = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(200); fromPhone.write(new byte[] { 3, 7, 8, 9 }, 4); });
            phone.Start();

            // This read blocks until the length byte and all the bytes it counts have been
            // written.
            byte[] array = connection.readByteArray();

            phone.Join();
            Assert.Equal(new byte[] { 7, 8, 9 }, array);
        }

        [Fact]
        public void AStringLongerThanTheSendBufferGoesOutWhole()
        {
            var toPhone = new welvinex.protocol.JavaOutputStream();
            var connection = new welvinex.protocol.RemoteConnection(new welvinex.protocol.JavaInputStream(), toPhone);
            string text = new string('x', 1500);

            // writeString only fills the output stream; nothing reaches the wire until
            // write(Stream) copies it out.
            connection.writeString(text);
            var wire = new MemoryStream();
            toPhone.write(wire);

            byte[] sent = wire.ToArray();
            // The length goes first as two bytes, low byte first: 1500 is 0x05DC, so 0xDC and then
            // 0x05, followed by every character as ASCII.
            Assert.Equal(new byte[] { 1500 & 0xFF, 1500 >> 8 }, new[] { sent[0], sent[1] });
            Assert.Equal(text, Encoding.ASCII.GetString(sent, 2, sent.Length - 2));
        }

        [Fact]
        public void APhoneThatHangsUpIsNoLongerConnected()
        {
            var client = new welvinex.protocol.SocketClient();
            // The client listens on loopback port 4444 in the background. Each wait loop polls up
            // to 100 times at 20 ms, about two seconds, for the state it needs.
            client.startConnection();
            try
            {
                for (int i = 0; i < 100 && !client.listening; i++) System.Threading.Thread.Sleep(20);
                var phone = new System.Net.Sockets.TcpClient();
                phone.Connect(System.Net.IPAddress.Loopback, 4444);
                for (int i = 0; i < 100 && !client.isConnected(); i++) System.Threading.Thread.Sleep(20);
                Assert.True(client.isConnected());

                // Closing the socket from the phone side has to be seen by the client within the
                // polling window below.
                phone.Close();
                for (int i = 0; i < 100 && client.isConnected(); i++) System.Threading.Thread.Sleep(20);

                Assert.False(client.isConnected());
            }
            finally
            {
                // quit runs even when an assert fails, so the listener on port 4444 is stopped
                // before later runs.
                client.quit();
            }
        }
    }
}
