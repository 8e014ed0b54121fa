namespace ExecuteManager
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Classe recevant les paramètres d'un évènement processus
	/// </summary>
	public class ProcessEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the process seen by ProcessMonitor and the time it was detected. That is the poll
		/// time, not the process's own start or exit time.
		/// </summary>
		private Process m_process;
		private System.DateTime m_time;

		/// <summary>
		/// Constructeur
		/// </summary>
		/// <param name="process">Processus de l'évènement</param>
		/// <param name="time">Temps de l'évènement</param>
		public ProcessEventArgs(Process process, System.DateTime time)
		{
			m_process=process;
			m_time=time;
		}

		/// <summary>
		/// Lecture du processus
		/// </summary>
		public Process process
		{
			get{
				return m_process;
			}
		}

		/// <summary>
		/// Lecture du temps
		/// </summary>
		public System.DateTime time 
		{
			get{
				return m_time;
			}
		}

		/// <summary>
		/// Retourne une chaine qui indique la classe
		/// </summary>
		public override string ToString()
		{
			return "ExecuteManager.ProcessEventArgs";
		}
	
		/// <summary>
		/// Fonction de comparaison avec un autre objet
		/// </summary>
		/// <param name="obj">Objet</param>
		public override bool Equals(object obj)
		{
			// Two arguments are equal when their process Ids and times match. Anything that is not
			// a ProcessEventArgs compares unequal.
			ProcessEventArgs e1 = obj as ProcessEventArgs;
			if (e1 == null)
				return false;

			if (m_process.Id == e1.m_process.Id && 
				m_time == e1.m_time)
				return true;
			return false;
		}

		/// <summary>
		/// Fonction de calcul pour les tables de hachage
		/// </summary>
		public override int GetHashCode()
		{
			return m_process.Id.GetHashCode()
				^	m_time.GetHashCode();
		}
	}
}
