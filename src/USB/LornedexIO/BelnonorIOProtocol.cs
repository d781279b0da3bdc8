/*
 * Runs a framed packet exchange with a board over its HID link on a background thread. Each turn
 * asks the parent for the next request, sends it behind a command byte with a 3-bit send sequence
 * number and a length byte, then feeds whatever bytes came back into ProcessResponse. Incoming
 * frames start with 0xFF, carry a sequence number in the low bits of their second byte, escape
 * 0xFF and 0xC0 with a 0xC0 prefix and end with two checksum bytes. Each complete frame is
 * unescaped and checked, and an in-sequence payload goes to the parent; a mismatch triggers
 * Resynchronize, which pings until the board answers with the expected number.
 */
using System.Diagnostics;
using System;
using System.IO.Ports;
using System.Threading;

namespace USB.LornedexIO
{
    public class BelnonorIOProtocol
    {
        const int STATE_OPENING_CONNNECTION = 0;      //  Initial state
        const int STATE_WAIT_FOR_WAKEUP = 1;          //  Sent resync, waiting for first character received
        const int STATE_WAIT_FOR_GO = 2;              //  waiting for application connection specific 'go'
        const int STATE_CONNECTED_OK = 3;

        protected int receivedReadPos;
        protected int receivedWritePos;

        protected byte[] msgByte = new byte[1];
        protected byte[] msg = new byte[64];

        protected byte[] request = new byte[65];
        protected byte[] receivedBuffer = new byte[2000];
        /// <summary>
        /// Raw bytes from the HID link gather here from index 0 up to receivePacketLen; a frame is
        /// complete only once the next 0xFF after index 0 has arrived.
        /// </summary>
        byte[] receivePacketBuffer = new byte[2000];
        byte[] lastPacketSent = new byte[100];
        byte[] packetToSend = new byte[100];

        /// <summary>
        /// The low three bits of an outgoing command byte carry a sequence number, so 0x80 to 0x87
        /// are normal requests and 0xC0 to 0xC7 resync pings.
        /// </summary>
        const int COMMAND_PING = 0x80;
        const int COMMAND_PING_RESYNCH = 0xC0;

        const int PACKET_PACKET_FRAME_POS = 0;
        const int PACKET_SEQUENCE_NO_POS = 1;
        /// <summary>
        /// Inside a frame C0 FE stands for FF and C0 C0 for C0, so the marker byte never appears
        /// within frame data.
        /// </summary>
        const int PACKET_ESCAPE = 0xC0;

        long markHeartBeat = -1;

        /// <summary>
        /// Expected number (0 to 7) of the next frame with data, compared with the low nibble of
        /// each frame's second byte.
        /// </summary>
        int receiveSequenceNo = 0;
        int receivePacketLen;
        int lastPacketReceivedSequenceNo;
        /// <summary>
        /// Collects the payloads of several frames from one read so the parent gets them in a
        /// single DataReceived call.
        /// </summary>
        byte[] decodedPacket = new byte[1000];
        ZeroRLEDecoder decoder;

        /// <summary>
        /// Number (0 to 7) put into the next outgoing command byte.
        /// </summary>
        int sendSequenceNo;
        long markTime = -1;
        int randomResend;
        String commandBuffer = "";
        int totalReceived;

        IBelnonorIOConnection _parent;
        BelnonorIODevice _device;
        BelnonorHID _hid;
        Stopwatch timer;
        long totalData;

        bool waitForResponse;

        public BelnonorIOProtocol(IBelnonorIOConnection parent)
        {
            timer = Stopwatch.StartNew();
            decoder = new ZeroRLEDecoder();
            _parent = parent;
        }

        /// <summary>
        /// The thread is a background thread, so it does not keep the process running.
        /// </summary>
        public void Start(BelnonorIODevice device)
        {
            _hid = device.BelnonorHID;
            new Thread(HIDExchange) { IsBackground = true }.Start();
        }
        /// <summary>
        /// Searches from index 1 so the marker opening the current frame is not found again; -1
        /// means the frame is not complete yet. E.g. FF 81 05 FF gives 3.
        /// </summary>
        private int getNextFrame(byte[] buf, int len)
        {
            for (int ix = 1; ix < len; ix++)
                if ((buf[ix] & 0xFF) == 0xFF) return ix;
            return -1;
        }

        /// <summary>
        /// Drops bytes before the first marker so a frame starts at index 0; returns false, leaving
        /// the buffer as is, when no marker follows index 0.
        /// </summary>
        private bool positionToHeadOfNextPacketFrame()
        {
            if ((receivePacketBuffer[0] & 0xFF) != 0xFF)
            {
                int markPos = getNextFrame(receivePacketBuffer, receivePacketLen);
                if (markPos != -1)
                {
                    Array.Copy(receivePacketBuffer, markPos, receivePacketBuffer, 0, receivePacketLen - markPos);
                    receivePacketLen -= markPos;
                    return true;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the receive buffer and keeps sending a two-byte ping, 0xC0 plus receiveSequenceNo
        /// and a zero length (0xC5 00 for sequence 5), reading after each send. It returns true
        /// only when a complete frame with that number arrives and false only on an exception;
        /// frames with other numbers are discarded.
        /// </summary>
        public bool Resynchronize()
        {
            receivePacketLen = 0;
            byte[] buf = new byte[2];
            buf[0] = (byte)(COMMAND_PING_RESYNCH + (receiveSequenceNo & 0x07));
            Debug.Write("RESYNCH PULSE: " + buf[0].ToString("X2"));
            buf[1] = 0;

            try
            {
                while (true)
                {
                    _hid.Write(buf, 0, buf.Length);

                    // Scan the received bytes until we find another frame marker
                    byte[] received = _hid.ReadAvailableBytes();
                    int responseLen = received == null ? 0 : received.Length;
                    // The bytes read from the device are appended to the receive buffer.
                    if (responseLen > 0)
                    {
                        Array.Copy(received, 0, receivePacketBuffer, receivePacketLen, responseLen);
                        receivePacketLen += responseLen;
                        while (positionToHeadOfNextPacketFrame())
                        {
                            // Taken before the shift below, which moves the next frame to index 0.
                            int receiveResyncNo = (receivePacketBuffer[1] & 0x0F);
                            int markPos = getNextFrame(receivePacketBuffer, receivePacketLen);
                            if (markPos == -1)
                                break;
                            // Re-align on next frame
                            Array.Copy(receivePacketBuffer, markPos, receivePacketBuffer, 0, receivePacketLen - markPos);
                            receivePacketLen -= markPos;
                            // The mismatched frame is already discarded by the shift; the outer
                            // loop sends another ping.
                            if (receiveResyncNo != receiveSequenceNo)
                                break;
                            // We are properly synchronised, so return ok.
                            Debug.Write("RESYNCHRONISED");
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsOpen()
        {
            return _device != null;
        }

        public bool ReponsePending
        {
            get { return waitForResponse; }
        }
        /// <summary>
        /// Appends one read's bytes and then consumes every complete frame buffered, leaving a
        /// partial frame for the next call.
        /// </summary>
        void ProcessResponse(byte[] response)
        {
            if (response == null || response.Length == 0)
            {
                Debug.Write("Invalid Response");
                return;
            }
            int thisLen;
            int decodedLen = 0;
            thisLen = response.Length;
            // If the new bytes do not fit after what is buffered, the partial frame is dropped; a
            // read larger than the whole 2000-byte buffer is rejected.
            if (thisLen > receivePacketBuffer.Length - receivePacketLen)
            {
                // Not enough room for the incoming data, so drop the partial frame and start again
                receivePacketLen = 0;
                if (thisLen > receivePacketBuffer.Length)
                {
                    Debug.Write("Invalid Response");
                    return;
                }
            }
            Array.Copy(response, 0, receivePacketBuffer, receivePacketLen, thisLen);
            receivePacketLen += thisLen;
            while (positionToHeadOfNextPacketFrame())
            {
                // If buffer doesn't contain complete packet, break out and wait for more
                int packetSequenceNo = receivePacketBuffer[1] & 0x0F;
                
                // A frame runs from the marker at index 0 to the next marker; the sequence nibble
                // is taken first because decodeAndVerifyPacket rewrites the buffer from index 0.
                int markPos = getNextFrame(receivePacketBuffer, receivePacketLen);
                if (markPos == -1)
                    break;
                int decodedPacketLen = decodeAndVerifyPacket(receivePacketBuffer, markPos);
                // Resynchronize empties the buffer, so the loop ends unless its reads left another
                // frame; payload already gathered is still delivered after the loop.
                if (packetSequenceNo != receiveSequenceNo || decodedPacketLen == -1 || decodedPacketLen > decodedPacket.Length)
                {
                    randomResend = 0;
                    Resynchronize();
                    continue;
                }

                // Copy the data into parent's buffer
                if (decodedPacketLen != 0)
                {
                    // Flushes the gathered data when this payload would not fit in the 1000-byte
                    // decodedPacket.
                    if (decodedLen + decodedPacketLen > decodedPacket.Length)
                    {
                        _parent.DataReceived(decodedPacket, 0, decodedLen);
                        decodedLen = 0;
                    }
                    // decodeAndVerifyPacket left the unescaped payload at the start of
                    // receivePacketBuffer, hence the copy from index 0.
                    Array.Copy(receivePacketBuffer, 0, decodedPacket, decodedLen, decodedPacketLen);
                    // Accumulate packets into one so we can give it to the parent class as a whole
                    decodedLen += decodedPacketLen;

                    // BelnonorIO doesn't use a frame heartbeat here, because it doesn't send ticks any more.
                    Array.Copy(receivePacketBuffer, 0, lastPacketSent, 0, Math.Min(decodedPacketLen, lastPacketSent.Length));

                    // Only frames with data advance the expected number, wrapping 7 to 0; empty
                    // frames leave it unchanged.
                    receiveSequenceNo = (receiveSequenceNo + 1) & 0x07;
                }

                // Drops the handled frame so the next marker sits at index 0.
                Array.Copy(receivePacketBuffer, markPos, receivePacketBuffer, 0, receivePacketLen - markPos);
                receivePacketLen -= markPos;
            }
            // ...and give to the parent
            if (decodedLen > 0)
                _parent.DataReceived(decodedPacket, 0, decodedLen);
        }
        void CloseDevice()
        {
            ((BelnonorHID)(_device.BelnonorUSB)).Dispose();
        }

        /// <summary>
        /// Loops until a write or read throws; each turn sends one frame, header only when
        /// PackNextRequestArray returns null, and processes whatever came back.
        /// </summary>
        void HIDExchange()
        {
            Stopwatch timer = Stopwatch.StartNew();
            byte[] writeToUSB = new byte[64];
            byte[] txBuffer = new byte[1];
            bool running = true;

            while (running)
            {
                byte[] writeLast = null;

                EncodeRequest(_parent.PackNextRequestArray(), writeToUSB);
                writeLast = writeToUSB;

                if (writeLast != null)
                {
                    try
                    {
                        // Sends the two header bytes plus the payload length stored in byte 1.
                        _hid.Write(writeLast, 0, writeLast[1] + 2);
                        ProcessResponse(_hid.ReadAvailableBytes());
                    }
                    catch (Exception)
                    {
                        running = false;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the command byte 0x80 plus sendSequenceNo, the payload length and the unescaped
        /// payload from index 2; e.g. sequence 3 and a 5-byte packet start 83 05. The packet must
        /// fit after the two header bytes, 62 bytes in the 64-byte buffer HIDExchange passes, and
        /// its length is stored in one byte.
        /// </summary>
        public void EncodeRequest(byte[] packet, byte[]  request)
        {
            Debug.WriteLine("Sending Packet:");

            if (packet == null)
            {
                request[0] = (byte)(COMMAND_PING + (sendSequenceNo & 0x07));   // or of this packet, 8 before wraparound
                request[1] = 0;
            }
            else
            {
                int len = packet.Length;
                request[0] = (byte)(COMMAND_PING + (sendSequenceNo & 0x07));   // or of this packet, 8 before wraparound
                request[1] = (byte)len;
                Array.Copy(packet, 0, request, 2, len);
            }
            // Advances for every frame, header-only ones included, wrapping 7 to 0.
            sendSequenceNo = (sendSequenceNo + 1) & 0x07;
        }

        /// <summary>
        /// Unescapes bytes from index 2 up to endIndex in place, writing from index 0; the last two
        /// results are the checksum and the rest is the payload, whose length is returned. E.g. C0
        /// FE 41 x y after the header becomes FF 41 x y, giving payload FF 41 and result 2. Returns
        /// -1 for a broken escape, fewer than two bytes or a failed checksum.
        /// </summary>
        int decodeAndVerifyPacket(byte[] buf, int endIndex)
        {
            // Unpack the packet by removing the leading sync byte and remove 0xC0 escape codeing
            Array.Copy(buf, 0, packetToSend, 0, Math.Min(endIndex, packetToSend.Length));

            int read = 2;
            int written = 0;
            while (read < endIndex)
            {
                int v = buf[read++] & 0xFF;
                if (v == PACKET_ESCAPE)
                {
                    // An escape at the very end of the frame has no second byte.
                    if (read >= endIndex)
                        return -1;
                    v = buf[read++] & 0xFF;
                    if (v == 0xFE)
                        v = 0xFF;
                    else if (v == PACKET_ESCAPE)
                        v = PACKET_ESCAPE;
                    else
                        return -1;
                }
                buf[written++] = (byte)v;
            }

            CheckSum mycheck = new CheckSum();
            int len = written - 2;
            // Exactly two bytes means an empty payload, accepted without checking them.
            if (len == 0)
                return len;
            if (len < 0)
                return -1;
            mycheck.putBytes(buf, 0, len);
            // Odd-length payloads are padded before the two checksum bytes are fed in; the frame
            // passes when the CheckSum then reports validity for 0.
            if ((len & 1) == 1)
                mycheck.PadHigh();
            mycheck.check(buf[len] & 0xff);
            mycheck.check(buf[len + 1] & 0xff);
            if (mycheck.isAValidChecksum(0))
                return len;
            return -1;
        }
    }
}
