// Stand-in for the Android SDK's Android.App activities, application, services and the attributes
// that declare them in the manifest. The phone (Android.Device) runs the activity lifecycle on its
// main thread.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		public Intent Intent { get; set; }

		public bool IsFinishing { get; internal set; }

		internal bool Resumed { get; set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		/// <summary>
		/// A launch that reaches this running activity (SingleTop or ClearTop); Intent keeps the
		/// original launch intent.
		/// </summary>
		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		public virtual void OnBackPressed() => Finish();

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}

		public void Finish() => Device.Finish(this);

		/// <summary>
		/// Asks the phone's user; the answers come back in OnRequestPermissionsResult on the main
		/// thread.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode) => Device.RequestPermissions(this, permissions, requestCode);

		internal void PerformCreate(Bundle bundle) => OnCreate(bundle);

		internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

		internal void PerformResume() => OnResume();

		internal void PerformPause() => OnPause();
	}

	public class Application : Context
	{
		private static readonly Application instance = new Application();

		/// <summary>
		/// The app's application context.
		/// </summary>
		public static Context Context => instance;
	}

	public class Service : Context
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public string Icon { get; set; }

		public string Theme { get; set; }

		public LaunchMode LaunchMode { get; set; }

		public bool MainLauncher { get; set; }

		public bool NoHistory { get; set; }

		public ConfigChanges ConfigurationChanges { get; set; }

		public SoftInput WindowSoftInputMode { get; set; }

		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }

		public string[] Categories { get; set; }

		public string DataScheme { get; set; }

		public string[] DataHosts { get; set; }

		/// <summary>
		/// Whether an intent that starts an activity matches, as Android matches it: the action, each
		/// of the intent's categories and CATEGORY_DEFAULT, and the data's scheme and host (a filter
		/// without a scheme takes only intents without data).
		/// </summary>
		internal bool Matches(Intent intent)
		{
			var data = intent.Data;
			return Actions.Contains(intent.Action)
				&& intent.Categories.Append(Intent.CategoryDefault).All(c => Categories?.Contains(c) == true)
				&& (DataScheme == null ? data == null : data?.Scheme == DataScheme && (DataHosts == null || DataHosts.Contains(data.Host)));
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public string Resource { get; set; }
	}
}
