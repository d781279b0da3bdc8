/*
 * Turns a component class name taken from a library or model file into a live simulator component.
 * A ReferenceClass keeps the class name, any property XML split off that name, and a description.
 * CreateInstance trims the name and merges the property XML, then hands the name to
 * DoCreateComponent. DoCreateComponent resolves the name in one of three ways: a plugin file named
 * in the properties, a fixed table of constructors, or a chain of Type.GetType lookups across
 * several assemblies. SVG-hosting results then receive their properties, SVG, toolkit and path,
 * are initialised, and have the merged XML applied on top. Failures are reported as toasts and
 * produce null, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.solvaria;
using com.solvaria.exceptions;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.messages;
using System.IO;
using CMOS4000;
using com.solvaria.openBELNONOR.cdk;
using com.solvaria.sim.components.uVM;
using com.solvaria.sim.components.uVM.containers;
namespace BELNONOR.Core.References
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Describes one creatable component type and builds fresh instances of it on demand; the same
    /// ReferenceClass can be asked for many instances, and they share its plugin assembly cache.
    /// </summary>
    public class ReferenceClass : IReferenceClass
    {
        /// <summary>
        /// Full stored name, which may carry a parenthesised suffix; ClassName strips that suffix,
        /// while ReferenceName returns the name untouched.
        /// </summary>
        private string myClassname;
        /// <summary>
        /// Inner XML of initial properties with the wrapper tags removed; CreateInstance puts the
        /// tags back or splices these entries into other property XML.
        /// </summary>
        private string myInitialProperties;
        private string myDescription;
        
        /// <summary>
        /// Needed by nearly every creation path: constructors take it, and it supplies the toasts,
        /// the user components directory, the solution directory and the platform toolkit.
        /// </summary>
        private IVBBApp BELNONORApp=null;
        /// <summary>
        /// Plugin assemblies loaded from the user components folder, keyed by the "assembly"
        /// property value, so repeated instances of a plugin class reuse one loaded assembly.
        /// </summary>
        private Dictionary<string, System.Reflection.Assembly> assemblies = new Dictionary<string, System.Reflection.Assembly>();
        private Dictionary<string, System.Reflection.Assembly> copiedAssemblies = new Dictionary<string, System.Reflection.Assembly>();
        

        public ReferenceClass(IVBBApp BELNONORApp)
        {
            // The class name stays unset with this constructor; parseXML is the shown way to fill
            // it before ClassName or CreateInstance is used.
            this.BELNONORApp = BELNONORApp;
        }
		 
        /// <summary>
        /// Create a new component class
        /// </summary>
        /// <param name="className">The class name of the component</param>
        public ReferenceClass(IVBBApp BELNONORApp,string className)
        {
            // The app reference is kept so that every later CreateInstance call can pass it on to
            // component constructors.
            this.BELNONORApp = BELNONORApp;
            myClassname = className;

            // Splits a name like "Foo.Bar<properties><x/></properties>" at the first '<' into
            // class name "Foo.Bar" and initial properties "<x/>". The test is pos > 0, so a '<' at
            // index 0 causes no split.
            int pos = className.IndexOf("<");
            if (pos > 0)
            {
                // Takes the tail from the '<' onward, before myClassname is overwritten below,
                // because the two substrings come from the same original string.
                myInitialProperties = className.Substring(pos);
                myClassname = className.Substring(0, pos);
                // Only the wrapper tags are removed, so the stored value is the bare list of child
                // elements that CreateInstance later re-wraps or splices in.
                myInitialProperties = myInitialProperties.Replace("<properties>", "");
                myInitialProperties = myInitialProperties.Replace("</properties>", "");
            }
            else
            {
                // An empty string rather than null, so the IsNullOrEmpty test in CreateInstance
                // skips the merge step.
                myInitialProperties = "";
            }
        }


        /// <summary>
        /// Create a new component class
        /// </summary>
        /// <param name="className">The class name of the component</param>
        /// <param name="params">The initial class properties as an XML string</param>
        public ReferenceClass(string className,string params_)
        {
            // No '<' splitting happens here; the caller supplies the name and the properties
            // separately, and params_ is stored as given.
            myClassname = className;
            myInitialProperties = params_;
        }

        /// <summary>
		/// Set/get description - used to differentiate between instances of components with the same classname
		/// </summary>
		public string Description {
        	// Set before CreateInstance so that each component built afterwards receives this
        	// text.
        	set { myDescription = value; }
        	get { return(myDescription); }
        }


        /// <summary>
        /// Load information about the class from the model file
        /// </summary>
        /// <param name="parent">An node from the libraryBrowser document that contains data about the component</param>
        public void parseXML(IopenBELNONORXmlNode parent)
        {
            
            // Scans every child, so if several "classname" nodes exist, the last one wins. Other
            // child nodes are ignored.
            foreach (IopenBELNONORXmlNode node in parent.ChildNodes)
            {
                if (node.Name == ("classname"))
                {
                    // Replaces the name as is; unlike the two-argument constructor, no embedded
                    // property XML is split off here, so CreateInstance's own "<properties>" check
                    // handles such a suffix.
                    myClassname = node.FirstChild.Value;
                }
            }
        }

        #region string properties
        /// <summary>
        /// String representation of the class name
        /// </summary>
        public string ClassName
        {
            get
            {
                // Works on a local copy so the stored name, with any suffix, stays available
                // through ReferenceName.
                String temp = myClassname;

                // Everything from the first '(' is dropped, for example "Lib.Resistor(2)" becomes
                // "Lib.Resistor"; a name with no '(' is returned whole.
                int i = temp.IndexOf('(');

                if (i != -1)
                {
                    temp = temp.Substring(0, i);
                }
                return (temp);
            }
        }

        public string ReferenceName
        {
            get
            {
                // Returns the stored name without trimming, unlike ClassName.
                return (myClassname);
            }
        }
        #endregion

        /// <summary>
        /// Thin wrapper: all resolution happens in DoCreateComponent, and this method only adds the
        /// locked initialisation step for OpenBELNONORComponent results.
        /// </summary>
        private IopenBELNONORInterface createComponent( String componentAssembly, IopenNorroTo p, IopenVBBSVG svg)
        {
            
            
            IopenBELNONORInterface myComponent = DoCreateComponent( componentAssembly, p, svg);
            // InitialiseLocked receives the resolved class name; components of other types, and
            // null results, are returned as they are.
            if (myComponent != null && myComponent is OpenBELNONORComponent)
            {
                ((OpenBELNONORComponent)myComponent).InitialiseLocked(BELNONORApp, componentAssembly);
            }
            return myComponent;
        }

        /// <summary>
        /// Resolution order: a plugin file named in the "assembly" property; otherwise a direct
        /// constructor for known names; otherwise a reflection type. A direct hit returns at once.
        /// A miss then tries Type.GetType against a fixed series of assembly names, stopping at the
        /// first type found. Every exception is caught at the end, and null is returned with a
        /// toast.
        /// </summary>
        private IopenBELNONORInterface DoCreateComponent(String componentAssembly, IopenNorroTo p, IopenVBBSVG svg)
        {
            // t collects the reflection type across the branches below; each later fallback runs
            // only while t is still null.
            System.Type t=null;
            IopenBELNONORInterface myComponent = null;

            
            
            try
            {
                // The plugin route applies only when properties were supplied and contain an
                // "assembly" entry; newly created components with no such entry take the built-in
                // routes.
                if (p != null && p.getNamedProperty("assembly") != null)
                {
                    //For loading a plugin from someone elses project: by its file name, from the user components folder
                    string assembly = p.getNamedProperty("assembly").Value;

                    Assembly a;
                    // Cache lookup, so the same plugin file is loaded once per ReferenceClass.
                    if (assemblies.ContainsKey(assembly))
                    {
                        a = assemblies[assembly];
                    }
                    else
                    {
                        // The file name is passed through BELNONORCore.removePath and appended
                        // directly to the user components directory, so that directory string must
                        // already end in a separator for the path to form.
                        a = System.Reflection.Assembly.LoadFile(BELNONORApp.Options.UserComponentsDirectory + BELNONORCore.removePath(ref assembly));
                        assemblies.Add(assembly, a);
                    }
                    // The type is looked up by the full class name inside the loaded plugin; it
                    // must have a public parameterless constructor for CreateInstance to succeed.
                    t = a.GetType(componentAssembly);
                    myComponent = (IopenBELNONORInterface)System.Activator.CreateInstance(t);
                }
                else
                {
                    // CMOS4000 chips are built with direct constructors taking the app. A CMOS4000
                    // name missing from the switch leaves myComponent null and continues into the
                    // reflection fallbacks below.
                    if (componentAssembly.StartsWith("CMOS4000"))
                    {
                        switch (componentAssembly)
                        {
                            case "CMOS4000.CMOS4000":
                                myComponent = new CMOS4000.CMOS4000(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4001":
                                myComponent = new CMOS4000.CMOS4001(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4002":
                                myComponent = new CMOS4000.CMOS4002(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4006":
                                myComponent = new CMOS4000.CMOS4006(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40097":
                                myComponent = new CMOS4000.CMOS40097(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40098":
                                myComponent = new CMOS4000.CMOS40098(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4011":
                                myComponent = new CMOS4000.CMOS4011(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4012":
                                myComponent = new CMOS4000.CMOS4012(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4013":
                                myComponent = new CMOS4000.CMOS4013(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4014":
                                myComponent = new CMOS4000.CMOS4014(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4015":
                                myComponent = new CMOS4000.CMOS4015(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4016":
                                myComponent = new CMOS4000.CMOS4016(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4017":
                                myComponent = new CMOS4000.CMOS4017(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40174":
                                myComponent = new CMOS4000.CMOS40174(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40175":
                                myComponent = new CMOS4000.CMOS40175(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4018": //Presettable Divide by N
                                myComponent = new CMOS4000.CMOS4018(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4019": //Quad And/or selector
                                myComponent = new CMOS4000.CMOS4019(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40194":
                                myComponent = new CMOS4000.CMOS40194(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40195":
                                myComponent = new CMOS4000.CMOS40195(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4020":
                                myComponent = new CMOS4000.CMOS4020(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4021":
                                myComponent = new CMOS4000.CMOS4021(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4022":
                                myComponent = new CMOS4000.CMOS4022(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4023":
                                myComponent = new CMOS4000.CMOS4023(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4024": //7 bit binary counter
                                myComponent = new CMOS4000.CMOS4024(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40240": //octal counter
                                myComponent = new CMOS4000.CMOS40240(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40244":
                                myComponent = new CMOS4000.CMOS40244(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4025":
                                myComponent = new CMOS4000.CMOS4025(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4027":
                                myComponent = new CMOS4000.CMOS4027(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4028":
                                myComponent = new CMOS4000.CMOS4028(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4029":
                                myComponent = new CMOS4000.CMOS4029(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4030":
                                myComponent = new CMOS4000.CMOS4030(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4031":
                                myComponent = new CMOS4000.CMOS4031(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4035":
                                myComponent = new CMOS4000.CMOS4035(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS40374":
                                myComponent = new CMOS4000.CMOS40374(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4040":
                                myComponent = new CMOS4000.CMOS4040(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4041":
                                myComponent = new CMOS4000.CMOS4041(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4049":
                                myComponent = new CMOS4000.CMOS4049(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4050":
                                myComponent = new CMOS4000.CMOS4050(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4051":
                                myComponent = new CMOS4000.CMOS4051(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4052":
                                myComponent = new CMOS4000.CMOS4052(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4053":
                                myComponent = new CMOS4000.CMOS4053(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4066":
                                myComponent = new CMOS4000.CMOS4066(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4067":
                                myComponent = new CMOS4000.CMOS4067(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4068":
                                myComponent = new CMOS4000.CMOS4068(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4069":
                                myComponent = new CMOS4000.CMOS4069(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4070":
                                myComponent = new CMOS4000.CMOS4070(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4071":
                                myComponent = new CMOS4000.CMOS4071(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4072":
                                myComponent = new CMOS4000.CMOS4072(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4073":
                                myComponent = new CMOS4000.CMOS4073(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4075":
                                myComponent = new CMOS4000.CMOS4075(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4076":
                                myComponent = new CMOS4000.CMOS4076(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4077":
                                myComponent = new CMOS4000.CMOS4077(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4078":
                                myComponent = new CMOS4000.CMOS4078(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4081":
                                myComponent = new CMOS4000.CMOS4081(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4082":
                                myComponent = new CMOS4000.CMOS4082(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4085":
                                myComponent = new CMOS4000.CMOS4085(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4086":
                                myComponent = new CMOS4000.CMOS4086(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4094":
                                myComponent = new CMOS4000.CMOS4094(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4502": //Strobed Hex inverter/buffer
                                myComponent = new CMOS4000.CMOS4502(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4510": //BCD decade up/down counter
                                myComponent = new CMOS4000.CMOS4510(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4511": //BCD to 7-segment latch/decoder/driver
                                myComponent = new CMOS4000.CMOS4511(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4512": // Data selector
                                myComponent = new CMOS4000.CMOS4512(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4514": //I of 16 decoder
                                myComponent = new CMOS4000.CMOS4514(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4515": //I of 16 decoder (no enable)
                                myComponent = new CMOS4000.CMOS4515(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4519": //4bit And/Or Selector
                                myComponent = new CMOS4000.CMOS4519(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4532":
                                myComponent = new CMOS4000.CMOS4532(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4539": //Dual 4-input mux - maximum
                                myComponent = new CMOS4000.CMOS4539(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4543": //7 segment latch/decoder/driver
                                myComponent = new CMOS4000.CMOS4543(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4555": //Dual one-of-four decoder/demux
                                myComponent = new CMOS4000.CMOS4555(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4556": //Dual one-of-four decoder/demux (0..15)
                                myComponent = new CMOS4000.CMOS4556(BELNONORApp);
                                break;
                            case "CMOS4000.CMOS4731":
                                myComponent = new CMOS4000.CMOS4731(BELNONORApp);
                                break;
                        }
                    }

                    // Each name in this chain maps to a constructor that needs app state, such as
                    // the solution directory path or the Exec object, so these types are not
                    // created through reflection.
                    if (componentAssembly.Equals("BELNONOR.CDK.BreadboardComponent"))
                    {
                        myComponent = new BreadboardComponent(componentAssembly, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("BELNONOR.CDK.CodeComponent"))
                    {
                        // Built with the solution folder's local path and the app's Exec object;
                        // the null argument is passed as given.
                        myComponent = new CodeComponent(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, null, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.uVM"))
                    {
                        // The uVM takes the Exec object and the app, with two null arguments
                        // passed as given.
                        myComponent = new uVM(BELNONORApp.Exec, null, null, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.ArduinoStandard"))
                    {
                        // The container boards below follow one pattern: solution folder path,
                        // Exec and the app. ArduinoStandard and V18OBoard take one extra null
                        // argument.
                        myComponent = new ArduinoStandard(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp, null);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.V18OBoard"))
                    {
                        myComponent = new V18OBoard(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp, null);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.AlriTor_RXTX"))
                    {
                        myComponent = new AlriTor_RXTX(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.BelnonorDUO"))
                    {
                        myComponent = new BelnonorDUO(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.ArduinoMEGA"))
                    {
                        myComponent = new ArduinoMEGA(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.ArduinoNano"))
                    {
                        myComponent = new ArduinoNano(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.ArduinoProMini"))
                    {
                        myComponent = new ArduinoProMini(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.components.uVM.containers.VZ_Nano"))
                    {
                        myComponent = new VZ_Nano(BELNONORApp.SolutionDirectory.LocalPath, BELNONORApp.Exec, BELNONORApp);
                    }
                    else if (componentAssembly.Equals("BELNONOR.CDK.ICEShield"))
                    {
                        // This class lives in the BELNONOR.Core.CDK namespace, although the
                        // requested name is "BELNONOR.CDK.ICEShield".
                        myComponent = new BELNONOR.Core.CDK.ICEShield(BELNONORApp);
                    }
                    else if (componentAssembly.Equals("BELNONOR.CDK.VZ_ICE"))
                    {
                        myComponent = new BELNONOR.CDK.VZ_ICE(BELNONORApp);
                    }
                    else if (componentAssembly.Equals("BELNONOR.FirmataClient"))
                    {
                        // Firmata client and host take only the app.
                        myComponent = new FirmataClient(BELNONORApp);
                    }
                    else if (componentAssembly.Equals("BELNONOR.FirmataHost"))
                    {
                        myComponent = new FirmataHost(BELNONORApp);
                    }
                    else if (componentAssembly.StartsWith("ATMega"))
                    {
                        if (componentAssembly == "ATMegaBELNONOR.ATMega328Uno")
                        {
                            myComponent = new ATMegaBELNONOR.ATMega328Uno(p, svg, BELNONORApp);
                        }
                        else if (componentAssembly == "ATMegaBELNONOR.ATMega328")
                        {
                            myComponent = new ATMegaBELNONOR.ATMega328(p, svg, BELNONORApp);
                        }
                        else if (componentAssembly == "ATMegaBELNONOR.ATtiny85")
                        {
                            myComponent = new ATMegaBELNONOR.ATtiny85(p, svg, BELNONORApp);
                        }
                    }
                    
                    else if (componentAssembly.StartsWith("belnonor.componentImpl.PICMICROS"))
                    {
                        // t is always null on entry here; the lookups go from most general to most
                        // specific. The first is the bare name, found only if the type lives in
                        // the calling assembly or the core library.
                        if (t == null)
                        {
                            t = System.Type.GetType(componentAssembly);
                        }

                        if (t == null)
                        {
                            // Second try: the same name qualified with the PICMICROS assembly.
                            t = System.Type.GetType(componentAssembly + ", PICMICROS");
                        }
                    
                    if (t == null)
                    {
                        // Last try: the fully qualified identity of the PICMICROS assembly.
                        t = System.Type.GetType(componentAssembly + ", PICMICROS, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                    }

                   
                        // PIC parts are built through reflection with the constructor that takes
                        // properties, SVG and app; if no type resolved, CreateInstance throws and
                        // the catch below reports it.
                        myComponent = (IopenBELNONORInterface)System.Activator.CreateInstance(t, new object[] { p, svg, BELNONORApp });

                    }
                    else if (componentAssembly.Equals("com.solvaria.svg.Fritzing"))
                    {
                        // Fritzing SVG, cap and SVGElt are built directly; the last is reached
                        // through its OpenBELNONORLibVB name, not its real namespace.
                        myComponent = new com.solvaria.sim.components.SVG.Fritzing(BELNONORApp);
                    }
                    else if (componentAssembly.Equals("com.solvaria.sim.schematics.device.cap"))
                    {
                        myComponent = new com.solvaria.sim.schematics.device.cap();
                    }
                    else if (componentAssembly.Equals("OpenBELNONORLibVB.Drawing.SVGElt"))
                    {
                        // Matched before the general OpenBELNONORLibVB rename below, so this name
                        // never reaches that branch.
                        myComponent = new com.solvaria.sim.components.Drawing.SVGElt(BELNONORApp);
                    }
                    else if (componentAssembly.StartsWith("com.solvaria") || componentAssembly.StartsWith("OpenBELNONORLibVB"))
                    {
                        //FEBBServer may be passing the old class name
                        componentAssembly = componentAssembly.Replace("OpenBELNONORLibVB", "com.solvaria.sim.components");

                        //Special Hack to align with later 6.0 renaming of HD44780 to HD44780V for Verilog version
                        if (componentAssembly.Equals("com.solvaria.sim.components.Display.LCD.HD44780"))
                        {
                            // Trace: "OpenBELNONORLibVB.Display.LCD.HD44780" is first renamed to
                            // "com.solvaria.sim.components.Display.LCD.HD44780" and then given the
                            // V suffix here.
                            componentAssembly = "com.solvaria.sim.components.Display.LCD.HD44780V";
                        }
                        // Runs after the step above, so both the old and the V-suffixed names end
                        // at the lower-case namespace form.
                        if (componentAssembly.Equals("com.solvaria.sim.components.Display.LCD.HD44780V"))
                        {
                            // The two ifs must stay in this order; if swapped, the plain HD44780
                            // name would reach only the V-suffixed form.
                            componentAssembly = "com.solvaria.sim.components.display.lcd.HD44780V";
                        }

                        // Only sets t; the instance is created later, after the remaining
                        // fallbacks are skipped because t is no longer null.
                        t = System.Type.GetType(componentAssembly + ", com.solvaria.sim ");
                    }

                    // Directly constructed components, including the PIC and ATMega ones, leave
                    // here; only names that still need a reflection type go on.
                    if (myComponent != null)
                    {
                        return myComponent;
                    }

                    //Original class and/or alternate assembly
                    if (t == null)
                    {
                        // A bare type name resolves only against the calling assembly and the core
                        // library, so most names reach the qualified fallbacks below.
                        t = System.Type.GetType(componentAssembly);
                    }

                    // Reached for CDK names not matched above. The new ColorControl instance only
                    // identifies the assembly that holds the CDK classes, so the renamed type can
                    // be searched in that assembly.
                    if (t == null && componentAssembly.StartsWith("BELNONOR.CDK"))
                    {
                        //From here we have items like com.solvaria.sim.components.IO.Connector, BELNONOR4Device20
                        //For the CDK classes we need to dynamically look up an assembly
                        com.solvaria.openBELNONOR.cdk.BELNONORControl.Property.ColorControl x = new com.solvaria.openBELNONOR.cdk.BELNONORControl.Property.ColorControl();
                        // Example: "BELNONOR.CDK.Knob" becomes
                        // "com.solvaria.openBELNONOR.cdk.Knob" before being qualified with the CDK
                        // assembly's full name.
                        componentAssembly = componentAssembly.Replace("BELNONOR.CDK", "com.solvaria.openBELNONOR.cdk");
                        t = System.Type.GetType(componentAssembly + ", " + x.GetType().Assembly.FullName);
                    }

                    //Try assuming the build fits the pattern of class, assembly is same as classname space
                    if (t == null)
                    {
                        // Uses the first namespace segment as the assembly name, for example
                        // "Sensors.Temp.LM35" is looked up in assembly "Sensors". A name with no
                        // dot makes Substring throw, and the catch turns that into a null result.
                        t = System.Type.GetType(componentAssembly + ", " + componentAssembly.Substring(0, (componentAssembly.IndexOf('.'))));
                    }

                    //Allow for BELNONOR.exe to host BELNONOR.Components
                    if (t == null)
                    {
                        // The remaining fallbacks try host assemblies in a fixed order: BELNONOR,
                        // then BELNONOR4Arduino, then DigitalPOTS.
                        t = System.Type.GetType(componentAssembly + ", BELNONOR");
                }

                //Allow for BELNONOR++ as a host application for special functions
                if (t == null)
                {
                    // Tried only when the earlier lookups found nothing.
                    t = System.Type.GetType(componentAssembly + ", BELNONOR4Arduino");
                }

                //Allow for Digital Pots as a host application for special functions
                if (t == null)
                {
                    // Last assembly tried before giving up.
                    t = System.Type.GetType(componentAssembly + ", DigitalPOTS");
                }

                if (t == null)
                    {
                        // Only reports that the name did not resolve; execution still reaches
                        // CreateInstance, which throws on a null type and lands in the catch.
                        BELNONORApp.SendToast(new ConsoleMessage(componentAssembly + " is NULL"));
                    }
                    // Reflection-built components need a public parameterless constructor; types
                    // that need app or SVG arguments must be added to the direct routes above.
                    myComponent = (IopenBELNONORInterface)System.Activator.CreateInstance(t);

                    
                }
            }
            catch (System.Exception e)
            {
                // Any failure on any route ends here. The toast joins the message and class name
                // with no separator, and callers must check for null.
                BELNONORApp.SendToast(new ConsoleMessage("Problem creating Component - Component not added" + e.Message + componentAssembly, "/Assets/Toasts/Tip.png"));
                myComponent = null;
            }
            return myComponent;
        }


        /// <summary>
        /// Create an instance of this component class
        /// </summary>
        /// <param name="p">reference to the properties for the component - alreay initilised if loading from file.  A new member for new components</param>
        /// <param name="svg">Reference to the SVG data for the component</param>
        /// <param name="relations">A collection of references to all other components so they can be enumerated and a reference to them </param>
        /// <returns>A component</returns>
        public IopenBELNONORInterface CreateInstance(IopenNorroTo p, IopenVBBSVG svg, IOpenBELNONORCollection relations, IopenNorroTo loadedProperties)
        {
            // Starts from the trimmed name, so a parenthesised suffix never reaches the resolver.
            String componentAssembly = this.ClassName;

            String properties = null;
            // Handles property XML still embedded in the name, which happens when the name came
            // from parseXML or from the two-string constructor rather than the splitting
            // constructor.
            if (componentAssembly.Contains("<properties>"))
            {
                int startOfPropertySection = componentAssembly.IndexOf("<properties>");
                // The suffix keeps its wrapper tags, unlike myInitialProperties, so it can be
                // loaded as an XML document.
                properties = componentAssembly.Substring(startOfPropertySection);
                componentAssembly = componentAssembly.Substring(0, startOfPropertySection);
            }

            // Merges the stored initial properties with any embedded block. Example: embedded
            // "<properties><a/></properties>" plus stored "<b/>" gives
            // "<properties><a/><b/></properties>".
            if (!string.IsNullOrEmpty(myInitialProperties))
            {
                //If no provided initial properties then introduce
                if (properties == null)
                {
                    // With no embedded block, the stored entries are wrapped to form a complete
                    // document.
                    properties = "<properties>" + myInitialProperties + "</properties>";
                }
                else
                {
                    //Otherwise override them
                    properties = properties.Replace("</properties>", myInitialProperties + "</properties>");
                }
            }

            //New option for 5.0.5 where the SVG for a boCreated component is included in the menu.xml file as data and not in the SVG database
            bool isCreatedComponent = componentAssembly.EndsWith(".BELNONORComponent");

            IopenBELNONORInterface myComponent = null;
            // Names ending in ".BELNONORComponent" bypass createComponent, so the resolver and its
            // InitialiseLocked step are not used for them.
            if (isCreatedComponent)
            {
                myComponent = new BreadboardComponent(componentAssembly, BELNONORApp);
            }
            else
            {
                myComponent = createComponent(componentAssembly, p, svg);
            }

            // Only SVG hosts receive the properties, SVG, toolkit and path; other components get
            // no property XML applied at all.
            if( myComponent != null && myComponent is IopenVBBSVGHost )
            {
            	IopenVBBSVGHost myComponentSVGHost = myComponent as IopenVBBSVGHost;
            	// All of these assignments happen before initialise(), which runs only once they
            	// are in place.
            	myComponentSVGHost.Properties = p;   
	            myComponentSVGHost.SVG = svg;
                myComponentSVGHost.PlatformToolkit = BELNONORApp.PlatformToolkit;

                try
                {
                    // Reading or converting the solution directory may throw; the exception is
                    // swallowed, and Path stays unset when the URI is null or a failure occurs.
                    System.Uri url = BELNONORApp.SolutionDirectory;
                    if( url != null )
                    {
                        myComponentSVGHost.Path = url.LocalPath;
                    }
                }
                catch (Exception)
                {
                    //Setting the path is only really important where a reader of the SVG is running in the background
                    //with the server
                }

                // Every component built here gets product code 0.
                myComponentSVGHost.Product = 0;	//OpenBELNONOR

                // The merged property XML is applied only after initialise(), so it overrides
                // whatever initialisation set.
                myComponentSVGHost.initialise();

                if (isCreatedComponent)
                {
                    //Check to override any initial properties - like the name
                    createNewProperties(p, properties);

                    //For a created component its properties by default use the assembly name - devotablet.cs - but should be the
                    //location of the SVG model - which in this case is the createdComponent in the menu model
                    p.getNamedProperty("Definition").Value = componentAssembly;
                }
                else if (properties != null)
                {
                    // Non-created hosts get an override only when some property XML was found or
                    // merged.
                    createNewProperties(p, properties);
                }
            }

            if (myComponent != null)
            {
                // Each instance receives this class's description, including instances that are
                // not SVG hosts.
                myComponent.Description = this.Description;
            }
            return myComponent;
        }

        /// <summary>
        /// Applies a complete "&lt;properties&gt;...&lt;/properties&gt;" XML string on top of
        /// existing properties. Any failure is swallowed, so malformed XML, or p not being a
        /// Properties object, leaves p without the override and gives no error.
        /// </summary>
        private void createNewProperties(IopenNorroTo p, String properties)
        {
            
            // The document comes from the platform toolkit, so the parsing behaviour is that of
            // the toolkit's XML implementation.
            IopenBELNONORXmlDocument myDoc = BELNONORApp.PlatformToolkit.createXmlDocument();
            try
            {
                
                if (properties != null)
                {
                    
                    // Parsing happens before the cast below, so bad XML stops the method before p
                    // is touched.
                    myDoc.LoadXml(properties);

                        ((Properties)p).overrideXML(myDoc.DocumentElement);
                }
                
            }
            catch (Exception)
            {

            }
           
        }
    }
}
