using System;
using System.Windows.Forms;
using DebugViewer;
using Microsoft.VisualBasic.CompilerServices;
using solvaria.alriTor.boards;
using BELNONOR.Core;
using com.solvaria.interfaces;

namespace BELNONOR
{
	/// <summary>
	/// Serial monitor sheet: its standard output view shows program output, and text written
	/// through writeStdOut is fed to the running board's serial port.
	/// </summary>
	public class SerialMonitorDesignSheet : DesignSheet, IopenBELNONORExec
	{

		public SerialMonitorDesignSheet(BELNONORProjectX parent, Uri filename ) : base(parent) {

	    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

		 // A file that is missing or not valid XML leaves doc null, and the sheet is still built
		 // with an empty monitor.
		 try {
				doc.Load( filename.LocalPath );
		 }
		 catch ( Exception error) {
					doc = null;
		 }

		 this.DesignFile = filename;

			// Create a new empty editor pane
			toolbar = new ToolStrip();
				editor = new Panel();
				editor.Dock = DockStyle.Fill;


			theDebugViewer = new DebugViewer.DebugViewCtrl();
			theDebugViewer.Dock = DockStyle.Fill;

			messageView = new ErrorListView(null, "JAVA");
			this.stdOutputView = new StdOutputView( null , this  , null);

			// Add the built views
			theDebugViewer.ClearViews();
			theDebugViewer.attachView(this.messageView);

			theDebugViewer.attachView(this.stdOutputView);

			editor.Controls.Add(theDebugViewer);

			AddTitle(editor);
		}
    
		private Panel editor;
		private ToolStrip toolbar;
		private DebugViewer.DebugViewCtrl theDebugViewer = new DebugViewer.DebugViewCtrl();
		private string name;
		private DebugViewer.ErrorListView messageView;
		private DebugViewer.StdOutputView stdOutputView;
		private LornedexApp app;
		private IDataListener uart;

		public void attachApp(LornedexApp app) {
			this.app = app;
			this.uart = null;
		}

		public IopenBELNONORExec StandardOut {
			get {return this.stdOutputView;}
		}
 

		public override void LaunchRuntime(IDebugController master) {
			BELNONORApp.Exec.addStdOutListener(this.stdOutputView);
		}

		public override string getTreeImage {
			get {return "MON";}
		}

		public override string SheetType {
			get {return DESIGN_SHEET_TYPE_SERIAL_MON;}
		}


		public override int getDefaultViewSlot() {
			return 2 ;
		}


		public override Panel getEditor() {
			return editor;
		}

		public override Panel getRuntime() {
			return this.editor;
		}


		public override string Extension {
			get {return ".MON";}
		}

		/// <summary>
		/// Only the sheet type is saved; the snapShot flag is ignored and no monitor content is
		/// persisted.
		/// </summary>
		public override string ToXml(bool snapShot) {
			return "<DESIGN type=\"SerialMonitor\" > </DESIGN>";
		}

		public void clear() {
		}

		public void playTone(int frequency) {
		}
 

		public void writeStdOut(string out_Renamed) {
			if (out_Renamed != null && Operators.CompareString(out_Renamed, "", false) != 0) {
				// The serial port is looked up lazily on the first non-empty write and cached;
				// attachApp resets the cache to null so a newly attached app gets its own port.
				// Only a BelnonorDUO runnable (the sketch's board, Arduino among them) supplies a
				// port, so for any other app the text is silently dropped.
				if (this.uart == null && this.app.RunnableApp is BelnonorDUO) {
					BelnonorDUO localArduino = (BelnonorDUO) this.app.RunnableApp;
					this.uart = (IDataListener) localArduino.Serial.SerialPort;
				}
				if (this.uart != null) {
					// ASCII encoding turns each character outside 0-127 into "?", so "é" reaches
					// the board as the single byte 63. Each byte is delivered separately, in
					// order, as if typed on the serial line.
					byte[] arrayOfByte = System.Text.Encoding.ASCII.GetBytes(out_Renamed);
					for (int i = 0; i < arrayOfByte.Length; i++) {
						byte aChar = arrayOfByte[i];
						this.uart.dataArrived(aChar, null);
					}
				}
			}
		}

		public void writeSystemOut(string out_Renamed) {
		}


		public void writeSystemOut(int out_Renamed) {
		}


		public void writeWebResponse(string out_Renamed) {
		}

 

		/// <summary>
		/// What is typed into the monitor and sent goes to the attached app's serial port; with no
		/// app attached yet (no run) it is dropped.
		/// </summary>
		public void writeStdIn(string dataToRecieve) {
			if (this.app != null)
				writeStdOut(dataToRecieve);
		}

		public void addStdInListener(IopenBELNONORExec listener) { }

		public void addStdOutListener(IopenBELNONORExec listener) { }

		public void RemoveStdOutListener(IopenBELNONORExec listener) { }

	}
}
