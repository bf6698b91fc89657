// Stand-in for the Android SDK's Android.Content.PM: permission results, the launch modes and
// configuration changes that activity attributes name, and the package manager's query of which
// installed apps handle an intent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content.PM
{
	public enum Permission
	{
		Granted = 0,
		Denied = -1,
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		MatchDefaultOnly = 0x10000,
	}

	public class PackageManager
	{
		internal static readonly PackageManager Instance = new PackageManager();

		/// <summary>
		/// The installed apps (Android.Device.InstalledApps) that handle the intent.
		/// </summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
			Device.InstalledApps.Where(app => app.Handles(intent))
				.Select(app => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = app.PackageName } })
				.ToList();
	}

	public class ResolveInfo
	{
		public ActivityInfo ActivityInfo { get; internal set; }
	}

	public class ActivityInfo
	{
		public string PackageName { get; internal set; }
	}
}
