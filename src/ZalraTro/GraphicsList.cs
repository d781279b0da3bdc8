/*
 * Records a growable list of drawing instructions for text, circles and lines, each a struct
 * tagged with an operation code, with the integer color converted through
 * GraphicEngine.GX.FromArgb. The constructor allocates eleven slots. Each add writes into slot
 * myCount, advances the count, and doubles capacity once the count passes myMax. clear only resets
 * the count, so later adds overwrite old slots in place. Dispose swaps in an empty array.
 */
using System;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;

namespace ZalraTro
{
    public class GraphicsList
    {
        /// <summary>
        /// Operation codes stored in GRAPHIC_OPERANDS.operation to tell the kinds of instruction
        /// apart.
        /// </summary>
        private const short OPERATION_RECTANGLE = 1;
        private const short OPERATION_LINE = 2;
        private const short OPERATION_CIRCLE = 3;
        private const short OPERATION_TEXT = 4;

        /// <summary>
        /// Fields an operation does not set keep whatever an earlier instruction in the same slot
        /// left there, because adds start from the slot's existing value and slots are reused after
        /// clear.
        /// </summary>
        struct GRAPHIC_OPERANDS
        {
            public int operation;
            public double x1;
            public double y1;
            public double x2;
            public double y2;
            public IColor strokeColor;
            public int strokeWidth;
            public IColor fillColor;
            public int linetype;
            public int width;
            public string text;
            public string fontName;
            public int fontsize;
        }

        private GRAPHIC_OPERANDS[] myInstruction;
        private int myCount;
        /// <summary>
        /// Logical capacity. The array is one longer than this, so the write at index myMax is
        /// still in range. For example, with myMax 10 and length 11, the eleventh add writes index
        /// 10, the count becomes 11, which is greater than 10, so myMax becomes 20 and the array
        /// grows to 21 before the next write.
        /// </summary>
        private int myMax;

        public void clear()
        {
            myCount = 0;
        }

        public void Dispose()
        {
            myInstruction = new GRAPHIC_OPERANDS[0];
        }

        public void addText(int x1, int y1, string text, string fontName, int fontsize, int color)
        {
            // GRAPHIC_OPERANDS is a struct, so this is a copy; it must be written back to the
            // array after its fields are set, or the change is lost.
            GRAPHIC_OPERANDS graphic_operand = myInstruction[myCount];
            graphic_operand.operation = OPERATION_TEXT;
            graphic_operand.x1 = x1;
            graphic_operand.y1 = y1;
            graphic_operand.text = text;
            // Text color is kept in strokeColor; the integer coordinates widen to double.
            graphic_operand.strokeColor = GraphicEngine.GX.FromArgb(color);
            graphic_operand.fontName = fontName;
            graphic_operand.fontsize = fontsize;
            myInstruction[myCount] = graphic_operand;
            myCount++;
            if (myCount > myMax)
            {
                myMax = myMax * 2;
                Array.Resize(ref myInstruction,myMax+1);
            }
        }

        public void addCircle(int x1, int y1, int RadiusInner, int RadiusOuter, int color, int linetype)
        {
            GRAPHIC_OPERANDS graphic_operand = myInstruction[myCount];
            graphic_operand.operation = OPERATION_CIRCLE;
            graphic_operand.x1 = x1;
            graphic_operand.y1 = y1;
            // The outer radius is stored in x2 and the inner radius in y2.
            graphic_operand.x2 = RadiusOuter;
            graphic_operand.y2 = RadiusInner;
            graphic_operand.strokeColor = GraphicEngine.GX.FromArgb(color);
            graphic_operand.linetype = linetype;
            myInstruction[myCount] = graphic_operand;
            myCount++;
            if (myCount > myMax)
            {
                myMax = myMax * 2;
                Array.Resize(ref myInstruction, myMax + 1);
            }
        }

        public void addLine(int x1, int y1, int x2, int y2, int color, int linetype, int width)
        {
            GRAPHIC_OPERANDS graphic_operand = myInstruction[myCount];
            graphic_operand.operation = OPERATION_LINE;
            graphic_operand.x1 = x1;
            graphic_operand.x2 = x2;
            graphic_operand.y1 = y1;
            graphic_operand.y2 = y2;
            graphic_operand.strokeColor = GraphicEngine.GX.FromArgb(color);
            graphic_operand.linetype = linetype;
            // The line width goes into strokeWidth, not into the separate width field.
            graphic_operand.strokeWidth = width;
            myInstruction[myCount] = graphic_operand;
            myCount++;
            if (myCount > myMax)
            {
                myMax = myMax * 2;
                Array.Resize(ref myInstruction, myMax + 1);
            }
        }

        /// <summary>
        /// Sets the starting capacity and an empty count; the constructor calls it.
        /// </summary>
        private void Class_Initialize_Renamed()
        {
            myMax = 10;
            myInstruction = new GRAPHIC_OPERANDS[myMax+1];
            myCount = 0;
        }
        public GraphicsList()
        {
            Class_Initialize_Renamed();
        }
    }
}
