using System;
using System.IO;
using System.Linq;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.openBELNONOR.xml;
using Xunit;
using ZalraTro;
using ZalraTro.Platform;
using ZalraTro.xplatform;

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

        // The engine without a window, as BreadboardQuery uses it: a sheet of 400x300 pixels.
        class Sheet : UIState
        {
            public Sheet() : base(null, new Info(), new Info(), new GraphicsWinImpl())
            {
                g = new GraphicEngine(this, new Toolkit(), true);
            }
            public override int Width => 400;
            public override int Height => 300;
        }

        class Info : IUIInfo, IDirty
        {
            public bool ShiftKey => false;
            public bool AltKey => false;
            public bool CtrlKey => false;
            public int HScroll => 0;
            public int VScroll => 0;
            public bool ShowNetLines => false;
            public bool Dirty() => false;
            public bool CheckDirty() => false;
            public void RuntimeNotifications() { }
            public void Render() { }
        }

        // The platform the shell hands the engine: GDI+ graphics and XML documents, no resources.
        class Toolkit : IPlatformToolkit
        {
            public IGraphics GetGraphics() => new GraphicsWinImpl();
            public IopenBELNONORXmlDocument createXmlDocument() => new OpenBELNONORXmlDocument();
            public Stream GetImageResource(string name) => null;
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
            public IopenBELNONORXmlDocument CreateXmlDocument(string resourceName) => throw new NotSupportedException();
            public string GetDefinition(string def, bool schematic) => throw new NotSupportedException();
            public string GetStringResource(string name) => throw new NotSupportedException();
            public byte[] GetResourceBytes(string name) => throw new NotSupportedException();
            public byte[] ReadUriAsBytes(Uri file) => throw new NotSupportedException();
            public void DeleteDirectory(Uri directory) => throw new NotSupportedException();
            public string ReadUriAsString(Uri file) => throw new NotSupportedException();
            public IopenBELNONORXmlDocument createXmlDocument(Uri src) => throw new NotSupportedException();
            public void WriteStringToUri(Uri file, string fileData) => throw new NotSupportedException();
            public void WriteBytesToUri(Uri file, byte[] data) => throw new NotSupportedException();
            public string GetImage64Resource(string href) => throw new NotSupportedException();
            public void DeleteFile(Uri file) => throw new NotSupportedException();
            public string ImportSVG(string fname, string token, string licenses) => throw new NotSupportedException();
            public string BackupDirectory(Uri directory) => throw new NotSupportedException();
            public Uri RestoreDirectory(Uri directory, string backup) => throw new NotSupportedException();
            public void ShowMessage(string msg) => throw new NotSupportedException();
            public string ReadProperty(string name) => throw new NotSupportedException();
            public void WriteProperty(string name, string value) => throw new NotSupportedException();
            public IopenNorroTo CreateProperties() => throw new NotSupportedException();
        }

        // A placed part as the component base presents it to the engine: its drawing goes
        // through the model's SVG, which adds the pins and hands the group to the sheet.
        class Placed : IDXComponentCallback
        {
            readonly SVG svg;
            public Placed(int id, Sheet sheet, string group, float x, float y)
            {
                Id = id;
                this.x = x;
                this.y = y;
                svg = new SVG(this, sheet, new Toolkit());
                svg.SetActiveGraphic(Group(group));
            }
            public int Id { get; }
            public float x { get; set; }
            public float y { get; set; }
            public string name => "test.Lamp";
            public IopenBELNONORXmlNode getSVGUse => svg.createUse(ActiveName, x, y, Rotation, 1f);
            public IDXRenderablePublic Renderable { set { } }
            public bool IsDirty { get; set; }
            public bool Locked { get; set; }
            public int Rotation { get; set; }
            public bool Linked { get; set; }
            public bool IsMoving { get; set; }
            public object Tag { get; set; }
            public IUndoManager UndoManager => null;
            public string ActiveName => name + ":" + Id;
            public string PassiveName => name;
            public void PrepareDraw() { }
            public bool draw(IGraphics g, double zoom, int x, int y, int width, int height) => true;
            public void setBounds(int left, int top, int width, int height) { }
            public IopenBELNONORInterface BELNONORComponent => throw new NotSupportedException();
            public IopenBELNONORPortInterface Nets => throw new NotSupportedException();
            public IopenNorroTo Properties => throw new NotSupportedException();
            public float scalor { set => throw new NotSupportedException(); }
            public bool IsResizable => throw new NotSupportedException();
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
            public string getPropertyValue(string name) => throw new NotSupportedException();
            public void RefreshSVG() => throw new NotSupportedException();
            public void Undo(IUndoManager manager, IUndoAction action) => throw new NotSupportedException();
        }

        static IopenBELNONORXmlNode Group(string xml)
        {
            IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        // Draws the sheet onto a bitmap as printing does; drawing places the pins.
        static System.Drawing.Bitmap Draw(Sheet sheet)
        {
            var bmp = new System.Drawing.Bitmap(400, 300);
            using (var gr = System.Drawing.Graphics.FromImage(bmp))
                sheet.g.draw(new GraphicsWinImpl(gr), true);
            return bmp;
        }

        [Fact]
        public void TwoPlacedPartsArePinnedLinkedAndReadBack()
        {
            var sheet = new Sheet();
            var a = new Placed(1, sheet, Part, 100, 50);
            var b = new Placed(2, sheet, Part, 200, 150);
            sheet.g.appendComponent(a);
            sheet.g.appendComponent(b);
            Draw(sheet);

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

            var bmp = Draw(sheet);

            Assert.Equal(0, bmp.GetPixel(150, 100).R);   // on the long axis, right of the centre
            Assert.Equal(255, bmp.GetPixel(100, 150).R); // as far below the centre: blank
        }
    }
}
