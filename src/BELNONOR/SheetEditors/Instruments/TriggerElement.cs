/*
 * Lets the user pick one of five trigger modes with two arrow buttons on either side of an icon of
 * the current mode. The left arrow steps forward through the modes and the right arrow steps
 * backward, each wrapping around. Every step repaints and raises TriggerChanged with the control
 * itself, so the listener can read Trigger. Setting Trigger directly neither repaints nor raises
 * the event.
 */
namespace BELNONOR.SheetEditors.Instruments
{
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class TriggerElement : Control
    {
        public const int TRIGGER_NONE = 0;
        public const int TRIGGER_RISING = 1;
        public const int TRIGGER_FALLING = 2;
        public const int TRIGGER_HIGH = 3;
        public const int TRIGGER_LOW = 4;

        private int theTrigger;
        private bool leftDown;
        private bool rightDown;

        // Events
        public event TriggerChangedEventHandler TriggerChanged;

        // Methods
        public TriggerElement()
        {
            // Three square cells of 17 pixels side by side: the left arrow, the mode icon and the
            // right arrow.
            base.Height = 0x11;
            base.Width = 0x33;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicks in the middle cell, x from 17 to 34, match neither test and change nothing.
            if (e.X < 0x11)
            {
                this.leftDown = true;
                // Steps forward with wrap, so LOW (4) becomes NONE (0).
                this.theTrigger = (this.theTrigger + 1) % 5;
                this.Refresh();
                if (this.TriggerChanged != null)
                {
                    this.TriggerChanged(this);
                }
            }
            if (e.X > 34)
            {
                this.rightDown = true;
                this.theTrigger--;
                // Steps backward with wrap, so NONE (0) becomes LOW (4).
                if (this.theTrigger < 0)
                {
                    this.theTrigger = TRIGGER_LOW;
                }
                this.Refresh();
                if (this.TriggerChanged != null)
                {
                    this.TriggerChanged(this);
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
            if (this.leftDown)
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpLeftDown, 0, 0, 0x11, 0x11);
            }
            else
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpLeftUp, 0, 0, 0x11, 0x11);
            }
            // A value outside 0 to 4, which the setter allows, leaves the middle cell without an
            // icon.
            switch (this.theTrigger)
            {
                case TRIGGER_NONE:
                    e.Graphics.DrawImage(VirtualInstrument.bmpDONTCARE, 0x11, 0, 0x11, 0x11);
                    break;

                case TRIGGER_RISING:
                    e.Graphics.DrawImage(VirtualInstrument.bmpRISING, 0x11, 0, 0x11, 0x11);
                    break;

                case TRIGGER_FALLING:
                    e.Graphics.DrawImage(VirtualInstrument.bmpFALLING, 0x11, 0, 0x11, 0x11);
                    break;

                case TRIGGER_HIGH:
                    e.Graphics.DrawImage(VirtualInstrument.bmpHIGH, 0x11, 0, 0x11, 0x11);
                    break;

                case TRIGGER_LOW:
                    e.Graphics.DrawImage(VirtualInstrument.bmpLOW, 0x11, 0, 0x11, 0x11);
                    break;
            }
            if (this.rightDown)
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpRightDown, 0x22, 0, 0x11, 0x11);
            }
            else
            {
                e.Graphics.DrawImage(VirtualInstrument.bmpRightUp, 0x22, 0, 0x11, 0x11);
            }
        }

        // Properties
        public int Trigger
        {
            get
            {
                return this.theTrigger;
            }
            set
            {
                // Stored unchecked and without a repaint; the new mode shows on the next paint.
                this.theTrigger = value;
            }
        }

        // Nested Types
        public delegate void TriggerChangedEventHandler(TriggerElement trigger);
    }
}
