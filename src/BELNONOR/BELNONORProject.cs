using System;
using BELNONOR.Core;
using BELNONOR.SheetEditors.Instruments;
using com.solvaria.interfaces;

namespace BELNONOR
{
	/// <summary>
	/// The desktop project (.SIM): it makes the sheet that a file's extension names.
	/// </summary>
	public class BELNONORProject : BELNONORProjectX
	{
		public BELNONORProject(IVBBApp BELNONORApp, BELNONORSolutionX solution) : base(BELNONORApp, solution)
		{
		}

		/// <summary>
		/// The sheet type follows the file's extension; an unknown extension adds nothing and
		/// gives null. Breadboards load their file here; the other sheets read it in their
		/// constructors.
		/// </summary>
		public override DesignSheet AddDesign(BELNONORSolutionX solution, BELNONORProjectX project, Uri file, DesignMods mods)
		{
			DesignSheet design = null;
			string ext = System.IO.Path.GetExtension(file.LocalPath).ToUpper();
			switch (ext)
			{
				case ".BELNONOR":
					{
						BreadboardSheetWindowsDesktop belnonor = new BreadboardSheetWindowsDesktop(project, file);
						belnonor.Load(BELNONORApp, mods);
						design = belnonor;
					}
					break;
				case ".DIA":
					{
						PinDiagramSheet diagram = new PinDiagramSheet(project, file);
						diagram.Load(BELNONORApp, mods);
						design = diagram;
					}
					break;
				case ".SRC":
					design = new SourceProjectSheet(project, file);
					break;
				case ".MCH":
					design = new MicrochipCodeGen(project, file);
					break;
				case ".MUV":
					design = new LornedexCodeGen(project, file);
					break;
				case ".MON":
					design = new SerialMonitorDesignSheet(project, file);
					break;
				case ".NET":
					design = new NetlistDesignSheet(project, file);
					break;
				case ".TXN":
					design = new NotesDesignSheet(project, file);
					break;
				case ".VLI":
					design = new VirtualInstrument(project, file);
					break;
				case ".VLG":
					design = new PinTraceLogger(project, file);
					break;
				case ".XML":
					design = new XMLDesignSheet(project, file);
					break;
				case ".RES":
					design = new AndroidResourcesDesignSheet(project, file);
					break;
			}
			if (design != null)
				project.Add(design);
			return design;
		}
	}
}
