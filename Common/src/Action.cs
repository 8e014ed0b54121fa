/*
 * Holds one scheduled program launch and keeps the shared list of launches in step with one XML
 * file per launch. An instance stores what to run (program file, arguments, window style), when
 * (start and end date-times, a repeat time and day count), a shut-down choice and its status.
 * StartAction launches the program as a Run added to Common.RunList. Static methods save every
 * entry of Common.ActionsList to actionsPath, load them back, and delete them by name from disk,
 * ActionsList and RunList. The action name is the key throughout: it names the file and matches
 * runs to actions.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;

namespace ExecuteManager
{
	/// <summary>
	/// An action's name also names its file, so saving two actions with the same name writes both
	/// to one file and the later one wins; IsActionOriginal lets callers check a name before
	/// adding.
	/// </summary>
	public class Action
	{
        #region vars

        #region action
        
        /// <summary>
        /// m_ActionName is also the XML file name and the key that ties runs in Common.RunList to
        /// this action.
        /// </summary>
        private string m_ActionName, m_FileName;
        /// <summary>
        /// StartAction sets this to Run or Finished, and DeleteCompletedActions removes every
        /// action whose status is Finished.
        /// </summary>
        private ActionStatus m_Status;        
        /// <summary>
        /// Saved as separate date ("d.M.yyy") and time ("H:mm:ss") attributes, so fractions of a
        /// second do not survive a save and load.
        /// </summary>
        private DateTime m_startTime, m_endTime;
        
        #endregion

        #region process
        private ProcessWindowStyle m_StartStyle;
        /// <summary>
        /// Passed unchanged as the command-line arguments of the started program.
        /// </summary>
        private string m_Command;
        #endregion

        #region shut down
        private bool m_ShutDown;
        private ShutDownStyle m_SDAction;
        #endregion

        #region repeat
        private bool m_Repeat;
        /// <summary>
        /// Only the time of day survives a save and load: it is written as "H:mm:ss" and read back
        /// through the one-argument ToDateTime, which puts it on 1 January of year 1.
        /// </summary>
        private DateTime m_repeatTime;
        private int m_repeatDays;
        #endregion

        public static Action action = null;


        #endregion

        #region Counstructors

        /// <summary>
        /// Leaves every field at its default (null strings, DateTime.MinValue, enum value 0), so
        /// LoadActions can fill the properties one at a time.
        /// </summary>
        public Action()
		{
		}

        /// <summary>
        /// Sets all twelve stored values; the only constructor that takes the repeat settings from
        /// the caller.
        /// </summary>
        public Action(string actionName, string fileName, DateTime startTime, DateTime endTime, ActionStatus status,
		 ProcessWindowStyle startStyle, string command, bool shutDown, ShutDownStyle sdAction, bool repeat, 
		 DateTime repeatTime, int repeatDays) 
        {
            this.m_ActionName = actionName;
            this.m_FileName = fileName;
            this.m_Status = status;
            this.m_startTime = startTime;
            this.m_endTime = endTime;
            this.m_StartStyle = startStyle;
            this.m_Command = command;
            this.m_ShutDown = shutDown;
            this.m_SDAction = sdAction;
            this.m_Repeat = repeat;
            this.m_repeatDays = repeatDays;
            m_repeatTime = repeatTime; 
        }

        /// <summary>
        /// Builds a non-repeating action: m_Repeat is false, m_repeatTime stays DateTime.MinValue
        /// and m_repeatDays stays 0.
        /// </summary>
        public Action(string actionName, string fileName, DateTime startTime, DateTime endTime, ActionStatus status,
            ProcessWindowStyle startStyle, string command, bool shutDown, ShutDownStyle sdAction)
        {
            this.m_ActionName = actionName;
            this.m_FileName = fileName;
            this.m_Status = status;
            this.m_startTime = startTime;
            this.m_endTime = endTime;
            this.m_StartStyle = startStyle;
            this.m_Command = command;
            this.m_ShutDown = shutDown;
            this.m_SDAction = sdAction;
            this.m_Repeat = false;
        }


        /// <summary>
        /// Field-by-field copy read through act's properties; LoadActions uses it to add a fresh
        /// instance built from its temporary one. A null act throws NullReferenceException.
        /// </summary>
        public Action(Action act)
        {
            this.m_ActionName = act.actionName;
            this.m_FileName = act.fileName;
            this.m_Status = act.status;
            this.m_endTime = act.endTime;
            this.m_startTime = act.startTime;
            this.m_StartStyle = act.startStyle;
            this.m_Command = act.command;
            this.m_ShutDown = act.shutDown;
            this.m_SDAction = act.sdAction;
            this.m_Repeat = act.repeat;
            this.m_repeatTime = act.repeatTime;
            this.m_repeatDays = act.repeatDays;
            
        }

        #endregion

        #region Action Functions' definitions

        /// <summary>
        /// Starts an instance of 'action'
        /// </summary>
        public void StartAction()
        {
            // A missing program file raises no error: the action is marked Finished at once, so
            // DeleteCompletedActions will later remove it.
            if(System.IO.File.Exists(this.fileName) == true)
            {
                // fileName is the program to start, command becomes its arguments, and startStyle
                // sets its window style.
                System.Diagnostics.ProcessStartInfo psInfo = new ProcessStartInfo(fileName);
                
                psInfo.WindowStyle = startStyle;
                                
                Run run = new Run();
                psInfo.Arguments = command;                               
                run.StartInfo = psInfo;

                // runName, which the delete methods use to find this run, is set only when Start
                // returns true; status becomes Run and the run is added to Common.RunList in
                // either case.
                if (run.Start() == true)
                {
                    run.runName = actionName;
                }
                this.status = ActionStatus.Run;

                Common.RunList.Add(run);               
            }
            else
            {
                this.status = ActionStatus.Finished;
            }
            
        }

        /// <summary>
        /// Returns true when no entry of Common.ActionsList has exactly this name (string ==,
        /// case-sensitive); an empty list gives true. The loop keeps going after a match, which
        /// does not change the result.
        /// </summary>
        public static bool IsActionOriginal(string actionName)
        {
            bool isOriginal = true;

            foreach (Action action in Common.ActionsList)
            {
                if (actionName == action.actionName)
                {
                    isOriginal = false;                
                }
            }

            return isOriginal;
        }

        #region Play Sound Functions

        
        /// <summary>
        ///  Plays sound
        /// </summary>
        /// <param name="start">True = plays start sound; False = plays stop sound</param>
        /// <returns>True when sound that wiew the 'start' parameter start playing, false on error</returns>
        public static bool PlaySound(bool start)
        {
            // Both sound files are given as relative paths, and WinAPI.PlaySound plays
            // asynchronously, so true means playback began rather than finished.
            if (start == true)
            {
                return WinAPI.PlaySound(@"Sound\ActionStart.wav");
            }
            else
            {
                return WinAPI.PlaySound(@"Sound\ActionEnd.wav");
            }
        }
        #endregion

        #region Properties

        #region action
        public string actionName
        {
            get { return m_ActionName; }
            set { m_ActionName = value; }
        }

        public string fileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public ActionStatus status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public DateTime startTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public DateTime endTime
        {
            get { return m_endTime; }
            set { m_endTime = value; }
        }
        #endregion

        #region process
        public string command
        {
            get { return m_Command; }
            set { m_Command = value; }
        }
        #endregion

        #region shut down
        public bool shutDown
        {
            get { return m_ShutDown; }
            set { m_ShutDown = value; }
        }

        public ProcessWindowStyle startStyle
        {
            get { return m_StartStyle; }
            set { m_StartStyle = value; }
        }

        public ShutDownStyle sdAction
        {
            get { return m_SDAction; }
            set { m_SDAction = value; }
        }
        #endregion

        #region repeat
        public bool repeat
        {
            get { return m_Repeat; }
            set	{ m_Repeat = value; }
        }

        public DateTime repeatTime
        {
            get { return m_repeatTime; }
            set	{ m_repeatTime = value; }
        }

        public int repeatDays
        {
            get	{ return m_repeatDays; }
            set	{ m_repeatDays = value; }
        }
        #endregion

        #endregion

        /// <summary>
        /// Converts string in international system into DataTime 
        /// </summary>
        /// <param name="pTime">Time in international system: HH.mm.ss or HH:mm:ss</param>
        public static DateTime ToDateTime(string pTime, string pDate)
        {
            char[] sepChars = ":.".ToCharArray();
            string[] time = pTime.Split(sepChars,3);
            string[] date = pDate.Split(sepChars,3);
            return new DateTime(Convert.ToInt32(date[2]), Convert.ToInt32(date[1]),
                Convert.ToInt32(date[0]), Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), Convert.ToInt32(time[2]));
        }

        /// <summary>
        /// Converts string in international system into DataTime 
        /// </summary>
        /// <param name="pTime">Time in international system: HH.mm.ss or HH:mm:ss</param>
        public static DateTime ToDateTime(string pTime)
        {
            // Same splitting as the two-argument form, but the date is fixed at 1 January of year
            // 1, so only the time of day has meaning: "7.30.00" gives 07:30:00.
            char[] sepChars = ":.".ToCharArray();
            string[] time = pTime.Split(sepChars,3);            
            return new DateTime(1, 1, 1, Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), Convert.ToInt32(time[2]));
        }

        /// <summary>
        /// Returns string representation of 'sdAction'
        /// </summary>
        public string ShutDownToString()
        {
            string ret;

            // Text comes from Common.GetLang by key, so the wording follows the loaded language;
            // ShutDownStyle.None and any value not listed both map to the "none" key.
            switch (sdAction)
            {
                case ShutDownStyle.ShutDown:
                    ret = Common.GetLang("shutdown computer");
                    break;
                case ShutDownStyle.Restart:
                    ret = Common.GetLang("restart copmuter");
                    break;
                case ShutDownStyle.Logout:
                    ret = Common.GetLang("logoff member");
                    break;
                case ShutDownStyle.None:
                    ret = Common.GetLang("none");
                    break;
                default:
                    ret = Common.GetLang("none");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns string representation of 'repeat' parameter
        /// </summary>
        public string RepeatToString()
        {
            // Turns the flag into the localized "yes" or "no" text.
            if(this.repeat == true)
            {
                return Common.GetLang("yes");
            }
            else
            {
                return Common.GetLang("no");
            }
        }

        /// <summary>
        /// Writes each entry of Common.ActionsList to actionsPath\&lt;actionName&gt;.xml in UTF-16
        /// (Encoding.Unicode), replacing any file of that name. Files of actions that are no longer
        /// in the list are not removed here.
        /// </summary>
        public static void SaveActions()
        {
            foreach(Action action in Common.ActionsList)
            {                
                // The writer is created outside the try, so if the file cannot be opened, the
                // exception leaves SaveActions and the remaining actions are not written.
                XmlTextWriter textWriter = new XmlTextWriter(Common.appOptions.actionsPath + @"\" + action.actionName + ".xml", System.Text.Encoding.Unicode);
                try
                {
                    textWriter.WriteStartDocument();

                    // Each value gets its own "propertie" element with exactly one attribute,
                    // because LoadActions reads only the first attribute of each element and
                    // switches on its name; the order of the elements does not matter to it.
                    textWriter.WriteStartElement("action");

                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("actionName", action.actionName);
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("fileName", action.fileName);
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("command", action.command);
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    // Date and time go into separate attributes, dateX as "d.M.yyy" and timeX as
                    // "H:mm:ss", which the two-argument ToDateTime splits on '.' and ':'. For 3
                    // July 2024 14:05:30 that is "3.7.2024" and "14:05:30".
                    textWriter.WriteAttributeString("dateEnd", action.endTime.ToString("d.M.yyy"));
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("dateStart", action.startTime.ToString("d.M.yyy"));
                    textWriter.WriteEndElement();

                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("repeatDays", action.repeatDays.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("repeatTime", action.repeatTime.ToString("H:mm:ss"));
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    // Booleans are written as "True" or "False" and enums by name, which is what
                    // Boolean.Parse and the string comparisons in LoadActions expect.
                    textWriter.WriteAttributeString("repeat", action.repeat.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("sdAction", action.sdAction.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("shutDown", action.shutDown.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("startStyle", action.startStyle.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("status", action.status.ToString());
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("timeEnd", action.endTime.ToString("H:mm:ss"));
                    textWriter.WriteEndElement();
                    
                    textWriter.WriteStartElement("propertie");
                    textWriter.WriteAttributeString("timeStart", action.startTime.ToString("H:mm:ss"));
                    textWriter.WriteEndElement();



                    textWriter.WriteEndElement();
                    textWriter.WriteEndDocument();    
                }
                catch
                {
                    // A failure while writing one action is shown in a message box, and the loop
                    // moves on to the next action; the finally block closes the writer either way.
                    MessageBox.Show(Common.GetLang("Can not save") + " " + action.actionName + " " + Common.GetLang("action"), 
                        "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    textWriter.Close();
                }
            }
        }

        /// <summary>
        /// Reads every *.xml file in actionsPath into a new Action appended to Common.ActionsList.
        /// Entries already in the list stay and no name check is made, so calling it twice adds
        /// each action twice.
        /// </summary>
        public static void LoadActions()
        {
            try
            {
                // If the folder is missing, GetFiles throws and the outer catch creates it.
                string[] list = Directory.GetFiles(Common.appOptions.actionsPath, "*.xml");

                foreach (string fileName in list)
                {                    
                    Action tmpAction = new Action();

                    // Time and date values arrive as separate attributes in any order, so they are
                    // held as strings and combined only after the whole file is read.
                    string time = null;
                    string dateEnd = null;
                    string dateStart = null;
                    string timeEnd = null;

                    XmlTextReader textReader = new XmlTextReader(fileName);
                    // Turns off resolving of external resources, such as a DTD the file refers to.
                    textReader.XmlResolver = null;

                    try
                    {
                        while (textReader.Read())
                        {
                            // The root "action" element has no attributes and is passed over; for
                            // every other element only its first attribute is read, and names not
                            // in the switch are ignored.
                            if (textReader.NodeType == XmlNodeType.Element && textReader.AttributeCount > 0)
                            {
                                textReader.MoveToFirstAttribute();

                                switch (textReader.Name)
                                {
                                    case "actionName":
                                        tmpAction.actionName = textReader.Value;
                                        break;
                                    case "command":
                                        tmpAction.command = textReader.Value;
                                        break;
                                    case "dateEnd":
                                        dateEnd = textReader.Value;
                                        break;
                                    case "dateStart":
                                        dateStart = textReader.Value;
                                        break;
                                    case "fileName":
                                        tmpAction.fileName = textReader.Value;
                                        break;
                                    case "repeatDays":
                                        // An unparsable number throws into the catch below, and
                                        // the action of this file is not added.
                                        tmpAction.repeatDays = Convert.ToInt32(textReader.Value);
                                        break;
                                    case "repeatTime":
                                        tmpAction.repeatTime = ToDateTime(textReader.Value);
                                        break;
                                    case "repeat":
                                        // Boolean.Parse accepts "True" or "False" in any letter
                                        // case; other text throws into the catch below, and this
                                        // file's action is dropped.
                                        tmpAction.repeat = Boolean.Parse(textReader.Value);
                                        break;
                                    // An unrecognised name falls back to None, just as an
                                    // unrecognised window style falls back to Normal and a status
                                    // to Wait; a file without these attributes keeps enum value 0
                                    // from the parameterless constructor.
                                    case "sdAction":

                                        // Set ShutDownSTyle
                                        if (textReader.Value == "Logout") tmpAction.sdAction = ShutDownStyle.Logout;
                                        else if (textReader.Value == "Restart") tmpAction.sdAction = ShutDownStyle.Restart;
                                        else if (textReader.Value == "ShutDown") tmpAction.sdAction = ShutDownStyle.ShutDown;
                                        else tmpAction.sdAction = ShutDownStyle.None;

                                        break;
                                    case "shutDown":
                                        tmpAction.shutDown = Boolean.Parse(textReader.Value);
                                        break;
                                    case "startStyle":

                                        // Set StartStyle
                                        if (textReader.Value == "Hidden") tmpAction.startStyle = ProcessWindowStyle.Hidden;
                                        else if (textReader.Value == "Maximized") tmpAction.startStyle = ProcessWindowStyle.Maximized;
                                        else if (textReader.Value == "Minimized") tmpAction.startStyle = ProcessWindowStyle.Minimized;
                                        else tmpAction.startStyle = ProcessWindowStyle.Normal;


                                        break;
                                    case "status":

                                        // Set ActionStatus                                        
                                        if (textReader.Value == "Run") tmpAction.status = ActionStatus.Run;
                                        else if (textReader.Value == "Finished") tmpAction.status = ActionStatus.Finished;
                                        else tmpAction.status = ActionStatus.Wait;
                                        
                                        break;
                                    case "timeEnd":
                                        timeEnd = textReader.Value;
                                        break;
                                    case "timeStart":
                                        time = textReader.Value;
                                        break;
                                }
                            }
                        }

                        // A file missing the time or date settings leaves these strings null, and
                        // ToDateTime then throws into the catch below; the other files still load.
                        tmpAction.startTime = ToDateTime(time, dateStart);
                        tmpAction.endTime = ToDateTime(timeEnd, dateEnd);

                        // The list gets a copy made by the copy constructor, not tmpAction itself.
                        Common.ActionsList.Add(new Action(tmpAction));
                    }
                    catch
                    {
                        // Covers both unreadable XML and bad values; the message does not name the
                        // file, and loading continues with the next file.
                        MessageBox.Show(Common.GetLang("Can not load action"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        textReader.Close();
                    }
                }

            }
            catch
            {
                // Any exception from listing the folder lands here. CreateDirectory makes the
                // folder and does nothing if it already exists.
                Directory.CreateDirectory(Common.appOptions.actionsPath);
            }
            
        }
        
        /// <summary>
        /// After a yes to the question, deletes the action's file and removes every ActionsList
        /// entry with this name. It then offers to kill each matching run and drops all matching
        /// runs from Common.RunList, whether or not they were killed.
        /// </summary>
        public static void DeleteAction(string actionName)
        {
            if (MessageBox.Show(Common.GetLang("Do you want remove") + " " + actionName + " " + Common.GetLang("action") + " ?", 
                "Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // File.Delete does not throw when the file is absent, but it does throw when
                // actionsPath itself is missing.
                File.Delete(Common.appOptions.actionsPath + (@"\") + actionName + ".xml");

                int i;
                // i-- after RemoveAt examines the entry that moved into the removed one's place.
                for (i = 0; i < Common.ActionsList.Count; i++)
                {
                    Action act = (Action)Common.ActionsList[i];
                    if (act.actionName == actionName)
                    {
                        Common.ActionsList.RemoveAt(i);
                        i--;
                    }
                }

                // Runs are only killed in this foreach and removed in the next loop, because the
                // standard collections do not allow removing items while foreach is enumerating
                // them.
                foreach (Run run in Common.RunList)
                {
                    if (run.runName == actionName)
                    {
                        // The question is asked once for each matching run, so two runs with this
                        // name give two prompts.
                        if (MessageBox.Show(Common.GetLang("Do you want terminate this action ?"), "Execute Manager 2.1"
                            ,MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            run.Kill();
                        }
                    }
                }


                // Every run with this name leaves the list, including runs the user chose not to
                // kill; their programs keep running outside the list.
                for (i = 0; i < Common.RunList.Count; i++)
                {
                    Run run = (Run)Common.RunList[i];

                    if (run.runName == actionName)
                    {
                        Common.RunList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        


        /// <summary>
        /// Clears Common.ActionsList before touching the disk, then deletes every *.xml file in
        /// actionsPath; a file that cannot be deleted is reported and the loop goes on.
        /// Common.RunList and running programs are left as they are.
        /// </summary>
        public static void DeleteAllActions()
        {
            if (MessageBox.Show(Common.GetLang("Do you want remove all actions ?"), "Execute Manager 2.1", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Common.ActionsList.Clear();

                // If actionsPath is missing, GetFiles throws here, after the list has already been
                // cleared.
                string[] actionList = Directory.GetFiles(Common.appOptions.actionsPath, "*.xml");

                for (int i = 0; i < actionList.Length; i++)
                {
                    try
                    {
                        File.Delete(actionList[i]);
                    }
                    catch
                    {
                        MessageBox.Show(Common.GetLang("Can not remove") + " " + actionList[i] + " !", "Execute Manager 2.1",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every action whose status is Finished through DeleteAction_NoQuestion, with no
        /// confirmation.
        /// </summary>
        public static void DeleteCompletedActions()
        {
            if (Common.ActionsList.Count > 0)
            {
                for (int i = 0; i < Common.ActionsList.Count; i++)
                {
                    Action act = (Action)Common.ActionsList[i];

                    if (act.status == ActionStatus.Finished)
                    {
                        Action.DeleteAction_NoQuestion(act.actionName);
                        // DeleteAction_NoQuestion removes the entry at i from this same list, so
                        // i-- makes the next step look at the entry that moved into i. Example:
                        // with [A Finished, B Wait], A is removed at i = 0, i becomes -1 and then
                        // 0, and B is checked.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Remove an action file and remove action from Common.ActionsList
        /// </summary>
        public static void DeleteAction_NoQuestion(string actionName)
        {
            
            // Same removal as DeleteAction but with neither question: matching runs leave
            // Common.RunList without being killed, so their programs keep running.
            File.Delete(Common.appOptions.actionsPath + (@"\") + actionName + ".xml");

            int i;
            for (i = 0; i < Common.ActionsList.Count; i++)
            {
                Action act = (Action)Common.ActionsList[i];
                if (act.actionName == actionName)
                {
                    Common.ActionsList.RemoveAt(i);
                    i--;
                }
            }

            for (i = 0; i < Common.RunList.Count; i++)
            {
                Run run = (Run)Common.RunList[i];

                if (run.runName == actionName)
                {
                    Common.RunList.RemoveAt(i);
                    i--;
                }
            }
        }
        

        #endregion        
    }
}
