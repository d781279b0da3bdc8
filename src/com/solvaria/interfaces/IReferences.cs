/*
 * Component classes looked up by name, library XML documents, definitions in schematic or
 * non-schematic form, and icons.
 */
using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  public interface IReferences
  {
    /// <summary>
    /// ClassExists also takes the application object, unlike getClass.
    /// </summary>
    bool ClassExists(IVBBApp app, string className);

    IReferenceClass getClass(string className);

    List<IopenBELNONORXmlDocument> GetLibraryXmlDocs();

    string GetDefinition(string defName, bool schematic);

    IBitmap GetIcon(string defName);
  }
}
