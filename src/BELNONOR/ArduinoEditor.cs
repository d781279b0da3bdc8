/*
 * A Java-based editor for Arduino sketches, driven by AddComponent, which inserts a code snippet
 * chosen by name at the caret. Each snippet is placed on the system clipboard and pasted, so
 * whatever the user had copied is replaced. The stepper and LCD snippets first look for a matching
 * component on the solution's Breadboard sheets and offer that part's nets as the default pins.
 * They then prepend an import line to the whole source. Any exception raised along the way is
 * caught and ignored in AddComponent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BELNONOR.Core;
using com.solvaria.interfaces;

namespace BELNONOR
{

	public class ArduinoEditor : JavaEditor {

		/// <summary>
		/// Set to ";" by the constructor and appended after the LiquidCrystal statement.
		/// </summary>
		private string terminator;

		public ArduinoEditor (SourceProjectSheet project , Uri @base , string className) : base( project , @base, className) {
			this.terminator = ";" ;
		}

		public override string Language {
			get { return "ARDUINO"; }
		}

		/// <summary>
		/// Builds a starter sketch whose class name is className and which extends Belnonor4DUO, with
		/// empty setup and loop methods.
		/// </summary>
		public static string CreateArduinoTemplate( string className ) {

				return 	"\r\nimport solvaria.alriTor.boards.*; \r\n\r\n" + 
						"public class " + className + " extends Belnonor4DUO{ \r\n\r\n" +
					    "// The setup() method runs once, when the sketch starts  \r\n" +
					    "public void setup(){   \r\n" +
						"\t\r\n// Your setup code goes here \r\n\r\n" +
					    "}\r\n\r\n" + 
					    "// the loop() method runs over and over again, \r\n" +
				   	    "// as long as the Arduino has power \r\n" +
					    "public void loop(){\r\n" +
					    "\r\n\t// Your loop code goes here \r\n\r\n" +
					    "\t}\r\n" +
					    "}\r\n" ;
			
		}

		/// <summary>
		/// Inserts a Stepper declaration and prepends its import. Default pins come from the first
		/// Breadboard sheet whose stepper nets are non-empty, and default steps come from that
		/// stepper's "Steps per rotation" property.
		/// </summary>
		private void appendStepperConstructor() {
			string parts ="";
			// Used as the prompt default when no breadboard yields stepper nets.
			string DEFAULT_STEPS = "100";

			foreach (DesignSheet proj in BELNONORCore.BELNONORApp.CurrentSolution.FindSheetType("Breadboard")) {
				BreadboardSheetWindowsDesktop d = (BreadboardSheetWindowsDesktop)proj;
				parts= d.generateNamedNets("com.solvaria.sim.components.Motors.Stepper");
				if( Operators.CompareString( parts , "", false ) != 0 ) {
					string[] elements =parts.Split(',');
					// Needs at least four comma-separated nets. With fewer, indexing throws and
					// the exception is swallowed by AddComponent, so nothing is inserted.
					parts =  StripPrefix( elements[0] + ", " + StripPrefix( elements[1] ) + ", " + StripPrefix( elements[2] ) ) + ", " + StripPrefix( elements[3] ) ;

					List<IDXComponentCallback> found = new List<IDXComponentCallback>() ;
				  d.FindComponent( "com.solvaria.sim.components.Motors.Stepper" , found ) ;
				  // Takes the first stepper found on this sheet, which then replaces the "100"
				  // default.
				  DEFAULT_STEPS = ((BELNONOR.Core.Component)found[0] ).getPropertyValue( "Steps per rotation" ) ;
				  break ; 
				}
			}
			
			// InputBox returns the empty string on cancel, and the statement is still built and
			// pasted with empty arguments.
			string STEPSPERROT = Interaction.InputBox( "Enter Motor Steps per revolution \r\n\r\nStepper( STEPS, p1, p2, p3, p4 )" , "New Stepper" , DEFAULT_STEPS ) ;
			string STEPPINS    = Interaction.InputBox( "Enter Stepper Pins \r\n\r\nStepper( steps, P1, P2, P3, P4 )" , "New Stepper" , parts ) ;

			Clipboard.SetText("\tStepper stepper = new Stepper( this , " + STEPSPERROT + ", " + STEPPINS + ");\r\n") ;
			this.TextEditor.Paste();

			string buf = this.TextEditor.SourceText ;
			// The import goes at the very top of the source after the paste, so each stepper added
			// prepends another copy.
			buf = "import lornedex.compatibility.arduino.Stepper;\r\n" + buf ;
			this.TextEditor.SourceText = buf ;
		}

		/// <summary>
		/// Same flow as appendStepperConstructor, for an HD44780 LCD, without a component property
		/// lookup.
		/// </summary>
		private void appendLiquidCrystalConstructor() {
			string namedNets = "";
			foreach (DesignSheet proj in BELNONORCore.BELNONORApp.CurrentSolution.FindSheetType("Breadboard")) {
				namedNets = ((BreadboardSheetWindowsDesktop) proj).generateNamedNets("com.solvaria.sim.components.display.lcd.HD44780");
				if( Operators.CompareString(namedNets, "", false) != 0 )
				{
					string[] nn = namedNets.Split(',');
					// Picks nets 1, 0, 7, 8, 9 and 10 in the order the prompt lists them (rs,
					// enable, d4 to d7), so at least eleven nets are needed.
					namedNets = StripPrefix(nn[1]) + ", " + StripPrefix(nn[0] + ", " + StripPrefix(nn[7]) + ", " + StripPrefix(nn[8])) + ", " + StripPrefix(nn[9]) + ", " + StripPrefix(nn[10]);
					break;
				}
			}

			string pins = Interaction.InputBox("Enter Liquid Crystal Pins \r\n\r\nLiquidCrystal(rs, enable, d4, d5, d6, d7)", "New Liquid Crystal", namedNets, -1, -1);
			Clipboard.SetText("\tLiquidCrystal lcd = new LiquidCrystal( this , " + pins + ");" + terminator + "\r\n");
			this.TextEditor.Paste();

			string buf = this.TextEditor.SourceText ;
			buf = "import lornedex.compatibility.arduino.LiquidCrystal;\r\n" + buf ;
			this.TextEditor.SourceText = buf ;
		}

	   /// <summary>
	   /// Maps a palette entry name to the snippet to insert. A name matching no case inserts
	   /// nothing.
	   /// </summary>
	   public override void AddComponent(string className ) {
			// This local hides the terminator field; both hold ";".
			string terminator = ";";

			try {
				switch (className) {
				case "pinMode INPUT":
					Clipboard.SetText("\tpinMode( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + ", INPUT )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "pinMode OUTPUT":
					Clipboard.SetText("\tpinMode( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + ", OUTPUT )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "digitalWrite HIGH":
					Clipboard.SetText("\tdigitalWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + ", HIGH )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "digitalWrite LOW":
					Clipboard.SetText("\tdigitalWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + ", LOW )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "delay":
					Clipboard.SetText("\tdelay( " + Interaction.InputBox("Enter Delay Milliseconds for " + className, "Milliseconds", "500", -1, -1) + " )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "digitalRead":
					Clipboard.SetText("\tdigitalRead( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + " )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "analogRead":
					Clipboard.SetText("\tanalogRead( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + " )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "analogWrite":
					// Asks for the pin first, then the value, for example pin 13 and 128 give
					// "analogWrite( 13 , 128 );".
					Clipboard.SetText("\tanalogWrite( " + Interaction.InputBox("Enter Pin for " + className, "Pin Select", "13", -1, -1) + " , " + Interaction.InputBox("Enter Analog Value for " + className, "Analog Output", "128", -1, -1) + " )" + terminator + "\r\n");
					this.TextEditor.Paste();
					break;

				case "LCD":
					appendLiquidCrystalConstructor();
					break;

				case "STEPPER":
					appendStepperConstructor();
					break;

				case "New Arduino Template":
					// The class name comes from the editor's display name with ".java" removed, so
					// "Blink.java" yields "public class Blink". This template extends BelnonorDUO,
					// unlike CreateArduinoTemplate.
					string className_Renamed = getDisplayName();
					if ( className_Renamed.EndsWith( ".java" ) ) {
						className_Renamed = className_Renamed.Replace( ".java", "" );
					}
					Clipboard.SetText("\r\nimport solvaria.alriTor.boards.*; \r\n\r\n" + "public class " + className_Renamed + " extends BelnonorDUO{ \r\n\r\n" + "// The setup() method runs once, when the sketch starts  \r\n" + "public void setup(){   \r\n" + "\t\r\n// Your setup code goes here \r\n\r\n" + "}\r\n\r\n" + "// the loop() method runs over and over again, \r\n" + "// as long as the Arduino has power \r\n" + "public void loop(){\r\n" + "\r\n\t// Your loop code goes here \r\n\r\n" + "\t}\r\n" + "}\r\n");
					this.TextEditor.Paste();
					break;

				}

			} catch ( Exception ) {
			}

		}
	}
}
