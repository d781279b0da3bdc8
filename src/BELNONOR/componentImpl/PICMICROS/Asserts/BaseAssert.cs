/*
 * Holds an assertion tied to a program counter address, with further assertions chained in a
 * singly linked list. addChild appends at the tail, clear unlinks the whole chain recursively, and
 * assert_ delegates down the chain.
 */
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace belnonor.componentImpl.PICMICROS.Asserts
{
	public class BaseAssert : IDebugAssert
	{
		private int pc_;

		private IDebugAssert child;

		private string value_;

		private string name_;

		public BaseAssert(int pc)
		{
			pc_ = pc;
		}

		public virtual bool assert_(IDebugee debugee)
		{
			// With no child the result is false, so an assert with nothing chained never fires.
			bool hasChild = child != null;
			return hasChild && child.assert_(debugee);
		}

		public int address()
		{
			return pc_;
		}

		public string name()
		{
			return name_;
		}

		public void addChild(IDebugAssert child)
		{
			if (this.child == null)
			{
				this.child = child;
			}
			else
			{
				this.child.addChild(child);
			}
		}

		public void clear()
		{
			if (child != null)
			{
				child.clear();
			}
			child = null;
		}

		public string Value
		{
			get
			{
				return value_;
			}
			set
			{
				value_ = value;
			}
		}
	}
}
