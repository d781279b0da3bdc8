/*
 * Forwards Arduino TFT drawing calls to a VZ_TFT display object that registerCanvas supplies.
 * registerCanvas must run before any drawing, text, image or write call, since they all go through
 * tft. Every constructor ends in the Arduino-only one, which registers the wrapper with the
 * Arduino through attachEarlyBound.
 */
using System.Drawing;
using System.IO;
using com.solvaria.sim.components.shields;
using com.lornedex.io;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class TFT : PrintFormatter
    {
        private VZ_TFT tft;

        private Arduino arduino;

        public TFT(Arduino arduino, int cs, int dc, int rst) 
            : this(arduino)
        {
        }
        public TFT(Arduino arduino, int cs, int dc, int mosi, int sclk, int rst) 
            : this(arduino)
        {
        }
        public TFT(Arduino arduino)
        {
            this.arduino = arduino;
            // Registers this instance with the Arduino object; the display object arrives
            // separately through registerCanvas.
            arduino.attachEarlyBound(this);
        }

        public void registerCanvas(VZ_TFT remote)
        {
            this.tft = remote;
        }

        public void begin()
        {
        }

        public void background(int red, int green, int blue)
        {
            tft.background(red, green, blue);
        }

        public void stroke(int red, int green, int blue)
        {
            tft.stroke(red, green, blue);
        }

        public void fill(int red, int green, int blue)
        {
            tft.fill(red, green, blue);
        }

        public void noFill()
        {
            tft.noFill();
        }

        public void noStroke()
        {
            tft.noStroke();
        }

        public void line(int x1, int y1, int x2, int y2)
        {
            tft.line(x1, y1, x2, y2);
        }

        public int width()
        {
            return tft.width();
        }

        public int height()
        {
            return tft.height();
        }

        public void rect(int x, int y, int width, int height)
        {
            tft.rect(x, y, width, height);
        }

        public void circle(int x, int y, int radius)
        {
            tft.circle(x, y, radius);
        }

        public void point(int x, int y)
        {
            tft.point(x, y);
        }

        public void image(PImage image, int x, int y)
        {
            // Passes the image held inside the PImage wrapper.
            tft.image(image.Image, x, y);
        }

        public PImage loadImage(string name)
        {
            // The display resolves the name against the Arduino's Path, and the result is wrapped
            // in a PImage.
            return new PImage(tft.loadImage(this.arduino.Path, name));
        }

        public void setTextSize(int size)
        {
            tft.setTextSize(size);
        }
        
        public void text(char[] txt, int x, int y)
        {
            // Converts the whole char array to a string, including any trailing zero characters.
            text(new string(txt), x, y);
        }

        public void text(string text, int x, int y)
        {
            tft.text(text, x, y);
        }

        public override void write(byte[] buf, int offset, int len)
        {
            // The display's write takes a buffer and count with no offset, so the requested range
            // is first copied into its own array; e.g. offset 2 and len 3 sends buf[2] through
            // buf[4].
            byte[] slice = new byte[len];
            System.Array.Copy(buf, offset, slice, 0, len);
            tft.write(slice, len);
        }
    }
}
