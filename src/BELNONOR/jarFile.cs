/*
 * Holds a name and a path, both set together by constructor; the name is exposed as a read-only
 * property and the path through a method, and both stay null until constructor runs.
 */
using System.Windows.Forms;

namespace BELNONOR
{
    public class jarFile
    {
        private string myName;
        private string myPath;
        public jarFile()
        {
        }
        public void constructor(ref string Name, ref string path)
        {

            myPath = path;
            myName = Name;
        }
        public string Name
        {
            get
            {
                string NameRet = default(string);
                NameRet = myName;
                return NameRet;
            }
        }
        public string path()
        {
            string pathRet = default(string);
            pathRet = myPath;
            return pathRet;
        }
    }
}
