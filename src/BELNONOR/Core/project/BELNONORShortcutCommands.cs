/*
 * Lists the editor shortcut commands as an enum whose implicit values count up from 0, so None is
 * 0, and inserting a member shifts every later value.
 */
namespace BELNONOR.Core.project
{
    public enum BELNONORShortcutCommands
    {
        None,
        SelectMode,
        MoveMode,
        ZoomMode,
        PanMode,
        LinkMode,
        JunctionMode,
        NetMode,
        RotateLeft,
        RotateRight,
        Cut,
        Copy,
        Paste,
        Undo,
        Redo,
        Delete,
        ZoomIn,
        ZoomOut,
        Origin,
        Save,
        SelectNone,
        SwitchLayout,
        ShowProperties,
        ShowToolbox,
    }
}
