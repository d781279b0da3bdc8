/*
 * Tests that compile small Java sources to class files, one fresh temporary folder per source,
 * load them into a JVMRunner and check what they did. The runner runs each sketch on its own
 * thread after getDebuggerInstance and Start, so every test waits for a static "done", "ready" or
 * pin level before it reads static fields, pins, console text or debugger state. Language tests
 * run on a peripheral-free factory and poll on real time. Board tests wire a board to a UnoBench
 * on a two-component model and call Step once per loop pass, each pass one simulated millisecond,
 * then stop the runner in a finally block. The last class drives the whole application from a
 * newly created solution.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Linq;
using BELNONOR.Core;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.xml;
using com.solvaria.sim;
using com.solvaria.sim.components.uVM.containers;
using AppEngine;
using com.lornedex.apt;
using com.lornedex.aptDummy;
using com.solvaria.interfaces;
using v;
using Xunit;

namespace BELNONOR.Tests
{
    // Java sketches compiled through AppEngine.JavaCompilerService (the running stand-in
    // stubs/server) and run on the micro JVM by v.JVMRunner, as SourceProjectSheet and LornedexApp do.
    public class JvmTests
    {
        /// <summary>
        /// Licence provider handed to the compiler and the debug server; it holds no licences and
        /// refuses every Append and RemoveAt by returning false.
        /// </summary>
        class Licences : ILicenseProvider
        {
            /// <summary>
            /// A fresh random token for each instance, so no two providers made here share one.
            /// </summary>
            public string Token { get; set; } = Guid.NewGuid().ToString();
            public string LicensesCSV { get; set; } = "";
            public string Name { get { return "test"; } }
            public List<string> ReadLicenses() { return new List<string>(); }
            public bool Append(string license) { return false; }
            public bool RemoveAt(int index) { return false; }
        }

        // The console the sketch writes to (the program's Exec).
        internal class Console : IopenBELNONORExec
        {
            /// <summary>
            /// Shared by every write method and by Text, and locked by each of them, because the
            /// JVM thread writes while the test thread reads.
            /// </summary>
            public readonly StringBuilder Out = new StringBuilder();
            public void writeSystemOut(string s) { lock (Out) Out.Append(s); }
            /// <summary>
            /// Each int becomes one UTF-16 code unit, so a sketch writing byte by byte gets one
            /// character per byte.
            /// </summary>
            public void writeSystemOut(int b) { lock (Out) Out.Append((char)b); }
            public void writeWebResponse(string s) { }
            public void playTone(int frequency) { }
            public void clear() { }
            public void writeStdIn(string s) { }
            public void writeStdOut(string s) { lock (Out) Out.Append(s); }
            public void addStdInListener(IopenBELNONORExec listener) { }
            public void addStdOutListener(IopenBELNONORExec listener) { }
            public void RemoveStdOutListener(IopenBELNONORExec listener) { }
            public string Text { get { lock (Out) return Out.ToString(); } }
        }

        // The script runtime's range, list and iterator, as compiled sketches use them.
        [Fact]
        public void ScriptRangeListAndIteratorGiveTheirElements()
        {
            // A ForNextEnumerator whose start and end are both 3 yields nothing: the end is
            // exclusive, so equal bounds give an empty range.
            Assert.False(new AlriTor.Boojay.Lang.ForNextEnumerator(3, 3).GetEnumerator().MoveNext());

            var list = new AlriTor.Boojay.Lang.List();
            list.add("a");
            list.add("b");
            // The indexer replaces element 0, so the list reads c, b rather than growing to three
            // entries.
            list[0] = "c";
            Assert.Equal("[c, b]", list.ToString());

            var walked = new List<object>();
            // The iterator goes through RuntimeServices.GetEnumerable, as compiled script code
            // does, and walking it must give the same order as ToString.
            AlriTor.Boojay.Lang.Enumerator e = AlriTor.Boojay.Lang.RuntimeServices.GetEnumerable(list.iterator()).GetEnumerator();
            while (e.MoveNext())
                walked.Add(e.Current);
            Assert.Equal(new object[] { "c", "b" }, walked);
        }

        /// <summary>
        /// Shortcut for callers that don't need the path of the written source file.
        /// </summary>
        static JVMRunner Load(string name, string source, Console console)
        {
            string file;
            return Load(name, source, console, out file);
        }

        /// <summary>
        /// Writes the source as &lt;name&gt;.java, compiles it and loads the class; either failure
        /// stops the test at once, with the compiler's errors as the message. The name must match
        /// the public class in the source, because the file is named after it and the runner is
        /// asked to load it.
        /// </summary>
        static JVMRunner Load(string name, string source, Console console, out string file)
        {
            // A new folder named with a 32-digit GUID keeps parallel or repeated tests from
            // sharing or overwriting class files.
            string dir = Path.Combine(Path.GetTempPath(), "belnonor-jvm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, name + ".java");
            File.WriteAllText(file, source);
            var compiler = new JavaCompilerService();
            int code = compiler.CompileJavaClassFile(new List<string> { file }, new Licences(), false, null);
            // The compiler's error text is the assertion message, so a failed build shows why.
            Assert.True(code == JavaCompilerService.RESPONSE_JAVACLASS_OK, compiler.CompilerErrors);
            // The folder as the source sheet passes it (its solution's folder), with its separator.
            var runner = new JVMRunner(null, new[] { file }, name, dir + Path.DirectorySeparatorChar, console, false, compiler);
            // Load must succeed before Start is called, or later static-field reads have no class
            // to look in.
            Assert.True(runner.Load());
            return runner;
        }

        // Runs the sketch's class initialisers, constructor and setup() (it has no loop()) on the
        // JVM's own thread, on a board without peripherals; setup() ends by setting "done".
        static JVMRunner Run(string name, string body, string more = "")
        {
            // The body goes inside a public class that extends BelnonorDUO and declares "static
            // int done". Extra top-level classes in "more" follow its closing brace.
            var console = new Console();
            JVMRunner runner = Load(name, "import solvaria.alriTor.boards.*;\npublic class " + name + " extends BelnonorDUO {\n" +
                "static int done;\n" + body + "\n}\n" + more, console);
            // The debugger instance is created before Start, on a dummy peripheral factory, so the
            // sketch runs with no board attached.
            runner.getDebuggerInstance(new PeriheralFactoryDummyImpl(), null, null);
            runner.Start();
            // Polls at most 100 times at 50 ms, about 5 s. getStaticField returns a boxed value,
            // and object.Equals is true only for a boxed Int32 equal to 1.
            for (int i = 0; i < 100 && !Equals(runner.getStaticField(name + ".done"), 1); i++)
                Thread.Sleep(50);
            // On a timeout the console text becomes the message, showing anything the sketch
            // printed before it stalled.
            Assert.True(Equals(runner.getStaticField(name + ".done"), 1), console.Text);
            return runner;
        }

        /// <summary>
        /// Expected values traced through the Java code. sum adds the even squares 4+16+36+64+100 =
        /// 220 and subtracts the odd numbers 1+3+5+7+9 = 25, giving 195. big is 300000000/7+7 =
        /// 42857149, computed in long. sign is -17&gt;&gt;2 = -5, an arithmetic shift. picked is
        /// set by both switches.
        /// </summary>
        [Fact]
        public void ArithmeticAndBranches()
        {
            JVMRunner jvm = Run("Calc",
                "static int sum; static long big; static int sign; static double ratio; static int picked;\n" +
                "public void setup() {\n" +
                "  for (int i = 1; i <= 10; i++) { if (i % 2 == 0) sum += i * i; else sum -= i; }\n" +
                "  big = 100000L * 3000; big = big / 7 + 7;\n" +
                "  int a = -17; sign = a < 0 ? (a >> 2) : 1;\n" +
                "  ratio = 7.0 / 2;\n" +
                "  switch (sum % 7) { case 0: picked = 10; break; case 6: picked = 60; break; default: picked = -1; }\n" +
                "  switch (a) { case -100: picked += 1; break; case -17: picked += 2; break; case 1000: picked += 3; break; }\n" +
                "  done = 1;\n" +
                "}");
            // The product 100000L*3000 overflows an int, so a long-arithmetic error would show
            // here.
            Assert.Equal(220 - 25, jvm.getStaticField("Calc.sum"));
            Assert.Equal(100000L * 3000 / 7 + 7, jvm.getStaticField("Calc.big"));
            Assert.Equal(-17 >> 2, jvm.getStaticField("Calc.sign"));
            Assert.Equal(3.5, jvm.getStaticField("Calc.ratio"));
            // Since 195 % 7 is 6, the first switch sets 60 and the second adds 2 for a == -17,
            // giving 62. The conditional expression in the assertion evaluates to 62 for that
            // reason.
            Assert.Equal(195 % 7 == 6 ? 62 : -1 + 2, jvm.getStaticField("Calc.picked"));
        }

        /// <summary>
        /// Checks one- and two-dimensional arrays, array initialisers and signed bytes. grid is
        /// m[2][3]*m[1][0]+m[0].length = 9*4+4 = 40.
        /// </summary>
        [Fact]
        public void ArraysAreIndexedFilledAndSized()
        {
            JVMRunner jvm = Run("Arrays",
                "static int total; static int length; static int grid; static char letter; static int bytes;\n" +
                "public void setup() {\n" +
                "  int[] squares = new int[6];\n" +
                "  for (int i = 0; i < squares.length; i++) squares[i] = i * i;\n" +
                "  for (int i = 0; i < squares.length; i++) total += squares[i];\n" +
                "  length = squares.length;\n" +
                "  int[][] m = new int[3][4]; m[2][3] = 9; m[1][0] = 4; grid = m[2][3] * m[1][0] + m[0].length;\n" +
                "  char[] word = { 'p', 'i', 'n' }; letter = word[2];\n" +
                "  byte[] raw = new byte[] { (byte)200, 5 }; bytes = (raw[0] & 0xFF) + raw[1];\n" +
                "  done = 1;\n" +
                "}");
            Assert.Equal(0 + 1 + 4 + 9 + 16 + 25, jvm.getStaticField("Arrays.total"));
            Assert.Equal(6, jvm.getStaticField("Arrays.length"));
            Assert.Equal(40, jvm.getStaticField("Arrays.grid"));
            Assert.Equal('n', Convert.ToChar(jvm.getStaticField("Arrays.letter")));
            // (byte)200 is stored as -56, and masking with 0xFF brings it back to 200, so 200+5 =
            // 205. Without the mask the sum would be -51.
            Assert.Equal(205, jvm.getStaticField("Arrays.bytes"));
        }

        /// <summary>
        /// area is r.area() 12 plus q.area() 25 (Square passes 5 for both sides) plus the instance
        /// field own, which is 3: 40. After r.w = 10, r.area() is 40, and Rect.made counts both
        /// constructions, giving 42.
        /// </summary>
        [Fact]
        public void ObjectsKeepTheirOwnFieldsAndVirtualCallsGoToTheSubclass()
        {
            JVMRunner jvm = Run("Shapes",
                "static int area; static int count; static String name; int own = 3;\n" +
                "public void setup() {\n" +
                "  Rect r = new Rect(3, 4); Rect q = new Square(5);\n" +
                "  area = r.area() + q.area() + own;\n" +
                "  r.w = 10; count = r.area() + Rect.made;\n" +
                "  name = q.name() + \"/\" + r.name();\n" +
                "  done = 1;\n" +
                "}",
                "class Rect { static int made; int w, h;\n" +
                "  Rect(int w, int h) { this.w = w; this.h = h; made++; }\n" +
                "  int area() { return w * h; }\n" +
                "  String name() { return \"rect\"; } }\n" +
                "class Square extends Rect { Square(int s) { super(s, s); }\n" +
                "  String name() { return \"square\"; } }\n");
            Assert.Equal(12 + 25 + 3, jvm.getStaticField("Shapes.area"));
            Assert.Equal(40 + 2, jvm.getStaticField("Shapes.count"));
            // q is declared as Rect, yet name() must dispatch to Square's override, and r keeps
            // Rect's version.
            Assert.Equal("square/rect", jvm.getStaticField("Shapes.name"));
        }

        /// <summary>
        /// Counter.n starts from START at 100 and two bumps make it 102. table[1] becomes 2+40 =
        /// 42, so seen is 42+102+100 = 244. The static initialiser must run only once, or n would
        /// start over.
        /// </summary>
        [Fact]
        public void StaticFieldsAreInitialisedOnceAndShared()
        {
            JVMRunner jvm = Run("Statics",
                "static int base = 40; static int[] table = { 1, 2, 3 }; static int seen;\n" +
                "public void setup() {\n" +
                "  Counter.bump(); Counter.bump();\n" +
                "  table[1] += base; seen = table[1] + Counter.n + Counter.START;\n" +
                "  done = 1;\n" +
                "}",
                "class Counter { static final int START = 100; static int n = START;\n" +
                "  static void bump() { n++; } }\n");
            Assert.Equal(42 + 102 + 100, jvm.getStaticField("Statics.seen"));
            Assert.Equal(102, jvm.getStaticField("Counter.n"));
        }

        /// <summary>
        /// Two constructions of Tally must not rerun its static initialiser, which would reset n to
        /// 0 after setup stored 5.
        /// </summary>
        [Fact]
        public void MakingAnInstanceLeavesTheStaticFieldsOfItsClassAsTheyAre()
        {
            JVMRunner jvm = Run("Made",
                "public void setup() { Tally.n = 5; new Tally(); new Tally(); done = 1; }",
                "class Tally { static int n; }\n");
            Assert.Equal(5, jvm.getStaticField("Tally.n"));
        }

        /// <summary>
        /// Traced: check(5) adds 5. nested(50) throws, and its finally adds 1000 before the
        /// exception leaves. The skipped store and the skipped 100000 are never added. The catch
        /// adds 20, the outer finally 300, and the Oops thrown from the virtual call adds 4000, for
        /// 5325 in all.
        /// </summary>
        [Fact]
        public void ExceptionsReachTheHandlerOfTheirCallerAndFinallyRuns()
        {
            // Thrown in a called static method, passed through a finally block (Janino writes it
            // with jsr/ret), caught in setup(); then a sketch's own exception class thrown by a
            // virtual call.
            JVMRunner jvm = Run("Faults",
                "static int trace;\n" +
                "static int check(int v) { if (v > 10) throw new RuntimeException(); return v; }\n" +
                "static int nested(int v) { try { return check(v); } finally { trace += 1000; } }\n" +
                "public void setup() {\n" +
                "  try { trace += check(5); trace += nested(50); trace += 100000; }\n" +
                "  catch (RuntimeException e) { trace += 20; }\n" +
                "  finally { trace += 300; }\n" +
                "  try { trace += new Oops().fail(7); } catch (Oops e) { trace += 4000; }\n" +
                "  done = 1;\n" +
                "}",
                "class Oops extends RuntimeException { int fail(int v) { throw new Oops(); } }\n");
            Assert.Equal(5 + 1000 + 20 + 300 + 4000, jvm.getStaticField("Faults.trace"));
        }

        /// <summary>
        /// 10/zero raises ArithmeticException, which skips the Oops handler and adds 300. In
        /// guarded(), the Oops doesn't match the Alarm catch, so only its finally adds 10. The
        /// exception then passes the caller's Alarm handler and lands in the RuntimeException one,
        /// adding 4000, for 4310 in all.
        /// </summary>
        [Fact]
        public void AnExceptionGoesToTheCatchBlockOfItsTypeAndPassesFinallyToTheCaller()
        {
            JVMRunner jvm = Run("Catches",
                "static int trace; static int zero;\n" +
                "static void guarded() { try { throw new Oops(); } catch (Alarm e) { trace += 1; } finally { trace += 10; } }\n" +
                "public void setup() {\n" +
                "  try { trace += 10 / zero; } catch (Oops e) { trace += 2; } catch (ArithmeticException e) { trace += 300; }\n" +
                "  try { guarded(); } catch (Alarm e) { trace += 3; } catch (RuntimeException e) { trace += 4000; }\n" +
                "  done = 1;\n" +
                "}",
                "class Oops extends RuntimeException { }\nclass Alarm extends RuntimeException { }\n");
            Assert.Equal(300 + 10 + 4000, jvm.getStaticField("Catches.trace"));
        }

        /// <summary>
        /// Calls to the sketch API inherited from BelnonorDUO. map(512,0,1023,0,255) works in
        /// integers: 130560/1023 truncates to 127. The two constrain calls clip to 255 and 0, which
        /// sum to 255. max(abs(-9), min(7,12)) is max(9,7) = 9.
        /// </summary>
        [Fact]
        public void CallsIntoTheSketchApiReturnItsResults()
        {
            JVMRunner jvm = Run("Api",
                "static int mapped; static int clipped; static int biggest; static double root; static int upper;\n" +
                "public void setup() {\n" +
                "  mapped = map(512, 0, 1023, 0, 255);\n" +
                "  clipped = constrain(300, 0, 255) + constrain(-4, 0, 255);\n" +
                "  biggest = max(abs(-9), min(7, 12));\n" +
                "  root = sqrt(2.25);\n" +
                "  upper = toUpperCase('q');\n" +
                "  done = 1;\n" +
                "}");
            Assert.Equal(512 * 255 / 1023, jvm.getStaticField("Api.mapped"));
            Assert.Equal(255, jvm.getStaticField("Api.clipped"));
            Assert.Equal(9, jvm.getStaticField("Api.biggest"));
            Assert.Equal(1.5, jvm.getStaticField("Api.root"));
            Assert.Equal((int)'Q', jvm.getStaticField("Api.upper"));
        }

        // A sketch run on the Uno board until it sets "done", the board stepped as the run loop
        // steps it; before that, once it sets "ready", typed is what the console sends it.
        static void RunOnUno(JVMRunner jvm, UnoBench bench, string name, Keyboard keyboard = null, string typed = null)
        {
            // Attaches the bench's board as peripheral factory before Start, then steps it one
            // simulated millisecond per pass for up to 3000 passes.
            jvm.getDebuggerInstance(bench.Board, null, null);
            jvm.Start();
            try
            {
                for (int ms = 0; ms < 3000 && !Equals(jvm.getStaticField(name + ".done"), 1); ms++)
                {
                    // The typed text is sent only once the sketch sets "ready", meaning
                    // Serial.begin has run and registered its listener. It is then cleared so it
                    // goes out exactly once.
                    if (typed != null && Equals(jvm.getStaticField(name + ".ready"), 1))
                    {
                        keyboard.Listener.writeStdIn(typed);
                        typed = null;
                    }
                    bench.Step();
                    Thread.Sleep(1);
                }
            }
            finally
            {
                // The runner is stopped even when an assertion or step throws, so its thread
                // doesn't outlive the test.
                jvm.stopSim();
            }
        }

        // The console with its input side: what is typed goes to the listener the sketch's
        // Serial registered, as the program's console passes it on.
        internal class Keyboard : Console, IopenBELNONORExec
        {
            /// <summary>
            /// The listener the sketch's Serial registers; writeStdIn on it delivers the typed
            /// characters. It stays null until the sketch registers one.
            /// </summary>
            public IopenBELNONORExec Listener;
            /// <summary>
            /// Keyboard lists IopenBELNONORExec again, so calls made through the interface reach
            /// this hiding method rather than Console's empty one.
            /// </summary>
            public new void addStdInListener(IopenBELNONORExec listener) { Listener = listener; }
        }

        /// <summary>
        /// Both paths must print zero as a single digit in hex and octal, and 0x1234 as its four
        /// hex digits.
        /// </summary>
        [Fact]
        public void HexAndOctalPrintsGiveTheirDigits()
        {
            // Serial.print formats with the sketch API's formatter, String(value, base) with the
            // Arduino library's.
            var console = new Console();
            JVMRunner jvm = Load("Digits", "import solvaria.alriTor.boards.*;\n" +
                "public class Digits extends BelnonorDUO {\n  static int done; static String text;\n" +
                "  public void setup() {\n" +
                "    Serial.begin(9600);\n" +
                "    Serial.print(0, HEX); Serial.print(\",\"); Serial.print(0x1234, HEX); Serial.print(\",\"); Serial.print(0, OCT); Serial.println();\n" +
                "    text = String(0, HEX) + \",\" + String(0x1234, HEX) + \",\" + String(0, OCT);\n" +
                "    done = 1;\n  }\n}\n", console);
            RunOnUno(jvm, new UnoBench(console), "Digits");
            // println ends the line with carriage return and line feed, which is why the expected
            // text includes both.
            Assert.Contains("0,1234,0\r\n", console.Text);
            Assert.Equal("0,1234,0", jvm.getStaticField("Digits.text"));
        }

        /// <summary>
        /// Serial.parseInt reads 12 and stops at the first character that can't continue the
        /// number, the '.' or the inner '-'. readln then returns that character and what follows on
        /// the line.
        /// </summary>
        [Theory]
        [InlineData("12.5\n", ".5")]
        [InlineData("12-3\n", "-3")]
        public void TypedNumberParsesUpToItsDecimalPointOrInnerSignAndTheRestOfTheLineStaysReadable(string typed, string rest)
        {
            var keyboard = new Keyboard();
            JVMRunner jvm = Load("Typed", "import solvaria.alriTor.boards.*;\n" +
                "public class Typed extends BelnonorDUO {\n  static int ready; static int done; static int number; static String rest;\n" +
                "  public void setup() { Serial.begin(9600); ready = 1; }\n" +
                "  public void loop() {\n" +
                "    if (done == 0 && Serial.available() > 0) { number = Serial.parseInt(); rest = Serial.readln(); done = 1; }\n" +
                "    delay(1);\n  }\n}\n", keyboard);
            // The keyboard is both the sketch's console and its input side; the text is typed once
            // "ready" is set.
            RunOnUno(jvm, new UnoBench(keyboard), "Typed", keyboard, typed);
            Assert.True(Equals(jvm.getStaticField("Typed.done"), 1), keyboard.Text);
            Assert.Equal(12, jvm.getStaticField("Typed.number"));
            // The point or sign parseInt stopped at is the first character of the rest of the line.
            Assert.Equal(rest, jvm.getStaticField("Typed.rest"));
        }

        /// <summary>
        /// With a 20 ms timeout and no input at all, parseInt must give up and return 0 rather than
        /// block. The sketch then sets "done" within the 3000-step limit.
        /// </summary>
        [Fact]
        public void ParseIntGivesZeroWhenNoDigitsArriveBeforeTheTimeout()
        {
            var console = new Console();
            JVMRunner jvm = Load("NoDigits", "import solvaria.alriTor.boards.*;\n" +
                "public class NoDigits extends BelnonorDUO {\n  static int done; static int number;\n" +
                "  public void setup() { Serial.begin(9600); Serial.setTimeout(20); number = Serial.parseInt(); done = 1; }\n}\n", console);
            RunOnUno(jvm, new UnoBench(console), "NoDigits");
            Assert.Equal(0, jvm.getStaticField("NoDigits.number"));
        }

        // The application as far as the board uses it: its platform toolkit, which makes XML
        // documents from the program's own embedded resources by the name asked for.
        class App : RealProxy
        {
            /// <summary>
            /// The interface this proxy stands for, used only to name it in the
            /// NotSupportedException message.
            /// </summary>
            readonly Type type;
            public App(Type type) : base(type) { this.type = type; }

            /// <summary>
            /// Serves each call by method name. Property reads arrive as get_&lt;Name&gt;, so
            /// get_PlatformToolkit returns a second proxy typed as IPlatformToolkit. Any member not
            /// listed throws NotSupportedException naming the interface and member.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result;
                if (call.MethodName == "get_PlatformToolkit")
                    result = new App(typeof(IPlatformToolkit)).GetTransparentProxy();
                else if (call.MethodName == "CreateXmlDocument")
                {
                    IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
                    // The first argument is a manifest resource name of the assembly that holds
                    // JVMRunner. A name not found gives a null stream, and reading from it throws.
                    using (Stream s = typeof(JVMRunner).Assembly.GetManifestResourceStream((string)call.InArgs[0]))
                        doc.LoadXml(new StreamReader(s).ReadToEnd());
                    result = doc;
                }
                else if (call.MethodName == "SendToast" || call.MethodName == "get_AccessToken")
                    result = null;
                else if (call.MethodName == "GetStringResource")
                {
                    using (Stream s = typeof(JVMRunner).Assembly.GetManifestResourceStream((string)call.InArgs[0]))
                        result = new StreamReader(s).ReadToEnd();
                }
                else
                    throw new NotSupportedException(type.Name + "." + call.MethodName);
                // The result goes back with no out arguments and the call's logical context, as
                // the remoting proxy expects.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// The application object the boards are built with, as an IVBBApp transparent proxy over
        /// App.
        /// </summary>
        static IVBBApp NewApp()
        {
            return (IVBBApp)new App(typeof(IVBBApp)).GetTransparentProxy();
        }

        // An Arduino Uno uVM board (component 1) on a breadboard whose component 0, this bench,
        // is linked to the board's header pin k at its own pin k. The board is wired as the
        // runtime wires it and stepped as the run loop steps it, a millisecond at a time.
        class UnoBench : OpenBELNONORComponent
        {
            /// <summary>
            /// Holds the two components: the bench is component 0, the board component 1.
            /// </summary>
            readonly OpenBELNONORModel model = new OpenBELNONORModel(null, 2);
            readonly IopenBELNONORPortInterface pins;
            public readonly ArduinoStandard Board;
            /// <summary>
            /// Simulated seconds handed to the scheduler's Sweep. It starts at 1 and grows by 0.001
            /// on each Step.
            /// </summary>
            double time = 1;

            /// <summary>
            /// Builds the standard board in the temporary folder with the given console and the
            /// proxied app, then links the given header pins.
            /// </summary>
            public UnoBench(IopenBELNONORExec console, params int[] headerPins)
                : this(new ArduinoStandard(System.IO.Path.GetTempPath(), console, NewApp(), null), headerPins)
            {
            }

            // Another board of the family (its own package) in the Uno's place.
            public UnoBench(ArduinoStandard board, params int[] headerPins)
            {
                // The board's device package is loaded and its properties applied before the pins
                // are wired, since wiring reads Board.PinCount.
                Board = board;
                Board.DevicePackage.Load();
                Board.propertyChanged();
                // Each header pin p of the board (component 1) is linked to the bench's pin p
                // (component 0), so Get(p) reads what the board drives on p.
                foreach (int p in headerPins)
                    model.addLink(1, p, 0, p);
                // Component ids are set before getComponentPins is called with each component.
                ComponentId = 0;
                Board.ComponentId = 1;
                pins = model.getComponentPins(0, this, Board.PinCount);
                Board.wirePins(model.getComponentPins(1, Board, Board.PinCount), new OpenBELNONORWiringErrors());
            }

            /// <summary>
            /// One millisecond: the board steps 0.001 s, then the model's scheduler starts a new
            /// step and sweeps up to the new time. Tests call it once per loop pass, so loop
            /// counters count simulated milliseconds.
            /// </summary>
            public void Step()
            {
                var info = new OpenBELNONORStepInfoImpl();
                Board.step(0.001, info);
                time += 0.001;
                model.getScheduler.initStep();
                model.getScheduler.Sweep(time);
            }

            public bool Get(int pin)
            {
                // The bench's own node at the pin, read as a logic level.
                return pins.getPin(pin).BooleanVoltage;
            }

            // The bench's own node at header pin k, to drive it as another part would.
            public IOpenBELNONORVoltage Pin(int pin)
            {
                return pins.getPin(pin);
            }
        }

        /// <summary>
        /// The sketch holds each level for 100 ms and the test records each change of D13 with the
        /// step it was seen on. Five changes are enough to measure at least three full periods.
        /// </summary>
        [Fact]
        public void BlinkSketchTogglesPin13OfTheUnoBoardAndPrintsToTheConsole()
        {
            var console = new Console();
            JVMRunner jvm = Load("Blink",
                "import solvaria.alriTor.boards.*;\n" +
                "public class Blink extends BelnonorDUO {\n" +
                "  public void setup() { pinMode(13, OUTPUT); Serial.begin(9600); Serial.println(\"blink\"); }\n" +
                "  public void loop() { digitalWrite(13, HIGH); delay(100); digitalWrite(13, LOW); delay(100); }\n" +
                "}\n", console);
            var bench = new UnoBench(console, 14); // header pin 14 is D13
            jvm.getDebuggerInstance(bench.Board, null, null);
            jvm.Start();
            var levels = new List<bool>();
            var at = new List<int>();
            // Stops after 1000 steps or once five levels are recorded. The first entry is the
            // level seen on the first step, whether or not the sketch has set it yet.
            for (int ms = 0; ms < 1000 && levels.Count < 5; ms++)
            {
                bench.Step();
                Thread.Sleep(1);
                bool level = bench.Get(14);
                // An entry is added only when the level differs from the last one recorded, so
                // "levels" alternates and "at" holds the step of each change.
                if (levels.Count == 0 || levels[levels.Count - 1] != level)
                {
                    levels.Add(level);
                    at.Add(ms);
                }
            }
            jvm.stopSim();
            // The failure message shows the recorded levels and the console output.
            Assert.True(levels.Count >= 5, string.Join(",", levels) + " " + console.Text);
            Assert.Contains("blink", console.Text);
            // Each delay(100) holds the level for 100 ms of simulated time.
            for (int i = 2; i < at.Count; i++)
                Assert.InRange(at[i] - at[i - 1], 90, 110);
        }

        // A program of the board's own, run as a .NET class rather than a Java sketch.
        public class Started : lornedex.LornedexRunnable
        {
            /// <summary>
            /// Static, so it stays set once any Started has run. A second run within the same
            /// process would pass without waiting.
            /// </summary>
            public static readonly ManualResetEvent Ran = new ManualResetEvent(false);
            public override void Run() { Ran.Set(); }
        }

        /// <summary>
        /// Naming the class by its assembly-qualified name lets the board create it with
        /// reflection. One Step must both create the instance and start Run, which signals Ran
        /// within 5 s.
        /// </summary>
        [Fact]
        public void TheBoardsDefaultClassStartsOnItsFirstStep()
        {
            var bench = new UnoBench(new Console());
            bench.Board.updateDefaultRunnable(typeof(Started).AssemblyQualifiedName);
            bench.Step();
            Assert.IsType<Started>(bench.Board.Runnable);
            Assert.True(Started.Ran.WaitOne(5000));
        }

        // A sketch's pulse listener: the length of the pulse it was handed.
        class Pulses : PulseListener
        {
            /// <summary>
            /// Written on the thread that reports the pulse and read after Arrived is signalled.
            /// </summary>
            public long Micros;
            public readonly ManualResetEvent Arrived = new ManualResetEvent(false);
            public void pulseArrived(PulseEvent e) { Micros = e.DurationMicroSeconds; Arrived.Set(); }
        }

        /// <summary>
        /// One pulse of about 10 ms is made on D2 by holding the bench's node at the monitored
        /// level for ten steps. The monitor must report 9000–11000 µs. The capture unit and the
        /// high or low kind are combined as bit flags.
        /// </summary>
        [Theory]
        [InlineData(PulseMonitor.MONITOR_HIGH_PULSE, true)]
        [InlineData(PulseMonitor.MONITOR_LOW_PULSE, false)]
        public void APulseMonitorHandsTheLengthOfAPulseToItsListener(int kind, bool level)
        {
            var bench = new UnoBench(new Console(), 3); // header pin 3 is D2, capture unit 2's pin
            // The bench becomes the voltage source on the node, starting at the opposite level, so
            // the first change counts as the pulse's start edge.
            bench.Pin(3).RegisterAsVoltageSource(bench, level ? 0 : 1);
            // One step settles the idle level before the monitor starts, so no edge appears at
            // start.
            bench.Step();
            var pulses = new Pulses();
            bench.Board.createPulseMonitor(pulses, PulseMonitor.IMPLEMENTATION_CCP2 | kind, 0L, 0).start();
            bench.Pin(3).BooleanVoltage = level;
            for (int ms = 0; ms < 10; ms++)
                bench.Step();
            // The return edge ends the pulse, and one more step lets the board see it.
            bench.Pin(3).BooleanVoltage = !level;
            bench.Step();
            Assert.True(pulses.Arrived.WaitOne(5000));
            Assert.InRange(pulses.Micros, 9000, 11000);
        }

        // The debug views' side of the debugger: records each halt.
        class Halts : IDebugger
        {
            /// <summary>
            /// Incremented on the JVM thread and read by the test thread, hence Interlocked.
            /// </summary>
            public int Count;
            public void attach(IDebugee debugee, string debuggerName) { }
            public void notifyHalt(string debuggerName, string debuggeeMessage) { Interlocked.Increment(ref Count); }
        }

        [Fact]
        public void BreakpointHaltsTheSketchAndAStepRunsOneLine()
        {
            var console = new Console();
            string file;
            JVMRunner jvm = Load("Halting",
                "import solvaria.alriTor.boards.*;\n" +
                "public class Halting extends BelnonorDUO {\n" +
                "  public void setup() { pinMode(13, OUTPUT); }\n" +
                "  public void loop() {\n" +
                "    digitalWrite(13, HIGH);\n" +
                "    delay(100);\n" +
                "    digitalWrite(13, LOW);\n" +
                "    delay(100);\n" +
                "  }\n" +
                "}\n", console, out file);
            var bench = new UnoBench(console, 14);
            var halts = new Halts();
            MicroJVMDebugger debugger = jvm.getDebuggerInstance(bench.Board, null, halts);
            // The debugger returns the lines it accepted; an unbreakable line would be left out of
            // the returned array.
            Assert.Equal(new[] { 7 }, debugger.RequestBreakpoints(file, new[] { 7 }));
            jvm.Start();
            try
            {
                int ms = 0;
                // Steps the board until the first halt, for at most 1000 simulated milliseconds.
                for (; ms < 1000 && halts.Count == 0; ms++)
                {
                    bench.Step();
                    Thread.Sleep(1);
                }
                Assert.Equal(1, halts.Count);
                Assert.Equal(7, debugger.SourceLineFromPC(debugger.PC));
                // Halted before line 7 runs: D13 stays high however long the board runs on.
                for (int i = 0; i < 300; i++)
                    bench.Step();
                Thread.Sleep(300);
                Assert.True(bench.Get(14));
                Assert.Equal(1, halts.Count);

                debugger.step();
                // After the step command, the board keeps stepping until the second halt arrives,
                // for up to 50 passes.
                for (int i = 0; i < 50 && halts.Count == 1; i++)
                {
                    bench.Step();
                    Thread.Sleep(10);
                }
                Assert.Equal(2, halts.Count);
                Assert.Equal(8, debugger.SourceLineFromPC(debugger.PC));
                Assert.False(bench.Get(14));
            }
            finally
            {
                jvm.stopSim();
            }
        }

        /// <summary>
        /// Port 0 makes the OS choose a free loopback port. The probe is stopped at once so the
        /// debug server can bind that port.
        /// </summary>
        [Fact]
        public void DebugServerAnswersABreakpointCommandOnLoopback()
        {
            // The remote debugger's protocol: "b<lines>,\n" sets breakpoints, "l<length>,<source>"
            // compiles and runs a sketch; each halt is answered with the debug XML of the JVM.
            var console = new Console();
            var bench = new UnoBench(console, 14);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var app = (IVBBApp)new App(typeof(IVBBApp)).GetTransparentProxy();
            var server = new AlriTor.DebugServer.DebugServer(app, new Licences(), bench.Board, null, port, "test", null, console);
            server.StartService();
            var client = new TcpClient();
            try
            {
                // The server starts listening asynchronously, so connection is retried for up to
                // 50 tries, 100 ms apart.
                for (int i = 0; i < 50 && !client.Connected; i++)
                {
                    try { client.Connect(IPAddress.Loopback, port); }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                NetworkStream net = client.GetStream();
                string sketch =
                    "import solvaria.alriTor.boards.*;\n" +
                    "public class AlriTorApp extends BelnonorDUO {\n" +
                    "  public void setup() { pinMode(13, OUTPUT); }\n" +
                    "  public void loop() {\n" +
                    "    digitalWrite(13, HIGH);\n" +
                    "    delay(10);\n" +
                    "    digitalWrite(13, LOW);\n" +
                    "    delay(10);\n" +
                    "  }\n" +
                    "}\n";
                // The length prefix counts characters. The sketch is ASCII, so it equals the byte
                // count the server reads. The class must be named AlriTorApp, as in this sketch.
                byte[] command = Encoding.ASCII.GetBytes("b7,\n" + "l" + sketch.Length + "," + sketch);
                net.Write(command, 0, command.Length);

                var answer = new StringBuilder();
                byte[] buffer = new byte[4096];
                for (int ms = 0; ms < 3000 && !answer.ToString().Contains("</DEBUG>"); ms++)
                {
                    bench.Step();
                    Thread.Sleep(1);
                    // Appends whatever has arrived without blocking. Each chunk is decoded on its
                    // own, which holds for ASCII replies.
                    while (net.DataAvailable)
                        answer.Append(Encoding.UTF8.GetString(buffer, 0, net.Read(buffer, 0, buffer.Length)));
                }
                Assert.Contains("</DEBUG>", answer.ToString());
                // The reply must name the halted method and the breakpoint's line, 7, which is
                // digitalWrite(13, LOW) in loop().
                Assert.Contains("method=\"loop\"", answer.ToString());
                Assert.Contains("sourceLine=\"7\"", answer.ToString());
            }
            finally
            {
                client.Close();
                server.StopService();
            }
        }

        /// <summary>
        /// The sketch's folder is taken from the path Load wrote the source to, and SDDir is made
        /// there before the run starts.
        /// </summary>
        [Fact]
        public void TMRpcmPlaysFromTheSDFolderOfTheSketchsFolderAndSaysWhereThereIsNoWaveOutput()
        {
            // A WAV file in SDDir of the sketch's folder, played by the Arduino library's TMRpcm
            // from an Arduino sketch bound to its board by the runner.
            var console = new Console();
            var bench = new UnoBench(console, 14);
            string file;
            JVMRunner jvm = Load("Player", "import lornedex.compatibility.arduino.*;\n" +
                "public class Player extends Arduino {\n  static int done;\n" +
                "  public void setup() { TMRpcm player = new TMRpcm(this); player.play(\"tone.wav\"); done = 1; }\n}\n", console, out file);
            string sd = Path.Combine(Path.GetDirectoryName(file), "SDDir");
            Directory.CreateDirectory(sd);
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            // A RIFF/WAVE header: chunk size 36 plus the data length, then a 16-byte PCM format
            // block for one channel at 8000 samples a second with 16-bit samples. Its byte rate
            // 16000 = 8000 × 2 and block align 2 follow from those. Then come 800 zero data bytes.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 800); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(800); w.Write(new byte[800]);
            File.WriteAllBytes(Path.Combine(sd, "tone.wav"), wav.ToArray());

            jvm.getDebuggerInstance(bench.Board, null, null);
            jvm.Start();
            // The board's clock runs: every 100th instruction of any sketch waits on it.
            for (int ms = 0; ms < 5000 && !Equals(jvm.getStaticField("Player.done"), 1); ms++)
            {
                bench.Step();
                Thread.Sleep(1);
            }
            jvm.stopSim();
            // Objects left by the run are collected and their finalizers run before the console
            // text is checked.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Without a wave output the library prints that it cannot play the file, naming the
            // full path under SDDir.
            Assert.Contains("TMRpcm cannot play " + Path.Combine(sd, "tone.wav"), console.Text);
            Assert.Equal(1, jvm.getStaticField("Player.done"));
        }

        // A ladder sketch started on the bench's Uno: D12 an open input, the rung's result goes
        // out on D13 each scan, one scan a millisecond.
        static JVMRunner StartLadder(string name, string rung, Console console, UnoBench bench)
        {
            JVMRunner jvm = Load(name, "import lornedex.compatibility.arduino.*;\n" +
                "public class " + name + " extends Arduino {\n  long timer0 = 0;\n" +
                "  public void setup() { pinMode(12, INPUT); pinMode(13, OUTPUT); }\n" +
                "  public void loop() { " + rung + " out(13); delay(1); }\n}\n", console);
            jvm.getDebuggerInstance(bench.Board, null, null);
            jvm.Start();
            return jvm;
        }

        /// <summary>
        /// D12 is open, so the normally closed contact keeps the rung high from the start. D13
        /// should come on after about 50 ms; the test allows it from 40 steps on and fails if it
        /// hasn't come on within 1000.
        /// </summary>
        [Fact]
        public void ALadderOnDelayTimerTurnsItsOutputOnAfterItsPeriod()
        {
            // The rung, a normally closed contact on the open input D12, goes through a 50 ms
            // on-delay onto D13.
            var console = new Console();
            // Header pins 13 and 14 are D12 and D13, both linked to the bench.
            var bench = new UnoBench(console, 13, 14);
            JVMRunner jvm = StartLadder("OnDelay", "inNot(12); timerOn(timer0, 50);", console, bench);
            int ms = 0;
            for (; ms < 1000 && !bench.Get(14); ms++)
            {
                bench.Step();
                Thread.Sleep(1);
            }
            jvm.stopSim();
            Assert.True(bench.Get(14), console.Text);
            Assert.True(ms >= 40, "on after " + ms + " ms");
        }

        /// <summary>
        /// The rung drops at about 30 ms, and the off-delay holds D13 for another 50 ms, so it goes
        /// low near 80 ms. The last step with D13 high must fall between 55 and 150.
        /// </summary>
        [Fact]
        public void ALadderOffDelayTimerHoldsItsOutputOnForItsPeriodAfterTheRungDrops()
        {
            // The rung is high for the first 30 ms (a normally closed contact on the open D12),
            // then low (a normally open one); a 50 ms off-delay drives D13.
            var console = new Console();
            var bench = new UnoBench(console, 13, 14);
            JVMRunner jvm = StartLadder("OffDelay", "if (millis() < 30) inNot(12); else in(12); timerOff(timer0, 50);", console, bench);
            int lastHigh = -1;
            for (int ms = 0; ms < 200; ms++)
            {
                bench.Step();
                Thread.Sleep(1);
                if (bench.Get(14))
                    lastHigh = ms;
            }
            jvm.stopSim();
            Assert.InRange(lastHigh, 55, 150);
        }

        /// <summary>
        /// With 20 ms low and 20 ms high, one cycle takes about 40 ms. Three rising edges of D13,
        /// counted as low-to-high changes between steps, must appear within 1000 steps.
        /// </summary>
        [Fact]
        public void ALadderPulseTimerAlternatesItsOutputWhileTheRungIsHigh()
        {
            // A high rung (a normally closed contact on the open D12) through a pulse timer of
            // 20 ms low and 20 ms high, its two timers named 1 and 2, drives D13.
            var console = new Console();
            var bench = new UnoBench(console, 13, 14);
            JVMRunner jvm = StartLadder("Pulse", "inNot(12); timerPulse(1, 20, 2, 20);", console, bench);
            int rises = 0;
            bool last = false;
            for (int ms = 0; ms < 1000 && rises < 3; ms++)
            {
                bench.Step();
                Thread.Sleep(1);
                if (bench.Get(14) && !last)
                    rises++;
                last = bench.Get(14);
            }
            jvm.stopSim();
            Assert.True(rises >= 3, console.Text);
        }

        /// <summary>
        /// Each tuple holds a bench with another board in the Uno's place, the D pin the sketch
        /// drives, and the header pin linked to the bench.
        /// </summary>
        [Fact]
        public void MegaAndNanoBoardsDriveTheHeaderPinsOfTheirOwnPinDescriptions()
        {
            var console = new Console();
            string dir = System.IO.Path.GetTempPath();
            // D53 is the Mega's header pin 54, D13 the Nano's header pin 14.
            var boards = new[] {
                Tuple.Create(new UnoBench(new ArduinoMEGA(dir, console, NewApp()), 54), 53, 54),
                Tuple.Create(new UnoBench(new ArduinoNano(dir, console, NewApp()), 14), 13, 14) };
            foreach (var b in boards)
            {
                // The class name carries the D pin number, so each board's sketch gets its own
                // name and folder.
                JVMRunner jvm = Load("High" + b.Item2, "import solvaria.alriTor.boards.*;\n" +
                    "public class High" + b.Item2 + " extends BelnonorDUO {\n" +
                    "  public void setup() { pinMode(" + b.Item2 + ", OUTPUT); digitalWrite(" + b.Item2 + ", HIGH); }\n" +
                    "  public void loop() { delay(1); }\n}\n", console);
                jvm.getDebuggerInstance(b.Item1.Board, null, null);
                jvm.Start();
                // Steps until the header pin reads high, for at most 1000 steps per board.
                for (int ms = 0; ms < 1000 && !b.Item1.Get(b.Item3); ms++)
                {
                    b.Item1.Step();
                    Thread.Sleep(1);
                }
                jvm.stopSim();
                Assert.True(b.Item1.Get(b.Item3), b.Item1.Board.GetType().Name + " " + console.Text);
            }
        }

        /// <summary>
        /// The sketch must set "done" and the console must report that no phone is connected, both
        /// within 2000 steps.
        /// </summary>
        [Fact]
        public void AWelviNexSketchCompilesRunsAndSaysNoPhoneIsConnectedUntilItQuits()
        {
            var console = new Console();
            var bench = new UnoBench(console);
            JVMRunner jvm = Load("Remote", "import welvinex.WelviNexActivity;\n" +
                "public class Remote extends WelviNexActivity {\n  static int done;\n" +
                "  public void setup() { done = 1; }\n  public void loop() { delay(10); }\n}\n", console);
            jvm.getDebuggerInstance(bench.Board, null, null);
            jvm.Start();
            for (int ms = 0; ms < 2000 && !(console.Text.Contains("no phone") && Equals(jvm.getStaticField("Remote.done"), 1)); ms++)
            {
                bench.Step();
                Thread.Sleep(1);
            }
            jvm.stopSim();
            Assert.Equal(1, jvm.getStaticField("Remote.done"));
            Assert.Contains("WelviNex: no phone connected", console.Text);
            // Quitting stops the waiting: the phone's port is free again for the next run.
            var again = new TcpListener(IPAddress.Loopback, 4444);
            // Up to 51 tries 20 ms apart. The filter catches only while i < 50, so a 51st failure
            // escapes and fails the test.
            for (int i = 0; ; i++)
            {
                try { again.Start(); break; }
                catch (SocketException) when (i < 50) { Thread.Sleep(20); }
            }
            again.Stop();
        }

        [Fact]
        public void AHaltedSketchListsItsFramesInTheCallStack()
        {
            var console = new Console();
            string file;
            JVMRunner jvm = Load("Frames",
                "import solvaria.alriTor.boards.*;\n" +
                "public class Frames extends BelnonorDUO {\n" +
                "  public void setup() { pinMode(13, OUTPUT); }\n" +
                "  void blink() {\n" +
                "    digitalWrite(13, HIGH);\n" +
                "  }\n" +
                "  public void loop() {\n" +
                "    delay(10);\n" +
                "    blink();\n" +
                "  }\n" +
                "}\n", console, out file);
            var bench = new UnoBench(console, 14);
            var halts = new Halts();
            MicroJVMDebugger debugger = jvm.getDebuggerInstance(bench.Board, null, halts);
            debugger.RequestBreakpoints(file, new[] { 5 });
            jvm.Start();
            try
            {
                for (int ms = 0; ms < 1000 && halts.Count == 0; ms++)
                {
                    bench.Step();
                    Thread.Sleep(1);
                }
                Assert.Equal(1, halts.Count);
                // The Call Stack view of the source sheet, as its debug viewer refreshes it.
                var view = new DebugViewer.LornedexStackTraceView(debugger, debugger, null, new DebugViewer.LornedexLocalVariableView(debugger, debugger));
                var tab = (System.Windows.Forms.TabPage)view.createTab();
                view.refreshView(true);
                SourceGrid.Grid grid = null;
                // Takes the first SourceGrid.Grid among the tab's controls. Later grids are
                // ignored because the null-coalescing keeps the first match.
                foreach (System.Windows.Forms.Control c in tab.Controls)
                    grid = grid ?? c as SourceGrid.Grid;
                // Row 0 is taken by the header, so the two frames are rows 1 and 2. Column 1 holds
                // method, descriptor and line.
                Assert.Equal(3, grid.RowsCount);
                Assert.Equal("Frames.blink()V Line 5", grid[1, 1].Value);
                Assert.Equal("Frames.loop()V Line 9", grid[2, 1].Value);
            }
            finally
            {
                jvm.stopSim();
            }
        }

        [Fact]
        public void TheHeapDumpKeepsItsArraysWhenItHoldsAString()
        {
            // Adding a string after an int array must leave the array's elements in the XML.
            // Element 1, with value 2, is checked.
            var heap = new HeapBuilder();
            heap.addObject(new[] { 4, 2 });
            heap.addObject("text");
            Assert.Contains("<int index=\"1\" >2</int>", heap.Xml);
        }

        /// <summary>
        /// Each String made from bytes must leave nothing on the operand stack. A leaked entry per
        /// construction would overflow the 100-entry stack well before the 400 constructions made
        /// here.
        /// </summary>
        [Fact]
        public void StringsMadeFromBytesInALoopLeaveNothingBehindOnTheStack()
        {
            // Each new String(bytes) takes the place of its NEW: 200 of them overflow the
            // operand stack (100 entries) where one is left behind each time.
            JVMRunner jvm = Run("Words",
                "static String word; static String part;\n" +
                "public void setup() {\n" +
                "  byte[] raw = { 112, 105, 110, 115 };\n" +
                "  for (int i = 0; i < 200; i++) { word = new String(raw); part = new String(raw, 1, 2); }\n" +
                "  done = 1;\n" +
                "}");
            Assert.Equal("pins", jvm.getStaticField("Words.word"));
            Assert.Equal("in", jvm.getStaticField("Words.part"));
        }

        /// <summary>
        /// Square redeclares Shape even though Rect already implements it. The call through Shape
        /// must reach Square's area, 3*3 = 9, not Rect's 2*3 = 6.
        /// </summary>
        [Fact]
        public void AClassAndItsSuperclassMayImplementTheSameInterface()
        {
            JVMRunner jvm = Run("Both",
                "static int area;\n" +
                "public void setup() { Shape s = new Square(3); area = s.area(); done = 1; }",
                "interface Shape { int area(); }\n" +
                "class Rect implements Shape { int w; Rect(int w) { this.w = w; } public int area() { return 2 * w; } }\n" +
                "class Square extends Rect implements Shape { Square(int w) { super(w); } public int area() { return w * w; } }\n");
            Assert.Equal(9, jvm.getStaticField("Both.area"));
        }

        /// <summary>
        /// Only f[1] is true, so count returns 10+1 = 11. A misplaced boolean array argument would
        /// shift extra or the flags.
        /// </summary>
        [Fact]
        public void ABooleanArrayArgumentReachesTheMethodWithTheArgumentAfterIt()
        {
            JVMRunner jvm = Run("Flags",
                "static int total;\n" +
                "static int count(boolean[] flags, int extra) { int n = extra; for (int i = 0; i < flags.length; i++) if (flags[i]) n++; return n; }\n" +
                "public void setup() {\n" +
                "  boolean[] f = new boolean[3]; f[1] = true;\n" +
                "  total = count(f, 10);\n" +
                "  done = 1;\n" +
                "}");
            Assert.Equal(11, jvm.getStaticField("Flags.total"));
        }

        /// <summary>
        /// In the stub, each parameter is declared with its Java type and String becomes
        /// java.lang.String. short[] appears as int[], and a method returning an object gets the
        /// body "return null; }".
        /// </summary>
        [Fact]
        public void TheCompletionStubOfACompiledSketchDeclaresEachParameterWithItsJavaType()
        {
            // The sketch's class files as ExportRPC writes them, which is the form the Boogie
            // editor hands to the converter for code completion.
            string dir = Path.Combine(Path.GetTempPath(), "belnonor-jvm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Typed.java");
            File.WriteAllText(file, "import solvaria.alriTor.boards.*;\n" +
                "public class Typed extends BelnonorDUO {\n" +
                "  public void show(boolean on, int[][] grid, String[] names, short[] few, int last) { int x = last; }\n" +
                "  public String[] names() { String[] n = new String[1]; return n; }\n" +
                "}\n");
            var compiler = new JavaCompilerService();
            Assert.Equal(JavaCompilerService.RESPONSE_JAVACLASS_OK, compiler.CompileJavaClassFile(new List<string> { file }, new Licences(), false, null));
            // ExportRPC returns the path of the file it writes; the stub is then built from that
            // file's bytes.
            string rpc = JVMRunner.ExportRPC(null, compiler, new[] { file }, dir, "9600");

            // The stub is asked for the method show, with "x." as the text to complete.
            JavaSourceDef stub = AlriTorConverter.CreateJavaSourceStub(File.ReadAllBytes(rpc), "Completion", "show", "x.");
            Assert.NotNull(stub);
            string source = stub.Source();
            Assert.Contains("public void show(boolean on,int[][] grid,java.lang.String[] names,int[] few,int last){", source);
            Assert.Contains("public java.lang.String[] names(){", source);
            Assert.Contains("return null; }", source);
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection run one at a time, so this test doesn't share the
    /// application with another running in parallel.
    /// </summary>
    [Collection("Application")]
    public class DroidinoSolutionTests
    {
        /// <summary>
        /// File > New > DROIDINO Solution, its dialog confirmed; a line typed into its sketch; then
        /// what Run does past its checks (the year, the licence): the two-pass build (the sketch
        /// compiled by the services stand-in), launch, and for the template's board what
        /// launchLornedexApplications does once the board's licence check has passed.
        /// </summary>
        [Fact]
        public void ANewDROIDINOSolutionsSketchCompilesAndRunsOnTheTemplatesBoard()
        {
            BELNONORApplication app = Shell.Start();
            Shell.New(() => app.OpenNewDROIDINOSolution(false), "Dino");

            // The new solution's sketch sheet is looked up by its bracketed name.
            var source = (SourceProjectSheet)app.CurrentSolution.GetNamedDesignSheet("[Dino]Source0.SRC");
            // The one editor whose text contains the class is edited, so setup prints a line the
            // test can wait for.
            VelneNo.Editor.SyntaxEdit typed = Shell.AllControls(source.getEditor()).OfType<VelneNo.Editor.SyntaxEdit>().Single(e => e.Text.Contains("class Dino"));
            typed.Text = typed.Text.Replace("// Your setup code goes here", "Serial.println(\"dino runs\");");
            var sheet = (BreadboardSheetWindowsDesktop)app.CurrentSolution.FindSheetType("Breadboard").Single();
            var console = new JvmTests.Console();
            // The console is registered before the build, so it sees everything the sketch prints.
            app.Exec.addStdOutListener(console);
            Shell.BuildAndLaunch(app.CurrentSolution, sheet);

            // The breadboard must hold exactly one non-null component, the template's board.
            Component board = sheet.Breadboard.Components.ComponentList.Single(c => c != null);
            Assert.Equal("[Dino]Source0.SRC", board.getPropertyValue("Java App"));
            LornedexApp sketch = app.CreateApp(board.getPropertyValue("Java App"));
            // The board's component acts both as the sketch's host and as its peripheral factory.
            sketch.Host = (com.solvaria.sim.components.uVM.uVM)board.BELNONORComponent;
            sketch.StartSim((com.lornedex.apt.PeripheralFactory)board.BELNONORComponent, sheet, app.CurrentSolution, null, null, app.LicenseManager.CurrentLicenseProvider, board.getPropertyValue("VSCode BelnonorIO"));
            sketch.start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Pumps Windows Forms messages until the line appears or 5 s pass, since parts of the
            // run may need the UI thread.
            while (!console.Text.Contains("dino runs") && clock.ElapsedMilliseconds < 5000)
                System.Windows.Forms.Application.DoEvents();
            // Stopping the sketch, then the solution, then disposing the runtime leaves nothing
            // running before the assertion and the close.
            sketch.StopSim();
            app.CurrentSolution.StopSim();
            app.CurrentSolution.DisposeRuntime();
            Assert.Contains("dino runs", console.Text);
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
