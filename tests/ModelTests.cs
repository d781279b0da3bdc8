using System.IO;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.common;
using com.solvaria.openBELNONOR.xml;
using Xunit;

// The drawing engine fills shared tables without a lock, as the program does on its one UI thread:
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELNONOR.Tests
{
    public class ModelTests
    {
        // One group of the net map: a 24-bit count, then per pin a 24-bit component, 24-bit pin, name.
        static void Group(Stream s, params object[] pins)
        {
            int count = pins.Length / 3;
            s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)count);
            for (int i = 0; i < pins.Length; i += 3)
            {
                s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)(int)pins[i]);
                s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)(int)pins[i + 1]);
                byte[] name = System.Text.Encoding.UTF8.GetBytes((string)pins[i + 2]);
                s.WriteByte((byte)name.Length); s.Write(name, 0, name.Length);
            }
        }

        [Fact]
        public void ResolveJoinsThePinsOfAGroupIntoOneNet()
        {
            var map = new MemoryStream();
            Group(map, 1, 0, "A", 2, 3, "A");
            Group(map, 1, 1, "B", 3, 0, "B");
            var model = new OpenBELNONORModel(null, 4);

            model.Resolve(map.ToArray());

            Assert.Equal(model.getVoltageNode(1, 0), model.getVoltageNode(2, 3));
            Assert.Equal(model.getVoltageNode(1, 1), model.getVoltageNode(3, 0));
            Assert.NotEqual(model.getVoltageNode(1, 0), model.getVoltageNode(1, 1));
            Assert.Equal("?", model.getVoltageNode(3, 5));
        }

        /// <summary>
        /// A group that joins a pin of one net to a pin of another merges the two: the model keeps
        /// one net, and its netlist lists each pin once.
        /// </summary>
        [Fact]
        public void AGroupJoiningTwoNetsLeavesOneNet()
        {
            var map = new MemoryStream();
            Group(map, 1, 0, "A", 2, 0, "A");
            Group(map, 3, 0, "B", 4, 0, "B");
            Group(map, 2, 0, "C", 3, 0, "C");
            var model = new OpenBELNONORModel(null, 5);

            model.Resolve(map.ToArray());

            Assert.Single(model.Voltages);
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(model.generateNetlist(), "<PIN ").Count);
        }

        // A part that holds the run thread at its first question until the test lets it go.
        class Held : com.solvaria.sim.OpenBELNONORComponent
        {
            public readonly System.Threading.ManualResetEvent Go = new System.Threading.ManualResetEvent(false);
            readonly System.Threading.Thread owner = System.Threading.Thread.CurrentThread;
            public override bool IsSchematic { get { if (System.Threading.Thread.CurrentThread != owner) Go.WaitOne(); return false; } }
        }

        /// <summary>
        /// A stop that comes before the run thread has got going still ends the run: no frames are
        /// drawn after it.
        /// </summary>
        [Fact]
        public void AStopBeforeTheRunGetsGoingEndsTheRun()
        {
            int frames = 0;
            var model = new OpenBELNONORModel(new Board { OnFrame = () => frames++ }, 1);
            var part = new Held();
            model.getComponentPins(0, part, 0);

            model.startSim();
            model.stopSim();
            part.Go.Set();
            System.Threading.Thread.Sleep(500);
            int seen = frames;
            System.Threading.Thread.Sleep(500);
            int later = frames;
            model.stopSim();

            Assert.Equal(seen, later);
        }

        /// <summary>
        /// Where the decimal separator is a comma, a part's pin at a fractional place in its
        /// drawing (SVG numbers use a point) still sits there: a link to it ends at that place.
        /// </summary>
        [Fact]
        public void APinAtAFractionalPlaceIsReadAlikeInACommaLocale()
        {
            const string part = "<g id='LAMP'><rect x='0' y='0' width='40' height='20'/>" +
                "<g id='Pin-1'><circle cx='0.25' cy='10.25' r='2'/></g></g>";
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var sheet = new Sheet();
                var a = new Placed(1, sheet, part, 100, 50);
                var b = new Placed(2, sheet, part, 200, 150);
                sheet.g.appendComponent(a);
                sheet.g.appendComponent(b);
                sheet.Picture();

                sheet.appendLink(a, 1, b, 1, true);

                Assert.Contains("<line x1=\"100\" y1=\"60\" x2=\"200\" y2=\"160\"", sheet.getLinksSVG(0, false));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A library that Libraries names lists its parts from the same document Component reads.
        /// </summary>
        [Fact]
        public void ALibraryListsThePartsOfItsPinDefinitions()
        {
            IopenBELNONORXmlNodeList parts = PinDef.Library(new Toolkit(), "74XX");

            Assert.Contains(parts, n => n.Attributes.GetNamedItem("name").Value == "7400");
        }

        /// <summary>
        /// A node that is not an element, such as text, has no attributes to list.
        /// </summary>
        [Fact]
        public void ATextNodeListsNoAttributes()
        {
            IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
            doc.LoadXml("<PIN no='1'>RB0</PIN>");

            Assert.Empty(doc.DocumentElement.FirstChild.Attributes);
        }
    }
}
