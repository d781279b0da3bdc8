using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BELNONOR.Core;
using com.solvaria.interfaces;
using NorroTo;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// Editing on a breadboard sheet and the sheets beside it, in the running application.
    /// </summary>
    [Collection("Application")]
    public class BreadboardTests
    {
        /// <summary>
        /// Edit > Copy and Paste of the selected part: the pasted part is selected and is the part
        /// the properties panel edits (not the part it was copied from), and Delete removes it.
        /// </summary>
        [Fact]
        public void APastedPartIsTheSelectedPartThePanelEditsAndDeleteRemoves()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            Component buffer = sheet.Breadboard.Components.ComponentList.Single(c => c != null && c.Name.EndsWith(".Buffer"));
            sheet.UI.setSelectedComponent(buffer);

            app.Copy();
            app.Paste();
            Component pasted = sheet.Breadboard.Components.ComponentList.Last(c => c != null);
            Assert.NotSame(buffer, pasted);
            Assert.Same(pasted, sheet.Selected);

            app.Delete();
            Assert.DoesNotContain(pasted, sheet.Breadboard.Components.ComponentList);
            Assert.Contains(buffer, sheet.Breadboard.Components.ComponentList);
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The sheet gives its one selected part, and a query for the parts of a class whose BOM
        /// ID is unset lists each such part once.
        /// </summary>
        [Fact]
        public void TheSheetGivesItsSelectedPartAndAQueryListsAMatchingPartOnce()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            Component buffer = sheet.Breadboard.Components.ComponentList.Single(c => c != null && c.Name.EndsWith(".Buffer"));
            sheet.UI.setSelectedComponent(buffer);
            Assert.Same(buffer, ((DesignSheet)sheet).SelectedComponent);

            var found = new System.Collections.Generic.List<IDXComponentCallback>();
            sheet.FindPropertyByComponent(buffer.Name, "ID", null, found);
            Assert.Equal(new IDXComponentCallback[] { buffer }, found);
            app.SaveAll();
            app.CloseSolution();
        }

        // A sheet holding one CDK code component, as the toolbox places it.
        const string CodeSheet = @"<breadboard type=""Breadboard"">
	<properties>
	</properties>
	<components>
		<component>
			<X>56</X>
			<Y>56</Y>
			<rotation>0</rotation>
			<locked>False</locked>
			<class>BELNONOR.CDK.CodeComponent</class>
				<properties>
				</properties>
		</component>
	</components>
	<links>
	</links>
</breadboard>
";

        // What the properties panel's PinOut row does (NorroTo.showPinOutEditor): the editor reads
        // the property, and OK writes the editor's text back into it.
        static void PinOutEditorOk(IopenBELNONORProperty pinOut, string footprintName)
        {
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise(pinOut.Value);
                if (footprintName != null)
                {
                    Control(editor, "checkDIP").GetType().GetProperty("Checked").SetValue(Control(editor, "checkDIP"), true);
                    Control(editor, "txtName").Text = footprintName;
                    Control(editor, "lstSpacing").Text = "3";
                }
                pinOut.Value = editor.serialise();
            }
        }

        static Control Control(PinoutEditor editor, string name) =>
            (Control)typeof(PinoutEditor).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);

        /// <summary>
        /// The code component's pin-out editor, OK with its defaults (no DIP footprint), gives the
        /// part its 14 pins and no footprint; OK again with a DIP footprint chosen adds it and
        /// makes it the part's footprint, drawn with the 14 pins.
        /// </summary>
        [Fact]
        public void TheCodeComponentsPinOutEditorGivesThePartItsPinsWithOrWithoutAFootprint()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, CodeSheet);
            Component part = sheet.Breadboard.Components.ComponentList.Single(c => c != null);
            IopenBELNONORProperty pinOut = part.Properties.getNamedProperty("PinOut");

            PinOutEditorOk(pinOut, null);
            Assert.Equal(29, Encoding.UTF8.GetString(Convert.FromBase64String(pinOut.Value)).Split(',').Length);
            Assert.Equal("", part.getPropertyValue("Footprint"));

            PinOutEditorOk(pinOut, "CHIP");
            Assert.DoesNotContain(",", pinOut.Value);
            Assert.Equal("DIP", part.getPropertyValue("Footprint"));
            Assert.Equal(14, part.getPropertyValue("SVG").Split(new[] { "<pin " }, StringSplitOptions.None).Length - 1);
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The code component's DIP footprint, unselected in the Footprint row and then selected
        /// again, is still there: the row keeps DIP.
        /// </summary>
        [Fact]
        public void TheCodeComponentKeepsItsFootprintWhileNoneIsSelected()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, CodeSheet);
            Component part = sheet.Breadboard.Components.ComponentList.Single(c => c != null);
            PinOutEditorOk(part.Properties.getNamedProperty("PinOut"), "CHIP");
            IopenBELNONORProperty footprint = part.Properties.getNamedProperty("Footprint");

            footprint.Value = "";
            footprint.Value = "DIP";

            Assert.Equal("DIP", part.getPropertyValue("Footprint"));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A function-from-file part playing a two-line file (the least it takes) drives its pin
        /// with line 0 and loops there: the last line only marks the end of the loop.
        /// </summary>
        [Fact]
        public void AFunctionFromFilePlaysATwoLineFileInALoop()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(csv, "0,5\n0.05,0\n");
            string sheetXml = @"<breadboard type=""Breadboard"">
	<properties>
	</properties>
	<components>
		<component>
			<X>224</X>
			<Y>56</Y>
			<rotation>0</rotation>
			<locked>False</locked>
			<class>com.solvaria.sim.components.Logic.Inverter</class>
				<properties>
				</properties>
		</component>
		<component>
			<X>56</X>
			<Y>56</Y>
			<rotation>0</rotation>
			<locked>False</locked>
			<class>com.solvaria.openBELNONOR.cdk.FunctionFromFile</class>
				<properties>
					<property>
						<name>Channels</name>
						<value>1</value>
					</property>
					<property>
						<name>File</name>
						<value>" + System.Security.SecurityElement.Escape(csv) + @"</value>
					</property>
				</properties>
		</component>
	</components>
	<links>
	</links>
</breadboard>
";
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app, sheetXml);
            Component[] parts = Shell.Parts(sheet);
            Component player = parts.Single(c => c.Name.EndsWith(".FunctionFromFile"));
            Shell.Wire(sheet, player, 1, parts.Single(c => c.Name.EndsWith(".Inverter")), 1);

            Shell.BuildAndLaunch(app.CurrentSolution, sheet);
            var model = (com.solvaria.openBELNONOR.OpenBELNONORModel)sheet.UI.OpenBELNONORModel;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (model.ElapsedTime < 0.3 && clock.ElapsedMilliseconds < 10000)
                Application.DoEvents();
            double level = player.Nets.getPin(1).Voltage;
            double reached = model.ElapsedTime;
            app.CurrentSolution.StopSim();
            app.CurrentSolution.DisposeRuntime();
            app.SaveAll();
            app.CloseSolution();

            Assert.True(reached >= 0.3, "the simulation reached " + reached + " s");
            Assert.Equal(5.0, level);
        }

        /// <summary>
        /// A run whose build fails (the net mapping service unreachable) leaves the sheet's static
        /// analysis working afterwards.
        /// </summary>
        [Fact]
        public void AFailedRuntimeBuildLeavesTheStaticAnalysisWorking()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            FieldInfo host = typeof(AppEngine.ServiceHost).GetField("_host", BindingFlags.NonPublic | BindingFlags.Static);
            string before = AppEngine.ServiceHost.Host;
            host.SetValue(null, "http://127.0.0.1:1");
            try
            {
                Assert.ThrowsAny<Exception>(() => sheet.BuildRuntime(new BuildInfo(app, BuildChoices.STANDARD)));
            }
            finally
            {
                host.SetValue(null, before);
            }

            Assert.NotNull(sheet.StaticAnalysis(sheet.Breadboard, null));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A net joining the full breadboard's pin 40 (the last of its first pin range) to pin 77
        /// (the first of its second) lists two terminals, 31 and 32.
        /// </summary>
        [Fact]
        public void TheFullBreadboardGivesTheEndsOfItsTwoPinRangesTwoTerminals()
        {
            var net = new System.Xml.XmlDocument();
            net.LoadXml("<net><node componentId=\"3\" pin=\"40\"/><node componentId=\"3\" pin=\"77\"/></net>");

            string allocated = new BreadboardFull().AllocateNet(net.DocumentElement, 3, null, null);

            Assert.Equal("<NET netId=\"0\" pinIds=\"31,32,\"/>\r\n", allocated);
        }
    }
}
