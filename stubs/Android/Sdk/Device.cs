// Stand-in for the phone's system side (what Android's activity manager, launcher, permission dialog,
// notification shade, installed apps and FCM delivery do), as state the host (Launcher, tests) reads
// and drives. Everything that runs app code runs on the phone's main thread (Android.Phone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using Firebase.Messaging;

namespace Android
{
	public static class Device
	{
		private static readonly List<Activity> activities = new List<Activity>();
		private static readonly HashSet<string> granted = new HashSet<string>();
		private static readonly HashSet<(string, string)> uriGrants = new HashSet<(string, string)>();
		private static Dictionary<string, ContentProvider> providers;

		static Device()
		{
			InstalledApps = DefaultApps();
		}

		/// <summary>
		/// The app's activities from the bottom of its task to the top.
		/// </summary>
		public static IReadOnlyList<Activity> Activities => activities.ToList();

		/// <summary>
		/// The activity on screen; null when the app has been left.
		/// </summary>
		public static Activity CurrentActivity => activities.LastOrDefault();

		/// <summary>
		/// The other apps installed, which take the intents the app sends out; tests may change it.
		/// </summary>
		public static List<InstalledApp> InstalledApps { get; private set; }

		/// <summary>
		/// Intents that left the app, each with the app that took it.
		/// </summary>
		public static List<StartedIntent> StartedIntents { get; } = new List<StartedIntent>();

		/// <summary>
		/// How the phone's user answers a permission request, per permission; unlisted ones are
		/// granted when asked.
		/// </summary>
		public static Dictionary<string, bool> PermissionAnswers { get; } = new Dictionary<string, bool>();

		/// <summary>
		/// The permissions the user was asked for, in order.
		/// </summary>
		public static List<string> PermissionsAsked { get; } = new List<string>();

		public static Dictionary<string, NotificationChannel> NotificationChannels { get; } = new Dictionary<string, NotificationChannel>();

		/// <summary>
		/// The notifications showing in the shade.
		/// </summary>
		public static List<PostedNotification> Notifications { get; } = new List<PostedNotification>();

		/// <summary>
		/// The web views the app has created, oldest first.
		/// </summary>
		public static List<WebView> WebViews { get; } = new List<WebView>();

		/// <summary>
		/// What was shown on screen besides pages (dialogs, toasts, progress), one line each.
		/// </summary>
		public static List<string> Screen { get; } = new List<string>();

		/// <summary>
		/// The phone's log (Android.Util.Log), as "D/tag: message".
		/// </summary>
		public static List<string> Logcat { get; } = new List<string>();

		/// <summary>
		/// Taps the app's icon, as Android's launcher does: starts the MainLauncher activity, or
		/// brings the running app back to the front.
		/// </summary>
		public static void Launch()
		{
			Phone.Post(() =>
			{
				if (activities.Count > 0)
				{
					ResumeTop();
					return;
				}

				var main = AppTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
					?? throw new ActivityNotFoundException("No MainLauncher activity");
				Deliver(new Intent(Intent.ActionMain) { Component = main, Flags = ActivityFlags.NewTask });
			});
		}

		/// <summary>
		/// Another app (a browser following an app link, the notification shade) starts the app's
		/// activity: the intent's Component, or the activity with an IntentFilter that matches it.
		/// </summary>
		public static void Launch(Intent intent)
		{
			if (intent.Component == null)
			{
				intent.Component = AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) &&
						t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Matches(intent)))
					?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
			}

			StartActivity(Application.Context, new Intent(intent).AddFlags(ActivityFlags.NewTask));
		}

		/// <summary>
		/// The back button: the top activity's OnBackPressed, on the main thread.
		/// </summary>
		public static void Back() => Phone.Post(() => CurrentActivity?.OnBackPressed());

		/// <summary>
		/// The user leaves the app (home button): the top activity's OnPause.
		/// </summary>
		public static void Pause() => Phone.Post(() =>
		{
			var top = CurrentActivity;
			if (top != null && top.Resumed)
			{
				top.Resumed = false;
				top.PerformPause();
			}
		});

		/// <summary>
		/// The user returns to the app: the top activity's OnResume.
		/// </summary>
		public static void Resume() => Phone.Post(ResumeTop);

		/// <summary>
		/// FCM hands the app a new registration token (on the calling thread, as FCM calls its
		/// service off the main thread).
		/// </summary>
		public static void NewPushToken(string token) => MessagingService().OnNewToken(token);

		/// <summary>
		/// FCM delivers a data message to the app's messaging service.
		/// </summary>
		public static void ReceivePush(RemoteMessage message) => MessagingService().OnMessageReceived(message);

		/// <summary>
		/// Forgets everything the phone holds, for the next test; the main thread should be idle.
		/// </summary>
		public static void Reset()
		{
			activities.Clear();
			granted.Clear();
			uriGrants.Clear();
			providers = null;
			InstalledApps = DefaultApps();
			StartedIntents.Clear();
			PermissionAnswers.Clear();
			PermissionsAsked.Clear();
			NotificationChannels.Clear();
			Notifications.Clear();
			PendingIntent.Forget();
			WebViews.Clear();
			lock (Screen)
			{
				Screen.Clear();
			}

			lock (Logcat)
			{
				Logcat.Clear();
			}

			CookieManager.Instance.Clear();
		}

		internal static void StartActivity(Context from, Intent intent)
		{
			if (!(from is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
			{
				throw new InvalidOperationException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
			}

			if (intent.Component != null)
			{
				var copy = new Intent(intent);
				Phone.Post(() => Deliver(copy));
				return;
			}

			var app = InstalledApps.FirstOrDefault(a => a.Handles(intent))
				?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
			var started = new StartedIntent(intent, app);
			if (intent.Data?.Scheme == "content")
			{
				Read(started);
			}

			lock (StartedIntents)
			{
				StartedIntents.Add(started);
			}
		}

		internal static void Finish(Activity activity)
		{
			activity.IsFinishing = true;
			if (!activities.Contains(activity))
			{
				return;
			}

			if (activity.Resumed)
			{
				activity.Resumed = false;
				activity.PerformPause();
			}

			activities.Remove(activity);
			Phone.Post(ResumeTop);
		}

		internal static bool IsGranted(string permission)
		{
			lock (granted)
			{
				return granted.Contains(permission);
			}
		}

		internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			var results = new Permission[permissions.Length];
			lock (granted)
			{
				for (var i = 0; i < permissions.Length; i++)
				{
					if (!granted.Contains(permissions[i]))
					{
						PermissionsAsked.Add(permissions[i]);
						if (!PermissionAnswers.TryGetValue(permissions[i], out var answer) || answer)
						{
							granted.Add(permissions[i]);
						}
					}

					results[i] = granted.Contains(permissions[i]) ? Permission.Granted : Permission.Denied;
				}
			}

			Phone.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
		}

		internal static void GrantUriPermission(string toPackage, Net.Uri uri)
		{
			lock (uriGrants)
			{
				uriGrants.Add((toPackage, uri.ToString()));
			}
		}

		/// <summary>
		/// The app's content provider for an authority, found by its [ContentProvider] attribute.
		/// </summary>
		internal static ContentProvider Provider(string authority)
		{
			if (providers == null)
			{
				var found = new Dictionary<string, ContentProvider>();
				foreach (var type in AppTypes())
				{
					var attribute = type.GetCustomAttribute<ContentProviderAttribute>();
					if (attribute == null || type.IsAbstract)
					{
						continue;
					}

					var provider = (ContentProvider)Activator.CreateInstance(type);
					provider.Context = Application.Context;
					foreach (var name in attribute.Authorities)
					{
						found[name.Replace("${applicationId}", Phone.PackageName)] = provider;
					}
				}

				providers = found;
			}

			return providers.TryGetValue(authority, out var result) ? result : null;
		}

		/// <summary>
		/// A viewer opens the content URI it was sent through the app's provider, as far as the
		/// provider lets it.
		/// </summary>
		private static void Read(StartedIntent started)
		{
			var uri = started.Intent.Data;
			try
			{
				var provider = Provider(uri.Authority) ?? throw new FileNotFoundException("No content provider: " + uri);
				var attribute = provider.GetType().GetCustomAttribute<ContentProviderAttribute>();
				bool grantedUri;
				lock (uriGrants)
				{
					grantedUri = uriGrants.Contains((started.Handler.PackageName, uri.ToString()));
				}

				if (!attribute.Exported && !(attribute.GrantUriPermissions &&
					((started.Intent.Flags & ActivityFlags.GrantReadUriPermission) != 0 || grantedUri)))
				{
					throw new UnauthorizedAccessException("Permission Denial: reading " + provider.GetType().FullName + " uri " + uri + " requires the provider be exported, or grantUriPermission()");
				}

				using (var stream = provider.OpenFile(uri, "r").OpenStream())
				using (var content = new MemoryStream())
				{
					stream.CopyTo(content);
					started.Content = content.ToArray();
				}
			}
			catch (Exception e)
			{
				started.Error = e;
			}
		}

		private static void Deliver(Intent intent)
		{
			var type = intent.Component;
			var attribute = type.GetCustomAttribute<ActivityAttribute>();
			var singleTop = attribute?.LaunchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0;
			Activity existing = null;
			if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				var index = activities.FindLastIndex(a => a.GetType() == type);
				if (index >= 0)
				{
					while (activities.Count > index + 1)
					{
						Finish(activities[activities.Count - 1]);
					}

					existing = activities[index];
					if (!singleTop)
					{
						Finish(existing);
						existing = null;
					}
				}
			}
			else if (singleTop && CurrentActivity?.GetType() == type)
			{
				existing = CurrentActivity;
			}

			if (existing != null)
			{
				if (existing.Resumed)
				{
					existing.Resumed = false;
					existing.PerformPause();
				}

				existing.PerformNewIntent(intent);
				ResumeTop();
				return;
			}

			var previous = CurrentActivity;
			if (previous != null && previous.Resumed)
			{
				previous.Resumed = false;
				previous.PerformPause();
			}

			if (activities.Count == 0)
			{
				// The app's process starts: its LocalApplicationData is the app's own data folder.
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", Phone.DataDirectory);
			}

			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			activities.Add(activity);
			activity.PerformCreate(null);
			ResumeTop();
			if (previous != null && previous != CurrentActivity && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
			{
				previous.IsFinishing = true;
				activities.Remove(previous);
			}
		}

		private static void ResumeTop()
		{
			var top = CurrentActivity;
			if (top != null && !top.Resumed && !top.IsFinishing)
			{
				top.Resumed = true;
				top.PerformResume();
			}
		}

		private static FirebaseMessagingService MessagingService()
		{
			var type = AppTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && t != typeof(FirebaseMessagingService) && !t.IsAbstract)
				?? throw new InvalidOperationException("The app has no FirebaseMessagingService");
			return (FirebaseMessagingService)Activator.CreateInstance(type);
		}

		internal static IEnumerable<Type> AppTypes()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}

				foreach (var type in types)
				{
					yield return type;
				}
			}
		}

		private static List<InstalledApp> DefaultApps() => new List<InstalledApp>
		{
			new InstalledApp("com.android.chrome", "Chrome", i => i.Action == Intent.ActionView && (i.Data?.Scheme == "http" || i.Data?.Scheme == "https")),
			new InstalledApp("com.google.android.dialer", "Phone", i => i.Action == Intent.ActionView && i.Data?.Scheme == "tel"),
			new InstalledApp("com.google.android.gm", "Gmail", i => i.Action == Intent.ActionView && i.Data?.Scheme == "mailto"),
			new InstalledApp("com.google.android.apps.messaging", "Messages", i => i.Action == Intent.ActionView && (i.Data?.Scheme == "sms" || i.Data?.Scheme == "smsto")),
			new InstalledApp("android", "Share", i => i.Action == Intent.ActionChooser || i.Action == Intent.ActionSend),
			new InstalledApp("com.google.android.apps.docs", "Viewer", i => i.Action == Intent.ActionView && i.Data?.Scheme == "content"),
		};
	}

	/// <summary>
	/// Another app on the phone and the intents it takes.
	/// </summary>
	public class InstalledApp
	{
		public InstalledApp(string packageName, string label, Func<Intent, bool> handles)
		{
			PackageName = packageName;
			Label = label;
			Handles = handles;
		}

		public string PackageName { get; }

		public string Label { get; }

		public Func<Intent, bool> Handles { get; }
	}

	/// <summary>
	/// An intent that left the app, the app that took it and, for a viewer, what it read.
	/// </summary>
	public class StartedIntent
	{
		internal StartedIntent(Intent intent, InstalledApp handler)
		{
			Intent = intent;
			Handler = handler;
		}

		public Intent Intent { get; }

		/// <summary>
		/// The intent a chooser offers the user (share), else the intent itself.
		/// </summary>
		public Intent Target => Intent.Target ?? Intent;

		public InstalledApp Handler { get; }

		/// <summary>
		/// The bytes a viewer read through the app's content provider.
		/// </summary>
		public byte[] Content { get; internal set; }

		/// <summary>
		/// Why a viewer could not read its content.
		/// </summary>
		public Exception Error { get; internal set; }
	}

	/// <summary>
	/// A notification in the shade; Tap() sends its content intent as a person's tap does.
	/// </summary>
	public class PostedNotification
	{
		internal PostedNotification(int id, Notification notification)
		{
			Id = id;
			Notification = notification;
		}

		public int Id { get; }

		public Notification Notification { get; }

		public void Tap()
		{
			if (Notification.AutoCancel)
			{
				lock (Device.Notifications)
				{
					Device.Notifications.Remove(this);
				}
			}

			Notification.ContentIntent?.Send();
		}
	}
}
