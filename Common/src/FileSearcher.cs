/*
 * Walks a list of root folders and all their subfolders for files matching a wildcard pattern,
 * raising FileFound with each path and then Finished. Callers set directories and filter, attach
 * handlers, then call Search, which does the whole walk on the calling thread. Stop clears the run
 * flag, which only ScanDir checks on entry, so it ends descent into further subfolders while
 * Finished still fires.
 */
namespace ExecuteManager
{
	using System;
	using System.IO;
	using System.Collections;
	
	/// <summary>
	/// Summary description for FileSearcher.
	/// </summary>
	public class FileSearcher : IDisposable
	{
		public delegate void EventHandler(object sender, System.EventArgs e);
		public delegate void FileFoundEventHandler(object sender, FileFoundEventArgs e);
		public event FileFoundEventHandler FileFound;
		public event EventHandler Finished;

		private string m_filter;

		private bool run;
		
		private ArrayList				m_directories;		
		
		public FileSearcher(string filter)
		{
			run = false;			
			m_directories = new ArrayList();
			m_filter = filter;			
		}

		public void Search()
		{
			run = true;
			Run();
		}


		public void Stop()
		{			
			run = false;	
		}

		public string filter
		{
			get { return m_filter; }
			set { m_filter = value; }
		}
		

		public ArrayList directories
		{
			get { return m_directories; }
			set { m_directories = value; }
		}

		protected void OnFileFound(object sender, string fileName)
		{
			FileFoundEventArgs e = new FileFoundEventArgs(fileName);
			if(FileFound != null)
				FileFound(sender, e); // Invokes the delegates.
		}
		
		protected void OnFinished(object sender)
		{
			System.EventArgs e = new System.EventArgs();
			if(Finished != null)
				Finished(sender, e); // Invokes the delegates.
		}

		
		private void Run()
		{			
			foreach(string scanDir in m_directories)
			{
				SearchFile(scanDir, m_filter);
				ScanDir(scanDir, m_filter);
			}
			OnFinished(this);
			return;
		}

		
		private void ScanDir(string dir, string file)
		{
			try
			{
				if( run )
				{					
					// Any error here falls into the empty catch, so an unreadable folder and
					// everything below it are skipped silently.
					string[] dirs = Directory.GetDirectories(dir, "*");									

					foreach(string d in dirs)
					{
						// Run searches the listed folder itself; each subfolder is searched here.
						SearchFile(d, file);
						ScanDir(d, file);
					}
				}
			}
			catch
			{
			}
		}

		private void SearchFile(string dir, string file)
		{
			try
			{
				// An error here skips only this folder's files; its subfolders are still scanned.
				string[] files = Directory.GetFiles(dir, file);
				foreach(string f in files)
				{
					OnFileFound(this, f);
				}
			}
			catch
			{
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			 // Only empties the folder list; event handlers stay attached.
			 m_directories.Clear();
		}

		#endregion

	}
}
