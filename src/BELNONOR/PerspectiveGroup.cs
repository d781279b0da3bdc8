/*
 * A perspective that holds other perspectives; addPerspective points each one's group at this
 * group before adding it without a key, so the same perspective can be added twice.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class PerspectiveGroup : BELNONORPerspective
	{
		private Collection groupedPerspectives;

		public PerspectiveGroup(string groupname, string icon) : base(groupname, icon)
		{
			groupedPerspectives = new Collection();
		}

		public void addPerspective(BELNONORPerspective p)
		{
			p.group = this;
			Perspectives.Add(p, null, null, null);
		}

		public Collection Perspectives
		{
			get
			{
				return groupedPerspectives;
			}
		}

	}
}
