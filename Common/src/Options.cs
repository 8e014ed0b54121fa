/*
 * Holds the program's settings in public fields with built-in defaults, and derives the design and
 * actions paths from the program folder. Most fields round-trip through the attributes of a single
 * XML element. SaveOptions writes bools as True/False and enums by name, which is exactly what
 * Convert.ToBoolean and Enum.Parse in LoadOptions read back. startPath, designPath and isFirstTime
 * are not written: the paths come from the program folder each run, and isFirstTime comes from
 * whether the file exists. LoadOptions overrides only the fields found in the file, so absent
 * attributes keep their defaults.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ExecuteManager
{
	/// <summary>
	/// Program settings, kept in Options.xml beside the program as BlocateProcesses.xml is.
	/// </summary>
	public sealed class Options
	{
		/// <summary>
		/// Application.StartupPath is the folder of the running executable, and every path here is
		/// built on it.
		/// </summary>
		public string startPath = Application.StartupPath;
		public string designPath;
		public string actionsPath;
		public string avg = "none";
		public bool checkAVG = true;
		public bool isFirstTime = true;
		public bool allowWriter = true;
		public bool allowProcessBlocator = true;
		public bool allowActionsManager = true;
		public bool saveActions = true;
		public bool deleteCompletedActions = true;
		public bool playSoundActionsStart = false;
		public bool playSoundActionsFinish = false;
		public MainPanelSelected selectedMainPanel = MainPanelSelected.ProcessManagerSelected;
		public ProcessManagerSelected selectedProcessManagerPanel = ProcessManagerSelected.ProcessExplorerSelected;
		public SelectedLanguage selLang;

		public Options()
		{
			designPath = startPath + "\\Design.dll";
			actionsPath = startPath + "\\Actions";
			// The language defaults are set here, so a missing or partial file still leaves a
			// usable language.
			selLang.SetDefaultLang();
		}

		public void SaveOptions()
		{
			// The writer creates or overwrites the file as UTF-16; closing it in finally releases
			// the file even when a write throws.
			XmlTextWriter xmlOut = new XmlTextWriter(startPath + "\\Options.xml", System.Text.Encoding.Unicode);
			try
			{
				xmlOut.WriteStartDocument();
				xmlOut.WriteStartElement("options");
				xmlOut.WriteAttributeString("actionsPath", actionsPath);
				xmlOut.WriteAttributeString("avg", avg);
				xmlOut.WriteAttributeString("checkAVG", checkAVG.ToString());
				xmlOut.WriteAttributeString("allowWriter", allowWriter.ToString());
				xmlOut.WriteAttributeString("allowProcessBlocator", allowProcessBlocator.ToString());
				xmlOut.WriteAttributeString("allowActionsManager", allowActionsManager.ToString());
				xmlOut.WriteAttributeString("saveActions", saveActions.ToString());
				xmlOut.WriteAttributeString("deleteCompletedActions", deleteCompletedActions.ToString());
				xmlOut.WriteAttributeString("playSoundActionsStart", playSoundActionsStart.ToString());
				xmlOut.WriteAttributeString("playSoundActionsFinish", playSoundActionsFinish.ToString());
				xmlOut.WriteAttributeString("selectedMainPanel", selectedMainPanel.ToString());
				xmlOut.WriteAttributeString("selectedProcessManagerPanel", selectedProcessManagerPanel.ToString());
				xmlOut.WriteAttributeString("langName", selLang.name);
				xmlOut.WriteAttributeString("langVersion", selLang.version);
				xmlOut.WriteAttributeString("langCopywrite", selLang.legalCopywrite);
				xmlOut.WriteEndElement();
				xmlOut.WriteEndDocument();
			}
			finally
			{
				xmlOut.Close();
			}
		}

		/// <summary>
		/// Reads Options.xml over the current values; with no file, isFirstTime is true and the
		/// values stay as they are.
		/// </summary>
		public void LoadOptions()
		{
			isFirstTime = !File.Exists(startPath + "\\Options.xml");
			if (isFirstTime)
				return;
			XmlTextReader xmlIn = new XmlTextReader(startPath + "\\Options.xml");
			// With no resolver, no external DTD or entity that the file refers to is fetched.
			xmlIn.XmlResolver = null;
			try
			{
				while (xmlIn.Read())
				{
					if (xmlIn.NodeType != XmlNodeType.Element)
						continue;
					// The attributes of every element are read, not only those of options; unknown
					// names fall through the switch and are ignored.
					while (xmlIn.MoveToNextAttribute())
					{
						switch (xmlIn.Name)
						{
							case "actionsPath": actionsPath = xmlIn.Value; break;
							case "avg": avg = xmlIn.Value; break;
							// A value other than True or False (in any case) makes
							// Convert.ToBoolean throw FormatException, which ends the load with
							// the fields read so far kept.
							case "checkAVG": checkAVG = Convert.ToBoolean(xmlIn.Value); break;
							case "allowWriter": allowWriter = Convert.ToBoolean(xmlIn.Value); break;
							case "allowProcessBlocator": allowProcessBlocator = Convert.ToBoolean(xmlIn.Value); break;
							case "allowActionsManager": allowActionsManager = Convert.ToBoolean(xmlIn.Value); break;
							case "saveActions": saveActions = Convert.ToBoolean(xmlIn.Value); break;
							case "deleteCompletedActions": deleteCompletedActions = Convert.ToBoolean(xmlIn.Value); break;
							case "playSoundActionsStart": playSoundActionsStart = Convert.ToBoolean(xmlIn.Value); break;
							case "playSoundActionsFinish": playSoundActionsFinish = Convert.ToBoolean(xmlIn.Value); break;
							case "selectedMainPanel": selectedMainPanel = (MainPanelSelected)Enum.Parse(typeof(MainPanelSelected), xmlIn.Value); break;
							case "selectedProcessManagerPanel": selectedProcessManagerPanel = (ProcessManagerSelected)Enum.Parse(typeof(ProcessManagerSelected), xmlIn.Value); break;
							case "langName": selLang.name = xmlIn.Value; break;
							case "langVersion": selLang.version = xmlIn.Value; break;
							case "langCopywrite": selLang.legalCopywrite = xmlIn.Value; break;
						}
					}
				}
			}
			finally
			{
				xmlIn.Close();
			}
		}
	}
}
