/*
 * Builds one SourceLineAssert per program counter and implements single-line stepping through
 * state shared on the model. StepLine sets a flag, and the first line assert evaluated afterwards
 * records itself in haltedOn, clears the flag and reports true.
 */
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections;
using System.Collections.Generic;

namespace belnonor.componentImpl.PICMICROS.Asserts
{
	public class SourceLineModel
	{
		private IList<IDebugAssert> theSourceLines;

		protected bool steppingLine = false;

		protected SourceLineAssert haltedOn = null;

		public SourceLineModel(int[] pcs)
		{
			theSourceLines = new List<IDebugAssert>();
			checked
			{
				foreach (int pc in pcs)
				{
					SourceLines.Add(new SourceLineAssert(this, pc));
				}
			}
		}

		public void StepLine()
		{
			steppingLine = true;
		}

		public IList<IDebugAssert> SourceLines
		{
			get
			{
				return theSourceLines;
			}
		}

		public Collection getAsserts()
		{
			Collection asserts = new Collection();
			foreach (IDebugAssert sourceLine in theSourceLines)
			{
				asserts.Add(sourceLine);
			}
			return asserts;
		}

		public class SourceLineAssert : BaseAssert
		{
			private SourceLineModel parent;

			public SourceLineAssert(SourceLineModel parent, int pc) : base(pc)
			{
				this.parent = parent;
			}

			public override bool assert_(IDebugee debugee)
			{
				bool stepping = parent.steppingLine;
				checked
				{
					if (stepping)
					{
						// Re-evaluating the line it just halted on while stepping clears haltedOn
						// and returns false, leaving the flag set, so the step halts on the next
						// line instead.
						if ((object)parent.haltedOn == (object)this)
						{
							parent.haltedOn = null;
							return false;
						}
						parent.haltedOn = this;
						parent.steppingLine = false;
						// The chained result is discarded; a step halt returns true either way.
						base.assert_(debugee);
						return true;
					}
				}
				return base.assert_(debugee);
			}
		}
	}
}
