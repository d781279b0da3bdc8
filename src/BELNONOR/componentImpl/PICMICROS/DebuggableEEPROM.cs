/*
 * Simulates an EEPROM as a fixed byte array with a dirty flag, so a viewer can fetch the contents
 * only after they change. Single-byte Read and Write throw on a bad address, while the bulk
 * readEEPROM and writeEEPROM copies catch and discard any exception part way through. Persist
 * turns the whole array into comma-terminated hex text and parses such text back into it.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using Microsoft.VisualBasic;
namespace belnonor.componentImpl.PICMICROS
{
    
    
    public class DebuggableEEPROM
    {
        
        /// <summary>
        /// Backing store, sized once at construction. Every accessor indexes it directly, with no
        /// bounds check of its own.
        /// </summary>
        private byte[] eeprom;
        
        /// <summary>
        /// Starts true, so the first Delta read returns the contents. Write and Reset set it, and
        /// only Delta clears it. writeEEPROM and the Persist setter change bytes without setting
        /// it.
        /// </summary>
        private bool dirty;
        
        public DebuggableEEPROM(int sizeBytes)
        {
            this.dirty = true;
            // (sizeBytes - 1) + 1 is just sizeBytes, so 256 gives indices 0 to 255.
            this.eeprom = new byte[(sizeBytes - 1) + 1];
        }
        
        public void Reset()
        {
            // Only forces the next Delta to report the contents. The stored bytes are kept.
            this.dirty = true;
        }
        
        public int Size
        {
            get
            {
                return this.eeprom.Length;
            }
        }
        
        /// <summary>
        /// An out-of-range address throws IndexOutOfRangeException to the caller, unlike the bulk
        /// read methods.
        /// </summary>
        public byte Read(int address)
        {
            return this.eeprom[address];
        }
        
        public void Write(int address, byte value)
        {
            this.eeprom[address] = value;
            this.dirty = true;
        }
        
        /// <summary>
        /// Returns the live array itself, not a copy, so writes through it change the EEPROM.
        /// Reading clears the flag, so two reads in a row give the array and then null.
        /// </summary>
        public byte[] Delta
        {
            get
            {
                byte[] getDelta;
                if (this.dirty)
                {
                    this.dirty = false;
                    getDelta = this.eeprom;
                }
                else
                {
                    getDelta = null;
                }
                return getDelta;
            }
        }
        
        /// <summary>
        /// Copies writeMe[0..len-1] into eeprom[start..start+len-1]. For example, start 10 and len
        /// 3 fill eeprom[10], eeprom[11] and eeprom[12]. A len of 0 or less copies nothing. Any
        /// exception ends the copy, and the bytes already written stay.
        /// </summary>
        public void writeEEPROM(int[] writeMe, int start, int len)
        {
            try
            {
                len = (len - 1);
                int i = len;
                int x = 0;
                for (; (x <= i); x = (x + 1))
                {
                    checked
                    {
                        // The checked cast throws OverflowException for a value outside 0 to 255,
                        // such as 256, which stops the copy at that element.
                        this.eeprom[(start + x)] = ((byte)(writeMe[x]));
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex1 = ex;
                ProjectData.ClearProjectError();
            }
        }
        
        /// <summary>
        /// Copies len bytes from eeprom[start] on into readIntoMe[0] on. An index outside either
        /// array ends the copy silently.
        /// </summary>
        public void readEEPROM(int[] readIntoMe, int start, int len)
        {
            try
            {
                len = (len - 1);
                int i = len;
                int j = 0;
                for (; (j <= i); j = (j + 1))
                {
                    readIntoMe[j] = this.eeprom[(start + j)];
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex1 = ex;
                ProjectData.ClearProjectError();
            }
        }
        
        /// <summary>
        /// Does the same copy into a byte array. The parameter order differs from the int[]
        /// overload.
        /// </summary>
        public void readEEPROM(int start, int len, byte[] readIntoMe)
        {
            try
            {
                len = (len - 1);
                int i = len;
                int j = 0;
                for (; (j <= i); j = (j + 1))
                {
                    readIntoMe[j] = this.eeprom[(start + j)];
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex1 = ex;
                ProjectData.ClearProjectError();
            }
        }
        
        public string Persist
        {
            get
            {
                string getPersist = "";
                int x = 0;
                // UBound is Length - 1, so the loop covers every byte. Output is comma-terminated
                // hex with no zero padding. For example, {0x0A,
                // 0xFF, 0x00} gives "A,FF,0,".
                for (; (x <= Microsoft.VisualBasic.Information.UBound(this.eeprom, 1)); x = checked((x + 1)))
                {
                    getPersist = (getPersist + (Conversion.Hex(this.eeprom[x]) + ","));
                }
                return getPersist;
            }
            set
            {
                // A null or empty value leaves the array unchanged.
                if ((value != null))
                {
                    if ((Operators.CompareString(value, "", false) != 0))
                    {
                        try
                        {
                            // Getter output ends with a comma, so splitting it yields one empty
                            // part after the byte values.
                            string[] parts = value.Split(new char[] {
                                        char.Parse(",")});
                            int i = 0;
                            string part = "";
                            int y = default;
                            for (; (i < parts.Length); i = (i + 1))
                            {
                                part = parts[i];
                                // Parts fill the bytes in order from index 0. A value outside 0 to
                                // 255 fails the checked cast, and more parts than bytes overruns
                                // the array. Either exception ends parsing, and earlier bytes
                                // stay.
                                this.eeprom[y] = checked((byte)(picNumeric.Hex2Dec(part)));
                                y = checked((y + 1));
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            Exception ex1 = ex;
                            ProjectData.ClearProjectError();
                        }
                    }
                }
            }
        }
    }
}
