using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AppEngine;
using com.lornedex.apt;
using com.solvaria.interfaces;
using lornedex;
using BelnonorDUO = solvaria.alriTor.boards.BelnonorDUO;

namespace v
{
    /// <summary>
    /// Runs the classes a JavaCompilerService compiled on the micro JVM. Load parses them and
    /// builds the debugger; getDebuggerInstance binds the sketch to its board (the uVM's
    /// peripheral factory); Start runs static initialisers, the constructor, setup() and then
    /// loop() on a thread of its own until stopSim.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class JVMRunner : IopenBELNONOREventListener
    {
        /// <summary>Superclasses that mark the sketch's main class; the first class is used when none does.</summary>
        private static readonly string[] boardClasses = {
            ClassInstance.AlriTor_BelnonorDUOClassName, ClassInstance.AlriTor_BelnonorSpitFireClassName,
            "lornedex.compatibility.arduino.Arduino", "lornedex.droidino.Droidino", "lornedex.board.BoogieBoard", "welvinex.WelviNexActivity",
            "lornedex.processing.V18OBoard", "lornedex.LornedexRunnable" };

        private IVBBApp _app;
        private string[] _files;
        private string _name;
        private string _dir;
        private IopenBELNONORExec _stdOut;
        private bool _debug;
        private JavaCompilerService _compiler;

        private c.JavaClass[] _classes;
        private c.JavaClass _mainClass;
        private Dictionary<string, c.JavaClass> _classDefs = new Dictionary<string, c.JavaClass>();
        private Dictionary<string, object> _staticFields = new Dictionary<string, object>();
        private MicroJVMDebugger _debugger;
        private PeripheralFactory _apt;
        private ClassInstance _rootInstance;
        private Thread _mainThread;
        private List<Thread> _threads = new List<Thread>();
        /// <summary>Interrupt routines (method names of the main class) waiting to run.</summary>
        private Queue<string> _interrupts = new Queue<string>();

        public LornedexRunnable _lornedexRunnable;

        public JVMRunner(IVBBApp app, string[] files, string name, string dir, IopenBELNONORExec exec, bool debug, JavaCompilerService compiler)
        {
            _app = app;
            _files = files;
            _name = name;
            _dir = dir;
            _stdOut = exec;
            _debug = debug;
            _compiler = compiler;
        }

        /// <summary>The board the sketch drives; null when the main class extends another board.</summary>
        public BelnonorDUO Target { get; private set; }

        /// <summary>The simulation clock of the board.</summary>
        public Time Time { get; private set; }

        public IDebugee Debugee
        {
            get { return _debugger; }
        }

        public IDebugSourceInfoProvider DebugSourceInfo
        {
            get { return _debugger; }
        }

        /// <summary>
        /// Parses the compiled classes and builds the debugger over them. False when there is
        /// nothing to run (no compiler result or no classes).
        /// </summary>
        public bool Load()
        {
            if (_compiler == null)
            {
                return false;
            }
            List<c.JavaClass> classes = new List<c.JavaClass>();
            try
            {
                int n = 0;
                foreach (Stream stream in _compiler.JavaClasses)
                {
                    classes.Add(new c.ClassParser(stream, _name + n++).parse());
                }
            }
            catch (Exception ex)
            {
                if (_stdOut != null)
                {
                    _stdOut.writeSystemOut("Cannot load the compiled classes: " + ex.Message + "\r\n");
                }
                return false;
            }
            if (classes.Count == 0)
            {
                return false;
            }
            _mainClass = classes[0];
            foreach (c.JavaClass clazz in classes)
            {
                _classDefs[clazz.ClassName] = clazz;
                if (Array.IndexOf(boardClasses, clazz.SuperclassName) >= 0 && Array.IndexOf(boardClasses, _mainClass.SuperclassName) < 0)
                {
                    _mainClass = clazz;
                }
            }
            _classes = classes.ToArray();
            _debugger = new MicroJVMDebugger(_classes, _name, _name, _files, _compiler.SourceMap);
            _debugger.StdOut = _stdOut;
            return true;
        }

        /// <summary>
        /// Binds the sketch to its board: the board object named by the main class's superclass
        /// is created, given the peripheral factory and wrapped as the root instance.
        /// </summary>
        public MicroJVMDebugger getDebuggerInstance(PeripheralFactory apt, IDebugController master, IDebugger debugger)
        {
            _apt = apt;
            _debugger.setMasterDebugController(master, debugger);
            Time = apt.createTime();
            object board = null;
            Type boardType = Frame.createDynamicType(_mainClass.SuperclassName, "BELNONOR");
            if (boardType != null && !boardType.IsAbstract)
            {
                board = Activator.CreateInstance(boardType);
            }
            if (board == null)
            {
                board = new BelnonorDUO();
            }
            Target = board as BelnonorDUO;
            // An Arduino sketch's files (SD card, TMRpcm, TFT) are in SDDir of its solution's folder.
            if (board is lornedex.compatibility.arduino.Arduino)
            {
                ((lornedex.compatibility.arduino.Arduino)board).Path = _dir;
            }
            _lornedexRunnable = board as LornedexRunnable;
            if (_lornedexRunnable != null)
            {
                _lornedexRunnable.setPeripheralFactory(apt, _lornedexRunnable, _stdOut);
                _lornedexRunnable.EventRegister = this;
            }
            putStaticField("lornedex.compatibility.arduino.ArduRPC", new lornedex.compatibility.arduino.ArduRPC());
            _rootInstance = new ClassInstance(board, _mainClass, this);
            return _debugger;
        }

        /// <summary>Starts the sketch's main thread.</summary>
        public void Start()
        {
            if (_rootInstance == null || (_mainThread != null && _mainThread.IsAlive))
            {
                return;
            }
            _mainThread = new Thread(runMain);
            _mainThread.IsBackground = true;
            _mainThread.Name = "JVM " + _mainClass.ClassName;
            _mainThread.Start();
            // A WelviNex sketch listens for its phone until the sketch quits.
            welvinex.WelviNexActivity activity = _lornedexRunnable as welvinex.WelviNexActivity;
            if (activity != null)
            {
                Thread phone = new Thread(activity.connectionThread);
                phone.IsBackground = true;
                phone.Start();
            }
        }

        private void runMain()
        {
            Frame root = new Frame(this, _apt, _debugger, _stdOut, null);
            _debugger.AddThread(root, _rootInstance);
            if (_lornedexRunnable != null)
            {
                _lornedexRunnable.SleepController = new Frame.SleepHandler(this, _debugger, root);
            }
            try
            {
                foreach (c.JavaClass clazz in _classes)
                {
                    c.Method clinit = _debugger.getStaticMethod(clazz.ClassName, "<clinit>", "()V");
                    if (clinit != null)
                    {
                        root.createFrame().invokeStatic(clazz.ClassName, clinit, new object[0]);
                    }
                }
                string main = _mainClass.ClassName;
                invokeIfPresent(root, main, "<init>");
                invokeIfPresent(root, main, "setup");
                c.Method loop = _rootInstance.getMethod(main, "loop", "()V");
                while (loop != null && _debugger.simRunning && (_lornedexRunnable == null || _lornedexRunnable.Running))
                {
                    root.createFrame().invoke(main, loop, _rootInstance, new object[0]);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                if (_debugger.simRunning && _stdOut != null)
                {
                    _stdOut.writeSystemOut("JVM stopped: " + ex.Message + "\r\n");
                }
            }
            finally
            {
                _debugger.RemoveThread(root);
            }
        }

        private void invokeIfPresent(Frame root, string className, string methodName)
        {
            c.Method method = _rootInstance.getMethod(className, methodName, "()V");
            if (method != null && _debugger.simRunning)
            {
                root.createFrame().invoke(className, method, _rootInstance, new object[0]);
            }
        }

        /// <summary>Runs instance.run() on a new JVM thread that shares the scheduler with the others.</summary>
        public void StartThread(ClassInstance instance)
        {
            Frame threadFrame = new Frame(this, _apt, _debugger, _stdOut, null);
            c.Method run = instance.getMethod(instance.className, "run", "()V");
            if (run == null)
            {
                return;
            }
            _debugger.AddThread(threadFrame, instance);
            Thread thread = new Thread(() => {
                try
                {
                    threadFrame.createFrame().invoke(instance.className, run, instance, new object[0]);
                }
                catch (Exception ex)
                {
                    if (_debugger.simRunning && _stdOut != null)
                    {
                        _stdOut.writeSystemOut("JVM thread stopped: " + ex.Message + "\r\n");
                    }
                }
                finally
                {
                    _debugger.RemoveThread(threadFrame);
                }
            });
            thread.IsBackground = true;
            lock (_threads)
            {
                _threads.Add(thread);
            }
            thread.Start();
        }

        /// <summary>Stops every JVM thread and tells the board the sketch has quit.</summary>
        public void stopSim()
        {
            if (_debugger != null)
            {
                _debugger.stop();
            }
            if (_lornedexRunnable != null)
            {
                _lornedexRunnable.quit();
            }
            if (_mainThread != null)
            {
                _mainThread.Join(1000);
            }
            lock (_threads)
            {
                foreach (Thread thread in _threads)
                {
                    thread.Join(1000);
                }
                _threads.Clear();
            }
            if (_debugger != null)
            {
                _debugger.Disposed = true;
            }
        }

        public object getStaticField(string name)
        {
            lock (_staticFields)
            {
                object value;
                return _staticFields.TryGetValue(name, out value) ? value : null;
            }
        }

        public void putStaticField(string name, object value)
        {
            lock (_staticFields)
            {
                _staticFields[name] = value;
            }
        }

        /// <summary>A loaded class by its dotted name; null for classes that run as .NET types.</summary>
        public c.JavaClass getClassDef(string className)
        {
            c.JavaClass clazz;
            return className != null && _classDefs.TryGetValue(className.Replace('/', '.'), out clazz) ? clazz : null;
        }

        public ClassInstance getRootInstance()
        {
            return _rootInstance;
        }

        /// <summary>The board's events: "interruptPinChanged" queues the named interrupt routine.</summary>
        public void registerEvent(string event_Renamed, object[] args)
        {
            if (event_Renamed == "interruptPinChanged" && args != null && args.Length > 0)
            {
                lock (_interrupts)
                {
                    _interrupts.Enqueue(Convert.ToString(args[0]));
                }
            }
        }

        /// <summary>
        /// Runs the interrupt routines queued since the last call, on the calling frame's thread,
        /// before its next instruction. True when one ran.
        /// </summary>
        public bool processInterrupts(Frame frame)
        {
            if (_interrupts.Count == 0 || frame.IsHardwareThread)
            {
                return false;
            }
            bool ran = false;
            while (true)
            {
                string routine;
                lock (_interrupts)
                {
                    if (_interrupts.Count == 0)
                    {
                        break;
                    }
                    routine = _interrupts.Dequeue();
                }
                c.Method method = _rootInstance.getMethod(_mainClass.ClassName, routine, "()V");
                if (method != null)
                {
                    frame.createFrame().invoke(_mainClass.ClassName, method, _rootInstance, new object[0]);
                    ran = true;
                }
            }
            return ran;
        }

        /// <summary>
        /// Exports the compiled sketch: the class files, each after its length as four big-endian
        /// bytes (the form AlriTorConverter reads), in dir as "&lt;first source name&gt;.rpc".
        /// Returns that path, or null when there is nothing compiled. The baud rate is not stored.
        /// </summary>
        public static string ExportRPC(IVBBApp app, JavaCompilerService appEngine, string[] files, string dir, string baud)
        {
            if (appEngine == null || files == null || files.Length == 0)
            {
                return null;
            }
            List<Stream> classes;
            try
            {
                classes = appEngine.JavaClasses;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            if (classes.Count == 0)
            {
                return null;
            }
            string path = Path.Combine(dir, Path.GetFileNameWithoutExtension(files[0]) + ".rpc");
            using (FileStream output = File.Create(path))
            {
                foreach (Stream clazz in classes)
                {
                    MemoryStream bytes = new MemoryStream();
                    clazz.CopyTo(bytes);
                    int length = (int)bytes.Length;
                    output.WriteByte((byte)(length >> 24));
                    output.WriteByte((byte)(length >> 16));
                    output.WriteByte((byte)(length >> 8));
                    output.WriteByte((byte)length);
                    bytes.WriteTo(output);
                }
            }
            return path;
        }
    }
}
