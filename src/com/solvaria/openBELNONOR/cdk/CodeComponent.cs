/*
 * Runs a user-programmed component on top of ArduinoComponent and keeps a table of named footprint
 * drawings for it. Draw, mouse-click and pin-sweep events go to a registered listener by name, or
 * else to the user component. The footprint table lives in footprints. serialise writes it to the
 * hidden Footprints property, and deserialise rebuilds it the first time propertyChanged finds it
 * null with stored text. propertyChanged drives the edits: it turns a new PinOut value into a DIP
 * footprint, handles deletions, and redraws through initSVGRenderer when the selected footprint
 * changes. Nothing reacts to property changes until initialise has run.
 */
using System;
using System.Collections.Generic;
using System.Text;

using com.lornedex.io;


using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.sim.components.uVM;
using com.solvaria.sim.components.uVM.containers;
using com.solvaria.sim.components.uVM.aptImpls;

using com.solvaria.openBELNONOR.common;

using com.solvaria.svg;
using com.solvaria.svg.events;
using com.solvaria.svg.utils;

namespace com.solvaria.openBELNONOR.cdk {
           /// <summary>
           /// Component whose behaviour comes from a user program. Events go to a registered
           /// listener when one is set, otherwise to the Runnable cast to
           /// IopenBELNONORUserComponent.
           /// </summary>
           [System.Runtime.InteropServices.ComVisible(true)]
           public class CodeComponent : ArduinoComponent, IopenBELNONOREventGenerator
           {
                /// <summary>
                /// Keeps projectPath in myProjectPath, which getEEPROM passes on to the EEPROM
                /// store.
                /// </summary>
                public CodeComponent(String projectPath, com.solvaria.interfaces.IopenBELNONORExec listener, com.solvaria.interfaces.IOpenBELNONORCollection devices, com.solvaria.interfaces.IVBBApp app)  : base(projectPath, listener, app)
                {
            
                    myProjectPath = projectPath;
                }
                public const String DIP_DEFAULT = "iVBORw0KGgoAAAANSUhEUgAAADAAAAAwCAYAAABXAvmHAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAASASURBVGhD7VlJSxxBFH497vuCOgHRCeKOiKi45iIIgpqD6F/wbxhziT8hnpI/IB4dZ4koZBIRD94ioiIZEI06uC/j0vF7pppeSs1IyHTDFDTT013Vb3/vq1eKSqpKDh4uB/POrCcEiLcFFcRAwB+gubk5Sk9P1/iJRqPU3NxMwyPDUh4nPkzQ5eUluVwPRlTvQwn3Y+/GpPO/BL9QMBj85zSYuqIoFqJ4dnJyImVm79ce3d7eGtZhPp6t/liVrjk9PbXQiZWG7MMsAAibR3JyMm1ubpJ3xkvRq6j2OnIQoenpaYKFZILPzMxQ+GfY8LnF74u0srJCqamphud6Gmb6T9HQz1VGR0fVvLw8ys/PZzcwDwh3dHREx8fH/Kq4uJgyMzOlzOP93d0dXV9f0+7uLn8PTJeUlLB7yQQWCvxbGvjm9vY2ud1uGn8/TkpjY6NaXV1N5eXldHNzY+AfBLFgbW2NDg8P+d7j8VBpaanUalgMRiORCK2vr7MwaWlp1NDQQNC2TEGx0BAKWF5epuzsbJr1zZJSX1+v5ubmUkZGhpSA1KHj+BAKCofDrMhAMEBKTU2Nioc5OTmOEAC629jYoJaWFvIH/A8CwNRZWVmOEWBra4va2tpYAC2Nwr+cdAkvTkCJOMYzk9Ys8FiOjjeDz9F3CQggaoDTBGELABag0gL7XF1dPSe0rd4bghhWOD8/p4uLi0fLvq24FzEg0qdgDjAZlxPcyQV8gn0A4ASAF/6DcQhghsx2074hCyUlJTHKFKAL1RmxYfehxYDYUcEKEAaXE4YhiKF17A3Kysr4KigosD0+slggJSWFMT0sAKvIMLydLKMJYI4BBLBjYgC7JnMWQkGDS9k9lXIa1e9XwTCYRxoV7mNnIQxBDLdBJUYLBL+AFrjHJt2uQjCYg6+DWeAhoX1YQHQYzs7ObFvUtL4QtIwBt8G96LhBQCGInbKPZUf2nIs89z5ewlm2lGAUWUnUAPwixaI+2HFI98QAd+gTgWkIg44FXMqORY0FAHP6CxoH04AV6BcBH8Ey5nnx+q93Z6W2tlZFqnwKvOkX/K0VYl0Ty/yDgwPq6uoin99H9Kczh66uo66+vj5Gasq9i6hAnh0dHRbsIxqvXq+XIDXGfTOYWltbH8VJiBu05RcWFng+3GxkZERLDOZEEAsN0YBA6x2HL6FvIVI6OzvVyspKZkzUAkEE7oIasLS0xC1tjKamJqqqquLnsgEiOzs7FAqFOOjRRe7p6bGcDbyEhqhJfr+fKioq6NPnT8RHTL5ZH83PzxuOf0Ac0KK9vZ0G3w4aeJ38OMkCmeMGQgEUQuOe1x5tTehriAKBAP83+7qg0dvbS+kZD0dc+3v7NDU1ZaEhO8biLKTH/iL/wxqQcmBgwKLooaEhTrFgWF8vcN/f329gHou733Sz5QBT9PP1NATzmF9UXERP0dAzpAmA3I+cj5QpfgsLC0lxWc/P3K/cvH/Wz8U9Um9dfZ3UtXACpJ//EhpYoz+IZIsmTuql+v5/DxPt9f+nazmlhAXibYHfZ+nEAVGucNAAAAAASUVORK5CYII=";
                     private IopenBELNONORProperty ptyName;
                     private IopenBELNONORProperty ptyAuthor;
                     private IopenBELNONORProperty ptyVersion;
                     private IopenBELNONORProperty ptyTX, ptyRX;
                     private IopenBELNONORProperty ptyCurrentFootprint;
                     private IopenBELNONORProperty ptyIcon;
                     private IopenBELNONORProperty ptyDescription;
                     private IopenBELNONORProperty ptyAddPinDiagram;
                     private IopenBELNONORProperty ptyDelPinDiagram, ptyFootPrints;
                     private IopenBELNONORProperty ptyPinOut;
                     private IopenBELNONORProperty ptyPreviewSVG;
                     /// <summary>
                     /// Maps a footprint name to its drawing, which is either raw SVG markup or a
                     /// DIP record beginning with "DIP" as built by addDIPFootprint. It stays null
                     /// until deserialise runs or initSVGRenderer draws the fallback image.
                     /// </summary>
                     private Dictionary<String, String> footprints;

                     private bool initialised = false;
                     /// <summary>
                     /// Set by registerListener; while it is not null, events are passed to it as
                     /// named calls and the user component is not invoked.
                     /// </summary>
                     private IopenBELNONOREventListener listener = null;
                     /// <summary>
                     /// The name drawn by the last initSVGRenderer call; propertyChanged redraws
                     /// only when the Footprint property no longer matches it.
                     /// </summary>
                     private String currentFootprint;


                     /// <summary>
                     /// With a listener, the draw is only queued as a "draw" event and false is
                     /// returned. Otherwise the user component's own draw result is returned, or
                     /// false when Runnable is null, since a cast of null yields null.
                     /// </summary>
                     public override bool draw() {
                         if (listener != null) {
                             listener.registerEvent("draw");
                             return false;
                         }

                         IopenBELNONORUserComponent r = (IopenBELNONORUserComponent)Runnable;
                         if (r != null) {
                             return r.draw();
                         }
                         return false;
                     }

                     public int PinOffset() {
                         return 0;
                     }




                     /// <summary>
                     /// Holds the group built by the most recent initSVGRenderer call; each call
                     /// replaces it.
                     /// </summary>
                     private IopenBELNONORXmlNode myPinGroup;




                     /// <summary>
                     /// Replaces any earlier listener; passing null sends later events back to the
                     /// user component.
                     /// </summary>
                     public void registerListener(IopenBELNONOREventListener listener) {
                         this.listener = listener;
                     }

                     // PinBlock ---------------------------
                     public override void initialise()
                     {
                         // propertyChanged returns at once until this flag is set.
                         initialised = true;

                         ptyName = Properties.createProperty("Name");
                         ptyName.Description = "The Name of the Component";
                         ptyName.Value = "MyComponent";
                         Properties.add(ptyName);

                         ptyDescription = Properties.createProperty("Description");
                         ptyDescription.Description = "The description of the function of the Component";
                         ptyDescription.setCustomEditor("comment", "");
                         Properties.add(ptyDescription);

                         ptyAuthor = Properties.createProperty("Author");
                         ptyAuthor.Description = "The Author of the Component";
                         ptyAuthor.Value = "MyCompany";
                         Properties.add(ptyAuthor);

                         ptyVersion = Properties.createProperty("Version");
                         ptyVersion.Description = "The Version of the Component";
                         ptyVersion.Value = "1.0";
                         Properties.add(ptyVersion);

                         // ptyApplication, like ptyEEPROM_AVR below, is declared by the base
                         // class; here it only gets a name, a description and the default "App".
                         ptyApplication = Properties.createProperty("Java App");
                         ptyApplication.Description = "Application to execute (App)";
                         ptyApplication.Value = "App";
                         Properties.add(ptyApplication);

                         ptyIcon = Properties.createProperty("Icon");
                         ptyIcon.Description = "The icon that appears in the toolbar for the component";
                         // The Icon property uses the "b64" editor, though its default is the
                         // plain text "DIP".
                         ptyIcon.setCustomEditor("b64", "");
                         ptyIcon.Value = "DIP";
                         Properties.add(ptyIcon);

                         // The pin-out editor writes its result here. On the next propertyChanged,
                         // addDIPFootprint takes apart any value containing a comma and leaves
                         // only the comma-free name/value part behind.
                         ptyPinOut = Properties.createProperty("PinOut");
                         ptyPinOut.Description = "The master pin-out for the component";
                         ptyPinOut.setCustomEditor("PinOut", "");
                         ptyPinOut.Value = "";
                        Properties.add(ptyPinOut);

                         // Hidden store for the whole footprint table, in the format written by
                         // serialise.
                         ptyFootPrints = Properties.createProperty("Footprints");
                         ptyFootPrints.Description = "(visible = false)";
                         ptyFootPrints.Value = "";
                         Properties.add(ptyFootPrints);

                         ptyCurrentFootprint = Properties.createProperty("Footprint");
                         ptyCurrentFootprint.Description = "The currently selected footprint";
                         ptyCurrentFootprint.Value = "";
                         Properties.add(ptyCurrentFootprint);

                         // updateFootprintOptions refills the option lists of this property,
                         // Footprint and Delete Footprint from the table keys.
                         ptyAddPinDiagram = Properties.createProperty("Add/Update Footprint");
                         ptyAddPinDiagram.Description = "Pin Diagram for Component (PinDiagram)";
                         Properties.add(ptyAddPinDiagram);


                         ptyDelPinDiagram = Properties.createProperty("Delete Footprint");
                         // Choosing a name here makes the next propertyChanged delete that
                         // footprint and clear this value again.
                         ptyDelPinDiagram.Description = "Select a footprint to delete it";
                         Properties.add(ptyDelPinDiagram);

                         // MCU Properties
                         ptyEEPROM_AVR = Properties.createProperty("eeprom");
                         ptyEEPROM_AVR.setCustomEditor("EEPROMEditor", "Comma Seperated files|*.csv");
                         // getEEPROM builds its store over this property.
                         ptyEEPROM_AVR.Description = "implements the persistance of the eeprom between files(512)";
                         ptyEEPROM_AVR.Value = "";
                         Properties.add(ptyEEPROM_AVR);


                         ptyRX = Properties.createProperty("RX Pin");
                         ptyRX.Description = "UART RX Pin";
                         // The default "NC" makes RXPin and TXPin report -1.
                         ptyRX.Value = "NC";
                         Properties.add(ptyRX);

                         ptyTX = Properties.createProperty("TX Pin");
                         ptyTX.Description = "UART TX Pin";
                         ptyTX.Value = "NC";
                         Properties.add(ptyTX);

                         // Hidden; initSVGRenderer stores the markup of the drawn footprint here.
                         ptyPreviewSVG = Properties.createProperty("SVG");
                         ptyPreviewSVG.Description = "(visible = false)";
                         Properties.add(ptyPreviewSVG);

                     }
         

                     public override void initSVGRenderer() {
                         // Loaded on every call, but used only for the fallback drawing.
                         String BACKGROUND_IMAGE = PlatformToolkit.GetImage64Resource("CDKCODE.png");
                         IopenVBBSVG SVG = this.SVG;


                         String svg = "";



                         // Caching the selection here is what lets propertyChanged notice a later
                         // change of the Footprint property.
                         currentFootprint = ptyCurrentFootprint.Value;
                         if (!String.IsNullOrEmpty(currentFootprint)) {
                             if (footprints.ContainsKey(currentFootprint)) {
                                 svg = footprints[currentFootprint];
                             } else {
                                 // A name missing from the table is cleared from the property; svg
                                 // stays empty and the fallback image is drawn.
                                 ptyCurrentFootprint.Value = "";
                             }
                         }
                         // With no footprint selected, the component draws the 48x48 background
                         // image. The table is created empty if it does not exist yet, and entries
                         // loaded earlier are kept.
                         if (String.IsNullOrEmpty(svg)) {
                             myPinGroup = SVG.createGroup(); ;
                             myPinGroup.AppendChild(SVG.createImage(BACKGROUND_IMAGE, 0, 0, 48, 48));
                             SVG.SetActiveGraphic(myPinGroup);

                             if (footprints == null) {
                                 footprints = new Dictionary<String, String>();
                             }
                             return;
                         }
                         if (svg.StartsWith("DIP")) {
                             // A DIP record has the form DIP,h,w,bot,top,destinations. The pin
                             // names inside destinations are joined with '|' so that this comma
                             // split keeps them all in d[5], and Replace then turns them back into
                             // a comma list for createDIP. Example: "DIP,4,10,U1,L,A|B|C|D|" gives
                             // h 4, w 10, bot "U1", top "L" and destinations "A,B,C,D,".
                             String[] d = svg.Split(new Char[] { ',' });
                             int h = Convert.ToInt32(d[1]);
                             int w = Convert.ToInt32(d[2]);
                             String bot = d[3];
                             String top = d[4];
                             String destinations = d[5];
                             destinations = destinations.Replace("|", ",");
                             myPinGroup = SVG.createDIP(h, Convert.ToInt32(w), bot, top, destinations, null,IsSchematic);
                             ptyPreviewSVG.Value = myPinGroup.OuterXml;
                         } else {
                             // Any other entry is treated as SVG markup and used both as the
                             // preview and as the new active group.
                             ptyPreviewSVG.Value = svg;
                             myPinGroup = SVG.createGroup(svg);
                             SVG.SetActiveGraphic(myPinGroup);


                         }

                     }
                     /// <summary>
                     /// Clears and refills the option lists of all three footprint properties from
                     /// the table keys, so all three list the same names in the dictionary's order.
                     /// </summary>
                     private void updateFootprintOptions() {
                         ptyAddPinDiagram.Options.clear();
                         ptyCurrentFootprint.Options.clear();
                         ptyDelPinDiagram.Options.clear();
                         foreach (String s in footprints.Keys) {
                             ptyAddPinDiagram.Options.AddItem(s);
                             ptyCurrentFootprint.Options.AddItem(s);
                             ptyDelPinDiagram.Options.AddItem(s);
                         }
                     }

                     private static String defaultConfigurationFile() {
                         return "";
                     }

                     /// <summary>
                     /// Reports 180 as the maximum servo value.
                     /// </summary>
                     protected override int MaxServoValue {
                         get { return 180; }
                     }
                     /// <summary>
                     /// PinOut is expected as two base64 parts separated by a comma. Part 0 is
                     /// bot,top,height, or empty when the pin-out editor adds no DIP footprint,
                     /// and part 1 is name/value pairs. Only the even entries become pin
                     /// destinations.
                     /// </summary>
                     private void addDIPFootprint() {
                         String[] dat = ptyPinOut.Value.Split(new Char[] { ',' });
                         // Base64 text holds no comma, so writing part 1 back first leaves PinOut
                         // without a comma, and the next propertyChanged does not process it
                         // again.
                         ptyPinOut.Value = dat[1];
                         // With an empty part 0, only the pin list is kept and no footprint is
                         // added.
                         if (String.IsNullOrEmpty(dat[0])) {
                             return;
                         }
                         UTF8Encoding d = new UTF8Encoding();
                         String[] pinout = d.GetString(Convert.FromBase64String(dat[1])).Split(new Char[] { ',' });
                         // Integer division ignores an odd trailing entry: seven entries give
                         // three pins.
                         int number = pinout.Length / 2;
                         String destinations = "";
                         int index = 0;
                         // Takes entries 0, 2, 4 and so on; "A,1,B,2" gives number 2 and
                         // destinations "A|B|".
                         for (int i = 1; i <= number; i++) {
                             destinations += pinout[index] + "|";
                             index += 2;
                         }

                         pinout = d.GetString(Convert.FromBase64String(dat[0])).Split(new Char[] { ',' });
                         String bot = pinout[0];
                         String top = pinout[1];
                         String height = pinout[2];
                         // The editor writes part 0 as name,spacing,logo, so bot, top and height
                         // hold those. Fields go in as number,spacing,name,logo, which
                         // initSVGRenderer reads as h,w,bot,top.
                         destinations = "DIP," + BELNONORConverter.ToString(number) + "," + top + "," + bot + "," + height + "," + destinations;
                         // Saved under the fixed name "DIP", so each new DIP pin-out replaces the
                         // earlier DIP footprint.
                         addFootpringSVG("DIP", destinations);
                     }

                     public override void propertyChanged() {

                         if (!initialised) { return; }
                         // The inherited file name and device name are reset on every change.
                         filename = "";
                         Device = "CodeComponent";
                         // The table is loaded from its property only while it is still null;
                         // later edits work on the in-memory table, and serialise writes them
                         // back.
                         if ((footprints == null) & (!string.IsNullOrEmpty(ptyFootPrints.Value))) {
                             deserialise();
                             updateFootprintOptions();
                         }
                         // A comma marks a new two-part value from the pin-out editor.
                         if ((ptyPinOut.Value.Contains(","))) {
                             addDIPFootprint();
                         }

                         // Only one of delete, add or redraw runs per call, and a pending delete
                         // takes priority. deleteFootprint clears its own property, so the delete
                         // is not repeated.
                         if (!String.IsNullOrEmpty(ptyDelPinDiagram.Value)) {
                             deleteFootprint();
                         } else if (!String.IsNullOrEmpty(ptyAddPinDiagram.Value)) {
                             addFootprint();
                         } else if (ptyCurrentFootprint.Value != currentFootprint) {
                             initSVGRenderer();
                         }
                         // These three inherited flags are set the same way on every change, with
                         // the terminal output flag off and the UART flag on.
                         myDevModeIsVisij = false;
                         mySystemOutTerminal = false;
                         mySystemOutUART = true;
                     }

                     private void addFootprint() {
                         
                     }

                     private void addFootpringSVG(String addName, String footPrintSVG) {
                         // newFootprint is true when addName is already a key. In that case the
                         // existing entry is replaced and the option lists are left as they are,
                         // because the set of names has not changed; only a new name refreshes
                         // them.
                         bool newFootprint = footprints.ContainsKey(addName);
                         if (newFootprint) {
                             footprints.Remove(addName);
                         }
                         footprints.Add(addName, footPrintSVG);
                         if (!newFootprint) {
                             updateFootprintOptions();
                         }
                         // With nothing selected, the added footprint becomes the selection; if it
                         // is the selection, it is redrawn at once.
                         if (String.IsNullOrEmpty(ptyCurrentFootprint.Value)) {
                             ptyCurrentFootprint.Value = addName;
                         }
                         if (addName == ptyCurrentFootprint.Value) {
                             initSVGRenderer();
                         }
                         // Each change is written back so that the Footprints property matches the
                         // table.
                         serialise();
                     }
                     private void deleteFootprint() {
                         // The name is copied because the property is cleared before the
                         // comparison with the current selection.
                         String remove = ptyDelPinDiagram.Value;
                         // Dictionary.Remove returns false for a name not in the table, so a stale
                         // name only refreshes the options.
                         footprints.Remove(ptyDelPinDiagram.Value);
                         ptyDelPinDiagram.Value = "";
                         updateFootprintOptions();
                         // Deleting the selected footprint clears the selection and redraws the
                         // fallback image.
                         if (remove == ptyCurrentFootprint.Value) {
                             ptyCurrentFootprint.Value = "";
                             initSVGRenderer();
                         }
                         serialise();
                     }


                     /// <summary>
                     /// Uses the same routing as draw: the listener gets a "mouseClicked" event
                     /// with the button and position, and otherwise the user component is called
                     /// directly.
                     /// </summary>
                     public override void mouseClicked(MouseEvent e) {
                         if (listener != null) {
                             listener.registerEvent("mouseClicked", e.Button, e.X, e.Y);

                         } else {
                             IopenBELNONORUserComponent r = (IopenBELNONORUserComponent)Runnable;
                             if (r != null) {
                                 r.mouseClicked(e.Button, e.X, e.Y);
                             }
                         }
                     }


                     public override ByteDataStore getEEPROM() {
                         // A new store object is built on each call, over the eeprom property and
                         // the project path.
                         return new EEPROMStoreImpl(ptyEEPROM_AVR, MASK_BIT_9, true, myProjectPath);
                     }
                     public override string getDeviceName() {
                         return "CodeComponent";
                     }

                     /// <summary>
                     /// Writes each entry as base64(key),base64(value), followed by a trailing
                     /// comma. Base64 keeps commas inside SVG from breaking the split in
                     /// deserialise; for example, the key "DIP" is written as "RElQ".
                     /// </summary>
                     private void serialise() {
                         UTF8Encoding e = new UTF8Encoding();
                         String val = "";
                         foreach (String key in footprints.Keys) {
                             String s = footprints[key];
                             val += Convert.ToBase64String(e.GetBytes(key)) + "," + Convert.ToBase64String(e.GetBytes(s)) + ",";
                         }
                         ptyFootPrints.Value = val;

                     }
                     private void deserialise() {
                         // Starts a fresh table, so any in-memory entries are discarded.
                         footprints = new Dictionary<string, string>();
                         String val = ptyFootPrints.Value;
                         UTF8Encoding u8 = new UTF8Encoding();

                         if (!String.IsNullOrEmpty(val)) {
                             String[] d = val.Split(new Char[] { ',' });
                             // The loop stops at d.Length - 2 so that the empty item after the
                             // trailing comma is skipped: "a,b,c,d," splits into five items, and i
                             // takes the values 0 and 2. Add throws on a repeated key, which
                             // serialise never writes.
                             for (int i = 0; i <= (d.Length - 2); i += 2) {
                                 String key = u8.GetString(Convert.FromBase64String(d[i]));
                                 String val2 = u8.GetString(Convert.FromBase64String(d[i + 1]));
                                 footprints.Add(key, val2);
                             }
                         }
                     }
            

                     /// <summary>
                     /// "NC", compared case-sensitively, means not connected and gives -1; any
                     /// other value must be integer text, because Convert.ToInt32 throws otherwise.
                     /// </summary>
                     protected internal override int RXPin {
                         get {
                             String pin = ptyRX.Value;
                             if (pin.Equals("NC")) {
                                 return -1;
                             }
                             return (Convert.ToInt32(pin));

                         }
                     }

                     /// <summary>
                     /// Follows the same rule as RXPin, applied to the TX Pin property.
                     /// </summary>
                     protected internal override int TXPin {
                         get {
                             String pin = ptyTX.Value;
                             if (pin.Equals("NC")) {
                                 return -1;
                             }
                             return (Convert.ToInt32(pin));

                         }
                     }

                     override public void sweepPins(double elapsedTime) {
                         // The base sweep runs first. Then an "interruptPinChanged" event with the
                         // elapsed time goes to the listener, or the user component's sweepPins is
                         // called.
                         base.sweepPins(elapsedTime);
                         if (listener != null) {
                             listener.registerEvent("interruptPinChanged", elapsedTime);
                         } else {
                             IopenBELNONORUserComponent r = (IopenBELNONORUserComponent)Runnable;
                             if (r != null) {
                                 r.sweepPins(elapsedTime);
                             }

                         }
                     }
            
        }
    }
