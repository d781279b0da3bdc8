/*
 * Holds the settings for one game perspective: its working directory, configuration properties,
 * view options and training-level progress. All of these are kept in the Visual Basic application
 * settings under "BELNONOR.NET"/"Perspectives". The full constructor loads the unlocked training
 * level and the working directory, and creates that directory. setProperties merges stored
 * configuration XML into the supplied properties, and save writes them back under the same key. A
 * mission success or failure notification starts one background thread, which stops the simulation
 * and may unlock the next level; StartSim re-arms this for the next run.
 */
namespace BELNONOR
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Drawing;
    using System.Threading;
    
    public class BELNONORPerspective : com.solvaria.interfaces.IGameControl
    {
        private string theName;
        private string solutionBMP;
        private string ptyDefaultRobot;
        private string theWatermark;
        private string theTreeIcon;
        private string theworkingDirectory;
        private string theSkin;
        /// <summary>
        /// Number of views, returned unchanged by DefaultViews.
        /// </summary>
        private int theViewCount;
        private BELNONOR.Core.Properties theProperties;
        private string propertiesXML;
        private string theViewGroup;
        /// <summary>
        /// Highest level that finishing a mission can unlock; stopThread stops incrementing once
        /// currentUnlockedLevel reaches it.
        /// </summary>
        public const int MAX_LEVEL = 10;
        public PerspectiveGroup group;
        /// <summary>
        /// An empty string means no directory has been chosen, so DefaultDirectory falls back to
        /// the working directory.
        /// </summary>
        private string lastDirectory;
        /// <summary>
        /// Set by the first mission notification so that later notifications in the same run start
        /// no more stop threads; cleared by StartSim.
        /// </summary>
        private bool stopping;
        /// <summary>
        /// Outcome of the latest notification, read later by stopThread on its own thread.
        /// </summary>
        private bool success;
        /// <summary>
        /// Highest training level the player may use; stored under the "TrainingLevel" setting.
        /// </summary>
        private int currentUnlockedLevel;
        /// <summary>
        /// Set from the viewSolution argument of TrainingMode; exposed through both
        /// TrainingSolutionView and DesignTimeProjectManagment.
        /// </summary>
        private bool trainingProjectManagementMode;
        /// <summary>
        /// When true, SupportsSave reports false.
        /// </summary>
        private bool trainingMode_;

        /// <summary>
        /// Reads no settings, so the working directory, skin, view count and properties stay unset
        /// and the level stays 0 until assigned.
        /// </summary>
        public BELNONORPerspective(string name, string treeIcon)
            : base()
        {
            this.lastDirectory = "";
            this.trainingProjectManagementMode = true;
            this.trainingMode_ = false;
            this.theName = name;
            this.theTreeIcon = treeIcon;
        }

        public void TrainingMode(bool mode, bool viewSolution)
        {
            this.trainingMode_ = mode;
            this.trainingProjectManagementMode = viewSolution;
        }

        public bool TrainingSolutionView
        {
            get
            {
                return this.trainingProjectManagementMode;
            }
        }

        /// <summary>
        /// Loads the persisted state for this perspective; the name given here also forms the
        /// setting keys for the directory and the configuration.
        /// </summary>
        public BELNONORPerspective(string name, string solnBMp, string watermark, string treeIcon, string defaultRobot, string defaultWorkingDirectory, string skinDocument, int viewCount)
            : base()
        {
            this.lastDirectory = "";
            this.trainingProjectManagementMode = true;
            this.trainingMode_ = false;
            this.solutionBMP = solnBMp;
            this.ptyDefaultRobot = defaultRobot;
            this.theWatermark = watermark;
            this.theName = name;
            this.theTreeIcon = treeIcon;
            this.theSkin = skinDocument;
            this.theViewCount = viewCount;
            // The default of "1" gives a first run level 1; a stored value that is not an integer
            // makes int.Parse throw here.
            this.currentUnlockedLevel = int.Parse(Interaction.GetSetting("BELNONOR.NET", "Perspectives", "TrainingLevel", "1"));
            // Makes ViewGroup return "Level0" instead of falling back to the perspective name.
            this.ViewGroup = "Level0";
            // The key name + "directory" is the one the DefaultSolutionDirectory_ setter writes;
            // without a stored value the path is USERPROFILE, a backslash, defaultWorkingDirectory
            // and a trailing backslash.
            this.theworkingDirectory = Interaction.GetSetting("BELNONOR.NET", "Perspectives", name + "directory", Environment.GetEnvironmentVariable("USERPROFILE") + "\\" + defaultWorkingDirectory + "\\");
            if (!Microsoft.VisualBasic.FileIO.FileSystem.FileExists(this.theworkingDirectory))
            {
                try
                {
                    Microsoft.VisualBasic.FileIO.FileSystem.CreateDirectory(this.theworkingDirectory);
                }
                catch (Exception exception1)
                {
                    // A failure to create the directory is discarded, so construction still
                    // completes with the configured path.
                    ProjectData.SetProjectError(exception1);
                    Exception exception = exception1;
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Re-arms showMessage so that the next mission result of this run can start a stop thread.
        /// </summary>
        public virtual void StartSim()
        {
            this.stopping = false;
        }

        public virtual bool DesignTimeToolboxVisible
        {
            get
            {
                return true;
            }
        }

        public virtual bool DesignTimeProjectManagment
        {
            get
            {
                return this.trainingProjectManagementMode;
            }
        }

        public virtual bool SupportsSave
        {
            get
            {
                return (this.trainingMode_ != true);
            }
        }

        public virtual int DefaultViewPanel
        {
            get
            {
                return 0;
            }
        }

        public virtual bool SupportsProgramming
        {
            get
            {
                return true;
            }
        }

        public string ViewGroup
        {
            get
            {
                string theName;
                // A null group falls back to Name; setting null restores that fallback.
                if (this.theViewGroup == null)
                {
                    theName = this.Name;
                }
                else
                {
                    theName = this.theViewGroup;
                }
                return theName;
            }
            set
            {
                this.theViewGroup = value;
            }
        }

        /// <summary>
        /// On success theProperties ends as props, after props has taken the stored values; on any
        /// exception it is still props, set before the try.
        /// </summary>
        public void setProperties(BELNONOR.Core.Properties props, com.solvaria.interfaces.IPlatformToolkit toolkit)
        {
            string xml = "";
            this.theProperties = props;
            try
            {
                // The current values serve as the default, so with no stored setting the rebuilt
                // properties carry the same values as props.
                string xml1 = props.xml(0);
                xml = Interaction.GetSetting("BELNONOR.NET", "Perspectives", this.Name + "configuration", xml1);
                this.theProperties = new BELNONOR.Core.Properties(BELNONORCore.BELNONORApp, xml, toolkit);
                props.overrideValues(this.theProperties, false);
                this.theProperties = props;
            }
            catch (Exception exception1)
            {
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                // Shows the XML that was read, or an empty string if the failure came before the
                // read.
                Interaction.MsgBox("Error loading perspective configuration - " + xml, MsgBoxStyle.Critical, "Configuration");
                ProjectData.ClearProjectError();
            }
        }

        public void save()
        {
            // Saves under the "configuration" key, which setProperties reads.
            Interaction.SaveSetting("BELNONOR.NET", "Perspectives", this.Name + "configuration", this.theProperties.xml(0));
        }

        public com.solvaria.interfaces.IopenNorroTo Properties
        {
            get
            {
                return this.theProperties;
            }
        }

        public int DefaultViews
        {
            get
            {
                return this.theViewCount;
            }
        }

        public string SkinDoc
        {
            get
            {
                return this.theSkin;
            }
        }

        public virtual void UpdateAction()
        {
        }

        /// <summary>
        /// Takes the last path segment of DefaultDirectory: for "C:\work\Robots\" the trailing
        /// separator is removed and the text after the last backslash gives "Robots". A path with
        /// no separator gives -1 + 1 = 0, so the whole string is returned.
        /// </summary>
        public string DefaultSolutionName
        {
            get
            {
                string str = this.DefaultDirectory;
                if (str.EndsWith("\\") | str.EndsWith("/"))
                {
                    str = str.Substring(0, str.Length - 1);
                }
                int num = Math.Max(str.LastIndexOf("/"), str.LastIndexOf("\\"));
                return str.Substring(num + 1);
            }
        }

        /// <summary>
        /// Returns a directory set through this setter; while that value is empty, returns the
        /// working directory without its trailing separator.
        /// </summary>
        public string DefaultDirectory
        {
            get
            {
                string defaultSolutionDirectory_;
                if (Operators.CompareString(this.lastDirectory, "", false) == 0)
                {
                    defaultSolutionDirectory_ = this.DefaultSolutionDirectory_;
                }
                else
                {
                    defaultSolutionDirectory_ = this.lastDirectory;
                }
                return defaultSolutionDirectory_;
            }
            set
            {
                this.lastDirectory = value;
            }
        }

        public string DefaultSolutionDirectory_
        {
            get
            {
                string theDirectory = this.theworkingDirectory;
                // Only one trailing separator is removed, so "dir\\" becomes "dir\".
                if (theDirectory.EndsWith("/") | theDirectory.EndsWith("\\"))
                {
                    theDirectory = theDirectory.Substring(0, theDirectory.Length - 1);
                }
                else
                {
                    theDirectory = this.theworkingDirectory;
                }
                return theDirectory;
            }
            // Changing the working directory also clears the chosen directory, so DefaultDirectory
            // follows the new value; the value is persisted for the next construction.
            set
            {
                this.theworkingDirectory = value;
                this.lastDirectory = "";
                Interaction.SaveSetting("BELNONOR.NET", "Perspectives", this.Name + "directory", value);
            }
        }

        public string Name
        {
            get
            {
                return this.theName;
            }
        }

        /// <summary>
        /// Prefixes the group name when a group is assigned, for example "Group/Name".
        /// </summary>
        public string UniqueName
        {
            get
            {
                string theName;
                if (this.group == null)
                {
                    theName = this.theName;
                }
                else
                {
                    theName = this.group.Name + "/" + this.theName;
                }
                return theName;
            }
        }

        public Image WaterMark()
        {
            return BELNONORCore.getEmbeddedBitmap(this.theWatermark);
        }

        public Image TreeIcon()
        {
            return BELNONORCore.getEmbeddedBitmap(this.theTreeIcon);
        }

        public string SolutionBitmap()
        {
            return this.solutionBMP;
        }

        public string DefaultRobot
        {
            get
            {
                return this.ptyDefaultRobot;
            }
        }

        /// <summary>
        /// Val reads only the leading number, so a value of "15%" becomes "15". Any exception, such
        /// as a missing property, gives "0%", which keeps the percent sign.
        /// </summary>
        public string DefaultMargin
        {
            get
            {
                string str2;
                try
                {
                    str2 = Conversions.ToString(Conversion.Val(this.Properties.getNamedProperty("DefaultMargin").Value));
                }
                catch (Exception exception1)
                {
                    ProjectData.SetProjectError(exception1);
                    Exception exception = exception1;
                    str2 = "0%";
                    ProjectData.ClearProjectError();
                }
                return str2;
            }
        }

        /// <summary>
        /// A missing property or any exception gives 1024. Otherwise Val's number is rounded with
        /// Math.Round's default to-even rule, so "300.6" gives 301 and "2.5" gives 2.
        /// </summary>
        public int SensorRange
        {
            get
            {
                int num;
                try
                {
                    com.solvaria.interfaces.IopenBELNONORProperty t = this.Properties.getNamedProperty("SensorRange");
                    if (t == null)
                    {
                        num = 1024;
                    }
                    else
                    {
                        num = (int)Math.Round(Conversion.Val(t.Value));
                    }
                }
                catch (Exception exception1)
                {
                    ProjectData.SetProjectError(exception1);
                    Exception exception = exception1;
                    num = 1024;
                    ProjectData.ClearProjectError();
                }
                return num;
            }
        }

        public int Level
        {
            get
            {
                return this.currentUnlockedLevel;
            }
        }

        /// <summary>
        /// Runs on its own thread, started by showMessage. Example: with level 3 unlocked and
        /// success, a solution named "3" raises the level to 4 and saves it, while a solution named
        /// "2" changes nothing.
        /// </summary>
        private void stopThread()
        {
            BELNONORCore.BELNONORApp.MainForm.StopSim();
            // The running solution's display name is its level when it is a whole number; any
            // other name leaves 0, which is no level.
            int num;
            int.TryParse(BELNONORCore.BELNONORApp.CurrentSolution.DisplayName, out num);
            // The level only advances when the finished solution is the highest unlocked level and
            // that level is still below MAX_LEVEL.
            if (this.success & num == this.currentUnlockedLevel & this.currentUnlockedLevel < BELNONORPerspective.MAX_LEVEL)
            {
                this.currentUnlockedLevel += 1;
                Interaction.SaveSetting("BELNONOR.NET", "Perspectives", "TrainingLevel", Conversions.ToString(this.currentUnlockedLevel));
            }
        }

        /// <summary>
        /// Sets the level back to 1 both in memory and in the stored setting.
        /// </summary>
        public void ResetLevels()
        {
            this.currentUnlockedLevel = 1;
            Interaction.SaveSetting("BELNONOR.NET", "Perspectives", "TrainingLevel", Conversions.ToString(this.currentUnlockedLevel));
        }

        /// <summary>
        /// Only the first notification after StartSim starts a thread. The flag is set after Start,
        /// on the calling thread, so two notifications arriving together on different threads could
        /// each start one.
        /// </summary>
        private void showMessage()
        {
            if (!this.stopping)
            {
                new Thread(new ThreadStart(this.stopThread)).Start();
            }
            this.stopping = true;
        }

        /// <summary>
        /// Records a failure before the stop thread reads success, so the level is not advanced.
        /// </summary>
        public void NotifyMissionFail()
        {
            this.success = false;
            this.showMessage();
        }

        /// <summary>
        /// Records success; the level advances only when stopThread's level checks also pass.
        /// </summary>
        public void NotifyMissionSuccess()
        {
            this.success = true;
            this.showMessage();
        }
    }
}
