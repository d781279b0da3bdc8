/*
 * Builds a breadboard in SVG by tiling a section image across the board and then adding pin
 * circles on a 14-unit grid, all appended to the pinout node. The pins form four power rails plus
 * two five-hole strips for each column. The vertical variant uses the same layout but swaps the
 * two coordinates it passes to createPinCircle and createImage. Every hole in a rail shares that
 * rail's pin number and every hole in a strip shares its column's pin number. pinIndex gives each
 * circle its own running position.
 */
using System;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;

namespace com.solvaria.svg
{
	[ComVisible(true)]
	public class RoutableBoard
	{
		private static void createBreadboardVertical(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg,  int xoffset, int yOffset, String section, int cols )
		{
			string image = platform.GetImage64Resource(section);
			// The tile position advances 56 per tile in the second coordinate while the first
			// stays at 1+yOffset, matching the swapped axes of the vertical board.
			int offset = 7 + xoffset ;
			// cols arrives as colCount/4, so 32 columns give 8 tiles.
			for ( int col = 1; col <= cols; col++ )
			{
					pinout.AppendChild(svg.createImage(image ,  1+yOffset, offset, 320, 56));
					offset += 56;
			}

		}

		public static void CreateRoutableBreadBoardVertical(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int colCount, int xOffset, int yOffset)
		{
			// Defaults: the vertical section image, pin offset 0, and rail pin numbers 1, 2 and
			// 43.
			CreateRoutableBreadBoardVertical(platform, pinout, svg, colCount, xOffset, yOffset, "VZSectionVertical.png", 0, 1, 2, 43);
		}

		private static int createCol(IopenBELNONORXmlNode pinOut, IopenVBBSVG svg, int col, int row, int pinNo, int pinIndex, int xoffset, int yoffset, int powerRailPairedPin)
		{
			// A nonzero powerRailPairedPin adds one extra circle at that row with the column's pin
			// number, and 0 disables it.
			if (powerRailPairedPin != 0)
			{
				pinOut.AppendChild(svg.createPinCircle(xoffset+(col*14),yoffset+(powerRailPairedPin*14),0,pinNo,pinIndex));
				pinIndex++;
			}
			// Five holes, from row to row+4: row 6 covers 6 to 10 and row 13 covers 13 to 17. The
			// returned index is 5 or 6 higher.
			for (int hole = row; hole < 5+row; hole++)
			{
				pinOut.AppendChild(svg.createPinCircle(xoffset+(col*14),yoffset+(hole*14),0,pinNo,pinIndex));
				pinIndex++;
			}
			return pinIndex;
		}		
		private static int createColVertical(IopenBELNONORXmlNode pinOut, IopenVBBSVG svg, int col, int row, int pinNo, int pinIndex, int xoffset, int yOffset, int powerRailPairedPin)
		{
			if (powerRailPairedPin != 0)
			{
				// This is the same as createCol, except that the row position goes first and the
				// column position second.
				pinOut.AppendChild(svg.createPinCircle( yOffset +(powerRailPairedPin*14), xoffset +(col*14),0,pinNo,pinIndex));
				pinIndex++;
			}
			for (int hole = row; hole < 5+row; hole++)
			{
				pinOut.AppendChild(svg.createPinCircle( yOffset +(hole*14), xoffset +(col*14),0,pinNo,pinIndex));
				pinIndex++;
			}
			return pinIndex;
		}		

		private static void createBreadboard(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int xoffset, int yoffset, String section, int cols )
		{
			string image = platform.GetImage64Resource(section);
			int colWidth;
			int count;
			// A count divisible by 4 gets 56-wide tiles of 4 columns; otherwise 70-wide tiles of 5
			// columns are used. So 32 columns give 8 tiles and 30 give 6. With 22 columns, only 4
			// tiles are made and 2 columns get no tile.
			if ( cols % 4 == 0 )
			{
				count = cols / 4;
				colWidth = (56);
			}
			else
			{
				count = cols / 5;
				colWidth = 70;
			}
			int offset = 7 + xoffset ;
			for ( int col = 0; col < count; col++ )
			{
					pinout.AppendChild(svg.createImage(image ,  offset, 1+yoffset, colWidth, 320));
					offset += colWidth;
			}
		}		
		
		private static void createRail(IopenBELNONORXmlNode pinOut, IopenVBBSVG svg, int startCol, int row, int pinNo, int cols, int pinIndex, int xoffset, int yoffset)
		{
			int col = startCol;
			for (int i = 0; i < cols; i++)
			{
				// Indices run from pinIndex to pinIndex+cols-1.
				pinOut.AppendChild(svg.createPinCircle(xoffset+(col*14),yoffset+(row*14),0,pinNo,pinIndex+i));
				col++;
			}
		}
		private static void createRailVertical(IopenBELNONORXmlNode pinOut, IopenVBBSVG svg, int startCol, int row, int pinNo, int cols, int pinIndex, int xoffset, int yoffset)
		{
			int col = startCol;
			// Counting from 1 makes indices run from pinIndex+1 to pinIndex+cols.
			for (int i = 1; i <= cols; i++)
			{
				pinOut.AppendChild(svg.createPinCircle( row*14+yoffset, xoffset +(col*14),0,pinNo,pinIndex+i));
				col++;
			}
		}
		public static void CreateRoutableBreadBoardVertical(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int colCount, int xOffset, int yOffset, String section, int pinOffset, int pinVDD, int pinGND, int pinVDD2)
		{
			createBreadboardVertical(platform, pinout, svg, xOffset, yOffset, section, colCount/4);
			// The rail rows are 1, 2, 21 and 22. Their index blocks are the first, third, second
			// and fourth quarter of 4*colCount, so the strips start after them.
			createRailVertical(pinout, svg, 1, 1, pinVDD, colCount, 0, xOffset, yOffset);
			createRailVertical(pinout, svg, 1, 2, pinGND, colCount, colCount*2, xOffset, yOffset);
			createRailVertical(pinout, svg, 1, 21, pinVDD2, colCount, colCount*1, xOffset, yOffset);
			createRailVertical(pinout, svg, 1, 22, pinGND, colCount, colCount*3, xOffset, yOffset);
			int pinIndex = colCount*4+1;

			for (int col = 1; col <= colCount; col++)
			{
				// The vertical board always adds the paired rows 3 and 20, and it passes a fixed
				// -14 as the row offset here.
				pinIndex = createColVertical(pinout, svg, col, 6, col+pinOffset, pinIndex, xOffset, -14, 3);
				pinIndex = createColVertical(pinout, svg, col, 13, colCount+col+pinOffset, pinIndex, xOffset, -14, 20);
			}
		}

		public static void CreateRoutableBreadBoard(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int colCount, int xOffset, String section, int pinOffset,bool includeServoRail)
		{
			// The rail pin numbers are fixed at 1, 2 and 1, so both VDD rails share pin 1.
			CreateRoutableBreadBoard(platform,pinout,svg,colCount,xOffset,0,section,pinOffset,1,2,1,includeServoRail);
		}

		public static void CreateRoutableBreadBoard(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int colCount, int xOffset, bool includeServoRail)
		{
			CreateRoutableBreadBoard(platform,pinout,svg,colCount,xOffset,0,"VZSection.png",0,1,2,1,includeServoRail);
		}

		private const int PINR = 0;

		public static void CreateRoutableBreadBoard(IPlatformToolkit platform, IopenBELNONORXmlNode pinout, IopenVBBSVG svg, int colCount,  int xOffset, int yOffset, String section, int pinOffset, int pinVDD, int pinGND, int pinVDD2, bool includeServoRail)
		{
			createBreadboard(platform, pinout, svg, xOffset, yOffset, section, colCount);
			// For colCount 30, the rails take indices 1 to 120 and the strips start at 121.
			createRail(pinout, svg, 1, 1, pinVDD,colCount,1,xOffset, yOffset);
			createRail(pinout, svg, 1, 2, pinGND,colCount,(2*colCount)+1,xOffset, yOffset);
			createRail(pinout, svg, 1, 21, pinVDD2,colCount,(1*colCount)+1,xOffset, yOffset);
			createRail(pinout, svg, 1, 22, pinGND,colCount,(3*colCount)+1,xOffset, yOffset);
			int pinIndex = (colCount*4)+1;

			// The servo rows 3 and 20 add one circle on top of each strip, so a column adds 12
			// circles with the servo rail and 10 without.
			int servoVDDRail = 3;
			int servoGNDRail = 20;
			if(!includeServoRail)
			{
				servoVDDRail = 0;
				servoGNDRail = 0;
			}
			for (int col = 1; col <= colCount; col++)
			{
				// The top strip gets col+pinOffset and the bottom strip gets
				// colCount+col+pinOffset. For example, colCount 30 and offset 0 give column 1 the
				// pins 1 and 31.
				pinIndex = createCol(pinout, svg, col, 6, col+pinOffset, pinIndex, xOffset, yOffset, servoVDDRail);
				pinIndex = createCol(pinout, svg, col, 13, colCount+col+pinOffset, pinIndex, xOffset, yOffset, servoGNDRail);
			}
		}		
	}
}
