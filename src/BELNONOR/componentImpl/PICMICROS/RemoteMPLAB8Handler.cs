/*
 * Runs a debug server for a simulated PIC. On its own thread it listens on the loopback interface
 * at the device's debug port and accepts one client. Received bytes go into a FIFO, from which
 * ProcessCommands takes single-character commands and forwards them to the debugee. A command
 * whose argument bytes have not all arrived is parked in currentCommand and resumed on the next
 * receive, so arguments may arrive split across packets. Uploaded program pages collect in fullApp
 * and reach the debugee's ROM only when an 'R' command runs ProgramApp. When the client leaves,
 * the server starts again on a new thread unless StopService has cleared running.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.VisualBasic;

namespace belnonor.componentImpl.PICMICROS
{

    internal class RemoteMPLAB8Handler
    {
        /// <summary>
        /// Sentinel for currentCommand meaning no command is waiting for more argument bytes.
        /// </summary>
        private const char COMMAND_NONE = '-';
        private com.solvaria.interfaces.IDebugee debugee;
        private Thread debugService;
        private byte[] EEPROMBuffer;
        private byte[] RAMBuffer;
        /// <summary>
        /// Byte image of program memory built from 'P' uploads, two bytes per ROM word with the low
        /// byte first; pages land at the byte offset the client sends.
        /// </summary>
        private byte[] fullApp;
        /// <summary>
        /// Three-byte send buffer reused by every SendInt24 call, so it must only be used from the
        /// server thread.
        /// </summary>
        private byte[] PCData;
        /// <summary>
        /// Set by a 'P' upload and cleared once ProgramApp has copied the image to ROM.
        /// </summary>
        private bool newApp;
        /// <summary>
        /// One past the highest image byte written since the last programming; a page at offset
        /// 2048 raises it to at least 3072.
        /// </summary>
        private int maxAddress;
        private bool running;
        /// <summary>
        /// Command whose arguments were incomplete at the last call; ProcessCommands resumes it
        /// before reading a new command byte.
        /// </summary>
        private char currentCommand;
        private Socket handler;
        private DeviceSim device;

        public RemoteMPLAB8Handler(com.solvaria.interfaces.IDebugee debugee, DeviceSim device) : base()
        {

            fullApp = new byte[150001];
            PCData = new byte[3];
            currentCommand = COMMAND_NONE;
            this.debugee = debugee;
            this.device = device;
            // The first four image bytes are preset here; a 'P' upload at offset 0 overwrites
            // them.
            fullApp[0] = 0x0C;
            fullApp[1] = 0x49;
            fullApp[2] = 0x7C;
            fullApp[3] = 0x63;
            RAMBuffer = new byte[4096];
            EEPROMBuffer = new byte[1024];
        }

        private void SocketServer()
        {
            var buffer = new byte[1025];
            // Binding to IPAddress.Loopback makes the port reachable only from the same machine.
            var localEndPoint = new IPEndPoint(IPAddress.Loopback, device.DebugPort);
            // Kept in a field so StopService can close it from another thread.
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                listener.Bind(localEndPoint);
                listener.Listen(10);
            }
            catch (Exception e)
            {
                // If Bind or Listen fails, for example because the port is in use, the thread ends
                // without restarting.
                listener.Close();
                listener = null;
                return;
            }
            try
            {
                // Accept blocks until one client connects; closing the listener from StopService
                // makes it throw, which the outer catch handles.
                handler = listener.Accept();
                // The 250 ms receive timeout lets the loop come back and test running even when
                // the client sends nothing.
                handler.ReceiveTimeout = 250;
                var fifo = new FIFO();
                buffer = new byte[1025];
                running = true;
                while (running)
                {
                    try
                    {
                        // A return of 0 means the client closed the connection, which ends the
                        // loop.
                        int bytesRec = handler.Receive(buffer);
                        if (bytesRec > 0)
                        {
                            fifo.Write(buffer, 0, bytesRec);
                            // Only one command is taken per received chunk; any further buffered
                            // bytes wait in the FIFO until the next Receive returns data.
                            if (!ProcessCommands(fifo, handler))
                                break;
                        }
                        else
                            break;
                    }
                    catch (SocketException e) when (e.SocketErrorCode != SocketError.TimedOut && e.SocketErrorCode != SocketError.WouldBlock)
                    {
                        // Socket errors other than a timeout or would-block end the session; those
                        // two fall to the next catch and the loop continues.
                        break;
                    }
                    catch (Exception e) // nothing to receive or timed out, keep going.
                    {
                    }

                }
                handler.Shutdown(SocketShutdown.Both);
                handler.Close();
                listener.Close();
            }
            catch (Exception e)
            {
                listener.Close();
            }
            listener = null;
            // running is still true after a client disconnect or a 'Q' command, so a fresh thread
            // waits for the next client; StopService sets it false to end this cycle.
            if (running)
                StartService();
        }

        public void StartService()
        {
            // Each call creates a new thread running SocketServer; the server calls this itself
            // after a session ends.
            debugService = new Thread(SocketServer);
            debugService.Start();
        }

        public void StopService()
        {
            // Clearing running stops the receive loop within one timeout and prevents the restart;
            // closing the listener unblocks a pending Accept.
            running = false;
            if (listener != null)
                listener.Close();
        }

        private void ProgramApp()
        {
            // Does nothing unless a 'P' upload happened since the last call.
            if (newApp)
            {
                // maxAddress bytes become maxAddress/2 words, so a single page at offset 0
                // programs 512 words starting at ROM address 0.
                debugee.setROM(ConvertBinary2Rom(fullApp, maxAddress), 0, (int)Math.Round((double)maxAddress / 2));
                newApp = false;
                maxAddress = 0;
            }
        }

        private int[] ConvertBinary2Rom(byte[] rom, int bytesLen)
        {
            // For bytesLen 1024, len is 511 and the loop fills 512 words; the caller must pass a
            // byte count no larger than rom's length.
            int len = (int)Math.Round((double)bytesLen / 2 - 1);
            int[] returnValue = new int[len + 1];
            int j = 0;
            int HIGH;
            int LOW;
            for (int i = 0, loopTo = len; i <= loopTo; i++)
            {
                LOW = rom[j] & 0xFF;
                j++;
                HIGH = rom[j] & 0xFF;
                j++;
                // Byte pairs combine low byte first: 0x34 then 0x12 give the word 0x1234.
                returnValue[i] = (HIGH << 8) + LOW;
            }

            return returnValue;
        }

        private void SendInt24(int pc, Socket handler)
        {
            // Sends the low 24 bits, least significant byte first: 0x012345 goes out as 0x45,
            // 0x23, 0x01.
            PCData[0] = (byte)(pc & 0xFF);
            PCData[1] = (byte)((pc >> 8) & 0xFF);
            PCData[2] = (byte)((pc >> 16) & 0xFF);
            handler.Send(PCData);
        }

        private bool ProcessCommands(FIFO fifo, Socket handler)
        {
            // A parked command is resumed without reading a new byte; otherwise one byte is read,
            // so the FIFO must not be empty on entry.
            char cmd = currentCommand;
            currentCommand = COMMAND_NONE;
            if (cmd == COMMAND_NONE)
                cmd = fifo.ReadChar();
            switch (cmd)
            {
                case '?':
                    {
                        // Replies Y or N and returns directly, skipping the trailing
                        // acknowledgement.
                        if (debugee.wasHalted())
                            Send(handler, "Y");
                        else
                            Send(handler, "N");
                        return true;
                    }
                case 'E': // read eeprom changes bytes since last called.
                    {
                        // The reply is a 24-bit byte count followed by that many bytes; a null
                        // result goes out as a count of 0 with no data.
                        byte[] changes = debugee.DeltaEEPROM();
                        if (changes is null)
                            SendInt24(0, handler); // number of bytes in 24 bits.
                        else
                        {
                            SendInt24(changes.Length, handler);
                            handler.Send(changes);
                        }

                        return true;
                    }
                case 'I':
                    {
                        // Sends the program counter as three bytes with no acknowledgement.
                        SendInt24(debugee.PC, handler);
                        return true;
                    }
                case 'Q':
                    {
                        // Acknowledges, pauses 200 ms, then returns false so SocketServer leaves
                        // its loop and closes the connection.
                        Send(handler, "Y");
                        Thread.Sleep(200);
                        return false;
                    }
                case 'P': // upload 1024 bytes of flash program memory
                    {
                        // Waits for the 3-byte offset plus 1024 data bytes, 1027 in all, before
                        // consuming any of them.
                        if (fifo.Available < 1027)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        else
                        {
                            int page = fifo.ReadInt24();
                            // An offset of 0xFFFFFF reads as -1; a negative offset, or one whose
                            // 1024-byte page would run past fullApp, has its data read and dropped
                            // and is still acknowledged.
                            if (page < 0 || page > fullApp.Length - 1024)
                            {
                                fifo.Read(new byte[1024]);
                                break;
                            }
                            fifo.Read(fullApp, page, 1024);
                            maxAddress = Math.Max(maxAddress, page + 1024);
                            newApp = true;
                        }

                        break;
                    }
                case 'L':
                    {
                        if (fifo.Available < 3)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        // The length is peeked, not read, so the header stays in the FIFO until
                        // all len three-byte entries have arrived.
                        int len = fifo.PeekInt24();
                        // A length of 0xFFFFFF reads as -1; it is consumed and acknowledged
                        // without changing the map.
                        if (len < 0)
                        {
                            fifo.ReadInt24();
                            break;
                        }
                        // The long product keeps len * 3 from overflowing; for len 100 the FIFO
                        // must hold 303 bytes.
                        if (fifo.Available - 3 < (long)len * 3)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        fifo.ReadInt24();
                        int[] map = new int[len];
                        int loopTo = len - 1;
                        for (int i = 0; i <= loopTo; i++)
                            map[i] = fifo.ReadInt24();
                        // Replaces the debugee's source map with the len values just read.
                        debugee.SourceMap = map;
                        break;
                    }
                case 'B':
                    {
                        // 'B', 'b' and 'C' each take one 24-bit argument and wait until all three
                        // bytes are buffered.
                        if (fifo.Available < 3)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        else
                        {
                            debugee.Breakpoint = fifo.ReadInt24();
                        }

                        break;
                    }
                case 'b':
                    {
                        if (fifo.Available < 3)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        else
                        {
                            debugee.clearBreakpoint(fifo.ReadInt24());
                        }

                        break;
                    }
                case 'C':
                    {
                        if (fifo.Available < 3)
                        {
                            currentCommand = cmd;
                            return true;
                        }
                        else
                        {
                            debugee.PC = fifo.ReadInt24();
                        }

                        break;
                    }
                case 'G':
                    {
                        debugee.go();
                        // Blocks this thread, polling every 50 ms, until the debugee no longer
                        // reports halted; only then is Y sent.
                        while (debugee.wasHalted())
                            Thread.Sleep(50);
                        break;
                    }
                case 'r':       // read RAM
                    {
                        // Whether waiting or finished, 'r' returns without the trailing Y; the
                        // finished reply is exactly RAMSIZE bytes.
                        if (fifo.Available < 3)
                        {
                            currentCommand = cmd;
                        }
                        else
                        {
                            int RAMSIZE = fifo.ReadInt24();
                            // A size of 0xFFFFFF reads as -1 and is clamped to 0, so an empty
                            // array is sent.
                            if (RAMSIZE < 0)
                                RAMSIZE = 0;
                            // The buffer is replaced only when the size changes, so repeated reads
                            // of one size reuse it.
                            if (RAMBuffer.Length != RAMSIZE)
                                RAMBuffer = new byte[RAMSIZE];
                            debugee.getRAM(0, RAMSIZE, RAMBuffer);
                            handler.Send(RAMBuffer);
                        }

                        return true;
                    }
                case 's':
                    {
                        debugee.stepSourceLine();
                        break;
                    }
                case 'S':
                    {
                        debugee.step();
                        break;
                    }
                case 'F':
                    {
                        // Sends exactly the first ten values, 30 bytes, with no acknowledgement;
                        // the result must hold at least ten entries.
                        int[] result = debugee.fastStep();
                        int i = 0;
                        do
                        {
                            SendInt24(result[i], handler);
                            i += 1;
                        }
                        while (i <= 9);
                        return true;
                    }
                case 'H': // pause 
                    {
                        debugee.halt();
                        break;
                    }
                case 'R': // program PIC and reset it.
                    {
                        // Any pending upload is written to ROM before the reset, and the device is
                        // left halted.
                        ProgramApp();
                        debugee.reset();
                        debugee.halt();
                        break;
                    }
            }
            // Commands that break out of the switch, and any unrecognised command byte, get a
            // single Y.
            Send(handler, "Y");
            return true;
        }

        private static void Send(Socket handler, string data)
        {
            // Convert the string data to byte data using ASCII encoding.
            byte[] byteData = System.Text.Encoding.ASCII.GetBytes(data);
            handler.Send(byteData);
        }

        private static void Send(Socket handler, byte[] byteData)
        {
            handler.Send(byteData);
        }

        /// <summary>
        /// Byte queue over one array: Write appends at writePos, reads advance readPos, and both
        /// indices return to 0 whenever the queue empties. The read methods do not check Available,
        /// so callers must first check that enough bytes are buffered.
        /// </summary>
        public class FIFO
        {
            private byte[] buffer;
            private int readPos;
            private int writePos;

            public FIFO()
            {
                // Starting capacity; Write grows it when needed.
                buffer = new byte[10001];
            }

            public void Write(byte[] buf, int pos, int len)
            {
                // When the tail has no room, unread bytes move to the front: with readPos 9000,
                // writePos 9500 and len 1025, 500 bytes move, writePos becomes 500, and 1525 fits.
                if (writePos + len > buffer.Length)
                {
                    Array.Copy(buffer, readPos, buffer, 0, writePos - readPos);
                    writePos -= readPos;
                    readPos = 0;
                    if (writePos + len > buffer.Length)
                        Array.Resize(ref buffer, Math.Max(buffer.Length * 2, writePos + len));
                }
                Array.Copy(buf, pos, buffer, writePos, len);
                writePos += len;
            }

            public int Available
            {
                get
                {
                    return writePos - readPos;
                }
            }

            public char ReadChar()
            {
                // The byte maps to the char with the same code, 0 to 255.
                return Strings.ChrW(ReadByte());
            }

            public byte ReadByte()
            {
                byte returnValue = buffer[readPos];
                readPos += 1;
                if (readPos == writePos)
                {
                    readPos = 0;
                    writePos = 0;
                }

                return returnValue;
            }

            public int ReadInt24()
            {
                int B1 = buffer[readPos];
                int B2 = buffer[readPos + 1];
                int B3 = buffer[readPos + 2];
                readPos += 3;
                if (readPos == writePos)
                {
                    readPos = 0;
                    writePos = 0;
                }

                // Bytes combine least significant first; 0xFFFFFF is returned as -1, which callers
                // treat as an invalid value.
                int result = (B3 << 16) + (B2 << 8) + B1;
                if (result == 16777215)
                    return -1;
                else
                    return result;
            }

            /// <summary>
            /// Same decoding as ReadInt24 but leaves readPos unchanged, so the value can be read
            /// again.
            /// </summary>
            public int PeekInt24()
            {
                int B1 = buffer[readPos];
                int B2 = buffer[readPos + 1];
                int B3 = buffer[readPos + 2];
                int result = (B3 << 16) + (B2 << 8) + B1;
                if (result == 16777215)
                    return -1;
                else
                    return result;
            }

            public int Read(byte[] b)
            {
                // Copies at most Available bytes and returns how many were copied.
                var num = Math.Min(b.Length, Available);
                Array.Copy(buffer, readPos, b, 0, num);
                readPos += num;
                if (readPos == writePos)
                {
                    readPos = 0;
                    writePos = 0;
                }

                return num;
            }

            // read len bytes into b starting btyes.
            public int Read(byte[] b, int start, int len)
            {
                // Copies exactly len bytes with no check against Available.
                Array.Copy(buffer, readPos, b, start, len);
                readPos += len;
                if (readPos == writePos)
                {
                    readPos = 0;
                    writePos = 0;
                }

                return len;
            }
        }

        private Socket listener;
    }
}
