/*
 * Collects the label positions of one net and can join them with generated wires.
 * createVirtualLinks pairs each position with its nearest other positions, keeping ties, and
 * appends one dxLink per distinct pair key to the caller's list, tagged with this net's name. Each
 * addCoord overwrites the stored net name, so the name is whatever the last call passed.
 */
using System;
using System.Collections.Generic;

namespace ZalraTro
{
    public class dxNetLabelCoords
    {
        private string netName_;
        private struct coord
        {
            public int x;
            public int y;
            public bool visible;
        }
        List<coord> coords;
        private bool mVirtual;
        /// <summary>
        /// The virtual flag is only reported through IsVirtual; link creation does not read it.
        /// </summary>
        public dxNetLabelCoords(string name,bool @virtual)
        {
            coords = new List<coord>();
            netName_ = name;
            mVirtual = @virtual;
        }

        /// <summary>
        /// Uses Euclidean distance and skips every point at distance zero, including the query
        /// point itself and any duplicate position, so coincident labels are never paired. All
        /// points tied at the minimum are kept: from (0,0), the points (3,4) and (5,0) are both at
        /// 5, so both are returned.
        /// </summary>
        private List<coord> GetClosestLinks(int x,int y)
        {
            List<coord> cs = new List<coord>();
            double min_proximity = Double.MaxValue;
            foreach( var c in coords )
            {
                int dx = x - c.x;
                int dy = y - c.y;
                double prox = 0;
                if( dx != 0 || dy != 0 )
                {
                    prox = Math.Sqrt(dx * dx + dy * dy);
                }

                if (prox != 0)
                { 
                    if (prox < min_proximity)
                    {
                        cs.Clear();
                        cs.Add(c);
                        min_proximity = prox;
                    }
                    else if (prox == min_proximity)
                    {
                        cs.Add(c);
                    }
                }
            }
            return cs;
        }

        public void createVirtualLinks(GraphicEngine g,List<dxLink> links)
        {
            // Keys put the endpoint with the smaller x first, so a pair with different x values
            // found from both ends yields one key and one link.
            Dictionary<string, string> links_added = new Dictionary<string, string>();
            foreach (var c in coords)
            {
                List<coord> minprox_cs = GetClosestLinks(c.x, c.y);

                foreach (var nearest in minprox_cs)
                {
                    string skey = null;

                    if (c.x < nearest.x)
                    {
                        // For example, c=(2,0) and nearest=(10,0) give the key "2,0,10,0";
                        // reaching the same pair from (10,0) takes the other branch and builds the
                        // same key.
                        skey = "" + c.x.ToString() + "," + c.y.ToString() + "," + nearest.x.ToString() + "," + nearest.y.ToString();
                    }
                    else
                    {
                        skey = "" + nearest.x.ToString() + "," + nearest.y.ToString() + "," + c.x.ToString() + "," + c.y.ToString();
                    }
                    if (!links_added.ContainsKey(skey))
                    {

                        double[] dcoords = new double[4] { c.x, c.y, nearest.x, nearest.y };
                        //create a wire to connect the labels together
                        dxLink newlink = new dxLink(g, dcoords, 1);
                        newlink.NetName = this.NetName;
                        links.Add(newlink);
                        links_added.Add(skey, skey);
                    }
                }
            }
        }

        public bool IsVirtual { get { return mVirtual; } }

        public int Count { get { return coords.Count; } }
        /// <summary>
        /// Indexes run from 0 to Count-1; any other index throws ArgumentOutOfRangeException here
        /// and in getX and getY.
        /// </summary>
        public bool IsVisible(int index) { return coords[index].visible; }
        public int getX(int index) { return coords[index].x; }
        public int getY(int index) { return coords[index].y; }
        public void addCoord(int x, int y, String netName, bool isVisible)
        {
            coord newcoord;
            newcoord.x = x;
            newcoord.y = y;
            newcoord.visible = isVisible;
            coords.Add(newcoord);
            netName_ = netName;
        }
        public string NetName { get { return netName_; } }
        
    }
}
