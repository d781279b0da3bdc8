/*
 * Draws a connection dot at one point and tracks moves as a pending offset. move only accumulates
 * deltaX and deltaY; draw folds that offset into the position on the first draw while not moving,
 * then records a pick rectangle slightly larger than the dot. Undo snapshots store the position
 * and the pending offset together so a move can be reverted, and exportXML writes the point as an
 * SVG circle with a fixed radius.
 */
using System;
using System.Collections.Generic;
using ZalraTro.Interfaces;
using com.solvaria.interfaces;
using ZalraTro;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
    /// <summary>
    /// This class draws the junction dot where wires connect together. Its size is based on the current zoom level.
    /// </summary>
    public class dxJunction : DrawPrimitive, IUndoActionListener
    {
        private const short SELECTION_BOX_WIDTH = 1;

        private double myX;
        private double myY;
        private double deltaX;
        private double deltaY;
        /// <summary>
        /// Radius in unscaled units; draw multiplies it by Zoom.
        /// </summary>
        private const short JUNCTION_RADIUS = 4;

        public dxJunction(GraphicEngine g)
            : base(g)
        {
        }

        public dxJunction(GraphicEngine g, double x, double y)
            : base(g)
        {
            myX = x;
            myY = y;
        }

        /// <summary>
        /// The casts truncate toward zero, so 2.7 gives 2 and -2.7 gives -2.
        /// </summary>
        public int X
        {
            get { return (int)myX; }

        }

        public int Y
        {
            get { return (int)myY; }
        }

        /// <summary>
        /// The array layout x, y, deltaX, deltaY is what Undo reads back.
        /// </summary>
        public void UndoSnapshot(com.solvaria.interfaces.IUndoManager manager)
        {
            manager.AppendUndo(com.solvaria.parameters.UndoableAction.ComponentMoveXY, this, new double[] { myX, myY, deltaX, deltaY });
        }

        public void Undo(com.solvaria.interfaces.IUndoManager manager, com.solvaria.interfaces.IUndoAction action)
        {
            switch (action.ActionToUndo)
            {
                case com.solvaria.parameters.UndoableAction.ComponentMoveXY:
                    {
                        // The current state is snapshotted before it is overwritten, so the state
                        // being replaced is itself recorded with the manager.
                        this.UndoSnapshot(manager);
                        double[] coord = (double[])action.ActionParam;
                        myX = coord[0];
                        myY = coord[1];
                        deltaX = coord[2];
                        deltaY = coord[3];
                        break;
                    }
            }
        }



        public override dxRECT draw(DrawContext context)
        {

            double screenX = 0;
            double screenY = 0;
            com.solvaria.interfaces.IMatrix transform = CreateTransform(context);
            DrawContext dc = context;

            // While moving, the offset stays pending, and the position used below excludes it.
            if (!IsMoving)
            {
                myX = myX + deltaX;
                myY = myY + deltaY;
                deltaX = 0;
                deltaY = 0;
            }

            screenX = transform.computeX(myX, myY);
            screenY = transform.computeY(myX, myY);

            // At zoom 1.5 the dot radius is 6, drawn as a 12 by 12 ellipse. The pick rectangle
            // then uses a radius of 6 + 3 = 9.
            double radius = JUNCTION_RADIUS * context.Zoom;
            // The dot is drawn only in the pass whose DrawMoving matches its own moving state, so
            // still and moving items are painted separately. The pick rectangle is updated in
            // every pass.
            if ((dc.visible && context.DrawMoving == IsMoving))
                context.drawOnto.FillEllipse(
                    context.drawOnto.BrushesBlack,
                    Convert.ToInt32(screenX - radius),
                    Convert.ToInt32(screenY - radius),
                    Convert.ToInt32(2.0 * radius),
                    Convert.ToInt32(2.0 * radius)
                );
            radius = radius + 2.0 * context.Zoom;
            myscreenRect.setBoundary(screenX - radius,
                screenY - radius,
                screenX + radius,
                screenY + radius
                );


            return context.TransformToGlobalCoords(myscreenRect);
        }

        public override string exportXML(int tabDepth, Dictionary<com.solvaria.interfaces.IDXComponentCallback, com.solvaria.interfaces.IDXComponentCallback> filter)
        {
            string sOut = "";

            // Uses | as a placeholder for quotes, replaced below. The position written excludes
            // any pending offset, and r is always JUNCTION_RADIUS.
            sOut = new string('\t', tabDepth) + "<circle cx=|" + BELNONORConverter.ToString(myX) +
                 "| cy=|" + BELNONORConverter.ToString(myY) + "| r=|" + BELNONORConverter.ToString(JUNCTION_RADIUS) + "|/>\r\n";

            return sOut.Replace('|', '\"');

        }

        /// <summary>
        /// Parses cx and cy as doubles, so fractional values are accepted. If cx is present, cy must also be
        /// present.
        /// </summary>
        public bool parse(com.solvaria.interfaces.IopenBELNONORXmlNode node)
        {
            if (node.Attributes.GetNamedItem("cx") != null)
            {
                // Invariant culture makes . the decimal separator whatever the system locale is.
                myX = double.Parse(node.Attributes.GetNamedItem("cx").Value, System.Globalization.CultureInfo.InvariantCulture);
                myY = double.Parse(node.Attributes.GetNamedItem("cy").Value, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Stores the markup only. Unlike the base method, it does not reset style fields or read
        /// attributes, and it always reports success.
        /// </summary>
        public override bool parseXML(IopenBELNONORXmlNode xml)
        {
            myXML = xml.OuterXml;
            return true;
        }

        public dxWindow createWindow(GraphicEngine parent)
        {
            dxWindow win = new dxWindow();
            win.constructorRECT(myscreenRect, parent);
            return win;
        }

        /// <summary>
        /// Returns the midpoint: Left 10 and Right 20 give 15.
        /// </summary>
        private double getXCoord(dxRECT r)
        {
            return (r.Left + r.Right) / 2;

        }

        private double getYCoord(dxRECT r)
        {
            return (r.Top + r.Bottom) / 2;

        }

        /// <summary>
        /// Adds four lines forming a square of side 2 × SELECTION_BOX_WIDTH around (x, y). For
        /// example, (5,5) gives the corners (4,4), (6,4), (6,6) and (4,6) in that order.
        /// </summary>
        private void createSelectionBox(dxLines lines, int x, int y)
        {
            int color = GraphicEngine.SelectedBoxColor.Color2RGB;
            lines.Add(new dxLine(x - SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH,
                x + SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, color, 1, 1));
            lines.Add(new dxLine(x + SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH,
                x + SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, color, 1, 1));
            lines.Add(new dxLine(x + SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH,
                x - SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, color, 1, 1));
            lines.Add(new dxLine(x - SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH,
                x - SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, color, 1, 1));
        }
        /// <summary>
        /// Calling move(3,0) twice leaves deltaX at 6; myX changes only at the next draw while
        /// IsMoving is false. The parent argument is not used.
        /// </summary>
        public void move(double dx, double dy, GraphicEngine parent)
        {
            deltaX = deltaX + dx;
            deltaY = deltaY + dy;
        }




    }
}
