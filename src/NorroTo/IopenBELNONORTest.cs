/*
 * Declares a COM-visible interface whose single method takes this interface's type by reference.
 */
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NorroTo;
namespace  NorroTo
{
	[ComVisible(true)]
	public interface IopenBELNONORTest
	{
		void  IopenBELNONORTest(ref IopenBELNONORTest t);
	}
}
