/*
 * Offers a list API that keeps its elements in a private Vector and delegates changes and lookups
 * to it. Iteration goes through an adapter over the Vector's element snapshot, so an iterator
 * keeps reporting the elements present when it was created.
 */
using System;
using java.lang;
using System.Runtime.InteropServices;

namespace java.util {
	[ComVisible(true)]
public class ArrayList : Iterable {
		private Vector v;
		
		public ArrayList() {
			v=new Vector();
        }

		public void clear(){
			v.clear();
		}
		
		public ArrayList(int capacity) {
			v=new Vector();
		}


		public int size() {
			return v.size();
		}


		public bool isEmpty() {
			return v.size()==0;
		}


		public Iterator iterator() {
			return new ArrayList.EnumatorIterator(v.elements());
		}


		public bool add(Object e) {
			v.addElement(e);
			return true;
		}


		/// <summary>
		/// Removes only the first element whose Equals returns true for o; stored elements must not
		/// be null, because Equals is called on each one.
		/// </summary>
		public bool remove(Object o) {
			int size = v.size();
            for (int i = 0; i <size; ++i) {
				if (v.elementAt(i).Equals(o)){
					v.removeElementAt(i);
                    return true;
                }
            }
            return false;
		}

		public Object get(int index) {
			return v.elementAt(index);
		}


		public Object set(int index, Object val) {
            return null;
		}

		public void add(int index, Object element) {
            v.insertElementAt(element, index);
		}


		public Object remove(int index) {
            Object obj = v.elementAt(index);
            v.removeElementAt(index);
            return obj;
		}

		 
		/// <summary>
		/// Lists are equal when they hold the same number of elements and each pair at the same
		/// index compares equal with Equals.
		/// </summary>
		public bool equals(Object o) {
			if(o==this)
				return true;

			if(!(o is ArrayList))
				return false;

			Vector v2 = ((ArrayList)o).v;
			Vector v = this.v;
			int size = v.size();
			if(v2.size()!=size)
				return false;

			

			for (int i = 0; i <size; ++i) {
				Object obj=v.elementAt(i);
				Object obj2=v2.elementAt(i);
				if(!obj.Equals(obj2))
					return false;
            }			
			return true;
		}

		/// <summary>
		/// For elements 1 and 2 this builds "[1, 2]"; a null element adds an empty string through
		/// concatenation.
		/// </summary>
		public String toString(){
			if(v.size()==0)
				return "[]";


			 String s = "";
                s=s+"[";
			for (int i = 0; i < v.size(); i++) {
				if(i!=0)
					s=s+", ";
				
                s=s+(v.elementAt(i));
			}
			s=s+"]";
            return s;
			
		}
		
	     /// <summary>
	     /// Adapts an Enumeration to the Iterator interface, mapping hasNext and next directly onto
	     /// it.
	     /// </summary>
	     private class EnumatorIterator : Iterator {
            private Enumeration en;
            public EnumatorIterator(Enumeration en){
                this.en = en;
            }
            
            public bool hasNext() {
                return en.hasMoreElements();
            }

	        public object next() {
	            return en.nextElement();
	        }	        

	    }
        
	}
}
