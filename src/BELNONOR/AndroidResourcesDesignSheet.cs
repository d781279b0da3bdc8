using System;
using BELNONOR.Core;

namespace BELNONOR
{
	/// <summary>
	/// The resource file of an Android (DROID) project (.RES): an XML sheet edited as text, shown
	/// in the tree as a resource and typed as an Android resource sheet.
	/// </summary>
	public class AndroidResourcesDesignSheet : XMLDesignSheet
	{
		public AndroidResourcesDesignSheet(BELNONORProjectX parent, Uri filename) : base(parent, filename)
		{
		}

		public override string getTreeImage
		{
			get { return "RES"; }
		}

		public override string SheetType
		{
			get { return DESIGN_SHEET_TYPE_ANDROID_RES; }
		}

		public override string Extension
		{
			get { return ".RES"; }
		}
	}
}
