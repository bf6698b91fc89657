// Stand-in for Acr.UserDialogs (package not served here): the loading and progress dialogs, alerts
// and toasts the app shows on the phone. Everything shown is kept in UserDialogs.Shown for the host
// to read, and listed in Android.Device.Screen; an alert is answered at once, as if its OK button
// was tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;

namespace Acr.UserDialogs
{
	public interface IProgressDialog : IDisposable
	{
		string Title { get; set; }

		int PercentComplete { get; set; }

		void Show();

		void Hide();
	}

	public interface IUserDialogs
	{
		IProgressDialog Loading(string title);

		IProgressDialog Progress(string title);

		Task AlertAsync(string message, string title, string okText);

		IDisposable Toast(string message);
	}

	/// <summary>
	/// One dialog or toast as the phone showed it; a loading or progress dialog's entry follows
	/// its title, percentage and whether it is still on screen.
	/// </summary>
	public class ShownDialog
	{
		/// <summary>
		/// Loading, Progress, Alert or Toast.
		/// </summary>
		public string Kind { get; internal set; }

		public string Title { get; internal set; }

		public string Message { get; internal set; }

		public string OkText { get; internal set; }

		public int PercentComplete { get; internal set; }

		public bool IsShowing { get; internal set; }

		public override string ToString() => Kind + ": " + (Title == null ? Message : Message == null ? Title : Title + ": " + Message);
	}

	public static class UserDialogs
	{
		private static readonly List<ShownDialog> shown = new List<ShownDialog>();

		public static IUserDialogs Instance { get; } = new UserDialogsImpl();

		public static void Init(Activity activity)
		{
			Activity = activity;
		}

		/// <summary>
		/// The activity the dialogs are shown over.
		/// </summary>
		public static Activity Activity { get; private set; }

		/// <summary>
		/// Every dialog and toast shown, oldest first.
		/// </summary>
		public static IReadOnlyList<ShownDialog> Shown
		{
			get
			{
				lock (shown)
				{
					return shown.ToList();
				}
			}
		}

		/// <summary>
		/// The loading and progress dialogs on screen now.
		/// </summary>
		public static IReadOnlyList<ShownDialog> Showing => Shown.Where(d => d.IsShowing).ToList();

		public static void Reset()
		{
			lock (shown)
			{
				shown.Clear();
			}
		}

		internal static ShownDialog Add(string kind, string title, string message, string okText, bool showing)
		{
			var dialog = new ShownDialog { Kind = kind, Title = title, Message = message, OkText = okText, IsShowing = showing };
			lock (shown)
			{
				shown.Add(dialog);
			}

			lock (Device.Screen)
			{
				Device.Screen.Add(dialog.ToString());
			}

			return dialog;
		}
	}

	internal class UserDialogsImpl : IUserDialogs
	{
		public IProgressDialog Loading(string title) => new ProgressDialog("Loading", title);

		public IProgressDialog Progress(string title) => new ProgressDialog("Progress", title);

		public Task AlertAsync(string message, string title, string okText)
		{
			UserDialogs.Add("Alert", title, message, okText ?? "OK", false);
			return Task.CompletedTask;
		}

		public IDisposable Toast(string message)
		{
			UserDialogs.Add("Toast", null, message, null, false);
			return new ToastHandle();
		}

		/// <summary>
		/// A toast leaves the screen by itself; dismissing it early changes nothing recorded.
		/// </summary>
		private class ToastHandle : IDisposable
		{
			public void Dispose()
			{
			}
		}
	}

	/// <summary>
	/// Shown as soon as it is made, as Acr.UserDialogs does.
	/// </summary>
	internal class ProgressDialog : IProgressDialog
	{
		private readonly ShownDialog entry;

		public ProgressDialog(string kind, string title)
		{
			entry = UserDialogs.Add(kind, title, null, null, true);
		}

		public string Title
		{
			get => entry.Title;
			set => entry.Title = value;
		}

		public int PercentComplete
		{
			get => entry.PercentComplete;
			set => entry.PercentComplete = value;
		}

		public void Show() => entry.IsShowing = true;

		public void Hide() => entry.IsShowing = false;

		public void Dispose() => Hide();
	}
}
