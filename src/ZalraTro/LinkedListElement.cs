using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace ZalraTro {
  public class LinkedListElement {

    public pinRef src;
    public pinRef dst;

    public LinkedListElement(pinRef src, pinRef dst) {
      this.src = src;
      this.dst = dst;
    }

    public LinkedListElement(pinRef src) {
      this.src = src;
    }

    // Sets the dst pin to the specified pin.
    public void addDest(pinRef dst) {
      this.dst = dst;
    }

    /// <summary>
    /// Follows links through pass-through (pipe) parts until it reaches a pin that is not a pipe.
    /// previous lists parts already visited, so the end not yet seen is taken and loops end with
    /// null.
    /// </summary>
    public pinRef traverseAndResolve(Dictionary<IDXComponentCallback, LinkedListElement> list,
        List<IDXComponentCallback> previous) {

      pinRef cur = null;

      if (!previous.Contains(src.Component)) { cur = src; }
      else {
        if (dst == null) { return null; }
        if (!previous.Contains(dst.Component)) { cur = dst; }
        else { return null; }
      }

      // If we do not have any next value, return.
      if (cur == null) { return null; }

      // Check the type of the cur pin. If it is not a connected pipe, then return.
      if (cur.IsPipe) {
        // The Dictionary indexer throws KeyNotFoundException when the part has no entry, so the
        // null check below only catches entries stored as null.
        LinkedListElement nextStop = list[cur.Component];
        if (nextStop == null) { return null; }
        // Marks the pipe as visited before going on, so the next element turns back neither to it
        // nor along a cycle.
        previous.Add(cur.Component);
        return nextStop.traverseAndResolve(list, previous);
      }
      else { return cur;}
    }

  }
}
