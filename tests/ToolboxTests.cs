using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;
using Xunit.Abstractions;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The breadboard toolbox: each part TOOLBOX.XML lists is placed on a new sheet as
    /// its button places it, and a sheet holding a PIC is saved and reopened.
    /// </summary>
    [Collection("Application")]
    public class ToolboxTests
    {
        readonly ITestOutputHelper output;
        public ToolboxTests(ITestOutputHelper output) { this.output = output; }

        const string EmptySheet = @"<breadboard type=""Breadboard"">
<GX><XOFFSET>0</XOFFSET><YOFFSET>0</YOFFSET><ZOOM>1</ZOOM></GX>
	<properties></properties>
	<components></components>
	<links></links>
</breadboard>
";

        /// <summary>
        /// Parts whose own drawing code gives them no pins: the CDK code part (its pins are the
        /// user's footprint), the blank prototyping shield (the shields built on it add theirs)
        /// and the Firmata boards (an icon; their pins are the remote board's).
        /// </summary>
        static readonly string[] DrawnWithoutPins =
        {
            "BELNONOR.CDK.CodeComponent", "com.solvaria.sim.components.shields.VZ_PRO",
            "BELNONOR.FirmataHost", "BELNONOR.FirmataClient",
        };

        /// <summary>
        /// The toolbox's buttons as createBreadboardToolbox makes them from TOOLBOX.XML, each
        /// clicked into the sheet's AddComponentBreadboard: the part is on the sheet with its
        /// drawing, and once the sheet has painted its pins are known.
        /// </summary>
        [Fact]
        public void EveryToolboxPartPlacesOnABreadboardWithItsDrawingAndPins()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, EmptySheet);
            var panel = new FlowLayoutPanel();
            BELNONORCore.createBreadboardToolbox(sheet.AddComponentBreadboard, panel, null, "TOOLBOX.XML");
            var failed = new List<string>();
            foreach (Button button in panel.Controls.OfType<Button>().ToList())
            {
                string cls = ((string)button.Tag).Split(',')[0];
                Component[] before = Shell.Parts(sheet);
                try
                {
                    sheet.AddComponentBreadboard(button, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    failed.Add(cls + ": " + e.GetType().Name + " " + e.Message);
                    continue;
                }
                Component placed = Shell.Parts(sheet).Except(before).SingleOrDefault();
                if (placed == null)
                {
                    failed.Add(cls + ": not placed");
                    continue;
                }
                // The user's click on the sheet puts it down; painting places its pins.
                sheet.UI.ManualPlace();
                using (var bmp = new System.Drawing.Bitmap(400, 300))
                using (var gr = System.Drawing.Graphics.FromImage(bmp))
                    sheet.UI.g.draw(new ZalraTro.Platform.GraphicsWinImpl(gr), true);
                if (!placed.SVG.IsGraphicSet)
                {
                    failed.Add(cls + ": no drawing");
                    continue;
                }
                int drawn = placed.SVG.getGroup(placed.SVG.groupID).SelectNodes("pin").Count;
                if (sheet.UI.getPinsForComponent(placed).Count < drawn)
                    failed.Add(cls + ": " + drawn + " pins drawn, " + sheet.UI.getPinsForComponent(placed).Count + " on the sheet");
                else if (drawn == 0 && placed.myIObject.PinCount > 0 && !DrawnWithoutPins.Contains(cls))
                    failed.Add(cls + ": no pins");
            }
            foreach (string f in failed)
                output.WriteLine(f);
            app.SaveAll();
            app.CloseSolution();
            Assert.Empty(failed);
        }

        /// <summary>
        /// A PIC16F84A placed from the toolbox is written into the sheet's file, and the sheet
        /// read back from it holds the PIC again (a class the toolbox library does not list is
        /// dropped on loading).
        /// </summary>
        [Fact]
        public void ASheetHoldingAPic16F84AIsSavedAndReopenedWithIt()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, EmptySheet);
            const string pic = "belnonor.componentImpl.PICMICROS.PIC16F84A";
            sheet.AddComponentBreadboard(new Button { Tag = pic + ",PIC16F84A" }, EventArgs.Empty);
            sheet.UI.ManualPlace();
            Assert.Equal(new[] { pic }, Shell.Parts(sheet).Select(c => c.Name));

            File.Delete(sheet.DesignFile.LocalPath);
            sheet.Save(app.CurrentSolution.SolutionDirectory);
            app.CurrentSolution.StartUpProject.Reload("Breadboard");
            Application.DoEvents();

            Assert.Equal(new[] { pic }, Shell.Parts(sheet).Select(c => c.Name));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A pin diagram sheet (what Add New Pin Diagram Sheet adds, behind the CDK licence) lists
        /// the pin-diagram parts of CDK.xml in its toolbox. Without the licence the library stays
        /// out of the part registry; with its parts registered as the registry's scan does once
        /// CDK is licensed, a pin placed from the toolbox comes back when the sheet is read again.
        /// </summary>
        [Fact]
        public void APinDiagramSheetListsItsPartsAndAPlacedPinComesBack()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Diagram");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, "PinDiagram0.DIA"), null);
            var sheet = (PinDiagramSheet)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]PinDiagram0.DIA");
            app.SelectDesignSheet(sheet);
            Application.DoEvents();
            Button[] buttons = Shell.Find<FlowLayoutPanel>(sheet.getEditor()).Controls.OfType<Button>().ToArray();
            string[] names = buttons.Select(b => ((string)b.Tag).Split(',')[0]).ToArray();
            Assert.Equal(new[] { "Origin", "Frame", "Grid", "Icon", "Image", "PinLine", "PinCircle", "PinConnect", "PinConnectBlue" }
                .Select(n => "OpenBELNONORLibVB.Drawing." + n), names);
            Assert.DoesNotContain("CDK.xml", app.skin.getToolbarLibraries().Cast<string>());

            foreach (string name in names)
                ((BELNONOR.Core.References.ReferenceManagerX)app.References).add(new BELNONOR.Core.References.ReferenceClass(app, name));
            sheet.AddComponentBreadboard(buttons[6], EventArgs.Empty);
            sheet.UI.ManualPlace();
            app.SaveAll();
            prj.Reload("PinDiagram");
            Application.DoEvents();

            Assert.Equal(new[] { "OpenBELNONORLibVB.Drawing.PinCircle" }, Shell.Parts(sheet).Select(c => c.Name));
            app.CloseSolution();
        }

        [Fact]
        public void AToolboxNoLibraryWentIntoIsDisposed()
        {
            Panel panel = new Panel();
            new Toolbox(panel, null).DisposeMe();
            Assert.Empty(panel.Controls);
        }
    }
}
