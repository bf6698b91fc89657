// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: the activity that runs a
// Xamarin.Forms application. LoadApplication starts the app and shows its MainPage; after that it
// follows navigation, master-detail and popup changes (Presenter), passes the back button to the
// page shown, turns pause and resume into sleep and resume, and hands VIEW intents with a data URI
// (app links) to the application, at launch and in OnNewIntent.
using System;
using Android.App;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using FormsApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		private FormsApplication application;
		private bool sleeping;

		/// <summary>
		/// The activity that loaded the application last: the one the screen shows.
		/// </summary>
		internal static FormsAppCompatActivity Current { get; private set; }

		internal Presenter Presenter { get; private set; }

		public static int ToolbarResource { get; set; }

		public static int TabLayoutResource { get; set; }

		protected void LoadApplication(FormsApplication application)
		{
			this.application = application ?? throw new ArgumentNullException(nameof(application));
			FormsApplication.Current = application;
			Current = this;
			Presenter = new Presenter(this, application);
			PopupNavigation.Instance.Pushed += (s, e) => RefreshIfCurrent();
			PopupNavigation.Instance.Popped += (s, e) => RefreshIfCurrent();
			MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", OnAlert);

			CheckForAppLink(Intent);
			application.SendStart();
			Presenter.Refresh();
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			CheckForAppLink(intent);
		}

		protected override void OnPause()
		{
			base.OnPause();
			if (application != null && !sleeping)
			{
				sleeping = true;
				application.SendSleep();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (application != null && sleeping)
			{
				sleeping = false;
				application.SendResume();
			}
		}

		/// <summary>
		/// The page shown handles the back button first (a navigation page pops); when it does
		/// not, the activity finishes and the app is left.
		/// </summary>
		public override void OnBackPressed()
		{
			if (application?.MainPage != null && application.MainPage.SendBackButtonPressed())
			{
				return;
			}

			base.OnBackPressed();
		}

		private void CheckForAppLink(Intent intent)
		{
			var link = intent?.Data?.ToString();
			if (intent?.Action != Intent.ActionView || string.IsNullOrWhiteSpace(link))
			{
				return;
			}

			application?.SendOnAppLinkRequestReceived(new Uri(link));
		}

		private void RefreshIfCurrent()
		{
			if (Current == this)
			{
				Presenter.Refresh();
			}
		}

		/// <summary>
		/// Page.DisplayAlert: the alert is shown and its accept button (else its cancel button)
		/// is tapped.
		/// </summary>
		private void OnAlert(Page sender, AlertArguments arguments)
		{
			if (Current != this)
			{
				return;
			}

			lock (global::Android.Device.Screen)
			{
				global::Android.Device.Screen.Add("Alert: " + arguments.Title + ": " + arguments.Message);
			}

			arguments.SetResult(arguments.Accept != null);
		}
	}
}
