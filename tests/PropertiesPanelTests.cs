using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.sim.components.timers;
using NorroTo;
using Xunit;

namespace BELNONOR.Tests
{
    public class PropertiesPanelTests
    {
        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

        // The PinOut editor reads a stored pin list into its grid and writes it back as
        // "<footprint>,<pins>"; with no footprint the first part is empty.
        [Fact]
        public void PinOutEditorWritesBackThePinsItRead()
        {
            var pins = B64("A,in,B,out,C,??,");
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise(pins);

                Assert.Equal("," + pins, editor.serialise());
            }
        }

        // A pin name typed with a comma in it does not shift the pins after it: the editor reads
        // back as many pins, each with its own type.
        [Fact]
        public void APinNameWithACommaKeepsThePinsAfterItInPlace()
        {
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise(B64("A,in,B,out,C,??,"));
                var grid = (SourceGrid.Grid)typeof(PinoutEditor).GetField("g", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                grid[1, 1].Value = "SDA,D4";

                string pins = Encoding.UTF8.GetString(Convert.FromBase64String(editor.serialise().Split(',')[1]));

                Assert.Equal(new[] { "SDA;D4", "in", "B", "out", "C", "??", "" }, pins.Split(','));
            }
        }

        // A part with no pin list yet opens the editor on 14 pins.
        [Fact]
        public void PinOutEditorStartsAnEmptyValueWithFourteenPins()
        {
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise("");

                string pins = editor.serialise().Split(',')[1];
                Assert.Equal(29, Encoding.UTF8.GetString(Convert.FromBase64String(pins)).Split(',').Length);
            }
        }

        [Fact]
        public void PinOutEditorRejectsAValueThatIsNotBase64AndHoldsNoPins()
        {
            using (var editor = new PinoutEditor())
            {
                Assert.Throws<FormatException>(() => editor.Deserialise("A,in,B,out,"));

                Assert.Equal("", editor.serialise());
            }
        }

        // The logo chosen with the pin-out editor's Browse button (a PNG picked in its file dialog)
        // is stored with the DIP footprint the editor writes, and the code component given the
        // editor's text draws it on the chip.
        [Fact]
        public void TheLogoChosenInThePinOutEditorIsDrawnOnTheChip()
        {
            var colour = System.Drawing.Color.FromArgb(12, 34, 56);
            string png = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var logo = new System.Drawing.Bitmap(6, 3))
            {
                using (var gr = System.Drawing.Graphics.FromImage(logo))
                    gr.Clear(colour);
                logo.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            BELNONORApplication app = Shell.Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            app.SelectNewComponent("BELNONOR.CDK.CodeComponent");
            Shell.Click(sheet, 300, 200);
            IopenBELNONORProperty pinOut = ((com.solvaria.sim.OpenBELNONORComponent)Shell.Parts(sheet).Last().BELNONORComponent).Properties.getNamedProperty("PinOut");
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise(pinOut.Value);
                Func<string, Control> control = name => (Control)typeof(PinoutEditor).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                Shell.WithDialogs(() => Click(control("Button1")), dialog => Shell.ChooseFile(dialog, png));
                ((CheckBox)control("checkDIP")).Checked = true;
                control("txtName").Text = "CHIP";
                control("lstSpacing").Text = "3";
                pinOut.Value = editor.serialise();
            }
            using (var bmp = new System.Drawing.Bitmap(600, 400))
            {
                using (var gr = System.Drawing.Graphics.FromImage(bmp))
                    sheet.UI.g.draw(new ZalraTro.Platform.GraphicsWinImpl(gr), true);
                Assert.Contains(Enumerable.Range(0, 600 * 400).Select(i => bmp.GetPixel(i % 600, i / 600).ToArgb()), c => c == colour.ToArgb());
            }
            app.SaveAll();
            app.CloseSolution();
        }

        // The application as the panel and the core's properties see it: descriptions translate
        // to themselves, selecting a sheet does nothing, nothing runs.
        class App : RealProxy
        {
            public App(Type t) : base(t) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                if (call.MethodName == "get_Options")
                    result = new App(typeof(IVBBOptions)).GetTransparentProxy();
                else if (call.MethodName == "Translate")
                    result = call.InArgs[0];
                else if (call.MethodName == "get_isRunning")
                    result = false;
                else if (call.MethodName != "SelectCurrentDesignSheet")
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        // The part as the core's Component hands it on: a change to its properties reaches the part.
        class Listener : IopenBELNONORPropertyChangedListener
        {
            public NE555 Part;
            public void propertyChanged() { Part.propertyChanged(); }
        }

        /// <summary>
        /// The panel in a shown window, holding a 555 timer's properties as the core builds them.
        /// </summary>
        class Rig : IDisposable
        {
            public readonly Form Window = new Form();
            public readonly NorroTo.NorroTo Panel = new NorroTo.NorroTo();
            public readonly IVBBApp App = (IVBBApp)new App(typeof(IVBBApp)).GetTransparentProxy();
            public readonly IopenNorroTo Properties;
            public readonly NE555 Timer = new NE555();

            public Rig(Action<IopenNorroTo> extra = null)
            {
                Properties = new BELNONOR.Core.Properties(App);
                Timer.Properties = Properties;
                Timer.initialise();
                extra?.Invoke(Properties);
                Panel.Dock = DockStyle.Fill;
                Window.Controls.Add(Panel);
                Window.Show();
                Panel.setSolutionInfo(App);
                Panel.setProperties(Properties, new Listener { Part = Timer }, "555 timer");
            }

            public Control Names => Panel.Controls["Panel1"];
            public Control Values => Panel.Controls["Panel2"];

            public void Select(string name) => Click(Names.Controls[name]);

            public Label ValueLabel(string name) =>
                Values.Controls.OfType<Label>().Single(l => ((IopenBELNONORProperty)l.Tag).Name == name);

            public void Type(string text)
            {
                TextBox box = Values.Controls.OfType<TextBox>().Single();
                box.Text = text;
                Raise(box, "OnKeyPress", new KeyPressEventArgs('\r'));
            }

            // The drop-down or browse button beside the selected row.
            public void OpenEditor() => Click(Values.Controls.OfType<PictureBox>().Single());

            public ListBox List => Values.Controls.OfType<ListBox>().SingleOrDefault();

            public void Pick(string shown)
            {
                ListBox list = List;
                list.SelectedIndex = Array.IndexOf(Shown(list), shown);
                Click(list);
            }

            public void Dispose() { Window.Dispose(); }
        }

        static void Click(Control c) => Raise(c, "OnClick", EventArgs.Empty);

        static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });

        static string[] Shown(ListBox list) => list.Items.Cast<object>().Select(i => i.ToString()).ToArray();

        // Selecting the part lists its visible properties; text typed into a row and entered goes
        // into the part's property, the part recomputes, and the rows show the new values.
        [Fact]
        public void EditingARowChangesThePartsProperty()
        {
            using (var rig = new Rig())
            {
                Assert.Equal(new[] { "C", "R1-ASTABLE", "R2-ASTABLE", "R-MONOSTABLE", "Calculator" },
                    rig.Names.Controls.Cast<Control>().Select(c => c.Text).ToArray());

                rig.Select("C");
                rig.Type("C1");
                rig.Select("R1-ASTABLE");
                rig.Type("R1");
                rig.Select("R2-ASTABLE");
                rig.Type("R2");

                Assert.Equal("C1", rig.Properties.getNamedProperty("C").Value);
                Assert.Equal("ASTABLE(C1,R1,R2)", rig.Properties.getNamedProperty("Calculator").Value);
                Assert.Equal("ASTABLE(C1,R1,R2)", rig.ValueLabel("Calculator").Text);
                Assert.Empty(rig.Values.Controls.OfType<TextBox>());
            }
        }

        // A panel showing one time row, "Delay", holding the value.
        static Rig TimeRow(string value) => new Rig(p =>
        {
            IopenBELNONORProperty delay = p.createProperty("Delay");
            delay.Description = "Delay (time)";
            delay.Value = value;
            p.add(delay);
        });

        // Text that is not a time, left in a time row when the focus moves on, leaves the value as
        // it was.
        [Fact]
        public void ATimeRowLeftWithTextThatIsNoTimeKeepsItsValue()
        {
            using (Rig rig = TimeRow("500ms"))
            {
                rig.Select("Delay");
                TextBox box = rig.Values.Controls.OfType<TextBox>().Single();
                box.Text = "slow";
                Raise(box, "OnLostFocus", EventArgs.Empty);

                Assert.Equal("500ms", rig.Properties.getNamedProperty("Delay").Value);
            }
        }

        // A time in seconds typed and entered as the row shows such times ("2.50s") becomes the
        // row's value.
        [Fact]
        public void ATimeRowTakesSecondsEnteredAsItShowsThem()
        {
            using (Rig rig = TimeRow("1.50s"))
            {
                rig.Select("Delay");
                rig.Type("2.50s");

                Assert.Equal("2.50s", rig.Properties.getNamedProperty("Delay").Value);
            }
        }

        // Selecting another part rebuilds the rows; the old part's rows are disposed, so they do not
        // keep their window handles.
        [Fact]
        public void SelectingAnotherPartDisposesTheOldRows()
        {
            using (var rig = new Rig())
            {
                Label name = (Label)rig.Names.Controls["C"];
                Label value = rig.ValueLabel("C");
                var other = new NE555();
                other.Properties = new BELNONOR.Core.Properties(rig.App);
                other.initialise();

                rig.Panel.setProperties(other.Properties, new Listener { Part = other }, "555 timer");

                Assert.True(name.IsDisposed && value.IsDisposed);
            }
        }

        // More rows than the panel holds bring up the scroll bar; scrolling moves the names and
        // values together by whole rows.
        [Fact]
        public void ScrollingMovesTheRowsByWholeRows()
        {
            using (var rig = new Rig(p =>
            {
                for (int i = 0; i < 30; i++)
                    p.add(p.createProperty("P" + i));
            }))
            {
                VScrollBar bar = rig.Panel.Controls.OfType<VScrollBar>().Single();
                Assert.True(bar.Visible);

                bar.Value = 40;
                Raise(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, 40));

                Assert.Equal(-34, rig.Names.Controls["C"].Top);
                Assert.Equal(-34, rig.ValueLabel("C").Top);
            }
        }

        // With 15 rows, as a DIP chip has, a pane tall enough for all shows no scroll bar; the pane
        // shortened after the part is shown gets a bar whose end, as far as the user can move it,
        // shows the last row whole.
        [Fact]
        public void TheScrollBarReachesTheLastRowAfterThePaneIsShortened()
        {
            using (var rig = new Rig(p =>
            {
                for (int i = 0; i < 10; i++)
                    p.add(p.createProperty("P" + i));
            }))
            {
                VScrollBar bar = rig.Panel.Controls.OfType<VScrollBar>().Single();
                rig.Window.Height = 600;
                Assert.False(bar.Visible);

                rig.Window.Height = 300;
                bar.Value = bar.Maximum - bar.LargeChange + 1;
                Raise(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, bar.Value));

                Assert.True(bar.Visible);
                Assert.InRange(rig.Names.Controls["P9"].Bottom, 0, rig.Names.Height);
            }
        }

        // Scrolling with a row's editor open moves the editor with its row: every value stays
        // beside its name and the text box beside the row it was opened on.
        [Fact]
        public void AnOpenEditorScrollsWithItsRow()
        {
            using (var rig = new Rig(p =>
            {
                for (int i = 0; i < 10; i++)
                    p.add(p.createProperty("P" + i));
            }))
            {
                VScrollBar bar = rig.Panel.Controls.OfType<VScrollBar>().Single();
                rig.Window.Height = 300;
                rig.Select("R1-ASTABLE");
                bar.Value = 17;
                Raise(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.SmallIncrement, 17));

                Assert.All(rig.Names.Controls.Cast<Control>(), name => Assert.Equal(name.Top, rig.ValueLabel(name.Name).Top));
                Assert.Equal(rig.ValueLabel("R1-ASTABLE").Top, rig.Values.Controls.OfType<TextBox>().Single().Top);
            }
        }

        // A "(sketch)" property lists its fixed options, then the solution's sketches under a
        // header per project; a pick stores "[project]name" and the row shows the name.
        [Fact]
        public void SketchListGroupsTheSolutionsSketchesByProject()
        {
            using (var rig = new Rig(p =>
            {
                IopenBELNONORProperty sketch = p.createProperty("Sketch");
                sketch.Description = "The sketch the board runs (sketch)";
                sketch.Options.AddItem("none");
                p.add(sketch);
            }))
            {
                rig.Panel.PopulateApplications += (list, type) =>
                {
                    if (type == "sketch")
                        list.AddRange(new[] { "[Lights]Blink", "[Lights]Fade", "[Radio]Serial" });
                };
                rig.Select("Sketch");
                rig.OpenEditor();

                Assert.Equal(new[] { "none", "--Lights--", "Blink", "Fade", "--Radio--", "Serial" }, Shown(rig.List));

                rig.Pick("Fade");

                Assert.Equal("[Lights]Fade", rig.Properties.getNamedProperty("Sketch").Value);
                Assert.Equal("Fade", rig.ValueLabel("Sketch").Text);
                Assert.Null(rig.List);
            }
        }

        // A "(net)" property offers the sheet's net names once each, without their leading
        // character, the first spelling kept when two differ only in case.
        [Fact]
        public void NetListOffersEachNetNameOnce()
        {
            using (var rig = new Rig(p =>
            {
                IopenBELNONORProperty net = p.createProperty("Net");
                net.Description = "Joins pins with the same net name (net)";
                p.add(net);
            }))
            {
                string asked = null;
                rig.Panel.PopulateMatchingComponentProperty += (list, component, property) =>
                {
                    asked = component + "." + property;
                    list.AddRange(new[] { "#VCC", "#GND", "#vcc", "#VCC", "#CLK" });
                };
                rig.Select("Net");
                rig.OpenEditor();

                Assert.Equal("com.solvaria.sim.components.Drawing.PinNet.Net", asked);
                Assert.Equal(new[] { "VCC", "GND", "CLK" }, Shown(rig.List));

                rig.Pick("GND");

                Assert.Equal("GND", rig.Properties.getNamedProperty("Net").Value);
            }
        }

        // A "(comm)" property offers the attached BelnonorIO boards first, then the machine's
        // serial ports.
        [Fact]
        public void CommListOffersBoardsThenSerialPorts()
        {
            using (var rig = new Rig(p =>
            {
                IopenBELNONORProperty port = p.createProperty("Port");
                port.Description = "The port the board talks on (comm)";
                p.add(port);
            }))
            {
                rig.Select("Port");
                rig.OpenEditor();

                var expected = USB.LornedexIO.BelnonorIODevice.EnumerateBELNONORDevices(false).Select(d => "BelnonorIO:" + d.Name)
                    .Concat(System.IO.Ports.SerialPort.GetPortNames());
                Assert.Equal(expected, Shown(rig.List));
            }
        }

        // The 555's calculator row opens the astable calculator on the part's "ASTABLE(C,R1,R2)"
        // text; the values chosen there go to the host as "ID,property,value" entries.
        [Fact]
        public void AstableCalculatorHandsItsValuesToTheHost()
        {
            using (var rig = new Rig())
            {
                rig.Properties.getNamedProperty("C").Value = "C1";
                rig.Properties.getNamedProperty("R1-ASTABLE").Value = "R1";
                rig.Properties.getNamedProperty("R2-ASTABLE").Value = "R2";
                rig.Timer.propertyChanged();
                List<string> update = null;
                rig.Panel.UpdatePropertyValues += values => update = values;
                var user = new Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    Form calculator = Application.OpenForms.OfType<Calculator555>().FirstOrDefault();
                    if (calculator == null)
                        return;
                    user.Stop();
                    ComboBox[] boxes = calculator.Controls.OfType<ComboBox>().ToArray();
                    boxes[0].Text = "10uF";
                    boxes[1].Text = "1k";
                    boxes[2].Text = "4.7k";
                    calculator.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                user.Start();

                rig.Select("Calculator");
                rig.OpenEditor();
                user.Dispose();

                Assert.Equal(new[] { "C1,Capacitance,10uF", "R1,Resistance,1k", "R2,Resistance,4.7k" }, update);
            }
        }
    }
}
