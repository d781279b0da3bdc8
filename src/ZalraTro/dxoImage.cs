/*
 * Turns an XML image element into a drawable, rotatable bitmap. parseXML reads position, size,
 * format and image data, decoding the bitmap through loadImage. draw maps the corners to the
 * screen and, when the transform's angle changes or no sprite exists, rotates the bitmap and
 * caches it as a sprite before drawing it clipped. When the element is marked dynamic, draw
 * registers it on its node so ValueChanged can swap in a new bitmap and drop the sprite; Dispose
 * releases both the sprite and the bitmap.
 */
using com.solvaria.openBELNONOR.common;
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using System.Collections.Generic;

namespace ZalraTro
{
    public class dxoImage : DrawPrimitive, IopenBELNONORXmlNodeListener, IAsyncRequest
    {
        /// <summary>
        /// Set when the clipping attribute equals "ellipse"; loadImage copies it onto each bitmap
        /// it builds, so it must be parsed before the bitmap attribute to take effect.
        /// </summary>
        private bool _isClippedElipse;

        public dxoImage(GraphicEngine g) : base(g)
        {
        }
        #region DX Element
        /// <summary>
        /// Sets stroke defaults before parsing; parseXML then switches fill to local with its own
        /// fixed fill colour.
        /// </summary>
        public dxoImage(GraphicEngine g, IopenBELNONORXmlNode xml) : base(g)
        {
            myLocalStroke = false;
            myLocalFill = false;
            myLocalStrokeWidth = false;
            this.myStrokeColor = GraphicEngine.GX.ColorBlack;
            myPenWidth = 1;
            parseXML(xml);
        }

        /// <summary>
        /// Releases the sprite reference taken in addSprite and the source bitmap, nulling both so
        /// a second Dispose does nothing more.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if(sprite != null)
            {
                sprite.Dispose(this);
                sprite = null;
            }
            if(bmpOrig != null)
            {
                bmpOrig.Dispose();
                bmpOrig = null;
            }
        }
        #region IopenBELNONORXmlNodeListener Members
        /// <summary>
        /// Decodes the node's first child value as the new image, using the current _imageType, and
        /// loads it before disposing the old bitmap. Clearing sprite makes the next draw rebuild it
        /// from the new bitmap.
        /// </summary>
        public void ValueChanged(IGraphicUpdate g, IopenBELNONORXmlNode node)
        {
            // No sprite exists before the first draw has built one.
            if (this.sprite != null)
                this.sprite.Dispose(this);
            IBitmap oldBmp = this.bmpOrig;
            this.bmpOrig = loadImage(node.FirstChild.Value);
            if (oldBmp != null)
                oldBmp.Dispose();
            sprite = null;
        }

        /// <summary>
        /// Keeps the node that draw registers this element on when the dynamic attribute is
        /// present.
        /// </summary>
        public override void setNode(IopenBELNONORXmlNode xml)
        {
            _dynamicImage = xml;
        }
        #endregion

        #region IAsyncRequest Members
        /// <summary>
        /// Required by IAsyncRequest; has no work here.
        /// </summary>
        public void RuntimeNotifications()
        {
        }

        public void Render()
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Holds a bitmap and a pending update for it; the async members throw
        /// NotSupportedException, and node changes are ignored.
        /// </summary>
        private class ImageListener : IopenBELNONORXmlNodeListener, IAsyncRequest, IDirty
        {
            private IBitmap _bmp;
            private IBitmap _bmpUpdate;
            private string updateValue;
            private dxoImage _parent;
            public ImageListener(dxoImage parent, IBitmap bmp)
            {
                _bmp = bmp;
                _parent = parent;
            }

            #region IopenBELNONORXmlNodeListener Members
            public void ValueChanged(IGraphicUpdate g, IopenBELNONORXmlNode node)
            {
                //ignore
            }


            #endregion

            #region IAsyncRequests Members

            public void RuntimeNotifications()
            {
                throw new NotSupportedException();
            }

            public void Render()
            {
                throw new NotSupportedException();
            }

            #endregion

            #region IDirty Members

            public bool CheckDirty()
            {
                return false;
            }

            /// <summary>
            /// Returns true while no update is pending; otherwise applies the pending bitmap to the
            /// held one and returns false.
            /// </summary>
            public bool Dirty()
            {
                if (_bmpUpdate == null)
                    return true;
                _bmp.Update(_bmpUpdate);
                return false;
            }

            #endregion
        }

        #region xml
        /// <summary>
        /// Writes the element's original outer XML, indented with tabDepth tabs, only during
        /// pin-diagram export; any other export leaves the image out.
        /// </summary>
        public override string exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
        {
            if (this.GraphicEngine.IsExportingPinDiagram)
            {
                return new string('\t', tabDepth) + this.myXML + "\r\n";
            }
            return "";
        }

        #endregion

        #region Transform
        /// <summary>
        /// Measures the angle of the transformed unit x vector in whole degrees, from 0 to 359.
        /// Example: if (1,0) maps 1 unit down the y axis, Atan2(1, 0) gives 90; a vector pointing
        /// up gives -90, which the loop turns into 270.
        /// </summary>
        private int calcOrientation(IMatrix transform)
        {
            double x3 = transform.computeX(1, 0) - transform.computeX(0, 0);
            double y3 = transform.computeY(1, 0) - transform.computeY(0, 0);
            int i = Convert.ToInt32(System.Math.Atan2(y3, x3) * 180 / System.Math.PI);
            while (i < 0) i += 360;
            return i;
        }
        #endregion

        #region DxElement Members
        /// <summary>
        /// The screen rectangle and the returned global rectangle are computed even when invisible,
        /// so layout stays correct for hidden elements.
        /// </summary>
        public override dxRECT draw(DrawContext context)
        {
            IGraphics g = context.drawOnto;

            bool moving = context.DrawMoving;

            IMatrix transform = CreateTransform(context);
            myscreenRect.setBoundary(transform.computeX(myX1, myY1),
                    transform.computeY(myX1, myY1), transform.computeX(myX2, myY2),
                    transform.computeY(myX2, myY2));

            // The sprite is rebuilt only when the angle changes or none exists, so rotation work
            // is skipped on ordinary redraws.
            int orientation = calcOrientation(transform);
            if (currentOrientation != orientation || sprite == null)
            {
                currentOrientation = orientation;
                if(bmpOrig != null)
                {
                    // Cache key combines the bitmap's hash and the angle, e.g. "<hash>.90", so
                    // each rotation of each bitmap gets its own entry.
                    string spriteName = bmpOrig.HashCode + "." + Convert.ToString(orientation);
                    try
                    {
                        addSprite(spriteName, GraphicEngine.GX.RotateImage(bmpOrig, orientation));
                        }
                    catch (System.Exception)
                    {
                        // Without a sprite, nothing is drawn, and the next draw retries because
                        // the sprite == null test still holds.
                        sprite = null;
                    }
                }
            }
            if (context.visible)
            {

                // Drawing needs a sprite and is suppressed when a linked opacity parameter is
                // exactly 0.
                bool skip = sprite != null;
                if (myOpacityAttribute != null &&
                    myOpacityAttribute.Opacity == 0)
                    skip = false;

                if (skip)
                {
                    if (g != null)
                    {
                        // Re-registers this element on the dynamic node during each visible draw,
                        // so a later change to that node reaches ValueChanged.
                        if (_dynamic && _dynamicImage != null)
                        {
                            _dynamicImage.ClearListeners(context.g);
                            _dynamicImage.AddListener(this);
                        }
                        sprite.drawClipped(context.canvas, myscreenRect, g, context.Zoom);
                    }
                }
                
            }
            return context.TransformToGlobalCoords(myscreenRect);
        }
        #endregion

        #region parseXML -------------------------------------------
        private string _b64;
        private bool myLocalStroke;
        private bool myLocalFill;
        private bool myLocalStrokeWidth;
        private bool myAnyLocal;
        private string myImageName;
        
        private BELNONORDirectXSprite sprite;
        private IBitmap bmpOrig;
        /// <summary>
        /// Any value not starting with "RGB32" is decoded as an encoded base64 image.
        /// </summary>
        private string _imageType = "png";
        private int currentOrientation;
        private bool _dynamic;
        private IopenBELNONORXmlNode _dynamicImage;

        #region Local variables
        private double myX1;
        private double myX2;
        private double myY1;
        private double myY2;

        #endregion

        //## This is the routine that parses the XML node and translates what is found there
        //## into the parameters set/algorithms of this DxElement
        private ImageListener _listener;
        /// <summary>
        /// Width and height are stored in myX2/myY2 and turned into corner coordinates by adding x
        /// and y at the end. Attributes are handled in document order, so imageType and clipping
        /// must come before bitmap, and a width or height after bitmap overrides the bitmap's size.
        /// Any exception, including the one for "xlink", makes the method return false with fields
        /// partly set.
        /// </summary>
        public override bool parseXML(IopenBELNONORXmlNode xml)
        {
            this.setNode(xml);
            try
            {

                myXML = xml.OuterXml;

                {
                    #region parse all attribs
                    // Fill is forced local with a fixed colour regardless of attributes.
                    this.myLocalFill = true;
                    this.myFillColor = GraphicEngine.GX.FromArgb(180, 255, 220);

                    foreach (IopenBELNONORXmlNode attr in xml.Attributes)
                    {
                        String attrName = attr.Name;
                        switch (attrName)
                        {
                            case "width":
                                myX2 = BELNONORConverter.ToDouble(attr.Value);
                                break;
                            case "height":
                                myY2 = BELNONORConverter.ToDouble(attr.Value);
                                break;
                            case "imageType":
                                _imageType = attr.Value;
                                break;
                            case "clipping":
                                _isClippedElipse = attr.Value == "ellipse";
                                break;
                            case "orientation":
                                BELNONORConverter.ToDouble(attr.Value);
                                break;

                            #region transform
                            case "dynamic":
                                _dynamic = true;
                                break;
                            case "y":
                                myY1 = BELNONORConverter.ToDouble(attr.Value);
                                break;
                            case "x":
                                myX1 = BELNONORConverter.ToDouble(attr.Value);
                                break;
                            #endregion
                            case "opacity":
                                if (attr.Value.StartsWith("@"))
                                {
                                    myOpacityName = attr.Value;

                                    myOpacityAttribute = this.GraphicEngine.getDrawingParameter(myOpacityName);
                                }
                                break;

                            case "bitmap":
                                _b64 = attr.Value;
                                if (!string.IsNullOrEmpty(_b64))
                                {
                                    bmpOrig = loadImage(_b64);
                                    // Falls back to the bitmap's own size only when neither width
                                    // nor height has been read yet.
                                    if (myX2 == 0 && myY2 == 0)
                                    {
                                        myX2 = bmpOrig.Width;
                                        myY2 = bmpOrig.Height;
                                    }
                                }
                                break;

                            case "href":
                                _b64 = attr.Value;
                                #region base64
                                // Only data URIs with a "base64," marker are decoded; the text
                                // after the 7-character marker goes straight to createB64Image,
                                // bypassing loadImage, so imageType and clipping are not applied
                                // here.
                                if (_b64.StartsWith("data:"))
                                {
                                    int start = _b64.IndexOf("base64,");
                                    if (start != -1)
                                    {
                                        bmpOrig = GraphicEngine.GX.createB64Image(_b64.Substring(start + 7));
                                        if (myX2 == 0 && myY2 == 0)
                                        {
                                            myX2 = bmpOrig.Width;
                                            myY2 = bmpOrig.Height;
                                        }
                                    }
                                }
                                #endregion
                                break;

                            case "xlink":
                                throw new NotSupportedException();

                            default:
                                break;
                        }
                    }
                    #endregion

                }

                myAnyLocal = (myLocalStroke || myLocalFill || myLocalStrokeWidth);

                // Example: x=10, width=50 gives myX2 = 60, the right edge.
                myX2 += myX1;
                myY2 += myY1;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Releases any previous sprite before caching the new one, and registers this element on
        /// it, matching the Dispose(this) calls elsewhere. The cache is given myX2 and myY2 rounded
        /// to integers.
        /// </summary>
        private void addSprite(string name, IBitmap bmp)
        {
            if (name != null)
            {
                if(sprite != null)
                {
                    sprite.Dispose(this);
                }
                sprite = GraphicEngine.DirectXResources.CacheAsSprite(name,bmp,Convert.ToInt32(myX2),Convert.ToInt32(myY2));
                sprite.AddReference(this);
            }
        }

        private IBitmap loadImage(string img)
        {
            IBitmap returnValue;
            // For "RGB32,640,480" the image text is base64-decoded into raw bytes and 640 and 480
            // are passed as the two integer size arguments; missing fields throw, which parseXML
            // turns into false.
            if (_imageType.StartsWith("RGB32"))
            {
                string[] data = _imageType.Split(',');
                returnValue = GraphicEngine.GX.CreateBitmapFromPixels(Convert.FromBase64String(img), int.Parse(data[1]), int.Parse(data[2]), 32);
            }
            else
            {
                returnValue = GraphicEngine.GX.createB64Image(img);
            }
            // Every bitmap built here gets the current clipping flag, so changing clipping later
            // affects only newly loaded images.
            returnValue.IsClippedElipse = _isClippedElipse;
            return returnValue;
            
        }
        #endregion
    }
}
