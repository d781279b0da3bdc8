using System;
using System.IO;
using System.Threading;

/// <summary>
/// Helpers that the code translated from Java calls: byte, sbyte and char array conversions,
/// stream reads into sbyte buffers, and a Java-style thread.
/// </summary>
public class SupportClass
{
	/// <summary>Each sbyte as the byte of the same bits.</summary>
	public static byte[] ToByteArray(sbyte[] sbyteArray)
	{
		if (sbyteArray == null) return null;
		byte[] result = new byte[sbyteArray.Length];
		Buffer.BlockCopy(sbyteArray, 0, result, 0, sbyteArray.Length);
		return result;
	}

	/// <summary>Each character as one byte (its low eight bits).</summary>
	public static byte[] ToByteArray(string text)
	{
		byte[] result = new byte[text.Length];
		for (int i = 0; i < text.Length; i++)
			result[i] = (byte)text[i];
		return result;
	}

	/// <summary>Each byte as the sbyte of the same bits.</summary>
	public static sbyte[] ToSByteArray(byte[] byteArray)
	{
		if (byteArray == null) return null;
		sbyte[] result = new sbyte[byteArray.Length];
		Buffer.BlockCopy(byteArray, 0, result, 0, byteArray.Length);
		return result;
	}

	/// <summary>Each byte as the character of that code.</summary>
	public static char[] ToCharArray(byte[] byteArray)
	{
		char[] result = new char[byteArray.Length];
		for (int i = 0; i < byteArray.Length; i++)
			result[i] = (char)byteArray[i];
		return result;
	}

	public static char[] ToCharArray(sbyte[] sbyteArray)
	{
		return ToCharArray(ToByteArray(sbyteArray));
	}

	/// <summary>
	/// Reads up to count bytes into target from start, as Java's InputStream.read does:
	/// the number read, or -1 at the end of the stream.
	/// </summary>
	public static int ReadInput(Stream sourceStream, sbyte[] target, int start, int count)
	{
		if (target.Length == 0) return 0;
		byte[] receiver = new byte[target.Length];
		int bytesRead = sourceStream.Read(receiver, start, count);
		if (bytesRead == 0) return -1;
		for (int i = start; i < start + bytesRead; i++)
			target[i] = (sbyte)receiver[i];
		return bytesRead;
	}

	/// <summary>Opens a file for writing, at its end when append is set.</summary>
	public static FileStream GetFileStream(string path, bool append)
	{
		return new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
	}

	/// <summary>
	/// A thread in the style of java.lang.Thread: subclasses override Run, callers call Start.
	/// </summary>
	public class ThreadClass
	{
		private Thread threadField;

		public ThreadClass()
		{
			threadField = new Thread(new ThreadStart(Run));
			threadField.IsBackground = true;
		}

		public virtual void Run()
		{
		}

		public virtual void Start()
		{
			threadField.Start();
		}
	}
}
