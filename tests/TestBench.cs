using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BELNONOR.Core;
using com.solvaria.interfaces;
using com.solvaria.messages;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.openBELNONOR.xml;
using com.solvaria.parameters;
using com.solvaria.sim;
using ZalraTro;
using ZalraTro.Platform;
using ZalraTro.xplatform;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The set-up the test classes share: the shell's platform, the open solution, a breadboard
    /// sheet without a window and the parts placed on it, as the program hands them to parts.
    /// </summary>
    internal static class TestBench
    {
        /// <summary>
        /// An Intel HEX file of the program words (low byte first, at twice the word address),
        /// 16 bytes a record.
        /// </summary>
        public static string Hex(params int[] words)
        {
            byte[] bytes = words.SelectMany(w => new[] { (byte)w, (byte)(w >> 8) }).ToArray();
            var text = new StringBuilder();
            for (int at = 0; at < bytes.Length; at += 16)
            {
                int n = Math.Min(16, bytes.Length - at);
                var record = new List<byte> { (byte)n, (byte)(at >> 8), (byte)at, 0 };
                record.AddRange(bytes.Skip(at).Take(n));
                record.Add((byte)-record.Sum(b => b));
                text.Append(':').Append(string.Concat(record.Select(b => b.ToString("X2")))).Append('\n');
            }
            return text.Append(":00000001FF\n").ToString();
        }
    }

    /// <summary>
    /// The platform as the shell hands it to parts: GDI+ graphics, XML documents, and resources
    /// by the names they ask for from the program's assembly.
    /// </summary>
    internal class Toolkit : IPlatformToolkit
    {
        static readonly Assembly Program = typeof(OpenBELNONORModel).Assembly;

        static byte[] Resource(string name)
        {
            using (Stream s = Program.GetManifestResourceStream(name))
            {
                if (s == null)
                    throw new FileNotFoundException(name);
                var mem = new MemoryStream();
                s.CopyTo(mem);
                return mem.ToArray();
            }
        }
        public string GetStringResource(string name) => Encoding.UTF8.GetString(Resource(name));
        public IopenBELNONORXmlDocument CreateXmlDocument(string resourceName)
        {
            IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
            doc.LoadXml(GetStringResource(resourceName));
            return doc;
        }
        public string GetImage64Resource(string href) => Convert.ToBase64String(Resource(href));
        public IGraphics GetGraphics() => new GraphicsWinImpl();
        public IopenBELNONORXmlDocument createXmlDocument() => new OpenBELNONORXmlDocument();
        public Stream GetImageResource(string name) => Program.GetManifestResourceStream(name);
        public IVBBApp App => null;
        public IRectangle CreateRectangle(int left, int top, int width, int height) => throw new NotSupportedException();
        public string GetDesignSheetXml(string name) => throw new NotSupportedException();
        public bool FileExists(string filename) => throw new NotSupportedException();
        public bool FileExists(Uri file) => throw new NotSupportedException();
        public string FileReadAllText(string filename) => throw new NotSupportedException();
        public string[] FileReadAllLines(string filename) => throw new NotSupportedException();
        public bool IsFontAvailable(string fontName) => throw new NotSupportedException();
        public IopenVBBRMI CreateComponent(string name) => throw new NotSupportedException();
        public string EditProperty(string editor, string initialiser, string name, string value) => throw new NotSupportedException();
        public bool MatchDirectory(Uri directory, Uri file) => throw new NotSupportedException();
        public Uri GetDefaultProjectDirectory() => throw new NotSupportedException();
        public IBreadboardQuery CreateBreadboardQuery(string query) => throw new NotSupportedException();
        public string GetDefinition(string def, bool schematic) => throw new NotSupportedException();
        public byte[] GetResourceBytes(string name) => throw new NotSupportedException();
        public byte[] ReadUriAsBytes(Uri file) => throw new NotSupportedException();
        public void DeleteDirectory(Uri directory) => throw new NotSupportedException();
        public string ReadUriAsString(Uri file) => throw new NotSupportedException();
        public IopenBELNONORXmlDocument createXmlDocument(Uri src) => throw new NotSupportedException();
        public void WriteStringToUri(Uri file, string fileData) => throw new NotSupportedException();
        public void WriteBytesToUri(Uri file, byte[] data) => throw new NotSupportedException();
        public void DeleteFile(Uri file) => throw new NotSupportedException();
        public string ImportSVG(string fname, string token, string licenses) => throw new NotSupportedException();
        public string BackupDirectory(Uri directory) => throw new NotSupportedException();
        public Uri RestoreDirectory(Uri directory, string backup) => throw new NotSupportedException();
        public void ShowMessage(string msg) => throw new NotSupportedException();
        public string ReadProperty(string name) => throw new NotSupportedException();
        public void WriteProperty(string name, string value) => throw new NotSupportedException();
        public IopenNorroTo CreateProperties() => throw new NotSupportedException();
    }

    /// <summary>
    /// The console of the running solution: what the firmware writes to it.
    /// </summary>
    internal class Terminal : IopenBELNONORExec
    {
        public readonly List<int> Out = new List<int>();
        public void writeSystemOut(int b) { lock (Out) Out.Add(b); }
        public void addStdInListener(IopenBELNONORExec listener) { }
        public void writeSystemOut(string out_Renamed) => throw new NotSupportedException();
        public void writeWebResponse(string out_Renamed) => throw new NotSupportedException();
        public void playTone(int frequency) => throw new NotSupportedException();
        public void clear() => throw new NotSupportedException();
        public void writeStdIn(string dataToRecieve) => throw new NotSupportedException();
        public void writeStdOut(string dataToSend) => throw new NotSupportedException();
        public void addStdOutListener(IopenBELNONORExec listener) => throw new NotSupportedException();
        public void RemoveStdOutListener(IopenBELNONORExec listener) => throw new NotSupportedException();
    }

    /// <summary>
    /// The open solution: its folder (under the temp folder, its name starting with the given
    /// prefix; none where the prefix is null) holds the HEX file; nothing is licensed (the tokens
    /// are new each run).
    /// </summary>
    internal class Solution : IVBBApp
    {
        public readonly Toolkit Toolkit = new Toolkit();
        public readonly Terminal Console = new Terminal();
        public Solution(string folder)
        {
            if (folder != null)
                SolutionDirectory = new Uri(Path.Combine(Path.GetTempPath(), folder + Guid.NewGuid().ToString("N")) + "/");
        }
        public Uri SolutionDirectory { get; set; }
        public IPlatformToolkit PlatformToolkit => Toolkit;
        public IopenBELNONORExec Exec => Console;
        public string Token { get; } = Guid.NewGuid().ToString();
        public string Licenses { get; } = Guid.NewGuid().ToString();
        public string AccessToken => null;
        public void SendToast(ConsoleMessage message) { }
        public bool IsFeatureLicensed(string feature) => false;
        public void IssueAward(AwardAction award) => throw new NotSupportedException();
        public void IssueAwardSpecial(string award) => throw new NotSupportedException();
        public bool IsAwarded(AwardAction award) => throw new NotSupportedException();
        public IReferences References => throw new NotSupportedException();
        public IVBBOptions Options => throw new NotSupportedException();
        public IRecentlyUsed RecentlyUsed => throw new NotSupportedException();
        public string readFileAsString(string filename) => throw new NotSupportedException();
        public string CreateUniqueKey() => throw new NotSupportedException();
        public List<IopenBELNONORXmlDocument> LibraryXmlDocs => throw new NotSupportedException();
        public bool isRunning => throw new NotSupportedException();
        public void SelectCurrentDesignSheet(object o, object parent) => throw new NotSupportedException();
        public string AppPath => throw new NotSupportedException();
        public int State { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Uri TempDirectory => throw new NotSupportedException();
        public Dictionary<string, IRuntimeProperty> RuntimeProperties => throw new NotSupportedException();
        public bool IsStaticAnalysisEnabled { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Build(IDXComponentCallback component) => throw new NotSupportedException();
        public bool IsBelnonor4Arduino => throw new NotSupportedException();

        public void WriteFile(string name, string text)
        {
            Directory.CreateDirectory(SolutionDirectory.LocalPath);
            File.WriteAllText(Path.Combine(SolutionDirectory.LocalPath, name), text);
        }
    }

    /// <summary>
    /// The breadboard sheet without a window (the drawing engine on a 400x300 sheet), as
    /// BreadboardQuery uses it.
    /// </summary>
    internal class Sheet : UIState
    {
        public Sheet() : this(new Toolkit()) { }
        public Sheet(IPlatformToolkit toolkit) : base(null, new Board(), new Board(), new GraphicsWinImpl())
        {
            g = new GraphicEngine(this, toolkit, true);
        }
        public override int Width => 400;
        public override int Height => 300;

        /// <summary>
        /// Draws the sheet onto a bitmap as printing does (drawing places the pins) and gives its
        /// picture.
        /// </summary>
        public System.Drawing.Bitmap Picture()
        {
            var bmp = new System.Drawing.Bitmap(400, 300);
            using (var gr = System.Drawing.Graphics.FromImage(bmp))
                g.draw(new GraphicsWinImpl(gr), true);
            return bmp;
        }
    }

    /// <summary>
    /// The sheet's screen as the model sees it: each redraw runs OnFrame on the model's thread.
    /// </summary>
    internal class Board : IUIInfo, IDirty
    {
        public Action OnFrame;
        public bool ShiftKey => false;
        public bool AltKey => false;
        public bool CtrlKey => false;
        public int HScroll => 0;
        public int VScroll => 0;
        public bool ShowNetLines => false;
        public bool Dirty() { OnFrame?.Invoke(); return false; }
        public bool CheckDirty() => true;
        public void RuntimeNotifications() { }
        public void Render() { }
    }

    /// <summary>
    /// A placed part as the core's Component presents it to the sheet and the run loop: its
    /// drawing goes through the model's SVG, which adds the pins and hands the group to the sheet.
    /// </summary>
    internal class Placed : IDXComponentCallback, IDirty
    {
        public readonly SVG Svg;
        public IopenBELNONORInterface Part;

        /// <summary>
        /// The bare placement: the test builds the part on Svg and sets Part.
        /// </summary>
        public Placed(int id, string name, Sheet sheet, IPlatformToolkit toolkit)
        {
            Id = id;
            this.name = name;
            Svg = new SVG(this, sheet, toolkit);
        }

        /// <summary>
        /// A drawing of its own (an SVG group) at x, y, without a part.
        /// </summary>
        public Placed(int id, Sheet sheet, string group, float x, float y) : this(id, "test.Lamp", sheet, new Toolkit())
        {
            this.x = x;
            this.y = y;
            Svg.SetActiveGraphic(Group(group));
        }

        /// <summary>
        /// A part placed on the sheet, set up the way the reference class and the core's
        /// Component do it: host members, initialise, propertyChanged, then the drawing. The
        /// settings are property name, value pairs.
        /// </summary>
        public Placed(Sheet sheet, OpenBELNONORComponent part, int id, float x, float y, params string[] settings)
            : this(id, part.GetType().FullName, sheet, new Toolkit())
        {
            Part = part;
            this.x = x;
            this.y = y;
            part.Properties = new OpenNorroTo();
            part.SVG = Svg;
            part.PlatformToolkit = new Toolkit();
            part.Product = 0;
            part.initialise();
            // The standard properties the core's Component adds to every part.
            foreach (string standard in new[] { "left", "top", "orientation", "ID" })
                part.Properties.add(part.Properties.createProperty(standard));
            for (int i = 0; i < settings.Length; i += 2)
                part.Properties.getNamedProperty(settings[i]).Value = settings[i + 1];
            part.BELNONORComponent = this;
            part.propertyChanged();
            if (!Svg.IsGraphicSet)
                part.initSVGRenderer();
            part.ComponentId = id;
            sheet.g.appendComponent(this);
        }

        static IopenBELNONORXmlNode Group(string xml)
        {
            IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        public int Id { get; }
        public string name { get; }
        public string ActiveName => name + ":" + Id;
        public string PassiveName => name;
        public IopenBELNONORInterface BELNONORComponent => Part;
        public bool Dirty() => false;
        public bool CheckDirty() => false;
        public void RuntimeNotifications() { }
        public void Render() { }
        public float x { get; set; }
        public float y { get; set; }
        public IopenBELNONORXmlNode getSVGUse => Svg.createUse(ActiveName, x, y, Rotation, 1f);
        public IDXRenderablePublic Renderable { set { } }
        public bool IsDirty { get; set; }
        public bool Locked { get; set; }
        public int Rotation { get; set; }
        public bool Linked { get; set; }
        public bool IsMoving { get; set; }
        public object Tag { get; set; }
        public IUndoManager UndoManager => null;
        public void PrepareDraw() { }
        // As the core's Component does: the part paints itself into the frame's rectangle.
        public bool draw(IGraphics g, double zoom, int x, int y, int width, int height) => Part == null || Part.drawDirect(g, zoom, Rotation, x, y, width, height);
        public void setBounds(int left, int top, int width, int height) { }
        public IopenBELNONORPortInterface Nets => throw new NotSupportedException();
        public IopenNorroTo Properties => ((OpenBELNONORComponent)Part).Properties;
        public float scalor { set => throw new NotSupportedException(); }
        public bool IsResizable => false;
        public void Click(int x, int y, int xAbs, int yAbs, int button) => throw new NotSupportedException();
        public void MouseMove(int x, int y, int xAbs, int yAbs, int button) => throw new NotSupportedException();
        public void MouseUp(int x, int y, int xAbs, int yAbs, int button) => throw new NotSupportedException();
        public bool MouseDown(int x, int y, int xAbs, int yAbs, int button) => throw new NotSupportedException();
        public bool KeyPressed(int keyCode, int ascii) => throw new NotSupportedException();
        public bool KeyDown(int keyCode, int ascii) => throw new NotSupportedException();
        public bool KeyUp(int keyCode, int ascii) => throw new NotSupportedException();
        public string PropertyValue(string propertyName) => null;
        public int[] PinMap() => throw new NotSupportedException();
        public void resize(int w, int h) => throw new NotSupportedException();
        public string getPropertyValue(string name) => Properties.getNamedProperty(name)?.Value;
        public void RefreshSVG() => throw new NotSupportedException();
        public void Undo(IUndoManager manager, IUndoAction action) => throw new NotSupportedException();
    }

    /// <summary>
    /// The application with its main window, as the program's start makes it, and a new solution
    /// made through its menu's handler.
    /// </summary>
    internal static class Shell
    {
        public static BELNONORApplication Start()
        {
            BELNONORApplication app = new BELNONORApplication();
            BELNONORCore.BELNONORApp = app;
            LicensingA.Activate();
            app.ShowMain();
            return app;
        }

        /// <summary>
        /// Run, past its checks (the year, Solution.IsLicensed), as RunSim goes on: the two-pass
        /// build of the sheet's runtime, then its start.
        /// </summary>
        public static void BuildAndLaunch(BELNONORSolutionX solution, BreadboardSheetWindowsDesktop sheet)
        {
            var info = new BuildInfo(BELNONORCore.BELNONORApp, BuildChoices.STANDARD);
            Xunit.Assert.True(solution.BuildRuntime(info, sheet));
            info.IsFirstPass = false;
            Xunit.Assert.True(solution.BuildRuntime(info, sheet));
            solution.InitialiseRuntime(sheet);
            solution.LaunchRuntime(sheet);
        }

        /// <summary>
        /// The pointer comes onto the sheet at x, y and clicks there (a new part picked up by the
        /// pointer's move is put down on the release); then the window paints, which registers the
        /// parts' pins with the drawing engine.
        /// </summary>
        public static void Click(BreadboardSheetWindowsDesktop sheet, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            sheet.UI.MouseMove(x - 1, y, 0);
            sheet.UI.MouseMove(x, y, 0);
            sheet.UI.MouseDown(x, y, (int)button, button == MouseButtons.Left, button == MouseButtons.Right);
            sheet.UI.MouseUp(x, y, (int)button);
            Application.DoEvents();
        }

        /// <summary>
        /// The sheet's link tool (as its toolbar button sets it): a click on one pin, a click on
        /// the other, and a right click ends the wire.
        /// </summary>
        public static void Wire(BreadboardSheetWindowsDesktop sheet, Component from, int fromPin, Component to, int toPin)
        {
            ZalraTro.pinRef a = sheet.UI.getPinsForComponent(from).Values.Single(p => p.PinNumber == fromPin);
            ZalraTro.pinRef b = sheet.UI.getPinsForComponent(to).Values.Single(p => p.PinNumber == toPin);
            sheet.UI.LinkMode = true;
            Click(sheet, a.XScreen, a.YScreen);
            Click(sheet, b.XScreen, b.YScreen);
            Click(sheet, b.XScreen, b.YScreen, MouseButtons.Right);
        }

        /// <summary>The parts on a sheet, in the order they were placed.</summary>
        public static Component[] Parts(BreadboardSheetX sheet) =>
            sheet.Breadboard.Components.ComponentList.Where(c => c != null).ToArray();

        /// <summary>The first control of type T in a control's tree, depth first.</summary>
        public static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>A control's tree, depth first.</summary>
        public static IEnumerable<Control> AllControls(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x)));

        /// <summary>Mono's file dialog answered: the path typed into its File name box, then Open.</summary>
        public static void ChooseFile(Form dialog, string path)
        {
            AllControls(dialog).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            AllControls(dialog).OfType<Button>().Single(b => b.Text == "Open").PerformClick();
        }

        /// <summary>
        /// A new folder under the temp folder.
        /// </summary>
        public static string NewFolder()
        {
            string location = Path.Combine(Path.GetTempPath(), "belnonor-shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return location;
        }

        /// <summary>
        /// Runs a File > New handler; its Save Solution dialog, once shown, gets the name and the
        /// location (by default a new folder under the temp folder), and OK.
        /// </summary>
        public static void New(Action handler, string name, string location = null)
        {
            location = location ?? NewFolder();
            WithDialogs(handler, dlg =>
            {
                ((FormSaveSolution)dlg).txtLocation.Text = location;
                ((FormSaveSolution)dlg).txtName.Text = name;
                dlg.DialogResult = DialogResult.OK;
            });
        }

        /// <summary>
        /// Runs a handler that shows modal dialogs; each time the program idles, the visible dialog
        /// (the topmost modal form) is handed to answer.
        /// </summary>
        public static void WithDialogs(Action handler, Action<Form> answer)
        {
            EventHandler idle = (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dlg != null && dlg.DialogResult == DialogResult.None)
                    answer(dlg);
            };
            Application.Idle += idle;
            try
            {
                handler();
            }
            finally
            {
                Application.Idle -= idle;
            }
        }

        /// <summary>
        /// File > New > Arduino Simulation Solution, as OpenNewArduinoSimSolution does once its
        /// dialog is confirmed, in a new folder under the temp folder: a saved solution with one
        /// empty project.
        /// </summary>
        public static void NewArduinoSimSolution(BELNONORApplication app, string name)
        {
            FormSaveSolution dlg = new FormSaveSolution();
            dlg.txtLocation.Text = NewFolder();
            dlg.txtName.Text = name;
            app.OpenSolutionFromFilename(null, "Arduino-SIM," + dlg.txtName.Text + ",Breadboard LED on Pin 13,False");
            ((BELNONORSolution)app.CurrentSolution).Save(dlg);
            app.SaveAll();
        }

        /// <summary>
        /// A new Arduino Simulation solution whose project gets a source project sheet of the
        /// language, shown in the editors panel, with one new source file.
        /// </summary>
        public static SourceProjectSheet NewSourceSheet(BELNONORApplication app, string name, string language, string sourceFile)
        {
            NewArduinoSimSolution(app, name);
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            var sheet = new SourceProjectSheet(prj, new Uri(app.CurrentSolution.SolutionDirectory, "Source0.SRC"), language);
            prj.AddDesign(sheet);
            app.SelectDesignSheet(sheet, null, true);
            sheet.addSourceFile(sourceFile);
            return sheet;
        }

        /// <summary>
        /// A breadboard sheet as BreadBoard.getXML writes it: VDD feeds a buffer's input, the
        /// buffer's output an inverter's input (the inverter is U1 in the BOM). The parts are
        /// wired in this order at run time: each source comes after the sinks it drives, so its
        /// first level reaches them.
        /// </summary>
        public const string GatesSheet = @"<breadboard type=""Breadboard"">
<GX>
<XOFFSET>0</XOFFSET>
<YOFFSET>0</YOFFSET>
<ZOOM>1</ZOOM>
</GX>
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
					<property>
						<name>ID</name>
						<value>U1</value>
						<description>The part number to appear in the BOM</description>
					</property>
				</properties>
		</component>
		<component>
			<X>112</X>
			<Y>56</Y>
			<rotation>0</rotation>
			<locked>False</locked>
			<class>com.solvaria.sim.components.Logic.Buffer</class>
				<properties>
				</properties>
		</component>
		<component>
			<X>28</X>
			<Y>28</Y>
			<rotation>0</rotation>
			<locked>False</locked>
			<class>com.solvaria.sim.components.Circuit.VDD</class>
				<properties>
				</properties>
		</component>
	</components>
	<links>
			<g id=""NETLIST_REPRESENTATION"" stroke=""blue"" stroke-width=""1"">
			<g czoom=""1"" stroke=""blue"" virtual=""False"" stroke-width=""3"">
				<line x1=""28"" y1=""28"" x2=""112"" y2=""56"" width=""3"" layer="""" />
			</g>
			<g czoom=""1"" stroke=""blue"" virtual=""False"" stroke-width=""3"">
				<line x1=""168"" y1=""56"" x2=""224"" y2=""56"" width=""3"" layer="""" />
			</g>
		</g>
		<g id=""JUNCTIONS"" stroke=""black"" fill=""black"">
		</g>
	</links>
</breadboard>
";

        /// <summary>
        /// A new solution whose project is given the sheet file (Add > Existing Item loads it
        /// through the project), shown in the editors panel and painted.
        /// </summary>
        public static BreadboardSheetWindowsDesktop OpenGates(BELNONORApplication app, string sheetXml = GatesSheet)
        {
            Shell.NewArduinoSimSolution(app, "Gates");
            Uri file = new Uri(app.CurrentSolution.SolutionDirectory, "Gates.BELNONOR");
            File.WriteAllText(file.LocalPath, sheetXml);
            BELNONOR.Core.BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            prj.AddDesign(app.CurrentSolution, prj, file, null);
            var sheet = (BreadboardSheetWindowsDesktop)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]Gates.BELNONOR");
            app.SelectDesignSheet(sheet);
            System.Windows.Forms.Application.DoEvents();
            return sheet;
        }

        /// <summary>
        /// The sheet's netlist (BreadboardSheetX.generateFabMap; the pins are known once the sheet
        /// has painted): per net its pins as "component.pin", space-separated.
        /// </summary>
        public static string[] Nets(BELNONOR.Core.BreadboardSheetX sheet) =>
            sheet.generateFabMap().SelectNodes("//NET")
                .Select(net => string.Join(" ", net.SelectNodes("PIN")
                    .Select(pin => pin.Attributes.GetNamedItem("componentId").Value + "." + pin.Attributes.GetNamedItem("pin").Value)))
                .ToArray();
    }
}
