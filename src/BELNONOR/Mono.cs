using System;
using System.IO;
using System.Xml;

namespace BELNONOR
{
	/// <summary>
	/// Settings where there is no registry (under Mono): one XML file in the data folder,
	/// one SETTING element per key.
	/// </summary>
	public static class Mono
	{
		private static string SettingsFile
		{
			get { return Path.Combine(BELNONORCore.AppData, "settings.xml"); }
		}

		private static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			// With no file yet, reads see an empty root; the file is created on the first save.
			if (File.Exists(SettingsFile))
				doc.Load(SettingsFile);
			else
				doc.LoadXml("<SETTINGS/>");
			return doc;
		}

		public static string GetSetting(string key, string defaultValue)
		{
			// Every read reloads the file, so changes saved since the last read are seen.
			XmlNode node = Load().DocumentElement.SelectSingleNode("SETTING[@key=" + Quote(key) + "]");
			if (node == null)
				return defaultValue;
			return node.InnerText;
		}

		public static void SaveSetting(string key, string value)
		{
			XmlDocument doc = Load();
			XmlElement node = (XmlElement)doc.DocumentElement.SelectSingleNode("SETTING[@key=" + Quote(key) + "]");
			if (node == null)
			{
				node = doc.CreateElement("SETTING");
				node.SetAttribute("key", key);
				doc.DocumentElement.AppendChild(node);
			}
			node.InnerText = value;
			// The whole document is rewritten on each save.
			doc.Save(SettingsFile);
		}

		private static string Quote(string s)
		{
			// XPath 1.0 literals cannot escape quotes, so a key containing ' is split with concat.
			// For a'b this gives concat('a',"'",'b').
			if (!s.Contains("'"))
				return "'" + s + "'";
			return "concat('" + s.Replace("'", "',\"'\",'") + "')";
		}
	}
}
