/*
 * Serves as the base for solution elements that belong to a project. The constructor hands the
 * project's app to the platform design-sheet base, or null when the project is null, and keeps the
 * project for the Project, Solution and extended-name accessors. Dispose runs the base first and
 * then drops the project, so Project and Solution return null afterwards. The debug-controller
 * methods are empty virtuals for subclasses to fill in.
 */
using System;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{

	public abstract class BELNONORSolutionElement : OpenBELNONOR.Platform.Windows.DesignSheets.PlatformDesignSheet, IDebugController
	{
		protected BELNONORProjectX theProject;
		public BELNONORSolutionElement(BELNONORProjectX project) : base(GETAPP(project))
		{
			theProject = project;
		}
		public override void Dispose()
		{
			base.Dispose();
			theProject = null;
		}
		private static IVBBApp GETAPP(BELNONORProjectX project)
		{
			if (project == null) return (null);
			return (project.BELNONORApp);
		}
		public override void SelectDesignIntoView()
		{
			BELNONORApp.SelectCurrentDesignSheet(this, null);
		}
		public String ProjectExtendedName { get { return ("[" + theProject.DisplayName + "]" + this.DisplayName); } }
		public BELNONORProjectX Project { get { return (theProject); } }
		public BELNONORSolutionX Solution { get { if (theProject == null) return (null); return (theProject.Solution); } }
		public void AddChild(BELNONORSolutionElement child) { Solution.Add(this, child); }
		public String GetKey { get { return Convert.ToString(GetHashCode()); } }

		//
		// Debug Interface
		//
		public virtual void stepInto()
		{

		}
		public virtual void stepOver()
		{

		}
		/// <summary>
		/// Explicit interface members forward to the public virtuals, so a subclass override also
		/// runs when the sheet is driven through IDebugController.
		/// </summary>
		void IDebugController.stepOut()
		{
			this.stepOut();
		}
		public virtual void stepOut()
		{

		}
		void IDebugController.stepOver()
		{
			this.stepOver();
		}
		public virtual void run()
		{

		}
		public virtual void pause()
		{

		}
		public virtual void quit()
		{

		}
		public virtual void restart()
		{

		}
	}
}
