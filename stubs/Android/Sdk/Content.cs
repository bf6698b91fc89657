// Stand-in for the Android SDK's Android.Content: contexts, intents and content providers, as the app
// and the plug-ins call them. What a context starts or grants goes to the phone (Android.Device).
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
	public class Context
	{
		public const string NotificationService = "notification";

		public virtual string PackageName => Phone.PackageName;

		public PackageManager PackageManager => PackageManager.Instance;

		public Context ApplicationContext => App.Application.Context;

		public object GetSystemService(string name) => name == NotificationService ? App.NotificationManager.Instance : null;

		/// <summary>
		/// Like Android, the activity starts after the current main thread work; an intent that
		/// leaves the app goes to the installed app that handles it.
		/// </summary>
		public void StartActivity(Intent intent) => Device.StartActivity(this, intent);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public void GrantUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags) => Device.GrantUriPermission(toPackage, uri);

		public Permission CheckSelfPermission(string permission) =>
			Device.IsGranted(permission) ? Permission.Granted : Permission.Denied;
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		internal Intent(Intent other)
		{
			Action = other.Action;
			Data = other.Data;
			Type = other.Type;
			Flags = other.Flags;
			Component = other.Component;
			Categories.AddRange(other.Categories);
			if (other.Extras != null)
			{
				PutExtras(other.Extras);
			}
		}

		public string Action { get; set; }

		public Net.Uri Data { get; set; }

		/// <summary>
		/// The MIME type.
		/// </summary>
		public string Type { get; set; }

		public ActivityFlags Flags { get; set; }

		public Bundle Extras { get; private set; }

		/// <summary>
		/// The activity class an explicit intent names.
		/// </summary>
		public Type Component { get; set; }

		public List<string> Categories { get; } = new List<string>();

		public Intent AddCategory(string category)
		{
			Categories.Add(category);
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			(Extras = Extras ?? new Bundle()).PutString(name, value);
			return this;
		}

		public Intent PutExtras(Bundle extras)
		{
			Extras = Extras ?? new Bundle();
			foreach (var pair in extras.Values)
			{
				Extras.Values[pair.Key] = pair.Value;
			}

			return this;
		}

		public string GetStringExtra(string name) => Extras?.GetString(name);

		/// <summary>
		/// Android's filterEquals: the same action, data, type, component and categories.
		/// </summary>
		internal bool FilterEquals(Intent other) =>
			Action == other.Action && Equals(Data?.ToString(), other.Data?.ToString()) && Type == other.Type &&
			Component == other.Component && new HashSet<string>(Categories).SetEquals(other.Categories);

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent SetDataAndType(Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		/// <summary>
		/// The intent that asks the user to choose an app for the target; the target travels in
		/// ExtraIntent.
		/// </summary>
		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras = new Bundle();
			chooser.Extras.Values[ExtraIntent] = target;
			chooser.Extras.PutString(ExtraTitle, title);
			return chooser;
		}

		internal Intent Target => Extras?.Get(ExtraIntent) as Intent;

		public override string ToString() =>
			"Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "") +
			(Component != null ? " cmp=" + Component.FullName : "") + " }";
	}

	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 0x1,
		NewDocument = 0x80000,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
		SingleTop = 0x20000000,
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The phone finds providers by this attribute and its authorities ("${applicationId}" is the
	/// package name).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ContentProviderAttribute : Attribute
	{
		public ContentProviderAttribute(string[] authorities)
		{
			Authorities = authorities;
		}

		public string[] Authorities { get; }

		public bool Exported { get; set; }

		public bool GrantUriPermissions { get; set; }
	}

	public abstract class ContentProvider
	{
		public Context Context { get; internal set; }

		public virtual ParcelFileDescriptor OpenFile(Net.Uri uri, string mode)
		{
			throw new System.IO.FileNotFoundException("No files supported by provider at " + uri);
		}
	}
}
