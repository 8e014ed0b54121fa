using System;
using System.Windows.Forms;

namespace ExecuteManager
{
	public struct SelectedLanguage
	{
		public string name;
		public string version;
		public string legalCopywrite;

		public void SetDefaultLang()
		{
			// Only the exact culture name "cs-CZ" selects Czech; every other culture, including
			// other Czech variants, gets English.
			if (Application.CurrentCulture.Name!="cs-CZ")
			{
				this.name="English-default";
				this.version="1.0";
				this.legalCopywrite="Petr Novak 2005";
			}
			else
			{
				this.name="Czech";
				this.version="1.0";
				this.legalCopywrite="Petr Novak 2005";
			}
		}

		// konstruktor
		public SelectedLanguage(string name, string version, string legalCopywrite)
		{
			this.name=name;
			this.version=version;
			this.legalCopywrite=legalCopywrite;
		}

		// toString, pro zobrazeni aktualniho jazyka
		public override string ToString()
		{
			return name+", "+Common.GetLang("Version")+": "+version+", (c) "+legalCopywrite;
		}

		// porovnavani
		public static bool operator ==(SelectedLanguage sl1, SelectedLanguage sl2) 
		{
			// Strings compare by value, so separately built instances with matching texts are
			// equal, and two null fields count as matching.
			if (sl1.name==sl2.name && sl1.version==sl2.version && sl1.legalCopywrite==sl2.legalCopywrite)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool operator !=(SelectedLanguage sl1, SelectedLanguage sl2) 
		{
			// Returns the exact negation of the == test.
			if (sl1.name==sl2.name && sl1.version==sl2.version && sl1.legalCopywrite==sl2.legalCopywrite)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
