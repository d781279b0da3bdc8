/*
 * Adapts a System.Drawing Graphics to the IGraphics drawing interface. Callers get pens, brushes,
 * fonts, colors, points, rectangles and bitmaps from the factory members, which return platform
 * wrapper objects. They pass those wrappers back into the drawing calls, which unwrap them with
 * casts and hand the work to GDI+. The drawing, clipping and transform calls act on one shared
 * Graphics field, so clip exclusions and transforms persist between calls until they are reset.
 * That field must come from a constructor or setGraphic before any drawing, and Dispose releases
 * it; static helpers also load embedded cursors and bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ZalraTro.Platform {
    public partial class GraphicsWinImpl : com.solvaria.interfaces.IGraphics {

        /// <summary>
        /// The surface that the drawing, clip and transform calls work on. It stays null after the
        /// parameterless constructor until setGraphic supplies one, and IGraphics.Dispose disposes
        /// it.
        /// </summary>
        private Graphics g;
        /// <summary>
        /// Used only by DrawStringFar. With a point origin, Far alignment places the end of the
        /// text at x, so left-to-right text extends leftward from that point.
        /// </summary>
        private StringFormat sf;
        private bool disposed;
        private int img_index; // for naming bitmaps
        /// <summary>
        /// Leaves g null, so setGraphic must be called before any drawing method. The string format
        /// is built here so that every constructor chained through this() gets it.
        /// </summary>
        public GraphicsWinImpl() {
            sf = new StringFormat();
            sf.Alignment = StringAlignment.Far;
        }

        public GraphicsWinImpl(Graphics g, PictureBox pic) : this() {
            this.g = g;
        }
        public GraphicsWinImpl(System.Drawing.Graphics g) : this() {
		    this.g = g;
	    }
	
	    /// <summary>
	    /// Lets one wrapper be pointed at a new surface, for example a fresh Graphics per paint.
	    /// The previous Graphics is not disposed here, so its owner stays responsible for it.
	    /// </summary>
	    public void setGraphic(System.Drawing.Graphics g) {
		    this.g = g;
	    }

        /// <summary>
        /// Reading Handle creates the control's window if it does not exist yet. In a 64-bit
        /// process, IntPtr.ToInt32 throws OverflowException when the handle value does not fit in
        /// an int.
        /// </summary>
        public static int getHwnd(PictureBox pic) {
            IntPtr hwnd = pic.Handle;
            return hwnd.ToInt32();
        }


	    /// <summary>
	    /// Copies raw rows straight into locked GDI+ memory. A value of 32 selects 32bpp ARGB, and
	    /// every other value selects 1bpp indexed. The copy length is Stride times Height, so
	    /// pixels must already include each row's padding and hold at least that many bytes, or
	    /// Marshal.Copy throws.
	    /// </summary>
	    public com.solvaria.interfaces.IBitmap CreateBitmapFromPixels(byte[] pixels, int width, int height, int bitsPerPixel) {
            if (bitsPerPixel == 32) {
                    Bitmap img = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    Rectangle rect = new Rectangle(0, 0, width, height);
                    BitmapData bitmapdata;

                    bitmapdata = img.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly,    img.PixelFormat);

                    IntPtr ptr = bitmapdata.Scan0;
                    // Example: width 10 and height 5 at 32bpp give a stride of 40, so 200 bytes
                    // are copied. Each pixel is laid out in memory as blue, green, red, alpha.
                    int bytes = bitmapdata.Stride * img.Height;
                    
                    System.Runtime.InteropServices.Marshal.Copy(pixels, 0, ptr, bytes);
                    // Unlocking commits the copied bytes and must happen before the bitmap is
                    // drawn or used anywhere else.
                    img.UnlockBits(bitmapdata);
                    img_index++;
                    return new BitmapImpl(img);

            } else {
                Bitmap img = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                Rectangle rect = new Rectangle(0, 0, width, height);
                BitmapData bitmapdata;
                
                bitmapdata = img.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, img.PixelFormat);
                
                IntPtr ptr = bitmapdata.Scan0;
                // At 1bpp each byte holds eight pixels, most significant bit first, and GDI+ pads
                // every row to a multiple of four bytes. Width 10 needs 2 bytes but gets a stride
                // of 4, so height 5 copies 20 bytes; with the default palette a 0 bit is black and
                // a 1 bit is white.
                int bytes = bitmapdata.Stride * img.Height;
                
                System.Runtime.InteropServices.Marshal.Copy(pixels, 0, ptr, bytes);
                img.UnlockBits(bitmapdata);
                return new BitmapImpl(img);
            }
        }
        /// <summary> Gets a platform specific implementation of a static file </summary>
	    public static System.Windows.Forms.Cursor GetEmbeddedCursor(String strName) {
		    // Uses strName unchanged as the manifest resource name and catches no exception,
		    // unlike getEmbeddedBitmap below.
		    return new System.Windows.Forms.Cursor(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strName));
	    }
	    /// <summary>
	    /// Maps a short name onto the ZalraTro.cursors resource folder. "arrow.png" gets the prefix
	    /// added, and "ZalraTro.arrow.png" has its prefix rewritten, so both end as
	    /// "ZalraTro.cursors.arrow.png".
	    /// </summary>
	    public static System.Drawing.Bitmap getEmbeddedBitmap(String name){
		    name = name.Replace("ZalraTro.", "ZalraTro.cursors.");
		    if (!name.StartsWith("ZalraTro.")){
			    name =  "ZalraTro.cursors." + name;
		    }
		    System.Drawing.Bitmap result;
		    try{
			    result = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
		    } catch (Exception){
                return null;
            }
		    return result;
	    }


        /// <summary>
        /// Every interface argument is cast to its concrete platform type, here and in the drawing
        /// calls below, so an object from another IGraphics implementation throws
        /// InvalidCastException.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.Clear(com.solvaria.interfaces.IColor color) {
            System.Drawing.Color bg = ((ColorImpl)color)._Color;
            g.Clear(bg);
        }

        /// <summary>
        /// Translations and rotations combine with the current transform, prepended by default in
        /// GDI+, and stay in effect for later calls until ResetTransform.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.TranslateTransform(float x, float y) {
            g.TranslateTransform(x, y);
        }

        void com.solvaria.interfaces.IGraphics.RotateTransform(float rotate) {
            g.RotateTransform(rotate);
        }
        void com.solvaria.interfaces.IGraphics.ResetTransform() {
            g.ResetTransform();
        }

        /// <summary>
        /// Scales the whole bitmap to fill the rectangle.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap image, com.solvaria.interfaces.IRectangle rect) {
            g.DrawImage(((BitmapImpl)image).Bitmap, ((RectangleImpl)rect).DrawingRectangle);
        }

        /// <summary>
        /// Draws at the image's physical size, which GDI+ derives from its resolution. The drawn
        /// size can therefore differ from the pixel count when the image's DPI differs from the
        /// surface's.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap image, int x, int y) {
            g.DrawImage(((BitmapImpl)image).Bitmap, x, y);
        }
        /// <summary>
        /// Only this overload tolerates a null image, and in that case draws nothing.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap image, int x, int y, int width, int height) {
            if (image != null) {
                // Under the default alternate fill mode, a path holding both a rectangle and an
                // ellipse fills only the four corners outside the ellipse. Excluding that region
                // limits the draw to the ellipse inscribed in the target box.
                if (image.IsClippedElipse) {
                    GraphicsPath clip = new GraphicsPath();
                    clip.AddRectangle(new Rectangle(x, y, width, height));
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(x, y, width, height);
                    clip.AddPath(path, false);

                    GraphicsState clipState = g.Save();
                    Region region = new Region(clip);
                    g.ExcludeClip(region);


                    g.DrawImage(((BitmapImpl)image).Bitmap, x, y, width, height);

                    // Restoring the saved state removes only the corner exclusion and keeps any
                    // clip the caller had set before this call.
                    g.Restore(clipState);

                } else {
                    g.DrawImage(((BitmapImpl)image).Bitmap, x, y, width, height);
                }

            }

        }
        /// <summary>
        /// Copies the pixel sub-rectangle x, y, width, height of the canvas into dest, scaling it
        /// to fit. Every pixel passes through the attributes from createImageProperties; for
        /// example, a matrix whose alpha entry is 0.5 draws at half opacity.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap canvas, com.solvaria.interfaces.IRectangle dest, int x, int y, int width, int height, com.solvaria.interfaces.IImageProperties iaAlphaBlend) {
            g.DrawImage(((BitmapImpl)canvas).Bitmap, ((RectangleImpl)dest).DrawingRectangle, x, y, width, height, GraphicsUnit.Pixel, ((ImagePropertiesImpl)(iaAlphaBlend)).Attributes);
        }

        void com.solvaria.interfaces.IGraphics.FillPath(com.solvaria.interfaces.IBrush myBrush, com.solvaria.interfaces.IGraphicsPath gpathDraw) {
            g.FillPath(((BrushImpl)myBrush).Brush, ((GraphicPathImpl)gpathDraw).GraphicsPath);
        }

        void com.solvaria.interfaces.IGraphics.DrawPath(com.solvaria.interfaces.IPen myPen, com.solvaria.interfaces.IGraphicsPath gpathDraw) {
            g.DrawPath(((PenImpl)(myPen)).Pen, ((GraphicPathImpl)(gpathDraw)).GraphicsPath);
        }

        void com.solvaria.interfaces.IGraphics.ResetClip() {
            g.ResetClip();
        }

        /// <summary>
        /// Exclusions add up on the current clip, so each call removes one more area until
        /// ResetClip restores an unlimited clip.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.setClipExclude(com.solvaria.interfaces.IGraphicsPath gpath) {
            Region region = new Region(((GraphicPathImpl)gpath).GraphicsPath);
            g.ExcludeClip(region);
        }

        void com.solvaria.interfaces.IGraphics.FillEllipse(com.solvaria.interfaces.IBrush brush, double x, double y, double width, double height) {
            g.FillEllipse(((BrushImpl)brush).Brush, (float)x, (float)y, (float)width, (float)height);
        }

        void com.solvaria.interfaces.IGraphics.DrawEllipse(com.solvaria.interfaces.IPen myPen, double x, double y, double width, double height) {
            g.DrawEllipse(((PenImpl)myPen).Pen, (float)x, (float)y, (float)width, (float)height);
        }

        void com.solvaria.interfaces.IGraphics.FillRectangle(com.solvaria.interfaces.IBrush brush, int x, int y, int width, int height) {
            g.FillRectangle(((BrushImpl)brush).Brush, x, y, width, height);
        }

        void com.solvaria.interfaces.IGraphics.DrawRectangle(com.solvaria.interfaces.IPen pen, int x, int y, int width, int height) {
            g.DrawRectangle(((PenImpl)pen).Pen, x, y, width, height);
        }
        /// <summary>
        /// Only the size carries meaning: the rectangle sits at 0,0, and width and height are
        /// truncated, so 52.7 by 14.9 becomes 52 by 14.
        /// </summary>
        com.solvaria.interfaces.IRectangle com.solvaria.interfaces.IGraphics.MeasureString(string s, com.solvaria.interfaces.IFont font) {
            SizeF size = g.MeasureString(s, ((FontImpl)font).Font);
            return new RectangleImpl(0, 0, (int)size.Width, (int)size.Height);
        }
        void com.solvaria.interfaces.IGraphics.DrawLine(com.solvaria.interfaces.IPen pen, double x1, double y1, double x2, double y2) {
            g.DrawLine(((PenImpl)pen).Pen, (float)x1, (float)y1, (float)x2, (float)y2);
        }
        /// <summary>
        /// Draws the node's Value string with near alignment, so the text starts at x, y.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawString(com.solvaria.interfaces.IopenBELNONORXmlNode draw, com.solvaria.interfaces.IFont font, com.solvaria.interfaces.IBrush brush, float x, float y, int rotation) {
            g.DrawString(draw.Value, ((FontImpl)font).Font, ((BrushImpl)brush).Brush, x, y);
        }

        void com.solvaria.interfaces.IGraphics.DrawString(string draw, com.solvaria.interfaces.IFont font, com.solvaria.interfaces.IBrush brush, float x, float y, int rotation) {
            g.DrawString(draw, ((FontImpl)font).Font,  ((BrushImpl)brush).Brush, x, y);
        }
        /// <summary>
        /// Text wraps inside the rectangle and is clipped to it by the default string format.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.DrawString(string draw, com.solvaria.interfaces.IFont font, com.solvaria.interfaces.IBrush brush, com.solvaria.interfaces.IRectangle rectangle, int rotation) {
            g.DrawString(draw, ((FontImpl)font).Font, ((BrushImpl)brush).Brush, ((RectangleImpl)rectangle).DrawingRectangle);
        }
        void com.solvaria.interfaces.IGraphics.DrawStringFar(string draw, com.solvaria.interfaces.IFont font, com.solvaria.interfaces.IBrush brush, float x, float y, int rotation) {
            g.DrawString(draw, ((FontImpl)font).Font, ((BrushImpl)brush).Brush, x, y, sf);
        }

        /// <summary>
        /// Rotates an image by the angle specified in degrees (90 degree increments are rotated by flipping, other angles by a transform about the center)
        /// </summary>
        /// <param name="src">The image to rotate</param>
        /// <param name="angle">The angle to rotate in degrees</param>
        com.solvaria.interfaces.IBitmap com.solvaria.interfaces.IGraphics.RotateImage(com.solvaria.interfaces.IBitmap src, int angle) {
            // The result canvas keeps the source's width and height. Multiples of 90 are drawn
            // first and then turned with RotateFlip, which swaps width and height for 90 and 270;
            // any other angle is drawn through a transform about the centre.
            Bitmap srcImage = ((BitmapImpl)src).Bitmap;
            int width = srcImage.Width, height = srcImage.Height;
            int rot = angle;

            Bitmap rotatedImage = new Bitmap(width, height);
            Graphics graphic = System.Drawing.Graphics.FromImage(rotatedImage);
            // The C# remainder keeps the sign, so -90 passes this test but gives -90 in the switch
            // and matches no case, leaving an unrotated copy, while 450 gives 90.
            if (rot % 90 == 0) {

                graphic.DrawImage(srcImage, 0, 0, width, height);

                switch (rot % 360) {
                    case 270: //LEFT90
                        rotatedImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    case 90:
                        rotatedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case 180:  //FLIPBOTH
                        rotatedImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 0: //NOROT
                        rotatedImage.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                        break;

                }
            } else { //no 90 deg rotation

                // Together the three steps pivot the rotation about the image centre; a 100 by 60
                // image pivots at 50,30. Corners that swing past the same-size canvas are cut off.
                graphic.TranslateTransform(Convert.ToSingle(srcImage.Width) / 2, Convert.ToSingle(srcImage.Height) / 2); //set the rotation point as the center into the matrix
                graphic.RotateTransform(angle);                                              //rotate
                graphic.TranslateTransform(-Convert.ToSingle(srcImage.Width) / 2, -Convert.ToSingle(srcImage.Height) / 2); //restore rotation point into the matrix

                graphic.DrawImage(srcImage, new Point(0, 0));
            }
            return new BitmapImpl(rotatedImage);
        }

        /// <summary>
        /// The new wrapper owns the Graphics it creates, so disposing the wrapper releases it, and
        /// drawing through it changes img's pixels.
        /// </summary>
        com.solvaria.interfaces.IGraphics com.solvaria.interfaces.IGraphics.createGraphicsFromImage(com.solvaria.interfaces.IBitmap img) {
            return new GraphicsWinImpl(Graphics.FromImage(((BitmapImpl)img).Bitmap));
        }

        /// <summary>
        /// Same as createGraphicsFromImage, except that text drawn through the result has
        /// antialiased, smoothed glyph edges.
        /// </summary>
        com.solvaria.interfaces.IGraphics com.solvaria.interfaces.IGraphics.createGraphicsFromImageAntiAliasText(com.solvaria.interfaces.IBitmap img) {
            Graphics g = Graphics.FromImage(((BitmapImpl)img).Bitmap);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            return new GraphicsWinImpl(g);
        }

        com.solvaria.interfaces.IGraphicsPath com.solvaria.interfaces.IGraphics.createGraphicsPath() {
            return new GraphicPathImpl();
        }

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.createPen(com.solvaria.interfaces.IColor color, double width) {
            return new PenImpl(color, width);
        }
        /// <summary>
        /// The pen is flagged disposable, so IPen.Dispose on the returned wrapper releases it.
        /// </summary>
        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.createdPenDotted(com.solvaria.interfaces.IColor color, double width) {
            Pen p = new Pen(((ColorImpl)color)._Color, (float)width);
            p.DashStyle = DashStyle.Dot;
            return new PenImpl(p, true);
        }

        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.createSolidBrush(com.solvaria.interfaces.IColor color) {
            // A null color yields a null brush instead of an exception.
            if (color == null) return null;
            return new BrushImpl(color);
        }

        /// <summary>
        /// Keeps the color's red, green and blue and replaces only alpha. Color.FromArgb throws
        /// ArgumentException for any value outside 0 to 255.
        /// </summary>
        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.FromArgb(int alpha, com.solvaria.interfaces.IColor color) {
            return new ColorImpl(System.Drawing.Color.FromArgb(alpha, color.R, color.G, color.B));
            
        }

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.FromArgb(int alpha, int r, int g, int b) {
            return new ColorImpl(System.Drawing.Color.FromArgb(alpha, r, g, b));
        }

        /// <summary>
        /// Alpha is fixed at 255, so the color is fully opaque.
        /// </summary>
        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.FromArgb(int r, int g, int b) {
            return new ColorImpl(System.Drawing.Color.FromArgb(r, g, b));
        }

        /// <summary>
        /// The int is packed as 0xAARRGGBB, so alpha comes from the top byte. 0xFFFF0000 is opaque
        /// red, while 0x00FF0000 is fully transparent red.
        /// </summary>
        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.FromArgb(int rgb) {
            return new ColorImpl(System.Drawing.Color.FromArgb(rgb));
        }

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorBlack {
            get { return ColorBlack_; }
        }
        /// <summary>
        /// These color, brush and pen fields are per instance, so each GraphicsWinImpl builds its
        /// own set when it is constructed.
        /// </summary>
        private com.solvaria.interfaces.IColor ColorBlack_ = new ColorImpl(System.Drawing.Color.Black);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorMagenta {
            get { return ColorMagenta_; }
        }
        private com.solvaria.interfaces.IColor ColorMagenta_ = new ColorImpl(System.Drawing.Color.Magenta);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorRed {
            get { return ColorRed_; }
        }
        private com.solvaria.interfaces.IColor ColorRed_ = new ColorImpl(System.Drawing.Color.Red);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorBlue {
            get { return ColorBlue_; }
        }
        private com.solvaria.interfaces.IColor ColorBlue_ = new ColorImpl(System.Drawing.Color.Blue);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorGreen {
            get { return ColorGreen_; }
        }
        private com.solvaria.interfaces.IColor ColorGreen_ = new ColorImpl(System.Drawing.Color.Green);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorPink {
            get { return ColorPink_; }
           }
        private com.solvaria.interfaces.IColor ColorPink_ = new ColorImpl(System.Drawing.Color.Pink);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorWhite {
            get { return ColorWhite_; }
          }
        private com.solvaria.interfaces.IColor ColorWhite_ = new ColorImpl(System.Drawing.Color.White);

        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ColorTransparent {
            get { return ColorTransparent_; }
        }
        private com.solvaria.interfaces.IColor ColorTransparent_ = new ColorImpl(System.Drawing.Color.Transparent);

        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesLime {
            get { return BrushesLime_; }
        }
        private com.solvaria.interfaces.IBrush BrushesLime_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.Lime), false);

        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesRed {
            get { return BrushesRed_; }
        }
        private com.solvaria.interfaces.IBrush BrushesRed_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.Red), false);
        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesLightGrey {
            get { return BrushesLightGray_; }
        }
        private com.solvaria.interfaces.IBrush BrushesBlack_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.Black), false);
        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesBlack {
            get { return BrushesBlack_; }
        }
        private com.solvaria.interfaces.IBrush BrushesWhite_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.White), false);
        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesWhite {
            get { return BrushesWhite_; }
        }
        private com.solvaria.interfaces.IBrush BrushesTan_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.Tan), false);
        com.solvaria.interfaces.IBrush com.solvaria.interfaces.IGraphics.BrushesTan {
            get { return BrushesTan_; }
        }
        private com.solvaria.interfaces.IBrush BrushesLightGray_ = new BrushImpl(new System.Drawing.SolidBrush(System.Drawing.Color.LightGray), false);

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.PensBlue {
            get { return PensBlue_; }
        }
        /// <summary>
        /// System.Drawing.Pens hands out shared system pens. Passing false keeps IPen.Dispose from
        /// releasing them, so callers may dispose what these properties return.
        /// </summary>
        private com.solvaria.interfaces.IPen PensBlue_ = new PenImpl(System.Drawing.Pens.Blue, false);

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.PensDarkRed {
            get { return PensDarkRed_; }
        }
        private com.solvaria.interfaces.IPen PensDarkRed_ = new PenImpl(System.Drawing.Pens.DarkRed, false);

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.PensBlack {
            get { return PensBlack_; }
        }
        private com.solvaria.interfaces.IPen PensBlack_ = new PenImpl(System.Drawing.Pens.Black, false);

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.PensRed {
            get { return PensRed_; }
        }
        private com.solvaria.interfaces.IPen PensRed_ = new PenImpl(System.Drawing.Pens.Red, false);

        com.solvaria.interfaces.IPen com.solvaria.interfaces.IGraphics.PensWhite {
            get { return PensWhite; }
        }
        private com.solvaria.interfaces.IPen PensWhite = new PenImpl(System.Drawing.Pens.White, false);


        /// <summary>
        /// A new Bitmap uses 32bpp ARGB by default and starts fully transparent.
        /// </summary>
        com.solvaria.interfaces.IBitmap com.solvaria.interfaces.IGraphics.createBitmap(int width, int height) {
            return new BitmapImpl(new System.Drawing.Bitmap(width,height));
        }

        com.solvaria.interfaces.IBitmap com.solvaria.interfaces.IGraphics.createBitmap(String filename) {
            // Copying into a new Bitmap is meant to avoid keeping the file open through the drawn
            // image, and the loaded image itself is disposed once copied.
            using (System.Drawing.Image loaded = System.Drawing.Image.FromFile(filename)) {
                return new BitmapImpl(new System.Drawing.Bitmap(loaded));
            }
        }

        com.solvaria.interfaces.IBitmap com.solvaria.interfaces.IGraphics.createB64Image(String b64) {
            BitmapImpl img = new BitmapImpl();
            img.createB64Image(b64);
            return img;
        }

        /// <summary>
        /// Marks the wrapper disposed and releases g. If g was never set, this throws
        /// NullReferenceException.
        /// </summary>
        void com.solvaria.interfaces.IGraphics.Dispose() {
            disposed = true;
            g.Dispose();
        }

        com.solvaria.interfaces.IPoint[] com.solvaria.interfaces.IGraphics.createPointArray(int len) {
            return PointImpl.ToIPoints(len);
        }

        com.solvaria.interfaces.IPoint com.solvaria.interfaces.IGraphics.createPoint(int x, int y) {
            return new PointImpl(x, y);
        } 
       
        void com.solvaria.interfaces.IGraphics.FillPolygon(com.solvaria.interfaces.IBrush brush, com.solvaria.interfaces.IPoint[] points) {
            // Points are converted to System.Drawing points first, and the filled shape closes
            // from the last point back to the first.
            g.FillPolygon(((BrushImpl)brush).Brush, PointImpl.ToPoints(points));
        }

        void com.solvaria.interfaces.IGraphics.DrawPolygon(com.solvaria.interfaces.IPen pen, com.solvaria.interfaces.IPoint[] points) {
            g.DrawPolygon(((PenImpl)pen).Pen, PointImpl.ToPoints(points));
        }

        void com.solvaria.interfaces.IGraphics.DrawLines(com.solvaria.interfaces.IPen pen, com.solvaria.interfaces.IPoint[] points) {
            // Unlike DrawPolygon, no segment joins the last point to the first, and GDI+ requires
            // at least two points.
            g.DrawLines(((PenImpl)pen).Pen,PointImpl.ToPoints(points));
        }
        /// <summary>
        /// Modify the brightness of a color by the given intensity
        /// </summary>
        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.ModifyBrightness(com.solvaria.interfaces.IColor rgb, double intensity) {

                // Converts to the platform color and leaves the brightness change to RGBHSL.
                return RGBHSL.ModifyBrightness(((ColorImpl)rgb)._Color, intensity);

        }
        com.solvaria.interfaces.IColor com.solvaria.interfaces.IGraphics.getSVGColor(String name) {
            return ColorImpl.getSVGColor(name);
        }



        /*END IMG*/

            /*FONTS*/

        com.solvaria.interfaces.IFont com.solvaria.interfaces.IGraphics.createFont(String fontFamily, double size) {
            // A size of zero or less returns null instead of letting the Font constructor throw
            // ArgumentException.
            if (size <= 0) return null;
		    return new FontImpl(new System.Drawing.Font(fontFamily, (float)size));
	    }

        /*END FONTS*/

        /*RECTANGLES*/

        com.solvaria.interfaces.IRectangle com.solvaria.interfaces.IGraphics.VisibleClipBounds {
            // The bounds of the current clip intersected with the visible area, in world
            // coordinates after the current transform.
            get { return new RectangleImpl(g.VisibleClipBounds); }
        }
        com.solvaria.interfaces.IRectangle com.solvaria.interfaces.IGraphics.createRectangle(int x, int y, int width, int height) {
		    return new RectangleImpl(x, y, width, height);
	    }
        com.solvaria.interfaces.IRectangle com.solvaria.interfaces.IGraphics.createRectangle(float x, float y, float width, float height) {
		    // Each value is truncated toward zero, so 3.9 becomes 3 and -1.5 becomes -1.
		    return new RectangleImpl((int)x,(int)y,(int)width,(int)height);
	    }




        /*END RECTANGLES*/

        /*IMAGE PROPERTIES (ImageAttributes)*/
        com.solvaria.interfaces.IImageProperties com.solvaria.interfaces.IGraphics.createImageProperties(float[][] matrix) {
            // The matrix is a 5 by 5 transform over red, green, blue and alpha plus a translation
            // row. ColorAdjustType.Bitmap applies it only when bitmaps are drawn.
            ColorMatrix cm = new ColorMatrix(matrix);
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return new ImagePropertiesImpl(attr);
        }
        /*END IMAGE PROPERTIES (ImageAttributes)*/

        com.solvaria.interfaces.IBitmap com.solvaria.interfaces.IGraphics.createBitmap(System.IO.Stream stream) {
            // GDI+ needs the stream to stay open for the bitmap's lifetime, so the caller must not
            // close it while the image is in use.
            return new BitmapImpl(new System.Drawing.Bitmap(stream));
        }

        #region IGraphics Members

        public void ClearOverlay() {
            
        }

        public void MarkOverlay() {
        }

        public void DrawMoveOverlay(com.solvaria.interfaces.IGraphics g) {
        }

        #endregion

        #region IGraphics Members

        public com.solvaria.interfaces.IPen createdPenRoundCapped(com.solvaria.interfaces.IColor color, double width) {
            // Round caps go on both line ends and on each dash end, and the returned wrapper owns
            // the pen and disposes it.
            System.Drawing.Pen p = new System.Drawing.Pen(((ColorImpl)color)._Color, (float)width);
            p.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
            return new PenImpl(p, true);
        }

        #endregion
    }
}
