using garvalin;

namespace ATMega
{
	/// <summary>
	/// The clock system of the ATmega: one Tick per system clock cycle is handed on to each of the
	/// clock domains, which tick their subscribers unless halted (e.g. by a sleep mode).
	/// </summary>
	public class ClockSource
	{
		public enum Clocks
		{
			clkCPU,
			clkIO,
			clkFLASH,
			clkADC,
			clkASY,
			clkWDT,
			clkSLEEP,
			clkT0
		}

		private AbstractClock[] clocks;

		public ClockSource()
		{
			// Indexed by the Clocks enum; the CPU clock comes first so an instruction runs before
			// the peripherals see the same cycle.
			clocks = new AbstractClock[] {
				new CPUClock(), new IOClock(), new FlashClock(), new ADCClock(),
				new AsyncTimerClock(), new WDTClock(), new SleepTimerClock(), new T0Clock() };
		}

		public AbstractClock getClock(Clocks clock)
		{
			return clocks[(int)clock];
		}

		/// <summary>
		/// One system clock cycle.
		/// </summary>
		public void Tick()
		{
			for (int i = 0; i < clocks.Length; i++)
				clocks[i].Pulse();
		}
	}

	/// <summary>
	/// A clock domain. Devices subscribe to tickEvent; halt stops the ticks until resume.
	/// </summary>
	public abstract class AbstractClock
	{
		public delegate void Tick();

		public event Tick tickEvent;

		private bool halted;

		public void halt()
		{
			halted = true;
		}

		public void resume()
		{
			halted = false;
		}

		/// <summary>
		/// Called by the clock source once per system cycle.
		/// </summary>
		internal virtual void Pulse()
		{
			if (!halted)
				RaiseTick();
		}

		protected void RaiseTick()
		{
			Tick handlers = tickEvent;
			if (handlers != null)
				handlers();
		}
	}

	/// <summary>Clock of the CPU core: one tick per system cycle.</summary>
	public class CPUClock : AbstractClock
	{
	}

	/// <summary>Clock of the I/O modules (timers, SPI, ports): one tick per system cycle.</summary>
	public class IOClock : AbstractClock
	{
	}

	/// <summary>Clock of the flash and EEPROM interface: one tick per system cycle.</summary>
	public class FlashClock : AbstractClock
	{
	}

	/// <summary>Clock of the ADC, which divides it by its own prescaler.</summary>
	public class ADCClock : AbstractClock
	{
	}

	/// <summary>Asynchronous timer clock: one tick per system cycle.</summary>
	public class AsyncTimerClock : AbstractClock
	{
	}

	/// <summary>
	/// The watchdog's own 128 kHz oscillator: one tick every 125 cycles of the 16 MHz system clock.
	/// </summary>
	public class WDTClock : AbstractClock
	{
		private const int DIVIDER = 125;
		private int count;

		internal override void Pulse()
		{
			if (++count >= DIVIDER)
			{
				count = 0;
				base.Pulse();
			}
		}
	}

	/// <summary>
	/// Keeps ticking in every sleep mode, so devices that wake the part can watch for their events.
	/// </summary>
	public class SleepTimerClock : AbstractClock
	{
	}

	/// <summary>
	/// External clock on the T0 pin (PD4): ticks once for each rising edge seen on the pin,
	/// sampled once per system cycle.
	/// </summary>
	public class T0Clock : AbstractClock
	{
		private ATMegaPins pins;
		private PowerLevel last;

		public void SetPins(ATMegaPins pins)
		{
			this.pins = pins;
			last = pins[ATMegaPins.Pins.PD4];
		}

		internal override void Pulse()
		{
			if (pins == null)
				return;
			PowerLevel now = pins[ATMegaPins.Pins.PD4];
			bool rising = last == PowerLevel.LOW && now == PowerLevel.HIGH;
			last = now;
			if (rising)
				base.Pulse();
		}
	}
}
