/*
 * Presents a target's runtime state for a debug viewer and replays stack-depth checks against a
 * shadow record of its operand stack. Display properties read bytes through the debugee's getRAM
 * at addresses taken from the constants built from the symbol table. They format the two banked
 * operand stacks and a 128-slot queue as "[count] v,v," strings. Each StackDepthCheck, made from a
 * STACKCHECK entry, plays its encoded push and pop steps onto the current StackFrame's trace when
 * assert_ runs, and its clear empties that trace. PushFrame and PopFrame swap the current frame
 * with a stack of saved ones, and checks act on whichever frame is current when they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;
using DebugViewer;

namespace DebugViewer.AssertModels
{
    public class LornedexRuntimeModel : AssertModel
	{
		Collection RuntimeConditions;

		private List<IDebugAssert> myAsserts;

		String currentStackDepth;

		/// <summary>
		/// Frames saved by PushFrame, newest on top; PopFrame makes the top one current again.
		/// </summary>
		private Stack<StackFrame> theFrameStack;

		/// <summary>
		/// The frame whose trace StackDepthCheck updates; it is replaced by a fresh frame on every
		/// push.
		/// </summary>
		private StackFrame theCurrentFrame;

		LornedexModelView viewer;

		LornedexConstants constants;

		IDebugee debugee;

		public LornedexRuntimeModel(IDebugee debugee, Collection asserts, Hashtable sym)
		{
			this.debugee = debugee;
			constants = new LornedexConstants(sym);
			theFrameStack = new Stack<StackFrame>();
			theCurrentFrame = new StackFrame(viewer);
			myAsserts = new List<IDebugAssert>();
			if (asserts != null)
			{
				// Only STACKCHECK entries become checks of this model; ASSERT and UNITTEST are the
				// unit-test model's.
				foreach (IDebugAssert debugAssert in asserts)
				{
					if (debugAssert.name() == "STACKCHECK")
						myAsserts.Add(new StackDepthCheck(this, debugAssert.address(), debugAssert.Value));
				}
			}
		}

		public int CurrentFramePage
		{
			get
			{
				// Only the lowest bit is kept, so the result is 0 or 1 and selects which operand
				// stack bank is live.
				return debugee.getRAM(constants.FRAME_THE_CURRENT_PAGE) & 0x1;
			}
		}

		/// <summary>
		/// Formats the cells from _base + 1 through pointer as "[n] " followed by each byte and a
		/// comma, with a leading "*" when current or a space otherwise. For example, _base 100 and
		/// pointer 103 give "*[3] " plus RAM[101], RAM[102] and RAM[103]. A pointer at or below
		/// _base prints only the count, with no cells.
		/// </summary>
		private String createStack(int _base, int pointer, bool isCurrent)
		{
			int n = pointer - _base;
			_base = _base + 1;
			String frame = "[" + Convert.ToString(n) + "] ";
			if (isCurrent)
				frame = "*" + frame;
			else
				frame = " " + frame;

			n = n - 1;

			for (int i = 0; i <= n; i++)
			{
				frame = frame + Convert.ToString(debugee.getRAM(_base)) + ",";
				_base = _base + 1;
			}

			return frame;
		}

		public int CurrentBank
		{
			get
			{
				return debugee.getRAM(0x0FE0);
			}
		}

		public String FrameOperandStack0
		{
			get
			{
				int _base = constants.operandStackPointerBAK0;

				String frame;
				if (CurrentFramePage == 0)
				{
					// The live bank's pointer is a 16-bit value stored low byte first at
					// operandStackPointerBank0 and the next address; bytes 0x34 and 0x12 give
					// 0x1234.
					frame = createStack(_base,
									  debugee.getRAM(constants.operandStackPointerBank0) + (debugee.getRAM(constants.operandStackPointerBank0 + 1) << 8), true);
				}
				else
				{
					// For the inactive bank, the pointer is the single byte stored at _base
					// itself.
					frame = createStack(_base,
					debugee.getRAM(_base), false);
				}
				return frame;
			}
		}

		public String FrameOperandStack1
		{
			get
			{
				int _base = constants.operandStackPointerBAK1;

				String frame;
				if (CurrentFramePage == 1)
				{
					frame = createStack(_base,
									  debugee.getRAM(constants.operandStackPointerBank1) + (debugee.getRAM(constants.operandStackPointerBank1 + 1) << 8), true);
				}
				else
				{
					// Here the saved byte is offset by 0x100 before use, unlike the inactive case
					// of FrameOperandStack0.
					frame = createStack(_base,
					0x100 + debugee.getRAM(_base), false);
				}

				return frame;
			}
		}

		public String APTQueue
		{
			get
			{
				int _base = constants.APTFIFO_STACK0;

				int pointer = debugee.getRAM(constants.APTFIFOGetPointer);

				// Put minus get, wrapped by 128 when negative, counts the queued entries in a
				// 128-slot ring; get 120 and put 5 give -115 + 128 = 13.
				int n = debugee.getRAM(constants.APTFIFOPutPointer) - pointer;
				if (n < 0)
					n = n + 128;
				String frame = "[" + Convert.ToString(n) + "] ";

				n = n - 1;

				for (int i = 0; i <= n; i++)
				{
					// Masking with 127 wraps the slot index, so the example reads slots 120 to 127
					// and then 0 to 4.
					frame = frame + Convert.ToString(debugee.getRAM(((pointer) & 127) + _base)) + ",";
					pointer = pointer + 1;
				}

				return frame;
			}
		}

		public StackFrame CurrentFrame
		{
			get
			{
				return theCurrentFrame;
			}
		}


		public List<IDebugAssert> getAsserts()
		{
			return myAsserts;
		}

		/// <summary>
		/// Saves frameBytes on the current frame and pushes it, then starts a fresh frame with an
		/// empty trace and no bytes until it is itself pushed.
		/// </summary>
		public StackFrame PushFrame(int[] frameBytes)
		{
			theCurrentFrame.setFrameBytes(frameBytes);
			theFrameStack.Push(theCurrentFrame);

			theCurrentFrame = new StackFrame(viewer);
			return theCurrentFrame;
		}

		public int[] peekFrameBytes()
		{
			return theCurrentFrame.getFrameBytes();
		}

		/// <summary>
		/// Discards the current frame and its trace and resumes the last pushed one;
		/// Stack&lt;T&gt;.Pop throws InvalidOperationException when nothing was pushed.
		/// </summary>
		public StackFrame PopFrame()
		{
			theCurrentFrame = theFrameStack.Pop();
			return theCurrentFrame;
		}

		#region LornedexRuntimeCondition
		/// <summary>
		/// Runs the condition's pre or post step, chosen at construction, then passes control down
		/// the chain of children.
		/// </summary>
		public class PrePostCondition : IDebugAssert
		{
			private int pc_;
			private IDebugAssert child;
			private String name_;
			private string value_;
			private LornedexRuntimeCondition condition;
			private bool pre;

			public PrePostCondition(int pc, LornedexRuntimeCondition condition, bool pre)
			{
				name_ = "RUNTIMECONDITION";
				pc_ = pc;
				this.condition = condition;
				this.pre = pre;
			}

			public int address()
			{
				return pc_;
			}

			public bool assert_(IDebugee debugee)
			{
				if (pre)
				{
					condition.preCondition(debugee);
				}
				else
				{
					condition.postCondition(debugee);
				}

				// The chain's result is whatever its last link returns; a link of these classes
				// with no child returns false.
				if (child != null)
				{
					return child.assert_(debugee);
				}
				return false;
			}

			public String name()
			{
				return name_;
			}

			/// <summary>
			/// Appends to the tail of the chain, so the links run in the order they were added.
			/// </summary>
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
					child.clear();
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
		#endregion
		#region RuntimeCheck
		public class StackDepthCheck : IDebugAssert
		{
			private int pc_;
			private IDebugAssert child;
			private String name_;
			private int stackTrace;
			private LornedexRuntimeModel parent_;

			public StackDepthCheck(LornedexRuntimeModel parent, int pc, string value)
			{
				name_ = "STACKCHECK";
				parent_ = parent;
				pc_ = pc;
				// Drops the low three bits of value, then reverses the order of the remaining
				// 2-bit groups. This lets assert_ read the low pair first and still apply the
				// steps from the original's most significant pair down. For example, "56" gives 7,
				// which is the groups 1 then 3, and is stored as 13.
				int n = Convert.ToInt32(value) >> 3;
				int stack = 0;
				while (n != 0)
				{
					stack = stack << 2;
					int bit = (n & 3);
					if (bit == 1)
					{
						stack = stack|1;
					}
					else if (bit == 2)
					{
						stack = stack|2;
					}
					else if (bit == 3)
					{
						stack = stack|3;
					}
					n = n >> 2;
				}
				stackTrace = stack;
			}

			public int address()
			{
				return pc_;
			}

			/// <summary>
			/// Each 2-bit group is one step on the current frame's trace: 1 pushes a reference, 2
			/// pushes a literal, 3 pops, and 0 does nothing. A stackTrace of 13 pushes a reference
			/// and then pops.
			/// </summary>
			public bool assert_(IDebugee debugee)
			{
				StackFrame frame = parent_.CurrentFrame;
				int n = stackTrace;
				while ((n&(~0)) != 0)
				{
					int cell = (n & 3);
					switch (cell)
					{
						case 1:
							frame.tracePushRef();
							break;
						case 2:
							frame.tracePushLit();
							break;
						case 3:
							frame.tracePop();
							break;
						default:
							break;
					}
					n = n >> 2;
				}
				if (child != null)
				{
					return child.assert_(debugee);
				}
				return false;
			}

			public String name()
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
				// Empties the current frame's trace before clearing the chain, so replayed steps
				// start again from depth zero.
				StackFrame frame = parent_.CurrentFrame;
				if (frame != null)
				{
					frame.clearTrace();
				}
				if (child != null)
				{
					child.clear();
				}
				child = null;
			}

			/// <summary>
			/// Always reports "0" and ignores assignments; the encoded steps are held only in
			/// stackTrace.
			/// </summary>
			public String Value
			{
				get
				{
					return Convert.ToString(0);
				}
				set
				{
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Holds a frame's saved bytes plus a shadow trace of its operand stack, where each entry is
	/// REF (one cell) or LIT (two cells).
	/// </summary>
	public class StackFrame
	{
		int[] myFrame;
		const int REF_SIZE = 1;
		const int LIT_SIZE = 2;
		
		private const int REF = 1;
		private const int LIT = 2;

		int[] myStackTrace;

		int myStackPointer;
		int mySize;

		LornedexModelView viewer;

		public StackFrame(LornedexModelView viewer)
		{
			// The trace holds at most 51 entries; a push beyond that throws
			// IndexOutOfRangeException.
			myStackTrace = new int[51];
			this.viewer = viewer;
		}
		public String getTraceBitVectorString()
		{
			String trace = "{";
			for (long i = 0; i <= (long)(myStackPointer - 1); i++)
			{
				if (myStackTrace[(int)i] == REF)
				{
					trace = trace + "REF,";
				}
				else
				{
					trace = trace + "LIT,LIT,";
				}
			}
			trace = trace + "}";
			return trace;
		}
		/// <summary>
		/// Builds a bit pattern from bottom to top, where REF appends 1 and LIT appends 00. The
		/// trace REF, LIT, REF gives 1, 100, 1001 = 9, and getSize for the same trace gives 4.
		/// </summary>
		public long getTraceBitVector()
		{
			long vector = 0;
			for (long i = 0; i <= (long)(myStackPointer - 1); i++)
			{
				if (myStackTrace[(int)i] == REF)
				{
					vector = vector * 2 + 1;
				}
				else
				{
					vector = vector * 4;
				}
			}

			return vector;
		}

		public bool peekNthIsObject(long offset)
		{
			// Offset 0 is the top entry; offsets below zero or past the bottom report false.
			long i = myStackPointer - 1 - offset;
			if (i >= 0 && offset >= 0)
			{
				return (myStackTrace[(int)i] == REF);
			}
			else return false;
		}

		public long getSize()
		{
			long size = 0;
			for (long i = 0; i <= (long)(myStackPointer - 1); i++)
			{
				if (myStackTrace[(int)i] == REF)
				{
					size = size + 1;
				}
				else
				{
					size = size + 2;
				}
			}

			return size;
		}

		public void clearTrace()
		{
			myStackPointer = 0;
		}

		public void tracePushRef()
		{
			myStackTrace[myStackPointer] = REF;
			myStackPointer = myStackPointer + 1;
		}

		public void tracePushLit()
		{
			myStackTrace[myStackPointer] = LIT;
			myStackPointer = myStackPointer + 1;
		}

		public void tracePop()
		{
			if (myStackPointer == 0)
			{
				throw new Exception("Debug StackFrame Trace Underflow");
			}
			myStackPointer = myStackPointer - 1;
		}

		public int[] getFrameBytes()
		{
			return myFrame;
		}

		public void setFrameBytes(int[] frameBytes)
		{
			myFrame = frameBytes;
		}

		/// <summary>
		/// Compares only as many entries as bytes holds, so extra saved bytes are ignored and an
		/// empty array always matches. Information.UBound returns -1 for an empty array.
		/// </summary>
		public bool isIdentical(long[] bytes)
		{
			for (long i = 0; i <= Information.UBound(bytes); i++)
			{
				if (bytes[(int)i] != myFrame[(int)i]) return false;
			}
			return true;
		}
	}
}
