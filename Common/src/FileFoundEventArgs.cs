/*
 * Event data carrying a single file name, set at construction and exposed read-only.
 */
using System;

namespace ExecuteManager
{
	public class FileFoundEventArgs : System.EventArgs
	{
		private string m_fileName;

		public FileFoundEventArgs (string fileName)
		{
			m_fileName = fileName;
		}

		public string fileName
		{
			get
			{
				return m_fileName;
			}
		}

	}
}
