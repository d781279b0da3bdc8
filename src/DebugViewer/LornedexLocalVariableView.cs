/*
 * Shows the local variables of one stack frame from a debugger XML snapshot as an expandable tree
 * inside a SourceGrid. ViewDebugDocument rebuilds the grid from the chosen FRAME and puts each
 * frame child on a depth-1 row. Clicking an object or array icon inserts the members of the
 * referenced OBJECT or ARRAY element below it, and clicking it again removes them. Each row's
 * depth is kept in a hidden column, and createTreeVector and createBitmap use it to redraw the
 * connector lines. Opened row indices are saved per frame name, so after the next snapshot the
 * same rows are opened again in the same order.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using com.solvaria.interfaces;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
namespace DebugViewer
{
    /// <summary>
    /// Tree-style local variable tab. Rows are identified only by their grid index, and the hidden
    /// depth column is the only record of the tree's shape.
    /// </summary>
    public class LornedexLocalVariableView : LornedexDebugView
    {
        /// <summary>
        /// Embedded tree glyphs, loaded once in the constructor and drawn into each row's icon
        /// bitmap by createBitmap.
        /// </summary>
        Bitmap imgPlus;
        Bitmap imgMinus;
        Bitmap imgVar;
        Bitmap imgArray;
        Bitmap imgClass;
        SourceGrid.Grid ListGrid;
        XmlNodeList frames;
        int selectedFrameId;
        /// <summary>
        /// The low two bits of a terminator pick the expand box (0 plus, 1 minus, 2 branch line, 3
        /// nothing), and the bits above pick the icon (0 variable, 1 array, 2 class). So IMG_CLASS
        /// alone (8) draws a plus box with a class icon, IMG_CLASS|IMG_MINUS (9) draws a minus box
        /// with a class icon, and IMG_NONE (3) draws just a variable icon.
        /// </summary>
        const int IMG_PLUS=0;
        const int IMG_MINUS=1;
        const int IMG_BRANCH=2;
        const int IMG_NONE=3;
        const int IMG_ARRAY=4;
        const int IMG_CLASS=8;
        /// <summary>
        /// COL_DEPTH has zero width, so it is hidden; it stores each row's tree depth as text.
        /// </summary>
        const int COL_DEPTH=0;
        const int COL_ICON=1;
        const int COL_TYPE=2;
        const int COL_NAME=3;
        const int COL_VALUE=4;
        /// <summary>
        /// One controller instance of each kind is shared by every row. Swapping which one is
        /// attached to a cell is what switches a row between opening and closing.
        /// </summary>
        SourceGrid.Cells.Controllers.Button buttonOpenClickEvent;
        SourceGrid.Cells.Controllers.Button buttonCloseClickEvent;
        /// <summary>
        /// Keyed by frame name; each entry is a Collection of opened row indices stored as strings.
        /// It is created once in InitialiseTab, so it lasts across snapshots.
        /// </summary>
        Microsoft.VisualBasic.Collection clickMemoryHistory;
        Microsoft.VisualBasic.Collection clickMemory;
        /// <summary>
        /// Maps each expandable member node to the OBJECT or ARRAY element it refers to. It is
        /// rebuilt on every ViewDebugDocument, and createTreeVector reads it to test whether a node
        /// is its parent's LastChild.
        /// </summary>
        System.Collections.Hashtable lookupCrossLink;
        /// <summary>
        /// True while ViewDebugDocument rebuilds the grid, so openObject skips its own Refresh and
        /// the grid is refreshed only once at the end.
        /// </summary>
        bool fullView;
        int theStackIndex;
        public LornedexLocalVariableView(IDebugSourceInfoProvider sourceInfo, IDebugee debugee)
            : base("Local Variables        ","LocalVariables.bmp",sourceInfo,debugee)
        {
            imgPlus=utils.getEmbeddedBitmap("DebugViewer.treePlus.bmp");
            imgMinus=utils.getEmbeddedBitmap("DebugViewer.treeMinus.bmp");
            imgVar=utils.getEmbeddedBitmap("DebugViewer.treeVariable.bmp");
            imgArray=utils.getEmbeddedBitmap("DebugViewer.treeArray.bmp");
            imgClass=utils.getEmbeddedBitmap("DebugViewer.treeClass.bmp");
        }
        /// <summary>
        /// Chooses which FRAME the next ViewDebugDocument shows; a stepped update sets it back to
        /// 0.
        /// </summary>
        public int StackIndex{set{theStackIndex=value;}}
        /// <summary>
        /// Draws one row's icon, 16 pixels per depth level and 15 high. For depth 2: width 48, a
        /// vertical line at x=9 if bit 0 of treeVector is set, a vertical line at x=9 (only to y=8
        /// when last), a horizontal line from x=9 to x=28, the box at x=21 and the icon at x=34.
        /// </summary>
        private object createBitmap(int depth,int treeVector,int terminator,bool last)
        {
            Bitmap result=new Bitmap((depth+1)*16,15);
            depth--;
            Graphics g=Graphics.FromImage(result);
            // Bit t of treeVector adds a full-height vertical line in column t, for an outer level
            // that has later siblings.
            for(int t=0;t<=depth-1;t++)
            {
                if ((treeVector&1)==1)
                {
                    g.DrawLine(Pens.Gray,16*t+9,0,16*t+9,15);
                }
                treeVector=treeVector>>1;
            }
            // The vertical line into this row stops at mid-height when the row is its parent's
            // last child, so the tree ends there.
            int i=depth-1;
            if (last &(i==depth-1))
            {
                g.DrawLine(Pens.Gray,16*i+9,0,16*i+9,8);
            }
            else
            {
                g.DrawLine(Pens.Gray,16*i+9,0,16*i+9,15);
            }
            // Depth-1 rows have no parent, so they get no horizontal connector.
            if (depth>0)
            {
                g.DrawLine(Pens.Gray,16*depth-7,8,16*(depth+1)-4,8);
            }
            // The box is drawn in the column just left of the icon.
            switch(terminator&0x3)
            {
                case IMG_PLUS:
                    g.DrawImage(imgPlus,16*depth+5,3,9,9);
                    break;
                case IMG_MINUS:
                    g.DrawImage(imgMinus,16*depth+5,3,9,9);
                    break;
                case IMG_BRANCH:
                    g.DrawLine(Pens.Gray,16*depth,8,16*(depth+1),8);
                    break;
                case IMG_NONE:
                    break;
            }
            // Depth is put back so the type icon lands in the row's own last column.
            depth++;
            switch(terminator>>2)
            {
                case 0:
                    g.DrawImage(imgVar,16*depth+2,3);
                    break;
                case IMG_ARRAY>>2:
                    g.DrawImage(imgArray,16*depth+2,3);
                    break;
                case IMG_CLASS>>2:
                    g.DrawImage(imgClass,16*depth+0,0);
                    break;
                case IMG_NONE:
                break;
            }
            return result;
        }
        /// <summary>
        /// The grid is docked with Fill in InitialiseTab, so it follows the tab's size by itself.
        /// </summary>
        public override void Resize(TabPage tab)
        {
        }
        /// <summary>
        /// Must run before ViewDebugDocument, which uses the grid, the history collection and the
        /// two controllers created here.
        /// </summary>
        public override void InitialiseTab(TabPage tab)
        {
            ListGrid=new SourceGrid.Grid();
            clickMemoryHistory=new Microsoft.VisualBasic.Collection();
            tab.Controls.Add(ListGrid);
            ListGrid.Visible=true;
            ListGrid.Dock=DockStyle.Fill;
            tab.Tag=this;
            buttonOpenClickEvent=new SourceGrid.Cells.Controllers.Button();
            buttonOpenClickEvent.Executed+=new EventHandler(this.navOpenClicked);
            buttonCloseClickEvent=new SourceGrid.Cells.Controllers.Button();
            buttonCloseClickEvent.Executed+=new EventHandler(this.navCloseClicked);
        }
        /// <summary>
        /// Walks up from the row and, at each shallower row (an ancestor), adds 1 if the current
        /// node is not that ancestor's last child, then shifts left and moves up, stopping at depth
        /// 1. For a depth-3 row, bit 1 says whether the row has later siblings and bit 0 says
        /// whether its depth-2 parent does. A depth-1 row gives 0.
        /// </summary>
        private int createTreeVector(int index)
        {
            int result=0;
            XmlNode node=(XmlNode)ListGrid[index,COL_ICON].Tag;
            int depth=Convert.ToInt32(ListGrid[index,COL_DEPTH].Value);
            while(index>1)
            {
                index--;
                int newDepth=Convert.ToInt32(ListGrid[index,COL_DEPTH].Value);
                if (newDepth<depth)
                {
                    XmlNode candidateParent=(XmlNode)ListGrid[index,COL_ICON].Tag;
                    // The ancestor's Tag is its member node, and lookupCrossLink turns it into the
                    // referenced element whose children are on the rows below.
                    if (((XmlNode)lookupCrossLink[candidateParent]).LastChild!=node)
                    {
                        result++;
                    }
                    depth=newDepth;
                    if (depth==1) break;
                    result=result<<1;
                    node=candidateParent;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds text such as "{ 1 , 2 , 3 }" from the ARRAY element referenced by the node's
        /// text. It returns early once the text grows past maxLen, with no closing brace. An ARRAY
        /// with no children gives just "{ ".
        /// </summary>
        private string createArraySummaryBuilder(XmlNode node,int maxLen)
        {
            string ctype=node.Attributes.GetNamedItem("type").Value;
            string summary="";
            bool multiDim=ctype.Contains("[[")|ctype.Contains("[][]");
            string arrayRef="";
            bool isChar=ctype.StartsWith("char");
            bool isString=ctype.StartsWith("String");
            if (node.Name=="array")
            {
                // The first character of the reference text is dropped to get the id matched in
                // the XPath.
                arrayRef=node.FirstChild.Value.Substring(1);
            }
            else
            {
                arrayRef=node.FirstChild.Value.Substring(1);
            }
            XmlNode array=CurrentXmlDoc.SelectSingleNode("//ARRAY[@id=\""+arrayRef+"\"]");
            summary=summary+"{ ";
            foreach(XmlNode element in array.ChildNodes)
            {
                if (multiDim)
                {
                    // Nested arrays are summarised one by one, and each is cut to 100 characters
                    // by createArraySummary.
                    summary=summary+createArraySummary(element);
                }
                else if (isChar)
                {
                    // Char elements hold a numeric code, shown as the code followed by the
                    // character, e.g. "65'A'".
                    summary=summary+element.FirstChild.Value+"'"+Microsoft.VisualBasic.Strings.Chr(Convert.ToInt32(element.FirstChild.Value))+"'";
                }
                else if (isString)
                {
                    if (element.FirstChild.Value=="null")
                    {
                        summary=summary+"null";
                    }
                    else
                    {
                        summary=summary+"\""+element.FirstChild.Value+"\"";
                    }
                }
                else
                {
                    summary=summary+element.FirstChild.Value;
                }
                if (element==array.LastChild)
                {
                    summary=summary+" }";
                }
                else
                {
                    summary=summary+" , ";
                }
                if (summary.Length> maxLen) return summary; 
            }
            return summary;
        }
        /// <summary>
        /// Asks the builder to stop past 101 characters, so any longer text is cut to 100 and gets
        /// "..." added. A 150-character summary becomes its first 100 characters plus "...".
        /// </summary>
        private string createArraySummary(XmlNode node)
        {
            int maxWidth=100;
            string summary=createArraySummaryBuilder(node,maxWidth+1);
            if (summary.Length>maxWidth)
            {
                return summary.Substring(0,maxWidth)+"...";
            }
            else
            {
                return summary;
            }
        }
        /// <summary>
        /// Inserts one grid row at the given index and pushes the rows below it down. A member
        /// without a name attribute is an array element and is labelled by its index, e.g. "[3]".
        /// </summary>
        private void insertRow(XmlNode node,int row,int depth,bool last,int treeVector)
        {
            SourceGrid.Grid grid=this.ListGrid;
            SourceGrid.Cells.Cell cell;
            XmlNode nameAttr=node.Attributes.GetNamedItem("name");
            string name="array";
            if (nameAttr!=null)
            {
                name=nameAttr.FirstChild.Value;
            }
            else
            {
                name="["+node.Attributes.GetNamedItem("index").Value+"]";
            }
            string type=node.Name;
            grid.Rows.Insert(row);
            cell=new SourceGrid.Cells.Cell();
            // The default icon (IMG_NONE) is a variable icon with no box. Object and array rows
            // replace it below with a plus box, a Tag and the open controller.
            grid[row,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,treeVector,IMG_NONE,last));
            grid[row,COL_NAME]=new SourceGrid.Cells.Cell(name);
            // Stored as text; the other methods read it back with Convert.ToInt32.
            grid[row,COL_DEPTH]=new SourceGrid.Cells.Cell(depth.ToString());
            switch(type)
            {
                case "object":
                case "OBJECT":
                    grid[row,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,treeVector,IMG_CLASS,last));
                    grid[row,COL_ICON].Tag=node;
                    grid[row,COL_ICON].AddController(buttonOpenClickEvent);
                    grid[row,COL_VALUE]=new SourceGrid.Cells.Cell(type);
                    grid[row,COL_TYPE]=new SourceGrid.Cells.Cell(type);
                    break;
                case "array":
                case "ARRAY":
                    grid[row,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,treeVector,IMG_ARRAY,last));
                    grid[row,COL_ICON].Tag=node;
                    grid[row,COL_ICON].AddController(buttonOpenClickEvent);
                    grid[row,COL_TYPE]=new SourceGrid.Cells.Cell(node.Attributes.GetNamedItem("type").Value);
                    // If the summary fails, for example when the referenced ARRAY is not found,
                    // the value cell stays empty and the row is still added.
                    try
                    {
                        grid[row,COL_VALUE]=new SourceGrid.Cells.Cell(createArraySummary(node));
                    }
                    catch
                    {
                    }
                    break;
                case "char":
                    grid[row,COL_TYPE]=new SourceGrid.Cells.Cell(type);
                    grid[row,COL_VALUE]=new SourceGrid.Cells.Cell(node.FirstChild.Value+"'"+Microsoft.VisualBasic.Strings.Chr(Convert.ToInt32(node.FirstChild.Value))+"'");
                    break;
                case "String":
                    grid[row,COL_TYPE]=new SourceGrid.Cells.Cell(type);
                    if (node.FirstChild.Value=="null")
                    {
                        grid[row,COL_VALUE]=new SourceGrid.Cells.Cell("null");
                    }
                    else
                    {
                        grid[row,COL_VALUE]=new SourceGrid.Cells.Cell("\""+node.FirstChild.Value+"\"");
                    }
                    break;
                default:
                    grid[row,COL_TYPE]=new SourceGrid.Cells.Cell(type);
                    grid[row,COL_VALUE]=new SourceGrid.Cells.Cell(node.FirstChild.Value);
                    break;
            }
        }
        /// <summary>
        /// Key for clickMemoryHistory, made as class.method.signature. A missing attribute makes
        /// the Value access throw, so the frame falls back to "UnknownFrame".
        /// </summary>
        private string getFrameName(XmlNode node)
        {
            try
            {
                string klass=node.Attributes.GetNamedItem("class").Value;
                string method=node.Attributes.GetNamedItem("method").Value;
                string signature=node.Attributes.GetNamedItem("signature").Value;
                return klass+"."+method+"."+signature;
            }
            catch
            {
                return "UnknownFrame";
            }
        }
        /// <summary>
        /// Clears the grid, adds a header row, fills depth-1 rows from the selected frame, reopens
        /// the rows saved for that frame and adds an empty trailing row. Any exception leaves
        /// whatever rows were built so far.
        /// </summary>
        public override void ViewDebugDocument(XmlDocument doc,bool stepped)
        {
            fullView=true;
            if (stepped)
            {
                theStackIndex=0;
            }
            lookupCrossLink=new System.Collections.Hashtable();

            SourceGrid.Grid grid=this.ListGrid;
            grid.BackColor=Color.White;
            grid.Rows.Clear();
            grid.SelectionMode=GridSelectionMode.Cell;
            grid.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
            grid.ColumnsCount=5;
            grid.Rows.Insert(0);
            // The three visible fixed columns take 300 pixels, so the value column gets the rest
            // of the tab width.
            grid.Columns[COL_DEPTH].Width=0;
            grid.Columns[COL_ICON].Width=100;
            grid.Columns[COL_TYPE].Width=100;
            grid.Columns[COL_NAME].Width=100;
            grid.Columns[COL_VALUE].Width=tab.Width-300;
            grid.FixedRows=1;
            grid[0,COL_ICON]=new SourceGrid.Cells.ColumnHeader("");
            grid[0,COL_TYPE]=new SourceGrid.Cells.ColumnHeader("Type");
            grid[0,COL_NAME]=new SourceGrid.Cells.ColumnHeader("Name");
            grid[0,COL_VALUE]=new SourceGrid.Cells.ColumnHeader("Value");
            try
            {
                if (doc!=null)
                {
                    XmlNodeList frames=doc.SelectNodes("//THREADS/THREAD/FRAME");
                    // Frames from every THREAD are indexed together in document order, so the
                    // stack index counts across threads.
                    XmlNode frame=frames[theStackIndex];
                    XmlNode last=frame.LastChild;
                    int i=1;
                    foreach(XmlNode node in frame)
                    {
                        insertRow(node,i,1,node==last,1);
                        i++;
                    }
                    string frameName=getFrameName(frame);
                    // Each frame name has its own open-row list, so moving between frames keeps
                    // each frame's expansion.
                    if (clickMemoryHistory.Contains(frameName))
                    {
                        clickMemory=(Microsoft.VisualBasic.Collection)clickMemoryHistory[frameName];
                    }
                    else
                    {
                        clickMemory=new Microsoft.VisualBasic.Collection();
                        clickMemoryHistory.Add(clickMemory,frameName,null,null);
                    }
                    // Reopend all the nodes that were open previously.
                    try
                    {
                        // Indices are replayed in the order they were opened. Each stored index
                        // was valid when its row was opened, so the rows inserted by earlier
                        // replays put later rows back at the same positions. A failure stops the
                        // replay and the grid stays partly expanded.
                        foreach(string s in clickMemory)
                        {
                            int n=int.Parse(s);
                            openObject(n);
                        }
                    }
                    catch
                    {
                    }
                    // The trailing row's depth of 1 ends deleteDepth's loop and stops a last real
                    // row from being treated as its group's end only because it is at the grid's
                    // end.
                    i=grid.Rows.Count;
                    grid.Rows.Insert(i);
                    grid[i,COL_VALUE]=new SourceGrid.Cells.Cell("");
                    grid[i,COL_DEPTH]=new SourceGrid.Cells.Cell("1");
                }
            }
            catch
            {
            }
            fullView=false;
            grid.Refresh();
        }
        /// <summary>
        /// Removes the clicked row's descendants, then redraws its icon with a plus box. The icon
        /// cell is a new object, so the open controller and the Tag must be attached again.
        /// </summary>
        private void navCloseClicked(object sender,EventArgs e)
        {
            SourceGrid.Cells.Cell cell=((CellContext)sender).Cell;
            XmlNode node=(XmlNode)cell.Tag;
            int index=cell.Row.Index;
            int depth=Convert.ToInt32(ListGrid[index,COL_DEPTH].Value);
            // Descendants start right below the clicked row.
            deleteDepth(index+1,depth);
            bool last=true;
            if (index+1<ListGrid.Rows.Count)
            {
                last=Convert.ToInt32(ListGrid[index+1,COL_DEPTH].Value)<depth;
            }
            if (node.Name=="array")
            {
                ListGrid[index,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,createTreeVector(index),IMG_ARRAY,last));
            }
            else
            {
                ListGrid[index,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,createTreeVector(index),IMG_CLASS,last));
            }
            ListGrid[index,COL_ICON].AddController(buttonOpenClickEvent);
            ListGrid[index,COL_ICON].Tag=node;
            ListGrid.Refresh();
        }
        /// <summary>
        /// A row is last when there is no next row or the next row is shallower. A next row at the
        /// same depth is a later sibling.
        /// </summary>
        private bool isLastInGroup(int index)
        {
            bool result=true;
            if (index+1<ListGrid.Rows.Count)
            {
                int depth=Convert.ToInt32(ListGrid[index,COL_DEPTH].Value);
                if (index+1<ListGrid.Rows.Count)
                {
                    result=Convert.ToInt32(ListGrid[index+1,COL_DEPTH].Value)<depth;
                }
            }
            return result;
        }
        /// <summary>
        /// Expands the row at index. The last flag and the tree vector are computed before the
        /// children are inserted, because isLastInGroup looks at index+1, which would then be the
        /// first child.
        /// </summary>
        private void openObject(int index)
        {
            XmlNode node=(XmlNode)ListGrid[index,COL_ICON].Tag;
            int depth=Convert.ToInt32(ListGrid[index,COL_DEPTH].Value);
            object last=isLastInGroup(index);
            int treeVector=createTreeVector(index);
            if (node.Name=="array")
            {
                insertArray(node,index+1,depth+1,treeVector);
                // IMG_ARRAY|IMG_MINUS gives an array icon with a minus box.
                ListGrid[index,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,treeVector,IMG_ARRAY|IMG_MINUS,(bool)last));
            }
            else
            {
                insertObject(node,index+1,depth+1,treeVector);
                ListGrid[index,COL_ICON]=new SourceGrid.Cells.Image(createBitmap(depth,treeVector,IMG_CLASS|IMG_MINUS,(bool)last));
            }
            ListGrid[index,COL_ICON].AddController(buttonCloseClickEvent);
            ListGrid[index,COL_ICON].Tag=node;
            // During a full rebuild the refresh is left to ViewDebugDocument.
            if (!fullView) ListGrid.Refresh();
            // Collection.Add throws on a duplicate key, so an index already stored is not added
            // again.
            if (clickMemory!=null)
            {
                if (!clickMemory.Contains(index.ToString()))
                {
                    clickMemory.Add(index.ToString(),index.ToString(),null,null);
                }
            }
        }
        /// <summary>
        /// Called by the shared open controller; the sender is the clicked cell's context.
        /// </summary>
        private void navOpenClicked(object sender,EventArgs e)
        {
            SourceGrid.Cells.Cell cell=((CellContext)sender).Cell;
            XmlNode node=(XmlNode)cell.Tag;
            int index=cell.Row.Index;
            openObject(index);
        }
        /// <summary>
        /// Looks up the ARRAY whose id is the node's text without its first character, records the
        /// link for createTreeVector, and inserts its children as consecutive rows. If no ARRAY is
        /// found, null is recorded and no rows are inserted.
        /// </summary>
        private void insertArray(XmlNode objectNode,int index,int depth,int treeVector)
        {
            string objectId=objectNode.FirstChild.Value;
            // Find referenced node
            XmlNode parentNode=CurrentXmlDoc.SelectSingleNode("//ARRAY[@id=\""+objectId.Substring(1)+"\"]");
            // Hashtable.Add throws on a key that is already present, and the same node can be
            // opened more than once.
            if (!lookupCrossLink.Contains(objectNode))
            {
                lookupCrossLink.Add(objectNode,parentNode);
            }
            if (parentNode!=null)
            {
                XmlNode last=parentNode.LastChild;
                foreach(XmlNode node in parentNode.ChildNodes)
                {
                    insertRow(node,index,depth,node==last,treeVector);
                    index++;
                }
            }
        }
        /// <summary>
        /// Same as insertArray, but looks up an OBJECT element, so object members become the child
        /// rows.
        /// </summary>
        private void insertObject(XmlNode objectNode,int index,int depth,int treeVector)
        {
            string objectId=objectNode.FirstChild.Value;
            // Find referenced node
            XmlNode parentNode=CurrentXmlDoc.SelectSingleNode("//OBJECT[@id=\""+objectId.Substring(1)+"\"]");
            if (!lookupCrossLink.Contains(objectNode))
            {
                lookupCrossLink.Add(objectNode,parentNode);
            }
            if (parentNode!=null)
            {
                XmlNode last=parentNode.LastChild;
                foreach(XmlNode node in parentNode.ChildNodes)
                {
                    insertRow(node,index,depth,node==last,treeVector);
                    index++;
                }
            }
        }
        /// <summary>
        /// index is the first child row, so index-1 is the row being closed; its entry is removed
        /// from clickMemory, and a missing key throws and is ignored.
        /// </summary>
        private void deleteDepth(int index,int depth)
        {
            try
            {
                clickMemory.Remove((index-1).ToString());
            }
            catch
            {
            }
            SourceGrid.Grid grid=this.ListGrid;
            int j=0;
            // Each removal shifts the next row into the same index, so the loop keeps reading that
            // index until it finds a row at the closed row's depth or shallower.
            while (Convert.ToInt32(grid[index,COL_DEPTH].Value)>depth)
            {
                string num=(index+j).ToString();
                j++;
                if (clickMemory.Contains(num))
                {
                    clickMemory.Remove(num);
                }
                j++;
                grid.Rows.Remove(index);
                // Stops at the end of the grid, which is only reached if the trailing row is
                // missing.
                if (index==grid.Rows.Count) break;
            }
        }
    }
}
