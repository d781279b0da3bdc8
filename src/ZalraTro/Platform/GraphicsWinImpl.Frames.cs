using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZalraTro.Platform {
    /// <summary>
    /// The IGraphics members for frames (bitmap-backed drawing surfaces), matrix transforms and
    /// the remaining DrawImage/DrawString overloads.
    /// </summary>
    public partial class GraphicsWinImpl {

        private Bitmap frame_;
        private int width_;
        private int height_;
        private bool visible_ = true;
        private com.solvaria.interfaces.IGraphics background_;

        private GraphicsWinImpl(Bitmap frame) : this(Graphics.FromImage(frame)) {
            frame_ = frame;
            width_ = frame.Width;
            height_ = frame.Height;
        }

        /// <summary>
        /// Converts the engine's row-vector matrix (translation in row 2) to a GDI+ matrix, which
        /// uses the same layout.
        /// </summary>
        private static Matrix ToDrawingMatrix(com.solvaria.interfaces.IMatrix m) {
            return new Matrix((float)m.Element(0, 0), (float)m.Element(0, 1),
                              (float)m.Element(1, 0), (float)m.Element(1, 1),
                              (float)m.Element(2, 0), (float)m.Element(2, 1));
        }

        void com.solvaria.interfaces.IGraphics.LocalMatrixTransform(com.solvaria.interfaces.IMatrix matrix) {
            // Local: the matrix applies to the shape before the transform already set.
            g.MultiplyTransform(ToDrawingMatrix(matrix), MatrixOrder.Prepend);
        }

        void com.solvaria.interfaces.IGraphics.MatrixTransform(com.solvaria.interfaces.IMatrix matrix) {
            g.Transform = ToDrawingMatrix(matrix);
        }

        void com.solvaria.interfaces.IGraphics.ScaleTransform(float scaleX, float scaleY) {
            g.ScaleTransform(scaleX, scaleY);
        }

        void com.solvaria.interfaces.IGraphics.ClearTransform() {
            g.ResetTransform();
        }

        bool com.solvaria.interfaces.IGraphics.Visible {
            set { visible_ = value; }
        }

        public void ShiftMoveOverlay(float x, float y) {
        }

        com.solvaria.interfaces.IGraphics com.solvaria.interfaces.IGraphics.Background {
            get { return background_; }
            set { background_ = value; }
        }

        void com.solvaria.interfaces.IGraphics.DrawGraphics(com.solvaria.interfaces.IGraphics target) {
            ((com.solvaria.interfaces.IGraphics)this).DrawGraphics(target, 0, 0);
        }

        void com.solvaria.interfaces.IGraphics.DrawGraphics(com.solvaria.interfaces.IGraphics target, int x, int y) {
            // Only a frame holds a picture of its own; a hidden frame draws nothing.
            if (frame_ == null || !visible_) return;
            ((GraphicsWinImpl)target).g.DrawImage(frame_, x, y, frame_.Width, frame_.Height);
        }

        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap img, com.solvaria.interfaces.IRectangle dst, com.solvaria.interfaces.IRectangle src) {
            g.DrawImage(((BitmapImpl)img).Bitmap, ((RectangleImpl)dst).DrawingRectangle, ((RectangleImpl)src).DrawingRectangle, GraphicsUnit.Pixel);
        }

        void com.solvaria.interfaces.IGraphics.DrawImage(com.solvaria.interfaces.IBitmap image, int x, int y, object srcRectangle, object units) {
            g.DrawImage(((BitmapImpl)image).Bitmap, x, y, (Rectangle)srcRectangle, (GraphicsUnit)units);
        }

        void com.solvaria.interfaces.IGraphics.DrawString(string draw, com.solvaria.interfaces.IFont font, com.solvaria.interfaces.IBrush brush, double x, double y, int rotation, com.solvaria.parameters.TextDrawDrawMode drawMode) {
            StringFormat format = new StringFormat();
            switch (drawMode) {
                case com.solvaria.parameters.TextDrawDrawMode.RightToLeft:
                    format.Alignment = StringAlignment.Far;
                    break;
                case com.solvaria.parameters.TextDrawDrawMode.Center:
                    format.Alignment = StringAlignment.Center;
                    break;
                default:
                    format.Alignment = StringAlignment.Near;
                    break;
            }
            g.DrawString(draw, ((FontImpl)font).Font, ((BrushImpl)brush).Brush, (float)x, (float)y, format);
            format.Dispose();
        }

        com.solvaria.interfaces.IGraphics com.solvaria.interfaces.IGraphics.CreateGraphics(int w, int h, bool isRoot) {
            return new GraphicsWinImpl(new Bitmap(w, h));
        }

        com.solvaria.interfaces.IGraphics com.solvaria.interfaces.IGraphics.CreateGraphicsFrame(bool isRoot) {
            com.solvaria.interfaces.IGraphics self = this;
            return self.CreateGraphics(self.Width, self.Height, isRoot);
        }

        void com.solvaria.interfaces.IGraphics.AppendFrame(com.solvaria.interfaces.IGraphics frame) {
            frame.DrawGraphics(this);
        }

        int com.solvaria.interfaces.IGraphics.Width {
            get { return frame_ != null ? width_ : (int)g.VisibleClipBounds.Width; }
        }

        int com.solvaria.interfaces.IGraphics.Height {
            get { return frame_ != null ? height_ : (int)g.VisibleClipBounds.Height; }
        }
    }
}
