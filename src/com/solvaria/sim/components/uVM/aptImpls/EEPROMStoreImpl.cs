/*
 * Keeps an emulated byte memory in a signed byte array and saves it as hexadecimal text through a
 * property. The multi-byte accessors read and write big-endian values through the bounds-checked
 * byte accessors. unlockStore fills the array from the text, and lockStore writes the array back.
 * Both methods treat the property value as a file name under projectPath when that file exists,
 * and otherwise as the hex text itself. The csv flag chooses between two hex characters per byte
 * and two hex characters plus a comma.
 */
using System;
using ByteDataStore = com.lornedex.io.ByteDataStore;
using IopenBELNONORProperty = com.solvaria.interfaces.IopenBELNONORProperty;
namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class EEPROMStoreImpl:ByteDataStore
	{
		private bool csv;
		internal IopenBELNONORProperty ptyProperty;
		internal System.String projectPath;
		
		/// <summary>
		/// The 2048-byte default only lasts under the shorter constructors; the four-argument
		/// constructor replaces the array with one of the given size.
		/// </summary>
		private sbyte[] bstore = new sbyte[2048];
		public EEPROMStoreImpl(IopenBELNONORProperty prop, int size, bool csv, System.String projectPath)
		{
			this.ptyProperty = prop;
			this.bstore = new sbyte[size];
			this.csv = csv;
			this.projectPath = projectPath;
		}
		/// <summary>
		/// This leaves csv false and projectPath null, so the store is plain hex and its file path
		/// becomes "/" plus the property value, because C# concatenation treats null as empty.
		/// </summary>
		public EEPROMStoreImpl(IopenBELNONORProperty prop)
		{
			this.ptyProperty = prop;
		}
		public EEPROMStoreImpl()
		{
		}
		
		public virtual int peekInt16(int pos)
		{
			// The byte at pos is the high byte, so 0x12,0xF4 gives 0x12F4, and the short cast
			// sign-extends, so 0xFF,0xFE gives -2.
			int i = (peekByte(pos++) << 8) | (peekByte(pos++) & 0xFF);
			return (short) i;
		}
		
		public virtual long peekInt32(int pos)
		{
			// peekByte already yields 0..255, and the final int cast sign-extends, so four 0xFF
			// bytes return -1 as a long.
			long i = (peekByte(pos++) << 8) | (peekByte(pos++) & 0xFF);
			i = (i << 8) | (peekByte(pos++) & 0xFF);
			i = (i << 8) | (peekByte(pos++) & 0xFF);
			return (int) i;
		}
		
		public virtual void  pokeInt32(int index, long int32)
		{
			// The high byte goes first, matching peekInt32, and only the low 32 bits of the long
			// are stored.
			pokeByte(index++, (sbyte) (int32 >> 24));
			pokeByte(index++, (sbyte) (int32 >> 16));
			pokeByte(index++, (sbyte) (int32 >> 8));
			pokeByte(index++, (sbyte) (int32));
		}
		public virtual void  pokeInt16(int index, int int32)
		{
			pokeByte(index++, (sbyte) (int32 >> 8));
			pokeByte(index++, (sbyte) (int32));
		}
		
		public virtual int size()
		{
			return bstore.Length;
		}
		
		public virtual int peekByte(int index)
		{
			// Returns 0..255 for a valid index and 0 outside the array, so a read past the end
			// looks the same as a stored zero.
			return (index >= 0 && index < size())?bstore[index] & 0xFF:0;
		}
		
		public virtual void  pokeByte(int index, sbyte b)
		{
			if (index >= 0 && index < size())
				bstore[index] = b;
		}
		
		/// <summary>
		/// Compares against the signed stored values, so finding the byte 0xFF needs a match of -1;
		/// returns -1 when nothing matches.
		/// </summary>
		public virtual int indexOf(int start, sbyte match, int step)
		{
			int end = bstore.Length;
			for (int i = start; i < end; i += step)
			{
				if (bstore[i] == match)
				{
					return i;
				}
			}
			return - 1;
		}
		
		public override System.String ToString()
		{
			if (csv)
			{
				// For example, bytes 0x0A,0xFF become "0A,FF," with the trailing comma kept.
				sbyte[] dest = new sbyte[3 * bstore.Length];
				int end = bstore.Length;
				for (int i = 0; i < end; i++)
					encodeCSV(i, dest);
				return new System.String(SupportClass.ToCharArray(SupportClass.ToByteArray(dest)));
			}
			else
			{
				sbyte[] dest = new sbyte[2 * bstore.Length];
				int end = bstore.Length;
				for (int i = 0; i < end; i++)
					encode(i, dest);
				return new System.String(SupportClass.ToCharArray(SupportClass.ToByteArray(dest)));
			}
		}
		
		
		private void  encode(int index, sbyte[] dest)
		{
			// Shifting the signed value and then masking still gives the right nibble: -1 (0xFF)
			// yields F.
			dest[2 * index] = getHex((bstore[index] >> 4) & 0xF);
			dest[2 * index + 1] = getHex((bstore[index] & 0xF));
		}
		private void  encodeCSV(int index, sbyte[] dest)
		{
			dest[3 * index] = getHex((bstore[index] >> 4) & 0xF);
			dest[3 * index + 1] = getHex((bstore[index] & 0xF));
			dest[3 * index + 2] = ((sbyte) ',');
		}
		
		private int getiHex(int h)
		{
			return ((h >= '0' && h <= '9')?h - '0':((h >= 'a' && h <= 'f')?h - 'a' + 10:0));
		}
		
		private void  decode(System.String decode)
		{
			if (csv)
			{
				// A saved store ends in a comma, so splitting gives one extra empty entry and
				// passes the length check. With fewer entries than bytes, nothing is changed.
				System.String[] values = decode.Split(new char[]{','});
				if (values.Length >= bstore.Length)
				{
					for (int i = 0; i < bstore.Length; i++)
						bstore[i] = (sbyte) System.Convert.ToInt32(values[i], 16);
				}
			}
			else
			{
				sbyte[] temp = SupportClass.ToSByteArray(SupportClass.ToByteArray(decode));
				// Each byte takes two characters. Shorter text fills only the leading bytes, and
				// the remaining bytes keep their old values.
				int length = temp.Length / 2;
				sbyte[] dest = bstore;
				length = System.Math.Min(length, dest.Length);
				try
				{
					for (int i = 0; i < length; i++)
						dest[i] = (sbyte) ((getDec(temp[2 * i]) << 4) + getDec(temp[2 * i + 1]));
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		private int getDec(sbyte v)
		{
			// Only '0'..'9' and 'A'..'F' map to 0..15; for example, 'a' gives 42.
			return ((v >= '0' && v <= '9')?v - '0':10 + v - 'A');
		}
		private sbyte getHex(int hex)
		{
			// 0..9 map to '0'..'9', and 10..15 map to 'A'..'F'.
			return (sbyte) ((hex < 10)?hex + '0':hex - 10 + 'A');
		}
		
		public virtual void  unlockStore()
		{
			// Locking on this makes loading and saving take turns.
			lock (this)
			{
				if (ptyProperty != null)
				{
					System.String temp = ptyProperty.Value;
					System.String tempFile = projectPath + "/" + temp;
					if (System.IO.File.Exists(tempFile))
					{
						// Load Memory File
						System.String data = System.IO.File.ReadAllText(tempFile);
						decode(data);
					}
					else
					{
						// With no such file, the property value itself is decoded as the memory
						// contents.
						decode(temp);
					}
				}
			}
		}
		
		public virtual void  lockStore()
		{
			lock (this)
			{
				if (ptyProperty != null)
				{
					System.String temp = ptyProperty.Value;
					System.String tempFile = projectPath + "/" + temp;
					if (System.IO.File.Exists(tempFile))
					{
						// Store Memory File
						System.IO.File.WriteAllText(tempFile, ToString());
					}
					else
					{
						// Storing the hex in the property lets the next unlockStore read it back
						// from the same place.
						ptyProperty.Value = ToString();
					}
				}
			}
		}
	}
}
