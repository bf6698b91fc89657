// Stand-in for the Android SDK's notifications: NotificationManager posts to the phone's shade
// (Android.Device.Notifications), channels, Notification.Builder, and PendingIntent (an intent the
// shade sends on the app's behalf when the notification is tapped).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public class NotificationManager
	{
		internal static readonly NotificationManager Instance = new NotificationManager();

		public void CreateNotificationChannel(NotificationChannel channel)
		{
			lock (Device.NotificationChannels)
			{
				Device.NotificationChannels[channel.Id] = channel;
			}
		}

		/// <summary>
		/// Shows the notification, replacing one with the same id; from Android 8 one whose channel
		/// was never created is dropped.
		/// </summary>
		public void Notify(int id, Notification notification)
		{
			bool hasChannel;
			lock (Device.NotificationChannels)
			{
				hasChannel = notification.ChannelId != null && Device.NotificationChannels.ContainsKey(notification.ChannelId);
			}

			if (Build.VERSION.SdkInt >= BuildVersionCodes.O && !hasChannel)
			{
				Util.Log.Error("NotificationService", "No Channel found for notification id " + id);
				return;
			}

			lock (Device.Notifications)
			{
				Device.Notifications.RemoveAll(n => n.Id == id);
				Device.Notifications.Add(new PostedNotification(id, notification));
			}
		}
	}

	public enum NotificationImportance
	{
		Default = 3,
	}

	public class NotificationChannel
	{
		public NotificationChannel(string id, string name, NotificationImportance importance)
		{
			Id = id;
			Name = name;
			Importance = importance;
		}

		public string Id { get; }

		public string Name { get; }

		public NotificationImportance Importance { get; }

		public string Description { get; set; }
	}

	public class Notification
	{
		public string ChannelId { get; private set; }

		public string Title { get; private set; }

		public string Text { get; private set; }

		public int SmallIcon { get; private set; }

		public string Category { get; private set; }

		public bool AutoCancel { get; private set; }

		public bool Colorized { get; private set; }

		public int Color { get; private set; }

		public PendingIntent ContentIntent { get; private set; }

		public class Builder
		{
			private readonly Notification notification = new Notification();

			public Builder(Context context)
			{
			}

			public Builder(Context context, string channelId)
			{
				notification.ChannelId = channelId;
			}

			public Builder SetContentTitle(string title) => Set(n => n.Title = title);

			public Builder SetContentText(string text) => Set(n => n.Text = text);

			public Builder SetSmallIcon(int icon) => Set(n => n.SmallIcon = icon);

			public Builder SetCategory(string category) => Set(n => n.Category = category);

			public Builder SetAutoCancel(bool autoCancel) => Set(n => n.AutoCancel = autoCancel);

			public Builder SetColorized(bool colorize) => Set(n => n.Colorized = colorize);

			public Builder SetColor(int argb) => Set(n => n.Color = argb);

			public Builder SetContentIntent(PendingIntent intent) => Set(n => n.ContentIntent = intent);

			public Notification Build() => (Notification)notification.MemberwiseClone();

			private Builder Set(Action<Notification> set)
			{
				set(notification);
				return this;
			}
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		Mutable = 0x2000000,
		Immutable = 0x4000000,
		OneShot = 0x40000000,
	}

	public class PendingIntent
	{
		private static readonly List<PendingIntent> live = new List<PendingIntent>();
		private readonly Intent intent;
		private readonly PendingIntentFlags flags;
		private readonly int requestCode;
		private bool canceled;

		private PendingIntent(Intent intent, PendingIntentFlags flags, int requestCode)
		{
			this.intent = new Intent(intent);
			this.flags = flags;
			this.requestCode = requestCode;
		}

		/// <summary>
		/// From Android 12 the intent must be declared Mutable or Immutable. Like Android, asking
		/// again with the same request code and an equal intent (action, data, type, component and
		/// categories; extras do not count) gives back the live one, with its first extras.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.S && (flags & (PendingIntentFlags.Mutable | PendingIntentFlags.Immutable)) == 0)
			{
				throw new ArgumentException("Targeting S+ requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
			}

			lock (live)
			{
				live.RemoveAll(p => p.canceled);
				var pending = live.FirstOrDefault(p => p.requestCode == requestCode && p.intent.FilterEquals(intent));
				if (pending == null)
				{
					live.Add(pending = new PendingIntent(intent, flags, requestCode));
				}

				return pending;
			}
		}

		internal static void Forget()
		{
			lock (live)
			{
				live.Clear();
			}
		}

		/// <summary>
		/// Starts the activity as the app would, in its task; a OneShot intent works once.
		/// </summary>
		public void Send()
		{
			if (canceled)
			{
				throw new CanceledException();
			}

			canceled = (flags & PendingIntentFlags.OneShot) != 0;
			Application.Context.StartActivity(new Intent(intent).AddFlags(ActivityFlags.NewTask));
		}

		public class CanceledException : Exception
		{
		}
	}
}
