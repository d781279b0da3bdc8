/*
 * Carries a thrown Java object and reports that object's class name as the Java exception name.
 */
namespace v.exceptions
{
using System.Runtime.InteropServices;
	[ComVisible(true)]
	public class ThrownException : LornedexException
	{
		private ClassInstance thrownClass;

		public ThrownException(ClassInstance thrownClass)
		{
			this.thrownClass = thrownClass;
		}

		public override string getJavaException()
		{
			return thrownClass.className;
		}
	}

}
