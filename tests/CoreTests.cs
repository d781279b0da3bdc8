using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BELNONOR.Core;
using BELNONOR.Core.References;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.parameters;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The application core: the undo and redo stacks of a design sheet, on the sheet a
    /// breadboard query makes (a DesignSheet without a window); a breadboard sheet's file loaded,
    /// saved and reloaded, run, and edited through the clipboard, in the running application.
    /// </summary>
    [Collection("Application")]
    public class CoreTests
    {
        /// <summary>
        /// A value that records its old state on the sheet before each change and restores it
        /// on undo, recording the state it undoes, as Component does for SetProperty.
        /// </summary>
        class Setting : IUndoActionListener
        {
            public string Value = "A";

            public void Set(IUndoManager sheet, string value)
            {
                sheet.UndoSnapshot();
                sheet.AppendUndo(UndoableAction.SetProperty, this, Value);
                Value = value;
            }

            public void Undo(IUndoManager manager, IUndoAction action)
            {
                manager.AppendUndo(UndoableAction.SetProperty, this, Value);
                Value = (string)action.ActionParam;
            }
        }

        static DesignSheet Sheet() => new BreadboardQuery(null, null);

        [Fact]
        public void UndoStepsBackAndRedoForwardThroughEdits()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            s.Set(sheet, "B");
            s.Set(sheet, "C");

            sheet.Undo();
            Assert.Equal("B", s.Value);
            sheet.Undo();
            Assert.Equal("A", s.Value);
            sheet.Redo();
            Assert.Equal("B", s.Value);
            sheet.Redo();
            Assert.Equal("C", s.Value);
        }

        [Fact]
        public void NewEditAfterUndoDropsTheRedoLine()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            s.Set(sheet, "B");
            sheet.Undo();
            s.Set(sheet, "D");

            sheet.Redo();
            Assert.Equal("D", s.Value);
            sheet.Undo();
            Assert.Equal("A", s.Value);
        }

        [Fact]
        public void OneUndoStepRestoresTheStateBeforeItsGroup()
        {
            DesignSheet sheet = Sheet();
            Setting s = new Setting();
            sheet.UndoSnapshot();
            // Two changes in one group: only the first recorded state is kept.
            sheet.AppendUndo(UndoableAction.SetProperty, s, s.Value);
            s.Value = "B";
            sheet.AppendUndo(UndoableAction.SetProperty, s, s.Value);
            s.Value = "C";

            sheet.Undo();
            Assert.Equal("A", s.Value);
        }

        /// <summary>
        /// A sheet with its own step-over and step-out, as a source sheet has.
        /// </summary>
        class Stepping : BreadboardQuery
        {
            public string Stepped;
            public Stepping() : base(null, null) { }
            public override void stepOver() { Stepped = "over"; }
            public override void stepOut() { Stepped = "out"; }
        }

        [Fact]
        public void TheDebugControllerStepsOverAndOutOfASheetAsAsked()
        {
            Stepping sheet = new Stepping();
            IDebugController debugger = sheet;

            debugger.stepOver();
            Assert.Equal("over", sheet.Stepped);
            debugger.stepOut();
            Assert.Equal("out", sheet.Stepped);
        }

        /// <summary>
        /// A property added under a name already present takes the old one's place; the name does
        /// not go away.
        /// </summary>
        [Fact]
        public void APropertyAddedUnderAPresentNameReplacesIt()
        {
            IopenNorroTo props = new Properties(new Solution(null));
            props.add(props.createProperty("ID"));
            IopenBELNONORProperty id = props.createProperty("ID");
            id.Value = "U2";
            props.add(id);

            Assert.Same(id, props.getNamedProperty("ID"));
        }

        /// <summary>
        /// The sheet's parts in list order: class (last part of its name), position and BOM ID.
        /// </summary>
        static string[] Parts(BreadboardSheetX sheet) =>
            sheet.Breadboard.Components.ComponentList.Where(c => c != null)
                .Select(c => c.Name.Substring(c.Name.LastIndexOf('.') + 1) + "@" + c.x + "," + c.y + ":" + c.getPropertyValue("ID")).ToArray();

        static Component Part(BreadboardSheetX sheet, string cls) =>
            sheet.Breadboard.Components.ComponentList.Single(c => c != null && c.Name.EndsWith("." + cls));

        [Fact]
        public void ASheetFileIsLoadedSavedAndReloadedWithItsPartsPropertiesAndLinks()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            BreadBoard loaded = sheet.Breadboard;

            // The file goes, the sheet writes it anew and the project reads it back.
            File.Delete(sheet.DesignFile.LocalPath);
            sheet.Save(app.CurrentSolution.SolutionDirectory);
            app.CurrentSolution.StartUpProject.Reload("Breadboard");
            Application.DoEvents();

            Assert.NotSame(loaded, sheet.Breadboard);
            Assert.Equal(new[] { "Inverter@224,56:U1", "Buffer@112,56:", "VDD@28,28:" }, Parts(sheet));
            // The links join VDD to the buffer's input and the buffer's output to the inverter's.
            Assert.Equal(new[] { "2.1 1.1", "1.2 0.1" }, Shell.Nets(sheet));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// What RunSim does once its checks pass (the year and Solution.IsLicensed stop it here:
        /// the licence server refuses): two build passes, initialise and launch; the nets come from
        /// the services stand-in (stubs/server/start). VDD's level reaches the buffer, whose output
        /// net carries it to the inverter's input.
        /// </summary>
        [Fact]
        public void TheTwoPassBuildAndLaunchCarryALevelFromPartToPartAlongTheNets()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            BELNONORSolutionX solution = app.CurrentSolution;
            Assert.False(solution.IsLicensed);

            Shell.BuildAndLaunch(solution, sheet);

            var model = (OpenBELNONORModel)sheet.UI.OpenBELNONORModel;
            IOpenBELNONORVoltage between = model.GetNet(0, 1);
            var clock = Stopwatch.StartNew();
            while (!between.BooleanVoltage && clock.ElapsedMilliseconds < 5000)
                Application.DoEvents();
            bool carried = between.BooleanVoltage;
            solution.StopSim();
            solution.DisposeRuntime();
            Assert.True(carried);
            Assert.Same(between, model.GetNet(1, 2));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// Edit > Cut, Copy and Paste on the selected part, through the clipboard: a paste lands
        /// 28 further right and down, with the part's properties.
        /// </summary>
        [Fact]
        public void CutAndPasteMoveAPartAndCopyAndPasteDuplicateIt()
        {
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);

            sheet.UI.setSelectedComponent(Part(sheet, "Inverter"));
            app.Cut();
            Assert.Equal(new[] { "Buffer@112,56:", "VDD@28,28:" }, Parts(sheet));
            app.Paste();
            Assert.Equal(new[] { "Buffer@112,56:", "VDD@28,28:", "Inverter@252,84:U1" }, Parts(sheet));

            sheet.UI.setSelectedComponent(Part(sheet, "Buffer"));
            app.Copy();
            app.Paste();
            Assert.Equal(new[] { "Buffer@112,56:", "VDD@28,28:", "Inverter@252,84:U1", "Buffer@140,84:" }, Parts(sheet));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// A pipe's width as the properties panel hands it on: one with a decimal part is drawn
        /// (and shown) as the whole number; after one the redraw cannot read, the next still redraws.
        /// </summary>
        [Fact]
        public void APipeRedrawsForADecimalWidthAndAfterAnUnreadableOne()
        {
            var pipe = new com.solvaria.sim.components.Pipes.HorizontalPipe();
            new Placed(new Sheet(), pipe, 1, 100, 100);
            IopenBELNONORProperty width = pipe.Properties.getNamedProperty("Width");

            width.Value = "3.0";
            pipe.propertyChanged();
            Assert.Equal("3", width.Value);

            width.Value = "wide";
            Assert.ThrowsAny<FormatException>(() => pipe.propertyChanged());
            width.Value = "4.0";
            pipe.propertyChanged();
            Assert.Equal("4", width.Value);
        }

        /// <summary>
        /// Runs the test with the user profile, which holds the user components folder, in a new
        /// folder.
        /// </summary>
        static void WithNewProfile(Action test)
        {
            string profile = Environment.GetEnvironmentVariable("USERPROFILE");
            Environment.SetEnvironmentVariable("USERPROFILE", Shell.NewFolder());
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("USERPROFILE", profile);
            }
        }

        /// <summary>
        /// A part file of the user components folder, as the program reads it: a gzipped list of
        /// format, type, name, description, icon, then the SVG and the XML given.
        /// </summary>
        static void WriteComponentFile(IVBBApp app, string name, params object[] svgAndXml)
        {
            var list = new ArrayList { "1", "Breadboard", name, "", "" };
            list.AddRange(svgAndXml);
            using (var file = new Ionic.Zlib.GZipStream(File.Create(app.Options.UserComponentsDirectory + name), Ionic.Zlib.CompressionMode.Compress))
                new BinaryFormatter().Serialize(file, list);
        }

        [Fact]
        public void AUserPartFileGivesItsDefinitionAndOneHoldingAnotherKindOfObjectIsRefused()
        {
            BELNONORApplication app = Shell.Start();
            var references = new ReferenceManager(app);
            WithNewProfile(() =>
            {
                WriteComponentFile(app, "Lamp.BELNONORComponent", "<g/>", "<lamp/>");
                WriteComponentFile(app, "Odd.BELNONORComponent", "<g/>", new Hashtable());

                Assert.Equal("<lamp/>", references.GetDefinition("Lamp.BELNONORComponent", false));
                Assert.Throws<SerializationException>(() => references.GetReference("Odd.BELNONORComponent"));
            });
        }

        /// <summary>
        /// A plug-in's part; the test assembly, copied to the user components folder, is the plug-in.
        /// </summary>
        public class Plug : com.solvaria.sim.OpenBELNONORComponent { }

        /// <summary>
        /// A part whose properties name its plug-in by the path on another machine: the plug-in
        /// is taken by its file name from the user components folder.
        /// </summary>
        [Fact]
        public void APlugInPartIsMadeFromThePlugInInTheUserComponentsFolder()
        {
            BELNONORApplication app = Shell.Start();
            WithNewProfile(() =>
            {
                File.Copy(typeof(Plug).Assembly.Location, app.Options.UserComponentsDirectory + "Plug.dll");
                IopenNorroTo props = new Properties(app);
                IopenBELNONORProperty assembly = props.createProperty("assembly");
                assembly.Value = @"C:\Users\Ann\My BELNONOR Components\Plug.dll";
                props.add(assembly);

                IopenBELNONORInterface part = new ReferenceClass(app, typeof(Plug).FullName).CreateInstance(props, null, null, null);

                Assert.Equal(typeof(Plug).FullName, part?.GetType().FullName);
            });
        }
    }
}
