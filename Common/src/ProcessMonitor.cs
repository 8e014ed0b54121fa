namespace ExecuteManager
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Threading;

	/// <summary>
	/// Classe de détection des nouveaux processus lancés et des processus terminés
	/// </summary>
	public class ProcessMonitor : IDisposable
	{
		/// <summary>
		/// Définition d'un évènement processus
		/// </summary>
		/// <param name="sender">Emetteur</param>
		public delegate void ProcessEventHandler(object sender, ProcessEventArgs e);
		/// <summary>
		/// Définition d'un évènement d'erreur de surveillance
		/// </summary>
		/// <param name="sender">Emetteur</param>
		public delegate void ProcessErrorEventHandler(object sender, ProcessErrorEventArgs e);

		#region Déclaration des évènements

		/// <summary>
		/// Evènement sur un nouveau processus
		/// </summary>
		public event ProcessEventHandler OnProcessStarted;
		/// <summary>
		/// Evènement sur un processus terminé
		/// </summary>
		public event ProcessEventHandler OnProcessFinished;
		/// <summary>
		/// Evènement sur une erreur de surveillance
		/// </summary>
		public event ProcessErrorEventHandler OnError;

		#endregion

		#region Membres de la classe

		/// <summary>
		/// Timer de surveillance
		/// </summary>
		private System.Windows.Forms.Timer mainTimer;
		/// <summary>
		/// Liste temporaire des processus
		/// </summary>
		private ArrayList tempList;

		/// <summary>
		/// Indicateur d'état de la surveillance
		/// </summary>
		private bool m_IsAlive;

		#endregion

		/// <summary>
		/// Constructeur
		/// </summary>
		public ProcessMonitor()
		{
			m_IsAlive=false;
			tempList = new ArrayList();
			// A Windows Forms timer ticks on the thread that runs the message loop. All events are
			// raised on that thread, and polling only happens while the loop is pumping.
			mainTimer = new System.Windows.Forms.Timer();
			// One poll per second, so a process that starts and ends between two polls is never
			// reported.
			mainTimer.Interval = 1000;
			mainTimer.Tick += new System.EventHandler(this.mainTimer_Tick);
		}

		#region Fonctions d'envoi des évènements

		/// <summary>
		/// Fonction d'envoi de l'évènement nouveau processus
		/// </summary>
		/// <param name="sender">Emetteur</param>
		/// <param name="process">Processus</param>
		/// <param name="time">Heure de l'évènement</param>
		protected void ProcessStarted(object sender, Process process, System.DateTime time)
		{
			ProcessEventArgs e = new ProcessEventArgs(process, time);
			if (OnProcessStarted != null)
				OnProcessStarted(sender, e);
		}

		/// <summary>
		/// Fonction d'envoi de l'évènement process terminé
		/// </summary>
		/// <param name="sender">Emetteur</param>
		/// <param name="process">Processus</param>
		/// <param name="time">Heure de l'évènement</param>
		protected void ProcessFinished(object sender, Process process, System.DateTime time)
		{
			ProcessEventArgs e = new ProcessEventArgs(process, time);
			if (OnProcessFinished != null)
				OnProcessFinished(sender, e);
		}

		/// <summary>
		/// Fonction d'envoi de l'évènement erreur de surveillance
		/// </summary>
		/// <param name="sender">Emetteur</param>
		/// <param name="time">Heure de l'évènement</param>
		/// <param name="ex">Exception de l'évènement</param>
		protected void Error(object sender, Exception ex, System.DateTime time)
		{
			ProcessErrorEventArgs e = new ProcessErrorEventArgs(ex, time);
			if (OnError != null)
				OnError(sender, e);
		}

		#endregion

		#region Fonctions générales

		/// <summary>
		/// Démarre la surveillance
		/// </summary>
		public void Start()
		{
			// Repeated Start or Stop calls do nothing, which keeps m_IsAlive in step with the
			// timer.
			if (!m_IsAlive)
			{
				mainTimer.Start();
				m_IsAlive=true;
			}
		}

		/// <summary>
		/// Arrête la surveillance
		/// </summary>
		public void Stop()
		{
			if (m_IsAlive)
			{
				mainTimer.Stop();
				m_IsAlive=false;
			}
		}

		/// <summary>
		/// Lecture de l'état de surveillance
		/// </summary>
		public bool IsAlive
		{
			get
			{
				return m_IsAlive;
			}
		}
		
		#endregion

		/// <summary>
		/// Boucle de surveillance des processus
		/// </summary>
		private void mainTimer_Tick(object sender, System.EventArgs e)
		{
			Process[] procs;
			
			try
			{
				// Each tick compares this snapshot with the one kept from the previous tick,
				// matching processes by Id, both ways whatever the counts: a start and an end
				// within one tick leave the count as it was.
				procs=GetProcesses();

				// Recherche de nouveaux processus lancés
				for (int i=0; i<(procs.Length); i++)
				{
					// On the first tick the kept list is empty, so processes already running
					// are stored without being reported as started.
					if (tempList.Count > 0)
					{
						bool isNewProc = true;
						foreach (Process p1 in tempList)
						{
							if (procs[i].Id == p1.Id)
								isNewProc=false;
						}
						if (isNewProc)
							ProcessStarted(this, procs[i], DateTime.Now);
					}
				}

				// Recherche de processus terminés
				if (tempList.Count > 0)
				{
					foreach (Process p1 in tempList)
					{
						bool isProcFinished = true;
						for (int i=0; i<procs.Length;i++)
						{
							if (procs[i].Id == p1.Id)
								isProcFinished=false;
						}
						// The Process object passed is the one from the previous snapshot, since
						// the ended process is absent from the current one.
						if (isProcFinished)
							ProcessFinished(this, p1, DateTime.Now);
					}
				}
				
				// Sauvegarde la liste des processus
				foreach (Process p in tempList)
					p.Dispose();
				tempList.Clear();
				// The snapshot is replaced only after both searches, because they read the
				// previous one.
				foreach (Process p in procs)
				{
					tempList.Add(p);
				}
			}
			catch (Exception ex)
			{
				// Copie de secours: recopie âprès l'erreur
				tempList.Clear();
				// After an error, the kept list is rebuilt from a fresh snapshot, so the next tick
				// compares against the current processes rather than a partly updated list.
				Process[] copy=GetProcesses();
				foreach (Process p in copy)
				{
					tempList.Add(p);
				}

				// Signalement de l'erreur
				Error(this, ex, DateTime.Now);
			}	
		}

		/// <summary>
		/// The running processes, each with its name read at once, so that it can still be read
		/// when the process ends before its event is handled. A process that has ended already is
		/// left out, as one that ended before the poll.
		/// </summary>
		private static Process[] GetProcesses()
		{
			ArrayList running = new ArrayList();
			foreach (Process p in Process.GetProcesses())
			{
				try { string name = p.ProcessName; running.Add(p); } catch { }
			}
			return (Process[])running.ToArray(typeof(Process));
		}

		#region Fonctions de la classe Object

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// Stopping first ends ticking before the timer is disposed.
			Stop();
			tempList.Clear();
			mainTimer.Dispose();
		}
	
		/// <summary>
		/// Fonction de comparaison avec un autre objet
		/// </summary>
		/// <param name="obj">Objet</param>
		public override bool Equals(object obj)
		{
			ProcessMonitor p1 = obj as ProcessMonitor;
			if (p1 == null)
				return false;

			// The list and timer are created per instance and compared by reference, so a monitor
			// equals only itself.
			if (p1.tempList.Equals(tempList) &&
				p1.mainTimer.Equals(mainTimer) &&
				p1.IsAlive == IsAlive)
				return true;
			return false;
		}

		/// <summary>
		/// Fonction de calcul pour les tables de hachage
		/// </summary>
		public override int GetHashCode()
		{
			return tempList.GetHashCode()
				^	mainTimer.GetHashCode();
		}

		/// <summary>
		/// Retourne une chaine qui indique la classe
		/// </summary>
		public override string ToString()
		{
			return "ExecuteManager.ProcessMonitor";
		}

		#endregion
	}
}
