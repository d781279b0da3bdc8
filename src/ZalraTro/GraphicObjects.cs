/*
 * Keeps a registry of renderable objects under sequential integer keys, handing out a new key each
 * time an object registers and removing an object by the id it reports about itself. Lookups fetch
 * by key, test or cast by runtime type (links, pins, frame instances), or scan for the frame
 * instance bound to a given component. Dispose calls each object's destructor, then clears the
 * dictionary and sets it to null; of the other members, only KillUnique checks for that null.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;

namespace ZalraTro
{
    public class GraphicObjects
    {
        private Dictionary<int,IDXRenderable> ObjectCollection = new Dictionary<int,IDXRenderable>();
        private int myUniqueKeyIndex;

        public void Dispose()
        {
            // Any exception from a destructor ends the loop and is swallowed, so later objects are
            // not destroyed and the dictionary is neither cleared nor nulled.
            try
            {
                if (ObjectCollection != null)
                {
                    // Values are copied to a list first so the destructor calls do not run while
                    // the live dictionary is being enumerated, since enumeration fails if the
                    // dictionary changes.
                    List<IDXRenderable> myList = new List<IDXRenderable>();
                    IDXRenderable obj;

                    foreach (IDXRenderable item in ObjectCollection.Values)
                    {
                        obj = item;
                        myList.Add(obj);
                    }

                    foreach (IDXRenderable objToLose in myList)
                    {
                        objToLose.destructor();

                    }
                    ObjectCollection.Clear();
                    ObjectCollection = null;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Linear scan in dictionary order; comparing two interface references with == tests
        /// reference identity, so only the frame instance holding this exact component object
        /// matches, and null comes back if there is none.
        /// </summary>
        public dxoFrameInstance getGraphicContainerObject(IDXComponentCallback component)
        {
            dxoFrameInstance frame = null;

            foreach (IDXRenderable item in ObjectCollection.Values)
            {
                if (item is dxoFrameInstance)
                {
                    frame = (dxoFrameInstance)item;
                    if (frame.component == component)
                    {
                        return frame;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The counter is incremented before use, so keys start at 1 and only grow: the third
        /// registration gets 3. Registering the same object twice gives it two keys.
        /// </summary>
        public int getUniqueKey(IDXRenderable obj)
        {
            myUniqueKeyIndex++;
            ObjectCollection.Add(myUniqueKeyIndex, obj);
            return myUniqueKeyIndex;
        }

        /// <summary>
        /// Removal goes by the object's own getObjectId, so it only removes an entry whose key
        /// matches that id; an id with no entry is ignored.
        /// </summary>
        public void KillUnique(IDXRenderable obj)
        {
            if (ObjectCollection != null)
            {
                if (ObjectCollection.ContainsKey(obj.getObjectId()))
                {
                    ObjectCollection.Remove(obj.getObjectId());
                }
            }
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException from the indexer, which is caught, so the
        /// result is null.
        /// </summary>
        public IDXRenderable GetGraphicObject(int id)
        {
            try
            {

                return ObjectCollection[id];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The indexer throws for an unregistered id instead of returning false.
        /// </summary>
        public bool isRenderableObject(int id)
        {
            return (null != ObjectCollection[id]);
        }

        public IDXRenderable GetRenderableObject(int id)
        {
            try
            {
                return ObjectCollection[id];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Throws for an unregistered id; returns false for a registered non-link.
        /// </summary>
        public bool isLinkObject(int id)
        {
            return ObjectCollection[id] is dxLink;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the entry is not a dxLink.
        /// </summary>
        public dxLink getLinkObject(int id)
        {
            return (dxLink)ObjectCollection[id];
        }

        /// <summary>
        /// Builds a new dxPins from every dxoPin entry, in dictionary enumeration order.
        /// </summary>
        public dxPins getPins()
        {
            dxPins ret = new dxPins();
            foreach (IDXRenderable obj in ObjectCollection.Values)
            {
                if (obj is dxoPin)
                {
                    ret.addPin((dxoPin)obj);
                }
            }
            return ret;
        }

    }
}
