using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// Files dropped on a breadboard, through the drop handler the sheet hangs on its
    /// drawing; and the code-snippet toolbox of an Arduino source sheet, in the running
    /// application.
    /// </summary>
    [Collection("Application")]
    public class ImportTests
    {
        static string TempFile(string name, Action<string> write)
        {
            string dir = Path.Combine(Path.GetTempPath(), "belnonor-import-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            write(file);
            return file;
        }


        static Component Part(BreadboardSheetX sheet, string cls) =>
            sheet.Breadboard.Components.ComponentList.Single(c => c != null && c.Name == cls);

        static Button Entry(Control parent, string snippet)
        {
            foreach (Control c in parent.Controls)
            {
                Button found = c is Button && ((string)c.Tag ?? "").StartsWith(snippet + ",") ? (Button)c : Entry(c, snippet);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// An .svg and a picture dropped together on the sheet's drawing: each becomes a part, the
        /// SVG drawn from the file (imported through the services stand-in), the picture with its
        /// bytes and its size.
        /// </summary>
        [Fact]
        public void ADroppedSvgAndADroppedPictureEachPlaceAsAPart()
        {
            string svg = TempFile("part.svg", f => File.WriteAllText(f,
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"120\" height=\"80\"><rect x=\"0\" y=\"0\" width=\"120\" height=\"80\" fill=\"yellow\"/><circle cx=\"60\" cy=\"40\" r=\"30\" fill=\"blue\"/></svg>"));
            string png = TempFile("picture.png", f =>
            {
                using (var bmp = new System.Drawing.Bitmap(90, 60))
                    bmp.Save(f, System.Drawing.Imaging.ImageFormat.Png);
            });
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);

            ZalraTro.Control.Graphic graphic = Shell.Find<ZalraTro.Control.Graphic>(sheet.getEditor());
            var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { svg, png }), 0, 100, 100, DragDropEffects.Copy, DragDropEffects.Copy);
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(graphic, new object[] { drop });

            Component drawing = Part(sheet, "OpenBELNONORLibVB.Drawing.SVGElt");
            Assert.Contains("<circle cx=\"60\" cy=\"40\" r=\"30\" fill=\"blue\"", drawing.getPropertyValue("SVG"));
            Component picture = Part(sheet, "com.solvaria.sim.components.Drawing.Image");
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(png)), picture.getPropertyValue("Image"));
            Assert.Equal(new[] { "90", "60" }, new[] { picture.getPropertyValue("Width"), picture.getPropertyValue("Height") });
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A Fritzing part file dropped on the sheet, as the drop handler pastes it once its
        /// Fritzing licence check passes (the check stays: no licence here): the part is drawn
        /// from the breadboard drawing the part file names, with a pin at each connector.
        /// </summary>
        [Fact]
        public void ADroppedFritzingPartPlacesWithAPinAtEachConnector()
        {
            string fzp = TempFile("led.fzp", f => File.WriteAllText(f,
                "<module><views><breadboardView><layers image=\"led.svg\"/></breadboardView></views><connectors>" +
                "<connector id=\"connector0\"><views><breadboardView><p svgId=\"connector0pin\"/></breadboardView></views></connector>" +
                "<connector id=\"connector1\"><views><breadboardView><p svgId=\"connector1pin\"/></breadboardView></views></connector>" +
                "</connectors></module>"));
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(fzp), "led.svg"),
                "<svg xmlns=\"http://www.w3.org/2000/svg\"><circle cx=\"20\" cy=\"20\" r=\"15\" fill=\"red\"/>" +
                "<rect id=\"connector0pin\" x=\"10\" y=\"40\" width=\"4\" height=\"10\"/><rect id=\"connector1pin\" x=\"26\" y=\"40\" width=\"4\" height=\"10\"/></svg>");
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            Assert.False(app.LicenseManager.IsFritzingLicensed);

            sheet.Breadboard.pasteXML(app.PlatformToolkit.GetStringResource("FritzingElt.XML").Replace("@FZ", fzp));

            Component part = Part(sheet, "com.solvaria.svg.Fritzing");
            Assert.Equal("2", part.getPropertyValue("Pins"));
            Assert.Contains("<pin x=\"28\" y=\"45\" pin=\"2\"", part.getPropertyValue("SchematicSVG"));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The local Fritzing import scales a drawing whose root has a plain width and no viewBox
        /// by its default factor.
        /// </summary>
        [Fact]
        public void AFritzingDrawingWithoutAViewBoxTakesTheDefaultScale()
        {
            var svg = new System.Xml.XmlDocument();
            svg.LoadXml("<svg width=\"40\" height=\"60\"><rect id=\"connector0pin\" x=\"10\" y=\"40\" width=\"4\" height=\"10\"/></svg>");
            var importer = new OpenBELNONOR.Platform.Windows.Fritzing.FritzingImporterServiceImpl();
            MethodInfo scale = importer.GetType().GetMethod("ScaleHeader", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(System.Xml.XmlDocument) }, null);

            Assert.Equal(1.55552, scale.Invoke(importer, new object[] { svg }));
        }

        /// <summary>
        /// A drawing whose width is in millimetres scales as the same drawing with its width in
        /// inches.
        /// </summary>
        [Fact]
        public void AFritzingDrawingInMillimetresScalesAsInInches()
        {
            var importer = new OpenBELNONOR.Platform.Windows.Fritzing.FritzingImporterServiceImpl();
            MethodInfo scale = importer.GetType().GetMethod("ScaleHeader", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(System.Xml.XmlDocument) }, null);
            Func<string, double> scaleOf = width =>
            {
                var svg = new System.Xml.XmlDocument();
                svg.LoadXml("<svg width=\"" + width + "\" height=\"1in\" viewBox=\"0 0 70 35\"/>");
                return (double)scale.Invoke(importer, new object[] { svg });
            };

            Assert.Equal(scaleOf("2in"), scaleOf("50.8mm"), 6);
        }

        /// <summary>
        /// A drawing's dotted sizes scale the same on a machine whose culture writes decimals with
        /// a comma.
        /// </summary>
        [Fact]
        public void AFritzingDrawingScalesTheSameUnderACommaDecimalCulture()
        {
            var svg = new System.Xml.XmlDocument();
            svg.LoadXml("<svg width=\"0.25in\" height=\"1in\" viewBox=\"0 0 35.5 70\"/>");
            var importer = new OpenBELNONOR.Platform.Windows.Fritzing.FritzingImporterServiceImpl();
            MethodInfo scale = importer.GetType().GetMethod("ScaleHeader", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(System.Xml.XmlDocument) }, null);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");

                Assert.Equal(0.25 * 140 / 35.5, (double)scale.Invoke(importer, new object[] { svg }), 6);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A source sheet of an Arduino and of a DROIDINO sketch, each with a sketch open: a click
        /// on the template entry of the sheet's snippet toolbox puts the template into the editor.
        /// </summary>
        [Theory]
        [InlineData("Java", "New Arduino Template", "public class Blink extends BelnonorDUO{")]
        [InlineData("DROIDINO", "New DROID Template", "public class Blink extends WelviNexActivity{")]
        public void ASnippetEntryOfTheSourceSheetsToolboxInsertsItsTextIntoTheEditor(string language, string snippet, string inserted)
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Snippets", language, "Blink.java");
            // A click into the sketch selects its editor for the snippets.
            typeof(Control).GetMethod("OnGotFocus", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Shell.Find<BELNONOR.Languages.AnyEditor.BELNONOREditor>(sheet.getEditor()).Editor, new object[] { EventArgs.Empty });

            Entry(app.MainForm, snippet).PerformClick();

            Assert.Contains(inserted, sheet.CurrentEditor.SourceText);
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
