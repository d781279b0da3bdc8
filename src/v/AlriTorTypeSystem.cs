/*
 * Holds the CLR Type objects for Java-style primitive types and their one-dimensional arrays. The
 * static constructor fills them once by calling GetType on sample values and arrays, and the
 * properties only return the cached types. The byte types use sbyte, which is signed from -128 to
 * 127. TypeFloat and TypeSingle return the same float types, and TypeDouble and TypeDoubleArray
 * return double and double[].
 */
namespace v
{

using System;
using System.Runtime.InteropServices;
	[ComVisible(true)]
	public class AlriTorTypeSystem
	{

		// Unified Type Lookup
		private static Type _typeByte;
		private static Type _typeByteArray;
		private static Type _typeChar;
		private static Type _typeCharArray;
		private static Type _typeInt;
		private static Type _typeIntArray;
		private static Type _typeLong;
		private static Type _typeLongArray;
		private static Type _typeDouble;
		private static Type _typeDoubleArray;
		private static Type _typeFloat;
		private static Type _typeFloatArray;
		private static Type _typeBool;
		private static Type _typeBoolArray;
		/// <summary>
		/// Runs once, before any property is first read, so every property returns a filled Type.
		/// </summary>
		static AlriTorTypeSystem()
		{
			// sbyte rather than byte, so TypeByteArray is sbyte[] and its values are signed.
			_typeByteArray = (new sbyte[0].GetType());
			_typeIntArray = (new int[0].GetType());
			_typeLongArray = (new long[0].GetType());
			_typeCharArray = (new char[0].GetType());
			_typeDoubleArray = (new double[0].GetType());
			_typeFloatArray = (new float[0].GetType());
			_typeBoolArray = (new bool[0].GetType());
			sbyte aByte = 0;
			_typeByte = aByte.GetType();
			char aChar = '0';
			_typeChar = aChar.GetType();
			int anInt = 0;
			_typeInt = anInt.GetType();
			long aLong = 0L;
			_typeLong = aLong.GetType();
			double aDouble = 0.0;
			_typeDouble = aDouble.GetType();
			float aFloat = 0.0f;
			_typeFloat = aFloat.GetType();
			bool aBool = true;
			_typeBool = aBool.GetType();
		}

		public static Type TypeBool // 'boolean'
		{
			get
			{
				return _typeBool;
			}
		}

		public static Type TypeBoolArray // 'boolean[']
		{
			get
			{
				return _typeBoolArray;
			}
		}

		public static Type TypeByte
		{
			get
			{
				return _typeByte;
			}
		}

		public static Type TypeByteArray // 'byte[']
		{
			get
			{
				return _typeByteArray;
			}
		}

		public static Type TypeChar
		{
			get
			{
				return _typeChar;
			}
		}

		public static Type TypeCharArray // 'char[']
		{
			get
			{
				return _typeCharArray;
			}
		}

		public static Type TypeInt
		{
			get
			{
				return _typeInt;
			}
		}

		public static Type TypeIntArray // 'int[']
		{
			get
			{
				return _typeIntArray;
			}
		}

		public static Type TypeLong
		{
			get
			{
				return _typeLong;
			}
		}

		public static Type TypeLongArray // 'long[']
		{
			get
			{
				return _typeLongArray;
			}
		}

		/// <summary>
		/// Shares its field with TypeFloat, so both names return the same float type.
		/// </summary>
		public static Type TypeSingle
		{
			get
			{
				return _typeFloat;
			}
		}

		public static Type TypeSingleArray // 'float[']
		{
			get
			{
				return _typeFloatArray;
			}
		}

		public static Type TypeFloat
		{
			get
			{
				return _typeFloat;
			}
		}

		public static Type TypeFloatArray // 'float[']
		{
			get
			{
				return _typeFloatArray;
			}
		}

		/// <summary>
		/// Returns the type of double.
		/// </summary>
		public static Type TypeDouble // 'float'
		{
			get
			{
				return _typeDouble;
			}
		}

		public static Type TypeDoubleArray // 'float[']
		{
			get
			{
				return _typeDoubleArray;
			}
		}
	}

}
