/*
 * Wraps a System.Drawing.Font behind IFont, exposing its family name and size. IFont.Dispose
 * disposes the wrapped font, after which the wrapper should not be used.
 */
using com.solvaria.interfaces;
using System.Drawing;

namespace ZalraTro.Platform
{
    public class FontImpl:IFont
    {
        public System.Drawing.Font font_;
        public FontImpl(System.Drawing.Font f)
        {
            font_ = f;
        }

        public System.Drawing.Font Font
        {
            get { return font_; }
        }

        void IFont.Dispose()
        {
            font_.Dispose();
        }

        string IFont.FontFamily
        {
            get { return font_.FontFamily.Name; }
        }

        float IFont.Size
        {
            get { return font_.Size; }
        }
    }
}
