/*
 * Provides bit helpers: BitField reads, sets, clears and toggles single bits of bytes and ints,
 * and OpCode.Extract packs the bits selected by a mask into the low end of the result. ByteIndexer
 * exposes a byte's bits read-only by index.
 */
namespace garvalin
{
	public struct BitField
	{
		public static bool Get(byte x, int pos)
		{
			return (x & (1 << pos)) > 0;
		}
		public static bool Get(int x, int pos)
		{
			return (x & (1 << pos)) > 0;
		}
		public static bool Get(ushort x, int pos)
		{
			return (x & (1 << pos)) > 0;
		}
		public static bool Get(uint x, int pos)
		{
			return (x & (1 << pos)) > 0;
		}

		public static void Set(ref byte x, int pos, bool value)
		{
			if (value)
				x |= (byte)((byte)1 << pos);
			else
				x &= (byte)~((byte)1 << pos);
		}
		public static void Set(ref int x, int pos, bool value)
		{
			if (value)
				x |= (1 << pos);
			else
				x &= ~(1 << pos);
		}

		public static void Set(ref byte x, int pos)
		{
			x |= (byte)(1 << pos);
		}

		public static void Clear(ref byte x, int pos)
		{
			x &= (byte)~(1 << pos);
		}

		public static void Set(ref int x, int pos)
		{
			x |= (1 << pos);
		}

		public static void Clear(ref int x, int pos)
		{
			x &= ~(1 << pos);
		}

		/// <summary>
		/// Flips the bit by reading it first, which matches XOR with 1 &lt;&lt; pos.
		/// </summary>
		public static void Toggle(ref byte x, int pos)
		{
			if (Get(x, pos))
				Clear(ref x, pos);
			else
				Set(ref x, pos);
		}

		public static void Toggle(ref int x, int pos)
		{
			if (Get(x, pos))
				Clear(ref x, pos);
			else
				Set(ref x, pos);
		}
	}

	public class OpCode
	{
		/// <summary>
		/// Scans from bit 0 upward and moves each masked bit to the next free low position, so gaps
		/// in the mask close up. Value 0xB6 with mask 0xF0 takes bits 4–7 (1, 1, 0, 1) and returns
		/// 0b1011 = 11.
		/// </summary>
		public static ushort Extract(ushort value, ushort mask)
		{
			ushort extracted = 0;
			int index_max = 0;
			for (int i = 0; i < 16; i++)
			{
				if (BitField.Get(mask, i))
				{
					if (BitField.Get(value, i))
						extracted |= (ushort)(1 << index_max);
					index_max++;
				}
			}
			return extracted;
		}
		public static uint Extract(uint value, uint mask)
		{
			uint extracted = 0;
			int index_max = 0;
			for (int i = 0; i < 32; i++)
			{
				if (BitField.Get(mask, i))
				{
					if (BitField.Get(value, i))
						extracted |= (1u << index_max);
					index_max++;
				}
			}
			return extracted;
		}
	}

	public struct ByteIndexer
	{
		public byte content { get; set; }

		/// <summary>
		/// Only a getter exists; because content is a byte, indexes 8 through 31 always read false.
		/// </summary>
		public bool this[int index]
		{
			get { return (content & (1 << index)) > 0; }
		}
	}
}
