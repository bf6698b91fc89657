// Stand-in for Xamarin.Essentials on Android (its only build served here throws on every call): the
// app's name and package from the phone, the browser, the launcher and the share sheet through
// intents the app starts, runtime permissions through the current activity, and the alias target
// FileSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidUri = Android.Net.Uri;

namespace Xamarin.Essentials
{
	public static class AppInfo
	{
		public static string PackageName => Phone.PackageName;

		public static string Name => Phone.AppLabel;
	}

	public enum BrowserLaunchMode
	{
		SystemPreferred,
	}

	public static class Browser
	{
		public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
		{
			var intent = new Intent(Intent.ActionView, AndroidUri.Parse(uri.AbsoluteUri));
			intent.SetFlags(ActivityFlags.NewTask);
			Platform.AppContext.StartActivity(intent);
			return Task.CompletedTask;
		}
	}

	public static class Launcher
	{
		public static Task<bool> CanOpenAsync(string uri)
		{
			var intent = new Intent(Intent.ActionView, AndroidUri.Parse(uri));
			var handlers = Platform.AppContext.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
			return Task.FromResult(handlers.Any());
		}

		public static Task OpenAsync(string uri)
		{
			var intent = new Intent(Intent.ActionView, AndroidUri.Parse(uri));
			intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
			Platform.AppContext.StartActivity(intent);
			return Task.CompletedTask;
		}
	}

	public class ShareTextRequest
	{
		public string Text { get; set; }

		public string Title { get; set; }

		public string Uri { get; set; }
	}

	public static class Share
	{
		/// <summary>
		/// A SEND intent with the text and link, offered through the phone's chooser.
		/// </summary>
		public static Task RequestAsync(ShareTextRequest request)
		{
			var items = new List<string>();
			if (!string.IsNullOrWhiteSpace(request.Text))
			{
				items.Add(request.Text);
			}

			if (!string.IsNullOrWhiteSpace(request.Uri))
			{
				items.Add(request.Uri);
			}

			var intent = new Intent(Intent.ActionSend);
			intent.Type = "text/plain";
			intent.PutExtra(Intent.ExtraText, string.Join(Environment.NewLine, items));
			var chooser = Intent.CreateChooser(intent, request.Title ?? string.Empty);
			chooser.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
			Platform.AppContext.StartActivity(chooser);
			return Task.CompletedTask;
		}
	}

	/// <summary>
	/// Only the alias in PdfViewer names it.
	/// </summary>
	public static class FileSystem
	{
	}

	public enum PermissionStatus
	{
		Denied,
		Granted,
	}

	public static class Permissions
	{
		public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
			where TPermission : BasePermission, new()
		{
			return new TPermission().CheckStatusAsync();
		}

		public static Task<PermissionStatus> RequestAsync<TPermission>()
			where TPermission : BasePermission, new()
		{
			return new TPermission().RequestAsync();
		}

		public abstract class BasePermission
		{
			protected abstract string[] RequiredPermissions { get; }

			/// <summary>
			/// Granted when the phone has granted every Android permission this one needs.
			/// </summary>
			public Task<PermissionStatus> CheckStatusAsync()
			{
				var granted = RequiredPermissions.All(p => Platform.AppContext.CheckSelfPermission(p) == Permission.Granted);
				return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
			}

			/// <summary>
			/// Asks the phone's user through the current activity (on the main thread, as Android
			/// requires) and completes when the activity hands the answer to
			/// Platform.OnRequestPermissionsResult.
			/// </summary>
			public async Task<PermissionStatus> RequestAsync()
			{
				if (await CheckStatusAsync() == PermissionStatus.Granted)
				{
					return PermissionStatus.Granted;
				}

				if (!Phone.IsMainThread)
				{
					throw new PermissionException("Permission request must be invoked on main thread.");
				}

				var results = await Platform.RequestPermissionsAsync(RequiredPermissions);
				return results.All(r => r == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
			}
		}

		public class Camera : BasePermission
		{
			protected override string[] RequiredPermissions => new[] { "android.permission.CAMERA" };
		}

		public class CalendarRead : BasePermission
		{
			protected override string[] RequiredPermissions => new[] { "android.permission.READ_CALENDAR" };
		}

		public class CalendarWrite : BasePermission
		{
			protected override string[] RequiredPermissions => new[] { "android.permission.WRITE_CALENDAR" };
		}
	}

	public class PermissionException : UnauthorizedAccessException
	{
		public PermissionException(string message)
			: base(message)
		{
		}
	}

	public static class Platform
	{
		private static readonly Dictionary<int, TaskCompletionSource<Permission[]>> requests = new Dictionary<int, TaskCompletionSource<Permission[]>>();
		private static int nextRequestCode = 1000;
		private static Activity currentActivity;

		public static void Init(Activity activity, Bundle bundle)
		{
			currentActivity = activity;
		}

		internal static Activity CurrentActivity => currentActivity;

		internal static Context AppContext => global::Android.App.Application.Context;

		/// <summary>
		/// The activity passes on every permission answer; the request with that code completes.
		/// </summary>
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			TaskCompletionSource<Permission[]> request;
			lock (requests)
			{
				if (!requests.TryGetValue(requestCode, out request))
				{
					return;
				}

				requests.Remove(requestCode);
			}

			request.TrySetResult(grantResults);
		}

		internal static Task<Permission[]> RequestPermissionsAsync(string[] permissions)
		{
			if (currentActivity == null)
			{
				throw new InvalidOperationException("You must call Xamarin.Essentials.Platform.Init() in your Activity.OnCreate.");
			}

			var request = new TaskCompletionSource<Permission[]>();
			int requestCode;
			lock (requests)
			{
				requestCode = nextRequestCode++;
				requests.Add(requestCode, request);
			}

			currentActivity.RequestPermissions(permissions, requestCode);
			return request.Task;
		}
	}
}
