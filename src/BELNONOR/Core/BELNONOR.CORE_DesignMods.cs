/*
 * Holds text rewrites for design XML. AddComponent queues literal old/new pairs, and DoMod applies
 * them in the order added, each to the output of the previous one, so a later pair can match text
 * produced by an earlier one. ReplaceComponent separately renames BelnonorDUO to Belnonor4PI. It
 * does this only when the object was built with exactly that mod definition string.
 */
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
	public class DesignMods : IDesignMods
	{
		private class ReplaceMod
		{
			public string updateMe;
			public string withMe;
			public ReplaceMod(string updateMe, string withMe)
			{
				this.updateMe = updateMe;
				this.withMe = withMe;
			}
			public string Replace(string xml)
			{
				return xml.Replace(updateMe, withMe);
			}
		}
		private List<ReplaceMod> componentUpdates = new List<ReplaceMod>();
		private string _modDef;
		private bool swapPi;
		public DesignMods()
		{
		}
		public DesignMods(string modDef)
		{
			_modDef = modDef;
			// With the parameterless constructor swapPi stays false. A null modDef throws here.
			if (modDef.Equals("BelnonorDUO:Belnonor4PI"))
				swapPi = true;
		}
		public void AddComponent(string componentOld, string componentNew)
		{
			componentUpdates.Add(new ReplaceMod(componentOld, componentNew));
		}
		public string DoMod(string xml)
		{
			foreach (ReplaceMod replaceMap in componentUpdates)
			{
				xml = replaceMap.Replace(xml);
			}
			return xml;
		}
		public string ReplaceComponent(string component)
		{
			if (swapPi)
				return component.Replace("BelnonorDUO", "Belnonor4PI");
			else
				return component;
		}
	}

}
