/*
 * Exchanges UTF-8 text messages with a board over its HID link on a dedicated thread. SendMessages
 * queues strings; the thread frames each as 0xFF, the UTF-8 bytes, 0xFF, sends at most 50 bytes
 * per write or a single 0x21 byte when idle, then waits up to 250 ms for a reply. Replies go to
 * ProcessResponse, which reassembles text between 0xFF markers. Disconnect stops the loop after
 * its current turn, and the thread then closes the device.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System;

namespace USB.LornedexIO
{
    public class VSCodeProtocol
    {
        private BelnonorIODevice _device;
        private BelnonorHID _hid;
        private bool _isRunning;

        int _receivedBytes;

        Queue<string> _receivedBuffer = new Queue<string>();

        Queue<string> _outgoingQueue = new Queue<string>();
        Queue<byte> _outgoingBuffer = new Queue<byte>();

        Queue<string> _incomingQueue = new Queue<string>();
        Queue<byte> _incomingBuffer = new Queue<byte>();

        public VSCodeProtocol()
        {

        }
        public void Connect(BelnonorIODevice device)
        {
            _device = device;

            if (_device.Open() == false)
                return;

            _hid = device.BelnonorHID;
            // Started only when Open succeeds; the thread is not a background thread, so it keeps
            // the process alive until Disconnect ends the loop.
            new Thread(HIDExchange).Start();
        }
        public void Disconnect()
        {
            _isRunning = false;
        }

        /// <summary>
        /// 0xFF can mark frame edges because valid UTF-8 never contains that byte.
        /// </summary>
        private void EnqueueFrame()
        {
            string s = _outgoingQueue.Dequeue();
            _outgoingBuffer.Enqueue((byte)0xFF);
            byte[] b = Encoding.UTF8.GetBytes(s);
            for (int ix = 0; ix < b.Length; ix++)
            {
                _outgoingBuffer.Enqueue(b[ix]);
            }
            _outgoingBuffer.Enqueue((byte)0xFF);
        }

        private void HIDExchange()
        {
            byte[] writeLast = new byte[64];
            byte[] txBuffer = new byte[1];
            byte[] ping = new byte[] { (byte)0x21 };
            byte[] writeToUSB = new byte[64];

            _isRunning = true;
            int bytesToSend = 0;
            while (_isRunning)
            {
                if (_outgoingBuffer.Count == 0 && _outgoingQueue.Count > 0)
                    EnqueueFrame();

                if (_outgoingBuffer.Count == 0)
                {
                    writeLast = ping;
                    bytesToSend = 1;
                }
                else
                {
                    // Long frames go out over several writes of up to 50 bytes; the next queued
                    // message is framed only once this buffer is empty.
                    bytesToSend = Math.Min(50, _outgoingBuffer.Count);
                    for (int ix = 0; ix < bytesToSend; ix++)
                    {
                        writeToUSB[ix] = _outgoingBuffer.Dequeue();
                    }
                    writeLast = writeToUSB;
                } 
                
                _hid.Write(writeLast, 0, bytesToSend);
                byte[] bytes = _hid.ReadAvailableBytes();

                Stopwatch timer = Stopwatch.StartNew();
                // Polls for up to 250 ms when nothing was waiting right after the write; a null
                // result after that is skipped.
                while (bytes == null && timer.ElapsedMilliseconds < 250)
                {
                    _hid.Poll();
                    bytes = _hid.ReadAvailableBytes();
                }
                if (bytes!=null)
                    ProcessResponse(bytes);
            }
            if (_device.IsOpen)
                _device.Close();
        }

        public void ProcessResponse(byte[] bytes)
        {
            // A lone 0x21 answers the idle ping and carries no text.
            if (bytes.Length == 1 && bytes[0] == 0x21)
                return;
            for (int ix = 0; ix < bytes.Length; ix++)
            {
                byte b = bytes[ix];
                if (b == 0xFF)
                {
                    // Bytes not preceded by an opening 0xFF are discarded; if nothing is left this
                    // 0xFF opens a frame, otherwise it closes the open one.
                    while (_incomingBuffer.Count > 0 && _incomingBuffer.Peek() != 0xFF)
                        _incomingBuffer.Dequeue();
                    if (_incomingBuffer.Count == 0)
                        _incomingBuffer.Enqueue(b);
                    else
                    {
                        // Discard the first 0xFF
                        _incomingBuffer.Dequeue();
                        // Convert the bytes to a string
                        string line = Encoding.UTF8.GetString(_incomingBuffer.ToArray());
                        _incomingBuffer.Clear();
                    }
                }
                else
                {
                    _incomingBuffer.Enqueue(b);
                }
            }
 
        }

        public void SendMessages(string msg)
        {
            _outgoingQueue.Enqueue(msg);
        }
    }
}
