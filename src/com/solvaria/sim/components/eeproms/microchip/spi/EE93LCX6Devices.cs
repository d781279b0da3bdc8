/*
 * Binds the two family flags of EE93LCX6 to named parts, one class per size and variant. The
 * number passed selects capacity and address width in the base Device setter.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.eeproms.microchip.spi
{
	/// <summary>
	/// 93LC46 in 8-bit organisation
	/// </summary>
	[ComVisible(true)]
	public class EE93LC46A : EE93LCX6
	{
		/// <summary>
		/// A variants pass true as the first flag, which fixes 8-bit words and drops the ORG pin.
		/// </summary>
		public EE93LC46A() : base(46, true, false) { }
	}

	/// <summary>
	/// 93LC46 in 16-bit organisation
	/// </summary>
	[ComVisible(true)]
	public class EE93LC46B : EE93LCX6
	{
		/// <summary>
		/// B variants pass true as the second flag, which fixes 16-bit words and drops the ORG pin.
		/// </summary>
		public EE93LC46B() : base(46, false, true) { }
	}

	/// <summary>
	/// 93LC46 with selectable organisation (ORG pin)
	/// </summary>
	[ComVisible(true)]
	public class EE93LC46C : EE93LCX6
	{
		/// <summary>
		/// C variants pass both flags false, as the parameterless EE93LCX6 constructor does. ORG
		/// must then be wired, and it chooses the word width at each CS rise.
		/// </summary>
		public EE93LC46C() : base(46, false, false) { }
	}

	[ComVisible(true)]
	public class EE93LC56A : EE93LCX6
	{
		public EE93LC56A() : base(56, true, false) { }
	}

	[ComVisible(true)]
	public class EE93LC56B : EE93LCX6
	{
		public EE93LC56B() : base(56, false, true) { }
	}

	[ComVisible(true)]
	public class EE93LC56C : EE93LCX6
	{
		public EE93LC56C() : base(56, false, false) { }
	}

	[ComVisible(true)]
	public class EE93LC66A : EE93LCX6
	{
		public EE93LC66A() : base(66, true, false) { }
	}

	[ComVisible(true)]
	public class EE93LC66B : EE93LCX6
	{
		public EE93LC66B() : base(66, false, true) { }
	}

	[ComVisible(true)]
	public class EE93LC66C : EE93LCX6
	{
		public EE93LC66C() : base(66, false, false) { }
	}

	[ComVisible(true)]
	public class EE93LC76A : EE93LCX6
	{
		public EE93LC76A() : base(76, true, false) { }
	}

	[ComVisible(true)]
	public class EE93LC76B : EE93LCX6
	{
		public EE93LC76B() : base(76, false, true) { }
	}

	[ComVisible(true)]
	public class EE93LC76C : EE93LCX6
	{
		public EE93LC76C() : base(76, false, false) { }
	}

	[ComVisible(true)]
	public class EE93LC86A : EE93LCX6
	{
		public EE93LC86A() : base(86, true, false) { }
	}

	[ComVisible(true)]
	public class EE93LC86B : EE93LCX6
	{
		public EE93LC86B() : base(86, false, true) { }
	}

	[ComVisible(true)]
	public class EE93LC86C : EE93LCX6
	{
		public EE93LC86C() : base(86, false, false) { }
	}
}
