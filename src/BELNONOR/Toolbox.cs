/*
 * Builds and runs the left-docked component palette for one design sheet. createToolbox reads the
 * library XML documents and hands each one whose sheetType matches to addLibrary, which appends a
 * bold group header and one hidden button per component to a single shared ToolStrip;
 * RegisterToolbox then puts that strip into the panel. Clicking a header expands or collapses its
 * group, and clicking a component button asks the DesignSheet to add the component named by the
 * button's tag. doResizeToolbox recomputes item positions and widths whenever the panel resizes, a
 * group toggles or the vertical scrollbar comes or goes. The header images and the description
 * register are static, so every instance shares them.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using BELNONOR.Core;

namespace BELNONOR
{
    public class Toolbox
    {

        /// <summary>
        /// Host of the toolstrip; the constructor docks it left, and the layout code sets its
        /// scroll position and reads its width.
        /// </summary>
        private Panel panel;
        /// <summary>
        /// Header state images: imageGroupOn marks an expanded group and imageGroupOff a collapsed
        /// one, and displayGroup reads a header's state by comparing its Image with imageGroupOn.
        /// </summary>
        private static Image imageGroupOn;
        private static Image imageGroupOff;
        /// <summary>
        /// Stretched behind every group header.
        /// </summary>
        private static Image imageGroupBackground;
        /// <summary>
        /// Single strip holding every group header and component button in display order; it stays
        /// null until the first addLibrary call.
        /// </summary>
        private ToolStrip myToolBar;
        /// <summary>
        /// Group header buttons keyed by library name; GroupCount reports their number.
        /// </summary>
        private Collection LibGroups = new Collection();

        private DesignSheet design;

        /// <summary>
        /// Description text per component class name, filled by addLibrary from the first library
        /// that describes the class. Because it is static, it spans every toolbox.
        /// </summary>
        private static Dictionary<string, string> descriptionRegister = new Dictionary<string, string>();

        public Toolbox(Panel panel, DesignSheet design)
        {
            this.panel = panel;
            this.panel.Dock = DockStyle.Left;
            this.design = design;
            // Every later resize of the panel reruns the layout, so item widths follow the panel
            // width.
            panel.Resize += new EventHandler(this.resizeToolbox);
        }


        public int GroupCount
        {
            get { return this.LibGroups.Count; }
        }

        /// <summary>
        /// Translates the registered description of a component class; a class never registered
        /// yields an empty string, with no translation.
        /// </summary>
        public static string get_ComponentDescription(string name)
        {
            string returnValue;
            if (descriptionRegister.ContainsKey(name))
                returnValue = BELNONOROptions.Translate(descriptionRegister[name]);
            else
                returnValue = "";
            return returnValue;
        }

        public ToolStrip Toolbar
        {
            get { return myToolBar; }
        }

        public Panel ToolboxPanel
        {
            get { return this.panel; }
        }

        /// <summary>
        /// Releases the static header images that every toolbox shares; createToolbox loads fresh
        /// ones on its next call.
        /// </summary>
        public static void Dispose()
        {
            if (imageGroupOn != null)
                imageGroupOn.Dispose();
            if (imageGroupOff != null)
                imageGroupOff.Dispose();
            if (imageGroupBackground != null)
                imageGroupBackground.Dispose();
            imageGroupOn = null;
        }

        /// <summary>
        /// Empties the panel, the strip and the group list, then drops the references to all three.
        /// </summary>
        public void DisposeMe()
        {
            this.panel.Controls.Clear();
            if (this.myToolBar != null)
                this.myToolBar.Items.Clear();
            this.LibGroups.Clear();
            this.panel = null;
            this.myToolBar = null;
            this.LibGroups = null;
        }

        public static Toolbox createToolbox(Skin skin, string designSheetType, Panel panel, DesignSheet design)
        {

            // Starts the panel at a width of 160; AutoScroll lets a tall strip scroll vertically.
            panel.AutoScroll = true;
            panel.Width = 160;

            // The images are static, so each call replaces the images used by headers created
            // afterwards.
            imageGroupOn = BELNONORCore.getEmbeddedBitmap("ToolboxGroupOn.gif");
            imageGroupOff = BELNONORCore.getEmbeddedBitmap("ToolboxGroupOff.gif");
            imageGroupBackground = BELNONORCore.getEmbeddedBitmap("ToolboxTitleBackground.bmp");

            Toolbox returnValue = new Toolbox(panel, design);

            try
            {
                // A library is added only when its BELNONOR-LIB sheetType equals designSheetType,
                // compared case-sensitively because the text-compare flag is false. Any exception
                // while reading ends the loop and is swallowed, and libraries added before it stay
                // in place.
                foreach (com.solvaria.interfaces.IopenBELNONORXmlDocument libraryDoc in BELNONORCore.BELNONORApp.References.GetLibraryXmlDocs())
                {
                    com.solvaria.interfaces.IopenBELNONORXmlDocument doc = libraryDoc;

                    com.solvaria.interfaces.IopenBELNONORXmlNode belnonorRoot = doc.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
                    String libName =
                        belnonorRoot.Attributes.GetNamedItem("name").FirstChild.Value;

                    String shType =
                        belnonorRoot.Attributes.GetNamedItem(("sheetType")).FirstChild.Value;

                    if ((Operators.CompareString(designSheetType, shType, false) == 0))
                    {
                        returnValue.addLibrary(ref doc, libName, shType, true);
                    }

                }

            }
            catch (Exception ex)
            {
            }

            // Runs even when no library matched; in that case the strip was never created and
            // RegisterToolbox leaves the panel untouched.
            returnValue.RegisterToolbox();
            return returnValue;
        }

        /// <summary>
        /// Returns the text after the last dot: "a.b.Gate" gives "Gate", "Gate" is returned whole,
        /// and "a." gives an empty string.
        /// </summary>
        private string getName(string s)
        {
            int j = s.LastIndexOf(".");
            if (j == -1)
                return s;

            return s.Substring(j + 1);
        }


        /// <summary>
        /// True only when the TOOLBOX element has icons exactly equal to "large"; a missing
        /// attribute or any exception while reading gives false.
        /// </summary>
        private bool usesLargeIcons(com.solvaria.interfaces.IopenBELNONORXmlDocument xmllib)
        {
            try
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode toolboxRoot =
                    xmllib.DocumentElement.SelectSingleNode("//TOOLBOX");
                if (toolboxRoot.Attributes.GetNamedItem("icons") == null)
                    return false;
                return  toolboxRoot.Attributes.GetNamedItem("icons").Value == "large";

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one library to the shared strip: a group header, then one button per
        /// TOOLBOX/BUTTON entry, in document order. The visible argument sets whether the header
        /// shows, while component buttons start hidden until their header is clicked.
        /// </summary>
        public void addLibrary(
                               ref com.solvaria.interfaces.IopenBELNONORXmlDocument xmlLib,
                               string name,
                               string sheetType,
                               bool visible)

        {
            // The strip is created lazily on the first call and reused by every library added
            // afterwards.
            if (this.myToolBar == null)
            {
                this.myToolBar = new ToolStrip();
                myToolBar.AutoSize = true;
                myToolBar.LayoutStyle = ToolStripLayoutStyle.Table;
                myToolBar.Dock = DockStyle.None;
                myToolBar.BackColor = SystemColors.ButtonFace;
            }

            ToolStrip t = this.myToolBar;
            bool largeIcons = this.usesLargeIcons(xmlLib);


            com.solvaria.interfaces.IopenBELNONORXmlNodeList componentsNL =
                xmlLib.DocumentElement.SelectNodes("//TOOLBOX/BUTTON");

            ToolStripButton gsb = new ToolStripButton();
            gsb.Visible = visible;

            Collection components = new Collection();

            // A repeated library name is stored under the name with "1" appended, so the header
            // still gets a key of its own.
            if (this.LibGroups.Contains(name))
            {
                this.LibGroups.Add(gsb, name + "1");
            }
            else
            {
                this.LibGroups.Add(gsb, name);
            }


            gsb.Text = name;
            gsb.AutoSize = false;
            gsb.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            gsb.TextImageRelation = TextImageRelation.ImageBeforeText;
            gsb.ImageAlign = ContentAlignment.MiddleLeft;
            gsb.TextAlign = ContentAlignment.MiddleLeft;
            gsb.ImageScaling = ToolStripItemImageScaling.SizeToFit; 
            gsb.Font = new Font(gsb.Font, FontStyle.Bold);
            gsb.BackgroundImageLayout = ImageLayout.Stretch;

            gsb.BackgroundImage = imageGroupBackground;
            // A header's Tag holds the collection of its component buttons, which displayGroup
            // reads. Component buttons carry a string Tag instead, which is how
            // ToolBarButtonClicked tells the two kinds apart.
            gsb.Tag = components;
            // Headers start collapsed, matching their hidden component buttons.
            gsb.Image = imageGroupOff;

            gsb.Click += new EventHandler(displayGroup);

            t.Items.Add(gsb);

            // The current perspective's view group decides which components get a button in the
            // strip.
            string V = BELNONORCore.BELNONORApp.CurrentPerspective.ViewGroup;

            foreach(com.solvaria.interfaces.IopenBELNONORXmlNode comp in componentsNL)
            {

                string iconImage = comp.SelectSingleNode("ICON").FirstChild.Value;
                com.solvaria.interfaces.IopenBELNONORXmlNode clsNode =
                    comp.SelectSingleNode("CLASS");

                bool pspective = true;

                // With a perspective attribute, the component is kept only when the view group
                // contains that text as a substring; for example, a view group "ABC" keeps a
                // component whose perspective is "B". Without the attribute the component is
                // always kept.
                if (clsNode.Attributes.GetNamedItem("perspective")!= null)
                {
                    string p = clsNode.Attributes.GetNamedItem("perspective").Value;
                    pspective = V.Contains(p);
                }

                // The button label is the display attribute if present, else the class name, each
                // cut to the text after its last dot.
                string display;
                if (clsNode.Attributes.GetNamedItem("display") == null)
                    display = this.getName(clsNode.FirstChild.Value);
                else
                    display = this.getName(clsNode.Attributes.GetNamedItem("display").Value);

                string cName = clsNode.FirstChild.Value;

                com.solvaria.interfaces.IopenBELNONORXmlNode descriptionNode = comp.SelectSingleNode("DESCRIPTION");
                string description = "";
                // Only the first description seen for a class is registered. For a class already
                // in the register, description stays empty, so its button gets an empty tooltip.
                if ((descriptionNode != null) && (descriptionNode.FirstChild != null) &&
                    !descriptionRegister.ContainsKey(cName))
                {
                    descriptionRegister.Add(cName, descriptionNode.FirstChild.Value);
                    description = descriptionNode.FirstChild.Value;
                }
                // The tag later passed to AddComponent is the class name, followed by the raw
                // properties XML when the entry has one.
                com.solvaria.interfaces.IopenBELNONORXmlNode propertiesNode = comp.SelectSingleNode("properties");
                if (propertiesNode != null)
                {
                    cName = cName + propertiesNode.OuterXml;
                }

                // This check sees the name after any properties XML is appended, so it matches
                // only entries without a properties element; matching entries get no button.
                if (!cName.EndsWith("PinNet"))
                {
                    ToolStripButton but =
                        createToolStripButton(iconImage, display, cName, largeIcons, description);

                    // Buttons outside the perspective are created but added neither to the group
                    // nor to the strip.
                    if (pspective)
                    {
                        components.Add(but);
                        this.myToolBar.Items.Add(but);
                    }
                }

            }
        }


        /// <summary>
        /// Builds a component button with its image taken from the skin, in the large or small
        /// size. AutoSize is off so the 30-pixel height holds. The button is returned hidden, and
        /// displayGroup shows it when its group opens.
        /// </summary>
        private static ToolStripButton createToolStripButton(string iconImage, string display,
                                                      string ClassNameIncPropertiesTag, bool largeIcons, string description)
        {
            ToolStripButton but = new ToolStripButton();

            but.Text = display;
            but.Tag = ClassNameIncPropertiesTag;
            but.Image = BELNONORCore.BELNONORApp.skin[iconImage, largeIcons];

            if (description != null)
            {
                but.ToolTipText = description;
            }
            if (iconImage.StartsWith("BELNONOR-"))
            {
                but.ImageScaling = ToolStripItemImageScaling.None;
                but.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                but.TextImageRelation = TextImageRelation.ImageBeforeText;
                but.Height = 30;
                but.AutoSize = false;
                but.ImageAlign = ContentAlignment.MiddleLeft;
                but.TextAlign = ContentAlignment.MiddleLeft;

            }
            else
            {
                but.ImageScaling = ToolStripItemImageScaling.None;
                but.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                but.TextImageRelation = TextImageRelation.ImageBeforeText;

                but.Height = 30;
                but.AutoSize = false;
                but.ImageAlign = ContentAlignment.MiddleLeft;
                but.TextAlign = ContentAlignment.MiddleLeft;
            }
            but.Visible = false;
            return but;
        }


        /// <summary>
        /// Toggles a group: the current state is read from whether the header shows imageGroupOn,
        /// then the image and every member's visibility flip together. Afterwards the strip is laid
        /// out again and the panel scrolls so the clicked header sits at the top, capped at the
        /// scroll maximum.
        /// </summary>
        public void displayGroup(Object sender, EventArgs e)
        {
            ToolStripButton ob = (ToolStripButton)sender;

            Collection components = (Collection)ob.Tag;

            bool visible = (ob.Image == imageGroupOn);
            visible = !visible;

            if (visible)
            {
                ob.Image = imageGroupOn;
            }
            else
            {
                ob.Image = imageGroupOff;
            }

            foreach (var ti in components)
            {
                ((ToolStripButton)ti).Visible = visible;
            }

            this.panel.VerticalScroll.Value =
                Math.Min(doResizeToolbox(ob), this.panel.VerticalScroll.Maximum);
        }


        /// <summary>
        /// Makes the strip the panel's only control, lays it out and hooks item clicks; it does
        /// nothing when no library was added.
        /// </summary>
        private void RegisterToolbox()
        {
            if (myToolBar != null)
            {
                this.panel.Controls.Clear();
                this.panel.Controls.Add(this.myToolBar);
                doResizeToolbox();
                myToolBar.ItemClicked += new ToolStripItemClickedEventHandler(this.ToolBarButtonClicked);
            }
        }

        /// <summary>
        /// Group headers carry a Collection Tag and are skipped here; only component buttons, whose
        /// Tag is a string, add a component to the design sheet.
        /// </summary>
        private void ToolBarButtonClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripButton tsb = (ToolStripButton)e.ClickedItem;

            if (tsb.Tag is string)
            {
                this.design.AddComponent(Conversions.ToString(tsb.Tag));
            }
            BELNONORCore.BELNONORApp.State = BELNONORCore.BELNONORApp.State;
        }


        /// <summary>
        /// Layout with no scroll target; the returned position is discarded.
        /// </summary>
        private void doResizeToolbox()
        {
            doResizeToolbox(null);
        }


        /// <summary>
        /// Walks the visible items from a top of 5, each taking its height plus a 2-pixel gap, and
        /// returns the top at which but sits, or 5 when but is null or absent. For example, with
        /// visible items of heights 25 and 30 before but, it returns 5+27+32=64. It returns 10 when
        /// no strip exists.
        /// </summary>
        private int doResizeToolbox(ToolStripButton but)
        {
            if (this.myToolBar == null)
            {
                return 10;
            }

            // We start wich the toobox at the very top of the toolbox,
            // resizing all the controls depending on scroll bar 
            // presence to ensure that the controls stays within the 
            // visible area
            this.myToolBar.Top = 5;
            this.myToolBar.Left = 0;
            this.myToolBar.Width = this.panel.Width;

            // Whether the vertical scrollbar showed before this pass, compared at the end to
            // detect that the new height changed it.
            bool exists = this.panel.VerticalScroll.Visible;

            // Top of the next component to relocate
            int top = myToolBar.Top;
            int tempReturn = top;

            foreach (ToolStripItem componentToMove in this.myToolBar.Items)
            {
                if (componentToMove == but)
                    tempReturn = top;
                if (componentToMove.Visible)
                {
                    int width;
                    int minWidth = 150;
                    // With the scrollbar showing, 21 pixels are left for it, otherwise 2, and
                    // Utilities.max combines the result with minWidth. A 160-pixel panel gives 139
                    // or 158 before that step.
                    if (exists)
                    {
                        width = this.panel.Width - 21;
                        componentToMove.Width = Utilities.max(ref width, ref minWidth);
                    }
                    else
                    {
                        width = this.panel.Width - 2;
                        componentToMove.Width = Utilities.max(ref width, ref minWidth);
                    }
                    top = top + componentToMove.Height + 2;
                }
            }

            // Leaves 50 spare pixels below the last visible item.
            this.myToolBar.Height = top + 50;
            // Turning AutoScroll off and on makes the panel recompute its scroll range for the new
            // strip height, which may show or hide the scrollbar tested next.
            this.panel.AutoScroll = false;
            this.panel.AutoScroll = true;

            // Check if the size has changed
            // if so we change back the sie of the
            // components of the toolbox
            if (exists != this.panel.VerticalScroll.Visible)
                return doResizeToolbox(but);
            else
                return tempReturn;
        }


        /// <summary>
        /// Panel Resize handler wired in the constructor.
        /// </summary>
        private void resizeToolbox(System.Object sender, EventArgs e)
        {
            doResizeToolbox();
        }
    }
}
