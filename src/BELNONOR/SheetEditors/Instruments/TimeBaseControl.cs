/*
 * Steps through a fixed list of 22 time-per-division settings, from 1 s down to .1 us. A click in
 * the left half moves to a longer setting and a click in the right half to a shorter one, clamped
 * at both ends. Either way the control repaints with the pressed arrow and raises TimeBaseChanged
 * with the setting in seconds. Releasing the mouse shows both arrows raised again.
 */
namespace BELNONOR.SheetEditors.Instruments
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;

    public class TimeBaseControl : Control
    {
        private int theTrigger;
        private bool leftDown;
        private bool rightDown;
        private string[] div;
        private int divIndex;
        private Font myFont;

        // Events
        public event TimeBaseChangedEventHandler TimeBaseChanged;

        // Methods
        public TimeBaseControl(int index)
        {
            this.myFont = new Font("Arial", 8f);
            // OnPaint and TimeBase use the index unchecked, so callers must pass a value from 0 to
            // 21.
            this.divIndex = index;
            this.div = new string[] { "1 s", "0.5 s", "0.2 s", "0.1 s", "50 ms", "20 ms", "10 ms", "5 ms", "2 ms", "1 ms", ".5 ms", ".2 ms", ".1 ms", "50 us", "20 us", "10 us", "5 us", "2 us", "1 us", ".5 us", ".2 us", ".1 us" };
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.X < (base.Width / 2.0))
            {
                this.leftDown = true;
                this.divIndex = this.divIndex - 1;
                if (this.divIndex < 0)
                {
                    this.divIndex = 0;
                }
                this.Refresh();
                // Raised on every click, including when the index was already at an end and did
                // not change.
                if (this.TimeBaseChanged != null)
                {
                    this.TimeBaseChanged(this.TimeBase);
                }
            }
            else
            {
                this.rightDown = true;
                this.divIndex = this.divIndex + 1;
                if (this.divIndex == this.div.Length)
                {
                    this.divIndex = this.div.Length - 1;
                }
                this.Refresh();
                if (this.TimeBaseChanged != null)
                {
                    this.TimeBaseChanged(this.TimeBase);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.leftDown = false;
            this.rightDown = false;
            this.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.DarkGray);
            if (this.leftDown)
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpLeftDown, 0, 0, 0x11, 0x11);
            }
            else
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpLeftUp, 0, 0, 0x11, 0x11);
            }
            // The label starts at (Width - 20) / 2, which is 10 pixels left of the middle.
            e.Graphics.DrawString(this.div[this.divIndex], this.myFont, Brushes.Black, (float) ((base.Width - 20) / 2.0), 0f);
            if (this.rightDown)
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpRightDown, base.Width - 0x11, 0, 0x11, 0x11);
            }
            else
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpRightUp, base.Width - 0x11, 0, 0x11, 0x11);
            }
        }

        // Properties
        public int TimeBaseIndex
        {
            get
            {
                // Position in the list, from 0 for 1 s up to 21 for .1 us.
                return this.divIndex;
            }
        }

        public double TimeBase
        {
            get
            {
                string s = this.div[this.divIndex];
                // Val reads the leading number and ignores the unit. ".5 ms" gives 0.5, which is
                // scaled below to 0.0005 s, while "1 s" matches neither suffix and stays 1.
                double value = Conversion.Val(s);
                if (s.EndsWith("us"))
                {
                    value *= 1E-06;
                }
                else if (s.EndsWith("ms"))
                {
                    value *= 0.001;
                }
                return value;
            }
        }

        public int Trigger
        {
            get
            {
                return this.theTrigger;
            }
        }

        // Nested Types
        public delegate void TimeBaseChangedEventHandler(double timeBase);
    }
}
