/*
 * Implements a fixed-capacity circular byte buffer: writes go in at writePos and reads come out at
 * readPos, and both wrap to zero at the array's end. currentSize is kept separately because equal
 * positions can mean either empty or full. Bulk reads and writes copy in one or two pieces,
 * depending on whether the data crosses the array's end. Writes store only what fits and never
 * overwrite unread bytes.
 */
using System;
using System.Runtime.InteropServices;
namespace lornedex.io
{
    [ComVisible(true)]
    public class FIFO
    {
        int readPos;
        int fifoSize;
        int currentSize;
        int writePos;
        byte[] fifo;
        bool matched;
        int startPositions;
        public FIFO(int size)
        {
            fifoSize = size;
            fifo = new byte[size];
            writePos = 0;
            readPos = 0;
            currentSize = 0;
        }

        public int getReadPos()
        {
            return readPos;
        }
        public void setReadPos(int pos)
        {
            readPos = pos;
            // Rebuilds the count from the positions: with size 8, writePos 2 and pos 5, the
            // difference -3 becomes 5. Equal positions give 0, so a full buffer reads as empty
            // after this call.
            currentSize = writePos - readPos;
            if (currentSize < 0)
            {
                currentSize += fifoSize;
            }
        }
        public int getWritePos()
        {
            return writePos;
        }
        public int size()
        {
            return currentSize;
        }
        public int maxSize()
        {
            return fifoSize;
        }
        public int availableSpace()
        {
            return (fifoSize - currentSize);
        }
        public bool write(int b)
        {
            {
                int tempSize = fifoSize;
                int tempCurSize = currentSize;
                
                    // When the buffer is full the byte is dropped and false is returned; otherwise
                    // writePos wraps after the last slot, so with capacity 4 and writePos 3 the
                    // byte goes to slot 3 and writePos moves to 0.
                    if (tempCurSize != tempSize)
                    {
                        fifo[writePos++] = (byte)b;
                        currentSize = tempCurSize + 1;

                        if (writePos == tempSize)
                        {
                            writePos = 0;
                        }
                        return true;
                    }
                

            }
            return false;
        }

        public int read()
        {
            {
                int tempCurSize = currentSize;
                int tempReadPos = readPos;
                if (tempCurSize != 0)
                {
                    byte retVal = fifo[tempReadPos++];
                    if (tempReadPos == fifoSize)
                    {
                        readPos = 0;
                    }
                    else
                    {
                        readPos = tempReadPos;
                    }
                    currentSize = tempCurSize - 1;
                    // Masking returns 0 to 255, which leaves -1 free to mean empty.
                    return retVal & 0xff;
                }

            }
            return -1;
        }
        public void flush()
        {
            {
                writePos = 0;
                readPos = 0;
                currentSize = 0;
            }
        }

        public int skip(int len)
        {
            {
                // Skipping all stored bytes or more resets both positions and reports only the
                // bytes actually discarded.
                if (len >= currentSize)
                {
                    writePos = 0;
                    readPos = 0;
                    len = currentSize;
                    currentSize = 0;
                    return len;
                }

                readPos += len;

                if (readPos >= fifoSize)
                {
                    readPos -= fifoSize;
                }
                currentSize -= len;
            }
            return len;
        }

        public int read(byte[] buf, int start, int len)
        {
            {
                int tempCurSize = currentSize;
                int tempWritePos = writePos;
                if (len > tempCurSize)
                {
                    len = tempCurSize;
                }

                if (len == 0)
                {
                    return 0;
                }

                // Counts the bytes from readPos to the array's end; one copy is enough when the
                // data lies before writePos or the request ends before the array's end.
                int tempSize = fifoSize - readPos;

                if (readPos < tempWritePos || (len < tempSize))
                {
                    System.Array.Copy(fifo, readPos, buf, start, len);
                }
                else
                {
                    // Wrapped case, for example capacity 8, readPos 6, writePos 3 and len 5: slots
                    // 6 and 7 are copied, then slots 0 to 2, and readPos becomes 3.
                    System.Array.Copy(fifo, readPos, buf, start, tempSize);
                    start += tempSize;
                    tempSize = len - tempSize;
                    System.Array.Copy(fifo, 0, buf, start, tempSize);
                }
                readPos += len;
                if (readPos >= fifoSize)
                {
                    readPos -= fifoSize;
                }
                currentSize -= len;
                return len;
            }
        }

        public void write(byte[] writeMe)
        {
            // Bytes beyond the free space are dropped, and this overload does not return how many
            // were stored.
            write(writeMe, 0, writeMe.Length);
        }
        public int write(byte[] writeMe, int start, int len)
        {
            int tempReadPos = readPos;
            int tempCurSize = currentSize;
            int space = fifoSize - tempCurSize;
            if (len > space)
            {
                len = space;
            }
            if (len == 0)
            {
                return 0;
            }
            int tempSize = fifoSize - writePos;
            // One copy works when the free space lies before readPos or fits before the array's
            // end. For example, capacity 8, writePos 6, readPos 3 and len 4 copies 2 bytes to
            // slots 6 and 7 and 2 bytes to slots 0 and 1, leaving writePos at 2.
            if (tempReadPos > writePos || (tempSize > len))
            {
                System.Array.Copy(writeMe, start, fifo, writePos, len);
            }
            else
            {
                System.Array.Copy(writeMe, start, fifo, writePos, tempSize);
                start += tempSize;
                tempSize = len - tempSize;
                System.Array.Copy(writeMe, start, fifo, 0, tempSize);
            }
            writePos += len;
            if (writePos >= fifoSize)
            {
                writePos -= fifoSize;
            }
            currentSize += len;
            return len;
        }

        public byte peekFifo(int n)
        {
            // Reads without consuming; n should be below size() so that the offset wraps at most
            // once and lands on stored data.
            n = readPos + n;

            if (n >= fifoSize)
                n = n - fifoSize;
            return fifo[n];
        }
        public int indexOf(byte[] match, int start, int len)
        {
            {
                // Number of candidate offsets: when len exceeds the stored count it is zero or
                // less and the search returns -1, while len 0 matches at offset 0.
                startPositions = currentSize - len + 1;

                byte[] localFifo = this.fifo;
                int og_fifoSize = this.fifoSize;
                for (int startPos = 0; startPos < startPositions; startPos++)
                {
                    int fifoPos = readPos + startPos;
                    if (fifoPos >= og_fifoSize)
                    {
                        fifoPos -= og_fifoSize;
                    }
                    matched = true;
                    for (int j = 0; j < len; j++)
                    {
                        // Wrapping inside the comparison lets a match straddle the array's end.
                        if (fifoPos == og_fifoSize)
                        {
                            fifoPos -= og_fifoSize;
                        }

                        if (match[start + j] != localFifo[fifoPos++])
                        {
                            matched = false;
                            break;
                        }
                    }

                    if (matched)
                    {
                        // The result is an offset from readPos; for stored ABCD and match CD it is
                        // 2.
                        return startPos;
                    }
                }
            }
            return -1;
        }

        public byte peekFifo()
        {
            // An empty buffer still returns whatever byte sits at readPos, so check
            // isDataAvailable first.
            return fifo[readPos];
        }
        public bool isFull()
        {
            return (fifoSize == currentSize);
        }
        public bool isEmpty()
        {
            return (currentSize == 0);
        }

        public bool isDataAvailable()
        {
            return (currentSize != 0);
        }

        public byte[] readAll()
        {
            // Drains every stored byte; an empty buffer yields a zero-length array.
            byte[] all = new byte[currentSize];
            read(all,0,currentSize);
            return all;
        }

    }
}
