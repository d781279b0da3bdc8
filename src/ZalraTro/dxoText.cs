/*
 * Draws a text primitive whose position, font and writing mode come from XML attributes, and keeps
 * a growable list of rectangles for overlap tests. parseXmlAttribute and setNode fill the fields
 * first. draw then calls createFontBrushAndPen to build the brush and font lazily, from the
 * primitive's own fields or from the context's named attributes. It measures the text, caching the
 * result by raw text and zoom, and maps two corner points through the transform to pick a rotation
 * angle. Finally it paints the text and returns the covered rectangle in global coordinates.
 */
using System;

namespace ZalraTro
{
public class dxoText : DrawPrimitive
  {
		/// <summary>
		/// In draw, only LR_TB is painted from the left anchor; every other mode value takes the
		/// far-aligned branch.
		/// </summary>
		private const int WRITE_MODE_LR_TB = 0;
    private const int WRITE_MODE_LR_BT = 1;
		private const int WRITE_MODE_RL_TB = 2;
    private const int WRITE_MODE_RL_BT = 3;
		private const int WRITE_MODE_TB_LR = 4;
    private const int WRITE_MODE_TB_BR = 5;
		private const int WRITE_MODE_BT_LR = 6;
    private const int WRITE_MODE_BT_RL = 7;
    
	   
    protected double myX;
		protected double myY;
		protected int myYOffset;
		protected int myXOffset;
		protected bool myUpdateable;
		private bool myMiddle;
		protected string myText;
		private int myDrawMode;
		private bool myOverline;
		private string myFontFamily;
		private bool myItalic;
		private bool myBold;
    private bool myUnderline;
    private bool myStrikethrough;
		private int myHeight;
		private int myWidth;
		private com.solvaria.interfaces.IopenBELNONORXmlNode myTextXML;
		protected com.solvaria.interfaces.IFont myFont;
		/// <summary>
		/// -1 marks the size as unset, so createFontBrushAndPen looks for a "font-size" attribute
		/// in the context instead.
		/// </summary>
		private double myFontSize = -1;
    private double textHeight;
    private double textWidth;

    // Caching
    private double cacheZoom;
    /// <summary>
    /// The cached display text, clip rectangle, textHeight and textWidth are recomputed only when
    /// the raw text or the zoom differs from the cached values.
    /// </summary>
    private string cacheTextRaw;
    private string cacheTextDisplay;
    private com.solvaria.interfaces.IRectangle cacheClipRectangle;

     

    public dxoText(GraphicEngine g)
      : base(g)
    {
    }
    /// <summary>
    /// The integer font size is stored as a double, and the colour name is converted through
    /// getSVGColor.
    /// </summary>
    public dxoText(GraphicEngine g, double x, double y, string text, string fontName, int fontsize, string color)
      : base(g)
    {
      myX = x;
      myY = y;
      myStrokeColor = GraphicEngine.GX.getSVGColor(color);
      myFontSize = fontsize;
      myFontFamily = fontName;
      myText = text;
    }
 	  

    public string Stroke
    {	
	    // Reads back the colour's Name rather than the string that was originally assigned.
	    get { return myStrokeColor.Name; }
      set { myStrokeColor = GraphicEngine.GX.getSVGColor(value); }
    }
   
    public double FontSize
    {
      get { return myFontSize; }
      set { myFontSize = value; }
    }

    private void setGlobalTextDimensions(DrawContext context, com.solvaria.interfaces.IFont font)
    {
     
    }

    protected void createFontBrushAndPen(DrawContext context)
    {

      try
      {
        // A zoom change or a missing brush or font triggers a rebuild, but the brush is created
        // only while it is null, so after a zoom change only the font is recreated.
        if (_zoom != context.Zoom || myBrush == null || myFont == null )
        {
          _zoom = context.Zoom;
          if (myBrush == null)
          {
            // Brush colour priority is the stroke colour, then the fill colour, then the context's
            // "fill" attribute, then its "stroke" attribute.
            if (myStrokeColor != null)
            {
              myBrush = context.drawOnto.createSolidBrush(myStrokeColor);
            }
            else if (myFillColor != null)
            {
              myBrush = context.drawOnto.createSolidBrush(myFillColor);
            }
            else
            {
              string fill = context.GetNamedAttribute("fill");
              if (fill == null)
              {
                fill = context.GetNamedAttribute("stroke");
              }
              if (fill != null)
              {
                myBrush = context.drawOnto.createSolidBrush(GraphicEngine.GX.getSVGColor(fill));
              }
              else
              {
                myBrush = context.drawOnto.createSolidBrush(myFillColor);
              }
            }
          }

          if (myFontSize == -1)
          {
            string fsz = context.GetNamedAttribute("font-size");
            if (fsz != null)
            {
              myFontSize = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(fsz);
            }
          }
          if (myFontFamily == null)
          {
            myFontFamily = context.GetNamedAttribute("font-family");
          }

          // The font is created only when family, size and brush are all available; otherwise
          // myFont stays null and draw skips painting.
          if (myFontFamily != null && myFontSize != -1 && myBrush != null)
          {
            if (context.SmallFont)
            {
              // The font size scales with zoom; for example, size 10 at zoom 2 gives 20, or 14
              // when SmallFont applies the 0.7 factor.
              myFont = context.drawOnto.createFont(myFontFamily, myFontSize * context.Zoom * 0.7);
            }
            else
            {
              myFont = context.drawOnto.createFont(myFontFamily, myFontSize * context.Zoom);
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }
      
    
    public override dxRECT draw(DrawContext context)
		{
      com.solvaria.interfaces.IMatrix m = CreateTransform(context);
      bool dynamicDraw = context.DrawMoving;

      PerformanceProfile.textStopWatch.Start();
 

      double faX = 0;
			double faY = 0;
	    double fbX = 0;
      double fbY = 0;
      double gangle = 0;

      
      createFontBrushAndPen(context);


          string dsp = Text;

          if (myFont != null)
          {
            // Measuring is skipped while both the text and the zoom match the cache.
            if (dsp != cacheTextRaw || context.Zoom != cacheZoom)
            {
              cacheTextRaw = dsp;
              cacheZoom = context.Zoom;
              cacheClipRectangle = null;

              // The literal placeholders {CRLF} and {TAB} in the stored text become a real line
              // break and a tab before measuring and drawing.
              cacheTextDisplay = dsp.Replace("{CRLF}", "\r\n");
              cacheTextDisplay = cacheTextDisplay.Replace("{TAB}", "\t");
              com.solvaria.interfaces.IRectangle sz;
              if (cacheTextDisplay.Contains("\r\n"))
              {
                // For multiline text, assume default height of new line
                sz = context.drawOnto.MeasureString(cacheTextDisplay, myFont);
                if (myWidth != 0)
                {
                  textWidth = (System.Math.Min(sz.Width, myWidth) * cacheZoom);
                  // The clip rectangle is the configured width and height scaled by zoom; for
                  // example, 100 by 20 at zoom 1.5 gives 150 by 30.
                  cacheClipRectangle = context.drawOnto.createRectangle(0, 0, Convert.ToSingle(myWidth * (cacheZoom)), Convert.ToSingle(myHeight * (cacheZoom)));

                }
                else
                  textWidth = (sz.Width * cacheZoom);

                sz = context.drawOnto.MeasureString("A", myFont);
                textHeight = sz.Height / cacheZoom;

              }
              else
              {
                sz = context.drawOnto.MeasureString(cacheTextDisplay, myFont);
                textHeight = (sz.Height / cacheZoom);
                if (myWidth != 0)
                {
                  textWidth = (System.Math.Min(sz.Width, myWidth) * cacheZoom);
                  cacheClipRectangle = context.drawOnto.createRectangle(0, 0, Convert.ToSingle(myWidth * (cacheZoom)), Convert.ToSingle(myHeight * (cacheZoom)));

                }
                else
                  textWidth = (sz.Width / cacheZoom);
              }
            }
          }
          

          // Point a is the top of the text at the anchor, because myY is treated as the baseline
          // and the text extends textHeight above it.
          faX = m.computeX(myX, myY - textHeight);
          faY = m.computeY(myX, myY - textHeight);

          //write direction
          if (myDrawMode == WRITE_MODE_LR_TB)
          {
            fbX = m.computeX(myX + textWidth, myY);
            fbY = m.computeY(myX + textWidth, myY);

            double dX = faX - fbX;
            double dY = faY - fbY;

            if (dX < 0)
            {
              if (dY < 0)
              {
                gangle = 0;
              }
              else
              {
                gangle = -90;
              }
            }
            else
            {
              if (dY < 0)
              {
                gangle = -270;
              }
              else
              {
                gangle = -180;
              }
            }

          }
          else
          {
            // For the other modes, point b lies to the left of the anchor. With an identity
            // transform, dX is positive and dY is negative, which again gives an angle of 0.
            fbX = m.computeX(myX - textWidth, myY);
            fbY = m.computeY(myX - textWidth, myY);

            double dX = faX - fbX;
            double dY = faY - fbY;

            if (dX < 0)
            {
              if (dY < 0)
              {
                gangle = -90;
              }
              else
              {
                gangle = -180;
              }
            }
            else
            {
              if (dY < 0)
              {
                gangle = 0;
              }
              else
              {
                gangle = -270;
              }
            }

          }

				  // The screen rectangle is spanned by the two mapped points, whatever the
				  // rotation.
				  myscreenRect = new dxRECT(Math.Min(faX,fbX), Math.Min(faY,fbY), Math.Max(faX,fbX), Math.Max(faY,fbY));

          // Painting needs visibility, a brush and a font, but the rectangle is still returned
          // when nothing is painted.
          if (context.visible && myBrush != null && myFont != null)
          {


            if (myDrawMode == WRITE_MODE_LR_TB)
            {
              // The surface is moved to point a and rotated there, so the text is drawn at the
              // local origin.
              context.drawOnto.TranslateTransform(Convert.ToSingle(faX), Convert.ToSingle(faY));
              context.drawOnto.RotateTransform(Convert.ToSingle(gangle));
              if (cacheClipRectangle == null)
              {
                context.drawOnto.DrawString(cacheTextDisplay, myFont, myBrush, 0, 0, 0);
              }
              else
              {
                context.drawOnto.DrawString(cacheTextDisplay, myFont, myBrush, cacheClipRectangle, 0);
              }
            }
            else
            {
              context.drawOnto.TranslateTransform(Convert.ToSingle(faX), Convert.ToSingle(faY));
              context.drawOnto.RotateTransform(Convert.ToSingle(gangle));
              // The far-aligned call never uses the clip rectangle, even when a width was given.
              context.drawOnto.DrawStringFar(cacheTextDisplay, myFont, myBrush, 0, 0, 0);
            }

            // Resetting the transform keeps the translation and rotation from carrying over into
            // later drawing on the same surface.
            context.drawOnto.ResetTransform();
          }

          PerformanceProfile.textStopWatch.Stop();
          // The text stopwatch is stopped here, after measuring and painting, and before the
          // rectangle is converted to global coordinates.
          return context.TransformToGlobalCoords(myscreenRect);

		}

    public override void setNode(com.solvaria.interfaces.IopenBELNONORXmlNode xml)
    {
      // Only the node is stored here; Text reads its first child again on every draw, so changes
      // to the node's value show up on the next draw.
      myTextXML = xml;
    }
    public override void parseXmlAttribute(com.solvaria.interfaces.IopenBELNONORXmlNode attrib)
    {
      
      // Unrecognised attribute names are ignored, and "dynamic" sets the update flag whatever its
      // value.
      switch (attrib.Name)
      {
        case "dynamic":
          {
            myUpdateable = true;
            break;
          }
        case "x":
          {
            myX = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(attrib.Value);
            break;
          }
        case "y":
          {
            myY = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(attrib.Value);
            break;
          }
        case "writing-mode":
          {
            switch (attrib.Value)
            {
						 case "lr":
						 case "lr-tb":
							 myDrawMode = WRITE_MODE_LR_TB;
							break;
						 case "lr-bt":
							 myDrawMode = WRITE_MODE_LR_BT;
							break;
						 case "rl":
						 case "rl-tb":
						 // The value "True" is treated like "rl-tb".
						 case "True":
							 myDrawMode = WRITE_MODE_RL_TB;
							break;
						 case "rl-bt":
							 myDrawMode = WRITE_MODE_RL_BT;
							break;
						 case "tb":
						 case "tb-lr":
							 myDrawMode = WRITE_MODE_TB_LR;
							break;
						 case "tb-br":
							 myDrawMode = WRITE_MODE_TB_BR;
							break;
						 case "bt":
						 case "bt-lr":
							 myDrawMode = WRITE_MODE_BT_LR;
							break;
						 case "bt-rl":
							 myDrawMode = WRITE_MODE_BT_RL;
							break;
            }
            break;
          }
        case "text-anchor":
          {
            switch (attrib.Value)
            {
              case "start":
                break;
              case "middle":
                myMiddle = true;
                break;
              case "end":
						// "end" overwrites the writing mode, so whichever of writing-mode and
						// text-anchor is parsed last decides the mode.
						myDrawMode = WRITE_MODE_RL_TB;
                break;
            }
            break;
          }
        case "text-decoration":
          {
            // Each flag is set only for an exact case-insensitive match, so at most one of the two
            // is true.
            myStrikethrough = (attrib.Value.ToLower() == "line-through");
            myUnderline = (attrib.Value.ToLower() == "underline");
            break;
          } 
        case "font-family":
          {
              myFontFamily = attrib.Value;
              break;
          }
        case "font-size":
          {
            myFontSize = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(attrib.Value);
            break;
          }
        case "font-style":
          {
            myItalic = (attrib.Value.ToLower() == "italic");
            break;
          }
        case "font-weight":
          {
            myBold = (attrib.Value.ToLower() == "bold");
            break;
          } 
        case "width":
          {
            // Width and height are parsed as integers, unlike x and y, so a value such as "10.5"
            // makes Convert.ToInt32 throw.
            myWidth = Convert.ToInt32(attrib.Value);
            break;
          }
        case "height":
          {
            myHeight = Convert.ToInt32(attrib.Value);
            break;
          }
      }
    }
    
    private string Text
    {
      // The XML node takes precedence over the stored text. With no node, a null text becomes
      // "???"; with a node that has no child value, the result is "".
      get
      {
        if (myTextXML == null)
        {
          if (myText == null)
          {
            return "???";
          }
          else
          {
            return myText;
          }
        }
        else if (myTextXML.FirstChild != null && myTextXML.FirstChild.Value != null)
        {
          // The node's value is copied into myText, so it becomes the fallback if the node is
          // later cleared.
          myText = myTextXML.FirstChild.Value;
          return myText;
        }
        return "";
      }
    }

    
  }

  /// <summary>
  /// Starts with a null array; Array.Resize creates the first element. Every add copies the whole
  /// array, so n adds cost quadratic time.
  /// </summary>
  public class Rectangles
  {
    dxRECT[] myRectangles;
    int myCount;

    public void add(dxRECT r)
    {
      Array.Resize(ref myRectangles, myCount + 1);
      myRectangles[myCount] = r;
      myCount++;
    }

    public int count
    {
      get { return myCount; }
    }

    public dxRECT RECTANGLE(int i)
    {
      // Indices from 0 to count minus 1 are valid, because the array length always equals myCount.
      return myRectangles[i];
    }

    public bool Intersect(dxRECT r)
    {
      int i = 0;
      for (i = 0; i <= myCount - 1; i++)
      {
        dxRECT r2 = myRectangles[i];
        // The comparison is strict, so rectangles that only touch do not count. For example,
        // rectangles with Right 10 and Left 10 give Max 10 < Min 10, which is false.
        if (Math.Max(r.Left, r2.Left) < Math.Min(r.Right, r2.Right) && Math.Max(r.Top, r2.Top) < Math.Min(r.Bottom, r2.Bottom))
        {
          return true;
        }
      }
      return false;
    }
  }
}
