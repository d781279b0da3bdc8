namespace ZalraTro
{
    /// <summary>
    /// Event codes a control hands to GraphicEngine.raiseEventForTopmostObject; their values are
    /// ZalraTroEngine's event codes.
    /// </summary>
    static class ModuleThread
    {
        public enum EventId
        {
            ON_MOUSE_EVENT = ZalraTroEngine.MOUSE_EVENT_CLICK,
            ON_KEY_PRESS = ZalraTroEngine.KEYPRESS_EVENT,
            ON_KEY_DOWN = ZalraTroEngine.KEYDOWN_EVENT,
            ON_KEY_UP = ZalraTroEngine.KEYUP_EVENT
        }

        public enum MouseEvent
        {
            MOUSE_UP = ZalraTroEngine.MOUSE_EVENT_MOUSEUP
        }

        public enum ButtonValue
        {
            BUTTON_1 = 1
        }
    }
}
