/*
 * Runs Lornedex toolchain jobs as a java child process. programLornedex, updateICEShield and
 * runTerminalOnly each store a command line in makeParams and a working directory in pathIDE, then
 * start programmingThread on a new thread, which reads both fields. That thread starts java, feeds
 * every stdout and stderr line through BuildOutputHandler, and waits for exit. Output lines set
 * programmedOK, and after exit that flag picks the status message and decides whether
 * ProgrammerExited launches the GAE connector. The fields are per instance, so a second job
 * started before the first thread has read makeParams changes the command that thread runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using AppEngine;
using DebugViewer;
using BELNONOR.My;
using static BELNONOR.BELNONORCore;

namespace BELNONOR
{
/// <summary>
/// Builds a java command line for the Lornedex toolchain and runs it on a background thread, parsing
/// its output for progress and success.
/// </summary>
public class LornedexProgrammer
{
        /// <summary>
        /// Arguments placed after the java executable. The entry methods write it, and
        /// programmingThread reads it once when it builds its ProcessStartInfo.
        /// </summary>
        private string makeParams = "";
        private System.Diagnostics.ProcessStartInfo psi;
        /// <summary>
        /// Working directory of the java process. It is set to the configured Lornedex SDK folder
        /// before each start, so the relative ./lornedex-sdk, ./welvinex and ./web classpath
        /// entries resolve against it.
        /// </summary>
        private string pathIDE;
        private DebugViewer.StdOutputView stdOut = null;
        private System.Diagnostics.ProcessStartInfo mGAEConnection = null;
        private System.Diagnostics.Process mGAEProcess = null;
        /// <summary>
        /// Becomes true when the output shows a finished job: a Programming line reading 100, or a
        /// line starting with Programmed in. Only updateICEShield and programLornedex reset it to
        /// false.
        /// </summary>
        private bool programmedOK = false;
        private bool isWelviNex=false;
        private Process programmerConnection;
        private bool _TerminalOpen;

        private bool TerminalOpen
        {
            get
            {
                return _TerminalOpen;
            }
            set
            {
                _TerminalOpen = value;
            }
        }
        string endMessage;
        /// <summary>
        /// Status texts shown after exit for success and failure. Only updateICEShield assigns
        /// them, and programmingThread reports a status only while msgOK is non-null.
        /// </summary>
        string msgOK, msgNO;
        private bool flagGAE;
        private string getClassNameFromSourcePath(string sourcePath)
        {
            // Example: C:\proj\src\Blink.java gives Blink.java, then Blink. Only backslashes split
            // the path. A name with no dot makes the second Substring throw, and programLornedex's
            // catch turns that into "False".
            string className = sourcePath.Substring(sourcePath.LastIndexOf("\\") + 1);
            className =  className.Substring(0, className.LastIndexOf("."));
            return className;
        }
        public LornedexProgrammer()
        {
            psi = new ProcessStartInfo();
        }

        public string runTerminalOnly(StdOutputView stdOut) {
         this.stdOut =stdOut;
        pathIDE =BELNONORApp.Options.LornedexSDK;
            // Runs the Terminal class alone, with no project classpath. programmedOK is not reset
            // here, so it keeps its value from the previous job.
            makeParams = " -cp ./lornedex-sdk/lornedex-PRG.jar; lornedex.programmer.Terminal V18'O  ";
                    
            new Thread(programmingThread).Start();

            return null;

        }
      
        public void updateICEShield()
        {
              msgOK = "VirtualShield firmware updated sucessfully ";
                    msgNO = "VirtualShield firmware update failed ";
            BELNONORApp.MainForm.UpdateStatusLabel("Updating VirtualShield firmware");
            pathIDE = BELNONORApp.Options.LornedexSDK;
            makeParams = " -cp ./lornedex-sdk/lornedex-PRG.jar; lornedex.programmer.ICEUpdate ";
            // Cleared before the thread starts, so only output from this update can mark success.
            programmedOK = false;
           new Thread(programmingThread).Start();
        }


        /// <summary>
        /// Returns "True" or "False" as text, or null when a WelviNex app is refused. "True" is
        /// also returned when no main class is found and nothing is started.
        /// </summary>
        public string programLornedex(JavaCompilerService appEngine, List<string> files, string projectPath, DebugViewer.StdOutputView stdOut, string resources, bool isBoogie, bool flagProgram, bool flagTerminal, bool flagGAE)
        {
           
            try
            {
                this.stdOut = stdOut;
                isWelviNex = false;
                this.flagGAE = flagGAE;
                // Any compiled class whose superclass is welvinex.WelviNexActivity marks the
                // build as WelviNex.
                if (appEngine != null)
                {
                    // Every class is parsed and the flag is never set back to false, so one
                    // matching class is enough.
                    foreach (var bytes in appEngine.JavaClasses )
                    {
              var manager = new c.ClassParser(bytes, "Dummy.java");
            var mainClass = manager.parse();

           
           var SuperClass = mainClass.SuperclassName;
           if (SuperClass.Equals("welvinex.WelviNexActivity"))
           {
               isWelviNex = true;


}
  

                    }
                }
                string flagTerminalStr = "";
                if (flagTerminal)
                {
                    flagTerminalStr = " -T -1 ";
                }
                // For WelviNex builds the stored developer account is passed to -D. Other builds
                // always use "Boogie" instead.
                string debug = Interaction.GetSetting("BELNONOR.NET", "ACCOUNT", "DEVELOPER", "");
                if (isWelviNex) //for WelviNex
                {
                
                    // An empty or evaluation account refuses the deployment: the message is
                    // written and null is returned before any command is built or any thread is
                    // started.
                    if(debug=="" || debug=="evaluation")
                    {
                        stdOut.writeStdOut("You need a valid google account to deploy phone based WelviNex Apps ");
                        return null;
                    }
                }
                else
                {
                    debug = "Boogie"; //local Lornedex compiler is Boogie
                }

                string className = "";
                programmedOK = false;
                // With one file, its name becomes the class name whatever the file contains. With
                // several files, the first whose text contains extendsV18OBoard once spaces are
                // removed is used. Tabs or line breaks between those words stop the match, and if
                // no file matches, className stays empty and nothing runs.
                if (files.Count == 1)
                {
                    
                    className = getClassNameFromSourcePath(files[0]);
                }
                else
                {
                   
                    foreach (var file in files)
                    {
                        
                        if (System.IO.File.ReadAllText(file).Replace(" ","").Contains("extendsV18OBoard"))
                        {
                            className = getClassNameFromSourcePath(file);
                            break;
                        }
                    }
                }

                // Example: C:\work\app becomes C:/work/app/, which is then quoted as the first
                // classpath entry.
                projectPath = projectPath.Replace("\\","/");
                if (!projectPath.EndsWith("/")) projectPath = projectPath + "/";

                if (className != "")
                {
                    
                    // Example: res becomes -R "res" with a leading space. An empty value adds
                    // nothing.
                    if (resources != "") resources = " -R \"" + resources + "\"";
                    
                     pathIDE = BELNONORApp.Options.LornedexSDK;
                   
                    if (isWelviNex)
                    {

                        // The project folder comes first on the classpath, then the SDK jars.
                        // After them come -N V18'O, the optional terminal flag, -D with the
                        // account, the resources and the class name.
                        makeParams = " -cp \"" + projectPath + "\";./lornedex-sdk/lornedex-INO.jar;./lornedex-sdk/lornedex-BOO.jar;./welvinex/welvinex-WRT.jar;./lornedex-sdk/lornedex-PRG.jar;./lornedex-sdk/lornedex-PIC.jar;./lornedex-sdk/lornedex-RIO.jar;./lornedex-sdk/lornedex-JRT.jar;./lornedex-sdk/lornedex-WIZ.jar lornedex.programmer.CloudCompiler -N V18'O " + flagTerminalStr + " -D " + debug + resources + " " + className;
                    }
                    else if (isBoogie)
                    {

                        makeParams = " -cp \"" + projectPath + "\";./lornedex-sdk/lornedex-INO.jar;./lornedex-sdk/lornedex-BOO.jar;./welvinex/welvinex-WRT.jar;./lornedex-sdk/lornedex-PRG.jar;./lornedex-sdk/lornedex-PIC.jar;./lornedex-sdk/lornedex-RIO.jar;./lornedex-sdk/lornedex-JRT.jar;./lornedex-sdk/lornedex-WIZ.jar lornedex.programmer.CloudCompiler -N V18'O " + flagTerminalStr + " -D " + debug + resources + " " + className;
                    }
                    else
                    {

                                makeParams = " -cp \"" + projectPath + "\";./lornedex-sdk/lornedex-INO.jar;./lornedex-sdk/lornedex-BOO.jar;./welvinex/welvinex-WRT.jar;./lornedex-sdk/lornedex-PRG.jar;./lornedex-sdk/lornedex-PIC.jar;./lornedex-sdk/lornedex-RIO.jar;./lornedex-sdk/lornedex-JRT.jar;./lornedex-sdk/lornedex-WIZ.jar lornedex.programmer.CloudCompiler -N V18'O " + flagTerminalStr + " -D " + debug + resources + " " + className;

                    }
                    // make.bat records the same command in the SDK folder. programmingThread does
                    // not run it; it starts JavaLocation with makeParams directly. If this write
                    // fails, the catch below handles it before any thread starts.
                    System.IO.File.WriteAllText(pathIDE + "\\make.bat","java " + makeParams);
                    new Thread(programmingThread).Start();
                }
                
            }
            catch (Exception ex)
            {
                // Any exception while reading files or building the command is reported here and
                // "False" is returned.
                stdOut.writeStdOut("Error Starting Lornedex " + ex.ToString() + "\r\n");
                return false.ToString();
            }
            return true.ToString();

        }

        private void programmingThread()
        {
            try
            {
                // Starts the Java executable configured in the options form, with the arguments
                // stored by the entry method.
                psi = new ProcessStartInfo(BELNONOR.My.MyProject.Forms.BELNONOROptions.JavaLocation);
                psi.Arguments = makeParams;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardInput = true;
                psi.RedirectStandardError = true;
                psi.CreateNoWindow = false;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                // UseShellExecute must be false for ProcessStartInfo stream redirection to work.
                psi.UseShellExecute = false;
                psi.WorkingDirectory = pathIDE;

                // If Java cannot be started, Process.Start throws and the catch below reports it.
                // In that case none of the exit handling runs.
                programmerConnection = System.Diagnostics.Process.Start(psi);
                programmerConnection.Exited += programmerConnection_Exited;
                programmerConnection.OutputDataReceived += BuildOutputHandler;
                programmerConnection.ErrorDataReceived += BuildOutputHandler;
                // Stdout and stderr are read asynchronously. Stdin is redirected but never
                // read.
                programmerConnection.BeginOutputReadLine();
                programmerConnection.BeginErrorReadLine();
                // Blocks this background thread, not the UI. The parameterless WaitForExit also
                // waits for the asynchronous output handlers to finish, so programmedOK is final
                // once it returns.
                programmerConnection.WaitForExit();
                if (stdOut != null)
                {
                    stdOut.detachProcess();
                }
                // Decides on the GAE connector using the final value of programmedOK.
                ProgrammerExited();
                
                if (BELNONORApp.CurrentSolution != null && BELNONORApp.CurrentSolution.DebugToolbar != null)
                {
                    BELNONORApp.CurrentSolution.DebugToolbar.notifyConnectionExited();
                   
                }
                if (msgOK != null)
                {
                    
                    if (programmedOK)
                    {
                        BELNONORApp.MainForm.UpdateStatusLabel(msgOK);
                    }
                    else
                    {
                        BELNONORApp.MainForm.UpdateStatusLabel(msgNO);
                    }
                    endMessage = null;
                   
                }
            }
            catch (Exception ex)
            {
                if (stdOut != null)
                {
                    stdOut.writeStdOut("Error Starting programmingThread Thread - " + ex.ToString() + "\r\n");
                }
            }
        }

        /// <summary>
        /// The cloud connector starts only after a successful WelviNex build requested with
        /// flagGAE.
        /// </summary>
        private void ProgrammerExited()
        {
            if (this.programmedOK && this.isWelviNex & this.flagGAE)
            {
                this.launchGAEConnector();
            }
        }

                   public void launchGAEConnector()
        {
            // Uses java.exe instead of javaw.exe when the configured path names javaw.exe; any
            // other path is used as it is. The connector's output is not redirected and the
            // process is not waited for.
            mGAEConnection = new System.Diagnostics.ProcessStartInfo(BELNONOR.My.MyProject.Forms.BELNONOROptions.JavaLocation.Replace("javaw.exe","java.exe"));
            mGAEConnection.Arguments = "-cp ./lornedex-sdk/lornedex-PRG.jar;./welvinex/welvinex-CLOUD.jar;./web/httpclient-4.2.5.jar;./web/httpcore-4.2.4.jar;./web/java-json.jar;./web/commons-codec-1.8.jar;./web/commons-io-2.4.jar;./web/commons-lang3-3.1.jar;./web/commons-logging-1.1.3.jar welvinex.wave.GAEClientConnector ";
          
            mGAEConnection.WorkingDirectory = BELNONORApp.Options.LornedexSDK  ;
            mGAEProcess = System.Diagnostics.Process.Start(mGAEConnection);
            BELNONORApp.CurrentSolution.DebugToolbar.notifyConnectionExited();
        }
        private int parseProgramming(string line)
        {
            line = line.Replace("Programming","");
            // Conversion.Val reads the leading number and skips spaces, so Programming 45% gives
            // 45. Text with no number gives 0.
            int val = (int)Math.Round(Conversion.Val(line));
            // Once true it stays true, and a value of 100 is enough to set it.
            programmedOK = programmedOK || val == 100;
            BELNONORApp.MainForm.UpdateProgress(val);
            return val;
        }

        private void BuildOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {



            // Called on reader threads for both streams. Null Data marks the end of a stream, and
            // empty lines are skipped.
            if (!string.IsNullOrEmpty(outLine.Data))
            {
                string line = outLine.Data;

               
                try
                {
                    
                    // Progress lines only update the progress bar and are not echoed to the output
                    // view.
                    if (line.StartsWith("Programming"))
                    {
                        BELNONORApp.MainForm.UpdateProgress(parseProgramming(line));
                    }
                    else
                    {
                        if (line.StartsWith("Device Utilisation"))
                        {
                            // Shown in the status bar and also echoed below.
                            BELNONORApp.MainForm.UpdateStatusLabel(line);

                        }
                        else if (line.StartsWith("Programmed in"))
                        {

                            // The second way to mark success, besides a progress value of 100.
                            programmedOK = true;
                        }
                        stdOut.writeStdOut(line + "\r\n");
                    }
                             }
                             catch (Exception ex)
                    {

                            }

                        }

        }

        private void programmerConnection_Exited(object sender, EventArgs e)
        {
            ProgrammerExited();
        }
    }

}
