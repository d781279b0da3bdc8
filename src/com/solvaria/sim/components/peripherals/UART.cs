/*
 * Simulates a UART on two simulated pins, framing each byte as a start bit, eight data bits and a
 * stop bit, with selectable bit order and inverted levels. Bytes written through WriteByte or
 * Write go into a ring buffer. Step takes them out one at a time and shifts them onto the TX pin,
 * one level change per bit period. On the receive side, sweepPins watches RX for a start edge, and
 * Step then samples each data bit mid-period. Each finished byte goes to the listener and to the
 * buffer behind InputStream. getNextChange and Step's return value tell the host scheduler when
 * the next bit is due. readDirect lets sinks on the TX pin fetch the whole byte without decoding
 * bits.
 */
using System;
using System.IO;
using System.Collections.Generic;

using com.solvaria.interfaces;
using com.lornedex;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.peripherals
{
	[ComVisible(true)]
    public class UART : Stream, ISerialConnection
    {
        double mySteptime;

        private int myBaud;

        /// <summary>
        /// Receive state: myBitTime counts down to the next sample, myBit counts samples taken, and
        /// myReceiveByte accumulates the data bits.
        /// </summary>
        private double myBitTime = 0;
        private int myBit = 0;
        private int myReceiveByte = 0;

        private bool myPreviousRX = false;
        private bool myRX = false;

        private bool myIncrement = false;

        /// <summary>
        /// Transmit state: myTXBitTime counts down to the next level change, myTXBit selects the
        /// frame step (0 start, 1–8 data, 9 stop, 15 finish), and myTXByte is shifted as bits are
        /// sent.
        /// </summary>
        private double myTXBitTime = 0;
        private int myTXBit = 0;
        private int myTXByte = 0;

        private const int TX_BUFFER_SIZE = 10000;
        /// <summary>
        /// Ring buffer of queued bytes; myTXBufferSize counts occupied slots, and the read and
        /// write positions wrap at TX_BUFFER_SIZE.
        /// </summary>
        private int[] myTXBuffer = new int[TX_BUFFER_SIZE];
        private int myTXBufferSize = 0;
        private int myTXReadPos = 0;
        private int myTXWritePos = 0;

        private int myBufferSize;

        /// <summary>
        /// Bit period in the same time unit as Step's timeStep; the default is one bit at 9600
        /// baud.
        /// </summary>
        private double myBaudTime = 1.0 / 9600.0;
        private bool myLSBFirst = true;
        private bool myReceiving = false, myTransmitting = false;
        /// <summary>
        /// When inverted, idle and data 1 are driven low and the start bit is driven high.
        /// </summary>
        internal bool inverted = false;

        internal IOpenBELNONORVoltage myTXPin, myRXPin;
        private IDataListener myListener;

        /// <summary>
        /// Receive buffer shared with UARTStreamReader; it stays null until InputStream is first
        /// read, and until then received bytes go only to the listener.
        /// </summary>
        byte[] inputBuffer;
        int writePos;
        int readPos;

        internal IopenBELNONORInterface parent;

        /// <summary>
        /// Byte returned by readDirect for the frame now being sent.
        /// </summary>
        int myDirectData;

        /// <summary>
        /// Divisor used by Step to shorten idle steps; it is reset to 50 after any activity.
        /// </summary>
        internal int count = 20;

        public UART()
        {
        }

        public UART(bool lsbFirst, bool invert)
        {
            // RX and TX are enabled here, while the parameterless constructor leaves both false.
            myLSBFirst = lsbFirst;
            inverted = invert;
            RXEnabled = true;
            TXEnabled = true;
        }

        public bool RXEnabled { get; set; }
        public bool TXEnabled { get; set; }

        public UART(IopenBELNONORInterface parent, IOpenBELNONORVoltage TXPin, IOpenBELNONORVoltage RXPin, int baud, bool enabled)
        {
            myTXPin = TXPin;
            myRXPin = RXPin;
            this.parent = parent;

            RXEnabled = enabled;
            TXEnabled = enabled;

            // The TX pin starts as a source driven high, the non-inverted idle level; the RX pin
            // is registered as a sink so its edges can be seen.
            if (enabled && myTXPin != null)
                myTXPin.RegisterAsVoltageSource(parent, this, 1.0);
            if (enabled && myRXPin != null)
                myRXPin.RegisterAsVoltageSink(parent, this);
            if (enabled && TXPin != null)
                TXPin.setHigh();

            myLSBFirst = true;

            // Bit order is always LSB first here, and the bit period is derived from baud, e.g.
            // 9600 gives about 104 microseconds.
            myBaudTime = 1.0 / baud;
        }

        public virtual Stream InputStream
        {
            get 
            {
                // Each access replaces the buffer and resets both positions, so unread bytes are
                // dropped and every reader created so far reads the new buffer.
                inputBuffer = new byte[4000];
                readPos = 0;
                writePos = 0;
                return new UARTStreamReader(this);
            }
        } // InputStream

        public virtual IOpenBELNONORVoltage TXPin { set { myTXPin = value; } }
        public virtual IOpenBELNONORVoltage RXPin { set { myRXPin = value; } }

        public virtual int Baud
        {
            get { return myBaud; }
            set
            {
                myBaud = value;
                myBaudTime = 1.0 / value;
                // Any frame in progress in either direction is abandoned when the rate changes.
                myReceiving = myTransmitting = false;
            }
        }
        /// <summary>
        /// Sets the bit period directly instead of deriving it from a baud rate.
        /// </summary>
        public virtual double BitPeriod { set { myBaudTime = value; } }

        public virtual bool Busy { get { return myTransmitting; } }
        public bool Transmitting { get { return myTransmitting; } }

        private List<IopenBELNONORInterface> requestingSinks = new List<IopenBELNONORInterface>();

        /// <summary>
        /// Records the byte being sent and snapshots the TX pin's current sinks, each of which may
        /// claim it once through readDirect.
        /// </summary>
        private void setDataSource(int data)
        {
            lock (requestingSinks)
            {
                myDirectData = data;
                requestingSinks.Clear();
                if (myTXPin != null)
                {
                    for (int i = 0; i < myTXPin.SinkCount; i++)
                    {
                            requestingSinks.Add(myTXPin.getVoltageSink(i));
                    }
                }
            }
        }
        private void clearDataSource()
        {
            lock (requestingSinks)
            {
                requestingSinks.Clear();
            }
        }

        /// <summary>
        /// Returns the current byte once to each sink listed by setDataSource and -1 to any other
        /// caller or on a repeat call.
        /// </summary>
        public int readDirect(IopenBELNONORInterface sink)
        {
            int val = -1;
            lock (requestingSinks)
            {
                if (requestingSinks.Contains(sink))
                {
                    requestingSinks.Remove(sink);

                    // When the last sink has read, the line is set to idle and the frame jumps to
                    // step 15, so it completes at the next bit expiry instead of waiting out the
                    // stop-bit steps.
                    if (requestingSinks.Count == 0)
                    {
                        myTXPin.BooleanVoltage = !inverted;
                        myTXBit = 15;
                    }
                    return myDirectData;
                }
            }
            return val;
        }

        public virtual IDataListener setListener(IDataListener listener)
        {
            IDataListener oldListener = myListener;
            myListener = listener;
            return oldListener;
        }

        public virtual bool requiresStep()
        {
            return true;
        }

        public void WriteByte(int i)
        {
            lock (myTXBuffer)
            {
                // When the buffer already holds TX_BUFFER_SIZE bytes, the new byte is discarded.
                if (myTXBufferSize < TX_BUFFER_SIZE)
                {
                    myTXBuffer[myTXWritePos++] = i;
                    if (myTXWritePos == TX_BUFFER_SIZE)
                        myTXWritePos = 0;
                    myTXBufferSize++;
                }
            }
        }

        public override void WriteByte(byte i)
        {
            WriteByte((int)i);
        }

        // Small step the pins so that changes can read in by parent ports.
        public virtual void sweepPins(double elapsedTime)
        {
            // Only looks for a start edge while no byte is being received; edges seen during a
            // frame are ignored.
            if (RXEnabled && !myReceiving)
            {
                if (myRXPin != null)
                {
                    // IN/INV input mode.
                    if (inverted)
                    {
                        if (!myRXPin.RisingEdge)
                            return;
                    }
                    else
                    {
                        if (!myRXPin.FallingEdge)
                            return;
                    }

                    myReceiving = true;
                    // Waiting one and a half bit periods puts the first sample in the middle of
                    // data bit 0, since the start bit itself lasts one period.
                    myBitTime = 1.5 * myBaudTime;
                    myBit = 0;
                    myReceiveByte = 0;
                }
            }
        }

        double clip(double v, double elapse)
        {
            // Subtracts elapse and wraps to a full bit period once the time would go negative.
            v -= elapse;
            return (v < 0) ? myBaudTime : v;
        }

        public virtual double getNextChange(double elapse)
        {
            if (myTransmitting)
            {
                if (myReceiving)
                {
                    // While both directions are busy, the nearer of the two bit deadlines is
                    // reported.
                    return System.Math.Min(myBitTime, myTXBitTime);
                }
                else
                {
                    return myTXBitTime;
                }
            }
            else
            {
                if (myReceiving)
                {
                    return myBitTime;
                }
                else
                {
                    if (TXEnabled && myTXBufferSize > 0)
                        return 0;
                    return 0.1;
                }
            }
        }

        // Step a little then return the amount still required to cover the whole period.
        public virtual double Step(double timeStep)
        {
            lock (this)
            {
                // Transmit.
                double delay = 0.100;
                if (TXEnabled && myTransmitting)
                {
                    myTXBitTime -= timeStep;
                    // A bit counts as due once within a thousandth of a period, so rounding in the
                    // summed time steps cannot delay it by a whole extra step.
                    if (myTXBitTime <= myBaudTime / 1000.0)
                    {
                        switch (myTXBit)
                        {
                            case 0: // Start bit. low.
                                if (myTXPin != null)
                                    myTXPin.BooleanVoltage = inverted;
                                break;
                            // After the stop bit, steps 10 to 14 match no case, so the line stays
                            // idle for five more bit periods until step 15 ends the frame, unless
                            // readDirect jumps ahead.
                            case 9: // Stop bit should be the last bit sent otherwise readDirect() won't work determine exactly when we're done.
                                if (myTXPin != null)
                                    myTXPin.BooleanVoltage = !inverted;
                                break;
                            case 15: // Stop bit is high-biased. 
                                {
                                    // Finishing clears the transmit flag so the next Step can load
                                    // the next queued byte, and it reports the number of bytes
                                    // still queued.
                                    myTXByte = -1;
                                    myTransmitting = false;
                                    if (myListener != null)
                                        myListener.dataSent(myTXBufferSize);
                                    clearDataSource();
                                }
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8: // Data.
                                {
                                    if (myLSBFirst)
                                    { // LSB 1st
                                        if (myTXPin != null)
                                        {
                                            if ((myTXByte & 0x01) == 0) // Low.
                                                myTXPin.BooleanVoltage = inverted;
                                            else
                                                myTXPin.BooleanVoltage = !inverted;
                                        }
                                        // LSB first reads bit 0 and shifts right; MSB first reads
                                        // bit 7 and shifts left, so eight shifts cover the byte
                                        // either way.
                                        myTXByte >>= 1;
                                    }
                                    else
                                    {   // MSB 1st
                                        if (myTXPin != null)
                                        {
                                            if ((myTXByte & 0x80) == 0) // Low.
                                                myTXPin.BooleanVoltage = inverted;
                                            else
                                                myTXPin.BooleanVoltage = !inverted;
                                        }
                                        myTXByte <<= 1;
                                    }
                                }
                                break;
                        }
                        myTXBit++;

                        // Each bit lasts one full period from the moment its level was set.
                        myTXBitTime = myBaudTime;
                    }
                    delay = myTXBitTime;
                }
                else
                {
                    // Start transmit?
                    if (TXEnabled && myTXBufferSize > 0)
                    {
                        lock (myTXBuffer)
                        {
                            if (!myTransmitting)
                            {
                                myTransmitting = true;
                                // myTXBitTime 0 makes the very next Step emit the start bit, since
                                // 0 minus any timeStep is within the threshold.
                                myTXByte = myTXBuffer[myTXReadPos];
                                myTXBitTime = 0;
                                myTXBit = 0;
                                setDataSource(myTXByte);

                                myTXReadPos++;
                                if (myTXReadPos == TX_BUFFER_SIZE)
                                    myTXReadPos = 0;
                                myTXBufferSize--;
                            }
                        }
                    }
                }

                // Receive.
                double delay2 = 0.100;
                if (myReceiving)
                {
                    myBitTime -= timeStep;
                    // Receive uses a looser tolerance of one hundredth of a period.
                    if (myBitTime <= myBaudTime / 100)
                    {
                        myBit++;
                        switch (myBit)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                if (myLSBFirst)
                                {
                                    // LSB first: each new bit enters at 0x80 and moves right, so
                                    // after eight samples the first bit received sits in bit 0.
                                    myReceiveByte >>= 1;
                                    if (inverted)
                                    {
                                        if (myRXPin != null && myRXPin.isLow())
                                            myReceiveByte += 0x80;
                                    }
                                    else
                                    {
                                        if (myRXPin != null && myRXPin.isHigh())
                                            myReceiveByte += 0x80;
                                    }
                                }
                                else
                                {
                                    // MSB first: each new bit enters at bit 0 and moves left, so
                                    // the first bit received ends in bit 7.
                                    myReceiveByte <<= 1;
                                    if (inverted)
                                    {
                                        if (myRXPin != null && myRXPin.isLow())
                                            myReceiveByte += 0x01;
                                    }
                                    else
                                    {
                                        if (myRXPin != null && myRXPin.isHigh())
                                            myReceiveByte += 0x01;
                                    }
                                }
                                break;
                            // The stop bit is not sampled; reaching this count just completes the
                            // byte.
                            case 9: // Stop bit.
                                {
                                    if (inputBuffer != null)
                                    {
                                        lock (inputBuffer)
                                        {
                                            // Bytes beyond the buffer's capacity are dropped until
                                            // the reader empties it and the positions reset.
                                            if (writePos < inputBuffer.Length)
                                                inputBuffer[writePos++] = (byte)myReceiveByte;
                                        }
                                    }
                                    if (myListener != null)
                                        myListener.dataArrived((byte)myReceiveByte, this);
                                    // Clearing the flag lets sweepPins detect the next start edge.
                                    myReceiving = false;
                                }
                                break;
                        }
                        myBitTime = myBaudTime;
                    }
                    delay2 = myBitTime;
                }

                if (myRXPin != null)
                    myPreviousRX = myRXPin.isHigh();

                double returnValue = System.Math.Min(delay2, delay);
                // 0.100 here means neither direction is busy; idle steps then start small and
                // grow, e.g. count 50 gives 0.1/49 first, then 0.1/48, and so on up to 0.1 once
                // count reaches 1.
                if (returnValue == 0.100)
                {
                    if (count > 1)
                    {
                        count--;
                    }
                    return returnValue / count;
                }
                else
                {
                    count = 50;
                    return returnValue;
                }
            }
        }

        public override void Flush()
        {
        } // Flush

        public override long Seek(long offset, SeekOrigin origin)
        {
            return 0; // Seek
        }

        public override void SetLength(long value)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return 0;
        } // Read

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                WriteByte(buffer[offset++]);
            } // for
        } // Write

        public void Write(IFifoStream connection, int len)
        {
            for (int i = 0; i < len; ++i)
            {
                WriteByte(connection.Pop());
            } // for
        } // Write

        public override bool CanRead
        {
            get { return false; }
        } // CanRead

        public override bool CanSeek
        {
            get { return false; }
        } // CanSeek

        public override bool CanWrite
        {
            get { return false; }
        } // CanWrite

        public override long Length
        {
            get { return 0; }
        } // Length

        public override long Position
        {
            get { return 0; }
            set
            {
            }
        } // Position

        /// <summary>
        /// Reading view over the enclosing UART's receive buffer; only ReadByte and available
        /// return data, and Read always returns 0.
        /// </summary>
        internal class UARTStreamReader : Stream
        {
            public UARTStreamReader(UART enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void InitBlock(UART enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            private UART enclosingInstance;
            public UART Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }

            public int available()
            {
                int val = -1;
                lock (Enclosing_Instance.inputBuffer)
                {
                    // Bytes received and not yet read.
                    val = Enclosing_Instance.writePos - Enclosing_Instance.readPos;
                }
                return val;
            }

            public override int ReadByte()
            {
                int val = -1;
                lock (Enclosing_Instance.inputBuffer)
                {
                    if (Enclosing_Instance.writePos != Enclosing_Instance.readPos)
                    {
                        // Returns -1 when empty; once the reader catches up, both positions reset
                        // to 0 so the fixed buffer can be filled again.
                        val = Enclosing_Instance.inputBuffer[Enclosing_Instance.readPos++] & 0xff;
                        if (Enclosing_Instance.writePos == Enclosing_Instance.readPos)
                        {
                            Enclosing_Instance.writePos = Enclosing_Instance.readPos = 0;
                        }
                    }
                }
                return val;
            }

            public override void Flush()
            {
            } // Flush

            public override long Seek(long offset, SeekOrigin origin)
            {
                return 0; // Seek
            }

            public override void SetLength(long value)
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return 0;
            } // Read

            public override void Write(byte[] buffer, int offset, int count)
            {
            } // Write

            public override bool CanRead
            {
                get { return false; }
            } // CanRead

            public override bool CanSeek
            {
                get { return false; }
            } // CanSeek

            public override bool CanWrite
            {
                get { return false; }
            } // CanWrite

            public override long Length
            {
                get { return 0; }
            } // Length

            public override long Position
            {
                get { return 0; }
                set
                {
                }
            } // Position
        }

        #region ISerialConnection Members

        /// <summary>
        /// These serial-port members are not used by this simulated port: most throw
        /// NotSupportedException, Open reports failure, and CloseRequested is always false.
        /// </summary>
        public bool IsOpen
        {
            get { throw new NotSupportedException(); }
        }

        public bool Open()
        {
            return false;
        }

        public string PortName
        {
            set { throw new NotSupportedException(); }
        }

        public int BaudRate
        {
            set { throw new NotSupportedException(); }
        }

        public int ServerPort
        {
            set { throw new NotSupportedException(); }
        }

        public int BytesToRead
        {
            get { throw new NotSupportedException(); }
        }

        public bool CloseRequested
        {
            get { return false; }
        }

        public int ReadLine(byte[] buffer, int timeoutMs)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
