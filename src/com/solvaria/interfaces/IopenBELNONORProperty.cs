/*
 * One named property with descriptions, a string value, a list of options, custom editor settings,
 * and tagged extra values through GetProperty and SetProperty.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORProperty
  {
    string Name { get; set; }

    string Description { get; set; }

    string DescriptionEnglish { get; }

    string Value { get; set; }

    /// <summary>
    /// UpdateValue is write-only and is separate from the readable and writable Value.
    /// </summary>
    string UpdateValue { set; }

    IopenBELNONORList Options { get; }

    string CustomEditorParams { get; }

    void setCustomEditor(string editor, string params_Renamed);

    string getCustomEditor();

    bool hasCustomEditor();

    void doCustomEdit();

    string GetProperty(string tag);

    void SetProperty(string tag, string value);

    void Dispose();
  }
}
