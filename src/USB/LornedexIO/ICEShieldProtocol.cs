/*
 * Speaks a framed, sequence-numbered protocol to one USB HID shield and exposes the decoded bytes
 * as a byte queue. Connect finds exactly one matching device and opens it. It resets the device,
 * waits for "!", and sends 0x47 until "OK" comes back. It then starts HIDExchange on a new thread.
 * That thread repeatedly asks the parent for the next request, encodes it, writes it and calls
 * VerifyResponse. VerifyResponse splits the reply into 255-delimited frames, unescapes and
 * checksums each one, and appends its payload to _decodedPacket. Peek, Pop, Skip, Read and
 * Available drain that queue from other threads under a lock on the same array. A bad frame or an
 * unexpected sequence number triggers Resynchronize.
 */
using com.solvaria.interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using SolvaRia;


namespace USB.LornedexIO
{
    /// <summary>
    /// The IFifoStream members act as the consumer side of the queue that the exchange thread
    /// fills.
    /// </summary>
    public class ICEShieldProtocol : IFifoStream
    {
        private const int STATE_OPENING_CONNNECTION = 0;
        private const int STATE_WAIT_FOR_WAKEUP = 1;
        private const int STATE_WAIT_FOR_GO = 2;
        private const int STATE_CONNECTED_OK = 3;

        protected byte[] msgByte = new byte[1];

        protected byte[] msg = new byte[64];
        protected byte[] request = new byte[65];
        protected byte[] response = new byte[65];
        protected byte[] receivedBuffer = new byte[2000];
        private int lastPacketReceivedSequenceNo;

        /**
        * Received read position
        * 
        */
        protected int receivedReadPos;
        /**
         * Received write position 
         * 
         */
        protected int receivedWritePos;



        /// <summary>
        /// The request header byte is this value plus a 3-bit send sequence number, so it spans
        /// 0x80 to 0x87.
        /// </summary>
        private const int COMMAND_PING = 0x80;
        /**
         * Command byte containing ping control byte for resynchronisation state
         * 
         */
        private const int COMMAND_PING_RESYNCH = 192;
        // 1 Packet frame contains Packet Frame (255) followed by 8 seq no associated with packet
        // it is valid if it is a 1 or a 2 - packet frames would never contain consecutive frames
        /**
         * First byte = Packet frame code
         * 
         */
        private const int PACKET_PACKET_FRAME_POS = 0;
        /**
         * Second byte = Sequence No
         * 
         */
        private const int PACKET_SEQUENCE_NO_POS = 1;
        /**
         * Escape codes start at 192
         * 
         */
        private const int PACKET_ESCAPE = 192;

        /// <summary>
        /// Holds raw bytes read from the device across calls. A frame is handled only once the
        /// marker of the following frame has arrived, so partial frames stay here between reads.
        /// </summary>
        private byte[] receivePacketBuffer = new byte[2000];
        /// <summary>
        /// This is the 3-bit sequence number the next data frame must carry. It moves forward only
        /// when a frame with a non-empty payload is accepted.
        /// </summary>
        private int receiveSequenceNo;
        private int receivePacketLen;

        private byte[] lastPacketSent = new byte[100];
        private Stopwatch timer;
        /// <summary>
        /// Advances after every encoded request, pings included, and wraps from 7 to 0.
        /// </summary>
        private int sendSequenceNo = 0;
        private int randomResend = 0;
        private int totalReceived = 0;
        private long totalData = 0L;

        private byte[] packetToSend = new byte[100];

        private bool connecting = false;
        private bool connected = false;
        private int state = STATE_OPENING_CONNNECTION;

        private bool waitForResponse = false;


        private ZeroRLEDecoder decoder;
        /// <summary>
        /// Decoded payload queue. Bytes from _decodedBytesReadPos up to _decodedBytesWritePos are
        /// unread. The array also serves as the lock object for every access from the reader and
        /// writer threads.
        /// </summary>
        private byte[] _decodedPacket = new byte[10000];
        private int _decodedBytesWritePos;
        private int _decodedBytesReadPos;


        private long markTime = -1L;
        private string commandBuffer = "";
        private long markHeartBeat = -1L;

        private IBelnonorIOConnection _parent;
        private BelnonorIODevice _device;
        private BelnonorHID _hid;

        /// <summary>
        /// Selects which device name to enumerate, whether the loader runs, and which reset
        /// sequence HardResetICEShield uses.
        /// </summary>
        private bool isInfinityShield = false;
      
        /// <summary>
        /// The Stopwatch and decoder start here, but no device is touched until Connect.
        /// </summary>
        public ICEShieldProtocol(IBelnonorIOConnection parent)
        {
            timer = Stopwatch.StartNew();
            decoder = new ZeroRLEDecoder();
            _parent = parent;
        }

        /// <summary>
        /// The first path pulses the reset line, holding it low for about 5 ms between polls. The
        /// other path cycles power instead.
        /// </summary>
        private void HardResetICEShield()
        {
            if (isInfinityShield)
            {
                _hid.ResetHoldLow();
                _hid.Poll();
                Thread.Sleep(5);
                _hid.Poll();
                _hid.ResetRelease();
                _hid.Poll();
            }
            else
            {
                _hid.PowerOff();
                _hid.Poll();
                _hid.PowerOn();
                _hid.Poll();
            }
        }

        /// <summary>
        /// Text builds up across polls, so the marker is found whichever read delivers it. Any
        /// exception ends the wait at once with false.
        /// </summary>
        private bool WaitForICEShieldIdentifier(long timoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            String tempstr = "";
            while (sw.ElapsedMilliseconds < timoutMs)
            {
                try
                {
                    _hid.Poll();
                    tempstr += _hid.ReadAvailable();
                    if (tempstr.Contains("!"))
                    {
                        // Already have the Device 
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Keeps writing the byte and collecting replies until the collected text contains "OK" or
        /// the time runs out. Because replies are collected, an "OK" split across two reads is
        /// still detected.
        /// </summary>
        private bool ExecuteGO(long timoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            String tempstr = "";
            while (sw.ElapsedMilliseconds < timoutMs)
            {
                try
                {
                    _hid.Write(new byte[] { 0x47 }, 0, 1);
                    _hid.Poll();
                    tempstr += _hid.ReadAvailable();
                    if (tempstr.Contains("OK"))
                    {
                        // Already have the Device 
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Holds the reset line low while the bootloader object sends a binary image to the device
        /// over its HID connection.
        /// </summary>
        private void LoadPropeller()
        {
            SolvaRia.PropellerBootloader bootProp = new SolvaRia.PropellerBootloader(new SolvaRia.PropellerConnection(_device));
            _device.BelnonorHID.ResetHoldLow();
            bootProp.Boot(@"C:\Users\Builder\Projects\Spitfire\InfinityShield.binary");
        }

        /// <summary>
        /// Zero matching devices or more than one both fail, because the code cannot tell which to
        /// use. Each later step must succeed in order, and a failed step returns false with the
        /// device left open.
        /// </summary>
        public bool Connect()
        {
            List<BelnonorIODevice> connectedDevices = null;

            if (isInfinityShield)
            {
                connectedDevices = BelnonorIODevice.EnumerateBELNONORDevices(true, "BelnonorIO");
            }
            else
            {
                connectedDevices = BelnonorIODevice.EnumerateBELNONORDevices(true, "ICE");
            }

            if (connectedDevices.Count == 1)
            {
                _device = connectedDevices[0];
                _hid = (BelnonorHID)_device.BelnonorUSB;
                if (!_hid.Open())
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


            if (isInfinityShield)
            {
                LoadPropeller();
            }
            // Reset ICE Shield 
            HardResetICEShield();

            // wait for comm starting message for 5 sec
            if (!WaitForICEShieldIdentifier(5000))
            {
                return false;
            }

            // QuickCheck 
            if (!ExecuteGO(5000))
            {
                return false;
            }

            // The exchange thread keeps running until _parent.IsRunning turns false. A true result
            // only means this thread was started.
            new Thread(HIDExchange).Start();

            return true;
        }

        /// <summary>
        /// The search starts at 1 so the marker at position 0, the head of the current frame, is
        /// skipped. For [255,2,10,20,255] with len 5 it returns 4. It returns -1 when no later
        /// marker has arrived.
        /// </summary>
        private int getNextFrame(byte[] buf, int len)
        {
            for (int i = 1; i < len; ++i)
            {
                if ((buf[i] & 0xff) == 255)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Drops leading bytes until a 255 marker is at index 0. For [7,8,255,1,9] with len 5, sep
        /// is 2 and the buffer becomes [255,1,9] with len 3. When no marker exists it returns false
        /// and leaves the buffer unchanged.
        /// </summary>
        private bool positionToHeadOfNextPacketFrame()
        {
            if ((receivePacketBuffer[PACKET_PACKET_FRAME_POS] & 0xff) != 255)
            {
                int sep = getNextFrame(receivePacketBuffer, receivePacketLen);
                if (sep != -1)
                {
                    Array.Copy(receivePacketBuffer, sep, receivePacketBuffer, 0, receivePacketLen - sep);
                    receivePacketLen = receivePacketLen - sep;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public bool Resynchronize()
        {
            // Throws away every buffered raw byte, so framing restarts from the next bytes the
            // device sends.
            receivePacketLen = 0;
            byte[] request = new byte[2];
            // A resync ping carries the expected receive sequence number and an empty payload.
            request[0] = (byte)(ICEShieldProtocol.COMMAND_PING_RESYNCH + (receiveSequenceNo & 0x7));
            request[1] = 0;
            try
            {
                // Returns only when a complete frame carrying receiveSequenceNo arrives or an I/O
                // call throws. Each miss sends the ping again.
                while (true)
                {
                    _hid.Write(request, 0, request.Length);
                    // Data is read into the shared response array after the length slot.
                    int lenOfPacket = _hid.ReadBytes(response, 1, response.Length - 1);
                    if (lenOfPacket > 0)
                    {
                        Array.Copy(response, 1, receivePacketBuffer, receivePacketLen, lenOfPacket);
                        receivePacketLen = receivePacketLen + lenOfPacket;

                        while (positionToHeadOfNextPacketFrame())
                        {
                            // Only the low 4 bits of the sequence byte count, and they must equal
                            // receiveSequenceNo, which lies in 0 to 7.
                            int receivePacketSequenceNo = receivePacketBuffer[PACKET_SEQUENCE_NO_POS] & 0xf;

                            int nextFrame = getNextFrame(receivePacketBuffer, receivePacketLen);
                            if (nextFrame == -1)
                            {
                                break;
                            }

                            // Each frame examined is removed whether or not it matches. On a
                            // match, the bytes after it stay buffered for VerifyResponse.
                            Array.Copy(receivePacketBuffer, nextFrame, receivePacketBuffer, 0, receivePacketLen - nextFrame);
                            receivePacketLen = receivePacketLen - nextFrame;

                            if (receivePacketSequenceNo != receiveSequenceNo)
                            {
                                break;
                            }
                            return true;
                        }
                    }
                }
            }catch (Exception)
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
        /// Appends any newly read bytes to the raw buffer and then processes every complete frame.
        /// The loop stops when no further marker has arrived.
        /// </summary>
        void VerifyResponse()
        {
            int read = _hid.ReadBytes(receivePacketBuffer, receivePacketLen, receivePacketBuffer.Length - receivePacketLen);
            receivePacketLen = receivePacketLen + read;

            // compute checksum on frames expected
            while (positionToHeadOfNextPacketFrame())
            {
                int receivePacketSequenceNo = receivePacketBuffer[PACKET_SEQUENCE_NO_POS] & 0xf;
                
                int nextFrame = getNextFrame(receivePacketBuffer, receivePacketLen);
                if (nextFrame == -1)
                {
                    break;
                }

                // Decodes in place, so after this call the payload occupies
                // receivePacketBuffer[0..size). nextFrame still points at the following frame,
                // because decoding never writes past the bytes it has read.
                int sizeDecodedPacket = decodeAndVerifyPacket(receivePacketBuffer, nextFrame);
                // Resynchronize clears and refills receivePacketBuffer, so the loop goes on with
                // whatever bytes are left after the matching frame.
                if ((receivePacketSequenceNo != receiveSequenceNo) || sizeDecodedPacket == -1)
                {
                    randomResend = 0;
                    Resynchronize();
                }
                else
                {
                    if (sizeDecodedPacket > 0)
                    {
                        // Locks because readers on other threads pull from _decodedPacket. Unread
                        // bytes are moved to the front when the end is reached, and the thread
                        // waits while the queue has no room.
                        bool stored = false;
                        while (!stored && _parent.IsRunning)
                        {
                            lock (_decodedPacket)
                            {
                                // Moves unread bytes to the front when the payload would not fit
                                // after them. Example: length 10000, write 9990, read 9000 and
                                // size 20 move 990 bytes to index 0, and the write then ends at
                                // 1010.
                                if (_decodedBytesWritePos + sizeDecodedPacket > _decodedPacket.Length)
                                {
                                    Array.Copy(_decodedPacket, _decodedBytesReadPos, _decodedPacket, 0, _decodedBytesWritePos - _decodedBytesReadPos);
                                    _decodedBytesWritePos -= _decodedBytesReadPos;
                                    _decodedBytesReadPos = 0;
                                }
                                if (_decodedBytesWritePos + sizeDecodedPacket <= _decodedPacket.Length)
                                {
                                    Array.Copy(receivePacketBuffer, 0, _decodedPacket, _decodedBytesWritePos, sizeDecodedPacket);
                                    _decodedBytesWritePos += sizeDecodedPacket;
                                    stored = true;
                                }
                            }
                            // Waits while readers free room. If the parent stops running first,
                            // the payload is dropped, but the sequence number still advances.
                            if (!stored)
                            {
                                Thread.Sleep(1);
                            }
                        }
                        //
                        // Manage the Sequence number 
                        receiveSequenceNo = (receiveSequenceNo + 1) & 07;
                    }
                    // If no data - it is a ping packet - ignore
                    //
                    Array.Copy(receivePacketBuffer, nextFrame, receivePacketBuffer, 0, receivePacketLen - nextFrame);
                    // Together with the copy above, this removes the processed frame, so the next
                    // marker sits at index 0 for the next pass.
                    receivePacketLen = receivePacketLen - nextFrame;
                }
            }
        }

        /// <summary>
        /// Returns -1 when nothing is queued. Otherwise it returns the next byte as 0 to 255 and
        /// leaves it in the queue.
        /// </summary>
        public int Peek()
        {
            lock (_decodedPacket)
            {
                if (_decodedBytesWritePos - _decodedBytesReadPos == 0)
                {
                    return -1;
                }
                return (_decodedPacket[_decodedBytesReadPos]);
            }
        }

        /// <summary>
        /// Reads without checking for emptiness, so callers confirm data first with Available or
        /// Peek.
        /// </summary>
        public byte Pop()
        {
            lock (_decodedPacket)
            {

                byte res = _decodedPacket[_decodedBytesReadPos++];
                // When the reader catches up, both positions go back to 0, so the writer can
                // append from the start without a compaction copy.
                if (_decodedBytesReadPos == _decodedBytesWritePos)
                {
                    _decodedBytesReadPos = 0;
                    _decodedBytesWritePos = 0;
                }
                return res;
            }
        }

        /// <summary>
        /// Positions reset only when the skip lands exactly on the write position.
        /// </summary>
        public void Skip(int n)
        {
            lock (_decodedPacket)
            {
                _decodedBytesReadPos += n;
                if (_decodedBytesReadPos == _decodedBytesWritePos)
                {
                    _decodedBytesReadPos = 0;
                    _decodedBytesWritePos = 0;
                }
            }
        }

        /// <summary>
        /// index counts from the read position. With 3 unread bytes, index 3 returns -1.
        /// </summary>
        public int Peek(int index)
        {
            lock (_decodedPacket)
            {
                if (_decodedBytesWritePos - _decodedBytesReadPos <= index)
                {
                    return -1;
                }
                return (_decodedPacket[_decodedBytesReadPos + index]);
            }
        }

        /// <summary>
        /// The count is read under the lock, but the exchange thread may add more right after it
        /// returns.
        /// </summary>
        public int Available()
        {
            lock (_decodedPacket)
            {
                return (_decodedBytesWritePos - _decodedBytesReadPos);
            }
        }

        public int Read(byte[] readInto, int offset, int len)
        {
            lock (_decodedPacket)
            {

                int n = _decodedBytesWritePos - _decodedBytesReadPos;
                // Copies at most what is queued. An empty queue returns 0 and does not block.
                int readSize = Math.Min(len, n);
                Array.Copy(_decodedPacket, _decodedBytesReadPos, readInto, offset, readSize);
                _decodedBytesReadPos += readSize;
                if (_decodedBytesWritePos == _decodedBytesReadPos)
                {
                    _decodedBytesWritePos = 0;
                    _decodedBytesReadPos = 0;
                }
                return readSize;
            }
        }

        private void CloseDevice()
        {
            ((BelnonorHID)_device.BelnonorUSB).Dispose();
        }

        /// <summary>
        /// Each pass makes one request/response exchange. Any exception ends the loop silently, and
        /// shutdown follows.
        /// </summary>
        private void HIDExchange()
        {
            Stopwatch swTimer = Stopwatch.StartNew();

            byte[] request = new byte[64];
            byte[] dummy = new byte[1];

            try
            {
                while (_parent.IsRunning)
                {
                    // A null request from the parent is encoded as a ping that has no payload.
                    EncodeRequest(_parent.PackNextRequestArray(), request);
                    // Sends the payload length plus 2 bytes, one for the header and one for the
                    // length.
                    _hid.Write(request, 0, request[1] + 2);
                    VerifyResponse();
                }
            }
            catch (Exception )
            {
            }


            // Each shutdown step has its own try block, so a failing power-off or close still lets
            // Dispose run.
            try
            {
                _hid.PowerOff();
                _hid.Close();
            }
            catch (Exception)
            {
            }
            try
            {
                _hid.Dispose();
            }
            catch (Exception)
            {
            }
            // Clearing _device makes IsOpen return false once the exchange thread has ended.
            _device = null;
        }

        /// <summary>
        /// Layout is [0x80 + seq, length, payload...]. With seq 5 and a 3-byte packet it is [0x85,
        /// 3, p0, p1, p2], and seq becomes 6. HIDExchange passes a 64-byte array, which leaves room
        /// for at most 62 payload bytes.
        /// </summary>
        public void EncodeRequest(byte[] packet, byte[] request)
        {
            if (packet == null)
            {
                request[0] = (byte)(ICEShieldProtocol.COMMAND_PING + (sendSequenceNo & 0x7));
                request[1] = 0;
            }
            else
            {
                int len = packet.Length;
                request[0] = (byte)(COMMAND_PING + (sendSequenceNo & 0x7));
                request[1] = (byte)len;
                Array.Copy(packet, 0, request, 2, len);
            }

            sendSequenceNo = (sendSequenceNo + 1) & 0x07;

        }

        /// <summary>
        /// Takes one frame in buf[0..endIndex), skips the marker byte and the sequence byte, and
        /// unescapes the rest into buf starting at 0. It returns the payload length, 0 for a ping,
        /// or -1 for a bad escape or a bad checksum.
        /// </summary>
        private int decodeAndVerifyPacket(byte[] buf, int endIndex)
        {
            Array.Copy(buf, 0, packetToSend, 0, endIndex);

            int readFrom = 2;
            int writeTo = 0;
            while (readFrom < endIndex)
            {
                int aByte = buf[readFrom++] & 0xff;
                // 192 followed by 254 stands for 255, and 192 followed by 192 stands for 192.
                // These are the only two escapes. An escape as the last byte reads the next
                // frame's 255 marker and so fails with -1.
                if (aByte == ICEShieldProtocol.PACKET_ESCAPE)
                {
                    aByte = buf[readFrom++] & 0xff;

                    if (aByte == 254)
                        aByte = 255;
                    else if (aByte == ICEShieldProtocol.PACKET_ESCAPE)
                        aByte = ICEShieldProtocol.PACKET_ESCAPE;
                    else
                    {
                        // error - illegal ESCAPE code
                        return -1;
                    }
                }
                // writeTo trails readFrom, so no byte is overwritten before it has been read.
                buf[writeTo++] = (byte)aByte;
            }

            // Now verify checksum

            CheckSum checkSum = new CheckSum();
            // The last two decoded bytes are the checksum. Example: raw [255, 3, 10, 192, 254, c1,
            // c2] decodes to [10, 255, c1, c2], and len is 2.
            int len = writeTo - 2;

            // A frame holding only the two trailing bytes counts as an empty ping and gets no
            // checksum check.
            if (len == 0)
                return len;

            if (len < 0)
            {
                // not a valid packet
                return -1;
            }
            checkSum.putBytes(buf, 0, len);
            // An odd payload length is padded before the two checksum bytes are fed to the
            // checker.
            if ((len & 1) == 1)
            {
                checkSum.PadHigh();
            }
            checkSum.check(buf[len] & 0xff);
            checkSum.check(buf[len + 1] & 0xff);

            if (checkSum.isAValidChecksum(0))
            {
                return len;
            }
            return -1;
        }

    }
}
