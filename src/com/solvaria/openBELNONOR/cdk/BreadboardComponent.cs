/*
 * Builds an interactive breadboard part from a pin-diagram definition. initSVGRenderer resolves
 * the definition text and renders it as SVG. It then scans the diagram for control components and
 * turns them into user properties, widgets, nested SVG frames, animation actions and function
 * generators, and restores saved values from an XML property bag. During simulation, wirePins
 * connects these objects to ports, and step returns the smallest next interval they report.
 * sweepPins runs SwitchAction2 actions first, then the other actions, then the generators, and
 * gathers a dirty flag that draw reports and clears. initialise must run first, because it creates
 * the PropertyBag, PinDiagram and Definition properties that the rest of the code reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Data;

using System.Runtime.InteropServices;

using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;

using com.solvaria.svg;
using com.solvaria.svg.events;

using com.solvaria.openBELNONOR.cdk.Animation.Actions;
using com.solvaria.openBELNONOR.cdk.Animation.Properties;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
using com.solvaria.openBELNONOR.cdk.FunctionGenerators;

namespace com.solvaria.openBELNONOR.cdk
{
    /// <summary>
    /// ComVisible makes the public members of this class reachable from COM clients.
    /// </summary>
    [ComVisible(true)]
    public class BreadboardComponent : OpenBELNONORComponent
    {
        protected IOpenBELNONORVoltage myInput;
        /// <summary>
        /// Holds a design-sheet reference. initSVGRenderer resolves it, and propertyChanged clears
        /// it to "" after a rebuild so the same value does not trigger a second rebuild.
        /// </summary>
        private IopenBELNONORProperty ptyDiagram;
        /// <summary>
        /// Holds the definition. It can be text starting with "[", a reference ending in
        /// ".BELNONORComponent", inline markup prefixed "svg=" followed by base64, or diagram text
        /// handed to CreateBreadboardQuery.
        /// </summary>
        private IopenBELNONORProperty ptyDefinition;
        /// <summary>
        /// Hidden property holding the propBag XML. getPropertyValues reads it during a build, and
        /// finalise and ripUp write it back.
        /// </summary>
        private IopenBELNONORProperty ptyPropertyBag;

        /// <summary>
        /// Color and tag properties added during a build, kept so deleteUserProperties can take
        /// them out of Properties before the next build adds them again.
        /// </summary>
        private List<IopenBELNONORProperty> userProperties = new List<IopenBELNONORProperty>();

        /// <summary>
        /// Set by initialise; propertyChanged considers a rebuild only after this is true.
        /// </summary>
        private bool initialised = false;

        /// <summary>
        /// The SVG group most recently built for the component's graphic, or the placeholder group
        /// shown when no diagram could be built.
        /// </summary>
        private IopenBELNONORXmlNode pinOut;

        private ZalraTro.DrawParameter param = null;
        private bool prevValue = false;
        /// <summary>
        /// Backing field of the Dirty property. draw declares a local with the same name, so inside
        /// draw this field is reached only through Dirty.
        /// </summary>
        private bool dirty_ = false;
        /// <summary>
        /// Static, so the placeholder image is loaded once and shared by all instances.
        /// </summary>
        private static string _imgRes;

        /// <summary>
        /// True while initSVGRenderer builds the component; propertyChanged returns at once while
        /// it is set.
        /// </summary>
        private bool creatingComponent = false;
        private int basePropertyCount = 0;
        /// <summary>
        /// True while finalise writes the property bag, so propertyChanged ignores that write.
        /// </summary>
        private bool persistingValue = false;
        /// <summary>
        /// isSVGLoaded marks a completed build; isSVGLoading stops a nested initSVGRenderer call
        /// while a build is running.
        /// </summary>
        private bool isSVGLoaded = false;
        private bool isSVGLoading = false;
        /// <summary>
        /// Set once createAllActions finishes; propertyChanged pushes property values to the
        /// animation properties only after that.
        /// </summary>
        private bool isUserPropertiesLoaded = false;

        /// <summary>
        /// Widgets keyed by their Name property. Dictionary.Add throws on a duplicate name, which
        /// aborts the build.
        /// </summary>
        private Dictionary<String, Widget> animationWidgets;
        /// <summary>
        /// SVG frames keyed by the instanced id "@" + instanceId_ + frame name; actions look frames
        /// up by this key.
        /// </summary>
        private Dictionary<String, IopenVBBSVGFrame> animationFrames;
        /// <summary>
        /// Color animation properties keyed by name; draw and propertyChanged call changed() on
        /// each so the drawing follows the property value.
        /// </summary>
        private Dictionary<string, AnimationProperty> animationProperties;
        /// <summary>
        /// Text widgets that show a component property's value. They are not in animationWidgets,
        /// so they get no input events and are not saved in the bag.
        /// </summary>
        private List<TextWidget> _propertyMonitors;

        private List<ActionOrFunction> functionGenerators;
        /// <summary>
        /// Ordered list of actions. The position of an action is its key "ACTION.&lt;index&gt;" in
        /// the property bag, so the order of creation must stay stable between save and restore.
        /// </summary>
        private List<com.solvaria.openBELNONOR.cdk.Animation.Actions.Action> animationActions;

        /// <summary>
        /// Image components flagged as overlays. When the list is non-null, drawDirect delegates
        /// drawing to them and wirePins and ripUp start and reset them.
        /// </summary>
        private List<IopenBELNONORInterface> _rendererOverlay;

        /// <summary>
        /// Set at the start of each build so the next draw pushes every animation property value
        /// once.
        /// </summary>
        private bool isFirstDraw = false;
        private bool refreshProperties = false;

        /// <summary>
        /// Origin and Grid scale of the pin diagram. Control positions become frame offsets as
        /// (position - origin) / scale, with a frame scale of 1/scale.
        /// </summary>
        private IPoint origin;
        private int scale;

        /// <summary>
        /// Simulation time summed from step; evaluateActions sweeps at this time and ripUp resets
        /// it to 0.
        /// </summary>
        private double currentElapsedTime = 0;
        /// <summary>
        /// Static counter of constructed components; the constructor derives each instance's id
        /// prefix from it.
        /// </summary>
        private static int instance = 0;
        private string instanceId_;


        /// <summary>
        /// Each construction increments the shared counter, so the third component built gets the
        /// converted counter value 3 followed by a dot as its prefix. InstancedRef,
        /// CreateInstancedName and createFrames use this prefix to keep ids from separate instances
        /// apart.
        /// </summary>
        public BreadboardComponent(String name, IVBBApp soln)
            : base(soln, name)
        {
            componentName = name;
            instance += 1;
            instanceId_ = BELNONORConverter.ToString(instance) + ".";
        }

        /// <summary>
        /// Returns the next value of the static _id counter as a string; initSVGRenderer uses it as
        /// the id attribute of the SVG groups it wraps around inline markup.
        /// </summary>
        public static string ElementId()
        {
            int id = _id + 1;
            _id = id;
            return BELNONORConverter.ToString(id);
        }

        /* BreadboardComponent
            override Dispose
         */
        public override void Dipose()
        {
            // The base class is released first; the widgets, frames, properties and generators
            // owned by this component are released after it.
            base.Dipose();
            DisposeComponent();
        }

        /* BreadboardComponent
             disposeComponent
         */

        private void DisposeComponent()
        {
            // Each collection is disposed item by item and then set to null, so the input, draw
            // and wiring methods, which check for null, skip it until the next build creates it
            // again.
            if (_propertyMonitors != null)
            {
                foreach (TextWidget w in _propertyMonitors)
                {
                    w.Dispose();
                }
                _propertyMonitors.Clear();
                _propertyMonitors = null;
            }
            if (animationWidgets != null)
            {
                foreach (Widget w in animationWidgets.Values)
                {
                    w.Dispose();
                }
                animationWidgets.Clear();
                animationWidgets = null;
            }
            if (animationFrames != null)
            {
                foreach (IopenVBBSVGFrame f in animationFrames.Values)
                {
                    f.Dispose();
                }
                animationFrames.Clear();
                animationFrames = null;
            }
            if (animationProperties != null)
            {
                foreach (AnimationProperty p in animationProperties.Values)
                {
                    p.Dispose();
                }
                animationProperties.Clear();
                animationProperties = null;
            }
            if (functionGenerators != null)
            {
                foreach (ActionOrFunction f in functionGenerators)
                {
                    f.Dispose();
                }
                functionGenerators.Clear();
                functionGenerators = null;
            }

        }


        //BreadboardComponent
        //AddChangeListener
        public void AddChangeListener(IRuntimePropertyChangedListener listener, string filter)
        {
            // Registers the listener on AngleAction entries only when filter is exactly
            // "AngleAction"; any other filter registers nothing. animationActions must already
            // exist, so call this after a successful build.
            foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action acn in animationActions)
            {
                if (filter == "AngleAction" && acn is com.solvaria.openBELNONOR.cdk.Animation.Actions.AngleAction)
                {
                    acn.AddChangeListener(listener);
                }
            }
        }

        public string InstancedRef(string xml)
        {
            return xml.Replace("@", "@" + instanceId_);
        }

        /// <summary>
        /// Example: with instanceId_ "2.", the name "Arm" becomes "2.Arm".
        /// </summary>
        public string CreateInstancedName(string name)
        {
            return instanceId_ + name;
        }

        /// <summary>
        /// Removes the color and tag properties of the previous build from the component's property
        /// set before initSVGRenderer creates them again.
        /// </summary>
        private void deleteUserProperties()
        {
            foreach (IopenBELNONORProperty ppt in userProperties)
            {
                Properties.remove(ppt);
            }
        }

        /// <summary>
        /// Returns null when no widget has that name. The widget dictionary exists only after a
        /// build, so calling this earlier fails on the null dictionary.
        /// </summary>
        public Widget FindNamedWidget(string name)
        {
            if (animationWidgets.ContainsKey(name))
            {
                return animationWidgets[name];
            }
            return null;
        }

        /// <summary>
        /// Parses the bag into name/value pairs. For example, &lt;propBag&gt;&lt;PROPERTY
        /// name="WIDGET.Knob" value="0.5" /&gt;&lt;/propBag&gt; yields Knob's entry "WIDGET.Knob"
        /// -&gt; "0.5". Null or empty text gives an empty dictionary. Any exception, such as
        /// malformed XML, a missing attribute or a duplicate name rejected by Add, also gives an
        /// empty dictionary, so the build falls back to default values.
        /// </summary>
        private Dictionary<string, string> getPropertyValues(string xml)
        {
            try
            {
                Dictionary<string, string> propertyValues = new Dictionary<string, string>();
                if (xml == null || xml == "")
                {
                    return propertyValues;
                }
                IopenBELNONORXmlDocument doc = PlatformToolkit.createXmlDocument();
                doc.LoadXml(xml);

                foreach (IopenBELNONORXmlNode node in doc.SelectNodes("//PROPERTY"))
                {
                    string name = node.Attributes.GetNamedItem("name").Value;
                    string val = node.Attributes.GetNamedItem("value").Value;
                    propertyValues.Add(name, val);
                }
                return propertyValues;
            }
            catch (Exception ex)
            {
                return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Each TagControl in the diagram becomes a component property named by the control's Name,
        /// with its Description and its comma-separated Options. The value comes from the saved bag
        /// when the bag has that name, and from "Default Value" otherwise.
        /// </summary>
        private void createTagProperties(IBreadboardQuery pinDiag, Dictionary<String, String> selectedValues)
        {
            List<IDXComponentCallback> tagControls = new List<IDXComponentCallback>();
            pinDiag.FindComponent("BELNONOR.CDK.BELNONORControl.Property.TagControl", tagControls);
            foreach (IDXComponentCallback tag in tagControls)
            {
                String name = tag.getPropertyValue("Name");
                com.solvaria.interfaces.IopenBELNONORProperty newGenProp = Properties.createProperty(name);
                newGenProp.Description = tag.getPropertyValue("Description");
                String options = tag.getPropertyValue("Options");
                try
                {
                    // Splits on commas without trimming, so "Low,High" gives the options "Low" and
                    // "High", while "Low, High" keeps the leading space. An exception here is
                    // ignored and leaves the options added so far.
                    String[] sOptions = options.Split(Convert.ToChar(","));
                    foreach (string val in sOptions)
                    {
                        newGenProp.Options.AddItem(val);
                    }
                }
                catch (Exception ex)
                {
                }

                if (selectedValues.ContainsKey(name))
                {
                    newGenProp.Value = selectedValues[name];
                }
                else
                {
                    newGenProp.Value = tag.getPropertyValue("Default Value");
                }
                // Added both to Properties and to userProperties so deleteUserProperties can take
                // it out again on rebuild.
                Properties.add(newGenProp);
                userProperties.Add(newGenProp);
            }
        }

        /// <summary>
        /// Works like createTagProperties for ColorControl components, but also wraps each property
        /// in a ColorProperty animation property. changed() on that wrapper pushes the chosen color
        /// into the SVG.
        /// </summary>
        private void createColorProperties(IBreadboardQuery pinDiag, Dictionary<String, String> selectedValues)
        {
            List<IDXComponentCallback> colorControls = new List<IDXComponentCallback>();
            pinDiag.FindComponent("BELNONOR.CDK.BELNONORControl.Property.ColorControl", colorControls);
            foreach (IDXComponentCallback color in colorControls)
            {
                String name = color.getPropertyValue("Name");
                IopenBELNONORProperty newColorProp = Properties.createProperty(name);
                newColorProp.Description = "Color";

                String validColors = color.getPropertyValue("Valid Colors");
                // The value "all" loads the full color list from OpenBELNONORConsts; any other
                // text is split on commas, as for tags.
                if (validColors == "all")
                {
                    OpenBELNONORConsts.PopulateColors(newColorProp.Options);
                }
                else
                {
                    try
                    {
                        String[] sOptions = validColors.Split(Convert.ToChar(","));
                        foreach (string val in sOptions)
                        {
                            newColorProp.Options.AddItem(val);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // determine the default color
                if (selectedValues.ContainsKey(name))
                {
                    newColorProp.Value = selectedValues[name];
                }
                else
                {
                    newColorProp.Value = color.getPropertyValue("Default Color");
                }
                Properties.add(newColorProp);
                userProperties.Add(newColorProp);
                addAnimationProperty(new com.solvaria.openBELNONOR.cdk.Animation.Properties.ColorProperty(this, newColorProp, name));
            }
        }

        /// <summary>
        /// Called for every widget found by createAllWidgets and ignores names that do not end in
        /// "SliderControl". With left 140, origin.X 100 and scale 4, the frame is translated by 10
        /// on x and scaled by 0.25.
        /// </summary>
        private void createSliderWidgets(IBreadboardQuery pinDiag, IDXComponentCallback widget, Dictionary<String, String> selectedValues)
        {
            if (widget.name.EndsWith("SliderControl"))
            {
                IPoint origin = pinDiag.getOrigin();
                string name = widget.getPropertyValue("Name");
                // Convert.ToInt32 throws on non-numeric text. The exception is not caught here and
                // propagates out of initSVGRenderer after its finally block resets the build
                // flags.
                int width = Convert.ToInt32(widget.getPropertyValue("Width"));
                int height = Convert.ToInt32(widget.getPropertyValue("Height"));
                int left = Convert.ToInt32(widget.getPropertyValue("left"));
                int top = Convert.ToInt32(widget.getPropertyValue("top"));

                IopenVBBSVGFrame frame = SVG.createFrame();
                frame.translate(Convert.ToSingle((left - origin.X) / Convert.ToSingle(scale)), Convert.ToSingle((top - origin.Y) / Convert.ToSingle(scale)));
                frame.scalor(1 / Convert.ToSingle(scale));
                Widget wdg = null;
                switch (widget.name)
                {
                    case "BELNONOR.CDK.BELNONORControl.Widget.VerticalSliderControl":
                        wdg = new VerticalSliderWidget(name, SVG, frame, width, height);
                        break;
                    case "BELNONOR.CDK.BELNONORControl.Widget.HorizontalSliderControl":
                        wdg = new HorizontalSliderWidget(name, SVG, frame, width, height);
                        break;
                    case "BELNONOR.CDK.BELNONORControl.Widget.XYSliderControl":
                        wdg = new XYSliderWidget(name, SVG, frame, width, height);
                        break;
                }
                wdg.parent = this;

                // Add throws for a duplicate widget name.
                animationWidgets.Add(name, wdg);
            }
        }

        /// <summary>
        /// Handles ButtonControl, ToggleButtonControl and RotorControl, and ignores other names. A
        /// rotor is square with side 2 x Radius, so a Radius of 15 gives a 30 by 30 widget. Here
        /// left and top are parsed as doubles, not ints.
        /// </summary>
        private void createButtonWidgets(IBreadboardQuery pinDiag, IDXComponentCallback widget, Dictionary<String, String> selectedValues)
        {
            if (widget.name.EndsWith("ButtonControl") || widget.name.EndsWith("RotorControl"))
            {
                Widget wdg = null;
                string name = "";
                int width = 0;
                int height = 0;
                IPoint origin = pinDiag.getOrigin();
                name = widget.getPropertyValue("Name");
                if (widget.name == "BELNONOR.CDK.BELNONORControl.Widget.RotorControl")
                {
                    width = 2 * Convert.ToInt32(widget.getPropertyValue("Radius"));
                    height = width;
                }
                else
                {
                    width = Convert.ToInt32(widget.getPropertyValue("Width"));
                    height = Convert.ToInt32(widget.getPropertyValue("Height"));
                }

                double left = BELNONORConverter.ToDouble(widget.getPropertyValue("left"));
                double top = BELNONORConverter.ToDouble(widget.getPropertyValue("top"));

                IopenVBBSVGFrame frame = SVG.createFrame();
                frame.translate(Convert.ToSingle((left - origin.X) / Convert.ToSingle(scale)), Convert.ToSingle((top - origin.Y) / Convert.ToSingle(scale)));
                frame.scalor(1 / Convert.ToSingle(scale));

                switch (widget.name)
                {
                    case "BELNONOR.CDK.BELNONORControl.Widget.ButtonControl":
                        // The Key property binds a keyboard key to the button. Empty text gives -1
                        // (no key), "{SPACE}" gives 32, and any other text gives the code of its
                        // first character, so "a" gives 97 and "A" gives 65.
                        string key = widget.getPropertyValue("Key");
                        int ikey = -1;
                        if (key != "")
                        {
                            if (key == "{SPACE}")
                            {
                                ikey = 32;
                            }
                            else
                            {
                                ikey = key[0];
                            }
                        }
                        wdg = new ButtonWidget(name, SVG, frame, width, height, ikey);
                        break;
                    case "BELNONOR.CDK.BELNONORControl.Widget.ToggleButtonControl":
                        wdg = new ToggleButtonWidget(name, SVG, frame, width, height);
                        break;
                    case "BELNONOR.CDK.BELNONORControl.Widget.RotorControl":
                        int iStart = Convert.ToInt32(widget.getPropertyValue("Start"));
                        int iRange = Convert.ToInt32(widget.getPropertyValue("Range"));
                        int iStepSize = Convert.ToInt32(widget.getPropertyValue("StepSize"));

                        wdg = new RotorWidget(name, SVG, frame, width, height, iStart, iRange, iStepSize);
                        break;
                }
                // wdg stays null for a name that ends in ButtonControl or RotorControl but matches
                // none of the three cases; such controls are skipped.
                if (wdg != null)
                {
                    wdg.parent = this;
                    animationWidgets.Add(name, wdg);
                }
            }
        }

        /// <summary>
        /// Builds text displays from two control types. A TextControl becomes a named TextWidget
        /// driven by a TextAction. A PropertyControl becomes a TextWidget named after the property
        /// it shows and is kept as a property monitor.
        /// </summary>
        private void createMonitorWidgets(IBreadboardQuery pinDiag, Dictionary<String, String> selectedValues)
        {
            string[] controlTypes = { "BELNONOR.CDK.BELNONORControl.Widget.TextControl", "BELNONOR.CDK.BELNONORControl.Widget.PropertyControl" };
            foreach (string controlType in controlTypes)
            {
                List<IDXComponentCallback> txtWidgets = new List<IDXComponentCallback>();
                pinDiag.FindComponent(controlType, txtWidgets);
                IPoint origin = pinDiag.getOrigin();
                foreach (IDXComponentCallback widget in txtWidgets)
                {
                    int width = BELNONORConverter.ToInt32(widget.getPropertyValue("Width"));
                    int height = BELNONORConverter.ToInt32(widget.getPropertyValue("Height"));
                    int left = BELNONORConverter.ToInt32(widget.getPropertyValue("left"));
                    int top = BELNONORConverter.ToInt32(widget.getPropertyValue("top"));
                    IopenVBBSVGFrame frame = SVG.createFrame();
                    frame.translate(Convert.ToSingle((left - origin.X) / Convert.ToSingle(scale)), Convert.ToSingle((top - origin.Y) / Convert.ToSingle(scale)));
                    frame.scalor(1 / Convert.ToSingle(scale));
                    com.solvaria.openBELNONOR.cdk.Animation.Widget.Widget newWidget = null;
                    string font = widget.getPropertyValue("Font");
                    int fontSize = Convert.ToInt32(widget.getPropertyValue("FontSize"));
                    string stroke = widget.getPropertyValue("Stroke");
                    string direction = widget.getPropertyValue("Direction");
                    switch (controlType)
                    {
                        case "BELNONOR.CDK.BELNONORControl.Widget.TextControl":
                            string name = widget.getPropertyValue("Name");
                            TextWidget txtw = new TextWidget(name, SVG, frame, font, stroke, fontSize, direction);
                            newWidget = txtw;
                            // The TextAction joins animationActions after the transform actions,
                            // so its bag index follows theirs.
                            addAnimationAction(new TextAction(this, widget.Properties, null, txtw));
                            newWidget.parent = this;
                            animationWidgets.Add(name, newWidget);
                            break;
                        case "BELNONOR.CDK.BELNONORControl.Widget.PropertyControl":
                            // The monitor's name is the watched property's name, which is also
                            // that property's key in the bag, so addPropertyMonitor can show the
                            // saved value at once.
                            addPropertyMonitor(new TextWidget(widget.getPropertyValue("Property"), SVG, frame, font, stroke, fontSize, direction), selectedValues);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the monitor list on first use. A saved value under the monitor's name becomes
        /// its initial text; propertyChanged later refreshes it from the live property.
        /// </summary>
        private void addPropertyMonitor(TextWidget widget, Dictionary<String, String> selectedValues)
        {
            if (_propertyMonitors == null)
                _propertyMonitors = new List<TextWidget>();
            _propertyMonitors.Add(widget);
            if (selectedValues.ContainsKey(widget.Name))
            {
                widget.UpdateText(selectedValues[widget.Name]);
            }
        }

        /// <summary>
        /// Each TLCControl becomes a TLCAction built from that control's properties.
        /// </summary>
        private void CreateTLCAction(IBreadboardQuery pinDiag)
        {
            List<IDXComponentCallback> tlcActions = new List<IDXComponentCallback>();
            pinDiag.FindComponent("BELNONOR.CDK.BELNONORControl.Action.TLCControl", tlcActions);
            foreach (IDXComponentCallback action in tlcActions)
            {
                addAnimationAction(new TLCAction(this, action.Properties));
            }
        }

        private void createBrightnessActions(IBreadboardQuery pinDiag)
        {
            List<IDXComponentCallback> brightness = new List<IDXComponentCallback>();
            pinDiag.FindComponent("BELNONOR.CDK.BELNONORControl.Action.BrightnessControl", brightness);
            foreach (IDXComponentCallback bnc in brightness)
            {
                addAnimationAction(new BrightnessAction(this, bnc.Properties));
            }
        }

        /// <summary>
        /// Links the action to the SVG before appending it; the position it takes in the list
        /// becomes its "ACTION.&lt;index&gt;" bag key.
        /// </summary>
        private void addAnimationAction(com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action)
        {
            action.linkAction(SVG);
            animationActions.Add(action);
        }

        /// <summary>
        /// Links the property to the SVG and stores it by name; Add throws on a duplicate name.
        /// </summary>
        private void addAnimationProperty(com.solvaria.openBELNONOR.cdk.Animation.Properties.AnimationProperty prop)
        {
            prop.linkProperty(SVG);
            animationProperties.Add(prop.Name, prop);
        }

        /// <summary>
        /// Each OpacityControl becomes an OpacityAction.
        /// </summary>
        private void createOpacityActions(IBreadboardQuery pinDiag)
        {
            List<IDXComponentCallback> brightness = new List<IDXComponentCallback>();
            pinDiag.FindComponent("BELNONOR.CDK.BELNONORControl.Action.OpacityControl", brightness);

            foreach (IDXComponentCallback act in brightness)
            {
                addAnimationAction(new OpacityAction(this, act.Properties));
            }
        }

        /// <summary>
        /// Actions are created type by type in the order Pin, Switch, Switch2, and this order fixes
        /// their positions in animationActions.
        /// </summary>
        private void createOutputActions(IBreadboardQuery pinDiag)
        {
            string[] outputTypes = { "BELNONOR.CDK.BELNONORControl.Action.PinControl", "BELNONOR.CDK.BELNONORControl.Action.SwitchControl", "BELNONOR.CDK.BELNONORControl.Action.SwitchControl2" };

            foreach (string widgetType in outputTypes)
            {
                List<IDXComponentCallback> outputActions = new List<IDXComponentCallback>();
                pinDiag.FindComponent(widgetType, outputActions);

                foreach (IDXComponentCallback act in outputActions)
                {
                    switch (widgetType)
                    {
                        case "BELNONOR.CDK.BELNONORControl.Action.PinControl":
                            addAnimationAction(new PinAction(this, act.Properties));
                            break;
                        case "BELNONOR.CDK.BELNONORControl.Action.SwitchControl":
                            addAnimationAction(new SwitchAction(this, act.Properties));
                            break;
                        case "BELNONOR.CDK.BELNONORControl.Action.SwitchControl2":
                            addAnimationAction(new SwitchAction2(this, act.Properties));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects Image components whose Overlay property is "true" into _rendererOverlay, which
        /// must already be created.
        /// </summary>
        private void CreateOverlayRenderers(IBreadboardQuery pinDiag)
        {
            string[] moduleRenderer = new string[1] { "OpenBELNONORLibVB.Drawing.Image" };
            List<IDXComponentCallback> renderers = new List<IDXComponentCallback>();
            pinDiag.FindPropertyByComponent(moduleRenderer[0], "Overlay", "true", renderers);
            foreach (IDXComponentCallback renderer in renderers)
            {
                _rendererOverlay.Add(renderer.BELNONORComponent);
            }
        }

        /// <summary>
        /// One FindComponents call returns every widget control. Each result is offered to both the
        /// slider builder and the button builder, and each builder filters by control name. Saved
        /// widget values stored as "WIDGET.&lt;name&gt;" are then applied as initial values.
        /// </summary>
        private void createAllWidgets(IBreadboardQuery pinDiag, Dictionary<string, string> selectedValues)
        {
            // SC-1033
            string[] widgets = {"BELNONOR.CDK.BELNONORControl.Widget.ButtonControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.ToggleButtonControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.RotorControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.VZCanvasControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.VZNeopixelControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.VerticalSliderControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.HorizontalSliderControl", 
			                "BELNONOR.CDK.BELNONORControl.Widget.XYSliderControl"};
            List<string> wdgs = new List<string>();
            wdgs.AddRange(widgets);
            List<IDXComponentCallback> allWidgets = new List<IDXComponentCallback>();
            pinDiag.FindComponents(wdgs, allWidgets);

            foreach (IDXComponentCallback widget in allWidgets)
            {
                createSliderWidgets(pinDiag, widget, selectedValues);
                createButtonWidgets(pinDiag, widget, selectedValues);
            }

            foreach (Widget widget in animationWidgets.Values)
            {
                if (selectedValues.ContainsKey("WIDGET." + widget.Name))
                {
                    widget.InitialValue = BELNONORConverter.ToDouble(selectedValues["WIDGET." + widget.Name]);
                }
            }
        }

        /// <summary>
        /// Builds the transform actions (angle, scale, rotation, X, Y and XY translation), each
        /// bound to the frame named by its Frame property, and then restores saved action values by
        /// index.
        /// </summary>
        private void createActions(IBreadboardQuery pinDiag, Dictionary<string, string> selectedValues)
        {
            string[] actionControls = { "BELNONOR.CDK.BELNONORControl.Action.AngleControl", "BELNONOR.CDK.BELNONORControl.Action.ScaleControl", "BELNONOR.CDK.BELNONORControl.Action.RotationControl" ,
			                          "BELNONOR.CDK.BELNONORControl.Action.TranslateXControl","BELNONOR.CDK.BELNONORControl.Action.TranslateYControl","BELNONOR.CDK.BELNONORControl.Action.TranslateXYControl"};

            foreach (string controlType in actionControls)
            {
                // A null frame dictionary ends the whole method, including the restore loop below.
                // initSVGRenderer creates frames before calling createAllActions.
                if (animationFrames == null)
                {
                    return;
                }
                try
                {
                    List<IDXComponentCallback> actions = new List<IDXComponentCallback>();
                    pinDiag.FindComponent(controlType, actions);
                    foreach (IDXComponentCallback action in actions)
                    {
                        // The Frame property is expected to hold an instanced id such as "@2.Arm".
                        // An id not found in animationFrames throws KeyNotFoundException, which
                        // the catch below absorbs, skipping the remaining controls of that type.
                        string frameName = action.getPropertyValue("Frame");

                        switch (controlType)
                        {
                            case "BELNONOR.CDK.BELNONORControl.Action.AngleControl":
                                addAnimationAction(new AngleAction(this, action.Properties, animationFrames[frameName]));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.RotationControl":
                                addAnimationAction(new RotationAction(this, action.Properties, animationFrames[frameName]));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.ScaleControl":
                                // ScaleAction also gets the grid scale, since frames are drawn at
                                // 1/scale.
                                addAnimationAction(new ScaleAction(this, action.Properties, animationFrames[frameName], scale));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.TranslateXControl":
                                addAnimationAction(new TranslateXAction(this, action.Properties, animationFrames[frameName]));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.TranslateYControl":
                                addAnimationAction(new TranslateYAction(this, action.Properties, animationFrames[frameName]));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.TranslateXYControl":
                                addAnimationAction(new TranslateXYAction(this, action.Properties, animationFrames[frameName]));
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            // Restores "ACTION.<i>" values for the actions present at this point: TLC, brightness,
            // opacity and the transform actions just added. Output and text actions are appended
            // later in createAllActions.
            if (animationActions != null)
            {
                for (int i = 0; i < animationActions.Count; i++)
                {
                    com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action = animationActions[i];
                    string selectedKey = "ACTION." + i;
                    if (selectedValues.ContainsKey(selectedKey))
                    {
                        action.Value = BELNONORConverter.ToDouble(selectedValues[selectedKey]);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the PinCount of the first DIPIC component if there is one. Otherwise it takes the
        /// highest PinNo among the pin drawing components; pins numbered 1, 4 and 2 give 4. An
        /// exception leaves _pinCount as far as it had got.
        /// </summary>
        private void findPinCount(IBreadboardQuery pinDiag)
        {
            try
            {
                List<IDXComponentCallback> comps = new List<IDXComponentCallback>();

                string pinNoVal = null;
                pinDiag.FindComponent("OpenBELNONORLibVB.Breadboard.DIPIC", comps);

                if (comps.Count != 0)
                {

                    pinNoVal = comps[0].getPropertyValue("PinCount");
                    _pinCount = Convert.ToInt32(pinNoVal);
                }
                else
                {
                    pinDiag.FindComponent("OpenBELNONORLibVB.Drawing.PinLine", comps);
                    pinDiag.FindComponent("OpenBELNONORLibVB.Drawing.PinCircle", comps);
                    pinDiag.FindComponent("OpenBELNONORLibVB.Drawing.PinConnect", comps);
                    pinDiag.FindComponent("OpenBELNONORLibVB.Drawing.PinConnectBlue", comps);
                    _pinCount = 0;
                    foreach (IDXComponentCallback conn in comps)
                    {
                        pinNoVal = conn.getPropertyValue("PinNo");
                        // Entries whose PinNo is the literal text "PinNo" are skipped before
                        // conversion.
                        if (!pinNoVal.Equals("PinNo"))
                        {
                            _pinCount = Math.Max(Convert.ToInt32(pinNoVal), _pinCount);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces the generator list with pulse, quadrature, quadrature-position and PWM
        /// generators. These live outside animationActions, so they are not saved in the bag.
        /// </summary>
        private void createFunctionGenerators(IBreadboardQuery pinDiag)
        {
            string[] functionControls = { "BELNONOR.CDK.BELNONORControl.Action.PulseControl", "BELNONOR.CDK.BELNONORControl.Action.QuadratureControl", "BELNONOR.CDK.BELNONORControl.Action.QuadraturePositionControl", "BELNONOR.CDK.BELNONORControl.Action.PWMControl" };
            functionGenerators = new List<ActionOrFunction>();
            foreach (string controlType in functionControls)
            {
                try
                {
                    List<IDXComponentCallback> actions = new List<IDXComponentCallback>();
                    pinDiag.FindComponent(controlType, actions);
                    foreach (IDXComponentCallback action in actions)
                    {
                        switch (controlType)
                        {
                            case "BELNONOR.CDK.BELNONORControl.Action.PulseControl":
                                functionGenerators.Add(new PulseGenerator(this, action.Properties));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.PWMControl":
                                functionGenerators.Add(new PWMGenerator(this, action.Properties));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.QuadratureControl":
                                functionGenerators.Add(new QuadratureEncoder(this, action.Properties));
                                break;
                            case "BELNONOR.CDK.BELNONORControl.Action.QuadraturePositionControl":
                                functionGenerators.Add(new QuadraturePositionEncoder(this, action.Properties));
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Color properties are created before tag properties, so they come first in Properties and
        /// in userProperties.
        /// </summary>
        private void createUserProperties(IBreadboardQuery pinDiag, Dictionary<String, String> selectedValues)
        {
            createColorProperties(pinDiag, selectedValues);
            createTagProperties(pinDiag, selectedValues);
        }

        /// <summary>
        /// After all actions, generators and monitors exist, the pin count is found and
        /// InitialSweep gives each action a first sweep. Only then are the creation flags cleared.
        /// </summary>
        private void createAllActions(IBreadboardQuery pinDiag, Dictionary<String, String> selectedValues)
        {
            CreateTLCAction(pinDiag);
            createBrightnessActions(pinDiag);
            createOpacityActions(pinDiag);
            createActions(pinDiag, selectedValues);
            createFunctionGenerators(pinDiag);
            createOutputActions(pinDiag);
            createMonitorWidgets(pinDiag, selectedValues);

            findPinCount(pinDiag);

            InitialSweep();
            creatingComponent = false;

            isUserPropertiesLoaded = true;
            refreshProperties = true;
        }

        /// <summary>
        /// getPinDiagramSVG takes a dictionary of components, so each component maps to itself; a
        /// component listed twice makes Add throw.
        /// </summary>
        private Dictionary<IDXComponentCallback, IDXComponentCallback> createDictionary(List<IDXComponentCallback> c)
        {
            Dictionary<IDXComponentCallback, IDXComponentCallback> cpf = new Dictionary<IDXComponentCallback, IDXComponentCallback>();
            foreach (IDXComponentCallback dp in c)
            {
                cpf.Add(dp, dp);
            }
            return cpf;
        }

        #region Trap Mouse Events
        /// <summary>
        /// Widgets are offered the key in the dictionary's enumeration order. The first one that
        /// handles it stops the loop, and true tells the caller the key was consumed.
        /// </summary>
        public override bool keyDown(int keyCode, int ASCII)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handleKeyPressed(keyCode, ASCII))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool keyUp(int keyCode, int ASCII)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handleKeyReleased(keyCode, ASCII))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// As with keys, the first widget that accepts the press ends the search. Bounds is passed
        /// so each widget can test the hit against the component's area.
        /// </summary>
        public override bool mousePressed(MouseEvent e)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handleMousePressed(e, Bounds))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The released, dragged and moved handlers return nothing; they only stop offering the
        /// event once a widget handles it.
        /// </summary>
        public override void mouseReleased(MouseEvent e)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handlemouseReleased(e, Bounds))
                    {
                        break;
                    }
                }
            }
        }

        public override void mouseDragged(MouseEvent e)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handlemouseDragged(e, Bounds))
                    {
                        break;
                    }
                }
            }
        }

        public override void mouseMoved(MouseEvent e)
        {
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.handlemouseMoved(e, Bounds))
                    {
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Exactly one Grid component supplies the scale; with no Grid, or more than one, the scale
        /// is 1.
        /// </summary>
        internal static int getScale(IBreadboardQuery pindiag)
        {
            List<IDXComponentCallback> comps = new List<IDXComponentCallback>();
            pindiag.FindComponent("OpenBELNONORLibVB.Drawing.Grid", comps);
            if (comps.Count == 1)
            {
                return Convert.ToInt32(comps[0].getPropertyValue("Scale"));
            }
            return 1;
        }

        /// <summary>
        /// Builds nested SVG frames recursively. Each call finds Frame components whose Frame
        /// property equals parentFrame (null at the top level). It renders each one from the frame
        /// itself, the Grid components, and components whose Frame property names this frame, then
        /// recurses with the new frame as the parent. The recursion stops when no frame names the
        /// current one.
        /// </summary>
        private void createFrames(IopenVBBSVG svg, IBreadboardQuery pinDiag, string parentFrame, IPoint origin, int scale, IopenVBBSVGFrame parentSVGFrame)
        {
            List<IDXComponentCallback> frames = new List<IDXComponentCallback>();
            pinDiag.FindPropertyByComponent("OpenBELNONORLibVB.Drawing.Frame", "Frame", parentFrame, frames);

            foreach (IDXComponentCallback frame in frames)
            {
                List<IDXComponentCallback> frameMembers = new List<IDXComponentCallback>();
                frameMembers.Add(frame);
                pinDiag.FindComponent("OpenBELNONORLibVB.Drawing.Grid", frameMembers);
                IPoint frameOrigin = PlatformToolkit.GetGraphics().createPoint(Convert.ToInt32(frame.x), Convert.ToInt32(frame.y));
                // The id uses the same "@" + instance prefix that initSVGRenderer applies to the
                // definition, so members' Frame properties and action Frame properties match it.
                string frameId = "@" + instanceId_ + frame.getPropertyValue("Name");
                pinDiag.FindComponentProperty("Frame", frameId, frameMembers);

                string fstring = pinDiag.getPinDiagramSVG(createDictionary(frameMembers), 1.0, frameOrigin);
                IopenVBBSVGFrame frm = null;
                // A top-level frame is placed in scaled units and scaled by 1/scale. With the
                // frame at (260,100), origin (100,100) and scale 4, it is translated (40,0) and
                // scaled 0.25.
                if (parentSVGFrame == null)
                {
                    frm = svg.createFrame();

                    frm.append(svg.createGroup(fstring));
                    frm.translate(Convert.ToSingle((frameOrigin.X - origin.X) / Convert.ToSingle(scale)), Convert.ToSingle((frameOrigin.Y - origin.Y) / Convert.ToSingle(scale)));
                    frm.scalor(1 / Convert.ToSingle(scale));
                }
                else
                {
                    // A nested frame sits inside its parent, which already applies the scale, so
                    // it is translated by its unscaled offset from the parent's origin. A child at
                    // (300,120) under that parent at (260,100) moves by (40,20).
                    frm = parentSVGFrame.createFrame();

                    frm.append(svg.createGroup(fstring));
                    frm.translate(Convert.ToSingle(frameOrigin.X - origin.X), Convert.ToSingle(frameOrigin.Y - origin.Y));
                }

                // When two frames share an id, the first is kept for lookups; the second is still
                // drawn but is not registered.
                if (!animationFrames.ContainsKey(frameId))
                {
                    animationFrames.Add(frameId, frm);
                }

                createFrames(svg, pinDiag, frameId, frameOrigin, scale, frm);
            }
        }

        /// <summary>
        /// Rebuilds the component from its definition, discarding the previous build. The result is
        /// a placeholder, an inline SVG graphic, or a full diagram with its widgets, frames and
        /// actions.
        /// </summary>
        public override void initSVGRenderer()
        {
            if (_imgRes == null)
            {
                _imgRes = PlatformToolkit.GetImage64Resource("VIMDRAG.png");
            }

            // Returns at once when a build is already running, so nested calls from property
            // changes made during the build do nothing.
            if (isSVGLoading)
                return;

            // User properties and disposable objects of the previous build are removed before
            // anything new is created.
            deleteUserProperties();
            DisposeComponent();
            // Records the schematic mode used for this build; propertyChanged compares against it
            // to detect a mode switch.
            _IsSchematic = IsSchematic;

            isSVGLoading = true;
            isFirstDraw = true;
            IopenVBBSVG renderer = SVG;
            string def = ptyDiagram.Value;

            IBreadboardQuery pinDiag = null;

            string pindef = this.ptyDefinition.Value;
            // A Definition that starts with "[" takes precedence over PinDiagram as the sheet
            // reference to resolve.
            if ((pindef != null) && (pindef.StartsWith("[")))
            {
                def = pindef;
            }

            if (!string.IsNullOrEmpty(def))
            {
                // When the sheet resolves, its XML becomes the definition to build and the
                // reference is stored in Definition. Otherwise a message and icon placeholder is
                // shown, the build is marked loaded, and the method returns.
                String d = PlatformToolkit.GetDesignSheetXml(def);
                if (!string.IsNullOrEmpty(d))
                {
                    pindef = d;
                    ptyDefinition.Value = def;
                }
                else
                {
                    this.pinOut = renderer.createGroup();
                    this.pinOut.AppendChild(renderer.createText(0f, 0f, "Arial", 12, "black", "You need a CDK License to include Components"));
                    this.pinOut.AppendChild(renderer.createImage(_imgRes, 0f, 0f, 48, 48));
                    renderer.SetActiveGraphic(this.pinOut);
                    isSVGLoaded = true;
                    isSVGLoading = false;
                    return;
                }
            }
            else
            {
                // Without a sheet reference, Definition is used. A ".BELNONORComponent" reference
                // is resolved for the current schematic mode.
                pindef = ptyDefinition.Value;
                if (pindef != null)
                {
                    // A ".BELNONORComponent" definition is a reference that is resolved to a definition
                    // here. In that case PinDiagram is hidden. Otherwise Definition is hidden.
                    if (pindef.EndsWith(".BELNONORComponent"))
                    {
                        pindef = PlatformToolkit.GetDefinition(ptyDefinition.Value, _IsSchematic);
                        ptyDiagram.Description = "(visible = false)";
                    }
                    else
                    {
                        ptyDefinition.Description = "(visible = false)";
                    }
                }
            }
            // Text that is not inline "svg=" markup gets the instance prefix on its "@" references
            // and is parsed into a diagram query.
            if (!String.IsNullOrEmpty(pindef) && !pindef.StartsWith("svg="))
            {
                pindef = pindef.Replace("@", "@" + instanceId_);
                pinDiag = PlatformToolkit.CreateBreadboardQuery(pindef);
            }

            if (pinDiag == null)
            {
                if (pindef != null && pindef.StartsWith("svg="))
                {
                    // Inline markup follows the four characters "svg=". It is base64 decoded as
                    // ASCII, and the number of <pin> elements becomes the pin count.
                    pindef = pindef.Substring(4);
                    pindef = Encoding.ASCII.GetString(Convert.FromBase64String(pindef));

                    pinOut = this.SVG.createGroup("<g  id=" + '"' + ElementId() + '"' + " >" + pindef + "</g>");

                    IopenBELNONORXmlNodeList nl = pinOut.SelectNodes("//pin");
                    _pinCount = nl.Count;

                    // The active graphic is a second group built from the same markup with a new
                    // id, so it is a different object from pinOut.
                    renderer.SetActiveGraphic(this.SVG.createGroup("<g  id=" + '"' + ElementId() + '"' + " >" + pindef + "</g>"));
                }
                else
                {
                    // With no usable definition, only the placeholder image is shown.
                    this.pinOut = renderer.createGroup();
                    this.pinOut.AppendChild(renderer.createImage(_imgRes, 0f, 0f, 48, 48));

                    renderer.SetActiveGraphic(this.pinOut);
                }
            }
            else
            {
                // creatingComponent makes propertyChanged ignore the properties set during the
                // build. The finally block resets both build flags and closes the query even when
                // a builder throws.
                creatingComponent = true;
                try
                {
                origin = pinDiag.getOrigin();
                scale = getScale(pinDiag);
                // The whole pin diagram is rendered at 1/scale relative to its origin and becomes
                // the active graphic.
                string renderString = pinDiag.getPinDiagramSVG(pinDiag.FindPinDiagramMembers(), 1.0 / scale, origin);
                this.pinOut = renderer.createGroup(renderString);
                renderer.SetActiveGraphic(this.pinOut);

                Dictionary<string, string> properties = getPropertyValues(ptyPropertyBag.Value);
                // Fresh collections are created before the builders run, because the builders add
                // into them.
                animationProperties = new Dictionary<string, com.solvaria.openBELNONOR.cdk.Animation.Properties.AnimationProperty>();
                animationFrames = new Dictionary<string, IopenVBBSVGFrame>();
                animationWidgets = new Dictionary<string, Widget>();
                animationProperties = new Dictionary<string, com.solvaria.openBELNONOR.cdk.Animation.Properties.AnimationProperty>();
                animationActions = new List<com.solvaria.openBELNONOR.cdk.Animation.Actions.Action>();
                _propertyMonitors = new List<TextWidget>();

                // Order matters. Color properties must exist before widgets, and frames must exist
                // before createAllActions, because createActions looks frames up by id and returns
                // early when there are none.
                createUserProperties(pinDiag, properties);
                createAllWidgets(pinDiag, properties);
                createFrames(renderer, pinDiag, null, origin, scale, null);
                createAllActions(pinDiag, properties);
                }
                finally
                {
                    creatingComponent = false;
                    isSVGLoading = false;
                    pinDiag.Close();
                }
            }

            isSVGLoaded = true;
            isSVGLoading = false;
        }

        /// <summary>
        /// Resets simulation time and lets each action, widget and overlay renderer reset itself.
        /// It then stores current widget and action values in the property bag through UpdateValue.
        /// </summary>
        public override void ripUp()
        {
            base.ripUp();
            currentElapsedTime = 0;
            if (animationActions != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action acn in animationActions)
                {
                    acn.ripup();
                }
            }

            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    widget.ripup();
                }
            }
            if (_rendererOverlay != null)
            {
                foreach (IopenBELNONORInterface renderer in _rendererOverlay)
                {
                    renderer.ripUp();
                }
            }

            ptyPropertyBag.UpdateValue = getPropertyBagXml();
        }

        /// <summary>
        /// Returns whether the graphic needs repainting: pending Dirty state, an action whose draw
        /// returns true, or a widget reporting Changed. The loops do not stop early, so every
        /// action's draw runs. The first draw after a build also pushes all animation property
        /// values. Dirty is cleared before returning.
        /// </summary>
        public override bool draw()
        {
            bool dirty_ = Dirty;
            if (isSVGLoaded && isFirstDraw)
            {
                if (animationProperties != null)
                {
                    foreach (com.solvaria.openBELNONOR.cdk.Animation.Properties.AnimationProperty prop in animationProperties.Values)
                    {
                        prop.changed();
                    }
                }

                isFirstDraw = false;
            }

            if (animationActions != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action in animationActions)
                {
                    if (action.draw())
                    {
                        dirty_ = true;
                    }
                }
            }

            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    if (widget.Changed())
                    {
                        dirty_ = true;
                    }
                }
            }

            Dirty = false;
            return dirty_;

        }

        /// <summary>
        /// Sweeps the given actions at the accumulated simulation time. Dirty is replaced by this
        /// result, so a dirty state set earlier is dropped, unlike in sweepPins.
        /// </summary>
        public void evaluateActions(Dictionary<string, ActionOrFunction> actions)
        {
            bool localDirty = false;
            foreach (ActionOrFunction action in actions.Values)
            {
                if (action.sweepPins(currentElapsedTime))
                {
                    localDirty = true;
                }
            }
            Dirty = localDirty;
        }

        /// <summary>
        /// Returns the shortest interval requested by any generator or action, capped at 0.1. If
        /// generators ask for 0.02 and 0.5, the result is 0.02. The first step after wirePins also
        /// sweeps pins at time 0, and time is then accumulated for evaluateActions.
        /// </summary>
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            double dtNext = .1;

            if (functionGenerators != null)
            {
                foreach (ActionOrFunction func in functionGenerators)
                {
                    dtNext = Math.Min(dtNext, func.step(elapsed, info));
                }
            }
            if (animationActions != null)
            {
                foreach (ActionOrFunction act in animationActions)
                {
                    dtNext = Math.Min(dtNext, act.step(elapsed, info));
                }
            }

            if (isFirst)
            {
                isFirst = false;
                sweepPins(0);
            }

            currentElapsedTime += elapsed;
            return dtNext;
        }

        /// <summary>
        /// Builds an empty 100-slot port map and marks the wiring as static analysis, so wirePins
        /// only resets elapsedTime and returns without wiring. Each action is then flagged as being
        /// on its first sweep and swept at time 0.
        /// </summary>
        public void InitialSweep()
        {
            IOpenBELNONORVoltage[] voltages = new IOpenBELNONORVoltage[100];
            OpenBELNONORPortInterface map = new OpenBELNONORPortInterface(voltages, null, null);
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            errors.IsStaticAnalysis = true;
            wirePins(map, errors);

            if (animationActions != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action in animationActions)
                {
                    action.IsFirstSweep = true;
                    action.sweepPins(elapsedTime);
                }
            }
        }

        /// <summary>
        /// Separate from currentElapsedTime: wirePins resets it to 0 and InitialSweep passes it to
        /// the actions' first sweep.
        /// </summary>
        private double elapsedTime = 0;
        bool Dirty
        {
            get
            {
                return dirty_;
            }
            set
            {
                dirty_ = value;
            }
        }

        /// <summary>
        /// Sweeps SwitchAction2 actions in a first pass, then all other actions, then function
        /// generators, so switch states are settled before the rest read them. The result starts
        /// from the current Dirty, so earlier dirty state lasts until draw clears it.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            bool localDirty = Dirty;
            if (animationActions != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action in animationActions)
                {
                    if (action is SwitchAction2)
                    {
                        if (action.sweepPins(elapsedTime))
                        {
                            localDirty = true;
                        }
                    }
                }
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action in animationActions)
                {
                    if (!(action is SwitchAction2))
                    {
                        if (action.sweepPins(elapsedTime))
                        {
                            localDirty = true;
                        }
                    }
                }

            }
            if (functionGenerators != null)
            {
                foreach (ActionOrFunction function in functionGenerators)
                {
                    if (function.sweepPins(elapsedTime))
                    {
                        localDirty = true;
                    }
                }
            }
            Dirty = localDirty;
        }

        /// <summary>
        /// Resets elapsedTime. During static analysis or in schematic mode it wires nothing.
        /// Otherwise widgets are wired first, then actions and generators, which receive the widget
        /// dictionary and Properties. Overlay renderers are then started, and isFirst makes the
        /// next step sweep pins at time 0.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            elapsedTime = 0;
            if (errors.IsStaticAnalysis || _IsSchematic)
            {
                return;
            }

            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    widget.wirePins(portInterface, errors, this, Properties);
                }
            }
            if (animationActions != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action in animationActions)
                {
                    action.wirePins(portInterface, errors, this, animationWidgets, Properties);
                }
            }
            if (functionGenerators != null)
            {
                foreach (ActionOrFunction func in functionGenerators)
                {
                    func.wirePins(portInterface, errors, this, animationWidgets, Properties);
                }
            }
            if (!errors.IsStaticAnalysis)
            {
                if (_rendererOverlay != null)
                {
                    foreach (IopenBELNONORInterface renderer in _rendererOverlay)
                    {
                        renderer.startRuntime();
                    }
                }
            }
            isFirst = true;
        }

        /// <summary>
        /// Ignored while building or while finalise writes the bag. After initialise, it rebuilds
        /// when PinDiagram is non-empty, or when the build is loaded and the schematic mode differs
        /// from the last build's mode. It then pushes property values into the drawing and
        /// refreshes the property monitors.
        /// </summary>
        public override void propertyChanged()
        {
            if (creatingComponent)
            {
                return;
            }
            if (persistingValue)
            {
                return;
            }

            bool _IsSch = IsSchematic;
            if (initialised)
            {
                // By operator precedence, this reads (loaded and mode changed) or PinDiagram
                // non-empty; a non-empty PinDiagram triggers a rebuild even before any build has
                // loaded.
                if (isSVGLoaded && ( _IsSch != _IsSchematic) || !string.IsNullOrEmpty(ptyDiagram.Value))
                {
                    initSVGRenderer();
                    // Clearing PinDiagram stops later calls from rebuilding again unless the mode
                    // changes.
                    ptyDiagram.Value = "";
                }
            }

            if (isSVGLoaded && isUserPropertiesLoaded)
            {
                if (animationProperties != null)
                {
                    foreach (com.solvaria.openBELNONOR.cdk.Animation.Properties.AnimationProperty prop in animationProperties.Values)
                    {
                        prop.changed();
                        dirty_ = true;
                    }
                }

                // VOD14-10
                if (_propertyMonitors != null)
                {
                    foreach (TextWidget widget in _propertyMonitors)
                    {
                        // Each monitor shows the live value of the property it is named after, or
                        // "" when that value is missing.
                        widget.UpdateText(getPropertyValueString(widget.Name, ""));
                    }
                }
            }
        }

        /// <summary>
        /// persistingValue makes any propertyChanged call during the bag write return at once.
        /// </summary>
        public override void finalise()
        {
            persistingValue = true;
            ptyPropertyBag.Value = getPropertyBagXml();
            persistingValue = false;
        }

        private string getPropertyBagXml()
        {
            // Bag layout: WIDGET.<name> holds widget values, ACTION.<index> holds action values,
            // and every other visible property is stored by its own name. Action keys are
            // positional, so the restore in createActions only matches when actions are created in
            // the same order. Property values are XML-escaped before they are written into the
            // attributes.
            string s = "<propBag>\r\n";
            if (animationWidgets != null)
            {
                foreach (Widget widget in animationWidgets.Values)
                {
                    s += "<PROPERTY name=\"WIDGET." + widget.Name + "\" value=\"" + BELNONORConverter.FormatDouble(widget.Value) + "\" />";
                }
            }

            if (animationActions != null)
            {
                for (int i = 0; i < animationActions.Count; i++)
                {
                    com.solvaria.openBELNONOR.cdk.Animation.Actions.Action action = animationActions[i];
                    s += "<PROPERTY name=\"ACTION." + i.ToString() + "\" value=\"" + BELNONORConverter.FormatDouble(action.Value) + "\" />";
                }
            }

            IopenBELNONORProperty[] props = Properties.getProperties();
            for (int i = 0; i < props.Length; i++)
            {
                IopenBELNONORProperty cp = props[i];
                string nm = cp.Name;
                // Skips the bag itself, the definition properties, position, orientation and
                // FabID, so none of them is written into the bag.
                if (nm == "PropertyBag" || nm == "PinDiagram" || nm == "Definition" || nm == "left" || nm == "top" || nm == "orientation" || nm == "FabID")
                {
                    continue;
                }
                // SecurityElement.Escape turns characters such as < and & into entities, so a
                // value like a<b is written as a&lt;b.
                string val = System.Security.SecurityElement.Escape(cp.Value);
                s += "<PROPERTY name=\"" + nm + "\" value=\"" + val + "\" />";
            }

            s += "</propBag>";
            return s;
        }

        /// <summary>
        /// Creates the hidden PropertyBag first and records the property count at that point, then
        /// adds PinDiagram and Definition. initSVGRenderer, propertyChanged and finalise read these
        /// three properties, so this must run before them.
        /// </summary>
        public override void initialise()
        {
            initialised = true;
            IopenNorroTo props = Properties;
            ptyPropertyBag = props.createProperty("PropertyBag");
            ptyPropertyBag.Description = "(visible = false)";
            props.add(ptyPropertyBag);

            basePropertyCount = props.Count;

            ptyDiagram = props.createProperty("PinDiagram");
            ptyDiagram.Description = "The Virtual Interface Model to create (PinDiagram)";
            props.add(ptyDiagram);

            ptyDefinition = props.createProperty("Definition");
            ptyDefinition.Description = "The Definition of the Component (visible = false)";
            props.add(ptyDefinition);
        }
        /// <summary>
        /// Name passed to the constructor, exposed through DefinitionName.
        /// </summary>
        private string componentName;

        /// <summary>
        /// Set by findPinCount, or by the count of &lt;pin&gt; elements for inline SVG definitions;
        /// 0 until then.
        /// </summary>
        private int _pinCount = 0;
        public override int PinCount
        {
            get
            {
                return _pinCount;
            }
        }

        /// <summary>
        /// Set by wirePins and cleared by the next step, which does the sweep at time 0.
        /// </summary>
        bool isFirst = false;

        /// <summary>
        /// Static counter behind ElementId, shared by all instances.
        /// </summary>
        static int _id = 0;


        public String DefinitionName
        {
            get
            {
                return componentName;
            }
        }


        /// <summary>
        /// Schematic mode recorded at the start of the last build. wirePins skips wiring when it is
        /// set, and propertyChanged compares against it.
        /// </summary>
        bool _IsSchematic = false;

        /// <summary>
        /// When an overlay list exists, each overlay draws at zoom x scale at the component's
        /// diagram origin. &amp;= evaluates every renderer, and the result is true only if all of
        /// them return true. Without overlays it returns false.
        /// </summary>
        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            if (_rendererOverlay != null)
            {
                IDXComponentCallback icc = (IDXComponentCallback)BELNONORComponent;

                bool result = true;
                foreach (IopenBELNONORInterface renderer in _rendererOverlay)
                {
                    result &= renderer.drawDirect(g, zoom * scale, orientation, (int)origin.X, (int)origin.Y, w, h);
                }
                return result;
            }
            return false;
        }
    }
}
