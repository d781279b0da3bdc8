/*
 * Paints a panel frame: a flat fill, a 20 by 20 bitmap in each corner and a 5-pixel line along
 * each edge between them. It is drawn double-buffered and repainted whenever the size changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static BELNONOR.BELNONORCore;

namespace BELNONOR.SheetEditors.Instruments
{
public class BorderPanelControl : Panel
{
        private System.Drawing.Bitmap q1;
        private System.Drawing.Bitmap q2;
        private System.Drawing.Bitmap q3;
        private System.Drawing.Bitmap q4;
        private Pen p;

        public BorderPanelControl() : base()
        {

            this.DoubleBuffered = true;

            q1 = BELNONORCore.getEmbeddedBitmap("Q1.BMP");
            q2 = BELNONORCore.getEmbeddedBitmap("Q2.BMP");
            q3 = BELNONORCore.getEmbeddedBitmap("Q3.BMP");
            q4 = BELNONORCore.getEmbeddedBitmap("Q4.BMP");

            p = new Pen(Color.FromArgb(209, 206, 198));
            p.Width = 5.0f;

            this.BackColor = Color.FromArgb(234, 232, 226);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(this.BackColor);
            // q1 goes top right, q2 top left, q3 bottom left and q4 bottom right, each scaled to
            // 20 by 20.
            e.Graphics.DrawImage(q1, this.Width - 20, 0, 20, 20);
            e.Graphics.DrawImage(q2, 0, 0, 20, 20);
            e.Graphics.DrawImage(q3, 0, this.Height - 20, 20, 20);
            e.Graphics.DrawImage(q4, this.Width - 20, this.Height - 20, 20, 20);

            // Each line runs from 20 to the size minus 20 so that it meets the corner images. On a
            // 100-pixel-wide panel, the top line spans x 20 to 80 at y 4.
            e.Graphics.DrawLine(p, 4, 20, 4, this.Height - 20);
            e.Graphics.DrawLine(p, 20, 4, this.Width - 20, 4);
            e.Graphics.DrawLine(p, 20, this.Height - 5, this.Width - 20, this.Height - 5);
            e.Graphics.DrawLine(p, this.Width - 5, 20, this.Width - 5, this.Height - 20);
        }

        protected override void OnResize(EventArgs e)
        {
            // Repaints at once so the corners follow the new size.
            Refresh();
        }   


}
}
