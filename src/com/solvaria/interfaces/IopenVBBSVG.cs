/*
 * The drawing surface for component graphics. Factory methods return IopenBELNONORXmlNode elements
 * for groups, shapes, text, images, pins and packages, and callers place these in groups or
 * frames. Named defs can be stored and then placed by createUse. Refresh calls cover either all
 * content or the selected content.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBSVG
  {
    bool IsGraphicSet { get; }

    void RefreshAll();

    void RefreshSelected();

    void Clear();

    IopenBELNONORXmlNode createGroup();

    /// <summary>
    /// This overload gives the group a default stroke, stroke width, font and font size.
    /// </summary>
    IopenBELNONORXmlNode createGroup(string defaultStroke, int defaultStrokeWidth, string defaultFont, int defaultFontSize);

    void registerDrawingParameter(object parameter);

    /// <summary>
    /// Takes SVG markup as one string; the next overload takes a file name and a node string.
    /// </summary>
    IopenBELNONORXmlNode createGroup(string svg);

    IopenBELNONORXmlNode createGroup(string filename, string node);

    /// <summary>
    /// Returns an IopenVBBSVGFrame, whose createFrame, appendFrame and append let frames nest and
    /// hold nodes.
    /// </summary>
    IopenVBBSVGFrame createFrame();

    /// <summary>
    /// A caller can test defExists before appendDef to add a name only once; createUse refers to
    /// the def by that same name.
    /// </summary>
    bool defExists(string defName);

    void appendDef(string defName, IopenBELNONORXmlNode def);

    /// <summary>
    /// The points are a float array; the stroke and fill colours are strings and the stroke width
    /// is an int.
    /// </summary>
    IopenBELNONORXmlNode createPolygon(float[] points, string stroke, int strokewidth, string fillcolor);

    IopenBELNONORXmlNode createDynamicCircle(float x, float y, float radius, string fillcolor);

    /// <summary>
    /// The createCircle overloads add, in turn, a stroke colour, then a stroke width and a float
    /// opacity.
    /// </summary>
    IopenBELNONORXmlNode createCircle(float x, float y, float radius, string fillcolor);

    IopenBELNONORXmlNode createCircle(float x, float y, float radius, string stroke, string fillcolor);

    IopenBELNONORXmlNode createCircle(float x, float y, float radius, string stroke, int strokewidth, string fillcolor, float opacity);

    /// <summary>
    /// The longer rectangle overload adds a stroke width and a float opacity, in the same order as
    /// createCircle.
    /// </summary>
    IopenBELNONORXmlNode createRectangle(float x, float y, float width, float height, string stroke, string fillcolor);

    IopenBELNONORXmlNode createRectangle(float x, float y, float width, float height, string stroke, int strokeWidth, string fillcolor, float opacity);

    IopenBELNONORXmlNode createDynamicText(float x, float y, string fontfamily, int fontsize, string stroke, string text);

    /// <summary>
    /// The text overloads add writeMode and then anchorMode; the last overload also takes a width
    /// and height box.
    /// </summary>
    IopenBELNONORXmlNode createText(float x, float y, string fontfamily, int fontsize, string stroke, string text);

    IopenBELNONORXmlNode createText(float x, float y, string fontfamily, int fontsize, string stroke, string text, string writeMode);

    IopenBELNONORXmlNode createText(float x, float y, string fontfamily, int fontsize, string stroke, string text, string writeMode, string anchorMode);

    IopenBELNONORXmlNode createText(float x, float y, float width, float height, string fontfamily, int fontsize, string stroke, string text);

    /// <summary>
    /// createLine puts strokeWidth before the stroke colour, as createPinLine does, while
    /// createPolygon, createCircle and createRectangle put the colour first.
    /// </summary>
    IopenBELNONORXmlNode createLine(float x1, float y1, float x2, float y2, int strokeWidth, string stroke);

    /// <summary>
    /// The image overloads add, in turn, a size, then an orientation, then a frame and an opacity;
    /// here opacity is a string, not the float used by circles and rectangles.
    /// </summary>
    IopenBELNONORXmlNode createImage(string imageB64, float x, float y);

    IopenBELNONORXmlNode createImage(string imageB64, float x, float y, float width, float height, float orientation);

    IopenBELNONORXmlNode createImage(string imageB64, float x, float y, float width, float height, float orientation, string frame, string opacity);

    IopenBELNONORXmlNode createImage(string imageB64, float x, float y, float width, float height);

    /// <summary>
    /// The dynamic variant also takes imageType and clipping strings.
    /// </summary>
    IopenBELNONORXmlNode createDynamicImage(string imageB64, float x, float y, float width, float height, string imageType, string clipping);

    /// <summary>
    /// Places a def by name at x, y with an int rotation and a float scale.
    /// </summary>
    IopenBELNONORXmlNode createUse(string def, float x, float y, int rotate, float scale);

    IopenBELNONORXmlNode createPinLine(float x1, float y1, float x2, float y2, int PinNumber);

    /// <summary>
    /// This overload sets the stroke width and then the line colour for the pin line.
    /// </summary>
    IopenBELNONORXmlNode createPinLine(float x1, float y1, float x2, float y2, int PinNumber, int strokewidth, string linecolor);

    IopenBELNONORXmlNode createPinCircle(float cx, float cy, float r, int PinNumber);

    /// <summary>
    /// Takes a PinIndex beside the PinNumber as a separate value.
    /// </summary>
    IopenBELNONORXmlNode createPinCircle(float cx, float cy, float r, int PinNumber, int PinIndex);

    void SetActiveGraphic(IopenBELNONORXmlNode node);

    void SetPassiveGraphic(IopenBELNONORXmlNode node);

    /// <summary>
    /// Builds a package from pin count, spacing, the label, logo, names and pinMap strings, and a
    /// schematic flag.
    /// </summary>
    IopenBELNONORXmlNode createDIP(int pinCount, int pinSpacing, string label, string logo, string names, string pinMap, bool schematic);

    /// <summary>
    /// A read-only property, despite its verb-like name, that returns IGraphics.
    /// </summary>
    IGraphics GetGraphics { get; }
  }
}
