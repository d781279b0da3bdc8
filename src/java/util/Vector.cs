/*
 * Implements a growable object list on a List<Object> with an initial capacity of five, exposing
 * index-based access, search and insertion. elements() enumerates a copy taken at call time, so an
 * existing enumerator does not see later changes to the Vector. clone makes a new Vector that
 * holds the same element references.
 */
using System;
using java.lang;  
using System.Collections.Generic;
using System.Runtime.InteropServices;




namespace java.util
{

	[ComVisible(true)]
   public class Vector
   {
       private List<Object> vectorOf;
      
       public Vector()
      {
          
         vectorOf = new List<Object>(5);
      }

      public void clear()
      {
         vectorOf.Clear(); 
      }
      public int capacity()
      {
         return vectorOf.Capacity;
      }

      public int size()
      {
         return vectorOf.Count;
      }

      public bool isEmpty()
      {
         return (vectorOf.Count == 0);
      }

      public Enumeration elements()
      {
         return new VectorEnumerator(vectorOf.ToArray()); 

      }

      public bool contains(Object elem)
      {
         return vectorOf.Contains(elem); 
      }

      public int indexOf(Object elem, int index)
      { 
        // Searches from index onward using default equality and returns -1 when nothing matches.
        return vectorOf.IndexOf(elem,index);
      }



      public Object elementAt(int index)
      {
         return vectorOf[index]; 
      }

	  /// <summary>
	  /// Both the first and last element accessors throw ArgumentOutOfRangeException on an empty
	  /// Vector.
	  /// </summary>
	  public Object firstElement() {
			return vectorOf[0];
	  }

	  public Object lastElement() {
			return vectorOf[vectorOf.Count-1];
	  }


      public void removeElementAt(int index)
      { 
         vectorOf.RemoveAt(index); 
      }

      public void insertElementAt(Object obj, int index)
      {
          vectorOf.Insert(index, obj);
      }

      public void addElement(Object obj)
      { 
         vectorOf.Add(obj);
      }

      public Object clone()
      {
         Vector v = new Vector();

         foreach(Object obj in vectorOf)
         {
            v.addElement(obj);
         }
         return v;
      }

      public class VectorEnumerator : Enumeration
      {
        private Object[] vectorCopy;

        /// <summary>
        /// Starts at zero; calling nextElement past size throws IndexOutOfRangeException, so
        /// callers check hasMoreElements first.
        /// </summary>
        private int iterator;
        private int size;

        public VectorEnumerator(Object[] vectorOf)
        {
            vectorCopy = vectorOf;
            size = vectorCopy.Length;
        }

        public bool hasMoreElements()
        {
            return ( iterator !=size);
        }

        public Object nextElement() 
        {
            return vectorCopy[iterator++];
        }

      }
   }
}
