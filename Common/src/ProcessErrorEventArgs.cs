namespace ExecuteManager
{
	using System;

	/// <summary>
	/// Classe recevant les paramètres d'un évènement d'erreur de surveillance
	/// </summary>
	public class ProcessErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the exception raised while polling and the time it was reported.
		/// </summary>
		private Exception m_exception;
		private System.DateTime m_time;

		/// <summary>
		/// Constructeur
		/// </summary>
		/// <param name="e">Exception de l'évènement</param>
		/// <param name="time">Temps de l'évènement</param>
		public ProcessErrorEventArgs(Exception e, System.DateTime time)
		{
			m_exception=e;
			m_time=time;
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
		/// Lecture de l'exception
		/// </summary>
		public Exception exception 
		{
			get{
				return m_exception;
			}
		}

		/// <summary>
		/// Retourne une chaine qui indique la classe
		/// </summary>
		public override string ToString()
		{
			return "ExecuteManager.ProcessErrorEventArgs";
		}
	
		/// <summary>
		/// Fonction de comparaison avec un autre objet
		/// </summary>
		/// <param name="obj">Objet</param>
		public override bool Equals(object obj)
		{
			// Equality depends on the time alone, so two errors reported at the same instant
			// compare equal whatever their exceptions.
			ProcessErrorEventArgs e1 = obj as ProcessErrorEventArgs;
			if (e1 == null)
				return false;

			if (m_time == e1.m_time)
				return true;
			return false;
		}

		/// <summary>
		/// Fonction de calcul pour les tables de hachage
		/// </summary>
		public override int GetHashCode()
		{
			return 	m_time.GetHashCode();
		}
	}
}
