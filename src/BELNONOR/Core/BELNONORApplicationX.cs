/*
 * Provides the abstract application base that the host derives from, wiring a platform toolkit,
 * options and a license manager and tracking the open solution, the current design sheet and the
 * run state. The constructor calls the abstract factories in a fixed order: toolkit, then options,
 * then a license manager built with that toolkit. Edit commands and property queries are forwarded
 * to the current design sheet or solution. License strings and tokens come from the license
 * manager's current provider. References are built only when ReloadReferences is called, and
 * subclasses supply the toolkit, exec, options, view manager and file access.
 */
using System;
using System.Collections.Generic;
using BELNONOR.CLOUD.Azure;
using com.solvaria.interfaces;
using com.solvaria.messages;
using com.solvaria.parameters;
using com.solvaria.exceptions;
using System.IO;
using BELNONOR.Core.References;

namespace BELNONOR.Core
{
    /// <summary>
    /// Subclasses supply every abstract factory and property; the base stores shared state and
    /// forwards commands.
    /// </summary>
    public abstract class BELNONORApplicationX : IVBBApp
    {

        /// <summary>
        /// Values held by State; isRunning treats both the run and suspended values as running.
        /// </summary>
        public const int STATE_CLOSED = 0;
        public const int STATE_DESIGN = 1;
        public const int STATE_RUN = 2;
        public const int STATE_SUSPENDED = 3;

        public LogonAPI Logon { get; set; }
        /// <summary>
        /// Static, so every instance shares one toolkit. Each constructor run replaces it with what
        /// that instance's CreatePlatformToolkit returns, and PlatformToolkit reads it.
        /// </summary>
        protected static IPlatformToolkit toolkit;

        protected ReferenceManagerX _References;



        /// <summary>
        /// The abstract factories run from the base constructor, so derived overrides execute
        /// before the derived constructor body and must not rely on fields that body sets. The
        /// toolkit is created first because the license manager is built with it.
        /// </summary>
        public BELNONORApplicationX()
        {
            toolkit = CreatePlatformToolkit();

            theOptions = CreateOptions();

            _licenseManagerBELNONOR = new LicenseManagerBELNONOR(toolkit);
        }

        /// <summary>
        /// Disposes the previous manager before building and loading a fresh one. Until the first
        /// call, References is null, so LibraryXmlDocs would throw.
        /// </summary>
        public void ReloadReferences()
        {
            if (_References != null)
                _References.Dispose();
            _References = CreateReferenceManager();
            _References.LoadReferences();
        }

        public LicenseManagerBELNONOR LicenseManager
        {
            get
            {
                return _licenseManagerBELNONOR;
            }
        }

        public virtual Uri TempDirectory
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This and the edit commands below forward to the current design sheet and do nothing when
        /// no sheet is selected.
        /// </summary>
        public virtual void Delete()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.Delete();
        }

        public virtual void Redo()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.Redo();
        }

        public virtual void Cut()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.Cut();
        }

        public virtual void Copy()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.Copy();
        }

        public virtual void Paste()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.Paste();
        }

        public void SelectAll()
        {
            if (_CurrentDesignSheet != null)
                _CurrentDesignSheet.SelectAll();
        }

        /// <summary>
        /// There is no null check, so CurrentSolution must be set or this throws a
        /// NullReferenceException.
        /// </summary>
        public void PopulateApplications(List<string> list, string applicationType)
        {
            CurrentSolution.PopulateApplications(list, applicationType);
        }

        /// <summary>
        /// CurrentDesign must be set or this throws a NullReferenceException.
        /// </summary>
        public void UpdatePropertyValues(List<string> propertyValues)
        {
            CurrentDesign.UpdatePropertyValues(propertyValues);
        }

        /// <summary>
        /// Returns the toolkit's backup result for the solution directory, or an empty string when
        /// no solution is open.
        /// </summary>
        public string BackupSolution()
        {
            if (CurrentSolution != null)
            {
                return PlatformToolkit.BackupDirectory(CurrentSolution.SolutionDirectory);
            }
            return "";
        }

        /// <summary>
        /// Opens the restored solution only when the toolkit returns a directory. A null result
        /// leaves the current solution as it was.
        /// </summary>
        public void RestoreSolution(Uri dir, string backup)
        {
            Uri restoredTo = PlatformToolkit.RestoreDirectory(dir, backup);
            if (restoredTo != null)
            {
                OpenSolution(restoredTo);
            }
        }

        /// <summary>
        /// Any exception from the sheet is swallowed, so names may be left partly filled and the
        /// caller sees no error.
        /// </summary>
        public void PopulateMatchingComponentProperty(List<string> names, string component, string propertyname)
        {
            try
            {
                if (_CurrentDesignSheet != null)
                    _CurrentDesignSheet.PopulateMatchingComponentProperty(names, component, propertyname);
            }
            catch (Exception)
            {
            }
        }


        protected LicenseManagerBELNONOR _licenseManagerBELNONOR;



        public DesignSheet CurrentDesign
        {
            get { return _CurrentDesignSheet; }
            set { _CurrentDesignSheet = value; }
        }

        public DesignSheet LaunchDesign
        {
            get { return _LaunchingDesignSheet; }
            set { _LaunchingDesignSheet = value; }
        }




        protected DesignSheet _CurrentDesignSheet;
        protected DesignSheet _LaunchingDesignSheet;
        protected DesignSheet previousRunnableDesign = null;

        public abstract IPlatformToolkit CreatePlatformToolkit();

        public virtual int State
        {
            get
            {
                return theCurrentState;
            }
            set
            {
                theCurrentState = value;
            }
        }

        public abstract IopenBELNONORExec CreateExec();

        public abstract IVBBOptions CreateOptions();

        public abstract ReferenceManagerX CreateReferenceManager();

        protected BELNONORSolutionX theBELNONORSolution;

        /// <summary>
        /// Shared by all instances and advanced only by CreateUniqueKey.
        /// </summary>
        protected static int myKeyCounter = 0;

        public abstract ViewManagerX ViewManager
        {
            get;
        }

        public BELNONORSolutionX CurrentSolution
        {
            get
            {
                return theBELNONORSolution;
            }
            set
            {
                theBELNONORSolution = value;
            }
        }

        public abstract IRecentlyUsed RecentlyUsed { get; }

        public abstract bool IsBelnonor4Arduino { get; }

        protected int theCurrentState;

        public abstract string AppPath
        {
            get;
        }

        /// <summary>
        /// True for STATE_RUN (2) or STATE_SUSPENDED (3). The closed and design states count as not
        /// running.
        /// </summary>
        public bool isRunning
        {
            get
            {
                return State == BELNONORApplicationX.STATE_RUN || State == BELNONORApplicationX.STATE_SUSPENDED;
            }
        }

        /// <summary>
        /// Increments the shared static counter before formatting, so the first key is "1key", then
        /// "2key". Keys stay distinct only while the counter lives, since it starts again at zero.
        /// </summary>
        public string CreateUniqueKey()
        {
            myKeyCounter = myKeyCounter + 1;
            return Convert.ToString(myKeyCounter) + @"key";
        }
        #region IApp Members

        public abstract string readFileAsString(string filename);

        /// <summary>
        /// Calls CreateExec on every read, so each access gets whatever the factory returns rather
        /// than a stored instance.
        /// </summary>
        public IopenBELNONORExec Exec
        {
            get
            {
                return CreateExec();
            }
        }

        private IVBBOptions theOptions;

        public IVBBOptions Options
        {
            get
            {
                return theOptions;
            }
        }

        public IPlatformToolkit PlatformToolkit
        {
            get
            {
                return toolkit;
            }
        }

        public IReferences References
        {
            get
            {
                return _References;
            }
        }

        public abstract void SelectCurrentDesignSheet(object o, object parent);

        /// <summary>
        /// Depends on ReloadReferences having run, since References is null before that.
        /// </summary>
        public List<IopenBELNONORXmlDocument> LibraryXmlDocs
        {
            get
            {
                return this.References.GetLibraryXmlDocs();
            }
        }

        /// <summary>
        /// Issuing awards does nothing, and IsAwarded reports every award as granted.
        /// </summary>
        public void IssueAward(AwardAction award)
        {
        }

        public void IssueAwardSpecial(string award)
        {
        }

        public bool IsAwarded(AwardAction award)
        {
            return true;
        }

        /// <summary>
        /// Reads null when no solution is open. A set is ignored in that case.
        /// </summary>
        public Uri SolutionDirectory
        {
            get
            {
                if (theBELNONORSolution == null)
                    return null;
                return theBELNONORSolution.SolutionDirectory;
            }
            set
            {
                if (theBELNONORSolution != null)
                {
                    theBELNONORSolution.SolutionDirectory = value;

                    // double-check that the URI is pristine
                    string dir = value.LocalPath;
                    // A non-empty local path must end with the platform directory separator: a
                    // path ending in a separator passes, and one ending in a folder name throws.
                    // The solution already holds the new value when this throws, and a null value
                    // fails on LocalPath after being stored.
                    if (dir.Length > 0 && dir[dir.Length - 1] != Path.DirectorySeparatorChar)
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Both properties read the license manager's current provider, which is resolved lazily.
        /// If no provider can be resolved, access throws.
        /// </summary>
        public virtual string Licenses
        {
            get
            {
                return LicenseManager.CurrentLicenseProvider.LicensesCSV;
            }
        }

        public virtual string Token
        {
            get
            {
                return LicenseManager.CurrentLicenseProvider.Token;
            }
        }

        public abstract void OpenSolution(Uri solution);

        public abstract bool IsStaticAnalysisEnabled
        {
            get;
            set;
        }

        public abstract bool IsUniversalBELNONOREnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The activation result is kept inside the license manager; nothing is returned here.
        /// </summary>
        public virtual void ActivateLicenses()
        {
            LicenseManager.ActivateLicenses();
        }

        public abstract ILicenseProvider GetLicenseProvider(string feature);

        public abstract bool IsFeatureLicensed(string feature);

        public abstract Dictionary<string, IRuntimeProperty> RuntimeProperties { get; }

        #endregion

        #region IApp Members


        public abstract void SendToast(ConsoleMessage message);

        #endregion

        #region IApp Members

        public abstract string AccessToken { get; }

        #endregion

        #region IBuilder Members

        public abstract string Build(IDXComponentCallback component);

        #endregion

    }
}
