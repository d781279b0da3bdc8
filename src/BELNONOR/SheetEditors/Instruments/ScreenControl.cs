/*
 * Draws a screen made of a frame cut from an embedded bitmap, a green grid, and one horizontal
 * strip per logic probe of the instrument showing its samples as a stepped trace. OnPaint lays out
 * the frame, then draw derives the time scale from the instrument's TimeDiv and the strip height
 * from the probe count, and calls createLines for each probe. createLines also widens each probe's
 * MaxRange and MinRange to cover the samples it saw, so painting changes the probes' ranges and
 * the next paint uses the wider scale. Resizing repaints the whole control.
 */
namespace BELNONOR.SheetEditors.Instruments
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using com.solvaria.sim.components.VirtualInstruments;

    public class ScreenControl : Panel
    {
        private Bitmap bmp;
        private PictureBox pic;
        private const int GRID_COLS = 20;
        private const int GRID_COLS_M1 = 19;
        private const int FONT_HEIGHT = 10;
        private const int FONT_WIDTH = 36;

        private Pen p;
        /// <summary>
        /// Source regions of the bitmap, as OnPaint uses them. r1, r3, r5 and r7 are the top-left,
        /// top-right, bottom-right and bottom-left corners, drawn at native size. r2, r4, r6 and r8
        /// are the top, right, bottom and left edges, stretched to fill the space between the
        /// corners.
        /// </summary>
        private Rectangle r1;
        private Rectangle r2;
        private Rectangle r3;
        private Rectangle r4;
        private Rectangle r5;
        private Rectangle r6;
        private Rectangle r7;
        private Rectangle r8;
        private VirtualInstrument theInstrument;
        private Pen triggerPen;

        public ScreenControl(VirtualInstrument instrument)
        {
            this.bmp = BELNONORCore.getEmbeddedBitmap("ScreenMini.BMP");
            this.theInstrument = instrument;
            this.p = new Pen(Color.FromArgb(0xd1, 0xce, 0xc6));
            this.triggerPen = new Pen(Color.LightYellow) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
            this.p.Width = 5f;
            this.BackColor = Color.FromArgb(0, 0x58, 0x33);
            this.DoubleBuffered = true;
            this.r1 = new Rectangle(0, 0, 0x2b, 0x22);
            this.r2 = new Rectangle(0x2b, 0, 0x1b, 0x22);
            this.r3 = new Rectangle(0x46, 0, 0x33, 0x22);
            this.r4 = new Rectangle(0x46, 0x22, 0x33, 9);
            this.r5 = new Rectangle(0x46, 0x2b, 0x33, 0x26);
            this.r6 = new Rectangle(0x2b, 0x2b, 0x1b, 0x26);
            this.r7 = new Rectangle(0, 0x2b, 0x2b, 0x26);
            this.r8 = new Rectangle(0, 0x22, 0x2b, 9);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(this.BackColor);
            int right = this.Width - this.r3.Width;
            int bottom = this.Height - this.r7.Height;
            // The inner area is what remains once the corner widths and heights are taken off the
            // control's size; the stretched edges and the screen both use it.
            int middleHeight = (this.Height - this.r1.Height) - this.r7.Height;
            int middleWidth = (this.Width - this.r1.Width) - this.r3.Width;
            e.Graphics.DrawImage(this.bmp, this.r1, this.r1, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(this.r1.Width, 0, middleWidth, this.r2.Height), this.r2, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(right, 0, this.r3.Width, this.r3.Height), this.r3, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(right, this.r1.Height, this.r4.Width, middleHeight), this.r4, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(right, bottom, this.r4.Width, this.r5.Height), this.r5, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(this.r1.Width, bottom, middleWidth, this.r6.Height), this.r6, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(0, bottom, this.r7.Width, this.r7.Height), this.r7, GraphicsUnit.Pixel);
            e.Graphics.DrawImage(this.bmp, new Rectangle(0, this.r1.Height, this.r8.Width, middleHeight), this.r8, GraphicsUnit.Pixel);
            this.draw(e.Graphics);
        }

        private void drawGrid(Graphics g, double l, double dx, double t, double dy, double b, double r)
        {
            double x = l;
            double y = t;
            int col = 0;
            do
            {
                // Draws 21 vertical lines, col 0 through 20, so with dx = width / 20 the first
                // sits at l and the last at r.
                g.DrawLine(Pens.Green, (int) Math.Round(x), (int) Math.Round(t), (int) Math.Round(x), (int) Math.Round(b));
                x += dx;
                col++;
            }
            while (col <= 20);
            int row = 0;
            do
            {
                // Draws 11 horizontal lines, spaced dy apart and starting at t.
                g.DrawLine(Pens.Green, (int) Math.Round(l), (int) Math.Round(y), (int) Math.Round(r), (int) Math.Round(y));
                y += dy;
                row++;
            }
            while (row <= 10);
        }

        private PointF[] createLines(LogicAnalyserProbe probe, double left, double top, double right, double dx, double dy)
        {
            PointF[] points;
            List<VoltageSample> samples = probe.samples;
            double maxRange = probe.MaxRange;
            double maxVoltage = maxRange;
            double minRange = probe.MinRange;
            double minVoltage = minRange;
            double range = maxRange - minRange;
            if (samples == null)
            {
                // With no sample list, the result is a single point at the origin.
                points = new PointF[1];
            }
            else
            {
                // n samples give n + (n - 1) + 1 = 2n points: one per sample, one more at the same
                // x carrying the previous level for every sample after the first, and a closing
                // point at the right edge.
                points = new PointF[((2 * samples.Count) - 1) + 1];
                VoltageSample previous = null;
                int index = 0;
                foreach (VoltageSample current in samples)
                {
                    if (previous != null)
                    {
                        // This extra point holds the previous level up to the current sample's
                        // time, which forms the vertical edge of a step.
                        points[index] = new PointF((float) (left + (current.time / dx)), (float) (top + ((Math.Min(range, previous.voltage - minRange) * dy) / range)));
                        index++;
                    }
                    // x converts sample time to pixels, with dx as seconds per pixel. y scales the
                    // level into the strip and caps it at the top of the range but not the bottom.
                    // Example: for a range of 0 to 1 with dy = -38, level 1 gives top - 38 and
                    // level 0 gives top.
                    points[index] = new PointF((float) (left + (current.time / dx)), (float) (top + ((Math.Min(range, current.voltage - minRange) * dy) / range)));
                    index++;
                    previous = current;
                    // Tracks the widest levels seen; the scaling in this call still uses the range
                    // read on entry.
                    maxVoltage = Math.Max(maxVoltage, previous.voltage);
                    minVoltage = Math.Min(minVoltage, previous.voltage);
                }
                // The last level is held out to the right edge.
                points[index] = new PointF((float) right, (float) (top + ((Math.Min(range, previous.voltage - minRange) * dy) / range)));
                index++;
                // A widened minimum of exactly -100 is stored as 0.
                if (minVoltage == -100.0)
                {
                    minVoltage = 0.0;
                }
                // Writes the widened range back to the probe. The labels and dashed lines in draw
                // read it, and so does the next paint.
                probe.MaxRange = maxVoltage;
                probe.MinRange = minVoltage;
            }
            return points;
        }

        private void draw(Graphics g)
        {
            double left = this.r1.Width;
            double right = this.Width - this.r3.Width;
            double top = this.r1.Height;
            double bottom = this.Height - this.r7.Height;
            double width = right - left;
            double height = bottom - top;
            double timeBase = this.theInstrument.TimeDiv;
            // The screen spans 20 divisions. For example, TimeDiv 0.001 over 400 pixels gives
            // 0.00005 s per pixel, so a sample at 0.01 s lands 200 pixels from the left.
            double secondsPerPixel = (20.0 * timeBase) / width;
            double dx = width / 20.0;
            double dy = height / 4.0;

            try
            {
                if ((theInstrument != null) && (theInstrument.LogicProbes != null))
                {
                    // Gives one strip per probe, each dy high; Math.Max keeps an empty list from
                    // dividing by zero.
                    dy = height / Math.Max(theInstrument.LogicProbes.Count, 1);
                }
                this.drawGrid(g, left, dx, top, dy, bottom, right);
                Font font = new Font("Arial", 10f);
                Pen maxPen = new Pen(Color.Red, 1f);
                Pen minPen = new Pen(Color.Lime, 1f);
                SizeF textSize = g.MeasureString("1", font);
                int textHeight = (int) Math.Round((double) textSize.Height);
                maxPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                minPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                if (theInstrument.LogicProbes != null)
                {
                    Rectangle rect = new Rectangle((int) Math.Round(left), (int) Math.Round(top), (int) Math.Round(width), (int) Math.Round(height));
                    // Clipping to the screen area keeps anything that runs past the time span or
                    // the scaled range off the frame.
                    g.Clip = new Region(rect);
                    foreach (LogicAnalyserProbe probe in theInstrument.LogicProbes)
                    {
                        // The labels show five times each range end: the maximum at the top of the
                        // strip and the minimum at its bottom.
                        g.DrawString(Strings.Format(5.0 * probe.MaxRange, "0.0") + "V", font, Brushes.Lime, (float) left, (float) top);
                        g.DrawString(Strings.Format(5.0 * probe.MinRange, "0.0") + "V", font, Brushes.Lime, (float) left, (float) ((top + dy) - textHeight));
                        // top is now the bottom of the strip. The trace starts one pixel above it
                        // and spans dy - 2 upward, leaving one pixel of margin at each edge, and
                        // the negative height makes higher levels go up.
                        top += dy;
                        g.DrawLines(Pens.Lime, this.createLines(probe, left, top - 1.0, right, secondsPerPixel, -(dy - 2.0)));
                        // Once the range no longer ends at 1, a red dashed line marks level 1.
                        // Example: a range of 0 to 2 with dy 40 puts it at -38 * 1 / 2, 19 pixels
                        // above the strip bottom.
                        if (probe.MaxRange != 1.0)
                        {
                            double maxOffset = (-(dy - 2.0) * (1.0 - probe.MinRange)) / (probe.MaxRange - probe.MinRange);
                            g.DrawLine(maxPen, (int) Math.Round(left), (int) Math.Round(top + maxOffset), (int) Math.Round(right), (int) Math.Round(top + maxOffset));
                        }
                        // In the same way, a lime dashed line marks level 0 once the minimum is no
                        // longer 0.
                        if (probe.MinRange != 0.0)
                        {
                            double minOffset = (-(dy - 2.0) * (0.0 - probe.MinRange)) / (probe.MaxRange - probe.MinRange);
                            g.DrawLine(minPen, (int) Math.Round(left), (int) Math.Round(top + minOffset), (int) Math.Round(right), (int) Math.Round(top + minOffset));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The layout depends on Width and Height, so the whole control is repainted at the new
            // size.
            this.Refresh();
        }
    }
}
