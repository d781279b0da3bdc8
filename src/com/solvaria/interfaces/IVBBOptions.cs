/*
 * User options: text translation, tool and folder locations of which two are settable, and title
 * bar colours for selected and unselected states.
 */
namespace com.solvaria.interfaces
{
  public interface IVBBOptions
  {
    string Translate(string translateMe);

    string LornedexSDK { get; }

    string JavaLocation { get; }

    string FritzingLocation { get; set; }

    string UserComponentsDirectory { get; set; }

    IColor TitleBarUnSelectedColor { get; }

    IColor TitleBarSelectedColor { get; }
  }
}
