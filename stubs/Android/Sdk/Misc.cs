// Stand-in for small parts of the Android SDK: Android.Views.SoftInput (an activity attribute value),
// Android.Util.Log (the phone's log, Android.Device.Logcat), Android.Runtime's GeneratedEnumAttribute
// and ResourceIdManager, and Android.Widget.ProgressBar.
using System;

namespace Android.Views
{
	[Flags]
	public enum SoftInput
	{
		AdjustResize = 0x10,
	}
}

namespace Android.Util
{
	public static class Log
	{
		public static int Verbose(string tag, string msg) => Write('V', tag, msg);

		public static int Debug(string tag, string msg) => Write('D', tag, msg);

		public static int Info(string tag, string msg) => Write('I', tag, msg);

		public static int Warn(string tag, string msg) => Write('W', tag, msg);

		public static int Error(string tag, string msg) => Write('E', tag, msg);

		public static int Wtf(string tag, string msg) => Write('F', tag, msg);

		private static int Write(char priority, string tag, string msg)
		{
			var line = priority + "/" + tag + ": " + msg;
			lock (Device.Logcat)
			{
				Device.Logcat.Add(line);
			}

			return line.Length;
		}
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		/// <summary>
		/// The app's resource ids are its own constants here; there are no library ids to update.
		/// </summary>
		public static void UpdateIdValues()
		{
		}
	}
}

namespace Android.Widget
{
	public class ProgressBar
	{
		public ProgressBar(Content.Context context)
		{
		}

		public int Progress { get; set; }

		public void SetProgress(int progress, bool animate) => Progress = progress;
	}
}
