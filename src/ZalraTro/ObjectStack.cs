using System;

namespace ZalraTro
{
	/// <summary>
	/// Array-backed stack that doubles its capacity when full. It does not check pop or peek on
	/// empty, and that fails with an index error.
	/// </summary>
	public class ObjectStack
	{

        private object[] myStack; // Array of Objects
        private int mySize;       // number of elements initialized in above array
        private int myPointer;     // where to put a pushed item, and retrieve a popped item

        /// <summary>
        /// The index is raw into the backing array, so slots at or beyond the pointer can hold
        /// stale or null entries.
        /// </summary>
        public object PeekAt(int index)
        {
            return myStack[index];
        }

		public int size
		{
			get
			{
				return mySize;
			}
		}

		public void push(object o)
		{
			// The array always has mySize+1 slots, so writing at myPointer == mySize is in range.
			// Resizing only after that write keeps the spare slot available.
			myStack[myPointer] = o;
			if (myPointer == mySize)
			{ // resize stack
				mySize = mySize * 2;
                Array.Resize(ref myStack,mySize + 1);
			}
			myPointer = myPointer + 1;
		}

		public object pop()
		{
			myPointer = myPointer - 1;
			return myStack[myPointer];
		}

		public object peek()
		{
			return myStack[myPointer - 1];
		}

		private void Class_Initialize_Renamed()
		{
			mySize = 10;
			myPointer = 0;
            myStack = new object[mySize + 1];
		}

		public ObjectStack() : base()
		{
			Class_Initialize_Renamed();
		}
	}
}
