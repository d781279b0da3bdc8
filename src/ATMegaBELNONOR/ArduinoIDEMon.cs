using System;
using System.IO;

namespace ATMegaBELNONOR
{
    class ArduinoIDEMon
    {
        FileSystemWatcher monitorBUILD = null;
        string _buildDir = null;
        string standardHexName = null;

        string hexFile = null;
        bool changed = false;

        /// <summary>
        /// Keep an eye on the tempory build directory
        /// </summary>
        /// <param name="monitorFile">Full file name and extension of the hex file to monitor</param>
        public ArduinoIDEMon(string monitorFile)
        {
            standardHexName = monitorFile;
            // The watched directory must already exist, or setting the watcher's Path throws and
            // the constructor fails.
            createBUILDMonitor();

            // A missing file leaves hexFile null until a build creates or rewrites it.
            if (File.Exists(standardHexName))
            {
                hexFile = standardHexName;
            }
            else
            {
                hexFile = null;
            }
        }

        /// <summary>
        /// Using the name to the IDE solution, monitor for and load a new hex file saved from the IDE any time it changes.
        /// This relies on the Tools->Options->Create Hex Files when: "Always" and a compile before running.
        /// This will not work for "Save As"
        /// example: C:\Temp\blinky
        /// </summary>
        /// <param name="solutionDirectory">The current arduino IDE solution that you expect should output a hex file name on save</param>
        public static ArduinoIDEMon MonitorIDE(string solutionDirectory)
        {
            DirectoryInfo path = new DirectoryInfo(solutionDirectory);
            // For C:\Temp\blinky the watched file is C:\Temp\blinky\blinky.ino.standard.hex.
            return new ArduinoIDEMon(Path.Combine(solutionDirectory, path.Name + ".ino.standard.hex"));
        }

        /// <summary>
        /// Provides continous monitoring of the hex file, if it is saved.
        /// </summary>
        public static ArduinoIDEMon MonitorHEX(string hexFile)
        {
            return new ArduinoIDEMon(hexFile);
        }

        public void Dispose()
        {
            try
            {
                monitorBUILD.Dispose();
            }
            catch (Exception)
            {
            }
        }
        
        public string CurrentHex()
        {
            return(hexFile);
        }

        public string GetUpdate()
        {
            // Reading through GetUpdate consumes the flag; CurrentHex leaves it set.
            changed = false;
            return(hexFile);
        }

        public bool UpdateAvailable
        {
            get
            {
                return (changed);
            }
        }


        /// <summary>
        /// Prepare file system monitor for updated, assumes path and filter set already
        /// </summary>
        void createBUILDMonitor()
        {
            if (monitorBUILD != null)
            {
                // We already have a watch, update it to reflect new path and filter.
                monitorBUILD.Path = System.IO.Path.GetDirectoryName(standardHexName);
                monitorBUILD.Filter = System.IO.Path.GetFileName(standardHexName);
            }
            else
            {
                monitorBUILD = new FileSystemWatcher();
                monitorBUILD.Path = System.IO.Path.GetDirectoryName(standardHexName);
                monitorBUILD.Filter = System.IO.Path.GetFileName(standardHexName);
                // A build may overwrite the file or recreate it, so both write-time and
                // creation-time changes are reported, and both events share one handler.
                monitorBUILD.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                monitorBUILD.Changed += new FileSystemEventHandler(monitorBUILD_LoadHex);
                monitorBUILD.Created += new FileSystemEventHandler(monitorBUILD_LoadHex);
                monitorBUILD.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Event handler that monitors build directory and loads new hex file
        /// </summary>
        void monitorBUILD_LoadHex(Object sender, FileSystemEventArgs e)
        {
            // Names ending in "ino.standard.hex" count, as does the monitored hex file itself.
            if (e.Name.EndsWith("ino.standard.hex") || string.Equals(e.Name, System.IO.Path.GetFileName(standardHexName), StringComparison.OrdinalIgnoreCase))
            {
                hexFile = e.FullPath;
                System.Console.WriteLine("Loading Arduino IDE " + hexFile);
                // One save can raise several events; the flag simply stays true until GetUpdate
                // clears it.
                changed = true;
            }
        }
    }
}
