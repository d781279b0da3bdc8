/*
 * Wraps one runtime part object, created from an IReferenceClass, together with its property bag,
 * SVG, position, rotation, scale and lock state, and writes and reads that state as XML. Loading
 * goes through constructorXML, which reads the saved elements into fields and a parsed property
 * bag, resolves the class and then calls constructor. constructor builds a fresh bag, creates the
 * part object, adds the layout and part-number properties, copies the earlier values across and
 * places or appends the component on the breadboard view. The x, y and rotation setters keep the
 * left, top and orientation properties and a cached XML block in step, and the dirty flag records
 * changes that need a redraw. Mouse and key input goes to the part object, with coordinates
 * divided by the scale for most parts, and static fields share mouse state among all instances.
 */
namespace BELNONOR.Core {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing.Drawing2D;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Security.Cryptography;
    using com.solvaria.interfaces;
    using Microsoft.Win32;
    using com.solvaria.openBELNONOR.svg;
    using com.solvaria.parameters;
    using BELNONOR.CDK;
    using com.solvaria.openBELNONOR.common;

    /// <summary>
    /// The explicit IDXComponentCallback members below only delegate to the public members of the
    /// same meaning, so any change of behaviour belongs in the public member.
    /// </summary>
    public class Component :
        IopenBELNONORPropertyChangedListener, com.solvaria.interfaces.IDirty,
        com.solvaria.interfaces.IDXComponentCallback, com.solvaria.interfaces.IUndoActionListener,
        IDisposable
    {

        #region IopenBELNONOR Member

        private IopenBELNONORPortInterface portInterface_;
        /// <summary>
        /// Static, so it is shared by every Component: MouseDown sets it, MouseUp clears it, and
        /// MouseMove reads it to decide whether to redraw the view.
        /// </summary>
        private static bool isMouseDown = false;
        /// <summary>
        /// Created in constructor and set to null by Dispose; SVG, getSVGUse and RefreshSVG depend
        /// on it being set.
        /// </summary>
        private SVG _svg;
        /// <summary>
        /// Set once in constructor from ResizeableClasses, which subclasses may override.
        /// </summary>
        protected bool myResizeable;

        #endregion

        #region Constructors

        /// <summary>
        /// The component can only be constructed if
        /// the IReferenceClass is known - e.g. read from a file
        /// </summary>
        /// <param name="name"></param>
        public Component(string name)
        {
            // This overload leaves BELNONORApp unset, yet constructor and constructorXML both use
            // it to create the Properties and the unique active name.
            myName = name;
            myActiveName = name;
        }

        public Component(IVBBApp BELNONORApp)
        {
            myScalor = 1;
            this.BELNONORApp = BELNONORApp;
        }

        public Component(IVBBApp BELNONORApp, Properties p)
        {
            this.BELNONORApp = BELNONORApp;
            myScalor = 1;
            if (p != null)
            {
                myProperties = p;
                myIProperties = myProperties;
                // Convert.ToInt32 on a string accepts whole numbers only, so text such as "12.5"
                // throws a FormatException. ptyLeft and ptyTop are still null at this point, so
                // the x and y setters only store the value and clear the cached location XML.
                if (myIProperties.getNamedProperty("left") != null)
                    x = Convert.ToInt32(myIProperties.getNamedProperty("left").Value);
                if (myIProperties.getNamedProperty("top") != null)
                    y = Convert.ToInt32(myIProperties.getNamedProperty("top").Value);
            }

        }
        #endregion

        public Components ComponentsList { get; set; }

        /// <summary>
        /// Valid only once constructor has set myBreadboard; Dispose clears it again.
        /// </summary>
        public IUndoManager UndoManager {
            get { return myBreadboard.DesignSheet; }
        }

        public object Tag { get; set; }

        public IopenBELNONORPortInterface Nets {
            get { return portInterface_; }
            set { portInterface_ = value; }
        }

        public string Description {
            get {
                // An explicitly set description wins; otherwise the part object must exist to
                // supply one.
                if (description_ != null) return description_;
                return myIObject.Description;
            }
            set { description_ = value; }
        }

        /// <summary>
        /// Builds one tab-separated bill-of-materials row: the ID value, then the values of the
        /// remaining properties in the order getProperties gives them, then Description. For
        /// example ID "R1" and one further property "10k" give "R1\t10k\t" followed by the
        /// description. The "??" fallback covers a null ID value; the ID property itself must
        /// exist, and constructor adds it.
        /// </summary>
        public string BOM() {
            string bomrow = "";
            int l = myIProperties.Count;
            bomrow = myIProperties.getNamedProperty("ID").Value;
            if (bomrow == null)
                bomrow = "??";
            // Layout, identity and internal properties fall into the empty cases, so only the
            // descriptive values of a part reach the row.
            foreach (IopenBELNONORProperty p in myIProperties.getProperties())
                switch (p.Name) {
                    case "ID":
                    case "left":
                    case "top":
                    case "orientation":
                    case "FabID":
                    case "PropertyBag":
                    case "PinDiagram":
                    case "Definition":
                    case "X":
                    case "Y":
                    case "Spacing":
                    case "Function":
                        break;
                    default:
                        bomrow += "\t" + p.Value;
                        break;
                }
            bomrow += "\t" + Description;
            return bomrow;
        }
        /// <summary>
        /// A missing Comment property reads as "" through getPropertyValue, so it clears
        /// HasComments just as an empty comment does.
        /// </summary>
        public void resetRuntimeComments() {
            runtimeComments = true;
            if (!String.IsNullOrEmpty(getPropertyValue("Comment"))) {
                HasComments = true;
            } else {
                HasComments = false;
            }
        }

        public bool IsPublishing {
            set {
                myIObject.IsPublishing = value;
            }
        }

        public void Finalise() {
            myIObject.finalise();
        }


        public SVG SVG {
            get { return _svg; }
            set { _svg = value; }
        }

        #region IDisposable Members

        /// <summary>
        /// The _disposed guard makes repeated calls do nothing. Afterwards the part object,
        /// properties, class reference and breadboard are null, so members that dereference them
        /// throw a NullReferenceException.
        /// </summary>
        public void Dispose() {
            if (_disposed)
                return;
            _disposed = true;
            if (myIObject != null)
                myIObject.Dipose();
            _svg = null;

            // Component may be in a state where the Properties have been constructor
            // but not yet assigned to myProperties - take care of this
            if (myProperties != null)
                myProperties.Dispose();

            // Dereference all fields
            myProperties = null;
            myIProperties = null;
            myClassRef = null;
            myIObject = null;
            myBreadboard = null;
            Sibling = null;
        }


        #endregion

        public bool IsPipe {
            get { return myIsPipe; }
        }

        public bool IsNet {
            get { return myIsNet; }
        }

        /// <summary>
        /// Reports 0 until a renderable has been assigned through Renderable.
        /// </summary>
        public int getWidth() {
            if (myGraphicFrame == null)
                return 0;
            return myGraphicFrame.RenderedWidth;
        }

        /// <summary>
        /// Convert.ToInt32 on a float rounds to the nearest integer with halves going to the even
        /// number: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public int getX() {
            return Convert.ToInt32(x);
        }

        public int getY() {
            return Convert.ToInt32(y);
        }

        public IopenBELNONORInterface IVBBInterface {
            get { return myIObject; }
        }

        public bool isADC {
            get {
                return myIsADCPin;
            }
        }
        /// <summary>
        /// Drawing-library classes are resizeable except the pin net, and every CDK widget is
        /// resizeable; anything else is not. Name must already be set, which is why constructor
        /// calls this only after assigning myName.
        /// </summary>
        protected virtual bool ResizeableClasses() {
            if (Name.StartsWith("OpenBELNONORLibVB.Drawing")) {
                if (Name.EndsWith("PinNet"))
                    return false;
                return true;
            }
            if (Name.StartsWith("BELNONOR.CDK.BELNONORControl.Widget")) {
                return true;
            }
            return false;
        }

        public bool isResizeable {
            get { return myResizeable; }
        }

        bool IDXComponentCallback.IsResizable {
            get { return this.isResizeable; }
        }

        /// <summary>
        /// right and bottom are view coordinates: the origin is subtracted and the result divided
        /// by the scale to get the unscaled size, which is then snapped up to the 14-unit grid. For
        /// x=10, y=20, right=110, bottom=60 and scale 1, w=100 and h=40, so Width becomes 112 and
        /// Height 42. A missing Width, Height or Radius property is left alone.
        /// </summary>
        public void resize(int right, int bottom) {
            int w = Convert.ToInt32((right - x) / myScalor);
            int h = Convert.ToInt32((bottom - y) / myScalor);
            // Round shapes take a single radius from the smaller side; Math.Min(w, h) / 2 is
            // integer division, so with w=100 and h=40 the radius is 20, snapped up to 28.
            if (Name.EndsWith("Circle") || Name.EndsWith("Cylinder")) {
                IopenBELNONORProperty p = this.Properties.getNamedProperty("Radius");
                if (p != null)
                    p.Value = Convert.ToString(this.snapUp(Math.Min(w, h) / 2));
            } else {
                IopenBELNONORProperty p = this.Properties.getNamedProperty("Width");
                if (p != null)
                    p.Value = Convert.ToString(this.snapUp(w));
                p = this.Properties.getNamedProperty("Height");
                if (p != null)
                    p.Value = Convert.ToString(this.snapUp(h));
            }
        }

        /// <summary>
        /// Values already on a multiple of 14 are returned unchanged, others go up to the next
        /// multiple: 28 stays 28, 15 becomes 28 and 0 stays 0.
        /// </summary>
        protected int snapUp(double actualValue) {
            if ((actualValue % 14) == 0)
                return (int)actualValue;
            // If its not already snapped then snap it
            return (int)(Math.Ceiling(actualValue / 14) * 14);
        }

        /// <summary>
        /// An id set before the part object exists is only stored here; constructor does not push
        /// it to the part object afterwards.
        /// </summary>
        public int componentid {
            set {
                myComponentId = value;
                if (myIObject != null)
                    myIObject.ComponentId = value;
            }
            get {
                return myComponentId;
            }
        }


        public string key {
            set {
                myKey = value;
            }
            get {
                return myKey;
            }
        }

        public string PackageName {
            get {
                return myPackage;
            }
        }

        /// <summary>
        /// Needs the part object, so it throws before constructor has run or after Dispose.
        /// </summary>
        public int pinCount {
            get { return myIObject.PinCount; }
        }

        public string ComponentName {
            get {
                return this.myName;
            }
        }

        //Location
        public float y {
            // A changed value clears the cached location XML so xml rebuilds it. Once constructor
            // has created the "top" property the value is also written into it through
            // UpdateValue; before that only the field changes.
            set {
                if (value != _Y)
                    _locationXml = null;
                _Y = value;
                if (myIProperties != null && ptyTop != null) {
                    ptyTop.UpdateValue = BELNONORConverter.ToString(value);
                }
            }
            get {
                return _Y;
            }
        }

        /// <summary>
        /// Same rules as y, with the "left" property.
        /// </summary>
        public float x {
            set {
                if (value != _X)
                    _locationXml = null;
                _X = value;
                if (myIProperties != null && ptyLeft != null) {
                    ptyLeft.UpdateValue = BELNONORConverter.ToString(value);
                }
            }
            get {
                return _X;
            }
        }

        /// <summary>
        /// Always marks the component dirty, even when the value is unchanged. Once myIProperties
        /// is set it must hold an "orientation" property; constructor adds one, and in
        /// constructorXML a rotation element read after the properties element relies on the parsed
        /// bag having it.
        /// </summary>
        public int rotation {
            set {
                if (value != _Rotation)
                    _locationXml = null;
                _Rotation = value;
                myIsDirty = true;
                if (myIProperties != null) {
                    myIProperties.getNamedProperty("orientation").Value = BELNONORConverter.ToString(value);
                }
            }
            get {
                return _Rotation;
            }
        }

        int IDXComponentCallback.Rotation {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        /// <summary>
        /// Only stored; within this class it affects nothing but the locked element written by xml.
        /// </summary>
        public bool locked {
            set {
                myLocked = value;
            }
            get {
                return myLocked;
            }
        }

        bool IDXComponentCallback.Locked {
            get { return locked; }
            set { locked = value; }
        }

        /// <summary>
        /// Write-only; the scale divides mouse coordinates and resize sizes and multiplies the zoom
        /// in draw1.
        /// </summary>
        public float scalor {
            set {
                myScalor = value;
                myIsDirty = true;
            }
        }

        public BreadBoard breadboard {
            get { return myBreadboard; }
        }

        /// <summary>
        /// Does nothing before the part object exists. Otherwise it notifies the part object,
        /// redraws it and the whole breadboard, then marks the component dirty.
        /// </summary>
        public void propertyChanged() {
            if (myIObject != null) {
                myIObject.propertyChanged();
                myIObject.draw();
                myBreadboard.draw();
                myIsDirty = true;
            }
        }

        public bool Animate() {
            if (myIObject != null)
                return myIObject.animate();
            return false;
        }

        /// <summary>
        /// Cause the properties to update any GUI show the new value.
        /// </summary>
        public void RaisePropertyChangedEvent() {
            // Unlike propertyChanged, this neither redraws the breadboard nor marks the component
            // dirty.
            this.Properties.ToXml();
            if (myIObject != null) {
                myIObject.propertyChanged();
                myIObject.draw();
            }
        }

        public void draw() {
            myIObject.draw();
        }

        //This name is used when rebuilding a circuit from
        //an xml download
        public string getPassiveName {
            // Reading this getter also makes the passive name the one getSVGUse refers to, so the
            // last read of this or ActiveName decides the SVG use name.
            get {
                myDefname = myPassiveName;
                return myPassiveName;
            }
        }
        string IDXComponentCallback.PassiveName {
            get {
                return this.getPassiveName;
            }
        }

        public string ActiveName {
            get {
                // Same side effect as getPassiveName: after this read getSVGUse refers to the
                // active name.
                myDefname = myActiveName;
                return myActiveName;
            }
            set { myActiveName = value; }
        }

        public string getConfigXML() {
            return myIObject.ConfigXML;
        }

        /// <summary> Discover the baseclass - all components may be derived from it </summary>
        public bool constructor(IOpenBELNONORCollection relations,
            BreadBoard bb, IReferenceClass classref, bool place) {
            // Holds whatever bag existed before, from constructorXML or an earlier construction,
            // so its values can be copied into the fresh bag below.
            IopenNorroTo oldproperties = null;
            this.myPassiveName = classref.ClassName;
            // The active name is the class name, a colon and a key from the application, which
            // tells apart several instances of one class.
            this.myActiveName = classref.ClassName + ":" + BELNONORApp.CreateUniqueKey();
            this.myName = classref.ClassName;
            this.myResizeable = this.ResizeableClasses();
            this.myIsPipe = myName.StartsWith("OpenBELNONORLibVB.Pipe");
            // Only a name ending in the full PinNet class path counts as a net.
            this.myIsNet = myName.EndsWith("com.solvaria.sim.components.Drawing.PinNet");
            this.myKey = key;
            this.myClassRef = classref;
            oldproperties = myProperties;
            // Change handling stays suspended until ResumeChange near the end; both false returns
            // below happen before it, leaving the new bag suspended.
            myProperties = new Properties(this.BELNONORApp);
            myProperties.SuspendChange();
            myIProperties = myProperties;
            myProperties.constructor(this);

            // bb must not be null, since its dx is read here, and the SVG is created before
            // myBreadboard is assigned.
            _svg = new SVG(this, bb.dx, BELNONORApp.PlatformToolkit);
            myBreadboard = bb;
            // The part object receives the new bag, the SVG, the relations and the old bag; a null
            // result ends construction with false.
            myIObject = myClassRef.CreateInstance(myIProperties, _svg, relations, oldproperties);
            if (myIObject == null)
                return false;
            myIObject.BELNONORComponent = this;

            // Add extra properties
            IopenBELNONORProperty ptyOrientation = null;
            // ptyLeft and ptyTop are kept in fields so the x and y setters can write positions
            // straight into them.
            ptyLeft = myIProperties.createProperty("left");
            ptyLeft.Description = "(visible = false)";
            myIProperties.add(ptyLeft);

            ptyTop = myIProperties.createProperty("top");
            ptyTop.Description = "(visible = false)";
            myIProperties.add(ptyTop);

            ptyOrientation = myIProperties.createProperty("orientation");
            ptyOrientation.Description = "(visible = false)";
            myIProperties.add(ptyOrientation);

            IopenBELNONORProperty ptyID = myIProperties.createProperty("ID");
            ptyID.Description = "The part number to appear in the BOM";
            myIProperties.add(ptyID);

            ptyNetList = myIProperties.createProperty("netlist");
            this.ptyNetList.Description = "Connect component pins together using netlist";
            myIProperties.add(ptyNetList);

            // These two class names get no FabID property and call overrideValues with true; every
            // other class gets FabID and calls it with false.
            if (Name == "BELNONOR.CDK.CodeComponent" || Name == "BELNONOR.CDK.BreadboardComponent") {
                myProperties.overrideValues(oldproperties, true);
            } else {
                ptyFootprint = myIProperties.createProperty("FabID");
                ptyFootprint.Description = "(visible = false)";
                myIProperties.add(ptyFootprint);
                myProperties.overrideValues(oldproperties, false);
            }

            // Assigning the fields to themselves writes the position and rotation read earlier
            // into the new left, top and orientation properties. It runs after overrideValues, so
            // these field values replace any left, top or orientation copied from the old bag; the
            // values do not change, so the cached location XML is kept.
            x = _X;
            y = _Y;
            this.rotation = _Rotation;

            // Runs only after every added property and copied value is in place, so the part
            // object sees the complete bag.
            myIObject.propertyChanged();
            // For this subroutine class, old properties whose description contains "(dynamic)" are
            // passed to add on the new bag, so they are not lost when the bag is rebuilt.
            if (myName == "com.welvinex.visij.lib.flow.Subroutine" &&
                oldproperties != null) {
                foreach (IopenBELNONORProperty p in oldproperties.getProperties()) {
                    if (p.Description.Contains("(dynamic)")) {
                        myIProperties.add(p);
                    }
                }
            }
            // Renderer set-up runs only when the SVG has no graphic yet; any exception from it
            // makes construction return false.
            if (!_svg.IsGraphicSet) {
                try {
                    myIObject.initSVGRenderer();
                    myIObject.initSVGRendererOverlay();
                } catch (Exception)
                    { return false; }
            }
            myProperties.ResumeChange();
            // Without a view nothing is placed, yet construction still returns true; place chooses
            // placeComponent over AppendComponent.
            if (bb.dx != null)
                if (place) {
                    bb.dx.placeComponent(this);
                } else {
                    bb.dx.AppendComponent(this);
                }
            return true;
        }

        /// <summary>
        /// Cached X, Y and rotation elements; each of the x, y and rotation setters clears it when
        /// its value changes.
        /// </summary>
        private string _locationXml;
        /// <summary> Using the list of components and the enclosing Circuit class construct the relevant XML string </summary>
        public string xml(int tabDepth) {
            string xmlString = null;
            xmlString = new string('\t', tabDepth) + "<component>\r\n";
            if (this._locationXml == null) {
                _locationXml = new string('\t', tabDepth + 1) + "<X>" + BELNONORConverter.ToString(x) + "</X>\r\n";
                _locationXml = _locationXml + new string('\t', tabDepth + 1) + "<Y>" + BELNONORConverter.ToString(y) + "</Y>\r\n";
                _locationXml = _locationXml + new string('\t', tabDepth + 1) + "<rotation>" + BELNONORConverter.ToString(rotation) + "</rotation>\r\n";
            }
            xmlString = xmlString + _locationXml;

            if (myLocked)
                xmlString = xmlString + new string('\t', tabDepth + 1) + "<locked>True</locked>\r\n";
            else
                xmlString = xmlString + new string('\t', tabDepth + 1) + "<locked>False</locked>\r\n";
            // The scale element appears only when the scale is not exactly 1.
            if (myScalor != 1f)
                xmlString = xmlString + new string('\t', tabDepth + 1) + "<scale>" + BELNONORConverter.ToString(myScalor) + "</scale>\r\n";
            xmlString = xmlString + new string('\t', tabDepth + 1) +
                "<class>" + myClassRef.ReferenceName + "</class>\r\n";
            xmlString = xmlString + myProperties.xml(tabDepth + 2) + "\r\n";
            xmlString = xmlString + new string('\t', tabDepth) + "</component>\r\n";
            return xmlString;
        }



        /// <summary>
        /// Reads the child elements in document order and ignores any not listed. dx and dy offset
        /// the saved position: X "100" with dx 14 gives 114. The class element is required, because
        /// constructor reads the class name from classDef; an unknown class returns false before
        /// constructor is called.
        /// </summary>
        public bool constructorXML(IOpenBELNONORCollection relations,
            BreadBoard bb, IopenBELNONORXmlNode componentXML, IReferences refs, double dx, double dy, IDesignMods mods) {
            IReferenceClass classDef = null;
            myScalor = 1.0f;
            foreach (IopenBELNONORXmlNode node in componentXML.SelectNodes("*")) {
                switch (node.Name) {
                    case "properties":
                        // This parsed bag becomes the old bag in constructor, whose values are
                        // copied into the freshly created one.
                        myProperties = new Properties(this.BELNONORApp);
                        myIProperties = myProperties;
                        myProperties.parseXML(node);
                        break;
                    case "X":
                        x = Convert.ToSingle(BELNONORConverter.ToDouble(node.FirstChild.Value) + dx);
                        break;
                    case "Y":
                        y = Convert.ToSingle(BELNONORConverter.ToDouble(node.FirstChild.Value) + dy);
                        break;
                    case "rotation":
                        rotation = BELNONORConverter.ToInt32(node.FirstChild.Value);
                        break;
                    case "locked":
                        // Only the exact text "True" locks the component; any other text,
                        // including "true", leaves it unlocked.
                        myLocked = node.FirstChild.Value.Equals("True");
                        break;
                    case "scale":
                        this.myScalor = BELNONORConverter.ToFloat(node.FirstChild.Value);
                        break;
                    case "class":
                        string refOfComponent = node.FirstChild.Value;
                        if (mods != null) {
                            // The design modifications may map a saved class reference to a
                            // different one before it is looked up.
                            refOfComponent = mods.ReplaceComponent(refOfComponent);
                        }
                        if (refs.ClassExists(BELNONORApp, refOfComponent))
                            classDef = refs.getClass(refOfComponent);
                        else
                            return false;
                        break;
                } // switch
            } // foreach

            // Loaded components are appended to the view rather than placed.
            return constructor(relations, bb, classDef, false);

        }

        private string createName(int Orientation) {
            return myPackage + "." + myName + "." + Convert.ToString(Orientation);
        }

        public string uniqueName() {
            return myPackage + "." + myName;
        }

        /// <summary>
        /// myDefname is set only by reading getPassiveName or ActiveName, so one of them must be
        /// read before this to choose the referenced name.
        /// </summary>
        public IopenBELNONORXmlNode getSVGUse {
            get {
                return _svg.createUse(myDefname, x, y, rotation, myScalor);
            }
        }

        private string getImageId(BreadBoard bb, int Orientation) {
            return createName(Orientation);
        }

        private void addPins(BreadBoard bb) { }

        //bb is still referenced - in dx sense bb.dx
        public void doRotate() { }

        public void stepOver() { }

        /// <summary>
        /// Forwards one simulation step and returns whatever the part object returns.
        /// </summary>
        public double step_Renamed(double timeStep,
            IopenBELNONORStepInfo elapsedTime) {
            return myIObject.step(timeStep, elapsedTime);
        }
        public void reset_Renamed() {
            myIObject.reset();
        }

        /// <summary>
        /// Releases the part object but keeps the reference, unlike UnloadComponent, which also
        /// sets it to null.
        /// </summary>
        public void quit() {
            myIObject.Dipose();
        }

        public object clickComponent(object x, object y) { return null; }

        /// <summary>
        /// Needs a renderable assigned through Renderable, otherwise the frame is null.
        /// </summary>
        public bool Visible {
            set {
                this.myIsDirty = true;
                myGraphicFrame.Visible = value;
            }
        }

        public IopenBELNONORInterface BELNONORComponent {
            get {
                return myIObject;
            }
        }

        /// <summary>
        /// Any exception, including one from a missing breadboard or view, is swallowed, so a
        /// failed unload is silent.
        /// </summary>
        public void UnloadComponent() {
            try {
                if (myIObject != null)
                    myIObject.Dipose();
                myIObject = null;
                myBreadboard.dx.delete();
            } catch (Exception) { }
        }

        public bool isDynamicallySized() {
            bool resize = false;
            // The match is exact and case-sensitive; only "LABEL" and "NETLABEL" are dynamically
            // sized.
            switch (this.myName) // NB: SWITCH on STRING
            {
                case "LABEL":
                case "NETLABEL":
                    resize = true;
                    break;
                default:
                    resize = false;
                    break;
            } // switch
            return resize;
        }

        public string Name {
            get {
                return myName;
            }
        }
        string IDXComponentCallback.name {
            get { return this.Name; }
        }

        /// <summary>
        /// Strips everything up to and including the first "- " when it is not at the start, maps
        /// "Empty" to "0", and otherwise returns the length followed by each character code. "AB"
        /// gives "2,65,66"; "P - A" is cut to "A" and gives "1,65".
        /// </summary>
        protected string getString(string s) {
            int i = s.IndexOf("- "); // To Strip VVB_1 - from TIDigital pins
            if (i > 0) {
                s = s.Substring(i + 2);
            }

            if (s == "Empty")
                return "0";

            String chars = Convert.ToString(s.Length);
            for (int j = 0; j <= s.Length - 1; j++) {
                char[] ch = s.ToCharArray();
                chars = chars + "," + Convert.ToString((int)ch[j]);
            }
            return chars;
        }

        /// <summary>
        /// A property that does not exist is ignored without any error; the value is set through
        /// Value, not UpdateValue.
        /// </summary>
        public void updatePropertyValue(string propertyName, string newValue) {
            IopenBELNONORProperty prop = null;
            prop = myIProperties.getNamedProperty(propertyName);
            if (prop != null) {
                prop.Value = newValue;
            }
        }

        public bool isUVMRT() { return false; }

        public bool isUVM() { return myUVM; }

        /// <summary>
        /// Breadboard and BELNONORComponent parts receive raw coordinates; other parts receive
        /// coordinates divided by the scale so they see their own unscaled frame.
        /// </summary>
        public virtual void Click(int x, int y, int xAbs, int yAbs, int button) {
            // Breadboard components and classes ending in ".BELNONORComponent" get the coordinates
            // unchanged; others get them divided by the scale, so x=30 at scale 2 arrives as 15.
            // Here the unchanged pair is x and y, whereas MouseMove, MouseUp and MouseDown pass
            // xAbs and yAbs to those classes.
            if (myName == "BELNONOR.CDK.BreadboardComponent" || myName.EndsWith(".BELNONORComponent"))
                myIObject.mouseClick(button, x, y);
            else
                myIObject.mouseClick(button, x / myScalor, y / myScalor);

            // Every click redraws the whole view.
            myBreadboard.dx.draw();
        }

        public void setBounds(int left, int top, int width, int height) {
            if (myIObject != null)
                myIObject.Bounds = BELNONORApp.PlatformToolkit.CreateRectangle(left, top, width, height);
        }

        /// <summary>
        /// These statics are shared by every Component, so the last position and last redraw time
        /// are not tracked per component.
        /// </summary>
        private static Stopwatch MouseMove_lastDraw = Stopwatch.StartNew();
        private static int MouseMove_lastX;
        private static int MouseMove_lastY;
        public void MouseMove(int x, int y, int xAbs, int yAbs, int button) {
            if (myIObject == null) return;
            // Events are forwarded only when the position differs from the last one recorded by
            // any component.
            if (x != MouseMove_lastX | y != MouseMove_lastY) {
                if (myName == "BELNONOR.CDK.BreadboardComponent" || myName.EndsWith(".BELNONORComponent"))
                    myIObject.mouseMoved(button, xAbs, yAbs);
                else
                    myIObject.mouseMoved(button, x / myScalor, y / myScalor);

                // Need to redraw for cursor on THREADS
                if (isMouseDown & MouseMove_lastDraw.ElapsedMilliseconds > 100) {
                    myBreadboard.dx.draw();
                    MouseMove_lastDraw = Stopwatch.StartNew();
                }
            }
            // The last position is stored even when nothing was forwarded.
            MouseMove_lastX = x;
            MouseMove_lastY = y;

        }


        public virtual void MouseUp(int x, int y, int xAbs, int yAbs, int button) {
            if ((myName.Equals("BELNONOR.CDK.BreadboardComponent")) | myName.EndsWith(".BELNONORComponent")) {
                myIObject.mouseUp(button, xAbs, yAbs);
            } else {
                myIObject.mouseUp(button, x / myScalor, y / myScalor);
            }
            // Cleared after the part object has handled the release, whatever it does.
            isMouseDown = false;
        }

        public virtual bool MouseDown(int x, int y, int xAbs, int yAbs, int button) {
            // Set before forwarding so a following MouseMove sees the button held; the part
            // object's result is returned to the caller.
            isMouseDown = true;
            if ((myName == "BELNONOR.CDK.BreadboardComponent") || myName.EndsWith(".BELNONORComponent")) {
                return myIObject.mouseDown(button, xAbs, yAbs);
            } else {
                return myIObject.mouseDown(button, x / myScalor, y / myScalor);
            }
        }

        /// <summary>
        /// Key events go to the part object unchanged and return its answer; it must exist.
        /// </summary>
        public virtual bool KeyUp(int keyCode, int ascii) {
            return myIObject.keyUp(keyCode, ascii);
        }

        public virtual bool KeyDown(int keyCode, int ascii) {
            return myIObject.keyDown(keyCode, ascii);
        }

        public virtual bool KeyPressed(int keyCode, int ascii) {
            return myIObject.keyPressed(keyCode, ascii);
        }

        public bool CheckDirty() { return myIsDirty; }

        public bool IsDirty {
            get { return myIsDirty; }
            // Setting true also dirties the graphic frame through Dirty; setting false only clears
            // the flag.
            set {
                myIsDirty = value;
                if (value)
                    Dirty();
            }
        }

        public void PrepareDraw() {
            // Just the BreadboardComponent seems to need this call to
            // make sure any rendering set up is done
            if (this.BELNONORComponent is com.solvaria.openBELNONOR.cdk.BreadboardComponent)
                this.BELNONORComponent.draw();
        }

        /// <summary>
        /// Always returns true and marks the graphic frame too once one is assigned.
        /// </summary>
        public bool Dirty() {
            myIsDirty = true;
            if (myGraphicFrame != null) {
                myGraphicFrame.Dirty();
            }
            return true;
        }

        public int Id {
            get { return myComponentId; }
        }

        public string PropertyValue(string propertyName) {
            IopenBELNONORProperty prop = null;
            prop = myIProperties.getNamedProperty(propertyName);
            if (prop == null)
                return "";
            return prop.Value;
        }
        /// <summary>
        /// Only the exact text "True" counts as true; a missing property gives false.
        /// </summary>
        public bool PropertyBooleanValue(string propertyName) {
            IopenBELNONORProperty prop = null;
            prop = myIProperties.getNamedProperty(propertyName);
            if (prop == null)
                return false;
            return prop.Value == "True";
        }

        int[] _map;
        /// <summary>
        /// Built on first call as an identity map for pins 0 to 99; the same array is returned
        /// every time, so changes a caller makes to it persist.
        /// </summary>
        public int[] PinMap() {
            if (_map == null) {
                _map = new int[100];
                // May not specify all pins in the map,
                // default the first 99 to be themselves in the case not explicitly specified
                for (int i = 0; i < 100; i++)
                    _map[i] = i;
            }
            return _map;
        }

        public IDXRenderablePublic Renderable {
            set { myGraphicFrame = value; }
        }

        /// <summary>
        /// Field initialiser makes the scale 1 even when no constructor sets it.
        /// </summary>
        protected float myScalor = 1.0f;
        protected Properties myProperties;
        protected IopenNorroTo myIProperties;
        private IopenBELNONORProperty ptyLeft;
        private IopenBELNONORProperty ptyTop;
        private IopenBELNONORProperty ptyFootprint;
        private IopenBELNONORProperty ptyNetList;

        protected IReferenceClass myClassRef;
        public IopenBELNONORInterface myIObject = null;
        protected IDXRenderablePublic myGraphicFrame;
        protected float _X = 0;
        protected float _Y = 0;
        protected int _Rotation = 0; //0 East, 1 North, 2 West, 3 South
        protected string myFabId = null;

        protected bool myLocked;

        protected BreadBoard myBreadboard;
        protected string myName;
        /// <summary>
        /// Set outside this class; Dispose clears it.
        /// </summary>
        public BELNONOR.Core.Component Sibling;
        protected string myActiveName;
        protected string myPassiveName;
        protected string myPackage;
        protected string myKey;
        protected string myDefname;
        protected int myComponentId; // Used to flag which period, LO event etc to respond to 
        protected bool myUVM;
        protected int myIconId = 0;
        protected bool myIsADCPin = false;
        protected bool myMouseDown;
        protected bool myIsPipe;
        protected bool myIsNet;
        protected bool myIsLinkedPipe;

        // Used to notify a bunch of different things to UART
        // such as comment / numeric conversion changing.
        public bool runtimeComments;
        public bool HasComments;

        // Used by components taht use drawDirect
        public int Index;

        // Used when placing mouse on a component
        // Not the index into the breadboard components array.
        public int UIIndex;

        protected string description_;


        public bool Linked {
            get { return myIsLinkedPipe; }
            set { myIsLinkedPipe = value; }
        }

        /// <summary>
        /// The component's scale is folded into the zoom, so zoom 1.5 at scale 2 draws at 3.0;
        /// without a part object it returns false.
        /// </summary>
        public bool draw1(IGraphics g, double zoom, int x, int y, int width, int height) {
            if (myIObject == null) return false;
            return myIObject.drawDirect(g, zoom * myScalor, rotation, x, y, width, height);
        }
        bool IDXComponentCallback.draw(IGraphics g, double zoom, int x, int y, int width, int height) {
            return this.draw1(g, zoom, x, y, width, height);
        }

        /// <summary>
        /// Same result as PropertyValue: "" for a missing property, otherwise its value.
        /// </summary>
        public string getPropertyValue(string name) {
            string val = null;
            IopenBELNONORProperty prop = null;
            prop = myIProperties.getNamedProperty(name);
            if (prop == null) {
                val = "";
            } else {
                val = prop.Value;
            }
            return val;
        }

        #region IopenBELNONORPropertyChangedListener Members
        private Boolean myIsDirty;
        #endregion

        #region IopenBELNONORPropertyChangedListener Members

        public IopenNorroTo Properties {
            get { return myProperties; }
        }

        #endregion

        #region IDirty Members

        /// <summary>
        /// A runtime notification changes what the component shows, so it is redrawn.
        /// </summary>
        public void RuntimeNotifications() {
            Dirty();
        }

        /// <summary>
        /// Lets the component draw itself; a component that reports a change is marked dirty.
        /// </summary>
        public void Render() {
            // The part object's draw result decides whether the component is marked dirty.
            if (myIObject != null && myIObject.draw())
                Dirty();
        }

        private IVBBApp BELNONORApp;
        private bool isMoving_;
        private bool _disposed;

        #endregion

        #region IDXComponent Members

        public bool IsMoving {
            get {
                return this.isMoving_;
            }
            set {
                this.isMoving_ = value;
            }
        }

        #endregion
        #region refactor

        /// <summary>
        /// Needs the SVG, which is null after Dispose.
        /// </summary>
        public void RefreshSVG() {
            this.SVG.RefreshSelected();
        }

        #endregion

        #region IopenBELNONORPropertyChangedListener Members

        /// <summary>
        /// Action types other than these two are ignored.
        /// </summary>
        public void Undo(IUndoManager manager, IUndoAction action) {
            switch (action.ActionToUndo) {
                case UndoableAction.ComponentPlace:
                    // Undoing a placement clears the selection and marks the component for redraw.
                    myBreadboard.selectNone(); // Deselect since user probably will want to place somewthing else
                    this.IsDirty = true;
                    break;
                case UndoableAction.SetProperty:
                    // ActionParam holds the property name and the value to restore. The current
                    // value is first appended as a new SetProperty entry, so that entry can put it
                    // back; if "Width" went from "28" to "42", the entry {"Width","28"} appends
                    // {"Width","42"} and sets 28. The named property must exist, or prop.Value
                    // throws.
                    string[] setproperty = (string[])action.ActionParam;
                    IopenBELNONORProperty prop = this.Properties.getNamedProperty(setproperty[0]);
                    manager.AppendUndo(UndoableAction.SetProperty, this, new string[] { setproperty[0], prop.Value });
                    prop.UpdateValue = setproperty[1];
                    this.IsDirty = true;
                    this.RefreshSVG();
                    break;
            }
        }
        #endregion

    } // Component

}
