using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// Netlist, fab map, BOM and SVG export of a wired breadboard sheet (the core and drawing
    /// engine's jobs), on a sheet loaded into the running application: VDD wired to a buffer's
    /// input, the buffer's output to an inverter's input.
    /// </summary>
    [Collection("Application")]
    public class NetlistTests
    {
        // The gates sheet with the inverter also named IC7 on the fab map.
        static readonly string Sheet = Shell.GatesSheet.Replace("\t\t\t\t\t</property>\n",
            "\t\t\t\t\t</property>\n\t\t\t\t\t<property>\n\t\t\t\t\t\t<name>FabID</name>\n\t\t\t\t\t\t<value>IC7</value>\n\t\t\t\t\t</property>\n");

        /// <summary>
        /// The fab map (generateFabMap) is the netlist with each pin of a part that has a FabID
        /// named by that FabID instead of its component index.
        /// </summary>
        [Fact]
        public void TheFabMapNamesThePinsOfAPartWithAFabIdByIt()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, Sheet);
            string[] pins = sheet.generateFabMap().SelectNodes("//PIN")
                .Select(pin => (pin.Attributes.GetNamedItem("FabID") ?? pin.Attributes.GetNamedItem("componentId")).Value + "." + pin.Attributes.GetNamedItem("pin").Value)
                .ToArray();
            Assert.Equal(new[] { "2.1", "1.1", "1.2", "IC7.1" }, pins);
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// generateNamedNets (what the Arduino editor asks for a stepper's or an LCD's wiring):
        /// the net on each pin of the first part of the class, comma-terminated.
        /// </summary>
        [Fact]
        public void NamedNetsListTheNetOnEachPinOfTheMatchingPart()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, Sheet);
            Assert.Equal(",U1-1,", sheet.generateNamedNets("com.solvaria.sim.components.Logic.Buffer"));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// One BOM row per part: its ID ("??" when it has none), its other listed property values
        /// and its description, tab-separated.
        /// </summary>
        [Fact]
        public void TheBomHasARowPerPartWithItsId()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, Sheet);
            string[] rows = sheet.Breadboard.Components.ComponentList.Where(c => c != null).Select(c => c.BOM()).ToArray();
            Assert.Equal(new[] { "U1\t\tInverter", "??\t\tBuffer", "??\t\tVDD" }, rows);
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The exported SVG of the sheet holds each placed part at its place and the links.
        /// </summary>
        [Fact]
        public void TheExportedSvgHoldsThePlacedPartsAndTheLinks()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, Sheet);
            var svg = System.Xml.Linq.XElement.Parse(sheet.ExportSVG());
            string[] parts = svg.Descendants("g").Select(g => (string)g.Attribute("id") ?? "")
                .Where(id => id.StartsWith("com.")).Select(id => id.Substring(0, id.IndexOf(':'))).ToArray();
            Assert.Equal(new[] { "com.solvaria.sim.components.Logic.Inverter", "com.solvaria.sim.components.Logic.Buffer", "com.solvaria.sim.components.Circuit.VDD" }, parts);
            Assert.Contains(svg.Descendants("g"), g => (string)g.Attribute("transform") == "translate(224,56) rotate(0)  scale(1)");
            Assert.Equal(2, svg.Descendants("line").Count());
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A netlist file (.NET) in a project opens as a netlist sheet showing its text, and keeps its
        /// nets through Save All, which writes what the sheet holds.
        /// </summary>
        [Fact]
        public void ANetlistFileOpensAsASheetShowingItsText()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Nets");
            Uri file = new Uri(app.CurrentSolution.SolutionDirectory, "Board.NET");
            File.WriteAllText(file.LocalPath, "<NETS><NET><PIN componentId=\"0\" pin=\"1\" /></NET></NETS>");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            var sheet = (NetlistDesignSheet)prj.AddDesign(app.CurrentSolution, prj, file, null);
            Assert.Equal(DesignSheet.DESIGN_SHEET_NETLIST, sheet.SheetType);
            TextBox text = sheet.getEditor().Controls.OfType<TextBox>().Single();
            Assert.Equal(File.ReadAllText(file.LocalPath), text.Text);

            // Save All writes the sheet's text back to its file: the nets as loaded, then an edit.
            string nets = text.Text;
            app.SaveAll();
            Assert.Equal(nets, File.ReadAllText(file.LocalPath));
            text.Text = nets.Replace("pin=\"1\"", "pin=\"2\"");
            app.SaveAll();
            Assert.Equal(text.Text, File.ReadAllText(file.LocalPath));
            app.CloseSolution();
        }

        /// <summary>
        /// Each net of the fab map has an id of its own.
        /// </summary>
        [Fact]
        public void EachNetOfTheFabMapHasItsOwnId()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, Sheet);
            string[] ids = sheet.generateFabMap().SelectNodes("//NET")
                .Select(net => net.Attributes.GetNamedItem("id").Value).ToArray();
            Assert.Equal(2, ids.Length);
            Assert.NotEqual(ids[0], ids[1]);
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
