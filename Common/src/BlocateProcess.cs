/*
 * Keeps one record per process name, holding a hit count, a play-sound flag and an active flag,
 * and manages the shared list Common.BlocateProcessList of these records. Save writes that list to
 * BlocateProcesses.xml under Common.appOptions.startPath, and Load reads it back. Both need
 * appOptions to be set first, because the path is built from it. Load appends to the list without
 * clearing it, so a second Load without a Clear in between duplicates every entry. Delete removes
 * entries by name and saves at once, while Clear and SetAllBlocateProcessesActive change only the
 * in-memory list.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using ExecuteManager;

namespace ExecuteManager
{
	public sealed class BlocateProcess
	{
		private string _processName;
		private bool   _isActive;
		private int    _hitCount;
		private bool   _playSong;

		/// <summary>
		/// Load starts each record from these defaults, so an XML element that lacks an attribute
		/// keeps the value set here: name "none", inactive, zero hits, sound on.
		/// </summary>
		public BlocateProcess ()
		{
			_processName = "none";
            _isActive = false;
			_hitCount = 0;
			_playSong = true;
		}

		/// <summary>
		/// Copies the four values one by one, so bp must not be null.
		/// </summary>
		public BlocateProcess (BlocateProcess bp)
		{
			this._processName = bp.ProcessName;
			this._isActive = bp.IsActive;
			this._hitCount = bp.HitCount;
			this._playSong = bp.PlaySong;
		}
		/// <summary>
		/// The hit count always starts at zero here, whatever the caller knows.
		/// </summary>
		public BlocateProcess (string processName, bool playSong, bool isActive)
		{
			_processName = processName;
			_isActive	 = isActive;
			_hitCount	 = 0;
			_playSong    = playSong;			
		}

		#region Funkce Vlastnosti
		public string ProcessName
		{
			get
			{
				return _processName;
			}
			set
			{
				this._processName = value;
			}
		}

		public int HitCount
		{
			get
			{
				return _hitCount;
			}
			set
			{
				this._hitCount = value;
			}
		}

		public bool PlaySong
		{
			get
			{
				return _playSong;
			}
			set
			{
				this._playSong = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				this._isActive = value;
			}
		}
		#endregion

		public static bool PlaySound()
		{
			// The relative path has no startPath prefix, unlike the XML file used by Save and
			// Load.
			return WinAPI.PlaySound("Sound\\Blocator.wav");
		}

		public static bool SaveBlocateProcesses()
		{
			bool flag = true;
			// The writer is created before the try, so an exception from creating the file goes to
			// the caller instead of becoming a false return.
			XmlTextWriter xmlOut = new XmlTextWriter (Common.appOptions.startPath + "\\BlocateProcesses.xml", 
				System.Text.Encoding.Unicode);
			try
			{
				xmlOut.WriteStartDocument ();

				xmlOut.WriteStartElement("blocateProcessesList");
				// Each ArrayList element is cast to BlocateProcess; an element of another type
				// throws, which the catch turns into false.
				foreach (BlocateProcess bp in Common.BlocateProcessList)
				{					
					xmlOut.WriteStartElement("blocateProcess");
					xmlOut.WriteAttributeString("processName", bp.ProcessName);
					xmlOut.WriteAttributeString("hitCount", bp.HitCount.ToString());
					// bool.ToString gives "True" or "False", which Convert.ToBoolean in Load
					// parses back; a hit count of 3 is written as "3".
					xmlOut.WriteAttributeString("playSong", bp.PlaySong.ToString());
					xmlOut.WriteAttributeString("isActive", bp.IsActive.ToString());
					xmlOut.WriteEndElement();
				}
								
				xmlOut.WriteEndElement();

				xmlOut.WriteEndDocument ();
			}
			catch
			{
				flag = false;
			}
			finally
			{
				// Close runs even after a failed write, so a partial document can stay on disk
				// while the method returns false.
				xmlOut.Close ();
			}
			return flag;
		}

		public static bool LoadBlocateProcesses()
		{
			bool flag = true;
			XmlTextReader xmlIn = null;
			try
			{
				// A missing file throws here, is caught, and the method returns false with the
				// list unchanged; records added before a later error stay in the list.
				xmlIn = new XmlTextReader (Common.appOptions.startPath + "\\BlocateProcesses.xml");
				while (xmlIn.Read ())
				{
					if (xmlIn.NodeType == XmlNodeType.Element)
					{
						if (xmlIn.Name == "blocateProcess")
						{
							BlocateProcess bp = new BlocateProcess();
							// Attributes are read in any order, and unknown attribute names fall
							// through the switch and are ignored.
							while (xmlIn.MoveToNextAttribute ())
							{
								switch (xmlIn.Name)
								{
									case "processName": 
										bp.ProcessName = xmlIn.Value;
										break;
									case "hitCount":
										// A non-numeric value throws a FormatException, which ends
										// the whole load; the record being read is not added.
										bp.HitCount = Convert.ToInt32 (xmlIn.Value);
										break;
									case "playSong":
										bp.PlaySong = Convert.ToBoolean(xmlIn.Value);
										break;
									case "isActive":
										bp.IsActive = Convert.ToBoolean(xmlIn.Value);
										break;
								}
							}
							// The record is added only after all its attributes are read; the root
							// element and any other element names are skipped.
							Common.BlocateProcessList.Add (bp);
						}
					}
				}
			}
			catch
			{
				flag = false;
			}
			finally
			{
				// An open reader would keep the file from the next save.
				if (xmlIn != null)
					xmlIn.Close ();
			}
			return flag;
		}

		/// <summary>
		/// Every entry whose name equals name exactly (case-sensitive) is removed. The method
		/// returns false when the user answers No or nothing matched, and saves only when something
		/// was removed, ignoring the save result.
		/// </summary>
		public static bool DeleteBlocateProcess(string name)
		{
			bool flag = false;
			if (MessageBox.Show (Common.GetLang("Do you want remove blocate process") + " " + name + " ?", 
								"Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
				== DialogResult.Yes)
			{
				// RemoveAt shifts the next item into index i, and i-- examines it.
				for(int i = 0; i<Common.BlocateProcessList.Count; i++)
				{		
					BlocateProcess bp = (BlocateProcess)Common.BlocateProcessList[i];
					if (bp.ProcessName == name)
					{
						flag = true;
						Common.BlocateProcessList.RemoveAt (i);
						i--;
					}
				}
			}
			if (flag)
			{
				SaveBlocateProcesses ();
			}
			return flag;
		}

		public static void DeleteAllBlocateProcesses ()
		{
			if (MessageBox.Show (Common.GetLang("Do you want remove all blocate processes ?"), 
								"Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
				== DialogResult.Yes)
			{
				// Nothing is saved here, so the file keeps the old entries until the next Save,
				// for example the one AppExit does.
				Common.BlocateProcessList.Clear ();
			}
		}
			
		public static void SetAllBlocateProcessesActive (bool isActive)
		{
			// Changes only the in-memory records; nothing is written to disk.
			foreach (BlocateProcess bp in Common.BlocateProcessList)
			{
				bp.IsActive = isActive;
			}			
		}

	}
}
