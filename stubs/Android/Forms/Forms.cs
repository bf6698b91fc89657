// Stand-in for Xamarin.Forms.Platform.Android's Forms class (Forms.Init/SetFlags): gives the real
// Xamarin.Forms package what its Android platform gives it, the phone's main thread, timers, named
// sizes, the system styles and the app's assemblies, so that Application, XAML pages, bindings,
// animations and DependencyService work on this phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		private static readonly object initLock = new object();
		private static bool initialized;

		public static void SetFlags(params string[] flags)
		{
			Device.SetFlags(flags);
		}

		/// <summary>
		/// Sets up Xamarin.Forms on the phone; later calls do nothing. The activity may be null
		/// (tests of the app library set Forms up without one).
		/// </summary>
		public static void Init(Context activity, Bundle bundle)
		{
			lock (initLock)
			{
				if (initialized)
				{
					return;
				}

				initialized = true;
			}

			Device.PlatformServices = new AndroidPlatformServices();
			Device.Info = new AndroidDeviceInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}
	}

	/// <summary>
	/// What Xamarin.Forms asks of the platform.
	/// </summary>
	internal class AndroidPlatformServices : IPlatformServices
	{
		private static readonly HttpClient http = new HttpClient();
		private static bool preloaded;

		public bool IsInvokeRequired => !Phone.IsMainThread;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);

		public Ticker CreateTicker() => new AndroidTicker();

		/// <summary>
		/// Android preloads every assembly of the app at start, so Xamarin.Forms finds the
		/// attributes of all of them; here the app's assemblies are the ones in its folder.
		/// </summary>
		public Assembly[] GetAssemblies()
		{
			if (!preloaded)
			{
				preloaded = true;
				var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
				foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				{
					try
					{
						var name = AssemblyName.GetAssemblyName(path);
						if (!loaded.Contains(name.Name))
						{
							Assembly.Load(name);
						}
					}
					catch (Exception)
					{
						// Not a managed assembly of the app.
					}
				}
			}

			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
			{
				var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
				return string.Concat(bytes.Select(b => b.ToString("x2")));
			}
		}

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

		public void OpenUriAction(Uri uri)
		{
			var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri));
			intent.SetFlags(ActivityFlags.NewTask);
			global::Android.App.Application.Context.StartActivity(intent);
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => Phone.Post(() =>
			{
				if (callback())
				{
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				}
				else
				{
					timer.Dispose();
				}
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication()
		{
		}

		/// <summary>
		/// A plain estimate: text takes about 0.6 of its font size per character in width and 1.2
		/// of it in height; other views ask for 40 by 40.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			string text = null;
			double fontSize = 14;
			switch (view)
			{
				case Label label:
					text = label.Text ?? label.FormattedText?.ToString();
					fontSize = label.FontSize;
					break;
				case Button button:
					text = button.Text;
					fontSize = button.FontSize;
					break;
			}

			var size = text == null
				? new Size(40, 40)
				: new Size(text.Length * fontSize * 0.6, fontSize * 1.2);
			size = new Size(Math.Min(size.Width, widthConstraint), Math.Min(size.Height, heightConstraint));
			return new SizeRequest(size);
		}
	}

	/// <summary>
	/// The animation clock: about 60 frames a second on the main thread while an animation runs.
	/// </summary>
	internal class AndroidTicker : Ticker
	{
		private Timer timer;

		protected override void EnableTimer()
		{
			timer = new Timer(_ => Phone.Post(() => SendSignals(-1)), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			timer?.Dispose();
			timer = null;
		}
	}

	internal class AndroidDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(1080, 1920);

		public override Size ScaledScreenSize => new Size(360, 640);

		public override double ScalingFactor => 3;
	}

	/// <summary>
	/// The styles Android gives Device.Styles.
	/// </summary>
	internal class AndroidSystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary
			{
				[Device.Styles.TitleStyleKey] = LabelStyle(24),
				[Device.Styles.SubtitleStyleKey] = LabelStyle(16),
				[Device.Styles.BodyStyleKey] = LabelStyle(14),
				[Device.Styles.CaptionStyleKey] = LabelStyle(12),
				[Device.Styles.ListItemTextStyleKey] = LabelStyle(16),
				[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14),
			};
		}

		private static Style LabelStyle(double fontSize)
		{
			var style = new Style(typeof(Label));
			style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
			return style;
		}
	}

	/// <summary>
	/// The app's own storage that Xamarin.Forms caches in, a folder in the app's data folder.
	/// </summary>
	internal class AppStorage : IIsolatedStorageFile
	{
		private static string Root => Directory.CreateDirectory(Phone.FilesDirectory).FullName;

		private static string Full(string path) => Path.Combine(Root, path);

		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(Full(path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
			Task.FromResult<Stream>(File.Open(Full(path), mode, access));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
			Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
	}
}
