using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;
using System;

namespace CMOS4000
{
	public class CMOS4K : OpenBELNONORComponent
	{
		string _className;
		/// <summary>
		/// Setting this strips a leading "CMOS", so "CMOS4555" is stored as "4555". That is the
		/// form passed to PinDef.Component when the DIP outline is built.
		/// </summary>
		public string ClassName { 
							get { return _className; }
							set {
								if (value.StartsWith("CMOS"))
									_className=value.Substring(4);
								else
									_className=value;
					
							}}
		public CMOS4K(IVBBApp solutionInfo,string name)
			: base(solutionInfo, "CMOS4000")
		{
			// This runs through the setter, so the name passed in by each chip is stored without
			// its "CMOS" prefix.
			ClassName = name;
		}
		public virtual void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
		}
		/// <summary>
		/// This is sealed so every CMOS4K chip wires its pins only through DoWirePins.
		/// </summary>
		public override sealed void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			DoWirePins(portInterface, errors);
		}
		/// <summary>
		/// Registers each wired output as a source that starts at the level of the input at the
		/// same index (inverted when invert is set), as a buffer does when it is enabled.
		/// </summary>
		public void registerOutputs(IOpenBELNONORVoltage[] outs, IOpenBELNONORVoltage[] ins, bool invert)
		{
			for (int i = 0; i < outs.Length; i++)
			{
				if (outs[i] == null)
					continue;
				bool level = (i < ins.Length && ins[i] != null && ins[i].BooleanVoltage) != invert;
				outs[i].RegisterAsVoltageSource(this, level ? 1.0 : 0.0);
			}
		}
		public override void initSVGRenderer()
		{
			ComponentDef def=PinDef.Component(PlatformToolkit, "CMOS4000",ClassName);
			SVG.createDIP(def.PinCount,3, def.Name, "",def.PinOut,null, this.IsSchematic);
			
		}
		public override void propertyChanged()
		{
			// Any property change rebuilds the whole DIP drawing from the pin definition.
			initSVGRenderer();
		}
	}
}
