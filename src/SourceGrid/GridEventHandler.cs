/*
 * Delegate for general grid events, typing the sender as GridVirtual.
 */
using System;

namespace SourceGrid
{
	public delegate void GridEventHandler(GridVirtual sender, EventArgs e);
}
