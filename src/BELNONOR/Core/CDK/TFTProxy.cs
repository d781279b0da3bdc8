using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Peripheral proxy for the TFT shield.
    /// 
    /// The bytes designated as ProcessData by the transport layer are passed to 
    /// HandleResponse, decoded into draw commands and rendered on the TFT widget.
    /// </summary>
    public class TFTProxy : PeripheralProxy, com.solvaria.interfaces.IDataListener, com.solvaria.interfaces.IDirty
    {
        private com.solvaria.sim.components.shields.VZ_TFT tft;
        public const int TFT_DRAWPIXEL = 0x01;
        public const int TFT_DRAWVLINE = 0x02;
        public const int TFT_DRAWHLINE = 0x03;
        public const int TFT_FILLRECT = 0x04;
        public const int TFT_DRAWRECT = 0x05;
        public const int TFT_TERMINATOR = 255;

        /// <summary>
        /// One queued drawing operation; coordinates are the end corners, and width/height are
        /// derived from them at draw time.
        /// </summary>
        public class DrawCommand {
            public int command;
            public int x0;
            public int y0;
            public int x1;
            public int y1;            
            public int len;
            private int _color;
            public int DrawColor
            {
                set
                {
                    _color = value;
                }
            }

            /// <summary>
            /// This does the actual drawing on the graphics controller
            /// </summary>
            /// <param name="tft"></param>
            /// 
            public void draw(com.solvaria.sim.components.shields.VZ_TFT tft)
            {
                // Pixel commands (0x01) match no case and draw nothing; AppendPixel queues a
                // one-unit rectangle instead.
                com.solvaria.interfaces.IGraphics g = tft.getGraphics();
                com.solvaria.interfaces.IPen p ;
                com.solvaria.interfaces.IBrush b ;
                int width, height;
                switch (command)
                {                    
                    case TFT_DRAWVLINE:
                    case TFT_DRAWHLINE:
                        p = tft.getPen(_color);                        
                        g.DrawLine(p, x0, y0, x1, y1);
                        break;
                    case TFT_FILLRECT:
                         b = tft.getSolidBrush(_color);
                        // The x extent is the width GDI-style calls take. Corners (2,3) to (7,9)
                        // give a 5 by 6 area.
                        width = x1 - x0;
                        height = y1 - y0;
                        g.FillRectangle(b, x0, y0, width, height);
                        break;
                    case TFT_DRAWRECT:
                         p = tft.getPen(_color);
                        width = x1 - x0;
                        height = y1 - y0;
                        g.DrawRectangle(p, x0, y0, width, height);
                        break;
                }
            }
        }


        //
        private com.solvaria.interfaces.IColor backgroundColor;
        /// <summary>
        /// Declared with backgroundColor but not read anywhere in this class.
        /// </summary>
        private int previousSequenceNo;

        /* state variables */
        private int _state;
        private const int STATE_COMMAND = 0;
        private const int STATE_DECODE_PIXEL = 1;
        private const int STATE_DRAW_COMMAND = 2;
        private const int STATE_DECODE_PIXEL_X = 3;
        private const int STATE_DECODE_PIXEL_Y = 4;
        private const int STATE_DECODE_PIXEL_LEN = 5;
        private const int STATE_DECODE_PIXEL_COLOR_MSB = 6;
        private const int STATE_DECODE_PIXEL_COLOR_LSB = 7;

        private const int STATE_DRAW_X0 = 8;
        private const int STATE_DRAW_Y0 = 9;
        private const int STATE_DRAW_X1 = 10;
        private const int STATE_DRAW_Y1 = 11;
        private const int STATE_DRAW_COLOR_MSB = 12;
        private const int STATE_DRAW_COLOR_LSB = 13;

        // vars
        private int _x;
        private int _y;
        private int _pos;
        private int _len;
        private int _colorLSB;
        private int _colorMSB;
        private int _drawCommand;
        
        //var for draw command
        private int _x0;
        private int _y0;
        private int _x1;
        private int _y1;


        // List of commands
        private Queue<DrawCommand> drawList = new Queue<DrawCommand>();
        private Queue<DrawCommand> drawPending = new Queue<DrawCommand>();

        /// <summary>
        /// Holds color/length pairs, so 401 slots fit 200 runs; it doubles when the next pair would
        /// not fit.
        /// </summary>
        private int[] pixelBuffer = new int[401];       

        /// <param name="infinity">
        /// the infinity proxy used to gain access to the GUI and other features
        /// </param>
        /// <param name="parent">
        /// the board that this object plugs into
        /// </param>
        /// <param name="processId">
        /// a unique id that is used for routing ProcessData asynchronous event messages.
        /// </param>
        /// 
        public TFTProxy(com.solvaria.interfaces.IInfinityViewerNotification infinity, com.solvaria.interfaces.IWireRemote parent, byte processId, com.solvaria.sim.components.shields.VZ_TFT tft) :
            base(parent, processId)
        {
            this.tft = tft;
            tft.RegisterDirty(this);
        }

        public int FromRGB(int r, int g, int b) {
            // Packs to RGB565: 5 red bits, 6 green, 5 blue. E.g. (255,255,255) gives 0xF800 |
            // 0x07E0 | 0x1F = 0xFFFF. Blue is not masked, so a value above 255 spills into green.
            int c = (r & 0xf8) << 8;
            c |= (g & 0xfc) << 3;
            c |= (b) >> 3;
            return c;                
        }

        /// <summary>
        /// appends a new pixel
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        public void AppendPixel(int x, int y, int color)
        {
            // The Append methods enqueue under the same drawList lock that Render and the
            // decoder use.
            DrawCommand command = new DrawCommand();
            command.command = TFT_DRAWRECT;
            command.x0 = x;
            command.x1 = x + 1;
            command.y0 = y;
            command.y1 = y + 1;
            command.DrawColor = color;
            lock (drawList)
            {
                drawList.Enqueue(command);
            }
        }
        /// <summary>
        /// append a filled rect
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="h"></param>
        /// <param name="w"></param>
        /// <param name="color"></param>
        public void AppendDrawFilledRect(int x, int y, int h, int w, int color) {
            DrawCommand command = new DrawCommand();
            command.command = TFT_FILLRECT;
            command.x0 = x;
            // The width is added to x and the height to y, so the corners span w by h.
            command.x1 = x + w;
            command.y0 = y;
            command.y1 = y + h;
            command.DrawColor = color;
            lock (drawList)
            {
                drawList.Enqueue(command);
            }
        }
        /// <summary>
        /// draw a rect
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="h"></param>
        /// <param name="w"></param>
        /// <param name="color"></param>
        public void AppendDrawRect(int x, int y, int h, int w, int color) {
            DrawCommand command = new DrawCommand();
            command.command = TFT_DRAWRECT;
            command.x0 = x;
            command.x1 = x + w;
            command.y0 = y;
            command.y1 = y + h;
            command.DrawColor = color;
            lock (drawList)
            {
                drawList.Enqueue(command);
            }
        }
       
        /// <summary>
        /// Renders a frame by drawing all queued draw commands.
        /// </summary>

        public void Render()
        {
            // drain the command queue, taking the lock only around
            // queue access.
            while (true)
            {
                DrawCommand command = null;
                int count = 0;
                // extract items in the list
                lock (drawList)
                {
                    count = drawList.Count;
                    if (count == 0)
                        break;
                }
                for (var i = 0; i < count; i++)
                {
                    lock (drawList)
                    {
                        command = drawList.Dequeue();
                    }
                    // Drawing happens outside the lock so the decoder can keep enqueuing while
                    // rendering.
                    command.draw(tft);                    
                }
            }

        }

        // Queues the collected color runs as horizontal lines.
        private void drawHorizontalLine()
        {
            // Runs are laid end to end from the start point; _x advances, so after the loop it
            // points past the last run.
            for (int i = 0; i <= (_pos - 1); i = i + 2)
            {
                int color = pixelBuffer[i];
                int len = pixelBuffer[i + 1];                
                DrawCommand command = new DrawCommand();
                command.command = TFT_DRAWHLINE;
                command.x0 = _x;
                command.y0 = _y;
                command.x1 = _x + len;
                command.y1 = _y;
                command.DrawColor = color;
                lock (drawList)
                {
                    drawList.Enqueue(command);
                }                    
                _x += len;
            }
        }
        // Queues the collected color runs as vertical lines.
        private void drawVerticalLine()
        {
            for (int i = 0; i <= (_pos - 1); i = i + 2)
            {
                int color = pixelBuffer[i];
                int len = pixelBuffer[i + 1];
                DrawCommand command = new DrawCommand();
                command.command = TFT_DRAWVLINE;
                command.x0 = _x;
                command.y0 = _y;
                command.x1 = _x;
                command.y1 = _y + len;
                command.DrawColor = color;
                lock (drawList)
                {
                    drawList.Enqueue(command);
                }
                _y += len;
            }
        }

        /// <summary>
        /// This method is called when data is arrived from the device (over the wires).
        /// The bytes are decoded into draw commands and queued for rendering.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="len"></param>
        public override void HandleResponse(com.solvaria.interfaces.IFifoStream buffer, int len)
        {
            var watch = Stopwatch.StartNew();
            try
            {
                for (int i = 0; i < len; i++)
                {
                    // Pop is cast to nothing here, so values are used as ints; coordinates are
                    // single bytes, which limits x and y to 0..255.
                    int packet = buffer.Pop();

                    switch (_state)
                    {

                        case STATE_COMMAND:
                            // the first byte selects the draw command
                            _drawCommand = packet;
                            if (packet == TFT_DRAWPIXEL)
                            {
                                // A pixel command starts run decoding; any other byte, even an
                                // unknown one, is read as a shape header with seven more bytes.
                                _state = STATE_DECODE_PIXEL_X;
                            }
                            else {
                                _state = STATE_DRAW_X0;
                            }
                            break;
                        case STATE_DRAW_COMMAND:
                            // This state is defined but not used.
                            _state = STATE_COMMAND;
                            break;

                        case STATE_DECODE_PIXEL:
                            // This state is defined but not used.
                            _state = STATE_COMMAND;
                            break;

                        case STATE_DECODE_PIXEL_X:
                            // The run buffer is reset only at the start of a pixel command; its
                            // runs are emitted on the 0xFF or 0xFE terminator.
                            _pos = 0;
                            _x = packet;
                            _state = STATE_DECODE_PIXEL_Y;
                            break;
                        case STATE_DECODE_PIXEL_Y:
                            _y = packet;
                            _state = STATE_DECODE_PIXEL_LEN;
                            break;
                        case STATE_DECODE_PIXEL_LEN:
                            if (packet == TFT_TERMINATOR) {
                                // end of the runs; draw them as horizontal lines
                                drawHorizontalLine();                           
                                _state = STATE_COMMAND;
                                break;
                            }
                            else if (packet == 0xfe) {
                                drawVerticalLine();
                                _state = STATE_COMMAND;
                                break;
                            }
                            _len = packet;
                            _state = STATE_DECODE_PIXEL_COLOR_MSB;
                            break;
                        case STATE_DECODE_PIXEL_COLOR_MSB:
                            // In the pixel path the first color byte is stored as the low byte and
                            // the second as the high; shape commands read high first.
                            _colorLSB = packet;
                            _state = STATE_DECODE_PIXEL_COLOR_LSB;
                            break;
                        case STATE_DECODE_PIXEL_COLOR_LSB:
                            _colorMSB = packet;
                            // append to horizntal buffer
                            if (_pos + 2 > pixelBuffer.Length)
                                Array.Resize(ref pixelBuffer, pixelBuffer.Length * 2);
                            // Stores color then length, so even slots are colors and odd slots are
                            // lengths, as the draw loops read them.
                            pixelBuffer[_pos] = (_colorMSB << 8) + _colorLSB;
                            _pos++;
                            pixelBuffer[_pos] = _len;                            
                            _pos++;
                            _state = STATE_DECODE_PIXEL_LEN;
                            break;

                        case STATE_DRAW_X0:
                            _x0 = packet;
                            _state = STATE_DRAW_Y0;
                            break;
                        case STATE_DRAW_Y0:
                            _y0 = packet;
                            _state = STATE_DRAW_X1;
                            break;
                        case STATE_DRAW_X1:
                            _x1 = packet;
                            _state = STATE_DRAW_Y1;
                            break;
                        case STATE_DRAW_Y1:
                            _y1 = packet;
                            _state = STATE_DRAW_COLOR_MSB;
                            break;
                        case STATE_DRAW_COLOR_MSB:
                            _colorMSB = packet;
                            _state = STATE_DRAW_COLOR_LSB;
                            break;
                        case STATE_DRAW_COLOR_LSB:
                            _colorLSB = packet;
                            DrawCommand command= new DrawCommand();
                            command.command = _drawCommand;
                            command.x0 = _x0;
                            command.y0 = _y0;
                            command.x1 = _x1;
                            command.y1 = _y1;
                            command.DrawColor = (_colorMSB << 8) + _colorLSB;
                            _state = STATE_COMMAND;
                            lock (drawList)
                            {
                                drawList.Enqueue(command);
                            }
                            break;
                        default:
                            _state = STATE_COMMAND;
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method is called before the display is requested to indicate
        /// if a I/O device sent the processData update/response.
        /// 
        /// This is to allow derived classes to limit the calls to updates from the IO device.
        /// </summary>
        /// <returns>true to update the display</returns>
        public bool IsDirty()
        {
            return false;
        }


        /* Start of IPeripheralProxy *************************************************/
        /// <summary>
        /// This interface method is called to before any device-side ProcessData is sent. 
        /// It allows the board to pin to be overridden (via directives) before the
        /// pin is configured.
        /// 
        /// This method is OPTIONAL. However, one or more of the TransportFeatures 
        /// interfaces should be implemented if this method is used to override pin directives.
        /// 
        /// </summary>
        /// <param name="elapsedTime"></param>        

        public override void sweepPins(double elapsedTime)
        {

        }


        /// <summary>
        /// This interface method is called to handle 1-way or passive data. 
        /// It is called when a processdata directive has a parameter of 0.
        /// </summary>
        /// <param name="arrived"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        /// 

        public byte dataArrived(byte arrived, object source)
        {
            // not used
            return 0;
        }
        /// <summary>
        /// This interface method is called indicating that one or more bytes in the buffer are sent
        /// to the device.
        /// </summary>
        /// <param name="bufferSize"></param>
        /// 

        public void dataSent(int bufferSize)
        {
            //not used. This is for 1-way data.
        }

        public bool CheckDirty()
        {
            return false;
        }


        public bool Dirty()
        {
            // Reports pending work by queue size, read without the lock.
            return drawList.Count > 0;
        }

        public void RuntimeNotifications()
        {
        }
        /* End of IPeripheralProxy ***********************************************/
    }
}
