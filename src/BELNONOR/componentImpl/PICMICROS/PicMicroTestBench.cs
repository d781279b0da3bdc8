/*
 * A Windows form whose buttons time repeated RAM reads, switch to or start an MPLAB project, and
 * run a sample generator that reports into the log list and the pass and fail progress bars. Click
 * handlers are attached when InitializeComponent assigns each Button property, because that
 * property's setter moves the handler from the old button to the new one.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace belnonor.componentImpl.PICMICROS
{
    public partial class PicMicroTestBench : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// The Button properties are assigned inside InitializeComponent, so this call is what
        /// connects the four Click handlers.
        /// </summary>
        public PicMicroTestBench()
        {
            this.Load += Form1_Load;
            InitializeComponent();
        }

        [DllImport("user32", SetLastError = true, EntryPoint = "FindWindowA", CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern long FindWindowA([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClassName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpWindowName);

        private void Button1_Click(object sender, EventArgs e)
        {
        }

        private void Form1_Load(object sender, EventArgs e)
        {
        }

        private int readRamTestPassAsParam(RAM r)
        {
            return r.readRam(0);
        }

        private int readRamTestReadAsField()
        {
            return myRAM.readRam(0);
        }

        private RAM myRAM;

        private void testsbyte()
        {
            int a = 157;  // value to put into the 8 bit sbyte
            // Values above 127 are wrapped into the signed range: for 157, (157 + 128) % 256 is
            // 29, and 29 - 128 gives -99.
            sbyte sb = (unchecked((a <= 127) ? unchecked((sbyte)a) : (sbyte)(((a + 128) % 256) - 128)));
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            // performance test
            var obj = new RAM();
            myRAM = new RAM();
            int[] stuff = obj.getRAM();
            testsbyte();
            var w = Stopwatch.StartNew();
            int result;
            int count = 0;
            // Each timing loop runs while the counter is at most 10000000, so it makes 10,000,001
            // iterations. The five loops compare a RAM passed as a parameter, a RAM read through a
            // field inside a helper, direct calls on the field, direct calls on the local, and a
            // plain array read.
            do
            {
                result = readRamTestPassAsParam(obj);
                count = unchecked(count + 1);
            }
            while (count <= 10000000);
            // The stopwatch is restarted before each loop, so every console line is the elapsed
            // milliseconds for that loop alone.
            Console.WriteLine(w.ElapsedMilliseconds);
            w = Stopwatch.StartNew();
            int count2 = 0;
            do
            {
                result = readRamTestReadAsField();
                count2 = unchecked(count2 + 1);
            }
            while (count2 <= 10000000);
            Console.WriteLine(w.ElapsedMilliseconds);
            w = Stopwatch.StartNew();
            int count3 = 0;
            do
            {
                result = myRAM.readRam(0);
                count3 = unchecked(count3 + 1);
            }
            while (count3 <= 10000000);
            Console.WriteLine(w.ElapsedMilliseconds);
            w = Stopwatch.StartNew();
            int count4 = 0;
            do
            {
                result = obj.readRam(0);
                count4 = unchecked(count4 + 1);
            }
            while (count4 <= 10000000);
            Console.WriteLine(w.ElapsedMilliseconds);
            w = Stopwatch.StartNew();
            int count5 = 0;
            do
            {
                result = stuff[0];
                count5 = unchecked(count5 + 1);
            }
            while (count5 <= 10000000);
            Console.WriteLine(w.ElapsedMilliseconds);
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            try
            {
                // AppActivate throws when no window has this title, and that exception is the only
                // path that launches MPLAB.
                Microsoft.VisualBasic.Interaction.AppActivate("Timer0Counter -");
            }
            catch (Exception ex)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                var ex2 = ex;
                // Shell is called with false, so it returns at once without waiting for MPLAB to
                // exit.
                Microsoft.VisualBasic.Interaction.Shell(@"C:\Program Files\Microchip\MPLAB IDE\Core\MPLAB.exe C:\BELNONOR.NET\BELNONOR3\skin\BELNONOR\examples\PICMICRO\Timer0Counter\Timer0Counter.mcp", Microsoft.VisualBasic.AppWinStyle.NormalFocus, false);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            var gen = new SampleWizard();
            // The generator receives the log list and both progress bars and reports its results
            // through them.
            gen.run(lstLOG, pass, fail);
        }
    }
}
