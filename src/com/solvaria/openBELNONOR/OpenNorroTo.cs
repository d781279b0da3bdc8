using System;
using System.Collections.Generic;
using use = com.solvaria.interfaces;
using System.Runtime.InteropServices;


namespace com.solvaria.openBELNONOR
{
	/// <summary>
	/// The list of properties for an instance of a component.
	/// </summary>
	[ComVisible(true)]
	public class OpenNorroTo : use.IopenNorroTo
	{
		private string myCustomEditor;
		private string myInitialiser;

		/// <summary>
		/// Houses the properties list - The key is the property name and property is the value
		/// </summary>
		Dictionary<string, use.IopenBELNONORProperty> myProperties =
		new Dictionary<string, use.IopenBELNONORProperty>();

		List<string> myPropertyOrder = new List<string>();

		/// <summary>
		/// Owning instance. 
		/// </summary>
		use.IopenBELNONORPropertyUpdateListener theOwner = null;


		public OpenNorroTo()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">the owning instance.</param>
		public OpenNorroTo(use.IopenBELNONORPropertyUpdateListener owner)
		{

			theOwner = owner;
		}





		/// <summary>
		/// Notify the properties list of a modification to a property. 
		/// </summary>
		public void propertyChanged()
		{
			if (theOwner != null)
				theOwner.propertyChanged();
		}

		/// <summary>
		/// Add the property to the list.
		/// </summary>
		/// <param name="prop">a <code>OpenBELNONORProperty</code></param>
		public void Add(use.IopenBELNONORProperty prop)
		{
			// Re-adding a name replaces the property and moves it to the end of the order.
			if (myProperties.ContainsKey(prop.Name))
			{
				//remove if same name - overwrite
				myProperties.Remove(prop.Name);
				myPropertyOrder.Remove(prop.Name);

			}

			myProperties.Add(prop.Name, prop);
			myPropertyOrder.Add(prop.Name);

		}

		void use.IopenNorroTo.add(use.IopenBELNONORProperty prop)
		{
			this.Add(prop);
		}

		/// <summary>
		/// Remove a property from the list.
		/// </summary>
		/// <param name="prop">an <code>OpenBELNONORProperty</code></param>
		public void remove(use.IopenBELNONORProperty prop)
		{
			if (myProperties.ContainsKey(prop.Name))
			{
				myProperties.Remove(prop.Name);
				myPropertyOrder.Remove(prop.Name);

			}

		}

		/// <summary>
		/// Create a new property.
		/// </summary>
		/// <param name="name">The name of the property</param>
		/// <returns>a new <code>OpenBELNONORProperty</code></returns>
			public use.IopenBELNONORProperty createProperty(String name)
			{
				return new OpenBELNONORProperty(name);

			}

			/// <summary>
			/// Get a named property from the list.
			/// </summary>
			/// <param name="propertyName">The name of the property</param>
			/// <returns>The property that matches propertyName - returns null if no match.</returns>
			public use.IopenBELNONORProperty getNamedProperty(String propertyName)
			{
				use.IopenBELNONORProperty prop;
				try
				{
					// An unknown name makes the indexer throw, which is turned into null.
					prop = myProperties[propertyName];
				}
				catch
				{
					prop = null;
				}

				return prop;

			}

			/// <summary>
			/// Copy data into an array of properties - used by rtui if there is no custom editor
			/// </summary>
			/// <returns></returns>
			public use.IopenBELNONORProperty[] getProperties()
			{
				try
				{
					use.IopenBELNONORProperty[] properties = new use.IopenBELNONORProperty[myProperties.Count];

					int i = 0;
					// Returned in insertion order, which the dictionary alone does not keep.
					foreach (String key in myPropertyOrder)
					{

						properties[i++] = myProperties[key];

					}

					return properties;
				}
				catch
				{
					return null;
				}


			}

			public string GetName(int propertyId)
			{
				// Throws when propertyId is outside 0 to Count-1.
				return myPropertyOrder[propertyId];
			}



			public void doCustomEdit()
			{

			}

			/// <summary>
			/// Add a custom editor.
			/// </summary>
			/// <param name="editor"></param>
			/// <param name="intitialiser"></param>
			public void setCustomEditor(String editor, String intitialiser)
			{
			}

			/// <summary>
			/// Custom editors are not supported - always false.
			/// </summary>
			/// <returns></returns>
			public bool HasCustomEditor()
			{
				return false;

			}

			bool use.IopenNorroTo.hasCustomEditor()
			{
				return HasCustomEditor();
			}

			/// <summary>
			/// knows the number of properties
			/// </summary>

			public int Count
			{
				get { return myProperties.Count; }
			}

			/// <summary>
			/// The properties in their order, in the format of the saved sheets.
			/// </summary>
			public string ToXml()
			{
				string res = "<properties>\r\n";
				foreach (string name in myPropertyOrder)
				{
					res += ((OpenBELNONORProperty)myProperties[name]).xml(1);
				}
				return res + "</properties>\r\n";
			}
	}
}
