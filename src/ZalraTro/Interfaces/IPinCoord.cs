/*
 * Exposes a pin's number and X and Y position, with its owning component and that component's id,
 * plus a settable Decorate flag.
 */
using com.solvaria.interfaces;

namespace ZalraTro.Interfaces
{
    public interface IPinCoord
    {
        int ComponentId { get; }

        IDXComponentCallback Component { get; }

        int X { get; }

        int Y { get; }

        int PinNumber { get; }

        bool Decorate { get; set; }
    }
}
