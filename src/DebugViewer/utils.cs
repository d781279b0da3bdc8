/*
 * Static helpers: one loads a bitmap from a resource embedded in this assembly, and one splits a
 * string at commas.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace DebugViewer
{
    [StandardModule()]
	sealed class utils
	{
        //some util functions that do some common tasks

         //Returns a bitmap from an embedded file.
        public static Bitmap getEmbeddedBitmap(string name)
        {
            Stream str = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);            
            return new Bitmap(str);
        }

		/// <summary>
		/// Only text followed by a comma becomes an item: "a,b,c" yields "a" and "b", "a,,b" yields
		/// "a" and an empty string, and an empty input yields an empty collection.
		/// </summary>
		public static Collection parseCSV(string csv)
		{
			Collection items = new Collection();
			int start = 0;
			int j = checked(csv.Length - 1);
			int i = 0;
			while (i <= j) {
				if (Operators.CompareString(Conversions.ToString(csv[i]), ",", false) == 0) {
					items.Add(csv.Substring(start, checked(i - start)), null, null, null);
					start = checked(i + 1);
				}
				i = checked(i + 1);
			}
			return items;
		}
    }
}
