/*
 * Runs a Java debug session driven by a remote client over a USB device or a socket. Incoming
 * bytes pile up in a FIFO, and ProcessCommands turns them into single-letter commands. Those
 * commands load and compile source, set breakpoints, halt, step, resume or quit the JVM. When
 * compilation fails, the errors go back to the client as XML, and when the debugee halts,
 * notifyHalt sends the current debug XML. The JVM runner, debugee and breakpoint string are shared
 * state, and each new JVM replaces and stops the previous one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.solvaria.interfaces;
using com.solvaria.messages;
using v;
using AppEngine;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
namespace AlriTor.DebugServer
{
    [ComVisible(true)]
    public class DebugServer : IDebugger
    {
        #region Data Structures
        string TEMP_JAVA;
        /// <summary>
        /// Collects received bytes across DataReceivedEvent calls, so a command split over several
        /// reads can still be parsed once the rest arrives.
        /// </summary>
        private FIFO fifo = new FIFO();
        private IopenBELNONORExec _listener;
        ILicenseProvider _licenseProvider;
        Connections.DebugStream _connection = null;
        bool _JVMSessionRunning = false,
             _BELNONORRunning = false;
        IDebugee _debugee;
        /// <summary>
        /// Raw comma-separated line list from the last 'b' command, kept so it can be applied again
        /// to each newly created JVM; DisposeJVM clears it.
        /// </summary>
        string _breakpoints = null;
        IDebugSourceInfoProvider _debugInfo;
        IDebugController _debugController;
        JVMRunner _jvm;
        com.lornedex.apt.PeripheralFactory _apt;
        ISerialConnection _rpcConnection;
        int _port = 5555;
        string _device = null, _connectionId;
        
        string _updateSource = null;
        List<string> _currentSource;
        #endregion
        #region Constructors and Accessors
        
        public DebugServer(IVBBApp app, ILicenseProvider lic, com.lornedex.apt.PeripheralFactory apt, string device,
                          int port, string connectionId, ISerialConnection rpcConnection, IopenBELNONORExec listener)
        {
            _listener = listener;
         
            // Registers this server as the peripheral factory's debugger before any JVM is
            // created.
            apt.Debugger = this;
            BELNONORApp = app;
            _licenseProvider = lic;
            _apt = apt;
            TEMP_JAVA = "AlriTorApp.java";
            _device = device;
            _port = port;
            _connectionId = connectionId;
            _rpcConnection = rpcConnection;

        }
        public Connections.DebugStream Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }
       
        public ISerialConnection RPCConnection
        {
            get { return _rpcConnection; }
            set { _rpcConnection = value; }
        }
       
        public IVBBApp BELNONORApp
        {
            get;
            set;
        }
        com.lornedex.apt.PeripheralFactory APT
        {
            get
            {
                return _apt;
            }
        }
        #endregion
        /// <summary>
        /// Stops the running simulation and then blocks the calling thread, polling every 100 ms,
        /// until the debugee reports itself disposed. Only after that are the session flag and
        /// debugee reference cleared.
        /// </summary>
        private void DisposeJVM()
        {
            this._breakpoints = null;
            if (_jvm != null)
                _jvm.stopSim();
            if (_debugee != null)
            {
                while (!_debugee.Disposed)
                    System.Threading.Thread.Sleep(100);
            }
            _JVMSessionRunning = false;
            _debugee = null;

        }
        /// <summary>
        /// Reports compiler errors to the client as a COMPILE element with one FRAME per error.
        /// Each description is Base64-encoded UTF-8, so quotes or angle brackets in a message
        /// cannot break the XML attribute.
        /// </summary>
        private void CreateCompileExceptions(List<ICompilerError> errors)
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("<COMPILE>");
            foreach (ICompilerError e in errors)
            {
                stb.Append("<FRAME class=\"Error\" method=\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(e.Description))
                    + "\" sourceLine=\"" + e.Line + "\" />\n");
            }
            stb.AppendLine("</COMPILE>");
            byte[] data = System.Text.Encoding.UTF8.GetBytes(stb.ToString());

            _connection.WriteBytes(data, 0, data.Length);
        }
        private List<String> ReadLines(String source)
        {
            List<String> files = new List<string>();
            // Carriage returns are removed before splitting, so CRLF and LF text both yield the
            // same lines; "a\r\nb" gives ["a","b"].
            files.AddRange(source.Replace("\r", "").Split('\n'));
            return files;
        }
        /// <summary>
        /// Compiles the Java source files. Returns null if there are no files or the compilation failed;
        /// verification errors are reported to the listener and the debug connection.
        /// </summary>
        /// <param name="files">The program to compile</param>
        /// <returns></returns>
        public JavaCompilerService CompileJava(List<String> files)
        {

            if (files.Count == 0)
                return null;

            _currentSource = files;

            JavaCompilerService res = new JavaCompilerService();
            // A result of 1 returns the compiled service, and 2 reports errors to the listener and
            // the client. Any other value falls through to return null without a report.
            int result = res.CompileJavaClassFile(files, _licenseProvider, false, BELNONORApp.AccessToken);
            switch (result)
            {
                case 1:
                    return res;
                case 2:
                    if (_listener != null)
                    {
                        _listener.writeSystemOut("Verification Found Errors : \r\n");
                        foreach (ICompilerError err in res.ErrorMap)
                            _listener.writeSystemOut(err.Description.ToString() + "\r\n");
                    }
                    CreateCompileExceptions(res.ErrorMap);
                    break;
            }
            return null;


        }

        public void CreateJVM(String program, bool stopOnEntry)
        {
            List<String> files = new List<string>();
            files.Add(TEMP_JAVA);
            // The program text is written to a file named AlriTorApp.java in the current working
            // directory, and that file is what gets compiled.
            File.WriteAllText(TEMP_JAVA, program);
            JavaCompilerService serv = CompileJava(files);
            if (serv != null)
                CreateJVM(serv, stopOnEntry);
            
        }

        public void CreateJVM(JavaCompilerService janino, bool stopOnEntry)
        {
            List<String> files = new List<string>();
            files.Add(TEMP_JAVA);
            // The previous JVM is stopped before its runner is replaced, so only one simulation
            // runs at a time.
            if (_jvm != null)
                _jvm.stopSim();
            _jvm = new JVMRunner(BELNONORApp, files.ToArray(), "Janino", @"C:\Users\DevUser\Temp\Janino\", _listener, false, janino);
            BELNONORApp.SendToast(new ConsoleMessage("Reloading JVM", "/Assets/Toasts/Reload.png", "/Assets/Toasts/JVM.png"));
            _jvm.Load();
            _debugee = _jvm.Debugee;
            _debugInfo = _jvm.DebugSourceInfo;
            _debugController = new RemoteDebugController();
            _jvm.getDebuggerInstance(_apt, _debugController, this);
            // Halting before Start makes the debugee stop on entry instead of running straight
            // away.
            if (stopOnEntry)
                _debugee.halt();
            _jvm.Start();

            // Breakpoints received before this JVM existed are applied once it has started.
            if (_breakpoints != null)
                _debugee.RequestBreakpoints(TEMP_JAVA, Csv2Int(_breakpoints));

        }
      
        /// <summary>
        /// Expects a trailing comma after the last number: "3,7," splits into ["3","7",""], and len
        /// = 2 gives [3,7]. An empty string or a lone comma gives an empty array.
        /// </summary>
        private int[] Csv2Int(String csv)
        {
            if (csv == "" || csv == ",")
                return new int[0];
            String[] res = csv.Split(',');
            int len = res.Length - 1;
            int[] ires = new int[len];
            for (int i = 0; i < len; i++)
            {
                ires[i] = Int32.Parse(res[i]);
            }
            return ires;
        }

        /// <summary>
        /// Protocol: 'a' or 'l', then a decimal length, a comma and that many characters of source
        /// ('a' stops on entry). 'b' carries a breakpoint CSV ended by a newline, and 'h', 's', 'r'
        /// and 'q' are halt, step, run and quit. Unknown bytes are skipped one at a time.
        /// </summary>
        private void ProcessCommands(FIFO fifo)
        {
            while (fifo.Available > 0)
            {
                // Mark is called only after a command has been fully consumed. The incomplete-data
                // paths return before Mark, so those bytes are not marked as handled.
                fifo.Rollback();
                int cmd = fifo.ReadByte();
                if (cmd == -1)
                    return;
                switch (cmd)
                {
                    case 'a':
                    case 'l':
                        String len = fifo.ReadUntil((int)',');
                        if (len == null)
                            return;
                        // A length field that is not a valid integer makes Int32.Parse throw out
                        // of the receive handler.
                        int length = Int32.Parse(len);
                        // If the source body has not fully arrived, parsing stops here and resumes
                        // on the next DataReceivedEvent.
                        if (fifo.Available >= length)
                        {
                            CreateJVM(fifo.ReadString(length), (cmd == 'a'));
                            if (_debugee != null && _breakpoints != null)
                                _debugee.RequestBreakpoints(TEMP_JAVA, Csv2Int(_breakpoints));
                            fifo.Mark();
                        }
                        else
                            return;
                        break;
                    case 'b':
                        String bkps = fifo.ReadUntil((int)'\n');
                        if (bkps == null)
                            return;
                        // The breakpoints are stored even when no debugee exists yet, so the next
                        // CreateJVM can apply them.
                        fifo.Mark();
                        _breakpoints = bkps;
                        if (_debugee != null)
                            _debugee.RequestBreakpoints(TEMP_JAVA, Csv2Int(_breakpoints));
                        break;
                    case 'h':
                        if (_debugee != null)
                            _debugee.halt();
                        fifo.Mark();
                        break;
                    case 's':
                        if (_debugee != null)
                            _debugee.step();
                        fifo.Mark();
                        break;
                    case 'r':
                        if (_debugee != null)
                            _debugee.go();
                        fifo.Mark();
                        break;
                    case 'q':
                        fifo.Mark();
                        // Quit runs DisposeJVM, which blocks until the debugee reports it is
                        // disposed.
                        DisposeJVM();
                        break;
                    default:
                        fifo.Mark();
                        break;
                }
            }
        }

        /// <summary>
        /// Called by the connection for each received chunk; only the first len bytes of the buffer
        /// are used.
        /// </summary>
        public void DataReceivedEvent(byte[] dataReceived, int len)
        {

            fifo.Write(dataReceived, 0, len);
            ProcessCommands(fifo);
        }

        /// <summary>
        /// A non-empty device name selects the USB device stream. If that device is not found, the
        /// method returns with no connection and does not fall back to the socket.
        /// </summary>
        public void StartService()
        {
            //If the device is there use it
            if (_device != null && _device != "")
            {
                USB.LornedexIO.BelnonorIODevice dev = USB.LornedexIO.BelnonorIODevice.GetNamedDevice(_device);
                if (dev == null)
                {
                    return;
                }
                _connection = new Connections.BelnonorIODebugStream(this, dev);
                _connection.OpenConnection();
                return;
            }
            // Otherwise the socket stream listens on the port passed to the constructor.
            _connection = new Connections.SocketDebugStream(this, _port);
            _connection.OpenConnection();
        }

        public void StopService()
        {
            // The JVM is disposed before the connection closes.
            DisposeJVM();

            _connection.CloseConnection();

        }
       
        public void attach(IDebugee debugee, string debuggerName)
        {
            throw new NotSupportedException();
            
        }

        /// <summary>
        /// Reports a change when the counts differ or any pair at the same index is not IsEqualTo;
        /// order matters, so reordered lists count as changed.
        /// </summary>
        private bool HasSourceChanged(List<SourceInfo> compare, List<SourceInfo> compareWith)
        {
            if (compare.Count != compareWith.Count)
                return true;
            int l = compare.Count;
            for (int i = 0; i < l; i++)
            {
                if (!compare[i].IsEqualTo(compareWith[i]))
                    return true;
            }
            return false;
        }

        public void notifyHalt(String debuggerName, String debuggeeMessage)
        {
            // On every halt, the full debug XML from the current JVM's source-info provider is
            // sent to the client.
            byte[] data = Encoding.UTF8.GetBytes(_debugInfo.getDebugXML());

            _connection.WriteBytes(data, 0, data.Length);
            
        }
       
    }
}
