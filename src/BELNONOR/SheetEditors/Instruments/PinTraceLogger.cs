/*
 * Records probe levels during a simulation run into a grid, with one row per logged sweep and the
 * newest row directly under the header. BuildRuntime's second pass takes the probes, analyser
 * functions and filter from the control panel, points every probe back at this logger and lays out
 * the columns. SweepProbes may run off the UI thread: it queues a time and a comma-joined value
 * line under a lock, then starts at most one delayed refresher at a time. doRefresh drains that
 * queue on the grid's thread into rows, and currentTime carries the last row's time from one batch
 * to the next.
 */
namespace BELNONOR.SheetEditors.Instruments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using BELNONOR.Core;
    using com.solvaria.interfaces;
    using com.solvaria.sim.components.VirtualInstruments;

    /// <summary>
    /// Logger sheet: is the instrument of each of its probes at build time and shows one row per
    /// sweep in which they change, newest first, holding at most 499 data rows.
    /// </summary>
    public class PinTraceLogger : DesignSheet, TriggerListener
    {
        private Panel gxPanel;
        /// <summary>
        /// Null until BuildRuntime's second pass, and LogicProbes returns it as is, so callers see
        /// null before a build.
        /// </summary>
        private List<LogicAnalyserProbe> probes;
        private List<AnalyserFunction> analysis;
        public delegate void doRefreshCallback();
        public delegate void doUpdateCallback();
        /// <summary>
        /// Holds alternating entries: a double time, then its value string. SweepProbes and
        /// doRefresh both lock on it, so a pair is never split between them.
        /// </summary>
        private Queue updateQueue;
        /// <summary>
        /// Time of the newest grid row. It is set to -1 on each build, so a first sweep at time 0
        /// or later never matches it.
        /// </summary>
        private double currentTime;
        private SourceGrid.Grid g;

        private LogControlBox controlPanel;

        public override int getDefaultViewSlot()
        {
            return 2;
        }

        public PinTraceLogger(BELNONORProjectX parent, Uri filename) : base(parent)
        {
            DesignFile = filename;
            System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
            // With no resolver, Load does not fetch external entities or DTD references named in
            // the sheet file.
            xd.XmlResolver = null;
            try
            {
                // If the file can't be loaded, xd stays without content, and that document is
                // still handed to the control panel below.
                xd.Load(DesignFile.LocalPath);
            }
            catch (Exception)
            {
            }
            gxPanel = new Panel();
            controlPanel = new LogControlBox();
            controlPanel.Dock = DockStyle.Right;
            controlPanel.Logger = this;
            controlPanel.LoadXml(xd);
            g = new SourceGrid.Grid();
            g.Dock = DockStyle.Fill;
            gxPanel.Controls.Add(controlPanel);
            gxPanel.Controls.Add(g);
            gxPanel.Visible = true;
            gxPanel.Dock = DockStyle.Fill;
            gxPanel.AutoSize = true;
            gxPanel.BackColor = System.Drawing.Color.Gray;
            AddTitle(gxPanel);
        }

        public IList<LogicAnalyserProbe> LogicProbes
        {
            get
            {
                return probes;
            }
        }

        public override void StopSim()
        {
        }

        public override string SheetType
        {
            get
            {
                return DESIGN_SHEET_TYPE_VIRTUAL_LOGGER;
            }
        }

        public override string Extension
        {
            get
            {
                return ".VLG";
            }
        }

        public override string ToXml(bool snapShot)
        {
            return "<VIRTUAL-LOGIC-LOGGER>\r\n" + controlPanel.ToXml() + "</VIRTUAL-LOGIC-LOGGER>\r\n";
        }

        public override bool BuildRuntime(BuildInfo info)
        {
            // The first build pass has nothing to set up; probes and functions are read only on
            // the second pass.
            if (info.IsFirstPass)
            {
                return true;
            }
            else
            {
                updateQueue = new Queue();
                currentTime = -1;
                probes = controlPanel.Probes;
                analysis = controlPanel.AnalyserFunctions;
                filter = controlPanel.Filter;
                foreach (LogicAnalyserProbe p in probes)
                {
                    // Each probe then refers back to this logger as its instrument.
                    p.Instrument = this;
                }
                // Must come after the assignments above, because the column count comes from
                // probes and analysis.
                configureGrid();
                return true;
            }
        }

        private void configureGrid()
        {
            g.Rows.Clear();
            // One timestamp column plus one per probe and per function. For example, 3 probes and
            // 2 functions give 6 columns, with the probes in 1 to 3 and the functions in 4 and 5.
            g.ColumnsCount = probes.Count + analysis.Count + 1;
            g.FixedRows = 1;
            g.Rows.Insert(0);
            g.VerticalScroll.Enabled = true;
            g[0, 0] = new SourceGrid.Cells.ColumnHeader("TimeStamp");
            g.Columns[0].Width = 150;
            int col = 1;
            foreach (LogicAnalyserProbe p in probes)
            {
                g[0, col] = new SourceGrid.Cells.ColumnHeader(p.Name);
                g.Columns[col].Width = 40;
                col += 1;
            }
            foreach (AnalyserFunction f in analysis)
            {
                g[0, col] = new SourceGrid.Cells.ColumnHeader(f.Name);
                g.Columns[col].Width = 40;
                col += 1;
            }
        }

        public override Panel getEditor()
        {
            return gxPanel;
        }

        public override Panel getRuntime()
        {
            return gxPanel;
        }

        public override string getTreeImage
        {
            get
            {
                return "VLI";
            }
        }

        private bool refreshing;
        private AnalysisFilter filter;

        public void Display()
        {
        }

        // A probe's sweep after its level changed, at the model time t of the change.
        public void SweepProbes(double t)
        {
            string s = "";
            // With no filter every sweep is logged; otherwise a sweep is logged only while the
            // filter reports triggered.
            if (filter == null || filter.Triggered)
            {
                // One level per probe, then the functions, in the grid's column order.
                foreach (LogicAnalyserProbe p in probes)
                {
                    s = s + p.getValue() + ",";
                }
                foreach (AnalyserFunction f in analysis)
                {
                    s = s + f.Calc() + ",";
                }
                if (s.Length > 0)
                {
                    // Example: probes at 1, 0 and 1 plus one function returning 3 build "1,0,1,3,"
                    // and this cuts the trailing comma.
                    s = s.Substring(0, s.Length - 1);
                }
                lock (updateQueue)
                {
                    updateQueue.Enqueue(t);
                    updateQueue.Enqueue(s);
                }
                // Sweeps that arrive while a refresher is pending only queue their pair, so a
                // burst is drawn in one batch.
                if (!refreshing)
                {
                    refreshing = true;
                    Thread refresher = new Thread(refreshThread);
                    refresher.Start();
                }
            }
        }

        private void refreshThread()
        {
            // The 350 ms pause lets several sweeps collect before a single grid update.
            Thread.Sleep(350);
            doRefresh();
            // Cleared only after the refresh has finished, so the next sweep starts a new
            // refresher.
            refreshing = false;
        }

        private void doRefresh()
        {
            if (g.InvokeRequired)
            {
                // Reached from the refresher thread, so the method re-enters itself on the grid's
                // thread; Invoke waits until that call returns.
                doRefreshCallback X = new doRefreshCallback(doRefresh);
                object[] v = { };
                g.Invoke(X, v);
                return;
            }
            // The previous row's time, carried over from the last batch; 0 before the first row.
            double t = Math.Max(currentTime, 0);
            lock (updateQueue)
            {
                try
                {
                    // Only the newest 499 pairs can stay in the grid; older ones are not inserted.
                    while (updateQueue.Count > 2 * 499)
                    {
                        // Items are dropped one at a time, but the count starts even and the bound
                        // of 998 is even. The loop therefore stops on a pair boundary, and each
                        // time stays with its values.
                        updateQueue.Dequeue();
                    }
                    while (updateQueue.Count > 0)
                    {
                        double cur = Convert.ToDouble(updateQueue.Dequeue());
                        string lst = Convert.ToString(updateQueue.Dequeue());
                        // A sweep at the same time as the newest row replaces that row instead of
                        // adding a second one.
                        if (cur == currentTime)
                        {
                            g.Rows.Remove(1);
                        }
                        // Row 1 is directly below the fixed header, so the newest entry always
                        // lands on top.
                        g.Rows.Insert(1);
                        // dt is measured against the previous row, also for the first entry in a
                        // batch.
                        g[1, 0] = new SourceGrid.Cells.Cell(cur.ToString() + " dt(" + (t - cur).ToString() + ")");
                        // Example: with a previous row at 2.0 and a next entry at 2.5, the label
                        // reads "2.5 dt(-0.5)", and t moves on to 2.5 for the following pair.
                        t = cur;

                        string[] values = lst.Split(',');
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Value i goes to column 1 + i, matching the probe-then-function order
                            // that configureGrid used for the headers.
                            g[1, 1 + i] = new SourceGrid.Cells.Cell(values[i]);
                        }
                        currentTime = cur;
                        // Keeps the header plus 499 data rows by removing the bottom row, which is
                        // the oldest.
                        while (g.Rows.Count > 500)
                        {
                            g.Rows.Remove(500);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
