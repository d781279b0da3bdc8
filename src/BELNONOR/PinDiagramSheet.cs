/*
 * Provides a breadboard-style design sheet for pin diagrams, saved with the ".DIA" extension. It
 * sets up its own toolbar, uses the CDK.xml widget library and accepts dropped SVG or XML files as
 * graphic elements. Diagram queries go through a BreadboardQuery built over the sheet's design
 * graph, and SVG export is delegated to the graphic state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using BELNONOR.Core;
using com.solvaria.interfaces;

namespace BELNONOR
{

	public class PinDiagramSheet : BreadboardSheetWindowsDesktop {

		public PinDiagramSheet( BELNONORProjectX parent , Uri filename ) : base( parent , filename  ) {
		}

		/// <summary>
		/// Combines the toolbar option flags into one bit mask with OR, so the order of the lines
		/// does not matter, and asks the graphic for a toolbar with those options.
		/// </summary>
		public override ToolStrip createToolbar() {
			int tb = 0 ;
			tb |= 1024 ;
			tb |= 131072 ;
			tb |= 1 ;
			tb |= 2 ;
			tb |= 4 ;
			tb |= 16 ;
			tb |= 32 ;
			tb |= 128 ;
			tb |= 256 ;
			tb |= 512 ;
			tb |= 262144 ;
			tb |= 16384 ;
			tb |= 32768 ;
			tb |= 64 ;
			tb |= 524288 ;
			tb |= 1048576 ;
			return dxGraphic.Toolbar( tb ) ;
		}

		public BreadboardQuery Query {
			// A new query object is built on each access, so it holds no state between calls.
			get { return new BreadboardQuery( this.BELNONORApp , this.bdg ); }
		}
  
		protected override string WidgeLibrary {
			get { return "CDK.xml"; }
		}

		protected override void DragDropFiles( object sender, DragEventArgs e) {
			string[] fileslist = (string[]) e.Data.GetData( DataFormats.FileDrop ) ;

			foreach (string inputfile in fileslist) {

				// "|" binds tighter than "&&", so a file must exist and end in .SVG or .XML in any
				// letter case. Other dropped files are skipped.
				if( File.Exists( inputfile ) &&
						inputfile.ToUpper().EndsWith(".SVG") | 
						inputfile.ToUpper().EndsWith(".XML")  ) {

					// The resource template has its @SVG placeholder replaced by the dropped
					// file's path, and the result is pasted as XML into the design. Marking the
					// state dirty flags the sheet as changed.
					string designTemplate = BELNONORApp.PlatformToolkit.GetStringResource( "SVGElt.XML" ) ;
					designTemplate = designTemplate.Replace("@SVG" , inputfile  ) ;
 					bdg.pasteXML( designTemplate );
					dxGraphic.State.Dirty();

				}

			}
		}

		public override string SheetType {
			get { return DESIGN_SHEET_TYPE_PINDIAGRAM ; }
		}

		public Dictionary<IDXComponentCallback, IDXComponentCallback> FindPinDiagramMembers() {
			return this.Query.FindPinDiagramMembers();
		}

		public override string getPinDiagramSVG(Dictionary<IDXComponentCallback,IDXComponentCallback> frame , double scale , IPoint origin) {
			// Create diagram in page space
			return dxGraphic.State.exportPinDiagram(frame ,scale , origin) ;
		}

		public override string Extension { get { return ".DIA"; } }

		public override string getTreeImage {
			get { return "SCH" ; }
		}

		public override IPoint getOrigin() {
	     return Query.getOrigin();
		}

		/// <summary>
		/// Copies the raw UTF-16 code units of the string. Strings.Len of a Char is 2, so "AB"
		/// gives 4 bytes.
		/// </summary>
		public static byte[] GetBytes(string str) {
			int len = str.Length;
			char ch;
			ch = default(char);
			byte[] bytes = new byte[len * Strings.Len(ch)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		public void Publish() {
		}

	}
}
