/*
 * Builds and drives the main window of a desktop tool with three main panels: a process manager
 * (with process explorer, writer log and process blocator views), an actions manager and a
 * startup-programs list. All panels share one list view. The Select methods swap its columns,
 * context menu, caption and visible buttons, and record the choice in
 * Common.appOptions.selectedMainPanel and selectedProcessManagerPanel, which UpdateListView reads
 * to decide what to load. Three timers do background work: blocatorTimer ends running processes
 * whose names match active BlocateProcess entries, actionsTimer starts, ends and reschedules
 * actions held in Common.ActionsList and Common.RunList, and mainTimer refreshes the tray text and
 * hides the form on request. The constructor loads options, language, actions and blocate entries
 * before building the controls, because the layout code reads the design path, captions and
 * activator states from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace ExecuteManager
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox mainLogo;
		private System.Windows.Forms.PictureBox appExit;
		private System.Windows.Forms.PictureBox appHide;
		private ExecuteManager.exButton buttonProcessManager;
		private ExecuteManager.exButton buttonActionsManager;
		private ExecuteManager.exButton buttonStartupPrograms;
		private ExecuteManager.exButton buttonHelp;
		private ExecuteManager.exButton buttonOptions;
		private ExecuteManager.exButton buttonProgramUpdate;
		private ExecuteManager.exButton buttonProcessExplorer;
		private ExecuteManager.exButton buttonWriter;
		private ExecuteManager.exButton buttonProcessBlocator;

		private ExecuteManager.exButton buttonNewAction;
		private ExecuteManager.exButton buttonModifyAction;
		private ExecuteManager.exButton buttonRemoveAction;
		
		private ExecuteManager.exButton buttonUpdateProcessList;
		private ExecuteManager.exButton buttonTerminateProcess;
		private ExecuteManager.exButton buttonShowProcessModules;

		private ExecuteManager.exButton buttonUpdateWriterList;
		private ExecuteManager.exButton buttonClearWriterLog;
		private ExecuteManager.exButton buttonSaveWriter;
		
		private ExecuteManager.exButton buttonNewBlocateProcess;
		private ExecuteManager.exButton buttonModifyBlocateProcess;
		private ExecuteManager.exButton buttonRemoveBlocateProcess;
	
		private ExecuteManager.exButton buttonAbout;
		private ExecuteManager.exButton buttonAddSU;
		private ExecuteManager.exButton buttonModifySU;
		private ExecuteManager.exButton buttonRemoveSU;

		private exSwitchButton buttonWriterActivator;
		private exSwitchButton buttonProcessBlocatorActivator;
		private exSwitchButton buttonActionsManagerActivator;
		
		private ExecuteManager.exPanel mainPanel;
		private System.Windows.Forms.ContextMenu actionsManagerContextMenu;
		private System.Windows.Forms.ContextMenu processExplorerContextMenu;
		private System.Windows.Forms.ContextMenu processBlocatorContextMenu;
		private System.Windows.Forms.ContextMenu startupContextMenu;
		private System.Windows.Forms.ContextMenu notifyIconMenu;

		private System.Windows.Forms.MenuItem stopAction;
		private System.Windows.Forms.MenuItem modifyAction;
		private System.Windows.Forms.MenuItem removeAction;
		private System.Windows.Forms.MenuItem copyAction;
		private System.Windows.Forms.MenuItem pasteAction;
		private System.Windows.Forms.MenuItem newAction;
		private System.Windows.Forms.MenuItem amContextMenuSeparator;
		private System.Windows.Forms.MenuItem removeFinishedActions;
		private System.Windows.Forms.MenuItem removeAllActions;

		private System.Windows.Forms.MenuItem activateBlocateProcess;
		private System.Windows.Forms.MenuItem modifyBlocateProcess;
		private System.Windows.Forms.MenuItem removeBlocateProcess;
		private System.Windows.Forms.MenuItem newBlocateProcess;
		private System.Windows.Forms.MenuItem bpContextMenuSeparator;
		private System.Windows.Forms.MenuItem removeAllBlocateProcesses;
		private System.Windows.Forms.MenuItem activateAllBlocateProcesses;
		private System.Windows.Forms.MenuItem deactivateAllBlocateProcesses;
		
		private System.Windows.Forms.MenuItem terminateProcess;
		private System.Windows.Forms.MenuItem showModules;
		private System.Windows.Forms.MenuItem peContextMenuSeparator;
		private System.Windows.Forms.MenuItem convertToBlocateProcess;

		private System.Windows.Forms.MenuItem actionsManager;
		private System.Windows.Forms.MenuItem writer;
		private System.Windows.Forms.MenuItem processBlocator;
		private System.Windows.Forms.MenuItem niContextMenuSeparator;
		private System.Windows.Forms.MenuItem showActionsManager;
		private System.Windows.Forms.MenuItem showWriter;
		private System.Windows.Forms.MenuItem showProcessBlocator;
		private System.Windows.Forms.MenuItem showStartupPrograms;
		private System.Windows.Forms.MenuItem niContextMenuSeparator2;
		private System.Windows.Forms.MenuItem exit;
		
		private System.Windows.Forms.MenuItem changePriority;
		private System.Windows.Forms.MenuItem addSU;
		private System.Windows.Forms.MenuItem modifySU;
		private System.Windows.Forms.MenuItem removeSU;
		private System.Windows.Forms.MenuItem aboveNormal;
		private System.Windows.Forms.MenuItem belowNormal;
		private System.Windows.Forms.MenuItem normal;
		private System.Windows.Forms.MenuItem idle;
		private System.Windows.Forms.MenuItem high;
		private System.Windows.Forms.MenuItem realTime;
		private System.Windows.Forms.MenuItem search;
		private System.Windows.Forms.MenuItem google;
		private System.Windows.Forms.MenuItem altavista;
		private System.Windows.Forms.MenuItem avg;
		
		private System.Windows.Forms.ProgressBar mainStatusBar;
		private System.Windows.Forms.Label mainLabel;
		private System.Windows.Forms.Label mainStatusBarLabel;
		private System.Windows.Forms.Label author;
		/// <summary>
		/// The single list view shared by every panel; its columns and ContextMenu are replaced
		/// each time a panel is selected, and it is emptied whenever the form is hidden.
		/// </summary>
		private System.Windows.Forms.ListView mainListView;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Kill loop for blocated processes; started and stopped only through
		/// ProcessBlocatorActivator.
		/// </summary>
		private System.Windows.Forms.Timer blocatorTimer;
		/// <summary>
		/// Scheduler for actions; started and stopped only through ActionsManagerActivator, and it
		/// compares times to the second, so it ticks once per second.
		/// </summary>
		private System.Windows.Forms.Timer actionsTimer;
		/// <summary>
		/// Refreshes the tray tooltip and watches Common.isVisibled; it runs from MainForm_Load
		/// until MainForm_Closed.
		/// </summary>
		private System.Windows.Forms.Timer mainTimer;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		/// <summary>
		/// Used only by buttonSaveWriter_Click to pick the target of Common.WriterSave.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFile;
		/// <summary>
		/// Raises started, finished and error events that are logged through Write; it is created
		/// in initializeComponent but only started in MainForm_Load.
		/// </summary>
		private ProcessMonitor processMonitor;
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// The order matters: appOptions must exist before the command line and option loading use
		/// it, and everything is loaded before initializeComponent reads it.
		/// </summary>
		public MainForm()
		{
			// Drawing goes to an off-screen buffer, so the full-window gradient painted in OnPaint
			// does not flicker on each repaint.
			SetStyle(ControlStyles.DoubleBuffer, true);
			// A fresh Options object is placed in the shared Common.appOptions before the command
			// line and saved options are applied to it.
			Common.appOptions = new Options();
			Common.GetCommandLine();
			Common.appOptions.LoadOptions();
			Common.lang.Load();
			Action.LoadActions();
			BlocateProcess.LoadBlocateProcesses();
			// Built last, because control layout reads appOptions.designPath, appOptions.avg, the
			// allow flags and the loaded language strings.
			initializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Method formates background of form.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// A fixed 1000 by 700 rectangle is wider and taller than the 994 by 650 client area,
			// so the whole window is covered and nothing depends on the current size.
			Rectangle newRectangle = new Rectangle(0, 0, 1000, 700);
			// The gradient goes diagonally from light blue at alpha 100 to blue at alpha 150, with
			// alpha on the 0 to 255 scale.
			LinearGradientBrush newBrush = new LinearGradientBrush(newRectangle, 
				Color.FromArgb(100, Color.LightBlue), Color.FromArgb(150, Color.Blue),
				LinearGradientMode.ForwardDiagonal);
			e.Graphics.FillRectangle(newBrush, newRectangle);
			// A new brush is made on every paint, so it is disposed here to free its GDI+ handle
			// at once.
			newBrush.Dispose();
		}

		#region Private methods

		/// <summary>
		/// Method updates captions in active language
		/// </summary>
		private void SetControlsText()
		{
			// Runs after a language change in buttonOptions_Click and re-reads every fixed caption
			// through Common.GetLang. The activator captions, mainLabel and column headers are not
			// set here; the SetButton*Activator and Select methods rebuild those.
			this.buttonProcessManager.Text = Common.GetLang("Process manager");
			this.buttonActionsManager.Text = Common.GetLang("Actions manager");
			this.buttonStartupPrograms.Text = Common.GetLang("Startup programs");
			this.buttonHelp.Text = Common.GetLang("Help");
			this.buttonOptions.Text = Common.GetLang("Options");
			this.buttonAbout.Text = Common.GetLang("About");

			this.buttonProcessExplorer.Text = Common.GetLang("Process explorer");
			this.buttonWriter.Text = Common.GetLang("Writer");
			this.buttonProcessBlocator.Text = Common.GetLang("Process blocator");

			this.buttonNewAction.Text = Common.GetLang("New action");
			this.buttonModifyAction.Text = Common.GetLang("Modify action");
			this.buttonRemoveAction.Text = Common.GetLang("Remove action");

			this.buttonNewBlocateProcess.Text = Common.GetLang("Add entry");
			this.buttonModifyBlocateProcess.Text = Common.GetLang("Modify entry");
			this.buttonRemoveBlocateProcess.Text = Common.GetLang("Remove entry");

			this.buttonUpdateProcessList.Text = Common.GetLang("Update");
			this.buttonTerminateProcess.Text = Common.GetLang("Terminate process");
			this.buttonShowProcessModules.Text = Common.GetLang("Show modules");

			this.buttonUpdateWriterList.Text = Common.GetLang("Update");
			this.buttonClearWriterLog.Text = Common.GetLang("Clear");
			this.buttonSaveWriter.Text = Common.GetLang("Save");
			this.buttonProgramUpdate.Text = Common.GetLang("Check for updates");

			this.stopAction.Text = Common.GetLang("Stop action");
			this.modifyAction.Text = Common.GetLang("Modify action");
			this.removeAction.Text = Common.GetLang("Remove action");
			this.copyAction.Text = Common.GetLang("Copy action");
			this.pasteAction.Text = Common.GetLang("Paste action");
			this.newAction.Text = Common.GetLang("New action");
			this.removeFinishedActions.Text = Common.GetLang("Remove finished actions");
			this.removeAllActions.Text = Common.GetLang("Remove all actions");

			this.modifyBlocateProcess.Text = Common.GetLang("Modify");
			this.removeBlocateProcess.Text = Common.GetLang("Remove");
			this.newBlocateProcess.Text = Common.GetLang("New");
			this.removeAllBlocateProcesses.Text = Common.GetLang("Remove all entries");
			this.activateAllBlocateProcesses.Text = Common.GetLang("Activate all entries");
			this.deactivateAllBlocateProcesses.Text = Common.GetLang("Deactivate all entries");

			this.terminateProcess.Text = Common.GetLang("Terminate process");
			this.changePriority.Text = Common.GetLang("Change priority");
			this.aboveNormal.Text = Common.GetLang("Above normal");
			this.belowNormal.Text = Common.GetLang("Below normal");
			this.normal.Text = Common.GetLang("Normal");
			this.idle.Text = Common.GetLang("Idle");
			this.high.Text = Common.GetLang("High");
			this.realTime.Text = Common.GetLang("Real time");
			this.showModules.Text = Common.GetLang("Show modules");
			this.convertToBlocateProcess.Text = Common.GetLang("Blocate this process");

			this.actionsManager.Text = Common.GetLang("Actions manager");
			this.writer.Text = Common.GetLang("Writer");
			this.processBlocator.Text = Common.GetLang("Process blocator");
			this.showActionsManager.Text = Common.GetLang("Show actions manager");
			this.showWriter.Text = Common.GetLang("Show writer");
			this.showProcessBlocator.Text = Common.GetLang("Show process blocator");
			this.showStartupPrograms.Text = Common.GetLang("Show startup programs");
			this.exit.Text = Common.GetLang("Exit program");

			this.toolTip.SetToolTip(this.appHide, Common.GetLang("Hide program"));
			this.toolTip.SetToolTip(this.appExit, Common.GetLang("Exit program"));

			this.search.Text = Common.GetLang("Search by");
			this.google.Text = Common.GetLang("Google");
			this.altavista.Text = Common.GetLang("Altavista");

			this.buttonAddSU.Text = Common.GetLang("Add entry");
			this.buttonModifySU.Text = Common.GetLang("Modify entry");
			this.buttonRemoveSU.Text = Common.GetLang("Remove entry");
			this.addSU.Text = Common.GetLang("Add entry");
			this.modifySU.Text = Common.GetLang("Modify entry");
			this.removeSU.Text = Common.GetLang("Remove entry");
			this.avg.Text = Common.GetLang("Check by AVG system");
		}

		/// <summary>
		/// Method creates and lays out controls of the form
		/// </summary>
		private void initializeComponent()
		{
			// Every control and menu item is created first and configured afterwards, so handlers
			// wired below can already refer to any of them.
			this.mainLogo = new System.Windows.Forms.PictureBox();
			this.appExit = new System.Windows.Forms.PictureBox();
			this.appHide = new System.Windows.Forms.PictureBox();
			this.buttonProcessManager = new ExecuteManager.exButton();
			this.buttonActionsManager = new ExecuteManager.exButton();
			this.buttonStartupPrograms = new ExecuteManager.exButton();
			this.buttonHelp = new ExecuteManager.exButton();
			this.buttonOptions = new ExecuteManager.exButton();
			this.mainPanel = new ExecuteManager.exPanel();
			this.mainStatusBar = new System.Windows.Forms.ProgressBar();
			this.mainLabel = new System.Windows.Forms.Label();
			this.mainListView = new System.Windows.Forms.ListView();
			this.buttonProgramUpdate = new ExecuteManager.exButton();
			this.mainStatusBarLabel = new System.Windows.Forms.Label();
			this.author = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip();
			this.blocatorTimer = new System.Windows.Forms.Timer();
			this.actionsTimer = new System.Windows.Forms.Timer();
			this.mainTimer = new System.Windows.Forms.Timer();
			this.buttonProcessExplorer = new ExecuteManager.exButton();
			this.buttonWriter = new ExecuteManager.exButton();
			this.buttonProcessBlocator = new ExecuteManager.exButton();
			this.buttonNewAction = new ExecuteManager.exButton();
			this.buttonModifyAction = new ExecuteManager.exButton();
			this.buttonRemoveAction = new ExecuteManager.exButton();
			this.buttonUpdateProcessList = new ExecuteManager.exButton();
			this.buttonTerminateProcess = new ExecuteManager.exButton();
			this.buttonShowProcessModules = new ExecuteManager.exButton();
			this.buttonUpdateWriterList = new ExecuteManager.exButton();
			this.buttonClearWriterLog = new ExecuteManager.exButton();
			this.buttonSaveWriter = new ExecuteManager.exButton();
			this.buttonNewBlocateProcess = new ExecuteManager.exButton();
			this.buttonModifyBlocateProcess = new ExecuteManager.exButton();
			this.buttonRemoveBlocateProcess = new ExecuteManager.exButton();
			this.buttonAbout = new ExecuteManager.exButton();
			this.buttonAddSU = new ExecuteManager.exButton();
			this.buttonModifySU = new ExecuteManager.exButton();
			this.buttonRemoveSU = new ExecuteManager.exButton();
			this.buttonWriterActivator = new exSwitchButton();
			this.buttonProcessBlocatorActivator = new exSwitchButton();
			this.buttonActionsManagerActivator = new exSwitchButton();
			this.actionsManagerContextMenu = new System.Windows.Forms.ContextMenu();
			this.processExplorerContextMenu = new System.Windows.Forms.ContextMenu();
			this.processBlocatorContextMenu = new System.Windows.Forms.ContextMenu();
			this.startupContextMenu = new System.Windows.Forms.ContextMenu();
			this.notifyIconMenu = new System.Windows.Forms.ContextMenu();
			this.stopAction = new System.Windows.Forms.MenuItem();
			this.modifyAction = new System.Windows.Forms.MenuItem();
			this.copyAction = new System.Windows.Forms.MenuItem();
			this.pasteAction = new System.Windows.Forms.MenuItem();
			this.removeAction = new System.Windows.Forms.MenuItem();
			this.newAction = new System.Windows.Forms.MenuItem();
			this.amContextMenuSeparator = new System.Windows.Forms.MenuItem();
			this.removeFinishedActions = new System.Windows.Forms.MenuItem();
			this.removeAllActions = new System.Windows.Forms.MenuItem();
			this.activateBlocateProcess = new System.Windows.Forms.MenuItem();
			this.modifyBlocateProcess = new System.Windows.Forms.MenuItem();
			this.removeBlocateProcess = new System.Windows.Forms.MenuItem();
			this.newBlocateProcess = new System.Windows.Forms.MenuItem();
			this.bpContextMenuSeparator = new System.Windows.Forms.MenuItem();
			this.removeAllBlocateProcesses = new System.Windows.Forms.MenuItem();
			this.activateAllBlocateProcesses = new System.Windows.Forms.MenuItem();
			this.deactivateAllBlocateProcesses = new System.Windows.Forms.MenuItem();
			this.terminateProcess = new System.Windows.Forms.MenuItem();
			this.showModules = new System.Windows.Forms.MenuItem();
			this.peContextMenuSeparator = new System.Windows.Forms.MenuItem();
			this.convertToBlocateProcess = new System.Windows.Forms.MenuItem();
			this.actionsManager = new System.Windows.Forms.MenuItem();
			this.writer = new System.Windows.Forms.MenuItem();
			this.processBlocator = new System.Windows.Forms.MenuItem();
			this.niContextMenuSeparator = new System.Windows.Forms.MenuItem();
			this.niContextMenuSeparator2 = new System.Windows.Forms.MenuItem();
			this.showActionsManager = new System.Windows.Forms.MenuItem();
			this.showWriter = new System.Windows.Forms.MenuItem();
			this.showProcessBlocator = new System.Windows.Forms.MenuItem();
			this.showStartupPrograms = new System.Windows.Forms.MenuItem();
			this.exit = new System.Windows.Forms.MenuItem();
			this.changePriority = new System.Windows.Forms.MenuItem();
			this.aboveNormal = new System.Windows.Forms.MenuItem();
			this.belowNormal = new System.Windows.Forms.MenuItem();
			this.high = new System.Windows.Forms.MenuItem();
			this.idle = new System.Windows.Forms.MenuItem();
			this.normal = new System.Windows.Forms.MenuItem();
			this.realTime = new System.Windows.Forms.MenuItem();
			this.search = new System.Windows.Forms.MenuItem();
			this.google = new System.Windows.Forms.MenuItem();
			this.altavista = new System.Windows.Forms.MenuItem();
			this.addSU = new System.Windows.Forms.MenuItem();
			this.modifySU = new System.Windows.Forms.MenuItem();
			this.removeSU = new System.Windows.Forms.MenuItem();
			this.avg = new System.Windows.Forms.MenuItem();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon();
			this.saveFile = new System.Windows.Forms.SaveFileDialog();
			this.processMonitor = new ProcessMonitor();
			// Layout is suspended so the many size and position changes below cause one layout
			// pass when ResumeLayout is called at the end.
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();

			// saveFile
			this.saveFile.Filter = "HTML files (*.htm)|*.htm";

			// processMonitor
			this.processMonitor.OnProcessStarted += new ProcessMonitor.ProcessEventHandler(this.processMonitor_OnProcessStarted);
			// Only subscriptions here; no event arrives until MainForm_Load calls
			// processMonitor.Start.
			this.processMonitor.OnProcessFinished += new ProcessMonitor.ProcessEventHandler(this.processMonitor_OnProcessFinished);
			this.processMonitor.OnError += new ProcessMonitor.ProcessErrorEventHandler(this.processMonitor_OnError);

			// mainLogo
			this.mainLogo.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.mainLogo.gif"));
			// Images come from manifest resources of the assembly at Common.appOptions.designPath,
			// so a missing resource name or a bad design path makes the form fail to build.
			this.mainLogo.Location = new System.Drawing.Point(8, 8);
			this.mainLogo.Name = "mainLogo";
			this.mainLogo.Size = new System.Drawing.Size(360, 56);
			this.mainLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
			this.mainLogo.TabIndex = 0;
			this.mainLogo.TabStop = false;

			// appHide
			this.appHide.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.hide.ico"));
			this.appHide.Cursor = System.Windows.Forms.Cursors.Hand;
			// The hide and close images sit at the top right: 948 plus 35 ends at 983, inside the
			// 994 pixel client width.
			this.appHide.Location = new System.Drawing.Point(903, 15);
			this.appHide.Size = new System.Drawing.Size(35, 35);
			this.appHide.Name = "appHide";
			this.appHide.Click += new System.EventHandler(this.appHide_Click);

			// appExit
			this.appExit.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.appExit.ico"));
			this.appExit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.appExit.Location = new System.Drawing.Point(948, 15);
			this.appExit.Size = new System.Drawing.Size(35, 35);
			this.appExit.Name = "appExit";
			this.appExit.Click += new System.EventHandler(this.appExit_Click);

			// buttonProcessManager
			this.buttonProcessManager.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonProcessManager.ForeColor = Common.fontColor;
			this.buttonProcessManager.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.processManager.ico"));
			this.buttonProcessManager.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// The left column buttons are 176 by 48 and stacked by height: 80, 128, 176, then
			// after a gap 240, 288, 336 and 384, so 80 plus 48 gives the next top of 128.
			this.buttonProcessManager.Location = new System.Drawing.Point(8, 80);
			this.buttonProcessManager.Name = "buttonProcessManager";
			this.buttonProcessManager.Size = new System.Drawing.Size(176, 48);
			this.buttonProcessManager.TabIndex = 3;
			this.buttonProcessManager.Text = Common.GetLang("Process manager");
			this.buttonProcessManager.Click += new System.EventHandler(this.buttonProcessManager_Click);

			// buttonActionsManager
			this.buttonActionsManager.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonActionsManager.ForeColor = Common.fontColor;
			this.buttonActionsManager.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.Actions.ico"));
			this.buttonActionsManager.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonActionsManager.Location = new System.Drawing.Point(8, 128);
			this.buttonActionsManager.Name = "buttonActionsManager";
			this.buttonActionsManager.Size = new System.Drawing.Size(176, 48);
			this.buttonActionsManager.TabIndex = 2;
			this.buttonActionsManager.Text = Common.GetLang("Actions manager");
			this.buttonActionsManager.Click += new System.EventHandler(this.buttonActionsManager_Click);

			// buttonStartupPrograms
			this.buttonStartupPrograms.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonStartupPrograms.ForeColor = Common.fontColor;
			this.buttonStartupPrograms.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.buttonStartupPrograms.Location = new System.Drawing.Point(8, 176);
			this.buttonStartupPrograms.Name = "buttonStartupPrograms";
			this.buttonStartupPrograms.Size = new System.Drawing.Size(176, 48);
			this.buttonStartupPrograms.TabIndex = 3;
			this.buttonStartupPrograms.Text = Common.GetLang("Startup programs");
			this.buttonStartupPrograms.Click += new System.EventHandler(this.buttonStartupPrograms_Click);

			// buttonHelp
			this.buttonHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonHelp.ForeColor = Common.fontColor;
			this.buttonHelp.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.help.ico"));
			this.buttonHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonHelp.Location = new System.Drawing.Point(8, 336);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(176, 48);
			this.buttonHelp.TabIndex = 1;
			this.buttonHelp.Text = Common.GetLang("Help");
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);

			// buttonOptions
			this.buttonOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonOptions.ForeColor = Common.fontColor;
			this.buttonOptions.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.options.ico"));
			this.buttonOptions.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonOptions.Location = new System.Drawing.Point(8, 240);
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Size = new System.Drawing.Size(176, 48);
			this.buttonOptions.TabIndex = 0;
			this.buttonOptions.Text = Common.GetLang("Options");
			this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);

			// buttonAbout
			this.buttonAbout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonAbout.ForeColor = Common.fontColor;
			this.buttonAbout.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.buttonAbout.Location = new System.Drawing.Point(8, 384);
			this.buttonAbout.Name = "buttonAbout";
			this.buttonAbout.Size = new System.Drawing.Size(176, 48);
			this.buttonAbout.TabIndex = 0;
			this.buttonAbout.Text = Common.GetLang("About");
			this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);

			// buttonProcessExplorer
			this.buttonProcessExplorer.ForeColor = Common.fontColor;
			// These three sub-panel shortcuts are children of mainPanel, so their positions are
			// inside the panel, to the right of the 350 pixel wide mainLabel.
			this.buttonProcessExplorer.Location = new System.Drawing.Point(450, 13);
			this.buttonProcessExplorer.Size = new System.Drawing.Size(110, 23);
			this.buttonProcessExplorer.Name = "buttonProcessExplorer";
			this.buttonProcessExplorer.Text = Common.GetLang("Process explorer");
			this.buttonProcessExplorer.Click += new System.EventHandler(this.buttonProcessExplorer_Click);

			// buttonWriter
			this.buttonWriter.ForeColor = Common.fontColor;
			this.buttonWriter.Location = new System.Drawing.Point(565, 13);
			this.buttonWriter.Size = new System.Drawing.Size(100, 23);
			this.buttonWriter.Name = "buttonWriter";
			this.buttonWriter.Text = Common.GetLang("Writer");
			this.buttonWriter.Click += new System.EventHandler(this.buttonWriter_Click);

			// buttonProcessBlocator
			this.buttonProcessBlocator.ForeColor = Common.fontColor;
			this.buttonProcessBlocator.Location = new System.Drawing.Point(670, 13);
			this.buttonProcessBlocator.Size = new System.Drawing.Size(100, 23);
			this.buttonProcessBlocator.Name = "buttonProcessBlocator";
			this.buttonProcessBlocator.Text = Common.GetLang("Process blocator");
			this.buttonProcessBlocator.Click += new System.EventHandler(this.buttonProcessBlocator_Click);

			// buttonNewAction
			this.buttonNewAction.ForeColor = Common.fontColor;
			// The action, blocator, process-explorer and writer button triples share the positions
			// 16, 121 and 226 at height 440; the Select methods show only the triple that belongs
			// to the current panel.
			this.buttonNewAction.Location = new System.Drawing.Point(16, 440);
			this.buttonNewAction.Size = new System.Drawing.Size(100, 23);
			this.buttonNewAction.Name = "buttonNewAction";
			this.buttonNewAction.Text = Common.GetLang("New action");
			this.buttonNewAction.Click += new System.EventHandler(this.buttonNewAction_Click);

			// buttonModifyAction
			this.buttonModifyAction.ForeColor = Common.fontColor;
			this.buttonModifyAction.Location = new System.Drawing.Point(121, 440);
			this.buttonModifyAction.Size = new System.Drawing.Size(100, 23);
			this.buttonModifyAction.Name = "buttonModifyAction";
			this.buttonModifyAction.Text = Common.GetLang("Modify action");
			this.buttonModifyAction.Click += new System.EventHandler(this.buttonModifyAction_Click);

			// buttonRemoveAction
			this.buttonRemoveAction.ForeColor = Common.fontColor;
			this.buttonRemoveAction.Location = new System.Drawing.Point(226, 440);
			this.buttonRemoveAction.Size = new System.Drawing.Size(100, 23);
			this.buttonRemoveAction.Name = "buttonRemoveAction";
			this.buttonRemoveAction.Text = Common.GetLang("Remove action");
			this.buttonRemoveAction.Click += new System.EventHandler(this.buttonRemoveAction_Click);

			// buttonNewBlocateProcess
			this.buttonNewBlocateProcess.ForeColor = Common.fontColor;
			this.buttonNewBlocateProcess.Location = new System.Drawing.Point(16, 440);
			this.buttonNewBlocateProcess.Size = new System.Drawing.Size(100, 23);
			this.buttonNewBlocateProcess.Name = "buttonNewBlocateProcess";
			this.buttonNewBlocateProcess.Text = Common.GetLang("Add entry");
			this.buttonNewBlocateProcess.Click += new System.EventHandler(this.buttonNewBlocateProcess_Click);

			// buttonModifyBlocateProcess
			this.buttonModifyBlocateProcess.ForeColor = Common.fontColor;
			this.buttonModifyBlocateProcess.Location = new System.Drawing.Point(121, 440);
			this.buttonModifyBlocateProcess.Size = new System.Drawing.Size(100, 23);
			this.buttonModifyBlocateProcess.Name = "buttonModifyBlocateProcess";
			this.buttonModifyBlocateProcess.Text = Common.GetLang("Modify entry");
			this.buttonModifyBlocateProcess.Click += new System.EventHandler(this.buttonModifyBlocateProcess_Click);

			// buttonRemoveBlocateProcess
			this.buttonRemoveBlocateProcess.ForeColor = Common.fontColor;
			this.buttonRemoveBlocateProcess.Location = new System.Drawing.Point(226, 440);
			this.buttonRemoveBlocateProcess.Size = new System.Drawing.Size(100, 23);
			this.buttonRemoveBlocateProcess.Name = "buttonRemoveBlocateProcess";
			this.buttonRemoveBlocateProcess.Text = Common.GetLang("Remove entry");
			this.buttonRemoveBlocateProcess.Click += new System.EventHandler(this.buttonRemoveBlocateProcess_Click);

			// buttonAddSU
			this.buttonAddSU.ForeColor = Common.fontColor;
			this.buttonAddSU.Location = new System.Drawing.Point(16, 440);
			this.buttonAddSU.Size = new System.Drawing.Size(100, 23);
			this.buttonAddSU.Name = "buttonAddSU";
			this.buttonAddSU.Text = Common.GetLang("Add entry");
			this.buttonAddSU.Click += new System.EventHandler(this.buttonAddSU_Click);

			// buttonModifySU
			this.buttonModifySU.ForeColor = Common.fontColor;
			this.buttonModifySU.Location = new System.Drawing.Point(121, 440);
			this.buttonModifySU.Size = new System.Drawing.Size(100, 23);
			this.buttonModifySU.Name = "buttonModifySU";
			this.buttonModifySU.Text = Common.GetLang("Modify entry");
			this.buttonModifySU.Click += new System.EventHandler(this.buttonModifySU_Click);

			// buttonRemoveSU
			this.buttonRemoveSU.ForeColor = Common.fontColor;
			this.buttonRemoveSU.Location = new System.Drawing.Point(226, 440);
			this.buttonRemoveSU.Size = new System.Drawing.Size(100, 23);
			this.buttonRemoveSU.Name = "buttonRemoveSU";
			this.buttonRemoveSU.Text = Common.GetLang("Remove entry");
			this.buttonRemoveSU.Click += new System.EventHandler(this.buttonRemoveSU_Click);

			// buttonUpdateProcessList
			this.buttonUpdateProcessList.ForeColor = Common.fontColor;
			this.buttonUpdateProcessList.Location = new System.Drawing.Point(16, 440);
			this.buttonUpdateProcessList.Size = new System.Drawing.Size(100, 23);
			this.buttonUpdateProcessList.Name = "buttonUpdateProcessList";
			this.buttonUpdateProcessList.Text = Common.GetLang("Update");
			this.buttonUpdateProcessList.Click += new System.EventHandler(this.buttonUpdateProcessList_Click);

			// buttonTerminateProcess
			this.buttonTerminateProcess.ForeColor = Common.fontColor;
			this.buttonTerminateProcess.Location = new System.Drawing.Point(121, 440);
			this.buttonTerminateProcess.Size = new System.Drawing.Size(110, 23);
			this.buttonTerminateProcess.Name = "buttonTerminateProcess";
			this.buttonTerminateProcess.Text = Common.GetLang("Terminate process");
			this.buttonTerminateProcess.Click += new System.EventHandler(this.buttonTerminateProcess_Click);

			// buttonShowProcessModules
			this.buttonShowProcessModules.ForeColor = Common.fontColor;
			this.buttonShowProcessModules.Location = new System.Drawing.Point(236, 440);
			this.buttonShowProcessModules.Size = new System.Drawing.Size(100, 23);
			this.buttonShowProcessModules.Name = "buttonShowProcessModules";
			this.buttonShowProcessModules.Text = Common.GetLang("Show modules");
			this.buttonShowProcessModules.Click += new System.EventHandler(this.buttonShowProcessModules_Click);

			// buttonUpdateWriterList
			this.buttonUpdateWriterList.ForeColor = Common.fontColor;
			this.buttonUpdateWriterList.Location = new System.Drawing.Point(16, 440);
			this.buttonUpdateWriterList.Size = new System.Drawing.Size(100, 23);
			this.buttonUpdateWriterList.Name = "buttonUpdateWriterList";
			this.buttonUpdateWriterList.Text = Common.GetLang("Update");
			this.buttonUpdateWriterList.Click += new System.EventHandler(this.buttonUpdateWriterList_Click);

			// buttonClearWriterLog
			this.buttonClearWriterLog.ForeColor = Common.fontColor;
			this.buttonClearWriterLog.Location = new System.Drawing.Point(121, 440);
			this.buttonClearWriterLog.Size = new System.Drawing.Size(100, 23);
			this.buttonClearWriterLog.Name = "buttonClearWriterLog";
			this.buttonClearWriterLog.Text = Common.GetLang("Clear");
			this.buttonClearWriterLog.Click += new System.EventHandler(this.buttonClearWriterLog_Click);

			// buttonSaveWriter
			this.buttonSaveWriter.ForeColor = Common.fontColor;
			this.buttonSaveWriter.Location = new System.Drawing.Point(226, 440);
			this.buttonSaveWriter.Size = new System.Drawing.Size(100, 23);
			this.buttonSaveWriter.Name = "buttonSaveWriter";
			this.buttonSaveWriter.Text = Common.GetLang("Save");
			this.buttonSaveWriter.Click += new System.EventHandler(this.buttonSaveWriter_Click);

			// buttonWriterActivator
			this.buttonWriterActivator.ForeColor = Common.fontColor;
			// All three activator switches share this spot; each Select method makes at most one
			// of them visible.
			this.buttonWriterActivator.Location = new System.Drawing.Point(615, 440);
			this.buttonWriterActivator.Size = new System.Drawing.Size(155, 23);
			this.buttonWriterActivator.Name = "buttonWriterActivator";
			// Called during construction so the switch starts with the caption and isChecked state
			// of the saved allowWriter option.
			SetButtonWriterActivator();
			this.buttonWriterActivator.Click += new System.EventHandler(this.buttonWriterActivator_Click);

			// buttonProcessBlocatorActivator
			this.buttonProcessBlocatorActivator.ForeColor = Common.fontColor;
			this.buttonProcessBlocatorActivator.Location = new System.Drawing.Point(615, 440);
			this.buttonProcessBlocatorActivator.Size = new System.Drawing.Size(155, 23);
			this.buttonProcessBlocatorActivator.Name = "buttonProcessBlocatorActivator";
			SetButtonProcessBlocatorActivator();
			this.buttonProcessBlocatorActivator.Click += new System.EventHandler(this.buttonProcessBlocatorActivator_Click);

			// buttonActionsManagerActivator
			this.buttonActionsManagerActivator.ForeColor = Common.fontColor;
			this.buttonActionsManagerActivator.Location = new System.Drawing.Point(615, 440);
			this.buttonActionsManagerActivator.Size = new System.Drawing.Size(155, 23);
			this.buttonActionsManagerActivator.Name = "buttonActionsManagerActivator";
			SetButtonActionsManagerActivator();
			this.buttonActionsManagerActivator.Click += new System.EventHandler(this.buttonActionsManagerActivator_Click);

			// actionsManagerContextMenu
			this.actionsManagerContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									  this.stopAction,
																									  this.modifyAction,
																									  this.removeAction,
																									  this.copyAction,
																									  this.pasteAction,
																									  this.newAction,
																									  this.amContextMenuSeparator,
																									  this.removeFinishedActions,
																									  this.removeAllActions});
			// The Popup handler enables items from the selection and clipboard state at the moment
			// the menu opens, not when it is built.
			this.actionsManagerContextMenu.Popup += new System.EventHandler(this.actionsManagerContextMenu_Popup);

			// processBlocatorContextMenu
			this.processBlocatorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									   this.activateBlocateProcess,
																									   this.modifyBlocateProcess,
																									   this.removeBlocateProcess,
																									   this.newBlocateProcess,
																									   this.bpContextMenuSeparator,
																									   this.removeAllBlocateProcesses,
																									   this.activateAllBlocateProcesses,
																									   this.deactivateAllBlocateProcesses});
			this.processBlocatorContextMenu.Popup += new System.EventHandler(this.processBlocatorContextMenu_Popup);

			// processExplorerContextMenu
			if(Common.appOptions.avg != "none")
			{
				// Any avg value other than the text none is taken as a known scanner path, so the
				// AVG item is put in the menu at once, after the search and blocate items.
				this.processExplorerContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										   this.terminateProcess,
																										   this.changePriority,
																										   this.showModules,
																										   this.peContextMenuSeparator,
																										   this.search,
																										   this.convertToBlocateProcess,
																										   this.avg});
			}
			else
			{
				// Without a known path the menu is built without the AVG item; CheckAVG may start
				// a file search whose FileFound handler appends the item later.
				CheckAVG();
				this.processExplorerContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										   this.terminateProcess,
																										   this.changePriority,
																										   this.showModules,
																										   this.peContextMenuSeparator,
																										   this.search,
																										   this.convertToBlocateProcess});
			}

			// startupContextMenu
			this.startupContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.modifySU,
																							   this.removeSU,
																							   this.addSU});
			this.startupContextMenu.Popup += new System.EventHandler(this.startupContextMenu_Popup);

			// notifyIconMenu
			this.notifyIconMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.actionsManager,
																						   this.writer,
																						   this.processBlocator,
																						   this.niContextMenuSeparator,
																						   this.showActionsManager,
																						   this.showWriter,
																						   this.showProcessBlocator,
																						   this.showStartupPrograms,
																						   this.niContextMenuSeparator2,
																						   this.exit});
			this.notifyIconMenu.Popup += new System.EventHandler(this.notifyIconMenu_Popup);

			// modifySU
			this.modifySU.Index = 0;
			this.modifySU.Text = Common.GetLang("Modify entry");
			// Context menu shortcuts act while the list view has focus and this menu is attached,
			// so CtrlM, Del and CtrlN reach whichever panel's menu the Select methods last set.
			this.modifySU.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.modifySU.Click += new System.EventHandler(this.buttonModifySU_Click);

			// removeSU
			this.removeSU.Index = 1;
			this.removeSU.Text = Common.GetLang("Remove entry");
			// Del is bound in four menus (startup, actions, blocator, explorer); only the menu
			// attached to mainListView at that moment handles it, and the writer view attaches
			// none.
			this.removeSU.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.removeSU.Click += new System.EventHandler(this.buttonRemoveSU_Click);

			// addSU
			this.addSU.Index = 2;
			this.addSU.Text = Common.GetLang("Add entry");
			this.addSU.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.addSU.Click += new System.EventHandler(this.buttonAddSU_Click);

			// stopAction
			this.stopAction.Index = 0;
			this.stopAction.Text = Common.GetLang("Stop action");
			this.stopAction.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.stopAction.Click += new System.EventHandler(this.stopAction_Click);

			// modifyAction
			this.modifyAction.Index = 1;
			this.modifyAction.Text = Common.GetLang("Modify action");
			this.modifyAction.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.modifyAction.Click += new System.EventHandler(this.buttonModifyAction_Click);

			// removeAction
			this.removeAction.Index = 2;
			this.removeAction.Text = Common.GetLang("Remove action");
			this.removeAction.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.removeAction.Click += new System.EventHandler(this.buttonRemoveAction_Click);

			// copyAction
			this.copyAction.Index = 3;
			this.copyAction.Text = Common.GetLang("Copy action");
			this.copyAction.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.copyAction.Click += new System.EventHandler(this.copyAction_Click);

			// pasteAction
			this.pasteAction.Index = 4;
			this.pasteAction.Text = Common.GetLang("Paste action");
			this.pasteAction.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.pasteAction.Click += new System.EventHandler(this.pasteAction_Click);

			// newAction
			this.newAction.Index = 5;
			this.newAction.Text = Common.GetLang("New action");
			this.newAction.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.newAction.Click += new System.EventHandler(this.buttonNewAction_Click);

			// amContextMenuSeparator
			this.amContextMenuSeparator.Index = 6;
			// A MenuItem with the text - is drawn as a separator line.
			this.amContextMenuSeparator.Text = "-";

			// removeFinishedActions
			this.removeFinishedActions.Index = 7;
			this.removeFinishedActions.Text = Common.GetLang("Remove finished actions");
			this.removeFinishedActions.Click += new System.EventHandler(this.removeFinishedActions_Click);

			// removeAllActions
			this.removeAllActions.Index = 8;
			this.removeAllActions.Text = Common.GetLang("Remove all actions");
			this.removeAllActions.Click += new System.EventHandler(this.removeAllActions_Click);

			// activateBlocateProcess
			this.activateBlocateProcess.Index = 0;
			// No caption is given here or in SetControlsText; processBlocatorContextMenu_Popup
			// writes Activate or Deactivate each time the menu opens.
			this.activateBlocateProcess.Click += new System.EventHandler(this.activateBlocateProcess_Click);

			// modifyBlocateProcess
			this.modifyBlocateProcess.Index = 1;
			this.modifyBlocateProcess.Text = Common.GetLang("Modify");
			this.modifyBlocateProcess.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.modifyBlocateProcess.Click += new System.EventHandler(this.buttonModifyBlocateProcess_Click);

			// removeBlocateProcess
			this.removeBlocateProcess.Index = 2;
			this.removeBlocateProcess.Text = Common.GetLang("Remove");
			this.removeBlocateProcess.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.removeBlocateProcess.Click += new System.EventHandler(this.buttonRemoveBlocateProcess_Click);

			// newBlocateProcess
			this.newBlocateProcess.Index = 3;
			this.newBlocateProcess.Text = Common.GetLang("New");
			this.newBlocateProcess.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.newBlocateProcess.Click += new System.EventHandler(this.buttonNewBlocateProcess_Click);

			// bpContextMenuSeparator
			this.bpContextMenuSeparator.Index = 4;
			this.bpContextMenuSeparator.Text = "-";

			// removeAllBlocateProcesses
			this.removeAllBlocateProcesses.Index = 5;
			this.removeAllBlocateProcesses.Text = Common.GetLang("Remove all entries");
			this.removeAllBlocateProcesses.Click += new System.EventHandler(this.removeAllBlocateProcesses_Click);

			// activateAllBlocateProcesses
			this.activateAllBlocateProcesses.Index = 6;
			this.activateAllBlocateProcesses.Text = Common.GetLang("Activate all entries");
			this.activateAllBlocateProcesses.Click += new System.EventHandler(this.activateAllBlocateProcesses_Click);

			// deactivateAllBlocateProcesses
			this.deactivateAllBlocateProcesses.Index = 7;
			this.deactivateAllBlocateProcesses.Text = Common.GetLang("Deactivate all entries");
			this.deactivateAllBlocateProcesses.Click += new System.EventHandler(this.deactivateAllBlocateProcesses_Click);

			// terminateProcess
			this.terminateProcess.Index = 0;
			this.terminateProcess.Text = Common.GetLang("Terminate process");
			this.terminateProcess.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.terminateProcess.Click += new System.EventHandler(this.buttonTerminateProcess_Click);

			// changePriority
			this.changePriority.Index = 2;
			// Setting Index to 2 just above moves this item within its menu: AddRange put it at
			// position 1, so it now comes after showModules, and the explorer menu reads
			// terminate, modules, priority.
			this.changePriority.Text = Common.GetLang("Change priority");
			this.changePriority.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.aboveNormal,
																						   this.belowNormal,
																						   this.normal,
																						   this.idle,
																						   this.high,
																						   this.realTime});
			// The submenu's Popup handler puts the check mark on the entry that matches the
			// selected process's current priority before the entries are shown.
			this.changePriority.Popup += new System.EventHandler(this.changePriority_Popup);

			// aboveNormal
			this.aboveNormal.Index = 0;
			this.aboveNormal.Text = Common.GetLang("Above normal");
			this.aboveNormal.Click += new System.EventHandler(this.aboveNormal_Click);

			// belowNormal
			this.belowNormal.Index = 1;
			this.belowNormal.Text = Common.GetLang("Below normal");
			this.belowNormal.Click += new System.EventHandler(this.belowNormal_Click);

			// normal
			this.normal.Index = 2;
			this.normal.Text = Common.GetLang("Normal");
			this.normal.Click += new System.EventHandler(this.normal_Click);

			// idle
			this.idle.Index = 3;
			this.idle.Text = Common.GetLang("Idle");
			this.idle.Click += new System.EventHandler(this.idle_Click);

			// high
			this.high.Index = 4;
			this.high.Text = Common.GetLang("High");
			this.high.Click += new System.EventHandler(this.high_Click);

			// realTime
			this.realTime.Index = 5;
			this.realTime.Text = Common.GetLang("Real time");
			this.realTime.Click += new System.EventHandler(this.realTime_Click);

			// showModules
			this.showModules.Index = 1;
			this.showModules.Text = Common.GetLang("Show modules");
			this.showModules.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			// The same handler serves the menu item and the list button, so both paths open one
			// ShowModules dialog for the selected name.
			this.showModules.Click += new System.EventHandler(this.buttonShowProcessModules_Click);

			// peContextMenuSeparator
			this.peContextMenuSeparator.Index = 3;
			this.peContextMenuSeparator.Text = "-";

			// search
			this.search.Index = 4;
			this.search.Text = Common.GetLang("Search by");
			this.search.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.google,
																				   this.altavista});

			// google
			this.google.Index = 0;
			this.google.Text = Common.GetLang("Google");
			this.google.Click += new System.EventHandler(this.google_Click);

			// altavista
			this.altavista.Index = 1;
			this.altavista.Text = Common.GetLang("Altavista");
			this.altavista.Click += new System.EventHandler(this.altavista_Click);

			// convertToBlocateProcess
			this.convertToBlocateProcess.Index = 5;
			this.convertToBlocateProcess.Text = Common.GetLang("Blocate this process");
			this.convertToBlocateProcess.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
			this.convertToBlocateProcess.Click += new System.EventHandler(this.convertToBlocateProcess_Click);

			// avg
			this.avg.Index = 6;
			// The item always exists, but it belongs to processExplorerContextMenu only when an
			// AVG path is known or found later by fs_FileFound.
			this.avg.Text = Common.GetLang("Check by AVG system");
			this.avg.Click += new System.EventHandler(this.avg_Click);

			// actionsManager
			this.actionsManager.Index = 0;
			this.actionsManager.Text = Common.GetLang("Actions manager");
			this.actionsManager.Click += new System.EventHandler(this.actionsManager_Click);

			// writer
			this.writer.Index = 1;
			this.writer.Text = Common.GetLang("Writer");
			this.writer.Click += new System.EventHandler(this.writer_Click);

			// processBlocator
			this.processBlocator.Index = 2;
			this.processBlocator.Text = Common.GetLang("Process blocator");
			this.processBlocator.Click += new System.EventHandler(this.processBlocator_Click);

			// niContextMenuSeparator
			this.niContextMenuSeparator.Index = 3;
			this.niContextMenuSeparator.Text = "-";

			// showActionsManager
			this.showActionsManager.Index = 4;
			this.showActionsManager.Text = Common.GetLang("Show actions manager");
			this.showActionsManager.Click += new System.EventHandler(this.showActionsManager_Click);

			// showWriter
			this.showWriter.Index = 5;
			this.showWriter.Text = Common.GetLang("Show writer");
			this.showWriter.Click += new System.EventHandler(this.showWriter_Click);

			// showProcessBlocator
			this.showProcessBlocator.Index = 6;
			this.showProcessBlocator.Text = Common.GetLang("Show process blocator");
			this.showProcessBlocator.Click += new System.EventHandler(this.showProcessBlocator_Click);

			// showStartupPrograms
			this.showStartupPrograms.Index = 7;
			this.showStartupPrograms.Text = Common.GetLang("Show startup programs");
			this.showStartupPrograms.Click += new System.EventHandler(this.showStartupPrograms_Click);

			// niContextMenuSeparator2
			this.niContextMenuSeparator2.Index = 8;
			this.niContextMenuSeparator2.Text = "-";

			// exit
			this.exit.Index = 9;
			this.exit.Text = Common.GetLang("Exit program");
			this.exit.Click += new System.EventHandler(this.exit_Click);

			// mainPanel
			this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mainPanel.Controls.Add(this.mainStatusBarLabel);
			this.mainPanel.Controls.Add(this.mainStatusBar);
			this.mainPanel.Controls.Add(this.mainLabel);
			this.mainPanel.Controls.Add(this.mainListView);
			this.mainPanel.Controls.Add(this.buttonProcessExplorer);
			this.mainPanel.Controls.Add(this.buttonWriter);
			this.mainPanel.Controls.Add(this.buttonProcessBlocator);
			this.mainPanel.Controls.Add(this.buttonNewAction);
			this.mainPanel.Controls.Add(this.buttonModifyAction);
			this.mainPanel.Controls.Add(this.buttonRemoveAction);
			this.mainPanel.Controls.Add(this.buttonUpdateProcessList);
			this.mainPanel.Controls.Add(this.buttonTerminateProcess);
			this.mainPanel.Controls.Add(this.buttonShowProcessModules);
			this.mainPanel.Controls.Add(this.buttonUpdateWriterList);
			this.mainPanel.Controls.Add(this.buttonClearWriterLog);
			this.mainPanel.Controls.Add(this.buttonSaveWriter);
			this.mainPanel.Controls.Add(this.buttonNewBlocateProcess);
			this.mainPanel.Controls.Add(this.buttonModifyBlocateProcess);
			this.mainPanel.Controls.Add(this.buttonRemoveBlocateProcess);
			this.mainPanel.Controls.Add(this.buttonWriterActivator);
			this.mainPanel.Controls.Add(this.buttonProcessBlocatorActivator);
			this.mainPanel.Controls.Add(this.buttonActionsManagerActivator);
			this.mainPanel.Controls.Add(this.buttonAddSU);
			this.mainPanel.Controls.Add(this.buttonModifySU);
			this.mainPanel.Controls.Add(this.buttonRemoveSU);
			// The panel spans 200 to 984 across and 80 to 632 down, inside the 994 by 650 client
			// area, next to the left column of buttons.
			this.mainPanel.Location = new System.Drawing.Point(200, 80);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(784, 552);
			this.mainPanel.TabIndex = 4;

			// mainStatusBar
			this.mainStatusBar.Location = new System.Drawing.Point(16, 512);
			this.mainStatusBar.Name = "mainStatusBar";
			this.mainStatusBar.Size = new System.Drawing.Size(752, 23);
			this.mainStatusBar.TabIndex = 3;
			this.mainStatusBar.Value = 0;

			// mainLabel
			this.mainLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.mainLabel.ForeColor = Common.fontColor;
			this.mainLabel.Location = new System.Drawing.Point(16, 8);
			this.mainLabel.Name = "mainLabel";
			this.mainLabel.Size = new System.Drawing.Size(350, 32);
			this.mainLabel.TabIndex = 1;
			this.mainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// author
			this.author.Location = new System.Drawing.Point(8, this.Width + 320);
			this.author.ForeColor = Common.fontColor;
			this.author.Name = "author";
			this.author.Size = new System.Drawing.Size(160, 16);
			this.author.TabIndex = 0;
			this.author.Text = "(c) Tomas Kovar 2004-2005";

			// mainListView
			this.mainListView.BackColor = Common.bgPanelColor;
			// At most one row can be selected, which lets GetSelectedItem and its siblings return
			// the first selected row they find.
			this.mainListView.MultiSelect = false;
			this.mainListView.FullRowSelect = true;
			this.mainListView.Location = new System.Drawing.Point(16, 48);
			this.mainListView.Name = "mainListView";
			this.mainListView.Size = new System.Drawing.Size(755, 384);
			this.mainListView.TabIndex = 0;
			this.mainListView.View = System.Windows.Forms.View.Details;
			this.mainListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.mainListView.DoubleClick += new System.EventHandler(this.mainListView_DoubleClick);

			// buttonProgramUpdate
			this.buttonProgramUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.buttonProgramUpdate.ForeColor = Common.fontColor;
			this.buttonProgramUpdate.Image = new Bitmap(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.update.ico"));
			this.buttonProgramUpdate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonProgramUpdate.Location = new System.Drawing.Point(8, 288);
			this.buttonProgramUpdate.Name = "buttonProgramUpdate";
			this.buttonProgramUpdate.Size = new System.Drawing.Size(176, 48);
			this.buttonProgramUpdate.TabIndex = 6;
			this.buttonProgramUpdate.Text = Common.GetLang("Check for updates");
			this.buttonProgramUpdate.Click += new System.EventHandler(this.buttonProgramUpdate_Click);

			// mainStatusBarLabel
			this.mainStatusBarLabel.Location = new System.Drawing.Point(16, 488);
			this.mainStatusBarLabel.Name = "mainStatusBarLabel";
			this.mainStatusBarLabel.Size = new System.Drawing.Size(232, 16);
			this.mainStatusBarLabel.TabIndex = 4;

			// MainForm
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			// The layout is in absolute pixels, so the border is fixed and maximizing is turned
			// off to keep the size fixed.
			this.ClientSize = new System.Drawing.Size(994, 650);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Icon = new Icon(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.main.ico"));
			this.Controls.Add(this.buttonProgramUpdate);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.buttonOptions);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonActionsManager);
			this.Controls.Add(this.buttonProcessManager);
			this.Controls.Add(this.buttonStartupPrograms);
			this.Controls.Add(this.buttonAbout);
			this.Controls.Add(this.mainLogo);
			this.Controls.Add(this.appHide);
			this.Controls.Add(this.appExit);
			this.Controls.Add(this.author);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "Execute Manager 2.1";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
			// ResumeLayout(false) resumes layout without forcing an immediate layout pass; the
			// form lays itself out when it is shown.
			this.mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

			// toolTip
			this.toolTip.AutoPopDelay = 1000;
			this.toolTip.InitialDelay = 1000;
			this.toolTip.ReshowDelay = 1000;
			this.toolTip.ShowAlways = true;
			this.toolTip.SetToolTip(this.appExit, Common.GetLang("Exit program"));
			this.toolTip.SetToolTip(this.appHide, Common.GetLang("Hide program"));

			// notifyIcon
			this.notifyIcon.Visible = true;
			this.notifyIcon.ContextMenu = this.notifyIconMenu;
			this.notifyIcon.Icon = new Icon(Assembly.LoadFile(Common.appOptions.designPath).GetManifestResourceStream("Design.main.ico"));
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);

			// timers
			this.blocatorTimer.Interval = 100;
			this.blocatorTimer.Tick += new System.EventHandler(this.blocatorTimer_Tick);
			this.actionsTimer.Interval = 1000;
			this.actionsTimer.Tick += new System.EventHandler(this.actionsTimer_Tick);
			this.mainTimer.Interval = 500;
			this.mainTimer.Tick += new System.EventHandler(this.mainTimer_Tick);

			// The chained assignment gives all six controls a fully transparent colour (alpha 0),
			// so the gradient from OnPaint shows behind them.
			this.author.BackColor = this.mainLogo.BackColor = this.appHide.BackColor = this.appExit.BackColor = this.mainLabel.BackColor = this.mainStatusBarLabel.BackColor = Color.FromArgb(0, Color.Blue);
		}

		/// <summary>
		/// Method select ProcessManagerPanel
		/// </summary>
		private void SelectProcessManagerPanel()
		{
			// main label
			this.mainLabel.Text = Common.GetLang("Process manager");

			// set visibility of process manager shortcuts
			this.buttonProcessExplorer.Visible = this.buttonWriter.Visible = this.buttonProcessBlocator.Visible = true;

			// The startup entry buttons only take part in the startup programs panel, so every
			// other panel turns them off.
			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = false;

			// select panel
			switch(Common.appOptions.selectedProcessManagerPanel)
			{
				// The sub-view saved in options decides which view opens; an unknown value falls
				// back to the process explorer.
				case ProcessManagerSelected.ProcessBlocatorSelected :	SelectProcessBlocator(); break;
				case ProcessManagerSelected.ProcessExplorerSelected :	SelectProcessExplorer(); break;
				case ProcessManagerSelected.WriterSelected :			SelectWriter(); break;
				default : SelectProcessExplorer(); break;
			}
			Common.appOptions.selectedMainPanel = MainPanelSelected.ProcessManagerSelected;
		}

		/// <summary>
		/// Method select ActionsManagerPanel
		/// </summary>
		private void SelectActionsManagerPanel()
		{
			// main label
			this.mainLabel.Text = Common.GetLang("Actions manager");

			// set visibility of action manager shortcuts
			this.buttonProcessExplorer.Visible = this.buttonWriter.Visible = this.buttonProcessBlocator.Visible = false;
			
			// seting controls
			Common.appOptions.selectedMainPanel = MainPanelSelected.ActionsManagerSelected;
			// Seven equal columns: 755 / 7 is 107 pixels each, and the last one is 102 so the
			// total stays under the list width.
			int lvWidth = this.mainListView.Width / 7;
			this.mainListView.Columns.Clear();
			this.mainListView.Columns.Add(Common.GetLang("Action name"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("File name"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Start at"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Finish at"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Shutdown OS"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Repeat"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Status"), lvWidth - 5, System.Windows.Forms.HorizontalAlignment.Center);
			// Swapping the context menu also swaps which keyboard shortcuts the list view handles.
			this.mainListView.ContextMenu = this.actionsManagerContextMenu;

			//set controls
			this.buttonNewAction.Visible = this.buttonModifyAction.Visible = this.buttonRemoveAction.Visible = this.buttonActionsManagerActivator.Visible = true;

			// set visibility of controls
			this.buttonUpdateProcessList.Visible = this.buttonTerminateProcess.Visible = this.buttonShowProcessModules.Visible = this.buttonWriterActivator.Visible = this.buttonProcessBlocatorActivator.Visible =
				this.buttonUpdateWriterList.Visible = this.buttonSaveWriter.Visible = this.buttonClearWriterLog.Visible = this.buttonNewBlocateProcess.Visible = this.buttonModifyBlocateProcess.Visible =
				this.buttonRemoveBlocateProcess.Visible = false;

			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = false;
		
			UpdateListView();			
		}

		/// <summary>
		/// Method select StartupProgramsPanel
		/// </summary>
		private void SelectStartupProgramsPanel()
		{
			// main label
			this.mainLabel.Text = Common.GetLang("Startup programs");

			// set visibility of action manager shortcuts
			this.buttonProcessExplorer.Visible = this.buttonWriter.Visible = this.buttonProcessBlocator.Visible = false;
			
			// seting controls
			Common.appOptions.selectedMainPanel = MainPanelSelected.StartupProgramsSelected;
			// Ten-part grid: 755 / 10 is 75, giving 150, 225, 75 and 295 pixels, a total of 745.
			int lvWidth = this.mainListView.Width / 10;
			this.mainListView.Columns.Clear();
			this.mainListView.Columns.Add(Common.GetLang("Program"), lvWidth * 2, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("File name"), lvWidth * 3, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Root"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Loaded from"), lvWidth * 4 - 5, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.ContextMenu = this.startupContextMenu;

			//set controls
			this.buttonNewAction.Visible = this.buttonModifyAction.Visible = this.buttonRemoveAction.Visible = this.buttonActionsManagerActivator.Visible = false;

			// set visibility of controls
			this.buttonUpdateProcessList.Visible = this.buttonTerminateProcess.Visible = this.buttonShowProcessModules.Visible = this.buttonWriterActivator.Visible = this.buttonProcessBlocatorActivator.Visible =
				this.buttonUpdateWriterList.Visible = this.buttonSaveWriter.Visible = this.buttonClearWriterLog.Visible = this.buttonNewBlocateProcess.Visible = this.buttonModifyBlocateProcess.Visible =
				this.buttonRemoveBlocateProcess.Visible = false;

			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = true;
		
			UpdateListView();
		}

		/// <summary>
		/// Method select process explorer panel
		/// </summary>
		private void SelectProcessExplorer()
		{
			// main label
			StringBuilder mainLabel = new StringBuilder(Common.GetLang("Process manager"));
			mainLabel.Append(" - ");
			mainLabel.Append(Common.GetLang("Process explorer"));
			this.mainLabel.Text = mainLabel.ToString();			

			// seting controls
			Common.appOptions.selectedProcessManagerPanel = ProcessManagerSelected.ProcessExplorerSelected;
			// Six parts of 125 pixels: 125, 250, 125, 125 and 107 for the thread count, a total of
			// 732.
			int lvWidth = this.mainListView.Width / 6;
			this.mainListView.Columns.Clear();
			this.mainListView.Columns.Add(Common.GetLang("Process name"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("File name"), lvWidth * 2, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Start at"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Priorit"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Count of threads"), lvWidth - 18, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.ContextMenu = this.processExplorerContextMenu;

			// set visibility of controls
			this.buttonNewAction.Visible = this.buttonModifyAction.Visible = this.buttonRemoveAction.Visible = this.buttonWriterActivator.Visible = 
				this.buttonActionsManagerActivator.Visible = this.buttonProcessBlocatorActivator.Visible = false;

			this.buttonUpdateProcessList.Visible = this.buttonTerminateProcess.Visible = this.buttonShowProcessModules.Visible = true;

			this.buttonUpdateWriterList.Visible = this.buttonSaveWriter.Visible = this.buttonClearWriterLog.Visible = this.buttonNewBlocateProcess.Visible = this.buttonModifyBlocateProcess.Visible =
				this.buttonRemoveBlocateProcess.Visible = false;

			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = false;

			UpdateListView();
		}

		/// <summary>
		/// Method select writer panel
		/// </summary>
		private void SelectWriter()
		{
			// main label
			StringBuilder mainLabel = new StringBuilder(Common.GetLang("Process manager"));
			mainLabel.Append(" - ");
			mainLabel.Append(Common.GetLang("Writer"));
			this.mainLabel.Text = mainLabel.ToString();

			// seting controls
			Common.appOptions.selectedProcessManagerPanel = ProcessManagerSelected.WriterSelected;
			// One column for the whole log line: 755 minus 22 is 733 pixels.
			int lvWidth = this.mainListView.Width;
			this.mainListView.Columns.Clear();
			this.mainListView.Columns.Add(Common.GetLang("Entries"), lvWidth - 22, System.Windows.Forms.HorizontalAlignment.Left);
			// With no context menu the writer view has no right-click menu and none of the menu
			// shortcuts.
			this.mainListView.ContextMenu = null;

			// set visibility of controls
			this.buttonNewAction.Visible = this.buttonModifyAction.Visible = this.buttonRemoveAction.Visible = this.buttonActionsManagerActivator.Visible = 
				this.buttonProcessBlocatorActivator.Visible = false;			
			this.buttonUpdateProcessList.Visible = this.buttonTerminateProcess.Visible = this.buttonShowProcessModules.Visible = this.buttonNewBlocateProcess.Visible = 
				this.buttonModifyBlocateProcess.Visible = this.buttonRemoveBlocateProcess.Visible = false;
			
			this.buttonUpdateWriterList.Visible = this.buttonSaveWriter.Visible = this.buttonWriterActivator.Visible = this.buttonClearWriterLog.Visible = true;

			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = false;

			UpdateListView();
		}

		/// <summary>
		/// Method select process blocator panel
		/// </summary>
		private void SelectProcessBlocator()
		{
			// main label
			StringBuilder mainLabel = new StringBuilder(Common.GetLang("Process manager"));
			mainLabel.Append(" - ");
			mainLabel.Append(Common.GetLang("Process blocator"));
			this.mainLabel.Text = mainLabel.ToString();

			// seting controls
			Common.appOptions.selectedProcessManagerPanel = ProcessManagerSelected.ProcessBlocatorSelected;
			// Four parts of 188 pixels, with the last one 166, a total of 730.
			int lvWidth = this.mainListView.Width / 4;
			this.mainListView.Columns.Clear();
			this.mainListView.Columns.Add(Common.GetLang("Process name"), lvWidth, System.Windows.Forms.HorizontalAlignment.Left);
			this.mainListView.Columns.Add(Common.GetLang("Is active"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Count of hits"), lvWidth, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.Columns.Add(Common.GetLang("Play sound"), lvWidth - 22, System.Windows.Forms.HorizontalAlignment.Center);
			this.mainListView.ContextMenu = this.processBlocatorContextMenu;

			// set visibility of controls
			this.buttonNewAction.Visible = this.buttonModifyAction.Visible = this.buttonRemoveAction.Visible = this.buttonActionsManagerActivator.Visible = 
				this.buttonWriterActivator.Visible = false;			
			this.buttonUpdateProcessList.Visible = this.buttonTerminateProcess.Visible = this.buttonShowProcessModules.Visible = false;

			this.buttonUpdateWriterList.Visible = this.buttonSaveWriter.Visible = this.buttonClearWriterLog.Visible = false;

			this.buttonProcessBlocatorActivator.Visible = this.buttonNewBlocateProcess.Visible = this.buttonModifyBlocateProcess.Visible = this.buttonRemoveBlocateProcess.Visible = true;

			this.buttonAddSU.Enabled = this.buttonModifySU.Enabled = this.buttonRemoveSU.Enabled = false;

			UpdateListView();
		}

		/// <summary>
		/// Method updates main list with specified items
		/// </summary>
		private void UpdateListView()
		{
			// The list is rebuilt from scratch on every call, so the previous selection is lost
			// and the first row is selected again at the end.
			this.mainStatusBar.Value = 0;
			this.mainListView.Items.Clear();

			if(Common.appOptions.selectedMainPanel == MainPanelSelected.ProcessManagerSelected)
			{
				switch(Common.appOptions.selectedProcessManagerPanel)
				{
					case ProcessManagerSelected.ProcessExplorerSelected :					
						this.mainStatusBarLabel.Text = Common.GetLang("Loading processes ..");
						// The buttons that would start another load are disabled while this branch
						// runs and enabled again after the loop.
						this.buttonProcessExplorer.Enabled = this.buttonUpdateProcessList.Enabled = false;
						Process[] applicationsRunning = Process.GetProcesses();
						// The bar goes up once per process in the snapshot, whether or not a row
						// is added, so it reaches Maximum at the end of the loop.
						this.mainStatusBar.Maximum = applicationsRunning.Length;
						foreach (Process process in applicationsRunning)
						{
							try
							{
								// Start time is shown only when the platform is not Win32Windows.
								// The priority enum name, such as Normal, is passed to GetLang as
								// the key.
								this.mainListView.Items.Add(new ListViewItem(new string[]{process.ProcessName, process.MainModule.FileName, 
																							  Environment.OSVersion.Platform.ToString() != "Win32Windows" ? process.StartTime.ToString("H:mm:ss") : Common.GetLang("undefined"), 
																							  Common.GetLang(process.PriorityClass.ToString()),
																							  process.Threads.Count.ToString()}, -1));
							}
							catch
							{
								// Reading MainModule or PriorityClass throws for processes this
								// account cannot open. Those rows fall back to "undefined" for
								// file name and priority; a process that has ended meanwhile gets
								// no row.
								try
								{
									this.mainListView.Items.Add(new ListViewItem(new string[]{process.ProcessName, Common.GetLang("undefined"), process.StartTime.ToString("H:mm:ss"), 
																Common.GetLang("undefined"), process.Threads.Count.ToString()}, -1));
								}
								catch{}
							}

							// GC.Collect(0) asks for a generation 0 collection after each row.
							++this.mainStatusBar.Value;
							GC.Collect(0);
						}

						// The count is the size of the snapshot, not the number of rows: with 80
						// processes of which 2 have ended during the loop, the label says 80 and
						// the list shows 78 rows.
						StringBuilder statusBarLabelText = new StringBuilder(applicationsRunning.Length.ToString());
						statusBarLabelText.Append(" ");
						statusBarLabelText.Append(Common.GetLang("processes loaded"));
						this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
						this.buttonProcessExplorer.Enabled = this.buttonUpdateProcessList.Enabled = true;
						break;

					case ProcessManagerSelected.WriterSelected :										
						this.mainStatusBarLabel.Text = Common.GetLang("Loading entries ..");
						this.buttonWriter.Enabled = this.buttonUpdateWriterList.Enabled = false;
						// Common.ItemList holds the lines that Write and WriteEx build; each one
						// becomes a single-column row.
						this.mainStatusBar.Maximum = Common.ItemList.Count;
						foreach(string item in Common.ItemList)
						{
							this.mainListView.Items.Add(new ListViewItem(new string[]{item}, 0));
							++this.mainStatusBar.Value;
							GC.Collect(0);
						}

						statusBarLabelText = new StringBuilder(Common.ItemList.Count.ToString());
						statusBarLabelText.Append(" ");
						statusBarLabelText.Append(Common.GetLang("entries loaded"));
						this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
						this.buttonWriter.Enabled = this.buttonUpdateWriterList.Enabled = true;
						break;

					case ProcessManagerSelected.ProcessBlocatorSelected :
						this.mainStatusBarLabel.Text = Common.GetLang("Loading entries ..");
						this.mainStatusBar.Maximum = Common.BlocateProcessList.Count;
						foreach(BlocateProcess blocateProcess in Common.BlocateProcessList)
						{
							// The activity and sound flags are turned into localized yes or no by
							// TranslateYesNo.
							this.mainListView.Items.Add(new ListViewItem(new string[] {blocateProcess.ProcessName, TranslateYesNo(blocateProcess.IsActive), blocateProcess.HitCount.ToString(), TranslateYesNo(blocateProcess.PlaySong)}, 0));
							++this.mainStatusBar.Value;
							GC.Collect(0);
						}

						statusBarLabelText = new StringBuilder(Common.BlocateProcessList.Count.ToString());
						statusBarLabelText.Append(" ");
						statusBarLabelText.Append(Common.GetLang("entries loaded"));
						this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
						break;
				}
			}
			else if(Common.appOptions.selectedMainPanel == MainPanelSelected.ActionsManagerSelected)
			{
				this.mainStatusBarLabel.Text = Common.GetLang("Loading actions ..");
				this.mainStatusBar.Maximum = Common.ActionsList.Count;
				foreach(Action action in Common.ActionsList)
				{
					// Start and end are shown as H:mm:ss followed by two spaces and d.M.yyy; the
					// repeat column shows the repeat interval or the localized do not repeat.
					this.mainListView.Items.Add(new ListViewItem(new string[]{	action.actionName, action.fileName, action.startTime.ToString("H:mm:ss") + "  " + action.startTime.ToString("d.M.yyy"), 
																				  action.endTime.ToString("H:mm:ss") + "  " + action.endTime.ToString("d.M.yyy"), action.ShutDownToString(),  
																				  action.repeat ? action.repeatTime.ToString("H:mm:ss") : Common.GetLang("do not repeat"), action.status.ToString()}, -1));
					++this.mainStatusBar.Value;
				}

				StringBuilder statusBarLabelText = new StringBuilder(Common.ActionsList.Count.ToString());
				statusBarLabelText.Append(" ");
				statusBarLabelText.Append(Common.GetLang("actions found"));
				this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
			}
			else if(Common.appOptions.selectedMainPanel == MainPanelSelected.StartupProgramsSelected)
			{
				this.mainStatusBarLabel.Text = Common.GetLang("Loading entries ..");

				// Five Run keys are read in turn: HKLM Run, RunOnce and RunOnceEx, then HKCU Run
				// and RunOnce depending on the OS version. The status label shows the running
				// total of rows after each key.
				string[] startups = null;
				string startupPathLM = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
				RegistryKey rkLM = Registry.LocalMachine;
				// The keys are opened for reading only, so listing needs no rights to modify HKLM.
				RegistryKey rkRunLM = rkLM.OpenSubKey(startupPathLM);
				startups = rkRunLM.GetValueNames();
											
				this.mainStatusBar.Maximum = rkRunLM.ValueCount;
				foreach(string startup in startups)
				{
					// The columns are value name, command text, hive label and key path;
					// buttonModifySU_Click and buttonRemoveSU_Click read the third and fourth
					// columns back to reopen the right key.
					this.mainListView.Items.Add(new ListViewItem(new string[] {startup, (string)rkRunLM.GetValue(startup), "HKLM", startupPathLM}, -1));
					++this.mainStatusBar.Value;
				}
				rkRunLM.Close();
				StringBuilder statusBarLabelText = new StringBuilder(this.mainListView.Items.Count.ToString());
				statusBarLabelText.Append(" ");
				statusBarLabelText.Append(Common.GetLang("entries loaded"));
				this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
				// The progress bar starts again from 0 for each registry key, with Maximum set to
				// that key's value count.
				this.mainStatusBar.Value = 0;

				startupPathLM = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
				rkRunLM = rkLM.OpenSubKey(startupPathLM);
				startups = rkRunLM.GetValueNames();
											
				this.mainStatusBar.Maximum = rkRunLM.ValueCount;
				foreach(string startup in startups)
				{
					this.mainListView.Items.Add(new ListViewItem(new string[] {startup, (string)rkRunLM.GetValue(startup), "HKLM", startupPathLM}, -1));
					++this.mainStatusBar.Value;
				}
				rkRunLM.Close();
				statusBarLabelText = new StringBuilder(this.mainListView.Items.Count.ToString());
				statusBarLabelText.Append(" ");
				statusBarLabelText.Append(Common.GetLang("entries loaded"));
				this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
				this.mainStatusBar.Value = 0;

				startupPathLM = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx";
				rkRunLM = rkLM.OpenSubKey(startupPathLM);
				// Not every system has a RunOnceEx key; with none, it adds no entries.
				startups = rkRunLM == null ? new string[0] : rkRunLM.GetValueNames();
											
				this.mainStatusBar.Maximum = startups.Length;
				foreach(string startup in startups)
				{
					this.mainListView.Items.Add(new ListViewItem(new string[] {startup, (string)rkRunLM.GetValue(startup), "HKLM", startupPathLM}, -1));
					++this.mainStatusBar.Value;
				}
				if(rkRunLM != null)
					rkRunLM.Close();
				statusBarLabelText = new StringBuilder(this.mainListView.Items.Count.ToString());
				statusBarLabelText.Append(" ");
				statusBarLabelText.Append(Common.GetLang("entries loaded"));
				this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
				this.mainStatusBar.Value = 0;

				// The same variable now points at HKEY_CURRENT_USER for the two per-user keys.
				rkLM = Registry.CurrentUser;

				// HKCU Run is read only when the major version is above 4.
				if(System.Environment.OSVersion.Version.Major > 4)
				{
					string startupPathCU = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
					RegistryKey rkRunCU = rkLM.OpenSubKey(startupPathCU, true);
					startups = rkRunCU.GetValueNames();
											
					this.mainStatusBar.Maximum = rkRunCU.ValueCount;
					foreach(string startup in startups)
					{
						this.mainListView.Items.Add(new ListViewItem(new string[] {startup, (string)rkRunCU.GetValue(startup), "HKCU", startupPathCU}, -1));
						++this.mainStatusBar.Value;
					}
					rkRunCU.Close();
					statusBarLabelText = new StringBuilder(this.mainListView.Items.Count.ToString());
					statusBarLabelText.Append(" ");
					statusBarLabelText.Append(Common.GetLang("entries loaded"));
					this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
					this.mainStatusBar.Value = 0;
				}

				// Every version but 4.x reads HKCU RunOnce.
				if(System.Environment.OSVersion.Version.Major != 4)
				{
					string startupPathCU = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
					RegistryKey rkRunCU = rkLM.OpenSubKey(startupPathCU, true);
					startups = rkRunCU.GetValueNames();
											
					this.mainStatusBar.Maximum = rkRunCU.ValueCount;
					foreach(string startup in startups)
					{
						this.mainListView.Items.Add(new ListViewItem(new string[] {startup, (string)rkRunCU.GetValue(startup), "HKCU", startupPathCU}, -1));
						++this.mainStatusBar.Value;
					}
					rkRunCU.Close();
					statusBarLabelText = new StringBuilder(this.mainListView.Items.Count.ToString());
					statusBarLabelText.Append(" ");
					statusBarLabelText.Append(Common.GetLang("entries loaded"));
					this.mainStatusBarLabel.Text = statusBarLabelText.ToString();
					this.mainStatusBar.Value = 0;
				}
			}

			this.mainStatusBar.Value = 0;
			if(this.mainListView.Items.Count > 0)
			{
				// Selecting the first row means GetSelectedItem returns a value straight after any
				// refresh, as long as the list is not empty.
				this.mainListView.Items[0].Selected = true;
			}
			GC.Collect(0);
		}

		/// <summary>
		/// Method translate Boolean into localized yes or no strings
		/// </summary>
		private string TranslateYesNo(bool b)
		{
			// Gives the localized yes or no for the blocator columns.
			if(b)
				return Common.GetLang("yes");
			else
				return Common.GetLang("no");
		}

		/// <summary>
		/// Methon sets text in Actions manager activator
		/// </summary>
		private void SetButtonActionsManagerActivator()
		{
			// The caption and the isChecked flag both follow the saved option; this runs at
			// construction, after a language change and from ActionsManagerActivator.
			if(Common.appOptions.allowActionsManager)
			{
				this.buttonActionsManagerActivator.Text = Common.GetLang("Actions manager is enable");
				this.buttonActionsManagerActivator.isChecked = true;
			}
			else
			{
				this.buttonActionsManagerActivator.Text = Common.GetLang("Actions manager is disable");
				this.buttonActionsManagerActivator.isChecked = false;
			}
		}

		/// <summary>
		/// Methon sets text in Writer activator
		/// </summary>
		private void SetButtonWriterActivator()
		{			
			if(Common.appOptions.allowWriter)
			{
				this.buttonWriterActivator.Text = Common.GetLang("Writer is enable");
				this.buttonWriterActivator.isChecked = true;
			}
			else
			{
				this.buttonWriterActivator.Text = Common.GetLang("Writer is disable");
				this.buttonWriterActivator.isChecked = false;
			}
		}

		/// <summary>
		/// Methon sets text in ProcessBlocator activator
		/// </summary>
		private void SetButtonProcessBlocatorActivator()
		{
			if(Common.appOptions.allowProcessBlocator)
			{
				this.buttonProcessBlocatorActivator.Text = Common.GetLang("Process blocator is enable");
				this.buttonProcessBlocatorActivator.isChecked = true;
			}
			else
			{
				this.buttonProcessBlocatorActivator.Text = Common.GetLang("Process blocator is disable");
				this.buttonProcessBlocatorActivator.isChecked = false;
			}
		}

		/// <summary>
		/// Actions manager activator
		/// </summary>
		private void ActionsManagerActivator(bool isActive)
		{
			// The option is written first because SetButtonActionsManagerActivator reads it back
			// to choose the caption.
			Common.appOptions.allowActionsManager = isActive;
			SetButtonActionsManagerActivator();
			// On enable, UpdateActionsTimes first moves past repeating actions forward and starts
			// actions whose window is open now, and the list is then refreshed; on disable only
			// the timer stops.
			if(isActive)
			{
				this.actionsTimer.Start();	
				UpdateActionsTimes();				
				UpdateListView();
			}
			else
				this.actionsTimer.Stop();	
		}

		/// <summary>
		/// Writer activator
		/// </summary>
		private void WriterActivator(bool isActive)
		{
			// The option is set before the log marker is written, and Write also checks this flag.
			Common.appOptions.allowWriter = isActive;
			SetButtonWriterActivator();
			if(isActive)
			{
				// The saved log is loaded first so the activated marker is added to it rather than
				// to an empty list.
				Common.WriterLogLoad();
				WriteEx(Common.GetLang("Writer activated"));
			}
			else
			{
				// The deactivated marker goes in before WriterLogSave, so it is part of the saved
				// log.
				WriteEx(Common.GetLang("Writer deactivated"));
				Common.WriterLogSave();
			}
			UpdateListView();
		}

		/// <summary>
		/// Process blocator activator
		/// </summary>
		private void ProcessBlocatorActivator(bool isActive)
		{
			// Only the timer is switched; any blocated process started while it is stopped keeps
			// running until the next tick after it is turned on again.
			Common.appOptions.allowProcessBlocator = isActive;
			SetButtonProcessBlocatorActivator();
			if(isActive)
				this.blocatorTimer.Start();	
			else
				this.blocatorTimer.Stop();	
		}

		/// <summary>
		/// Method get first column of selected item in active list view
		/// </summary>
		private string GetSelectedItem()
		{
			// Linear scan for the first selected row, returning its first column, or null when
			// nothing is selected or the list is empty.
			for(int i = 0; i < this.mainListView.Items.Count; i++)
			{
				if(this.mainListView.Items[i].Selected)
					return this.mainListView.Items[i].SubItems[0].Text;							     		  
			}
			return null;
		}

		/// <summary>
		/// Method get second column of selected item in active list view
		/// </summary>
		private string GetSelectedItemSec()
		{
			for(int i = 0; i < this.mainListView.Items.Count; i++)
			{
				if(this.mainListView.Items[i].Selected)
					return this.mainListView.Items[i].SubItems[1].Text;							     		  
			}
			return null;
		}

		/// <summary>
		/// Method get third column of selected item in active list view
		/// </summary>
		private string GetSelectedItemThr()
		{
			for(int i = 0; i < this.mainListView.Items.Count; i++)
			{
				if(this.mainListView.Items[i].Selected)
					return this.mainListView.Items[i].SubItems[2].Text;							     		  
			}
			return null;
		}

		/// <summary>
		/// Method get fourth column of selected item in active list view
		/// </summary>
		private string GetSelectedItemFou()
		{
			for(int i = 0; i < this.mainListView.Items.Count; i++)
			{
				if(this.mainListView.Items[i].Selected)
					return this.mainListView.Items[i].SubItems[3].Text;							     		  
			}
			return null;
		}

		/// <summary>
		/// Method update actions to right timess
		/// </summary>
		private void UpdateActionsTimes()
		{
			// Brings each action in line with the current time; called on activation and after a
			// new action or an edit is saved.
			foreach(Action action in Common.ActionsList)
			{
				if(action.repeat && action.status != ActionStatus.Finished)
				{
					// Only a repeating, unfinished action whose start is already past is moved
					// forward.
					if(action.startTime < DateTime.Now)
					{
						// The duration is kept so each new end can be set from its new start.
						TimeSpan ts = action.endTime - action.startTime;				
						while(action.startTime < DateTime.Now)
						{
							// The start is pushed forward by repeatTime's hours, minutes and
							// seconds plus repeatDays until it is no longer in the past. With
							// start 8:00, repeat 1:00:00, 0 days and now 10:15, it steps to 9:00,
							// 10:00 and stops at 11:00.
							action.startTime = action.startTime.AddSeconds(action.repeatTime.Second).AddMinutes(action.repeatTime.Minute).AddHours(action.repeatTime.Hour).AddDays(action.repeatDays);
							// The end follows the start by the same duration; in the example a 30
							// minute window gives an end of 11:30.
							action.endTime = action.startTime.AddSeconds(ts.Seconds).AddMinutes(ts.Minutes).AddHours(ts.Hours).AddDays(ts.Days);
						}
						action.status = ActionStatus.Wait;
					}
				}
				else
				{
					// Actions that do not repeat, or are finished, are started at once when now
					// lies strictly between start and end; otherwise their status is set to Wait.
					if(action.startTime < DateTime.Now && action.endTime > DateTime.Now)
					{
						action.StartAction();
						UpdateListView();
					}
					else
					{
						action.status = ActionStatus.Wait;
					}
				}
			}
		}

		/// <summary>
		/// Method write actions to Writer
		/// </summary>
		private void Write(string message)
		{
			// Ordinary log lines are added only while the writer is enabled, in the form date, two
			// spaces, time, then four spaces, a colon and the message.
			if(Common.appOptions.allowWriter)
			{
				StringBuilder log = new StringBuilder(DateTime.Now.ToString("d.M.yyy"));
				log.Append("  ");
				log.Append(DateTime.Now.ToString("H:mm:ss"));
				log.Append("    : ");
				log.Append(message);
				Common.ItemList.Add(log.ToString());
			}
		}

		/// <summary>
		/// Method write actions to Writer with system infos
		/// </summary>
		private void WriteEx(string message)
		{
			// Marker lines are added whether or not the writer is enabled, framed by /// and
			// followed by the OS platform and version, so activation and clear events stand out in
			// the log.
			StringBuilder log = new StringBuilder(DateTime.Now.ToString("d.M.yyy"));
			log.Append("  ");
			log.Append(DateTime.Now.ToString("H:mm:ss"));
			log.Append("    : ");
			log.Append("///  ");
			log.Append(message);
			log.Append("  --- OS:  ");
			log.Append(Environment.OSVersion.Platform.ToString());
			log.Append(" ");
			log.Append(Environment.OSVersion.Version.ToString());
			log.Append("  ///");
			Common.ItemList.Add(log.ToString());
		}

		#endregion

		#region Main method

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			try
			{
				// only one instance of Execute Manager can be run
				Process[] em = Process.GetProcessesByName("ExecuteManager");
				// GetProcessesByName also returns the current process, so more than one match
				// means another copy is already running.
				if(em.Length > 1)
				{
					MessageBox.Show("Any instance of Execute Manager is already running", "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					// 5.1 and every later version turn visual styles on. EnableVisualStyles has to
					// run before the first window is created, which is why it comes before new
					// MainForm().
					if(Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
					{
						Application.EnableVisualStyles();
					}

					Application.Run(new MainForm());
				}
			}
			catch(Exception ex)
			{
				// Any exception that escapes construction or the message loop is passed to
				// Common.SendError instead of crashing with the default dialog.
				Common.SendError(ex);
			}
		}

		#endregion
	
		#region Form methods

		/// <summary>
		/// On first run the auto-start entry is checked. Then the timers and the monitor start, the
		/// saved panel is selected, and each activator is applied with its saved state.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			if(Common.appOptions.isFirstTime)
			{
				// auto-startup
				bool isAutoStartup = false;
				RegistryKey rkLM = Registry.LocalMachine;
				// Opened for writing under HKLM, so this step needs rights to change that key.
				RegistryKey rkRunLM = rkLM.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);			
				if(rkRunLM.GetValue("ExecuteManager") == null)
				{
					 isAutoStartup = false;
				}
				else
				{
					isAutoStartup = true;
				}

				// An existing ExecuteManager value is rewritten to the quoted program path in
				// StartupPath, followed by the hide argument; when no such value exists, nothing
				// is written.
				if(isAutoStartup)						
					rkRunLM.SetValue("ExecuteManager", "\"" + Application.StartupPath + "\\ExecuteManager\" hide");
				else
				{
					if(rkRunLM.GetValue("ExecuteManager") != null)
						rkRunLM.DeleteValue("ExecuteManager");
				}
			}

			// The tray text and hide check start here, before any panel is shown.
			this.mainTimer.Start();

			this.processMonitor.Start();

			// selecting panels with Main Panel
			switch(Common.appOptions.selectedMainPanel)
			{
				case MainPanelSelected.ProcessManagerSelected : SelectProcessManagerPanel(); break;
				case MainPanelSelected.ActionsManagerSelected : SelectActionsManagerPanel(); break;
				case MainPanelSelected.StartupProgramsSelected : SelectStartupProgramsPanel(); break;
				default : SelectProcessManagerPanel(); break;
			}
			// Each activator is called with the value it already holds, which starts the matching
			// timer and sets the switch caption. With the writer on, this loads the log and adds
			// an activated marker.
			ActionsManagerActivator(Common.appOptions.allowActionsManager);
			ProcessBlocatorActivator(Common.appOptions.allowProcessBlocator);
			WriterActivator(Common.appOptions.allowWriter);

		}

		/// <summary>
		/// Runs once the form has closed; everything is torn down here and the process then ends
		/// itself.
		/// </summary>
		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// Common.AppExit comes first; if the writer is enabled, it is then turned off so its
			// log is saved with a deactivated marker.
			Common.AppExit();
			if(Common.appOptions.allowWriter)
				WriterActivator(false);
			// The tray icon is hidden explicitly so it does not stay in the notification area
			// after the process ends.
			notifyIcon.Visible = false;
			this.mainTimer.Stop();
			this.processMonitor.Stop();
			// Killing the current process ends it at once, so no code after Close in any caller
			// runs, and any other thread ends with it.
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Minimizing is turned into hiding: the window leaves the taskbar and only the tray icon
		/// remains.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);		
    
			if(this.WindowState == FormWindowState.Minimized)
			{       
				// The list is cleared and the process priority drops to Idle while hidden; the
				// tray handlers set priority back to Normal and reselect a panel to reload the
				// list.
				Visible = false;

				this.mainListView.Items.Clear();

				try
				{
					// Changing the priority class can throw when it is not permitted; the failure
					// is ignored and the form stays hidden.
					Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
				}
				catch{}
			}
		}
		
		private void appExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#endregion

		#region Timers' methods

		private struct LiteProcess
		{
			public string processName;
			public int processId;

			public LiteProcess(string processName, int processId)
			{
				this.processName = processName;
				this.processId = processId;			
			}
		}

		/// <summary>
		/// Every 100 ms a new process snapshot is taken and checked against every BlocateProcess
		/// entry, so the work is entries times processes per tick.
		/// </summary>
		private void blocatorTimer_Tick(object sender, System.EventArgs e)
		{			
			// for all processes and BlocateProcesses
			Process[] applicationsRunning = Process.GetProcesses();
			// BlocateProcess entries are matched by exact, case-sensitive name without the .exe
			// suffix, so an entry notepad matches a process named notepad but not Notepad.
			foreach(BlocateProcess blocatorProcess in Common.BlocateProcessList)
			{
				foreach (Process process in applicationsRunning)
				{
					// A process that ended since GetProcesses has no name to read any more.
					string name = null;
					try { name = process.ProcessName; } catch { }
					// The name is checked first and IsActive second; inactive entries cause no
					// kill.
					if(name == blocatorProcess.ProcessName && blocatorProcess.IsActive)
					{
						if(blocatorProcess.PlaySong)
						{
							// The sound plays before the kill and even if the process has already
							// exited. Both branches are otherwise the same. A process that this
							// account may not end, or that ends meanwhile, counts no hit.
							BlocateProcess.PlaySound();
							// terminate process
							try
							{
								if(!process.HasExited)
								{
									process.Kill();
									++blocatorProcess.HitCount;						
								}
							}
							catch{}
						}
						else
						{
							try
							{
								if(!process.HasExited)
								{
									process.Kill();
									++blocatorProcess.HitCount;						
								}
							}
							catch{}
						}
					}
				}
			}
			// A generation 0 collection is requested after the scan.
			GC.Collect(0);
		}

		/// <summary>
		/// Three passes run each second: start actions due this second, settle actions whose
		/// program has exited, then end actions whose end time is this second.
		/// </summary>
		private void actionsTimer_Tick(object sender, System.EventArgs e)
		{
			foreach(Action a in Common.ActionsList)
			{
				// Times are compared as H:mm:ss text plus the d.M.yyy date, so a match needs a
				// tick that falls inside that exact second.
				if(DateTime.Now.ToString("H:mm:ss") == a.startTime.ToString("H:mm:ss") && DateTime.Now.ToString("d.M.yyy") == a.startTime.ToString("d.M.yyy"))
				{
					a.StartAction();
					if(Common.appOptions.playSoundActionsStart)
						Action.PlaySound(true);
					UpdateListView();
				}
			}


			// Counting by index lets finished entries be removed during the loop; i-- makes the
			// next pass look at the entry that moved into the removed slot.
			for(int i = 0; i < Common.RunList.Count; i++)
			{
				Run r = (Run)Common.RunList[i];
				if(r.HasExited)
				{
					foreach(Action a in Common.ActionsList)
					{
						if(r.runName == a.actionName)
						{
							// A one-off action is marked finished; a repeating one is rescheduled
							// from now, not from its old start.
							if(!a.repeat)
							{
								a.status = ActionStatus.Finished;
							}
							else
							{
								TimeSpan ts = a.endTime - a.startTime;			
								// New start is now plus the repeat interval and days: exiting at
								// 14:03:20 with a repeat of 0:10:00 and 0 days gives a start of
								// 14:13:20, and a five minute window gives an end of 14:18:20.
								a.startTime = DateTime.Now.AddSeconds(a.repeatTime.Second).AddMinutes(a.repeatTime.Minute).AddHours(a.repeatTime.Hour).AddDays(a.repeatDays);
								a.endTime = a.startTime.AddSeconds(ts.Seconds).AddMinutes(ts.Minutes).AddHours(ts.Hours).AddDays(ts.Days);
								a.status = ActionStatus.Wait;
							}
						}
						UpdateListView();
					}
					// The exited Run is dropped from RunList whether or not a matching action was
					// found.
					Common.RunList.RemoveAt(i);
					i--;
				}
			}

			// End pass: at an action's end time each Run with its name is removed, the action is
			// finished or rescheduled, and the program is killed.
			foreach(Action a in Common.ActionsList)
			{
				if(DateTime.Now.ToString("H:mm:ss") == a.endTime.ToString("H:mm:ss") && DateTime.Now.ToString("d.M.yyy") == a.endTime.ToString("d.M.yyy"))
				{
					// A matching Run is removed before it is killed, so the exit pass does not see
					// it again on the next tick.
					for (int i = 0; i < Common.RunList.Count; ++i )				
					{						
						Run r = (Run)Common.RunList[i];
						if(r.runName == a.actionName)
						{
							if(a.repeat)
							{
								TimeSpan ts = a.endTime - a.startTime;
								a.startTime = DateTime.Now.AddSeconds(a.repeatTime.Second).AddMinutes(a.repeatTime.Minute).AddHours(a.repeatTime.Hour).AddDays(a.repeatDays);
								a.endTime = a.startTime.AddSeconds(ts.Seconds).AddMinutes(ts.Minutes).AddHours(ts.Hours).AddDays(ts.Days);
								a.status = ActionStatus.Wait;
							}
							else
							{
								a.status = ActionStatus.Finished;
							}
							// i-- keeps the index on the element that shifted into the removed
							// position.
							Common.RunList.RemoveAt(i);
							i--;
							UpdateListView();
							if(Common.appOptions.playSoundActionsFinish)
								Action.PlaySound(false);
							// Kill comes after the status update and sound, and Close then frees
							// the Run's resources.
							r.Kill();
							r.Close();
							// When shutDown is set, the action's own sdAction value is handed to
							// Common.ExitWindows straight after its program is killed.
							if(a.shutDown)
							{
								Common.ExitWindows(a.sdAction);
							}
						}
					}
				}
			}			
		}

		/// <summary>
		/// The tray tooltip reads like Running processes: 73, running actions: 2, from a new
		/// process count and RunList.Count every half second.
		/// </summary>
		private void mainTimer_Tick(object sender, System.EventArgs e)
		{
			StringBuilder notifyIconText = new StringBuilder(Common.GetLang("Running processes:"));
			notifyIconText.Append(" ");
			// A full GetProcesses call is made only to read its length.
			notifyIconText.Append(Process.GetProcesses().Length);
			notifyIconText.Append(", ");
			notifyIconText.Append(Common.GetLang("running actions:"));
			notifyIconText.Append(" ");
			notifyIconText.Append(Common.RunList.Count);
			notifyIcon.Text = notifyIconText.ToString();
			
			// A false Common.isVisibled is a request to hide the form: it is hidden, the list
			// emptied and priority lowered, then the flag is set back to true so this runs only
			// once per request.
			if(!Common.isVisibled)
			{
				this.Visible = false;

				this.mainListView.Items.Clear();

				try
				{
					Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
				}
				catch{}

				Common.isVisibled = true;
			}

			GC.Collect(0);
		}

		#endregion

		#region Buttons' methods

		private void buttonProcessManager_Click(object sender, System.EventArgs e)
		{
			SelectProcessManagerPanel();
			SelectProcessManagerPanel();
		}

		private void buttonActionsManager_Click(object sender, System.EventArgs e)
		{
			SelectActionsManagerPanel();
		}

		private void buttonStartupPrograms_Click(object sender, System.EventArgs e)
		{
			SelectStartupProgramsPanel();
		}

		private void buttonProcessExplorer_Click(object sender, System.EventArgs e)
		{
			SelectProcessExplorer();
		}

		private void buttonWriter_Click(object sender, System.EventArgs e)
		{
			SelectWriter();
		}

		private void buttonProcessBlocator_Click(object sender, System.EventArgs e)
		{
			SelectProcessBlocator();
		}

		/// <summary>
		/// The dialog is modal. UpdateActionsTimes, SaveActions and the refresh run after it
		/// closes, whatever the user chose in it.
		/// </summary>
		private void buttonNewAction_Click(object sender, System.EventArgs e)
		{
			NewAction na = new NewAction(true);
			// ShowDialog blocks until the dialog closes, so the steps below see any action it
			// added to Common.ActionsList.
			na.ShowDialog();
			UpdateActionsTimes();
			Action.SaveActions();
			UpdateListView();			
		}

		/// <summary>
		/// An action that is running (status Run) cannot be edited; the check is done by name
		/// against every action in the list.
		/// </summary>
		private void buttonModifyAction_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				bool isRunning = false;
				foreach (Action action in Common.ActionsList)
				{
					// Every call to GetSelectedItem scans the list rows again, once per action in
					// the loop.
					if(action.actionName == GetSelectedItem() && action.status == ActionStatus.Run)
					{
						isRunning = true;
					}
				}

				if(isRunning)
				{
					MessageBox.Show(Common.GetLang("Can not modify this action because still running"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					NewAction na = new NewAction(false, GetSelectedItem());
					na.ShowDialog();
					UpdateActionsTimes();
					Action.SaveActions();			
					UpdateListView();
				}
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The selected name is passed to Action.DeleteAction without a confirmation prompt.
		/// </summary>
		private void buttonRemoveAction_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				Action.DeleteAction(GetSelectedItem());
				UpdateListView();
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The blocate list is saved and redrawn after the dialog closes, whatever the user chose
		/// in it.
		/// </summary>
		private void buttonNewBlocateProcess_Click(object sender, System.EventArgs e)
		{
			NewBlocateProcess nbp = new NewBlocateProcess();
			nbp.ShowDialog();
			BlocateProcess.SaveBlocateProcesses();
			UpdateListView();			
		}

		/// <summary>
		/// The dialog is opened with the selected process name, and the entries are saved after it
		/// closes.
		/// </summary>
		private void buttonModifyBlocateProcess_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				NewBlocateProcess nbp = new NewBlocateProcess(GetSelectedItem());
				nbp.ShowDialog();
				BlocateProcess.SaveBlocateProcesses();
				UpdateListView();
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void buttonRemoveBlocateProcess_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				BlocateProcess.DeleteBlocateProcess(GetSelectedItem());
				UpdateListView();
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The list is reloaded from the registry after the dialog closes, so any entry it wrote
		/// appears.
		/// </summary>
		private void buttonAddSU_Click(object sender, System.EventArgs e)
		{
			StartupProgram sp = new StartupProgram();
			sp.ShowDialog();
			UpdateListView();
		}

		private void buttonModifySU_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				// All four columns are passed: value name, command, hive label and key path, as
				// filled in by the startup branch of UpdateListView.
				StartupProgram sp = new StartupProgram(true, GetSelectedItem(), GetSelectedItemSec(), GetSelectedItemThr(), GetSelectedItemFou());
				sp.ShowDialog();
				UpdateListView();
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// After confirmation the value is deleted from the key and hive that the selected row came
		/// from.
		/// </summary>
		private void buttonRemoveSU_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				if(MessageBox.Show(Common.GetLang("Do you want remove") + " " + GetSelectedItem() + "?", "Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					RegistryKey rkLM = null;
					// Only the exact text HKLM selects HKEY_LOCAL_MACHINE; any other hive label
					// falls back to HKEY_CURRENT_USER.
					if(GetSelectedItemThr() == "HKLM")
					{
						rkLM = Registry.LocalMachine;
					}
					else
					{
						rkLM = Registry.CurrentUser;
					}
					// The key path comes from the fourth column and is opened writable, so removal
					// from HKLM needs the rights to change that key.
					RegistryKey rkRunLM = rkLM.OpenSubKey(GetSelectedItemFou(), true);
					// The value name comes from the first column; one removed meanwhile is passed over.
					rkRunLM.DeleteValue(GetSelectedItem(), false);
					rkRunLM.Close();
					UpdateListView();
				}
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void buttonUpdateProcessList_Click(object sender, System.EventArgs e)
		{
			UpdateListView();
		}

		/// <summary>
		/// Terminates by name after a confirmation prompt, then rebuilds the process list.
		/// </summary>
		private void buttonTerminateProcess_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				if(MessageBox.Show(Common.GetLang("Do you want terminate") + " " + selectedItem + " " + Common.GetLang("process") + "?", "Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// Every process with this name is returned, but at most one of them is acted
					// on below.
					Process[] processes = Process.GetProcessesByName(selectedItem);

					try
					{
						// Only the first element is looked at: if it has exited the loop stops,
						// otherwise it is killed and the loop stops, so with three instances of
						// one name a click ends one.
						for (int i = 0; i < processes.Length; ++i)
						{
							if(processes[i].HasExited)
								break;

							processes[i].Kill();
							break;
						}
					}
					catch{}
					UpdateListView();
				}
			}
			else
				MessageBox.Show(Common.GetLang("No item found"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);

			GC.Collect(0);
		}

		/// <summary>
		/// ShowModules gets only the process name, not a process id.
		/// </summary>
		private void buttonShowProcessModules_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				ShowModules sm = new ShowModules(GetSelectedItem());
				sm.ShowDialog();
			}
			else
				MessageBox.Show(Common.GetLang("No selected item was found"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void buttonUpdateWriterList_Click(object sender, System.EventArgs e)
		{
			UpdateListView();
		}

		/// <summary>
		/// Common.WriterLogClear returns whether the log was cleared; only then is the marker added
		/// and the list redrawn.
		/// </summary>
		private void buttonClearWriterLog_Click(object sender, System.EventArgs e)
		{
			if(Common.WriterLogClear())
			{
				WriteEx(Common.GetLang("Entries cleaned"));
				UpdateListView();
			}
		}

		/// <summary>
		/// The default file name is the localized Entries, and the dialog filter allows only .htm
		/// files.
		/// </summary>
		private void buttonSaveWriter_Click(object sender, System.EventArgs e)
		{
			// The name is set each time, so a path typed earlier is not kept between saves.
			this.saveFile.FileName = Common.GetLang("Entries");
			if(this.saveFile.ShowDialog() == DialogResult.OK)
				Common.WriterSave(this.saveFile.FileName);
		}

		/// <summary>
		/// The three switch buttons flip the saved option; the activators then update the caption
		/// and start or stop the feature.
		/// </summary>
		private void buttonWriterActivator_Click(object sender, System.EventArgs e)
		{
			WriterActivator(!Common.appOptions.allowWriter);
		}

		private void buttonProcessBlocatorActivator_Click(object sender, System.EventArgs e)
		{
			ProcessBlocatorActivator(!Common.appOptions.allowProcessBlocator);
		}		

		private void buttonActionsManagerActivator_Click(object sender, System.EventArgs e)
		{
			ActionsManagerActivator(!Common.appOptions.allowActionsManager);		
		}

		/// <summary>
		/// After the options dialog closes, a language change is applied to every caption, and the
		/// list is always refreshed.
		/// </summary>
		private void buttonOptions_Click(object sender, System.EventArgs e)
		{			
			Properties p = new Properties();
			p.ShowDialog();

			// Common.changeLang is a shared flag that is cleared once the new language has been
			// applied, so the next dialog starts with it false.
			if(Common.changeLang)
			{
				Common.lang.Load();
				SetControlsText();
				SetButtonProcessBlocatorActivator();
				SetButtonActionsManagerActivator();
				SetButtonWriterActivator();
				// Reselecting the current panel rebuilds the column headers and mainLabel, which
				// SetControlsText does not cover.
				switch(Common.appOptions.selectedMainPanel)
				{
					case MainPanelSelected.ProcessManagerSelected : SelectProcessManagerPanel(); break;
					case MainPanelSelected.ActionsManagerSelected : SelectActionsManagerPanel(); break;
					case MainPanelSelected.StartupProgramsSelected : SelectStartupProgramsPanel(); break;
					default : SelectProcessManagerPanel(); break;
				}
				Common.changeLang = false;
			}
			// The refresh also runs when the language is unchanged, so other changed options show
			// in the list.
			UpdateListView();	
		}

		private void buttonAbout_Click(object sender, System.EventArgs e)
		{
			About a = new About();
			a.ShowDialog();		
		}

		#endregion

		#region ListView event methods

		/// <summary>
		/// A double click does whatever fits the panel: edit an action, edit a blocate entry, show
		/// modules of a process, or edit a startup entry; in the writer view it does nothing.
		/// </summary>
		private void mainListView_DoubleClick(object sender, System.EventArgs e)
		{
			// Uses the same running check as buttonModifyAction_Click before opening the edit
			// dialog.
			if(Common.appOptions.selectedMainPanel == MainPanelSelected.ActionsManagerSelected)
			{
				bool isRunning = false;
				foreach (Action action in Common.ActionsList)
				{
					if(action.actionName == GetSelectedItem() && action.status == ActionStatus.Run)
						isRunning = true;
				}
				if(isRunning)
				{
					MessageBox.Show(Common.GetLang("Can not modify this action because still running"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					NewAction na = new NewAction(false, GetSelectedItem());
					na.ShowDialog();
					Action.SaveActions();
					UpdateListView();
				}
			}
			else if(Common.appOptions.selectedMainPanel == MainPanelSelected.ProcessManagerSelected)
			{
				// Only the blocator and explorer views react; the writer view has no case here.
				switch(Common.appOptions.selectedProcessManagerPanel)
				{
					case ProcessManagerSelected.ProcessBlocatorSelected :
						buttonModifyBlocateProcess_Click(sender, e);
						break;

					case ProcessManagerSelected.ProcessExplorerSelected :
						ShowModules sm = new ShowModules(GetSelectedItem());
						sm.ShowDialog();
						break;
				}
			}
			else if(Common.appOptions.selectedMainPanel == MainPanelSelected.StartupProgramsSelected)
			{
				buttonModifySU_Click(sender, e);
			}
		}
		#endregion

		#region Context Menus' methods

		/// <summary>
		/// Menu items are enabled by state: paste needs a copied action, remove all needs a
		/// non-empty list, and stop and modify depend on whether the selected action runs.
		/// </summary>
		private void actionsManagerContextMenu_Popup(object sender, System.EventArgs e)
		{
			// Action.action holds the action copied by copyAction_Click; paste is available only
			// while it is set.
			if(Action.action != null)
				this.pasteAction.Enabled = true;
			else
				this.pasteAction.Enabled = false;

			if(Common.ActionsList.Count > 0)
			{
				this.removeAllActions.Enabled = true;
			}
			else
			{
				this.removeAllActions.Enabled = false;
			}

			if(GetSelectedItem() != null)
			{
				foreach(Action action in Common.ActionsList)
				{
					if(action.actionName == GetSelectedItem())
					{
						// A running action can be stopped but not modified, and the opposite holds
						// for any other status.
						if(action.status == ActionStatus.Run)
						{
							this.stopAction.Enabled = true;
							this.modifyAction.Enabled = false;
						}
						else
						{
							this.stopAction.Enabled = false;
							this.modifyAction.Enabled = true;
						}
					}
				}
				this.removeAction.Enabled = this.copyAction.Enabled =  true;
			}
			else
			{
				this.stopAction.Enabled = this.modifyAction.Enabled = this.removeAction.Enabled = this.copyAction.Enabled = false;
			}
		}

		/// <summary>
		/// The activate item's caption follows the selected entry's IsActive state, and the bulk
		/// items need at least one entry.
		/// </summary>
		private void processBlocatorContextMenu_Popup(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				this.activateBlocateProcess.Enabled = this.modifyBlocateProcess.Enabled = this.removeBlocateProcess.Enabled = true;
				foreach(BlocateProcess blocateProcess in Common.BlocateProcessList)
				{
					if(blocateProcess.ProcessName == GetSelectedItem())
					{
						// Deactivate is shown for an active entry and Activate otherwise;
						// activateBlocateProcess_Click flips the same flag.
						if(blocateProcess.IsActive)
						{
							activateBlocateProcess.Text = Common.GetLang("Deactivate");
						}
						else
						{
							activateBlocateProcess.Text = Common.GetLang("Activate");
						}
					}
				}
			}
			else
			{
				this.activateBlocateProcess.Text = Common.GetLang("Activate");
				this.activateBlocateProcess.Enabled = this.modifyBlocateProcess.Enabled = this.removeBlocateProcess.Enabled = false;
			}

			// Remove all, activate all and deactivate all are all enabled together, or all
			// disabled when the list is empty.
			if(Common.BlocateProcessList.Count > 0)
			{
				this.removeAllBlocateProcesses.Enabled = this.activateAllBlocateProcesses.Enabled = this.deactivateAllBlocateProcesses.Enabled = true;
			}
			else
			{
				this.removeAllBlocateProcesses.Enabled = this.activateAllBlocateProcesses.Enabled = this.deactivateAllBlocateProcesses.Enabled = false;
			}
		}

		/// <summary>
		/// Modify and remove need a selected row; add is always enabled.
		/// </summary>
		private void startupContextMenu_Popup(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				this.modifySU.Enabled = this.removeSU.Enabled = true;
			}
			else
			{
				this.modifySU.Enabled = this.removeSU.Enabled = false;
			}
		}

		/// <summary>
		/// The check marks mirror the saved options each time the tray menu opens; the click
		/// handlers pass the negated mark, so each click toggles.
		/// </summary>
		private void notifyIconMenu_Popup(object sender, System.EventArgs e)
		{
			this.actionsManager.Checked = Common.appOptions.allowActionsManager;
			this.writer.Checked = Common.appOptions.allowWriter;
			this.processBlocator.Checked = Common.appOptions.allowProcessBlocator;
		}

		/// <summary>
		/// Finds every process with the selected name and checks the submenu entry for its priority
		/// class.
		/// </summary>
		private void changePriority_Popup(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					// Each running instance sets the marks in turn, so the last instance that can
					// be read decides; if reading one throws, the loop stops and earlier marks
					// stay.
					for(int j = 0; j < processes.Length; ++j)
					{
						if(processes[j].HasExited)
							continue;
						// Each case checks one entry and clears the other five, so no more than
						// one priority is marked.
						switch(processes[j].PriorityClass)
						{
							case ProcessPriorityClass.Normal : normal.Checked = true; belowNormal.Checked = aboveNormal.Checked = idle.Checked = high.Checked = realTime.Checked = false; break;
							case ProcessPriorityClass.Idle : idle.Checked = true; belowNormal.Checked = aboveNormal.Checked = normal.Checked = high.Checked = realTime.Checked = false; break;
							case ProcessPriorityClass.High : high.Checked = true; belowNormal.Checked = normal.Checked = idle.Checked = aboveNormal.Checked = realTime.Checked = false; break;
							case ProcessPriorityClass.BelowNormal : belowNormal.Checked = true; aboveNormal.Checked = normal.Checked = idle.Checked = high.Checked = realTime.Checked = false; break;
							case ProcessPriorityClass.AboveNormal : aboveNormal.Checked = true; belowNormal.Checked = normal.Checked = idle.Checked = high.Checked = realTime.Checked = false; break;
							case ProcessPriorityClass.RealTime : realTime.Checked = true; belowNormal.Checked = normal.Checked = idle.Checked = high.Checked = aboveNormal.Checked = false; break;
						}
					}
				}
				catch{}
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		/// <summary>
		/// The six priority handlers differ only in the class they set: each applies it to every
		/// running instance with the selected name and then refreshes the list.
		/// </summary>
		private void aboveNormal_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					// One try surrounds the whole loop, so if one instance refuses the change the
					// instances after it are not changed either.
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.AboveNormal;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		private void belowNormal_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.BelowNormal;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		private void normal_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.Normal;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		private void idle_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.Idle;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		private void high_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.High;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);
		}

		private void realTime_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				try
				{
					for(int j = 0; j < processes.Length; ++j)
					{
						if(!processes[j].HasExited)
							processes[j].PriorityClass = ProcessPriorityClass.RealTime;
					}
				}
				catch{}
				UpdateListView();
			}
			else
			{
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			GC.Collect(0);		
		}

		/// <summary>
		/// Opens a web search for the selected name.
		/// </summary>
		private void google_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				// The process name is percent-escaped with Uri.EscapeDataString before it is put
				// into the query string.
				Common.OpenIExplorer("http://www.google.com/search?hl=en&q=" + Uri.EscapeDataString(GetSelectedItem()) + "&btnG=Google+Search");
			}
		}

		private void altavista_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				Common.OpenIExplorer("http://www.altavista.com/web/results?itag=ody&q=" + Uri.EscapeDataString(GetSelectedItem()) + "&kgs=0&kls=0");
			}
		}

		/// <summary>
		/// Kills every Run whose name matches the selected action; the status change happens later,
		/// when actionsTimer_Tick sees the Run has exited.
		/// </summary>
		private void stopAction_Click(object sender, System.EventArgs e)
		{
			foreach(Run run in Common.RunList)
			{
				if(run.runName == GetSelectedItem())
				{
					run.Kill();
				}
			}	
		}

		/// <summary>
		/// Stores the matching action in Action.action for pasting; the object itself is stored,
		/// and with several actions of one name the last one wins.
		/// </summary>
		private void copyAction_Click(object sender, System.EventArgs e)
		{
			foreach(Action a in Common.ActionsList)
			{
				if(a.actionName == GetSelectedItem())
				{
					// The static Action.action field is shared with
					// actionsManagerContextMenu_Popup, which enables paste while it is set.
					Action.action = a;
				}
			}	
		}

		/// <summary>
		/// After the PasteAction dialog, the actions are saved, the in-memory list is cleared and
		/// then reloaded, so the list shows what was stored.
		/// </summary>
		private void pasteAction_Click(object sender, System.EventArgs e)
		{
			PasteAction pa = new PasteAction();
			pa.ShowDialog();
			pa.Dispose();
			Action.SaveActions();
			// The clear must come before LoadActions, or the loaded actions would be added to the
			// ones already held.
			Common.ActionsList.Clear();
			Action.LoadActions();
			UpdateListView();
		}

		/// <summary>
		/// Removes completed actions through Action.DeleteCompletedActions, then redraws.
		/// </summary>
		private void removeFinishedActions_Click(object sender, System.EventArgs e)
		{
			Action.DeleteCompletedActions();
			UpdateListView();
		}

		private void removeAllActions_Click(object sender, System.EventArgs e)
		{
			Action.DeleteAllActions();
			UpdateListView();
		}

		/// <summary>
		/// Flips IsActive on every entry whose name matches the selection; blocatorTimer_Tick reads
		/// the flag on its next tick.
		/// </summary>
		private void activateBlocateProcess_Click(object sender, System.EventArgs e)
		{
			foreach (BlocateProcess bp in Common.BlocateProcessList)
			{
				if(bp.ProcessName == GetSelectedItem())
				{
					bp.IsActive = !bp.IsActive;
				}
			}
			UpdateListView();
		}

		/// <summary>
		/// The three bulk handlers act on every blocate entry through static BlocateProcess methods
		/// and then redraw.
		/// </summary>
		private void removeAllBlocateProcesses_Click(object sender, System.EventArgs e)
		{
			BlocateProcess.DeleteAllBlocateProcesses();
			UpdateListView();
		}

		private void activateAllBlocateProcesses_Click(object sender, System.EventArgs e)
		{
			BlocateProcess.SetAllBlocateProcessesActive(true);
			UpdateListView();
		}

		private void deactivateAllBlocateProcesses_Click(object sender, System.EventArgs e)
		{
			BlocateProcess.SetAllBlocateProcessesActive(false);
			UpdateListView();
		}

		#endregion		

		#region NotifyIconMenu Event Methods

		/// <summary>
		/// Restores the window from the tray: shows it, leaves the minimized state, reselects the
		/// saved panel to reload the list emptied on hide, and sets priority back to Normal.
		/// </summary>
		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			Visible = true;
			this.WindowState = FormWindowState.Normal;

			// Reselecting the panel is what fills the list again after hiding cleared it.
			switch(Common.appOptions.selectedMainPanel)
			{
				case MainPanelSelected.ProcessManagerSelected : SelectProcessManagerPanel(); break;
				case MainPanelSelected.ActionsManagerSelected : SelectActionsManagerPanel(); break;
				case MainPanelSelected.StartupProgramsSelected : SelectStartupProgramsPanel(); break;
				default : SelectProcessManagerPanel(); break;
			}
			
			try
			{
				// Priority goes back to Normal to undo the Idle set when the form was hidden; a
				// refusal is ignored.
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			}
			catch{}
		}

		/// <summary>
		/// The mark shown in the tray menu reflects the option, so its negation turns the feature
		/// on or off.
		/// </summary>
		private void actionsManager_Click(object sender, System.EventArgs e)
		{
			ActionsManagerActivator(!this.actionsManager.Checked);
		}

		private void writer_Click(object sender, System.EventArgs e)
		{
			WriterActivator(!this.writer.Checked);
		}

		private void processBlocator_Click(object sender, System.EventArgs e)
		{
			ProcessBlocatorActivator(!this.processBlocator.Checked);
		}		

		/// <summary>
		/// Each show handler restores the window and priority the same way, then opens a particular
		/// panel.
		/// </summary>
		private void showActionsManager_Click(object sender, System.EventArgs e)
		{
			Visible = true;
			this.WindowState = FormWindowState.Normal;
			
			try
			{
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			}
			catch{}

			SelectActionsManagerPanel();
			UpdateListView();
		}

		/// <summary>
		/// Opens the writer view from the tray menu.
		/// </summary>
		private void showWriter_Click(object sender, System.EventArgs e)
		{
			Visible = true;
			this.WindowState = FormWindowState.Normal;
			
			try
			{
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			}
			catch{}

			// SelectWriter stores WriterSelected first, so the following SelectProcessManagerPanel
			// picks the writer as its sub-view.
			SelectWriter();
			SelectProcessManagerPanel();
			UpdateListView();
		}

		/// <summary>
		/// Opens the blocator view from the tray menu.
		/// </summary>
		private void showProcessBlocator_Click(object sender, System.EventArgs e)
		{
			Visible = true;
			this.WindowState = FormWindowState.Normal;
			
			try
			{
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			}
			catch{}

			// As with the writer, the sub-view is chosen before the process manager panel is
			// selected, so the panel opens on it.
			SelectProcessBlocator();
			SelectProcessManagerPanel();
			UpdateListView();
		}

		/// <summary>
		/// Opens the startup programs panel from the tray menu.
		/// </summary>
		private void showStartupPrograms_Click(object sender, System.EventArgs e)
		{
			Visible = true;
			this.WindowState = FormWindowState.Normal;
			
			try
			{
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			}
			catch{}

			SelectStartupProgramsPanel();
			UpdateListView();
		}

		private void exit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#endregion

		/// <summary>
		/// Starts a new blocate entry from the selected process name, unless an entry with that
		/// name already exists.
		/// </summary>
		private void convertToBlocateProcess_Click(object sender, System.EventArgs e)
		{
			if(GetSelectedItem() != null)
			{
				bool canAdd = true;
				// Names are compared exactly, so an entry counts as a duplicate only if its name
				// is identical, case included.
				foreach (BlocateProcess blocateProcess in Common.BlocateProcessList)
				{
					if(blocateProcess.ProcessName == GetSelectedItem())
					{
						canAdd = false;
					}
				}

				if(canAdd)
				{
					NewBlocateProcess nbp = new NewBlocateProcess(GetSelectedItem(), true);
					// The view switches to the blocator before the dialog opens, so the list shown
					// afterwards holds the blocate entries, including the new one.
					SelectProcessBlocator();
					nbp.ShowDialog();
					BlocateProcess.SaveBlocateProcesses();
					UpdateListView();
				}
				else
				{
					MessageBox.Show(Common.GetLang("This process is already blocate"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			else
				MessageBox.Show(Common.GetLang("No selected item loaded"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		
		/// <summary>
		/// Sends the module file paths of the selected process to the AVG scanner found at
		/// Common.appOptions.avg.
		/// </summary>
		private void avg_Click(object sender, System.EventArgs e)
		{
			string selectedItem = GetSelectedItem();

			if(selectedItem != null)
			{
				Process[] processes = Process.GetProcessesByName(selectedItem);
				ArrayList am = new ArrayList();
				try
				{
					try
					{						
						// Only the first instance is used: the loop breaks after starting the
						// scanner and also after showing the failure message.
						for(int j = 0; j < processes.Length; ++j)
						{
							try
							{
								// Reading Modules can throw for a process this account cannot
								// open; the catch below shows Operation failed.
								ProcessModuleCollection pmc = processes[j].Modules;
								for(int i = 0; i < pmc.Count; i++)
								{
									am.Add(pmc[i].FileName);
								}

								// Arguments are /SE followed by each path in quotes and a
								// semicolon, such as /SE "C:\a.exe";"C:\b.dll"; for two modules.
								string arg = " /SE ";
								foreach(string modulePath in am)
									arg += ("\"" + modulePath + "\";");

								Process p = new Process();
								// UseShellExecute false starts the executable directly, without
								// the shell.
								p.StartInfo = new ProcessStartInfo(Common.appOptions.avg, arg);
								p.StartInfo.UseShellExecute = false;
								p.Start();								
								// Stops after the first instance whose modules could be read.
								break;
							}
							catch(Exception)
							{
								MessageBox.Show(Common.GetLang("Operation failed"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
								break;
							}
						}
					}
					catch{}
				}
				finally
				{
					// The module list is emptied in finally, whether or not the scan started.
					am.Clear();
				}
			}
			else
			{
				MessageBox.Show(Common.GetLang("No item found"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			GC.Collect(0);
		}

		/// <summary>
		/// Searches the Program Files folder for avgw.exe when checkAVG is set; fs_FileFound and
		/// fs_Finished handle the result.
		/// </summary>
		private void CheckAVG()
		{
			if(Common.appOptions.checkAVG)
			{
				// The search reports through events: fs_FileFound stops it at the first hit, and
				// fs_Finished asks the user what to do when nothing was found.
				FileSearcher fs = new FileSearcher("avgw.exe");
				fs.FileFound += new ExecuteManager.FileSearcher.FileFoundEventHandler(this.fs_FileFound);
				fs.Finished += new ExecuteManager.FileSearcher.EventHandler(this.fs_Finished);
				fs.directories.Add(System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
				fs.Search();
			}
		}

		#region Buttons' Events
		/// <summary>
		/// Hides the form the same way minimizing does: the list is cleared and priority drops to
		/// Idle until the form is restored from the tray.
		/// </summary>
		private void appHide_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
			this.mainListView.Items.Clear();
			try
			{
				// A failure to lower the priority is ignored; the form stays hidden either way.
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
			}
			catch{}
		}

		private void buttonProgramUpdate_Click(object sender, System.EventArgs e)
		{
			// The updater is started with "restart" before Close. Close leads to MainForm_Closed,
			// which ends this process.
			// Path.Combine: Mono starts a program named with a backslash in the wrong folder.
			ProcessStartInfo p = new ProcessStartInfo(System.IO.Path.Combine(Common.appOptions.startPath, "EMupdate.exe"));
			p.Arguments = "restart";
			Process emUpdater = new Process();
			emUpdater.StartInfo = p;
			emUpdater.Start();
			this.Close();
		}

		/// <summary>
		/// F1 anywhere on the form opens the usage page, while buttonHelp_Click opens the
		/// introduction page.
		/// </summary>
		private void MainForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Common.OpenHelp("UsingExecuteManager.htm", this);
		}

		/// <summary>
		/// Both help handlers pass this form to Common.OpenHelp.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			Common.OpenHelp("WhatIsExecuteManager.htm", this);
		}
		#endregion

		#region ProcessMonitor Events

		/// <summary>
		/// Adds a started line through Write, which records it only while the writer is enabled,
		/// then refreshes whichever panel is shown.
		/// </summary>
		private void processMonitor_OnProcessStarted(object sender, ProcessEventArgs e)
		{
			this.Write(Common.GetLang("process") + " " + e.process.ProcessName + ".exe " + Common.GetLang("started"));
			// The refresh runs even when nothing was logged, so the panel on screen is rebuilt,
			// including a new registry read in the startup panel.
			UpdateListView();
		}

		/// <summary>
		/// The same as the started handler, but the line says terminated.
		/// </summary>
		private void processMonitor_OnProcessFinished(object sender, ProcessEventArgs e)
		{
			this.Write(Common.GetLang("process") + " " + e.process.ProcessName + ".exe " + Common.GetLang("terminated"));
			UpdateListView();			
		}

		/// <summary>
		/// Only a fixed unknown error line is logged; nothing from the event arguments is recorded.
		/// </summary>
		private void processMonitor_OnError(object sender, ProcessErrorEventArgs e)
		{
			this.Write(Common.GetLang("unknown error"));
			UpdateListView();
		}

		#endregion

		/// <summary>
		/// The first hit ends the search and becomes the stored AVG path used by avg_Click.
		/// </summary>
		private void fs_FileFound(object sender, FileFoundEventArgs e)
		{			
			FileSearcher fs = (ExecuteManager.FileSearcher)sender;
			// The search is stopped at the first match, so only one path is ever stored.
			fs.Stop();
			Common.appOptions.avg = e.fileName;
			if(Common.appOptions.avg != "none")
			{
				// Add puts the AVG item at the end of the explorer menu, after the items built in
				// initializeComponent.
				this.processExplorerContextMenu.MenuItems.Add(this.avg);
				MessageBox.Show(Common.GetLang("AVG system integrated"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Runs when the search ends; on first run with no AVG found, the user's yes or no becomes
		/// checkAVG, which decides whether CheckAVG searches on later starts.
		/// </summary>
		private void fs_Finished(object sender, System.EventArgs e)
		{
			// Both conditions must hold, so on later runs, or once a path is stored, the question
			// is not asked.
			if(Common.appOptions.avg == "none" && Common.appOptions.isFirstTime)
				Common.appOptions.checkAVG = MessageBox.Show(Common.GetLang("AVG system not found. Do you want check AVG integration every time ?"), "Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;  
		}
	}
}
