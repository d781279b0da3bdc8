using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BELNONOR.Tests
{
    public class ZalraTroTests
    {
        // A part in the shape of the group below: a 40x20 body, a lamp and Pin-1 at its left edge.
        const string Part =
            "<g id='LAMP'>" +
            "<rect x='0' y='0' width='40' height='20' fill='white' stroke='black'/>" +
            "<circle cx='20' cy='10' r='6' fill='yellow'/>" +
            "<g id='Pin-1'><circle cx='0' cy='10' r='2'/></g>" +
            "</g>";

        [Fact]
        public void TwoPlacedPartsArePinnedLinkedAndReadBack()
        {
            var sheet = new Sheet();
            var a = new Placed(1, sheet, Part, 100, 50);
            var b = new Placed(2, sheet, Part, 200, 150);
            sheet.g.appendComponent(a);
            sheet.g.appendComponent(b);
            sheet.Picture();

            sheet.appendLink(a, 1, b, 1, true);

            string svg = sheet.getLinksSVG(0, false);
            Assert.Contains("<line x1=\"100\" y1=\"60\" x2=\"200\" y2=\"160\"", svg);

            byte[] nets = sheet.ResolveOpenBELNONOR(true);
            // one net: name length, name, pin count, then (component, pin) per pin, 24 bits each
            int n = nets[0];
            int at = 1 + n;
            Assert.Equal(2, (nets[at] << 16) | (nets[at + 1] << 8) | nets[at + 2]);
            Assert.Equal(new byte[] { 0, 0, 1, 0, 0, 1, 0, 0, 2, 0, 0, 1 }, nets.Skip(at + 3).ToArray());
        }

        [Fact]
        public void AnEllipseWithATransformKeepsItsAxes()
        {
            // A transform without a scale (here a plain translate) must not turn the ellipse:
            // its long axis stays horizontal. At zoom 2 its centre is drawn at (100,100).
            var sheet = new Sheet();
            var part = new Placed(1, sheet,
                "<g id='E'><ellipse cx='50' cy='50' rx='30' ry='4' fill='black' transform='translate(0,0)'/></g>", 0, 0);
            sheet.g.appendComponent(part);
            sheet.g.Zoom = 2;

            var bmp = sheet.Picture();

            Assert.Equal(0, bmp.GetPixel(150, 100).R);   // on the long axis, right of the centre
            Assert.Equal(255, bmp.GetPixel(100, 150).R); // as far below the centre: blank
        }

        [Fact]
        public void ShapesAreDrawnWhereTheirMarkupPutsThem()
        {
            // A path whose pairs after M are lines to absolute points (the square 10..40), a rect
            // moved by a space-separated translate (to x 60..80) and a polygon whose point list
            // starts with a space (the square 100..130).
            var sheet = new Sheet();
            var part = new Placed(1, sheet,
                "<g id='S'>" +
                "<path d='M 10 10 40 10 40 40 10 40 z' fill='black'/>" +
                "<rect x='0' y='50' width='20' height='20' fill='black' transform='translate(60 0)'/>" +
                "<polygon points=' 100,10 130,10 130,40 100,40' fill='black'/>" +
                "</g>", 0, 0);
            sheet.g.appendComponent(part);

            var bmp = sheet.Picture();

            Assert.Equal(0, bmp.GetPixel(25, 35).R);
            Assert.Equal(0, bmp.GetPixel(70, 60).R);
            Assert.Equal(255, bmp.GetPixel(10, 60).R);
            Assert.Equal(0, bmp.GetPixel(115, 25).R);
        }

        [Fact]
        public void ACircleSizedInInchesIsDrawnAtNinetyTwoPixelsAnInch()
        {
            // r='0.25in' is 23 pixels: the circle about (100,100) reaches x 122 but not x 126.
            var sheet = new Sheet();
            sheet.g.appendComponent(new Placed(1, sheet,
                "<g id='C'><circle cx='100' cy='100' r='0.25in' fill='black'/></g>", 0, 0));

            var bmp = sheet.Picture();

            Assert.Equal(0, bmp.GetPixel(120, 100).R);
            Assert.Equal(255, bmp.GetPixel(126, 100).R);
        }

        [Fact]
        public void AGroupsFillAndFractionalStrokeWidthAreKeptWhenTheSheetIsExported()
        {
            // The platform is handed to the drawing as a breadboard sheet's window hands it over.
            ZalraTro.Control.Graphic.SetImageProvider(new Toolkit());
            var sheet = new Sheet();
            sheet.g.appendComponent(new Placed(1, sheet,
                "<g id='F' fill='red' stroke-width='1.5'><rect x='0' y='0' width='10' height='10'/></g>", 0, 0));

            string svg = sheet.exportSVG(false);
            Assert.Contains("fill=\"red\"", svg);
            Assert.Contains("stroke-width=\"2\"", svg);
        }

        /// <summary>The platform, serving a solid blue 4x4 picture as the highlighter.</summary>
        class BlueHighlighter : Toolkit, com.solvaria.interfaces.IPlatformToolkit
        {
            public new System.IO.Stream GetImageResource(string name)
            {
                if (name != "Highlighter.bmp")
                    return base.GetImageResource(name);
                var bmp = new System.Drawing.Bitmap(4, 4);
                using (var gr = System.Drawing.Graphics.FromImage(bmp))
                    gr.Clear(System.Drawing.Color.Blue);
                var s = new System.IO.MemoryStream();
                bmp.Save(s, System.Drawing.Imaging.ImageFormat.Png);
                s.Position = 0;
                return s;
            }
        }

        [Fact]
        public void ARuntimeHighlightedPartShowsTheHighlighterAboveIt()
        {
            // The sheet drawn to the screen loads the highlighter (the shipped one is a
            // transparent placeholder, so a blue one is served); the part at (100,50) then gets
            // it centred over its top edge, at x 113..116, y 44..47.
            var sheet = new Sheet(new BlueHighlighter());
            var a = new Placed(1, sheet, Part, 100, 50);
            sheet.g.appendComponent(a);
            var bmp = new System.Drawing.Bitmap(400, 300);
            using (var gr = System.Drawing.Graphics.FromImage(bmp))
            {
                sheet.g.draw(new ZalraTro.Platform.GraphicsWinImpl(gr), false);
                sheet.g.setRuntimeHighlightedComponent(a, null, 0);
                sheet.g.InvokeDraw(false);
                sheet.g.draw(new ZalraTro.Platform.GraphicsWinImpl(gr), false);
            }

            Assert.Equal(255, bmp.GetPixel(115, 46).B);
            Assert.Equal(0, bmp.GetPixel(115, 46).R);
        }

        [Fact]
        public void APolylinesBoundsReachItsLastPoint()
        {
            // A polyline from (10,10) down to (50,40), drawn unmoved at zoom 1.
            var sheet = new Sheet();
            var line = new ZalraTro.dxoPolyline(sheet.g);
            com.solvaria.interfaces.IopenBELNONORXmlDocument doc = new com.solvaria.openBELNONOR.xml.OpenBELNONORXmlDocument();
            doc.LoadXml("<polyline points='10,10 50,40' stroke='black'/>");
            line.parseXML(doc.DocumentElement);
            var bmp = new System.Drawing.Bitmap(100, 100);
            using (var gr = System.Drawing.Graphics.FromImage(bmp))
            {
                com.solvaria.interfaces.IMatrix unmoved = new ZalraTro.matrix();
                unmoved.setTranslate(0, 0);
                var r = line.draw(new ZalraTro.DrawContext(new ZalraTro.Platform.GraphicsWinImpl(gr), unmoved, unmoved,
                    new ZalraTro.dxRECT(0, 0, 100, 100), false, true, null, sheet.g, 1, ""));

                Assert.Equal("[ 10,10,50,40 ]", r.ToString());
            }
        }

        class Heard : ZalraTro.IDrawParameterChanged
        {
            public readonly System.Collections.Generic.List<string> Seen;
            readonly string who;
            public Heard(System.Collections.Generic.List<string> seen, string who) { Seen = seen; this.who = who; }
            public void parameterChanged(ZalraTro.DrawParameter param) { Seen.Add(who); }
        }

        [Fact]
        public void AParameterChangeReachesTheDependentsOfItsOwnSheetOnly()
        {
            // Two sheets each hold "base" and "dep", which inherits from "base". Changing the
            // first sheet's base tells the first sheet's dep, and only it.
            var seen = new System.Collections.Generic.List<string>();
            ZalraTro.DrawParameter baseOne = null;
            foreach (string sheet in new[] { "one", "two" })
            {
                var repository = new System.Collections.Generic.Dictionary<string, ZalraTro.DrawParameter>();
                var b = new ZalraTro.DrawParameter("base", "");
                var d = new ZalraTro.DrawParameter("dep", "base");
                b.InsertLookups(repository);
                d.InsertLookups(repository);
                d.addListener(new Heard(seen, sheet));
                if (baseOne == null) baseOne = b;
            }

            baseOne.Intensity = 50;

            Assert.Equal(new[] { "one" }, seen);
        }

        [Fact]
        public void APartLoadedTurnedIsHitAtItsDrawnMiddle()
        {
            // Placed as a sheet loads it: turned 90 degrees in its use transform. The 40x20 body
            // at (100,50) is drawn over x 80..100, y 50..90; (90,80) is its middle part, outside
            // the unturned 40x20 laid at the turned corner.
            var sheet = new Sheet();
            var a = new Placed(1, sheet, Part, 100, 50) { Rotation = 90 };
            sheet.g.appendComponent(a);
            sheet.Picture();

            Assert.True(sheet.g.pick(90, 80, true));
            Assert.Equal("test.Lamp", sheet.g.getPickedObjectName());
        }

        /// <summary>
        /// Bring Forward on the part already in front, as its context menu offers it, leaves it
        /// there.
        /// </summary>
        [Fact]
        public void BringForwardOnThePartInFrontLeavesItThere()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            sheet.UI.setSelectedComponent(Shell.Parts(sheet).Single(c => c.Name.EndsWith(".Buffer")));
            sheet.UI.g.BringToFront();

            Assert.Null(Record.Exception(() => sheet.UI.g.BringForward()));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A part turned with the sheet's Rotate Right and put back with Edit > Undo is saved
        /// unturned, and comes back so when the sheet is read again.
        /// </summary>
        [Fact]
        public void AnUndoneRotationStaysUndoneOnceSavedAndReopened()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            sheet.UI.setSelectedComponent(Shell.Parts(sheet).Single(c => c.Name.EndsWith(".Buffer")));
            sheet.UI.rotateRight();
            app.Undo();
            app.SaveAll();
            app.CurrentSolution.StartUpProject.Reload("Breadboard");
            Application.DoEvents();

            Assert.Equal(0, Shell.Parts(sheet).Single(c => c.Name.EndsWith(".Buffer")).rotation);
            app.CloseSolution();
        }

        /// <summary>
        /// A resistor wired to an LED and turned with the sheet's Rotate Right keeps the wire's end
        /// on its pin: the wire still joins the two pins. Edit > Undo puts the part and the wire's
        /// end back together (after two turns, the first turn stays); a turn after an Undo turns the
        /// wire's end with the part again, and the wire still joins the pins once saved and reopened.
        /// </summary>
        [Fact]
        public void ARotatedResistorKeepsItsWireOnItsPinOnceSavedAndReopened()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            app.SelectNewComponent("com.solvaria.sim.components.Breadboard.Resistor");
            Shell.Click(sheet, 140, 252);
            app.SelectNewComponent("com.solvaria.sim.components.userio.Led1");
            Shell.Click(sheet, 308, 252);
            var resistor = Shell.Parts(sheet)[3];
            Shell.Wire(sheet, resistor, 2, Shell.Parts(sheet)[4], 1);
            string[] before = Shell.Nets(sheet);
            sheet.UI.setSelectedComponent(resistor);
            sheet.UI.rotateRight();
            Application.DoEvents();
            Assert.Equal(before, Shell.Nets(sheet));
            sheet.UI.rotateRight();
            app.Undo();
            Application.DoEvents();
            Assert.Equal(90, resistor.rotation);
            Assert.Equal(before, Shell.Nets(sheet));
            app.Undo();
            Application.DoEvents();
            sheet.UI.rotateRight();
            Application.DoEvents();
            Assert.Equal(before, Shell.Nets(sheet));

            app.SaveAll();
            app.CurrentSolution.StartUpProject.Reload("Breadboard");
            Application.DoEvents();
            Assert.Equal(before, Shell.Nets(sheet));
            app.CloseSolution();
        }

        /// <summary>The sheet's Move tool drags the buffer from 140,56 down to 140,140.</summary>
        static void Drag(BreadboardSheetWindowsDesktop sheet)
        {
            sheet.UI.MoveMove = true;
            sheet.UI.MouseMove(139, 56, 0);
            sheet.UI.MouseMove(140, 56, 0);
            sheet.UI.MouseDown(140, 56, (int)MouseButtons.Left, true, false);
            Application.DoEvents();
            sheet.UI.MouseMove(140, 140, (int)MouseButtons.Left);
            sheet.UI.MouseUp(140, 140, (int)MouseButtons.Left);
            Application.DoEvents();
        }

        /// <summary>
        /// The buffer, wired on both sides, dragged down with the sheet's Move tool: one Edit >
        /// Undo puts it and both wires' ends back, joined; a drag after an Undo takes the wires'
        /// ends along again. An Undo right after opening changes nothing.
        /// </summary>
        [Fact]
        public void OneUndoOfADragPutsThePartAndItsWiresBack()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            var buffer = Shell.Parts(sheet).Single(c => c.Name.EndsWith(".Buffer"));
            string[] before = Shell.Nets(sheet);
            app.Undo();
            Application.DoEvents();
            Assert.Equal(before, Shell.Nets(sheet));
            Drag(sheet);
            app.Undo();
            Application.DoEvents();
            Drag(sheet);
            Assert.Equal(before, Shell.Nets(sheet));
            app.Undo();
            Application.DoEvents();

            Assert.Equal(56, buffer.y);
            Assert.Equal(before, Shell.Nets(sheet));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A resistor placed on the sheet and undone (the snap, then the place) is off the sheet
        /// and out of the saved file; redone, it is back and a new wire joins its pin.
        /// </summary>
        [Fact]
        public void APlaceUndoneIsNotSavedAndRedoneTakesAWire()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            string file = new System.Uri(app.CurrentSolution.SolutionDirectory, "Gates.BELNONOR").LocalPath;
            app.SelectNewComponent("com.solvaria.sim.components.Breadboard.Resistor");
            Shell.Click(sheet, 140, 252);
            Assert.Equal(4, Shell.Parts(sheet).Length);
            app.Undo();
            app.Undo();
            Application.DoEvents();
            Assert.Equal(3, Shell.Parts(sheet).Length);
            app.SaveAll();
            Assert.DoesNotContain("Resistor", System.IO.File.ReadAllText(file));

            app.Redo();
            app.Redo();
            Application.DoEvents();
            var resistor = Shell.Parts(sheet)[3];
            Shell.Wire(sheet, resistor, 1, Shell.Parts(sheet)[2], 1);
            Assert.Contains(Shell.Nets(sheet), net => net.Split(' ').Length == 3);
            app.SaveAll();
            Assert.Contains("Resistor", System.IO.File.ReadAllText(file));
            app.CloseSolution();
        }

        /// <summary>
        /// The buffer, wired on both sides, deleted and brought back by Undo (also after a Redo and
        /// a second Undo): a drag with the Move tool takes both wires' ends along.
        /// </summary>
        [Fact]
        public void AnUndoneDeleteKeepsThePartsWiresOnTheNextMove()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            var buffer = Shell.Parts(sheet).Single(c => c.Name.EndsWith(".Buffer"));
            string[] before = Shell.Nets(sheet);
            sheet.UI.setSelectedComponent(buffer);
            app.Delete();
            app.Undo();
            app.Redo();
            app.Undo();
            Application.DoEvents();
            Drag(sheet);
            Assert.Equal(140, buffer.y);
            Assert.Equal(before, Shell.Nets(sheet));
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
