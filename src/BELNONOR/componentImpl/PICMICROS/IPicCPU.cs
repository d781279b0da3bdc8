/*
 * Setup and property-change hooks that take a property set, write-only picType and pinCount, and
 * port wiring that reports to a wiring-error sink.
 */
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
  public interface IPicCPU
  {
    void initialise(IopenNorroTo p);

    void propertyChanged(IopenNorroTo p);

    string picType { set; }

    int pinCount { set; }

    void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors WiringErrors);
  }
}
