/*
 * Read-only access to modifier key states, scroll positions and the net-line display flag.
 */
namespace com.solvaria.interfaces
{
  public interface IUIInfo
  {
    bool ShiftKey { get; }

    bool AltKey { get; }

    bool CtrlKey { get; }

    int HScroll { get; }

    int VScroll { get; }

    bool ShowNetLines { get; }
  }
}
