/*
 * Keeps the simulated circuit as a list of components wrapped in BoardComponent entries. Adding or
 * removing a component that implements IDebuggable notifies the matching handler, and removal also
 * detaches every wire on the component's pins. Reset and Tick are forwarded to each component in
 * the order they were added. A wire joins two pins, and each connected pin points back to its
 * wire.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace garvalin
{
	public class BoardComponent
	{
		public IElectronicComponent component;
	}

	public class Board
	{
		List<BoardComponent> components;

		// Events raised in cases of debuggability
    public EventHandler<DebuggableComponentAddedEventArgs> DebuggableComponentAdded;
    public EventHandler<DebuggableComponentRemovedEventArgs> DebuggableComponentRemoved;

		public Board()
		{
			components = new List<BoardComponent>();
		}

		public void AddComponent(IElectronicComponent component)
		{
			// Add component
			BoardComponent boardComponent = new BoardComponent();
			boardComponent.component = component;
			components.Add(boardComponent);

			// And raise event if component is debuggable
			if (component is IDebuggable && DebuggableComponentAdded != null)
			{
				// Raised only after the component is stored, and only when a handler is attached.
				DebuggableComponentAdded(this, new DebuggableComponentAddedEventArgs((IDebuggable)component));
			}
		}

		private void RemoveConnectedWires(IElectronicComponent component)
		{
			// For each connected pin, the far end is whichever wire slot does not hold this pin;
			// DisconnectPins then clears both pins and both slots.
			foreach (Pin pin in component.GetPins())
				if (pin.Connection != null)
				{
					Pin otherPin;
					if (pin.Connection.Connections[0] == pin)
            otherPin = pin.Connection.Connections[1];
          else
            otherPin = pin.Connection.Connections[0];

					DisconnectPins(pin, pin.Connection, otherPin);
				}
		}

		public void RemoveComponent(IElectronicComponent component)
		{
			foreach (BoardComponent bc in components)
			{
				if (bc.component == component)
				{
          // Raised before the wires are detached and the entry removed, so handlers still see the
          // component connected.
          if (component is IDebuggable && DebuggableComponentRemoved != null)
          {
            DebuggableComponentRemoved(this, new DebuggableComponentRemovedEventArgs((IDebuggable)component));
          }
					RemoveConnectedWires(bc.component);
					components.Remove(bc);
					// The break matters: Remove changes the list being enumerated, and continuing
					// the foreach would throw InvalidOperationException.
					break;
				}
			}
		}

		private void ConnectPins(Pin pin1, Wire wire, Pin Pin2)
		{
			pin1.Connection = wire;
			wire.Connections[0] = pin1;
			wire.Connections[1] = Pin2;
			Pin2.Connection = wire;
		}

		private void DisconnectPins(Pin pin1, Wire wire, Pin Pin2)
		{
			pin1.Connection = null;
			wire.Connections[0] = null;
			wire.Connections[1] = null;
			Pin2.Connection = null;
		}

    public void Reset()
    {
      foreach (BoardComponent bc in components)
      {
        bc.component.Reset();
      }
    }

		public void Tick()
		{
			foreach (BoardComponent bc in components)
			{
				bc.component.Tick();
			}
		}

		/// <summary>
		/// Returns the list count when the component is absent, for example 3 on a board of three
		/// components, so callers must compare against Count.
		/// </summary>
		private int GetComponentIndex(IElectronicComponent component)
		{
			int i = 0;
			foreach (BoardComponent bc in components)
			{
				if (bc.component == component)
					break;
				i++;
			}
			return i;
		}

		/// <summary>
		/// Matches pins by reference across every component; null means no component on the board
		/// owns the pin.
		/// </summary>
		private IElectronicComponent GetComponentFromPin(Pin pin)
		{
			foreach (BoardComponent bc in components)
			{
				foreach (Pin p in bc.component.GetPins())
				{
					if (pin == p)
						return bc.component;
				}
			}
			return null;
		}
		
    #region Events

    public class DebuggableComponentAddedEventArgs : EventArgs
    {
      public IDebuggable Debuggable { get; private set; }

      public DebuggableComponentAddedEventArgs(IDebuggable Debuggable)
      {
        this.Debuggable = Debuggable;
      }
    }
    public class DebuggableComponentRemovedEventArgs : EventArgs
    {
      public IDebuggable Debuggable { get; private set; }

      public DebuggableComponentRemovedEventArgs(IDebuggable Debuggable)
      {
        this.Debuggable = Debuggable;
      }
    }

    #endregion
	}

	public class BoardInfo
	{
		public bool IsNamed { get; set; }
		public string name { get; set; }
		public Board board { get; set; }
	}
}
