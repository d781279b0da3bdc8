/*
 * Keeps a registry of pinRef objects keyed by each pin's object key, and derives lookups from it
 * by snapped screen position, component, frame, pin index and nearest distance.
 * RefreshPinSnapCoords stamps every pin on a sheet with a snap hash and groups the pins by it.
 * drawRuntimeFlagOverlay and getFusedPinLinks both rely on those hashes, so the refresh has to run
 * after a zoom or pan and before them. getFusedPinLinks turns pins that sit on the same spot into
 * links, and routes through pipe components to reach a pin that is not a pipe. The deletion
 * methods swap in a filtered copy of the registry, and DeletePinsForComponent returns the pins it
 * removed so RestorePinsForComponent can add them back.
 */
using com.solvaria.openBELNONOR.common;
using ZalraTro.Interfaces;
using com.solvaria.interfaces;
using System.Collections.Generic;
using System;
namespace ZalraTro;

public class PinRects
{
    /// <summary>
    /// Groups pins by snap hash. It stays null until RefreshPinSnapCoords first runs, and each call
    /// replaces it whole.
    /// </summary>
    private Dictionary<string, List<pinRef>> _pinsAtSnappedCoords;

    /// <summary>
    /// Append uses Add, so registering a second pin with the same key throws.
    /// </summary>
    private Dictionary<string, pinRef> _PinCollection = new Dictionary<string, pinRef>();

    private bool _disposed = false;

	/// <summary>
	/// The _disposed flag makes a second call do nothing. Both dictionaries are cleared, not set to
	/// null, so the lookup methods keep working and just find nothing.
	/// </summary>
	public void Dispose()
	{
		if (!_disposed)
		{
			_disposed = true;
			if (_PinCollection is not null)
			{
				_PinCollection.Clear();
			}

			if (_pinsAtSnappedCoords != null)
			{
				_pinsAtSnappedCoords.Clear();
			}
		}
	}

	/// <summary>
	/// Returns null both before any refresh and when no pin sits at coord, so callers cannot tell
	/// the two cases apart.
	/// </summary>
	public List<pinRef> PinsAtSnappedCoords(string coord)
    {
        if (_pinsAtSnappedCoords == null)
        {
            return null;
        }

        if (_pinsAtSnappedCoords.ContainsKey(coord))
        {
            return _pinsAtSnappedCoords[coord];
        }

        return null;
    }

    /// <summary>
    /// deleteFramePins and DeletePinsForComponent assign filtered copies through this setter. The
    /// snap-hash groups are not rebuilt when it is set.
    /// </summary>
    public Dictionary<string, pinRef> Pins
    {
        get
        {
            return _PinCollection;
        }
        set
        {
            _PinCollection = value;
        }
    }

    /// <summary>
    /// Draws an overlay on every pin of each voltage that has runtime flags or touches a selected
    /// component, linked pin or selected link. Any exception ends drawing silently, because the
    /// catch below is empty.
    /// </summary>
    public void drawRuntimeFlagOverlay(DrawContext context)
    {
        if (context.g.State.DisableOverlay) return;
        if (context.g.State.OpenBELNONORModel == null) return;
        try
        {
            var overlaySw = System.Diagnostics.Stopwatch.StartNew();
            // Built from every pin on any sheet, so when one selected pin brings a voltage into
            // the overlay, all pins on that voltage are drawn.
            var voltageToPin = new Dictionary<IOpenBELNONORVoltage, List<pinRef>>();
            var selectedIds = context.g.SelectedComponentIds;
            var selectedLinks = context.g.SelectedLinkIds;
            var linkedPins = context.g.LinkedPins;

            // Collect overlay-eligible voltages:
            // 1. All voltages with RuntimeFlags != 0
            // 2. Voltages on selected component pins
            // 3. Voltages on selected link pins
            var overlayVoltages = new Dictionary<int, IOpenBELNONORVoltage>();
            foreach (var v in context.g.State.OpenBELNONORModel.Voltages)
            {
                if (v.RuntimeFlags != 0)
                {
                    overlayVoltages.Add(v.Id, v);
                }
            }

            // Scan pinRefs to find reachable voltages on selected/linked pins
            foreach (pinRef p in Pins.Values)
            {
                // A pin counts as selected if its component is selected, its key is among the
                // linked pins, or the pin itself is in the selected links.
                bool pinSelected = selectedIds.ContainsKey(p.Component.Id) ||
                                   linkedPins.ContainsKey(p.getObjectKey);
                if (!pinSelected) pinSelected = selectedLinks.Contains(p);
                var nets = p.Component.Nets;
                // Pins whose component has no nets, or whose number is past the end of the nets'
                // pin array, are skipped. For example, PinNumber 4 with Pins.Length 4 is skipped.
                if (nets == null || p.PinNumber >= nets.Pins.Length) continue;
                var voltage = nets.getPin(p.PinNumber);
                if (voltage == null) continue;

                // The ContainsKey check stops a duplicate Add when the voltage is already
                // collected, either because of its flags or through an earlier selected pin.
                if (pinSelected && !overlayVoltages.ContainsKey(voltage.Id))
                    overlayVoltages.Add(voltage.Id, voltage);

                // Build voltageToPin from ALL pinRefs (not just overlay voltages)
                if (voltageToPin.ContainsKey(voltage))
                    voltageToPin[voltage].Add(p);
                else
                {
                    var list = new List<pinRef>();
                    list.Add(p);
                    voltageToPin.Add(voltage, list);
                }
            }
            // Keeps one pin per snap hash, so pins stacked on the same spot are drawn once.
            var result = new Dictionary<string, pinRef>();
            foreach (var voltage in overlayVoltages.Values)
            {
                List<pinRef> voltagePinRefs;
                if (voltageToPin.TryGetValue(voltage, out voltagePinRefs))
                {
                    foreach (pinRef p in voltagePinRefs)
                    {
                        // Tag carries the voltage into the drawing loop below. It is also set on
                        // pins that are then skipped for a null hash.
                        p.Tag = voltage;

                        if (p.SnapHash == null)
                        {
                            // A pin without a snap hash means snap coordinates were never
                            // refreshed for it; that pin is skipped and not drawn.
                            continue;
                        }

                        // When two pins share a hash, the pin with the higher ComponentId wins.
                        // For example, with pins from components 3 and 7 at one spot, component
                        // 7's pin is drawn whatever the order. With equal ids, the first pin
                        // stays.
                        if (result.ContainsKey(p.SnapHash))
                        {
                            pinRef item = result[p.SnapHash];
                            if (!ReferenceEquals(item, p) && p.ComponentId > item.ComponentId)
                            {
                                result.Remove(p.SnapHash);
                                result.Add(p.SnapHash, p);
                            }
                        }
                        else
                        {
                            result.Add(p.SnapHash, p);
                        }
                    }
                }
            }
            overlaySw.Stop();
            var drawSw = System.Diagnostics.Stopwatch.StartNew();
            int pinCount = 0;
            foreach (pinRef p in result.Values)
            {
                var voltage = p.Tag;
                var sourceComp = voltage.getVoltageSource();
                var currentItem = p.Component.BELNONORComponent;
                // A pin is marked as the source when its component is, by reference, the voltage's
                // source component. The voltage itself decides whether the pin is a sink.
                bool isSource = ReferenceEquals(p.Component.BELNONORComponent, sourceComp);
                bool isSink = voltage.isARegisteredVoltageSink(currentItem);
                p.getPin().drawOverlay(context, voltage.NetIndex, voltage.RuntimeFlags,
                                       isSource, isSink, voltage.Voltage);
                pinCount++;
            }
            drawSw.Stop();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Linear scan that returns the first pin on g's sheet with this component and pin number, or
    /// null.
    /// </summary>
    public pinRef matchPin(GraphicEngine g, Object component, int pinId)
    {
        foreach (pinRef p in Pins.Values)
        {
            if (p.matchSheet(g) && p.isInComponent(component) && p.PinNumber == pinId)
            {
                return p;
            }
        }
        return null;
    }

    public pinRef matchPin(GraphicEngine g, IOpenBELNONORPin pin)
    {
        foreach (pinRef p in Pins.Values)
        {
            if (p.matchSheet(g) && p.matchPin(pin))
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Depth-first search over the pins listed for a's component. It returns the first non-pipe pin
    /// it finds and recurses into pipe pins, skipping any already in seen so cycles end. It returns
    /// a when the list is null, and null when every branch runs out.
    /// </summary>
    private pinRef resolvePipe(Dictionary<IDXComponentCallback, List<pinRef>> lookup, Dictionary<pinRef, pinRef> seen, pinRef a)
    {
        List<pinRef> list = lookup[a.Component];
        if (list == null)
        {
            return a;
        }
        foreach (pinRef item in list)
        {
            if (item.IsPipe)
            {
                if (seen.ContainsKey(item))
                {
                    continue;
                }
                seen.Add(item, item);
                pinRef pinRef = resolvePipe(lookup, seen, item);
                if (pinRef != null)
                {
                    return pinRef;
                }
            }
            else
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Seeds seen with the start pin so a path that loops back to it is not followed again.
    /// </summary>
    private pinRef resolvePipe(Dictionary<IDXComponentCallback, List<pinRef>> lookup, pinRef a)
    {
        Dictionary<pinRef, pinRef> dictionary = new Dictionary<pinRef, pinRef>();
        dictionary.Add(a, a);
        return resolvePipe(lookup, dictionary, a);
    }

    /// <summary>
    /// Records dst as reachable through the pipe pin's component and sets Linked on that component.
    /// The first pin for a component creates its entry, and later pins are added to the same entry.
    /// </summary>
    private void appendPipe(Dictionary<IDXComponentCallback, LinkedListElement> lookup, pinRef pipePine, pinRef dst)
    {
        pipePine.Component.Linked = true;
        if (lookup.ContainsKey(pipePine.Component))
        {
            lookup[pipePine.Component].addDest(dst);
        }
        else
        {
            lookup.Add(pipePine.Component, new LinkedListElement(dst));
        }
    }

    /// <summary>
    /// The hash depends on zoom and offsets, so it goes stale after any pan or zoom. Pins on other
    /// sheets keep whatever SnapHash they had before.
    /// </summary>
    public void RefreshPinSnapCoords(GraphicEngine g)
    {
        _pinsAtSnappedCoords = new Dictionary<string, List<pinRef>>();
        double xOffset = g.XOffset;
        double yOffset = g.YOffset;
        foreach (pinRef value in Pins.Values)
        {
            if (value.matchSheet(g))
            {
                string text = value.FusedCoords(g.Zoom, xOffset, yOffset);
                value.SnapHash = text;
                // Several pins can share one hash, so each hash holds a list.
                if (!_pinsAtSnappedCoords.ContainsKey(text))
                {
                    _pinsAtSnappedCoords.Add(text, new List<pinRef>());
                }

                _pinsAtSnappedCoords[text].Add(value);
            }
        }
    }

    /// <summary>
    /// Builds links from three passes. First, pins that share a snap hash: two non-pipe pins give a
    /// direct link, and a pair with a pipe pin is recorded for pipe routing. Second, the given
    /// links that touch a pipe. Third, each non-pipe start entry is traced through the pipe graph
    /// to a non-pipe pin. Every pin on the sheet needs a SnapHash here, because a null key makes
    /// the Dictionary throw.
    /// </summary>
    public List<dxLink> getFusedPinLinks(GraphicEngine g, List<dxLink> links)
    {
        double xOffset = g.XOffset;
        double yOffset = g.YOffset;
        Dictionary<string, pinRef> dictionary = new Dictionary<string, pinRef>();
        List<dxLink> list = new List<dxLink>();
        string key = null;
        pinRef otherPin = null;
        List<LinkedListElement> pipeEntries = new List<LinkedListElement>();
        Dictionary<IDXComponentCallback, LinkedListElement> pipeLookup = new Dictionary<IDXComponentCallback, LinkedListElement>();
        dxLink dxLink;
        foreach (pinRef value in Pins.Values)
        {
            if (!value.matchSheet(g))
            {
                continue;
            }

            key = value.SnapHash;
            // Only the first pin seen at a hash is stored, so later pins all pair with it. For
            // example, A, B and C on one spot give links A–B and A–C, not B–C.
            if (dictionary.ContainsKey(key))
            {
                otherPin = dictionary[key];
                // A pipe side gets the other pin added to its component's destinations. A non-pipe
                // side becomes a start entry pointing at the other pin.
                if (value.IsPipe || otherPin.IsPipe)
                {
                    if (value.IsPipe)
                    {
                        appendPipe(pipeLookup, value, otherPin);
                    }
                    else
                    {
                        pipeEntries.Add(new LinkedListElement(value, otherPin));
                    }

                    if (otherPin.IsPipe)
                    {
                        appendPipe(pipeLookup, otherPin, value);
                    }
                    else
                    {
                        pipeEntries.Add(new LinkedListElement(otherPin, value));
                    }
                }
                else
                {
                    dxLink = new dxLink(g, value, otherPin, "belnonor", 3, 1.0, 1);
                    list.Add(dxLink);
                }
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        // Only given links with at least one pipe end are used; links between two non-pipe pins
        // already join real pins.
        foreach (dxLink link in links)
        {
            pinRef pinRef = link.srcPin;
            otherPin = link.dstPin;
            if (pinRef == null || otherPin == null || (!pinRef.IsPipe && !otherPin.IsPipe))
            {
                continue;
            }

            if (pinRef.IsPipe)
            {
                appendPipe(pipeLookup, pinRef, otherPin);
            }
            else
            {
                pipeEntries.Add(new LinkedListElement(pinRef, otherPin));
            }

            if (otherPin.IsPipe)
            {
                appendPipe(pipeLookup, otherPin, pinRef);
            }
            else
            {
                pipeEntries.Add(new LinkedListElement(otherPin, pinRef));
            }
        }

        // joinedPins lets each pin take part in at most one pipe-resolved link. A start entry
        // whose source is already joined is skipped.
        List<pinRef> joinedPins = new List<pinRef>();
        foreach (LinkedListElement item in pipeEntries)
        {
            if (joinedPins.Contains(item.src))
            {
                continue;
            }

            // The traversal's visited list starts with the source pin's own component.
            List<IDXComponentCallback> visited = new List<IDXComponentCallback>();
            visited.Add(item.src.Component);
            pinRef resolvedPin = item.traverseAndResolve(pipeLookup, visited);
            // A link is made only when the traversal ends on a non-pipe pin that is not already
            // joined.
            if (resolvedPin != null && !resolvedPin.IsPipe && !joinedPins.Contains(resolvedPin))
            {
                dxLink = new dxLink(g, item.src, resolvedPin, BELNONORConverter.ToString(0), 3, 1.0, 1);
                list.Add(dxLink);
                joinedPins.Add(item.src);
                joinedPins.Add(resolvedPin);
            }
        }

        return list;
    }

    /// <summary>
    /// Keeps only pins whose component's ActiveName differs from frame. The snap-hash groups still
    /// hold the removed pins until the next refresh.
    /// </summary>
    public void deleteFramePins(string frame)
    {
        Dictionary<string, pinRef> dictionary = new Dictionary<string, pinRef>();
        foreach (pinRef value in Pins.Values)
        {
            if (value.Component.ActiveName != frame)
            {
                dictionary.Add(value.getObjectKey, value);
            }
        }
        Pins = dictionary;
    }

    /// <summary>
    /// Re-adds each pin under its object key. A key that is already present makes Add throw.
    /// </summary>
    public void RestorePinsForComponent(IDXComponentCallback component, List<pinRef> restorePins)
    {
        foreach (pinRef restorePin in restorePins)
        {
            Append(restorePin);
        }
    }

    /// <summary>
    /// Splits the registry: the component's pins are returned, and the rest become the new
    /// registry.
    /// </summary>
    public List<pinRef> DeletePinsForComponent(IDXComponentCallback component)
    {
        Dictionary<string, pinRef> dictionary = new Dictionary<string, pinRef>();
        List<pinRef> list = new List<pinRef>();
        foreach (pinRef value in Pins.Values)
        {
            if (!value.isInComponent(component))
            {
                dictionary.Add(value.getObjectKey, value);
            }
            else
            {
                list.Add(value);
            }
        }
        Pins = dictionary;
        return list;
    }

    /// <summary>
    /// Returns the first pin with this PinIndex in the dictionary's enumeration order, or null.
    /// </summary>
    public static pinRef getPin(Dictionary<string, pinRef> pins, int pinIndex)
    {
        foreach (pinRef value in pins.Values)
        {
            if (value.PinIndex == pinIndex)
            {
                return value;
            }
        }
        return null;
    }

    public Dictionary<string, pinRef> getPinsForComponent(IDXComponentCallback component)
    {
        Dictionary<string, pinRef> dictionary = new Dictionary<string, pinRef>();
        foreach (pinRef value in Pins.Values)
        {
            if (value.isInComponent(component))
            {
                dictionary.Add(value.getObjectKey, value);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Compares integer centre coordinates. It ignores the pin itself and pins of the same
    /// component, and returns the first other pin at the same spot.
    /// </summary>
    public pinRef getPinsAtSameCoords(pinRef p)
    {
        foreach (pinRef value in Pins.Values)
        {
            if (value != p && value.Component != p.Component && value.X == p.X && value.Y == p.Y)
            {
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the frame instance's pins that are not already present. It changes appendMe in place
    /// and returns the same dictionary.
    /// </summary>
    public Dictionary<string, pinRef> appendPinsFromFrameInstance(IDXRenderable renderable, Dictionary<string, pinRef> appendMe)
    {
        foreach (pinRef value in Pins.Values)
        {
            if (value.isInFrame(renderable) && !appendMe.ContainsKey(value.getObjectKey))
            {
                appendMe.Add(value.getObjectKey, value);
            }
        }
        return appendMe;
    }

    /// <summary>
    /// Combines the pin's key with the frame instance's key, so the same pin shown in two frame
    /// instances gets two entries.
    /// </summary>
    private string getUniqueKey(dxoPin p, dxoFrameInstance instance)
    {
        return ((IDXRenderable)p).getObjectKey() + "." + instance.getI.getObjectKey();
    }

    /// <summary>
    /// A known pin has its rectangle re-read and returns its Decorate flag. An unknown pin is
    /// registered and returns false.
    /// </summary>
    public bool updatePin(dxoPin pin, DrawContext context)
    {
        string text = null;
        text = getUniqueKey(pin, context.frameInstance);
        if (Pins.ContainsKey(text))
        {
            return Pins[text].Update();
        }

        Append(new pinRef(pin, context.frameInstance, context.rootComponent, text));
        return false;
    }

    public int Count => Pins.Count;

    public IDXRenderable getPin(int index)
    {
        foreach (pinRef value in Pins.Values)
        {
            if (value.PinIndex == index)
            {
                return value.getPin();
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when there are no pins. On a tie the pin found first is kept, because only a
    /// strictly smaller distance replaces it.
    /// </summary>
    public pinRef getClosestPin(double x, double y)
    {
        double num = 0.0;
        bool flag = true;
        pinRef result = null;
        double val = 0.0;
        foreach (pinRef value in Pins.Values)
        {
            if (flag)
            {
                flag = false;
                result = value;
                num = value.getScreenDistance(x, y);
            }
            else
            {
                val = value.getScreenDistance(x, y);
                if (num > val)
                {
                    num = val;
                    result = value;
                }
            }
        }
        return result;
    }

    public pinRef getClosestPinAbs(double x, double y)
    {
        double num = 0.0;
        bool flag = true;
        pinRef result = null;
        double val = 0.0;
        foreach (pinRef value in Pins.Values)
        {
            if (flag)
            {
                flag = false;
                result = value;
                num = value.getAbsDistance(x, y);
            }
            else
            {
                val = value.getAbsDistance(x, y);
                if (num > val)
                {
                    num = val;
                    result = value;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Accepts the closest pin only within half a scaled grid step. For example, with a grid of 10
    /// the limit is 5: a distance of 4.9 returns the pin and 5.0 returns null.
    /// </summary>
    public pinRef getExactPinScreenCoords(double x, double y, GraphicEngine g)
    {
        double num = g.getScaledGrid() / 2.0;
        pinRef closestPin = getClosestPin(x, y);
        if (closestPin == null)
        {
            return null;
        }

        if (closestPin.getScreenDistance(x, y) < num)
        {
            return closestPin;
        }

        return null;
    }

    /// <summary>
    /// Same rule as the screen version, but uses absolute pin coordinates for the distance.
    /// </summary>
    public pinRef getExactPinAbsoluteCoords(double x, double y, GraphicEngine g)
    {
        double num = g.getScaledGrid() / 2.0;
        pinRef closestPinAbs = getClosestPinAbs(x, y);
        if (closestPinAbs == null)
        {
            return null;
        }

        if (closestPinAbs.getAbsDistance(x, y) < num)
        {
            return closestPinAbs;
        }

        return null;
    }

    private void Append(pinRef p)
    {
        Pins.Add(p.getObjectKey, p);
    }
}
