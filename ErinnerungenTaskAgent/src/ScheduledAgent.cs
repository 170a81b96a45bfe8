using System.IO;using System.IO.IsolatedStorage;using System.Collections.Generic;using System;using System.Windows;using Microsoft.Phone.Shell;using Microsoft.Phone.Scheduler;using System.Windows.Threading;using System.Diagnostics;using System.Linq;using System.Runtime.Serialization;using System.Runtime.Serialization.Json;using Data.BusinessObjects;using Data;using System.Threading;using ICSharpCode.SharpZipLib.Zip;using ICSharpCode.SharpZipLib.Core;

namespace ErinnerungenTaskAgent
{
	public class ScheduledAgent : ScheduledTaskAgent
	{
		private static volatile bool _classInitialized;

		/// <remarks>
		/// ScheduledAgent konstruktor
		/// </remarks>
		public ScheduledAgent()
		{
			if (!_classInitialized)
			{
				_classInitialized = true;
				// Aboniere den UnhandledException-Ereignishandler der Anwendung.
				Deployment.Current.Dispatcher.BeginInvoke(delegate()
				{
					Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
				});
			}
		}

		/// Ereignishandler für Ausnahmen ohne Behandlung.
		private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}
		}

		//erinnerungsliste
		private List<string[]> unusedReminders;
		private static List<string> GetAppFiles()
		{
			List<string> appFiles = new List<string>();
			using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (isoStore.FileExists("database.sdf"))
					appFiles.Add("database.sdf");
				if (isoStore.FileExists("branding.png"))
					appFiles.Add("branding.png");
				if (isoStore.FileExists("banner.png"))
					appFiles.Add("banner.png");
				if (isoStore.FileExists("banner2.png"))
					appFiles.Add("banner2.png");
				if (isoStore.DirectoryExists("images"))
				{
					string[] fotos = isoStore.GetFileNames("images/*");
					foreach (string s in fotos)
						appFiles.Add("images/" + s);
				}
			}

			return appFiles;
		}
		/// Muster-Agentvorgang.
        /// <param name="task">
        /// Aufgerufene Aufgabe
        /// </param>
        /// <remarks>
        /// Diese Methode wird aufgerufen, wenn eine periodische oder ressourcenintensive Aufgabe ausgeführt wird.
        /// Sie erstellt bei Bedarf eine lokale Sicherung und zeigt fällige Erinnerungen an.
        /// </remarks>
		protected override void OnInvoke(ScheduledTask task)
		{
			if (task is PeriodicTask || task is ResourceIntensiveTask)
			{
				bool dbException = false;
				try
				{
					// Opening the database read-only checks that it is not locked by the
					// foreground app; if the open fails, the backup is skipped but reminders are
					// still processed.
					// The stream and its store are released at once.
					using (IsolatedStorageFile dbStore = IsolatedStorageFile.GetUserStoreForApplication())
					using (FileStream fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream("database.sdf", System.IO.FileMode.Open, System.IO.FileAccess.Read,System.IO.FileShare.Read,dbStore))
					{
					}

				}
				catch (IsolatedStorageException)
				{
					dbException = true;					
				}
				// backup.dat is the flag set by the app to request a backup; it is deleted only
				// after the zip has been written.
				if (!dbException && IsolatedStorageFile.GetUserStoreForApplication().FileExists("backup.dat"))
				{
					
					string fileToDelete=string.Empty;
					using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
					{						
						// Partial backups from an earlier interrupted run are removed before the
						// remaining zips are inspected.
						string[] checkZipFiles = isf.GetFileNames("*_x.zip");
						foreach (string s in checkZipFiles)
						{
							isf.DeleteFile(s);
						}
						// Same-day automatic backups are replaced by the new one. The list is
						// taken again once they are deleted, so the count of five holds only
						// files that still exist.
						string[] zipFiles = isf.GetFileNames("*.zip");
						foreach (string s in zipFiles)
						{
							Sicherung sic = Sicherung.ParseSicherungFilename(s);
							if (sic.SicherungTyp == SicherungTyp.AutomatischeSicherung)
							{
								if (sic.TimeStamp.Date == DateTime.Now.Date)
								{
									if(isf.FileExists(s)) isf.DeleteFile(s);
								}
							}
						}
						zipFiles = isf.GetFileNames("*.zip");
						//ordner mit mindestens 5 sicherungen
						if (zipFiles.Length >= 5)
						{
							//find oldest zipfile
							List<Sicherung> lizip = new List<Sicherung>();
							foreach (string s in zipFiles)
							{
								Sicherung sic = Sicherung.ParseSicherungFilename(s);
								if (sic.SicherungTyp == SicherungTyp.AutomatischeSicherung)
								{
									lizip.Add(sic);
								}
							}
							
							string oldestFile=string.Empty;
							// Newest first, so the loop leaves oldestFile at the last automatic
							// backup from position five onward; with fewer than five automatic
							// backups nothing is pruned.
							lizip = lizip.OrderByDescending(k=>k.TimeStamp).ToList();
							int count = 1;
							foreach (Sicherung s in lizip)
							{
								if (count >= 5)
								{
									oldestFile = s.Filename;

								}
								count++;
							}
							// Deletion waits until the new backup has been written, so an older
							// copy is only removed once a newer one exists.
							fileToDelete = oldestFile;
							
						}
					}

					#region create new backup local

					string appName = "banking_";
					string backupType = "auto_";
					DateTime d = DateTime.Now;
					// Parts are not zero-padded, e.g. 2013-3-7_9-5-2, and this text is what
					// Sicherung.ParseSicherungFilename reads back.
					string timeStamp = d.Year + "-" + d.Month + "-" + d.Day + "_" + d.Hour + "-" + d.Minute + "-" + d.Second;
					string partialSuffix = "_x";
					// The "_x" suffix marks a backup still being written; it is renamed to the
					// final name only after the zip is closed, so any leftover "*_x.zip" from an
					// interrupted run is deleted at the start of the next backup.
					string zipFileName = "wp_" + appName + backupType + "local_" + timeStamp + partialSuffix + ".zip";
					string finalZipFileName = "wp_" + appName + backupType + "local_" + timeStamp + ".zip";
					FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(zipFileName);

					//create a zip file
					ZipOutputStream zipStream = new ZipOutputStream(fs);
					zipStream.SetLevel(3); // 0 - store only to 9 - means best compression

					List<string> files = GetAppFiles();

					foreach (string file in files)
					{
						IsolatedStorageFileStream sourceStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, 
							System.IO.FileShare.Read, IsolatedStorageFile.GetUserStoreForApplication());

						string entryPath = ZipEntry.CleanName(file);
						ZipEntry entry = new ZipEntry(entryPath);
						entry.DateTime = IsolatedStorageFile.GetUserStoreForApplication().GetLastWriteTime(file).DateTime;
						// The entry size is set before PutNextEntry so the zip header can carry
						// it.
						entry.Size = sourceStream.Length;

						//Add the file to the zip
						zipStream.PutNextEntry(entry);

						byte[] buffer = new byte[4096];
						StreamUtils.Copy(sourceStream, zipStream, buffer);

						zipStream.CloseEntry();
						sourceStream.Dispose();
					}

					//close zipstream
					zipStream.IsStreamOwner = true;// true by default
					zipStream.Close();

					//dispose stream
					fs.Dispose();

					//delete old zip
					if (IsolatedStorageFile.GetUserStoreForApplication().FileExists("backup.dat"))
					{
						IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("backup.dat");
					}
					if (!string.IsNullOrEmpty(fileToDelete))
					{
						if (IsolatedStorageFile.GetUserStoreForApplication().FileExists(fileToDelete))
						{
							IsolatedStorageFile.GetUserStoreForApplication().DeleteFile(fileToDelete);
						}
					}
					try
					{
						// A failed rename leaves the "_x" file, which the next backup run deletes.
						IsolatedStorageFile.GetUserStoreForApplication().MoveFile(zipFileName, finalZipFileName);

					}
					catch (Exception)
					{
					}

					#endregion
				}
				using (IsolatedStorageFile reminders = IsolatedStorageFile.GetUserStoreForApplication())
				{
					// Reminders that are not yet due are collected here and written back, so each
					// due reminder is shown only once.
					unusedReminders = new List<string[]>();

					//read all from file and show and/or safe remainders
					if (reminders.FileExists("remind.dat"))
					{
						using (IsolatedStorageFileStream file = reminders.OpenFile("remind.dat", System.IO.FileMode.Open))
						using (StreamReader output = new StreamReader(file))
						{
							string line = output.ReadLine();
							if (line != null)
							{
								string[] array = line.Split(';');

								AnalyzeLine(array);

								// Peek returns -1 at end of stream, so every remaining line is
								// read.
								while (output.Peek() > -1)
								{
									line = output.ReadLine();
									array = line.Split(';');
									AnalyzeLine(array);
								}
							}
						}

						// FileMode.Create truncates the file; if every reminder was due,
						// remind.dat is left empty rather than removed.
						using (IsolatedStorageFileStream file = reminders.OpenFile("remind.dat", System.IO.FileMode.Create))
						using (StreamWriter input = new StreamWriter(file))
						{
							foreach (string[] v in unusedReminders)
							{
								// Only the date and title fields are kept; any further fields on a
								// line are dropped.
								input.WriteLine(v[0] + ";" + v[1]);
							}
						}

					}
				}
			}
			NotifyComplete();			
		}

		private void AnalyzeLine(string[] strArray)
		{
			string date = strArray[0];
			string title = strArray[1];
			// Each line must hold a date and a title separated by ';'; a missing field or an
			// unparseable date throws and stops the agent.
			DateTime reminderDate = DateTime.Parse(date);
			int i = DateTime.Compare(reminderDate, DateTime.Now);
			if (i < 0)
			{
				//erinnerung anzeigen
				
				ShellToast toast = new ShellToast();
				// Only English gets an English title; every other UI language falls back to
				// German.
				if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "en")				
					toast.Title = "Reminder";
				else
					toast.Title = "Erinnerung";
				toast.Content = title;

				toast.Show();
				// First() throws if there are no active tiles, so the null check below never
				// applies.
				ShellTile tile = ShellTile.ActiveTiles.First();
				if (tile != null)
				{
					StandardTileData tileData = new StandardTileData()
					{
						Title = title,
						BackgroundImage = new Uri("Resources\\Images\\tile_erinnerung.png", UriKind.Relative),
					};
					tile.Update(tileData);
				}
			}
			else
			{
				unusedReminders.Add(strArray);
				
			}
		}
	}
}
