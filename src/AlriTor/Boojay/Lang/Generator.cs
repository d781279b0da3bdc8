/*
 * Abstract enumerable base for generators; it adds only an empty constructor.
 */
using System.Runtime.CompilerServices;

namespace AlriTor.Boojay.Lang
{
	public abstract class Generator : Enumerable
	{	
		public Generator()
		{
		}
	}
}
