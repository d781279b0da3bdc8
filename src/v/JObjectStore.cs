/*
 * Hands out integer handles for objects so COM callers can refer to them by number; addObject
 * stores one under a new key, getObject returns it, and remove drops it.
 */
namespace v
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class JObjectStore
	{
		private System.Collections.Generic.Dictionary<int, object> myStore = new System.Collections.Generic.Dictionary<int, object>();
		private int myLastKey = 0;
		private int Key
		{
			get
			{
				// The first key is 1, and keys are not reused after remove.
				myLastKey = (myLastKey + 1);
				return myLastKey;
			}
		}
		public virtual int addObject(object o)
		{
			if ((o == null))
			{
				// -1 stands for null, and getObject turns -1 back into null.
				return -1;
			}
			else
			{
				int key = this.Key;
				this.myStore[key] = o;
				return key;
			}
		}
		public virtual object getObject(int i)
		{
			if ((i == (-1)))
			{
				return null;
			}
			else
			{
					// A key that was never issued or was already removed throws
					// KeyNotFoundException.
					return myStore[i];
			}
		}

		public virtual void remove(int i)
		{
			myStore.Remove(i);
		}

	}
}
