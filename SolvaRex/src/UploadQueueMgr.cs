/*
 * Moves each video from intake to an uploaded, status-checked result through three queues and
 * background threads. Files arrive through addMovie from drag and drop, the quick form, the crash
 * manager or the AUA manager, and are held in MoviePool by full path. When the quick form submits
 * one, it goes to ConversionJobQueue, or straight to UploadJobQueue when no encoding is wanted. A
 * loop thread per stage starts at most one converting or uploading worker at a time; the FFMpegMgr
 * and TubeMgr callbacks then move each job to the next queue, and finished uploads are polled in
 * CheckStatusJobQueue. Shared state sits under static lock objects whose PulseAll calls wake the
 * loops, and a per-account upload counter saved to an encrypted file locks an account's jobs out
 * for a fixed span once it reaches its limit. init must run first, since it builds the queues,
 * forms and threads the other methods use.
 */
namespace SolvaRex
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Net.NetworkInformation;
	using System.Runtime.Remoting.Lifetime;
	using System.Threading;
	using System.Timers;
	using System.Web;
	using System.Security.Principal;
	using System.Windows.Forms;

	/// <summary>
	/// Description of UploadQueueMgr.
	/// </summary>
	internal class UploadQueueMgr : MarshalByRefObject
	{
		/// <summary>
		/// Launch details for one file extension, built from a FileAssoc.ini line: the executable
		/// path, a process name used to find running copies, and the argument text with its file
		/// placeholder stripped so the movie path can be appended.
		/// </summary>
		class DefaultPlayer
		{
			string _playerPath;
			public string PlayerName;
			string _args;
			string _movie;

			public string PlayerPath
			{
				get { return _playerPath; }
			}

			public string Arguments
			{
				get { return _args + _movie;}
			}

			/// <summary>
			/// PlayerName is the bare file name. For a quoted %ProgramFiles%\Foo\foo.exe, the .exe
			/// is dropped, everything up to the last backslash is cut and the quotes are removed,
			/// giving foo. Only the path has %ProgramFiles% expanded. Only one placeholder form is
			/// stripped, and the quoted %L is tried before the quoted %1.
			/// </summary>
			public DefaultPlayer(string player, string args)
			{
				_playerPath = player;
				PlayerName = player.Replace(".exe", "");
				PlayerName = PlayerName.Substring(PlayerName.LastIndexOf("\\") + 1);
				PlayerName = PlayerName.Replace("\"",	"");

				_playerPath = _playerPath.Replace("%ProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
				_args = args;
				if (_args.Contains("\"%L\""))
				{
					_args = _args.Replace("\"%L\"", "");
				}
				else if (_args.Contains("\"%1\""))
				{
					_args = _args.Replace("\"%1\"", "");
				}
			}

			/// <summary>
			/// Stores the path in quotes after a leading space, and Arguments joins it to the
			/// stripped args. Args of /play "%1" plus C:\v.avi become /play, two spaces, then
			/// "C:\v.avi". Until this is called, _movie is null and Arguments is just the args.
			/// </summary>
			public void AddMovieToArguments(string file)
			{
				_movie = " \"" + file + "\"";
			}
		}

		/// <summary>
		/// One account's quota entry. Counter holds the uploads counted in the current window, and
		/// TimerExpiration holds the window's end in milliseconds on the DateTime tick scale. This
		/// is the form written to and read back from 100Quotalimit.dat.
		/// </summary>
		class VideoUploadQuotaObject
		{
			public string Username;
			public int Counter = 0;
			public double TimerExpiration;
		}

		public class VideoUploadQuotaTimer : System.Timers.Timer  
		{
			public string username;  //Artificial way to pull in info in the elapsed call back
		}
		
		private const int VideoUploadQuotaMaxLength = 100;
		/// <summary>
		/// 18,600,000 ms: the window each account gets from its first counted upload.
		/// </summary>
		private const double VideoUploadQuotaInterval = 1000 * 60 * 310; //310 minutes

		private TubeMgr			youtubeUploader;
		private FFMpegMgr 		ffmpegConverter;
		private Thread			conversionLogicThread;
		private Thread			convertingThread;
		private Thread			uploadLogicThread;
		private Thread			uploadingThread;
		private Thread			checkStatusThread;
		private MainForm		myMainForm;
		private QuickForm		myQuickForm;
		private AUAForm			WMPFormManager;
		private AUAManager		wmpManager;
		/// <summary>
		/// processLocker is held around ConversionJobQueue changes and wakes
		/// thread_ConversionLogic. uploadingLocker is held around UploadJobQueue, CurrentUploadJob
		/// and uploading, and wakes thread_UploadLogic. checkStatusLocker is held around
		/// CheckStatusJobQueue and wakes thread_CheckStatus.
		/// </summary>
		private static readonly object processLocker = new object();
		private static readonly object conversionLocker = new object();
		private static readonly object uploadingLocker = new object();
		private static readonly object checkStatusLocker = new object();
		/// <summary>
		/// Every accepted movie, keyed by its original full path. The key blocks duplicate adds and
		/// lets quick form panels find their MovieParams.
		/// </summary>
		private Hashtable		MoviePool;
		/// <summary>
		/// Paths handed in through moviesFromWmp, stored as path to path and queued in bulk by
		/// addFilesFromWMP.
		/// </summary>
		private Hashtable		MovieFromWMPWaiting;
		private MoviePriorityQueue ConversionJobQueue;
		private MoviePriorityQueue UploadJobQueue;
		private MoviePriorityQueue CheckStatusJobQueue;
		/// <summary>
		/// Maps an account name to its VideoUploadQuotaObject, only for accounts with a running
		/// quota timer; it is read and written under VideoUploadQuotaLocker.
		/// </summary>
		private Hashtable		VideoUploadQuotaUsers = new Hashtable();
		private object			VideoUploadQuotaLocker = new object();
		public	MovieParams		CurrentConversionJob = null;
		public	MovieParams		CurrentUploadJob = null;
		/// <summary>
		/// True from the moment thread_UploadLogic starts an upload thread until a TubeMgr Error,
		/// Finished or Retry message, a stop, or a network loss clears it. This flag keeps uploads
		/// to one at a time.
		/// </summary>
		bool					uploading = false;
		/// <summary>
		/// Maps an extension, lower case with its dot, to a DefaultPlayer. It is static, loaded
		/// once by InitDefaultPlayersTable, and left null when FileAssoc.ini is absent.
		/// </summary>
		public static Hashtable ExtensionToPlayer = null;

		public NotifyQuickForm	notifyQuickForm;
		public delegate void NotifyQuickForm(string fullPath, string percentage, MoviePanel.Status status);

		private bool			NetworkIsUp;
		private bool			LastVidFromDragAndDrop = true;
		/// <summary>
		/// Path of the movie being stopped, set only while StopFileConvert_Upload cancels its
		/// upload, so the Error message this causes does not mark the panel Failed.
		/// </summary>
		private string			MovieWasStopped = "";
		private bool			ProxyIsAlive = true;
		/// <summary>
		/// Set from the warning dialog's don't-ask choice; once true, KillApplication exits without
		/// asking.
		/// </summary>
		private bool			exit_dontAsk = false;

		/// <summary>
		/// Also shows the quota notice on the quick form when the check fails, so a count of 99
		/// passes and 100 fails with a notice. The quota lock is reentrant, so VideoUploadQuotaCalc
		/// can call this while already holding it.
		/// </summary>
		private bool VideoUploadQuotaNotReached(string username)
		{
			lock (VideoUploadQuotaLocker)
			{
				VideoUploadQuotaObject ret = VideoUploadQuotaUsers[username] as VideoUploadQuotaObject;
				if (ret == null)
					return true;
				
				// The limit is reached once the count is VideoUploadQuotaMaxLength or more. An
				// account with no entry always passes.
				bool IsOk = ret.Counter < VideoUploadQuotaMaxLength;

				if (!IsOk)
					myQuickForm.VideoQuotaNotifier(username, true);
				
				Monitor.PulseAll(VideoUploadQuotaLocker);
				return IsOk;
			}
		}
		
		/// <summary>
		/// Runs once per account, when its single-shot timer ends the quota window. It releases the
		/// account's jobs in UploadJobQueue and pulses so the upload loop can pick them up. It then
		/// clears the quick form notice, drops the account's entry and rewrites the saved quota
		/// file without it.
		/// </summary>
		private void VideoUploadQuotaTimer_Tick(Object sender, ElapsedEventArgs args)
		{
			VideoUploadQuotaTimer t = sender as VideoUploadQuotaTimer;

			string username = t.username;
			lock (uploadingLocker)
			{
				UploadJobQueue.Release(username);
				Monitor.PulseAll(uploadingLocker);
			}
			
			myQuickForm.VideoQuotaNotifier(username, false);
			
			t.Enabled = false;
			t.Stop();
			
			lock (VideoUploadQuotaLocker)
			{
				VideoUploadQuotaUsers.Remove(username);


				// Each remaining entry is saved as name, counter and expiry separated by spaces,
				// the format init splits on ' ' when it restores quotas.
				string[] users = new string[VideoUploadQuotaUsers.Values.Count];
				IEnumerator enumer = VideoUploadQuotaUsers.Values.GetEnumerator();
				for (int i = 0; i < users.Length; i++)
				{
					enumer.MoveNext();
					VideoUploadQuotaObject quotaObj = enumer.Current as VideoUploadQuotaObject;
					users[i] = quotaObj.Username + " " + quotaObj.Counter + " " + quotaObj.TimerExpiration;
				}
				FileEncryptor.Write("100Quotalimit.dat", users);
				
				Monitor.PulseAll(VideoUploadQuotaLocker);
			}
		}
		
		/// <summary>
		/// Counts one upload for the account, with a fresh full-length window if none is running.
		/// </summary>
		private void VideoUploadQuotaCalc(string Username)
		{
			VideoUploadQuotaCalc(Username, 0, VideoUploadQuotaInterval);
		}

		/// <summary>
		/// Adds 1 + counter to the account's count, creating the entry and a single-shot timer of
		/// interval ms when none exists. An existing entry keeps its timer and expiry, so interval
		/// is then ignored. Restoring with counter 41 gives a new entry of 0 + 1 + 41 = 42.
		/// </summary>
		private void VideoUploadQuotaCalc(string Username, int counter, double interval)
		{
			lock (VideoUploadQuotaLocker)
			{
				VideoUploadQuotaObject ret = VideoUploadQuotaUsers[Username] as VideoUploadQuotaObject;
				if (ret == null)
				{
					ret = new VideoUploadQuotaObject();
					ret.Username = Username;
					// Absolute expiry in ms, for example now plus 18,600,000 for a fresh window,
					// so init can subtract the current time after a restart.
					ret.TimerExpiration = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds + interval;
					VideoUploadQuotaTimer timer = new VideoUploadQuotaTimer();
					timer.Interval = interval;
					timer.AutoReset = false;
					timer.Elapsed +=new ElapsedEventHandler(VideoUploadQuotaTimer_Tick);
					timer.Enabled = true;
					timer.username = Username;
					timer.Start();
				}
		
				// Once the counter reaches VideoUploadQuotaMaxLength, the account's jobs are
				// locked in UploadJobQueue until the timer fires.
				ret.Counter = ret.Counter + 1 + counter;
				VideoUploadQuotaUsers[Username] = ret;
				// Locking the account in UploadJobQueue takes uploadingLocker while the quota lock
				// is still held, so the two locks nest in that order here.
				if (!VideoUploadQuotaNotReached(Username))
				{
					myQuickForm.VideoQuotaNotifier(Username, true);

					lock (uploadingLocker)
					{ 
						UploadJobQueue.Lock(Username);
						Monitor.PulseAll(uploadingLocker);
					}
				}


				// Rewritten after every count, so a restart resumes the same windows with the same
				// counts.
				string[] users = new string[VideoUploadQuotaUsers.Values.Count];
				IEnumerator enumer = VideoUploadQuotaUsers.Values.GetEnumerator();
				for (int i = 0; i < users.Length; i++)
				{
					enumer.MoveNext();
					VideoUploadQuotaObject quotaObj = enumer.Current as VideoUploadQuotaObject;
					users[i] = quotaObj.Username + " " + quotaObj.Counter + " " + quotaObj.TimerExpiration;
				}
				FileEncryptor.Write("100Quotalimit.dat", users);
				
				Monitor.PulseAll(VideoUploadQuotaLocker);
			}
		}

		/// <summary>
		/// Opens the file in the player listed for its extension, after ending each running process
		/// whose name contains that player's name. It does nothing when no table is loaded or the
		/// extension is unlisted. The path must contain a dot, since the extension is taken from
		/// the last one: C:\v\clip.AVI gives .avi.
		/// </summary>
		public void PlayMovieInDefaultPlayer(string file)
		{
			if (ExtensionToPlayer == null)
				return;

			int index = file.LastIndexOf('.');
			string fileExtension = file.Substring(index);
			fileExtension = fileExtension.ToLower();
			if (!ExtensionToPlayer.Contains(fileExtension))
				return;


			DefaultPlayer defaultPlayer = ExtensionToPlayer[fileExtension] as DefaultPlayer;
			
			Process[] localByName = Process.GetProcesses();
			for (int i = 0; i < localByName.Length; i++)
			{
				Process process = localByName[i];
				try
				{
					// Matching is by substring, so a player named foo also matches a process named
					// foobar.
					if (process.ProcessName.Contains(defaultPlayer.PlayerName))
					{
						process.Kill();
					}
				}
				catch (InvalidOperationException)
				{
					// The process ended after the list was taken.
				}
			}
			// The DefaultPlayer is shared through the static table, so this replaces the movie
			// from any earlier call.
			defaultPlayer.AddMovieToArguments(file);

			Process p = new Process();
			p.StartInfo.FileName = defaultPlayer.PlayerPath;
			p.StartInfo.Arguments = defaultPlayer.Arguments;
			p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			
			p.Start();
		}
		
		/// <summary>
		/// Loads ExtensionToPlayer once from FileAssoc.ini under the application data folder. Later
		/// calls, and runs without the file, leave the table as it is.
		/// </summary>
		public void InitDefaultPlayersTable()
		{
			if (ExtensionToPlayer == null && File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\FileAssoc.ini"))
			{
				ExtensionToPlayer = new Hashtable();
				FileStream 	fApp =	File.Open(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\FileAssoc.ini", FileMode.Open);
				StreamReader sr = new StreamReader(fApp);
				while (sr.Peek() >= 0)
				{
					string line = sr.ReadLine();
					// Only lines starting with a dot are entries, each written as .ext= then a
					// player path containing .exe, a space, and the arguments; other lines are
					// skipped.
					if (line.Length > 0 && line[0] == '.')
					{
						int index = line.IndexOf("=");
						string ext = line.Substring(0,index);
						ext = ext.ToLower();
						
						line = line.Substring(index+1);
						// The player path ends at the first space after .exe, so spaces inside the
						// path survive. For example, .avi=C:\My App\p.exe /x %1 gives the player
						// C:\My App\p.exe and the args /x %1.
						index = line.IndexOf(".exe");
						index = line.IndexOf(" ", index);
						string player = line.Substring(0,index);
						string args = line.Substring(index+1);
						
						DefaultPlayer dp = new DefaultPlayer(player, args);
						
						// The first line for an extension wins; later duplicates are ignored.
						if (!ExtensionToPlayer.Contains(ext))
							ExtensionToPlayer.Add(ext, dp);
					}
				}
				sr.Close();
				fApp.Close();
			}
		}

		/// <summary>
		/// Builds the whole manager in a fixed order; any exception is logged and the later steps
		/// are left undone. The version checker runs first and is waited for, so startup blocks
		/// until it exits. Saved quotas are restored only after QuickForm and the queues exist,
		/// because restoring can lock accounts in UploadJobQueue and notify the quick form. The
		/// three loop threads are background threads and start before the AUA manager is built. The
		/// data folder is emptied last, just before the quick form is shown.
		/// </summary>
		public void init()
		{
			try
			{
				ConfigManager.Init();

				
				if (ConfigManager.CheckNewVersion)
				{
					Process proc = new Process();
					proc.StartInfo.FileName = Application.StartupPath + Path.DirectorySeparatorChar + "VersionCheck.exe";
					if (Environment.OSVersion.Version.Major >= 6) //Vista and higher
					{
						// The runas verb needs UseShellExecute; other versions start the checker
						// directly with stderr redirected.
						proc.StartInfo.UseShellExecute = true;
						proc.StartInfo.Verb = "runas";
					}
					else
					{
						proc.StartInfo.UseShellExecute = false;
						proc.StartInfo.RedirectStandardError = true;
					}
					
					// A launch that fails or is declined is only logged, and startup goes on.
					try
					{
						proc.Start();
					
						proc.WaitForExit();
					}
					catch (Exception e)
					{
						DebugPrinter.write("UploadQueueMgr.init VersionCheck error: " + e.Message);
					}
				}

				youtubeUploader	= new	TubeMgr();
				youtubeUploader.notifyCallback =new TubeMgr.NotifyUploadMgrDelegate(MessagesFromYoutube);

				ffmpegConverter	= new	FFMpegMgr();
				ffmpegConverter.notifyCallback = new FFMpegMgr.NotifyUploadMgrDelegate(MessagesFromFFMpeg);

				MoviePool = new Hashtable();
				ConversionJobQueue = new MoviePriorityQueue();
				UploadJobQueue = new MoviePriorityQueue();
				CheckStatusJobQueue = new MoviePriorityQueue();
				MovieFromWMPWaiting = new Hashtable();
				
				// Both network events end in UpdateNetStatus, which either refreshes the login or
				// requeues the running upload.
				NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(CheckNetAvailabilityStatus);
				NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(CheckIPAvailabilityStatus);
				NetworkIsUp = NetworkInterface.GetIsNetworkAvailable(); //AM I ONLINE?

				new LoginForm(false);
				
				CrashManager.notifyFileToUploadCallback = new CrashManager.notifyUploadMgr(addMovie);
				myQuickForm =	new	QuickForm();

				string[] videoUploadQuota = FileEncryptor.Read("100Quotalimit.dat");

				if (videoUploadQuota != null)
				{
					for (int i = 0; i < videoUploadQuota.Length; i++)
					{
						string[] user = videoUploadQuota[i].Split(' ');
						string username = user[0];
						// The saved counter is reduced by one because VideoUploadQuotaCalc adds
						// one. A saved 42 with an expiry 1,000 ms ahead restores as 42 with a
						// 1,000 ms timer, and windows already past are dropped.
						int count = Convert.ToInt32(user[1]) - 1;
						double remainingTime = Convert.ToDouble(user[2]) - TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
						if (remainingTime > 0)
							VideoUploadQuotaCalc(username, count, remainingTime);
					}
				}
				
				myQuickForm.notifyFileToUploadCallback = new QuickForm.notifyUploadMgr(ProcessMovieFromQuickForm);
				myQuickForm.notifyFileToStopCallback = new QuickForm.notifyUploadMgr(StopFileConvert_Upload);
				myQuickForm.notifyFileToRemoveCallback = new QuickForm.notifyUploadMgr(RemoveMovie);
				myQuickForm.notifyFilesToAddCallback = new QuickForm.notifyUploadMgrAddFile(addMovie);

				myMainForm =	new	MainForm(myQuickForm);
				myMainForm.notifyFilesToAddFromDragAndDropCallback = new MainForm.notifyUploadMgrAddFile(addMovieFromDragAndDrop);
				myMainForm.notifyCloseApplicationCallback = new MainForm.notifyUploadMgr(KillApplication);
				myMainForm.notifyAddFilesFromWMP = new MainForm.notifyUploadMgr(addFilesFromWMP);
				myMainForm.notifyShowWMPWindow = new MainForm.notifyUploadMgr(ShowWMPWindow);
				myMainForm.notifyShowWMPOptions = new MainForm.notifyUploadMgr(ShowWMPOptions);
				if (ConfigManager.ShowDropBox)
				{
					myMainForm.Show();
					myMainForm.Width = 50;
				}

				myMainForm.myQuickForm = myQuickForm;
				// Progress and state updates for a movie's panel go through this delegate, which
				// worker threads call.
				notifyQuickForm = new NotifyQuickForm(myQuickForm.getPercentageFromMgr);
				
				conversionLogicThread = new Thread(new ThreadStart(thread_ConversionLogic));
				conversionLogicThread.IsBackground = true;
				conversionLogicThread.Start();
				
				uploadLogicThread = new Thread(new ThreadStart(thread_UploadLogic));
				uploadLogicThread.IsBackground = true;
				uploadLogicThread.Start();
				
				checkStatusThread = new Thread(new ThreadStart(thread_CheckStatus));
				checkStatusThread.IsBackground = true;
				checkStatusThread.Start();

				WMPFormManager = new AUAForm();
				wmpManager = new AUAManager();
				wmpManager.notifyQuickAddMovieCallback = new AUAManager.notifyUploadQueueMgr(addMovie);
				wmpManager.notifyAddMovieCallback = new AUAManager.notifyUploadQueueMgr(wmpAddMovieDetailedForm);
				wmpManager.notifyGetMovieLengthCallback = new AUAManager.notifyUploadQueueMgrReturnInt(ffmpegConverter.getDuration);
				
				// Files in the data folder are deleted at each start; one that cannot be deleted
				// is logged and skipped.
				string CrashFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\data";
				if (!Directory.Exists(CrashFolder))
					Directory.CreateDirectory(CrashFolder);
				
				DirectoryInfo   dirInfo =   new DirectoryInfo(CrashFolder);
				FileInfo[]      files   =   dirInfo.GetFiles();
				foreach (FileInfo fi in files)
				{
					try
					{
						File.Delete(fi.FullName);
					}
					catch (IOException ex)
					{
						DebugPrinter.write("====================================================");
						DebugPrinter.write("UploadQueueMgr.init ioException: " + ex.Message);
					}
				}

				myQuickForm.Show();
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.init error: " + e.Message);
			}
		} 
		
		/// <summary>
		/// Mirrors the OS availability flag and lets UpdateNetStatus act on it.
		/// </summary>
		private void CheckNetAvailabilityStatus(object sender, NetworkAvailabilityEventArgs e) 
		{
			if (e.IsAvailable) 
			{ 
				NetworkIsUp = true; 
			} 
			else 
			{ 
				NetworkIsUp = false; 
			} 

			UpdateNetStatus();
		}

		private void CheckIPAvailabilityStatus(object sender, EventArgs args) 
		{
			try
			{
				Ping pingHandler = new Ping(); 
				PingReply pingResult = pingHandler.Send("www.youtube.com");
				if (pingResult != null && pingResult.Status == IPStatus.Success)
				{
					Thread.Sleep(90000);
					NetworkIsUp = true;
				}
				else
					NetworkIsUp = false;
			}
			catch
			{
				NetworkIsUp = false;
			}
			finally
			{
				UpdateNetStatus();
			}
		}
		
		/// <summary>
		/// When the network is up, logs the main account in again, replaces youtubeUploader with a
		/// fresh TubeMgr and pulses the upload loop so queued jobs are retried. When it is down,
		/// the running upload is killed, its panel is set back to ConversionDone with 0, and the
		/// job is pushed to the end of UploadJobQueue to run later.
		/// </summary>
		private void UpdateNetStatus()
		{
			if (NetworkIsUp)
			{
				lock (uploadingLocker)
				{
					TubeMgr.logout();
					TubeMgr.login(ConfigManager.MainUsername, ConfigManager.MainPassword);
					youtubeUploader	= new	TubeMgr();
					youtubeUploader.notifyCallback =new TubeMgr.NotifyUploadMgrDelegate(MessagesFromYoutube);
					
					Monitor.PulseAll(uploadingLocker);
				}
			}
			else
			{
				if (CurrentUploadJob != null)
				{
					notifyQuickForm.Invoke(CurrentUploadJob.OriginalFileFullPath, "0", MoviePanel.Status.ConversionDone);
					youtubeUploader.KillHttpUpload();


					lock (uploadingLocker)
					{
						// Checked again under the lock, since a TubeMgr message can clear
						// CurrentUploadJob after the first check.
						if (CurrentUploadJob != null)
							UploadJobQueue.pushToEnd(CurrentUploadJob);
						CurrentUploadJob = null;
						uploading = false;
					
						Monitor.PulseAll(uploadingLocker);
					}
				}
			}

		}
		
		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			// A zero initial lease time makes the remoting lease never expire, so this object
			// stays reachable for as long as the process runs.
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.Zero;
				
			}
			return lease;
		}

		public delegate void moviesFromWmpSafelyCallback(string FullPath);
		
		/// <summary>
		///  The messages from WMPAutoClass
		/// </summary>
		public void moviesFromWmp(string FullPath)
		{
			try
			{
				// Missing files are skipped, and so are videos of (MaximumVidLengthInMinutes + 1)
				// * 60 seconds or more unless long videos are allowed; with 15 minutes, 959 s
				// passes and 960 s does not. Off the UI thread the call is re-sent through
				// myMainForm.Invoke, which repeats these checks on the UI thread.
				if (!File.Exists(FullPath))
					return;
				int movieLength = ffmpegConverter.getDuration(FullPath);
				if ((movieLength >= (ConfigManager.MaximumVidLengthInMinutes + 1) * 60) && (!ConfigManager.AllowLongVideos) )
					return;
				
				if (myMainForm.InvokeRequired) 
				{
					moviesFromWmpSafelyCallback mfwsc = new moviesFromWmpSafelyCallback(moviesFromWmp);
					myMainForm.Invoke(mfwsc, new object[] { FullPath });
				
				} 
				else 
				{
					if (wmpManager.AddMovie(FullPath))
					{
						// Recorded only when wmpManager accepts the file; the path is the key, so
						// a repeat overwrites the earlier entry.
						MovieFromWMPWaiting[FullPath] = FullPath;
						if (ConfigManager.WMPShowNotification)
						{
							string message;
							// The balloon text follows wmpManager.Count after the add.
							switch (wmpManager.Count)
							{
								case 0:
									message = "This video was automatically sent to SolvaRex";
									break;
								
								case 1:
									message = "This video was addaed to Auto Upload Assistant";
									break;
								
								default:
									message = wmpManager.Count + " videos were added to Auto Upload Assistant";
									break;
							}
							
							myMainForm.showBalloonTip(message);
						}
					}
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.moviesFromWmp error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.moviesFromWmp error");
			}
		}
		
        /// <summary>
        /// Hands each waiting path that still exists to addMovie. The waiting table is not cleared,
        /// and addMovie skips paths already in MoviePool.
        /// </summary>
        private void addFilesFromWMP()
		{
			try
			{
				System.Collections.IDictionaryEnumerator de = MovieFromWMPWaiting.GetEnumerator();
				while (de.MoveNext())
				{
					string FullName = de.Value as string;
					if (File.Exists(FullName))
						addMovie(FullName);
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.addFilesFromWMP error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.addFilesFromWMP error");
			}
		}
        
		private void ShowWMPWindow()
		{
			wmpManager.ShowWindow();
		}

		private void ShowWMPOptions()
		{
			wmpManager.ShowOptions();
		}
		
		/// <summary>
		/// Adds the file as usual, then opens the detailed form for it on the quick form.
		/// </summary>
		public void wmpAddMovieDetailedForm(string FullPath)
		{
			addMovie(FullPath);
			myQuickForm.ShowDetailedMovieForm(FullPath);
		}

		/// <summary>
		/// last is kept in LastVidFromDragAndDrop, so in a batch only the final file can bring the
		/// quick form forward. The value also stays in force for later adds from other sources.
		/// </summary>
		public void addMovieFromDragAndDrop(string FullPath, bool last)
		{
			LastVidFromDragAndDrop = last;
			addMovie(FullPath);
		}

		public void addMovie(string FullPath)
		{
			try
			{
				// Only allowed extensions, compared in lower case, are taken.
				string extension = Path.GetExtension(FullPath).ToLower();
				if (!ConfigManager.AllowedFileTypes.Contains(extension))
					return;

				MovieParams movieParams = new MovieParams ();
				movieParams.OriginalFileFullPath = FullPath;
				// The length is measured apart from the converter's state, which a running
				// conversion is using. A length ffmpeg cannot tell counts as 0.
				try
				{
					movieParams.LengthInSeconds = ffmpegConverter.getDuration(FullPath);
				}
				catch (Exception)
				{
				}

				// A path already in the pool is ignored, so the same file is never listed twice.
				if (MoviePool.ContainsKey(movieParams.OriginalFileFullPath))
					return;


				
				// A movie with Split set is pooled and shown only when long videos are allowed;
				// otherwise it is dropped without notice.
				if (!movieParams.Split || ConfigManager.AllowLongVideos)
				{
					MoviePool.Add(movieParams.OriginalFileFullPath, movieParams);
					
					if (myQuickForm != null)
						myQuickForm.addMoviePanel(movieParams.OriginalFileFullPath, movieParams.Split);
				}
				
				// The quick form comes forward only if auto open is on and the drag-and-drop flag
				// is true, which it stays until a drop passes false.
				if (ConfigManager.AutoOpenSolvaRex)
				{
					if (LastVidFromDragAndDrop)
					{
						myQuickForm.MyShowWindow(QuickForm.WindowType.Uploader);
						myQuickForm.Focus();
						myQuickForm.Activate();
					}
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.addMovie error: " + e.Message);
				DebugPrinter.write(e.StackTrace);
				DebugPrinter.write(e.ToString());
				DebugPrinter.write(e.Data.ToString());
				DebugPrinter.write("UploadQueueMgr.addMovie error");
			}
		}

		/// <summary>
		/// Only forgets the movie in MoviePool; queued or running jobs for it are left as they are.
		/// </summary>
		private void RemoveMovie(MoviePanel movieToRemove)
		{
			try
			{
				string fileName = movieToRemove.fullPath;
				if (MoviePool.ContainsKey(fileName))
				{
					MoviePool.Remove(fileName);
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.RemoveMovie error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.RemoveMovie error");
			}
		}

		/// <summary>
		/// Starts a pooled movie through the queues when the user submits its panel. The panel is
		/// attached to the MovieParams first, since every later stage reads the account, title and
		/// other settings from it. Paths not in the pool are ignored. Encoded movies join
		/// ConversionJobQueue; the rest skip conversion, use the original file as the converted
		/// one, and go straight to UploadJobQueue.
		/// </summary>
		private void ProcessMovieFromQuickForm(MoviePanel movieToUpload)
		{
			try
			{
				lock (processLocker)
				{
					string fileName = movieToUpload.fullPath;
					if (MoviePool.ContainsKey(fileName))
					{
						MovieParams movieParams = MoviePool[fileName] as MovieParams;
						movieParams.moviePanel = movieToUpload;
						
						// An account at its quota only gets the notice; the job is queued either
						// way.
						if (!VideoUploadQuotaNotReached(movieParams.moviePanel.MyUsername))
						{
							myQuickForm.VideoQuotaNotifier(movieParams.moviePanel.MyUsername, true);
						}
						
						if (movieToUpload.EncodeMovie)
						{
							ConversionJobQueue.pushToEnd(movieParams);
						}
						else
						{
							notifyQuickForm.Invoke(movieParams.OriginalFileFullPath, "", MoviePanel.Status.ConversionDone);
							lock (uploadingLocker) //convertLock
							{
								movieParams.ConvertedFileFullPath = movieParams.OriginalFileFullPath;
								movieParams.WasConverted = true;
								
								UploadJobQueue.pushToEnd(movieParams);
								Monitor.PulseAll(uploadingLocker);
							}
						}
					}
					// Wakes the conversion loop instead of leaving it to its 10-second timeout.
					Monitor.PulseAll(processLocker);
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.ProcessMovieFromQuickForm error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.ProcessMovieFromQuickForm error");
			}
		}
		
		/// <summary>
		/// Cancels a movie in two steps, each under its own lock. First comes the conversion side:
		/// the movie is removed from ConversionJobQueue and, if it is converting, ffmpeg is killed
		/// and any output that is not the original file is deleted. Then comes the upload side.
		/// MovieWasStopped is set between the steps, so the Error message that killing the upload
		/// produces does not show the panel as Failed, and it is cleared afterwards.
		/// </summary>
		private void StopFileConvert_Upload(MoviePanel movieToStop)
		{
			lock (processLocker)
			{
				try
				{
					ConversionJobQueue.remove(movieToStop.fullPath);
					if (CurrentConversionJob != null && CurrentConversionJob.moviePanel.fullPath == movieToStop.fullPath)
					{
						ffmpegConverter.kill();
						if (CurrentConversionJob.OriginalFileFullPath != CurrentConversionJob.ConvertedFileFullPath &&
						    File.Exists(CurrentConversionJob.ConvertedFileFullPath))
						{
							File.Delete(CurrentConversionJob.ConvertedFileFullPath);
						}
						CurrentConversionJob = null;
					}
				}
				catch (Exception e)
				{
					DebugPrinter.write("====================================================");
					DebugPrinter.write("UploadQueueMgr.StopFileConvert_Upload error1: " + e.Message);
					DebugPrinter.write("UploadQueueMgr.StopFileConvert_Upload error");
				}
				Monitor.PulseAll(processLocker);
			}
			
			MovieWasStopped = movieToStop.fullPath;

			lock (uploadingLocker)
			{
				try
				{
					// uploading is cleared here so the loop can start the next job at once.
					if (CurrentUploadJob != null && CurrentUploadJob.moviePanel.fullPath == movieToStop.fullPath)
					{
						youtubeUploader.KillHttpUpload();
						CurrentUploadJob = null;
						uploading = false;
						
						
					}
					UploadJobQueue.remove(movieToStop.fullPath);
				}
				catch (Exception e)
				{
					DebugPrinter.write("UploadQueueMgr.StopFileConvert_Upload error2: " + e.Message);
					DebugPrinter.write("UploadQueueMgr.StopFileConvert_Upload error");
				}
				Monitor.PulseAll(uploadingLocker);
			}
			
			MovieWasStopped = "";

		}

		/// <summary>
		/// Handles converter callbacks for CurrentConversionJob. A finished conversion and a failed
		/// one both move the job to the end of UploadJobQueue, the failed one with its original
		/// file as the upload. Either way CurrentConversionJob is cleared and both loops are
		/// pulsed, so the next conversion starts without waiting out the 10-second timeout.
		/// Converting passes progress text to the panel, and Split messages are ignored. Any
		/// exception, such as one from a null current job, is logged.
		/// </summary>
		private void MessagesFromFFMpeg(FFMpegMsg msg)
		{
			try
			{
				switch (msg.Type)
				{
					case FFMpegMsg.MsgType.Converted:
						notifyQuickForm.Invoke(CurrentConversionJob.OriginalFileFullPath, "", MoviePanel.Status.ConversionDone);
						lock (uploadingLocker) //convertLock
						{
							CurrentConversionJob.ConvertedFileFullPath = msg.ConvertFile;
							CurrentConversionJob.WasConverted = true;
							
							
							UploadJobQueue.pushToEnd(CurrentConversionJob);

							CurrentConversionJob = null;

							Monitor.PulseAll(uploadingLocker);
						}
						lock (processLocker)
						{
							Monitor.PulseAll(processLocker);
						}
						break;
						
					case FFMpegMsg.MsgType.Split:
						break;
					
					case FFMpegMsg.MsgType.SplitFinished:
						break;
						
					case FFMpegMsg.MsgType.Converting:
						notifyQuickForm.Invoke(CurrentConversionJob.OriginalFileFullPath, msg.Text, MoviePanel.Status.Converting);
						break;
						
					case FFMpegMsg.MsgType.Error:
						notifyQuickForm.Invoke(CurrentConversionJob.OriginalFileFullPath, "", MoviePanel.Status.ConversionDone);
						lock (uploadingLocker) //convertLock
						{
							CurrentConversionJob.ConvertedFileFullPath = CurrentConversionJob.OriginalFileFullPath;
							CurrentConversionJob.WasConverted = true;
							
							UploadJobQueue.pushToEnd(CurrentConversionJob);

							CurrentConversionJob = null;

							Monitor.PulseAll(uploadingLocker);
						}
						lock (processLocker)
						{
							Monitor.PulseAll(processLocker);
						}
						break;
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.MessagesFromFFMpeg error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.MessagesFromFFMpeg error");
			}
		}

		/// <summary>
		/// Handles TubeMgr callbacks for CurrentUploadJob. Error and Finished each count one upload
		/// toward the account's quota before the lock is taken; Retry is not counted and requeues
		/// the job at the end. Error shows Failed unless the movie is being stopped. Finished
		/// stores the returned video id, queues the job for status checks and shows UploadDone with
		/// that id. All three clear uploading and CurrentUploadJob and pulse the upload loop.
		/// </summary>
		private void MessagesFromYoutube(TubeMsg msg)
		{
			try
			{
				switch (msg.Type)
				{
					case TubeMsg.MsgType.Uploading:
						notifyQuickForm.Invoke(CurrentUploadJob.OriginalFileFullPath, msg.Text, MoviePanel.Status.Uploading);
						break;

					case TubeMsg.MsgType.Error:
						VideoUploadQuotaCalc(CurrentUploadJob.moviePanel.MyUsername);
						lock (uploadingLocker)
						{
							uploading = false;
							if (MovieWasStopped != CurrentUploadJob.OriginalFileFullPath)
								notifyQuickForm.Invoke(CurrentUploadJob.OriginalFileFullPath, msg.Text, MoviePanel.Status.Failed);
							
							CurrentUploadJob = null;
							Monitor.PulseAll(uploadingLocker);
						}
						break;
						
					case TubeMsg.MsgType.Finished:
						VideoUploadQuotaCalc(CurrentUploadJob.moviePanel.MyUsername);
						lock (uploadingLocker)
						{
							// checkStatusLocker is taken inside uploadingLocker to queue the job
							// and wake the status loop.
							lock (checkStatusLocker)
							{
								CurrentUploadJob.VidId = msg.Text;
								CheckStatusJobQueue.pushToEnd(CurrentUploadJob);
								Monitor.PulseAll(checkStatusLocker);
							}
							
							uploading = false;
							notifyQuickForm.Invoke(CurrentUploadJob.OriginalFileFullPath, CurrentUploadJob.VidId,
							                        MoviePanel.Status.UploadDone);
							CurrentUploadJob = null;
							Monitor.PulseAll(uploadingLocker);
						}
						break;
					
					case TubeMsg.MsgType.Retry:
						lock (uploadingLocker)
						{
							uploading = false;
							notifyQuickForm.Invoke(CurrentUploadJob.OriginalFileFullPath, msg.Text, MoviePanel.Status.ConversionDone);
							UploadJobQueue.pushToEnd(CurrentUploadJob);
							CurrentUploadJob = null;
							Monitor.PulseAll(uploadingLocker);
						}
						break;
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.MessagesFromYoutube error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.MessagesFromYoutube error");
			}
		}

		/// <summary>
		/// Wakes on a pulse or after 10 seconds and takes one job. It starts a converting thread
		/// only if the last one has ended; otherwise the job goes back to the front and keeps its
		/// place. One job is handled per wake, and the loop never ends.
		/// </summary>
		private void thread_ConversionLogic()
		{
			while (true)
			{
				lock (processLocker)
				{
					try
					{
						Monitor.Wait(processLocker, 10000);

						if (!ConversionJobQueue.IsEmpty)
						{
							MovieParams movieParams = ConversionJobQueue.pop();
							Thread.Sleep(10);
							if (convertingThread != null && convertingThread.IsAlive)
							{
								ConversionJobQueue.pushToStart(movieParams);
							}
							else
							{
								convertingThread = new Thread(new ParameterizedThreadStart(thread_Converting));
								convertingThread.Start(movieParams);
							}
						}
					}
					catch (Exception e)
					{
						DebugPrinter.write("====================================================");
						DebugPrinter.write("UploadQueueMgr.thread_ConversionLogic error: " + e.Message);
						DebugPrinter.write("UploadQueueMgr.thread_ConversionLogic error");
					}
				}
			}
		}

		/// <summary>
		/// Runs one conversion outside any lock. The result arrives through MessagesFromFFMpeg,
		/// which queues the upload and clears CurrentConversionJob; an exception here is only
		/// logged.
		/// </summary>
		private void thread_Converting(object o)
		{
			CurrentConversionJob = o as MovieParams;
			ffmpegConverter.prepareMovieForConversion(CurrentConversionJob);
			
			
			try
			{
				//The real convertion ffmpeg at work:
				if (CurrentConversionJob.Split)
				{
					ffmpegConverter.Split();
				}
				else
				{
					ffmpegConverter.convert();
				}
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.thread_UploadLogic error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.thread_UploadLogic error");
			}
		}

		/// <summary>
		/// Waits for a pulse with no timeout, so queued jobs move only when something pulses
		/// uploadingLocker. When the network is up it pops one job: if an upload is running, the
		/// job returns to the front; otherwise a new upload thread starts and uploading is set.
		/// </summary>
		private void thread_UploadLogic()
		{
			while (true)
			{
				lock (uploadingLocker)
				{
					while (!ProxyIsAlive)
					{
						Thread.Sleep(1000);
					}
					try
					{
						Monitor.Wait(uploadingLocker);
				
						if (!UploadJobQueue.IsEmpty && NetworkIsUp)
						{
							MovieParams movieParams = UploadJobQueue.pop();
							Thread.Sleep(10);
							if (uploading)
							{
								UploadJobQueue.pushToStart(movieParams);
							}
							else
							{
								uploadingThread = new Thread(new ParameterizedThreadStart(thread_Uploading));
								uploadingThread.Start(movieParams);
								uploading = true;
							}
						}
					}
					catch (Exception e)
					{
						DebugPrinter.write("====================================================");
						DebugPrinter.write("UploadQueueMgr.thread_UploadLogic error: " + e.Message);
						DebugPrinter.write("UploadQueueMgr.thread_UploadLogic error");
					}
				}
			}
		}

		/// <summary>
		/// Runs one upload while holding uploadingLocker. It logs in with the panel's account,
		/// reports an Error message when a required proxy is down, and otherwise calls HttpUpload.
		/// Exceptions are turned into Error messages, so failures here go through
		/// MessagesFromYoutube. Those calls re-enter uploadingLocker on the same thread, which
		/// Monitor allows.
		/// </summary>
		private void thread_Uploading(object o)
		{
			lock (uploadingLocker)
			{
				try
				{
					CurrentUploadJob = o as MovieParams;
					TubeMgr.login(CurrentUploadJob.moviePanel.MyUsername, CurrentUploadJob.moviePanel.MyPassword);

					if (ConfigManager.UseProxy && !TubeMgr.ProxyIsAlive())
					{
						TubeMsg msg = new TubeMsg();
						msg.Type = TubeMsg.MsgType.Error;
						msg.Text = "The proxy server is not active";

						Monitor.PulseAll(uploadingLocker);

						MessagesFromYoutube(msg);
						return;	
					}

					youtubeUploader.HttpUpload(CurrentUploadJob.ConvertedFileFullPath,
					                           CurrentUploadJob.moviePanel.Title,
					                           CurrentUploadJob.moviePanel.Description,
					                           CurrentUploadJob.moviePanel.Category,
					                           CurrentUploadJob.moviePanel.Tags,
					                           CurrentUploadJob.moviePanel.Share,
							                   CurrentUploadJob.moviePanel.Unlisted);
				
				}
				catch (Exception e)
				{
					TubeMsg msg = new TubeMsg();
					msg.Type = TubeMsg.MsgType.Error;
					msg.Text = e.Message;
					MessagesFromYoutube(msg);
				}
				finally
				{
					Monitor.PulseAll(uploadingLocker);
				}
			}
		}

		/// <summary>
		/// Every 15 seconds, or on a pulse, asks TubeMgr for the state of each uploaded video while
		/// the network is up and passes it to the video's panel. A job leaves the queue once its
		/// status is no longer Processing, and its converted copy is deleted first if it differs
		/// from the original.
		/// </summary>
		private void thread_CheckStatus()
		{
			while (true)
			{
				lock (checkStatusLocker)
				{
					try
					{
						Monitor.Wait(checkStatusLocker, 15000);

						for (int i = 0; (i < CheckStatusJobQueue.Count) && NetworkIsUp; ++i)
						{
							MovieParams movieParams = CheckStatusJobQueue[i];
							
							MoviePanel.Status status = youtubeUploader.CheckStatus(movieParams.moviePanel.MyUsername, movieParams.moviePanel.MyPassword, ref movieParams.VidId);
							myQuickForm.getPercentageFromMgr(movieParams.OriginalFileFullPath, movieParams.VidId, status);
							if (status != MoviePanel.Status.Processing)
							{
								if (movieParams.OriginalFileFullPath != movieParams.ConvertedFileFullPath)
			 						File.Delete(movieParams.ConvertedFileFullPath);
								CheckStatusJobQueue.remove(movieParams);
								// Steps back after a removal so the next item, which shifted into
								// this slot, is not skipped. Removing index 1 of 3 makes i 0, then
								// 1 again, which is now the former third item.
								--i;
							}
						}
					}
					catch (Exception e)
					{
						DebugPrinter.write("CheckStatus.txt", "UploadQueueMgr.thread_CheckStatus error: " + e.Message);
						DebugPrinter.write("CheckStatus.txt", "UploadQueueMgr.thread_CheckStatus stack" + e.StackTrace);
					}
				}
			}
		}

		/// <summary>
		/// Asks before exiting while jobs are queued or running, or a schedule is set, unless the
		/// user chose not to be asked again; Cancel keeps the app open. It then logs out, stores
		/// the main login and the config, disposes the main form, stops ffmpeg, deletes the crash
		/// file and empties the temp html folder before ending the process.
		/// </summary>
		private void KillApplication()
		{
			try
			{
				bool checkIfMoviesPending = false;
				bool checkIfScheduled = false;
				string warningText = "";
				// Pending or running jobs take priority over a set schedule for the warning text.
				if (!ConversionJobQueue.IsEmpty || !UploadJobQueue.IsEmpty || CurrentConversionJob != null || CurrentUploadJob != null)
				{
					checkIfMoviesPending = true;
					warningText = "Upload is in progress.\nAre you sure you want to exit?";
				}
				else if (myQuickForm.ScheduleSet)
				{
					checkIfScheduled = true;
					warningText = "Scheduled upload was set.\nAre you sure you want to exit?";
				}

				if ((!exit_dontAsk) && (checkIfMoviesPending || checkIfScheduled))
				{
					FormWarning fw = new FormWarning(warningText, false);
					DialogResult result = fw.ShowDialog(myQuickForm);
					
					if (result == DialogResult.Cancel)
						return;
					exit_dontAsk = fw.dontAskAgain;
				}

				TubeMgr.logout();
				LoginForm.login(ConfigManager.MainUsername);
				ConfigManager.SaveToFile();

				myMainForm.Dispose();

				ffmpegConverter.kill();

				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
								"\\SolvaRex\\" + CrashManager.FileName))
					File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
								"\\SolvaRex\\" + CrashManager.FileName);

				// The temp html folder is emptied by deleting it and creating it again. A failure is
				// only logged, so the exit still happens.
				try
				{
					if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
									"\\SolvaRex\\html\\temp"))
					{
						Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
									"\\SolvaRex\\html\\temp", true);
						Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
									"\\SolvaRex\\html\\temp");
					}
				}
				catch (Exception e)
				{
					DebugPrinter.write("UploadQueueMgr.KillApplication temp folder error: " + e.Message);
				}

				// Environment.Exit ends the process, including the endless worker loops, which are
				// background threads.
				Environment.Exit(0);
			}
			catch (Exception e)
			{
				DebugPrinter.write("====================================================");
				DebugPrinter.write("UploadQueueMgr.KillApplication error: " + e.Message);
				DebugPrinter.write("UploadQueueMgr.KillApplication error");
			}
		}
	}
}
