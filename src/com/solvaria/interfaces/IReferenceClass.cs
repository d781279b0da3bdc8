/*
 * A named class entry whose CreateInstance builds a component from properties, an SVG surface,
 * relations and loaded properties.
 */
namespace com.solvaria.interfaces
{
  public interface IReferenceClass
  {
    string ClassName { get; }

    string ReferenceName { get; }

    IopenBELNONORInterface CreateInstance(IopenNorroTo p, IopenVBBSVG svg, IOpenBELNONORCollection relations, IopenNorroTo loadedProperties);
  }
}
