/*
 * Holds frame definitions keyed by their id string and exports them wrapped in a def element.
 * Frames are added under frame.getId, read directly, or fetched-or-created by getFrameById, which
 * registers a blank frame for an unknown id. Removal takes a frame out of the dictionary before
 * disposing it. Dispose disposes every frame once, guarded by a flag, and empties the store.
 */
using System;
using System.Collections.Generic;
using ZalraTro.Interfaces;

namespace ZalraTro
{
    public class dxFrameStore
    {
        private bool _disposed = false;

        /// <summary>
        /// Each frame's exportXML output sits one tab deeper than the def tags, which are indented
        /// by tabDepth tabs and end in CRLF. Frames appear in dictionary enumeration order.
        /// </summary>
        public string exportSVG(int tabDepth)
        {
            string str = null;

            IDXRenderable graphicObject;
            str = new string('\t', tabDepth) + "<def>\r\n";
            foreach (dxFrame frame in myFrames.Values)
            {
                graphicObject = frame;
                str = str + graphicObject.exportXML(tabDepth + 1, null);
            }
            str = str + new string('\t', tabDepth) + "</def>\r\n";
            return str;
        }

        Dictionary<string, dxFrame> myFrames = new Dictionary<string, dxFrame>();

        public void Dispose()
        {
            if (!this._disposed)
            {
                _disposed = true;
                // Frames are disposed from a copy of the values, not while the dictionary itself
                // is being enumerated.
                List<dxFrame> myList = new List<dxFrame>();
                myList.AddRange(myFrames.Values);

                foreach (dxFrame frame in myList)
                {
                    frame.Dispose();
                }
                myFrames.Clear();
            }
        }

        public bool FrameExists(string defName)
        {
            return myFrames.ContainsKey(defName);
        }

        public dxFrame getFrame(string frameId)
        {
            // Throws KeyNotFoundException for an unknown id, unlike getFrameById.
            return myFrames[frameId];
        }

        public void addFrame(dxFrame frame)
        {
            // Dictionary.Add throws ArgumentException when a frame with the same id is already
            // stored.
            myFrames.Add(frame.getId, frame);
        }

        /// <summary>
        /// Returns the live dictionary, so a caller's changes alter the store directly.
        /// </summary>
        public Dictionary<string, dxFrame> frames
        {
            get
            {
                return myFrames;
            }
        }

        public dxFrame getFrameById(string frameId)
        {
            dxFrame frame = null;
            if (myFrames.ContainsKey(frameId))
            {
                frame = myFrames[frameId];
            }
            else
            {
                frame = new dxFrame(null, null);
                frame.setId = frameId;
                addFrame(frame);
            }
            return frame;
        }

        public void removeFrame(String frame)
        {
            if (myFrames.ContainsKey(frame))
            {
                dxFrame dxFrame = myFrames[frame];
                myFrames.Remove(frame);
                dxFrame.Dispose();
            }
        }

        public void removeFrame(dxFrame frame)
        {
            // A frame with a null id is skipped. Otherwise the stored frame with that id is
            // disposed, whether or not it is the same object as the argument.
            if (null != frame.getId)
            {
                if (myFrames.ContainsKey(frame.getId))
                {
                    dxFrame dxFrame = myFrames[frame.getId];
                    myFrames.Remove(frame.getId);
                    dxFrame.Dispose();
                }
            }
        }
    }
}
