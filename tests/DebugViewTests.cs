/*
 * Tests the debugger views: each test builds a view, opens its tab through createTab or
 * attachView, feeds it through notifyHalt, refreshView or ShowErrors, and then reads the
 * SourceGrid cells on that tab. RamDebugee answers the views' RAM reads from an array the test
 * fills. DebugXml returns whatever debug XML the test has set and maps each PC to half its value
 * as the source line. Program collects everything sent to its standard input, so the console test
 * can check what a send delivered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using com.solvaria.interfaces;
using DebugViewer;
using Xunit;

namespace BELNONOR.Tests
{
    public class DebugViewTests
    {
        // A debuggee with a RAM the test sets; only the members the views call answer.
        class RamDebugee : RealProxy
        {
            public readonly int[] Ram;
            /// <summary>
            /// Passing typeof(IDebugee) to the base lets the transparent proxy be cast to that
            /// interface; the RAM size is fixed here, 40 bytes unless given.
            /// </summary>
            public RamDebugee(int size = 40) : base(typeof(IDebugee)) { Ram = new int[size]; }
            /// <summary>
            /// Every call made through this interface arrives at Invoke as a message.
            /// </summary>
            public IDebugee Debugee { get { return (IDebugee)GetTransparentProxy(); } }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Calls are told apart by method name, so a property read such as RamSize arrives
                // as get_RamSize.
                switch (call.MethodName)
                {
                    case "get_RamSize":
                        return new ReturnMessage(Ram.Length, null, 0, call.LogicalCallContext, call);
                    // This overload takes a start address, a count and an sbyte buffer; start 38
                    // and count 4 on 40 bytes fill Ram[38], Ram[39], 0, 0, and 0xA5 is stored as
                    // the sbyte -91.
                    case "getRAM" when call.Args[2] is sbyte[] bytes:
                        // As the PIC core reads: addresses past the RAM read 0.
                        for (int i = 0, start = (int)call.Args[0]; i < (int)call.Args[1]; i++)
                            bytes[i] = (sbyte)(start + i < Ram.Length ? Ram[start + i] : 0);
                        // A void call is answered with a null return value and no out arguments.
                        return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                    // This overload takes the destination first, then the start and the length;
                    // Array.Copy throws if they run past the RAM.
                    case "getRAM":
                        var into = (int[])call.Args[0];
                        Array.Copy(Ram, (int)call.Args[1], into, 0, (int)call.Args[2]);
                        return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                    // The views may set StdOut; the value is accepted and dropped.
                    case "set_StdOut":
                        return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                }
                // Any member not handled above throws, so a view that starts calling more of
                // IDebugee makes its test fail.
                throw new NotSupportedException(call.MethodName);
            }
        }

        class DebugXml : IDebugSourceInfoProvider
        {
            public string Xml;
            public int[] AllSourceLinePC { get { return null; } }
            public object SymbolTable { get { return null; } }
            public string getDebugXML() { return Xml; }
            public int PCFromSource(string sourceName, int sourceLine) { return 0; }
            public int SourceLineFromPC(int pc) { return pc / 2; }
            public string SourceFileFromPC(int pc) { return "Blink.java"; }
        }

        class Program : IopenBELNONORExec
        {
            public string StdIn = "";
            /// <summary>
            /// Each send is appended, so two sends can be checked in order.
            /// </summary>
            public void writeStdIn(string dataToRecieve) { StdIn += dataToRecieve; }
            public void writeSystemOut(string out_Renamed) { }
            public void writeSystemOut(int b) { }
            public void writeWebResponse(string out_Renamed) { }
            public void playTone(int frequency) { }
            public void clear() { }
            public void writeStdOut(string dataToSend) { }
            public void addStdInListener(IopenBELNONORExec listener) { }
            public void addStdOutListener(IopenBELNONORExec listener) { }
            public void RemoveStdOutListener(IopenBELNONORExec listener) { }
        }

        /// <summary>
        /// One thread with two frames, loop above main, so loop is the current frame.
        /// </summary>
        const string TwoFrames =
            "<DEBUG><THREADS><THREAD>" +
            "<FRAME class='Blink' method='loop' signature='()V' sourcePC='24'/>" +
            "<FRAME class='Blink' method='main' signature='([Ljava/lang/String;)V' sourcePC='8'/>" +
            "</THREAD></THREADS></DEBUG>";

        /// <summary>
        /// Only direct children of the tab page are searched, and the first grid is returned; null
        /// if there is none.
        /// </summary>
        static SourceGrid.Grid GridOf(object tab)
        {
            foreach (Control c in ((TabPage)tab).Controls)
                if (c is SourceGrid.Grid) return (SourceGrid.Grid)c;
            return null;
        }

        [Fact]
        public void HaltShowsTheRamOfTheDebuggeeAndMarksWhatChanged()
        {
            var debugee = new RamDebugee();
            var ctrl = new DebugViewCtrl();
            var view = new DynamicMemoryView(debugee.Debugee);
            ctrl.attachView(view);
            // 0x13 is byte 19: row 2 (row 0 is the header, row 1 holds bytes 0 to 15), and column
            // 19 - 16 + 1 = 4, after the address column, which shows 010.
            debugee.Ram[0x13] = 0xA5;

            ctrl.notifyHalt(debugee.Debugee);
            var g = GridOf(((TabControl)ctrl.Controls[0]).TabPages[0]);
            // 40 bytes at 16 a row need 3 rows, plus the header.
            Assert.Equal(4, g.RowsCount);            // header and 40 bytes at 16 a row
            Assert.Equal("010", g[2, 0].Value);
            Assert.Equal("A5", g[2, 4].Value);
            Assert.Equal(System.Drawing.Color.Red, ((SourceGrid.Cells.Views.Cell)g[2, 4].View).ForeColor);

            // 0x27 is byte 39: row 3, column 39 - 32 + 1 = 8.
            debugee.Ram[0x27] = 7;
            ctrl.notifyHalt(debugee.Debugee);
            Assert.Equal("07", g[3, 8].Value);
            Assert.Equal("A5", g[2, 4].Value);
            // Byte 0x13 did not change between the two halts, so it is drawn black again.
            Assert.Equal(System.Drawing.Color.Black, ((SourceGrid.Cells.Views.Cell)g[2, 4].View).ForeColor);
        }

        [Fact]
        public void AWatchShowsTheValueOfASymbolPastTheFirst64Bytes()
        {
            // 256 bytes, so address 0xA0 (160) lies inside the RAM.
            var debugee = new RamDebugee(256);
            // The table maps each symbol name to its RAM address.
            var view = new WatchMemoryView(debugee.Debugee, new System.Collections.Hashtable { { "count", 0xA0 } }, null);
            var tab = (TabPage)view.createTab();
            // The tool panel is the tab's second control; its combo box and its Add Symbol button
            // are found by type and by text.
            var tools = (Panel)tab.Controls[1];
            foreach (Control c in tools.Controls)
                if (c is ComboBox) ((ComboBox)c).SelectedItem = "count";
            foreach (Control c in tools.Controls)
                if (c.Text == "Add Symbol") ((Button)c).PerformClick();
            // The value is set after the symbol is added and is only read by refreshView.
            debugee.Ram[0xA0] = 0x2A;

            view.refreshView(true);
            var g = (SourceGrid.Grid)((Panel)tab.Controls[0]).Controls[0];
            // The watch is on row 1: its name in column 3 and its value in column 1 as two hex
            // digits.
            Assert.Equal("count", g[1, 3].Value);
            Assert.Equal("2A", g[1, 1].Value);
        }

        [Fact]
        public void StackTraceListsTheFramesOfTheDebugXmlAndMarksTheCurrentOne()
        {
            var xml = new DebugXml { Xml = TwoFrames };
            var view = new LornedexStackTraceView(xml, null, null, new LornedexLocalVariableView(xml, null));
            var tab = view.createTab();

            view.refreshView(true);
            var g = GridOf(tab);
            // The header plus one row for each frame.
            Assert.Equal(3, g.RowsCount);
            Assert.Equal("Blink.loop()V Line 12", g[1, 1].Value);
            Assert.Equal("Blink.main([Ljava/lang/String;)V Line 4", g[2, 1].Value);
            // The cell's Tag keeps the frame's sourcePC as text.
            Assert.Equal("24", g[1, 1].Tag);
            // Only the first frame, the current one, gets an image in column 0.
            Assert.IsType<SourceGrid.Cells.Image>(g[1, 0]);
            Assert.IsNotType<SourceGrid.Cells.Image>(g[2, 0]);
        }

        [Fact]
        public void MalformedDebugXmlLeavesTheLastStackShown()
        {
            var xml = new DebugXml { Xml = TwoFrames };
            var view = new LornedexStackTraceView(xml, null, null, new LornedexLocalVariableView(xml, null));
            var tab = view.createTab();
            view.refreshView(true);

            // The XML is cut off mid-element; the rows from the last good refresh must stay.
            xml.Xml = "<DEBUG><THREADS><THREAD><FRAME class='Blink'";
            view.refreshView(true);
            var g = GridOf(tab);
            Assert.Equal(3, g.RowsCount);
            Assert.Equal("Blink.loop()V Line 12", g[1, 1].Value);

            // A frame without its PC stops the list at that frame.
            xml.Xml = "<DEBUG><THREADS><THREAD><FRAME class='Blink' method='run' signature='()V' sourcePC='40'/>" +
                      "<FRAME class='Blink' method='main' signature='()V'/></THREAD></THREADS></DEBUG>";
            view.refreshView(true);
            Assert.Equal(2, g.RowsCount);
            Assert.Equal("Blink.run()V Line 20", g[1, 1].Value);
        }

        class Sheet : IHighlightError
        {
            /// <summary>
            /// Requests to highlight an error are ignored, and every source line reads as empty.
            /// </summary>
            public void highlightError(string filename, int line, int pos) { }
            public string getSourceLine(string filename, int line) { return ""; }
        }

        [Fact]
        public void ErrorListShowsTheCompilersMessageWithItsTip()
        {
            var list = new ErrorListView(new Sheet(), "Java");
            var g = GridOf(list.createTab());
            var errors = new System.CodeDom.Compiler.CompilerErrorCollection();
            errors.Add(new System.CodeDom.Compiler.CompilerError("Blink.java", 3, 1, "1", "*** Syntax Error: \";\" expected instead of this token"));

            list.ShowErrors(errors, null);
            // For the Java list one error fills row 2 with the compiler's message and row 3 with
            // its tip.
            Assert.Equal(4, g.RowsCount);
            Assert.Equal("*** Syntax Error: \";\" expected instead of this token", g[2, 1].Value);
            Assert.Equal("Every statement ends with a semicolon.", g[3, 1].Value);
        }

        [Fact]
        public void PbasicErrorListShowsMessagesWithoutMarkersOrFile()
        {
            var list = new ErrorListView(new Sheet(), "PBASIC");
            var g = GridOf(list.createTab());
            var errors = new System.CodeDom.Compiler.CompilerErrorCollection();
            errors.Add(new System.CodeDom.Compiler.CompilerError("Blink.bs2", 3, 1, "1", "Expected a label"));
            errors.Add(new System.CodeDom.Compiler.CompilerError(null, 0, 0, "2", "No target found"));

            list.ShowErrors(errors, null);
            Assert.Equal(4, g.RowsCount);
            // Contains is used since the shown text may carry more than the message.
            Assert.Contains("Expected a label", (string)g[2, 1].Value);
            Assert.Contains("No target found", (string)g[3, 1].Value);
        }

        [Fact]
        public void ConsoleSendsTheTypedLineToTheProgramsInput()
        {
            var program = new Program();
            var console = new StdOutputView(null, program, null);
            var tab = (TabPage)console.createTab();
            // The input panel is the tab's second control, with the text box first and the send
            // button second.
            var panel = (Panel)tab.Controls[1];
            var input = (TextBox)panel.Controls[0];
            var send = (Button)panel.Controls[1];

            input.Text = "led on";
            send.PerformClick();
            // A send appends CRLF to the typed line and clears the box.
            Assert.Equal("led on\r\n", program.StdIn);
            Assert.Equal("", input.Text);

            input.Text = "led off";
            // A key other than Enter sends nothing.
            console.doCheckEnter(input, new PreviewKeyDownEventArgs(Keys.A));
            Assert.Equal("led on\r\n", program.StdIn);
            console.doCheckEnter(input, new PreviewKeyDownEventArgs(Keys.Enter));
            Assert.Equal("led on\r\nled off\r\n", program.StdIn);
        }
    }
}
