using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public partial class jarFolder
	{
		private string myName;
		private Collection mySubFolders;
		private object myParent;
		private Collection myFiles;
		
		
		public jarFolder ()
		{
			mySubFolders = new Collection ();
			myFiles = new Collection ();
		}
		
		
		private bool FolderExists (ref string name)
		{
			return mySubFolders.Contains (name);
		}

		private object getSubFolder (ref string name)
		{
			object result;
			// An existing subfolder is reused, so paths sharing a prefix end up under one folder
			// object.
			if (FolderExists (ref name)) {
				result = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue (mySubFolders[name]);
				return result;
			}
			result = new jarFolder ();
			mySubFolders.Add (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue (result), name, null, null);
			return result;
		}


		private bool isAVBBFile (ref object filename)
		{
			// Only the last nine characters are compared after lowercasing, so "X.BELNONOR" matches;
			// names shorter than nine characters never do.
			return Operators.CompareString (Strings.LCase (Strings.Right (Conversions.ToString (filename), 9)), ".belnonor", false) == 0;
		}
		
		
		private void addFile (string filename)
		{
			jarFile newFile = new jarFile ();
			string from = Utilities.removeJavaPath (ref filename);
			newFile.constructor (ref from, ref filename);
			myFiles.Add (newFile, filename, null, null);
		}
		
		
		public void constructor (ref string[] name, ref int index, ref object parent)
		{
			myName = name[index];
			myParent = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue (parent);
			// Recursion stops at the last segment or at an empty segment, so a trailing "\" or
			// doubled separator creates no extra folder.
			if (index < Information.UBound (name, 1)) {
				if (Operators.CompareString (name[index + 1], "", false) != 0) {
					
					object fname = name[index + 1];
					bool flag = isAVBBFile (ref fname);
					name[index + 1] = Conversions.ToString (fname);
					// A ".belnonor" segment is stored as a file in this folder and ends the walk; any
					// segments after it are ignored.
					if (flag) {
						addFile (name[index + 1]);
						return;
					}
					object[] array = new object[]{
						name,
						index + 1,
						this
					};
					bool[] array2 = new bool[]{
						true,
						false,
						false
					};
					bool[] array3 = array2;
					object[] array4 = array;
					// The subfolder's constructor receives the segment array by reference (only
					// the first argument is copied back), so any change it makes to the array is
					// written back into name here.
					NewLateBinding.LateCall (getSubFolder (ref name[index + 1]), null, "constructor", array, null, null, array2, true);
					if (array3[0]) {
						name = (string[])Conversions.ChangeType (RuntimeHelpers.GetObjectValue (array4[0]), typeof(string[]));
					}
				}
			}
		}
		
		
		public object ParentFolder ()
		{
			return RuntimeHelpers.GetObjectValue (myParent);
		}


		public bool IsRootFolder ()
		{
			return false;
		}
		
		
		public string path ()
		{
			// The parent must expose a path member; the result is parent path, "\", then this
			// folder's name.
			return Conversions.ToString (Operators.ConcatenateObject (Operators.ConcatenateObject (NewLateBinding.LateGet (myParent, null, "path", new object[0], null, null, null), "\\"), myName));
		}
		
		
		public Collection subFolders ()
		{
			return mySubFolders;
		}


		public Collection files ()
		{
			return myFiles;
		}
		
		
		public string name ()
		{
			return myName;
		}
	}
}
