/*
 * Keeps the junctions of a GraphicEngine drawing in a list and records each placement and deletion
 * with the engine's undo manager. Every undo entry carries a JunctionEdits object holding the
 * affected junctions, with this instance as the listener. When an entry is undone, Undo reverses
 * the list change and appends the opposite entry with the same JunctionEdits, so the action can be
 * undone back again. Drawing, picking and SVG export each pass over the list to every junction,
 * and Parse builds junctions from an XML node through Add, so parsed junctions are undoable too.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using com.solvaria.interfaces;
using com.solvaria.parameters;
using ZalraTro.Interfaces;


namespace ZalraTro
{
    /// <summary>
    /// the junctions that join wires together
    /// </summary>
    public class dxJunctions : com.solvaria.interfaces.IUndoActionListener
    {
        /// <summary>
        /// Undo payload for one or more junctions. The list constructor stores the caller's list
        /// itself, so later changes to that list show up in the entry.
        /// </summary>
        private class JunctionEdits : IDisposable {
            public List<dxJunction> Edit { get; set; }

            public JunctionEdits(List<dxJunction> edits)
            {
                this.Edit = edits;
            }

            public JunctionEdits(dxJunction link)
            {
                this.Edit = new List<dxJunction>();
                this.Edit.Add(link);
            }

            /// <summary>
            /// Disposing the entry also disposes every junction it holds. After the first call Edit
            /// is null, so a second Dispose does nothing.
            /// </summary>
            public void Dispose() {
                if (this.Edit != null) {
                    foreach (dxJunction link in this.Edit) {
                        link.Dispose();
                    }
                    this.Edit.Clear();
                    this.Edit = null;
                }
            }
        }

        
       private List<dxJunction> _Junctions;
       GraphicEngine g; 

        public dxJunctions(GraphicEngine g)  
        {
            this.g = g;
            _Junctions = new List< dxJunction >();
        }
        public int Count {
            get { return _Junctions.Count; }
        }
        public dxJunction JunctionAt(int id) {
            // The List indexer throws ArgumentOutOfRangeException for an id outside 0 to Count -
            // 1.
            return _Junctions[id];
        }
        public void Add(dxJunction junction) {

            // A snapshot is taken and a JunctionPlace entry is appended before the junction joins
            // the list.
            g.UndoManager.UndoSnapshot();
            g.UndoManager.AppendUndo(UndoableAction.JunctionPlace, this, new JunctionEdits(junction));
            _Junctions.Add(junction);

        }
        public void Delete(List<dxJunction> junctions)
        {
            // The JunctionDelete entry keeps the given list, so the caller should not reuse or
            // clear that list afterwards.
            g.UndoManager.AppendUndo(UndoableAction.JunctionDelete,this,new JunctionEdits(junctions)); 
            
            foreach (dxJunction undo in junctions)
            {
                _Junctions.Remove(undo);
            }
        }
        /// <summary>
        /// draw all the junctions 
        /// </summary>
        /// <param name="context"></param>
        public void draw(DrawContext context, bool drawMovingOnly)
        {

            // An empty list returns before pushParent, so no push/pop pair is made.
            if (this._Junctions.Count == 0) return;

            context.pushParent(this);
            foreach (var junction in _Junctions)
            {
                // Each junction is drawn in exactly one of the two passes, depending on IsMoving,
                // so a full frame needs one call with each flag value.
                if (drawMovingOnly){
                    if (junction.IsMoving) junction.draw(context);
                }
                else{
                    if (! junction.IsMoving) junction.draw(context);
                }
            }
            context.popParent();
        }
 
        public void pick(int x, int y, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
        {
            foreach (var junction in _Junctions)
            {
                junction.pick(x, y,  pickList, pickLookup, g);
            }
        }
        public void pickWindow(dxRECT r, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup)
        {
            foreach (IDXRenderable jct in _Junctions)
            {
                jct.pickWindow(r, pickList, pickLookup);
            }
        }
        /// <summary>
        /// export the junctions as an svg group
        /// </summary>
        /// <param name="tabDepth"></param>
        /// <returns></returns>
        public string exportSVG(int tabDepth)
        {
            string title = new string('\t', tabDepth) + "<g id=|JUNCTIONS| stroke=|black| fill=|black|>\r\n";
            foreach (var junction in _Junctions)
            {
                title += junction.exportXML(tabDepth + 1, null);
            }
            title += new string('\t', tabDepth) + "</g>\r\n";
            title = title.Replace('|', '\x022');
            return title;
        }
        /// <summary>
        /// recreate junctions from openBELNONOR
        /// </summary>
        /// <param name="rootNode"></param>
        public List<dxJunction> Parse(IopenBELNONORXmlNode rootNode)
        {
            List<dxJunction> outJcts = new List<dxJunction>();

            if (rootNode != null)
            {
                foreach (IopenBELNONORXmlNode node in rootNode.ChildNodes)
                {
                    dxJunction jct = new dxJunction(this.g);
                    // Child nodes that fail to parse are skipped. The rest are added through Add,
                    // which records one undo entry per junction.
                    if (jct.parse(node))
                    {
                        this.Add(jct);
                        outJcts.Add(jct);
                    }
                }
            }
            return outJcts; 
        }

        /// <summary>
        /// handle an undo request
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="action"></param>
        public void Undo(IUndoManager manager, IUndoAction action)
        {
            switch (action.ActionToUndo)
            {
                case UndoableAction.JunctionPlace:
                    JunctionEdits jctEdits = (JunctionEdits)action.ActionParam;
                    manager.AppendUndo(
                        UndoableAction.JunctionDelete,
                        this,
                        jctEdits);
                    // The same edits object is re-queued as a JunctionDelete before removal, so
                    // undoing that entry restores these junctions.
                    foreach (dxJunction link in jctEdits.Edit)
                    {
                         this._Junctions.Remove(link);
                    }
                    break;

                case UndoableAction.JunctionDelete:
                    jctEdits = (JunctionEdits)action.ActionParam;
                    manager.AppendUndo(
                        UndoableAction.JunctionPlace,
                        this,
                        jctEdits);
                    // Restored junctions are appended at the end of the list, so their earlier
                    // position is not kept. Any other action type is ignored.
                    this._Junctions.AddRange(jctEdits.Edit);
                    break;
            }
        }
    }
}
