/*
 * A property collection: add, remove, list, find or create by name, a custom editor for the set, a
 * change notice, and XML export.
 */
namespace com.solvaria.interfaces
{
  public interface IopenNorroTo
  {
    int Count { get; }

    void add(IopenBELNONORProperty property);

    void remove(IopenBELNONORProperty property);

    IopenBELNONORProperty[] getProperties();

    IopenBELNONORProperty getNamedProperty(string name);

    IopenBELNONORProperty createProperty(string name);

    bool hasCustomEditor();

    void setCustomEditor(string editor, string initialiser);

    void doCustomEdit();

    void propertyChanged();

    string ToXml();
  }
}
