using System.Collections;
using System.IO;
using System.Xml;

namespace ExecuteManager
{
	/// <summary>
	/// Summary description for Languages.
	/// </summary>
	public sealed class Languages : Hashtable
	{
		public Languages()
		{

		}

		public string GetValue(string key)
		{
			foreach(DictionaryEntry l in this)
			{
				// Linear scan with exact, case-sensitive string match.
				if((string)l.Key == key) return (string)l.Value;
			}
			
			// A missing key returns the key itself, so an untranslated text shows its key.
			return key;
		}

		/// <summary>
		/// Fills the table from Lang\&lt;selLang.name&gt;.xml, one caption element a text; with no
		/// such file the table stays empty and GetValue returns the English keys.
		/// </summary>
		public void Load()
		{
			this.Clear();
			string path = Common.appOptions.startPath + "\\Lang\\" + Common.appOptions.selLang.name + ".xml";
			if (!File.Exists(path))
				return;

			XmlTextReader xmlReader = new XmlTextReader(path);
			xmlReader.XmlResolver = null;
			try
			{
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "caption")
						this[xmlReader.GetAttribute("key")] = xmlReader.GetAttribute("text");
				}
			}
			finally
			{
				xmlReader.Close();
			}
		}

		public static ArrayList GetLanguages()
		{
			ArrayList langs = new ArrayList();

			// We use the name,attributes to test if the file is a language XML
			bool compatible = false;
			string name = "";
			string version = "";
			string copywrite = "";			

			string[] xmlFiles = Directory.GetFiles(Common.appOptions.startPath + "\\Lang", "*.xml");

			XmlTextReader xmlReader;
			foreach(string xml in xmlFiles)
			{
				xmlReader = new XmlTextReader(xml);
				xmlReader.XmlResolver = null;

				while(xmlReader.Read())
				{
					if(xmlReader.NodeType == XmlNodeType.Element)
					{
						if(xmlReader.LocalName == "name")
						{
							xmlReader.MoveToFirstAttribute();
							name = xmlReader.Value;
						}

						if(xmlReader.LocalName == "version")
						{
							xmlReader.MoveToFirstAttribute();
							version = xmlReader.Value;
						}

						if(xmlReader.LocalName == "copywrite")
						{
							xmlReader.MoveToFirstAttribute();
							copywrite = xmlReader.Value;
						}

						if(xmlReader.LocalName == "compatibleWith")
						{
							xmlReader.MoveToFirstAttribute();
							// Only files declaring exactly "2.1" are listed.
							if(xmlReader.Value == "2.1")
								compatible = true;
						}
					}
				}
				xmlReader.Close();

				// After looking for the attributes, we test if the language
				// can work with the app
				if(compatible)
				{
					SelectedLanguage sLang = new SelectedLanguage(name, version, copywrite);

					// if the file has the same language, this is not added to the list
					if(sLang != Common.appOptions.selLang)
						langs.Add(sLang);
				}

				// Reset per file so one compatible file does not mark the next one compatible;
				// name, version and copywrite are not reset and may carry over.
				compatible = false;
			}

			return langs;
		}
	}
}
