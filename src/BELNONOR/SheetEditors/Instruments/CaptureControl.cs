/*
 * Shows a sampling indicator as one of two bitmaps, chosen by the Sampling flag. Setting the flag
 * repaints only when the value changes, and doRefresh moves that repaint onto the control's UI
 * thread when it is called from another thread.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using static BELNONOR.BELNONORCore;

namespace BELNONOR.SheetEditors.Instruments
{
public class CaptureControl : Control
{
        public delegate void RefreshCallback();
        private Bitmap bmpCaptureOn;
        private Bitmap bmpCaptureOff;
        private bool captureOn;

        public CaptureControl() : base()
        {
            bmpCaptureOn = BELNONORCore.getEmbeddedBitmap("SamplingOn.BMP");
            bmpCaptureOff = BELNONORCore.getEmbeddedBitmap("SamplingOff.BMP");
            // The size is taken once from the on bitmap, and the off bitmap is drawn at that same
            // size.
            this.Height = bmpCaptureOn.Height;
            this.Width = bmpCaptureOn.Width;

        }

        private void doRefresh()
        {
            if (this.InvokeRequired)
            {
                RefreshCallback t = new RefreshCallback(doRefresh);
                // Invoke blocks the caller until the UI thread has repainted.
                this.Invoke(t);
            }
            else
            {
                this.Refresh();
            }
        }


        public bool Sampling
        {
            get
            {
                return captureOn;
            }
            set
            {
                // Setting the same value again causes no repaint.
                bool c = value != captureOn;
                captureOn = value;
                if (c)
                {
                    doRefresh();
                }
            }
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (captureOn)
            {
                e.Graphics.DrawImage(bmpCaptureOn, 0, 0, bmpCaptureOn.Width, bmpCaptureOn.Height);
            }
            else
            {
                e.Graphics.DrawImage(bmpCaptureOff, 0, 0, bmpCaptureOn.Width, bmpCaptureOn.Height);
            }

        }

}
}
