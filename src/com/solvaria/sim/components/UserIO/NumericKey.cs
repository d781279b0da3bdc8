/*
 * One key of a keypad, drawn as two overlaid 28-unit squares carrying the same letter, light green
 * when on and white when off. toggle flips myOn and keeps exactly one frame visible, while move
 * translates both frames together; the constructor calls move to place the key at x, y.
 */
namespace com.solvaria.sim.components.userio
{
    using com.solvaria.interfaces;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class NumericKey
    {
        internal bool myOn = false;
        internal IopenVBBSVGFrame myKeyON, myKeyOff;

        public NumericKey(IopenVBBSVG svg,
            int x, int y, string letter)
        {
            const int NUDGE = 7;

            myKeyON = svg.createFrame();
            myKeyON.append(svg.createRectangle(0, 0, 28, 28, "lightgreen", "lightgreen"));
            myKeyON.append(svg.createText(7, 14 + NUDGE, "courier", 12, "black", letter));
            myKeyON.Visible = myOn;

            myKeyOff = svg.createFrame();
            myKeyOff.append(svg.createRectangle(0, 0, 28, 28, "white", "white"));
            myKeyOff.append(svg.createText(7, 14 + NUDGE, "courier", 12, "black", letter));
            myKeyOff.Visible = !myOn;

            move(x, y);
        }

        public virtual void move(int x, int y)
        {
            myKeyON.translate(x, y);
            myKeyOff.translate(x, y);
        }

        public virtual void toggle()
        {
            myOn = !myOn;
            myKeyON.Visible = myOn;
            myKeyOff.Visible = !myOn;
        }
    }
}
