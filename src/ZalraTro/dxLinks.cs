/*
 * Keeps the dxLink wires of a drawing and handles adding, deleting with undo records, drawing,
 * picking, SVG export and parsing. Add drops links of zero length. Its main work beyond storage is
 * resolving nets. First, net labels and component netlists are gathered into a set of coordinates
 * for each net, and temporary virtual links are drawn between the points of each net. Links are
 * then snapped to pins, and links meeting at junctions or lying on one net are fused. Finally,
 * each link is mapped to the model or serialised to a stream. In Undo, a place and a delete record
 * reverse each other.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using ZalraTro;
using ZalraTro.Interfaces;

using com.solvaria.interfaces;
using com.solvaria.parameters;

namespace ZalraTro
{
    /// <summary>
    /// Serves as the undo listener for its own edits: Delete, FinaliseLink and Parse register it
    /// with the engine's undo manager, which later calls Undo.
    /// </summary>
    public class dxLinks : IUndoActionListener
    {

        //********************************** Data Members ************************************

        private const short INITIAL_SIZE = 100;
        /// <summary>
        /// Source of the undo manager, zoom and component lookups. Several methods take their own
        /// GraphicEngine parameter, which shadows this field inside them.
        /// </summary>
        private GraphicEngine g;
        /// <summary>
        /// The methods that filter links replace this list with a new one rather than editing it in
        /// place.
        /// </summary>
        private List<dxLink> myLinks = new List<dxLink>();

        /// <summary>
        /// Stays true until the first call of either draw overload that draws the whole collection;
        /// that call snaps all links to pins once.
        /// </summary>
        private bool myFirstDraw = true;

        //************************************ Property Setters *******************************

        public dxLinks(GraphicEngine g)
        {
            this.g = g;
        }

        public bool FirstDraw
        {
            get { return myFirstDraw; }
        }


        //************************************ Public Interface *******************************

        public void Add(dxLink addMe)
        {
            // Links whose Length() is 0 are dropped without notice, so every link kept has a
            // nonzero length; this also applies to links added back by Undo and by Parse.
            if (addMe.Length() != 0)
                myLinks.Add(addMe);
        }

        public void deleteOnColor(IColor color)
        {
            // Keeps only links for which MatchColor returns false. Unlike Delete, it records no
            // undo.
            List<dxLink> newdxLinks = new List<dxLink>();

            foreach (dxLink link in myLinks)
            {
                if (!link.MatchColor(color))
                {
                    newdxLinks.Add(link);
                }
            }

            myLinks = newdxLinks;
        }

        public void Delete(List<dxLink> toDelete)
        {
            // An empty list records nothing. Otherwise the undo entry is appended before removal,
            // and it holds the caller's list object itself, so later changes to that list change
            // the entry.
            if(toDelete.Count > 0)
            {
                g.UndoManager.AppendUndo(UndoableAction.LinkDelete, this, new LinkEdits(toDelete));

                foreach (dxLink link in toDelete)
                {
                    // List.Remove drops only the first occurrence, and links not in the collection
                    // are ignored.
                    myLinks.Remove(link);
                }
            }
        }

        public void deleteAll()
        {
            // Empties the collection without an undo record.
            myLinks = new List<dxLink>();
        }

        public int deleteUnlinked()
        {
            List<dxLink> newLinkList = new List<dxLink>();
            int deleted = 0;

            foreach (dxLink link in myLinks)
            {
                // A link survives only when both pins are set. For example, five links of which
                // two lack a dstPin leave three, and the method returns 2.
                if (link.srcPin != null && link.dstPin != null)
                {
                    newLinkList.Add(link);
                }
                else
                {
                    deleted = deleted + 1;
                }
            }

            myLinks = newLinkList;
            return deleted;
        }

        public void AddTemporaryLink(dxLink l)
        {
            // Adds the link without an undo record; FinaliseLink supplies the record once the
            // placement is final.
            Add(l);
        }

        public void FinaliseLink(dxLink l)
        {
            // once place, we can now add it to the undo manager

            g.UndoManager.UndoSnapshot();
            // Only records the undo entry. The link is already in the collection from
            // AddTemporaryLink, and undoing this entry removes it.
            g.UndoManager.AppendUndo(UndoableAction.LinkPlace, this, new LinkEdits(l));
        }
 
        public void removeLink(dxLink l)
        {
            // Removes the link without an undo record; Undo relies on this to avoid recording
            // twice.
            myLinks.Remove(l);
        }


        public void computePinCoords(GraphicEngine g)
        {

            foreach (dxLink link in myLinks)
            {
                link.computePinCoords(g);
            }
        }

        public int createLink(double[] coords, pinRef SrcPin, pinRef DstPin, double zoom)
        {

            // Created pickable at the caller's zoom. The id is returned even when Add drops the
            // link for zero length.
            dxLink newLink = new dxLink(g, coords, SrcPin, DstPin, zoom);
            newLink.isPickable = true;

            Add(newLink);
            return newLink.getObjectId();
        }

        public int createLink(pinRef SrcPin, pinRef dstPin, int shape, string color, bool isPickable, int width)
        {
            // Uses the engine's current zoom, and the pickable flag comes from the caller.
            dxLink newLink = new dxLink(g, SrcPin, dstPin, color, shape, g.Zoom, width);

            newLink.isPickable = isPickable;
            Add(newLink);
            return newLink.getObjectId();
        }

        public void draw(DrawContext context, IMatrix transform, IMatrix invtransform, dxRECT canvas, bool moving, bool visible, GraphicEngine g, string hiddenList)
        {
            foreach (dxLink link in myLinks)
            {
                link.IRenderable.draw(context);
            }

            // The first full draw snaps every link to its pins with attach false; later draws skip
            // this.
            if (myFirstDraw == true)
            {
                resolveSnapToPins(g, false);
                myFirstDraw = false;
            }
        }

        public void draw(IGraphics drawOnto, IMatrix transform, IMatrix invtransform, dxRECT canvas, bool moving, bool visible, GraphicEngine g, string hiddenList)
        {
            // Builds a DrawContext from the raw graphics and the engine's zoom, then draws as the
            // overload above does, sharing the one-time snap flag.
            DrawContext context = new DrawContext(drawOnto, transform, invtransform, canvas, moving, visible, this, g, g.Zoom, hiddenList);

            foreach (dxLink link in myLinks)
            {
                link.IRenderable.draw(context);
            }

            if (myFirstDraw == true)
            {
                resolveSnapToPins(g, false);
                myFirstDraw = false;
            }
        }

        public void draw(DrawContext context, List<dxLink> links)
        {
            // Draws only the given links, which need not belong to this collection, and never
            // triggers the first-draw snap.
            foreach (dxLink link in links)
            {
                link.IRenderable.draw(context);
            }
        }

        public void resolveSnapToPins(GraphicEngine g, bool attach)
        {
            foreach (dxLink link in myLinks)
            {
                link.snapToPin(g, attach);
            }
        }

        public void subsetFromPins(Dictionary<string, dxLink> selectedLinksLookup, Dictionary<string, pinRef> pins, belnonorMovingLinks member, List<dxLink> nonMember)
        {
            foreach (dxLink link in myLinks)
            {
                // A link already selected by key counts as a member even when it touches none of
                // the pins. Every link ends up in exactly one of the two outputs.
                if (selectedLinksLookup.ContainsKey(link.getObjectKey()))
                {
                    member.add(link);
                }
                else if (link.IsAMember(pins))
                {
                    member.add(link);
                }
                else
                {
                    nonMember.Add(link);
                }
            }
        }

        public List<IDXRenderable> dependentsubsetFromPins(Dictionary<string, pinRef> pins)
        {
            List<IDXRenderable> results = new List<IDXRenderable>();

            foreach (dxLink link in myLinks)
            {
                // Unlike subsetFromPins, this ignores any selection; only attachment to the given
                // pins decides.
                if (link.IsAMember(pins))
                {
                    results.Add(link);
                }
            }

            return results;
        }

        public void pick(double x, double y, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
        {
            foreach (dxLink link in myLinks)
            {
                // Links with isPickable false are skipped here, while pickWindow below considers
                // every link.
                if (link.isPickable)
                    link.IRenderable.pick(x, y, pickList, pickLookup, g);
            }
        }

        public void pickWindow(dxRECT r, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup)
        {
            foreach (dxLink link in myLinks)
            {
                link.IRenderable.pickWindow(r, pickList, pickLookup);
            }
        }

        public string exportSVG(int tabDepth, bool snapshot)
        {
            string xml = null;

            // Attribute quotes are written as | and swapped for double quotes at the end. The swap
            // covers the whole string, so any | that a link's exportXML emits also becomes a
            // quote.
            xml = new string('\t', tabDepth) + "<g id=|NETLIST_REPRESENTATION| stroke=|blue| stroke-width=|1|>\r\n";

            foreach (dxLink link in myLinks)
            {
                // Virtual Links absolutely should not make it into the fresh
                // lur itself. They wouldn't cause a problem upon reimport
                // since they would be regenerated. But their presence in the 
                // file would distort the lur's history of how it was originally
                // constructed. lurs are sacrosanct.

                if (snapshot || !link.IsVirtuaLink)
                {
                    // A snapshot export includes virtual links as well.
                    xml = xml + link.IRenderable.exportXML(tabDepth + 1, null);
                }
            }


            xml = xml + new string('\t', tabDepth) + "</g>\r\n";
            xml = xml.Replace('|', '"');
            return xml;
        }

        public List<dxLink> Parse(IopenBELNONORXmlNode rootNode)
        {
            List<dxLink> newLinks = new List<dxLink>();


            // Each child element named g becomes one link. When an undo manager exists, one undo
            // entry is recorded per link. The link is returned even if Add drops it for zero
            // length.
            foreach (IopenBELNONORXmlNode linkNode in rootNode.SelectNodes("g"))
            {
                dxLink newLink = new dxLink(g, linkNode);
                newLinks.Add(newLink);
                if (g != null && g.UndoManager != null)
                {
                    g.UndoManager.UndoSnapshot();
                    g.UndoManager.AppendUndo(UndoableAction.LinkPlace, this, new LinkEdits(newLink));
                }

                Add(newLink);
            }

            return newLinks;
        }

        public Dictionary<string, dxNetLabelCoords> createVirtualNets(List<IDXComponentCallback> selectedComponents)
        {
            // Old virtual links are stripped first, so repeated calls rebuild them rather than
            // duplicate them. For a non-null selection that contains net labels, virtual links of
            // unselected nets are then removed.
            StripVirtualLinks();
            Dictionary<string, dxNetLabelCoords> nets = getNetLabelCoords(g);
            createVirtualNetLinks(nets, g);
            StripUnselectedLinks(selectedComponents);

            return nets;
        }


        public void mapOpenBELNONOR(IopenBELNONORModel openBELNONOR, dxJunctions junctions, GraphicEngine g, bool linkComponents, bool showNets)
        {
            // Order matters: virtual links exist before snapping and fusing so that nets join
            // through them, pin snap coordinates are refreshed before links attach, and all fuse
            // sets are cleared before junctions and net labels rebuild them.
            Dictionary<string, dxNetLabelCoords> nets = createVirtualNets(null);
            g.globalPins.RefreshPinSnapCoords(g);
            resolveSnapToPins(g, true);
            clearAllFuses();
            fuseJunctions(junctions, g);
            fusenetLabels(nets, g);

            foreach (dxLink link in this.myLinks)
            {
                // Excluded links are left out of the model, but they still took part in the
                // snapping and fusing above.
                if (!link.Excluded)
                {
                    link.mapOpenBELNONOR(openBELNONOR);
                }
            }

            // now handle fused pins
            // Fused pins, as they stand, are not modeleable in belnonor. So fake it with links.
            if (linkComponents)
            {
                // Each link from getFusedPinLinks has its fuse sets cleared before mapping;
                // afterwards every link in the collection is snapped again with attach false.
                foreach (dxLink link in g.globalPins.getFusedPinLinks(g, this.myLinks))
                {
                    link.clearFusedLinks();
                    link.mapOpenBELNONOR(openBELNONOR);
                }
                resolveSnapToPins(g, false);
            }

            if (!showNets)
            {
                // With showNets false the virtual links are removed after mapping; with true they
                // stay in the collection and appear in later draws.
                StripVirtualLinks();
            }
        }

        /// <summary>
        /// Runs the same sequence as mapOpenBELNONOR but writes to the stream. Both must stay in
        /// step.
        /// </summary>
        public void ResolveLinks(Stream s, dxJunctions junctions, GraphicEngine g, bool linkComponents, bool showNets)
        {
            // Runs the same preparation as mapOpenBELNONOR; only the call for each link differs,
            // writing SerialiseLinkInfo to the stream in the same link order.
            Dictionary<string, dxNetLabelCoords> nets = createVirtualNets(null);
            g.globalPins.RefreshPinSnapCoords(g);
            resolveSnapToPins(g, true);
            clearAllFuses();
            fuseJunctions(junctions, g);
            fusenetLabels(nets, g);

            foreach (dxLink link in this.myLinks)
            {
                if (!link.Excluded)
                {
                    link.SerialiseLinkInfo(s);
                }
            }

            // now handle fused pins
            // Fused pins, as they stand, are not modeleable in belnonor. So fake it with links.

            if (linkComponents)
            {
                foreach (dxLink link in g.globalPins.getFusedPinLinks(g, this.myLinks))
                {
                    link.clearFusedLinks();
                    link.SerialiseLinkInfo(s);
                }

                resolveSnapToPins(g, false);
            }

            if (!showNets)
            {
                StripVirtualLinks();
            }
        }

        public void StripVirtualLinks()
        {
            // Keeps every link whose IsVirtuaLink is false. It runs before virtual nets are
            // rebuilt, and after mapping when nets are hidden.
            List<dxLink> realLinks = new List<dxLink>();

            foreach (dxLink link in myLinks)
            {
                if (!link.IsVirtuaLink)
                {
                    realLinks.Add(link);
                }
            }

            myLinks = realLinks;
        }

        Dictionary<string, string> calculateNetNames(List<IDXComponentCallback> selectedComponents)
        {
            // A null result means no filtering. It is returned both for a null selection and for a
            // selection holding no PinNet component.
            if (selectedComponents == null)
            {
                return null;
            }

            Dictionary<string, string> selectedNets = new Dictionary<string, string>();

            foreach (IDXComponentCallback idxCallbackComp in selectedComponents)
            {
                // Only PinNet components have their Net property read, and a net named by several
                // labels is stored once.
                if (idxCallbackComp.name == "com.solvaria.sim.components.Drawing.PinNet")
                {
                    string netname = (string)idxCallbackComp.PropertyValue("Net");

                    if (!selectedNets.ContainsKey(netname))
                    {
                        selectedNets.Add(netname, netname);
                    }
                }
            }

            if (selectedNets.Count == 0)
            {
                return null;
            }
            else
            {
                return selectedNets;
            }
        }

        public void StripUnselectedLinks(List<IDXComponentCallback> selectedComponents)
        {

            // Non-virtual links always stay; virtual links stay only when their NetName belongs to
            // a selected net label.
            Dictionary<string, string> selectedNets = calculateNetNames(selectedComponents);

            if (selectedNets != null)
            {

                List<dxLink> selectedLinks = new List<dxLink>();

                foreach (dxLink link in myLinks)
                {
                    if (!link.IsVirtuaLink)
                    {
                        selectedLinks.Add(link);
                    }
                    else if (selectedNets.ContainsKey(link.NetName))
                    {
                        selectedLinks.Add(link);
                    }
                }
                myLinks = selectedLinks;
            }

        }




        private dxNetLabelCoords getNetLabelCoord(Dictionary<string, dxNetLabelCoords> c, string netLabelName)
        {
            // Returns the entry for the name, creating and storing an empty one on first use, so
            // callers can append coordinates without checking first.
            if (c.ContainsKey(netLabelName))
            {
                return c[netLabelName];
            }

            dxNetLabelCoords n = new dxNetLabelCoords(netLabelName, true);
            c.Add(netLabelName, n);

            return n;
        }


        private int[] createReverseMap(int[] pinMap, int count)
        {
            // ignore pin letters at this point
            // assume the pins are numbered from 1 to whatever its found to be
            int[] reverses = new int[count + 1]; ;

            if ((pinMap == null) || (pinMap.Length == 0))
            {
                for (int n = 1; n <= count; n++)
                {
                    // Without a map, pin n takes netlist position n-1; for example, count 3 gives
                    // reverses {0,0,1,2}.
                    reverses[n] = n - 1;
                }
            }
            else
            {
                // Index n of the pin map (from 1, with index 0 skipped) names the pin that takes
                // netlist position n-1. For example, pinMap {0,3,1,2} with count 3 gives
                // reverses[3]=0, [1]=1 and [2]=2. Pins that the map never names keep 0 and take
                // the first entry, and map values above count are skipped.
                for (int n = 1; n <= pinMap.Length - 1; n++)
                {
                    if (pinMap[n] <= count)
                    {
                        reverses[pinMap[n]] = n - 1;
                    }
                }
            }

            return reverses;
        }

        private int getMaxPinNo(Dictionary<string, pinRef> pins)
        {
            // Starts at 0, so an empty pin set yields 0 and a reverse map of length 1.
            int maxno = 0;

            foreach (pinRef p in pins.Values)
            {
                maxno = Math.Max(maxno, p.PinNumber);
            }

            return maxno;
        }


        private void MapNets()
        {
        }

        private string GenerateNetlist(IDXComponentCallback c)
        {
            string netlist;

            // An explicit netlist property wins. Otherwise one is built from the ID and the pin
            // count; for example, ID R1 with 3 pins gives R1-1,R1-2,R1-3.
            netlist = c.PropertyValue("netlist");

            if (!String.IsNullOrEmpty(netlist))
            {
                return netlist;
            }

            string id = c.PropertyValue("ID");

            if (String.IsNullOrEmpty(id))
            {
                // No ID means no generated netlist, which lets the caller fall back to the Nets
                // property.
                return "";
            }

            int k = c.BELNONORComponent.PinCount;

            for (int n = 1; n <= k; n++)
            {
                if (n != 1)
                {
                    // A comma goes before every entry except the first.
                    netlist = netlist + ",";
                }
                netlist = netlist + id + "-" + n.ToString();
            }
            return netlist;
        }


        public Dictionary<string, dxNetLabelCoords> getNetLabelCoords(GraphicEngine g)
        {
            // Each net label contributes its own c.x, c.y position to the net named by its Net
            // property.
            List<IDXComponentCallback> netLabels = g.Find("com.solvaria.sim.components.Drawing.PinNet");
            Dictionary<string, dxNetLabelCoords> nets = new Dictionary<string, dxNetLabelCoords>();

            // obtain net labels
            foreach (IDXComponentCallback c in netLabels)
            {
                string netLabelName = (string)c.PropertyValue("Net");
                getNetLabelCoord(nets, netLabelName).addCoord((int)c.x, (int)c.y, netLabelName, true);
            }

            // Fixed netlist for components that generate none but have Nets set to ON. Positions
            // with empty names are skipped below, so those pins join no net.
            string arduinoUnoNetList = "D0,D1,D2,D3,D4,D5,D6,D7,D8,D9,D10,D11,D12,D13,A0,A1,A2,A3,A4,A5,,,,,GND,Vin,GND,GND,VDD,3V3,RESET,IOREF,AREF";

            // obtain net nodes from netlist
            foreach (IDXComponentCallback c in g.Find("*"))
            {
                // some components generate net lists internally
                string netlist = GenerateNetlist(c);

                // some components use net lists from their properties
                if (String.IsNullOrEmpty(netlist) && (((string)c.PropertyValue("Nets")) == "ON"))
                {
                    netlist = arduinoUnoNetList;
                }

                if (!String.IsNullOrEmpty(netlist))
                {
                    // get the pins location of this component
                    Dictionary<string, pinRef> pins = g.getPinsForComponent(c);

                    // create an array of reversed pins

                    int[] reversePins = createReverseMap(c.PinMap(), getMaxPinNo(pins));

                    // split the comma delimited net list into an array
                    string[] netNodes = netlist.Split(',');
                    // Tracks the net names already placed for this component, so a component with
                    // several pins on one net contributes only the first such pin in pins.Values
                    // order.
                    Dictionary<string, string> exists = new Dictionary<string, string>();

                    // associate each net node with the component's pin location
                    foreach (pinRef p in pins.Values)
                    {
                        int mapped_to = reversePins[p.PinNumber];

                        // A netlist position past the end of the split list leaves that pin out of
                        // every net.
                        if (mapped_to < netNodes.Length)
                        {
                            string netName = netNodes[mapped_to];

                            if (!String.IsNullOrEmpty(netName))

                                if (!exists.ContainsKey(netName))
                                {
                                    bool visibility = true;

                                    // Points from test components are stored as not visible, so
                                    // the virtual links that reach them are created hidden.
                                    if (c.name.StartsWith("com.solvaria.sim.components.test"))
                                    {
                                        visibility = false;
                                    }

                                    // Pin screen positions pass through getAbsX and getAbsY, while
                                    // the label positions above use c.x and c.y directly. Two
                                    // components naming the same net add points to one entry.
                                    getNetLabelCoord(nets, netName).addCoord((int)g.getAbsX(p.XScreen), (int)g.getAbsY(p.YScreen), netName, visibility);
                                    exists.Add(netName, netName);
                                }
                        }
                    }

                }
            }

            return nets;
        }


        private void createVirtualNetLinks(Dictionary<string, dxNetLabelCoords> nets, GraphicEngine g)
        {
            int i = 0;
            double x1 = 0;
            double y1 = 0;
            double x2 = 0;
            double y2 = 0;
            dxLink link = null;

            foreach (dxNetLabelCoords n in nets.Values)
            {
                // Each net with two or more points gets a star of links from its first point to
                // every other point. Four points give three links, all starting at point 0, and a
                // net with one point gets none.
                if (n.Count > 1)
                {

                    x1 = n.getX(0);
                    y1 = n.getY(0);

                    for (i = 1; i < n.Count; i++)
                    {
                        x2 = n.getX(i);
                        y2 = n.getY(i);

                        double[] coords = { x1, y1, x2, y2 };


                        link = new dxLink(g, coords, 1);
                        // Hidden when the destination point is not visible; the visibility of the
                        // first point is not consulted.
                        link.IsLinkHidden = !n.IsVisible(i);
                        link.NetName = n.NetName;
                        // Add drops links of zero length, so two coincident points of a net add
                        // nothing.
                        this.Add(link);
                    }
                }
            }
        }

        private void fusenetLabels(Dictionary<string, dxNetLabelCoords> nets, GraphicEngine g)
        {
            Dictionary<string, dxLink> c = null;
            Dictionary<string, dxLink> u = null;
            int i = 0;
            g.getSelectedComponents();

            foreach (dxNetLabelCoords netLabel in nets.Values)
            {
                u = new Dictionary<string, dxLink>();
                i = 0;
                while (i < netLabel.Count)
                {
                    // IsVirtual on the net entry selects the match rule: an exact point
                    // (IsAtCoord) when true, anywhere along the link (intersectsCoord) when false.
                    // The union collects every link touching any point of the net.
                    c = this.computeJoinedLinks(netLabel.getX(i), netLabel.getY(i), g, netLabel.IsVirtual);
                    u = ZalraTroEngine.union(u, c);

                    i = i + 1;
                }

                foreach (dxLink link in u.Values)
                {
                    // Every link touching the net takes its name and has the whole set, itself
                    // included, appended as fused links. A link on two nets keeps the name of the
                    // net processed last.
                    link.NetName = netLabel.NetName;
                    link.appendFusedLinks(u);
                }
            }

        }

        private void fuseJunctions(dxJunctions junctions, GraphicEngine g)
        {
            int junctionNo = 0;
            Dictionary<string, dxLink> junctionLinks = null;

            for (junctionNo = 0; junctionNo <= junctions.Count - 1; junctionNo++)
            {
                // Links crossing each junction point are fused with one another. Because fuse sets
                // are appended, a link passing through two junctions is fused with both groups.
                junctionLinks = computeJoinedLinks(junctions.JunctionAt(junctionNo).X, junctions.JunctionAt(junctionNo).Y, g, false);

                foreach (dxLink junctionLink in junctionLinks.Values)
                {
                    junctionLink.appendFusedLinks(junctionLinks);
                }
            }
        }

        private void clearAllFuses()
        {
            // Runs before fusing so that sets from an earlier mapping pass do not carry over.
            foreach (dxLink link in this.myLinks)
            {
                link.clearFusedLinks();
            }
        }

        private Dictionary<string, dxLink> computeJoinedLinks(double x, double y, GraphicEngine g, bool spotJoint)
        {
            Dictionary<string, dxLink> collection = new Dictionary<string, dxLink>();

            foreach (dxLink link in this.myLinks)
            {

                if (spotJoint)
                {
                    if (link.IsAtCoord(x, y, g))
                    {
                        // Links are keyed by getObjectKey, and Dictionary.Add throws if two links
                        // share a key.
                        collection.Add(link.getObjectKey(), link);
                    }
                }
                else
                {
                    if (link.intersectsCoord(x, y, g))
                    {
                        collection.Add(link.getObjectKey(), link);
                    }
                }
            }

            return collection;
        }


        public void Undo(IUndoManager manager, IUndoAction action)
        {
            // Each undo appends the opposite action with the same LinkEdits object, so undoing a
            // place records a delete and undoing a delete records a place.
            switch (action.ActionToUndo)
            {
                case UndoableAction.LinkPlace:
                    {
                        LinkEdits editSet = (LinkEdits)action.ActionParam;
                        manager.AppendUndo(UndoableAction.LinkDelete, this, editSet);
                        foreach (dxLink l in editSet.Edit)
                        {
                            this.removeLink(l);
                        }
                        break;
                    }

                case UndoableAction.LinkDelete:
                    {
                        LinkEdits editSet = (LinkEdits)action.ActionParam;
                        manager.AppendUndo(UndoableAction.LinkPlace, this, editSet);
                        foreach (dxLink l in editSet.Edit)
                        {
                            // Re-added links go through Add, so one of zero length does not
                            // return.
                            this.Add(l);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Edit set stored as the ActionParam of undo entries. Dispose calls Dispose on every link
        /// it holds, then empties and drops the list, so a second call does nothing because Edit is
        /// null.
        /// </summary>
        private class LinkEdits:System.IDisposable
        {
            public List<dxLink> Edit { get; set; }

            public LinkEdits(List<dxLink> edits)
            {
                // Keeps the caller's list itself, not a copy.
                this.Edit = edits;
            }

            public LinkEdits(dxLink link)
            {
                this.Edit = new List<dxLink>();
                this.Edit.Add(link);
            }

            public void Dispose()
            {
                if (Edit != null)
                {
                    foreach (dxLink link in this.Edit)
                    {
                        link.Dispose();
                    }

                    Edit.Clear();
                    Edit = null;
                }
            }
        }
    }
}
