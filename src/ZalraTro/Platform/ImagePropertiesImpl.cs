/*
 * Holds a GDI+ ImageAttributes object behind IImageProperties and hands it back unchanged.
 */
using com.solvaria.interfaces;
using System.Drawing.Imaging;
namespace ZalraTro.Platform
{
    public class ImagePropertiesImpl:IImageProperties
    {
        ImageAttributes attributes_;
        public ImagePropertiesImpl(ImageAttributes attrib)
        {
            attributes_ = attrib;
        }

        public ImageAttributes Attributes
        {
            get { return attributes_; }
        }
    }
}
