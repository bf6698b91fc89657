// Stand-in for the Android SDK's Android.App activities, application, services and the attributes
// that declare them in the manifest. The phone (Android.Device) runs the activity lifecycle on its
// main thread.
using System;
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
