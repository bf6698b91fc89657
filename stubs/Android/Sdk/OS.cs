// Stand-in for the Android SDK's Android.OS: Bundle (string extras), Build.VERSION (this phone runs
// Android 13) and ParcelFileDescriptor (an open file a content provider hands to a reader).
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
	public class Bundle
	{
		internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

		public void PutString(string key, string value) => Values[key] = value;

		public string GetString(string key) => Get(key) as string;

		public object Get(string key) => Values.TryGetValue(key, out var value) ? value : null;

		public bool ContainsKey(string key) => Values.ContainsKey(key);
	}

	public enum BuildVersionCodes
	{
		N = 24,
		O = 26,
		S = 31,
		Tiramisu = 33,
	}

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
		}
	}

	public class ParcelFileDescriptor
	{
		private readonly string path;

		private ParcelFileDescriptor(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// Opens a file for reading; a missing file throws FileNotFoundException.
		/// </summary>
		internal static ParcelFileDescriptor Open(string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("No such file: " + path, path);
			}

			return new ParcelFileDescriptor(path);
		}

		internal Stream OpenStream() => File.OpenRead(path);
	}
}
