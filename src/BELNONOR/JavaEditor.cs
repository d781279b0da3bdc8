/*
 * Provides a Java source editor that acts as its own language provider. The constructor hands the
 * editor to the text control, and the Lexer property builds a parser preloaded with the board and
 * Arduino-compatibility types that sketches can reference. AddComponent inserts snippets or
 * whole-class skeletons by putting text on the clipboard and pasting it into the editor; the
 * skeletons come from the two static template builders. RegisterDynamicType adds one extra
 * assembly to the parser that Lexer last created, swapping out any assembly added earlier.
 * Stepping is passed to the attached debuggee when there is one.
 */
using Microsoft.VisualBasic;
using System.Data; using System.Diagnostics; using System;
using Microsoft.VisualBasic.CompilerServices;
using com.solvaria;
using com.solvaria.interfaces;
using System.IO;
using System.Windows.Forms;
using lornedex;
using BELNONOR.Core;
using BELNONOR;
using com.solvaria.openBELNONOR;
using DebugViewer;


namespace BELNONOR {
	public abstract class JavaEditor : SourceEditor, com.solvaria.interfaces.ILanguageProvider {
		
		
		private string runnableTargetClassFile;
		
		
		/// <summary>
		/// Class name as passed in, minus a trailing .java but keeping any package prefix, e.g.
		/// com.demo.Blink.
		/// </summary>
		private string javaClassName;
		
		
		private System.IO.FileSystemWatcher watcher;
		
		/// <summary>
		/// Assigned only when Lexer is read; RegisterDynamicType relies on it already being set.
		/// </summary>
		private VelneNo.Syntax.Parsers.JsParser parser;
		/// <summary>
		/// Path of the assembly last passed to RegisterDynamicType, null until then; used to
		/// unregister that assembly before the next one is added.
		/// </summary>
		private string dynamicTypeName;
		
		/// <summary>
		/// The base editor gets a file name made of the bare class plus .java: com.demo.Blink gives
		/// Blink.java, while javaClassName keeps com.demo.Blink.
		/// </summary>
		public JavaEditor(SourceProjectSheet project, Uri @base, string className) : 
				base(project, @base, StripPackage(className) + ".java") {
			
			//removeExtension changes program.java into just program
			if (className.ToLower().EndsWith(".java")) {
				// Drops the five characters of the extension, so Blink.java becomes Blink.
				className = className.Substring(0, className.Length - 5);
			}
			
			this.javaClassName = className;
			// Makes this instance the text control's language provider, after the base constructor
			// has created textEdit.
			textEdit.Language = this;
			
		}
		
		/// <summary>
		/// Removes a trailing lowercase .java, then everything up to the last dot:
		/// com.demo.Blink.java gives Blink, and a name with no dot comes back unchanged.
		/// </summary>
		private static string StripPackage(string classname) {
			if (classname.EndsWith(".java")) {
				classname = classname.Substring(0, classname.Length - 5);
			}
			int lastDot = classname.LastIndexOf(".");
			if (lastDot < 0) {
				return classname;
			} else {
				return classname.Substring(lastDot + 1);
			}

		}
		
		/// <summary>
		/// Does nothing when no debuggee is attached.
		/// </summary>
		public override void doStep() {
			if (Debugee != null) {
				Debugee.stepSourceLine();
			}
			
		}
		
		public override void attachDebugee(com.solvaria.interfaces.IDebugee debugee, DebugViewCtrl debugViewer) {
			base.attachDebugee(debugee, debugViewer);
			
		}
		
		private string getXml() {
			return "";
		}
		
		/// <summary>
		/// Keeps at most one dynamic assembly registered, because the previous one is unregistered
		/// before dll is added. Lexer must have been read first, since that is the only place
		/// parser is assigned.
		/// </summary>
		public void RegisterDynamicType(string name, string dll) {
			if (dynamicTypeName != null) {
				parser.UnregisterAssembly(dynamicTypeName, true);
			}
			parser.RegisterAssembly(dll);
			dynamicTypeName = dll;
		}

		/// <summary>
		/// Each read builds a fresh parser, replaces the stored one and registers the built-in
		/// types by name, taking each type from a new instance. Anything registered on an earlier
		/// parser, including a dynamic assembly, is not carried over.
		/// </summary>
		public object Lexer {
			get {
				parser = new VelneNo.Syntax.Parsers.JsParser();
				parser.RegisterType("V18OBoard", new lornedex.processing.V18OBoard().GetType());
				parser.RegisterType("Servo", new lornedex.compatibility.arduino.Servo().GetType());
				parser.RegisterType("Serial", new lornedex.compatibility.arduino.Serial().GetType());
				parser.RegisterType("LiquidCrystal", new lornedex.compatibility.arduino.LiquidCrystal().GetType());
				parser.RegisterType("EEPROM", new lornedex.compatibility.arduino.EEPROM().GetType());
				parser.RegisterType("Arduino", new lornedex.compatibility.arduino.Arduino().GetType());
				parser.RegisterType("File", new lornedex.compatibility.arduino.File().GetType());
				parser.RegisterType("SD", new lornedex.compatibility.arduino.SD().GetType());
				parser.RegisterType("Stepper", new lornedex.compatibility.arduino.Stepper().GetType());
				parser.RegisterType("EthernetClient", new lornedex.compatibility.arduino.EthernetClient().GetType());
				parser.RegisterType("EthernetServer", new lornedex.compatibility.arduino.EthernetServer().GetType());
				parser.RegisterType("EthernetUDP", new lornedex.compatibility.arduino.EthernetUDP().GetType());
				parser.RegisterType("IPAddress", new lornedex.compatibility.arduino.EthernetUDP().GetType()); 
				parser.RegisterType("Ethernet", new lornedex.compatibility.arduino.Ethernet().GetType());
				parser.RegisterType("Keypad", new lornedex.compatibility.arduino.Keypad().GetType());
				parser.RegisterType("TMRpcm", new lornedex.compatibility.arduino.TMRpcm().GetType());
				parser.RegisterType("Adafruit_GFX_Button", new lornedex.compatibility.arduino.Adafruit_GFX_Button().GetType());
				parser.RegisterType("Adafruit_NeoMatrix", new lornedex.compatibility.arduino.Adafruit_NeoMatrix().GetType());
				parser.RegisterType("Adafruit_NeoPixel", new lornedex.compatibility.arduino.Adafruit_NeoPixel().GetType());
				return parser;

			}
		}

		/// <summary>
		/// Builds a line of code for the chosen palette entry, puts it on the system clipboard
		/// (replacing what the user had there) and pastes it into the editor. Pin prompts default
		/// to 13. A cancelled InputBox returns an empty string, which leaves the argument blank,
		/// e.g. pinMode( , INPUT );. A name that matches no case does nothing.
		/// </summary>
		public override void AddComponent(string className)
		{
			// Statement terminator appended to every generated line.
			string p = ";";
			try {
				switch (className) {
					case "pinMode INPUT":
						Clipboard.SetText("\tpinMode( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + ", INPUT )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "pinMode OUTPUT":
						Clipboard.SetText("\tpinMode( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + ", OUTPUT )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "digitalWrite HIGH":
						Clipboard.SetText("\tdigitalWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + ", HIGH )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "digitalWrite LOW":
						Clipboard.SetText("\tdigitalWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + ", LOW )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "delay":
						Clipboard.SetText("\tdelay( " + Interaction.InputBox("Enter Delay Milliseconds for " + className, "Milliseconds", Conversions.ToString(500), -1, -1) + " )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "digitalRead":
						Clipboard.SetText("\tdigitalRead( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + " )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "analogRead":
						Clipboard.SetText("\tanalogRead( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + " )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "analogWrite":
						// Asks twice, first for the pin and then for the value (default 128),
						// giving e.g. analogWrite( 13 , 128 );.
						Clipboard.SetText("\tanalogWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", Conversions.ToString(13), -1, -1) + " , " + Interaction.InputBox("Enter Analog Value for " + className, "Analog Output", Conversions.ToString(128), -1, -1) + " )" + p + "\r\n");
						TextEditor.Paste();
						break;
					case "New DROID Template": {
						// The editor's display name with .java removed becomes the template class
						// name: Blink.java gives public class Blink.
						string droidName = getDisplayName();
						if (droidName.EndsWith(".java")) {
							droidName = droidName.Replace(".java", "");
						}
						Clipboard.SetText(createDROIDTemplate(droidName));
						TextEditor.Paste();
						break;
					}
					case "New INO Template": {
						string inoName = getDisplayName();
						if (inoName.EndsWith(".java")) {
							inoName = inoName.Replace(".java", "");
						}
						Clipboard.SetText(createINOTemplate(inoName));
						TextEditor.Paste();
						break;
					}
				}
			} catch (Exception err) {
				// Any failure, such as the clipboard being unavailable, is recorded and then
				// cleared at once, so the user sees nothing.
				ProjectData.SetProjectError(err);
				ProjectData.ClearProjectError();
			}

		}
				
		/// <summary>
		/// Returns a sketch class extending Droidino with empty setup and loop bodies. It uses CRLF
		/// line breaks and begins with a blank line.
		/// </summary>
		public static String createINOTemplate(String name) {

			String nl = "\r\n";
			String tab = "\t";
			
			String sketch = nl + 										
					"import lornedex.droidino.*; " + nl + nl +
					"public class " + name + " extends Droidino{ " + nl + nl +
						"// The setup() method runs once, when the sketch starts  " + nl +			
						"public void setup(){   " + nl + 
						tab + nl + "// Your setup code goes here " + nl + nl +
						"}" + nl + nl +
						
						"// the loop() method runs over and over again, " + nl + 
						"// as long as the Arduino has power " + nl + 
						"public void loop(){" + nl + nl +
						tab + "// Your loop code goes here " + nl + nl +
					tab + "}" + nl +
				"}" + nl;

			return  sketch;
		}
		
		/// <summary>
		/// Same shape as createINOTemplate but extends WelviNexActivity. It adds an
		/// onCreate(Bundle) method and the android.os.Bundle import, and has no leading blank line.
		/// </summary>
		public static string createDROIDTemplate(String name) {

			string nl = "\r\n";
			string tab = "\t";
			
			string sketch = 						
				"import android.os.Bundle; " + nl +
				"import welvinex.WelviNexActivity; " + nl + nl +
				"public class " + name + " extends WelviNexActivity{ " + nl + nl +
					"// The setup() method runs once, when the sketch starts  " + nl +			
					"protected void onCreate(Bundle savedInstanceState){   " + nl + 
					tab + nl + "// Your android UI code goes here " + nl + nl +
					"}" + nl + nl +
			
				"// The setup() method runs once, when the sketch starts  " + nl +			
				"public void setup(){   " + nl + 
					tab + nl + "// Your setup code goes here " + nl + nl +
					"}" + nl + nl +
					
					"// the loop() method runs over and over again, " + nl + 
					"// as long as the Arduino has power " + nl + 
					"public void loop(){" + nl + nl +
					tab + "// Your loop code goes here " + nl + nl +
				tab + "}" + nl +
			"}" + nl;

		return  sketch;
		}
		
		public string Build(string lornedex, string[] files, bool targetEmbedded) {
			string err = null;

			
			return err;
		}
		
	}

}
