/*
 * A host that carries a toolkit, SVG surface, path, property set and product number, plus an
 * initialise call.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBSVGHost
  {
    IPlatformToolkit PlatformToolkit { get; set; }

    IopenVBBSVG SVG { get; set; }

    string Path { get; set; }

    IopenNorroTo Properties { get; set; }

    void initialise();

    int Product { get; set; }
  }
}
