namespace lornedex.literals
{
	/// <summary>
	/// This implementation of <code>List</code> has undefined semantics. It implements the right methods for
	/// the various pre and post-processors so as to allow JLang to compile programs that contain lists. The
	/// compiler rewrites the class to an unordered array, then produces methods that insert elements 
	/// and calculate count state on local variables. These will work identically to the real implementation.
	/// Circumstances when it does not: when testing for class types or reflection.
	/// </summary> 
	public class List
	{
		public List( ){
		}

		public List(int size){
		}

		public int Count{
			get{ return 0; }
		}

		public bool Add(object e){
			return false;
		}

		public bool Remove(object e){
			return false;
		}

		public bool RemoveAt(int index){
			return false;
		}

		public void Clear(){
		}

		public bool Insert(int index, object element){
			return false;
		}
		
		public string ToString() {
			return null;
		}

		public bool Equals(object o) {
			return false;
		}
	}

}
