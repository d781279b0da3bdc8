/*
 * Splits bytes into eight partitions, each backed by its own FIFO, and drains them in round-robin
 * order. Headers read from a source FIFO pick a partition and payload length. Dequeue moves up to
 * 32 bytes from the next non-empty partition, with _lastRead tracking where the rotation stopped.
 */
using System;
using System.Windows.Forms;
using lornedex.io;

namespace com.solvaria.sim.components.uVM.aptImpls
{
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class PartionedFIFO
    {
        private global::lornedex.io.FIFO[] _fifos;
        private int _lastRead = 0;
        private byte[] _transferBuffer = new byte[32];

        public PartionedFIFO()
        {
            _fifos = new global::lornedex.io.FIFO[8];
            for (int t = 0; t < 8; t++)
            {
                _fifos[t] = new FIFO(1000);
            }
        }

        public bool IsEmpty(int cogId)
        {
            return _fifos[cogId].size() == 0;
        }

        public void enqueue(FIFO enqueueFrom)
        {
            if (enqueueFrom.size() != 0)
            {
                int packet = enqueueFrom.read();
                // The low three bits pick the partition, and bits 3 to 10 give the payload byte
                // count. For example, header 0x2B (43) selects partition 3 with 5 bytes.
                int targetPartition = packet & 0x07;
                int transferSize = ((packet >> 3) & 0xFF);
                for (int i = 0; i < transferSize; i++)
                {
                    enqueue(targetPartition, (byte)enqueueFrom.read());
                }
            }
        }

        public void enqueue(int partition, byte data)
        {
            lock (_fifos)
            {
                _fifos[partition].write(data);
            }
        }

        public int dequeue(FIFO dequeueTo)
        {
            lock (_fifos)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Advancing before reading starts the scan one past the last served partition.
                    // With _lastRead at 7, the &7 wrap checks partition 0 first.
                    _lastRead++;
                    _lastRead &= 0x7;
                    int index = _lastRead;
                    int readSize = _fifos[index].size();
                    if (readSize > 0)
                    {
                        // The count is capped at 32 to fit _transferBuffer, which is shared but
                        // only used under the lock.
                        readSize = Math.Min(32, readSize);
                        _fifos[index].read(_transferBuffer, 0, readSize);
                        dequeueTo.write(_transferBuffer, 0, readSize);
                        return index;
                    }
                }
            }
            // -1 means every partition was empty.
            return -1;
        }

        public int dequeueByte(int cog)
        {
            lock (_fifos)
            {
                return _fifos[cog].read();
            }
        }
    }
}
