// Stand-in for the phone itself: there is no Android device or emulator here. It holds the plain
// state that a real phone keeps (the installed app's package name and label, its data folder, the
// one main thread with its queue, like Android's main looper) so that the host (the Launcher, the
// tests) can run the app on it and read or set that state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace Android
{
	public static class Phone
	{
		private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private static readonly Thread mainThread;
		private static int busy;
		private static int pendingOperations;
		private static string packageName;
		private static string appLabel;
		private static string dataDirectory;

		/// <summary>
		/// What went wrong on the main thread (an exception there ends an Android app).
		/// </summary>
		public static List<Exception> Crashes { get; } = new List<Exception>();

		static Phone()
		{
			mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
			mainThread.Start();
		}

		/// <summary>
		/// How often the app asked the phone to prompt the user for a store rating.
		/// </summary>
		public static int StoreRatingPrompts { get; private set; }

		public static void PromptStoreRating() => StoreRatingPrompts++;

		/// <summary>
		/// The app's network requests in flight count as work the phone is doing, so WaitIdle waits
		/// for them and for what their replies set off.
		/// </summary>
		public static void BeginRequest() => Interlocked.Increment(ref pendingOperations);

		public static void EndRequest() => Interlocked.Decrement(ref pendingOperations);

		public static SynchronizationContext MainContext { get; } = new MainThreadContext();

		public static bool IsMainThread => Thread.CurrentThread == mainThread;

		/// <summary>
		/// Queues an action on the main thread.
		/// </summary>
		public static void Post(Action action)
		{
			queue.Add(action);
		}

		/// <summary>
		/// Runs an action on the main thread and waits until the phone is idle again.
		/// </summary>
		public static void Run(Action action, int timeoutMilliseconds = 30000)
		{
			Post(action);
			WaitIdle(timeoutMilliseconds);
		}

		/// <summary>
		/// Waits until the main thread has nothing queued, is running nothing and no async void work
		/// started on it is still going; returns false on timeout.
		/// </summary>
		public static bool WaitIdle(int timeoutMilliseconds = 30000)
		{
			var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
			var quietSince = DateTime.MaxValue;
			while (DateTime.UtcNow < deadline)
			{
				var quiet = queue.Count == 0 && Volatile.Read(ref busy) == 0 && Volatile.Read(ref pendingOperations) == 0;
				if (!quiet)
				{
					quietSince = DateTime.MaxValue;
				}
				else if (quietSince == DateTime.MaxValue)
				{
					quietSince = DateTime.UtcNow;
				}
				else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(150))
				{
					return true;
				}

				Thread.Sleep(10);
			}

			return false;
		}

		/// <summary>
		/// The installed app's package name, read from its AndroidManifest.xml unless set.
		/// </summary>
		public static string PackageName
		{
			get { ReadManifest(); return packageName; }
			set => packageName = value;
		}

		public static string AppLabel
		{
			get { ReadManifest(); return appLabel; }
			set => appLabel = value;
		}

		/// <summary>
		/// The app's private data folder; a new empty one for each run unless set.
		/// </summary>
		public static string DataDirectory
		{
			get
			{
				if (dataDirectory == null)
				{
					dataDirectory = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
				}

				Directory.CreateDirectory(dataDirectory);
				return dataDirectory;
			}
			set => dataDirectory = value;
		}

		/// <summary>
		/// The app's files folder (Android's getFilesDir), in its data folder.
		/// </summary>
		public static string FilesDirectory => Path.Combine(DataDirectory, "files");

		private static void ReadManifest()
		{
			if (packageName != null && appLabel != null)
			{
				return;
			}

			var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
			if (!File.Exists(path))
			{
				packageName = packageName ?? "com.example.app";
				appLabel = appLabel ?? "App";
				return;
			}

			XNamespace android = "http://schemas.android.com/apk/res/android";
			var manifest = XDocument.Load(path).Root;
			packageName = packageName ?? (string)manifest.Attribute("package");
			appLabel = appLabel ?? (string)manifest.Element("application")?.Attribute(android + "label") ?? packageName;
		}

		private static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(MainContext);
			foreach (var action in queue.GetConsumingEnumerable())
			{
				Interlocked.Increment(ref busy);
				try
				{
					action();
				}
				catch (Exception e)
				{
					lock (Crashes)
					{
						Crashes.Add(e);
					}
				}
				finally
				{
					SynchronizationContext.SetSynchronizationContext(MainContext);
					Interlocked.Decrement(ref busy);
				}
			}
		}

		/// <summary>
		/// Continuations of work started on the main thread come back to it, and async void work
		/// counts as pending until it ends.
		/// </summary>
		private class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsMainThread)
				{
					d(state);
					return;
				}

				using (var done = new ManualResetEventSlim())
				{
					Exception error = null;
					Phone.Post(() =>
					{
						try { d(state); }
						catch (Exception e) { error = e; }
						finally { done.Set(); }
					});
					done.Wait();
					if (error != null)
					{
						throw error;
					}
				}
			}

			public override void OperationStarted() => Interlocked.Increment(ref pendingOperations);

			public override void OperationCompleted() => Interlocked.Decrement(ref pendingOperations);

			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
