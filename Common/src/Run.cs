/*
 * A Process subclass with a settable name, which AppExit uses to match running processes to
 * actions.
 */
using System.Diagnostics;

namespace ExecuteManager
{
	public class Run:System.Diagnostics.Process
	{
		private string m_RunName;

		public string runName
		{
			get
			{
				return m_RunName;
			}
			set
			{
				m_RunName = value;
			}
		}

		public Run()
		{
		}
	}
}
