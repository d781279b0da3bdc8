/*
 * Base for the runtime's enumerables, each of which hands out an Enumerator cursor from
 * GetEnumerator.
 */
using System.Runtime.CompilerServices;

namespace AlriTor.Boojay.Lang
{
	public abstract class Enumerable
	{	
		public abstract Enumerator GetEnumerator();
	}
}
