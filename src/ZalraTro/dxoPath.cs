using com.solvaria.interfaces;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
  public class dxoPath : DrawPrimitive
  {
     private const short DRAW_ABS_HORIZONTALLINE = 1;
    private const short DRAW_REL_HORIZONTALLINE = 2;
    private const short DRAW_ABS_VERTICALLINE = 3;
    private const short DRAW_REL_VERTICALLINE = 4;
    private const short DRAW_ABS_BEZIERCURVE = 5;
    private const short DRAW_REL_BEZIERCURVE = 6;
    private const short DRAW_ABS_ELLIPTICCURVE = 7;
    private const short DRAW_REL_ELLIPTICCURVE = 8;
    private const short DRAW_ABS_MOVEPEN = 9;
    private const short DRAW_REL_MOVEPEN = 10;
    private const short DRAW_ABS_CLOSEPATH = 12;
    private const short DRAW_ABS_LINE = 13;
    private const short DRAW_REL_LINE = 14;
    
    public struct CirclePoint
    {
      public double cx;
      public double cy;
      public double r;
    }

    private struct DRAWING_INSTRUCTION
    {
      public int instruction;
      public double[] param;
    }

    private List<DRAWING_INSTRUCTION> myDrawList;//to hold the list of drawing instructions
    private string myParseString;//string used to parse drawing commands during computation and drawing
    
    public dxoPath(GraphicEngine g) : base(g)
    {
    }

    /**
      * getNumeric returns a double that is the value of the leftmost numeric in the pointed to string.  The "place" parameter is incremented to
      *   point past the numeric
      *   Notes : -- the leftmost number in a string is comprised of one or more characters representing digits, 0-9.  It may be preceded ONLY by a
      *             a single leading minus sign or a single leading 'e' for exponent designation.
      **/
    private string getNumeric(ref int place, String parseMe)
    {
      bool firstMinus = true;
      bool searching = true;

      skipSpace(ref place, parseMe);
      int start = place;

      // The loop stops on the first character that cannot continue the number. The place-- in
      // those branches cancels the place++ below, so place is left on that character for the next
      // read.
      while (searching && place < parseMe.Length)
      {
        char character = parseMe[place];
        switch (character)
        {
          // After an exponent 'e' a sign is allowed again, so "1e-3" is read as one number.
          case 'e':
            firstMinus = true;
            break;

          // A minus sign only starts a number. A second one ends the current number, so "10-5" is
          // read as "10", and "-5" comes on the next call.
          case '-':
            if (firstMinus == false)
            {
              searching = false;
              place--;
            }
            else
            {
              firstMinus = false;
            }
            break;

          case '0':
          case '1':
          case '2':
          case '3':
          case '4':
          case '5':
          case '6':
          case '7':
          case '8':
          case '9':
          case '.':
            firstMinus = false;
            break;

          default:
            searching = false;
            place--;
            break;
        }
        place++;
      }

      // If no numeric character is found, this returns an empty string and the conversion in
      // parseParams decides what that becomes.
      return parseMe.Substring(start, place-start);
    }

    /**
      * getInstruction returns the next command character from parseMe and increments place to point beyond the command.  If there is no
      * command the previousInstruction is returned.
      *    Notes: -- a command character is the ONLY way to force change of command
      **/
    private char getInstruction(ref int place, String parseMe, char previousInstruction)
    {
      char character = parseMe[place];

      switch (character)
      {
        case 'M':
        case 'm':
        case 'Z':
        case 'z':
        case 'L':
        case 'l':
        case 'H':
        case 'h':
        case 'V':
        case 'v':
        case 'C':
        case 'c':
        case 'S':
        case 's':
        case 'A':
        case 'a':
          char instruction = parseMe[place];
          place++;
          return instruction;

        // A comma before the numbers is consumed here, so it is not taken as part of the next
        // value.
        case ',':
          place++;
          break;

        default:
          break; 
      }

      //^^^ if we get here, we need to guess/test the preceeding command
      if (previousInstruction == 'M' || previousInstruction == 'm')
      {
        return previousInstruction == 'M' ? 'L' : 'l';//'L' follows 'M' and 'l' follows 'm' if no other is given
      }

      return previousInstruction;//as good a guess as any
    }

    /**
      * Move the index past any spaces, tabs, newlines, and commas
      **/
    private void skipSpace(ref int place, String parseMe)
    {
      while (place >= 0 && place < parseMe.Length)
      {
        char character = parseMe[place];

        switch (character)
        {
          case ' ':
          case ',':
          case '\t':
          case '\n':
          case '\r':
            place++;
            break;

          default:
            return;
        }
      }
    }

    /**
      * return true if there is a next command in parseMe from place forward
      **/
    private bool isNextInstruction(ref int place, String parseMe)
    {
      skipSpace(ref place, parseMe);
      return (place < parseMe.Length);
    }

    /**
      * Gets the next instruction and the next n parameters (where 'n' is paramCount)
      * Returns a DRAWING_INSTRUCTION type
      **/
    private DRAWING_INSTRUCTION parseParams(int instruction, ref int place, String parseMe, int paramCount)
    {
      int i;
      DRAWING_INSTRUCTION drawInstruction;
      drawInstruction.instruction = instruction;
      drawInstruction.param = new double[paramCount];

      for (i = 0 ; i < paramCount ; i++)
      {
        drawInstruction.param[i] = BELNONORConverter.ToDouble(getNumeric(ref place, parseMe));        
      }
    
      myDrawList.Add(drawInstruction);
      return drawInstruction;
    }

    /**
      * Like, above, but start at a specific index in the param array (because the first couple of params are taken from a previous instruction)
      **/
    private DRAWING_INSTRUCTION parseParams(int instruction, ref int place, String parseMe, int paramCount, int offset)
    {
      int i;
      DRAWING_INSTRUCTION drawInstruction;
      drawInstruction.instruction = instruction;
      drawInstruction.param = new double[paramCount];

      // Example: for S, paramCount 6 and offset 2 read four numbers into param[2..5].
      for (i = offset ; i <= paramCount - 1 ; i++)
      {
        drawInstruction.param[i] = BELNONORConverter.ToDouble(getNumeric(ref place, parseMe));
      }
    
      myDrawList.Add(drawInstruction);
      return drawInstruction;
      
    }

    /**
      * parsePath parses a path and converts the command stream into a list of drawing instructions
      **/

    private void parsePath(string parseMe)// given a path parse it into draw instructions
    
    {
      int place = 0;
      char instruction = (char)0;
      // Each parse replaces the previous instruction list.
      myDrawList = new List<DRAWING_INSTRUCTION>();
      DRAWING_INSTRUCTION drawInstruction;
      // x/y track the pen in path coordinates so smooth curves can find the reflected control
      // point. prevX/prevY hold the last curve's second control point.
      double x = 0, y = 0 ,prevX = 0 ,prevY = 0;//current drawing pen location

      place = 0;
      // If a conversion or index fails partway, the instructions parsed before the failure stay in
      // myDrawList and are still drawn.
      try
      {
        while (isNextInstruction(ref place, parseMe))
        {
          int startPlace = place;

          instruction = getInstruction(ref place, parseMe, instruction);

          switch (instruction)
          {
            case 'M':
              drawInstruction = parseParams(DRAW_ABS_MOVEPEN, ref place, parseMe, 2);
              x = drawInstruction.param[0];
              y = drawInstruction.param[1];
              break;
            case 'm':
              drawInstruction = parseParams(DRAW_REL_MOVEPEN, ref place, parseMe, 2);
              x = x + drawInstruction.param[0];
              y = y + drawInstruction.param[1];
              break;
            case 'l':
              drawInstruction = parseParams(DRAW_REL_LINE, ref place, parseMe, 2);
              x = x + drawInstruction.param[0];
              y = y + drawInstruction.param[1];
              break;
            case 'L':
              drawInstruction = parseParams(DRAW_ABS_LINE, ref place, parseMe, 2);
              x = drawInstruction.param[0];
              y = drawInstruction.param[1];
              break;
            // The seven arc values are kept in order. Drawing uses param[0], param[1], param[5]
            // and param[6].
            case 'a'://arc...which we currently do as a scaled circle and honestly it isn't a great approx yet
              drawInstruction = parseParams(DRAW_REL_ELLIPTICCURVE, ref place, parseMe, 7);
              x = x + drawInstruction.param[5];
              y = y + drawInstruction.param[6];
              break;
            case 'A':
              drawInstruction = parseParams(DRAW_ABS_ELLIPTICCURVE, ref place, parseMe, 7);
              x = drawInstruction.param[5];
              y = drawInstruction.param[6];
              break;
            case 'h':
              drawInstruction = parseParams(DRAW_REL_HORIZONTALLINE, ref place, parseMe, 1);
              x = x + drawInstruction.param[0];
              break;
            case 'H':
              drawInstruction = parseParams(DRAW_ABS_HORIZONTALLINE, ref place, parseMe, 1);
              x = drawInstruction.param[0];
              break;
            case 'v':
              drawInstruction = parseParams(DRAW_REL_VERTICALLINE, ref place, parseMe, 1);
              y = y + drawInstruction.param[0];
              break;
            case 'V':
              drawInstruction = parseParams(DRAW_ABS_VERTICALLINE, ref place, parseMe, 1);
              y = drawInstruction.param[0];
              break;
            case 'C':
              drawInstruction = parseParams(DRAW_ABS_BEZIERCURVE, ref place, parseMe, 6);
              // Remember the second control point and the end point for a following S or s
              // command.
              prevX = drawInstruction.param[2];
              prevY = drawInstruction.param[3];
              x = drawInstruction.param[4];
              y = drawInstruction.param[5];
              break;
            case 'c':
              drawInstruction = parseParams(DRAW_REL_BEZIERCURVE, ref place, parseMe, 6);
              // A relative command's control point is relative to the pen position before the
              // command, so it is converted to absolute here.
              prevX = x + drawInstruction.param[2];//the second point (for the beginning control point)
              prevY = y + drawInstruction.param[3];//has to be relative to the connection point (pen X,Y)
              x = x + drawInstruction.param[4];
              y = y + drawInstruction.param[5];
              break;
            case 'S':
              // Only the second control point and the end point are read. The first control point
              // is the mirror of the previous second control point about the pen. Example: pen
              // x=10, prevX=6 gives param[0]=14.
              drawInstruction = parseParams(DRAW_ABS_BEZIERCURVE, ref place, parseMe, 6, 2);
              // This writes into the stored entry through the shared array. Its slots 0 and 1 were
              // left at 0 by the offset read.
              drawInstruction.param[0]=x + (x - prevX);
              drawInstruction.param[1]=y + (y - prevY);
              prevX = drawInstruction.param[2];
              prevY = drawInstruction.param[3];
              x = drawInstruction.param[4];
              y = drawInstruction.param[5];
              break;
            case 's':
              drawInstruction = parseParams(DRAW_REL_BEZIERCURVE, ref place, parseMe, 6, 2);
              // Stored relative to the pen, which gives the same reflection as for S. Example:
              // x=10, prevX=6 gives param[0]=4, meaning 14 absolute.
              drawInstruction.param[0]=x - prevX;
              drawInstruction.param[1]=y - prevY;
              
              prevX = x + drawInstruction.param[2];
              prevY = y + drawInstruction.param[3];
              x = x + drawInstruction.param[4];
              y = y + drawInstruction.param[5];
              break;
            case 'Z':
            case 'z':
              // The close command takes no values but still goes in the list, so draw() can end
              // the subpath at this point.
              drawInstruction = parseParams(DRAW_ABS_CLOSEPATH, ref place, parseMe, 0);
              break;
          }
          if (place == startPlace)
          {
            break;
          }
        }
      }
      
      catch (System.Exception)
      {
        //do nothing with the exception!
      }
    }

    /**
      * Add points to the graphicspath representation of a bezier curve
      **/
    private void drawBezier(DrawContext context, IMatrix transform, DRAWING_INSTRUCTION bezier, ref double Currentx, ref double Currenty, ref double x1, ref double y1, bool visible, double zoom, IGraphicsPath gpath, dxRECT region, bool first)
    {
      double prevX = x1;  //save for later in the case of putting these guys on a graphics path
      double prevY = y1;
      double x2;
      double y2;
      double x3;
      double y3;
      double x4;
      double y4;
      x2 = transform.computeX(Currentx + bezier.param[0], Currenty + bezier.param[1]);
      y2 = transform.computeY(Currentx + bezier.param[0], Currenty + bezier.param[1]);
      x3 = transform.computeX(Currentx + bezier.param[2], Currenty + bezier.param[3]);
      y3 = transform.computeY(Currentx + bezier.param[2], Currenty + bezier.param[3]);
      Currentx += bezier.param[4];
      Currenty += bezier.param[5];
      x1 = transform.computeX(Currentx, Currenty);
      y1 = transform.computeY(Currentx, Currenty);
      x4 = x1;
      y4 = y1;
                    
      if (visible)
      {
        gpath.AddBezier(prevX, prevY, x2, y2, x3, y3, x4, y4);
      }
      // The curve always lies inside the hull of its four control points, so the min/max of those
      // points bounds it without solving the curve.
      double minx, maxx, miny, maxy;
      minx = Math.Min(Math.Min(Math.Min(prevX, x2), x3), x4);
      maxx = Math.Max(Math.Max(Math.Max(prevX, x2), x3), x4);
      miny = Math.Min(Math.Min(Math.Min(prevY, y2), y3), y4);
      maxy = Math.Max(Math.Max(Math.Max(prevY, y2), y3), y4);
      // The first drawn element sets the rectangle and later ones only widen it.
      if (first)
      {
        region.setBoundary(minx, miny, maxx, maxy);
      }
      else
      {
        region.ExpandBoundary(minx, miny, maxx, maxy);
      }
    }

    /**
      * See if this has to be implemented by clipping and switch to clipping if required.
      * Either way return the graphicsPath for future calls to drawing in this path.
      **/
    private IGraphicsPath ClosePath(DrawContext context, IGraphicsPath gpath, ref IGraphicsPath gpathDraw, ref bool clipping)
    {
      if (gpathDraw == null)
      {
        gpathDraw = gpath;
      }
      else
      {
        context.drawOnto.setClipExclude(gpath);
        clipping = true;
      }
      return context.drawOnto.createGraphicsPath();
    }

    /**
      * The logic to use clipping when filling a path is a bit complex.
      * - When we get "Z" (close path) in the path commands, we close the last path
      *   drawn.
      * - The FIRST path drawn, is just a path that can be stroked (its used for the stroking
      *   outline as well)
      * - Subsequenct calls to close a path (with a background fill) use clip exclusion to make the
      *   fill work
      *  We could use separate datatypes, to be able to fill and stroke, but for now this works.  Just be careful changing it would
      *  be my advice.
      **/
    public dxRECT CheckRect(DrawContext context)
    {
      int first = 0;
      double curx = 0;
      double cury = 0;
      double x = 0;
      double y = 0;
      double prevx = 0;
      double prevy = 0;
      IMatrix transform = CreateTransform(context);
      dxRECT retVal = new dxRECT();
      int i = 0;

      foreach (DRAWING_INSTRUCTION drawInstruction in myDrawList)
      {
        i++;
        int instruction = drawInstruction.instruction;
        switch (instruction)
        {
          case DRAW_ABS_HORIZONTALLINE:
            curx = drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_HORIZONTALLINE:
            curx = curx + drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_ABS_VERTICALLINE:
            cury = drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_VERTICALLINE:
            cury = cury + drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          //following blocks are exactly the same in draw
          case DRAW_ABS_BEZIERCURVE:
            // Absolute curve values are measured from the origin, so the pen is reset before the
            // shared relative helper runs.
            curx= cury = 0;
            // The curve bounds go into myscreenRect, not retVal.
            drawBezier(context, transform, drawInstruction, ref curx, ref cury, ref prevx, ref prevy, false, context.Zoom, null, myscreenRect, first == 0);
            break;

          case DRAW_REL_BEZIERCURVE:
            drawBezier(context, transform, drawInstruction, ref curx, ref cury, ref prevx, ref prevy, false, context.Zoom, null, myscreenRect, first == 0);
            break;

          case DRAW_ABS_ELLIPTICCURVE:
            curx = drawInstruction.param[5];
            cury = drawInstruction.param[6];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_ELLIPTICCURVE:
            curx += drawInstruction.param[5];
            cury += drawInstruction.param[6];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_ABS_MOVEPEN:
            curx = drawInstruction.param[0];
            cury = drawInstruction.param[1];
            prevx = transform.computeX(curx, cury);
            prevy = transform.computeY(curx, cury);
            break;

          case DRAW_REL_MOVEPEN:
            curx = curx + drawInstruction.param[0];
            cury = cury + drawInstruction.param[1];
            prevx = transform.computeX(curx, cury);
            prevy = transform.computeY(curx, cury);
            break;

          case DRAW_ABS_CLOSEPATH:
            break;

          case DRAW_ABS_LINE:
            curx = drawInstruction.param[0];
            cury = drawInstruction.param[1];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_LINE:
            curx = curx + drawInstruction.param[0];
            cury = cury + drawInstruction.param[1];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;
         }
       
          // The first instruction sets a point rectangle at the pen. After that, each step widens
          // it with the pen and the last computed end point.
          if (first == 0)
          {
            retVal.setBoundary(prevx, prevy, prevx, prevy);
            first = 1;
          }
          else
          {
            retVal.ExpandBoundary(prevx, prevy, x, y);
          }
      }
      // Bounds are computed in screen space and then mapped back to global coordinates for the
      // caller.
      return context.TransformToGlobalCoords(retVal);
    }

    /**
       * Primitive Draw - creates GraphicsPath object and draws it.
       **/
    public override dxRECT draw(DrawContext context)
    {
      int first = 0;
      double curx = 0;
      double cury = 0;
      double x = 0;
      double y = 0;
      double prevx = 0;
      double prevy = 0;
      double tempX, tempY;
      double startx = 0, starty = 0;
      IMatrix transform = CreateTransform(context);
      bool visible = context.visible;
      PerformanceProfile.pathStopWatch.Start();

      IGraphicsPath gpath = context.drawOnto.createGraphicsPath();
      IGraphicsPath gpathGlobal = null;
      bool clipping = false;
      int i = 0;

      foreach (DRAWING_INSTRUCTION drawInstruction in myDrawList)
      {
        i++;
        int instruction = drawInstruction.instruction;
        switch (instruction)
        {
          case DRAW_ABS_HORIZONTALLINE:
            curx = drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              // Convert.ToInt32 rounds halves to even and throws OverflowException outside the int
              // range. The catch in parsePath does not cover this.
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_HORIZONTALLINE:
            curx = curx + drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          case DRAW_ABS_VERTICALLINE:
            cury = drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_VERTICALLINE:
            cury = cury + drawInstruction.param[0];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          //following blocks are exactly the same in CheckRect
          case DRAW_ABS_BEZIERCURVE:
            // As in CheckRect, the pen is reset so the absolute values are used as offsets from
            // the origin.
            curx= cury = 0;
            drawBezier(context, transform, drawInstruction, ref curx, ref cury, ref prevx, ref prevy, visible, context.Zoom, gpath, myscreenRect, first == 0);
            break;

          case DRAW_REL_BEZIERCURVE:
            drawBezier(context, transform, drawInstruction, ref curx, ref cury, ref prevx, ref prevy, visible, context.Zoom, gpath, myscreenRect, first == 0);
            break;

          case DRAW_ABS_ELLIPTICCURVE:
            curx = drawInstruction.param[5];
            cury = drawInstruction.param[6];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_ELLIPTICCURVE:
            // An arc is drawn as a full circle only when the x radius equals the y radius and the
            // x move equals the diameter. Example: radii 5 and 5 with a move of 10 gives a circle
            // centred 5 to the right of the pen. Any other arc adds no shape and only moves the
            // pen.
            if (drawInstruction.param[0] == drawInstruction.param[1] && drawInstruction.param[0] * 2 == drawInstruction.param[5])
            {
              tempX = transform.computeX(curx + drawInstruction.param[0], cury);
              tempY = transform.computeY(curx + drawInstruction.param[0], cury);
              // The radius is scaled by zoom because only the centre goes through transform.
              double tempRadius = drawInstruction.param[0] * context.Zoom;
              
              if (visible)
              {
                gpath.AddEllipse(Convert.ToInt32(tempX - tempRadius), Convert.ToInt32(tempY - tempRadius), Convert.ToInt32(2 * tempRadius), Convert.ToInt32(2 * tempRadius));
              }
            }
            curx += drawInstruction.param[5];
            cury += drawInstruction.param[6];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            prevx = x;
            prevy = y;
            break;

          // A move adds no segment, so the next line starts from here and leaves a gap.
          case DRAW_ABS_MOVEPEN:
            curx = drawInstruction.param[0];
            cury = drawInstruction.param[1];
            startx = curx;
            starty = cury;
            prevx = transform.computeX(curx, cury);
            prevy = transform.computeY(curx, cury);
            break;

          case DRAW_REL_MOVEPEN:
            curx = curx + drawInstruction.param[0];
            cury = cury + drawInstruction.param[1];
            startx = curx;
            starty = cury;
            prevx = transform.computeX(curx, cury);
            prevy = transform.computeY(curx, cury);
            break;

          case DRAW_ABS_CLOSEPATH:
            // gpath is replaced by a new empty path, so later commands start a new subpath.
            gpath = ClosePath(context, gpath, ref gpathGlobal, ref clipping);
            curx = startx;
            cury = starty;
            prevx = transform.computeX(curx, cury);
            prevy = transform.computeY(curx, cury);
            break;

          case DRAW_ABS_LINE:
            curx = drawInstruction.param[0];
            cury = drawInstruction.param[1];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;

          case DRAW_REL_LINE:
            curx = curx + drawInstruction.param[0];
            cury = cury + drawInstruction.param[1];
            x = transform.computeX(curx, cury);
            y = transform.computeY(curx, cury);
            if (visible)
            {
              gpath.AddLine(Convert.ToInt32(prevx), Convert.ToInt32(prevy), Convert.ToInt32(x), Convert.ToInt32(y));
            }
            prevx = x;
            prevy = y;
            break;
        }

      // Same bounds rule as in CheckRect. The first instruction resets myscreenRect to a point and
      // later ones widen it.
      if (first == 0)
      {
        myscreenRect.setBoundary(prevx, prevy, prevx, prevy);
        first = 1;
      }
      else
      {
        myscreenRect.ExpandBoundary(prevx, prevy, x, y);
      }
      }
      //finish the path for filling if needed
      if (gpathGlobal == null)
      {
        gpathGlobal = gpath;
      }
      if (visible)
      {
        // createBrushAndPen sets myBrush and myPen. A null value means that fill or outline is
        // skipped.
        createBrushAndPen(context);
        if (myBrush != null)
        {
          context.drawOnto.FillPath(myBrush, gpathGlobal);
        }
        if (myPen != null)
        {
          context.drawOnto.DrawPath(myPen, gpathGlobal);
        }
      }
      if (clipping)
      {
        context.drawOnto.ResetClip();
      }
      // The clip is reset even when no clip exclusion was set in this call.
      context.drawOnto.ResetClip();
      // Widen by one so the returned area still covers outline pixels on the edge after rounding.
      myscreenRect.Grow(1);
      PerformanceProfile.pathStopWatch.Stop();
      return context.TransformToGlobalCoords(myscreenRect);
      
    }

    /**
     * On the "d" attribute, parse the path data into drawing instructions.
     **/
    public override void parseXmlAttribute(IopenBELNONORXmlNode attrib)
    {
      string name = attrib.Name;

      if (name == "d")//"d" holds the path data
      {
        parsePath(attrib.Value);
      }
    }
  }
}
