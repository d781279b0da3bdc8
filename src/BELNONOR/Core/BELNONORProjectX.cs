using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
	/// <summary>
	/// A project of design sheets inside a solution, the counterpart of BELNONORSolutionX. It
	/// keeps its sheets in list order and forwards lookups, runtime builds and debug commands to
	/// each of them. The project file lists the sheets by their path relative to the project
	/// directory. Subclasses create a sheet from a file (AddDesign by Uri).
	/// </summary>
	public abstract class BELNONORProjectX : BELNONORSolutionElement
	{
		public const string ProjectExtension = ".SIM";

		private List<DesignSheet> _Designs = new List<DesignSheet>();
		private BELNONORSolutionX _solution;
		private String myKey;

		/// <summary>
		/// The project is the top of its own tree, so the element base gets no project and the
		/// app is set here.
		/// </summary>
		public BELNONORProjectX(IVBBApp BELNONORApp, BELNONORSolutionX solution) : base(null)
		{
			this.BELNONORApp = BELNONORApp;
			_solution = solution;
			if (BELNONORApp != null)
				myKey = BELNONORApp.CreateUniqueKey();
		}

		public abstract DesignSheet AddDesign(BELNONORSolutionX solution, BELNONORProjectX project, Uri file, DesignMods mods);

		public List<DesignSheet> Designs
		{
			get { return _Designs; }
		}

		public new BELNONORSolutionX Solution
		{
			get { return _solution; }
		}

		/// <summary>
		/// The project file's name without its extension; "New" while the project is unsaved.
		/// </summary>
		public String Name
		{
			get { return System.IO.Path.GetFileNameWithoutExtension(base.DisplayName); }
		}

		public override string DisplayName
		{
			get { return Name; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The folder of the project file, with a trailing separator; null while unsaved.
		/// </summary>
		public Uri ProjectDirectory
		{
			get
			{
				if (DesignFile == null)
					return null;
				return new Uri(DesignFile, ".");
			}
		}

		public override string getTreeImage
		{
			get { return "PRJ"; }
		}

		public override string Extension
		{
			get { return ProjectExtension; }
		}

		public override string Key
		{
			get { return myKey; }
		}

		/// <summary>
		/// Sheets are listed by their path relative to the project directory, in the style of the
		/// solution file.
		/// </summary>
		public override string ToXml(bool snapshot)
		{
			try
			{
				XMLBuilder theXml = new XMLBuilder("BELNONORProject", "name=\"" + Name + "\"");
				theXml.push("DESIGNS");
				foreach (DesignSheet design in _Designs)
				{
					theXml.addAttribute("DESIGN", MakeRelativePath(design.DesignFile));
				}
				return theXml.GetXml();
			}
			catch (Exception exc)
			{
				exc.ToString();
				return "";
			}
		}

		private string MakeRelativePath(Uri uri)
		{
			Uri dir = ProjectDirectory;
			if (dir == null || uri == null)
				return "";
			return Uri.UnescapeDataString(dir.MakeRelativeUri(uri).ToString());
		}

		public virtual void CreateNew()
		{
			DesignFile = null;
		}

		/// <summary>
		/// Reads the project file and adds each listed sheet, resolved against the project
		/// directory.
		/// </summary>
		public virtual void CreateFromFile(Uri file, DesignMods mods)
		{
			DesignFile = file;
			IopenBELNONORXmlDocument xml = BELNONORApp.PlatformToolkit.createXmlDocument(file);
			foreach (IopenBELNONORXmlNode designXml in xml.DocumentElement.SelectNodes("//DESIGN"))
			{
				if (designXml.FirstChild == null)
					continue;
				AddDesign(_solution, this, new Uri(ProjectDirectory, designXml.FirstChild.Value.Replace("%20", " ")), mods);
			}
			if (theTreeNode != null)
				theTreeNode.Text = DisplayName;
		}

		public virtual void PostLoad()
		{
			foreach (DesignSheet design in _Designs.ToArray())
			{
				design.PostLoad();
			}
		}

		/// <summary>
		/// Lists the sheet and places it in the solution tree under this project.
		/// </summary>
		public virtual void Add(DesignSheet design)
		{
			_Designs.Add(design);
			if (_solution != null)
				_solution.Add(this, design);
		}

		public virtual void AddDesign(DesignSheet design)
		{
			Add(design);
		}

		public virtual void RemoveDesign(DesignSheet design)
		{
			_Designs.Remove(design);
		}

		/// <summary>
		/// The project file goes into the solution directory under the solution's folder name
		/// when it has no file yet, or on Save As (the two directories differ) when its file is
		/// elsewhere; sheets that name the old project follow the new name. Each sheet is then
		/// saved into the project's directory, and the project file last.
		/// </summary>
		public virtual void Save(Uri solutionDirectory, Uri previousSolutionDirectory)
		{
			string oldName = Name;
			if (DesignFile == null || solutionDirectory != previousSolutionDirectory && !BELNONORApp.PlatformToolkit.MatchDirectory(solutionDirectory, DesignFile))
			{
				DesignFile = new Uri(solutionDirectory, BELNONORSolutionX.getFolderFromURI(solutionDirectory) + Extension);
				if (theTreeNode != null)
					theTreeNode.Text = DisplayName;
			}
			string newName = Name;
			foreach (DesignSheet design in _Designs)
			{
				if (!newName.Equals(oldName))
					design.updateNewProjectPointers(newName, oldName);
				design.Save(ProjectDirectory);
			}
			BELNONORApp.PlatformToolkit.WriteStringToUri(DesignFile, ToXml(false));
		}

		/// <summary>
		/// Sheets of the given type read their files again.
		/// </summary>
		public virtual void Reload(string sheetType)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == sheetType && design.DesignFile != null && BELNONORApp.PlatformToolkit.FileExists(design.DesignFile.LocalPath))
					design.Reload(BELNONORApp.PlatformToolkit.createXmlDocument(design.DesignFile));
			}
		}

		/// <summary>
		/// The project counts as changed when its own file or any sheet differs from disk.
		/// </summary>
		public new bool IsChanged()
		{
			bool changed = base.IsChanged;
			foreach (DesignSheet design in _Designs)
			{
				changed = changed | design.IsChanged;
			}
			return changed;
		}

		public virtual DesignSheet GetDefaultDesignSheet()
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == DesignSheet.DESIGN_SHEET_TYPE_BREADBOARD)
					return design;
			}
			if (_Designs.Count > 0)
				return _Designs[0];
			return null;
		}

		/// <summary>
		/// Sheets are named "[project]sheet", as ProjectExtendedName gives them.
		/// </summary>
		public virtual DesignSheet GetNamedDesignSheet(string name)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.ProjectExtendedName == name)
					return design;
			}
			return null;
		}

		public void FindSheetType(string SheetType, List<DesignSheet> results)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == SheetType)
					results.Add(design);
			}
		}

		public void FindComponent(string SheetType, string Name, List<IDXComponentCallback> results)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == SheetType)
					design.FindComponent(Name, results);
			}
		}

		public void FindComponentProperty(string SheetType, string PropertyName, string PropertyValue, List<IDXComponentCallback> results)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == SheetType)
					design.FindComponentProperty(PropertyName, PropertyValue, results);
			}
		}

		public void FindType(string SheetType, System.Type componentType, List<IDXComponentCallback> results)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.SheetType == SheetType)
					design.FindType(componentType, results);
			}
		}

		public void UpdatePreferences()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.UpdatePreferences();
			}
		}

		public void UpdateLanguage()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.UpdateLanguage();
			}
		}

		/// <summary>
		/// Adds the names of the sheets whose tree image is the application type (e.g. "MCH").
		/// </summary>
		public void PopulateApplications(List<string> list, string applicationType)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design.getTreeImage == applicationType)
					list.Add(design.ProjectExtendedName);
			}
		}

		public virtual bool IsLicensed
		{
			get
			{
				foreach (DesignSheet design in _Designs)
				{
					if (!design.IsLicensed)
						return false;
				}
				return true;
			}
		}

		public void updateSourceProjectPointers(string newSrcProjectName, string oldSrcProjectName)
		{
			foreach (DesignSheet design in _Designs)
			{
				design.updateSourceProjectPointers(newSrcProjectName, oldSrcProjectName);
			}
		}

		//
		// Runtime: the current design is handled by the solution after the projects.
		//
		public void InitialiseRuntime(DesignSheet currentDesign)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design != currentDesign)
					design.InitialiseRuntime();
			}
		}

		public void BuildGlobals()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.allocateGlobals();
			}
		}

		public bool BuildRuntime(BuildInfo info, DesignSheet currentDesign)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design != currentDesign)
				{
					if (!design.BuildRuntime(info))
						return false;
				}
			}
			return true;
		}

		public void LaunchRuntime(IDebugController master, DesignSheet currentDesign)
		{
			foreach (DesignSheet design in _Designs)
			{
				if (design != currentDesign)
					design.LaunchRuntime(master);
			}
		}

		public void DisposeRuntime()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.DisposeRuntime();
			}
		}

		public void StopSim()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.StopSim();
			}
		}

		public override void run()
		{
			foreach (DesignSheet design in _Designs)
				design.run();
		}

		public override void pause()
		{
			foreach (DesignSheet design in _Designs)
				design.pause();
		}

		public override void stepInto()
		{
			foreach (DesignSheet design in _Designs)
				design.stepInto();
		}

		public override void stepOver()
		{
			foreach (DesignSheet design in _Designs)
				design.stepOver();
		}

		public override void stepOut()
		{
			foreach (DesignSheet design in _Designs)
				design.stepOut();
		}

		public override void Close()
		{
			foreach (DesignSheet design in _Designs)
			{
				design.Close();
			}
			_Designs.Clear();
		}

		/// <summary>
		/// The solution disposes the sheets it tracks; the project only lets go of its list.
		/// </summary>
		public override void Dispose()
		{
			_Designs.Clear();
			base.Dispose();
		}
	}
}
