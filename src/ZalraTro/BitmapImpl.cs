/*
 * Wraps a System.Drawing bitmap and a brush behind the platform's IBitmap and IBrush interfaces. A
 * bitmap gets its image either from the Bitmap constructor or from a base64 string given to
 * createB64Image. Either way it stores a base64 SHA-1 digest as its HashCode, using a single
 * hasher shared by every instance. Colours passed in through IColor must be ColorImpl instances,
 * because their underlying Color is read by casting.
 */
using System;


using System.Drawing;
using System.Drawing.Imaging;

using System.Security.Cryptography;

using com.solvaria.interfaces;



namespace ZalraTro
{
	namespace Platform
	{
        public class BitmapImpl : IBitmap
		{
			/// <summary>
			/// Static, so every BitmapImpl computes its hash with this one instance.
			/// </summary>
			private static SHA1CryptoServiceProvider _sha1 = new SHA1CryptoServiceProvider();
			private String _hashCode;
			private Bitmap _bitmap;
			public BitmapImpl()
			{
			}

			/// <summary>
			/// Hashes the PNG encoding of the bitmap, so the digest describes the pixels rather
			/// than whatever format the bitmap was loaded from.
			/// </summary>
			public BitmapImpl(Bitmap bmp)
			{
				_bitmap = bmp;
				System.IO.MemoryStream stream = new System.IO.MemoryStream();
				bmp.Save(stream,ImageFormat.Png);
                byte[] data = stream.ToArray();
				CalculateHash(data);
			}


            /// <summary>
            /// Any failure is swallowed. If decoding fails, the previous bitmap and hash stay as
            /// they were. The hash is taken over the decoded input bytes as given, not over a PNG
            /// re-encoding.
            /// </summary>
            public void createB64Image(string b64)
            {
                try
                {
                    byte[] data = Convert.FromBase64String(b64);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
                    // The bitmap is copied from one built on the stream, so the stream can then be disposed.
                    using (Bitmap decoded = new Bitmap(ms))
                    {
                        _bitmap = new Bitmap(decoded);
                    }
                    CalculateHash(data);
                    ms.Dispose();
                }
                catch (Exception)
                {
                    
                }

            }

			private void CalculateHash(byte[] pixels)
			{
				_hashCode = Convert.ToBase64String(_sha1.ComputeHash(pixels));
			}


			/// <summary>
			/// Null after the parameterless constructor until createB64Image succeeds; the
			/// interface members below need it set.
			/// </summary>
			public Bitmap Bitmap
			{
				get { return _bitmap; }
			}


			void IBitmap.Dispose()
			{
				_bitmap.Dispose();
			}

			int IBitmap.Height
			{
				get { return _bitmap.Height; }
			}

			int IBitmap.Width
			{
				get { return _bitmap.Width; }
			}

			void IBitmap.MakeTransparent(IColor color)
			{
				_bitmap.MakeTransparent(((ColorImpl)color)._Color);
			}

            public bool IsClippedElipse { get;set; }
			

            /// <summary>
            /// Produces the same PNG base64 form that createB64Image accepts.
            /// </summary>
            public String ToBinary64()
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                _bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }

			String IBitmap.HashCode
			{
				get { return _hashCode; }
			}

			public void Update(IBitmap up)
			{
			}

			void IBitmap.SetPixel(int x,int y,IColor color)
			{
				_bitmap.SetPixel(x,y,((ColorImpl)color)._Color);
			}

			IColor IBitmap.GetPixel(int x,int y)
			{
				return new ColorImpl(_bitmap.GetPixel(x,y));
			}
			
		}

		public class BrushImpl : IBrush
		{
			private Brush _brush;
			private bool disposable;
			private IColor _color;
			/// <summary>
			/// When disposable is false, IBrush.Dispose leaves the given brush alone, so a caller
			/// can share a brush it still owns.
			/// </summary>
			public BrushImpl(Brush b,bool disposable)
			{
				_brush=b;
				this.disposable=disposable;
			}
			/// <summary>
			/// This constructor and the other one leave _color null, so the Color getter returns
			/// null until Color is assigned.
			/// </summary>
			public BrushImpl(IColor c)
			{
				_brush=new SolidBrush(((ColorImpl)c)._Color);	
				disposable=true;
			}

            public void Parse(String color)
            {
                Color = ColorImpl.parseRGB(color);
            }
            /// <summary>
            /// Assigning a colour replaces _brush with a new SolidBrush of that colour.
            /// </summary>
            public IColor Color
            {
                get { return _color; }
                set
                {
                    _color = value;
                    _brush = new SolidBrush(((ColorImpl)_color)._Color);
                }
            }

			public Brush Brush
			{
				get { return _brush; }
			}

			void IBrush.Dispose()
			{
				if(disposable)
					_brush.Dispose();
			}		
		}
	}
}
