/*
 * Holds a set of pins in two ways: a list in insertion order and a dictionary keyed by each pin's
 * object key, so pins can be reached by index or by key. appendPins merges another set and skips
 * keys already present. getClosestPin scans for the pin nearest in screen distance. pick passes a
 * point pick on to every pin.
 */
using System;
using System.Collections.Generic;
using ZalraTro.Interfaces;

namespace ZalraTro {
  public class dxPins {
    private GraphicEngine g;
    /// <summary>
    /// Keyed by getObjectKey() and kept in step with myPinsList, so both must change together.
    /// </summary>
    private Dictionary<String, dxoPin> myPinsLookup = new Dictionary<String, dxoPin>(); // of dxoPin
    private List<dxoPin> myPinsList = new List<dxoPin>();
    public dxPins(GraphicEngine g) {
      this.g = g;
    }
    public dxPins() {
    }
    /// <summary>
    /// A duplicate key makes Dictionary.Add throw ArgumentException, and by then the pin is already
    /// in the list.
    /// </summary>
    public void addPin(dxoPin p) {
      myPinsList.Add(p);
      myPinsLookup.Add(p.getObjectKey(), p);
    }

    public Dictionary<String, dxoPin> Pins {
      get { return myPinsLookup; }
    }
    public int Count {
      get {
        return myPinsList.Count;
      }
    }
    public IDXRenderable getPin(int index) {
      return myPinsList[index];
    }
    /// <summary>
    /// Pins whose key is already here are skipped, so appending the same set twice adds nothing;
    /// the cast requires every entry to be a dxoPin.
    /// </summary>
    public void appendPins(dxPins pins) {
      int i = 0;
      for (i = 0; i < pins.Count; i++) {
        if (!myPinsLookup.ContainsKey(pins.getPin(i).getObjectKey())) {
          addPin((dxoPin)(pins.getPin(i)));
        }
      }
    }
    /// <summary>
    /// this function returns the closest pin from a list of pins.
    /// </summary>
    /// <returns>the closest pin-object</returns>
    public dxoPin getClosestPin(int x, int y) {
      // With exactly one pin it is returned without measuring; with no pins the loop never runs
      // and null is returned.
      if (myPinsList.Count == 1) {
        return myPinsList[0];
      }
      double distance = double.MaxValue;
      dxoPin res = null;
      foreach (dxoPin p in myPinsList) {
        double checkDist = ZalraTroEngine.getScreenDistance(x, y, p);

        // Strict less-than keeps the earliest pin when two are equally close.
        if (checkDist < distance) {
          distance = checkDist;
          res = p;
        }
      }
      return res;
    }

    public void pick(int x, int y, 
      List<IDXRenderable> pickList, 
      Dictionary<String, IDXRenderable> pickLookup,GraphicEngine g) {
      foreach (dxoPin p in myPinsList) {
        p.pick(x, y, pickList, pickLookup, g);
      }
    }

    public void pickWindow(int x1, int y1, int x2, int y2, 
      List<IDXRenderable> pickList, 
      Dictionary<String, IDXRenderable> pickLookup) {
    }
  } 
}
