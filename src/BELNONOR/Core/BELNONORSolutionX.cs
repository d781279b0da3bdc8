/*
 * An abstract solution holds a list of projects and a list of solution elements, and passes most
 * operations to every project in list order: saving, searching for sheets and components,
 * preference and language updates, and the debug and simulation commands. Building runs in phases:
 * all projects' globals first, then each project's runtime, then the current sheet's own runtime.
 * Launching and initialising likewise visit the projects before the current sheet. Saving writes
 * XML that names each project's design file relative to the solution directory, which falls back
 * to the app's temp directory until a root is set. Subclasses supply SaveAs, AddNode, Close and
 * the simulation status handling.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
    public abstract class BELNONORSolutionX : IDebugController, IDebugger, IopenVBBRTIStatusViewer
    {

        /// <summary>
        /// Appended to the solution folder's name to form the solution file name in SaveMe.
        /// </summary>
        public const string Extension = ".VSM";

        /// <summary>
        /// Several members lock on this list while iterating (sheet lookups, run, StopSim,
        /// IsLicensed), while others iterate without locking; replacing it through the Projects
        /// setter also replaces the lock object.
        /// </summary>
        private List<BELNONORProjectX> _Projects = new List<BELNONORProjectX>();
        /// <summary>
        /// Add appends to this without a null check, so a subclass must create it before any Add
        /// call; Dispose tolerates null.
        /// </summary>
        protected List<BELNONORSolutionElement> solutionElements;

        protected BELNONORProjectX theStartupProject;

        /// <summary>
        /// Null until SaveMe creates it, which is why DisplayName shows "New Solution" and
        /// SolutionVSM is null before the first save.
        /// </summary>
        protected Uri _solutionFile;
        /// <summary>
        /// Null means no chosen root: SolutionDirectory then reports the app temp directory, and
        /// Save goes to SaveAs.
        /// </summary>
        protected Uri __solutionRootDirectory;
        protected bool _isTemplate;

        /// <summary>
        /// Static and only ever incremented, so every solution instance shares the count: a first
        /// call with "Sheet" gives "Sheet1", the next gives "Sheet2".
        /// </summary>
        private static int uniqueNameIndex = 0;

        protected BELNONORDebugToolbarX ptyDebugToolbar;

        private IVBBApp BELNONORApp;

        public BELNONORSolutionX(IVBBApp BELNONORApp)
        {
            this.BELNONORApp = BELNONORApp;
        }

        private bool _disposed = false;

        /// <summary>
        /// The _disposed flag turns repeat calls into no-ops. Projects are disposed and cleared
        /// before the solution elements.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;

                foreach (var proj in _Projects)
                {
                    proj.Dispose();
                }

                _Projects.Clear();

                if (solutionElements != null)
                {
                    foreach (BELNONORSolutionElement solnElt in solutionElements)
                    {
                        solnElt.Dispose();
                    }

                    solutionElements.Clear();
                }
            }
        }

        public IVBBApp BELNONORAppInfo
        {
            get
            {
                return BELNONORApp;
            }
        }

        public List<BELNONORProjectX> Projects
        {
            get
            {
                return _Projects;
            }
            set
            {
                _Projects = value;
            }
        }


        /// <summary>
        /// A new file name is built when none exists yet, or when the toolkit reports that the
        /// current file does not match SolutionDirectory. The name is the folder name plus .VSM
        /// inside that directory, so C:\Work\Blinky\ gives C:\Work\Blinky\Blinky.VSM, and that path
        /// is added to the recently used list.
        /// </summary>
        public void SaveMe()
        {
            // If there isn't a solution file, create it
            if (_solutionFile == null || !BELNONORApp.PlatformToolkit.MatchDirectory(SolutionDirectory, _solutionFile))
            {
                _solutionFile = new Uri(SolutionDirectory, getFolderFromURI(SolutionDirectory) + BELNONORSolutionX.Extension);

                BELNONORApp.RecentlyUsed.Append(_solutionFile.LocalPath);
            }

            string vData = ToXml();
            // ToXml returns an empty string on failure, so this check keeps an empty document from
            // being written and raises an exception in its place.
            if (string.IsNullOrEmpty(vData))
            {
                throw new InvalidOperationException("The solution could not be converted to XML.");
            }
            BELNONORApp.PlatformToolkit.WriteStringToUri(_solutionFile, vData);
        }

        public string MakeRelativePath(Uri uri)
        {
            // Unescaping keeps characters such as spaces readable in the saved path instead of
            // leaving them percent-encoded.
            return Uri.UnescapeDataString(SolutionDirectory.MakeRelativeUri(uri).ToString());
        }

        public Uri SolutionVSM
        {
            get
            {
                return _solutionFile;
            }
        }

        /// <summary>
        /// Builds a BELNONORSolution root that carries the display name, an empty APP element, and
        /// a PROJECTS section with one PROJECT value per project, each holding that project's
        /// design file path relative to the solution directory. Any exception yields an empty
        /// string, which SaveMe treats as failure.
        /// </summary>
        public virtual string ToXml()
        {
            try
            {
                XMLBuilder theXml = new XMLBuilder("BELNONORSolution", "name=\"" + DisplayName + "\"");

                theXml.addXml("<APP />");

                theXml.push("PROJECTS");
                foreach (BELNONORProjectX theProj in _Projects)
                {
                    theXml.addAttribute("PROJECT", MakeRelativePath(theProj.DesignFile));
                }

                return theXml.GetXml();
            }
            catch (Exception exc)
            {
                exc.ToString();
                return "";
            }
        }

        /// <summary>
        /// AddNode runs first, so if the subclass throws, the child is not recorded in
        /// solutionElements.
        /// </summary>
        public void Add(BELNONORSolutionElement parent, BELNONORSolutionElement child)
        {
            AddNode(parent, child);
            this.solutionElements.Add(child);
        }

        public BELNONORProjectX StartUpProject
        {
            get
            {
                return theStartupProject;
            }
        }

        /// <summary>
        /// A path with no extension is treated as a folder and its own name is returned; otherwise
        /// the parent's name is returned. Both C:\Work\Blinky and C:\Work\Blinky\Blinky.VSM
        /// therefore give "Blinky".
        /// </summary>
        public static string getFolderFromURI(Uri directory)
        {
            System.IO.DirectoryInfo currentFileInfo = new System.IO.DirectoryInfo(directory.LocalPath);

            if (currentFileInfo.Extension == "")
            {
                return currentFileInfo.Name;
            }

            return currentFileInfo.Parent.Name;
        }

        public Uri SolutionDirectory
        {
            get
            {
                // Falling back to the temp directory gives an unsaved solution a base for relative
                // paths and for the file SaveMe creates.
                if (__solutionRootDirectory == null)
                {
                    return BELNONORApp.TempDirectory;
                }
                else
                {
                    return __solutionRootDirectory;
                }
            }
            set
            {
                if (value != null)
                {
                    string localPath = value.LocalPath;
                }

                __solutionRootDirectory = value;
            }
        }

        public string getUniqueNameHint(string BaseName)
        {
            uniqueNameIndex += 1;
            return BaseName + Convert.ToString(uniqueNameIndex);
        }

        public void UpdatePreferences()
        {
            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.UpdatePreferences();
            }
        }

        public bool Template
        {
            get
            {
                return _isTemplate;
            }
            set
            {
                _isTemplate = value;
            }
        }

        public List<IDXComponentCallback> FindComponentProperty(string SheetType, string PropertyName, string PropertyValue)
        {
            List<IDXComponentCallback> rList = new List<IDXComponentCallback>();
            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.FindComponentProperty(SheetType, PropertyName, PropertyValue, rList);
            }

            return rList;
        }

        public void Save()
        {
            // A template, or a solution with no chosen root, goes to the subclass's SaveAs and is
            // not written here. Otherwise the solution file is written first, then each project,
            // with the solution directory passed as both arguments.
            if (Template || __solutionRootDirectory == null)
            {
                SaveAs();
                return;
            }

            SaveMe();

            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.Save(SolutionDirectory, SolutionDirectory);
            }
        }

        public BELNONORDebugToolbarX DebugToolbar
        {
            get
            {
                return ptyDebugToolbar;
            }
        }

        public void Reload(string sheetType)
        {
            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.Reload(sheetType);
            }
        }

        /// <summary>
        /// Returns the first non-null default sheet in project order, or null when no project has
        /// one or the list is empty.
        /// </summary>
        public DesignSheet GetDefaultDesignSheet()
        {
            lock (_Projects)
            {
                foreach (BELNONORProjectX proj in _Projects)
                {
                    var defaultDesignSheet = proj.GetDefaultDesignSheet();

                    if ((defaultDesignSheet != null))
                    {
                        return defaultDesignSheet;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the first project's match, so when names are duplicated across projects the
        /// earlier project wins.
        /// </summary>
        public DesignSheet GetNamedDesignSheet(string name)
        {
            lock (_Projects)
            {
                foreach (BELNONORProjectX proj in _Projects)
                {
                    var namedDesignSheet = proj.GetNamedDesignSheet(name);

                    if ((namedDesignSheet != null))
                    {
                        return namedDesignSheet;
                    }
                }

                return null;
            }
        }

        public void stepOut()
        {
            // The stepping state is set before any project steps; stepInto and stepOver follow the
            // same order.
            BELNONORApp.State = BELNONORStates.BELNONOR_DEBUG_STEP;

            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.stepOut();
            }
        }

        public void stepInto()
        {
            BELNONORApp.State = BELNONORStates.BELNONOR_DEBUG_STEP;

            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.stepInto();
            }
        }

        public void stepOver()
        {
            BELNONORApp.State = BELNONORStates.BELNONOR_DEBUG_STEP;

            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.stepOver();
            }
        }

        /// <summary>
        /// The lock is held throughout, and the running state is set only after every project has
        /// started; pause sets its state after the projects too, but without locking.
        /// </summary>
        public void run()
        {
            lock (_Projects)
            {
                foreach (BELNONORProjectX proj in _Projects)
                {
                    proj.run();
                }

                BELNONORApp.State = BELNONORStates.BELNONOR_DEBUG_RUN;
            }
        }

        public void pause()
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.pause();
            }

            BELNONORApp.State = BELNONORStates.BELNONOR_DEBUG_PAUSE;
        }

        public void quit()
        {
        }

        public void restart()
        {
        }

        public void attach(IDebugee debugee, string name)
        {
            // Only a SourceProjectSheetX accepts a debuggee; a missing sheet or a sheet of another
            // type is ignored.
            var design = GetNamedDesignSheet(name);
            if (design is SourceProjectSheetX)
            {
                ((SourceProjectSheetX)design).AttachDebugee(debugee);
            }
        }

        public void notifyHalt(string name, string debuggeeMessage)
        {
            // The message is stored even when name is null or matches no source sheet; only a
            // matching SourceProjectSheetX is told to halt.
            debugMsg = debuggeeMessage;

            if (!(name == null))
            {
                var design = GetNamedDesignSheet(name);

                if (!(design == null) && design is SourceProjectSheetX)
                {
                    ((SourceProjectSheetX)design).notifyHalt();
                }
            }
        }

        public void PopulateApplications(List<string> list, string applicationType)
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.PopulateApplications(list, applicationType);
            }
        }

        public void InitialiseRuntime(DesignSheet currentDesign)
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.InitialiseRuntime(currentDesign);
            }

            // currentDesign is used without a null check, so callers must pass a real sheet;
            // projects are always initialised before it.
            currentDesign.InitialiseRuntime();
        }

        public void RefreshRuntimeNodes()
        {
        }

        /// <summary>
        /// Returns false for a null design, or at the first project or sheet whose build fails, and
        /// the remaining builds are then skipped. Globals for all projects are built before any
        /// project runtime. IsCurrentSheet is set on the shared info just before the current
        /// sheet's own build.
        /// </summary>
        public bool BuildRuntime(BuildInfo info, DesignSheet currentDesign)
        {
            if (currentDesign == null)
            {
                return false;
            }

            bool success = true;

            // Build the component globals
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.BuildGlobals();
            }

            // Build all the project uc's
            foreach (BELNONORProjectX proj in _Projects)
            {
                if (!proj.BuildRuntime(info, currentDesign))
                {
                    return false;
                }
            }

            info.IsCurrentSheet = true;
            if (!currentDesign.BuildRuntime(info))
            {
                return false;
            }

            return success;
        }

        public void UpdateLanguage()
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.UpdateLanguage();
            }
        }

        /// <summary>
        /// Uses the same order as InitialiseRuntime, projects first and then the current design,
        /// which must not be null.
        /// </summary>
        public void LaunchRuntime(DesignSheet currentDesign)
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.LaunchRuntime(this, currentDesign);
            }

            currentDesign.LaunchRuntime(this);
        }

        public void DisposeRuntime()
        {
            foreach (BELNONORProjectX proj in _Projects)
            {
                proj.DisposeRuntime();
            }
        }

        public void StopSim()
        {
            lock (_Projects)
            {
                foreach (BELNONORProjectX proj in _Projects)
                {
                    proj.StopSim();
                }
            }
        }

        public string DisplayName
        {
            get
            {
                // Named after the solution file's folder, for example "Blinky" for
                // .../Blinky/Blinky.VSM.
                if (_solutionFile == null)
                {
                    return "New Solution";
                }
                else
                {
                    return getFolderFromURI(_solutionFile);
                }
            }
        }

        /// <summary>
        /// True for a null or empty list; false as soon as any non-null project reports unlicensed.
        /// Null entries are skipped.
        /// </summary>
        public bool IsLicensed
        {
            get
            {
                if (_Projects == null)
                    return true;
                lock (_Projects)
                {
                    foreach (BELNONORProjectX p in _Projects)
                    {
                        if ((p != null) && !(p.IsLicensed))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        protected int TotalDesignSheets
        {
            get
            {
                // Sums Designs.Count over all projects, so it is zero when there are no projects.
                int totalDesigns = 0;

                foreach (BELNONORProjectX proj in _Projects)
                {
                    totalDesigns = totalDesigns + proj.Designs.Count;
                }

                return totalDesigns;
            }
        }

        /// <summary>
        /// Every project adds its matches to one shared list in project order; an empty list means
        /// nothing matched. FindComponent and FindType collect results the same way.
        /// </summary>
        public List<DesignSheet> FindSheetType(string SheetType)
        {
            List<DesignSheet> rList = new List<DesignSheet>();

            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.FindSheetType(SheetType, rList);
            }

            return rList;
        }

        public List<IDXComponentCallback> FindComponent(string SheetType, string Name)
        {
            List<IDXComponentCallback> rList = new List<IDXComponentCallback>();

            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.FindComponent(SheetType, Name, rList);
            }

            return rList;
        }

        public List<IDXComponentCallback> FindType(string SheetType, System.Type Name)
        {
            List<IDXComponentCallback> rList = new List<IDXComponentCallback>();
            foreach (BELNONORProjectX theProject in _Projects)
            {
                theProject.FindType(SheetType, Name, rList);
            }

            return rList;
        }

        /// <summary>
        /// Holds the last message passed to notifyHalt; starts empty.
        /// </summary>
        protected string debugMsg = "";

        public abstract void notifySimulationStatus(double simTime, double realTime);

        public abstract void SaveAs();

        public abstract void AddNode(BELNONORSolutionElement parent, BELNONORSolutionElement child);

        public abstract bool Close();
    }
}
